/*
 * Wraps Excel interop calls used to lay out a report worksheet: clearing, bordering, aligning,
 * filling and merging cells addressed by 1-based row and column pairs. Measurement headers are
 * written as a run of adjacent columns, one per quantity an element has, and the header printers
 * return how many columns they filled so a caller can move its column cursor. The Wide methods add
 * up the same per-element column counts over a substation's tree, so a layout can be sized before
 * anything is printed. CheckColor colours numeric results by magnitude, using the static colour
 * fields that all later calls share.
 */
using Microsoft.Office.Interop.Excel;
using Sheet.Core.Data;
using System;
using Excel = Microsoft.Office.Interop.Excel;

namespace Sheet.Report
{
    class ExcelHelper
    {
        /// <summary>
        /// color_Calc is a constant equal to PrintCellCalcData's default fill. The other colour
        /// fields are static and writable, so reassigning color_CalcOK, color_CalcWRN or
        /// color_CalcERR changes what CheckColor returns for every later call in the process.
        /// </summary>
        public const XlRgbColor color_Calc = XlRgbColor.rgbLightGreen;
        public static XlRgbColor color_Rnode = XlRgbColor.rgbBurlyWood;
        public static XlRgbColor color_CalcOK = XlRgbColor.rgbLightGreen;
        public static XlRgbColor color_CalcWRN = XlRgbColor.rgbYellow;
        public static XlRgbColor color_CalcERR = XlRgbColor.rgbRed;

        /// <summary>
        /// The two row/column pairs are opposite corners of an inclusive rectangle, and Excel
        /// accepts them in either order. Clear removes both values and formatting, unlike clearing
        /// contents alone.
        /// </summary>
        public static void ClearArea(Excel._Worksheet _ws, int _ir, int _ic, int ir_, int ic_)
        {
            _ws.Range[_ws.Cells[_ir, _ic], _ws.Cells[ir_, ic_]].Clear();
        }

        /// <summary>
        /// Draws only the outline of the range and no lines between its cells. Colour and theme
        /// colour are passed as Type.Missing, so Excel applies its own defaults for them.
        /// </summary>
        public static void SetBorderStyle(Excel.Range oRng, XlBorderWeight BorderWeight = XlBorderWeight.xlMedium)
        {
            oRng.BorderAround2(XlLineStyle.xlContinuous, BorderWeight, XlColorIndex.xlColorIndexAutomatic, System.Type.Missing, System.Type.Missing);
        }
        /// <summary>
        /// Setting Borders on the whole range puts hairlines on every cell edge, inside and
        /// outside. This differs from SetBorderStyle, which draws only the outer frame.
        /// </summary>
        public static void PrintAllBorders(Excel._Worksheet _ws, int _ir, int _ic, int ir_, int ic_)
        {
            Excel.Range cell = _ws.Range[_ws.Cells[_ir, _ic], _ws.Cells[ir_, ic_]];
            cell.Borders.LineStyle = XlLineStyle.xlContinuous;
            cell.Borders.Weight = XlBorderWeight.xlHairline;
        }

        /// <summary>
        /// A range built from the same corner twice is one cell. Its text is centred vertically,
        /// and hAlign sets the horizontal alignment.
        /// </summary>
        public static void PrintCellBorder(Excel._Worksheet _ws, int _ir, int _ic, XlBorderWeight BorderWeight = XlBorderWeight.xlMedium, XlHAlign hAlign = XlHAlign.xlHAlignCenter, bool WrapText = false)
        {
            Excel.Range oRng = _ws.Range[_ws.Cells[_ir, _ic], _ws.Cells[_ir, _ic]];
            oRng.Cells.HorizontalAlignment = hAlign;
            oRng.Cells.VerticalAlignment = XlVAlign.xlVAlignCenter;
            oRng.WrapText = WrapText;
            oRng.Borders.LineStyle = XlLineStyle.xlContinuous;
            oRng.Borders.Weight = BorderWeight;
        }

