/*
 * Holds favorite text symbols as WPF dependency objects, each with a description, a font holder
 * and a symbol string, plus static helpers that convert between that string and a numeric code
 * point. FavoriteSymbolsManager owns an observable collection of these symbols and finds one by
 * native font pointer and symbol string. A modal window shows one symbol's font and hex code point
 * and edits its description; a validation rule rejects an empty description and disables the OK
 * button while it fails. Two value converters turn the symbol string into display or numeric code
 * points, and an event-args type carries a symbol on routed events.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Globalization;
using Bentley.ECObjects.Instance;
using Bentley.ECObjects.Schema;
using Bentley.UI;
using Bentley.UI.Attributes;
using Bentley.UI.Controls.Wpf;
using Bentley.UI.Mvvm;
using Bentley.DgnPlatform.TextEditor.Ui;

namespace Bentley.DgnPlatform.TextEditor
{
/*=========+=========+=========+=========+=========+=========+=========+=========+
|                                                                PUBLIC
+========+=========+=========+=========+=========+=========+=========+========*/
/// <summary>
/// Base class representing a favorite symbol.
/// </summary>
public class FavoriteSymbol : DependencyObject
    {
    #region Dependency Properties

    /// <summary>
    /// Description of a symbol.
    /// </summary>
    public static readonly DependencyProperty DescriptionProperty = DependencyProperty.Register("Description", typeof(String), typeof(FavoriteSymbol), new FrameworkPropertyMetadata(null));

    /// <summary>
    /// Text font.
    /// </summary>
    public static readonly DependencyProperty FontProperty = DependencyProperty.Register("Font", typeof(DgnFontHolder), typeof(FavoriteSymbol), new FrameworkPropertyMetadata(null));

    /// <summary>
    /// Symbol as UTF32 string representation.
    /// </summary>
    public static readonly DependencyProperty SymbolProperty = DependencyProperty.Register("Symbol", typeof(String), typeof(FavoriteSymbol), new FrameworkPropertyMetadata(null));

    #endregion

    /// <summary>
    /// Gets the description of the symbol.
    /// </summary>
    public string Description
        {
        get
            {
            return (string) GetValue(DescriptionProperty);
            }
        set
            {
            SetValue(DescriptionProperty, value);
            }
        }

    /// <summary>
    /// Gets the DgnFontHolder for the symbol.
    /// </summary>
    public DgnFontHolder Font
        {
        get
            {
            return (DgnFontHolder) GetValue(FontProperty);
            }
        set
            {
            SetValue(FontProperty, value);
            }
        }

    /// <summary>
    /// Gets a UTF32-encoded representation of the symbol.
    /// </summary>
    public string Symbol
        {
        get
            {
            return (string) GetValue(SymbolProperty);
            }
        set
            {
            SetValue(SymbolProperty, value);
            }
        }

    /*=========+=========+=========+=========+=========+=========+=========+=========+
    | Static Methods                                                              
    +========+=========+=========+=========+=========+=========+=========+========*/
    #region Static Methods

    /// <summary>
    /// Converts a UTF-32 string to a code point.
    /// </summary>
    public static uint CharacterToCodePoint(string str)
        {
        // Null and empty both map to 0, which CodePointToCharacter maps back to null, so 0 stands
        // for "no symbol" in both directions.
        if (String.IsNullOrEmpty(str))
            return 0;

        // Encodes the whole string as UTF-32 but reads only the first four bytes, so only the
        // first character counts and the rest are ignored. A UTF-16 surrogate pair is one UTF-32
        // unit, so it yields a single value: "A" gives 0x41, and a pair for U+1F600 gives 0x1F600.
        return BitConverter.ToUInt32(Encoding.UTF32.GetBytes(str), 0);
        }

    /// <summary>
    /// Converts a code point to a UTF-32 string.
    /// </summary>
    public static string CodePointToCharacter(uint codePoint)
        {
        // Zero returns null rather than a string holding the NUL character, which mirrors
        // CharacterToCodePoint's result for an empty input.
        if (0 == codePoint)
            return null;

        // The four bytes of the uint are decoded as one UTF-32 unit, giving a string of one or two
        // UTF-16 chars; 0x41 gives "A".
        return Encoding.UTF32.GetString(BitConverter.GetBytes(codePoint));
        }

    #endregion // Static Methods

    }

