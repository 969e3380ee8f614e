using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Bentley.Geometry.Common;

namespace iModelImportExport
{
    /// <summary>Bag of alignment related data.</summary>
    [ComVisible(false)]
    internal class AlignmentData
    {
        #region Public members

        // Identity members

        [LocalisedDisplayName("AlignmentDataBinding_AlignmentName")]
        public string Name { get; set; }                        // the alignment name
        [Browsable(false)]
        public string StationingString { get; set; }            // for sorting based on project registration plane

        // Export members

        [Browsable(false)]
        [LocalisedDisplayName("AlignmentDataExport_HorizontalSyncID")]
        public string EffectiveHorizSyncID
        {
            get
            {
                // Generating new IDs takes priority, then reusing the parent's, otherwise the
                // alignment's own ID; an empty string means no ID is supplied.
                if (GenerateNewSync)
                    return String.Empty;
                else if (UseParentSync)
                    return ParentHorizSyncID;
                else
                    return HorizSyncID;
            }
        }

        [Browsable(false)]
        [LocalisedDisplayName("AlignmentDataExport_VerticalSyncID")]
        public string EffectiveVertSyncID
        {
            get
            {
                if (GenerateNewSync)
                    return String.Empty;
                else if (UseParentSync)
                    return ParentVertSyncID;
                else
                    return VertSyncID;
            }
        }

        [Browsable(false)]
        public string EffectiveCombinedSyncID
        {
            get
            {
                if (GenerateNewSync)
                    return String.Empty;

                // Joins the two effective IDs with an underscore, e.g. horizontal "A" and vertical
                // "B" give "A_B"; if either is null that side is empty, as in "A_".
                return String.Format("{0}_{1}", EffectiveHorizSyncID, EffectiveVertSyncID);
            }
        }

        [Browsable(false)]
        public string HorizSyncID { get; set; }                 // the horizonatl sync ID
        [Browsable(false)]
        public string ParentHorizSyncID { get; set; }           // the horizonatl sync ID of the parent of the alignment (if any)
        [Browsable(false)]
        public IGeometry HorizGeom { get; set; }                // the geometry of the horizonatl alignment  

        [Browsable(false)]
        public string VertSyncID { get; set; }                  // the vertical sync ID
        [Browsable(false)]
        public string ParentVertSyncID { get; set; }            // the vertical sync ID of the parent of the alignment (if any)
        [Browsable(false)]
        public IGeometry VertGeom { get; set; }                 // the geometry of the vertical alignment

        // Export options
        [LocalisedDisplayName("AlignmentDataExport_UseParentSync")]
        public bool UseParentSync
        {
            get { return m_useParentSync; }
            set
            {
                // Reusing the parent's IDs is refused unless both the horizontal and vertical
                // parent IDs are present; turning the option off is always allowed.
                if (value && (String.IsNullOrEmpty(ParentHorizSyncID) || String.IsNullOrEmpty(ParentVertSyncID)))
                    throw new UnsupportedDataException(StringTable.IModelExport_AlignmentDoesntHaveParent);

                // Guid.Parse throws on a string that is not a GUID, so a malformed parent ID fails
                // here rather than with the missing-parent message; an all-zero GUID counts as
                // having no parent.
                if (value && (Guid.Parse(ParentHorizSyncID) == Guid.Empty || Guid.Parse(ParentVertSyncID) == Guid.Empty))
                    throw new UnsupportedDataException(StringTable.IModelExport_AlignmentDoesntHaveParent);

                m_useParentSync = value;

                // Reusing the parent's IDs and generating new ones are mutually exclusive, so
                // switching one on clears the other; switching one off leaves the other as it is.
                if (value)
                    m_generateNewSync = false;
            }
        }

        [Browsable(false)]
        [LocalisedDisplayName("AlignmentDataExport_GenerateNewSync")]
        public bool GenerateNewSync
        {
            get { return m_generateNewSync; }
            set
            {
                m_generateNewSync = value;

                // Clears the parent option directly through its field, so the parent-ID checks in
                // that setter are not run.
                if (value)
                    m_useParentSync = false;
            }
        }

        [LocalisedDisplayName("AlignmentDataExport_ExcludeAlignment")]
        public bool ExcludeAlignment { get; set; }

        // Miscellaneous
        [Browsable(false)]
        public bool HasBeenProcessed { get; set; }              // flag indicating whether the sync ID has been generated (for internal use in this page)

        #endregion

        #region Private data members

        private bool m_useParentSync;
        private bool m_generateNewSync;

        #endregion
    }
}
