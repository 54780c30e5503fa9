/*
 * Drives Excel through COM interop to build substation report workbooks: a method starts an Excel
 * process, creates or opens a workbook, passes a worksheet to ExcelWriter to fill, optionally
 * saves the result, and closes Excel when it is not to be shown. The single-substation methods
 * each produce one sheet, while the common methods loop over a list, raise ItemNotify per item and
 * FinishNotify at the end, and check a CancellationToken before each item. The common methods
 * finish by turning the workbook's first sheet into a linked list of the report sheets through
 * CreateCommonDescription. The result methods reopen per-substation files saved under the registry
 * root to write result data into them or read it back into Busbar objects.
 */
using System;
using System.Collections.Generic;
using Microsoft.Office.Interop.Excel;
using Sheet.Core.Data;
using System.IO;
using System.Runtime.InteropServices;
using System.Linq;
using System.Threading.Tasks;
using System.Diagnostics;
using Excel = Microsoft.Office.Interop.Excel;
using System.Threading;

namespace Sheet.Report
{
    /// <summary>
    /// Raised once per substation in the common reports with its name, its zero-based position in
    /// the list and the list length, before that substation is processed.
    /// </summary>
    public delegate void ProgressItemHandler(string name, int index, int count);
    /// <summary>
    /// Raised when a common report ends, normally or on cancellation, with the wall-clock time
    /// since the method started; an early abort reports a zero TimeSpan.
    /// </summary>
    public delegate void ProgressFinishHandler(TimeSpan elapsed);

    /// <summary>
    /// Stateful, because the single-report methods overwrite the two date fields on every call, so
    /// concurrent calls on one instance share them.
    /// </summary>
    public class ExcelManager
    {
        /// <summary>
        /// Shared instance created once by the static constructor; the public constructor still
        /// allows separate instances with their own event subscribers.
        /// </summary>
        public static ExcelManager Instance { get; }
        static ExcelManager()
        {
            Instance = new ExcelManager();
        }

        /// <summary>
        /// Root directory for the result folders, read on every access from the current user's
        /// registry hive; the value falls back to an empty string when the named value is absent.
        /// </summary>
        public string m_ROOT
        {
            get
            {
                return (Microsoft.Win32.Registry.CurrentUser
               .OpenSubKey("Software\\ZamerSeti\\RootDir", false)
               .GetValue("RootDir", "").ToString());
            }
        }

        public event ProgressItemHandler ItemNotify;
        public event ProgressFinishHandler FinishNotify;

        DateTime dateCreate;
        DateTime dateZamer;

        public ExcelManager() {}
        
        /// <summary>
        /// Builds a single-sheet report for one substation and saves a copy to di when di is given.
        /// Without di, the workbook is only built in Excel. A hidden Excel is closed either way.
        /// </summary>
        public void CreateReport(Substation substation, DateTime date, bool visible, DirectoryInfo di = null)
        {
            // This check sits outside the try block, so a null substation reaches the caller as an
            // exception instead of a message box.
            if (substation == null)
            {
                throw new ArgumentException("Substation  argument is null");
            }

            try
            {
                dateCreate = date;
                dateZamer = substation.MeasurementDate;

                // Each call starts its own Excel process; only the cleanup branch below ends it.
                Application excelApp = new Excel.Application();

                // Unlike the vertical and full variants, visibility is applied before writing, so
                // a visible Excel shows the sheet while it is being filled.
                excelApp.Visible = visible;
                excelApp.StandardFont = "Times New Roman";
                Application excelAppl = excelApp;
                excelAppl.UserControl = false;

                // A new workbook starts with Excel's default sheet, and that active sheet is the
                // one the writer fills.
                Excel._Workbook oWB = excelAppl.Workbooks.Add(System.Reflection.Missing.Value);
                Excel._Worksheet oWS = (Excel._Worksheet)oWB.ActiveSheet;

                ExcelWriter.CreateReport_ws(oWS, substation);


                if (di != null)
                {
                    string filePath = Path.Combine(di.FullName, substation.Name + ".xlsx");

                    // SaveCopyAs writes the file but leaves the open workbook unsaved and unnamed,
                    // which is why it is later closed with SaveChanges false.
                    oWB.SaveCopyAs(filePath);
                }

                //Очищаем экземпляр Excel и освобождаем память
                if (!visible)
                {
                    // Runs only for a hidden Excel; when visible is true the workbook and process
                    // are left open for the user.
                    oWB.Close(false, Type.Missing, Type.Missing);
                    excelAppl.Quit();
                    Marshal.ReleaseComObject(excelAppl);
                }
            }
            catch (Exception e)
            {
                // Errors from Excel or the writer are shown and swallowed, so the caller cannot
                // tell that the report failed.
                System.Windows.Forms.MessageBox.Show("Error: " + e.Message + " Line: " + e.Source, "Error");
            }
        }

