/*
 * Fills a substation's summary sheet in one of two layouts: a vertical one, where each busbar and
 * its connections take consecutive rows, and a horizontal one, where busbars sit side by side in
 * columns on row 8. Both layouts follow the same order. They first read the measured busbar and
 * connection data, then run the transformer, breaker and connection totals, then write the busbar
 * sums and finally the imbalance block. Each totals call returns the next free row or column, and
 * that value becomes the start position of the following call. While imbalances are printed, each
 * transformer's NumRPN is set to null and then restored.
 */
using Microsoft.Office.Interop.Excel;
using Sheet.Core.Data;
using Sheet.Core;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Range = Microsoft.Office.Interop.Excel.Range;

namespace Sheet.Report
{
    internal partial class ExcelWriter
    {
        /// <summary>
        /// Arguments are the anchor row, the transformer name and the property label; the result is
        /// null when no value is found.
        /// </summary>
        delegate double? TRGetDoublePropVertical(int T_ir, string tr_name, string prop);

        #region Итоговая ведомость

        #region Ведомость вертикальная

        /// <summary>
        /// Rows start at 6 and data columns start at 4 (angle_ + 2). After the busbar loop, ir_
        /// holds the first row below the last busbar block and is passed through every totals call.
        /// </summary>
        public void CreateReportItogVertical_ws(_Worksheet ws, Substation substation)
        {
            int ir_;
            int angle_;

            ir_ = 6;
            int i = 6; // строка для объема сборки шин
            angle_ = 2;
            foreach (var obj_0 in substation.Container)
            {
                if (obj_0.Container != null && obj_0.Container.Count != 0)
                {
                    foreach (var busbar in obj_0.Container)
                    {
                        // данные по шине U
                        // заполнение объема сборки шин
                        ReadData(ws, i, angle_ + 2, substation.hours.Count(), busbar, ReportType.Краткая);
                        if (busbar.Container.Count != 0)
                        {
                            // данные по присоединениям
                            int numRow = 1;
                            // Children of type Connection get no row of their own, so numRow
                            // counts only the other children.
                            foreach (var donnect in busbar.Container.Where(x => !(x is Connection)))
                            {
                                // если присоединение не вспомогательное
                                int curr_RowIndex = i + numRow++;
                                // актуальный индекс строки в веденмости
                                ReadData(ws, curr_RowIndex, angle_ + 2,
                                    substation.hours.Count(), donnect);
                                // The connection takes its busbar's voltage before CalcData runs
                                // on it.
                                donnect.U = busbar.U;
                                CalcData(donnect, ReportType.Краткая);

                                // запись посчитанных данных
                                WriteCalcData(ws, curr_RowIndex, angle_ + 2, substation.hours.Count(), donnect, ReportType.Краткая);
                            }
                        }

                        // Moves past one row for the busbar plus one per non-Connection child. For
                        // example, 4 children with one Connection advance i by 4 + 1 - 1 = 4.
                        i = i + busbar.Container.Count + 1 - busbar.Container.Where(x => (x is Connection)).Count();
                        ir_ = i;
                    }
                }
            }

            // Scans down from the row after T_ir, matching column 1 against the name and column 3
            // against the label, and returns column 5. Only rows up to T_ir + 50 can match. A
            // failed cell cast or conversion also yields null.
            TRGetDoublePropVertical GetTangenVal = (T_ir, tr_ivg_name, prob) =>
            {
                int columnIndexer_Ivg_Real_TR = 3;
                int columnIndexer_Tg = 5;

                // Ищем трансформатор
                int ir = T_ir;
                string name_tr_excel;
                string prob_excel;
                double? result;
                try
                {
                    do
                    {
                        ir++;
                        name_tr_excel = ws.Cells[ir, 1].value;
                        prob_excel = ws.Cells[ir, columnIndexer_Ivg_Real_TR].value;
                        if (ir > T_ir + 50) { return null; }
                    }
                    while (name_tr_excel != tr_ivg_name || prob_excel != prob);

                    var value = ws.Cells[ir, columnIndexer_Tg].value;
                    if (value == null) { return null; }
                    result = Convert.ToDouble(value);
                }
                catch (Exception)
                {
                    return null;
                }
                return result;
            };

            // The scan is anchored on the row found for the label "Трансформатор". If that row is
            // missing, every Tg keeps its current value.
            var ir__ = ExcelHelper.GetRowObject(ws, "Трансформатор");
            // ячейка для тангенса фи
            if (ir__ != null)
            {
                foreach (var tr in substation.Transformers)
                {
                    // задание значения тангенса фи
                    tr.Tg = GetTangenVal(ir__.Value, tr.Name,  "Тангенс");
                }
            }
            // итоговая мощность
            foreach (var tr in substation.Transformers)
            {
                // Start column 4 is fixed. Each call returns the row from which the next
                // transformer continues.
                ir_ = CalcTransformer(tr, substation.hours_count, ws, ir_, 4, ReportType.Краткая);
            }

            // итог по выключателям
            ir_ = CalcBreakers(substation, ws, ir_, 4, ReportType.Краткая);
            // итог по присоединениям
            foreach (var obj_0 in substation.Container)
            {
                ir_ = CalcConnection(obj_0, substation.hours_count, ws, ir_, 4, ReportType.Краткая);
            }



            // запись итоговых значений активной и реактивной мощностей на шине
            foreach (var obj_0 in substation.Container)
            {
                if (obj_0.Container != null && obj_0.Container.Count != 0)
                {
                    foreach (var busbar in obj_0.Container)
                    {
                        // The busbar takes its parent's calculated load before its sums are
                        // written.
                        busbar.CalcNagr = obj_0.CalcNagr;
                        WriteSumData(ws, substation.hours.Count(), busbar, ReportType.Краткая);
                    }
                }
            }
            // Leaves a gap of 5 rows plus 5 per transformer; with 2 transformers the imbalance
            // block starts 15 rows below ir_.
            ir_ = ir_ + 5 + substation.Transformers.Count * 5;

            // Запись небалансов
            Write_Nebalans_Short(substation, ws, ir_);


        }


