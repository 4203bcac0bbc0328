// Stand-in for DevExpress (Utils, Data, LookAndFeel, XtraEditors): own code on System.Windows.Forms,
// holding only what the editor calls.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    /// <summary>
    /// Holds only False here; DevExpress's DefaultBoolean also has True and Default.
    /// </summary>
    public enum DefaultBoolean { False }

    /// <summary>
    /// Holds only Numeric here; DevExpress's FormatType also has None, DateTime and Custom.
    /// </summary>
    public enum FormatType { Numeric }

    public class FormatInfo
    {
        public string FormatString { get; set; }
        public FormatType FormatType { get; set; }
    }

    public class AppearanceObject
    {
        public Color ForeColor { get; set; }
    }

    public class DXMouseEventArgs : MouseEventArgs
    {
        public DXMouseEventArgs(MouseButtons button, int clicks, int x, int y, int delta)
            : base(button, clicks, x, y, delta)
        {
        }

        public bool Handled { get; set; }

        public static DXMouseEventArgs GetMouseArgs(MouseEventArgs e)
        {
            return e as DXMouseEventArgs ?? new DXMouseEventArgs(e.Button, e.Clicks, e.X, e.Y, e.Delta);
        }
    }
}

namespace DevExpress.Utils.Menu
{
    public class DXMenuItem
    {
        public DXMenuItem(string caption, EventHandler click)
        {
            Caption = caption;
            Click += click;
        }

        public string Caption { get; set; }
        public bool BeginGroup { get; set; }
        public object Tag { get; set; }
        public event EventHandler Click;

        internal void PerformClick()
        {
            if (Click != null) Click(this, EventArgs.Empty);
        }
    }
}

namespace DevExpress.Data
{
    /// <summary>
    /// Holds only Count here; DevExpress's SummaryItemType also has Sum, Min, Max, Average, Custom
    /// and None.
    /// </summary>
    public enum SummaryItemType { Count }

    public enum ColumnSortOrder { None, Ascending, Descending }
}

namespace DevExpress.LookAndFeel
{
    /// <summary>
    /// The skin in use. A skin here is a name and a colour scheme (back and fore colour), applied
    /// to every open XtraForm when SkinName changes and to each XtraForm when it loads.
    /// </summary>
    public class UserLookAndFeel
    {
        public static readonly UserLookAndFeel Default = new UserLookAndFeel();

        internal static readonly Dictionary<string, Color[]> Skins = new Dictionary<string, Color[]>
        {
            { "DevExpress Style", new[] { SystemColors.Control, SystemColors.ControlText, SystemColors.Window } },
            { "Blue", new[] { Color.FromArgb(214, 227, 242), Color.FromArgb(21, 66, 139), Color.FromArgb(239, 245, 252) } },
            { "Black", new[] { Color.FromArgb(45, 45, 48), Color.FromArgb(230, 230, 230), Color.FromArgb(30, 30, 30) } },
            { "Lilian", new[] { Color.FromArgb(231, 230, 244), Color.FromArgb(60, 50, 100), Color.FromArgb(248, 247, 253) } },
        };

        private string skinName = "DevExpress Style";

        public event EventHandler StyleChanged;

        public string SkinName
        {
            get { return skinName; }
            set
            {
                skinName = Skins.ContainsKey(value) ? value : "DevExpress Style";
                if (StyleChanged != null) StyleChanged(this, EventArgs.Empty);
            }
        }

        internal void Apply(Control control)
        {
            Color[] colors = Skins[skinName];
            control.BackColor = colors[control is TextBoxBase || control is ListBox || control is XtraTreeList.TreeList ? 2 : 0];
            control.ForeColor = colors[1];
            DataGridView grid = control as DataGridView;
            if (grid != null)
            {
                grid.BackgroundColor = colors[2];
                grid.DefaultCellStyle.BackColor = colors[2];
                grid.DefaultCellStyle.ForeColor = colors[1];
            }
            foreach (Control child in control.Controls)
                Apply(child);
        }
    }
}

namespace DevExpress.XtraEditors
{
    using DevExpress.LookAndFeel;

    public class XtraForm : Form
    {
        public XtraForm()
        {
            UserLookAndFeel.Default.StyleChanged += LookAndFeelStyleChanged;
        }

        /// <summary>Set by the form's BarManager, whose item shortcuts are looked up first.</summary>
        internal Func<Keys, bool> ShortcutHandler { get; set; }

        private void LookAndFeelStyleChanged(object sender, EventArgs e)
        {
            UserLookAndFeel.Default.Apply(this);
        }

        protected override void OnLoad(EventArgs e)
        {
            UserLookAndFeel.Default.Apply(this);
            base.OnLoad(e);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (ShortcutHandler != null && ShortcutHandler(keyData)) return true;
            return base.ProcessCmdKey(ref msg, keyData);
        }

        protected override void Dispose(bool disposing)
        {
            UserLookAndFeel.Default.StyleChanged -= LookAndFeelStyleChanged;
            base.Dispose(disposing);
        }
    }

    public static class XtraMessageBox
    {
        /// <summary>
        /// This stub shows a plain Windows message box, so the current skin is not applied, unlike
        /// DevExpress, whose XtraMessageBox draws a dialog in the skin in use.
        /// </summary>
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show(text, caption, buttons, icon);
        }
    }
}
