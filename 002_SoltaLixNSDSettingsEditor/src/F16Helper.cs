using System.Linq;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using SoltaLix.NDF;

namespace SoltaLix.NSDSettingsEditor
{
    /// <summary>
    /// Channel grid actions shared by the editor's handlers.
    /// </summary>
    public static class F16Helper
    {
        /// <summary>
        /// Makes the grid show its channel list again after the list changed.
        /// </summary>
        public static void RefreshGrid(GridControl grid)
        {
            grid.RefreshDataSource();
        }

        /// <summary>
        /// Deletes each selected channel from the database and its favourite lists. Returns true
        /// when any channel was deleted.
        /// </summary>
        public static bool DeleteChannels(GridControl grid)
        {
            GridView view = (GridView)grid.MainView;
            ProgramInfo[] programs = view.GetSelectedRows().Select(handle => view.GetRow(handle) as ProgramInfo).Where(p => p != null).ToArray();
            foreach (ProgramInfo program in programs)
            {
                program.Delete();
            }
            return programs.Length > 0;
        }
    }
}
