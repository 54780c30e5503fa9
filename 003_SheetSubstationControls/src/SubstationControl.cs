/*
 * A tree of substation records with number, voltage, name and report-form columns acts as the
 * command centre for substations. Focus changes raise IndexChanged with the node Id. Add builds a
 * new substation from the NewSubstation dialog: one voltage level per checked rating, each level
 * with one busbar, and optionally one transformer with a winding per level. The context menu
 * drives add, rename, template and result report generation through ExcelManager under a wait
 * form, bulk changes of report form and measurement date, and delete. The Delete key also deletes.
 * The host must set root_dir and opened_file, because report folders and each new substation's
 * dbz_path come from them.
 */
using DevExpress.Utils;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using Sheet.Core.Data;
using Sheet.Report;
using SheetSubstation.Properties;
using System;
using System.Windows.Forms;


namespace SheetSubstation.Controls
{
  public partial class SubstationControl : DevExpress.XtraEditors.XtraUserControl
  {
    #region //------- CONSTANTS -------
    /// <summary>
    /// These names serve as column FieldNames in the designer and as field keys in Add's SetValue
    /// calls, so they must match the record's property names.
    /// </summary>
    private const string nameName = "Name";
    private const string nameNum = "Num";
    private const string nameReport = "Report";
    #endregion

    /// <summary>
    /// Carries the focused node's Id, not its record; a null node raises nothing.
    /// </summary>
    public event EventHandler<int> IndexChanged;

    public SubstationControl ()
    {
      InitializeComponent();
      //
      treeList1.FocusedNodeChanged += TreeList1_FocusedNodeChanged;
    }


    /// <summary>
    /// The overlay covers the grandparent control, so this control must sit at least two levels
    /// deep. The handle it returns goes to CloseProgressPanel, which ignores null.
    /// </summary>
    DevExpress.XtraSplashScreen.IOverlaySplashScreenHandle ShowProgressPanel ()
    {
      return DevExpress.XtraSplashScreen.SplashScreenManager.ShowOverlayForm(Parent.Parent);
    }

    void CloseProgressPanel (DevExpress.XtraSplashScreen.IOverlaySplashScreenHandle handle)
    {
      if (handle != null)
        DevExpress.XtraSplashScreen.SplashScreenManager.CloseOverlayForm(handle);
    }


    private void TreeList1_FocusedNodeChanged (object sender, FocusedNodeChangedEventArgs e)
    {
      UpdateList(e.Node);
    }

    public object DataSource 
    {
      set
      {
        treeList1.DataSource = value;
      }
    }

    public void Add ()
    {
      NewSubstation ns = new NewSubstation(); 

      if (DevExpress.XtraEditors.XtraDialog.Show(ns, "Новая подстанция", MessageBoxButtons.OKCancel) == DialogResult.OK)
      {
        // A root node is appended with no values; the record behind it is then filled through
        // SetValue and read back as a Substation to build its collections.
        TreeListNode nodeS = treeList1.AppendNode(new object[] { }, null);
        nodeS.SetValue(nameName, ns.NameSubstation);
        nodeS.SetValue(nameNum, 0);
        nodeS.SetValue(nameReport, ReportType.Краткая);

        Substation substation = treeList1.GetDataRecordByNode(nodeS) as Substation;
        substation.Container = new System.Collections.Generic.List<VoltageLevel>();
        // Each checked rating becomes a level. kV04 is named "0,4 кВ", and any other rating uses
        // its integer value, so a rating whose value is 110 gives "110 кВ".
        foreach (RatedVoltage rated in ns.GetCheckedVoltageLevel())
        {
          var voltageLvl = new VoltageLevel(rated) 
          {
            Name = rated == RatedVoltage.kV04 ? "0,4 кВ" : $"{(int)rated} кВ",
            Container = new System.Collections.Generic.List<Busbar>()
            {
              new Busbar()
              {
                Rated = rated,
                Name = "СШ 1",
                Container = new System.Collections.Generic.List<MeasurmentElement>()
              },
            }
          };
          substation.Container.Add(voltageLvl);
        }
        substation.Transformers = new System.Collections.Generic.List<PowerTransformer>();
        // A transformer is made only when the dialog asks for one and at least one level exists.
        // Each winding is tied to the first busbar of its level and takes that level's name.
        if (ns.AppendTransform && substation.Container.Count > 0)
        {
          PowerTransformer powerTransformer = new PowerTransformer()
          {
            Container = new System.Collections.Generic.List<WindingTransformer>(),
            Name = "Т1"
          };
          foreach (VoltageLevel voltageLevel in substation.Container)
          {
            WindingTransformer windingTransformer = new WindingTransformer(voltageLevel.Container[0]) { Name = voltageLevel.Name };
            powerTransformer.Container.Add(windingTransformer);
          }
          substation.Transformers.Add(powerTransformer);
        }

        // Sorting happens after the windings are built, so the windings keep the dialog's order
        // while the levels are reordered by Compare.VoltageLvlByRate.
        substation.Container.Sort(Sheet.Core.Data.Compare.VoltageLvlByRate);

        if (treeList1.Nodes.Count > 0)
        {
          // The last root node is the one just appended. When it is the only node, focus may
          // already be on it, so no FocusedNodeChanged fires; UpdateList therefore raises
          // IndexChanged directly.
          treeList1.FocusedNode = treeList1.Nodes[treeList1.Nodes.Count - 1];
          if (treeList1.Nodes.Count == 1)
            UpdateList(treeList1.FocusedNode);
        }

        // CreateReport later uses dbz_path together with root_dir to build the report folders.
        substation.dbz_path = opened_file;
      }
    }

