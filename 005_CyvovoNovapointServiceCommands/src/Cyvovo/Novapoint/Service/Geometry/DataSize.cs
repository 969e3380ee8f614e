/*
 * Computes how many bytes each value takes in the project's binary format, so a stream can be
 * sized before encoding. Strings and collections carry a 4-byte length or count prefix, and
 * fixed-size numbers return their width. Nested lists, geometries and composite records add up
 * their parts by calling the simpler overloads. Overloads without an encoding assume UTF-16
 * (Encoding.Unicode), which is also what the binary stream's default string writes use.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Cyvovo.Novapoint.Service.Commands;

namespace Cyvovo.Novapoint.Service.Geometry
{
    static class DataSize
    {
        /// <summary>
        /// A null or empty string costs only its 4-byte length prefix; otherwise the encoded byte
        /// count is added, so "abc" in UTF-16 gives 6 + 4 = 10.
        /// </summary>
        public static int SizeOf(String str, Encoding encoding)
        {
            if (string.IsNullOrEmpty(str))
            {
                return 4;
            }
            return encoding.GetBytes(str).Length + 4;
        }
        
        public static int SizeOf(String str)
        {
            return SizeOf(str, Encoding.Unicode);
        }

        public static int SizeOf(Int32 val)
        {
            return 4;
        }

        public static int SizeOf(Int64 val)
        {
            return 8;
        }

        public static int SizeOf(UInt32 val)
        {
            return 4;
        }
   
        public static int SizeOf(Double val)
        {
            return 8;
        }

        /// <summary>
        /// One byte, the width BitConverter gives a bool.
        /// </summary>
        public static int SizeOf(bool val)
        {
            return 1;
        }

        /// <summary>
        /// A 4-byte count plus 8 bytes per element; three doubles give 4 + 24 = 28.
        /// </summary>
        public static int SizeOf(List<Double> val)
        {
            return 4 + 8*val.Count;
        }

        public static int SizeOf(List<float> val)
        {
            return 4 + 4*val.Count;
        }

        public static int SizeOf(List<uint> val)
        {
            return 4 + 4*val.Count;
        }

        /// <summary>
        /// A 4-byte count plus each key and value sized as a string; a null list counts as the
        /// prefix alone. One pair ("a", "bc") in UTF-16 gives 4 + (4 + 2) + (4 + 4) = 18.
        /// </summary>
        public static int SizeOf(List<KeyValuePair<String, String>> val, Encoding encoding)
        {
            int total = 4;
            if (val != null)
            {
                foreach (KeyValuePair<String, String> pair in val)
                {
                    total += SizeOf(pair.Key, encoding) + SizeOf(pair.Value, encoding);
                }
            }
            return total;
        }

        public static int SizeOf(List<KeyValuePair<String, String>> val)
        {
            return SizeOf(val, Encoding.Unicode);
        }

        public static int SizeOf(List<List<KeyValuePair<String, String>>> val, Encoding encoding)
        {
            int total = 4;
            if (val != null)
            {
                foreach (List<KeyValuePair<String, String>> l in val)
                {
                    total += SizeOf(l, encoding);
                }
            }
            return total;
        }

        public static int SizeOf(List<List<KeyValuePair<String, String>>> val)
        {
            return SizeOf(val, Encoding.Unicode);
        }

        /// <summary>
        /// A null geometry is sized as 4 bytes; otherwise the geometry reports its own stream size.
        /// </summary>
        public static int SizeOf(Geometry g)
        {
            if (g != null)
            {
                return g.StreamSize;
            }
            return 4;
        }

        public static int SizeOf(List<String> val, Encoding encoding)
        {
            int total = 4;
            foreach (string s in val)
            {
                total += SizeOf(s, encoding);
            }
            return total;
        }

        public static int SizeOf(List<String> val)
        {
            return SizeOf(val, Encoding.Unicode);
        }

        public static int SizeOf<T>(List<T> val) where T : Geometry
        {
            int total = 4;
            foreach (T g in val)
            {
                total += g.StreamSize;
            }
            return total;
        }

        public static int SizeOf(List<NDAPI_ExtrusionSolid.ShellSection> val)
        {
            int total = 4;
            foreach (NDAPI_ExtrusionSolid.ShellSection shell in val)
            {
                // Each shell adds two unsigned and two signed 32-bit fields, 16 bytes, plus its
                // reference directions and reference location sized by the matching overloads.
                total += 2 * sizeof(UInt32)
                    + 2 * sizeof(Int32)
                    + DataSize.SizeOf(shell.RefDirections)
                    + DataSize.SizeOf((Geometry)shell.RefLocation);
            }
            return total;
        }

        public static int SizeOf(List<PolylineVertex> val)
        {
            int total = 4;
            foreach (PolylineVertex v in val)
            {
                // Each vertex is six doubles, 48 bytes, so two vertices give 4 + 96 = 100.
                total += 6 * sizeof(Double);
            }
            return total;
        }

        public static int SizeOf(ExtrusionInfo val)
        {
            // Five doubles and one unsigned 32-bit value give 44 bytes, with no count prefix.
            return sizeof(Double) * 5 + sizeof(UInt32);
        }

    }

}
