// Stand-in for DevExpress XtraGrid: own code on System.Windows.Forms. The grid control shows its
// main GridView in a DataGridView: a row per item of the IList data source, ordered by the view's
// sort info, and a footer with the column summaries. A row handle is the row's shown position.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid
{
    /// <summary>
    /// This class is empty in the stub, so format conditions have no effect, unlike DevExpress,
    /// where they restyle matching cells.
    /// </summary>
    public class StyleFormatCondition
    {
    }

    public class GridSummaryItem
    {
        /// <summary>
        /// The field name is dropped in this stub, unlike DevExpress, which keeps it as the
        /// summary's FieldName.
        /// </summary>
        public GridSummaryItem(SummaryItemType summaryType, string fieldName, string displayFormat)
        {
            SummaryType = summaryType;
            DisplayFormat = displayFormat;
        }

        public SummaryItemType SummaryType { get; private set; }
        public string DisplayFormat { get; private set; }
    }

    public class GridColumnSummaryItem : GridSummaryItem
    {
        public GridColumnSummaryItem(SummaryItemType summaryType, string fieldName, string displayFormat)
            : base(summaryType, fieldName, displayFormat)
        {
        }
    }

    public class GridGroupSummaryItem : GridSummaryItem
    {
        /// <summary>
        /// The group column is ignored, and this stub shows no group summary.
        /// </summary>
        public GridGroupSummaryItem(SummaryItemType summaryType, string fieldName, GridColumn showInGroupColumnFooter, string displayFormat)
            : base(summaryType, fieldName, displayFormat)
        {
        }
    }

    public class GridControl : Control, ISupportInitialize
    {
        public const int InvalidRowHandle = -2147483648;
        private object dataSource;
        private bool loaded;

        public GridControl()
        {
            Table = new SelectionKeepingTable
            {
                Dock = DockStyle.Fill,
                ReadOnly = true,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                AllowUserToOrderColumns = true,
                AllowUserToResizeRows = false,
                RowHeadersVisible = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect,
            };
            Footer = new Label { Dock = DockStyle.Bottom, Height = 20, TextAlign = ContentAlignment.MiddleLeft, Visible = false };
            Controls.Add(Table);
            Controls.Add(Footer);
            // Drags over the table and the footer are the grid's own.
            foreach (Control part in new Control[] { Table, Footer })
            {
                part.AllowDrop = true;
                part.DragOver += (sender, e) => OnDragOver(e);
                part.DragLeave += (sender, e) => OnDragLeave(e);
                part.DragDrop += (sender, e) => OnDragDrop(e);
            }
            Table.KeyDown += (sender, e) =>
            {
                if (ProcessGridKey != null) ProcessGridKey(this, e);
            };
            ViewCollection = new List<BaseView>();
        }

        internal SelectionKeepingTable Table { get; private set; }
        internal Label Footer { get; private set; }
        public BaseView MainView { get; set; }
        public object MenuManager { get; set; }
        public List<BaseView> ViewCollection { get; private set; }
        public event KeyEventHandler ProcessGridKey;
        /// <summary>Raised once, when the grid is first shown.</summary>
        public event EventHandler Load;

        /// <summary>
        /// This stub shows only an IList. DevExpress also binds other sources, such as a DataTable,
        /// which here shows no rows.
        /// </summary>
        public object DataSource
        {
            get { return dataSource; }
            set
            {
                dataSource = value;
                RefreshDataSource();
            }
        }

        /// <summary>Reads the data source again after its list changed.</summary>
        public void RefreshDataSource()
        {
            GridView view = MainView as GridView;
            if (view != null) view.Reload();
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        /// <summary>
        /// A plain left press on one of several selected rows keeps them all selected, so that they
        /// can be dragged together; released without a drag, the press selects that row alone.
        /// </summary>
        internal class SelectionKeepingTable : DataGridView
        {
            private int pressedRow = -1;

            /// <summary>
            /// The first row shown. Mono's DataGridView scrolls only on its scroll bar's Scroll
            /// event, whose value counts pixels.
            /// </summary>
            public int TopRow
            {
                get { return VerticalScrollBar.Value / RowTemplate.Height; }
                set
                {
                    int pixels = Math.Max(0, Math.Min(value * RowTemplate.Height, VerticalScrollBar.Maximum - VerticalScrollBar.LargeChange + 1));
                    VerticalScrollBar.Value = pixels;
                    typeof(ScrollBar).GetMethod("OnScroll", BindingFlags.Instance | BindingFlags.NonPublic)
                        .Invoke(VerticalScrollBar, new object[] { new ScrollEventArgs(ScrollEventType.ThumbPosition, pixels) });
                }
            }

            protected override void OnMouseDown(MouseEventArgs e)
            {
                int row = HitTest(e.X, e.Y).RowIndex;
                List<int> selected = SelectedRows.Cast<DataGridViewRow>().Select(r => r.Index).ToList();
                bool keep = e.Button == MouseButtons.Left && ModifierKeys == Keys.None && selected.Count > 1 && selected.Contains(row);
                base.OnMouseDown(e);
                pressedRow = keep ? row : -1;
                if (keep) selected.ForEach(index => Rows[index].Selected = true);
            }

            protected override void OnMouseUp(MouseEventArgs e)
            {
                base.OnMouseUp(e);
                if (pressedRow < 0 || pressedRow >= RowCount) return;
                ClearSelection();
                Rows[pressedRow].Selected = true;
                pressedRow = -1;
            }
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            if (loaded) return;
            loaded = true;
            if (Load != null) Load(this, EventArgs.Empty);
        }
    }
}

namespace DevExpress.XtraGrid.Columns
{
    public class GridColumn
    {
        private int visibleIndex = -1;

        public GridColumn()
        {
            Summary = new List<GridSummaryItem>();
            DisplayFormat = new FormatInfo();
            Width = 75;
        }

        public string Caption { get; set; }
        public string FieldName { get; set; }
        public string Name { get; set; }
        public int Width { get; set; }
        public List<GridSummaryItem> Summary { get; private set; }
        public FormatInfo DisplayFormat { get; private set; }

        public bool Visible
        {
            get { return visibleIndex >= 0; }
            set
            {
                if (value != Visible) visibleIndex = value ? int.MaxValue : -1;
            }
        }

        public int VisibleIndex
        {
            get { return visibleIndex; }
            set { visibleIndex = value; }
        }
    }

    public class GridColumnSortInfo
    {
        public GridColumnSortInfo(GridColumn column, ColumnSortOrder sortOrder)
        {
            Column = column;
            SortOrder = sortOrder;
        }

        public GridColumn Column { get; private set; }
        public ColumnSortOrder SortOrder { get; private set; }
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public class BaseView : Component, ISupportInitialize
    {
        public string Name { get; set; }
        public virtual GridControl GridControl { get; set; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
    public class GridHitInfo
    {
        public GridColumn Column { get; internal set; }
        public bool InRow { get; internal set; }
        public int RowHandle { get; internal set; }
        public Point HitPoint { get; internal set; }
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public enum DrawFocusRectStyle { RowFocus }

    public delegate void RowStyleEventHandler(object sender, RowStyleEventArgs e);

    public class RowStyleEventArgs : EventArgs
    {
        public RowStyleEventArgs(int rowHandle)
        {
            RowHandle = rowHandle;
            Appearance = new AppearanceObject();
        }

        public int RowHandle { get; private set; }
        public AppearanceObject Appearance { get; private set; }
    }

    public class GridOptionsBehavior
    {
        public bool AllowIncrementalSearch { get; set; }
        public bool Editable { get; set; }
    }

    public class GridOptionsSelection
    {
        public bool EnableAppearanceFocusedCell { get; set; }
        public bool MultiSelect { get; set; }
    }

    public class GridOptionsView
    {
        public bool ShowFooter { get; set; }
    }

    public class GridView : BaseView
    {
        /// <summary>Values of one type compare as that type does, others by their text.</summary>
        private static readonly IComparer<object> ValueComparer = Comparer<object>.Create((a, b) =>
            a is IComparable && b != null && a.GetType() == b.GetType() ? ((IComparable)a).CompareTo(b) : string.Compare(Convert.ToString(a), Convert.ToString(b)));

        private GridControl grid;
        /// <summary>The row handles in the order shown. A row's handle is its index in the data source.</summary>
        private List<int> handles = new List<int>();
        private bool building;

        public GridView()
        {
            Columns = new List<GridColumn>();
            FormatConditions = new List<StyleFormatCondition>();
            GroupSummary = new List<GridSummaryItem>();
            SortInfo = new List<GridColumnSortInfo>();
            OptionsBehavior = new GridOptionsBehavior();
            OptionsSelection = new GridOptionsSelection();
            OptionsView = new GridOptionsView();
        }

        public List<GridColumn> Columns { get; private set; }
        public List<StyleFormatCondition> FormatConditions { get; private set; }
        /// <summary>
        /// Grouping, format conditions, incremental search and focus rectangle style have no effect
        /// in this stub. Editable is ignored too, since the table is always read-only, whereas in
        /// DevExpress each of these changes the view.
        /// </summary>
        public List<GridSummaryItem> GroupSummary { get; private set; }
        public List<GridColumnSortInfo> SortInfo { get; private set; }
        public GridOptionsBehavior OptionsBehavior { get; private set; }
        public GridOptionsSelection OptionsSelection { get; private set; }
        public GridOptionsView OptionsView { get; private set; }
        public DrawFocusRectStyle FocusRectStyle { get; set; }
        public event RowStyleEventHandler RowStyle;
        public event MouseEventHandler MouseDown;
        public event MouseEventHandler MouseMove;
        public event MouseEventHandler MouseUp;

        public override GridControl GridControl
        {
            get { return grid; }
            set
            {
                grid = value;
                DataGridView table = grid.Table;
                table.MouseDown += (sender, e) => RaiseMouse(MouseDown, e);
                table.MouseMove += (sender, e) => RaiseMouse(MouseMove, e);
                table.MouseUp += (sender, e) => RaiseMouse(MouseUp, e);
                table.CellFormatting += TableCellFormatting;
                table.ColumnHeaderMouseClick += TableColumnHeaderMouseClick;
                table.ColumnWidthChanged += (sender, e) => StoreColumns();
                table.ColumnDisplayIndexChanged += (sender, e) => StoreColumns();
            }
        }

        /// <summary>The first row shown at the top of the grid.</summary>
        public int TopRowIndex
        {
            get { return grid.Table.TopRow; }
            set { grid.Table.TopRow = value; }
        }

        private void RaiseMouse(MouseEventHandler handler, MouseEventArgs e)
        {
            if (handler != null) handler(this, new DXMouseEventArgs(e.Button, e.Clicks, e.X, e.Y, e.Delta));
        }

        public object GetRow(int rowHandle)
        {
            IList source = grid.DataSource as IList;
            return source != null && rowHandle >= 0 && rowHandle < source.Count ? source[rowHandle] : null;
        }

        /// <summary>
        /// Here a row handle is the item's index in the data source, so after sorting it differs
        /// from the shown position. In DevExpress, data row handles follow the shown order, and
        /// GetDataSourceRowIndex gives the source index.
        /// </summary>
        public int GetVisibleRowHandle(int rowVisibleIndex)
        {
            return rowVisibleIndex >= 0 && rowVisibleIndex < handles.Count ? handles[rowVisibleIndex] : GridControl.InvalidRowHandle;
        }

        public int[] GetSelectedRows()
        {
            return grid.Table.SelectedRows.Cast<DataGridViewRow>().Select(r => r.Index).OrderBy(i => i).Select(i => handles[i]).ToArray();
        }

        public GridHitInfo CalcHitInfo(Point point)
        {
            DataGridView.HitTestInfo hit = grid.Table.HitTest(point.X, point.Y);
            return new GridHitInfo
            {
                HitPoint = point,
                Column = hit.ColumnIndex >= 0 ? (GridColumn)grid.Table.Columns[hit.ColumnIndex].Tag : null,
                InRow = hit.Type == DataGridViewHitTestType.Cell,
                RowHandle = hit.Type == DataGridViewHitTestType.Cell ? handles[hit.RowIndex] : GridControl.InvalidRowHandle,
            };
        }

        /// <summary>Builds the shown columns and rows again from the data source.</summary>
        internal void Reload()
        {
            DataGridView table = grid.Table;
            IList source = grid.DataSource as IList;
            IEnumerable<int> items = Enumerable.Range(0, source == null ? 0 : source.Count);
            IOrderedEnumerable<int> sorted = null;
            foreach (GridColumnSortInfo sort in SortInfo.Where(s => s.SortOrder != ColumnSortOrder.None))
            {
                Func<int, object> key = handle => GetValue(source[handle], sort.Column.FieldName);
                bool descending = sort.SortOrder == ColumnSortOrder.Descending;
                if (sorted == null)
                    sorted = descending ? items.OrderByDescending(key, ValueComparer) : items.OrderBy(key, ValueComparer);
                else
                    sorted = descending ? sorted.ThenByDescending(key, ValueComparer) : sorted.ThenBy(key, ValueComparer);
            }
            handles = (sorted ?? items).ToList();

            building = true;
            table.Rows.Clear();
            table.Columns.Clear();
            table.MultiSelect = OptionsSelection.MultiSelect;
            List<GridColumn> shown = Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex).ToList();
            foreach (GridColumn column in shown)
            {
                ColumnSortOrder order = SortInfo.Where(s => s.Column == column).Select(s => s.SortOrder).FirstOrDefault();
                DataGridViewTextBoxColumn view = new DataGridViewTextBoxColumn
                {
                    Name = column.Name,
                    HeaderText = column.Caption,
                    Width = column.Width,
                    SortMode = DataGridViewColumnSortMode.Programmatic,
                    Tag = column,
                };
                table.Columns.Add(view);
                view.HeaderCell.SortGlyphDirection = order == ColumnSortOrder.Ascending ? SortOrder.Ascending : order == ColumnSortOrder.Descending ? SortOrder.Descending : SortOrder.None;
            }
            if (shown.Count > 0)
                foreach (int handle in handles)
                    table.Rows.Add(shown.Select(c => GetValue(source[handle], c.FieldName)).ToArray());
            building = false;

            // Only Count summaries appear, joined in one footer label, unlike DevExpress, which
            // shows each summary type under its own column.
            grid.Footer.Visible = OptionsView.ShowFooter;
            grid.Footer.Text = string.Join("   ", shown.SelectMany(c => c.Summary)
                .Where(s => s.SummaryType == SummaryItemType.Count)
                .Select(s => string.Format(s.DisplayFormat, handles.Count)));
        }

        /// <summary>Reads a property path such as "Transponder.Antenna.Name"; null where a link is null.</summary>
        private static object GetValue(object item, string fieldName)
        {
            foreach (string name in fieldName.Split('.'))
            {
                if (item == null) return null;
                item = item.GetType().GetProperty(name).GetValue(item, null);
            }
            return item;
        }

        private void TableCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (RowStyle == null || e.RowIndex < 0) return;
            RowStyleEventArgs args = new RowStyleEventArgs(handles[e.RowIndex]);
            RowStyle(this, args);
            // This stub uses only the fore colour of the event's appearance, while DevExpress also
            // applies the back colour and the font.
            if (!args.Appearance.ForeColor.IsEmpty) e.CellStyle.ForeColor = args.Appearance.ForeColor;
        }

        /// <summary>A click on a column header sorts by that column alone, reversing an ascending sort.</summary>
        private void TableColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Shift and Ctrl make no difference here, unlike DevExpress, where Shift+click adds a
            // sort column and Ctrl+click clears one.
            if (e.Button != MouseButtons.Left) return;
            GridColumn column = (GridColumn)grid.Table.Columns[e.ColumnIndex].Tag;
            bool ascending = SortInfo.Count == 1 && SortInfo[0].Column == column && SortInfo[0].SortOrder == ColumnSortOrder.Ascending;
            SortInfo.Clear();
            SortInfo.Add(new GridColumnSortInfo(column, ascending ? ColumnSortOrder.Descending : ColumnSortOrder.Ascending));
            Reload();
        }

        /// <summary>Keeps the columns' widths and order as the user changed them in the table.</summary>
        private void StoreColumns()
        {
            if (building) return;
            foreach (DataGridViewColumn view in grid.Table.Columns)
            {
                ((GridColumn)view.Tag).Width = view.Width;
                ((GridColumn)view.Tag).VisibleIndex = view.DisplayIndex;
            }
        }

        /// <summary>Writes the columns' visibility, order and width, then the sorting.</summary>
        public void SaveLayoutToStream(Stream stream)
        {
            // The layout uses this stub's own binary form with only these values, so DevExpress's
            // RestoreLayoutFromStream cannot read it, nor can this stub read a DevExpress layout.
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(Columns.Count);
            foreach (GridColumn column in Columns)
            {
                writer.Write(column.Name);
                writer.Write(column.VisibleIndex);
                writer.Write(column.Width);
            }
            writer.Write(SortInfo.Count);
            foreach (GridColumnSortInfo sort in SortInfo)
            {
                writer.Write(sort.Column.Name);
                writer.Write((int)sort.SortOrder);
            }
            writer.Flush();
        }

        /// <summary>Reads what SaveLayoutToStream wrote; bytes after it are not read.</summary>
        public void RestoreLayoutFromStream(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            for (int count = reader.ReadInt32(); count > 0; count--)
            {
                string name = reader.ReadString();
                GridColumn column = Columns.FirstOrDefault(c => c.Name == name);
                int visibleIndex = reader.ReadInt32(), width = reader.ReadInt32();
                if (column == null) continue;
                column.VisibleIndex = visibleIndex;
                column.Width = width;
            }
            SortInfo.Clear();
            for (int count = reader.ReadInt32(); count > 0; count--)
            {
                string name = reader.ReadString();
                GridColumn column = Columns.FirstOrDefault(c => c.Name == name);
                ColumnSortOrder order = (ColumnSortOrder)reader.ReadInt32();
                if (column != null) SortInfo.Add(new GridColumnSortInfo(column, order));
            }
            if (grid != null) Reload();
        }
    }
}
