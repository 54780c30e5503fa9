/*
 * Measured element that differs from its base only in a fixed, unsaved class name.
 */
using System.Text.Json.Serialization;
using System.ComponentModel;

namespace Sheet.Core.Data
{
    public class SelfTransformer : MeasurmentElement
    {
        [JsonIgnore]
        [Browsable(false)]
        public override string ClassName => "ТСН";
    }
}
