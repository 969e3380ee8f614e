using System;
using System.Windows.Forms;
using Bentley.ECObjects.Instance;
using Bentley.ECObjects.Schema;
using Bentley.GeometryNET;

namespace Bentley.Markup
{
    /// <summary>
    /// The properties of one markup for the host's edit form: a row per property of the markup's
    /// data instance, with its value. The values the list edits in place as text can be edited
    /// here too unless the markup is read-only; a change is written to the instance and handed to
    /// the controller's UpdateData, as the list's in-place editors do.
    /// </summary>
    public class MarkupEditControl : UserControl
    {
        private IMarkupManagerController m_controller;
        private IECInstance m_markup;
        private DataGridView m_grid = new DataGridView();

        public MarkupEditControl(string fileName, string markupName, bool editingAllowedOnActive, bool readOnly, IMarkupEditFormController controller)
        {
            FileName = fileName;
            MarkupName = markupName;
            // The core control hands over its own controller; the markup is the instance its list
            // reads from that controller.
            m_controller = (IMarkupManagerController)controller;
            m_markup = m_controller.GetMarkupInstances().Find(m => fileName == MarkupDataInstanceHelper.GetStringECValue(m, MarkupECClassHelper.Property_New_FileName)
                                                               && markupName == MarkupDataInstanceHelper.GetStringECValue(m, MarkupECClassHelper.Property_Name));
            // The name is changed by renaming and the description only where editing is allowed
            // on the active file, as in the list.
            string[] editable = { editingAllowedOnActive ? MarkupECClassHelper.Property_Description : null, MarkupECClassHelper.Property_Status,
                                  MarkupECClassHelper.Property_Priority, MarkupECClassHelper.Property_AssignedTo, MarkupECClassHelper.Property_Ext_ReviewedBy,
                                  MarkupECClassHelper.Property_ApprovedBy, MarkupECClassHelper.Property_Ext_Template, MarkupECClassHelper.Property_Ext_User1,
                                  MarkupECClassHelper.Property_Ext_User2, MarkupECClassHelper.Property_Ext_User3, MarkupECClassHelper.Property_Ext_User4 };

            m_grid.Dock = DockStyle.Fill;
            m_grid.AllowUserToAddRows = false;
            m_grid.AllowUserToDeleteRows = false;
            m_grid.RowHeadersVisible = false;
            m_grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            m_grid.Columns.Add("Property", "Property");
            m_grid.Columns.Add("Value", "Value");
            m_grid.Columns[0].ReadOnly = true;
            foreach (IECProperty property in m_markup.ClassDefinition.Properties)
            {
                object value = m_markup[property.Name].NativeValue;
                int row = m_grid.Rows.Add(property.Name, value is DPoint3d ? m_controller.GetStringForPoint((DPoint3d)value, fileName, markupName)
                                                                           : MarkupDataInstanceHelper.GetStringForDateECValue(m_markup, property.Name));
                m_grid.Rows[row].ReadOnly = readOnly || 0 > Array.IndexOf(editable, property.Name);
            }
            m_grid.CellValueChanged += new DataGridViewCellEventHandler(grid_CellValueChanged);
            Controls.Add(m_grid);
            Size = new System.Drawing.Size(360, 400);
        }

        public string FileName { get; private set; }
        public string MarkupName { get; private set; }

        private void grid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            DataGridViewRow row = m_grid.Rows[e.RowIndex];
            MarkupDataInstanceHelper.SetStringECValue(m_markup, (string)row.Cells[0].Value, Convert.ToString(row.Cells[1].Value));
            m_controller.UpdateData(FileName, MarkupName, m_markup);
        }
    }
}
