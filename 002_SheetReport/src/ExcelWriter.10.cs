/*
 * Builds the imbalance and calculated-value sections of an Excel report sheet for transformers,
 * breakers and connections, writing both numbers and cell formulas. Every routine takes a start
 * row and column and a report type. The short report lays elements out one per row and the full
 * one lays them across columns, so the returned position is a row or a column to match.
 * CalcTransformerNeb fills each winding's imbalance element from its busbar sums, and
 * CorrectionTransformerNeb then moves imbalance between paired windings using the formula and
 * value lists that CalcTransformerNeb fills.
 */
using System;
using System.Linq;
using Microsoft.Office.Interop.Excel;
using System.Diagnostics;
using System.Windows.Forms;
using Sheet.Core.Data;

namespace Sheet.Report
{
	internal partial class ExcelWriter
	{
		/// <summary>
		/// Shared instance, created once by the static initializer.
		/// </summary>
		public static ExcelWriter Instance { get; } = new ExcelWriter();

		/// <summary>
		/// Рассчет нейбаланса трансформатора
		/// </summary>
		/// <param name="tr">трансформатор</param>
		/// <param name="ws">лист</param>
		/// <param name="_ir">строка</param>
		/// <param name="_ic">колонка</param>
		/// <param name="RT">тип отчета</param>
		/// <returns>следующую строку</returns>
		private int CalcTransformerNeb(PowerTransformer tr, Int32 hours_count, _Worksheet ws, Int32 _ir, Int32 _ic = 0, ReportType RT = ReportType.Краткая)
		{
			// i is the position handed back to the caller: the row in the short report, the column
			// in the full one. It is refreshed after each winding is written.
			int i = (RT == ReportType.Краткая) ? _ir : _ic;
			// The full report always covers 24 hourly values, whatever count was passed in.
			hours_count = (RT == ReportType.Краткая) ? hours_count : 24;

			// A missing transformer or winding list writes nothing and returns 0, not the start
			// position.
			if (tr == null) return 0;
			if (tr.Container == null) return 0;

			foreach (WindingTransformer WT in tr.Container)
			{
				NebalansElement cct = WT.me_tr_nb;
				cct.CalcType.Add(eCalcType.nebalansAll);
				// The busbar and formula lists are rebuilt from empty on each call, so repeated
				// calls do not append to earlier results.
				WT.Busbar.nb_I.Clear();
				WT.Busbar.nb_P.Clear();
				WT.Busbar.nb_Q.Clear();
				WT.me_tr_nb.nbI_formula.Clear();
				WT.me_tr_nb.nbP_formula.Clear();
				WT.me_tr_nb.nbQ_formula.Clear();

				if (WT.ExistI)
				{
					// First pass adds one formula per busbar voltage entry, referencing only the
					// winding's own current cell. The next loop overwrites the entries it covers
					// with the full difference, and any later entries keep this form.
					for (int j = 0; j < WT.Busbar.U.Count; j++)
					{
						cct.ExistI = cct.ExistI_calc = false;
						string a = "=" + Globals.ColChar(WT.Exc_Pos.get_ic_I(RT, j)) + WT.Exc_Pos.get_ir(RT, j);
						cct.nbI_formula.Add(WT.CalcNebalans ? a : "=0-0");
					}
					for (int j = 0; j < WT.Busbar.I_calc_sum.Count; j++)
					{
						cct.ExistI = cct.ExistI_calc = false;
						// Value imbalance for hour j is the winding reading minus the busbar
						// calculated sum, or 0.0 when imbalance is off for this winding. For
						// example, I=120 and sum=115 give 5.
						WT.Busbar.nb_I.Add(WT.CalcNebalans ? (WT.I[j].Value - WT.Busbar.I_calc_sum[j]) : 0.0);

						// In the short report this is the winding cell minus the busbar's current
						// cell, for example "=C7-F12".
						string a = "=" + Globals.ColChar(WT.Exc_Pos.get_ic_I(RT, j)) + WT.Exc_Pos.get_ir(RT, j) + "-" + Globals.ColChar(WT.Busbar.Exc_Pos.get_ic_I(RT, j)) + WT.Busbar.Exc_Pos.get_ir(RT, j);
						if (RT == ReportType.Полная)
						{
							// The full report subtracts the busbar's own sum formula instead of
							// its cell. "=B5+B6" loses its leading "=" and the result becomes
							// "=C7-(B5+B6)".
							string t = WT.Busbar.calc_sum_formula(eCalcType.I, RT)[j];
							t = (String.IsNullOrEmpty(t)) ? "" : t.Substring(1, t.Length - 1);
							t = "(" + t + ")";
							a = "=" + Globals.ColChar(WT.Exc_Pos.get_ic_I(RT, j)) + WT.Exc_Pos.get_ir(RT, j) + "-" + t;
						}
						cct.nbI_formula[j] = WT.CalcNebalans ? a : "=0-0";
					}
				}
				if (WT.ExistP)
				{
					for (int j = 0; j < WT.Busbar.U.Count; j++)
					{
						cct.ExistP = cct.ExistP_calc = false;
						string a = "=" + Globals.ColChar(WT.get_ic_P(RT, j)) + WT.get_ir_I(RT, j);
						cct.nbP_formula.Add(WT.CalcNebalans ? a : "=0-0");
					}
					for (int j = 0; j < WT.Busbar.P_calc_sum.Count; j++)
					{
						cct.ExistP = cct.ExistP_calc = false;
						WT.Busbar.nb_P.Add(WT.CalcNebalans ? (WT.P[j].Value - WT.Busbar.P_calc_sum[j]) : 0.0);
						string ff = "";

						// The busbar's P value sits one column to the right of its current column,
						// and Q below sits two to the right. Winding P and Q rows come from
						// get_ir_I.
						ff = "=" + Globals.ColChar(WT.get_ic_P(RT, j)) + WT.get_ir_I(RT, j) + "-" + Globals.ColChar(WT.Busbar.Exc_Pos.get_ic_I(RT, j) + 1) + WT.Busbar.Exc_Pos.get_ir(RT, j);
						if (RT == ReportType.Полная)
						{
							string t = WT.Busbar.calc_sum_formula(eCalcType.P, RT)[j];
							t = (String.IsNullOrEmpty(t)) ? "" : t.Substring(1, t.Length - 1);
							t = "(" + t + ")";
							ff = "=" + Globals.ColChar(WT.get_ic_P(RT, j)) + WT.get_ir_I(RT, j) + "-" + t;
						}
						cct.nbP_formula[j] = WT.CalcNebalans ? ff : "=0-0";
					}
				}
				if (WT.ExistQ)
				{
					for (int j = 0; j < WT.Busbar.U.Count; j++)
					{
						cct.ExistQ = cct.ExistQ_calc = false;
						string a = "=" + Globals.ColChar(WT.get_ic_Q(RT, j)) + WT.get_ir_I(RT, j);
						cct.nbQ_formula.Add(WT.CalcNebalans ? a : "=0-0");
					}
					for (int j = 0; j < WT.Busbar.P_calc_sum.Count; j++)
					{
						cct.ExistQ = cct.ExistQ_calc = false;
						WT.Busbar.nb_Q.Add(WT.CalcNebalans ? (WT.Q[j].Value - WT.Busbar.Q_calc_sum[j]) : 0.0);
						string ff = "";

						ff = "=" + Globals.ColChar(WT.get_ic_Q(RT, j)) + WT.get_ir_I(RT, j) + "-" + Globals.ColChar(WT.Busbar.Exc_Pos.get_ic_I(RT, j) + 2) + WT.Busbar.Exc_Pos.get_ir(RT, j);
						if (RT == ReportType.Полная)
						{
							string t = WT.Busbar.calc_sum_formula(eCalcType.Q, RT)[j];
							t = (String.IsNullOrEmpty(t)) ? "" : t.Substring(1, t.Length - 1);
							t = "(" + t + ")";
							ff = "=" + Globals.ColChar(WT.get_ic_Q(RT, j)) + WT.get_ir_I(RT, j) + "-" + t;
						}
						cct.nbQ_formula[j] = WT.CalcNebalans ? ff : "=0-0";
					}
				}


				// When no imbalance values were added, because the quantity is absent or the
				// busbar has no sums, the element falls back to the winding's own readings.
				cct.I = (WT.Busbar.nb_I.Count == 0) ? WT.I : WT.Busbar.nb_I;
				cct.P = (WT.Busbar.nb_P.Count == 0) ? WT.P : WT.Busbar.nb_P;
				cct.Q = (WT.Busbar.nb_Q.Count == 0) ? WT.Q : WT.Busbar.nb_Q;

                // The loops above cleared the element's Exist flags. In the full report they are
                // restored from the winding, while in the short report processed quantities stay
                // cleared.
                if (RT == ReportType.Полная)
                {
                    cct.ExistI = WT.ExistI;
                    cct.ExistP = WT.ExistP;
                    cct.ExistQ = WT.ExistQ;
                }

				// Writes the element and advances _ir or _ic by reference, so the next winding
				// lands after it.
				WriteCheckCalcData(ws, ref _ir, ref _ic, hours_count, cct, RT);
				i = (RT == ReportType.Краткая) ? _ir : _ic;
			}
			return i;
		}