        /// <summary>
        /// Applies the same formatting as PrintCellBorder to a whole rectangle, so every cell edge
        /// in it gets BorderWeight.
        /// </summary>
        public static void SetRangeProperties(Excel._Worksheet _ws, int _ir, int _ic, int ir_, int ic_, XlBorderWeight BorderWeight = XlBorderWeight.xlMedium, XlHAlign hAlign = XlHAlign.xlHAlignCenter, bool WrapText = false)
        {
            Excel.Range cell = _ws.Range[_ws.Cells[_ir, _ic], _ws.Cells[ir_, ic_]];
            cell.Cells.HorizontalAlignment = hAlign;
            cell.Cells.VerticalAlignment = XlVAlign.xlVAlignCenter;
            cell.WrapText = WrapText;
            cell.Borders.LineStyle = XlLineStyle.xlContinuous;
            cell.Borders.Weight = BorderWeight;
        }

        /// <summary>
        /// Marks a cell as having no data. It gets thin grid borders and a thin diagonal-up line,
        /// its fill colour index is reset, and an empty string is written as its value.
        /// </summary>
        public static void PrintCellBorderNoData(Excel._Worksheet _ws, int _ir, int _ic)
        {
            Excel.Range cell = _ws.Range[_ws.Cells[_ir, _ic], _ws.Cells[_ir, _ic]];
            Excel.Borders borders = cell.Borders;
            borders.LineStyle = XlLineStyle.xlContinuous;
            borders.Weight = XlBorderWeight.xlThin;

            // The diagonal-up border is addressed on its own so its weight is set separately from
            // the four edges set above.
            Excel.Border uBorder = cell.Borders[Excel.XlBordersIndex.xlDiagonalUp];
            uBorder.Weight = XlBorderWeight.xlThin;

            _ws.Cells[_ir, _ic].Interior.ColorIndex = 0;
            _ws.Cells[_ir, _ic].Value = "";

        }

        public static void HighLightCellBorder(Excel._Worksheet _ws, int _ir, int _ic, XlRgbColor Color)
        {
            _ws.Cells[_ir, _ic].Interior.Color = Color;
        }

        /// <summary>
        /// Writes val with thin borders and hides the diagonal-up line. This undoes the marker
        /// PrintCellBorderNoData leaves, so a cell can be switched from that state to a value.
        /// </summary>
        public static void PrintCellCalcData(Excel._Worksheet _ws, int _ir, int _ic, object val, XlRgbColor Color = XlRgbColor.rgbLightGreen)
        {
            Excel.Range cell = _ws.Range[_ws.Cells[_ir, _ic], _ws.Cells[_ir, _ic]];
            Excel.Borders borders = cell.Borders;
            borders.LineStyle = XlLineStyle.xlContinuous;
            borders.Weight = XlBorderWeight.xlThin;

            Excel.Border uBorder = cell.Borders[Excel.XlBordersIndex.xlDiagonalUp];
            uBorder.Weight = XlBorderWeight.xlHairline;
            uBorder.LineStyle = XlLineStyle.xlLineStyleNone;

            _ws.Cells[_ir, _ic] = val;

            // rgbBlack is a sentinel that means "leave the existing fill", so black can never be
            // applied as a fill through this method.
            if (Color != XlRgbColor.rgbBlack)
                _ws.Cells[_ir, _ic].Interior.Color = Color;
        }
        /// <summary>
        /// Only a boxed double gets a magnitude-based colour. Any other type, including a boxed int
        /// or a string, is passed rgbBlack, so the cell keeps its current fill. For example, val =
        /// -7.2 gives CheckColor(-7.2), which is color_CalcWRN.
        /// </summary>
        public static void PrintCellCheckCalcData(Excel._Worksheet _ws, int _ir, int _ic, object val, XlRgbColor Color = XlRgbColor.rgbLightGreen)
        {

            if (val is double)
            {
                PrintCellCalcData(_ws, _ir, _ic, val, CheckColor((double)val));
            }
            else
            {
                PrintCellCalcData(_ws, _ir, _ic, val, XlRgbColor.rgbBlack);
            }
            
        }
        /// <summary>
        /// Bands are chosen by absolute value: below 5 gives OK, from 5 up to below 10 gives
        /// warning, and everything else gives error. For example, 4.99 is OK, -5 is a warning
        /// because 5 is not below 5, and 12 is an error. NaN fails both comparisons and falls
        /// through to error.
        /// </summary>
        public static XlRgbColor CheckColor(double val)
        {
            Excel.XlRgbColor retval;

            if (Math.Abs(val) < 5)
            {
                retval = color_CalcOK;
            }
            else if (Math.Abs(val) < 10)
            {
                retval = color_CalcWRN;
            }
            else
            {
                retval = color_CalcERR;
            }

            return retval;
        }