        /// <summary>
        /// Записывает данные по небалансам
        /// </summary>
        /// <param name="substation"></param>
        /// <param name="ws"></param>
        /// <param name="ir_"></param>
        public void Write_Nebalans_Short(Substation substation, _Worksheet ws, int ir_)
        {
            // Clears the area from the row above the title down to ir_ + 3 rows per transformer +
            // 2, across 4 + 4 columns per hour. For example, 2 transformers and 24 hours clear
            // rows ir_-1 to ir_+8 and columns 1 to 100.
            ExcelHelper.ClearArea(ws, ir_ - 1, 1, ir_ + substation.Transformers.Count * 3 + 2, 4 + substation.hours_count * 4);
            // итоги небалансов
            Range rn = ws.Range[ws.Cells[ir_, 1], ws.Cells[ir_, 3]];
            ExcelHelper.MergeBorder(rn, 11);
            ws.Cells[ir_, 1] = "Небалансы измерений: ТР - СШ";
            ir_++;
            // r keeps the first data row for the two-transformer correction and the border.
            // angle_mark is the row where PrintTransformerVertical writes, and it advances
            // independently of ir_.
            int r = ir_;
            int angle_mark = ir_;

            foreach (var tr in substation.Transformers)
            {
                // NumRPN is held in a local and cleared only for printing and the imbalance
                // calculation, then put back.
                var num = tr.NumRPN;
                tr.NumRPN = null;

                angle_mark = PrintTransformerVertical(
                     tr,
                     substation.hours.Count(),
                     ws, angle_mark);

                ir_ = CalcTransformerNeb(tr, substation.hours_count, ws, ir_, 4, ReportType.Краткая);

                tr.NumRPN = num;
            }

            // The pairwise correction runs only for exactly two transformers, starting from the
            // first data row r.
            if (substation.Transformers.Count == 2)
            {
                CorrectionTransformerNeb(
                    substation.Transformers[0],
                    substation.Transformers[1],
                    substation.hours_count,
                    ws,
                    r,
                    4,
                    ReportType.Краткая);
            }


            // Frames every imbalance row written above, across the hourly columns, then releases
            // the COM range.
            Range merge_2 = ws.Range[ws.Cells[r, 1], ws.Cells[ir_ - 1, 3 + 4 * substation.hours_count]];
            ExcelHelper.PrintOutBorders(merge_2);
            if (merge_2 != null) Marshal.ReleaseComObject(merge_2);
        }
        #endregion

