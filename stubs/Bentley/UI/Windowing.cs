// Stand-in for the CAD platform framework's docking window manager (Bentley.Windowing) and its extended
// parameter bags (Bentley.Collections): a form's panels docked at its edges, with a saved-layout file.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Bentley.Windowing
{
    public enum DockLocation
    {
        Left,
        Right,
        Top,
        Bottom,
        Floating,
    }

    /// <summary>A docked panel: a caption over the control it holds.</summary>
    public class WindowContent : Panel
    {
        internal WindowContent(string id, Control content, string title)
        {
            Id = id;
            Content = content;
            Caption = new Label { Text = title, Dock = DockStyle.Top, Height = 18, BackColor = SystemColors.ActiveCaption, ForeColor = SystemColors.ActiveCaptionText };
            content.Dock = DockStyle.Fill;
            Controls.Add(content);
            Controls.Add(Caption);
        }

        public string Id { get; private set; }
        public Control Content { get; private set; }
        public Label Caption { get; private set; }
        public bool Undockable { get; set; } = true;
        public bool Closeable { get; set; } = true;
    }

    public class WindowManager : IDisposable
    {
        private static readonly Dictionary<Form, WindowManager> s_managers = new Dictionary<Form, WindowManager>();
        private readonly Form m_form;
        private readonly List<WindowContent> m_contents = new List<WindowContent>();

        private WindowManager(Form form) { m_form = form; }

        public static WindowManager Get(Form form)
        {
            WindowManager m;
            if (!s_managers.TryGetValue(form, out m))
                s_managers.Add(form, m = new WindowManager(form));
            return m;
        }

        public IList<WindowContent> Contents { get { return m_contents.AsReadOnly(); } }

        /// <summary>Docks the control (a form becomes a child control) at that edge of the managed form.</summary>
        public WindowContent DockPanel(Control control, string id, string title, DockLocation location)
        {
            if (control is Form f)
            {
                f.TopLevel = false;
                f.FormBorderStyle = FormBorderStyle.None;
                f.Visible = true;
            }
            WindowContent content = new WindowContent(id, control, title);
            switch (location)
            {
                case DockLocation.Left: content.Dock = DockStyle.Left; content.Width = 250; break;
                case DockLocation.Right: content.Dock = DockStyle.Right; content.Width = 250; break;
                case DockLocation.Top: content.Dock = DockStyle.Top; content.Height = 150; break;
                case DockLocation.Bottom: content.Dock = DockStyle.Bottom; content.Height = 150; break;
                default: content.Dock = DockStyle.Fill; break;
            }
            m_form.Controls.Add(content);
            // Docked last, so the form's own docked controls (its menu) keep their edges.
            m_form.Controls.SetChildIndex(content, 0);
            m_contents.Add(content);
            return content;
        }

        /// <summary>Applies panel sizes from a layout file: &lt;Layout&gt;&lt;Panel id= width= height= /&gt;&lt;/Layout&gt;.</summary>
        public void LoadLayoutFromFile(string path)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(path);
            foreach (XmlElement p in doc.GetElementsByTagName("Panel"))
            {
                WindowContent c = m_contents.Find(x => x.Id == p.GetAttribute("id"));
                if (c == null) continue;
                if (p.HasAttribute("width")) c.Width = int.Parse(p.GetAttribute("width"));
                if (p.HasAttribute("height")) c.Height = int.Parse(p.GetAttribute("height"));
            }
        }

        public void Dispose()
        {
            s_managers.Remove(m_form);
        }
    }
}

namespace Bentley.Collections
{
    public interface IExtendedParameters
    {
        bool TryGetValue(Type key, out object value);
        void SetValue(Type key, object value);
    }

    public class ExtendedParameters : IExtendedParameters
    {
        private readonly Dictionary<Type, object> m_values = new Dictionary<Type, object>();

        public static IExtendedParameters Create() { return new ExtendedParameters(); }

        public bool TryGetValue(Type key, out object value) { return m_values.TryGetValue(key, out value); }

        public void SetValue(Type key, object value) { m_values[key] = value; }
    }

    /// <summary>Something that carries extended parameters (a repository connection, for one).</summary>
    public interface IExtendedParametersHolder
    {
        IExtendedParameters ExtendedParameters { get; }
    }

    /// <summary>Reads and writes the value of type <typeparamref name="TValue"/> stored in a bag under the accessor type.</summary>
    public class NamedValueAccessor<TAccessor, TValue> where TValue : class
    {
        public static bool TryGetFrom(object source, out TValue value)
        {
            value = null;
            IExtendedParameters bag = source as IExtendedParameters ?? (source as IExtendedParametersHolder)?.ExtendedParameters;
            object found;
            if (bag == null || !bag.TryGetValue(typeof(TAccessor), out found))
                return false;
            value = found as TValue;
            return value != null;
        }

        public static void SetIn(IExtendedParameters parameters, TValue value)
        {
            parameters.SetValue(typeof(TAccessor), value);
        }
    }
}
