/*
 * Substation data model: a substation holds voltage levels, transformers and breakers, and busbars
 * hold measured elements whose hourly I, P, Q and U series are nullable doubles. A busbar adds up
 * the series of its Connection children into hourly totals, or builds spreadsheet formula strings
 * that add those connections' cells. Cell positions come from each element's Exc_Pos anchors
 * through the get_ic_* and get_ir_I methods. In the short report form each hour takes a
 * four-column block on one row; in the full form each hour takes its own row and only enabled
 * quantities get consecutive columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Text.Json.Serialization;

namespace Sheet.Core.Data
{
	public class MeasurmentElement : IElementCore
	{
		/// <summary>
		/// Not serialized and hidden from the grid; every column and row getter below derives cell
		/// positions from these anchors.
		/// </summary>
		[Browsable(false)]
		[JsonIgnore]
		public _exc_pos Exc_Pos;

		#region Поля

		[DisplayName("Дисп.номер")]
		public int? Num { get; set; }

		[DisplayName("Название")]
		public string Name { get; set; }

		// Ассоциация с напряжением

		[Browsable(false)]
		public bool ExistU { get; set; } = false;
		#endregion

		[JsonIgnore]
		[Browsable(false)]
		public virtual string ClassName => Name;

		#region Флаги существования
		[DisplayName("I")]
		public bool ExistI { get; set; } = true;
		[DisplayName("P")]
		public bool ExistP { get; set; } = true;
		[DisplayName("Q")]
		public bool ExistQ { get; set; } = true;

		/// <summary>
		/// Working copies of the Exist flags; MesurmentsClear resets them from the configured
		/// flags, and they are never saved.
		/// </summary>
		[JsonIgnore]
		[Browsable(false)]
		public bool ExistI_calc { get; set; } = true;
		[JsonIgnore]
		[Browsable(false)]
		public bool ExistP_calc { get; set; } = true;
		[JsonIgnore]
		[Browsable(false)]
		public bool ExistQ_calc { get; set; } = true;

		#endregion

		#region Замеры

		[JsonIgnore]
		[Browsable(false)]
		public List<double?> I = new List<double?>();
		public List<double?> P = new List<double?>();
		public List<double?> Q = new List<double?>();
		public List<double?> U = new List<double?>();
		public List<double?> tgPhi = new List<double?>();
		public List<double?> Phi = new List<double?>();

		public List<eCalcType> CalcType = new List<eCalcType>();
		#endregion

		/// <summary>
		/// Counts the enabled quantities among I, P, Q and U; the defaults (I, P, Q on, U off) give
		/// 3.
		/// </summary>
		public int MeasurmentCount()
		{
			int result = 0;
			if (this.ExistI)
				result += 1;
			if (this.ExistP)
				result += 1;
			if (this.ExistQ)
				result += 1;
			if (this.ExistU)
				result += 1;
			return result;
		}

        /// <summary>
        /// Empties the I, P, Q, tgPhi and Phi series but keeps U, then resets the _calc flags to
        /// match the configured Exist flags.
        /// </summary>
        public void MesurmentsClear()
        {
			I.Clear();
			P.Clear();
			Q.Clear();
			tgPhi.Clear();
			Phi.Clear();

			ExistI_calc = ExistI;
			ExistP_calc = ExistP;
			ExistQ_calc = ExistQ;
		}

		public int? get_ic_I(ReportType RT, int hour_ind)
		{
			switch (RT)
			{
				case ReportType.Краткая:
					return Exc_Pos.ic_I_short + hour_ind * 4;

				case ReportType.Полная:

					if (ExistI == true)
						return Exc_Pos.ic_I_full;
					else
						return null;

				default:
					return Exc_Pos.ic_I_short;

			}

		}

		public int? get_ic_P(ReportType RT, int hour_ind)
		{
			switch (RT)
			{
				case ReportType.Краткая:
					return Exc_Pos.ic_I_short + 1 + hour_ind * 4;


				case ReportType.Полная:

					if (ExistI == true && ExistP == true)
						return Exc_Pos.ic_I_full + 1;
					if (ExistI == false && ExistP == true)
						return Exc_Pos.ic_I_full;
					else
						return null;
				default:
					return null;

			}

		}

		public int? get_ic_Q(ReportType RT, int hour_ind)
		{
			switch (RT)
			{
				case ReportType.Краткая:
					return Exc_Pos.ic_I_short + 2 + hour_ind * 4;


				case ReportType.Полная:

					if (ExistI == true && ExistP == true && ExistQ == true)
						return Exc_Pos.ic_I_full + 2;
					if (ExistI == false && ExistP == true && ExistQ == true)
						return Exc_Pos.ic_I_full + 1;
					if (ExistI == true && ExistP == false && ExistQ == true)
						return Exc_Pos.ic_I_full + 1;
					if (ExistI == false && ExistP == false && ExistQ == true)
						return Exc_Pos.ic_I_full;
					else
						return null;
				default:
					return null;
			}

		}

		/// <summary>
		/// I, P and Q of an hour share this row. The short form keeps a single row per element,
		/// while the full form moves down one row per hour, so ir_full 20 and hour 3 give row 23.
		/// </summary>
		public int? get_ir_I(ReportType RT, int hour_ind)
		{
			switch (RT)
			{
				case ReportType.Краткая:
					return Exc_Pos.ir_short;

				case ReportType.Полная:
					return Exc_Pos.ir_full + hour_ind;

				default:
					return null;
			}
		}
	}

	/// <summary>
	/// Each transformer winding holds one of these; it adds text lists of unbalance formulas for I,
	/// P and Q to the measured series.
	/// </summary>
	public class NebalansElement : MeasurmentElement
	{
		// Поля небаланса
		public List<string> nbI_formula = new List<string>();
		public List<string> nbP_formula = new List<string>();
		public List<string> nbQ_formula = new List<string>();
	}

	public class Substation : IElementCore
	{
		#region Адрес в растре
		[Browsable(false)]
		public string dbz_path { get; set; }
		#endregion

		#region Поля подстанции

		[DisplayName("Дисп.номер")]
		public int? Num { get; set; }

		[DisplayName("Название")]
		public string Name { get; set; }

		/// <summary>
		/// Commas, spaces and semicolons all separate entries, and empty pieces are dropped, so "8,
		/// 12;;18" gives three hours.
		/// </summary>
		[DisplayName("Часы замера")]
		public string MeasurementHours { get; set; } = "";

		[JsonIgnore]
		[Browsable(false)]
		public string[] hours
		{
			get
			{
				if (!string.IsNullOrEmpty(MeasurementHours))
				{
					return MeasurementHours.Split(new char[] { ',', ' ', ';' }, StringSplitOptions.RemoveEmptyEntries);
				}
				return new string[0];
			}
		}

		/// <summary>
		/// Uses the same split as hours, so the count always equals hours.Length.
		/// </summary>
		[DisplayName("Число часов замера")]
		[JsonIgnore]
		public int hours_count
		{
			get
			{
				if (string.IsNullOrEmpty(MeasurementHours))
					return 0;

				return MeasurementHours.Split(new char[] { ',', ' ', ';' }, StringSplitOptions.RemoveEmptyEntries).Count();
			}
		}

		/// <summary>
		/// Max compares levels through VoltageLevel.CompareTo and returns the highest-rated level
		/// as a number; an empty Container makes Max return null, which gives 0.
		/// </summary>
		[DisplayName("Класс напряжения")]
		[JsonIgnore]
		public int voltage_class
		{
			get
			{
				var cls = Container.Max();
				if (cls == null)
					return 0;
				return (int)cls.Rated;
			}
		}

		/// <summary>
		/// Joins the numeric ratings with slashes in Container order and strips the trailing slash,
		/// so ratings 110 and 10 give "110/10" and no levels give an empty string.
		/// </summary>
		[DisplayName("Напряжения")]
		[JsonIgnore]
		public string voltage_classes
		{
			get
			{
				string s = "";
				foreach (var voltclass in Container)
				{
					s += $"{(int)voltclass.Rated}/";
				}
				return s.Length > 0 ? s.Remove(s.Length - 1) : s;
			}
		}

		[DisplayName("Форма ведомости")]
		public ReportType Report { get; set; } = ReportType.Краткая;

		/// <summary>
		/// Set to the moment of construction; a JSON value, when present, replaces it on load.
		/// </summary>
		[DisplayName("Дата замера")]
		public DateTime MeasurementDate { get; set; } = DateTime.Now;

		[DisplayName("Принадлежность ПС")]
		public string Prinadl { get; set; }
		[DisplayName("Владелец")]
		public string Owner { get; set; }
		[DisplayName("Местонахождение")]
		public string Location { get; set; }
		#endregion
		#region Контейнер элементов
		/// <summary>
		/// The order of this list drives voltage_classes, while voltage_class takes the maximum
		/// whatever the order.
		/// </summary>
		[Browsable(false)]
		public List<VoltageLevel> Container { get; set; } = new List<VoltageLevel>();

		#endregion

		[JsonIgnore]
		[Browsable(false)]
		public string ClassName => Name;

		[Browsable(false)]
		public List<PowerTransformer> Transformers { get; set; } = new List<PowerTransformer>();

		[Browsable(false)]
		public List<Breaker> Breakers { get; set; } = new List<Breaker>();
	}

	public class VoltageLevel : IElementCore, IComparable<VoltageLevel>
	{
		[DisplayName("Нагрузка расчет")]
		public bool CalcNagr { get; set; } = true;
		/// <summary>
		/// Parameterless constructor for the JSON serializer; the other constructor sets the rating
		/// when the level is created.
		/// </summary>
		[JsonConstructor]
		public VoltageLevel() { }
		public VoltageLevel(RatedVoltage rated)
		{
			Rated = rated;
		}
		#region Поля ячейки

		[DisplayName("Дисп.номер")]
		public int? Num { get; set; }

		[DisplayName("Название")]
		public string Name { get; set; }
		[JsonIgnore]
		[Browsable(false)]
		public string ClassName => Name;

		[DisplayName("Класс напряжения")]
		[ReadOnly(true)]
		public RatedVoltage Rated { get; set; }

		#endregion

		#region Контейнер элементов

		public List<Busbar> Container { get; set; }

		/// <summary>
		/// Ascending by rating, so List.Sort puts lower voltages first and Max returns the highest;
		/// a null other throws NullReferenceException.
		/// </summary>
		public int CompareTo(VoltageLevel other)
		{
			return Rated.CompareTo(other.Rated);
		}

		#endregion
	}

	public class Busbar : IElementCore
	{
		/// <summary>
		/// Cell anchors of the busbar itself; not serialized.
		/// </summary>
		[Browsable(false)]
		[JsonIgnore]
		public _exc_pos Exc_Pos;

		#region Поля ячейки

		[DisplayName("Дисп.номер")]
		public int? Num { get; set; }

		[DisplayName("Название")]
		public string Name { get; set; }

		[DisplayName("Номер узла Растр")]
		public int? Node { get; set; }

		[JsonIgnore]
		[Browsable(false)]
		public string ClassName => ("СШ");

		[ReadOnly(true)]
		[DisplayName("Класс напряжения")]
		public RatedVoltage Rated { get; set; }
		#endregion

		#region Контейнер элементов

		/// <summary>
		/// Has no initializer, so it can be null; calc_sum and calc_sum_formula treat null or empty
		/// as having no connections.
		/// </summary>
		public List<MeasurmentElement> Container { get; set; }


		public override string ToString() => Name;

		/// <summary>
		/// Adds up the chosen quantity hour by hour over the Connection children and skips all
		/// other child types. A connection whose series has a different length only writes a trace
		/// warning, and GetValue returns 0 past the end of its series.
		/// </summary>
		public List<double?> calc_sum(eCalcType Type)
		{
			List<double?> result = new List<double?> { };

			if (Container == null || Container.Count == 0)
				return result;

			try
			{
				int m = 0;
				// m ends as the series length of the last Connection; with no connections it stays
				// 0 and the result is empty.
				foreach (var line in Container.Where(x => x is Connection))
				{
					m = ((Connection)line).GetCount(Type);
				}

				foreach (var line in Container.Where(x => x is Connection))
				{
					if (m != ((Connection)line).GetCount(Type))
						System.Diagnostics.Trace.WriteLine("\n Ошибка! " + Name + " в присоединениях разное количество элементов ! ");
				}

				for (int i = 0; i < m; i++)
				{
					result.Add(0);

					// проверить, является ли элемент присоединением ( ссылочный либо перечисление типов замера )
					foreach (var line in Container.Where(x => x is Connection))
					{
						// Nullable addition makes 1.5 + null equal null, so a single missing
						// reading turns that hour's total to null.
						result[i] = result[i] + ((Connection)line).GetValue(Type, i);

					}
				}
				return result;

			}
			catch (Exception ex)
			{

				// Any failure is traced, and the sums built so far are returned.
				System.Diagnostics.Trace.WriteLine("Error: " + ex.Message + " Line: " + ex.Source);
				return result;
			}


		}

		/// <summary>
		/// Builds one spreadsheet formula per hour that adds the chosen quantity's cell from each
		/// connection. Each reference is Globals.ColChar of the column followed by the row number.
		/// As in calc_sum, the hour count comes from the last connection's series.
		/// </summary>
		public List<string> calc_sum_formula(eCalcType Type, ReportType RT = ReportType.Краткая)
		{
			List<string> result = new List<string> { };

			if (Container == null || Container.Count == 0)
				return result;

			try
			{
				int m = 0;
				foreach (var line in Container.Where(x => x is Connection))
				{
					m = ((Connection)line).GetCount(Type);
				}

				switch (RT)
				{
					case ReportType.Краткая:
						for (int i = 0; i < m; i++)
						{
							result.Add("=");

							foreach (var line in Container.Where(x => x is Connection))
							{
								switch (Type)
								{
									case eCalcType.I:
										// Same short-form layout as get_ic_*: hour i of a
										// connection starts at ic_I_short + 4*i, with P and Q one
										// and two columns to the right, all on row ir_short.
										result[i] = result[i] + Globals.ColChar(((Connection)line).Exc_Pos.ic_I_short + i * 4) + ((Connection)line).Exc_Pos.ir_short.ToString() + "+";
										break;
									case eCalcType.P:
										result[i] = result[i] + Globals.ColChar(((Connection)line).Exc_Pos.ic_I_short + i * 4 + 1) + ((Connection)line).Exc_Pos.ir_short.ToString() + "+";
										break;
									case eCalcType.Q:
										result[i] = result[i] + Globals.ColChar(((Connection)line).Exc_Pos.ic_I_short + i * 4 + 2) + ((Connection)line).Exc_Pos.ir_short.ToString() + "+";
										break;
								}
							}
							// Strips the trailing plus, so "=A5+E5+" becomes "=A5+E5"; when
							// CalcNagr is off, the constant "=0-0" replaces the whole formula.
							result[i] = CalcNagr ? result[i].Substring(0, result[i].Length - 1) : "=0-0";
						}

						return result;

					case ReportType.Полная:
						// узлы РАСТРа строго последовательные в Exclell 
						for (int i = 0; i < m; i++)
						{
							// The full form ignores CalcNagr. If no connection has a column for
							// the quantity, the formula stays "=" and the trailing-character trim
							// leaves an empty string.
							result.Add("=");

							foreach (var line in Container.Where(x => x is Connection))
							{
								switch (Type)
								{
									case eCalcType.I:
										// When a quantity is disabled in the full layout, get_ic_*
										// returns null: the line has no column for it and adds no
										// term.
										if (((Connection)line).get_ic_I(RT, i) != null)
											result[i] = result[i] + Globals.ColChar(((Connection)line).get_ic_I(RT, i)) + ((Connection)line).get_ir_I(RT, i) + "+";
										break;
									case eCalcType.P:
										// get_ir_I gives the row for P and Q as well, because all
										// quantities of one hour share a row.
										if (((Connection)line).get_ic_P(RT, i) != null)
											result[i] = result[i] + Globals.ColChar(((Connection)line).get_ic_P(RT, i)) + ((Connection)line).get_ir_I(RT, i) + "+";
										break;
									case eCalcType.Q:
										if (((Connection)line).get_ic_Q(RT, i) != null)
											result[i] = result[i] + Globals.ColChar(((Connection)line).get_ic_Q(RT, i)) + ((Connection)line).get_ir_I(RT, i) + "+";
										break;
								}
							}
							// удалить последний плюс
							result[i] = result[i].Substring(0, result[i].Length - 1);
						}

						return result;
				}
				// Report types other than the two forms produce an empty list.
				return result;

			}


			catch (Exception ex)
			{

				System.Diagnostics.Trace.WriteLine("Error: " + ex.Message + " Line: " + ex.Source);
				return result;
			}

		}

		/// <summary>
		/// Recomputed from the connections on every read, with no caching.
		/// </summary>
		[Browsable(false)]
		[JsonIgnore]
		public List<double?> I_calc_sum
		{
			get
			{
				return calc_sum(eCalcType.I);
			}
		}

		[Browsable(false)]
		[JsonIgnore]
		public List<double?> P_calc_sum
		{
			get
			{
				return calc_sum(eCalcType.P);
			}
		}

		[Browsable(false)]
		[JsonIgnore]
		public List<double?> Q_calc_sum
		{
			get
			{
				return calc_sum(eCalcType.Q);
			}
		}

		#endregion

		#region Замеры

		/// <summary>
		/// Unlike MeasurmentElement, a busbar has a voltage series enabled by default.
		/// </summary>
		[Browsable(false)]
		public bool ExistU { get; set; } = true;
		[Browsable(false)]
		public List<double?> U = new List<double?>();      // кВ - Векторный сигнал
		[Browsable(false)]
		public List<double?> P = new List<double?>();      // МВт - Баланс рассчитан всегда
		[Browsable(false)]
		public List<double?> Q = new List<double?>();      // МВАр - Баланс рассчитан всегда

		#endregion

		// флаг расчета нагрузки
		[JsonIgnore]
		[Browsable(false)]
		public bool CalcNagr { get; set; } = true;

		#region Поля небаланса
		[Browsable(false)]
		[JsonIgnore]
		public List<double?> nb_I { get; set; } = new List<double?>();
		[Browsable(false)]
		[JsonIgnore]
		public List<double?> nb_P { get; set; } = new List<double?>();
		[Browsable(false)]
		[JsonIgnore]
		public List<double?> nb_Q { get; set; } = new List<double?>(); 
		#endregion

	}
}
