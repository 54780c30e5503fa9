/*
 * Reads hourly voltage, active power and reactive power for a busbar from an Excel sheet, writes
 * derived and check values back into cells, and takes each transformer winding through reading,
 * calculation and writing. Two layouts are handled: under ReportType.Краткая an element takes one
 * row with four columns per hour, and under ReportType.Полная each hour is a row and the
 * quantities sit in adjacent columns. ReadData records where a busbar was read in bb.Exc_Pos, and
 * WriteSumData later writes sum formulas at those positions, so for a given busbar and layout it
 * must run after ReadData. CalcTransformer returns the next free row or column so the caller can
 * keep placing elements.
 */
using System;
using System.Linq;


using Excel = Microsoft.Office.Interop.Excel;

using Sheet.Core.Data;

namespace Sheet.Report
{
    partial class ExcelWriter
    {
        //--------------------------------------------------------------------------------
        public void ReadData(Excel._Worksheet ws, int ir, int ic, int HoursCount, Busbar bb, ReportType RT = ReportType.Краткая)
        {
            // The cell Value is held as dynamic because Excel hands back a double, a string or
            // null depending on the cell's content.
            dynamic value;
            double? dValue = null;
            // The lists are cleared first so they hold only this read's entries. P and Q stay
            // empty when the busbar has no node number, because they are filled only further down.
            bb.U.Clear();
            bb.P.Clear();
            bb.Q.Clear();
            // The start cell is stored per layout in bb.Exc_Pos so that WriteSumData can find this
            // busbar's cells without being given ir and ic again.
            switch (RT)
            {
                case ReportType.Краткая:
                    bb.Exc_Pos.ir_short = ir;
                    bb.Exc_Pos.ic_I_short = ic;
                    break;
                case ReportType.Полная:
                    bb.Exc_Pos.ir_full = ir;
                    bb.Exc_Pos.ic_I_full = ic;
                    break;
            }

            // Voltage for each hour. In the Краткая layout hour k is in column ic + 3 + 4k, so
            // with ic = 5 hour 0 is column 8 and hour 2 is column 16. In the Полная layout it is
            // row ir + k in column ic.
            for (int k = 0; k < HoursCount; k++)
            {
                try
                {
                    value = null;
                    switch (RT)
                    {
                        case ReportType.Краткая:
                            value = ws.Cells[ir, ic + 3 + k * 4].Value;
                            break;
                        case ReportType.Полная:
                            value = ws.Cells[ir + k, ic].Value;
                            break;
                    }
                    if (value is string)
                        dValue = Convert.ToDouble(value);
                    else
                        dValue = value;

                }

                catch (System.Exception )
                {
                    dValue = null;
                }

                // A missing voltage is replaced by a fixed value for the busbar's rated class. For
                // example, kV10 gives 10.5 and kV110 gives 114. An Undefined rating adds null, so
                // the hour still has an entry.
                if (dValue != null)
                    bb.U.Add(dValue.Value);
                else
                    switch (bb.Rated) 
                    {
                        case RatedVoltage.kV04: bb.U.Add(0.4); break;
                        case RatedVoltage.kV3: bb.U.Add(3.0); break;
                        case RatedVoltage.kV6: bb.U.Add(6.3); break;
                        case RatedVoltage.kV10: bb.U.Add(10.5); break;
                        case RatedVoltage.kV27: bb.U.Add(27.5); break;
                        case RatedVoltage.kV35: bb.U.Add(37); break;
                        case RatedVoltage.kV110: bb.U.Add(114); break;
                        case RatedVoltage.kV220: bb.U.Add(220); break;
                        case RatedVoltage.kV330: bb.U.Add(330); break;
                        case RatedVoltage.kV500: bb.U.Add(500); break;
                        case RatedVoltage.kV750: bb.U.Add(750); break;
                        case RatedVoltage.Undefined: bb.U.Add(null); break;
                    }
            }

            // P and Q are read only for a busbar with a nonzero node number. They use the same
            // cell layout with offsets +1 for P and +2 for Q in Краткая, or columns ic + 1 and ic
            // + 2 in Полная.
            if (bb.Node != null && bb.Node != 0)
            {
                for (int k = 0; k < HoursCount; k++)
                {
                    try
                    {
                        value = null;
                        switch (RT)
                        {
                            case ReportType.Краткая:
                                value = ws.Cells[ir, ic + 1 + k * 4].Value;
                                break;
                            case ReportType.Полная:
                                value = ws.Cells[ir + k, ic + 1].Value;
                                break;
                        }
                        // Text cells are converted to numbers, as for the voltage.
                        dValue = value is string ? Convert.ToDouble(value) : value;
                    }
                    catch (System.Exception )
                    {
                        dValue = null;
                    }

                    // Unlike voltage, a missing or unreadable active power is stored as 0 rather
                    // than a nominal value.
                    if (dValue != null)
                        bb.P.Add(dValue.Value);
                    else
                        bb.P.Add(0);
                }

                for (int k = 0; k < HoursCount; k++)
                {
                    try
                    {
                        value = null;
                        switch (RT)
                        {
                            case ReportType.Краткая:
                                value = ws.Cells[ir, ic + 2 + k * 4].Value;
                                break;
                            case ReportType.Полная:
                                value = ws.Cells[ir + k, ic + 2].Value;
                                break;
                        }
                        dValue = value is string ? Convert.ToDouble(value) : value;
                    }
                    catch (System.Exception )
                    {
                        dValue = null;
                    }

                    // Reactive power follows the same rule: an empty or unreadable cell becomes 0.
                    if (dValue != null)
                        bb.Q.Add(dValue.Value);
                    else
                        bb.Q.Add(0);
                }
            }
        }
        //--------------------------------------------------------------------------------
        void CalcData(MeasurmentElement me, ReportType RT = ReportType.Краткая)
        {
            // A null element is skipped. Otherwise CalcManager.Calc fills in the derived
            // quantities on the element, which WriteCalcData then puts on the sheet.
            if (me == null)
                return;
            CalcManager.Calc(ref me, RT);
        }
        void WriteCalcData(Excel._Worksheet ws, int ir, int _ic, int HoursCount, MeasurmentElement me, ReportType RT = ReportType.Краткая)
        {
            int ic = _ic;
            for (int i = 0; i < HoursCount; i++)
            {
                if (RT == ReportType.Краткая)
                {
                    if (me.ExistI_calc == false)
                        ExcelHelper.PrintCellCalcData(ws, ir, ic + i * 4, me.I[i].Value, Excel.XlRgbColor.rgbLightGreen);
                    if (me.ExistP_calc == false)
                        ExcelHelper.PrintCellCalcData(ws, ir, ic + 1 + i * 4, me.P[i].Value, Excel.XlRgbColor.rgbLightGreen);
                    if (me.ExistQ_calc == false)
                        ExcelHelper.PrintCellCalcData(ws, ir, ic + 2 + i * 4, me.Q[i].Value, Excel.XlRgbColor.rgbLightGreen);
                }
                if (RT == ReportType.Полная)
                {
                    ic = _ic;
                    if (me.ExistI == true)
                    {
                        // Current is written only for hours where it was derived from P or Q.
                        if (me.CalcType[i] == eCalcType.PQ || me.CalcType[i] == eCalcType.P || me.CalcType[i] == eCalcType.Q)
                            ExcelHelper.PrintCellCalcData(ws, ir + i, ic, me.I[i].Value, Excel.XlRgbColor.rgbLightGreen);
                    }
                    if (me.ExistP == true)
                    { 
                        if (me.CalcType[i] == eCalcType.I || me.CalcType[i] == eCalcType.Q)
                            ExcelHelper.PrintCellCalcData(ws, me.get_ir_I(RT, i).Value, me.get_ic_P(RT, i).Value, me.P[i].Value, Excel.XlRgbColor.rgbLightGreen);
                    }
                    if (me.ExistQ == true)
                    {
                        if (me.CalcType[i] == eCalcType.I || me.CalcType[i] == eCalcType.P)
                            ExcelHelper.PrintCellCalcData(ws, me.get_ir_I(RT, i).Value, me.get_ic_Q(RT, i).Value, me.Q[i].Value, Excel.XlRgbColor.rgbLightGreen);
                    }
                }
            }
        }
        void WriteCheckCalcData(Excel._Worksheet ws, int ir, int _ic, int HoursCount, MeasurmentElement me, ReportType RT = ReportType.Краткая)
        {
            // Cell selection matches WriteCalcData, but each cell goes through
            // PrintCellCheckCalcData, so a layout change has to be made in both methods.
            int ic = _ic;
            for (int i = 0; i < HoursCount; i++)
            {
                if (RT == ReportType.Краткая)
                {
                    if (me.ExistI_calc == false)
                        ExcelHelper.PrintCellCheckCalcData(ws, ir, ic + i * 4, me.I[i].Value, Excel.XlRgbColor.rgbLightGreen);
                    if (me.ExistP_calc == false)
                        ExcelHelper.PrintCellCheckCalcData(ws, ir, ic + 1 + i * 4, me.P[i].Value, Excel.XlRgbColor.rgbLightGreen);
                    if (me.ExistQ_calc == false)
                        ExcelHelper.PrintCellCheckCalcData(ws, ir, ic + 2 + i * 4, me.Q[i].Value, Excel.XlRgbColor.rgbLightGreen);
                }
                if (RT == ReportType.Полная)
                {
                    ic = _ic;
                    if (me.ExistI == true)
                    {
                        if (me.CalcType[i] == eCalcType.PQ || me.CalcType[i] == eCalcType.P || me.CalcType[i] == eCalcType.Q)
                            ExcelHelper.PrintCellCheckCalcData(ws, ir + i, ic, me.I[i].Value, Excel.XlRgbColor.rgbLightGreen);
                    }
                    if (me.ExistP == true)
                    {
                        if (me.CalcType[i] == eCalcType.I || me.CalcType[i] == eCalcType.Q)
                            ExcelHelper.PrintCellCheckCalcData(ws, me.get_ir_I(RT, i).Value, me.get_ic_P(RT, i).Value, me.P[i].Value, Excel.XlRgbColor.rgbLightGreen);
                    }
                    if (me.ExistQ == true)
                    {
                        if (me.CalcType[i] == eCalcType.I || me.CalcType[i] == eCalcType.P)
                            ExcelHelper.PrintCellCheckCalcData(ws, me.get_ir_I(RT, i).Value, me.get_ic_Q(RT, i).Value, me.Q[i].Value, Excel.XlRgbColor.rgbLightGreen);
                    }
                }
            }
        }

