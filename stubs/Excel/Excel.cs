// Stands in for Microsoft Excel and its COM interop assembly: the members the report code calls, done with ClosedXML on .xlsx files.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
    public class Application
    {
        public bool Visible { get; set; }
        public bool UserControl { get; set; }
        public bool DisplayAlerts { get; set; } = true;
        /// <summary>Font of the workbooks added afterwards.</summary>
        public string StandardFont { get; set; } = "Calibri";
        public Workbooks Workbooks => new Workbooks(this);
        public void Quit() { }
    }

    public class Workbooks
    {
        readonly Application app;
        internal Workbooks(Application app) { this.app = app; }

        /// <summary>A new workbook with one sheet, as Excel makes it.</summary>
        public Workbook Add(object Template)
        {
            var x = new XLWorkbook();
            x.Style.Font.FontName = app.StandardFont;
            x.Worksheets.Add("Sheet1");
            return new Workbook(x, null);
        }

        /// <summary>Save then writes back to Filename; the other arguments are not used.</summary>
        public Workbook Open(string Filename, params object[] _) => new Workbook(new XLWorkbook(Filename), Filename);
    }

    public class _Workbook
    {
        internal readonly XLWorkbook X;
        internal string FilePath;
        internal _Workbook(XLWorkbook x, string path) { X = x; FilePath = path; }

        public Sheets Sheets => new Sheets(this);
        public Sheets Worksheets => Sheets;
        public dynamic ActiveSheet => new Worksheet(this, X.Worksheets.FirstOrDefault(w => w.TabActive) ?? X.Worksheet(1));
        public void Save() => X.SaveAs(FilePath);
        public void SaveAs(object Filename, params object[] _) { FilePath = (string)Filename; Save(); }
        public void SaveCopyAs(object Filename) => X.SaveAs((string)Filename);
        /// <summary>Closes without saving; no caller asks to save here.</summary>
        public void Close(params object[] _) => X.Dispose();
    }

    public class Workbook : _Workbook
    {
        internal Workbook(XLWorkbook x, string path) : base(x, path) { }
    }

    public class Sheets : IEnumerable
    {
        readonly _Workbook wb;
        internal Sheets(_Workbook wb) { this.wb = wb; }

        public int Count => wb.X.Worksheets.Count;
        public dynamic this[object Index] => new Worksheet(wb, wb.X.Worksheet(Convert.ToInt32(Index)));
        /// <summary>A new sheet named as Excel names it, placed right after After.</summary>
        public dynamic Add(object After) => new Worksheet(wb, wb.X.Worksheets.Add(((_Worksheet)After).W.Position + 1));
        public IEnumerator GetEnumerator() => wb.X.Worksheets.Select(w => new Worksheet(wb, w)).ToList().GetEnumerator();
    }

    /// <summary>An indexed property: Range[...], Columns[n], Rows[n], Address[...].</summary>
    public class Indexed<T>
    {
        readonly Func<object[], T> get;
        internal Indexed(Func<object[], T> get) { this.get = get; }
        public T this[params object[] a] => get(a);
    }

    public class _Worksheet
    {
        internal readonly _Workbook B;
        internal readonly IXLWorksheet W;
        internal _Worksheet(_Workbook b, IXLWorksheet w) { B = b; W = w; }

        public string Name { get => W.Name; set => W.Name = value; }
        public Range Cells => new Range(this, W.AsRange());
        /// <summary>Range["A1"], Range["A1", "B2"] or Range[cell1, cell2]: the rectangle spanning both.</summary>
        public Indexed<Range> Range => new Indexed<Range>(a =>
        {
            var r = a.Select(x => x is Range c ? c.R : W.Range((string)x)).ToList();
            var f = r.First().RangeAddress.FirstAddress;
            var l = r.Last().RangeAddress.LastAddress;
            return new Range(this, W.Range(Math.Min(f.RowNumber, l.RowNumber), Math.Min(f.ColumnNumber, l.ColumnNumber),
                Math.Max(f.RowNumber, l.RowNumber), Math.Max(f.ColumnNumber, l.ColumnNumber)));
        });
        public Indexed<Range> Columns => new Indexed<Range>(a => new Range(this, W.Column(Convert.ToInt32(a[0])).AsRange()));
        public Indexed<Range> Rows => new Indexed<Range>(a => new Range(this, W.Row(Convert.ToInt32(a[0])).AsRange()));
        public Hyperlinks Hyperlinks => new Hyperlinks(W);
        /// <summary>Copies this sheet, name and all, right after After, which may be in another workbook.</summary>
        public void Copy(object After)
        {
            var a = (_Worksheet)After;
            W.CopyTo(a.B.X, W.Name, a.W.Position + 1);
        }
    }

    public class Worksheet : _Worksheet
    {
        internal Worksheet(_Workbook b, IXLWorksheet w) : base(b, w) { }
    }

    public class Range
    {
        internal readonly _Worksheet S;
        internal readonly IXLRange R;
        internal Range(_Worksheet s, IXLRange r) { S = s; R = r; }

        /// <summary>The cell at row and column counted from this range's top left corner.</summary>
        public dynamic this[object RowIndex, object ColumnIndex]
        {
            get => new Range(S, Cell(RowIndex, ColumnIndex).AsRange());
            set => Put(Cell(RowIndex, ColumnIndex), value);
        }
        IXLCell Cell(object r, object c) => R.Cell(Convert.ToInt32(r), Convert.ToInt32(c));

        /// <summary>A number, text, date or the computed result of a formula; null for an empty cell.</summary>
        public dynamic Value
        {
            get { object v = R.FirstCell().Value; return v is string s && s.Length == 0 ? null : v; }
            set => Put(R.FirstCell(), value);
        }
        public dynamic value => Value;

        /// <summary>Text starting with "=" becomes a formula, an enum its number; other values are typed as Excel types them.</summary>
        static void Put(IXLCell c, object v)
        {
            if (v is string s && s.StartsWith("="))
                c.FormulaA1 = s;
            else
                c.Value = v is Enum ? Convert.ToInt32(v) : v ?? "";
        }

        public Range Cells => this;
        public void Merge() => R.Merge();
        public void Clear() => R.Clear();
        public bool WrapText { set => R.Style.Alignment.WrapText = value; }
        public string NumberFormat { set => R.Style.NumberFormat.Format = value; }
        public XlHAlign HorizontalAlignment
        {
            set => R.Style.Alignment.Horizontal = value == XlHAlign.xlHAlignLeft ? XLAlignmentHorizontalValues.Left : XLAlignmentHorizontalValues.Center;
        }
        public XlVAlign VerticalAlignment { set => R.Style.Alignment.Vertical = XLAlignmentVerticalValues.Center; }
        public double ColumnWidth
        {
            get => R.Worksheet.Column(R.RangeAddress.FirstAddress.ColumnNumber).Width;
            set { foreach (var c in R.Columns()) R.Worksheet.Column(c.ColumnNumber()).Width = value; }
        }
        public double RowHeight { set { foreach (var r in R.Rows()) R.Worksheet.Row(r.RowNumber()).Height = value; } }
        public Font Font => new Font(R);
        public Interior Interior => new Interior(R);
        public Borders Borders => new Borders(R);

        public void BorderAround2(XlLineStyle LineStyle, XlBorderWeight Weight, XlColorIndex ColorIndex, object Color = null, object ThemeColor = null)
            => R.Style.Border.OutsideBorder = Border.Style(Weight);

        /// <summary>Turns the filter buttons on over this range; the criteria passed are not used.</summary>
        public void AutoFilter(object Field, object Criteria1, XlAutoFilterOperator Operator, object Criteria2, object VisibleDropDown) => R.SetAutoFilter();

        /// <summary>Address[RowAbsolute, ColumnAbsolute, ReferenceStyle, External]: "$A$1", or "[Book.xlsx]Sheet!$A$1" when External is true.</summary>
        public Indexed<string> Address => new Indexed<string>(a =>
        {
            bool ext = a.Length > 3 && a[3] is bool e && e;
            var ra = R.RangeAddress;
            string s = ra.FirstAddress.ToStringFixed(XLReferenceStyle.A1, ext);
            if (ra.FirstAddress.ToString() != ra.LastAddress.ToString())
                s += ":" + ra.LastAddress.ToStringFixed();
            return ext ? s.Insert(s[0] == '\'' ? 1 : 0, "[" + (S.B.FilePath == null ? "Book1" : Path.GetFileName(S.B.FilePath)) + "]") : s;
        });
    }

    public class Font
    {
        readonly IXLRange r;
        internal Font(IXLRange r) { this.r = r; }
        public double Size { set => r.Style.Font.FontSize = value; }
        public bool Bold { set => r.Style.Font.Bold = value; }
    }

    public class Interior
    {
        readonly IXLRange r;
        internal Interior(IXLRange r) { this.r = r; }
        /// <summary>An RGB value as Excel keeps it: red in the low byte.</summary>
        public XlRgbColor Color { set { int v = (int)value; r.Style.Fill.BackgroundColor = XLColor.FromArgb(v & 255, v >> 8 & 255, v >> 16 & 255); } }
        /// <summary>Removes the fill (the callers pass 0).</summary>
        public int ColorIndex { set => r.Style.Fill.BackgroundColor = XLColor.NoColor; }
    }

    /// <summary>One edge or group of edges of a range.</summary>
    public class Border
    {
        readonly Action<XLBorderStyleValues> apply;
        internal Border(Action<XLBorderStyleValues> apply) { this.apply = apply; }
        public XlLineStyle LineStyle { set => apply(value == XlLineStyle.xlContinuous ? XLBorderStyleValues.Thin : XLBorderStyleValues.None); }
        public XlBorderWeight Weight { set => apply(Style(value)); }
        internal static XLBorderStyleValues Style(XlBorderWeight w) =>
            w == XlBorderWeight.xlHairline ? XLBorderStyleValues.Hair : w == XlBorderWeight.xlThin ? XLBorderStyleValues.Thin : XLBorderStyleValues.Medium;
    }

    /// <summary>Every edge of every cell of the range; the indexer gives one kind of edge.</summary>
    public class Borders : Border
    {
        readonly IXLRange r;
        internal Borders(IXLRange r) : base(s => { r.Style.Border.OutsideBorder = s; r.Style.Border.InsideBorder = s; }) { this.r = r; }

        public Border this[XlBordersIndex Index] => new Border(s =>
        {
            switch (Index)
            {
                case XlBordersIndex.xlEdgeTop: r.FirstRow().Style.Border.TopBorder = s; break;
                case XlBordersIndex.xlEdgeBottom: r.LastRow().Style.Border.BottomBorder = s; break;
                case XlBordersIndex.xlEdgeLeft: r.FirstColumn().Style.Border.LeftBorder = s; break;
                case XlBordersIndex.xlEdgeRight: r.LastColumn().Style.Border.RightBorder = s; break;
                case XlBordersIndex.xlInsideHorizontal: foreach (var x in r.Rows().Skip(1)) x.Style.Border.TopBorder = s; break;
                case XlBordersIndex.xlInsideVertical: foreach (var x in r.Columns().Skip(1)) x.Style.Border.LeftBorder = s; break;
                case XlBordersIndex.xlDiagonalUp: r.Style.Border.DiagonalBorder = s; r.Style.Border.DiagonalUp = s != XLBorderStyleValues.None; break;
            }
        });
    }

    public class Hyperlinks : IEnumerable
    {
        readonly IXLWorksheet w;
        internal Hyperlinks(IXLWorksheet w) { this.w = w; }

        /// <summary>A link on Anchor's cell: to Address, or with a SubAddress such as "Sheet!$A$1" to a place in this workbook.</summary>
        public object Add(object Anchor, string Address, object SubAddress = null, object ScreenTip = null, object TextToDisplay = null)
        {
            var cell = ((Range)Anchor).R.FirstCell();
            var sub = SubAddress as string;
            cell.Hyperlink = string.IsNullOrEmpty(sub) ? new XLHyperlink(new Uri(Address), ScreenTip as string) : new XLHyperlink(sub, ScreenTip as string);
            if (TextToDisplay is string t) cell.Value = t;
            return new Hyperlink { TextToDisplay = cell.GetString(), Address = Address };
        }

        public IEnumerator GetEnumerator() => w.Hyperlinks.Select(h => new Hyperlink
        {
            TextToDisplay = h.Cell.GetString(),
            Address = h.IsExternal ? h.ExternalAddress.ToString() : ""
        }).ToList().GetEnumerator();
    }

    public class Hyperlink
    {
        public string TextToDisplay { get; set; }
        public string Address { get; set; }
    }

    public enum XlHAlign { xlHAlignCenter = -4108, xlHAlignLeft = -4131 }
    public enum XlVAlign { xlVAlignCenter = -4108 }
    public enum XlLineStyle { xlContinuous = 1, xlLineStyleNone = -4142 }
    public enum XlBorderWeight { xlHairline = 1, xlThin = 2, xlMedium = -4138 }
    public enum XlColorIndex { xlColorIndexAutomatic = -4105 }
    public enum XlBordersIndex { xlDiagonalUp = 6, xlEdgeLeft = 7, xlEdgeTop = 8, xlEdgeBottom = 9, xlEdgeRight = 10, xlInsideVertical = 11, xlInsideHorizontal = 12 }
    public enum XlRgbColor { rgbBlack = 0, rgbRed = 255, rgbYellow = 65535, rgbLightGreen = 9498256, rgbBurlyWood = 8894686 }
    public enum XlAutoFilterOperator { xlAnd = 1 }
    public enum XlReferenceStyle { xlA1 = 1 }
    public enum XlSaveAsAccessMode { xlNoChange = 1 }
}

/// <summary>Stands in for System.Runtime.InteropServices.Marshal around the Excel objects: the stand-in's objects are not COM objects.</summary>
public static class Marshal
{
    public static int ReleaseComObject(object o) =>
        System.Runtime.InteropServices.Marshal.IsComObject(o) ? System.Runtime.InteropServices.Marshal.ReleaseComObject(o) : 0;
}

/// <summary>Stands in for System.Diagnostics.Process.Start(document): opens the file with the desktop's handler (xdg-open).</summary>
public static class Process
{
    public static void Start(string fileName)
    {
        try
        {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("xdg-open", "\"" + fileName + "\"") { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true });
        }
        catch (System.ComponentModel.Win32Exception) { }
    }
}