    public void Delete () 
    {
      var nodeL = treeList1.FocusedNode;
      if (nodeL != null)
      {
        if (DevExpress.XtraEditors.XtraMessageBox.Show($"Вы действительно хотите удалить ПС \"{nodeL[nameName]}\"?", "Удалить подстанцию", MessageBoxButtons.YesNo, MessageBoxIcon.Hand) == DialogResult.Yes)
        {
          treeList1.DeleteNode(nodeL);
          treeList1.Refresh();
        }
      }
    }

    public void SetRTAllSubst (ReportType RT)
    {
      // Every node's record is cast to Substation and gets the same form. The menu items that call
      // this refresh the tree afterwards so the Report column updates.
      var nodes = treeList1.GetNodeList();
      if (nodes == null) return;
      foreach (TreeListNode node in nodes)
      {
        (treeList1.GetDataRecordByNode(node) as Substation).Report = RT;
      }
    }

    public void SetZamerDateAllSubst ()
    {
      // Runs only when a node is focused, yet it applies the date to every substation. Cancel
      // returns before any record changes.
      if (treeList1.FocusedNode != null)
      {
        DateTime dt = new DateTime();

        var zamerdatetime_control = new ZamerDateTimeControl();
        if (DevExpress.XtraEditors.XtraDialog.Show(zamerdatetime_control, "Установить дату замера", MessageBoxButtons.OKCancel) == DialogResult.Cancel) return;
        dt = zamerdatetime_control.DateTime;

        var nodes = treeList1.GetNodeList();
        if (nodes == null) return;
        foreach (TreeListNode node in nodes)
        {
          (treeList1.GetDataRecordByNode(node) as Substation).MeasurementDate = dt;
        }
      }
    }

    public void Rename ()
    {
      if (treeList1.FocusedNode != null)
      {
        // Editing stays switched off except here: TreeList1_HiddenEditor turns it off again once
        // the editor closes.
        treeList1.FocusedColumn = treeList1.Columns[nameName];
        treeList1.OptionsBehavior.Editable = true;
        treeList1.ShowEditor();
      }
    }

