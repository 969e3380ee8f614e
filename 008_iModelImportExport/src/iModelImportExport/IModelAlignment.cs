/*
 * Holds one alignment read from the iModel, with its profiles, corridors, stationing and import
 * state. FixName should run before Name is read; otherwise Name falls back to the instance's own
 * name. ParseGeometry turns the horizontal geometry into the hip list through the parent importer.
 * It then turns the vertical geometry of the active profile, or else the first alternate profile,
 * into the vip list. An UnsupportedDataException from either step records its message and turns
 * ToImport off for good.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bentley.Geometry.Common;
using Integrator5Lib;
using Bentley.ECObjects.Instance;

namespace iModelImportExport
{
    class IModelAlignment
    {
        public IECInstance instance;

        /// <summary>
        /// Horizontal elements built by the importer; null until ParseGeometry succeeds on the
        /// horizontal geometry.
        /// </summary>
        private EnumUnknownList<object> m_hips;
        /// <summary>
        /// Vertical elements; stays null if there is no profile or the horizontal step failed.
        /// </summary>
        private EnumUnknownList<object> m_vips;

        private bool m_import = true;
        private bool m_hasErrors = false;
        private string m_errorMessage;
        private string m_fixedName;

        public List<IModelProfile> AlternateProfiles = new List<IModelProfile>(); 
        public List<IModelCorridor> MainOfCorridors = new List<IModelCorridor>();

        public IModelAlignment (IECInstance inst)
        {
            instance = inst;
        }

        public IModelProfile ActiveProfile { get; set; }
        /// <summary>
        /// The counter is shared across alignments by ref, so unnamed ones are numbered in turn.
        /// The first gets the plain default name (count 1). The second gets "default(2)", the third
        /// "default(3)", and so on.
        /// </summary>
        public void FixName(ref int fixedCount)
        {
            if (string.IsNullOrEmpty(instance["Name"].StringValue))
            {
                fixedCount++;
                if (fixedCount < 2)
                {
                    m_fixedName = StringTable.IModelImport_DefaultAlignName;
                }
                else
                {
                    m_fixedName = string.Format("{0}({1})", StringTable.IModelImport_DefaultAlignName, fixedCount);
                }
            }
            else
            {
                m_fixedName = instance["Name"].StringValue;
            }
        }

        public void ParseGeometry(importerImpl parent)
        {
            IGeometry horizontalGeometry = instance["Geometry"].NativeValue as IGeometry;
            try
            {
                m_hips = parent.PopulateHorizontalAlignmentGeometry(horizontalGeometry);
            }
            catch (UnsupportedDataException e)
            {
                m_hasErrors = true;
                m_errorMessage = e.Message;
                // Returning here leaves m_vips null, so a failed horizontal geometry never gets a
                // vertical one.
                return;
            }

            IModelProfile profile = this.ActiveProfile;
            // With no active profile, the first alternate stands in; with neither, no vertical
            // geometry is parsed.
            if (profile == null && this.AlternateProfiles.Count > 0)
            {
                profile = this.AlternateProfiles.First();
            }

            if (profile != null)
            {
                IGeometry vertGeom = profile.instance["Geometry"].NativeValue as IGeometry;
                try
                {
                    m_vips = parent.PopulateVerticalAlignmentGeometry(vertGeom);
                }
                catch (UnsupportedDataException e)
                {
                    m_hasErrors = true;
                    m_errorMessage = e.Message;
                }
            }
        }

        public EnumUnknownList<Object> Hips { get { return m_hips; } }
        public EnumUnknownList<Object> Vips { get { return m_vips; } }

        public bool ToImport
        {
            // Any recorded error forces false, whatever was last set.
            get { return (m_import && !m_hasErrors); }
            set 
            {
                if (m_hasErrors)
                {
                    // Once errors exist, import cannot be switched back on; callers must check
                    // HasErrors before setting.
                    throw new InvalidOperationException();
                }

                m_import = value; 
            }
        }

        public bool HasErrors { get { return m_hasErrors; } }
        public string ErrorMessage { get { return m_errorMessage; } }

        public string Name
        {
            get { return m_fixedName ?? instance["Name"].StringValue; }
        }

        public IModelStationing Stationing { get; set; }

        public IModelAlignment Original { get; set; }
        public bool CorridorComponent { get; set; }
    }
}
