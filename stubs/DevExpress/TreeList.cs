// Stands in for DevExpress.XtraTreeList (TreeList bound to a list, its nodes, columns, options, menus and events), drawn by a TreeView.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Menu;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList.Columns
{
    public class TreeListColumn
    {
        public string Caption { get; set; }
        public string FieldName { get; set; }
        public string Name { get; set; }
        public bool Visible { get; set; }
        public int VisibleIndex { get; set; }
        public int Width { get; set; } = 100;
    }

    public class TreeListColumnCollection : List<TreeListColumn>
    {
        public TreeListColumn this[string fieldName] => Find(c => c.FieldName == fieldName);
    }
}

namespace DevExpress.XtraTreeList.Nodes
{
    /// <summary>A row of the tree over one record of the bound data.</summary>
    public class TreeListNode
    {
        internal readonly TreeList tree;
        internal readonly IList owner;
        internal readonly object record;
        internal readonly TreeNode view = new TreeNode();
        public int Id { get; }
        public int Level { get; }
        public TreeListNode ParentNode { get; }
        public List<TreeListNode> Nodes { get; } = new List<TreeListNode>();

        internal TreeListNode(TreeList tree, IList owner, object record, int id, TreeListNode parent)
        {
            this.tree = tree; this.owner = owner; this.record = record; Id = id; ParentNode = parent;
            Level = parent == null ? 0 : parent.Level + 1;
            view.Tag = this;
        }

        public object this[string fieldName] => TreeList.GetField(record, fieldName);

        public void SetValue(string fieldName, object value)
        {
            var p = record.GetType().GetProperty(fieldName);
            if (value != null && !p.PropertyType.IsInstanceOfType(value))
                value = TypeDescriptor.GetConverter(p.PropertyType).ConvertFrom(value);
            p.SetValue(record, value);
            tree.Refresh();
        }
    }
}

namespace DevExpress.XtraTreeList.Menu
{
    public class TreeListMenu
    {
        public List<DXMenuItem> Items { get; } = new List<DXMenuItem>();
    }

    public class TreeListNodeMenu : TreeListMenu
    {
        public TreeListNode Node { get; }
        public TreeListNodeMenu(TreeListNode node) { Node = node; }
    }
}

namespace DevExpress.XtraTreeList
{
    public enum LineStyle { None, Solid }
    public enum RowImagesShowMode { Default, InIndent, InCell }

    public class TreeListOptionsBehavior { public bool Editable { get; set; } = true; }
    public class TreeListOptionsSelection { public bool EnableAppearanceFocusedCell { get; set; } }
    public class TreeListOptionsView
    {
        public bool AutoCalcPreviewLineCount { get; set; }
        public bool ShowColumns { get; set; } = true;
        public bool ShowHorzLines { get; set; }
        public bool ShowIndicator { get; set; }
        public bool ShowVertLines { get; set; }
        public bool ShowAutoFilterRow { get; set; }
        public bool ShowCaption { get; set; }
        public DefaultBoolean ShowTreeLines { get; set; } = DefaultBoolean.Default;
        public LineStyle TreeLineStyle { get; set; } = LineStyle.Solid;
        public RowImagesShowMode RowImagesShowMode { get; set; }
    }

    public class AppearanceObject
    {
        public Color BackColor { get; set; }
        public Color ForeColor { get; set; }
        public FontStyle FontStyleDelta { get; set; }
    }

    public class FocusedNodeChangedEventArgs : EventArgs
    {
        public TreeListNode OldNode { get; internal set; }
        public TreeListNode Node { get; internal set; }
    }
    public class PopupMenuShowingEventArgs : EventArgs { public TreeListMenu Menu { get; internal set; } }
    public class GetCustomNodeCellStyleEventArgs : EventArgs
    {
        public TreeListNode Node { get; internal set; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
    }
    public class BeforeCollapseEventArgs : EventArgs
    {
        public TreeListNode Node { get; internal set; }
        public bool CanCollapse { get; set; } = true;
    }
    public class GetStateImageEventArgs : EventArgs
    {
        public TreeListNode Node { get; internal set; }
        public int NodeImageIndex { get; set; } = -1;
    }
    public delegate void FocusedNodeChangedEventHandler(object sender, FocusedNodeChangedEventArgs e);
    public delegate void PopupMenuShowingEventHandler(object sender, PopupMenuShowingEventArgs e);
    public delegate void GetCustomNodeCellStyleEventHandler(object sender, GetCustomNodeCellStyleEventArgs e);
    public delegate void BeforeCollapseEventHandler(object sender, BeforeCollapseEventArgs e);
    public delegate void GetStateImageEventHandler(object sender, GetStateImageEventArgs e);

