namespace SheetSubstation.Properties
{
  using DevExpress.Utils.Svg;

  /// <summary>
  /// Strongly typed access to Resources.resx (the program's SVG icons).
  /// </summary>
  internal class Resources
  {
    private static global::System.Resources.ResourceManager resourceMan;
    private static global::System.Globalization.CultureInfo resourceCulture;

    internal static global::System.Resources.ResourceManager ResourceManager
    {
      get
      {
        if (resourceMan == null)
          resourceMan = new global::System.Resources.ResourceManager("SheetSubstation.Properties.Resources", typeof(Resources).Assembly);
        return resourceMan;
      }
    }

    internal static global::System.Globalization.CultureInfo Culture
    {
      get { return resourceCulture; }
      set { resourceCulture = value; }
    }

    internal static SvgImage vikl_n2 => (SvgImage)ResourceManager.GetObject("vikl_n2", resourceCulture);
    internal static SvgImage delete => (SvgImage)ResourceManager.GetObject("delete", resourceCulture);
    internal static SvgImage kV => (SvgImage)ResourceManager.GetObject("kV", resourceCulture);
    internal static SvgImage connector => (SvgImage)ResourceManager.GetObject("connector", resourceCulture);
    internal static SvgImage addfile => (SvgImage)ResourceManager.GetObject("addfile", resourceCulture);
    internal static SvgImage Excel_FULL => (SvgImage)ResourceManager.GetObject("Excel_FULL", resourceCulture);
  }
}
