/*
 * Shows voltage levels, busbars and busbar elements as a read-only DevExpress tree whose children
 * come from each record's Container list. The public Add and Delete methods and the context-menu
 * items all act on the focused node, and the popup handler focuses the right-clicked node before
 * building its menu. New records are added straight into the bound objects' lists and the tree is
 * then refreshed from the data source. Focus changes are passed on through SelectedItemChanged,
 * and adds raise ChangeNotify with a short type name.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Menu;
using DevExpress.XtraTreeList.Nodes;
using Sheet.Core.Data;
using SheetSubstation.Properties;

namespace SheetSubstation.Controls
{
    public partial class ConnectControl : XtraUserControl
    {
        public delegate void ChangeHandler(string message);
        /// <summary>
        /// Carries the data record behind the newly focused node, not the tree node itself.
        /// </summary>
        public event System.EventHandler<object> SelectedItemChanged = default!;
        public event ChangeHandler ChangeNotify = default!;

        public ConnectControl()
        {
            InitializeComponent();
            // Only the string "Container" is used, so any record type with a Container property
            // supplies child nodes here, not just Busbar.
            treeList1.ChildListFieldName = nameof(Busbar.Container);
            treeList1.OptionsView.ShowTreeLines = DevExpress.Utils.DefaultBoolean.True;
            treeList1.OptionsView.TreeLineStyle = LineStyle.None;
            treeList1.FocusedNodeChanged += TreeList1_FocusedNodeChanged;
        }
        /// <summary>
        /// Write-only; assigning rebinds the whole tree.
        /// </summary>
        public object DataSource { set => treeList1.DataSource = value; }
        public void Expand()
        {
            treeList1.ExpandAll();
        }
        public void AddBusBar()
        {
            // Like AddElement, this does nothing when no node is focused.
            var node = treeList1.FocusedNode;
            if (node == null) return;
            // The count of existing children gives the suggested name, e.g. a level with 2 busbars
            // proposes the class name followed by 3.
            var VoltageLevelIndex = node.Nodes.Count;
            // Busbars can only be added under a VoltageLevel node; for any other focused record
            // nothing is added, yet ChangeNotify below still fires.
            if (treeList1.GetDataRecordByNode(node) is VoltageLevel lvl)
            {
                // The new busbar takes the level's Rated value and starts with an empty element
                // list.
                var busBar = new Busbar { Rated = lvl.Rated, Container = new List<MeasurmentElement>() };
                string result = XtraInputBox.Show("Введите название", $"Добавить {busBar.ClassName}", $"{busBar.ClassName} {VoltageLevelIndex + 1}");
                // An empty or cancelled input leaves the data unchanged.
                if (!string.IsNullOrEmpty(result))
                {
                    busBar.Name = result;
                    lvl.Container.Add(busBar);
                    // The list was changed on the data object, not through the tree, so the tree
                    // must re-read its data source to show the new node.
                    treeList1.RefreshDataSource();
                    treeList1.ExpandAll();
                }
            }
            // Raised whether or not a busbar was actually added.
            ChangeNotify?.Invoke("Bus");
        }
        public void AddConnection()
        {
            AddElement(new Connection());
        }
        public void AddSelfTransformer()
        {
            AddElement(new SelfTransformer());
        }
        public void AddShuntCapacitor()
        {
            AddElement(new ShuntCapacitor());
        }
        public void Delete()
        {
            var node = treeList1.FocusedNode;
            if (node != null)
            {
                var data = treeList1.GetDataRecordByNode(node);
                // Only records implementing IElementCore can be deleted; other nodes are ignored
                // silently.
                if (data is IElementCore core)
                {
                    if (XtraMessageBox.Show($@"Вы действительно хотите удалить ""{core.Name}""?", $"Удалить {core.ClassName}", MessageBoxButtons.YesNo, MessageBoxIcon.Hand) == DialogResult.Yes)
                    {
                        treeList1.DeleteNode(node);
                        treeList1.Refresh();
                    }
                }

            }
        }
        /// <summary>
        /// The focused node may be a busbar or one of its elements; for an element the parent
        /// busbar is used and its child count gives the suggested name, e.g. a busbar holding 3
        /// elements proposes the class name followed by 4.
        /// </summary>
        private void AddElement(MeasurmentElement elem)
        {
            var node = treeList1.FocusedNode;
            // With no focused node there is no busbar, and nothing is added.
            if (node == null) return;
            var BusBarIndex = node.Nodes.Count;
            var bb = treeList1.GetDataRecordByNode(node) as Busbar;
            if (bb == null && node.ParentNode != null)
            {
                bb = treeList1.GetDataRecordByNode(node.ParentNode) as Busbar;
                BusBarIndex = node.ParentNode.Nodes.Count;
            }
            if (bb != null)
            {
                string result = XtraInputBox.Show("Введите название", $"Добавить {elem.ClassName}", $"{elem.ClassName} {BusBarIndex + 1}");
                if (!string.IsNullOrEmpty(result))
                {
                    elem.Name = result;
                    // A busbar coming from the data source may have no list yet, so one is created
                    // on first add.
                    bb.Container ??= new List<MeasurmentElement>();
                    bb.Container.Add(elem);
                    treeList1.RefreshDataSource();
                    treeList1.ExpandAll();
                }
            }
            // Like AddBusBar, this fires even when the user cancels or no busbar was found.
            ChangeNotify?.Invoke(elem.ClassName);
        }
        private void TreeList1_NodeCellStyle(object sender, GetCustomNodeCellStyleEventArgs e)
        {
            // Top-level rows get a coloured bold header look.
            if (e.Node.Level == 0)
            {
                e.Appearance.BackColor = System.Drawing.Color.FromArgb(124, 140, 192);
                e.Appearance.FontStyleDelta = System.Drawing.FontStyle.Bold;
                e.Appearance.ForeColor = System.Drawing.Color.White;
            }
        }
        private void TreeList1_BeforeCollapse(object sender, BeforeCollapseEventArgs e)
        {
            if (e.Node.Level == 0)
            {
                // Root nodes cannot collapse, which together with ExpandAll keeps the first level
                // always open.
                e.CanCollapse = false;
            }
        }

        private void TreeList1_PopupMenuShowing(object sender, PopupMenuShowingEventArgs e)
        {
            if (e.Menu is TreeListNodeMenu menu)
            {
                // The add and delete actions read FocusedNode, so the right-clicked node must be
                // focused before they run.
                treeList1.FocusedNode = menu.Node;

                var item = treeList1.GetDataRecordByNode(menu.Node);
                // The default menu items are dropped and replaced with this control's own.
                menu.Items.Clear();
                if (item is VoltageLevel)
                {
                    DXMenuItem conItem = new("Добавить СШ", (snd, ea) =>
                        {
                            AddBusBar();
                        })
                    {
                        ImageOptions = { SvgImage = Resources.connector }
                    };
                    menu.Items.Add(conItem);
                }
                else
                {
                    // Any record that is not a VoltageLevel gets these items; adding to an element
                    // resolves to its parent busbar in AddElement. AddSelfTransformer has no menu
                    // entry.
                    DXMenuItem conItem = new("Добавить ЛЭП", (snd, ea) =>
                        {
                            AddConnection();
                        });
                    menu.Items.Add(conItem);
                    conItem = new DXMenuItem("Добавить БСК", (snd, ea) =>
                        {
                            AddShuntCapacitor();
                        });
                    menu.Items.Add(conItem);
                }
                DXMenuItem item1 = new("Удалить", (snd, ea) =>
                {
                    Delete();
                })
                {
                    ImageOptions = { SvgImage = Resources.delete },
                    BeginGroup = true,
                };
                menu.Items.Add(item1);
            }

        }
        private void TreeList1_GetStateImage(object sender, GetStateImageEventArgs e)
        {
            if (treeList1.IsAutoFilterNode(e.Node))
            {
                // don't display the state image for this node (currently, it's the Autofilter node) 
                return;
            }
            // Index 1 is the "connector" image added second in the designer; other nodes keep the
            // tree's default state image.
            if (treeList1.GetDataRecordByNode(e.Node) is Busbar)
            {
                e.NodeImageIndex = 1;
            }
        }

        private void TreeList1_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
        {
            var data = treeList1.GetDataRecordByNode(e.Node);
            SelectedItemChanged?.Invoke(sender, data);
        }
    }
}