        /// <summary>
        /// Vertical-layout variant. Excel stays hidden while the sheet is written and is shown only
        /// after it is written and saved.
        /// </summary>
        public void CreateReportVertical(Substation substation, DateTime date, bool visible, DirectoryInfo di = null)
        {
            if (substation == null)
            {
                throw new ArgumentException("Substation  argument is null");
            }

            dateCreate = date;
            dateZamer = substation.MeasurementDate;

            // This method has no try block, so an error from Excel, the writer or the save reaches
            // the caller directly.
            Excel.Application excelApp = new Excel.Application();

            excelApp.Visible = false;
            excelApp.StandardFont = "Times New Roman";
            Application excelAppl = excelApp;
            excelAppl.UserControl = false;

            Excel._Workbook oWB = excelAppl.Workbooks.Add(System.Reflection.Missing.Value);
            Excel._Worksheet oWS = (Excel._Worksheet)oWB.ActiveSheet;

            ExcelWriter.CreateReportVertical_ws(oWS, substation);

            if (di != null)
            {
                string filePath = Path.Combine(di.FullName, substation.Name + ".xlsx");
                oWB.SaveCopyAs(filePath);
            }

            // Visibility is switched only now, after writing and saving, so the user never sees a
            // half-filled sheet.
            excelAppl.Visible = visible;

            //Очищаем экземпляр Excel и освобождаем память
            if (!visible)
            {
                oWB.Close(false, Type.Missing, Type.Missing);
                // Alerts are turned off before Quit so that Excel does not stop on a prompt.
                excelAppl.DisplayAlerts = false;
                excelAppl.Quit();
                Marshal.ReleaseComObject(excelAppl);
            }
        }

        public void CreateReportFull(Substation substation, DateTime date, bool visible, DirectoryInfo di = null)
        {
            Application excelApp = null;
            _Workbook oWB = null;
            _Worksheet oWS = null;
            _Worksheet xlSheet = null;
            try
            {
                if (substation == null)
                {
                    // Here the null check is inside the try, so a null substation is shown in a
                    // message box and not rethrown.
                    throw new ArgumentException("Substation  argument is null");
                }
                dateCreate = date;
                dateZamer = substation.MeasurementDate;


                excelApp = new Excel.Application();

                excelApp.Visible = false;
                excelApp.StandardFont = "Times New Roman";
                excelApp.UserControl = false;

                oWB = excelApp.Workbooks.Add(System.Reflection.Missing.Value);
                oWS = (Excel._Worksheet)oWB.ActiveSheet;
                // xlSheet and oWS hold the same worksheet, so the finally block releases that one
                // COM reference twice.
                xlSheet = oWS;
                ExcelWriter.CreateReportFull_ws(xlSheet, substation);


                if (di != null)
                {
                    string filePath = Path.Combine(di.FullName, substation.Name + ".xlsx");
                    oWB.SaveCopyAs(filePath);
                }

                excelApp.Visible = visible;

                //Очищаем экземпляр Excel и освобождаем память
                if (!visible)
                {
                    oWB.Close(false, Type.Missing, Type.Missing);
                    excelApp.DisplayAlerts = false;
                    excelApp.Quit();
                    Marshal.ReleaseComObject(excelApp);
                }
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show("Error: " + e.Message + " Line: " + e.Source, "Error");
            }
            finally
            {
                //unlock file
                if (excelApp != null) Marshal.ReleaseComObject(excelApp);
                if (oWB != null) Marshal.ReleaseComObject(oWB);
                if (oWS != null) Marshal.ReleaseComObject(oWS);
                if (xlSheet != null) Marshal.ReleaseComObject(xlSheet);
            }
        }

