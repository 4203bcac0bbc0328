// Stand-in for DevExpress XtraTreeList (unbound mode, with its Nodes, Menu and ViewInfo parts): own
// code on System.Windows.Forms. A drawn control: a row per shown node, indented by level with an
// expand button, the visible column's value as its text, and an in-place text editor.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils.Menu;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.ViewInfo;

namespace DevExpress.XtraTreeList
{
    /// <summary>
    /// Keeps nodes in nested TreeListNodes collections. Each insert, remove or expand calls
    /// Changed, which rebuilds the flat list of shown rows that painting, hit testing, scrolling,
    /// ViewInfo and the text-box editor all index by row. Each row shows only the value of the
    /// first visible column by VisibleIndex, and ViewInfo gives one cell per row, where DevExpress
    /// shows and reports every visible column.
    /// </summary>
    public enum HitInfoType { None, Cell, ButtonPanel, AfterNode }

    public class TreeListHitInfo
    {
        public TreeListNode Node { get; internal set; }
        public HitInfoType HitInfoType { get; internal set; }
        /// <summary>The bounds of the node's row.</summary>
        public Rectangle Bounds { get; internal set; }
        public Point MousePoint { get; internal set; }
    }

    public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);

    /// <summary>
    /// These args carry only the node and the value, with no Column property as DevExpress's have.
    /// </summary>
    public class CellValueChangedEventArgs : EventArgs
    {
        public CellValueChangedEventArgs(TreeListNode node, object value)
        {
            Node = node;
            Value = value;
        }

        public TreeListNode Node { get; private set; }
        public object Value { get; private set; }
    }

    public delegate void CalcNodeDragImageIndexEventHandler(object sender, CalcNodeDragImageIndexEventArgs e);

    public class CalcNodeDragImageIndexEventArgs : EventArgs
    {
        public int ImageIndex { get; set; }
    }

    /// <summary>
    /// Nothing in this stub reads ImmediateEditor or MoveOnEdit, unlike DevExpress, where they
    /// change when the editor opens and how focus moves while editing. Only ShowEditorOnMouseUp
    /// takes effect here.
    /// </summary>
    public class TreeListOptionsBehavior
    {
        public bool ImmediateEditor { get; set; }
        public bool MoveOnEdit { get; set; }
        public bool ShowEditorOnMouseUp { get; set; }
    }

    public class TreeListColumnCollection : IEnumerable<TreeListColumn>
    {
        private readonly List<TreeListColumn> columns = new List<TreeListColumn>();

        public int Count
        {
            get { return columns.Count; }
        }

        public TreeListColumn this[int index]
        {
            get { return columns[index]; }
        }

        public TreeListColumn Add()
        {
            TreeListColumn column = new TreeListColumn(columns.Count);
            columns.Add(column);
            return column;
        }

        public IEnumerator<TreeListColumn> GetEnumerator()
        {
            return columns.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class TreeList : Control, ISupportInitialize
    {
        private const int RowHeight = 20;
        private const int Indent = 18;
        private readonly VScrollBar scrollBar = new VScrollBar { Dock = DockStyle.Right, Visible = false };
        private List<TreeListNode> rows = new List<TreeListNode>();
        private TreeListNode focusedNode;
        private TextBox editor;
        private TreeListNode editedNode;
        private bool clickOnFocused;
        private int updateCount;
        private bool changed;
        private bool dragEnded;

        public TreeList()
        {
            Columns = new TreeListColumnCollection();
            Nodes = new TreeListNodes(this, null);
            OptionsBehavior = new TreeListOptionsBehavior();
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
            BackColor = SystemColors.Window;
            scrollBar.Scroll += (sender, e) => Invalidate();
            Controls.Add(scrollBar);
        }

        public TreeListColumnCollection Columns { get; private set; }
        public TreeListNodes Nodes { get; private set; }
        public TreeListOptionsBehavior OptionsBehavior { get; private set; }
        public object MenuManager { get; set; }
        public event CancelEventHandler ShowingEditor;
        public event EventHandler HiddenEditor;
        public event CellValueChangedEventHandler CellValueChanged;
        /// <summary>Raised for the tree's own node drag images, which this stand-in does not draw.</summary>
        public event CalcNodeDragImageIndexEventHandler CalcNodeDragImageIndex
        {
            add { }
            remove { }
        }

        /// <summary>The focused node, or null once it has left the tree.</summary>
        public TreeListNode FocusedNode
        {
            get { return focusedNode != null && focusedNode.TreeList == this ? focusedNode : null; }
            set
            {
                focusedNode = value;
                // Scrolls the node into view.
                int index = rows.IndexOf(value), shown = Math.Max(1, ClientSize.Height / RowHeight);
                if (index >= 0 && index < scrollBar.Value) scrollBar.Value = index;
                if (index >= scrollBar.Value + shown) scrollBar.Value = index - shown + 1;
                Invalidate();
            }
        }

        /// <summary>The selected nodes: the focused node, as the tree has no multiple selection.</summary>
        public List<TreeListNode> Selection
        {
            get { return FocusedNode == null ? new List<TreeListNode>() : new List<TreeListNode> { FocusedNode }; }
        }

        public TreeListViewInfo ViewInfo
        {
            get
            {
                RowsInfo info = new RowsInfo();
                for (int i = scrollBar.Value; i < rows.Count && RowBounds(i).Top < ClientSize.Height; i++)
                    info.Rows.Add(new RowInfo(rows[i], TextBounds(i)));
                return new TreeListViewInfo(info);
            }
        }

        private TreeListColumn ShownColumn
        {
            get { return Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex).FirstOrDefault(); }
        }

        private int RowsWidth
        {
            get { return ClientSize.Width - (scrollBar.Visible ? scrollBar.Width : 0); }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        public void BeginUpdate()
        {
            updateCount++;
        }

        public void EndUpdate()
        {
            if (--updateCount == 0 && changed) Changed();
        }

        public void BeginUnboundLoad()
        {
            BeginUpdate();
        }

        public void EndUnboundLoad()
        {
            EndUpdate();
        }

        /// <summary>Lays the shown rows out again after a change; deferred while updating.</summary>
        internal void Changed()
        {
            changed = true;
            if (updateCount > 0) return;
            changed = false;
            rows = new List<TreeListNode>();
            AddRows(Nodes);
            int shown = Math.Max(1, ClientSize.Height / RowHeight);
            scrollBar.Visible = rows.Count > shown;
            scrollBar.Maximum = Math.Max(0, rows.Count - 1);
            scrollBar.LargeChange = shown;
            scrollBar.Value = Math.Max(0, Math.Min(scrollBar.Value, rows.Count - shown));
            Invalidate();
        }

        private void AddRows(TreeListNodes nodes)
        {
            foreach (TreeListNode node in nodes)
            {
                rows.Add(node);
                if (node.Expanded) AddRows(node.Nodes);
            }
        }

        /// <summary>
        /// Only an object[] works here: null throws and does not append a node with empty values as
        /// DevExpress does.
        /// </summary>
        public TreeListNode AppendNode(object nodeData, TreeListNode parentNode)
        {
            object[] values = new object[Math.Max(Columns.Count, ((object[])nodeData).Length)];
            ((object[])nodeData).CopyTo(values, 0);
            TreeListNode node = new TreeListNode(values);
            (parentNode == null ? Nodes : parentNode.Nodes).Insert(node, int.MaxValue);
            return node;
        }

        public void DeleteNode(TreeListNode node)
        {
            node.Owner.Remove(node);
        }

        /// <summary>Makes the node the last child of the destination.</summary>
        public bool MoveNode(TreeListNode sourceNode, TreeListNode destinationNode)
        {
            sourceNode.Owner.Remove(sourceNode);
            destinationNode.Nodes.Insert(sourceNode, int.MaxValue);
            return true;
        }

        public void SetNodeIndex(TreeListNode node, int index)
        {
            TreeListNodes owner = node.Owner;
            owner.Remove(node);
            owner.Insert(node, index);
        }

        public void ExpandAll()
        {
            SetExpanded(Nodes, true);
        }

        public void CollapseAll()
        {
            SetExpanded(Nodes, false);
        }

        internal void SetExpanded(TreeListNodes nodes, bool expanded)
        {
            BeginUpdate();
            foreach (TreeListNode node in nodes)
            {
                node.Expanded = expanded;
                SetExpanded(node.Nodes, expanded);
            }
            EndUpdate();
        }

        public void SetFocusedNode(TreeListNode node)
        {
            FocusedNode = node;
        }

        public TreeListHitInfo CalcHitInfo(Point point)
        {
            TreeListHitInfo hit = new TreeListHitInfo { MousePoint = point };
            if (rows.Count == 0 || point.Y < 0 || point.X < 0 || point.X >= RowsWidth) return hit;
            int index = scrollBar.Value + point.Y / RowHeight;
            if (index >= rows.Count)
            {
                hit.Node = rows[rows.Count - 1];
                hit.Bounds = RowBounds(rows.Count - 1);
                hit.HitInfoType = HitInfoType.AfterNode;
                return hit;
            }
            hit.Node = rows[index];
            hit.Bounds = RowBounds(index);
            int button = hit.Node.Level * Indent;
            bool onButton = hit.Node.Nodes.Count > 0 && point.X >= button && point.X < button + Indent;
            hit.HitInfoType = onButton ? HitInfoType.ButtonPanel : HitInfoType.Cell;
            return hit;
        }

        private Rectangle RowBounds(int index)
        {
            return new Rectangle(0, (index - scrollBar.Value) * RowHeight, RowsWidth, RowHeight);
        }

        private Rectangle TextBounds(int index)
        {
            Rectangle row = RowBounds(index);
            int left = (rows[index].Level + 1) * Indent;
            return new Rectangle(left, row.Top, Math.Max(0, row.Width - left), row.Height);
        }

        private string NodeText(TreeListNode node)
        {
            TreeListColumn column = ShownColumn;
            return column == null ? string.Empty : Convert.ToString(node.GetValue(column.AbsoluteIndex));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            for (int i = scrollBar.Value; i < rows.Count && RowBounds(i).Top < ClientSize.Height; i++)
            {
                TreeListNode node = rows[i];
                Rectangle text = TextBounds(i);
                Color textColor = ForeColor;
                if (node == focusedNode)
                {
                    e.Graphics.FillRectangle(SystemBrushes.Highlight, text);
                    textColor = SystemColors.HighlightText;
                }
                if (node.Nodes.Count > 0)
                {
                    Rectangle box = new Rectangle(node.Level * Indent + 4, text.Top + 5, 9, 9);
                    using (Pen pen = new Pen(ForeColor))
                    {
                        e.Graphics.DrawRectangle(pen, box);
                        e.Graphics.DrawLine(pen, box.Left + 2, box.Top + 4, box.Right - 2, box.Top + 4);
                        if (!node.Expanded) e.Graphics.DrawLine(pen, box.Left + 4, box.Top + 2, box.Left + 4, box.Bottom - 2);
                    }
                }
                TextRenderer.DrawText(e.Graphics, NodeText(node), Font, text, textColor, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            }
            base.OnPaint(e);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            Changed();
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            int value = scrollBar.Value - Math.Sign(e.Delta) * 3;
            scrollBar.Value = Math.Max(0, Math.Min(Math.Max(0, scrollBar.Maximum - scrollBar.LargeChange + 1), value));
            Invalidate();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus();
            TreeListHitInfo hit = CalcHitInfo(e.Location);
            clickOnFocused = hit.HitInfoType == HitInfoType.Cell && hit.Node == focusedNode;
            if (hit.HitInfoType == HitInfoType.ButtonPanel)
                hit.Node.Expanded = !hit.Node.Expanded;
            else if (hit.HitInfoType == HitInfoType.Cell)
                FocusedNode = hit.Node;
            base.OnMouseDown(e);
        }

        /// <summary>A left click on the node that was focused already opens the editor.</summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (clickOnFocused && e.Button == MouseButtons.Left && OptionsBehavior.ShowEditorOnMouseUp && CalcHitInfo(e.Location).Node == focusedNode)
                ShowEditor();
            clickOnFocused = false;
        }

        /// <summary>
        /// Returns only once a drop has been handled, as on Windows: Mono's DoDragDrop can return
        /// before the target's DragDrop has run, while the editor clears its drag state right
        /// after the call. So after a drop the messages run until this tree's DragDrop, or a
        /// DragLeave after its last DragOver, has run, for two seconds at the most.
        /// </summary>
        public new DragDropEffects DoDragDrop(object data, DragDropEffects allowedEffects)
        {
            dragEnded = false;
            DragDropEffects effect = base.DoDragDrop(data, allowedEffects);
            Stopwatch waited = Stopwatch.StartNew();
            while (effect != DragDropEffects.None && !dragEnded && waited.ElapsedMilliseconds < 2000)
                Application.DoEvents();
            return effect;
        }

        protected override void OnDragOver(DragEventArgs drgevent)
        {
            base.OnDragOver(drgevent);
            dragEnded = false;
            Invalidate();
        }

        protected override void OnDragLeave(EventArgs e)
        {
            base.OnDragLeave(e);
            dragEnded = true;
            Invalidate();
        }

        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            base.OnDragDrop(drgevent);
            dragEnded = true;
            clickOnFocused = false;
            Invalidate();
        }

        /// <summary>
        /// Opens a text box on the focused node's editable column, unless ShowingEditor cancels.
        /// Enter or leaving it commits, Escape cancels.
        /// </summary>
        public void ShowEditor()
        {
            TreeListColumn column = ShownColumn;
            int index = rows.IndexOf(focusedNode);
            if (index < 0 || column == null || !column.OptionsColumn.AllowEdit || editor != null) return;
            CancelEventArgs args = new CancelEventArgs();
            if (ShowingEditor != null) ShowingEditor(this, args);
            if (args.Cancel) return;
            FocusedNode = focusedNode;
            editedNode = focusedNode;
            editor = new TextBox { Bounds = TextBounds(rows.IndexOf(focusedNode)), Text = NodeText(focusedNode) };
            editor.KeyDown += (sender, e) =>
            {
                if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Escape) CloseEditor(e.KeyCode == Keys.Enter);
            };
            editor.LostFocus += (sender, e) => CloseEditor(true);
            Controls.Add(editor);
            editor.Focus();
            editor.SelectAll();
        }

        private void CloseEditor(bool commit)
        {
            if (editor == null) return;
            TextBox box = editor;
            editor = null;
            Controls.Remove(box);
            TreeListColumn column = ShownColumn;
            if (commit && box.Text != NodeText(editedNode))
            {
                editedNode.SetValue(column.AbsoluteIndex, box.Text);
                if (CellValueChanged != null) CellValueChanged(this, new CellValueChangedEventArgs(editedNode, box.Text));
            }
            if (HiddenEditor != null) HiddenEditor(this, EventArgs.Empty);
            Focus();
            Invalidate();
        }
    }
}

