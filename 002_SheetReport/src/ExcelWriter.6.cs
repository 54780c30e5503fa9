/*
 * Writes one PowerTransformer into an Excel worksheet as a block of columns through Interop. The
 * block has a merged title row, then a name row, an element row and 24 data rows for each
 * container item that has measurements, an optional РПН column, and a table of properties below
 * the data rows. PrintTransformer sorts the container and sums the items' measurement counts to
 * size the block. It returns the column index reached after the last item.
 */
using System;
using Microsoft.Office.Interop.Excel;
using System.Windows.Forms;

using Sheet.Core.Data;

namespace Sheet.Report
{
    partial class ExcelWriter
    {
        /// <summary>
        /// Signature of the local helper that writes one property label row; the label text is its
        /// only argument.
        /// </summary>
        delegate void TRPrintProp(string par);

        /// <summary>
        /// Выводит параметры ТР в строке
        /// </summary>
        /// <param name="_ir">Строка</param>
        /// <param name="_ic">Столбец</param>
        public static int PrintTransformer( PowerTransformer tr, _Worksheet ws, int _ir, int _ic, bool print_props = true)
        {
            Range r;
            // Property rows sit at _ir + r_add + 24, so they start at _ir + 28, just below the 24
            // data rows at _ir + 4 to _ir + 27; each written property increments it.
            int r_add = 4;
            int i = _ic;

            tr.Container.Sort();
            foreach (var w in tr.Container)
            {
                // i ends as _ic plus all measurement columns; for example, _ic = 3 with counts 2
                // and 3 gives i = 8.
                i += w.MeasurmentCount();
            }

            if (!tr.ExistRPN)
            {
                // Without РПН and with no measurements the block would be empty, so nothing is
                // written and _ic comes back unchanged.
                if (_ic == i)
                {
                    return _ic;
                }

                r = ws.Range[ws.Cells[_ir, _ic], ws.Cells[_ir, i-1]];
            } else
            {
                // With РПН the title spans one extra column; the next step bumps i so that i - _ic
                // is the full block width in both cases.
                r = ws.Range[ws.Cells[_ir, _ic], ws.Cells[_ir, i]];
            }

            if (tr.ExistRPN)
            {
                i += 1;
            }

            ExcelHelper.MergeBorder(r, 11, true, XlHAlign.xlHAlignCenter, XlBorderWeight.xlMedium);
            ws.Cells[_ir, _ic] = (string.IsNullOrEmpty(tr.Name)) ? string.Format("T{0}", tr.Num) : tr.Name;

            // The label gets the odd column when the width is split: width 5 gives 3 label and 2
            // value columns, and width 1 gives 1 and 0.
            int prop_wide_name = (i - _ic) / 2 + (i - _ic) % 2;
            int prop_wide_val = (i - _ic) / 2;

            TRPrintProp x = new TRPrintProp(
                (string par) =>
                {
                    // The lambda captures r_add, so each call writes at the row current at call
                    // time, one lower after every increment; it also overwrites the shared r.
                    r = ws.Range[ws.Cells[_ir + r_add + 24, _ic], ws.Cells[_ir + r_add + 24, _ic + prop_wide_name - 1]];
                    ExcelHelper.Merge(r, 11, false, XlHAlign.xlHAlignLeft);

                    r = ws.Range[ws.Cells[_ir + r_add + 24, _ic + prop_wide_name], ws.Cells[_ir + r_add + 24, _ic + prop_wide_name + prop_wide_val - 1]];
                    ExcelHelper.Merge(r, 11, false, XlHAlign.xlHAlignLeft);

                    ws.Cells[_ir + r_add + 24, _ic] = par;

                    if (prop_wide_name == 1)
                    {
                        // A one-column label is widened to its text length plus 2.
                        ws.Columns[_ic].ColumnWidth = par.Length + 2;
                    }
                }
                );

            if (print_props)
            {

                // A zero ПБВ position gets no row.
                if (Convert.ToInt32(tr.PBV) != 0)
                {
                    x("Положение ПБВ");
                    ws.Cells[_ir + r_add + 24, _ic + prop_wide_name] = tr.PBV;
                    r_add++;
                }


                if (tr.ExistRPN)
                {
                    r = ws.Range[ws.Cells[_ir + 1, _ic], ws.Cells[_ir + 3, _ic]];
                    ExcelHelper.MergeBorder(r, 11, true, XlHAlign.xlHAlignCenter, XlBorderWeight.xlMedium);
                    ws.Cells[_ir + 1, _ic] = "РПН";

                    // Every one of the 24 data rows in the РПН column gets the same value.
                    for (int ir_add = _ir + 4; ir_add < _ir + 4 + 24; ir_add++)
                    {
                        ws.Cells[ir_add, _ic] = tr.NumRPN;
                    }


                    x("Наличие АРПН");
                    ws.Cells[_ir + r_add + 24, _ic + prop_wide_name] =  (tr.ExistARPN) ? "Да" : "Нет";
                    r_add++;

                    if (tr.ExistARPN)
                    {
                        x("Состояние АРПН");

                        if (tr.ExistARPN)
                        {
                            ws.Cells[_ir + r_add + 24, _ic + prop_wide_name] = (tr.InUseARPN) ? "Введено" : "Выведено";
                        } else
                        {
                            ws.Cells[_ir + r_add + 24, _ic + prop_wide_name] = "-";
                        }

                        r_add++;
                    }
                }

                x("Положение нейтрали");
                ws.Cells[_ir + r_add + 24, _ic + prop_wide_name] = (tr.Grounded) ? "Заземлено" : "Разземлено";

                if (prop_wide_val == 1)
                {
                    ws.Columns[_ic + prop_wide_name].ColumnWidth = 12;
                }

                r_add++;


                // This label gets no value and r_add is not incremented after it, so the border
                // range below ends on its row.
                x("Тангенс");

                if (prop_wide_val == 1)
                {
                    ws.Columns[_ic + prop_wide_name].ColumnWidth = 12;
                }


                // The range runs from the first property row, where r_add was 4, to the current
                // r_add row, framing every property row written.
                r = ws.Range[ws.Cells[_ir + 4 + 24, _ic], ws.Cells[_ir + r_add + 24, _ic + prop_wide_name + prop_wide_val - 1]];
                ExcelHelper.PrintInnerBorders(r, XlBorderWeight.xlHairline, XlLineStyle.xlContinuous);
                ExcelHelper.PrintOutBorders(r, XlBorderWeight.xlMedium);
            }

            if (tr.ExistRPN)
            {
                // Measurement columns start after the РПН column.
                _ic += 1;
            }

            foreach (var w in tr.Container)
            {
                if (w.MeasurmentCount() != 0)
                {
                    r = ws.Range[ws.Cells[_ir + 1, _ic], ws.Cells[_ir + 1, _ic + w.MeasurmentCount() - 1]];
                    ExcelHelper.MergeBorder(r, 11, true, XlHAlign.xlHAlignCenter, XlBorderWeight.xlMedium);
                    ws.Cells[_ir + 1, _ic] = w.Name;

                    r = ws.Range[ws.Cells[_ir + 2, _ic], ws.Cells[_ir + 2, _ic + w.MeasurmentCount() - 1]];
                    ExcelHelper.MergeBorder(r, 11, true, XlHAlign.xlHAlignCenter, XlBorderWeight.xlMedium);
                    ExcelHelper.WriteElName(ws, _ir + 2, _ic, w.Busbar);


                    // PrintIPQU writes the item's data from row _ir + 3, and its return value
                    // advances _ic to the next item's first column.
                    _ic += ExcelHelper.PrintIPQU(ws, _ir + 3, _ic, w, 8, 24);
                }
            }

            return _ic;
        }
    }
}
