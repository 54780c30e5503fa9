/*
 * Electrical breaker element with a read-only voltage rating and a list of busbars, which starts
 * out null.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Text.Json.Serialization;

namespace Sheet.Core.Data
{
    public class Breaker : MeasurmentElement
    {
        [ReadOnly(true)]
        [DisplayName("Класс напряжения")]
        public RatedVoltage Rated { get; set; }
        public List<Busbar> Container { get; set; }
    }
}
