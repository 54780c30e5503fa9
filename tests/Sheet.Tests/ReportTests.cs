/*
 * Writes single-substation templates and the common workbook through ExcelManager, then reopens
 * each .xlsx with ClosedXML. The tests check cell text, values, styles and hyperlinks at fixed
 * addresses. Every test writes into its own GUID folder under the temp path. The short form gives
 * rows per busbar and element, and the full form gives one row per hour and columns per element;
 * CreateReport picks the form from the substation's Report value. The last tests cover
 * DirManager's folder naming and _RastrHelper, which is given the Rastr and TI types and calls
 * their members by name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using ASTRALib;
using ClosedXML.Excel;
using Sheet.Core.Data;
using Sheet.Report;
using Xunit;

namespace Sheet.Tests
{
    public class ReportTests
    {
        /// <summary>
        /// A new folder per call, so a test can check exactly what one call wrote.
        /// </summary>
        static DirectoryInfo TempDir() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()));

        /// <summary>
        /// Opens the workbook named after the substation and returns its first sheet.
        /// </summary>
        static IXLWorksheet Sheet(DirectoryInfo di, string name) => new XLWorkbook(Path.Combine(di.FullName, name + ".xlsx")).Worksheet(1);

        [Fact]
        public void CreateReportVertical_WritesShortTemplate()
        {
            var di = TempDir();
            new ExcelManager().CreateReportVertical(Sample.Build(), DateTime.Now, false, di);

            var ws = Sheet(di, "ПС Тест");
            Assert.Equal("ПС Тест", ws.Name);
            Assert.StartsWith("КОНТРОЛЬНЫЙ ЗАМЕР", ws.Cell("A1").GetString());
            Assert.Equal("Ведомость ПС  110/10 кВ ПС Тест", ws.Cell("A2").GetString());
            // Header cells hold Sample's hours "10, 14, 18" as date-time values, one group of four
            // columns per hour starting at D, H and L.
            Assert.Equal(new[] { 10, 14, 18 }, new[] { "D4", "H4", "L4" }.Select(a => ws.Cell(a).GetDateTime().Hour));
            // Columns D to G of row 5 hold the four quantities of the first hour.
            Assert.Equal(new[] { "I, A", "P, МВт", "Q, МВАр", "U, кВ" }, Enumerable.Range(4, 4).Select(c => ws.Cell(5, c).GetString()));
            // busbar rows with their elements, then transformer (RPN and windings), breaker, lines
            Assert.Equal(new[] { "1 СШ 110", "", "", "1 СШ 10", "", "", "2 СШ 10", "", "", "РПН", "110 кВ", "10 кВ", "СВ-10", "1 СШ 110" },
                Enumerable.Range(6, 14).Select(r => ws.Cell(r, 2).GetString()));
            // Node numbers come from Sample's rated*10+n, so busbar 1 at 110 kV gives 1101.
            Assert.Equal(1101, ws.Cell("C6").GetValue<int>());
            Assert.Equal("БСК-1", ws.Cell("C7").GetString());
            // The transformer's name sits in column A at row 15, and L15 holds its RPN position 5
            // taken from NumRPN.
            Assert.Equal("Т-1", ws.Cell("A15").GetString());
            Assert.Equal(5, ws.Cell("L15").GetValue<int>());
            // Line names land in column C with wrapping turned on.
            Assert.Equal("ЛЭП-10-22", ws.Cell("C24").GetString());
            Assert.True(ws.Cell("C24").Style.Alignment.WrapText);
            Assert.Equal(XLBorderStyleValues.Thin, ws.Cell("G7").Style.Border.DiagonalBorder);  // capacitor has no U
            Assert.Equal(XLColor.FromArgb(0xDE, 0xB8, 0x87), ws.Cell("E6").Style.Fill.BackgroundColor);  // node P
            // transformer settings table
            Assert.Equal("Трансформатор", ws.Cell("A27").GetString());
            Assert.Equal(new[] { "Тангенс", "Положение ПБВ", "Наличие АРПН", "Состояние АРПН", "Положение нейтрали" },
                Enumerable.Range(28, 5).Select(r => ws.Cell(r, 3).GetString()));
            Assert.Equal("Разземлено", ws.Cell("E32").GetString());
        }

        [Fact]
        public void CreateReportFull_WritesFullTemplate()
        {
            var di = TempDir();
            // In the Полная form, hours run down the rows from 8 (1:00) to 31, while elements
            // spread across the columns.
            new ExcelManager().CreateReportFull(Sample.Build("ПС П", ReportType.Полная), DateTime.Now, false, di);

            var ws = Sheet(di, "ПС П");
            Assert.Equal("Время", ws.Cell("A4").GetString());
            Assert.Equal(1, ws.Cell("A8").GetDateTime().Hour);
            // The last hour is written as the text "24:00", not as a date-time, since 24:00 is no
            // valid time of day.
            Assert.Equal("24:00", ws.Cell("A31").GetString());
            Assert.Equal(new[] { "110 кВ", "1 СШ 110", "", "U, кВ" }, Enumerable.Range(4, 4).Select(r => ws.Cell(r, 2).GetString()));
            Assert.Equal("№ узла Rastr 1101", ws.Cell("C6").GetString());
            Assert.Equal("ТСН-1", ws.Cell("E6").GetString());
            Assert.Equal("Т-1", ws.Cell("AC4").GetString());
            // Column 29 (AC) holds the RPN position 5 in all 24 hour rows.
            Assert.Equal(Enumerable.Repeat(5, 24), Enumerable.Range(8, 24).Select(r => ws.Cell(r, 29).GetValue<int>()));
            Assert.Equal("Выключатели", ws.Cell("AJ4").GetString());
            Assert.Equal("СВ-10", ws.Cell("AJ6").GetString());
            Assert.Equal("ЛЭП-10-22", ws.Cell("BB6").GetString());
            Assert.Equal("Q, МВАр", ws.Cell("BD7").GetString());
        }

        [Theory]
        [InlineData(ReportType.Краткая, "Наименование присоединения, оборудования")]
        [InlineData(ReportType.Полная, "Время")]
        public void CreateReport_UsesTheSubstationsForm(ReportType form, string a4)
        {
            var di = TempDir();
            // CreateReport picks the form from the substation's Report field, and A4 tells the two
            // layouts apart.
            new ExcelManager().CreateReport(Sample.Build("ПС Ф", form), DateTime.Now, false, di);

            Assert.Equal(a4, Sheet(di, "ПС Ф").Cell("A4").GetString());
        }

        [Fact]
        public void CreateCommonReportAsync_SkipsUnusedAndLinksIndexRowsToSheets()
        {
            var di = TempDir();
            // ПС Б is marked Не_используется: it must be left out of the workbook but still
            // counted in progress.
            var list = new List<Substation> { Sample.Build("ПС А"), Sample.Build("ПС Б", ReportType.Не_используется), Sample.Build("ПС В", ReportType.Полная) };
            var m = new ExcelManager();
            var items = new List<string>();
            int finished = 0;
            // ItemNotify gets the name, a zero-based index and the total for each substation,
            // skipped ones included.
            m.ItemNotify += (name, i, count) => items.Add($"{name} {i}/{count}");
            // FinishNotify is expected exactly once, after the loop.
            m.FinishNotify += t => finished++;

            m.CreateCommonReportAsync(list, DateTime.Now, false, CancellationToken.None, di).Wait();

            Assert.Equal(new[] { "ПС А 0/3", "ПС Б 1/3", "ПС В 2/3" }, items);
            Assert.Equal(1, finished);
            var wb = new XLWorkbook(Path.Combine(di.FullName, "db_Шаблоны.xlsx"));
            // The Перечень index sheet comes first, then one sheet for each used substation in
            // list order.
            Assert.Equal(new[] { "Перечень", "ПС А", "ПС В" }, wb.Worksheets.Select(w => w.Name));
            Assert.Equal("Время", wb.Worksheet("ПС В").Cell("A4").GetString());
            var index = wb.Worksheet("Перечень");
            Assert.Equal("Список подстанций", index.Cell("A2").GetString());
            Assert.Equal("Наименование ПС", index.Cell("B4").GetString());
            // Row 6 of the index is the first substation: its number, name, voltage class, then
            // Prinadl, Owner and Location from Sample.
            Assert.Equal(new[] { "1", "ПС А", "110/10", "РЭС", "Сети", "Город" }, Enumerable.Range(1, 6).Select(c => index.Cell(6, c).GetString()));
            Assert.Equal("ПС В", index.Cell("B7").GetString());
            // Each name links to A1 of its own sheet, with the sheet name quoted because it
            // contains a space.
            Assert.Equal("'ПС А'!$A$1", index.Cell("B6").GetHyperlink().InternalAddress);
            Assert.Equal("'ПС В'!$A$1", index.Cell("B7").GetHyperlink().InternalAddress);
            // There are only two used substations, so the index stops at row 7.
            Assert.True(index.Cell("B8").IsEmpty());
        }

        [Fact]
        public void CreateCommonReport_Cancelled_ReportsFinishAndWritesNothing()
        {
            var di = TempDir();
            var m = new ExcelManager();
            int items = 0, finished = 0;
            m.ItemNotify += (name, i, count) => items++;
            m.FinishNotify += t => finished++;

            // A token cancelled from the start stops the loop before the first substation; no
            // ItemNotify fires, but FinishNotify still fires once.
            m.CreateCommonReport(new List<Substation> { Sample.Build() }, DateTime.Now, false, new CancellationToken(true), di);

            Assert.Equal(0, items);
            Assert.Equal(1, finished);
            Assert.Empty(di.GetFiles());
        }

        [Fact]
        public void DirManager_CreateDir_MakesTemplateAndResultFoldersBesideRoot()
        {
            var root = TempDir();
            var baseDir = root.CreateSubdirectory("base");
            var dbz = Path.Combine(baseDir.FullName, "p", "f.dbz");

            // DirDif strips the base folder and any extension, so C:\a against C:\a\b\c.dbz gives
            // b\c.
            Assert.Equal(@"b\c", DirManager.DirDif(@"C:\a", @"C:\a\b\c.dbz"));
            Assert.Equal(@"b\c", DirManager.DirDif(@"C:\a", @"C:\a\b\c"));
            // A base that is not a prefix of the path leaves the path whole.
            Assert.Equal(dbz, DirManager.DirDif(" ", dbz));
            // Folders go beside the base folder, not inside it: root/Ведомость ПС
            // (Шаблон)/p/f/Краткая, built from DirDif plus the form name.
            var t = DirManager.CreateDir(baseDir.FullName, dbz, DirManager.DirName.SHABLON, ReportType.Краткая);
            var r = DirManager.CreateDir(baseDir.FullName, dbz, DirManager.DirName.RESULT, ReportType.Полная);

            Assert.True(Directory.Exists(Path.Combine(root.FullName, "Ведомость ПС (Шаблон)", "p", "f", "Краткая")));
            Assert.True(Directory.Exists(Path.Combine(root.FullName, "Ведомость ПС (Результат)", "p", "f", "Полная")));
            // GetFullPath is applied to both sides so the mixed separators compare equal.
            Assert.Equal(Path.GetFullPath(Path.Combine(root.FullName, "Ведомость ПС (Результат)/p/f/Полная")), Path.GetFullPath(r.FullName));
            // The Не_используется form gets no folder, and CreateDir returns null.
            Assert.Null(DirManager.CreateDir(baseDir.FullName, dbz, DirManager.DirName.SHABLON, ReportType.Не_используется));
        }

        [Fact]
        public void RastrHelper_OnStandInEngine_FillsNodesSavesAndLoads()
        {
            // The helper creates its engine objects from the Type properties and calls their
            // members by reflection.
            var h = new _RastrHelper { Type_Rastr = typeof(Rastr), Type_TI = typeof(TI) };
            // Before CreateRastr there is no engine object, so RCOS returns -1.
            Assert.Equal(-1, h.RCOS());
            Assert.Equal(1, h.CreateRastr(false));
            Assert.Equal(1, h.CreateTI(false));
            // NewFile places the name under a SHABLON folder and returns the full path through
            // out.
            Assert.Equal(1, h.NewFile("режим.rg2", out string full));
            Assert.EndsWith("SHABLON\\режим.rg2", full);

            // Each row gives a node number, Pn_izm, a third value and vras; the second call, for
            // node 102, updates that row rather than adding one.
            h.SetKZData(new object[,] { { 101, 5.0, 2.0, 10.4 }, { 102, 3.0, 1.0, 10.5 } });
            h.SetKZData(new object[,] { { 102, 4.0, 1.5, 10.6 } });
            Assert.Equal(1, h.RCOS());
            // Method calls a member by name on a given type and object; here TI's RCOS, given the
            // Rastr object, returns 2.
            Assert.Equal(2, h.Method(h.Type_TI, h.GetTIObj(), "RCOS", new[] { h.GetRastrObj() }));

            var file = Path.Combine(TempDir().FullName, "m.rg2");
            // Save writes the engine state to file, and NewFile with an empty template then clears
            // the node table.
            Assert.Equal(1, h.Save(file, ""));
            Assert.Equal(1, h.RastrMethod("NewFile", new object[] { "" }));
            var node = ((Rastr)h.GetRastrObj()).Node;
            Assert.Empty(node.Rows);
            // Loading the saved file brings back both nodes, with node 102 holding its updated
            // values.
            Assert.Equal(1, h.Load(1, file, ""));
            Assert.Equal(new[] { 101.0, 102.0 }, node.Rows.Select(r => r["ny"]));
            Assert.Equal(4.0, node.Rows[1]["Pn_izm"]);
            Assert.Equal(10.6, node.Rows[1]["vras"]);

            // Failures come back as -2, not as exceptions: a missing file on Load and an unknown
            // name on RastrMethod.
            Assert.Equal(-2, h.Load(1, file + ".none", ""));
            Assert.Equal(-2, h.RastrMethod("NoSuchMethod", new object[0]));
        }
    }
}
