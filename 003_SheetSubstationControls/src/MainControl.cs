using Sheet.Core.Data;
using Sheet.Report;
using SheetSubstation.Controls;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;


namespace SheetSubstation
{
  /// <summary>
  /// The main window's content: the substations on the left, the selected substation's levels and
  /// breakers in the middle and the selected item's properties on the right.
  /// </summary>
  public class MainControl : UserControl
  {
    const string filter = "База ПС (*.dbz)|*.dbz|База ПС (*.json)|*.json";

    internal readonly SubstationControl substationControl = new SubstationControl { Dock = DockStyle.Fill };
    internal readonly ConnectControl connectControl = new ConnectControl { Dock = DockStyle.Fill };
    internal readonly BreakerControl breakerControl = new BreakerControl { Dock = DockStyle.Fill };
    internal readonly PropertyGrid propertyGrid = new PropertyGrid { Dock = DockStyle.Fill };
    internal readonly ToolStripStatusLabel status = new ToolStripStatusLabel();
    internal List<Substation> substations = new List<Substation>();
    Substation current;
    object selected;
    CancellationTokenSource cancel;

    public MainControl ()
    {
      var tools = new ToolStrip();
      tools.Items.Add("Создать", null, (s, e) => Ask(new SaveFileDialog { Filter = filter }, CreateFile));
      tools.Items.Add("Открыть", null, (s, e) => Ask(new OpenFileDialog { Filter = filter }, OpenFile));
      tools.Items.Add("Сохранить", null, (s, e) => SaveFile());
      tools.Items.Add("Добавить ПС", null, (s, e) => substationControl.Add());
      tools.Items.Add("Добавить ТСН", null, (s, e) => connectControl.AddSelfTransformer());
      tools.Items.Add("Добавить выключатель", null, (s, e) => breakerControl.Add());
      tools.Items.Add("Общий шаблон", null, (s, e) => CreateCommon(false));
      tools.Items.Add("Общая ведомость", null, (s, e) => CreateCommon(true));
      tools.Items.Add("Отмена", null, (s, e) => cancel?.Cancel());

      // SubstationControl sits two levels deep (SplitterPanel, SplitContainer): its wait form
      // uses Parent.Parent.
      var split = new SplitContainer { Size = new Size(1200, 760), SplitterDistance = 330, Dock = DockStyle.Fill };
      split.Panel1.Controls.Add(substationControl);
      var right = new SplitContainer { Size = new Size(860, 760), SplitterDistance = 450, Dock = DockStyle.Fill };
      var middle = new SplitContainer { Size = new Size(450, 760), Orientation = Orientation.Horizontal, SplitterDistance = 450, Dock = DockStyle.Fill };
      middle.Panel1.Controls.Add(connectControl);
      middle.Panel2.Controls.Add(breakerControl);
      right.Panel1.Controls.Add(middle);
      right.Panel2.Controls.Add(propertyGrid);
      split.Panel2.Controls.Add(right);
      Controls.Add(split);
      Controls.Add(tools);
      Controls.Add(new StatusStrip { Items = { status } });

      substationControl.IndexChanged += (s, index) => ShowSubstation(index);
      // Coming back to the substations shows the shown substation again, as a click on the node
      // that already has the focus changes nothing.
      substationControl.Enter += (s, e) => propertyGrid.SelectedObject = current;
      connectControl.SelectedItemChanged += (s, item) => propertyGrid.SelectedObject = selected = item;
      breakerControl.SelectedItemChanged += (s, item) => propertyGrid.SelectedObject = item;
      breakerControl.AddBreaker += (s, e) => AddBreaker();
      // The trees draw the records as they are now, so a repaint shows an edit made in the grid
      // (every level is invalidated, as Mono passes Invalidate(true) on one level only).
      void Repaint (Control control)
      {
        control.Invalidate();
        foreach (Control child in control.Controls)
          Repaint(child);
      }
      propertyGrid.PropertyValueChanged += (s, e) => Repaint(this);
    }

