/*
 * A read-only tree bound through DataSource shows breaker records and their children, and it
 * reports focus changes to its host through SelectedItemChanged, passing the focused node's data
 * record. The control never creates records itself: Add raises AddBreaker and then refreshes, so
 * the subscriber must change the bound data. Delete asks for confirmation and then removes the
 * focused node. The context menu offers both commands only on Breaker records.
 */
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Menu;
using DevExpress.XtraTreeList.Nodes;
using Sheet.Core.Data;
using SheetSubstation.Properties;
using System;
using System.Windows.Forms;


namespace SheetSubstation.Controls
{
  public partial class BreakerControl : DevExpress.XtraEditors.XtraUserControl
  {
    /// <summary>
    /// Raised with null event args; whatever the handler adds to the bound data becomes visible
    /// after the refresh in Add.
    /// </summary>
    public event EventHandler AddBreaker;
    public event EventHandler<object> SelectedItemChanged;

   
    public BreakerControl ()
    {
      InitializeComponent();
      //
      treeList1.OptionsView.ShowTreeLines = DevExpress.Utils.DefaultBoolean.True;
      treeList1.OptionsView.TreeLineStyle = DevExpress.XtraTreeList.LineStyle.Solid;
      // The focus handler is attached here in code, next to the tree-line settings.
      treeList1.FocusedNodeChanged += TreeList1_FocusedNodeChanged;
    }


    public object DataSource
    {
      set
      {
        treeList1.DataSource = value;
      }
    }

    public void Expand ()
    {
      treeList1.ExpandToLevel(0);
    }


    /// <summary>
    /// BeginUpdate and EndUpdate bracket the subscriber's changes, and RefreshDataSource afterwards
    /// re-reads the bound list so that new records get nodes.
    /// </summary>
    public void Add ()
    {
      treeList1.BeginUpdate();
      AddBreaker?.Invoke(this, null);
      treeList1.EndUpdate();
      treeList1.RefreshDataSource();
    }

    public void Delete ()
    {
      var nodeL = treeList1.FocusedNode;
      if (nodeL != null)
      {
        // A record that does not implement IElementCore is not deleted and shows no prompt.
        IElementCore element = treeList1.GetDataRecordByNode(nodeL) as IElementCore;
        if (element != null && DevExpress.XtraEditors.XtraMessageBox.Show($"Вы действительно хотите удалить \"{element.Name}\"?", $"Удалить {element.ClassName}", MessageBoxButtons.YesNo, MessageBoxIcon.Hand) == DialogResult.Yes)
        {
          try
          {
            treeList1.DeleteNode(nodeL);
            treeList1.RefreshDataSource();
            treeList1.Refresh();
          }
          catch (Exception ex)
          {
            DevExpress.XtraEditors.XtraMessageBox.Show(ex.Message);
          }
        }
      }
    }


    private void TreeList1_NodeCellStyle (object sender, GetCustomNodeCellStyleEventArgs e)
    {
      // Only root rows are restyled: bold white text on a blue-grey background.
      if (e.Node.Level == 0)
      {
        e.Appearance.BackColor = System.Drawing.Color.FromArgb(124, 140, 192);
        e.Appearance.FontStyleDelta = System.Drawing.FontStyle.Bold;
        e.Appearance.ForeColor = System.Drawing.Color.White;
      }
    }


    /// <summary>
    /// Контекстное меню дерева.
    /// </summary>
    private void TreeList1_PopupMenuShowing (object sender, DevExpress.XtraTreeList.PopupMenuShowingEventArgs e)
    {
      var menu = e.Menu as TreeListNodeMenu;
      if (menu != null)
      {
        // Moving focus to the clicked node makes the Add and Delete items act on it.
        treeList1.FocusedNode = menu.Node;
        object item = treeList1.GetDataRecordByNode(menu.Node);
        //
        menu.Items.Clear();
        //
        if (item is Breaker)
        {
          var AddBreaker = new DevExpress.Utils.Menu.DXMenuItem("Добавить выключатель", (snd, ea) => Add());
          AddBreaker.ImageOptions.SvgImage = Properties.Resources.vikl_n2;
          menu.Items.Add(AddBreaker);
          
          var miDelete = new DevExpress.Utils.Menu.DXMenuItem("Удалить", (snd, ea) =>
            {
              Delete();
              this.Refresh();
            }
          );
          miDelete.ImageOptions.SvgImage = Properties.Resources.delete;
          menu.Items.Add(miDelete);
        }
      }
    }


    private void TreeList1_FocusedNodeChanged (object sender, FocusedNodeChangedEventArgs e)
    {
      object item = treeList1.GetDataRecordByNode(e.Node);
      SelectedItemChanged?.Invoke(sender, item);
    }
  }
}
