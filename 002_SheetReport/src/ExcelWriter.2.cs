/*
 * Lays out the full report for one substation on an Excel worksheet, filling columns from left to
 * right. For each voltage level that has busbars, it writes one block per busbar. A block is a
 * voltage column, optionally two node columns, then the measurement columns of the busbar's self
 * transformers followed by those of its shunt capacitors, with header rows 4 to 6 and data
 * starting at row 7. One running column index, cur_col, is shared by the whole method.
 * Transformers, breakers and connections are then appended after the last busbar block, in that
 * order, each starting where the previous step ended.
 */
using Microsoft.Office.Interop.Excel;
using Sheet.Core.Data;
using System;
using System.Data;
using System.Linq;
using Excel = Microsoft.Office.Interop.Excel;

namespace Sheet.Report
{
    internal partial class ExcelWriter
    {
        /// <summary>
        /// Формирование полного отчета
        /// </summary>
        /// <param name="ws"></param>
        /// <param name="substation"></param>
        public static void CreateReportFull_ws(Microsoft.Office.Interop.Excel._Worksheet ws, Substation substation)
        {
            ws.Name = substation.Name;
            var first_row = 2;
            var cur_row = first_row;
            // cur_col is the running column index; it starts at column 2, the same value as
            // first_row, and only ever moves right.
            var cur_col = first_row;

            PrintTitle(substation, ws);
            ExcelHelper.PrintAllBorders(ws, 8, 1, 31, 1 + ExcelHelper.Wide(substation));
            PrintTime(ws, 4, 1);
            foreach (var el in substation.Container)
            {
                if (el.Container != null && el.Container.Count > 0)
                {
                    cur_row = first_row + el.Container.Count;


                    int summ_wide = 0;
                    foreach (var busbar in el.Container)
                    {
                        // Each busbar takes its voltage level's rated value before it is printed,
                        // overwriting whatever it held.
                        busbar.Rated = el.Rated;
                        // Despite its name, temp_row is a column index: the busbar's own voltage
                        // column is cur_col, so equipment columns begin at cur_col + 1.
                        var temp_row = cur_col + 1; // заказатели состояния будем писать начиная с этой строки

                        // A node reserves cur_col + 1 and cur_col + 2 for the node header written
                        // below, e.g. with cur_col 2 equipment moves from column 3 to column 5.
                        if (busbar.Node > 0) temp_row += 2; //если есть узел, то добавляем 2 строки


                        var cnZ = 0; // счетчик записаных трансформаторов
                        foreach (var a in busbar.Container.Where(x => x is SelfTransformer))
                        {
                            // Elements without measurements are skipped and take up no columns.
                            if (a.MeasurmentCount() > 0) //если есть измерения
                            {
                                // The row-6 header spans as many columns as the element has
                                // measurements; PrintIPQU returns the number of columns it filled,
                                // which moves the cursor to the next element.
                                ExcelHelper.MergeBorder(ws.Range[ws.Cells[6, temp_row], ws.Cells[6, temp_row + a.MeasurmentCount() - 1]], 11, true, XlHAlign.xlHAlignCenter, XlBorderWeight.xlMedium); // объединение в заголовке
                                ExcelHelper.WriteElName(ws, 6, temp_row, a, ReportType.Полная); // запись в высоту
                                temp_row += ExcelHelper.PrintIPQU(ws, 7, temp_row, a, 8, 24);
                                cnZ++;
                            }
                        }

                        // Capacitors continue directly after the last transformer column.
                        var temp_rowy = temp_row;

                        var cn = 0; // счетчик записаных конденсаторов
                        foreach (var a in busbar.Container.Where(x => x is ShuntCapacitor))
                        {
                            if (a.MeasurmentCount() > 0) //если есть измерения
                            {
                                ExcelHelper.MergeBorder(ws.Range[ws.Cells[6, temp_rowy], ws.Cells[6, temp_rowy + a.MeasurmentCount() - 1]], 11, true, XlHAlign.xlHAlignCenter, XlBorderWeight.xlMedium); // объединение в заголовке
                                ExcelHelper.WriteElName(ws, 6, temp_rowy, a, ReportType.Полная);
                                temp_rowy += ExcelHelper.PrintIPQU(ws, 7, temp_rowy, a, 8, 24);
                                cn++;
                            }
                        }


                        // The block width comes from Wide(busbar), not from the columns written
                        // above; cur_col and the row-4 header both depend on it.
                        int wide_b = ExcelHelper.Wide(busbar);
                        summ_wide += wide_b;
                        ExcelHelper.MergeBorder(ws.Range[ws.Cells[5, cur_col], ws.Cells[5, cur_col - 1 + wide_b]], 11, true, XlHAlign.xlHAlignCenter, XlBorderWeight.xlMedium); // Подложка
                        // рисуем границу на Z/Y и и чуть ниже
                        ws.Range[ws.Cells[7, cur_col], ws.Cells[31, cur_col - 1 + wide_b]].BorderAround2(XlLineStyle.xlContinuous, XlBorderWeight.xlMedium, XlColorIndex.xlColorIndexAutomatic);



                        ExcelHelper.WriteElName(ws, 5, cur_col, busbar);

                        if (busbar.Node > 0)
                        {
                            ExcelHelper.MergeBorder(ws.Range[ws.Cells[6, cur_col + 1], ws.Cells[6, cur_col + 2]], 8, true, XlHAlign.xlHAlignCenter, XlBorderWeight.xlMedium); // объединение в заголовке
                            ws.Cells[6, cur_col + 1] = "№ узла Rastr " + busbar.Node.ToString();
                            ExcelHelper.PrintUIPQ(ws, 7, cur_col, new MeasurmentElement() { ExistI = false, ExistP = true, ExistQ = true, ExistU = true }, 8, 24);
                            ExcelHelper.HighLightCellBorder(ws, 6, cur_col + 1, ExcelHelper.color_Rnode);
                            ExcelHelper.HighLightIPQ(ws, 7, cur_col + 1, new MeasurmentElement() { ExistI = false, ExistP = true, ExistQ = true, ExistU = false }, XlRgbColor.rgbBurlyWood, 24);
                        }
                        else
                        {
                            ExcelHelper.PrintIPQU(ws, 7, cur_col, new MeasurmentElement() { ExistI = false, ExistP = false, ExistQ = false, ExistU = true }, 8, 24);
                        }

                        ExcelHelper.PrintCellBorder(ws, 7, cur_col, XlBorderWeight.xlMedium, XlHAlign.xlHAlignCenter, false); // Граница под ячейкой

                        ExcelHelper.SetCellTextParams(ws, 7, cur_col, 8, true, XlHAlign.xlHAlignCenter);
                        ExcelHelper.SetCellTextParams(ws, 6, cur_col, 8, true, XlHAlign.xlHAlignCenter);

                        // When no equipment column was written, rows 5 to 6 of the voltage column
                        // still get a border.
                        if (cnZ == 0 && cn == 0)
                        {
                            ExcelHelper.PrintRangeBorder(ws.Range[ws.Cells[5, cur_col], ws.Cells[6, cur_col]]);
                        }
                        // The next busbar block starts right after this one.
                        cur_col += wide_b;
                    }

                    // The voltage level header in row 4 spans every busbar block of this level:
                    // summ_wide columns ending at cur_col - 1.
                    ExcelHelper.MergeBorder(ws.Range[ws.Cells[4, cur_col - summ_wide], ws.Cells[4, cur_col - 1]], 11, true, XlHAlign.xlHAlignCenter, XlBorderWeight.xlMedium);
                    // The cast drops any fraction of the rated value, so 110.0 gives "110 кВ".
                    ws.Cells[4, cur_col - summ_wide] = ((int)el.Rated).ToString("d") + " кВ";
                    first_row = cur_row;
                }
            }



            // Each print call returns the column where the next one should start, so the order
            // transformers, breakers, connections fixes their left-to-right placement.
            var ps = cur_col;
            foreach (var tr in substation.Transformers)
            {
                ps = PrintTransformer(tr, ws, 4, ps, true);
            }
            var pb = ps;
            pb = PrintBreakers(substation, ws, pb);
            var pc = pb;
            // Connections are printed for every voltage level, including those skipped above for
            // having no busbars.
            foreach (var el in substation.Container)
            {
                pc = PrintConnection(el, ws, pc);
            }
        }
    }
}
