// Stands in for the CAD platform's managed API (Bentley.DgnPlatformNET) as the text-editor/view UI (003) uses it:
// models wrapping a native model pointer, element agendas (wrapping a native one), colours and the managed viewport.
using System;
using System.Collections.Generic;

namespace Bentley.DgnPlatformNET
{
    /// <summary>A model or a reference to one.</summary>
    public class DgnModelRef
    {
        public bool Is3d { get; protected set; }
    }

    /// <summary>A model, wrapping the host's native model.</summary>
    public partial class DgnModel : DgnModelRef
    {
        private readonly IntPtr m_nativeModel;

        public DgnModel (IntPtr nativeModel, bool is3d)
        {
            m_nativeModel = nativeModel;
            Is3d = is3d;
        }

        public IntPtr GetDgnModelP ()
        {
            return m_nativeModel;
        }
    }

    /// <summary>The managed face of a view.</summary>
    public class Viewport
    {
    }

    /// <summary>An ordered set of elements to act on, wrapping the host's native agenda when the host made it.</summary>
    public class ElementAgenda
    {
        private readonly List<Elements.Element> m_elements = new List<Elements.Element> ();
        private readonly IntPtr m_nativeAgenda;

        public ElementAgenda ()
        {
        }

        public ElementAgenda (IntPtr nativeAgenda)
        {
            m_nativeAgenda = nativeAgenda;
        }

        public IntPtr GetElementAgendaP ()
        {
            return m_nativeAgenda;
        }

        public void Insert (Elements.Element element)
        {
            m_elements.Add (element);
        }

        public bool IsEmpty { get { return 0 == m_elements.Count; } }

        public Elements.Element GetFirst ()
        {
            return 0 == m_elements.Count ? null : m_elements[0];
        }
    }

    /// <summary>A colour by its red, green and blue parts.</summary>
    public sealed class DgnColor
    {
        private DgnColor (byte red, byte green, byte blue)
        {
            Red = red;
            Green = green;
            Blue = blue;
        }

        public byte Red { get; }
        public byte Green { get; }
        public byte Blue { get; }

        public static DgnColor CreateRGBColor (byte red, byte green, byte blue)
        {
            return new DgnColor (red, green, blue);
        }
    }
}