        /// <summary>
        /// Bold is only ever switched on. Passing bold=false leaves an already bold font unchanged.
        /// </summary>
        public static void SetCellTextParams(Excel._Worksheet _ws, int _ir, int _ic, int fontSize = 11, bool bold = true, Excel.XlHAlign hAlign = Excel.XlHAlign.xlHAlignCenter)
        {
            Excel.Range cell = _ws.Range[_ws.Cells[_ir, _ic], _ws.Cells[_ir, _ic]];
            cell.Font.Size = fontSize;

            if (bold)
                cell.Font.Bold = true;

            cell.Cells.HorizontalAlignment = hAlign;
            cell.Cells.VerticalAlignment = XlVAlign.xlVAlignCenter;
        }

        /// <summary>
        /// Range form of SetCellTextParams, with the same one-way bold rule, applied to every cell
        /// in the rectangle.
        /// </summary>
        public static void SetRangeTextParams(Excel._Worksheet _ws, int _ir, int _ic, int ir_, int ic_, int fontSize = 11, bool bold = true, Excel.XlHAlign hAlign = Excel.XlHAlign.xlHAlignCenter)
        {
            Excel.Range cell = _ws.Range[_ws.Cells[_ir, _ic], _ws.Cells[ir_, ic_]];
            cell.Font.Size = fontSize;

            if (bold)
                cell.Font.Bold = true;

            cell.Cells.HorizontalAlignment = hAlign;
            cell.Cells.VerticalAlignment = XlVAlign.xlVAlignCenter;
        }

        public static void PrintRangeBorder(Excel.Range oRng)
        {
            SetBorderStyle(oRng, XlBorderWeight.xlMedium);
        }

        /// <summary>
        /// Sets only the lines between cells, so the outer edges keep whatever style they already
        /// had.
        /// </summary>
        public static void PrintInnerBorders(Excel.Range r, XlBorderWeight BorderWeight = XlBorderWeight.xlHairline, XlLineStyle LineStyle = XlLineStyle.xlContinuous)
        {
            r.Borders[XlBordersIndex.xlInsideHorizontal].LineStyle = LineStyle;
            r.Borders[XlBordersIndex.xlInsideVertical].LineStyle = LineStyle;
            r.Borders[XlBordersIndex.xlInsideHorizontal].Weight = BorderWeight;
            r.Borders[XlBordersIndex.xlInsideVertical].Weight = BorderWeight;
        }

        /// <summary>
        /// Only the weight of the four outer edges is set here, not their line style.
        /// </summary>
        public static void PrintOutBorders(Excel.Range r, XlBorderWeight BorderWeight = XlBorderWeight.xlMedium)
        {
            r.Borders[Excel.XlBordersIndex.xlEdgeBottom].Weight = BorderWeight;
            r.Borders[Excel.XlBordersIndex.xlEdgeTop].Weight = BorderWeight;
            r.Borders[Excel.XlBordersIndex.xlEdgeLeft].Weight = BorderWeight;
            r.Borders[Excel.XlBordersIndex.xlEdgeRight].Weight = BorderWeight;
        }

