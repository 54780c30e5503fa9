// Stands in for the Rastr engine's COM classes (the engine and its TI object), which _RastrHelper calls by name.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace ASTRALib
{
    /// <summary>The engine with its node table, keyed by node number ny; files hold one "column=value;..." line per node.</summary>
    public class Rastr : IRastr, ITables
    {
        public readonly Table Node = new Table("ny");

        public ITables Tables => this;
        public object Item(object Index) => (string)Index == "node" ? Node : null;

        /// <summary>Starts an empty model; the template names its structure, which here is fixed.</summary>
        public void NewFile(string Templ) => Node.Rows.Clear();

        public void Load(int Kod, string File, string Templ)
        {
            Node.Rows.Clear();
            foreach (var line in System.IO.File.ReadAllLines(File).Where(l => l.Length > 0))
                Node.Rows.Add(line.Split(';').Select(p => p.Split('='))
                    .ToDictionary(p => p[0], p => double.Parse(p[1], CultureInfo.InvariantCulture)));
        }

        public void Save(string File, string Templ) =>
            System.IO.File.WriteAllLines(File, Node.Rows.Select(r => string.Join(";", r.Select(c => c.Key + "=" + c.Value.ToString(CultureInfo.InvariantCulture)))));
    }

    public class Table : ITable
    {
        public readonly string Key;
        public readonly List<Dictionary<string, double>> Rows = new List<Dictionary<string, double>>();
        public Table(string key) { Key = key; }

        public void ReadSafeArray(CSV_KOD Kod, string Names, object Data)
        {
            var cols = Names.Split(',');
            var a = (object[,])Data;
            for (int i = a.GetLowerBound(0); i <= a.GetUpperBound(0); i++)
            {
                var v = cols.Select((c, j) => System.Convert.ToDouble(a[i, a.GetLowerBound(1) + j], CultureInfo.InvariantCulture)).ToArray();
                double key = v[System.Array.IndexOf(cols, Key)];
                var row = Rows.FirstOrDefault(r => r[Key] == key);
                if (row == null)
                    Rows.Add(row = new Dictionary<string, double>());
                for (int j = 0; j < cols.Length; j++)
                    row[cols[j]] = v[j];
            }
        }
    }

    /// <summary>The TI object.</summary>
    public class TI
    {
        /// <summary>
        /// Estimates the state of every node from its measurements taken as they are: pn, qn and vras
        /// get Pn_izm, Qn_izm and U_izm where measured. Returns the number of nodes estimated.
        /// </summary>
        public int RCOS(object Rastr)
        {
            int n = 0;
            foreach (var r in ((Rastr)Rastr).Node.Rows)
            {
                foreach (var c in new[] { "Pn_izm|pn", "Qn_izm|qn", "U_izm|vras" }.Select(s => s.Split('|')).Where(c => r.ContainsKey(c[0])).ToList())
                    r[c[1]] = r[c[0]];
                n++;
            }
            return n;
        }
    }
}
