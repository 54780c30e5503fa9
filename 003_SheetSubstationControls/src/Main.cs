using Microsoft.Win32;
using System.Drawing;
using System.Windows.Forms;


namespace SheetSubstation
{
  /// <summary>
  /// The main window; its content is MainControl.
  /// </summary>
  public class Main : Form
  {
    public Main ()
    {
      Text = "Контрольный замер";
      Size = new Size(1200, 800);
      Controls.Add(new MainControl { Dock = DockStyle.Fill });
    }

    /// <summary>
    /// Returns the root folder of the databases from the registry value that ExcelManager.m_ROOT
    /// reads. When the value is missing the user chooses the folder and it is stored; on Cancel ""
    /// is returned.
    /// </summary>
    public static string ReadRootDir ()
    {
      using (var key = Registry.CurrentUser.CreateSubKey($@"Software\{Globals.ProgramName}\RootDir"))
      {
        string dir = key.GetValue("RootDir", "").ToString();
        if (dir == "")
          using (var dialog = new FolderBrowserDialog { Description = "Корневая папка баз ПС (.dbz)" })
            if (dialog.ShowDialog() == DialogResult.OK)
              key.SetValue("RootDir", dir = dialog.SelectedPath);
        return dir;
      }
    }
  }

  static class Program
  {
    [System.STAThread]
    static void Main ()
    {
      Application.EnableVisualStyles();
      Application.Run(new global::SheetSubstation.Main());
    }
  }
}
