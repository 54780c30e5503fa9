using Microsoft.Office.Interop.Excel;
using Sheet.Core.Form;
using Sheet.CRab.Form;
using Sheet.Report.Class.ExcelWriter;
using Sheet.Report.Sch;
using Application = Microsoft.Office.Interop.Excel.Application;

namespace Sheet.Report
{
    internal partial class ExcelWriter
    { 
      
    }
   
}