		/// <summary>
		/// Выполняет корректировку нейбаланса между обмотками одного ВН и разных СН 
		/// если обмотки совпадают по номиналу ВН
		/// если где-то нет данных, а у другой обмотки они есть, то значения записываются вместо нуля
		/// </summary>
		/// <param name="tr1">В.Н.</param>
		/// <param name="tr2">С.Н.</param>
		/// <param name="ws">Excel лист</param>
		/// <param name="_ir">строка</param>
		/// <param name="_ic">колонка</param>
		/// <param name="RT">тип выгрузки</param>
		private void CorrectionTransformerNeb(PowerTransformer tr1, PowerTransformer tr2, Int32 hours_count, _Worksheet ws, Int32 _ir, Int32 _ic = 0, ReportType RT = ReportType.Краткая)
		{
			// For each pair of windings whose busbars have the same rating, an hour where one
			// winding reads zero and the other does not has its imbalance moved to the reading
			// winding. The subtrahend part of the formula is appended and the values are summed,
			// then the zero side is set to "=0" and 0.0. Any exception is traced and passed on
			// to the caller.
			try
			{
				foreach (WindingTransformer WT in tr1.Container)
				{
					// Each winding of tr1 is paired with every winding of tr2 whose busbar has an
					// equal rating, so one tr1 winding can take part in several pairs.
					foreach (WindingTransformer tr_temp in tr2.Container.Where(x => x.Busbar.Rated == WT.Busbar.Rated))
					{
						// The pass runs when both windings carry current, and the P and Q blocks
						// inside use the same hour index k.
						if (WT.ExistI && tr_temp.ExistI )
						{
							for (int k = 0; k < WT.Busbar.I_calc_sum.Count; k++)
							{
								if (WT.I[k].Value == 0.0 && tr_temp.I[k].Value != 0.0)
								{
									string t = WT.me_tr_nb.nbI_formula[k];
									// Keeps the text from the first minus sign onward, which is
									// the subtracted part. "=C7-(B5+B6)" gives "-(B5+B6)", and
									// appending that to the other side's "=D7-(E5)" yields
									// "=D7-(E5)-(B5+B6)". With no minus after the start, nothing
									// is appended.
									t = t.IndexOf("-") > 0 ? t.Substring(t.IndexOf("-")) : "";
									tr_temp.me_tr_nb.nbI_formula[k] += t;
									tr_temp.me_tr_nb.I[k] += WT.me_tr_nb.I[k];
									WT.me_tr_nb.nbI_formula[k] = "=0";
									WT.me_tr_nb.I[k] = 0.0;
								}
								else if (WT.I[k].Value != 0.0 && tr_temp.I[k].Value == 0.0)
								{
									string t = tr_temp.me_tr_nb.nbI_formula[k];
									t = t.IndexOf("-") > 0 ? t.Substring(t.IndexOf("-")) : "";
									WT.me_tr_nb.nbI_formula[k] += t;
									WT.me_tr_nb.I[k] += tr_temp.me_tr_nb.I[k];
									tr_temp.me_tr_nb.nbI_formula[k] = "=0";
									tr_temp.me_tr_nb.I[k] = 0.0;
								}
								if (WT.P[k].Value == 0.0 && tr_temp.P[k].Value != 0.0)
								{
									string t = WT.me_tr_nb.nbP_formula[k];
									t = t.IndexOf("-") > 0 ? t.Substring(t.IndexOf("-")) : "";
									tr_temp.me_tr_nb.nbP_formula[k] += t;
									tr_temp.me_tr_nb.P[k] += WT.me_tr_nb.P[k];
									WT.me_tr_nb.nbP_formula[k] = "=0";
									WT.me_tr_nb.P[k] = 0.0;
								}
								else if (WT.P[k].Value != 0.0 && tr_temp.P[k].Value == 0.0)
								{
									string t = tr_temp.me_tr_nb.nbP_formula[k];
									t = t.IndexOf("-") > 0 ? t.Substring(t.IndexOf("-")) : "";
									WT.me_tr_nb.nbP_formula[k] += t;
									WT.me_tr_nb.P[k] += tr_temp.me_tr_nb.P[k];
									tr_temp.me_tr_nb.nbP_formula[k] = "=0";
									tr_temp.me_tr_nb.P[k] = 0.0;
								}
								if (WT.Q[k].Value == 0.0 && tr_temp.Q[k].Value != 0.0)
								{
									string t = WT.me_tr_nb.nbQ_formula[k];
									t = t.IndexOf("-") > 0 ? t.Substring(t.IndexOf("-")) : "";
									tr_temp.me_tr_nb.nbQ_formula[k] += t;
									tr_temp.me_tr_nb.Q[k] += WT.me_tr_nb.Q[k];
									WT.me_tr_nb.nbQ_formula[k] = "=0";
									WT.me_tr_nb.Q[k] = 0.0;
								}
								else if (WT.Q[k].Value != 0.0 && tr_temp.Q[k].Value == 0.0)
								{
									string t = tr_temp.me_tr_nb.nbQ_formula[k];
									t = t.IndexOf("-") > 0 ? t.Substring(t.IndexOf("-")) : "";
									WT.me_tr_nb.nbQ_formula[k] += t;
									WT.me_tr_nb.Q[k] += tr_temp.me_tr_nb.Q[k];
									tr_temp.me_tr_nb.nbQ_formula[k] = "=0";
									tr_temp.me_tr_nb.Q[k] = 0.0;
								}
							}
						}

						// Both elements are written once per pair. The tr1 element goes at the
						// current row and advances _ir.
						WriteCheckCalcData(ws, ref _ir, ref _ic, hours_count, WT.me_tr_nb, RT);
						// ir_temp is a copy, so the tr2 write does not move _ir, while _ic is
						// shared by reference with both writes. For example, an _ir of 10 and
						// three tr1 windings place the tr2 element at row 12.
						int ir_temp = _ir - 1 + tr1.Container.Count;
						WriteCheckCalcData(ws, ref ir_temp, ref _ic, hours_count, tr_temp.me_tr_nb, RT);

					}
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.ToString());
				throw;
			}

		}

