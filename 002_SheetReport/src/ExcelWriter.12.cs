/*
 * Adds a worksheet at the end of the workbook and hands it to one of two report builders, picked
 * by the substation's report type.
 */
using Excel = Microsoft.Office.Interop.Excel;
using Sheet.Core.Data;

namespace Sheet.Report
{
    internal partial class ExcelWriter
    {
        public static async void CreateExcel(Excel._Workbook wb, Substation substation)
        {
            // Excel sheet indexes start at 1, so Count selects the last sheet.
            var sheet = wb.Sheets.Add(After: wb.Sheets[wb.Sheets.Count]);

            // Any other Report value leaves the added sheet empty.
            switch (substation.Report)
            {
                case ReportType.Полная:
                    {
                        CreateReport_ws(sheet, substation);
                        break;
                    }
                case ReportType.Краткая:
                    {
                        CreateReportVertical_ws(sheet, substation);
                        break;
                    }
            }
        }
    }
}
