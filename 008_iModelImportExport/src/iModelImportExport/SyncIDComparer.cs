using System;
using System.Collections.Generic;
using Bentley.ECObjects.Instance;

namespace iModelImportExport
{
    /// <summary>
    /// Two instances are the same item when their sync ids are equal (ordinal, case-insensitive as GUID text).
    /// </summary>
    internal class SyncIDComparer : IEqualityComparer<IECInstance>
    {
        public bool Equals(IECInstance x, IECInstance y)
        {
            return string.Equals(SyncId(x), SyncId(y), StringComparison.OrdinalIgnoreCase);
        }

        public int GetHashCode(IECInstance obj)
        {
            string id = SyncId(obj);
            return id == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(id);
        }

        private static string SyncId(IECInstance instance)
        {
            IECPropertyValue value = instance[featureExporterImpl.SYNC_ID_FIELD_NAME];
            return value == null ? null : value.StringValue;
        }
    }
}
