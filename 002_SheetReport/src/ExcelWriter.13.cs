using Microsoft.Office.Interop.Excel;
using Application = Microsoft.Office.Interop.Excel.Application;

namespace Sheet.Report
{
    internal partial class ExcelWriter
    { 
      
    }
   
}
