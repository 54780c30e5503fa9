/*
 * Checks that ExcelManager computes results from filled-in sheets. Each test writes a template
 * into the SHABLON folder, types measured values into chosen cells and saves the copy at the
 * RESULT path. It then runs CreateReportItog, CreateCommonItogAsync or ReadReportItog and reads
 * the cells back. The constructor stores a fresh root in the registry for every test, so
 * DirManager paths and the program's root agree. The class shares the "RootDir" collection with
 * ProgramTests. Busbar totals and imbalances are expected as formulas, and the computed cells that
 * are checked carry a light green fill.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using ClosedXML.Excel;
using Sheet.Core.Data;
using Sheet.Report;
using Xunit;

namespace Sheet.Tests
{
    /// <summary>
    /// Results are made as a user makes them: the template is written, measured values are typed
    /// into a copy of it in the result folder, then the program reads, computes and writes back.
    /// </summary>
    [Collection("RootDir")]
    public class ResultTests
    {
        /// <summary>
        /// xUnit builds a new instance per test, so every test gets its own root; "base" sits one
        /// level down so the template and result folders land in its parent.
        /// </summary>
        readonly string root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), "base")).FullName;

        public ResultTests()
        {
            Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software\\ZamerSeti\\RootDir").SetValue("RootDir", root);
        }

        /// <summary>
        /// Putting dbz_path inside root makes DirManager place folders beside root;
        /// secondTransformer adds Т-2, with ВН on the 110 kV busbar and НН on 2 СШ 10.
        /// </summary>
        Substation Build(string name, ReportType form, bool secondTransformer = false)
        {
            var s = Sample.Build(name, form);
            s.dbz_path = Path.Combine(root, "db.dbz");
            if (secondTransformer)
                s.Transformers.Add(new PowerTransformer { Name = "Т-2", Container = new List<WindingTransformer> { new WindingTransformer(s.Container[0].Container[0]) { Name = "ВН" }, new WindingTransformer(s.Container[1].Container[1]) { Name = "НН" } } });
            return s;
        }

        /// <summary>
        /// The result path is the RESULT folder for the substation's form plus a file named after
        /// the substation; CreateDir also creates the folder.
        /// </summary>
        string Result(Substation s) => Path.Combine(DirManager.CreateDir(root, s.dbz_path, DirManager.DirName.RESULT, s.Report).FullName, s.Name + ".xlsx");

        /// <summary>Writes the template, types the values into it and saves it as the result file.</summary>
        string Fill(Substation s, params (string cell, double value)[] values)
        {
            // The template is written the same way the program writes it, so the cell addresses
            // match the layout under test.
            var tpl = DirManager.CreateDir(root, s.dbz_path, DirManager.DirName.SHABLON, s.Report);
            new ExcelManager().CreateReport(s, DateTime.Now, false, tpl);
            using (var wb = new XLWorkbook(Path.Combine(tpl.FullName, s.Name + ".xlsx")))
            {
                foreach (var (cell, value) in values)
                    wb.Worksheet(1).Cell(cell).Value = value;
                // SaveAs writes to the result path and leaves the template file unchanged.
                wb.SaveAs(Result(s));
            }
            return Result(s);
        }

        /// <summary>
        /// Repeats each column value in every listed row, so rows {8, 9} with (B, 115) give B8 and
        /// B9.
        /// </summary>
        static (string, double)[] Hours(string[] rows, params (string col, double value)[] cells) =>
            rows.SelectMany(r => cells.Select(c => (c.col + r, c.value))).ToArray();

        /// <summary>
        /// The fill colour expected on cells the program computed rather than ones typed in.
        /// </summary>
        static readonly XLColor Green = XLColor.FromArgb(0x90, 0xEE, 0x90);

        (string, double)[] ShortValues() => new[] { ("G6", 115.0), ("G9", 10.4), ("F7", -2.0), ("D8", 10.0),
            ("E16", 20.0), ("F16", 8.0), ("D17", 1100.0), ("D19", 400.0),
            ("E21", 12.0), ("F21", 5.0), ("E22", 8.0), ("F22", 3.0), ("D23", 500.0), ("E24", 9.0), ("F24", 4.0), ("D25", 300.0), ("D26", 100.0) };

        [Fact]
        public void CreateReportItog_Short_WritesComputedSumsAndImbalances()
        {
            // Only hour 10 is measured, so all values go into the first column group, D to G.
            var s = Build("ПС К", ReportType.Краткая, secondTransformer: true);
            s.MeasurementHours = "10";
            var file = Fill(s, ShortValues());

            new ExcelManager().CreateReportItog(s, ReportType.Краткая);

            var ws = new XLWorkbook(file).Worksheet(1);
            // capacitor Q only, auxiliary transformer I only, winding P and Q, line I only
            Assert.Equal(-5, ws.Cell("E7").GetDouble());
            Assert.Equal(1.85, ws.Cell("E8").GetDouble());
            Assert.Equal(Green, ws.Cell("E8").Style.Fill.BackgroundColor);
            // Winding current from the typed P 20 and Q 8 at the busbar's 115 kV:
            // sqrt(20²+8²)/(√3·115)·1000 ≈ 108.14 A.
            Assert.Equal(108.14, ws.Cell("D16").GetDouble());
            Assert.Equal(8.36, ws.Cell("E23").GetDouble());
            // Line current from the typed P 12 and Q 5: 13/(√3·115)·1000 ≈ 65.27 A.
            Assert.Equal(65.27, ws.Cell("D21").GetDouble());
            Assert.Equal(12, ws.Cell("E21").GetDouble());
            // busbar sums over its lines
            Assert.Equal("D21+D22", ws.Cell("D6").FormulaA1);
            Assert.Equal("E23+E24", ws.Cell("E9").FormulaA1);
            // E9 adds the lines' P: the computed 8.36 plus the typed E24 = 9 gives 17.36.
            Assert.Equal(17.36, ws.Cell("E9").GetDouble());
            // imbalances, one row per winding; Т-2's empty ВН moves onto Т-1's
            Assert.Equal("Небалансы измерений: ТР - СШ", ws.Cell("A42").GetString());
            // One row per winding, naming the busbar it sits on: Т-1's two windings, then Т-2's.
            Assert.Equal(new[] { "1 СШ 110", "1 СШ 10", "1 СШ 110", "2 СШ 10" }, Enumerable.Range(43, 4).Select(r => ws.Cell(r, 3).GetString()));
            Assert.Equal("D16-D6-D6", ws.Cell("D43").FormulaA1);
            Assert.Equal("0", ws.Cell("D45").FormulaA1);
            Assert.Equal("E17-E9", ws.Cell("E44").FormulaA1);
            Assert.Equal("D19-D12", ws.Cell("D46").FormulaA1);
        }

        [Fact]
        public void CreateReportItog_Full_WritesComputedSumsAndImbalances()
        {
            var s = Build("ПС Ш", ReportType.Полная);
            // Rows 8 and 9, the first two hours, get the same values; AJ20 adds a breaker current
            // in a later hour only.
            var file = Fill(s, Hours(new[] { "8", "9" }, ("B", 115), ("AE", 20), ("AF", 8), ("AG", 1100), ("AK", 2), ("AL", 1),
                ("AN", 12), ("AO", 5), ("AQ", 8), ("AR", 3), ("AS", 500), ("AW", 9), ("AX", 4), ("AY", 300), ("BB", 100)).Concat(new[] { ("AJ20", 140.0) }).ToArray());

            new ExcelManager().CreateReportItog(s, ReportType.Полная);

            var ws = new XLWorkbook(file).Worksheet(1);
            // The same inputs as the short form, P 20 and Q 8 at 115 kV, give the same 108.14 A.
            Assert.Equal(108.14, ws.Cell("AD9").GetDouble());   // winding I from P and Q
            Assert.Equal(65.27, ws.Cell("AM8").GetDouble());    // line I from P and Q
            // Line P is computed from the typed current in AS and marked green.
            Assert.Equal(8.44, ws.Cell("AT8").GetDouble());     // line P from I
            Assert.Equal(Green, ws.Cell("AT8").Style.Fill.BackgroundColor);
            // Row 10 had no input, so nothing is computed there.
            Assert.True(ws.Cell("AT10").IsEmpty());
            // the breaker's values stay in its own columns, in every hour it was measured
            Assert.Equal(122.95, ws.Cell("AJ8").GetDouble());
            Assert.Equal(2.36, ws.Cell("AK20").GetDouble());
            Assert.Equal("AO8+AR8", ws.Cell("D8").FormulaA1);
            Assert.Equal("AT9+AW9", ws.Cell("L9").FormulaA1);
            Assert.Equal("Небалансы измерений: ТР - СШ", ws.Cell("A38").GetString());
            Assert.Equal("AD8-(AM8+AP8)", ws.Cell("B43").FormulaA1);
            Assert.Equal("AH8-(AT8+AW8)", ws.Cell("F43").FormulaA1);
            // Compared to two decimal places.
            Assert.Equal(1.13, ws.Cell("F43").GetDouble(), 2);
        }

        [Fact]
        public void CreateReportItog_WithoutResultFile_NamesTheFile()
        {
            var s = Build("ПС Нет", ReportType.Краткая);
            // A missing result file raises ArgumentException, and its message holds the expected
            // result path.
            var e = Assert.Throws<ArgumentException>(() => new ExcelManager().CreateReportItog(s, ReportType.Краткая));
            Assert.Contains(Result(s), e.Message);
        }

        [Fact]
        public void CreateCommonItogAsync_GathersExistingResults()
        {
            // ПС 2 has no result file and ПС 3 is unused, so both are left out of the workbook,
            // yet all four count in ItemNotify.
            var list = new List<Substation> { Build("ПС 1", ReportType.Краткая), Build("ПС 2", ReportType.Краткая), Build("ПС 3", ReportType.Не_используется), Build("ПС 4", ReportType.Полная) };
            Fill(list[0]);
            Fill(list[3]);
            var m = new ExcelManager();
            int items = 0, finished = 0;
            m.ItemNotify += (name, i, count) => items++;
            m.FinishNotify += t => finished++;

            m.CreateCommonItogAsync(list, DateTime.Now, false, CancellationToken.None, new DirectoryInfo(root)).Wait();

            Assert.Equal((4, 1), (items, finished));
            var wb = new XLWorkbook(Path.Combine(root, "db_Ведомости.xlsx"));
            Assert.Equal(new[] { "Перечень", "ПС 1", "ПС 4" }, wb.Worksheets.Select(w => w.Name));
            // Each sheet carries the busbar formulas of its own substation: D19+D20 for ПС 1,
            // which has no Т-2.
            Assert.Equal("D19+D20", wb.Worksheet("ПС 1").Cell("D6").FormulaA1);
            var index = wb.Worksheet("Перечень");
            Assert.Equal("'ПС 1'!$A$1", index.Cell("B6").GetHyperlink().InternalAddress);
            Assert.Equal("'ПС 4'!$A$1", index.Cell("B7").GetHyperlink().InternalAddress);
        }

        [Fact]
        public void ReadReportItog_ReadsBusbarsOfBothForms()
        {
            var s = Build("ПС Ч", ReportType.Краткая);
            var file = Fill(s, ("G6", 115), ("E6", 20), ("K6", 116), ("G9", 10.4));
            // F6 is stored as the text "8", and the read below still gives Q = 8.
            using (var wb = new XLWorkbook(file)) { wb.Worksheet(1).Cell("F6").SetValue("8"); wb.Save(); }  // typed as text
            new ExcelManager().ReadReportItog(s, file);
            Assert.Equal(new double?[] { 115, 116, 114 }, s.Container[0].Container[0].U);
            // Hours with no entry read as 0 for P and Q.
            Assert.Equal(new double?[] { 20, 0, 0 }, s.Container[0].Container[0].P);
            Assert.Equal(new double?[] { 8, 0, 0 }, s.Container[0].Container[0].Q);
            Assert.Equal(10.4, s.Container[1].Container[0].U[0]);

            var f = Build("ПС Ч2", ReportType.Полная);
            new ExcelManager().ReadReportItog(f, Fill(f, ("B8", 115), ("C8", 20), ("D9", 8), ("K8", 10.4)));
            var bb = f.Container[0].Container[0];
            // The full form gives 24 hourly values per busbar: row 8 is the first hour and row 9
            // the second.
            Assert.Equal((24, 115.0, 20.0, 8.0), (bb.U.Count, bb.U[0].Value, bb.P[0].Value, bb.Q[1].Value));
            Assert.Equal(10.4, f.Container[1].Container[0].U[0]);
        }
    }
}
