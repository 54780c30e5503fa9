using System;
using System.Linq;

using Excel = Microsoft.Office.Interop.Excel;

using Sheet.Core.Data;

namespace Sheet.Report
{
    partial class ExcelWriter
    {
        /// <summary>
        /// Reads an element's measured I, P and Q from a short-form result sheet: row ir, four
        /// columns per hour starting at ic. Returns false when the sheet could not be read.
        /// </summary>
        public bool ReadData(Excel._Worksheet ws, int ir, int ic, int HoursCount, MeasurmentElement me)
        {
            return ReadData(ws, ir, ic, HoursCount, me, ReportType.Краткая);
        }

        /// <summary>
        /// Reads an element's measured I, P and Q from a full-form result sheet: one row per hour
        /// from ir, the element's own columns from ic as get_ic_* give them.
        /// </summary>
        public bool ReadData2(Excel._Worksheet ws, int ir, int ic, int HoursCount, MeasurmentElement me)
        {
            return ReadData(ws, ir, ic, HoursCount, me, ReportType.Полная);
        }

        bool ReadData(Excel._Worksheet ws, int ir, int ic, int HoursCount, MeasurmentElement me, ReportType RT)
        {
            try
            {
                me.MesurmentsClear();
                me.CalcType.Clear();
                // The position is kept so that the sum and imbalance formulas can point at these
                // cells later.
                if (RT == ReportType.Краткая)
                {
                    me.Exc_Pos.ir_short = ir;
                    me.Exc_Pos.ic_I_short = ic;
                }
                else
                {
                    me.Exc_Pos.ir_full = ir;
                    me.Exc_Pos.ic_I_full = ic;
                }

                for (int k = 0; k < HoursCount; k++)
                {
                    int row = me.get_ir_I(RT, k).Value;
                    me.I.Add(me.ExistI ? ReadValue(ws, row, me.get_ic_I(RT, k)) : null);
                    me.P.Add(me.ExistP ? ReadValue(ws, row, me.get_ic_P(RT, k)) : null);
                    me.Q.Add(me.ExistQ ? ReadValue(ws, row, me.get_ic_Q(RT, k)) : null);
                    me.tgPhi.Add(null);
                    me.Phi.Add(null);
                    me.CalcType.Add(eCalcType.empty);
                }

                // A quantity with no value in any hour was not measured, so CalcManager computes it.
                me.ExistI_calc = me.ExistI_calc && me.I.Any(x => x != null);
                me.ExistP_calc = me.ExistP_calc && me.P.Any(x => x != null);
                me.ExistQ_calc = me.ExistQ_calc && me.Q.Any(x => x != null);
                return true;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("Error: " + ex.Message + " Line: " + ex.Source);
                return false;
            }
        }

        /// <summary>
        /// An empty cell, or text that is not a number, reads as no value.
        /// </summary>
        static double? ReadValue(Excel._Worksheet ws, int ir, int? ic)
        {
            if (ic == null)
                return null;
            dynamic value = ws.Cells[ir, ic.Value].Value;
            try
            {
                if (value is string)
                    return Convert.ToDouble(value);
                return value;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
