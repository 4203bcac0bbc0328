/*
 * Builds a fixed-size About dialog in code, with the assembly's AssemblyTitle, or its simple name
 * when that attribute is absent, shown with the assembly version above a single OK button.
 */
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace SoltaLix.NSDSettingsEditor
{
    /// <summary>
    /// Shows the program's title and version, read from its assembly.
    /// </summary>
    public class AboutBox : XtraForm
    {
        public AboutBox()
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            AssemblyTitleAttribute title = assembly.GetCustomAttribute<AssemblyTitleAttribute>();
            string name = title != null ? title.Title : assembly.GetName().Name;

            Text = "About " + name;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            // The fixed size and FixedDialog border keep the hand-placed bounds of the label and
            // the button inside the form.
            ClientSize = new Size(320, 110);
            Label label = new Label
            {
                Bounds = new Rectangle(12, 12, 296, 50),
                Text = name + "\r\nVersion " + assembly.GetName().Version,
            };
            Button ok = new Button
            {
                Bounds = new Rectangle(233, 75, 75, 23),
                Text = "OK",
                DialogResult = DialogResult.OK,
            };
            Controls.Add(label);
            Controls.Add(ok);
            // OK serves as both the accept and the cancel button, so Enter and Esc each close the
            // dialog with DialogResult.OK.
            AcceptButton = ok;
            CancelButton = ok;
        }
    }
}
