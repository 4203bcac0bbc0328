// Stand-in for DevExpress XtraLayout: own code on System.Windows.Forms. The layout control places
// the controls of its root group's items side by side as the designer laid them out, the first
// control item taking the width the others leave, and a splitter item is a bar the user drags.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraLayout.Utils
{
    /// <summary>
    /// Lays out the root group's items in one row ordered by Location.X, each stretched to the
    /// client height, and ignores Location.Y, group padding, borders and item text, all of which
    /// DevExpress's layout control honours. This Padding keeps none of its four values.
    /// </summary>
    public struct Padding
    {
        public Padding(int left, int right, int top, int bottom)
        {
        }
    }
}

namespace DevExpress.XtraLayout
{
    public class BaseLayoutItem : Component, ISupportInitialize
    {
        public string Name { get; set; }
        public string Text { get; set; }
        public string CustomizationFormText { get; set; }
        public bool TextVisible { get; set; }
        public Point Location { get; set; }
        public Size Size { get; set; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    public class LayoutControlItem : BaseLayoutItem
    {
        public Control Control { get; set; }
        public Size TextSize { get; set; }
        public int TextToControlDistance { get; set; }
    }

    public class SplitterItem : BaseLayoutItem
    {
        public bool AllowHotTrack { get; set; }
    }

    public class LayoutControlGroup : BaseLayoutItem
    {
        public LayoutControlGroup()
        {
            Items = new List<BaseLayoutItem>();
        }

        public List<BaseLayoutItem> Items { get; private set; }
        public DefaultBoolean EnableIndentsWithoutBorders { get; set; }
        public bool GroupBordersVisible { get; set; }
        public Utils.Padding Padding { get; set; }
    }

    public class OptionsCustomizationForm
    {
        public Rectangle DesignTimeCustomizationFormPositionAndSize { get; set; }
    }

    public class LayoutControl : Control, ISupportInitialize
    {
        private readonly Dictionary<SplitterItem, Control> splitters = new Dictionary<SplitterItem, Control>();
        private Size[] defaultSizes = new Size[0];
        private int dragX;

        public LayoutControl()
        {
            OptionsCustomizationForm = new OptionsCustomizationForm();
        }

        public LayoutControlGroup Root { get; set; }
        public OptionsCustomizationForm OptionsCustomizationForm { get; private set; }

        private List<BaseLayoutItem> Items
        {
            get { return Root.Items.OrderBy(i => i.Location.X).ToList(); }
        }

        private BaseLayoutItem FillItem
        {
            get { return Items.First(i => i is LayoutControlItem); }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
            defaultSizes = Root.Items.Select(i => i.Size).ToArray();
            foreach (SplitterItem item in Root.Items.OfType<SplitterItem>())
            {
                Control bar = new Control { Cursor = Cursors.VSplit };
                bar.MouseDown += (sender, e) => dragX = e.X;
                bar.MouseMove += (sender, e) =>
                {
                    if (e.Button == MouseButtons.Left) MoveSplitter(item, e.X - dragX);
                };
                splitters[item] = bar;
                Controls.Add(bar);
            }
            PerformLayout();
        }

        /// <summary>Moving the splitter right narrows the item beside it that does not fill.</summary>
        private void MoveSplitter(SplitterItem splitter, int delta)
        {
            List<BaseLayoutItem> items = Items;
            int index = items.IndexOf(splitter);
            BaseLayoutItem next = index + 1 < items.Count ? items[index + 1] : null;
            BaseLayoutItem sized = next != null && next != FillItem ? next : items[index - 1];
            int width = sized.Size.Width + (sized == next ? -delta : delta);
            int room = ClientSize.Width - items.Where(i => i != FillItem && i != sized).Sum(i => i.Size.Width);
            sized.Size = new Size(Math.Max(20, Math.Min(room - 20, width)), sized.Size.Height);
            PerformLayout();
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            if (Root == null) return;
            List<BaseLayoutItem> items = Items;
            BaseLayoutItem fill = FillItem;
            int x = 0;
            foreach (BaseLayoutItem item in items)
            {
                int width = item == fill ? Math.Max(0, ClientSize.Width - items.Where(i => i != fill).Sum(i => i.Size.Width)) : item.Size.Width;
                item.Size = new Size(width, ClientSize.Height);
                Rectangle bounds = new Rectangle(x, 0, width, ClientSize.Height);
                if (item is LayoutControlItem) ((LayoutControlItem)item).Control.Bounds = bounds;
                if (item is SplitterItem && splitters.ContainsKey((SplitterItem)item)) splitters[(SplitterItem)item].Bounds = bounds;
                x += width;
            }
        }

        /// <summary>
        /// Writes the item count and each item's width and height as binary integers in Root.Items
        /// order, where DevExpress writes the layout as XML.
        /// </summary>
        public void SaveLayoutToStream(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(Root.Items.Count);
            foreach (BaseLayoutItem item in Root.Items)
            {
                writer.Write(item.Size.Width);
                writer.Write(item.Size.Height);
            }
            writer.Flush();
        }

        /// <summary>Reads what SaveLayoutToStream wrote; bytes after it are not read.</summary>
        public void RestoreLayoutFromStream(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            if (reader.ReadInt32() != Root.Items.Count) return;
            foreach (BaseLayoutItem item in Root.Items)
                item.Size = new Size(reader.ReadInt32(), reader.ReadInt32());
            PerformLayout();
        }

        public void RestoreDefaultLayout()
        {
            for (int i = 0; i < defaultSizes.Length; i++)
                Root.Items[i].Size = defaultSizes[i];
            PerformLayout();
        }
    }
}