/// <summary>
/// Represents a symbol that has a name.
/// </summary>
public sealed class NamedSymbol : FavoriteSymbol
    {
    }

/*=========+=========+=========+=========+=========+=========+=========+=========+
|                                                                INTERNAL
+========+=========+=========+=========+=========+=========+=========+========*/
/// <summary>
/// Class that manages a collection of favorite symbols.
/// </summary>
sealed class FavoriteSymbolsManager : DependencyObject
    {
    #region XML Element Names and Attributes

    private static readonly string XMLELEM_FavoriteSymbols = "FavoriteSymbols";
    private static readonly string XMLATTR_FavoriteSymbols_Version = "Version";
    private static readonly string XMLELEM_FavoriteSymbol = "FavoriteSymbol";
    private static readonly string XMLATTR_FavoriteSymbol_FontType = "FontType";
    private static readonly string XMLATTR_FavoriteSymbol_FontFace = "FontFace";
    private static readonly string XMLATTR_FavoriteSymbol_CodePoint = "CodePoint";
    private static readonly string XMLATTR_FavoriteSymbol_Description = "Description";

    #endregion

    #region Symbols Property

    /// <summary>
    /// Key for read-only Symbols property.
    /// </summary>
    private static readonly DependencyPropertyKey SymbolsPropertyKey = DependencyProperty.RegisterReadOnly("Symbols", typeof(ICollection<FavoriteSymbol>), typeof(FavoriteSymbolsManager), new FrameworkPropertyMetadata());

    /// <summary>
    /// Collection of FavoriteSymbols being managed.
    /// </summary>
    public static readonly DependencyProperty SymbolsProperty = SymbolsPropertyKey.DependencyProperty;

    /// <summary>
    /// Gets the collection of FavoriteSymbols currently being managed.
    /// </summary>
    public System.Collections.Generic.ICollection<FavoriteSymbol> Symbols
        {
        get
            {
            // The collection is a read-only dependency property, so bindings see it, but only code
            // in this class can replace it through the key.
            return (System.Collections.Generic.ICollection<FavoriteSymbol>) GetValue(SymbolsProperty);
            }
        // The setter must go through SymbolsPropertyKey, because a read-only dependency property
        // rejects SetValue with the public property.
        private set
            {
            SetValue(SymbolsPropertyKey, value);
            }
        }
    #endregion

    /*====================================================================================
    | Construction methods
    +===============+===============+===============+===============+===============+===*/
    #region Construction

    /// <summary>
    /// Private constructor.  Clients use Create() instead.
    /// </summary>
    private FavoriteSymbolsManager() { }

    /// <summary>
    /// Create a FavoriteSymbolsManager.
    /// </summary>
    public static FavoriteSymbolsManager Create()
        {
        FavoriteSymbolsManager fsm = new FavoriteSymbolsManager();
        // Create is the only way to build a manager, so Symbols is never null after construction.
        // An ObservableCollection lets bound lists see adds and removes.
        fsm.Symbols = new ObservableCollection<FavoriteSymbol>();

        return fsm;
        }

    #endregion // Construction

    /*=========+=========+=========+=========+=========+=========+=========+=========+
    | Public                                                                        
    +========+=========+=========+=========+=========+=========+=========+========*/
    #region Public

    /// <summary>
    /// Finds the favorite matching the specified font and symbol, or null if there is none.
    /// </summary>
    public unsafe FavoriteSymbol FindSymbol(DgnFont* font, string symbol)
        {
        // Linear scan in collection order; the first match wins, so if there are duplicates the
        // earlier entry is returned.
        foreach (FavoriteSymbol iterator in Symbols)
            {
            // Fonts match by identity of the native DgnFont pointer, not by name, so an equal font
            // loaded as a different object does not match. The symbol strings must be equal
            // ordinally.
            if ((IntPtr) iterator.Font.GetFont() == (IntPtr) font && iterator.Symbol.Equals(symbol))
                {
                return iterator;
                }
            }

        return null;
        }
    #endregion // public

    } // FavoriteSymbolsManager