        public void CreateReportItog(Substation substation, ReportType RT)
        {
            if (substation == null)
            {
                throw new ArgumentException("Substation  argument is null");
            }

            // Looks for the substation's saved sheet in the result folder that
            // DirManager.CreateDir returns for this report type, named after the substation with
            // the .xlsx extension.
            string FilePath = Path.Combine(DirManager.CreateDir(m_ROOT, substation.dbz_path, "Ведомость ПС (Результат)", RT).FullName, substation.Name + ".xlsx");
            // The result methods only fill an existing file, so a missing file is reported as an
            // argument error naming the substation and the path.
            if (!File.Exists(FilePath))
            {
                throw new ArgumentException(substation.Name + ":  файл ведомости ПС " + FilePath + " не найден");
            }

            // Both branches pass visible true, so Excel stays open with the updated file; any
            // other report type does nothing.
            switch (RT)
            {
                case ReportType.Краткая:
                    CreateReportItogVertical(substation, FilePath, true);
                    break;
                case ReportType.Полная:
                    CreateReportItogFull(substation, FilePath, true);
                    break;

            }

        }

        public void CreateReportItogVertical(Substation substation, string FilePath, bool visible = false)
        {
            Application excelApp = null;
            _Workbook oWB = null;
            _Worksheet oWS = null;
            try
            {
                excelApp = new Application();
                excelApp.Visible = false;
                excelApp.UserControl = false;
                // Opens the file with UpdateLinks 0 and ReadOnly false, which lets Save below
                // write the changes back to the same file.
                oWB = excelApp.Workbooks.Open(FilePath, 0, 0);
                oWS = (_Worksheet)oWB.Sheets[1];


                // The writer's result routine is an instance method, so a writer object is created
                // here.
                ExcelWriter ew = new ExcelWriter();
                ew.CreateReportItogVertical_ws(oWS, substation);


                excelApp.Visible = visible;
                // FilePath is always non-null at this point because Workbooks.Open has already
                // succeeded with it, so the save always runs.
                if (FilePath != null)
                {
                    oWB.Save();

                    if (!visible)
                    {
                        oWB.Close(false, Type.Missing, Type.Missing);
                        excelApp.Quit();
                        Marshal.ReleaseComObject(excelApp);
                    }

                }
            }
            catch (Exception e)
            {

                System.Windows.Forms.MessageBox.Show("Error: " + e.Message + " Line: " + e.Source, "Error");
            }
            finally
            {
                //unlock file
                if (excelApp != null) Marshal.ReleaseComObject(excelApp);
                if (oWB != null) Marshal.ReleaseComObject(oWB);
                if (oWS != null) Marshal.ReleaseComObject(oWS);
            }
        }

        public void CreateReportItogFull(Substation substation, string FilePath, bool visible = false)
        {
            Application excelApp = null;
            _Workbook oWB = null;
            _Worksheet oWS = null;

            if (substation == null)
            {
                throw new ArgumentException("Substation  argument is null");
            }

            try
            {
                excelApp = new Application();
                excelApp.Visible = false;
                excelApp.UserControl = false;
                // Same open-fill-save sequence as the vertical variant, using the shared
                // ExcelWriter.Instance for the full layout.
                oWB = excelApp.Workbooks.Open(FilePath, 0, 0);
                oWS = (_Worksheet)oWB.Sheets[1];

              
                ExcelWriter.Instance.CreateReportItogFull_ws(oWS, substation);

                excelApp.Visible = visible;
                if (FilePath != null)
                {
                    oWB.Save();

                    if (!visible)
                    {
                        oWB.Close(false, Type.Missing, Type.Missing);
                        excelApp.Quit();
                        Marshal.ReleaseComObject(excelApp);
                    }
                 
                }
            }
            catch (Exception e)
            {

                System.Windows.Forms.MessageBox.Show("Error: " + e.Message + " Line: " + e.Source, "Error");
            }
            finally
            {
                //unlock file
                if (excelApp != null) Marshal.ReleaseComObject(excelApp);
                if (oWB != null) Marshal.ReleaseComObject(oWB);
                if (oWS != null) Marshal.ReleaseComObject(oWS);
            }
        }