		/// <summary>
		/// рассчет выключателей
		/// </summary>
		/// <param name="subst">подстанция</param>
		/// <param name="ws">лист</param>
		/// <param name="_ir">строка</param>
		/// <param name="_ic">колонка</param>
		/// <param name="RT">тип отчета</param>
		/// <returns>строка или колонка для последующего расчета</returns>
		private Int32 CalcBreakers(Substation subst, _Worksheet ws, Int32 _ir, Int32 _ic = 0, ReportType RT = ReportType.Краткая)
		{
			int i = (RT == ReportType.Краткая) ? _ir : _ic;
			// ir and ic are working copies advanced per breaker, and i follows whichever one the
			// report type uses.
			int ir = _ir, ic = _ic;
			foreach (var vl in subst.Container)
			{
				// Breakers are grouped under the voltage level whose rating they share, so the
				// output follows the level order.
				if (subst.Breakers.Where(x => x.Rated == vl.Rated).Count() > 0)
				{
					foreach (Breaker b in subst.Breakers.Where(x => x.Rated == vl.Rated))
					{
						bool ch = false;
						switch (RT)
						{
							case ReportType.Краткая:
								ch = ReadData(ws, ir, ic, subst.hours_count, (MeasurmentElement)b);
								break;
							case ReportType.Полная:
								// The full report reads 24 hours, while the short one uses the
								// substation's own hour count.
								ch = ReadData2(ws, ir, ic, 24, b);
								break;
						}
						if (ch)
						{
							// Voltage comes from the breaker's first connected element when it has
							// voltage, otherwise from the second. A breaker whose first element
							// lacks voltage therefore needs at least two elements.
							b.U = b.Container[0].ExistU ? b.Container[0].U : b.Container[1].U;
							CalcData(b, RT);
							// b.I.Count, the number of values just read, sets how many hours are
							// written.
							WriteCalcData(ws, ir, ic, b.I.Count, b, RT);
						}
						// The position advances even when reading failed, so each breaker keeps
						// its slot. That slot is one row in the short report, and as many columns
						// as the breaker has measurements in the full one.
						switch (RT)
						{
							case ReportType.Краткая:
								ir++;
								i = ir;
								break;
							case ReportType.Полная:
								ic += b.MeasurmentCount();
								i = ic;
								break;
						}
					}
				}
			}
			// With no matching breakers the start position is returned unchanged.
			return i;
		}