namespace DevExpress.XtraTreeList.Columns
{
    public class TreeListOptionsColumn
    {
        public bool AllowEdit { get; set; }
    }

    public class TreeListColumn
    {
        public TreeListColumn(int absoluteIndex)
        {
            AbsoluteIndex = absoluteIndex;
            VisibleIndex = -1;
            OptionsColumn = new TreeListOptionsColumn();
        }

        public int AbsoluteIndex { get; private set; }
        public string Caption { get; set; }
        public int VisibleIndex { get; set; }
        public TreeListOptionsColumn OptionsColumn { get; private set; }

        public bool Visible
        {
            get { return VisibleIndex >= 0; }
            set
            {
                if (value != Visible) VisibleIndex = value ? int.MaxValue : -1;
            }
        }
    }
}

namespace DevExpress.XtraTreeList.Nodes
{
    public class TreeListNodes : IEnumerable<TreeListNode>
    {
        private readonly List<TreeListNode> nodes = new List<TreeListNode>();
        private readonly TreeList tree;
        private readonly TreeListNode parent;

        internal TreeListNodes(TreeList tree, TreeListNode parent)
        {
            this.tree = tree;
            this.parent = parent;
        }

        public int Count
        {
            get { return nodes.Count; }
        }

        internal TreeList TreeList
        {
            get { return parent != null ? parent.TreeList : tree; }
        }