        public static int PrintIPQU(Excel._Worksheet _ws, int _ir, int _ic, MeasurmentElement el, int fontSize = 8, int _TotalHours = 24)
        {
            int cnt = 0;
            if (el.ExistI)
            {
                _ws.Cells[_ir, _ic] = "I, A";
                PrintCellBorder(_ws, _ir, _ic);
                SetCellTextParams(_ws, _ir, _ic, fontSize);
                cnt++;
            }
            if (el.ExistP)
            {
                _ws.Cells[_ir, _ic + cnt] = "P, МВт";
                PrintCellBorder(_ws, _ir, _ic + cnt);
                SetCellTextParams(_ws, _ir, _ic + cnt, fontSize);
                cnt++;
            }
            if(el.ExistQ)
            {
                _ws.Cells[_ir, _ic + cnt] = "Q, МВАр";
                PrintCellBorder(_ws, _ir, _ic + cnt);
                SetCellTextParams(_ws, _ir, _ic + cnt, fontSize);
                cnt++;
            }
            if(el.ExistU)
            {
                _ws.Cells[_ir, _ic + cnt] = "U, кВ";
                PrintCellBorder(_ws, _ir, _ic + cnt);
                SetCellTextParams(_ws, _ir, _ic + cnt, fontSize);
                cnt++;
            }

            // The outline spans the header row plus _TotalHours rows beneath it, so the default of
            // 24 frames rows _ir to _ir+24 across the cnt header columns.
            if (_TotalHours > 0)
                _ws.Range[_ws.Cells[_ir, _ic], _ws.Cells[_ir + _TotalHours, _ic + cnt - 1]].BorderAround2(XlLineStyle.xlContinuous, XlBorderWeight.xlMedium, XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);

            return cnt;
        }
        /// <summary>
        /// Same layout as PrintIPQU but in the order U, I, P, Q. Data written beneath these headers
        /// must follow this order, not the I, P, Q, U order.
        /// </summary>
        public static int PrintUIPQ(Excel._Worksheet _ws, int _ir, int _ic, MeasurmentElement el, int fontSize = 8, int _TotalHours = 24)
        {
            int cnt = 0;
            
            if (el.ExistU)
            {
                _ws.Cells[_ir, _ic + cnt] = "U, кВ";
                PrintCellBorder(_ws, _ir, _ic + cnt);
                SetCellTextParams(_ws, _ir, _ic + cnt, fontSize);
                cnt++;
            }
            if (el.ExistI)
            {
                _ws.Cells[_ir, _ic + cnt] = "I, A";
                PrintCellBorder(_ws, _ir, _ic + cnt);
                SetCellTextParams(_ws, _ir, _ic + cnt, fontSize);
                cnt++;
            }
            if (el.ExistP)
            {
                _ws.Cells[_ir, _ic + cnt] = "P, МВт";
                PrintCellBorder(_ws, _ir, _ic + cnt);
                SetCellTextParams(_ws, _ir, _ic + cnt, fontSize);
                cnt++;
            }
            if (el.ExistQ)
            {
                _ws.Cells[_ir, _ic + cnt] = "Q, МВАр";
                PrintCellBorder(_ws, _ir, _ic + cnt);
                SetCellTextParams(_ws, _ir, _ic + cnt, fontSize);
                cnt++;
            }
            

            if (_TotalHours > 0)
                _ws.Range[_ws.Cells[_ir, _ic], _ws.Cells[_ir + _TotalHours, _ic + cnt - 1]].BorderAround2(XlLineStyle.xlContinuous, XlBorderWeight.xlMedium, XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);

            return cnt;
        }
        /// <summary>
        /// Walks the quantities in I, P, Q, U order, matching PrintIPQU, to count the element's
        /// columns and fill its header cells.
        /// </summary>
        public static void HighLightIPQ(Excel._Worksheet _ws, int _ir, int _ic, MeasurmentElement el, XlRgbColor Color, int _TotalHours = 24)
        {
            int cnt = 0;
            if (el.ExistI)
            {
                HighLightCellBorder(_ws, _ir, _ic + cnt, Color);
                cnt++;
            }
            if (el.ExistP)
            {
                HighLightCellBorder(_ws, _ir, _ic + cnt, Color);
                cnt++;
            }
            if (el.ExistQ)
            {
                HighLightCellBorder(_ws, _ir, _ic + cnt, Color);
                cnt++;
            }
            if (el.ExistU)
            {
                HighLightCellBorder(_ws, _ir, _ic + cnt, Color);
                cnt++;
            }

            // This fill covers the header row as well, so the per-cell fills above only decide the
            // result when _TotalHours is zero or negative.
            if (_TotalHours > 0)
                _ws.Range[_ws.Cells[_ir, _ic], _ws.Cells[_ir + _TotalHours, _ic + cnt - 1]].Cells.Interior.Color = Color;
        }