    /// <summary>
    /// A tree over a list: each record is a row; with ChildListFieldName set, the list in that
    /// property of a record gives its child rows. Cells show the visible columns' fields side by side.
    /// </summary>
    public class TreeList : UserControl, ISupportInitialize
    {
        readonly TreeView view = new TreeView { Dock = DockStyle.Fill, HideSelection = false, FullRowSelect = true, DrawMode = TreeViewDrawMode.OwnerDrawText };
        readonly Label caption = new Label { Dock = DockStyle.Top, Height = 20, TextAlign = ContentAlignment.MiddleLeft, Font = new Font(SystemFonts.DefaultFont, FontStyle.Bold) };
        readonly Label header = new Label { Dock = DockStyle.Top, Height = 20, BackColor = SystemColors.Control };
        object dataSource;
        TreeListNode focused;
        bool rebuilding;

        public TreeListColumnCollection Columns { get; } = new TreeListColumnCollection();
        public TreeListOptionsBehavior OptionsBehavior { get; } = new TreeListOptionsBehavior();
        public TreeListOptionsSelection OptionsSelection { get; } = new TreeListOptionsSelection();
        public TreeListOptionsView OptionsView { get; } = new TreeListOptionsView();
        public string Caption { get; set; }
        public string ChildListFieldName { get; set; }
        public object StateImageList { get; set; }
        public List<TreeListNode> Nodes { get; } = new List<TreeListNode>();

        public event EventHandler HiddenEditor;
        public event PopupMenuShowingEventHandler PopupMenuShowing;
        public event FocusedNodeChangedEventHandler FocusedNodeChanged;
        public event GetCustomNodeCellStyleEventHandler NodeCellStyle;
        public event BeforeCollapseEventHandler BeforeCollapse;
        /// <summary>
        /// GetStateImage is never raised and StateImageList is only stored in this stub, so rows
        /// show no state images; DevExpress raises the event per node to choose an image from that
        /// list.
        /// </summary>
        public event GetStateImageEventHandler GetStateImage;

        public TreeList()
        {
            Controls.Add(view);
            Controls.Add(header);
            Controls.Add(caption);
            view.AfterSelect += (s, e) => { if (!rebuilding) SetFocus(e.Node?.Tag as TreeListNode); };
            view.BeforeCollapse += (s, e) =>
            {
                var a = new BeforeCollapseEventArgs { Node = (TreeListNode)e.Node.Tag };
                BeforeCollapse?.Invoke(this, a);
                e.Cancel = !a.CanCollapse;
            };
            view.KeyDown += (s, e) => OnKeyDown(e);
            // This stub raises PopupMenuShowing only on a right click on a row, always with a
            // TreeListNodeMenu; DevExpress also raises it for the column header and empty space,
            // with other menu types.
            view.NodeMouseClick += (s, e) =>
            {
                if (e.Button != MouseButtons.Right) return;
                var a = new PopupMenuShowingEventArgs { Menu = new TreeListNodeMenu((TreeListNode)e.Node.Tag) };
                PopupMenuShowing?.Invoke(this, a);
                var strip = new ContextMenuStrip();
                foreach (var item in a.Menu.Items)
                {
                    if (item.BeginGroup && strip.Items.Count > 0) strip.Items.Add(new ToolStripSeparator());
                    strip.Items.Add(item.Caption, null, (o, ea) => item.PerformClick());
                }
                if (strip.Items.Count > 0) strip.Show(view, e.Location);
            };
            view.DrawNode += (s, e) => DrawNode(e);
            header.Paint += (s, e) =>
            {
                int left = view.Nodes.Count > 0 ? view.Nodes[0].Bounds.X : view.Indent, x = left;
                foreach (var c in VisibleColumns())
                {
                    TextRenderer.DrawText(e.Graphics, c.Caption, header.Font, new Point(x, 3), header.ForeColor);
                    x += ColumnWidth(c, left);
                }
            };
            view.AfterLabelEdit += (s, e) =>
            {
                e.CancelEdit = true;
                if (e.Label != null) ((TreeListNode)e.Node.Tag).SetValue(FocusedColumn.FieldName, e.Label);
                view.LabelEdit = false;
                BeginInvoke((Action)Refresh);
                HiddenEditor?.Invoke(this, EventArgs.Empty);
            };
        }