        /// <summary>
        /// Builds one workbook that holds a sheet per used substation plus a first list sheet,
        /// saves it into di under a name taken from the first substation's dbz_path, and opens the
        /// saved file. An empty or null list fails before any sheet is written.
        /// </summary>
        public void CreateCommonReport(List<Substation> substations, DateTime date, bool visible, CancellationToken cancellationToken, DirectoryInfo di = null)
        {
            // Start time for the elapsed value passed to FinishNotify, both on completion and on
            // cancellation.
            DateTime oStartDateTime = DateTime.Now;
            
            Application excelApp = null;
            _Workbook oWB = null;
            _Worksheet oWS = null;

            try
            {
                if (substations == null)
                {
                    throw new ArgumentException("Substation  argument is null");
                }

                excelApp = new Application();
                excelApp.Visible = false;
                excelApp.StandardFont = "Times New Roman";
                oWB = excelApp.Workbooks.Add(System.Reflection.Missing.Value);


                // For example, a dbz_path ending in "net.dbz" gives "net_Шаблоны.xlsx"; indexing
                // item 0 means an empty list throws here.
                string fileName = Path.GetFileNameWithoutExtension(substations[0].dbz_path) + "_Шаблоны" + ".xlsx";

                string filePath = "";


                // Cancellation is checked once per item, before its sheet is built, so the item
                // already being written is always completed.
                for (int i = 0; i < substations.Count; i++)
                {
                    // On cancellation nothing is saved and Excel is closed, and finish is still
                    // reported with the elapsed time.
                    if (cancellationToken.IsCancellationRequested)
                    {
                        // On cancellation the workbook is closed without saving and Excel quits
                        // even when visible was requested, and nothing is written to di.
                        oWB.Close(false, Type.Missing, Type.Missing);
                        excelApp.Quit();
                        TimeSpan timeSpans = DateTime.Now - oStartDateTime;
                        FinishNotify?.Invoke(timeSpans);
                        return;
                    }


                    // Progress is raised with the zero-based index, so a listener sees 0 to
                    // Count-1 with Count as the total.
                    ItemNotify.Invoke(substations[i].Name, i, substations.Count);

                    // Substations marked Не_используется get no sheet, and CreateCommonDescription
                    // relies on the same skip to map list positions to sheet numbers.
                    if (substations[i].Report != ReportType.Не_используется)
                    {
                            // Each sheet is appended after the current last sheet, so sheet 1
                            // stays the default sheet that later becomes the list, and the report
                            // sheets follow in list order.
                            oWS = oWB.Sheets.Add(After: oWB.Sheets[oWB.Sheets.Count]);

                            ExcelWriter.CreateReport_ws(oWS, substations[i]);
                        }

                }

                // The list sheet is built after all report sheets exist because its hyperlinks
                // point at those sheets by position.
                CreateCommonDescription(oWB, substations);

                if (di != null)
                {
                    filePath = Path.Combine(di.FullName, fileName);


                    oWB.SaveCopyAs(filePath);
                }

                // Excel is shown only after the workbook is fully written and saved.
                excelApp.Visible = visible;

                //Очищаем экземпляр Excel и освобождаем память
                if (!visible)
                {
                    oWB.Close(false, Type.Missing, Type.Missing);
                    // DisplayAlerts Specifies whether or not to display alerts while a macro is running.
                    excelApp.DisplayAlerts = false;
                    excelApp.Quit();
                    Marshal.ReleaseComObject(excelApp);
                }

                // filePath stays empty when di is null, so the workbook is opened from disk only
                // when it was saved.
                if (!string.IsNullOrWhiteSpace(filePath))
                {
                    Process.Start(filePath);
                }

                TimeSpan oEndTimeSpan = DateTime.Now - oStartDateTime;
                FinishNotify?.Invoke(oEndTimeSpan);

            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show("Error: " + e.Message + " Line: " + e.Source, "Error");
                // Unlike the single-report methods, the error is rethrown after the message box,
                // so the async wrapper's Task ends faulted.
                throw;
            }
            finally
            {
                //unlock file
                if (excelApp != null) Marshal.ReleaseComObject(excelApp);
                if (oWB != null) Marshal.ReleaseComObject(oWB);
                if (oWS != null) Marshal.ReleaseComObject(oWS);
            }

        }

        /// <summary>
        /// Runs the synchronous report on a thread-pool thread so the caller can await it;
        /// exceptions and cancellation behave as in CreateCommonReport.
        /// </summary>
        public async Task CreateCommonReportAsync(List<Substation> substations, DateTime date, bool visible, CancellationToken cancellationToken, DirectoryInfo di = null)
        {

            await Task.Run(() =>
            {
                CreateCommonReport(substations,date,visible,cancellationToken,di);

            });
        }

