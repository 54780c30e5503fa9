/*
 * Unit tests for the substation data layer. They cover StoreManager round trips through a JSON
 * file and through a zip archive, and CalcManager filling in missing current and power values hour
 * by hour. They also cover busbar sums and the Excel formula strings for them, the hour and
 * voltage-class helpers of Substation, and spreadsheet column letters. The data comes from
 * Sample.Build and is checked field by field, because the loaded objects are new instances.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Sheet.Core.Data;
using Xunit;

namespace Sheet.Tests
{
    public class StoreTests
    {
        /// <summary>
        /// A random GUID name keeps tests from sharing a file; the files are left in the temp
        /// folder.
        /// </summary>
        static string TempFile(string ext) => Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ext);

        /// <summary>
        /// Compares two substation lists by content rather than by object identity. It assumes each
        /// sample has at least two busbars, a breaker and a transformer.
        /// </summary>
        static void AssertSame(List<Substation> expected, List<Substation> actual)
        {
            Assert.Equal(expected.Select(s => s.Name), actual.Select(s => s.Name));
            for (int i = 0; i < expected.Count; i++)
            {
                var e = expected[i]; var a = actual[i];
                Assert.Equal(e.MeasurementHours, a.MeasurementHours);
                Assert.Equal(e.Report, a.Report);
                Assert.Equal(e.voltage_classes, a.voltage_classes);
                // Busbars of all voltage levels are flattened in order, so their indexes match
                // between the two lists.
                var eb = e.Container.SelectMany(l => l.Container).ToList();
                var ab = a.Container.SelectMany(l => l.Container).ToList();
                Assert.Equal(eb.Select(b => b.Name), ab.Select(b => b.Name));
                Assert.Equal(eb.SelectMany(b => b.Container).Select(x => x.GetType().Name + x.Name),
                             ab.SelectMany(b => b.Container).Select(x => x.GetType().Name + x.Name));
                // Each transformer winding must point at one of the loaded busbar objects itself.
                // A busbar shared by several owners must come back as one instance, not as
                // separate copies.
                foreach (var w in a.Transformers.SelectMany(t => t.Container))
                    Assert.Contains(ab, b => ReferenceEquals(b, w.Busbar));
                // The first breaker's first element must be the very busbar at flattened index 1.
                Assert.Same(ab[1], a.Breakers[0].Container[0]);
                Assert.Equal(e.Transformers[0].NumRPN, a.Transformers[0].NumRPN);
            }
        }

        [Fact]
        public void SaveZip_LoadZip_RoundTrip_KeepsTypesAndSharedBusbars()
        {
            var path = TempFile(".dbz");
            var db = new List<Substation> { Sample.Build("ПС А"), Sample.Build("ПС Б", ReportType.Полная, "3;9") };
            var store = new StoreManager();
            store.SaveZip(db, path);
            var loaded = store.LoadZip(path);
            AssertSame(db, loaded);
            // Positions 2 and 3 of the first busbar must come back as their concrete subclasses,
            // so the element type survives the zip round trip.
            Assert.IsType<ShuntCapacitor>(loaded[0].Container[0].Container[0].Container[2]);
            Assert.IsType<SelfTransformer>(loaded[0].Container[0].Container[0].Container[3]);
        }

        [Fact]
        public void SaveZip_Again_ReplacesDbAndKeepsOtherEntries()
        {
            var path = TempFile(".dbz");
            // The archive is seeded with an unrelated entry before StoreManager touches it.
            using (var zip = ZipFile.Open(path, ZipArchiveMode.Create))
                using (var w = new StreamWriter(zip.CreateEntry("other.txt").Open())) w.Write("x");
            var store = new StoreManager();
            store.SaveZip(new List<Substation> { Sample.Build("ПС А") }, path);
            store.SaveZip(new List<Substation> { Sample.Build("ПС Б") }, path);
            using (var zip = ZipFile.OpenRead(path))
                Assert.Equal(new[] { "db.json", "other.txt" }, zip.Entries.Select(e => e.FullName).OrderBy(n => n));
            Assert.Equal("ПС Б", store.LoadZip(path).Single().Name);
        }

        [Fact]
        public void LoadZip_WithoutDb_IsEmpty()
        {
            var path = TempFile(".dbz");
            // An archive with no db.json loads as an empty list rather than throwing.
            using (ZipFile.Open(path, ZipArchiveMode.Create)) { }
            Assert.Empty(new StoreManager().LoadZip(path));
        }

        [Fact]
        public void Save_Load_Json_RoundTrip_AndEmptyPathThrows()
        {
            var path = TempFile(".json");
            var db = new List<Substation> { Sample.Build() };
            var store = new StoreManager();
            store.Save(db, path);
            Assert.Contains("ПС Тест", File.ReadAllText(path));
            AssertSame(db, store.Load(path));
            // These lines fix the exception types for an empty save path and a null load path.
            Assert.Throws<NullReferenceException>(() => store.Save(db, ""));
            Assert.Throws<NullReferenceException>(() => store.Load(null));
        }
    }

    public class CalcTests
    {
        /// <summary>
        /// Builds a one-hour row: every per-hour list gets exactly one entry, so index 0 is valid
        /// in each of them. U defaults to 10.
        /// </summary>
        static MeasurmentElement Row(double? i, double? p, double? q, double u = 10)
        {
            var me = new MeasurmentElement();
            me.I.Add(i); me.P.Add(p); me.Q.Add(q); me.U.Add(u); me.tgPhi.Add(null); me.Phi.Add(null); me.CalcType.Add(eCalcType.empty);
            return me;
        }

        [Fact]
        public void Calc_Short_UsesFlags()
        {
            var me = Row(100, null, null);
            me.ExistI_calc = true; me.ExistP_calc = false; me.ExistQ_calc = false;
            CalcManager.Calc(ref me);
            Assert.Equal(eCalcType.I, me.CalcType[0]);
            // S = √3·10·100 ≈ 1732, or 1.73 in the units of P and Q, and 1.61² + 0.64² ≈ 1.73².
            // The split is rounded to two places.
            Assert.Equal(1.61, me.P[0]);
            Assert.Equal(0.64, me.Q[0]);

            me = Row(null, 2, 1);
            me.ExistI_calc = false;
            CalcManager.Calc(ref me);
            Assert.Equal(eCalcType.PQ, me.CalcType[0]);
            Assert.Equal(0.5, me.tgPhi[0]);
            // From P = 2 and Q = 1, tgφ = 0.5 and S = √5 ≈ 2.236, so I = 2236 / (√3·10) ≈ 129.1.
            Assert.Equal(129.1, me.I[0]);
        }

        /// <summary>
        /// In the P-only and Q-only rows Q/P = 0.8/2.0 = 0.4 both ways, and I = √(2² + 0.8²)·1000 /
        /// (√3·10) ≈ 124.37. P = 0 still gives I = 1000 / 17.32 ≈ 57.74, and a negative P carries
        /// its sign into I. All nulls leave type empty and zeros.
        /// </summary>
        [Theory]
        [InlineData(null, 2.0, null, eCalcType.P, 124.37, 2.0, 0.8)]
        [InlineData(null, null, 0.8, eCalcType.Q, 124.37, 2.0, 0.8)]
        [InlineData(50.0, 2.0, 1.0, eCalcType.IPQ, 50.0, 2.0, 1.0)]
        [InlineData(null, 0.0, 1.0, eCalcType.PQ, 57.74, 0.0, 1.0)]
        [InlineData(null, -2.0, 1.0, eCalcType.PQ, -129.1, -2.0, 1.0)]
        [InlineData(null, null, null, eCalcType.empty, 0.0, 0.0, 0.0)]
        public void Calc_Full_PerHourFromNulls(double? i, double? p, double? q, eCalcType type, double ei, double ep, double eq)
        {
            var me = Row(i, p, q);
            CalcManager.Calc(ref me, ReportType.Полная);
            Assert.Equal(type, me.CalcType[0]);
            Assert.Equal(ei, me.I[0]);
            Assert.Equal(ep, me.P[0]);
            Assert.Equal(eq, me.Q[0]);
        }
    }

    public class BusbarTests
    {
        /// <summary>
        /// Fills each element of the first sample busbar with two hours. Element k gets I = v and
        /// v+1, P = 10v and 10v+1, and Q = v, where v = 1, 101, 201 and so on. Each element
        /// therefore adds a distinct amount to any sum.
        /// </summary>
        static Busbar Bus()
        {
            var bb = Sample.Build().Container[0].Container[0];
            double v = 1;
            foreach (var el in bb.Container)
            {
                el.I.AddRange(new double?[] { v, v + 1 });
                el.P.AddRange(new double?[] { v * 10, v * 10 + 1 });
                el.Q.AddRange(new double?[] { v, v });
                v += 100;
            }
            return bb;
        }

        [Fact]
        public void CalcSum_CountsConnectionsOnly()
        {
            var bb = Bus();
            // 102 = 1 + 101 and 104 = 2 + 102: only the first two elements, the connections, are
            // added. The capacitor and self transformer at positions 2 and 3 are left out.
            Assert.Equal(new double?[] { 102, 104 }, bb.I_calc_sum);
            Assert.Equal(new double?[] { 1020, 1022 }, bb.calc_sum(eCalcType.P));
            // A busbar with no elements gives an empty list, not zeros.
            Assert.Empty(new Busbar().calc_sum(eCalcType.I));
        }

        [Fact]
        public void CalcSumFormula_BothForms()
        {
            var bb = Bus();
            var c1 = (Connection)bb.Container[0]; var c2 = (Connection)bb.Container[1];
            c1.Exc_Pos = new _exc_pos { ir_short = 12, ic_I_short = 5, ir_full = 8, ic_I_full = 4 };
            c2.Exc_Pos = new _exc_pos { ir_short = 15, ic_I_short = 5, ir_full = 8, ic_I_full = 7 };
            // In the short form each connection keeps its own row, ir_short, and the hour picks
            // the column. For I, hour 0 is column E and hour 1 is column I; Q for hour 0 falls in
            // G.
            Assert.Equal(new[] { "=E12+E15", "=I12+I15" }, bb.calc_sum_formula(eCalcType.I));
            Assert.Equal("=G12+G15", bb.calc_sum_formula(eCalcType.Q)[0]);
            // In the full form the row is ir_full plus the hour (8, 9), and each connection's
            // columns follow its ic_I_full.
            Assert.Equal(new[] { "=E8+H8", "=E9+H9" }, bb.calc_sum_formula(eCalcType.P, ReportType.Полная));
            c2.ExistI = false;
            // With ExistI off, the second connection's Q reference moves to H, the column its P
            // used.
            Assert.Equal("=F8+H8", bb.calc_sum_formula(eCalcType.Q, ReportType.Полная)[0]);
            c2.ExistP = false;
            // With ExistP off, the second connection drops out of the P sum.
            Assert.Equal("=E8", bb.calc_sum_formula(eCalcType.P, ReportType.Полная)[0]);
            bb.CalcNagr = false;
            // With CalcNagr off, the formula becomes the fixed text "=0-0".
            Assert.Equal("=0-0", bb.calc_sum_formula(eCalcType.P)[1]);
        }
    }

    public class SubstationTests
    {
        [Fact]
        public void Hours_VoltageClasses_AndLevelOrder()
        {
            // Commas and semicolons both separate hours, spaces are trimmed, and the empty piece
            // between ";;" is dropped, leaving three hours.
            var s = Sample.Build(hours: "10, 14;;18");
            Assert.Equal(new[] { "10", "14", "18" }, s.hours);
            Assert.Equal(3, s.hours_count);
            Assert.Equal(0, new Substation().hours_count);
            Assert.Equal(110, s.voltage_class);
            Assert.Equal("110/10", s.voltage_classes);
            Assert.Equal(0, new Substation().voltage_class);

            // The expected order shows levels sorted by rating from highest down, with the 0.4 kV
            // level reading back as 0 and null placed last.
            var levels = new List<VoltageLevel> { null, new VoltageLevel(RatedVoltage.kV04), new VoltageLevel(RatedVoltage.kV35), new VoltageLevel(RatedVoltage.kV3) };
            levels.Sort(Compare.VoltageLvlByRate);
            Assert.Equal(new int?[] { 35, 3, 0, null }, levels.Select(l => (int?)l?.Rated));
        }

        [Fact]
        public void ColChar_Edges()
        {
            // Column letters run from 1 (A) to 208 (GZ = 7·26 + 26). Outside that range the result
            // is an empty string, and null gives the text "null".
            Assert.Equal("A", Globals.ColChar(1));
            Assert.Equal("Z", Globals.ColChar(26));
            Assert.Equal("AA", Globals.ColChar(27));
            Assert.Equal("GZ", Globals.ColChar(208));
            Assert.Equal("", Globals.ColChar(0));
            Assert.Equal("", Globals.ColChar(209));
            Assert.Equal("null", Globals.ColChar(null));
        }
    }
}
