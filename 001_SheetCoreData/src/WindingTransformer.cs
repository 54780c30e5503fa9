/*
 * Transformer winding as a measured element linked to a busbar, with its own unbalance element and
 * a flag for unbalance calculation. Windings sort by their busbar's rating, highest first.
 */
using System;
using System.ComponentModel;
using System.Text.Json.Serialization;

namespace Sheet.Core.Data
{
    public class WindingTransformer : MeasurmentElement, IComparable<WindingTransformer>
    {
        [DisplayName("Небаланс расчет")]
        public bool CalcNebalans { get; set; } = true;

        [Browsable(false)]
        [JsonIgnore]
        public NebalansElement me_tr_nb { get; set; } = new NebalansElement();

        public WindingTransformer() : base()
        {
        }
        public WindingTransformer(Busbar busbar) : base()
        {
            Busbar = busbar;
        }
        [DisplayName("СШ")]
        [ReadOnly(true)]
        public Busbar Busbar { get; set; } = null;

        [Browsable(false)]
        [JsonIgnore]
        public override string ClassName => "Обмотка трансформатора";

        public int CompareTo(WindingTransformer other)   //для сортировки обмоток
        {
            // Negating the comparison reverses the order; a winding or comparand with a null
            // Busbar throws.
            return -Busbar.Rated.CompareTo(other.Busbar.Rated);
        }
    }
}