    static void Ask (FileDialog dialog, Action<string> then)
    {
      using (dialog)
        if (dialog.ShowDialog() == DialogResult.OK)
          then(dialog.FileName);
    }

    /// <summary>
    /// IndexChanged gives the substation's position in the list: its levels go to ConnectControl,
    /// its breakers to BreakerControl and the substation itself to the grid.
    /// </summary>
    internal void ShowSubstation (int index)
    {
      current = substations[index];
      connectControl.DataSource = current.Container;
      connectControl.Expand();
      breakerControl.DataSource = current.Breakers;
      breakerControl.Expand();
      propertyGrid.SelectedObject = current;
    }

    /// <summary>
    /// A sectional breaker joins two busbars of one level: the busbar selected in the connections
    /// tree (or the first one of the selected level) and the next busbar of that level.
    /// </summary>
    internal void AddBreaker ()
    {
      var level = current?.Container.Find(l => l == selected || l.Container != null && l.Container.Contains(selected as Busbar));
      if (level?.Container == null || level.Container.Count < 2)
      {
        DevExpress.XtraEditors.XtraMessageBox.Show("Выберите в присоединениях класс напряжения или СШ, где не меньше двух СШ: выключатель соединяет две СШ.", "Добавить выключатель", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        return;
      }
      int i = Math.Max(0, level.Container.IndexOf(selected as Busbar));
      current.Breakers.Add(new Breaker
      {
        Name = $"СВ {current.Breakers.Count + 1}",
        Rated = level.Rated,
        Container = new List<Busbar> { level.Container[i], level.Container[(i + 1) % level.Container.Count] }
      });
    }

    /// <summary>
    /// Writes the common workbook of all templates or of all results beside the open database.
    /// Progress arrives off the UI thread; Отмена cancels it.
    /// </summary>
    internal async System.Threading.Tasks.Task CreateCommon (bool results)
    {
      if (substations.Count == 0 || substationControl.opened_file == "")
        return;
      cancel = new CancellationTokenSource();
      var manager = new ExcelManager();
      manager.ItemNotify += (name, i, count) => Status($"{name} ({i + 1}/{count})");
      manager.FinishNotify += elapsed => Status($"Готово за {elapsed:hh\\:mm\\:ss}");
      var di = new FileInfo(substationControl.opened_file).Directory;
      if (results)
        await manager.CreateCommonItogAsync(substations, DateTime.Now, false, cancel.Token, di);
      else
        await manager.CreateCommonReportAsync(substations, DateTime.Now, false, cancel.Token, di);
    }

    void Status (string text)
    {
      if (InvokeRequired)
        BeginInvoke((Action<string>)Status, text);
      else
        status.Text = text;
    }

    void SetFile (string path)
    {
      substationControl.opened_file = path;
      substationControl.root_dir = Main.ReadRootDir();
      connectControl.DataSource = null;
      breakerControl.DataSource = null;
      propertyGrid.SelectedObject = null;
      substationControl.DataSource = substations;
    }

    /// <summary>
    /// Starts an empty database in path and writes it.
    /// </summary>
    public void CreateFile (string path)
    {
      substations = new List<Substation>();
      SetFile(path);
      SaveFile();
    }

    /// <summary>
    /// A .dbz is read as a zipped database, any other file as JSON.
    /// </summary>
    public void OpenFile (string path)
    {
      var store = new StoreManager();
      substations = IsZip(path) ? store.LoadZip(path) : store.Load(path);
      SetFile(path);
    }

    /// <summary>
    /// Writes the database back to the open file, zipped for .dbz; does nothing with no file open.
    /// </summary>
    public void SaveFile ()
    {
      string path = substationControl.opened_file;
      if (path == "")
        return;
      var store = new StoreManager();
      if (IsZip(path))
        store.SaveZip(substations, path);
      else
        store.Save(substations, path);
    }

    static bool IsZip (string path) => Path.GetExtension(path).Equals(".dbz", StringComparison.OrdinalIgnoreCase);
  }
}