        public void Clear()
        {
            foreach (TreeListNode node in nodes.ToList()) Remove(node);
        }

        internal void Insert(TreeListNode node, int index)
        {
            nodes.Insert(Math.Max(0, Math.Min(index, nodes.Count)), node);
            node.Owner = this;
            node.ParentNode = parent;
            if (TreeList != null) TreeList.Changed();
        }

        internal void Remove(TreeListNode node)
        {
            TreeList treeList = TreeList;
            nodes.Remove(node);
            node.Owner = null;
            node.ParentNode = null;
            if (treeList != null) treeList.Changed();
        }

        public IEnumerator<TreeListNode> GetEnumerator()
        {
            return nodes.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class TreeListNode
    {
        private readonly object[] values;
        private bool expanded;

        internal TreeListNode(object[] values)
        {
            this.values = values;
            Nodes = new TreeListNodes(null, this);
        }

        public TreeListNodes Nodes { get; private set; }
        public TreeListNode ParentNode { get; internal set; }
        internal TreeListNodes Owner { get; set; }

        public TreeList TreeList
        {
            get { return Owner == null ? null : Owner.TreeList; }
        }

        public int Level
        {
            get { return ParentNode == null ? 0 : ParentNode.Level + 1; }
        }

        public bool Expanded
        {
            get { return expanded; }
            set
            {
                expanded = value;
                if (TreeList != null) TreeList.Changed();
            }
        }

        public object GetValue(int columnIndex)
        {
            return values[columnIndex];
        }

        public void SetValue(int columnIndex, object value)
        {
            values[columnIndex] = value;
            if (TreeList != null) TreeList.Invalidate();
        }

        /// <summary>Expands this node and every node below it.</summary>
        public void ExpandAll()
        {
            expanded = true;
            if (TreeList != null) TreeList.SetExpanded(Nodes, true);
        }
    }
}

namespace DevExpress.XtraTreeList.ViewInfo
{
    public class TreeListViewInfo
    {
        public TreeListViewInfo(RowsInfo rowsInfo)
        {
            RowsInfo = rowsInfo;
        }

