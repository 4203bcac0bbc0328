// Stand-in for DevExpress XtraBars (with Ribbon.GalleryDropDown and Helpers.SkinHelper): own code
// on System.Windows.Forms. The bar manager builds a MenuStrip from its main menu and a ToolStrip
// from each other bar into the top dock control, and runs item shortcuts from its form.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace DevExpress.XtraBars
{
    public enum BarCanDockStyle { Top }

    public enum BarDockStyle { Top }

    public enum BarLinkUserDefines { PaintStyle }

    public enum BarItemPaintStyle { Standard }

    public enum BarButtonStyle { DropDown }

    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    /// <summary>
    /// In this stub it carries no Item or Link, unlike DevExpress, whose ItemClickEventArgs names
    /// the clicked item and link.
    /// </summary>
    public class ItemClickEventArgs : EventArgs
    {
    }

    public class BarShortcut
    {
        public BarShortcut(Keys key)
        {
            Key = key;
        }

        public Keys Key { get; private set; }
    }

    public class LinkPersistInfo
    {
        public LinkPersistInfo(BarItem item) : this(item, false)
        {
        }

        public LinkPersistInfo(BarItem item, bool beginGroup)
        {
            Item = item;
            BeginGroup = beginGroup;
        }

        /// <summary>
        /// The user define and the paint style are dropped in this stub, while DevExpress keeps
        /// them on the link.
        /// </summary>
        public LinkPersistInfo(BarLinkUserDefines userDefine, BarItem item, BarItemPaintStyle paintStyle) : this(item, false)
        {
        }

        public BarItem Item { get; private set; }
        public bool BeginGroup { get; private set; }
    }

    public class BarOptions
    {
        public bool AllowQuickCustomization { get; set; }
        public bool DrawDragBorder { get; set; }
        public bool MultiLine { get; set; }
        public bool UseWholeRow { get; set; }
    }

    /// <summary>
    /// Dock style, row, column and bar options have no effect in this stub, because EndInit stacks
    /// every bar in the top dock control in list order, whereas DevExpress places bars by their
    /// dock settings.
    /// </summary>
    public class Bar
    {
        public Bar()
        {
            LinksPersistInfo = new List<LinkPersistInfo>();
            OptionsBar = new BarOptions();
        }

        public string BarName { get; set; }
        public string Text { get; set; }
        public BarCanDockStyle CanDockStyle { get; set; }
        public int DockCol { get; set; }
        public int DockRow { get; set; }
        public BarDockStyle DockStyle { get; set; }
        public List<LinkPersistInfo> LinksPersistInfo { get; private set; }
        public BarOptions OptionsBar { get; private set; }
    }

    public class BarDockControl : Control
    {
    }

    public abstract class BarItem : Component
    {
        private bool enabled = true;
        /// <summary>The menu and toolbar items that show this item.</summary>
        protected readonly List<ToolStripItem> Views = new List<ToolStripItem>();

        public string Caption { get; set; }
        public int Id { get; set; }
        public string Name { get; set; }
        public BarShortcut ItemShortcut { get; set; }
        public event ItemClickEventHandler ItemClick;

        public bool Enabled
        {
            get { return enabled; }
            set
            {
                enabled = value;
                foreach (ToolStripItem view in Views) view.Enabled = value;
            }
        }

        internal virtual ToolStripItem CreateView(bool inMenu)
        {
            ToolStripItem view = inMenu ? new ToolStripMenuItem(Caption) : (ToolStripItem)new ToolStripButton(Caption);
            if (ItemShortcut != null && inMenu)
                ((ToolStripMenuItem)view).ShortcutKeyDisplayString = new KeysConverter().ConvertToString(ItemShortcut.Key);
            view.Enabled = enabled;
            view.Click += (sender, e) => PerformClick();
            Views.Add(view);
            return view;
        }

        internal void PerformClick()
        {
            if (enabled && ItemClick != null) ItemClick(this, new ItemClickEventArgs());
        }
    }

    public class BarButtonItem : BarItem
    {
        private object dropDownControl;

        /// <summary>
        /// ButtonStyle and ActAsDropDown change nothing here: only a menu view gets the drop-down,
        /// and a toolbar view stays a plain button, unlike DevExpress, which gives a DropDown-style
        /// toolbar button its arrow.
        /// </summary>
        public BarButtonStyle ButtonStyle { get; set; }
        public bool ActAsDropDown { get; set; }

        /// <summary>A GalleryDropDown here: its items become the item's drop-down menu.</summary>
        public object DropDownControl
        {
            get { return dropDownControl; }
            set
            {
                dropDownControl = value;
                foreach (ToolStripDropDownItem view in Views.OfType<ToolStripDropDownItem>()) FillDropDown(view);
            }
        }

        internal override ToolStripItem CreateView(bool inMenu)
        {
            ToolStripItem view = base.CreateView(inMenu);
            if (view is ToolStripDropDownItem) FillDropDown((ToolStripDropDownItem)view);
            return view;
        }

        private void FillDropDown(ToolStripDropDownItem view)
        {
            Ribbon.GalleryDropDown gallery = dropDownControl as Ribbon.GalleryDropDown;
            view.DropDownItems.Clear();
            if (gallery != null) view.DropDownItems.AddRange(gallery.CreateItems());
        }
    }

    public class BarSubItem : BarItem
    {
        public BarSubItem()
        {
            LinksPersistInfo = new List<LinkPersistInfo>();
        }

        public List<LinkPersistInfo> LinksPersistInfo { get; private set; }

        internal override ToolStripItem CreateView(bool inMenu)
        {
            ToolStripMenuItem view = new ToolStripMenuItem(Caption);
            BarManager.AddLinks(view.DropDownItems, LinksPersistInfo, true);
            Views.Add(view);
            return view;
        }
    }

    public class BarManager : Component, ISupportInitialize
    {
        public BarManager(IContainer container)
        {
            container.Add(this);
            Bars = new List<Bar>();
            DockControls = new List<BarDockControl>();
            Items = new List<BarItem>();
        }

        public List<Bar> Bars { get; private set; }
        public List<BarDockControl> DockControls { get; private set; }
        public List<BarItem> Items { get; private set; }
        public Control Form { get; set; }
        public Bar MainMenu { get; set; }
        public int MaxItemId { get; set; }

        public void BeginInit()
        {
        }

        /// <summary>Builds the bars into the top dock control, the main menu above the others.</summary>
        public void EndInit()
        {
            BarDockControl top = DockControls.First(d => d.Dock == DockStyle.Top);
            int height = 0;
            foreach (Bar bar in Bars)
            {
                ToolStrip strip = bar == MainMenu ? new MenuStrip() : new ToolStrip();
                strip.Text = bar.Text;
                strip.Dock = DockStyle.Top;
                strip.GripStyle = ToolStripGripStyle.Hidden;
                AddLinks(strip.Items, bar.LinksPersistInfo, bar == MainMenu);
                top.Controls.Add(strip);
                strip.BringToFront();
                height += strip.Height;
                if (bar == MainMenu && Form is Form) ((Form)Form).MainMenuStrip = (MenuStrip)strip;
            }
            top.Height = height;
            if (Form is XtraForm) ((XtraForm)Form).ShortcutHandler = ProcessShortcut;
        }

        internal static void AddLinks(ToolStripItemCollection items, List<LinkPersistInfo> links, bool inMenu)
        {
            foreach (LinkPersistInfo link in links)
            {
                if (link.BeginGroup && items.Count > 0) items.Add(new ToolStripSeparator());
                items.Add(link.Item.CreateView(inMenu));
            }
        }

        private bool ProcessShortcut(Keys keys)
        {
            BarItem item = Items.FirstOrDefault(i => i.ItemShortcut != null && i.ItemShortcut.Key == keys && i.Enabled);
            if (item == null) return false;
            item.PerformClick();
            return true;
        }
    }
}

