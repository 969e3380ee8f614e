using System;
using System.Windows.Forms;

namespace iModelImportExport
{
    /// <summary>
    /// Tolerances, commit messages and the grid handlers shared by the importer, the exporter and the page.
    /// </summary>
    internal static class Common
    {
        /// <summary>Distances and radii closer than this are equal.</summary>
        public const double Tolerance = 1.0e-6;

        /// <summary>A spiral end this close to an arc end counts as joined to it.</summary>
        public const double SpiralMergeTolerance = 1.0e-3;

        /// <summary>The commit message for a repository change: what was done, by whom.</summary>
        public static string GetCommitMessage(string description)
        {
            return string.Format("{0} ({1})", description, Environment.UserName);
        }

        /// <summary>Commits a check-box edit as soon as the cell turns dirty.</summary>
        public static void dataGridView_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            var grid = (DataGridView)sender;
            if (grid.IsCurrentCellDirty)
                grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        /// <summary>A value the bound object refuses is shown to the user and the cell keeps its old value.</summary>
        public static void dataGridView_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            e.ThrowException = false;
            e.Cancel = true;
            MessageBox.Show(e.Exception.Message);
        }

        /// <summary>Ends the edit of a clicked check box so its value reaches the bound object.</summary>
        public static void dataGridView_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            var grid = (DataGridView)sender;
            if (e.RowIndex >= 0 && e.ColumnIndex >= 0 && grid[e.ColumnIndex, e.RowIndex] is DataGridViewCheckBoxCell)
                grid.EndEdit();
        }
    }
}