        public RowsInfo RowsInfo { get; private set; }
    }

    public class RowsInfo
    {
        public RowsInfo()
        {
            Rows = new List<RowInfo>();
        }

        public List<RowInfo> Rows { get; private set; }
    }

    public class CellInfo
    {
        public Rectangle Bounds { get; internal set; }
    }

    public class RowInfo
    {
        public RowInfo(TreeListNode node, Rectangle cellBounds)
        {
            Node = node;
            Cells = new List<CellInfo> { new CellInfo { Bounds = cellBounds } };
        }

        public TreeListNode Node { get; private set; }
        public List<CellInfo> Cells { get; private set; }
    }
}

namespace DevExpress.XtraTreeList.Menu
{
    public class TreeListMenu
    {
        private readonly TreeList tree;

        public TreeListMenu(TreeList tree)
        {
            this.tree = tree;
            Items = new List<DXMenuItem>();
        }

        public List<DXMenuItem> Items { get; private set; }

        /// <summary>Opens a context menu at the point of the tree; a click runs the item's handler.</summary>
        public void Show(Point position)
        {
            ContextMenuStrip menu = new ContextMenuStrip();
            foreach (DXMenuItem item in Items)
            {
                if (item.BeginGroup && menu.Items.Count > 0) menu.Items.Add(new ToolStripSeparator());
                DXMenuItem menuItem = item;
                menu.Items.Add(item.Caption, null, (sender, e) => menuItem.PerformClick());
            }
            menu.Show(tree, position);
        }
    }
}
