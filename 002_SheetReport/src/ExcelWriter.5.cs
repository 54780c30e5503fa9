/*
 * Writes the header of an Excel sheet report through interop: two bold title rows with the
 * measurement date, program version and substation, and a bordered column of 24 hourly time labels
 * under a four-row caption.
 */
using System;
using System.Collections.Generic;

using Microsoft.Office.Interop.Excel;
using Sheet.Core.Data;
using System.Reflection;

namespace Sheet.Report
{
	partial class ExcelWriter {
		public static void PrintTitle(Substation subst, _Worksheet ws) {
			Range title = ws.Range[ws.Cells[1, 1], ws.Cells[1, 1]];
			title.Merge();
			title.Cells.HorizontalAlignment = XlHAlign.xlHAlignLeft;
			title.Font.Size = 12;
			title.Font.Bold = true;
			ws.Cells[1, 1] = $"КОНТРОЛЬНЫЙ ЗАМЕР {subst.MeasurementDate:d MMM yyyy} г. ({Globals.ProgramName} v{Globals.Version}) ";
			// Starts with a space and ends each rating with "/", so dropping the last character
			// gives, for ratings 110 and 10, " 110/10"; with no levels only the space is removed.
			var vl = " ";
			foreach (VoltageLevel _rank in subst.Container) {
				vl += _rank.Rated.ToString("d") + "/";
			}
			vl = vl.Remove(vl.Length - 1);
			Range subtitle = ws.Range[ws.Cells[2, 1], ws.Cells[2, 1]];
			subtitle.Merge();
			subtitle.Cells.HorizontalAlignment = XlHAlign.xlHAlignLeft;
			subtitle.Font.Size = 12;
			subtitle.Font.Bold = true;
			ws.Cells[2,1] = $"Ведомость ПС {vl} кВ {subst.Name}";
		}

		
		public static void PrintTime(_Worksheet ws, int _ir, int _ic) {

			Range time = ws.Range[ws.Cells[_ir, _ic], ws.Cells[_ir + 3, _ic]];
			ExcelHelper.MergeBorder(time, 11, true, XlHAlign.xlHAlignCenter, XlBorderWeight.xlMedium);
			ws.Cells[_ir, _ic] = "Время";
			// Labels run 1:00 to 24:00 in rows _ir+4 to _ir+27, just below the merged caption.
			for (int _h = 0; _h <= 23; _h++) {
				ws.Cells[_ir + 4 + _h, _ic] = $"{1 + _h}:00";
			}
			Range border = ws.Range[ws.Cells[_ir + 4, _ic], ws.Cells[_ir + 4 + (24)-1, _ic]];
			border.BorderAround2(XlLineStyle.xlContinuous, XlBorderWeight.xlMedium, XlColorIndex.xlColorIndexAutomatic, Missing.Value, Missing.Value);
			// The elapsed-hour format shows a full day as 24:00 rather than 0:00.
			border.NumberFormat = "[h]:mm";
		}
	}
}
