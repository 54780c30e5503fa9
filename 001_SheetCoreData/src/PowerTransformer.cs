/*
 * Holds a transformer's settings and its windings, which start out null. ExistRPN is derived from
 * NumRPN, and together with Tg it is hidden from the property grid, while the remaining settings
 * carry display names for editing.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;
using System.ComponentModel;

namespace Sheet.Core.Data
{
    public class PowerTransformer : IElementCore
    {
        #region Поля 
        [DisplayName("Дисп.номер")]
        public int? Num {get; set;}

        /// <summary>
        /// True only when NumRPN has a value; because it is derived, it is neither stored nor
        /// shown.
        /// </summary>
        [Browsable(false)]
        [JsonIgnore]
        public bool ExistRPN => NumRPN.HasValue;

        [DisplayName("ПБВ")]
        public int? PBV { get; set; } = 0;

        [DisplayName("АРПН")]
        public bool ExistARPN { get; set; } = true;

        [DisplayName("АРПН в работе")]
        public bool InUseARPN { get; set; } = true;

        /// <summary>
        /// Null by default, so a new transformer reports ExistRPN as false.
        /// </summary>
        [DisplayName("РПН")]
        public int? NumRPN { get; set; }

        [DisplayName("Заземление нейтрали")]
        public bool Grounded { get; set; } = false;

        #endregion

        [Browsable(false)]
        public double? Tg { get; set; }

        [DisplayName("Название")]
        public string Name { get; set; }

        [JsonIgnore]
        [Browsable(false)]
        public string ClassName => "Трансформатор";

        public List<WindingTransformer> Container { get; set; }
    }
}
