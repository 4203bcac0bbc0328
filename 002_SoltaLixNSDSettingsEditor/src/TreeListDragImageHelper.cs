using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraTreeList;

namespace SoltaLix.NSDSettingsEditor
{
    /// <summary>
    /// Makes the cursor shown while a favourites tree node is dragged: an arrow beside the node's
    /// name.
    /// </summary>
    public class TreeListDragImageHelper
    {
        private readonly TreeList tree;

        public TreeListDragImageHelper(TreeList tree)
        {
            this.tree = tree;
        }

        public Cursor GetDragCursor(TreeListHitInfo hitInfo, Point location)
        {
            int shownColumn = tree.Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex).First().AbsoluteIndex;
            return GridDragImageHelper.CreateCursor(new List<string> { Convert.ToString(hitInfo.Node.GetValue(shownColumn)) });
        }
    }
}
