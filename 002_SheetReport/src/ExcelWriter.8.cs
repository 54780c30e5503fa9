/*
 * Writes substation equipment into an Excel sheet as vertical blocks of rows. Each method starts
 * at row _ir and returns the next free row, so calls can be chained. Column 1 holds a group label
 * merged over the block, and columns 2 and 3 hold names. From column 4 on, each hour takes four
 * columns in the order I, P, Q, U. PrintNoData marks the quantities an element lacks, while
 * HighLighttData colours the ones it has.
 */
using System;
using System.Data;
using System.Linq;
using Sheet.Core.Data;
using Excel = Microsoft.Office.Interop.Excel;

namespace Sheet.Report
{
    partial class ExcelWriter
    {
        private static int PrintConnectionVertical(VoltageLevel voltageLevel, int hours_count, Excel._Worksheet ws, int _ir)
        {
			int i = _ir;

			foreach (Busbar busbar in voltageLevel.Container)
			{
				// Busbars without connections add no rows.
				if (busbar.Container.Count(x => x is Connection) != 0)
				{
					foreach (Connection vl in busbar.Container.Where(x => x is Connection))
					{
						ws.Cells[i, 2] = busbar.Name;
						ws.Cells[i, 3] = vl.Name;
						ExcelHelper.PrintCellBorder(ws, i, 2, Excel.XlBorderWeight.xlThin, Excel.XlHAlign.xlHAlignCenter);
						ExcelHelper.PrintCellBorder(ws, i, 3, Excel.XlBorderWeight.xlThin, Excel.XlHAlign.xlHAlignLeft, true);
						PrintNoData(ws, i, 4, hours_count, vl);
						i++;
					}
				}
			}

			// The merge and voltage label are skipped when no connection row was written, so a
			// voltage level with no connections leaves the sheet untouched and returns _ir.
			if (i > _ir)
			{
				ExcelHelper.MergeBorder(ws.Range[ws.Cells[_ir, 1], ws.Cells[i - 1, 1]], 12, false, Excel.XlHAlign.xlHAlignCenter, Excel.XlBorderWeight.xlMedium);
				ws.Cells[_ir, 1] = ((int)voltageLevel.Rated).ToString() ?? "";

			}
			return i;
		}

		public static int PrintTransformerVertical(PowerTransformer tr, int HoursCount, Excel._Worksheet ws, int _ir)
		{
			// Sorts the winding list in place, so the caller's transformer keeps the new order.
			tr.Container.Sort();
			int i = _ir;

			if (tr.ExistRPN)
			{
				ExcelHelper.MergeBorder(ws.Range[ws.Cells[i, 2], ws.Cells[i, 3]], 11, false, Excel.XlHAlign.xlHAlignCenter, Excel.XlBorderWeight.xlThin);
				ws.Cells[i, 2] = "РПН";

				for (int k = 0; k < HoursCount; k++)
				{
					// Each hour's four value columns are merged into one cell showing the tap
					// position; for example, hour k=1 covers columns 8 to 11.
					ExcelHelper.MergeBorder(ws.Range[ws.Cells[i, 4 + k * 4], ws.Cells[i, 7 + k * 4]], 11, false, Excel.XlHAlign.xlHAlignCenter, Excel.XlBorderWeight.xlMedium);
					ws.Cells[i, 4 + k * 4] = tr.NumRPN;
				}

				i++;
			}
			foreach (var WindingTransforme in tr.Container)
			{

				ws.Cells[i, 2] = ((int)WindingTransforme.Busbar.Rated).ToString("d") + " кВ";
				ws.Cells[i, 3] = WindingTransforme.Busbar.Name;
				ExcelHelper.PrintCellBorder(ws, i, 2, Excel.XlBorderWeight.xlThin, Excel.XlHAlign.xlHAlignCenter);
				ExcelHelper.PrintCellBorder(ws, i, 3, Excel.XlBorderWeight.xlThin, Excel.XlHAlign.xlHAlignCenter);
				PrintNoData(ws, i, 4, HoursCount, WindingTransforme);
				
				i++;
			}

			// Column 1 spans the RPN row, if any, plus one row per winding.
			ExcelHelper.MergeBorder(ws.Range[ws.Cells[_ir, 1], ws.Cells[i - 1, 1]], 12, false, Excel.XlHAlign.xlHAlignCenter, Excel.XlBorderWeight.xlMedium);
			ws.Cells[_ir, 1] = tr.Name;
			return i;
		}

		private static int PrintBreakersVertical(Substation subst, Excel._Worksheet ws, int _ir)
		{
			int i = _ir;
			foreach (var vl in subst.Container)
			{
				// Breakers are grouped by matching their rated voltage to this level. The merge is
				// sized from this count before the rows are written.
				int num = subst.Breakers.Where(x => x.Rated == vl.Rated).Count();
				if (num > 0)
				{
					ExcelHelper.MergeBorder(ws.Range[ws.Cells[i, 1], ws.Cells[i + num - 1, 1]], 12, false, Excel.XlHAlign.xlHAlignCenter, Excel.XlBorderWeight.xlMedium);
					ws.Cells[i, 1] = ((int)vl.Rated).ToString() ?? "";

					foreach (Breaker breaker in subst.Breakers.Where(x => x.Rated == vl.Rated))
					{
						// PrintBreakerVertical returns the next row, which advances i across
						// breakers.
						i = PrintBreakerVertical(breaker, subst.hours_count, ws, i);
					}
				}
			}
			return i;
		}

		private static void PrintNoData(Excel._Worksheet ws, int ir, int ic, int HoursCount, MeasurmentElement me)
		{
			// Hour i's quantities sit at columns ic+4i to ic+4i+3; with ic=4 and i=2 that is
			// columns 12 to 15.
			for (int i = 0; i < HoursCount; i++)
			{
				if (!me.ExistI)
				{
					ExcelHelper.PrintCellBorderNoData(ws, ir, ic + i * 4);
				}
				if (!me.ExistP)
				{
					ExcelHelper.PrintCellBorderNoData(ws, ir, ic + 1 + i * 4);
				}
				if (!me.ExistQ)
				{
					ExcelHelper.PrintCellBorderNoData(ws, ir, ic + 2 + i * 4);
				}
				if (!me.ExistU)
				{
					ExcelHelper.PrintCellBorderNoData(ws, ir, ic + 3 + i * 4);
				}
			}
		}

		private static void HighLighttData(Excel._Worksheet ws, int ir, int ic, int HoursCount, MeasurmentElement me, Excel.XlRgbColor Color)
		{
			// The inverse of PrintNoData: only cells of quantities the element measures get the
			// colour.
			for (int i = 0; i < HoursCount; i++)
			{
				if (me.ExistI)
				{
					ExcelHelper.HighLightCellBorder(ws, ir, ic + i * 4, Color);
				}
				if (me.ExistP)
				{
					ExcelHelper.HighLightCellBorder(ws, ir, ic + 1 + i * 4, Color);
				}
				if (me.ExistQ)
				{
					ExcelHelper.HighLightCellBorder(ws, ir, ic + 2 + i * 4, Color);
				}
				if (me.ExistU)
				{
					ExcelHelper.HighLightCellBorder(ws, ir, ic + 3 + i * 4, Color);
				}
			}
		}
	}
}