        void WriteCheckCalcData(Excel._Worksheet ws, ref int _ir, ref int _ic, int HoursCount, NebalansElement ne, ReportType RT = ReportType.Краткая)
        {
            // ir and ic are working copies. The ref parameters change only once, at the end, so
            // the caller's position moves past this element.
            int ic = _ic;
            int ir = _ir;

            if (RT == ReportType.Краткая)
            {
                for (int i = 0; i < HoursCount; i++)
                {
                    // In Краткая, a quantity is written only when its Exist flag is false and its
                    // list covers every hour. Each cell gets the value and then the matching
                    // nb..._formula entry, with the formula call made second.
                    if (ne.ExistI == false && ne.I.Count >= HoursCount)
                    {
                        ExcelHelper.PrintCellCheckCalcData(ws, ir, ic + i * 4, ne.I[i].Value, Excel.XlRgbColor.rgbLightGreen);
                        ExcelHelper.PrintCellCheckCalcData(ws, ir, ic + i * 4, ne.nbI_formula[i], Excel.XlRgbColor.rgbLightGreen);
                    }
                    if (ne.ExistP == false && ne.P.Count >= HoursCount)
                    {
                        ExcelHelper.PrintCellCheckCalcData(ws, ir, ic + 1 + i * 4, ne.P[i].Value, Excel.XlRgbColor.rgbLightGreen);
                        ExcelHelper.PrintCellCheckCalcData(ws, ir, ic + 1 + i * 4, ne.nbP_formula[i], Excel.XlRgbColor.rgbLightGreen);
                    }
                    if (ne.ExistQ == false && ne.Q.Count >= HoursCount)
                    {
                        ExcelHelper.PrintCellCheckCalcData(ws, ir, ic + 2 + i * 4, ne.Q[i].Value, Excel.XlRgbColor.rgbLightGreen);
                        ExcelHelper.PrintCellCheckCalcData(ws, ir, ic + 2 + i * 4, ne.nbQ_formula[i], Excel.XlRgbColor.rgbLightGreen);
                    }
                }
                // The Краткая layout uses one row per element, so the caller's row moves down by
                // one.
                _ir++;
            }
            if (RT == ReportType.Полная)
            {
                for (int i = 0; i < HoursCount; i++)
                {
                    // In Полная the flag test is reversed: a quantity is written when its Exist
                    // flag is true. There is one row per hour, with I, P and Q in three adjacent
                    // columns starting at ic.
                    if (ne.ExistI == true && ne.I.Count >= HoursCount)
                    {
                        ExcelHelper.PrintCellCheckCalcData(ws, ir + i, ic, ne.I[i], Excel.XlRgbColor.rgbLightGreen);
                        ExcelHelper.PrintCellCheckCalcData(ws, ir + i, ic, ne.nbI_formula[i], Excel.XlRgbColor.rgbLightGreen);
                    }
                    if (ne.ExistP == true && ne.P.Count >= HoursCount)
                    {
                        ExcelHelper.PrintCellCheckCalcData(ws, ir + i, ic + 1, ne.P[i], Excel.XlRgbColor.rgbLightGreen);
                        ExcelHelper.PrintCellCheckCalcData(ws, ir + i, ic + 1, ne.nbP_formula[i], Excel.XlRgbColor.rgbLightGreen);
                    }
                    if (ne.ExistQ == true && ne.Q.Count >= HoursCount)
                    {
                        ExcelHelper.PrintCellCheckCalcData(ws, ir + i, ic + 2, ne.Q[i], Excel.XlRgbColor.rgbLightGreen);
                        ExcelHelper.PrintCellCheckCalcData(ws, ir + i, ic + 2, ne.nbQ_formula[i], Excel.XlRgbColor.rgbLightGreen);
                    }
                }
                // The caller's column moves by the number of present quantities. For example,
                // ExistI and ExistP true with ExistQ false moves _ic right by 2.
                _ic = _ic + (ne.ExistI == true ? 1 : 0);
                _ic = _ic + (ne.ExistP == true ? 1 : 0);
                _ic = _ic + (ne.ExistQ == true ? 1 : 0);
            }
        }
        void WriteSumData(Excel._Worksheet ws, int HoursCount, Busbar bb, ReportType RT = ReportType.Краткая)
        {
            // Busbars with a node number get color_Rnode and all others get color_CalcOK.
            Excel.XlRgbColor color = ExcelHelper.color_CalcOK;
            if (bb.Node != null && bb.Node != 0)
                color = ExcelHelper.color_Rnode;

            if (RT == ReportType.Краткая)
            {   
                // Positions come from bb.Exc_Pos as set by ReadData. The number of hours written
                // follows the length of each sum list rather than HoursCount. When CalcNagr is
                // false, the cell gets only a border and no value.
                for (int i = 0; i < bb.I_calc_sum.Count; i++)
                    if (bb.CalcNagr)
                        ExcelHelper.PrintCellCalcData(ws, bb.Exc_Pos.ir_short, bb.Exc_Pos.ic_I_short + i * 4, bb.calc_sum_formula(eCalcType.I, ReportType.Краткая)[i], color);
                    else
                        ExcelHelper.PrintCellBorderNoData(ws, bb.Exc_Pos.ir_short, bb.Exc_Pos.ic_I_short + i * 4);

                for (int i = 0; i < bb.P_calc_sum.Count; i++)
                {
                    if (bb.CalcNagr)
                        ExcelHelper.PrintCellCalcData(ws, bb.Exc_Pos.ir_short, bb.Exc_Pos.ic_I_short + 1 + i * 4, bb.calc_sum_formula(eCalcType.P, ReportType.Краткая)[i], color);
                    else
                        ExcelHelper.PrintCellBorderNoData(ws, bb.Exc_Pos.ir_short, bb.Exc_Pos.ic_I_short + 1 + i * 4);
                }
                for (int i = 0; i < bb.Q_calc_sum.Count; i++)
                {
                    if (bb.CalcNagr)
                        ExcelHelper.PrintCellCalcData(ws, bb.Exc_Pos.ir_short, bb.Exc_Pos.ic_I_short + 2 + i * 4, bb.calc_sum_formula(eCalcType.Q, ReportType.Краткая)[i], color);
                    else
                        ExcelHelper.PrintCellBorderNoData(ws, bb.Exc_Pos.ir_short, bb.Exc_Pos.ic_I_short + 2 + i * 4);
                }
            }
            if (RT == ReportType.Полная)
            {       
                // In Полная, only busbars with a node number get sums, and only P and Q, in
                // columns ic_I_full + 1 and + 2, one row per hour starting at ir_full.
                if (bb.Node != null && bb.Node != 0)
                {
                    for (int i = 0; i < bb.P_calc_sum.Count; i++)
                    {
                        ExcelHelper.PrintCellCalcData(ws, bb.Exc_Pos.ir_full + i, bb.Exc_Pos.ic_I_full + 1, bb.calc_sum_formula(eCalcType.P, ReportType.Полная)[i], color);
                    }
                    for (int i = 0; i < bb.Q_calc_sum.Count; i++)
                    {
                        ExcelHelper.PrintCellCalcData(ws, bb.Exc_Pos.ir_full + i, bb.Exc_Pos.ic_I_full + 2, bb.calc_sum_formula(eCalcType.Q, ReportType.Полная)[i], color);
                    }
                }              
            }
        }
        //--------------------------------------------------------------------------------
        int CalcTransformer(PowerTransformer tr, int hours_count, Excel._Worksheet ws, int _ir, int _ic = 0, ReportType RT = ReportType.Краткая)
        {
            // ic_r is the position returned to the caller: a row in Краткая, a column in Полная.
            // If the container holds no windings it keeps this starting value.
            int ic_r = RT == ReportType.Краткая ? _ir : _ic;
            int ir = _ir;
            int ic = _ic;
            // With ExistRPN, one row (Краткая) or one column (Полная) is skipped before the first
            // winding.
            if (tr.ExistRPN)
            {
                if (RT == ReportType.Краткая)
                    ir++;
                if (RT == ReportType.Полная)
                    ic++;
            }

            // Windings are handled in the container's sorted order, which decides which row or
            // column group each winding is read from.
            tr.Container.Sort();

            foreach (WindingTransformer wTranser in tr.Container)
            {
                bool bOk = false;
                switch (RT)
                {
                    case ReportType.Краткая:
                        // The read call reports whether the winding's data was usable. Only then
                        // are tgPhi, voltage, calculation and writing done.
                        bOk = ReadData(ws, ir, ic, hours_count, wTranser);
                        break;
                    case ReportType.Полная:
                        bOk = ReadData2(ws, ir, ic, hours_count, wTranser); 
                        break;
                }
                if (bOk==true)
                {
                    // tgPhi is rebuilt with one copy of the transformer's Tg for each hour.
                    wTranser.tgPhi.Clear();
                    for (int i = 0; i < hours_count; i++)
                        wTranser.tgPhi.Add(tr.Tg);

                    // If the busbar has no voltage after reading, each hour gets the nominal value
                    // for its rating. Here any rating not listed, including Undefined, adds null.
                    if (wTranser.Busbar.U.Count() == 0)
                        for (int i = 0; i < hours_count; i++)
                        {
                            switch (wTranser.Busbar.Rated)
                            {
                                case RatedVoltage.kV04: wTranser.Busbar.U.Add(0.4); break;
                                case RatedVoltage.kV3: wTranser.Busbar.U.Add(3.0); break;
                                case RatedVoltage.kV6: wTranser.Busbar.U.Add(6.3); break;
                                case RatedVoltage.kV10: wTranser.Busbar.U.Add(10.5); break;
                                case RatedVoltage.kV27: wTranser.Busbar.U.Add(27.5); break;
                                case RatedVoltage.kV35: wTranser.Busbar.U.Add(37); break;
                                case RatedVoltage.kV110: wTranser.Busbar.U.Add(114); break;
                                case RatedVoltage.kV220: wTranser.Busbar.U.Add(220); break;
                                case RatedVoltage.kV330: wTranser.Busbar.U.Add(330); break;
                                case RatedVoltage.kV500: wTranser.Busbar.U.Add(500); break;
                                case RatedVoltage.kV750: wTranser.Busbar.U.Add(750); break;
                                default: wTranser.Busbar.U.Add(null); break;
                            }
                        }
                    // The winding takes the busbar's U so the calculation uses the same hourly
                    // voltages.
                    wTranser.U = wTranser.Busbar.U;

                    CalcData(wTranser, RT);

                    WriteCalcData(ws, ir, ic, hours_count, wTranser, RT);
                }
                // The position moves on even when reading failed, so each winding keeps its own
                // slot: one row in Краткая, MeasurmentCount() columns in Полная.
                if (RT == ReportType.Краткая)
                {
                        ir++;
                        ic_r = ir;
                }
                if (RT == ReportType.Полная)
                {
                    ic = ic + wTranser.MeasurmentCount();
                    ic_r = ic;
                }
            }
            // Example: in Краткая with _ir = 10, ExistRPN true and two windings, ir goes to 11,
            // then 12, then 13, so 13 is returned as the next free row.
            return ic_r;
            //колонка и строка закончились
        }
    }
}