        #region Ведомость горизонтальная
        /// <summary>
        /// Busbar data goes to row 8 starting at column 2, always with 24 hourly values. Each
        /// totals call returns the next free column.
        /// </summary>
        public void CreateReportItogFull_ws(_Worksheet ws, Substation substation)
        {
            int ir = 2;
            int ir_1 = ir;
            int angle_ = ir;

            foreach (var vl in substation.Container)
            {
                if (vl.Container != null && vl.Container.Count != 0)
                {
                    ir_1 = ir + vl.Container.Count;
                    int num_wide = 0;
                    foreach (var busbar in vl.Container)
                    {
                        // расчет ширины шин
                        int current_wide = ExcelHelper.Wide(busbar);
                        num_wide += current_wide;
                        //заполнение объема сборки шин
                        ReadData(ws, 8, angle_, 24, busbar, ReportType.Полная);
                        // Each busbar shifts the next one right by its own width.
                        angle_ = angle_ + current_wide;
                    }
                    ir = ir_1;
                }
            }
            // определение координаты
            int angle_1 = angle_;
            // The column returned by each transformer becomes the start column of the next, and
            // then of the breakers and connections.
            foreach (var tr in substation.Transformers) angle_1 = CalcTransformer(tr, 24, ws, 8, angle_1, ReportType.Полная);
            // определение координаты
            int ir_2 = angle_1;
            ir_2 = CalcBreakers(substation, ws, 8, ir_2, ReportType.Полная);
            int ir_3 = ir_2;
            foreach (var vl in substation.Container) ir_3 = CalcConnection(vl, 24, ws, 8, ir_3, ReportType.Полная);
            // запись итоговых значений активной и реактивной мощностей на шине
            foreach (var vl in substation.Container)
            {
                if (vl.Container != null && vl.Container.Count != 0)
                {
                    foreach (var busbar in vl.Container)
                    {
                        WriteSumData(ws, substation.hours.Count(), busbar, ReportType.Полная);
                    }
                }
            }
            //  Запись небалансов
            Write_Nebalans_Full(substation, ws);
        }

        /// <summary>
        /// Запись небалансов для горизонтальной версии
        /// </summary>
        /// <param name="substation"></param>
        /// <param name="ws"></param>
        public void Write_Nebalans_Full(Substation substation, _Worksheet ws)
        {
            // The imbalance block sits at fixed row 38. Its width is the sum of the transformer
            // widths.
            int ir = 38;

            int num_wide = 0;
            foreach (var busbar in substation.Transformers)
            {
                int current_wide = ExcelHelper.Wide(busbar);
                num_wide += current_wide;
            }
            // Clears rows 37 to 68 (38 + 5 + 24 + 1) and columns 1 to num_wide + 3.
            ExcelHelper.ClearArea(ws, ir - 1, 1, ir + 5 + 24 + 1, 1 + num_wide + 2);

            // итоги небалансов
            Range rn = ws.Range[ws.Cells[ir, 1], ws.Cells[ir, 3]];
            ExcelHelper.MergeBorder(rn, 11);
            ws.Cells[ir, 1] = "Небалансы измерений: ТР - СШ";
            ir++;
            int angle_1 = 2;
            int angle_mark = angle_1;
            // Time labels go in column 1 of the header row.
            PrintTime(ws, ir, 1);

            // Headers are printed first, across the columns. The imbalance values are then
            // calculated 4 rows lower, from row 43, using their own column counter.
            foreach (var tr in substation.Transformers)
            {
                var num = tr.NumRPN;
                tr.NumRPN = null;
                angle_mark = PrintTransformer(tr, ws, ir, angle_mark, false);

                tr.NumRPN = num;
            }


            foreach (var tr in substation.Transformers)
            {
                angle_1 = CalcTransformerNeb(tr, substation.hours_count, ws, ir + 4, angle_1, ReportType.Полная);
            }
        }

        #endregion

        #endregion
    }
}
