/*
 * Serves the text editor's labels, tooltips, error and status texts and window titles as static
 * read-only properties. Each property looks up one named string in the assembly's embedded
 * resources every time it is read. All of them go through the one ResourceManager, which is
 * created on first use, and all of them pass Culture. Assigning Culture therefore changes what
 * every later read returns, with no refresh call. Only the manager is kept here, since
 * ResourceManager holds its own loaded resource sets per culture, and a key absent from the
 * resources gives null rather than an exception.
 */
using System.Globalization;
using System.Resources;

namespace Bentley.DgnPlatform.TextEditor
{
    /// <summary>
    /// The editor's and panels' display strings, read from DgnDisplayUIStrings.resx for the current
    /// UI culture (or Culture when set).
    /// </summary>
    internal static class DgnDisplayUIStrings
    {
        /// <summary>
        /// Stays null until the first read of ResourceManager, then holds the one manager for the
        /// life of the process. The getter assigns it, so it cannot be readonly.
        /// </summary>
        private static ResourceManager s_resourceManager;

        /// <summary>
        /// Every string property reads through this getter, so no resource setup happens until some
        /// text is first needed.
        /// </summary>
        internal static ResourceManager ResourceManager
        {
            get
            {
                // The base name must equal the namespace-qualified name under which the .resx is
                // embedded, or lookups fail. The test and the assignment take no lock, so two
                // threads reading at once may each build a manager, with one overwriting the
                // other. Both use the same base name and assembly, so either returns the same
                // strings.
                if (null == s_resourceManager)
                    s_resourceManager = new ResourceManager ("Bentley.DgnPlatform.TextEditor.DgnDisplayUIStrings", typeof (DgnDisplayUIStrings).Assembly);
                // Every later read returns this same instance.
                return s_resourceManager;
            }
        }

