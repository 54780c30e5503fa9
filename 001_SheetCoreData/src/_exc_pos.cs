/*
 * Holds print-cell coordinates for the two report types. In the short report each hour shifts the
 * column by four, and in the full report it shifts the row.
 */
namespace Sheet.Core.Data
{
    /// <summary>
    /// Позиции ячеек для печати
    /// </summary>
    public struct _exc_pos
    {
        public int ir_short; public int ic_I_short;
        public int ir_full; public int ic_I_full;
        public int get_ir(ReportType RT, int hour_ind)
        {
            switch (RT)
            {
                case ReportType.Краткая: return ir_short;
                case ReportType.Полная: return ir_full + hour_ind;
                default: return ir_short;
            }
        }
        public int get_ic_I(ReportType RT, int hour_ind)
        {
            switch (RT)
            {
                // Example: hour 2 with ic_I_short = 5 gives column 13. The default cases ignore
                // the hour.
                case ReportType.Краткая: return ic_I_short + (hour_ind * 4);
                case ReportType.Полная: return ic_I_full;
                default: return ic_I_short;
            }
        }
    }
}
