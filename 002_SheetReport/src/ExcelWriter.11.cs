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
        int T_ir=-1;

        /// <summary>
        /// 罗列出所有开关待选的
        /// </summary>
        /// <param name="wb">工作目录</param>
        /// <param name="substation">变电站信息</param>
        async void ToChange(_Workbook wb, Substation substation)
        {
            Debug.WriteLine("鲁13");
            try
            {
                int index=0;
                // The progress total is the sum of every breaker's Rated value; an empty breaker
                // list gives a total of 0.
                substation.BreakerList.ForEach(x =>index+=x.Rated);
                frmPrgs frmprgs= new frmPrgs(index, 1, substation.Profile.ExcelFile);
                // The progress window is shown modally on a worker thread, so the dialog blocks
                // that thread and not this method; the task is not awaited.
                var task = Task.Run(() =>
                {
                    frmprgs.ShowDialog();
                });

                Debug.WriteLine("如果仓");    
                // T_ir is the row just above where tr starts scanning, since tr increments the row
                // before reading it.
                T_ir = 4;  
                await ToChange1(wb, substation);
            }
            catch (Exception error)
            {
               Debug.WriteLine(error.Message);
            }
        }

        /// <summary>
        /// 创建计算数据表
        /// </summary>
        /// <param name="wb">工作目录</param>
        /// <param name="substation">变电站信息</param>
        async void ToCreate(_Workbook wb, Substation substation) {
            try
            {
                int index = 0;
                substation.BreakerList.ForEach(x => index += x.Rated);
                frmPrgs frmprgs = new frmPrgs(index, 2, substation.Profile.ExcelFile);
                var task = Task.Run(() => { 
                    frmprgs.ShowDialog();   
                });
                Debug.WriteLine("睡单数");
                T_ir = 4;
                await ToCreate1(wb, substation);
         
            }
            catch (Exception error)
            {
                Debug.WriteLine(error.Message);
            }
        }

        private void cr(string par, int wide, XlBorderWeight border=XlBorderWeight.xlThin)
        {
            // Merges wide cells starting at the current column on row ir_, writes par into the
            // first one, then advances _ic past the merged block so calls lay cells left to right.
            r = ws.Range[ws.Cells[ir_, _ic], ws.Cells[ir_, _ic+wide-1]];
            ExcelHelper.MergeBorder(r, 12, false,XlHAlign.xlHAlignCenter, border);
            ws.Cells[ir_, _ic] = par; 
            _ic+=wide; 
        }

        /// <summary>
        /// Scans downward from the row after T_ir for a row whose column 1 equals tr_name and
        /// column 3 equals prop, returning column 5 as a double; returns null if no match within 50
        /// rows, the cell is empty, or any read or conversion throws.
        /// </summary>
        Nullable<double> tr(int T_ir, string tr_name,string prop)
        {
            int tr_name_index=3, rate_index = 5;
            int row = T_ir;
            try
            {
                string name, name_prop;
                do
                {
                    row++;
                    name = ws.Cells[row, 1].value;
                    name_prop = ws.Cells[row, tr_name_index].value;
                    if (row > T_ir + 50) return null;
                } while (name != tr_name || name_prop != prop);
                var par = ws.Cells[row,rate_index].value;
                if (par == null) return null;
                double proportion_sum = Convert.ToDouble(par);
                return proportion_sum;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private void ct(string par) {
            r = ws.Range[ws.Cells[_ir + r_add + 4+20, _ic], ws.Cells[_ir + r_add + 4+20, _ic+prop_wide_name - 1]];
            ExcelHelper.Merge(r, 11, false, XlHAlign.xlHAlignLeft);
            r = ws.Range[ws.Cells[_ir + r_add + 4+20, _ic+prop_wide_name], ws.Cells[_ir + r_add + 4+20, _ic+prop_wide_name+ prop_wide_val - 1]];
            ExcelHelper.Merge(r, 11, false, XlHAlign.xlHAlignLeft);
            ws.Cells[_ir + r_add + 4+20, _ic] = par;
            // With a one-column name area, the column is widened to fit the text plus two
            // characters.
            if (prop_wide_name == 1) ws.Columns[_ic].ColumnWidth = par.Length + 2;
        }
    }
}