        /// <summary>
        /// For ReportType.Полная, widens the element's columns only when their combined width is
        /// below the name length plus 6. For any other report type, the first column is forced to
        /// width 10. The name is always written in the first column only.
        /// </summary>
        public static void WriteElName(Excel._Worksheet _ws, int _ir, int _ic, MeasurmentElement el, ReportType RT = ReportType.Краткая)
        {
            if (RT == ReportType.Полная)
            {
                // All three widths are read whatever the measurement count, so the two columns to
                // the right are always touched. Elements with zero or more than three measurements
                // are never resized.
                double wid = _ws.Columns[_ic].ColumnWidth;
                double wid1 = _ws.Columns[_ic + 1].ColumnWidth;
                double wid2 = _ws.Columns[_ic + 2].ColumnWidth;

                if (el.MeasurmentCount() == 1 && wid < el.Name.Length + 6)
                    _ws.Columns[_ic].ColumnWidth = el.Name.Length + 6;

                if (el.MeasurmentCount() == 2 && wid + wid1 < el.Name.Length + 6)
                {
                    // Integer division spreads the width evenly. For a 10-character name with two
                    // measurements, each column becomes (10+12)/2 = 11. With three measurements,
                    // each becomes 28/3 = 9.
                    _ws.Columns[_ic].ColumnWidth = (el.Name.Length + 12) / 2;
                    _ws.Columns[_ic + 1].ColumnWidth = (el.Name.Length + 12) / (2);
                }
                if (el.MeasurmentCount() == 3 && wid + wid1 + wid2 < el.Name.Length + 6)
                {
                    _ws.Columns[_ic].ColumnWidth = (el.Name.Length + 18) / 3;
                    _ws.Columns[_ic + 1].ColumnWidth = (el.Name.Length + 18) / 3;
                    _ws.Columns[_ic + 2].ColumnWidth = (el.Name.Length + 18) / 3;
                }
                _ws.Cells[_ir, _ic] = el.Name;
            }
            else
            {
                _ws.Columns[_ic].ColumnWidth = 10;
                _ws.Cells[_ir, _ic] = el.Name;
            }
        }
        /// <summary>
        /// Busbar names always occupy one column, which only grows when it is narrower than the
        /// name length plus 6.
        /// </summary>
        public static void WriteElName(Excel._Worksheet _ws, int _ir, int _ic, Busbar busbar)
        {
            double wid = _ws.Columns[_ic].ColumnWidth;

            if (wid < busbar.Name.Length + 6)
                _ws.Columns[_ic].ColumnWidth = busbar.Name.Length + 6;
            _ws.Cells[_ir, _ic] = busbar.Name;
        }

        /// <summary>
        /// Wrapping is switched on before merging, so long text in the merged cell breaks onto
        /// several lines. After merging, font and alignment apply to the whole merged area.
        /// </summary>
        public static void Merge(Excel.Range oRng, int fontSize = 11, bool bold = true, Excel.XlHAlign hAlign = Excel.XlHAlign.xlHAlignCenter)
        {
            oRng.WrapText = true;
            oRng.Merge();

            oRng.Font.Size = fontSize;
            if (bold)
                oRng.Font.Bold = true;
            oRng.Cells.HorizontalAlignment = hAlign;
            oRng.Cells.VerticalAlignment = XlVAlign.xlVAlignCenter;
        }
        public static void MergeBorder(Excel.Range oRng, int FontSize = 11, bool bold = true, Excel.XlHAlign hAlign = Excel.XlHAlign.xlHAlignCenter, Excel.XlBorderWeight borderWeight = Excel.XlBorderWeight.xlMedium)
        {
            ExcelHelper.Merge(oRng, FontSize, bold, hAlign);
            oRng.BorderAround2(XlLineStyle.xlContinuous, borderWeight, XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);
        }

