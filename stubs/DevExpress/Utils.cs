// Stands in for DevExpress.Utils (DefaultBoolean, SvgImage, SvgImageCollection, DXMenuItem) and DevExpress.XtraEditors.XtraUserControl.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;

namespace DevExpress.Utils
{
    public enum DefaultBoolean { True, False, Default }

    /// <summary>Named SVG images, taken from the static properties of a resource class.</summary>
    public class SvgImageCollection : Component, ISupportInitialize
    {
        public readonly Dictionary<string, Svg.SvgImage> Images = new Dictionary<string, Svg.SvgImage>();
        public SvgImageCollection(IContainer container) { container?.Add(this); }
        public void Add(string name, string resourceName, Type resourceType) =>
            Images[name] = (Svg.SvgImage)resourceType.GetProperty(resourceName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).GetValue(null);
        public void BeginInit() { }
        public void EndInit() { }
    }
}

namespace DevExpress.Utils.Svg
{
    /// <summary>An SVG document kept as its text.</summary>
    public class SvgImage
    {
        public string Text { get; }
        /// <summary>
        /// This stub only keeps the SVG source as text, unlike DevExpress, whose SvgImage parses
        /// the stream into SVG elements that can be drawn.
        /// </summary>
        public SvgImage(Stream stream) { using (var r = new StreamReader(stream)) Text = r.ReadToEnd(); }
    }
}

namespace DevExpress.Utils.Menu
{
    public class DXMenuItem
    {
        public class ImageOptionsType { public Svg.SvgImage SvgImage { get; set; } }
        public string Caption { get; set; }
        public bool BeginGroup { get; set; }
        public ImageOptionsType ImageOptions { get; } = new ImageOptionsType();
        public event EventHandler Click;
        public DXMenuItem(string caption, EventHandler click) { Caption = caption; Click += click; }
        public void PerformClick() => Click?.Invoke(this, EventArgs.Empty);
    }
}

namespace DevExpress.XtraEditors
{
    public class XtraUserControl : System.Windows.Forms.UserControl { }
}