/*=========+=========+=========+=========+=========+=========+=========+=========+
|                                                                INTERNAL
+========+=========+=========+=========+=========+=========+=========+========*/
/// <summary>
/// Validation rule for FavoriteSymbol Description property.
/// </summary>
sealed class FavoriteSymbolDescriptionValidationRule : ValidationRule
    {
    public sealed override ValidationResult Validate(Object value, System.Globalization.CultureInfo cultureInfo)
        {
        // A null value, which a binding gives before any text exists, is treated the same as an
        // empty string.
        if (null == value)
            {
            Object[] nullArgs = {};
            return new ValidationResult(false, String.Format(DgnDisplayUIStrings.ToolTip_FavoriteSymbolError_DescriptionRequired, nullArgs));
            }

        // Calling ToString lets non-string values be checked too; any text of length one or more
        // passes.
        if (String.IsNullOrEmpty(value.ToString()))
            {
            Object[] emptyArgs = {};
            return new ValidationResult(false, String.Format(DgnDisplayUIStrings.ToolTip_FavoriteSymbolError_DescriptionRequired, emptyArgs));
            }

        return new ValidationResult(true, null);
        }
    }

/// <summary>
/// Converter to build a display string from a UTF-32-encoded symbol.
/// </summary>
sealed class FavoriteSymbolCodePointValueConverter : IValueConverter
    {
    public Object Convert(Object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
        // Only strings are expected, since the binding source is FavoriteSymbol.Symbol. Anything
        // else, including null, asserts in debug builds and returns UnsetValue so the target falls
        // back to its default.
        string str = value as string;
        if (null == str)
            {
            Debug.Assert(false, "Unexpected value in FavoriteSymbolCodePointValueConverter.");
            return DependencyProperty.UnsetValue;
            }

        // An empty string gives code point 0, which is then shown as "0x0000".
        uint codePoint = FavoriteSymbol.CharacterToCodePoint(str);
        // "X4" pads to at least four upper-case hex digits but does not cut longer values: 0x41
        // shows as "0x0041", 0x1F600 as "0x1F600".
        return "0x" + codePoint.ToString("X4");
        }

    /// <summary>
    /// The code point is shown read-only, so a reverse conversion is never expected.
    /// </summary>
    public Object ConvertBack(Object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
        Debug.Assert(false, "FavoriteSymbolCodePointValueConverter cannot ConvertBack.");
        return DependencyProperty.UnsetValue;
        }
    }

/// <summary>
/// Converter to convert a FavoriteSymbol code point to a uint32 code point.
/// </summary>
sealed class FavoriteSymbolCodePointUInt32Converter : IValueConverter
    {
    public Object Convert(Object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
        string str = value as string;
        if (null == str)
            {
            Debug.Assert(false, "Unexpected value in FavoriteSymbolCodePointUInt32Converter.");
            return DependencyProperty.UnsetValue;
            }

        // Returns the uint boxed, so a numeric target gets the raw code point instead of a hex
        // string.
        return FavoriteSymbol.CharacterToCodePoint(str);
        }

    public Object ConvertBack(Object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
        Debug.Assert(false, "FavoriteSymbolCodePointUInt32Converter cannot ConvertBack.");
        return DependencyProperty.UnsetValue;
        }
    }

