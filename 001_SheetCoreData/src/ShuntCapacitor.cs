/*
 * Measured element that differs from its base only in a fixed class name.
 */
using System.Text.Json.Serialization;

namespace Sheet.Core.Data
{
    public class ShuntCapacitor : MeasurmentElement
    {
        [JsonIgnore]
        [System.ComponentModel.Browsable(false)]
        public override string ClassName => "БСК";
    }
}
