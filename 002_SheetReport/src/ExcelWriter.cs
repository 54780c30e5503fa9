/*
 * Routes an Excel report build to one of two layouts chosen by substation.Report: Краткая gives
 * the vertical layout and Полная gives the full one. The workbook entry writes every worksheet
 * with the same layout, and the per-sheet entry writes one sheet. The Itog entry makes the same
 * choice but calls through Instance rather than a static method.
 */
using Microsoft.Office.Interop.Excel;
using Sheet.Core.Data;
using System;

namespace Sheet.Report
{
    partial class ExcelWriter
    {
        public const int StartROW= 4;
        public const int StartCOL = 1;
        public const int StartCOLVertical = 4;

        public const int ir = 4;
        public const int ir_1 = 5;
        public const int ir_2 = 6;
        public const int ir_3 = 7;
        public const int ir_4 = 8;


        /// <summary>
        /// Как пишется в Excel
        /// </summary>
        public const int MeasurmentHourStart = 1;
        /// <summary>
        /// Start 1 through Stop 24 inclusive spans 24 - 1 + 1 = 24 hours, matching TotalHours.
        /// </summary>
        public const int MeasurmentHourStop = 24;
        public const int TotalHours = 24;
        /// <summary>
        /// The layout is chosen once from substation.Report and then applied to every sheet in the
        /// workbook. Any report type other than Краткая or Полная throws to the caller before any
        /// sheet is written.
        /// </summary>
        public static void CreateReport_wb(_Workbook wb, Substation substation )
        {
            switch (substation.Report)
            {
                case ReportType.Краткая:
                    foreach (_Worksheet ws in wb.Worksheets)
                    {
                        CreateReportVertical_ws(ws, substation);
                    }

                    break;
                case ReportType.Полная:
                    foreach (_Worksheet ws in wb.Worksheets)
                    {
                        CreateReportFull_ws(ws, substation);

                    }

                    break;
                default:
                    throw new Exception("Уходим, интэр не написан");
            }
        }
        /// <summary>
        /// Same choice as CreateReport_wb but for one sheet; with no default branch, any other
        /// report type returns without writing or throwing.
        /// </summary>
        public static  void CreateReport_ws(_Worksheet ws, Substation substation)
        {

            switch (substation.Report)
            {
                case ReportType.Краткая:
                    
                        CreateReportVertical_ws(ws, substation);
                   

                    break;
                case ReportType.Полная:
                   
                        CreateReportFull_ws(ws, substation);

                    

                    break;
            }
        }


        /// <summary>
        /// Itog variant of the per-sheet choice; as in CreateReport_ws, a report type other than
        /// Краткая or Полная leaves the sheet untouched.
        /// </summary>
        public static void CreateReport_Itog_ws(_Worksheet ws, Substation substation)
        {

            switch (substation.Report)
            {
                case ReportType.Краткая:

                    Instance.CreateReportItogVertical_ws(ws, substation);


                    break;
                case ReportType.Полная:

                    Instance.CreateReportItogFull_ws(ws, substation);



                    break;
            }
        }

    }
}