        /// <summary>
        /// Total column count for a substation. Each voltage level contributes its busbar blocks
        /// plus its connections' measurement columns, and then every transformer and breaker is
        /// added. This sum must match the columns the printing code actually uses.
        /// </summary>
        public static int Wide(Substation substation)
        {
            int wide = 0;
            foreach (VoltageLevel vl in substation.Container)
            {
                wide += Wide(vl);
                wide += WideConnection(vl);
            }
            foreach (PowerTransformer pt in substation.Transformers)
            {
                wide += Wide(pt);
            }
            foreach (Breaker br in substation.Breakers)
            {
                wide += Wide(br);
            }
            return wide;
        }
        /// <summary>
        /// Connections are left out here because WideConnection counts them, so Wide(Substation)
        /// counts each element once.
        /// </summary>
        public static int Wide(VoltageLevel vl)
        {
            int wide = 0;
            foreach (Busbar busbar in vl.Container)
            {
                wide += WideBusbar(busbar);
            }
            return wide;
        }
        public static int WideConnection(VoltageLevel vl)
        {
            int wide = 0;
            foreach (Busbar busbar in vl.Container)
            {
                foreach (MeasurmentElement me in busbar.Container)
                {
                    if (me is Connection con)
                    {
                        wide += con.MeasurmentCount();
                    }
                }
            }
            return wide;
        }
        /// <summary>
        /// Counts only breakers whose Rated value equals the voltage level's Rated value.
        /// </summary>
        public static int WideBreakers(Substation subst, VoltageLevel vl)
        {
            int wide = 0;
            foreach (Breaker br in subst.Breakers)
            {
                if (br.Rated == vl.Rated)
                {
                    wide += br.MeasurmentCount();
                }
            }
            return wide;
        }
        public static int WideBreakers(Substation subst)
        {
            int wide = 0;
            foreach (Breaker br in subst.Breakers)
            {
                wide += br.MeasurmentCount();
            }
            return wide;
        }
        /// <summary>
        /// A busbar takes one column for itself, two more when Node is positive, and the
        /// measurement columns of its non-Connection elements. For example, Node 3 with elements of
        /// 2 and 3 measurements gives 1+2+5 = 8.
        /// </summary>
        private static int WideBusbar(Busbar busbar)
        {
            int wide = 1;
            if (busbar.Node > 0)
                wide += 2;
            foreach (MeasurmentElement me in busbar.Container)
            {
                if (!(me is Connection))
                    wide += me.MeasurmentCount();
            }
            return wide;
        }
        /// <summary>
        /// Public form that gives the same count as WideBusbar for any busbar.
        /// </summary>
        public static int  Wide(Busbar busbar)
        {
            int wide = 1;
            if (busbar.Node > 0)
                wide += 2;
            foreach (MeasurmentElement me in busbar.Container)
            {
                if (!(me is Connection))
                    wide += me.MeasurmentCount();
            }
            return wide;
        }
        /// <summary>
        /// Adds every winding's measurement count, plus one extra column when ExistRPN is set.
        /// </summary>
        public static int Wide(PowerTransformer pt)
        {
            int wide = 0;
            foreach (WindingTransformer wt in pt.Container)
            {
                wide += wt.MeasurmentCount();
            }
            if (pt.ExistRPN)
                wide++;
            return wide;
        }
        private static int Wide(Breaker breaker)
        {
            return breaker.MeasurmentCount();
        }

        /// <summary>
        /// Scans rows 10 to 999 of column StartCOL and returns the first row whose value is a
        /// string exactly equal to _Object, or null if none matches. The comparison is ordinal and
        /// case-sensitive, and a number whose text matches is not counted. Each row costs one
        /// interop read.
        /// </summary>
        public static int? GetRowObject(Excel._Worksheet _ws, string _Object, int StartCOL = 1)
        {
            for(int i = 10; i < 1000; i++)
            {
                object key = _ws.Cells[i, StartCOL].value;
                if (key != null &&  key is string && key.ToString() == _Object)
                    return i;
            }

            return null;
        }

    }
}