namespace DevExpress.XtraBars.Ribbon
{
    using DevExpress.LookAndFeel;

    /// <summary>A list of skin names; picking one makes it the skin in use.</summary>
    public class GalleryDropDown : Component
    {
        internal readonly List<string> SkinNames = new List<string>();

        public BarManager Manager { get; set; }

        internal ToolStripItem[] CreateItems()
        {
            return SkinNames.Select(name =>
            {
                ToolStripMenuItem item = new ToolStripMenuItem(name);
                item.Click += (sender, e) => UserLookAndFeel.Default.SkinName = name;
                item.Checked = UserLookAndFeel.Default.SkinName == name;
                UserLookAndFeel.Default.StyleChanged += (sender, e) => item.Checked = UserLookAndFeel.Default.SkinName == name;
                return (ToolStripItem)item;
            }).ToArray();
        }
    }
}

namespace DevExpress.XtraBars.Helpers
{
    using DevExpress.LookAndFeel;
    using DevExpress.XtraBars.Ribbon;

    public static class SkinHelper
    {
        /// <summary>
        /// In this stub it only fills skin names, shown as plain checkable menu items, where
        /// DevExpress fills the gallery with skin items that show previews.
        /// </summary>
        public static void InitSkinGalleryDropDown(GalleryDropDown gallery)
        {
            gallery.SkinNames.Clear();
            gallery.SkinNames.AddRange(UserLookAndFeel.Skins.Keys);
        }
    }
}
