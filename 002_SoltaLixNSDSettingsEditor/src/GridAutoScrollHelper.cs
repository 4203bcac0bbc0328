using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraGrid.Views.Grid;

namespace SoltaLix.NSDSettingsEditor
{
    /// <summary>
    /// While a drag is held within EdgeSize pixels of the grid's top or bottom edge, the grid
    /// scrolls one row at a time.
    /// </summary>
    public class GridAutoScrollHelper
    {
        private const int EdgeSize = 20;
        private readonly GridView view;
        private readonly Timer timer = new Timer { Interval = 100 };
        private int step;

        public GridAutoScrollHelper(GridView view)
        {
            this.view = view;
            view.GridControl.DragOver += GridDragOver;
            view.GridControl.DragLeave += (sender, e) => timer.Stop();
            view.GridControl.DragDrop += (sender, e) => timer.Stop();
            timer.Tick += TimerTick;
        }

        private void GridDragOver(object sender, DragEventArgs e)
        {
            Point point = view.GridControl.PointToClient(new Point(e.X, e.Y));
            step = point.Y < EdgeSize ? -1 : point.Y > view.GridControl.Height - EdgeSize ? 1 : 0;
            if (step == 0)
                timer.Stop();
            else
                timer.Start();
        }

        private void TimerTick(object sender, EventArgs e)
        {
            // The drag has ended once no button is held.
            if (Control.MouseButtons == MouseButtons.None)
            {
                timer.Stop();
                return;
            }
            view.TopRowIndex += step;
        }
    }
}
