/*
 * Builds a property page with two side-by-side grids of alignments and ties them to the first
 * object in m_unks. The constructor lays out the grids, OnActivate fills them with fresh bindings
 * from importAx.EnumAlignments, and OnIsPageDirty and OnApply walk those bindings, main grid
 * first, then the other grid. Until OnActivate has set a BindingSource on a grid, both checks skip
 * that grid, so the page reads as clean and applies as successful.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace iModelImportExport
{
    /// <summary>Property page that shows the list of alignments for export</summary>
    [ComVisible (true)]
    [Guid("9951501A-15F2-4DC4-B38B-6017841C429B")]
    [ClassInterface(ClassInterfaceType.None)]
    public class bentley_iModelPropertyPage : olePropertyPages.BasePropertyPage
    {
        #region Pubic methods

        /// <summary>Ctor</summary>
        public bentley_iModelPropertyPage()
        {
            // The caption and the 500 by 250 size are set before any child controls are added.
            Text = StringTable.IModelImport_ImporterTitle;
            Width = 500;
            Height = 250;

            // Labels go in row 0 and grids in row 1, with main alignments in column 0 and the rest
            // in column 1.
            var tablePanel = new TableLayoutPanel();
            tablePanel.Dock = DockStyle.Fill;

            var lblMainAligns = new Label();
            lblMainAligns.Text = StringTable.IModelImport_MainAlignments;
            tablePanel.Controls.Add(lblMainAligns, 0, 0);

            m_mainGridView = new DataGridView();
            m_mainGridView.Dock = DockStyle.Fill;
            m_mainGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            m_mainGridView.RowHeadersVisible = false;
            tablePanel.Controls.Add(m_mainGridView, 0, 1);
            // Both grids share the same Common handlers, and a double click is routed to the same
            // handler as a single click, so both gestures take the same path.
            m_mainGridView.CurrentCellDirtyStateChanged += Common.dataGridView_CurrentCellDirtyStateChanged;
            m_mainGridView.DataError += Common.dataGridView_DataError;
            m_mainGridView.CellContentClick += Common.dataGridView_CellContentClick;
            m_mainGridView.CellContentDoubleClick += Common.dataGridView_CellContentClick;

            var lblOtherAligns = new Label();
            lblOtherAligns.Text = StringTable.IModelImport_OtherAlignments;
            tablePanel.Controls.Add(lblOtherAligns, 1, 0);

            m_otherGridView = new DataGridView();
            m_otherGridView.Dock = DockStyle.Fill;
            m_otherGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            m_otherGridView.RowHeadersVisible = false;
            tablePanel.Controls.Add(m_otherGridView, 1, 1);
            m_otherGridView.CurrentCellDirtyStateChanged += Common.dataGridView_CurrentCellDirtyStateChanged;
            m_otherGridView.DataError += Common.dataGridView_DataError;
            m_otherGridView.CellContentClick += Common.dataGridView_CellContentClick;
            m_otherGridView.CellContentDoubleClick += Common.dataGridView_CellContentClick;

            Controls.Add(tablePanel);
        }

        #endregion

        #region Protected methods

        /// <summary>Main method to determine if the page is "dirty" to
        /// indicate that changes to the page that need to be saved.</summary>
        /// <returns>True if "dirty"; False otherwise</returns>
        protected override bool OnIsPageDirty()
        {
            // Check if page is dirty
            if (m_mainGridView != null)
            {
                // The cast yields null until OnActivate has bound the grid, and a null source
                // skips the grid.
                var bindingSource = m_mainGridView.DataSource as BindingSource;
                if (bindingSource != null)
                {
                    // One dirty row is enough to mark the whole page dirty, so the scan returns at
                    // the first one found.
                    foreach (AlignmentDataBinding alignmentData in bindingSource)
                    {
                        if (alignmentData.IsDirty())
                            return true;
                    }
                }
            }
            if (m_otherGridView != null)
            {
                var bindingSource = m_otherGridView.DataSource as BindingSource;
                if (bindingSource != null)
                {
                    foreach (AlignmentDataBinding alignmentData in bindingSource)
                    {
                        if (alignmentData.IsDirty())
                            return true;
                    }
                }
            }
            // Reached when no row in either grid is dirty, including when both grids are empty or
            // unbound.
            return false;
        }

        /// <summary>Main method to determine if the data in the page can be applied to the object</summary>
        /// <returns>True if data can be applied; False otherwise</returns>
        protected override bool OnApply()
        {
            // Nothing is applied unless the first object is an importAx; in that case the method
            // still returns true.
            if ((m_unks[0] is importAx))
            {
                if (m_mainGridView != null)
                {
                    var bindingSource = m_mainGridView.DataSource as BindingSource;
                    if (bindingSource != null)
                    {
                        foreach (AlignmentDataBinding alignmentData in bindingSource)
                        {
                            // The first row whose Apply returns false ends the method with false;
                            // rows already applied stay applied, and later rows, including every
                            // row of the other grid, are not applied.
                            if (!alignmentData.Apply())
                                return false;
                        }
                    }
                }
                if (m_otherGridView != null)
                {
                    var bindingSource = m_otherGridView.DataSource as BindingSource;
                    if (bindingSource != null)
                    {
                        foreach (AlignmentDataBinding alignmentData in bindingSource)
                        {
                            if (!alignmentData.Apply())
                                return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>Activate handler the property pages</summary>
        /// <param name="hWndParent">Parent window handle</param>
        /// <param name="pRect">Rectangle size</param>
        /// <param name="bModal">Modal or non-Modal</param>
        protected override void OnActivate(IntPtr hWndParent, olePropertyPages.RECT pRect, bool bModal)
        {
            // The base activation runs first, then the grids are filled.
            base.OnActivate(hWndParent, pRect, bModal);

            // Alignments are read from the first object in m_unks.
            var importAx = m_unks[0] as importAx;

            // Create the two binding sources for the two grid views
            var mainBindingSource = new BindingSource();
            // New binding sources are made on each activation and replace the grids' previous data
            // sources.
            var otherBindingSource = new BindingSource();

            // Split the alignments according to whether or not they have main alignments
            foreach (var alignment in importAx.EnumAlignments())
            {
                // An alignment that is main to two corridors (Count 2) goes to the left grid; one
                // with Count 0 goes to the right grid.
                if (alignment.MainOfCorridors.Count > 0)
                    mainBindingSource.Add(new AlignmentDataBinding(alignment));
                else
                    otherBindingSource.Add(new AlignmentDataBinding(alignment));
            }

            // Columns are generated from the public properties of AlignmentDataBinding.
            m_mainGridView.AutoGenerateColumns = true;
            m_mainGridView.DataSource = mainBindingSource;

            m_otherGridView.AutoGenerateColumns = true;
            m_otherGridView.DataSource = otherBindingSource;
        }

        #endregion

        #region Protected fields

        // Visual members
        protected DataGridView m_mainGridView;
        /// <summary>
        /// Both grids are created in the constructor, so they exist before any activate, dirty or
        /// apply call.
        /// </summary>
        protected DataGridView m_otherGridView;

        #endregion
    }
}