/// <summary>
/// Modal dialog to edit an existing or new FavoriteSymbol
/// </summary>
[DialogInformation(OpenKeyin = "NEEDSWORK_OPENKEYIN", CloseKeyin = "", EnglishTitle = "Favorite Symbol Editor", FeatureTrackingId = "0b1c5e1f-3aa9-11e4-9991-6894231a2840", SourceFile = "$Source: DgnDisplayUI/DgnTextEditor/EditorFavoriteSymbols.h $")]
sealed class FavoriteSymbolModalEditor : Window
    {
    #region Symbol Property
    /// <summary>
    /// Changing this property re-evaluates every binding in the window whose path starts with
    /// "Symbol.", so the caller can assign the symbol after construction.
    /// </summary>
    public static readonly DependencyProperty SymbolProperty = DependencyProperty.Register("Symbol", typeof(FavoriteSymbol), typeof(FavoriteSymbolModalEditor), new FrameworkPropertyMetadata(null));

    /// <summary>
    /// FavoriteSymbol being displayed for edit.
    /// </summary>
    public FavoriteSymbol Symbol
        {
        get
            {
            return (FavoriteSymbol) GetValue(SymbolProperty);
            }
        set
            {
            SetValue(SymbolProperty, value);
            }
        }
    #endregion

    /// <summary>
    /// Set in the constructor and cleared after the first activation, so focusing and forced
    /// validation run once rather than each time the window regains activation.
    /// </summary>
    private bool m_isFirstActivate;
    /// <summary>
    /// The description text box, kept so OnActivated can focus it.
    /// </summary>
    private UIElement m_initialInputControl;
    /// <summary>
    /// Kept so OnActivated can push the current text through the validation rule before the user
    /// types.
    /// </summary>
    private System.Windows.Data.BindingExpression m_descriptionTextBinding;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="isForAdd">True if the dialog is to add a new favorite symbol. </param>
    public FavoriteSymbolModalEditor(bool isForAdd)
        {
        m_isFirstActivate = true;
        m_initialInputControl = null;
        m_descriptionTextBinding = null;

        // The shared dictionary supplies the base Button and SelectOnFocusTextBox styles and the
        // "buttonPadding" resource that are looked up further down.
        this.Resources.MergedDictionaries.Add(DgnTextEditorResourceDictionary.GetSharedInstance());
        this.Background = SystemColors.ControlBrush;
        this.SizeToContent = SizeToContent.WidthAndHeight;
        this.SnapsToDevicePixels = true;
        // Only the title differs between add and edit; the layout and behaviour are the same.
        this.Title = isForAdd ? DgnDisplayUIStrings.WindowTitle_ModalFavoriteSymbolEditor_Add
                              : DgnDisplayUIStrings.WindowTitle_ModalFavoriteSymbolEditor_Edit;
        this.WindowStartupLocation = WindowStartupLocation.CenterOwner;

        // These are invariants in how the label is formatted
        System.Windows.Controls.TextBlock lblFontCaption = new System.Windows.Controls.TextBlock();
        lblFontCaption.Text = DgnDisplayUIStrings.ItemLabel_FavoriteSymbolFont;
        lblFontCaption.HorizontalAlignment = HorizontalAlignment.Right;
        lblFontCaption.VerticalAlignment = VerticalAlignment.Center;

        System.Windows.Controls.TextBlock lblCodeCaption = new System.Windows.Controls.TextBlock();
        lblCodeCaption.Text = DgnDisplayUIStrings.ItemLabel_FavoriteSymbolCodePoint;
        lblCodeCaption.HorizontalAlignment = HorizontalAlignment.Right;
        lblCodeCaption.VerticalAlignment = VerticalAlignment.Center;

        System.Windows.Controls.TextBlock lblDescCaption = new System.Windows.Controls.TextBlock();
        lblDescCaption.Text = DgnDisplayUIStrings.ItemLabel_FavoriteSymbolDescription;
        lblDescCaption.HorizontalAlignment = HorizontalAlignment.Right;
        lblDescCaption.VerticalAlignment = VerticalAlignment.Center;

        Label lblFont = new Label();
        lblFont.HorizontalAlignment = HorizontalAlignment.Left;
        lblFont.Padding = new Thickness(0);
        lblFont.VerticalAlignment = VerticalAlignment.Center;
        // Binds to the window itself through the path "Symbol.Font", so the label shows whatever
        // the font holder displays as content.
        lblFont.SetBinding(ContentControl.ContentProperty, WpfBindingFactory.CreateToPropertyOfObject("Symbol.Font", this));

        System.Windows.Controls.TextBlock lblCode = new System.Windows.Controls.TextBlock();
        lblCode.HorizontalAlignment = HorizontalAlignment.Left;
        // The converter turns the symbol string into a hex label such as "0x0041"; the binding is
        // display-only.
        lblCode.SetBinding(System.Windows.Controls.TextBlock.TextProperty, WpfBindingFactory.CreateToPropertyOfObject("Symbol.Symbol", this, new FavoriteSymbolCodePointValueConverter()));
        lblCode.VerticalAlignment = VerticalAlignment.Center;

        SelectOnFocusTextBox tbxDesc = new SelectOnFocusTextBox();
        tbxDesc.HorizontalAlignment = HorizontalAlignment.Left;
        tbxDesc.VerticalAlignment = VerticalAlignment.Center;
        // Sized to fit 25 'W' characters in the box's own font, a wide glyph, so about that many
        // characters of description fit without scrolling.
        tbxDesc.Width = DgnDisplayUIUtilities.MeasureStringWidth(new string('W', 25), tbxDesc);
        // PropertyChanged updates the source on every keystroke, so the validation rule runs as
        // the user types and the tooltip and OK state follow at once.
        tbxDesc.SetBinding(TextBox.TextProperty, WpfBindingFactory.CreateToPropertyOfObject("Symbol.Description", this, new FavoriteSymbolDescriptionValidationRule(), UpdateSourceTrigger.PropertyChanged));

        // While the box has a validation error, this trigger sets its tooltip to the first error's
        // message.
        Trigger triggerForTooltip = new Trigger();
        triggerForTooltip.Property = Validation.HasErrorProperty;
        triggerForTooltip.Value = true;
        Style tbxStyle = (Style) TryFindResource(typeof(SelectOnFocusTextBox));
        // The new style is based on the shared style, so the box keeps its shared look and only
        // gains the error tooltip trigger.
        Style tbxDescTextBoxStyle = new Style(typeof(SelectOnFocusTextBox), tbxStyle);
        // The binding is to the box itself, so "(Validation.Errors)[0]" reads its own error list;
        // the trigger fires only while HasError is true, so index 0 exists.
        triggerForTooltip.Setters.Add(new Setter(FrameworkElement.ToolTipProperty, WpfBindingFactory.CreateToSelf("(Validation.Errors)[0].ErrorContent")));
        tbxDescTextBoxStyle.Triggers.Add(triggerForTooltip);
        tbxDesc.Style = tbxDescTextBoxStyle;

        BGrid grid = new BGrid();
        grid.AddColumnDefinition(GridLength.Auto);
        grid.AddColumnDefinition(new GridLength(1, GridUnitType.Star));
        grid.AddRowDefinition(GridLength.Auto);
        grid.AddRowDefinition(GridLength.Auto);
        grid.AddRowDefinition(GridLength.Auto);

        grid.AddChild(lblFontCaption, 0, 0);
        grid.AddChild(lblFont, 1, 0);

        grid.AddChild(lblCodeCaption, 0, 1);
        grid.AddChild(lblCode, 1, 1);

        grid.AddChild(lblDescCaption, 0, 2);
        grid.AddChild(tbxDesc, 1, 2);

        // Compose Button Panel
        Button btnOk = new Button();
        // Only OK has a handler; Cancel relies on IsCancel to close the window.
        btnOk.Click += new RoutedEventHandler(OnOkClick);
        btnOk.Content = DgnDisplayUIStrings.ItemLabel_OK;
        // IsDefault makes Enter press OK, but only while the button is enabled.
        btnOk.IsDefault = true;

        Button btnCancel = new Button();
        btnCancel.Content = DgnDisplayUIStrings.ItemLabel_Cancel;
        // With IsCancel, Escape or the Cancel button closes a modal window with DialogResult
        // false.
        btnCancel.IsCancel = true;

        // Watches the description box's Validation.HasError, so OK and the description's state
        // stay in step without code-behind.
        DataTrigger trigger = new DataTrigger();
        trigger.Binding = WpfBindingFactory.CreateToPropertyOfObject("(Validation.HasError)", tbxDesc);
        trigger.Value = true;
        Style btnStyle = new Style(typeof(Button), (Style) TryFindResource(typeof(Button)));

        // While the description is invalid, OK is disabled, which also blocks Enter from accepting
        // an empty description.
        trigger.Setters.Add(new Setter(UIElement.IsEnabledProperty, false));
        btnStyle.Triggers.Add(trigger);
        btnOk.Style = btnStyle;

        // The padding resource is optional; if it is missing, OK keeps the padding from its style.
        Object padding = TryFindResource("buttonPadding");
        if (null != padding)
            {
            btnOk.Padding = (Thickness) padding;
            }

        System.Windows.Controls.Primitives.UniformGrid buttonPanel = new System.Windows.Controls.Primitives.UniformGrid();
        buttonPanel.Columns = 2;
        buttonPanel.HorizontalAlignment = HorizontalAlignment.Right;
        buttonPanel.Rows = 1;
        buttonPanel.Children.Add(btnOk);
        buttonPanel.Children.Add(btnCancel);

        BGrid parent = new BGrid();
        parent.AddColumnDefinition(GridLength.Auto);
        parent.AddRowDefinition(GridLength.Auto);
        // The middle row has a fixed pixel height from the resource dictionary and holds the
        // separator between the fields and the buttons.
        parent.AddRowDefinition(new GridLength(DgnTextEditorResourceDictionary.GetDefaultSeparatorCellHeight(), GridUnitType.Pixel));
        parent.AddRowDefinition(GridLength.Auto);

        parent.AddChild(grid, 0, 0);
        parent.AddChild(new Separator(), 0, 1);
        parent.AddChild(buttonPanel, 0, 2);

        // Gives every cell in the parent grid the same default margin.
        WpfUtilities.ApplyUniformCellMargin(parent, DgnTextEditorResourceDictionary.GetDefaultGridCellMargin());

        this.Content = parent;

        // Remember a few items that will be need during OnActivated()
        m_initialInputControl = tbxDesc;
        // GetBindingExpression returns the expression made by the SetBinding call above, so it
        // must run after that binding is set.
        m_descriptionTextBinding = tbxDesc.GetBindingExpression(TextBox.TextProperty);

        DialogInformation.FeatureTrackOpen(this);
        }

    protected sealed override void OnActivated(EventArgs args)
        {
        base.OnActivated(args);

        // Activation happens again whenever the window regains focus; the flag limits this block
        // to the first one.
        if (true == m_isFirstActivate)
            {
            // Puts the caret in the description box at once, and the SelectOnFocusTextBox selects
            // its text.
            m_initialInputControl.Focus();
            // Forces the current description through the validation rule. For a new symbol with no
            // description, this shows the error tooltip and disables OK before any typing.
            m_descriptionTextBinding.UpdateSource();

            m_isFirstActivate = false;
            }
        }

    private void OnOkClick(Object sender, RoutedEventArgs e)
        {
        // Setting DialogResult on a window shown with ShowDialog closes it and makes ShowDialog
        // return true.
        DialogResult = true;
        }

    } //FavoriteSymbolModalEditor

/// <summary>
/// EventArgs class for events involving FavoriteSymbols.
/// </summary>
class FavoriteSymbolEventArgs : RoutedEventArgs
    {
    /// <summary>
    /// Set once in the constructor and only read after that.
    /// </summary>
    private FavoriteSymbol m_favoriteSymbol;

    /// <summary>
    /// Constructor
    /// </summary>
    public FavoriteSymbolEventArgs(RoutedEvent id, FavoriteSymbol favoriteSymbol)
        {
        m_favoriteSymbol = favoriteSymbol;
        // Setting RoutedEvent lets the args be passed straight to RaiseEvent for that event.
        this.RoutedEvent = id;
        }

    /// <summary>
    /// Returns the symbol given to the constructor, which may be null if null was passed.
    /// </summary>
    public FavoriteSymbol GetFavoriteSymbol()
        {
        return m_favoriteSymbol;
        }

    } //FavoriteSymbolEventArgs

} //end namespace
