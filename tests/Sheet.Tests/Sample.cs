/*
 * Builds the one shared test substation, so cell addresses in the report and result tests follow
 * from its layout. The 110 kV level has one busbar and the 10 kV level two, each busbar holding
 * two lines, a capacitor bank and an auxiliary transformer. The transformer Т-1 and the breaker
 * СВ-10 refer to these same Busbar objects, so values read into a busbar are seen through them.
 */
using System.Collections.Generic;
using Sheet.Core.Data;

namespace Sheet.Tests
{
    /// <summary>
    /// A substation as a user would enter it: 110 and 10 kV levels, each with a busbar that holds
    /// two lines, a capacitor bank and an auxiliary transformer; a transformer with a winding on
    /// each busbar; a breaker on the 10 kV level.
    /// </summary>
    internal static class Sample
    {
        /// <summary>
        /// name and report set the sheet name and form; hours sets the short form's measurement
        /// column groups.
        /// </summary>
        public static Substation Build(string name = "ПС Тест", ReportType report = ReportType.Краткая, string hours = "10, 14, 18")
        {
            // ResultTests replaces dbz_path with a path inside its own root.
            var s = new Substation { Name = name, Report = report, MeasurementHours = hours, Num = 1, Owner = "Сети", Prinadl = "РЭС", Location = "Город", dbz_path = "/tmp/db.dbz" };
            foreach (var rated in new[] { RatedVoltage.kV110, RatedVoltage.kV10 })
            {
                var level = new VoltageLevel(rated) { Name = (int)rated + " кВ", Container = new List<Busbar>() };
                // Two busbars at 10 kV, one at 110 kV.
                for (int n = 1; n <= (rated == RatedVoltage.kV10 ? 2 : 1); n++)
                {
                    // Names and node numbers derive from rated and n: at 110 kV, n = 1 gives "1 СШ
                    // 110" and node 1101.
                    level.Container.Add(new Busbar
                    {
                        Name = n + " СШ " + (int)rated,
                        Rated = rated,
                        Node = (int)rated * 10 + n,
                        Container = new List<MeasurmentElement>
                        {
                            new Connection { Name = "ЛЭП-" + (int)rated + "-" + n + "1", Num = 1 },
                            new Connection { Name = "ЛЭП-" + (int)rated + "-" + n + "2", Num = 2 },
                            new ShuntCapacitor { Name = "БСК-" + n },
                            new SelfTransformer { Name = "ТСН-" + n },
                        }
                    });
                }
                s.Container.Add(level);
            }
            s.Transformers.Add(new PowerTransformer
            {
                Name = "Т-1",
                NumRPN = 5,
                Container = new List<WindingTransformer>
                {
                    new WindingTransformer(s.Container[0].Container[0]) { Name = "ВН" },
                    new WindingTransformer(s.Container[1].Container[0]) { Name = "НН" },
                }
            });
            // The breaker joins both 10 kV busbars, the same objects held in the level.
            s.Breakers.Add(new Breaker { Name = "СВ-10", Rated = RatedVoltage.kV10, Container = new List<Busbar> { s.Container[1].Container[0], s.Container[1].Container[1] } });
            return s;
        }
    }
}