        /// <summary>
        /// Collects the saved result sheets of the given substations into one workbook, writing
        /// result data onto each copied sheet, and saves it into di when given. A substation is
        /// included only if its file exists in the full or short result folder for its report type.
        /// </summary>
        public void CreateCommonItog(List<Substation> substations, DateTime date, bool visible, CancellationToken cancellationToken, DirectoryInfo di = null)
        {
            Application _excelAppl = null;
            _Workbook _oWBSelf = null;
            _Workbook _oWB = null;
            _Worksheet _oWS = null;
            _Worksheet _oWSSelf = null;
            // Holds only the substations whose sheets were copied, in order, so the list sheet's
            // rows match the copied sheets one for one.
            List<Substation> Done = new List<Substation>();
            try
            {
                DateTime oStartDateTime = DateTime.Now;
              
                if (substations == null)
                {
                    throw new ArgumentException("Substation  argument is null");
                }


                // Both result folders are resolved from the first substation's dbz_path, so the
                // whole list is assumed to come from that same source.
                DirectoryInfo diRTfull = DirManager.CreateDir(m_ROOT, substations[0].dbz_path, "Ведомость ПС (Результат)", ReportType.Полная);
                DirectoryInfo diRTvertical = DirManager.CreateDir(m_ROOT, substations[0].dbz_path, "Ведомость ПС (Результат)", ReportType.Краткая);

                _excelAppl = new Application
                {
                    Visible = visible,
                    StandardFont = "Times New Roman"
                };           


                _oWBSelf = _excelAppl.Workbooks.Add(System.Reflection.Missing.Value);

                string fileNameSelf = Path.GetFileNameWithoutExtension(substations[0].dbz_path) + "_Ведомости" + ".xlsx";
                string filePath = "";


                if (di != null)
                {
                    filePath = Path.Combine(di.FullName, fileNameSelf);


                    try
                    {
                        // An existing collection file is deleted first; if it is locked by another
                        // Excel instance, the user is told to close Excel, zero elapsed time is
                        // reported, and nothing is built.
                        if (File.Exists(filePath))
                        {
                            File.Delete(filePath);
                        }
                    }
                    catch
                    {
                        System.Windows.Forms.MessageBox.Show($"Ошибка доступа к файлу {filePath}. Закройте все экземпляры Excel ссылающиеся на этот файл, если активных приложений Excel нет, завершите процессы Excel через диспетчер задач/Процессы", "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                        if (_excelAppl != null) Marshal.ReleaseComObject(_excelAppl);
                        FinishNotify?.Invoke(new TimeSpan());
                        return;
                    }

                    // The empty workbook is saved under its final name now so that the Save call
                    // after the loop writes to that file.
                    _oWBSelf.SaveAs(filePath, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, XlSaveAsAccessMode.xlNoChange, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                }

                
                for (int i = 0; i < substations.Count; i++)
                {
                    // A hidden Excel is closed without saving on cancellation, while a visible one
                    // is left open with the sheets copied so far.
                    if (cancellationToken.IsCancellationRequested)
                    {
                        if (!visible)
                        {
                            _oWBSelf.Close(false, Type.Missing, Type.Missing);
                            _excelAppl.Quit();
                        }
                        TimeSpan timeSpans = DateTime.Now - oStartDateTime;
                        FinishNotify?.Invoke(timeSpans);
                        return;
                    }

                    ItemNotify.Invoke(substations[i].Name, i, substations.Count);

                    string FilePath = string.Empty;

                    // Report types other than full or short leave FilePath empty, File.Exists
                    // returns false for it, and the substation is skipped.
                    switch (substations[i].Report)
                    {
                        case ReportType.Полная:
                            FilePath = Path.Combine(diRTfull.FullName, $"{substations[i].Name}{".xlsx"}");
                            break;
                        case ReportType.Краткая:
                            FilePath = Path.Combine(diRTvertical.FullName, $"{substations[i].Name}{".xlsx"}");
                            break;
                       
                    }
                    if (File.Exists(FilePath))
                    {
                        Done.Add(substations[i]);

                        // Each source file is opened in the same Excel process because a worksheet
                        // can be copied only between workbooks of the same application.
                        _oWB = _excelAppl.Workbooks.Open(FilePath, 0, 0);
                        _oWS = (_Worksheet)_oWB.Sheets[1];

                        // The copy is appended after the last sheet, and closing the source at
                        // once keeps only one source workbook open at a time.
                        _oWS.Copy(After: _oWBSelf.Sheets[_oWBSelf.Sheets.Count]);

                        _oWB.Close();
                  
                        // The copied sheet is now the last one, and the result writer fills it in
                        // the collection workbook without changing the source file.
                        _oWSSelf = (Worksheet)_oWBSelf.Sheets[_oWBSelf.Sheets.Count];              
                        ExcelWriter.CreateReport_Itog_ws(_oWSSelf, substations[i]);
                    }
                }
                // Only Done is passed, and each of its entries has a full or short report type, so
                // the list rows map to sheets 2, 3 and so on in order.
                CreateCommonDescription(_oWBSelf, Done);

                if (di != null)
                {
                    _oWBSelf.Save();
                }

                if (!visible)
                {
                    _oWBSelf.Close(false, Type.Missing, Type.Missing);
                    _excelAppl.DisplayAlerts = false;
                    _excelAppl.Quit();
                    Marshal.ReleaseComObject(_excelAppl);
                }

                if (!string.IsNullOrWhiteSpace(filePath))
                {
                    Process.Start(filePath);
                }
            
                TimeSpan oEndTimeSpan = DateTime.Now - oStartDateTime;
                FinishNotify?.Invoke(oEndTimeSpan);
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show("Error: " + e.Message + " Line: " + e.Source, "Error");
                throw;
            }
            finally
            {
                //unlock file
                if (_excelAppl != null) Marshal.ReleaseComObject(_excelAppl);
                if (_oWBSelf != null) Marshal.ReleaseComObject(_oWBSelf);
                if (_oWB != null) Marshal.ReleaseComObject(_oWB);
                if (_oWS != null) Marshal.ReleaseComObject(_oWS);
                if (_oWSSelf != null) Marshal.ReleaseComObject(_oWSSelf);

            }
        }

        /// <summary>
        /// Thread-pool wrapper around CreateCommonItog, used the same way as
        /// CreateCommonReportAsync.
        /// </summary>
        public async Task CreateCommonItogAsync(List<Substation> substations, DateTime date, bool visible, CancellationToken cancellationToken, DirectoryInfo di = null)
        {
             await Task.Run(() =>
            {
                CreateCommonItog(substations, date, visible, cancellationToken, di);

            });
        }

        /// <summary>
        /// Turns the workbook's first sheet into a list of the given substations, one row each with
        /// a hyperlink to its report sheet. It requires the report sheets to follow sheet 1 in the
        /// same order as the substations that are not marked Не_используется.
        /// </summary>
        void CreateCommonDescription(_Workbook oWB, List<Substation> substations)
        {
            _Worksheet oWS = (_Worksheet)oWB.Sheets[1];


            Range oRng = null;
            try
            {
                //Размер ячеек
                oWS.Columns[1].ColumnWidth = 3.3;
                oWS.Columns[2].ColumnWidth = 16.3;
                oWS.Columns[3].ColumnWidth = 16.3;
                oWS.Columns[4].ColumnWidth = 26.6;
                oWS.Columns[5].ColumnWidth = 22.6;
                oWS.Columns[6].ColumnWidth = 23.3;

                // Row 2 across columns 1 to 6 is merged to hold the centred title.
                oRng = oWS.Range[oWS.Cells[2, 1], oWS.Cells[2, 6]];
                oRng.Merge();

                oWS.Cells[2, 1] = "Список подстанций";
                ExcelHelper.SetCellTextParams(oWS, 2, 1, 14, true, XlHAlign.xlHAlignCenter);

                oWS.Name = "Перечень";




                //Заголовок
                oWS.Cells[4, 1] = "№ п/п";
                oWS.Cells[4, 2] = "Наименование ПС";
                oWS.Cells[4, 3] = "Напряжение";
                oWS.Cells[4, 4] = "Принадлежность ПС";
                oWS.Cells[4, 5] = "Владелец";
                oWS.Cells[4, 6] = "Местонахождение";

                // Row 5 numbers the columns 1 to 6, and the filter below is placed on this row so
                // that the body starting at row 6 can be filtered.
                oWS.Cells[5, 1] = "1";
                oWS.Cells[5, 2] = "2";
                oWS.Cells[5, 3] = "3";
                oWS.Cells[5, 4] = "4";
                oWS.Cells[5, 5] = "5";
                oWS.Cells[5, 6] = "6";



                //Шапка
                oRng = oWS.Range[oWS.Cells[5, 1], oWS.Cells[5, 6]];
                oRng.AutoFilter(1, "", XlAutoFilterOperator.xlAnd,
                    Type.Missing, true);
                ExcelHelper.SetRangeProperties(oWS, 4, 1, 5, 6, XlBorderWeight.xlMedium, XlHAlign.xlHAlignCenter, WrapText: true);
                ExcelHelper.SetRangeTextParams(oWS, 4, 1, 5, 6, 9, true, XlHAlign.xlHAlignCenter);

              

                //Тело
                int cnt = 0;
                for (int i = 0; i < substations.Count; i++)
                {
                    if (substations[i].Report == ReportType.Не_используется)
                    {
                        cnt++;
                        continue;
                    }

                    // With the list [A, B not used, C], A gets i 0, sheet 2, row 6 and number 1, B
                    // only raises cnt to 1, and C gets i 2, indexEx 1, sheet 3, row 7 and number
                    // 2.
                    int indexEx = i - cnt;
                    _Worksheet oLogWS = (Worksheet)oWB.Worksheets[i - cnt + 2];
                    // External-style address of A1 on the target sheet, for example
                    // "[Book1]Sheet1!$A$1", with a quote before the bracket when the sheet name
                    // needs quoting.
                    string path = oLogWS.Range["A1"].Address[Type.Missing, Type.Missing, XlReferenceStyle.xlA1, true];

                    int startIndexPath = path.IndexOf('[');
                    int endIndexPath = path.IndexOf(']');

                    // Removes the bracketed workbook part, for example "[Book1]Sheet1!$A$1"
                    // becomes "Sheet1!$A$1", leaving a sheet reference that works as an
                    // in-workbook link target.
                    string pathUrl = path.Remove(startIndexPath, endIndexPath - startIndexPath + 1);

                    oWS.Cells[indexEx + 6, 1] = indexEx + 1;

                    oWS.Cells[indexEx + 6, 2] = substations[i].Name;

                    // An empty address with pathUrl as the sub-address links to a place inside
                    // this workbook, and the substation name is used as the screen tip.
                    oWS.Hyperlinks.Add(oWS.Cells[indexEx + 6, 2], "", pathUrl, substations[i].Name);

                    // The name written here is replaced at once by the voltage classes in the next
                    // statement.
                    oWS.Cells[indexEx + 6, 3] = substations[i].Name;
                    oWS.Cells[indexEx + 6, 3] = substations[i].voltage_classes;

                    oWS.Cells[indexEx + 6, 4] = substations[i].Prinadl;
                    oWS.Cells[indexEx + 6, 5] = substations[i].Owner;
                    oWS.Cells[indexEx + 6, 6] = substations[i].Location;
                }

                ExcelHelper.SetRangeProperties(oWS, 6, 1, 6 + substations.Count - 1, 6, XlBorderWeight.xlThin, XlHAlign.xlHAlignCenter, WrapText: true);
                ExcelHelper.SetRangeTextParams(oWS, 6, 1, 6 + substations.Count - 1, 6, 8, false, XlHAlign.xlHAlignCenter);

                ExcelHelper.SetRangeTextParams(oWS, 6, 2, 6 + substations.Count - 1, 2, 10, false, XlHAlign.xlHAlignCenter);

            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Error: " + ex.Message + " Line: " + ex.Source, "Error");
                throw;
            }
            finally
            {
                // The sheet reference is released here, so the callers must not use a sheet they
                // fetched from this workbook through this call.
                if (oWS != null) Marshal.ReleaseComObject(oWS);
                if (oRng != null) Marshal.ReleaseComObject(oRng);
            }
        }


        /// <summary>
        /// Reads result values from a saved sheet back into the substation's busbars, walking them
        /// in the same order in which they were written. Only the full and short report types have
        /// a layout; any other type returns without reading.
        /// </summary>
        public void ReadReportItog(Substation substation, string FilePath)
        {
            if (substation == null)
            {
                throw new ArgumentException("Substation  argument is null");
            }

            Application xlApp = null;
            _Workbook oWB = null;
            _Worksheet oWS = null;
            try
            {
                xlApp = new Application();
                xlApp.Visible = false;
                xlApp.UserControl = false;
                oWB = xlApp.Workbooks.Open(FilePath, 0, 0);
                oWS = (_Worksheet)oWB.Sheets[1];

                int iRow = 0;
                int iCol = 0;
                int size = 0;
                if (substation.Report == ReportType.Краткая)
                {
                    // The short layout starts at row 6 and column 4, with one value per entry in
                    // substation.hours.
                    iRow = 6;
                    iCol = 4;
                    size = substation.hours.Count();
                }
                else if (substation.Report == ReportType.Полная)
                {
                    // The full layout starts at row 8 and column 2, with a fixed 24 values per
                    // busbar.
                    iRow = 8;
                    iCol = 2;
                    size = 24;
                }
                else
                {
                    // Substations of any other report type are not read; the finally block closes
                    // the file.
                    return;
                }

                foreach (var measItem in substation.Container)
                {
                    // Measurement items without busbars are skipped and do not move the read
                    // position.
                    if (measItem.Container == null || measItem.Container.Count == 0)
                    {
                        continue;
                    }
                    foreach (Busbar busbar in measItem.Container)
                    {
                        ExcelWriter.Instance.ReadData(oWS, iRow, iCol, size, busbar, substation.Report);

                        

                        // In the short layout busbars are stacked downward: a busbar holding 5
                        // items, 2 of them Connection, moves the start down by 5 + 1 − 2 = 4 rows.
                        if (substation.Report == ReportType.Краткая)
                            iRow += busbar.Container.Count + 1 - busbar.Container.Where(x => x is Connection).Count();
                        else
                            iCol += ExcelHelper.Wide(busbar);

                    }
                }
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show("Error: " + e.Message + " Line: " + e.Source, "Error");
            }
            finally
            {
                // The workbook is closed without being saved and Excel quits even when reading
                // failed, so the file is not left locked by this process.
                if (oWB != null) oWB.Close();
                if (xlApp != null) xlApp.Quit();

                //unlock file
                if (xlApp != null) Marshal.ReleaseComObject(xlApp);
                if (oWB != null) Marshal.ReleaseComObject(oWB);
                if (oWS != null) Marshal.ReleaseComObject(oWS);
            }
        }

        /// <summary>
        /// Opens a fixed workbook without showing it, reads three cells of its first sheet and
        /// prints each hyperlink's text and address to the console, then closes Excel.
        /// </summary>
        public void TestOpen()
        {
            Application excelApp = null;
            _Workbook oWB = null;
            _Workbook oWBSelf = null;
            _Worksheet oWS = null;
            _Worksheet oWSSelf = null;
            Application excelAppl = new Excel.Application();

            excelAppl.Visible = false;
            excelAppl.StandardFont = "Times New Roman";
            excelApp = excelAppl;
            oWB = excelApp.Workbooks.Open(@"D:\Projects\ZamerSeti\Ведомости ПС\Ведомость ПС (Результат)\ses\Ведомости33.xlsx", Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
            Worksheet oWS1 = (Worksheet)oWB.Sheets[1];
            var s = oWS1.Cells[6, 2].Value;
            var s1 = oWS1.Cells[7, 2].Value;
            var s2 = oWS1.Cells[8, 2].Value;
            var range = oWS1.Range["A1", "A1"];


            // OfType filters the untyped COM collection into Hyperlink objects so they can be
            // enumerated with typed access.
            foreach (Excel.Hyperlink hl in oWS1.Hyperlinks.OfType<Hyperlink>())
            {
                System.Console.WriteLine("text: {0}, address: {1}", hl.TextToDisplay, hl.Address);
            }

            oWB.Close(false, Type.Missing, Type.Missing);
            excelAppl.Quit();

            if (excelAppl != null) Marshal.ReleaseComObject(excelAppl);
            if (oWB != null) Marshal.ReleaseComObject(oWB);
            if (oWBSelf != null) Marshal.ReleaseComObject(oWBSelf);
            if (oWS != null) Marshal.ReleaseComObject(oWS);
            if (oWSSelf != null) Marshal.ReleaseComObject(oWSSelf);

        }

    }
}
