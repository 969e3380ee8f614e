// Stands in for the platform's symbol selector (a WinForms control defined outside the text editor's assembly, as
// SymbolSelectorFactory in 003 says): its host contract, its base class and the control the factory creates.
using System;
using System.Globalization;
using System.Windows.Forms;
using Bentley.DgnPlatform;

namespace Bentley.DgnPlatform.TextEditor
{
    /// <summary>What the symbol selector asks of its host.</summary>
    public interface ISymbolSelectorHost
    {
        uint GetUIIconSize ();
        unsafe DgnModel* GetDgnModelR ();
        unsafe void* GetWindowHandle ();
    }

    /// <summary>A control that lets the user pick a symbol of a font.</summary>
    public abstract class SymbolSelectorBase : UserControl
    {
        /// <summary>The Unicode category of a code point as words (e.g. "Math Symbol"), or null when it has none.</summary>
        public static string GetUnicodeCharacterDescription (uint codePoint)
        {
            if (codePoint > 0x10FFFF || (codePoint >= 0xD800 && codePoint <= 0xDFFF))
                return null;
            UnicodeCategory category = CharUnicodeInfo.GetUnicodeCategory (char.ConvertFromUtf32 ((int) codePoint), 0);
            if (UnicodeCategory.OtherNotAssigned == category)
                return null;
            string name = category.ToString ();
            var words = new System.Text.StringBuilder ();
            foreach (char c in name)
            {
                if (char.IsUpper (c) && 0 != words.Length)
                    words.Append (' ');
                words.Append (c);
            }
            return words.ToString ();
        }
    }

    /// <summary>The symbol selector: a grid of the symbols of the host's fonts, sized to its icon size.</summary>
    public class SymbolSelectorControl : SymbolSelectorBase
    {
        private readonly ISymbolSelectorHost m_host;

        public SymbolSelectorControl (ISymbolSelectorHost host)
        {
            m_host = host ?? throw new ArgumentNullException ("host");
        }

        /// <summary>Sizes the symbol cells to the host's icon size.</summary>
        public void InitRenderers ()
        {
            int size = (int) m_host.GetUIIconSize ();
            MinimumSize = new System.Drawing.Size (size, size);
        }
    }
}