    /// <summary>
    /// Both are set by the host and are empty until then.
    /// </summary>
    public string root_dir = "";
    public string opened_file = "";
    /// <summary>
    /// Краткая calls CreateReportVertical, and Полная calls CreateReportFull. The template folder
    /// is made first and the empty result folder after it.
    /// </summary>
    public void CreateReport (ReportType RT) 
    {
      // Works on the focused node's substation.
      var nodeL = treeList1.FocusedNode;
      Substation substation = treeList1.GetDataRecordByNode(nodeL) as Substation;

      ExcelManager excelManager = new ExcelManager();
      switch (RT)
      {
        case ReportType.Краткая:
          {
            System.IO.DirectoryInfo dirP = DirManager.CreateDir(root_dir, substation.dbz_path, "Ведомость ПС (Шаблон)", "Краткая");
            excelManager.CreateReportVertical(substation, DateTime.Now, true, dirP);
            DirManager.CreateDir(root_dir, substation.dbz_path, "Ведомость ПС (Результат)", "Краткая");
            break;
          }
        case ReportType.Полная:
          {
            System.IO.DirectoryInfo dirP = DirManager.CreateDir(root_dir, substation.dbz_path, "Ведомость ПС (Шаблон)", "Полная");
            excelManager.CreateReportFull(substation, DateTime.Now, true, dirP);
            DirManager.CreateDir(root_dir, substation.dbz_path, "Ведомость ПС (Результат)", "Полная");
            break;
          }
        default:
          // Any other ReportType throws; the template menu items catch the exception and show its
          // message.
          throw new ArgumentException("TypeExcelForm not defined!");
      }
    }

