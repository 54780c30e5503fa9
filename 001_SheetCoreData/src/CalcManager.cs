using System;

namespace Sheet.Core.Data
{
    public class CalcManager
    {
        /// <summary>
        /// Дорасчет значений для измерений
        /// </summary>
        public static void Calc(ref MeasurmentElement me, ReportType RT = ReportType.Краткая)
        {
            for (int i = 0; i < me.I.Count; i++)
            {

                eCalcType CT = eCalcType.empty;
                // Any ReportType other than the two handled leaves CT as empty, so the switch
                // below does nothing and the row only gets null defaults and rounding.
                if (RT == ReportType.Краткая)
                {
                    CT = RetCalcType(me);
                }
                else if (RT == ReportType.Полная)
                {
                    CT = RetCalcType(me, i);
                }
                // The type is chosen before the null defaults below. The per-row check in
                // RetCalcType tells known from missing values only by null, and once nulls become
                // 0 that information is gone.
                me.CalcType[i] = CT;

                if (me.tgPhi[i] == null) { me.tgPhi[i] = 0.4; }
                if (me.I[i] == null) { me.I[i] = 0; }
                if (me.U[i] == null) { me.U[i] = 0; }
                if (me.P[i] == null) { me.P[i] = 0; }
                if (me.Q[i] == null) { me.Q[i] = 0; }

                switch (CT)
                {
                    case eCalcType.I:
                        {
                            // Example: I = 100, U = 10, tgPhi = 0.4 gives Phi ≈ 0.3805, cos ≈
                            // 0.9285, P ≈ 0.1·10·1.7321·0.9285 ≈ 1.608 and Q ≈ 0.643, stored as
                            // 1.61 and 0.64.
                            me.Phi[i] = Math.Atan(me.tgPhi[i].Value);
                            me.P[i] = ((me.I[i].Value / 1000) * me.U[i].Value) * Math.Sqrt(3) * Math.Cos(me.Phi[i].Value);
                            me.Q[i] = me.P[i].Value * me.tgPhi[i].Value;
                            break;
                        }
                    case eCalcType.PQ:
                        {
                            // When P is effectively zero (either sign), the load is purely
                            // reactive: the angle is ±90° and the current comes from Q alone, 0
                            // when Q is 0 too. A negative P (reverse flow) is computed as any other.
                            if (Math.Abs(me.P[i].Value) < 0.00001)
                            {
                                me.I[i] = me.Q[i].Value == 0 ? 0 : (Math.Abs(me.Q[i].Value) / (me.U[i] * Math.Sqrt(3))) * 1000;
                                me.Phi[i] = Math.Sign(me.Q[i].Value) * Math.PI / 2;
                                me.tgPhi[i] = Math.Tan(me.Phi[i].Value);
                            }
                            else
                            {
                                // Example: P = 3, Q = 4, U = 10 gives tgPhi ≈ 1.333, cos Phi = 0.6
                                // and I = 3 / (10·1.7321·0.6)·1000 ≈ 288.68, the same as √(P²+Q²)
                                // / (√3·U)·1000.
                                me.tgPhi[i] = me.Q[i].Value / me.P[i].Value;
                                me.Phi[i] = Math.Atan(me.tgPhi[i].Value);
                                me.I[i] = (me.P[i].Value / (me.U[i] * Math.Sqrt(3) * Math.Cos(me.Phi[i].Value))) * 1000;
                            }
                            break;
                        }
                    case eCalcType.P:
                        {
                            if (me.tgPhi[i] == null)
                            {
                                me.tgPhi[i] = 0.4;
                            }
                            me.Phi[i] = Math.Atan(me.tgPhi[i].Value);
                            me.Q[i] = me.P[i].Value * me.tgPhi[i].Value;
                            me.I[i] = (me.P[i].Value / (me.U[i] * Math.Sqrt(3) * Math.Cos(me.Phi[i].Value))) * 1000;
                            break;
                        }
                    case eCalcType.Q:
                        {
                            if (me.tgPhi[i] == null)
                            {
                                me.tgPhi[i] = 0.4;
                            }
                            me.Phi[i] = Math.Atan(me.tgPhi[i].Value);
                            me.P[i] = me.Q[i].Value / me.tgPhi[i].Value;
                            me.I[i] = (me.P[i].Value / (me.U[i] * Math.Sqrt(3) * Math.Cos(me.Phi[i].Value))) * 1000;
                            break;
                        }
                    // When all of I, P and Q are present, none of them is recomputed. Only the
                    // angle is derived. A near-zero P (either sign) falls back to a tangent of 0.4.
                    case eCalcType.IPQ:
                        {
                            if (Math.Abs(me.P[i].Value) < 0.00001)
                            {
                                me.tgPhi[i] = 0.4;
                            }
                            else
                            {
                                me.tgPhi[i] = me.Q[i].Value / me.P[i].Value;
                            }
                            me.Phi[i] = Math.Atan(me.tgPhi[i].Value);
                            break;
                        }

                }

                // Rounding happens last, so the formulas above work on unrounded inputs.
                me.P[i] = Math.Round(me.P[i].Value, 2);
                me.Q[i] = Math.Round(me.Q[i].Value, 2);
                me.I[i] = Math.Round(me.I[i].Value, 2);
            }
        }
        /// <summary>
        /// Вернуть тип измерения
        /// </summary>
        private static eCalcType RetCalcType(MeasurmentElement me, int i = -100)
        {
            eCalcType ct = eCalcType.empty;

            if (i < 0)
            {
                if (me.ExistI_calc && me.ExistP_calc && me.ExistQ_calc) { ct = eCalcType.IPQ; }
                else if (me.ExistP_calc && me.ExistQ_calc) { ct = eCalcType.PQ; }
                else if (me.ExistP_calc) { ct = eCalcType.P; }
                else if (me.ExistQ_calc) { ct = eCalcType.Q; }
                else if (me.ExistI_calc) { ct = eCalcType.I; }
            }
            else
            {
                if (me.I[i] != null && me.P[i] != null && me.Q[i] != null) { ct = eCalcType.IPQ; }
                else if (me.P[i] != null && me.Q[i] != null) { ct = eCalcType.PQ; }
                else if (me.P[i] != null) { ct = eCalcType.P; }
                else if (me.Q[i] != null) { ct = eCalcType.Q; }
                else if (me.I[i] != null) { ct = eCalcType.I; }
            }
            // Empty when nothing was found, which makes Calc skip the switch for that row.
            return ct;
        }
    }
}
