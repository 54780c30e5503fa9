using Microsoft.Office.Interop.Excel;
using Sheet.Core;
using Sheet.Core.Data;
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows.Forms;
using Application = Microsoft.Office.Interop.Excel.Application;

namespace Sheet.Report
{
    partial class ExcelWriter
    {
    }
}
