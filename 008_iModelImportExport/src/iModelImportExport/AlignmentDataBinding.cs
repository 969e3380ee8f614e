/*
 * Presents one alignment's import choice as an editable binding that stages the choice locally and
 * writes it back to the alignment only when Apply is called. The constructor seeds the staged
 * value from the alignment's ToImport. The Import setter stages a new value and marks the binding
 * dirty, and Apply copies it across and clears that mark.
 */
using System.Runtime.InteropServices;

namespace iModelImportExport
{
    [ComVisible(false)]
    public class AlignmentDataBinding
    {
        private IModelAlignment m_alignment;
        private bool m_dirty;
        private bool m_import = true;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="alignment">The alignment this binding will be created for.</param>
        internal AlignmentDataBinding(IModelAlignment alignment)
        {
            m_alignment = alignment;
            m_import = alignment.ToImport;
        }

        /// <summary>
        /// Specifies whether this alignment should be imported.
        /// </summary>
        [LocalisedDisplayName("AlignmentDataBinding_Import")]
        public bool Import
        {
            get
            {
                // An alignment with errors reads as not imported, whatever value is staged.
                return m_import && !m_alignment.HasErrors;
            }

            set
            {
                // Only switching import on is refused for an alignment with errors, and the
                // refusal carries its error message. Switching it off is always accepted.
                if (value == true && m_alignment.HasErrors)
                {
                    throw new UnsupportedDataException(m_alignment.ErrorMessage);
                }

                m_dirty = true;
                m_import = value;
            }
        }

        /// <summary>
        /// The alignment name.
        /// </summary>
        [LocalisedDisplayName("AlignmentDataBinding_AlignmentName")]
        public string Name
        {
            get
            {
                return m_alignment.Name;
            }
        }

        public bool IsDirty()
        {
            return m_dirty;
        }

        public bool Apply()
        {
            try
            {
                // A clean binding returns true without touching the alignment. If assigning
                // ToImport throws, false is returned and the dirty mark stays set, so a later
                // Apply tries again.
                if (m_dirty)
                {
                    m_alignment.ToImport = m_import;
                    m_dirty = false;
                }
            }
            catch
            {
                return false;
            }

            return true;
        }
    }
}
