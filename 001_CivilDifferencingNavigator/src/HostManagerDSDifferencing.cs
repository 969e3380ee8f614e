/*
 * Supplies differencing-control behaviour for the DesignSync host: which selection options are on,
 * how objects are labelled, and how property values become display text or tree-view XML. For
 * display text, a formatter key is looked up from the property's access string and the native
 * value goes to MyFormattingProvidersManager.FormatValue; if no key is found, the base
 * implementation is used. Tree-view content is built as an XmlDocument by trying primitive arrays,
 * StationEquation struct arrays and geometry, in that order. Options and settings are fixed in the
 * constructor; the component view handler is the only state that can change afterwards.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Bentley.ECObjects.Schema;
using Bentley.ECObjects.Instance;
using Bentley.DesignSync.Interfaces;

namespace CivilDifferencingNavigator
{
    class HostManagerDSDifferencing : IHostAppDifferencingControl
    {
        /// <summary>
        /// The three flags and the settings object are stored as given. The matching query
        /// overrides return them unchanged.
        /// </summary>
        public HostManagerDSDifferencing(bool allowObjectsSelectionFlag, bool allowPropertiesSelectionFlag,
            bool alwaysRejectOptionEnabled, IApplicationSettings<string, object> applicationSettings)
        {
            m_allowObjectsSelection = allowObjectsSelectionFlag;
            m_allowPropertiesSelection = allowPropertiesSelectionFlag;
            m_alwaysRejectOptionEnabled = alwaysRejectOptionEnabled;
            m_appSettings = applicationSettings;
        }

        public override IComponentViewHandler GetComponentViewHandler()
        {
            return m_viewHandler;
        }

        public override void SetComponentViewHandler(IComponentViewHandler viewHandler)
        {
            m_viewHandler = viewHandler;
        }

        public override bool AlwaysRejectOptionEnabled()
        {
            return m_alwaysRejectOptionEnabled;
        }

        public override bool AllowObjectsSelection()
        {
            return m_allowObjectsSelection;
        }

        public override bool AllowPropertiesSelection()
        {
            return m_allowPropertiesSelection;
        }

        public override DifferencingControlDisplayOptions GetDisplayOptions()
        {
            return m_diffControlDisplayOptions;
        }

        public override IApplicationSettings<string, object> Settings
        {
            get
            {
                return m_appSettings;
            }
        }

        /// <summary>
        /// invalidInstancesForDisplay is always an empty list and the result is always true. The
        /// only work done is ProcessObjectSelectionStatus on a SelectionProcessing built over the
        /// source set.
        /// </summary>
        public override bool ValidateSelections(ISourceObjectSet sourceObjectSet, IObjectStatusCollection objectStatusCollection, 
                                                out IList<IECInstance> invalidInstancesForDisplay)
        {
            bool isValid = true;
            invalidInstancesForDisplay = new List<IECInstance>();
            SelectionProcessing selectionProcessor = new SelectionProcessing(sourceObjectSet);
            selectionProcessor.ProcessObjectSelectionStatus(objectStatusCollection);

            return isValid;
        }

        public override string GetObjectLabel(IECInstance ecInstance)
        {
            // provides label for object(s), if it's available
            if (ecInstance.ClassDefinition["Name"] != null && ecInstance["Name"].TryGetStringValue(out string name))
            {
                if (System.String.IsNullOrEmpty(name))
                {
                    return "---";
                }
                else
                {
                    return name;
                }
            }

            return "---";
        }

        public override string GetPropertyObjectValue(IECPropertyValue propValue)
        {
            if (propValue == null)
            {
                return string.Empty;
            }

            // Get ID of the formatter that should be used depending on property/class type
            string formatterID = GetFormatterID(propValue);

            if (!string.IsNullOrEmpty(formatterID))
            {
                return MyFormattingProvidersManager.FormatValue(formatterID, propValue.NativeValue);
            }

            return base.GetPropertyObjectValue(propValue);
        }

        // This method return property objects that has to be displayed in the TreeView.
        public override bool DisplayPropertyObjectInTreeView(IECPropertyValue propValue)
        {
            // Display the property value in the tree view control if this returns true.
            if (propValue == null)
            {
                return false;
            }
            // A geometry property counts as displayable only if reading GeometryValue does not
            // throw. If it throws, the exception is swallowed and the struct-array check below
            // still runs.
            if (propValue is IECGeometryPropertyValueProvider)
            {
                try
                {
                    object geom = (propValue as IECGeometryPropertyValueProvider).GeometryValue;
                    return true;
                }
                catch
                {
                }
            }

            if (propValue is ECStructArrayValue)
            {
                return true;
            }
            // Every other value, including null-free primitive arrays, gives false here.
            return false;
        }

        public override XmlDocument GetPropertyObjectTreeViewContent (IECPropertyValue propValue)
        {
            if (propValue == null)
            {
                return null;
            }

            XmlDocument xmlDoc = null;
            // The builders are tried in order, and the first one that returns a document wins.
            // Each returns null when the value is not its kind, so null at the end means no
            // builder applied.
            try
            {
                xmlDoc = TryGetTreeViewContentForPrimitiveArray(propValue);
                if (xmlDoc != null)
                {
                    return xmlDoc;
                }

                xmlDoc = TryGetTreeViewContentForCustomKeyValuePair(propValue);
                if (xmlDoc != null)
                {
                   return xmlDoc;
                }

                // Build generic Xml for any Geometry
                xmlDoc = TryGetTreeViewContentForIGeometry(propValue);
                if (xmlDoc != null)
                {
                    return xmlDoc;
                }
            }
            catch (Exception e)
            {
                // The failure is shown through ECHelper.ShowDebugMessage and then rethrown, so
                // callers still see the exception.
                string msg = "Exception in GetPropertyObjectTreeViewContent. " + e.Message;
                ECHelper.ShowDebugMessage(true, false, msg);
                throw e;
            }

            return null;
        }

        /// <summary>
        /// Builds XML only for arrays whose element type is a class named StationEquation. For an
        /// element at index 0 with member EquivalentStation, it adds a child with displayLabel
        /// "EquivalentStation [0]". The child's text is the value formatted as a station. Member
        /// names not known to GetFormatterID keep their plain StringValue.
        /// </summary>
        private static XmlDocument TryGetTreeViewContentForCustomKeyValuePair(IECPropertyValue propValue)
        {
            if (!(propValue is IECArrayValue ecArray))
            {
                return null;
            }
            IECArrayType ecArrayType = (IECArrayType)ecArray.Type;
            IECClass arrayElementClass = ecArrayType.ElementType as IECClass;
            // Primitive arrays have no IECClass element type, so they end here with null. Struct
            // arrays of other classes are refused by IsSupportedArrayType.
            if (arrayElementClass == null || !IsSupportedArrayType(arrayElementClass.Name))
            {
                return null;
            }

            XmlDocument xmlDoc = CreateDocument();
            XmlElement rootElement = xmlDoc.CreateElement(propValue.AccessString);
            xmlDoc.AppendChild(rootElement);

            IECStructArrayValue val = (IECStructArrayValue)propValue;
            int arraySize = val.Count;
            for (int i = 0; i < arraySize; i++)
            {
                IECStructValue structValue = (IECStructValue)val[i];
                foreach (IECProperty structMember in structValue.ClassDefinition)
                {
                    // SyncId members are shown only when Program.DEBUG_MODE is set.
                    if (structMember.Name.Equals("SyncId") && !Program.DEBUG_MODE)
                    {
                        continue;
                    }

                    // The element name comes from the struct's access string, encoded with
                    // XmlConvert.EncodeName so characters not allowed in XML names do not make
                    // CreateElement throw. The index and member name go only into the displayLabel
                    // attribute.
                    string xmlSafeName = XmlConvert.EncodeName(structValue.AccessString);
                    XmlElement valueElement = xmlDoc.CreateElement(xmlSafeName);
                    string keyValueLabel = structMember.Name + " [" + i.ToString() + "]";
                    XmlAttribute attrib = xmlDoc.CreateAttribute("displayLabel");
                    attrib.Value = keyValueLabel;

                    string strKeyOrValue = structValue[structMember.Name].StringValue;
                    string formatID = GetFormatterID(structMember.Name);
                    if (!string.IsNullOrEmpty(formatID))
                    {
                        strKeyOrValue = MyFormattingProvidersManager.FormatValue(formatID, structValue[structMember.Name].NativeValue);
                    }

                    XmlText textNode = xmlDoc.CreateTextNode(strKeyOrValue);
                    valueElement.AppendChild(textNode);
                    valueElement.Attributes.Append(attrib);
                    rootElement.AppendChild(valueElement);

                }
            }
            return xmlDoc;
        }

        /// <summary>
        /// Builds one child per entry of a primitive array from its user-facing value string. It
        /// returns null when the value is not a primitive array or its string is empty. With
        /// entries "1.5" and "2.0" and unit "m", the children are labelled "civil 0" and "civil 1"
        /// with text "1.5 m" and "2.0 m".
        /// </summary>
        private static XmlDocument TryGetTreeViewContentForPrimitiveArray(IECPropertyValue propValue)
        {
            if (!ECTypeHelper.IsPrimitiveArray(propValue.Type))
            {
                return null;
            }

            string userValueString = ECHelper.GetUserValueString(propValue);
            if (String.IsNullOrEmpty(userValueString))
            {
                return null;
            }
            string[] arrayUserValueString = ECHelper.SplitArrayUserValueString(userValueString);            
            string userUnit = ECHelper.GetUserUnit(propValue.Property);

            XmlDocument xmlDoc = CreateDocument();
            XmlElement rootElement = xmlDoc.CreateElement(propValue.AccessString);
            xmlDoc.AppendChild(rootElement);

            string xmlElementName = "civil";
            for (int i = 0; i < arrayUserValueString.Length; i++)
            {
                // The unit is added after a space only when ECHelper.GetUserUnit gives a non-empty
                // unit; otherwise the raw entry text is used.
                string value = (String.IsNullOrEmpty(userUnit)) ? arrayUserValueString[i] : String.Format("{0} {1}", arrayUserValueString[i], userUnit);
                string valueLabel = xmlElementName + " " + i.ToString();
                
                XmlElement valueElement = xmlDoc.CreateElement(xmlElementName);
                XmlAttribute attrib = xmlDoc.CreateAttribute("displayLabel");
                attrib.Value = valueLabel;

                XmlText textNode = xmlDoc.CreateTextNode(value);
                valueElement.AppendChild(textNode);
                valueElement.Attributes.Append(attrib);
                rootElement.AppendChild(valueElement);
            }
            return xmlDoc;
        }

        private static XmlDocument TryGetTreeViewContentForIGeometry(IECPropertyValue propValue)
        {
            if (!(propValue is IECGeometryPropertyValueProvider geoPropValueProvider))
            {
                return null;
            }
            XmlDocument xmlDoc = CreateDocument();
            XmlElement rootElement = xmlDoc.CreateElement(propValue.AccessString);
            xmlDoc.AppendChild(rootElement);

            // The owning instance's class name is passed along with the geometry.
            // GeometryTreeViewContentProvider fills rootElement in place.
            string className = ((Bentley.ECObjects.IECNamed)propValue.Instance.ClassDefinition).Name;
            GeometryTreeViewContentProvider.GetTreeViewContent(geoPropValueProvider.GeometryValue, xmlDoc, rootElement, className);
            return xmlDoc;
        }

        /// <summary>
        /// Returns a document that holds only an XML declaration for version 1.0 and utf-8. Callers
        /// append their root element after it.
        /// </summary>
        internal static XmlDocument CreateDocument()
        {
            XmlDocument xmlDoc = new XmlDocument();
            XmlDeclaration xmlDeclaration = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", null);
            // On a new document DocumentElement is null, and InsertBefore with a null reference
            // node appends. The declaration therefore becomes the first node, ahead of the root
            // that callers append later.
            xmlDoc.InsertBefore(xmlDeclaration, xmlDoc.DocumentElement);
            return xmlDoc;
        }

        private static bool IsSupportedArrayType(string className)
        {
            // The comparison is exact and case-sensitive, so StationEquation is the only
            // struct-array class that gets key/value tree content.
            if (className.Equals("StationEquation"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Maps a property name to a formatter key. DistanceAlong and MaximumInterval use distance
        /// formatting; StartStation, StopStation and EquivalentStation use station formatting. Any
        /// other name gives an empty string, which callers read as "no special formatting".
        /// </summary>
        private static string GetFormatterID(string propertyName)
        {
            switch (propertyName)
            {
                case "DistanceAlong":
                case "MaximumInterval":
                    return ECDistanceTypeConverter.FormatGuid;
                case "StartStation":
                case "StopStation":
                case "EquivalentStation":
                    return ECStationTypeConverter.FormatGuid;
                default:
                    return string.Empty;
            }
        }

        private static string GetFormatterID(IECPropertyValue propValue)
        {
            // A null value or an empty access string gives no formatter, so GetPropertyObjectValue
            // falls back to base formatting.
            if (propValue == null || string.IsNullOrEmpty(propValue.AccessString))
            {
                return string.Empty;
            }
            return GetFormatterID(propValue.AccessString);
        }

        private IComponentViewHandler m_viewHandler;
        bool m_allowObjectsSelection;        
        bool m_allowPropertiesSelection;
        bool m_alwaysRejectOptionEnabled;

        /// <summary>
        /// The flags are combined with bitwise OR, so the merge-property button and both
        /// property-filter checkboxes are all enabled. GetDisplayOptions returns this fixed value.
        /// </summary>
        private DifferencingControlDisplayOptions m_diffControlDisplayOptions = DifferencingControlDisplayOptions.DisplayMergePropertyButton
                                                                      | DifferencingControlDisplayOptions.DisplayOnlyDifferentPropertiesCheckBox
                                                                      | DifferencingControlDisplayOptions.DisplayOtherPropertiesCheckBox;

        private const string KeyProperty = "Key";
        private const string ValueProperty = "Value";
        private IApplicationSettings<string, object> m_appSettings;
    }
}
