/*
 * Drives the editor end to end: every test gets a new form holding its own temp copy of the
 * builder's database, fires the handlers the controls would fire, then checks what the grid and
 * tree show and what the NDFData model holds. Field and Call reach private members by name,
 * GridNames and TreeText flatten the views to strings, and Node, Center, Drop and DragNode turn
 * tree paths into pointer positions and drag events.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.ViewInfo;
using SoltaLix.NDF;
using SoltaLix.NSDSettingsEditor;
using Xunit;

namespace SoltaLix.Tests
{
    /// <summary>
    /// Works the editor's jobs on Form1 as Program starts it, shown, with the NdfBuilder database
    /// opened. Private handlers are called by reflection, as the controls would call them.
    /// </summary>
    public class EditorTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so edits never carry over between tests.
        /// </summary>
        private readonly Form1 form = new Form1();
        private readonly string file = new NdfBuilder(true).Write();

        public EditorTests()
        {
            form.Show();
            Call("OpenFile", file);
        }

        public void Dispose()
        {
            // No close question for what a test changed.
            Data.IsModified = false;
            form.Dispose();
        }

        /// <summary>
        /// A wrong name makes GetField return null and the call throw NullReferenceException; a
        /// wrong T throws InvalidCastException.
        /// </summary>
        private T Field<T>(string name)
        {
            return (T)typeof(Form1).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
        }

        /// <summary>
        /// Anything the handler throws arrives wrapped in a TargetInvocationException.
        /// </summary>
        private void Call(string name, params object[] args)
        {
            typeof(Form1).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, args);
        }

        /// <summary>
        /// Fetched on every use, so after OpenFile loads another file the tests see the new
        /// NDFData.
        /// </summary>
        private NDFData Data
        {
            get { return Field<NDFData>("data"); }
        }

        private TreeList Tree
        {
            get { return Field<TreeList>("treeFAV"); }
        }

        private DataGridView Table
        {
            get { return Field<Control>("gridChannels").Controls.OfType<DataGridView>().Single(); }
        }

        private bool SaveEnabled
        {
            get { return Field<DevExpress.XtraBars.BarButtonItem>("iSave").Enabled; }
        }

        private string[] GridNames()
        {
            GridView view = Field<GridView>("gvChannels");
            List<string> names = new List<string>();
            // Walks visible positions 0, 1, 2 and so on and stops at the first whose row is not a
            // ProgramInfo, such as past the end, so the names come in the grid's sorted order.
            for (int i = 0; view.GetRow(view.GetVisibleRowHandle(i)) is ProgramInfo program; i++) names.Add(program.Name);
            return names.ToArray();
        }

        /// <summary>Each list node as "name: TV[...] Radio[...]".</summary>
        private string[] TreeText()
        {
            // Column 2 holds the name; lists hold subsets and subsets hold channels, giving, for
            // example, "News: TV[News 24] Radio[Radio One]".
            return Tree.Nodes.Select(list => list.GetValue(2) + ": " + string.Join(" ", list.Nodes.Select(subset =>
                subset.GetValue(2) + "[" + string.Join(",", subset.Nodes.Select(c => c.GetValue(2))) + "]"))).ToArray();
        }

        private TreeListNode Node(params int[] path)
        {
            // Node(1, 0, 0) is the second list, its first (TV) subset, and that subset's first
            // channel.
            TreeListNode node = Tree.Nodes.ElementAt(path[0]);
            foreach (int index in path.Skip(1)) node = node.Nodes.ElementAt(index);
            return node;
        }

        private Point Center(TreeListNode node)
        {
            Rectangle bounds = Tree.ViewInfo.RowsInfo.Rows.First(r => r.Node == node).Cells[0].Bounds;
            // Five pixels in from the left of the first cell and halfway down, in tree client
            // coordinates; First throws if the node has no visible row.
            return new Point(bounds.Left + 5, bounds.Top + bounds.Height / 2);
        }

        /// <summary>
        /// Drags data over the node, or just below it when after is set, and drops it there when
        /// the tree accepts it.
        /// </summary>
        private DragDropEffects Drop(object data, TreeListNode target, bool after = false)
        {
            Point point = Center(target);
            if (after) point.Y += Tree.ViewInfo.RowsInfo.Rows.First(r => r.Node == target).Cells[0].Bounds.Height;
            Point screen = Tree.PointToScreen(point);
            DragEventArgs args = new DragEventArgs(new DataObject(data), 0, screen.X, screen.Y, DragDropEffects.All, DragDropEffects.None);
            Call("treeFAV_DragOver", Tree, args);
            DragDropEffects effect = args.Effect;
            // As in a real drag, DragDrop runs only when DragOver set an effect other than None,
            // and the effect is returned so tests can assert refusals.
            if (effect != DragDropEffects.None) Call("treeFAV_DragDrop", Tree, args);
            return effect;
        }

        /// <summary>Drags a tree node, pressed as the user presses it, onto another.</summary>
        private DragDropEffects DragNode(TreeListNode source, TreeListNode target, bool after = false)
        {
            Point point = Center(source);
            Call("treeFAV_MouseDown", Tree, new MouseEventArgs(MouseButtons.Left, 1, point.X, point.Y, 0));
            // MouseDown stores the hit under the pointer in tlInitialHitInfo, and that hit info is
            // the dragged data.
            return Drop(Field<TreeListHitInfo>("tlInitialHitInfo"), target, after);
        }

        [Fact]
        public void OpenShowsChannelsByTypeThenNameAndTheLists()
        {
            // Database order is News 24, Pay TV, Radio One, Jazz FM; the grid puts TV first and
            // sorts by name within each type.
            Assert.Equal(new[] { "News 24", "Pay TV", "Jazz FM", "Radio One" }, GridNames());
            Assert.Equal(new[] { "News: TV[News 24] Radio[Radio One]", "Movies: TV[Pay TV] Radio[]" }, TreeText());
            Assert.True(Node(0).Expanded);
            Assert.Equal(FAVListItemType.RadioChannel, Node(0, 1, 0).GetValue(0));
        }

        [Fact]
        public void DeleteKeyInGridDeletesSelectedChannelAndSaveWritesIt()
        {
            DataGridView table = Table;
            table.ClearSelection();
            // Row 3 of the sorted grid is Radio One, and deleting it also drops it from the News
            // list.
            table.Rows[3].Selected = true;

            Call("gridChannels_ProcessGridKey", table, new KeyEventArgs(Keys.Delete));

            Assert.Equal(new[] { "News 24", "Pay TV", "Jazz FM" }, GridNames());
            Assert.Equal(new[] { "News: TV[News 24] Radio[]", "Movies: TV[Pay TV] Radio[]" }, TreeText());
            Assert.Equal(new[] { "News 24" }, Data.FAVLists[0].Programs.Select(p => p.Name));
            Assert.True(SaveEnabled);

            // Ctrl+S, as the form's command keys reach it.
            object[] args = { new Message(), Keys.Control | Keys.S };
            // ProcessCmdKey returns true when it handles Ctrl+S, and the save goes back to the
            // opened file.
            Assert.True((bool)typeof(Form1).GetMethod("ProcessCmdKey", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, args));
            Assert.False(SaveEnabled);
            Assert.Equal(3, new NDFData(file).Programs.Count);
        }

        [Fact]
        public void RenamingListKeepsNamesBetweenOneAndTwentyCharacters()
        {
            TreeListNode list = Node(1);
            Tree.SetFocusedNode(list);
            // A blank name becomes "FAV" in both model and tree and still counts as a change; a
            // 33-character name keeps its first 20 characters.
            Call("treeFAV_CellValueChanged", Tree, new CellValueChangedEventArgs(list, "  "));
            Assert.Equal("FAV", Data.FAVLists[1].Name);
            Assert.Equal("FAV", list.GetValue(2));
            Assert.True(SaveEnabled);

            Call("treeFAV_CellValueChanged", Tree, new CellValueChangedEventArgs(list, "Movies and series for the weekend"));
            Assert.Equal("Movies and series fo", Data.FAVLists[1].Name);
        }

        [Fact]
        public void GridChannelsDropOnSubsetOfTheirType()
        {
            ProgramInfo jazz = Data.Programs[3];

            // Node(1, 0) is the Movies TV subset, so the radio channel is refused; both radio
            // channels are then copied to the radio subset in the order given.
            Assert.Equal(DragDropEffects.None, Drop(new[] { jazz }, Node(1, 0)));
            Assert.Equal(DragDropEffects.Copy, Drop(new[] { jazz, Data.Programs[2] }, Node(1, 1)));
            // Dropped on a channel node, News 24 is inserted before Pay TV.
            Assert.Equal(DragDropEffects.Copy, Drop(new[] { Data.Programs[0] }, Node(1, 0, 0)));

            Assert.Equal(new[] { "News: TV[News 24] Radio[Radio One]", "Movies: TV[News 24,Pay TV] Radio[Jazz FM,Radio One]" }, TreeText());
            Assert.Equal(new[] { "News 24", "Pay TV", "Jazz FM", "Radio One" }, Data.FAVLists[1].Programs.Select(p => p.Name));

            // Below the last row, in a list that holds TV channels before its radio channels.
            Assert.Equal(DragDropEffects.Move, DragNode(Node(1, 1, 0), Node(1, 1, 1), true));
            // The radio subset was Jazz FM, Radio One; moving Jazz FM after Radio One reverses it
            // in tree and model alike.
            Assert.Equal("Movies: TV[News 24,Pay TV] Radio[Radio One,Jazz FM]", TreeText()[1]);
            Assert.Equal(new[] { "Radio One", "Jazz FM" }, Data.FAVLists[1].Programs.Where(p => p.ProgramType == ProgramType.Radio).Select(p => p.Name));
        }

        [Fact]
        public void TreeDragsMoveChannelsAndReorderLists()
        {
            // Node(0, 0, 0) is News 24. Refused: onto a radio subset, onto its own subset, a list
            // onto a subset, and onto a radio channel.
            Assert.Equal(DragDropEffects.None, DragNode(Node(0, 0, 0), Node(1, 1)));
            Assert.Equal(DragDropEffects.None, DragNode(Node(0, 0, 0), Node(0, 0)));
            Assert.Equal(DragDropEffects.None, DragNode(Node(1), Node(0, 0)));
            Assert.Equal(DragDropEffects.None, DragNode(Node(0, 0, 0), Node(0, 1, 0)));
            // Onto another list's TV subset the channel moves: it leaves News and is appended to
            // Movies.
            Assert.Equal(DragDropEffects.Move, DragNode(Node(0, 0, 0), Node(1, 0)));
            Assert.Equal(new[] { "News: TV[] Radio[Radio One]", "Movies: TV[Pay TV,News 24] Radio[]" }, TreeText());
            Assert.True(SaveEnabled);
            Assert.Equal(new[] { "Pay TV", "News 24" }, Data.FAVLists[1].Programs.Select(p => p.Name));

            // Within one subset, dropping News 24 on Pay TV puts it before Pay TV.
            Assert.Equal(DragDropEffects.Move, DragNode(Node(1, 0, 1), Node(1, 0, 0)));
            Assert.Equal(new[] { "News 24", "Pay TV" }, Data.FAVLists[1].Programs.Select(p => p.Name));

            // A list dropped on another list takes its place in both model and tree.
            Assert.Equal(DragDropEffects.Move, DragNode(Node(1), Node(0)));
            Assert.Equal(new[] { "Movies", "News" }, Data.FAVLists.Select(l => l.Name));
            Assert.Equal("Movies", Node(0).GetValue(2));
        }

        [Fact]
        public void GridDragOfSortedRowsDropsTheSelectedChannel()
        {
            // Jazz FM shows third in the sorted grid and stands fourth in the database.
            Table.ClearSelection();
            Table.Rows[2].Selected = true;
            Rectangle row = Table.GetRowDisplayRectangle(2, false);
            GridView view = Field<GridView>("gvChannels");
            // The pointer rests on the Movies Radio subset, and the drag drops there once the tree
            // has taken it.
            Cursor.Position = Tree.PointToScreen(Center(Node(1, 1)));
            int polls = 0;
            // Polled throughout the drag; cancelling after 50 polls ends a drag that never reaches
            // the tree instead of blocking the test.
            Field<Control>("gridChannels").QueryContinueDrag += (sender, e) =>
            {
                if (++polls > 50) e.Action = DragAction.Cancel;
                else if (Field<ProgramInfo[]>("draggedPrograms") != null) e.Action = DragAction.Drop;
            };

            Call("gvChannels_MouseDown", view, new MouseEventArgs(MouseButtons.Left, 1, row.X + 10, row.Y + 5, 0));
            // Moving 45 pixels down with the left button held starts the drag from the pressed
            // row.
            Call("gvChannels_MouseMove", view, new MouseEventArgs(MouseButtons.Left, 0, row.X + 10, row.Y + 50, 0));

            // Movies gains Jazz FM, the selected grid row, not Radio One, which stands at database
            // index 2.
            Assert.Equal(new[] { "Pay TV", "Jazz FM" }, Data.FAVLists[1].Programs.Select(p => p.Name));
            Assert.True(SaveEnabled);
        }

        [Fact]
        public void DeleteKeyInTreeRemovesChannelFromList()
        {
            Tree.SetFocusedNode(Node(0, 1, 0));

            // Delete on the focused Radio One node takes it out of the News list in both tree and
            // model.
            Call("treeFAV_KeyDown", Tree, new KeyEventArgs(Keys.Delete));

            Assert.Equal(new[] { "News: TV[News 24] Radio[]", "Movies: TV[Pay TV] Radio[]" }, TreeText());
            Assert.Equal(new[] { "News 24" }, Data.FAVLists[0].Programs.Select(p => p.Name));
            Assert.True(SaveEnabled);
        }

        [Fact]
        public void ClosingStoresTheGridLayoutAsWritten()
        {
            ApplicationSettingsBase settings = (ApplicationSettingsBase)typeof(Form1).Assembly
                .GetType("SoltaLix.NSDSettingsEditor.Properties.Settings").GetProperty("Default").GetValue(null);
            try
            {
                Call("SaveSettings");
                using (MemoryStream stream = new MemoryStream())
                {
                    Field<GridView>("gvChannels").SaveLayoutToStream(stream);
                    // SaveSettings stores the grid's layout bytes under MainGridLayout, and they
                    // must equal a fresh save of the same layout.
                    Assert.Equal(stream.ToArray(), settings["MainGridLayout"]);
                }
            }
            finally
            {
                // Reset returns the settings to their defaults, so the stored layout does not
                // outlast the test.
                settings.Reset();
            }
        }

        [Fact]
        public void SorterMovesSelectedChannelUp()
        {
            using (AllChannelListSorter sorter = new AllChannelListSorter(Data))
            {
                sorter.Show();
                ListBox list = sorter.Controls.OfType<ListBox>().Single();
                list.SelectedIndex = 2;
                sorter.Controls.OfType<Button>().Single(b => b.Text == "Move Up").PerformClick();

                Assert.True(sorter.Changed);
                Assert.Equal(1, list.SelectedIndex);
                // Radio One, at index 2, moves above Pay TV in the database and stays selected at
                // index 1.
                Assert.Equal(new[] { "News 24", "Radio One", "Pay TV", "Jazz FM" }, Data.Programs.Select(p => p.Name));
            }
        }

        [Fact]
        public void CompressedSaveAsReopens()
        {
            // ChangeExtension gives a new path beside the file GetTempFileName creates, so the
            // compressed save makes a new file.
            string saved = Path.ChangeExtension(Path.GetTempFileName(), ".cndf");
            Data.Programs[0].Delete();
            Data.SaveDatabase(saved, true);

            Call("OpenFile", saved);

            Assert.True(Data.IsCompressed);
            // News 24 was deleted before saving, so neither the grid nor the News list shows it
            // after reopening.
            Assert.Equal(new[] { "Pay TV", "Jazz FM", "Radio One" }, GridNames());
            Assert.Equal(new[] { "News: TV[] Radio[Radio One]", "Movies: TV[Pay TV] Radio[]" }, TreeText());
        }
    }
}
