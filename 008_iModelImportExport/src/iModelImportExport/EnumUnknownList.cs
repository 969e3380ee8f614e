using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace iModelImportExport
{
    /// <summary>
    /// A list handed to the host as a COM enumerator. Items added after it was handed over are still
    /// enumerated, because the host holds this same list.
    /// </summary>
    [ComVisible(true)]
    public class EnumUnknownList<T> : List<T>, COMInterfaces.IEnumUnknown
    {
        private const int S_OK = 0;
        private const int S_FALSE = 1;

        private int m_position;

        public int Next(uint celt, object[] rgelt, out uint pceltFetched)
        {
            uint fetched = 0;
            while (fetched < celt && m_position < Count)
                rgelt[fetched++] = this[m_position++];

            pceltFetched = fetched;
            return fetched == celt ? S_OK : S_FALSE;
        }

        public int Skip(uint celt)
        {
            int left = Count - m_position;
            m_position += (int)System.Math.Min(celt, (uint)left);
            return celt <= left ? S_OK : S_FALSE;
        }

        public void Reset()
        {
            m_position = 0;
        }

        public void Clone(out COMInterfaces.IEnumUnknown ppenum)
        {
            var copy = new EnumUnknownList<T>();
            copy.AddRange(this);
            copy.m_position = m_position;
            ppenum = copy;
        }
    }
}