		/// <summary>
		/// расчет принадлежностей
		/// </summary>
		/// <param name="voltageLevel">уровень</param>
		/// <param name="ws">лист</param>
		/// <param name="_ir">строка</param>
		/// <param name="_ic">колонка</param>
		/// <param name="RT">тип отчета</param>
		/// <returns>строка или колонка для последующей записи</returns>
		private Int32 CalcConnection(VoltageLevel voltageLevel, Int32 hours_count, _Worksheet ws, Int32 _ir, Int32 _ic = 0, ReportType RT = ReportType.Краткая)
		{
			// As in CalcBreakers, i tracks the row for the short report and the column for the
			// full one.
			int i = (RT == ReportType.Краткая) ? _ir : _ic;
			int ir = _ir, ic = _ic;
			foreach (Busbar busbar in voltageLevel.Container)
			{
				// Only Connection items of each busbar are processed, and its other members are
				// skipped.
				if (busbar.Container.Count(x => x is Connection) != 0)//если есть принадлежности
				{
					foreach (Connection con in busbar.Container.Where(x => x is Connection))//для них
					{
						bool ch = false;
						switch (RT)//запись и расчет
						{
							case ReportType.Краткая:
								ch = ReadData(ws, ir, ic, hours_count, (MeasurmentElement)con);
								break;
							case ReportType.Полная:
								// Unlike CalcBreakers, the full report here reads the passed hour
								// count rather than a fixed 24.
								ch = ReadData2(ws, ir, ic, hours_count, con);
								break;
						}
						if (ch)
						{
							// Connections take the voltage of their busbar before the calculation.
							con.U = busbar.U;
							CalcData(con, RT);
							WriteCalcData(ws, ir, ic, hours_count, con, RT);
						}
						// The slot advances whether or not data was read, which keeps later
						// connections aligned.
						switch (RT)
						{
							case ReportType.Краткая:
								ir++;
								i = ir;
								break;
							case ReportType.Полная:
								ic += con.MeasurmentCount();
								i = ic;
								break;
						}
					}
				}
			}
			return i;
		}
	}
}