        public void BeginInit() { }
        public void EndInit() => ApplyView();

        /// <summary>
        /// Only the caption, column header and tree line options take effect here; the other view
        /// and selection options are stored and ignored, whereas DevExpress applies them.
        /// </summary>
        void ApplyView()
        {
            caption.Text = Caption;
            caption.Visible = OptionsView.ShowCaption;
            header.Visible = OptionsView.ShowColumns;
            view.ShowLines = OptionsView.ShowTreeLines != DefaultBoolean.False && OptionsView.TreeLineStyle != LineStyle.None;
            header.Invalidate();
        }

        IEnumerable<TreeListColumn> VisibleColumns() => Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex);

        internal static object GetField(object record, string name)
        {
            var t = record?.GetType();
            var p = t?.GetProperty(name);
            if (p != null) return p.GetValue(record);
            return t?.GetField(name)?.GetValue(record);
        }

        string CellText(TreeListNode node) => string.Join("  ", VisibleColumns().Select(c => Convert.ToString(node[c.FieldName])));

        void DrawNode(DrawTreeNodeEventArgs e)
        {
            var node = (TreeListNode)e.Node.Tag;
            var style = new GetCustomNodeCellStyleEventArgs { Node = node };
            NodeCellStyle?.Invoke(this, style);
            var bounds = new Rectangle(e.Bounds.X, e.Bounds.Y, view.ClientSize.Width - e.Bounds.X, e.Bounds.Height);
            bool selected = (e.State & TreeNodeStates.Selected) != 0;
            var back = selected ? SystemColors.Highlight : style.Appearance.BackColor.IsEmpty ? view.BackColor : style.Appearance.BackColor;
            var fore = selected ? SystemColors.HighlightText : style.Appearance.ForeColor.IsEmpty ? view.ForeColor : style.Appearance.ForeColor;
            using (var brush = new SolidBrush(back)) e.Graphics.FillRectangle(brush, bounds);
            using (var font = new Font(view.Font, style.Appearance.FontStyleDelta))
            {
                int x = bounds.X;
                foreach (var c in VisibleColumns())
                {
                    int w = ColumnWidth(c, bounds.X);
                    TextRenderer.DrawText(e.Graphics, Convert.ToString(node[c.FieldName]), font, new Rectangle(x, bounds.Y, w, bounds.Height), fore, TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
                    x += w;
                }
            }
        }

        // Columns share the width right of the row's indent in proportion to their Width.
        int ColumnWidth(TreeListColumn c, int left) => c.Width * (view.ClientSize.Width - left) / Math.Max(1, VisibleColumns().Sum(v => v.Width));

        public object DataSource
        {
            get => dataSource;
            set
            {
                var old = focused;
                dataSource = value;
                focused = null;
                RefreshDataSource();
                focused = old;
                FocusedNode = Nodes.FirstOrDefault();
            }
        }

        /// <summary>Rebuilds the rows from the bound data, keeping focus and expansion on the same records.</summary>
        public void RefreshDataSource()
        {
            var expanded = new HashSet<object>(GetNodeList().Where(n => n.view.IsExpanded).Select(n => n.record));
            var old = focused;
            rebuilding = true;
            view.BeginUpdate();
            view.Nodes.Clear();
            Nodes.Clear();
            int id = (dataSource as IList)?.Count ?? 0;
            void Fill(IList list, List<TreeListNode> into, TreeNodeCollection viewInto, TreeListNode parent)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    var node = new TreeListNode(this, list, list[i], parent == null ? i : id++, parent);
                    into.Add(node);
                    viewInto.Add(node.view);
                    node.view.Text = CellText(node);
                    if (!string.IsNullOrEmpty(ChildListFieldName) && GetField(node.record, ChildListFieldName) is IList children)
                        Fill(children, node.Nodes, node.view.Nodes, node);
                }
            }
            if (dataSource is IList root) Fill(root, Nodes, view.Nodes, null);
            foreach (var n in GetNodeList())
                if (expanded.Contains(n.record)) n.view.Expand();
            var same = old == null ? null : GetNodeList().FirstOrDefault(n => n.record == old.record);
            view.SelectedNode = same?.view;
            view.EndUpdate();
            rebuilding = false;
            ApplyView();
            if (same != null || old == null) focused = same;
            else FocusedNode = old.ParentNode == null ? Nodes.ElementAtOrDefault(Math.Min(old.Id, Nodes.Count - 1)) : null;
        }

