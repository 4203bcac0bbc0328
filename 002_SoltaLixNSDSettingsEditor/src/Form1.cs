/*
 * Runs the main editor window for an NDF channel database. The loaded NDFData object feeds the
 * channel grid, which lists its programs, and the FAV tree, which has three levels: a list, then a
 * TV or Radio subset, then a channel. Channels reach the tree by dragging grid rows, which carry a
 * ProgramInfo[] and count as a copy, or by dragging tree nodes, which carry a TreeListHitInfo and
 * count as a move. MouseDown arms a drag, MouseMove starts it, DragOver records the target and
 * asks TreeListCanDrop, Paint draws the drop marker and DragDrop changes both the data and the
 * tree. The edit handlers then call UpdateMenu so that Save follows data.IsModified, and window
 * size, layouts and skin go to application settings on close.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Menu;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.ViewInfo;
using SoltaLix.NDF;

namespace SoltaLix.NSDSettingsEditor
{
    public partial class Form1 : XtraForm
    {
        /// <summary>
        /// Grid layout captured in the constructor before any saved layout is applied;
        /// ResetSettings writes it back as the grid layout to restore.
        /// </summary>
        private byte[] defaultMainGridLayout;
        /// <summary>
        /// Current database; OpenFile replaces it, and the grid source and every tree key refer to
        /// it.
        /// </summary>
        private NDFData data;
        private OpenFileDialog openDialog;
        private SaveFileDialog saveDialog;
        /// <summary>
        /// Builds the drag cursor for grid rows; created in gridChannels_Load.
        /// </summary>
        GridDragImageHelper gridImageHelper;
        /// <summary>
        /// Cursor built when a grid drag starts and shown by gridChannels_GiveFeedback while the
        /// drag runs.
        /// </summary>
        Cursor gridDragRowCursor;
        GridAutoScrollHelper gridAutoScrollHelper;

        /// <summary>
        /// Builds the drag cursor for tree nodes; created in InitTreeList.
        /// </summary>
        TreeListDragImageHelper treeListImageHelper;
        Cursor treeListDragRowCursor;

        /// <summary>
        /// Context menu for a right-click on empty tree space; the next three serve list rows
        /// (level 0), channel rows (level 2) and subset rows (level 1).
        /// </summary>
        TreeListMenu treeMenuGeneral;
        TreeListMenu treeMenuList;
        TreeListMenu treeMenuChanel;
        TreeListMenu treeMenuSubset;

        /// <summary>
        /// Row under a left press in the tree; non-null means a tree drag is armed or running.
        /// Mouse up, the editor events and the end of a drag clear it.
        /// </summary>
        TreeListHitInfo tlInitialHitInfo;
        /// <summary>
        /// Drop target under the pointer during a drag; Paint draws from it and DragDrop acts on
        /// it.
        /// </summary>
        TreeListHitInfo tlCurrentHitInfo;
        /// <summary>
        /// Grid payload seen by DragOver; TreeListCanDrop uses it to check the program kinds.
        /// </summary>
        ProgramInfo[] draggedPrograms;

        /// <summary>
        /// Grid row under a left press; non-null means a grid drag is armed or running.
        /// </summary>
        DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitInfo gridDownHitInfo;

        DevExpress.XtraBars.Ribbon.GalleryDropDown skinGallery = new DevExpress.XtraBars.Ribbon.GalleryDropDown();
        public Form1()
        {
            InitializeComponent();

            // The gallery lists the available skins and drops down from the Options > Skin button.
            DevExpress.XtraBars.Helpers.SkinHelper.InitSkinGalleryDropDown(skinGallery);
            skinGallery.Manager = barManager;
            skinBarItem.ButtonStyle = BarButtonStyle.DropDown;
            skinBarItem.DropDownControl = skinGallery;
            skinBarItem.ActAsDropDown = true;

            // The layout is saved before RestoreSettings applies the stored one, so this copy is
            // the designer layout.
            using (MemoryStream stream = new MemoryStream())
            {
                gvChannels.SaveLayoutToStream(stream);
                defaultMainGridLayout = stream.ToArray();
            }
            RestoreSettings();

            // An empty database lets OnLoad bind the grid before any file is opened.
            data = new NDFData();
            openDialog = new OpenFileDialog();
            openDialog.Filter = "NDF Files|*.*ndf";
            openDialog.Multiselect = false;
            saveDialog = new SaveFileDialog();
            // FilterIndex counts from 1 here: 1 is plain .ndf and 2 is compressed .cndf.
            saveDialog.Filter = "NDF File (*.ndf)|*.ndf|Compressed NDF (*.cndf)|*.cndf";
            saveDialog.FilterIndex = 1;
            // The drag helpers need the grid's view, so they are created when the grid loads.
            gridChannels.Load += new EventHandler(gridChannels_Load);
        }

        void gridChannels_Load(object sender, EventArgs e)
        {
            gridImageHelper = new GridDragImageHelper(gvChannels);
            gridAutoScrollHelper = new GridAutoScrollHelper(gvChannels);
        }
        
        protected override void OnLoad(EventArgs e)
        {
            // Binds the grid and builds the tree's columns and menus. The tree stays empty until
            // PopulateTreeList runs after a file open, a sort or a grid delete.
            base.OnLoad(e);
            gridChannels.DataSource = data.Programs;
            InitTreeList();
        }

        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The question is asked only when the database has unsaved changes. Answering No
            // cancels the close.
            if (data != null && data.IsModified && XtraMessageBox.Show("Database was modified. Do you want to exit application without saving changes?", "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == System.Windows.Forms.DialogResult.No)
            {
                e.Cancel = true;
            }
            // Settings are written only when the window really closes.
            if (!e.Cancel)
            {
                SaveSettings();
            }
        }

        private void iExit_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
            Close();
        }

        private void iAbout_ItemClick(object sender, ItemClickEventArgs e)
        {
            using (AboutBox about = new AboutBox())
            {
                about.ShowDialog();
            }
        }

        private void itemResetSettings_ItemClick(object sender, ItemClickEventArgs e)
        {
            ResetSettings();
        }

        private void barItemStartChannelSorter_ItemClick(object sender, ItemClickEventArgs e)
        {
            using (AllChannelListSorter channelSorter = new AllChannelListSorter(data))
            {
                channelSorter.ShowDialog();
                // Grid, tree and menu are rebuilt only when the sorter reports a change to data.
                if (channelSorter.Changed)
                {
                    F16Helper.RefreshGrid(gridChannels);
                    PopulateTreeList();
                    UpdateMenu();
                }
            }
        }

        private void SaveSettings()
        {
            // Size is stored only in the Normal state, so closing while maximized keeps the last
            // restored size and not the screen size.
            if (this.WindowState == FormWindowState.Normal)
            {
                Properties.Settings.Default.MainWindowWidth = this.Width;
                Properties.Settings.Default.MainWindowHeight = this.Height;
            }
            Properties.Settings.Default.MainWindowState = this.WindowState;

            // Both layouts are kept as byte arrays in the settings and read back by
            // RestoreSettings.
            using (MemoryStream layoutStream = new MemoryStream())
            {
                layoutControl.SaveLayoutToStream(layoutStream); ;
                Properties.Settings.Default.MainWindowLayout = layoutStream.ToArray();
            }

            using (MemoryStream gridLayoutStream = new MemoryStream())
            {
                gvChannels.SaveLayoutToStream(gridLayoutStream);
                Properties.Settings.Default.MainGridLayout = gridLayoutStream.ToArray();
            }

            Properties.Settings.Default.Skin = DevExpress.LookAndFeel.UserLookAndFeel.Default.SkinName;
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Called from the constructor and from ResetSettings. A missing window layout falls back
        /// to the control's default layout. A missing grid layout leaves the grid as it is. A blank
        /// skin name keeps the current skin.
        /// </summary>
        private void RestoreSettings()
        {
            this.Width = Properties.Settings.Default.MainWindowWidth;
            this.Height = Properties.Settings.Default.MainWindowHeight;
            this.WindowState = Properties.Settings.Default.MainWindowState;

            byte[] buffer = (byte[])Properties.Settings.Default.MainWindowLayout;
            if (buffer == null)
            {
                layoutControl.RestoreDefaultLayout();
            }
            else
            {
                using (MemoryStream layoutStream = new MemoryStream(buffer))
                {
                    layoutControl.RestoreLayoutFromStream(layoutStream);
                    layoutControl.Invalidate();
                }
            }

            buffer = (byte[])Properties.Settings.Default.MainGridLayout;
            if (buffer != null)
            {
                using (MemoryStream gridLayoutStream = new MemoryStream(buffer))
                {
                    gvChannels.RestoreLayoutFromStream(gridLayoutStream);
                }
            }

            if (!string.IsNullOrWhiteSpace(Properties.Settings.Default.Skin))
            {
                DevExpress.LookAndFeel.UserLookAndFeel.Default.SkinName = Properties.Settings.Default.Skin;
            }
        }

        private void ResetSettings()
        {
            Properties.Settings.Default.Reset();
            // After Reset, the grid layout setting would be empty and RestoreSettings would skip
            // it, leaving the user's columns in place. Storing the snapshot makes the restore put
            // back the designer grid layout.
            Properties.Settings.Default.MainGridLayout = defaultMainGridLayout;
            Properties.Settings.Default.Save();
            RestoreSettings();
        }

        private void OpenFile(string fileName)
	    {
            // The whole database is replaced. The grid is rebound to the new program list, and the
            // tree is rebuilt from its FAV lists.
            data = new NDFData(fileName);
            gridChannels.DataSource = data.Programs;
            PopulateTreeList();
            UpdateMenu();
        }

        private void iOpen_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (openDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                OpenFile(openDialog.FileName);
	        }
        }

        private void iSave_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Saves with no file name or compression argument; UpdateMenu then reads IsModified
            // again to set Save.
            data.SaveDatabase();
            UpdateMenu();
        }

        private void iSaveAs_ItemClick(object sender, ItemClickEventArgs e)
        {
	        saveDialog.FilterIndex = data.IsCompressed ? 2 : 0;
            saveDialog.OverwritePrompt = true;
            if (saveDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // FilterIndex above 1 means the second filter, Compressed NDF, was picked. For
                // example, choosing *.cndf gives index 2 and a compressed save.
                data.SaveDatabase(saveDialog.FileName, saveDialog.FilterIndex > 1);
	            UpdateMenu();
	        }
        }

        /// <summary>
        /// Save needs a database with changes; Save As needs only a database.
        /// </summary>
        private void UpdateMenu()
        {
            iSave.Enabled = data != null && data.IsModified;
            iSaveAs.Enabled = (data != null);
        }

        /// <summary>
        /// The tree is unbound and has three columns. Column 0 holds the FAVListItemType, column 1
        /// the Guid key of the list or program (null on subset rows) and column 2 the name shown.
        /// Only the name is visible and editable, and ShowingEditor further limits editing to list
        /// rows. Each menu serves one row level, and MouseUp sets each item's Tag to the clicked
        /// node.
        /// </summary>
        private void InitTreeList()
        {
            treeListImageHelper = new TreeListDragImageHelper(treeFAV);
            
            treeFAV.BeginUpdate();
            treeFAV.Columns.Add();
            treeFAV.Columns[0].Caption = "Type";
            treeFAV.Columns[0].Visible = false;
            treeFAV.Columns.Add();
            treeFAV.Columns[1].Caption = "Index";
            treeFAV.Columns[1].Visible = false;
            treeFAV.Columns.Add();
            treeFAV.Columns[2].Caption = "Name";
            treeFAV.Columns[2].VisibleIndex = 0;
            treeFAV.Columns[2].OptionsColumn.AllowEdit = true;
            treeFAV.EndUpdate();

            treeMenuGeneral = new TreeListMenu(treeFAV);
            treeMenuGeneral.Items.Add(new DevExpress.Utils.Menu.DXMenuItem("Expand All", treeFAVMenu_ExpandAll));
            treeMenuGeneral.Items.Add(new DevExpress.Utils.Menu.DXMenuItem("Collapse All", treeFAVMenu_CollapseAll));
            
            treeMenuList = new TreeListMenu(treeFAV);
            treeMenuList.Items.Add(new DevExpress.Utils.Menu.DXMenuItem("Edit Name", treeFAVMenu_EditName));
            treeMenuList.Items.Add(new DevExpress.Utils.Menu.DXMenuItem("Clear TV Channels", treeFAVMenu_ClearTVChannels));
            treeMenuList.Items.Add(new DevExpress.Utils.Menu.DXMenuItem("Clear Radio Channels", treeFAVMenu_ClearRadioChannels));
            treeMenuList.Items.Add(new DevExpress.Utils.Menu.DXMenuItem("Clear All Channels", treeFAVMenu_ClearAllChannels));
            treeMenuList.Items.Add(new DevExpress.Utils.Menu.DXMenuItem("Expand All", treeFAVMenu_ExpandAll) { BeginGroup = true });
            treeMenuList.Items.Add(new DevExpress.Utils.Menu.DXMenuItem("Collapse All", treeFAVMenu_CollapseAll));
            
            treeMenuChanel = new TreeListMenu(treeFAV);
            treeMenuChanel.Items.Add(new DevExpress.Utils.Menu.DXMenuItem("Delete", treeFAVMenu_DeleteChannel));
            treeMenuChanel.Items.Add(new DevExpress.Utils.Menu.DXMenuItem("Expand All", treeFAVMenu_ExpandAll) { BeginGroup = true });
            treeMenuChanel.Items.Add(new DevExpress.Utils.Menu.DXMenuItem("Collapse All", treeFAVMenu_CollapseAll));
            
            treeMenuSubset = new TreeListMenu(treeFAV);
            treeMenuSubset.Items.Add(new DevExpress.Utils.Menu.DXMenuItem("Clear Channels", treeFAVMenu_ClearChannelsInSubset));
            treeMenuSubset.Items.Add(new DevExpress.Utils.Menu.DXMenuItem("Expand All", treeFAVMenu_ExpandAll) { BeginGroup = true });
            treeMenuSubset.Items.Add(new DevExpress.Utils.Menu.DXMenuItem("Collapse All", treeFAVMenu_CollapseAll));
        }

        /// <summary>
        /// Rebuilds the tree from data.FAVLists. Each list gets a level-0 row holding its key, then
        /// TV and Radio subset rows in that order. Its programs follow in list order, each placed
        /// by ProgramType: a TV program goes under TV and any other under Radio. Lists with
        /// programs are expanded; empty ones stay collapsed.
        /// </summary>
        private void PopulateTreeList()
        {
            treeFAV.BeginUnboundLoad();
            treeFAV.Nodes.Clear();
            for (int i = 0; i < data.FAVLists.Count; i++)
            {
                FAVListInfo favListInfo = data.FAVLists[i];
                TreeListNode favListNode = treeFAV.AppendNode(new object[] { FAVListItemType.List, favListInfo.Key, favListInfo.Name }, null);
                TreeListNode tvNode = treeFAV.AppendNode(new object[] { FAVListItemType.TV, null, "TV" }, favListNode);
                TreeListNode radioNode = treeFAV.AppendNode(new object[] { FAVListItemType.Radio, null, "Radio" }, favListNode);
                for (int j = 0; j < favListInfo.Programs.Count; j++)
                {
                    ProgramInfo progInfo = favListInfo.Programs[j];
                    AddProgramNode(treeFAV, progInfo.ProgramType == ProgramType.TV ? tvNode : radioNode, progInfo);
                }
                if (favListInfo.Programs.Count > 0)
                {
                    favListNode.ExpandAll();
                }
            }
            treeFAV.EndUnboundLoad();
        }

        /// <summary>
        /// Appends a channel row typed TVChannel or RadioChannel from ProgramType, with the
        /// program's Key in column 1 so that GetProgramByKey can find it later.
        /// </summary>
        private TreeListNode AddProgramNode(TreeList tree, TreeListNode parent, ProgramInfo progInfo)
        {
            return treeFAV.AppendNode(new object[] { progInfo.ProgramType == ProgramType.TV ? FAVListItemType.TVChannel : FAVListItemType.RadioChannel, progInfo.Key, progInfo.Name }, parent);
        }

        private void treeFAV_MouseDown(object sender, MouseEventArgs e)
        {
            // Each press first clears any drag state left from before.
            TreeList tree = sender as TreeList;

            tlInitialHitInfo = null;
            tlCurrentHitInfo = null;
            draggedPrograms = null;
            // get item at current mouse position
            TreeListHitInfo hit = tree.CalcHitInfo(new Point(e.X, e.Y));
            // Only a cell on a list row (level 0) or a channel row (level 2) can start a drag;
            // subset rows cannot be dragged.
            if (hit.Node == null || hit.HitInfoType != HitInfoType.Cell || hit.Node.Level == 1)
            {
                return;
            }
            // check whether modifier key was pressed or not
            if (ModifierKeys != Keys.None)
            {
                // With Ctrl or Shift held the press is left to the tree's own selection handling.
                return;
            }
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                tlInitialHitInfo = hit;
            }
        }

        /// <summary>
        /// A drag starts once the pointer leaves a DragSize box centred on the press. For example,
        /// with a 4x4 size and a press at (100,50), the box is (98,48,4,4). Moving to (102,50)
        /// leaves it, because Contains excludes the right edge.
        /// </summary>
        private void treeFAV_MouseMove(object sender, MouseEventArgs e)
        {
            TreeList tree = sender as TreeList;
            // check whether left mouse drag was performed
            if (e.Button == MouseButtons.Left && tlInitialHitInfo != null)
            {
                // get drag size
                Size dragSize = SystemInformation.DragSize;

                // calculate drag rect
                var dragRect = new Rectangle(new Point(tlInitialHitInfo.MousePoint.X - dragSize.Width / 2, tlInitialHitInfo.MousePoint.Y - dragSize.Height / 2), dragSize);

                // check whether mouse has left drag rect
                if (!dragRect.Contains(new Point(e.X, e.Y)))
                {
                    treeListDragRowCursor = treeListImageHelper.GetDragCursor(tlInitialHitInfo, e.Location);
                    // Dragging a list row collapses the tree, so the only targets shown are list
                    // rows, which are the only ones TreeListCanDrop allows for it.
                    if (tlInitialHitInfo.Node.Level == 0)
                    {
                        tree.CollapseAll();
                    }
                    tree.DoDragDrop(tlInitialHitInfo, DragDropEffects.Move);
                    // DoDragDrop returns only after the drop or cancel, so the state is cleared
                    // once the drag is over.
                    tlInitialHitInfo = null;
                    tlCurrentHitInfo = null;
                    draggedPrograms = null;
                }
            }
        }

        private void treeFAV_DragOver(object sender, DragEventArgs e)
        {
            TreeList tree = sender as TreeList;

            // The target is recomputed on every move; e.X and e.Y are screen coordinates.
            tlCurrentHitInfo = tree.CalcHitInfo(tree.PointToClient(new Point(e.X, e.Y)));

            // A ProgramInfo[] payload means the drag came from the grid.
            if (e.Data.GetDataPresent(typeof(ProgramInfo[])))
            {
                draggedPrograms = e.Data.GetData(typeof(ProgramInfo[])) as ProgramInfo[]; ;
            }

            // Grid drags show Copy and tree drags show Move, provided the target passes
            // TreeListCanDrop.
            e.Effect = TreeListCanDrop() ? (draggedPrograms != null ? DragDropEffects.Copy : DragDropEffects.Move) : DragDropEffects.None;
            if (e.Effect == DragDropEffects.None)
            {
                // Clearing the target on a refused drop keeps Paint from drawing a marker there.
                tlCurrentHitInfo = null;
                draggedPrograms = null;
            }
        }

        /// <summary>
        /// A tree payload is handled by target level: a list row reorders lists, a subset row moves
        /// a channel to the end of that subset, and a channel row inserts before or after that
        /// channel. A grid payload adds copies of the programs. Afterwards the target is expanded
        /// and the drag state cleared.
        /// </summary>
        private void treeFAV_DragDrop(object sender, DragEventArgs e)
        {
            TreeList tree = sender as TreeList;
            if (e.Data.GetDataPresent(typeof(TreeListHitInfo)))
            {
                TreeListHitInfo hit = e.Data.GetData(typeof(TreeListHitInfo)) as TreeListHitInfo;
                if (hit.Node != tlCurrentHitInfo.Node)
                {
                    if (tlCurrentHitInfo.Node.Level == 0)
                    {
                        // Removing the source first shifts later rows up by one. For example, with
                        // lists A,B,C,D and A dropped on top of C, the index goes 2 to 1, giving
                        // B,A,C,D. Dropped below C, it goes back to 2, giving B,C,A,D.
                        int sourceNodeIndex = GetNodeIndex(hit.Node);
                        int targetNodeIndex = GetNodeIndex(tlCurrentHitInfo.Node);
                        if (sourceNodeIndex <= targetNodeIndex)
                        {
                            targetNodeIndex--;
                        }
                        if (tlCurrentHitInfo.HitInfoType == HitInfoType.AfterNode)
                        {
                            targetNodeIndex++;
                        }
                        tree.SetNodeIndex(hit.Node, targetNodeIndex);
                        // The data list is moved to the same index so its order matches the tree.
                        data.GetFAVListByKey((Guid)hit.Node.GetValue(1)).ChangeOrder(targetNodeIndex);
                        UpdateMenu();
                    }
                    if (tlCurrentHitInfo.Node.Level == 1)
                    {
                        FAVListInfo srcList = data.GetFAVListByKey((Guid)GetFavListNode(hit.Node).GetValue(1));
                        FAVListInfo dstList = data.GetFAVListByKey((Guid)GetFavListNode(tlCurrentHitInfo.Node).GetValue(1));
                        ProgramInfo progInfo = srcList.GetProgramByKey((Guid)hit.Node.GetValue(1));
                        // The program leaves its source list before joining the destination. If
                        // AddProgram returns false, the node is deleted so the tree still matches
                        // the data.
                        srcList.RemoveProgram(progInfo);
                        if (dstList.AddProgram(progInfo))
                        {
                            tree.MoveNode(hit.Node, tlCurrentHitInfo.Node);
                        }
                        else
                        {
                            tree.DeleteNode(hit.Node);
                        }
                    }
                    if (tlCurrentHitInfo.Node.Level == 2)
                    {
                        // Different parents here mean another list, since TreeListCanDrop already
                        // requires the same channel kind.
                        if (tlCurrentHitInfo.Node.ParentNode != hit.Node.ParentNode)
                        {
                            int targetNodeIndex = GetNodeIndex(tlCurrentHitInfo.Node);
                            if (tlCurrentHitInfo.HitInfoType == HitInfoType.AfterNode)
                            {
                                targetNodeIndex++;
                            }
                            FAVListInfo srcList = data.GetFAVListByKey((Guid)GetFavListNode(hit.Node).GetValue(1));
                            FAVListInfo dstList = data.GetFAVListByKey((Guid)GetFavListNode(tlCurrentHitInfo.Node).GetValue(1));
                            ProgramInfo progInfo = srcList.GetProgramByKey((Guid)hit.Node.GetValue(1));
                            srcList.RemoveProgram(progInfo);
                            if (dstList.AddProgram(progInfo))
                            {
                                // The subset position from the tree becomes a position in the
                                // mixed list through GetListIndex, and then the tree node is
                                // placed at the same subset position.
                                dstList.ChangeProgramOrder(progInfo, GetListIndex(dstList, progInfo, targetNodeIndex));
                                tree.MoveNode(hit.Node, tlCurrentHitInfo.Node.ParentNode);
                                tree.SetNodeIndex(hit.Node, targetNodeIndex);
                            }
                            else
                            {
                                tree.DeleteNode(hit.Node);
                            }
                        }
                        else
                        {
                            // Reorder within one subset. For example, with siblings a,b,c,d and a
                            // dropped on top of c, the index is 2-1=1, and a is not after it,
                            // giving b,a,c,d. With d dropped on top of b, it is 0, raised to 1
                            // because d comes later, giving a,d,b,c. A drop below the row adds
                            // one.
                            int targetNodeIndex = GetNodeIndex(tlCurrentHitInfo.Node) - 1;
                            if (GetNodeIndex(hit.Node) > targetNodeIndex)
                            {
                                targetNodeIndex++;
                            }
                            if (tlCurrentHitInfo.HitInfoType == HitInfoType.AfterNode)
                            {
                                targetNodeIndex++;
                            }
                            FAVListInfo srcList = data.GetFAVListByKey((Guid)GetFavListNode(hit.Node).GetValue(1));
                            ProgramInfo progInfo = srcList.GetProgramByKey((Guid)hit.Node.GetValue(1));
                            srcList.ChangeProgramOrder(progInfo, GetListIndex(srcList, progInfo, targetNodeIndex));
                            tree.SetNodeIndex(hit.Node, targetNodeIndex);
                        }
                    }
                }
            }

            if (e.Data.GetDataPresent(typeof(ProgramInfo[])))
            {
                ProgramInfo[] progs = e.Data.GetData(typeof(ProgramInfo[])) as ProgramInfo[];
                FAVListInfo dstList = data.GetFAVListByKey((Guid)GetFavListNode(tlCurrentHitInfo.Node).GetValue(1));;
                int targetNodeIndex = GetNodeIndex(tlCurrentHitInfo.Node);
                if (tlCurrentHitInfo.HitInfoType == HitInfoType.AfterNode)
                {
                    targetNodeIndex++;
                }
                tree.BeginUnboundLoad();
                foreach (ProgramInfo item in progs)
                {
                    // On a subset row each accepted program is appended. On a channel row they go
                    // in one after another from the drop position, so the grid selection keeps its
                    // order.
                    if (tlCurrentHitInfo.Node.Level == 1)
                    {
                        if (dstList.AddProgram(item))
                        {
                            AddProgramNode(tree, tlCurrentHitInfo.Node, item);
                        }
                    }
                    else
                    {
                        if (dstList.AddProgram(item))
                        {
                            dstList.ChangeProgramOrder(item, GetListIndex(dstList, item, targetNodeIndex));
                            TreeListNode node = AddProgramNode(tree, tlCurrentHitInfo.Node.ParentNode, item);
                            tree.SetNodeIndex(node, targetNodeIndex);
                            targetNodeIndex++;
                        }
                    }
                }
                tree.EndUnboundLoad();
            }

            // The target is expanded so the result of the drop is visible.
            if (tlCurrentHitInfo != null && tlCurrentHitInfo.Node != null && !tlCurrentHitInfo.Node.Expanded)
            {
                tlCurrentHitInfo.Node.ExpandAll();
            }
            e.Effect = DragDropEffects.None;
            tlInitialHitInfo = null;
            tlCurrentHitInfo = null;
            draggedPrograms = null;
            UpdateMenu();
        }

        /// <summary>
        /// Position of a node among its siblings, using the root collection for list rows; -1 when
        /// the node is not found.
        /// </summary>
        private int GetNodeIndex(TreeListNode node)
        {
            TreeListNodes siblings = (node.ParentNode != null) ? node.ParentNode.Nodes : treeFAV.Nodes;
            int i = 0;
            foreach (TreeListNode item in siblings)
            {
                if (item == node) return i;
                i++;
            }
            return -1;
        }

        /// <summary>
        /// A list holds TV and radio channels together, while a subset node shows one kind. Returns
        /// the list position, counted without the program, that puts it at subsetIndex among the
        /// list's channels of its kind.
        /// </summary>
        private int GetListIndex(FAVListInfo list, ProgramInfo program, int subsetIndex)
        {
            // Example: the list is T1,R1,T2,R2, the program is TV and subsetIndex is 1. The TV
            // subset is T1,T2, and T2 sits at index 2 in the list without the program, so the
            // program goes just before T2. An index past the subset returns the end of the list.
            List<ProgramInfo> others = list.Programs.Where(p => p != program).ToList();
            List<ProgramInfo> subset = others.Where(p => p.ProgramType == program.ProgramType).ToList();
            return subsetIndex < subset.Count ? others.IndexOf(subset[subsetIndex]) : others.Count;
        }

        /// <summary>
        /// Climbs to the level-0 row, whose column 1 holds the list key used by GetFAVListByKey.
        /// </summary>
        private TreeListNode GetFavListNode(TreeListNode node)
        {
            TreeListNode parent = node;
            while (parent.ParentNode != null)
            {
                parent = parent.ParentNode;
            }
            return parent;
        }

        private void treeFAV_GiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
            // A custom cursor is used only while a tree drag started here is running;
            // tlInitialHitInfo stays set until DoDragDrop returns.
            if (tlInitialHitInfo != null)
            {
                e.UseDefaultCursors = false;
                Cursor.Current = treeListDragRowCursor;
            }
        }

        private void treeFAV_CalcNodeDragImageIndex(object sender, CalcNodeDragImageIndexEventArgs e)
        {
            // An index of -1 asks the tree for no drag image on its rows.
            e.ImageIndex = -1;
        }

        private void treeFAV_DragLeave(object sender, EventArgs e)
        {
            // Once the pointer leaves, Paint has no target and stops drawing the marker.
            tlCurrentHitInfo = null;
            draggedPrograms = null;
        }

        private void treeFAV_Paint(object sender, PaintEventArgs e)
        {
            // Draws a blue drop marker over the tree's normal painting. A subset row gets a frame,
            // since a drop there appends into the subset. Other rows get a line at the bottom for
            // AfterNode or ButtonPanel hits and at the top otherwise, running across the first
            // cell's width.
            if (tlCurrentHitInfo == null || tlCurrentHitInfo.Node == null) return;
            TreeList tree = sender as TreeList;
            tree.BeginUpdate();
            RowInfo info = GetTreeListRowInfo(tlCurrentHitInfo.Node);
            Rectangle treelistHitInfoNodeBound = info.Cells[0].Bounds;
            bool treelistHitInfoNodeLevel1 = tlCurrentHitInfo.Node != null && tlCurrentHitInfo.Node.Level == 1;
            int targetPos;
            if (tlCurrentHitInfo.HitInfoType == HitInfoType.AfterNode || tlCurrentHitInfo.HitInfoType == HitInfoType.ButtonPanel)
            {
                targetPos = tlCurrentHitInfo.Bounds.Bottom;
            }
            else
            {
                targetPos = tlCurrentHitInfo.Bounds.Top;
            }
            if (treelistHitInfoNodeLevel1)
            {
                e.Graphics.DrawRectangle(Pens.Blue, treelistHitInfoNodeBound.Left, tlCurrentHitInfo.Bounds.Top, treelistHitInfoNodeBound.Right,
                    tlCurrentHitInfo.Bounds.Height);
            }
            else
            {
                e.Graphics.DrawLine(Pens.Blue, treelistHitInfoNodeBound.Left, targetPos, treelistHitInfoNodeBound.Right, targetPos);
            }
            tree.EndUpdate();
        }

        /// <summary>
        /// Searches the rows currently laid out; returns null when the node has no row on screen.
        /// </summary>
        private RowInfo GetTreeListRowInfo(TreeListNode node)
        {
            foreach (RowInfo info in treeFAV.ViewInfo.RowsInfo.Rows)
            {
                if (info.Node == node)
                {
                    return info;
                }
            }
            return null;
        }

        /// <summary>
        /// Drop rules for the target. A tree channel may go onto a channel row of the same kind, or
        /// onto a subset row of that kind that is not its own parent. A list row may go only onto
        /// another list row. Grid programs may go only onto subset or channel rows, and all of them
        /// must match the subset kind. For example, a selection of two TV programs and one radio
        /// program is refused by both subsets.
        /// </summary>
        private bool TreeListCanDrop()
        {
            if (tlCurrentHitInfo == null || tlCurrentHitInfo.Node == null)
            {
                return false;
            }

            if ((tlInitialHitInfo == null || tlInitialHitInfo.Node == null) && draggedPrograms == null)
            {
                return false;
            }
            if (tlInitialHitInfo != null)
            {
                if (tlInitialHitInfo.Node.Level == 2)
                {
                    if (tlCurrentHitInfo.Node.Level < 1)
                    {
                        return false;
                    }
                    if (tlCurrentHitInfo.Node.Level == 1)
                    {
                        if (tlInitialHitInfo.Node.ParentNode == tlCurrentHitInfo.Node)
                        {
                            return false;
                        }
                        // Column 0 holds the item type; it is read back through its string form.
                        FAVListItemType initialType = (FAVListItemType)Enum.Parse(typeof(FAVListItemType), tlInitialHitInfo.Node.GetValue(0).ToString());
                        FAVListItemType currentType = (FAVListItemType)Enum.Parse(typeof(FAVListItemType), tlCurrentHitInfo.Node.GetValue(0).ToString());
                        if ((initialType == FAVListItemType.TVChannel && currentType == FAVListItemType.Radio) ||
                            (initialType == FAVListItemType.RadioChannel && currentType == FAVListItemType.TV))
                        {
                            return false;
                        }
                    }
                    // On a channel row the channel must be of the same kind, since it joins that
                    // row's subset.
                    if (tlCurrentHitInfo.Node.Level == 2 && tlInitialHitInfo.Node.GetValue(0).ToString() != tlCurrentHitInfo.Node.GetValue(0).ToString())
                    {
                        return false;
                    }
                }

                if (tlInitialHitInfo.Node.Level == 0 && tlCurrentHitInfo.Node.Level > 0)
                {
                    return false;
                }
            }

            if (draggedPrograms != null)
            {
                if (tlCurrentHitInfo.Node.Level < 1)
                {
                    return false;
                }
                // For a channel row the kind comes from its parent subset row.
                FAVListItemType type = (FAVListItemType)Enum.Parse(typeof(FAVListItemType), (tlCurrentHitInfo.Node.Level == 1 ? tlCurrentHitInfo.Node : tlCurrentHitInfo.Node.ParentNode).GetValue(0).ToString());
                if (type == FAVListItemType.TV && !IsAllDraggedProgramsSingleType(draggedPrograms, ProgramType.TV))
                {
                    return false;
                }
                if (type == FAVListItemType.Radio && !IsAllDraggedProgramsSingleType(draggedPrograms, ProgramType.Radio))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns true for an empty array, so an empty grid selection passes the kind check.
        /// </summary>
        private bool IsAllDraggedProgramsSingleType(ProgramInfo[] programs, ProgramType type)
        {
            foreach (ProgramInfo item in programs)
            {
                if (item.ProgramType != type) return false;
            }
            return true;
        }

        /// <summary>
        /// Only list names reach this handler, because ShowingEditor cancels editing below level 0.
        /// A blank name becomes "FAV", and a longer name keeps its first 20 characters; a
        /// 25-character name loses its last 5. The cleaned value is written back into the cell so
        /// the tree shows what was stored.
        /// </summary>
        private void treeFAV_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            string value = e.Value as string;
            if (string.IsNullOrWhiteSpace(value)) value = "FAV";
            if (value.Length > 20) value = value.Substring(0, 20);
            e.Node.SetValue(2, value);
            FAVListInfo info = data.GetFAVListByKey((Guid)e.Node.GetValue(1));
            info.Name = value;
            data.IsModified = true;
            UpdateMenu();
        }

        private void treeFAV_ShowingEditor(object sender, CancelEventArgs e)
        {
            TreeList tree = sender as TreeList;
            // Clearing tlInitialHitInfo keeps the press that opens the editor from starting a
            // drag.
            e.Cancel = tree.FocusedNode.Level > 0;
            tlInitialHitInfo = null;
        }

        private void treeFAV_HiddenEditor(object sender, EventArgs e)
        {
            tlInitialHitInfo = null;
        }

        private void treeFAV_KeyDown(object sender, KeyEventArgs e)
        {
            TreeList tree = sender as TreeList;
            // Only channel rows in the selection are deleted. Each is removed from its list first,
            // and its node is deleted after the loop so the selection is not changed while it is
            // walked.
            if (e.KeyCode == Keys.Delete)
            {
                List<TreeListNode> deletedNodes = new List<TreeListNode>();
                foreach (TreeListNode node in tree.Selection)
                {
                    if (node.Level == 2)
                    {
                        deletedNodes.Add(node);
                        FAVListInfo favList = data.GetFAVListByKey((Guid)GetFavListNode(node).GetValue(1));
                        favList.RemoveProgram(favList.GetProgramByKey((Guid)node.GetValue(1)));
                    }
                }
                tree.BeginUpdate();
                for (int i = 0; i < deletedNodes.Count; i++)
                {
                    tree.DeleteNode(deletedNodes[i]);
                }
                tree.EndUpdate();
                UpdateMenu();
            }
        }

        private void treeFAVMenu_ExpandAll(object sender, EventArgs e)
        {
            treeFAV.ExpandAll();
        }

        private void treeFAVMenu_CollapseAll(object sender, EventArgs e)
        {
            treeFAV.CollapseAll();
        }

        private void treeFAVMenu_EditName(object sender, EventArgs e)
        {
            // The menu item's Tag was set to the clicked row in treeFAV_MouseUp.
            TreeListNode node = (sender as DevExpress.Utils.Menu.DXMenuItem).Tag as TreeListNode;
            node.TreeList.SetFocusedNode(node);
            node.TreeList.ShowEditor();
        }

        private void treeFAVMenu_ClearTVChannels(object sender, EventArgs e)
        {
            TreeListNode node = (sender as DevExpress.Utils.Menu.DXMenuItem).Tag as TreeListNode;
            foreach (TreeListNode item in node.Nodes)
            {
                // Finds the TV subset under the clicked list row and clears only that one.
                FAVListItemType type = (FAVListItemType)Enum.Parse(typeof(FAVListItemType), item.GetValue(0).ToString());
                if (type == FAVListItemType.TV)
                {
                    DeleteSubSetNodeChannels(item);
                    break;
                }
            }
        }

        private void treeFAVMenu_ClearRadioChannels(object sender, EventArgs e)
        {
            TreeListNode node = (sender as DevExpress.Utils.Menu.DXMenuItem).Tag as TreeListNode;
            foreach (TreeListNode item in node.Nodes)
            {
                FAVListItemType type = (FAVListItemType)Enum.Parse(typeof(FAVListItemType), item.GetValue(0).ToString());
                if (type == FAVListItemType.Radio)
                {
                    DeleteSubSetNodeChannels(item);
                    break;
                }
            }
        }

        private void treeFAVMenu_ClearAllChannels(object sender, EventArgs e)
        {
            TreeListNode node = (sender as DevExpress.Utils.Menu.DXMenuItem).Tag as TreeListNode;
            foreach (TreeListNode item in node.Nodes)
            {
                DeleteSubSetNodeChannels(item);
            }
        }

        private void treeFAVMenu_DeleteChannel(object sender, EventArgs e)
        {
            TreeListNode node = (sender as DevExpress.Utils.Menu.DXMenuItem).Tag as TreeListNode;
            FAVListInfo favList = data.GetFAVListByKey((Guid)GetFavListNode(node).GetValue(1));
            favList.RemoveProgram(favList.GetProgramByKey((Guid)node.GetValue(1)));
            TreeList tree = node.TreeList;
            tree.BeginUpdate();
            tree.DeleteNode(node);
            tree.EndUpdate();
            UpdateMenu();
        }

        private void treeFAVMenu_ClearChannelsInSubset(object sender, EventArgs e)
        {
            DeleteSubSetNodeChannels((sender as DevExpress.Utils.Menu.DXMenuItem).Tag as TreeListNode);
        }

        /// <summary>
        /// Removes every channel under a subset row from its FAV list, then deletes the nodes after
        /// the loop so the collection being walked is not changed.
        /// </summary>
        private void DeleteSubSetNodeChannels(TreeListNode subsetNode)
        {
            List<TreeListNode> deletedNodes = new List<TreeListNode>();
            foreach (TreeListNode item in subsetNode.Nodes)
            {
                deletedNodes.Add(item);
                FAVListInfo favList = data.GetFAVListByKey((Guid)GetFavListNode(item).GetValue(1));
                favList.RemoveProgram(favList.GetProgramByKey((Guid)item.GetValue(1)));
            }
            TreeList tree = subsetNode.TreeList;
            tree.BeginUpdate();
            for (int i = 0; i < deletedNodes.Count; i++)
            {
                tree.DeleteNode(deletedNodes[i]);
            }
            tree.EndUpdate();
            UpdateMenu();
        }

        private void treeFAV_MouseUp(object sender, MouseEventArgs e)
        {
            // Any release ends a pending drag.
            tlInitialHitInfo = null;
            tlCurrentHitInfo = null;
            draggedPrograms = null;

            TreeList tree = sender as TreeList;
            if (e.Button == MouseButtons.Right)
            {
                TreeListHitInfo hi = tree.CalcHitInfo(e.Location);
                TreeListNode node = hi.Node;
                TreeListMenu menu = treeMenuGeneral;
                if (node != null)
                {
                    // The menu follows the level of the clicked row, and each item is tagged with
                    // that row so the handlers know their target.
                    switch (node.Level)
                    {
                        case 0: menu = treeMenuList; break;
                        case 1: menu = treeMenuSubset; break;
                        case 2: menu = treeMenuChanel; break;
                    }
                    foreach (DevExpress.Utils.Menu.DXMenuItem item in menu.Items)
                    {
                        item.Tag = node;
                    }
                }
                menu.Show(e.Location);
            }
        }

        private void gvChannels_MouseDown(object sender, MouseEventArgs e)
        {
            GridView view = sender as GridView;

            // Each press first clears any grid drag armed before.
            gridDownHitInfo = null;

            // get cell at current mouse position
            GridHitInfo hit = view.CalcHitInfo(new Point(e.X, e.Y));
            if (hit.Column == null)
            {
                return;
            }
            // check whether modifier key was pressed or not
            if (ModifierKeys != Keys.None)
            {
                return;
            }
            // Only a left press on a real data row arms a drag.
            if (e.Button == MouseButtons.Left && hit.InRow && hit.RowHandle != DevExpress.XtraGrid.GridControl.InvalidRowHandle)
            {
                gridDownHitInfo = hit;
            }
        }

        private void gvChannels_MouseMove(object sender, MouseEventArgs e)
        {
            GridView view = sender as GridView;

            if (e.Button == MouseButtons.Left && gridDownHitInfo != null)
            {
                // get drag size
                Size dragSize = SystemInformation.DragSize;

                // calculate drag rect
                Rectangle dragRect = new Rectangle(new Point(gridDownHitInfo.HitPoint.X - dragSize.Width / 2, gridDownHitInfo.HitPoint.Y - dragSize.Height / 2), dragSize);

                // check whether mouse has left drag rect
                if (!dragRect.Contains(new Point(e.X, e.Y)))
                {
                    // Negative handles, which are not data rows, are left out of the payload.
                    List<int> selection = new List<int>();
                    foreach (int item in view.GetSelectedRows())
                    {
                        if (item >= 0)
                        {
                            selection.Add(item);
                        }
                    }
                    gridDragRowCursor = gridImageHelper.GetDragCursor(selection, e.Location);

                    // The payload is the ProgramInfo behind each selected row, in selection order.
                    ProgramInfo[] dragProgs = new ProgramInfo[selection.Count];
                    for (int i = 0; i < dragProgs.Length; i++)
                    {
                        dragProgs[i] = view.GetRow(selection[i]) as ProgramInfo;
                    }

                    view.GridControl.DoDragDrop(dragProgs, DragDropEffects.All);
                    gridDownHitInfo = null;
                    // Marking the move handled keeps the grid from processing it in its default
                    // way.
                    DevExpress.Utils.DXMouseEventArgs.GetMouseArgs(e).Handled = true;
                }
            }
        }

        private void gridChannels_GiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
            // gridDownHitInfo stays set until DoDragDrop returns, so the custom cursor shows only
            // during a grid drag.
            if (gridDownHitInfo != null)
            {
                e.UseDefaultCursors = false;
                Cursor.Current = gridDragRowCursor;
            }
        }

        private void gvChannels_MouseUp(object sender, MouseEventArgs e)
        {
            gridDownHitInfo = null;
        }

        private void gridChannels_ProcessGridKey(object sender, KeyEventArgs e)
        {
            // When F16Helper.DeleteChannels reports a deletion, the grid is refreshed and the tree
            // rebuilt from data.
            if (e.KeyCode == Keys.Delete && F16Helper.DeleteChannels(gridChannels))
            {
                F16Helper.RefreshGrid(gridChannels);
                PopulateTreeList();
                UpdateMenu();
            }
        }

        private void gvChannels_RowStyle(object sender, RowStyleEventArgs e)
        {
            GridView view = sender as GridView;
            ProgramInfo progInfo = view.GetRow(e.RowHandle) as ProgramInfo;
            // Rows with no ProgramInfo behind them keep their normal style.
            if (progInfo == null)
            {
                return;
            }
            // Programs that fail IsValid are shown in red.
            if (!progInfo.IsValid)
            {
                e.Appearance.ForeColor = Color.Red;
            }
        }
    }
}
