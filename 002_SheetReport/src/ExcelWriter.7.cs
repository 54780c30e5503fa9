/*
 * Builds the header blocks of an Excel report sheet for a substation's breakers and connections.
 * The horizontal methods stack merged headings in row 4 (the group), row 5 (the voltage level or
 * busbar) and row 6 (the element name), then hand row 7 onward to ExcelHelper.PrintIPQU. Each
 * horizontal method takes a starting column and returns the next free column, so callers can chain
 * blocks from left to right. PrintBreakerVertical instead writes one breaker per row and returns
 * the next row.
 */
using Microsoft.Office.Interop.Excel;
using Sheet.Core.Data;
using System;
using System.Linq;
using Excel = Microsoft.Office.Interop.Excel;

namespace Sheet.Report
{
    partial class ExcelWriter
    {

        /// <summary>
        /// Returns _ic unchanged when there is nothing to print. Otherwise it returns the column
        /// just past the last breaker written.
        /// </summary>
        private static int PrintBreakers(Substation subst, Excel._Worksheet ws, int _ic)
        {
            if (subst.Breakers.Count == 0)
                return _ic;

            if (ExcelHelper.WideBreakers(subst) == 0)
                return _ic;

            ExcelHelper.MergeBorder(ws.Range[ws.Cells[4, _ic], ws.Cells[4, _ic + ExcelHelper.WideBreakers(subst) - 1]], 11, true);
            ws.Cells[4, _ic] = "Выключатели";



            int _ic_2 = _ic;
            // Despite its name, _ir holds a column and advances per breaker. _ic_2 advances per
            // voltage-level heading.
            int _ir = _ic;
            foreach (var vl in subst.Container)
            {
                int wide = ExcelHelper.WideBreakers(subst, vl);
                if (wide == 0)
                    continue;

                ExcelHelper.MergeBorder(ws.Range[ws.Cells[5, _ic_2], ws.Cells[5, _ic_2 + wide - 1]], 11, true);
                ws.Cells[5, _ic_2] = $"{vl.Rated:d} кВ";
                _ic_2 += wide;

                // Breakers are grouped under a voltage level by matching Rated values.
                foreach (var s in subst.Breakers.Where(x => x.Rated == vl.Rated))
                {
                    _ir = PrintBreaker(s, ws, _ir);
                }
            }
            return _ir;
        }

        /// <summary>
        /// The name cell spans MeasurmentCount columns. The return adds whatever PrintIPQU reports
        /// as consumed.
        /// </summary>
        private static int PrintBreaker(Breaker breaker, Excel._Worksheet ws, int _ic)
        {
            int _ic_2 = _ic;
            _ic_2 += breaker.MeasurmentCount() - 1;

            ExcelHelper.MergeBorder(ws.Range[ws.Cells[6, _ic], ws.Cells[6, _ic_2]], 11, true);
            ExcelHelper.WriteElName(ws, 6, _ic, breaker);
            _ic += ExcelHelper.PrintIPQU(ws, 7, _ic, breaker, 8, 24);
            return _ic;
        }

        private static int PrintConnection(VoltageLevel voltageLevel, Excel._Worksheet ws, int _ic)
        {
            int wide = ExcelHelper.WideConnection(voltageLevel);
            if (wide == 0)
                return _ic;

            // Marks the last column of the block, e.g. _ic=10 and wide=4 give columns 10..13.
            int _ic_2 = _ic - 1 + wide;

            ExcelHelper.MergeBorder(ws.Range[ws.Cells[4, _ic], ws.Cells[4, _ic_2]], 11, true);
            ws.Cells[4, _ic] = voltageLevel.Name;

            foreach (var busbar in voltageLevel.Container)
            {
                if (busbar.Container.Count(x => x is Connection) == 0)
                    continue;

                // Sums to the busbar's last column. For example, _ic=10 with counts 3 and 2 gives
                // 14. A zero total leaves it at 9, which is below _ic, so the busbar is skipped.
                int _ic_3 = _ic - 1;
                foreach (var element in busbar.Container.Where(x => x is Connection))
                {
                    _ic_3 += element.MeasurmentCount();
                }

                if (_ic_3 < _ic)
                    continue;

                ExcelHelper.MergeBorder(ws.Range[ws.Cells[5, _ic], ws.Cells[5, _ic_3]], 11, true);
                ws.Cells[5, _ic] = busbar.Name;

                foreach (var connection in busbar.Container.Where(x => x is Connection))
                {

                    // Connections with no measurements get no column.
                    if (connection.MeasurmentCount() == 0)
                        continue;

                    ExcelHelper.MergeBorder(ws.Range[ws.Cells[6, _ic], ws.Cells[6, _ic + connection.MeasurmentCount() - 1]], 11, true);

                    ExcelHelper.WriteElName(ws, 6, _ic, connection);

                    _ic += ExcelHelper.PrintIPQU(ws, 7, _ic, connection, _TotalHours: 24);
                }
            }
            return _ic;
        }
        private static int PrintBreakerVertical(Breaker breaker, int hours_count, _Worksheet ws, int _ir)
        {
            // Falls back to "СВ" plus the number when the name is empty.
            ws.Cells[_ir, 2] = string.IsNullOrEmpty(breaker.Name) ? $"СВ {breaker.Num}" : breaker.Name;
            // Reads Container[0] and Container[1], so the breaker needs at least two elements.
            ws.Cells[_ir, 3] = " " + breaker.Container[0].Name + " - " + breaker.Container[1].Name;
            ExcelHelper.PrintCellBorder(ws, _ir, 2, XlBorderWeight.xlThin, XlHAlign.xlHAlignCenter, false);
            ExcelHelper.PrintCellBorder(ws, _ir, 3, XlBorderWeight.xlThin, XlHAlign.xlHAlignCenter, false);
            // Fills hours_count cells starting at column 4.
            PrintNoData(ws, _ir, 4, hours_count, breaker);
            return _ir + 1;
        }
    }
}