        public override void Refresh()
        {
            foreach (var n in GetNodeList()) n.view.Text = CellText(n);
            base.Refresh();
        }

        public List<TreeListNode> GetNodeList()
        {
            var all = new List<TreeListNode>();
            void Walk(List<TreeListNode> nodes) { foreach (var n in nodes) { all.Add(n); Walk(n.Nodes); } }
            Walk(Nodes);
            return all;
        }

        public object GetDataRecordByNode(TreeListNode node) => node?.record;

        /// <summary>
        /// Always false in this stub, which never shows an auto-filter row whatever
        /// ShowAutoFilterRow says; DevExpress returns true for that row's node when it is shown.
        /// </summary>
        public bool IsAutoFilterNode(TreeListNode node) => false;

        public TreeListNode FocusedNode
        {
            get => focused;
            set { view.SelectedNode = value?.view; SetFocus(value); }
        }

        void SetFocus(TreeListNode node)
        {
            if (node == focused) return;
            var a = new FocusedNodeChangedEventArgs { OldNode = focused, Node = node };
            focused = node;
            FocusedNodeChanged?.Invoke(this, a);
        }

        public TreeListColumn FocusedColumn { get; set; }

        /// <summary>Opens the in-place editor on the focused cell when the tree is editable.</summary>
        public void ShowEditor()
        {
            // This stub edits the cell through the row's label text, which SetValue converts with
            // the property type's TypeConverter on commit; DevExpress opens an editor of the
            // column's own kind inside the cell.
            if (!OptionsBehavior.Editable || focused == null || FocusedColumn == null) return;
            focused.view.Text = Convert.ToString(focused[FocusedColumn.FieldName]);
            view.LabelEdit = true;
            focused.view.BeginEdit();
        }

        /// <summary>Adds a new record of the list's element type under parent (or at the root) and its row.</summary>
        public TreeListNode AppendNode(object nodeData, TreeListNode parent)
        {
            var list = parent == null ? (IList)dataSource : (IList)GetField(parent.record, ChildListFieldName);
            var type = list.GetType().GetInterfaces().First(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IList<>)).GetGenericArguments()[0];
            var record = Activator.CreateInstance(type);
            list.Add(record);
            RefreshDataSource();
            var node = GetNodeList().First(n => n.record == record);
            var columns = Columns.ToList();
            if (nodeData is object[] values)
                for (int i = 0; i < values.Length && i < columns.Count; i++) node.SetValue(columns[i].FieldName, values[i]);
            return node;
        }

        /// <summary>Removes the node's record from the list it belongs to.</summary>
        public void DeleteNode(TreeListNode node)
        {
            node.owner.Remove(node.record);
            RefreshDataSource();
        }

        public void ExpandAll() => view.ExpandAll();

        public void ExpandToLevel(int level)
        {
            foreach (var n in GetNodeList()) if (n.Level <= level) n.view.Expand();
        }

        public void BeginUpdate() => view.BeginUpdate();
        public void EndUpdate() => view.EndUpdate();
    }
}
