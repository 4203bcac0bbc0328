/*
 * Lets the user reorder the database's channels one place at a time. The list box is filled once
 * from data.Programs, and each Move Up or Move Down first moves the channel in the database
 * through ChangeProgramOrder, then repeats that move on the list box item. Changed tells the
 * caller, after the form closes, whether anything moved.
 */
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using SoltaLix.NDF;

namespace SoltaLix.NSDSettingsEditor
{
    /// <summary>
    /// Lists the database's channels in their stored order; Move Up and Move Down move the selected
    /// channel one place in the database.
    /// </summary>
    public class AllChannelListSorter : XtraForm
    {
        private readonly NDFData data;
        private readonly ListBox channels;

        public AllChannelListSorter(NDFData data)
        {
            this.data = data;
            Text = "Sort All Channels List";
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(420, 420);

            channels = new ListBox
            {
                Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right,
                Bounds = new Rectangle(12, 12, 300, 396),
                IntegralHeight = false,
            };
            // The list holds the ProgramInfo objects themselves and shows them by their ToString,
            // which is why MoveSelected can cast them back.
            channels.Items.AddRange(data.Programs.ToArray());
            if (channels.Items.Count > 0) channels.SelectedIndex = 0;
            Controls.Add(channels);
            AddButton("Move Up", 12, (sender, e) => MoveSelected(-1));
            AddButton("Move Down", 41, (sender, e) => MoveSelected(1));
            // Close is also the cancel button, so Esc closes the form.
            CancelButton = AddButton("Close", 85, (sender, e) => Close());
        }

        /// <summary>True once a channel has moved.</summary>
        public bool Changed { get; private set; }

        private Button AddButton(string text, int top, System.EventHandler click)
        {
            Button button = new Button
            {
                Anchor = AnchorStyles.Top | AnchorStyles.Right,
                Bounds = new Rectangle(324, top, 84, 23),
                Text = text,
            };
            button.Click += click;
            Controls.Add(button);
            return button;
        }

        private void MoveSelected(int step)
        {
            int index = channels.SelectedIndex;
            int target = index + step;
            // Nothing moves when no row is selected or the target lies past either end, e.g. Move
            // Up on index 0 gives target -1.
            if (index < 0 || target < 0 || target >= channels.Items.Count) return;
            ProgramInfo program = (ProgramInfo)channels.Items[index];
            data.ChangeProgramOrder(program, target);
            // The item is removed and inserted again at the target, so index 3 with step 1 ends at
            // 4 and stays selected there.
            channels.Items.RemoveAt(index);
            channels.Items.Insert(target, program);
            channels.SelectedIndex = target;
            Changed = true;
        }
    }
}
