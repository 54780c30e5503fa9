/*
 * Gives uniform access to a connection's I, P or Q series by quantity type, so busbar sums can
 * loop over any quantity with one code path.
 */
using System;
using System.Text.Json.Serialization;

namespace Sheet.Core.Data
{
    public class Connection : MeasurmentElement
    {
        [JsonIgnore]
        [System.ComponentModel.Browsable(false)]
        public override string ClassName => "Присоединение";


        public int GetCount(eCalcType Type)
        {
            switch (Type)
            {
                case eCalcType.I:
                    return I.Count;
                case eCalcType.P:
                    return P.Count;
                case eCalcType.Q:
                    return Q.Count;
            }
            // Any type other than I, P or Q counts as an empty series.
            return 0;
        }

        public double? GetValue(eCalcType Type, int i)
        {
            // An index past the end of the series becomes 0 instead of an exception, so a shorter
            // series adds nothing to a sum; a stored null is returned as null.
            try
            {
                switch (Type)
                {
                    case eCalcType.I:
                        return I[i];
                    case eCalcType.P:
                        return P[i];
                    case eCalcType.Q:
                        return Q[i];
                }

                return 0;
            }
            catch (Exception)
            {
                return 0;
            }
        }
    }
}
