// Stand-in for the host program's side of COM: the host hands its own objects (alignments, projects,
// property bags, layers) to plug-ins as COM objects, which plug-ins release with Marshal.ReleaseComObject.
// Here the host's objects are managed, so each is handed out behind a COM interface pointer of its own
// (a copy of the runtime's callable-wrapper entry with its own QueryInterface, AddRef and Release), which
// the runtime does not recognise as one of its own wrappers and so wraps in a runtime-callable wrapper, as
// for a native object. The host keeps the objects it hands out for the life of the process, so these
// pointers are not reference-counted.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace HostInterop
{
    public static unsafe class HostComObject
    {
        private delegate int QueryInterfaceFn(IntPtr self, ref Guid iid, out IntPtr ppv);
        private delegate uint CountFn(IntPtr self);

        private static readonly QueryInterfaceFn s_queryInterface = QueryInterface;
        private static readonly IntPtr s_queryInterfacePtr = Marshal.GetFunctionPointerForDelegate(s_queryInterface);
        private static readonly CountFn s_count = self => 1;
        private static readonly IntPtr s_countPtr = Marshal.GetFunctionPointerForDelegate(s_count);
        private static readonly Dictionary<IntPtr, IntPtr> s_vtables = new Dictionary<IntPtr, IntPtr>();
        private static readonly Dictionary<IntPtr, Type> s_owners = new Dictionary<IntPtr, Type>();

        /// <summary>The host object as a COM object (a runtime-callable wrapper).</summary>
        public static object Wrap(object hostObject)
        {
            // The reference taken here is never released: it keeps the object alive.
            IntPtr unknown = Marshal.GetIUnknownForObject(hostObject);
            return Marshal.GetObjectForIUnknown(Entry(unknown, hostObject.GetType(), 3));
        }

        /// <summary>
        /// Copy of a wrapper entry {vtable, owner} whose vtable has that many slots: the same methods, but
        /// this QueryInterface and no reference counting.
        /// </summary>
        private static IntPtr Entry(IntPtr runtimeEntry, Type owner, int slots)
        {
            IntPtr vtable = *(IntPtr*)runtimeEntry;
            IntPtr copy;
            lock (s_vtables)
            {
                if (!s_vtables.TryGetValue(vtable, out copy))
                {
                    // The block starts with the runtime's vtable, so QueryInterface can find the original.
                    IntPtr block = Marshal.AllocHGlobal((slots + 1) * IntPtr.Size);
                    *(IntPtr*)block = vtable;
                    copy = block + IntPtr.Size;
                    for (int i = 0; i < slots; i++)
                        ((IntPtr*)copy)[i] = ((IntPtr*)vtable)[i];
                    ((IntPtr*)copy)[0] = s_queryInterfacePtr;
                    ((IntPtr*)copy)[1] = s_countPtr;
                    ((IntPtr*)copy)[2] = s_countPtr;
                    s_vtables.Add(vtable, copy);
                }
            }
            IntPtr entry = Marshal.AllocHGlobal(2 * IntPtr.Size);
            ((IntPtr*)entry)[0] = copy;
            ((IntPtr*)entry)[1] = ((IntPtr*)runtimeEntry)[1];
            lock (s_vtables)
                s_owners[entry] = owner;
            return entry;
        }

        private static int QueryInterface(IntPtr self, ref Guid iid, out IntPtr ppv)
        {
            IntPtr runtimeVtable = *((IntPtr*)(*(IntPtr*)self) - 1);
            QueryInterfaceFn original = (QueryInterfaceFn)Marshal.GetDelegateForFunctionPointer(*(IntPtr*)runtimeVtable, typeof(QueryInterfaceFn));
            IntPtr found;
            int hr = original(self, ref iid, out found);
            Type owner;
            lock (s_vtables)
                owner = s_owners[self];
            ppv = hr == 0 ? Entry(found, owner, Slots(owner, iid)) : IntPtr.Zero;
            return hr;
        }

        /// <summary>IUnknown's three slots, IDispatch's four more unless the interface is IUnknown-based, then its own methods.</summary>
        private static int Slots(Type owner, Guid iid)
        {
            foreach (Type i in owner.GetInterfaces())
            {
                if (i.GUID != iid)
                    continue;
                var kind = (InterfaceTypeAttribute)Attribute.GetCustomAttribute(i, typeof(InterfaceTypeAttribute));
                return (kind != null && kind.Value == ComInterfaceType.InterfaceIsIUnknown ? 3 : 7) + i.GetMethods().Length;
            }
            return iid == new Guid("00020400-0000-0000-C000-000000000046") ? 7 : 3;
        }
    }
}