    public void CreateReportItog (ReportType RT) 
    {
      try
      {
        var nodeL = treeList1.FocusedNode;
        Substation substation = treeList1.GetDataRecordByNode(nodeL) as Substation;
        ExcelManager excelManager = new ExcelManager();

        // Main.ReadRootDir is called on every run before the checks.
        Main.ReadRootDir();
        // Only the short form needs measurement hours; the full form goes ahead with zero. Any
        // exception ends in an error box, so nothing reaches the caller.
        if (substation.hours_count == 0 && RT == ReportType.Краткая)
        {
          DevExpress.XtraEditors.XtraMessageBox.Show("Для ПС не заданы часы замера! Расчет итоговой ведомости не может быть выполнен!", "Предупреждение", MessageBoxButtons.OK, MessageBoxIcon.Warning);
          return;
        }

        excelManager.CreateReportItog(substation, RT);
      }
      catch (Exception ex)
      {
        DevExpress.XtraEditors.XtraMessageBox.Show(ex.Message, "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    }

    private void UpdateList (TreeListNode node)
    {
      if (node == null) return;
      IndexChanged?.Invoke(this, node.Id);
    }

    private void TreeList1_PopupMenuShowing (object sender, PopupMenuShowingEventArgs e)
    {
      var menu = e.Menu as DevExpress.XtraTreeList.Menu.TreeListNodeMenu;
      if (menu != null)
      {
        // Focus moves to the clicked node so every command works on it. Unlike the breaker tree,
        // the default items are kept and these are appended.
        treeList1.FocusedNode = menu.Node;

        var menuAdd = new DevExpress.Utils.Menu.DXMenuItem("Добавить ПС", (snd, ea) => Add());
        menuAdd.ImageOptions.SvgImage = Properties.Resources.addfile;
        menu.Items.Add(menuAdd);

        DevExpress.Utils.Menu.DXMenuItem miRename = new DevExpress.Utils.Menu.DXMenuItem("Переименовать", (snd, ea) => Rename());
        menu.Items.Add(miRename);
        
        DevExpress.Utils.Menu.DXMenuItem miReportFull = new DevExpress.Utils.Menu.DXMenuItem("Создать шаблон (полный)", (snd, ea) =>
          {
            // The wait form is closed whether or not CreateReport throws; an error is shown.
            DevExpress.XtraSplashScreen.SplashScreenManager.ShowDefaultWaitForm
            (
              Parent.Parent.FindForm(),
              true, true,
              "Подождите", "Формирование шаблона..."
            );
            try
            {
              CreateReport(ReportType.Полная);
            }
            catch (Exception ex)
            {
              DevExpress.XtraEditors.XtraMessageBox.Show(ex.Message, "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
              DevExpress.XtraSplashScreen.SplashScreenManager.CloseDefaultWaitForm();
            }
          }
        );
        miReportFull.ImageOptions.SvgImage = Properties.Resources.Excel_FULL;
        menu.Items.Add(miReportFull);
        
        DevExpress.Utils.Menu.DXMenuItem miReportShort = new DevExpress.Utils.Menu.DXMenuItem("Создать шаблон (краткий)", (snd, ea) =>
          {
            DevExpress.XtraSplashScreen.SplashScreenManager.ShowDefaultWaitForm
            (
              Parent.Parent.FindForm(),
              true, true,
              "Подождите", "Формирование шаблона..."
            );
            try
            {
              CreateReport(ReportType.Краткая);
            }
            catch (Exception ex)
            {
              DevExpress.XtraEditors.XtraMessageBox.Show(ex.Message, "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
              DevExpress.XtraSplashScreen.SplashScreenManager.CloseDefaultWaitForm();
            }
          }
        );
        // The short-form icon is read from MainControl's resources by key rather than from
        // Properties.Resources.
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainControl));
        miReportShort.ImageOptions.SvgImage = (DevExpress.Utils.Svg.SvgImage)resources.GetObject("barExportExcel_Vertical.ImageOptions.SvgImage");
        menu.Items.Add(miReportShort);


        DevExpress.Utils.Menu.DXMenuItem miCreateReportFull = new DevExpress.Utils.Menu.DXMenuItem("Создать результат (полный)", (snd, ea) =>
          {
            DevExpress.XtraSplashScreen.SplashScreenManager.ShowDefaultWaitForm
            (
              Parent.Parent.FindForm(),
              true, true,
              "Подождите", "Формирование результата..."
            );
            // There is no try/finally here because CreateReportItog catches its own exceptions, so
            // the wait form is always closed afterwards.
            CreateReportItog(ReportType.Полная);
            DevExpress.XtraSplashScreen.SplashScreenManager.CloseDefaultWaitForm();
          }
        );
        miCreateReportFull.ImageOptions.SvgImage = Resources.Excel_FULL;
        menu.Items.Add(miCreateReportFull);

        var miCreateReportShort = new DevExpress.Utils.Menu.DXMenuItem("Создать результат (краткий)", (snd, ea) =>
          {
            DevExpress.XtraSplashScreen.SplashScreenManager.ShowDefaultWaitForm
            (
              Parent.Parent.FindForm(),
              true, true,
              "Подождите", "Формирование результата..."
            );
            CreateReportItog(ReportType.Краткая);
            DevExpress.XtraSplashScreen.SplashScreenManager.CloseDefaultWaitForm();
          }
        );
        resources = new System.ComponentModel.ComponentResourceManager(typeof(MainControl));
        miCreateReportShort.ImageOptions.SvgImage = (DevExpress.Utils.Svg.SvgImage)resources.GetObject("barExportExcel_Vertical.ImageOptions.SvgImage");
        menu.Items.Add(miCreateReportShort);

        var miHorizontal = new DevExpress.Utils.Menu.DXMenuItem("Краткая форма для всех ПС", (snd, ea) =>
        {
          SetRTAllSubst(ReportType.Краткая);
          treeList1.Refresh();
        });
        // Starts a separate group for the commands that change every substation at once.
        miHorizontal.BeginGroup = true;
        menu.Items.Add(miHorizontal);

        var miVertical = new DevExpress.Utils.Menu.DXMenuItem("Полная форма для всех ПС", (snd, ea) =>
        { 
          SetRTAllSubst(ReportType.Полная);
          treeList1.Refresh();
        });
        menu.Items.Add(miVertical);

        var miSetZamerDateAllSubst = new DevExpress.Utils.Menu.DXMenuItem("Установить дату замера для всех ПС", (snd, ea) =>
        { 
          SetZamerDateAllSubst();
        });
        menu.Items.Add(miSetZamerDateAllSubst);

      
        // Delete starts its own group, and it asks for confirmation before removing the node.
        DevExpress.Utils.Menu.DXMenuItem miDelete = new DevExpress.Utils.Menu.DXMenuItem("Удалить", (snd, ea) => Delete()) { BeginGroup = true };
        miDelete.ImageOptions.SvgImage = Properties.Resources.delete;
        menu.Items.Add(miDelete);
      }
    }


    private void TreeList1_HiddenEditor (object sender, EventArgs e)
    {
      // Closing the editor, by commit or cancel, locks the tree again so that only Rename can
      // start an edit.
      treeList1.OptionsBehavior.Editable = false;
    }

    private void TreeList1_KeyDown (object sender, KeyEventArgs e)
    {
      // The Delete key runs the same confirmed delete as the menu item.
      if (e.KeyCode == System.Windows.Forms.Keys.Delete)
      {
        Delete();
      }
    }
  }
}