        /// <summary>
        /// Null unless set. While it is null, GetString uses the calling thread's CurrentUICulture
        /// at each read; once it is set, the static value applies on every thread. A culture with
        /// no strings of its own falls back through its parents to the neutral ones: for example
        /// fr-CA, then fr, then the neutral resources.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// Every property from here down follows one pattern: the string passed to GetString
        /// matches the property's name, and the lookup runs on each access. A caller that stores
        /// the returned string keeps that text even after Culture changes, so a label must be read
        /// again to follow the new culture.
        /// </summary>
        internal static string FieldType_PlaceHolderLink { get { return ResourceManager.GetString ("FieldType_PlaceHolderLink", Culture); } }
        /// <summary>
        /// The string literal, not the property name, is what gets looked up. A property renamed
        /// without its literal still works, but a key edited on only one side, here or in the
        /// .resx, reads as null.
        /// </summary>
        internal static string ItemLabel_Add { get { return ResourceManager.GetString ("ItemLabel_Add", Culture); } }
        internal static string ItemLabel_AutoSnippet { get { return ResourceManager.GetString ("ItemLabel_AutoSnippet", Culture); } }
        internal static string ItemLabel_Cancel { get { return ResourceManager.GetString ("ItemLabel_Cancel", Culture); } }
        internal static string ItemLabel_CustomTabStops { get { return ResourceManager.GetString ("ItemLabel_CustomTabStops", Culture); } }
        internal static string ItemLabel_Drop { get { return ResourceManager.GetString ("ItemLabel_Drop", Culture); } }
        /// <summary>
        /// The EdfJustification heading has three value labels below it, Center, Left and Right,
        /// each under its own key, so one missing value reads as null while the others still work.
        /// </summary>
        internal static string ItemLabel_EdfJustification { get { return ResourceManager.GetString ("ItemLabel_EdfJustification", Culture); } }
        internal static string ItemLabel_EdfJustification_Center { get { return ResourceManager.GetString ("ItemLabel_EdfJustification_Center", Culture); } }
        internal static string ItemLabel_EdfJustification_Left { get { return ResourceManager.GetString ("ItemLabel_EdfJustification_Left", Culture); } }
        internal static string ItemLabel_EdfJustification_Right { get { return ResourceManager.GetString ("ItemLabel_EdfJustification_Right", Culture); } }
        internal static string ItemLabel_EdfLength { get { return ResourceManager.GetString ("ItemLabel_EdfLength", Culture); } }
        internal static string ItemLabel_EdfValue { get { return ResourceManager.GetString ("ItemLabel_EdfValue", Culture); } }
        internal static string ItemLabel_EnableWordWrapping { get { return ResourceManager.GetString ("ItemLabel_EnableWordWrapping", Culture); } }
        internal static string ItemLabel_FavoriteSymbolCodePoint { get { return ResourceManager.GetString ("ItemLabel_FavoriteSymbolCodePoint", Culture); } }
        internal static string ItemLabel_FavoriteSymbolDescription { get { return ResourceManager.GetString ("ItemLabel_FavoriteSymbolDescription", Culture); } }
        internal static string ItemLabel_FavoriteSymbolFont { get { return ResourceManager.GetString ("ItemLabel_FavoriteSymbolFont", Culture); } }
        internal static string ItemLabel_FieldType { get { return ResourceManager.GetString ("ItemLabel_FieldType", Culture); } }
        internal static string ItemLabel_FirstLineIndent { get { return ResourceManager.GetString ("ItemLabel_FirstLineIndent", Culture); } }
        /// <summary>
        /// FractionAlignment and FractionType each have one heading key and three value keys. These
        /// labels are plain text and carry no link to any enum value they may be shown beside.
        /// </summary>
        internal static string ItemLabel_FractionAlignment { get { return ResourceManager.GetString ("ItemLabel_FractionAlignment", Culture); } }
        internal static string ItemLabel_FractionAlignment_Bottom { get { return ResourceManager.GetString ("ItemLabel_FractionAlignment_Bottom", Culture); } }
        internal static string ItemLabel_FractionAlignment_Middle { get { return ResourceManager.GetString ("ItemLabel_FractionAlignment_Middle", Culture); } }
        internal static string ItemLabel_FractionAlignment_Top { get { return ResourceManager.GetString ("ItemLabel_FractionAlignment_Top", Culture); } }
        internal static string ItemLabel_FractionDenominator { get { return ResourceManager.GetString ("ItemLabel_FractionDenominator", Culture); } }
        internal static string ItemLabel_FractionNumerator { get { return ResourceManager.GetString ("ItemLabel_FractionNumerator", Culture); } }
        internal static string ItemLabel_FractionType { get { return ResourceManager.GetString ("ItemLabel_FractionType", Culture); } }
        internal static string ItemLabel_FractionType_Diagonal { get { return ResourceManager.GetString ("ItemLabel_FractionType_Diagonal", Culture); } }
        internal static string ItemLabel_FractionType_NoBar { get { return ResourceManager.GetString ("ItemLabel_FractionType_NoBar", Culture); } }
        internal static string ItemLabel_FractionType_Normal { get { return ResourceManager.GetString ("ItemLabel_FractionType_Normal", Culture); } }
        internal static string ItemLabel_HangingIndent { get { return ResourceManager.GetString ("ItemLabel_HangingIndent", Culture); } }
        internal static string ItemLabel_Indentation { get { return ResourceManager.GetString ("ItemLabel_Indentation", Culture); } }
        internal static string ItemLabel_IndentationSettings { get { return ResourceManager.GetString ("ItemLabel_IndentationSettings", Culture); } }
        internal static string ItemLabel_LinkType { get { return ResourceManager.GetString ("ItemLabel_LinkType", Culture); } }
        internal static string ItemLabel_OK { get { return ResourceManager.GetString ("ItemLabel_OK", Culture); } }
        internal static string ItemLabel_Remove { get { return ResourceManager.GetString ("ItemLabel_Remove", Culture); } }
        internal static string ItemLabel_RemoveAll { get { return ResourceManager.GetString ("ItemLabel_RemoveAll", Culture); } }
        internal static string ItemLabel_RemoveWordWrapping { get { return ResourceManager.GetString ("ItemLabel_RemoveWordWrapping", Culture); } }
        internal static string ItemLabel_SavedSnippet { get { return ResourceManager.GetString ("ItemLabel_SavedSnippet", Culture); } }
        internal static string ItemLabel_ShowHideTools { get { return ResourceManager.GetString ("ItemLabel_ShowHideTools", Culture); } }
        /// <summary>
        /// The SpellCheck_ labels, like all of these, are read in Culture, not in any language a
        /// spelling dictionary may use.
        /// </summary>
        internal static string ItemLabel_SpellCheck_AddToDictionary { get { return ResourceManager.GetString ("ItemLabel_SpellCheck_AddToDictionary", Culture); } }
        internal static string ItemLabel_SpellCheck_RemoveAllWords { get { return ResourceManager.GetString ("ItemLabel_SpellCheck_RemoveAllWords", Culture); } }
        internal static string ItemLabel_SpellCheck_RemoveWord { get { return ResourceManager.GetString ("ItemLabel_SpellCheck_RemoveWord", Culture); } }
        internal static string ItemLabel_SpellCheck_UserDictionaryFilePath { get { return ResourceManager.GetString ("ItemLabel_SpellCheck_UserDictionaryFilePath", Culture); } }
        internal static string ItemLabel_SymbolNoUnicodeData { get { return ResourceManager.GetString ("ItemLabel_SymbolNoUnicodeData", Culture); } }
        /// <summary>
        /// This key and the next, like the Format keys under ToolTip_ below, come back exactly as
        /// stored, with any placeholders left in. A caller passing the text to string.Format must
        /// supply as many arguments as the localized text names, because a translation that uses
        /// one more placeholder index than there are arguments makes string.Format throw
        /// FormatException.
        /// </summary>
        internal static string ItemLabel_SymbolUnicodeDescriptionFormat { get { return ResourceManager.GetString ("ItemLabel_SymbolUnicodeDescriptionFormat", Culture); } }
        internal static string ItemLabel_SymbolUnicodeNoDescriptionFormat { get { return ResourceManager.GetString ("ItemLabel_SymbolUnicodeNoDescriptionFormat", Culture); } }
        internal static string ItemLabel_ToolBar_Color { get { return ResourceManager.GetString ("ItemLabel_ToolBar_Color", Culture); } }
        internal static string ItemLabel_ToolBar_FavoriteSymbols { get { return ResourceManager.GetString ("ItemLabel_ToolBar_FavoriteSymbols", Culture); } }
        internal static string ItemLabel_ToolBar_Field { get { return ResourceManager.GetString ("ItemLabel_ToolBar_Field", Culture); } }
        internal static string ItemLabel_ToolBar_Font { get { return ResourceManager.GetString ("ItemLabel_ToolBar_Font", Culture); } }
        internal static string ItemLabel_ToolBar_InsertSymbol { get { return ResourceManager.GetString ("ItemLabel_ToolBar_InsertSymbol", Culture); } }
        internal static string ItemLabel_ToolBar_StackedFraction { get { return ResourceManager.GetString ("ItemLabel_ToolBar_StackedFraction", Culture); } }
        internal static string ItemLabel_ToolBar_TextSnippets { get { return ResourceManager.GetString ("ItemLabel_ToolBar_TextSnippets", Culture); } }
        internal static string ItemLabel_ToolBar_TextStyle { get { return ResourceManager.GetString ("ItemLabel_ToolBar_TextStyle", Culture); } }
        /// <summary>
        /// The spell engine texts come in full and Brief pairs held under separate keys, so each is
        /// looked up on its own and one can be null while the other is not. Their shape matches the
        /// brief and detailed arguments that OutputMessage and OutputWarning take.
        /// </summary>
        internal static string SpellEngineError_OldDictionaryBlocking { get { return ResourceManager.GetString ("SpellEngineError_OldDictionaryBlocking", Culture); } }
        internal static string SpellEngineError_OldDictionaryBlockingBrief { get { return ResourceManager.GetString ("SpellEngineError_OldDictionaryBlockingBrief", Culture); } }
        internal static string SpellEngineMessage_OldDictionaryArchived { get { return ResourceManager.GetString ("SpellEngineMessage_OldDictionaryArchived", Culture); } }
        internal static string SpellEngineMessage_OldDictionaryArchivedBrief { get { return ResourceManager.GetString ("SpellEngineMessage_OldDictionaryArchivedBrief", Culture); } }
        internal static string ToolTip_EdfError_LengthFormat { get { return ResourceManager.GetString ("ToolTip_EdfError_LengthFormat", Culture); } }
        internal static string ToolTip_EdfError_ValueLength { get { return ResourceManager.GetString ("ToolTip_EdfError_ValueLength", Culture); } }
        internal static string ToolTip_FavoriteSymbolError_DescriptionRequired { get { return ResourceManager.GetString ("ToolTip_FavoriteSymbolError_DescriptionRequired", Culture); } }
        internal static string ToolTip_FractionError_FieldCannotBeEmpty { get { return ResourceManager.GetString ("ToolTip_FractionError_FieldCannotBeEmpty", Culture); } }
        /// <summary>
        /// ZeroExclusive and ZeroInclusive are two distinct keys; the caller, not this class,
        /// chooses which one to read for a given check.
        /// </summary>
        internal static string ToolTip_IndentationError_NumberFormatZeroExclusive { get { return ResourceManager.GetString ("ToolTip_IndentationError_NumberFormatZeroExclusive", Culture); } }
        internal static string ToolTip_IndentationError_NumberFormatZeroInclusive { get { return ResourceManager.GetString ("ToolTip_IndentationError_NumberFormatZeroInclusive", Culture); } }
        internal static string ToolTip_Ruler_FirstLineIndent { get { return ResourceManager.GetString ("ToolTip_Ruler_FirstLineIndent", Culture); } }
        internal static string ToolTip_Ruler_HangingIndent { get { return ResourceManager.GetString ("ToolTip_Ruler_HangingIndent", Culture); } }
        internal static string ToolTip_Ruler_TabStop { get { return ResourceManager.GetString ("ToolTip_Ruler_TabStop", Culture); } }
        internal static string ToolTip_Ruler_WordWrap { get { return ResourceManager.GetString ("ToolTip_Ruler_WordWrap", Culture); } }
        /// <summary>
        /// Window titles are read only when asked, so a window that sets its Title once keeps the
        /// culture that was in force at that moment.
        /// </summary>
        internal static string WindowTitle_FieldTypeSelector { get { return ResourceManager.GetString ("WindowTitle_FieldTypeSelector", Culture); } }
        internal static string WindowTitle_IndentationEditor { get { return ResourceManager.GetString ("WindowTitle_IndentationEditor", Culture); } }
        /// <summary>
        /// Edit and Insert are two keys for the same editor, and a dialog picks one by its mode. A
        /// new mode needs a new key in the .resx and a property here.
        /// </summary>
        internal static string WindowTitle_ModalEdfEditor_Edit { get { return ResourceManager.GetString ("WindowTitle_ModalEdfEditor_Edit", Culture); } }
        internal static string WindowTitle_ModalEdfEditor_Insert { get { return ResourceManager.GetString ("WindowTitle_ModalEdfEditor_Insert", Culture); } }
        internal static string WindowTitle_ModalFavoriteSymbolEditor_Add { get { return ResourceManager.GetString ("WindowTitle_ModalFavoriteSymbolEditor_Add", Culture); } }
        internal static string WindowTitle_ModalFavoriteSymbolEditor_Edit { get { return ResourceManager.GetString ("WindowTitle_ModalFavoriteSymbolEditor_Edit", Culture); } }
        internal static string WindowTitle_ModalFractionEditor_Edit { get { return ResourceManager.GetString ("WindowTitle_ModalFractionEditor_Edit", Culture); } }
        internal static string WindowTitle_ModalFractionEditor_Insert { get { return ResourceManager.GetString ("WindowTitle_ModalFractionEditor_Insert", Culture); } }
        internal static string WindowTitle_ShowHideTools { get { return ResourceManager.GetString ("WindowTitle_ShowHideTools", Culture); } }
        /// <summary>
        /// A new string needs an entry in the .resx and a property here whose literal matches that
        /// entry's name.
        /// </summary>
        internal static string WindowTitle_SpellCheck_ManageUserDictionary { get { return ResourceManager.GetString ("WindowTitle_SpellCheck_ManageUserDictionary", Culture); } }
    }
}
