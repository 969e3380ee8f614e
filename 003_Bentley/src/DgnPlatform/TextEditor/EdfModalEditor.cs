/*
 * A dialog for editing three values (a byte length, a string value and a byte justification),
 * followed by several WPF value converters and a routed-event argument class. The editor builds
 * its whole layout in code in its constructor and keeps its state in three dependency properties,
 * to which its two text boxes and combo box are two-way bound. Changing EdfLength pushes the new
 * length into the value's validation rule and re-validates the value text. The OK, Drop and Cancel
 * buttons record a result and then either set DialogResult when the thread is modal, or close the
 * window and call the native host, or just call the host. The converters turn a justification into
 * a cached icon, a value into a wrapping tooltip, a ColorRep into a swatch image, and a font
 * height to and from model distance text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Interop;
using System.Windows.Media;
using Bentley.UI.Attributes;
using Bentley.UI.Controls.Wpf;
using Bentley.UI.Vendor.Wpf.App;

namespace Bentley.DgnPlatform.TextEditor
{
[DialogInformationAttribute (OpenKeyin="NEEDSWORK_OPENKEYIN", CloseKeyin="", EnglishTitle="Edf Editor", FeatureTrackingId="0b1929cd-3aa9-11e4-938f-6894231a2840", SourceFile="$Source: DgnDisplayUI/DgnTextEditor/EdfModalEditor.h $")]
internal sealed partial class EdfModalEditor : Window, IEdfEditor
    {
    /// <summary>
    /// Registered with a change callback, so every real change of EdfLength reaches
    /// OnEdfLengthChanged; setting the same value again does not.
    /// </summary>
    public static readonly DependencyProperty EdfLengthProperty =
        DependencyProperty.Register ("EdfLength", typeof (byte), typeof (EdfModalEditor), new FrameworkPropertyMetadata ((byte)0, new PropertyChangedCallback (OnEdfLengthChanged)));

    /// <summary>
    /// The default 255 is the first entry in the combo's value table built in the constructor, so a
    /// new editor shows the Left label.
    /// </summary>
    public static readonly DependencyProperty EdfJustificationProperty =
        DependencyProperty.Register ("EdfJustification", typeof (byte), typeof (EdfModalEditor), new FrameworkPropertyMetadata ((byte)255));

    public static readonly DependencyProperty EdfValueProperty =
        DependencyProperty.Register ("EdfValue", typeof (string), typeof (EdfModalEditor), new FrameworkPropertyMetadata (string.Empty));

    /// <summary>
    /// True until the first OnActivated, which uses it to run the initial focus and validation pass
    /// only once.
    /// </summary>
    bool m_isFirstActivate;
    /// <summary>
    /// The length box when inserting, the value box when editing; OnActivated focuses it.
    /// </summary>
    UIElement m_initialInputControl;
    TextBox   m_valueInputControl;
    /// <summary>
    /// Kept as a field so SetShouldAutoClose can switch its IsCancel flag after construction.
    /// </summary>
    Button    m_cancelButton;
    /// <summary>
    /// Stored after SetBinding so that OnActivated and OnEdfLengthChanged can push text to the
    /// source on demand.
    /// </summary>
    BindingExpression m_edfLengthTextBinding;
    BindingExpression m_edfValueTextBinding;
    /// <summary>
    /// One instance shared with the value binding, so SetAllowedLength changes the rule that
    /// binding checks on its next update.
    /// </summary>
    EdfValueValidationRule m_edfValueValidator;
    /// <summary>
    /// Starts as Cancel and is changed only by the three button handlers and CloseEditorWindow.
    /// </summary>
    EdfEditorResult     m_result;
    /// <summary>
    /// Native host, not owned; while it is null, SendDoneEditingToHost does nothing.
    /// </summary>
    unsafe IEdfEditorHost* m_host;
    bool                m_shouldAutoClose;

    public byte EdfLength
        {
        // GetValue returns the boxed byte registered for this property, so the cast is a plain
        // unbox.
        get { return (byte) GetValue (EdfLengthProperty); }
        set { SetValue (EdfLengthProperty, (object) value); }
        }

    public string EdfValue
        {
        get { return (string)GetValue (EdfValueProperty); }
        set { SetValue (EdfValueProperty, (object)value); }
        }

    public byte EdfJustification
        {
        get { return (byte)GetValue (EdfJustificationProperty); }
        set { SetValue (EdfJustificationProperty, (object)value); }
        }

    public unsafe void SetHost (IEdfEditorHost* host)
        {
        m_host = host;
        }

    /// <summary>
    /// When false, the button handlers notify the host without closing, and Escape no longer
    /// triggers Cancel because IsCancel is cleared.
    /// </summary>
    public void SetShouldAutoClose (bool shouldAutoClose)
        {
        m_shouldAutoClose = shouldAutoClose;
        m_cancelButton.IsCancel = shouldAutoClose;
        }

    public EdfEditorResult GetEdfEditorResult ()
        {
        return m_result;
        }

    /// <summary>
    /// isForInsert selects the title and the first focused box, and only when it is false is a Drop
    /// button created.
    /// </summary>
    public unsafe EdfModalEditor (bool isForInsert)
        {
        m_isFirstActivate       = true;
        m_initialInputControl   = null;
        m_valueInputControl     = null;
        m_edfLengthTextBinding  = null;
        m_edfValueTextBinding   = null;
        m_edfValueValidator     = new EdfValueValidationRule ();
        m_result                = EdfEditorResult.Cancel;
        m_host                  = null;
        m_shouldAutoClose       = true;

        // Merged before any TryFindResource call below, so the text box style, button style and
        // "buttonPadding" lookups can find the shared entries.
        Resources.MergedDictionaries.Add (DgnTextEditorResourceDictionary.GetSharedInstance ());
        Background                  = SystemColors.ControlBrush;
        ResizeMode                  = ResizeMode.NoResize;
        SizeToContent               = SizeToContent.WidthAndHeight;
        SnapsToDevicePixels         = true;
        Title                       = isForInsert ? DgnDisplayUIStrings.WindowTitle_ModalEdfEditor_Insert : DgnDisplayUIStrings.WindowTitle_ModalEdfEditor_Edit;

        var editEdfLengthLabel          = new System.Windows.Controls.TextBlock ();
        editEdfLengthLabel.HorizontalAlignment = HorizontalAlignment.Right;
        editEdfLengthLabel.Text         = DgnDisplayUIStrings.ItemLabel_EdfLength;
        editEdfLengthLabel.VerticalAlignment = VerticalAlignment.Center;

        var editEdfValueLabel           = new System.Windows.Controls.TextBlock ();
        editEdfValueLabel.HorizontalAlignment = HorizontalAlignment.Right;
        editEdfValueLabel.Text          = DgnDisplayUIStrings.ItemLabel_EdfValue;
        editEdfValueLabel.VerticalAlignment = VerticalAlignment.Center;

        var editEdfJustificationLabel   = new System.Windows.Controls.TextBlock ();
        editEdfJustificationLabel.HorizontalAlignment = HorizontalAlignment.Right;
        editEdfJustificationLabel.Text  = DgnDisplayUIStrings.ItemLabel_EdfJustification;
        editEdfJustificationLabel.VerticalAlignment = VerticalAlignment.Center;

        if (DarkThemeHelper.IsDarkThemeEnabled)
            {
            editEdfLengthLabel.Foreground = System.Windows.Media.Brushes.White;
            editEdfValueLabel.Foreground = System.Windows.Media.Brushes.White;
            editEdfJustificationLabel.Foreground = System.Windows.Media.Brushes.White;
            }

        var editEdfLengthTextBox            = new SelectOnFocusTextBox ();
        editEdfLengthTextBox.HorizontalAlignment = HorizontalAlignment.Left;
        editEdfLengthTextBox.VerticalAlignment = VerticalAlignment.Center;
        // Width is the measured width of five '8' characters in this box's font; the value box
        // below uses seventeen 'W' characters.
        editEdfLengthTextBox.Width = DgnDisplayUIUtilities.MeasureStringWidth (new string ('8', 5), editEdfLengthTextBox);

        var editEdfValueTextBox             = new SelectOnFocusTextBox ();
        editEdfValueTextBox.HorizontalAlignment = HorizontalAlignment.Left;
        editEdfValueTextBox.VerticalAlignment = VerticalAlignment.Center;
        editEdfValueTextBox.Width = DgnDisplayUIUtilities.MeasureStringWidth (new string ('W', 17), editEdfValueTextBox);

        var combo = new System.Windows.Controls.ComboBox();
        combo.HorizontalAlignment = HorizontalAlignment.Left;
        combo.VerticalAlignment = VerticalAlignment.Center;

        // While the bound text fails validation, this trigger shows the first error's content as
        // the tooltip; the value box gets an identical one.
        var edfLengthTooltipTrigger = new Trigger
            {
            Property = Validation.HasErrorProperty,
            Value = true,
            };

        var edfValueTooltipTrigger = new Trigger
            {
            Property = Validation.HasErrorProperty,
            Value = true,
            };

        // The derived styles keep this base look and add only the error tooltip trigger; if no
        // style is found, the base is null and the new styles have none.
        var style = (Style)this.TryFindResource (typeof (SelectOnFocusTextBox));

        var edfLengthStyle = new Style (typeof (SelectOnFocusTextBox), style);
        var edfValueStyle = new Style (typeof (SelectOnFocusTextBox), style);
        edfLengthTooltipTrigger.Setters.Add (new Setter (SelectOnFocusTextBox.ToolTipProperty, WpfBindingFactory.CreateToSelf ("(Validation.Errors)[0].ErrorContent")));
        edfLengthStyle.Triggers.Add (edfLengthTooltipTrigger);
        editEdfLengthTextBox.Style = edfLengthStyle;
        edfValueTooltipTrigger.Setters.Add (new Setter (SelectOnFocusTextBox.ToolTipProperty, WpfBindingFactory.CreateToSelf ("(Validation.Errors)[0].ErrorContent")));
        edfValueStyle.Triggers.Add (edfValueTooltipTrigger);
        editEdfValueTextBox.Style = edfValueStyle;

        // PropertyChanged makes each keystroke run the rule and, if it passes, write EdfLength,
        // which in turn re-validates the value text.
        editEdfLengthTextBox.SetBinding (TextBox.TextProperty, WpfBindingFactory.CreateToPropertyOfObject ("EdfLength", this, new EdfLengthValidationRule (), UpdateSourceTrigger.PropertyChanged));
        editEdfValueTextBox.SetBinding (TextBox.TextProperty, WpfBindingFactory.CreateToPropertyOfObject ("EdfValue", this, m_edfValueValidator, UpdateSourceTrigger.PropertyChanged));

        // Values and labels are passed in matching order, so 255, 0 and 1 go with the Left, Center
        // and Right labels, and the combo's selected item is a label string.
        var justificationComboValues = new byte[] { 255, 0, 1 };
        var justificationComboLabels = new String[] { DgnDisplayUIStrings.ItemLabel_EdfJustification_Left,
                                                      DgnDisplayUIStrings.ItemLabel_EdfJustification_Center,
                                                      DgnDisplayUIStrings.ItemLabel_EdfJustification_Right };
        combo.SetBinding (Selector.SelectedItemProperty, WpfBindingFactory.CreateToPropertyOfObject ("EdfJustification", this, new ValueMapConverter<byte, string> (justificationComboValues, justificationComboLabels)));

        // Make combo wide enough for the longest of its strings, with room for a combo arrow.
        var justificationStrings        = new List<String> ();
        
        justificationStrings.Add (DgnDisplayUIStrings.ItemLabel_EdfJustification_Left);
        justificationStrings.Add (DgnDisplayUIStrings.ItemLabel_EdfJustification_Center);
        justificationStrings.Add (DgnDisplayUIStrings.ItemLabel_EdfJustification_Right);
        double justificationComboWidth = 0.0;
        
        // Each label is added as an item and measured in the combo's font; for widths 30, 42 and
        // 36 the widest is 42, giving a combo width of 42 + 35 = 77.
        foreach (string currString in justificationStrings)
            {
            combo.Items.Add (currString);
            double stringWidth = DgnDisplayUIUtilities.MeasureStringWidth (currString, combo);
            if (stringWidth > justificationComboWidth)
                {
                justificationComboWidth = stringWidth;
                }
            }

        combo.Width = justificationComboWidth + 35;

        // Labels sit in the auto-sized column 0 and inputs in the star column 1, one row per
        // value; AddChild takes the column before the row.
        var inputGrid = new BGrid ();
        inputGrid.AddColumnDefinition (GridLength.Auto);
        inputGrid.AddColumnDefinition (new GridLength (1.0, GridUnitType.Star));
        inputGrid.AddRowDefinition (GridLength.Auto);
        inputGrid.AddRowDefinition (GridLength.Auto);
        inputGrid.AddRowDefinition (GridLength.Auto);
        inputGrid.AddChild (editEdfLengthLabel, 0, 0);
        inputGrid.AddChild (editEdfLengthTextBox, 1, 0);
        inputGrid.AddChild (editEdfValueLabel, 0, 1);
        inputGrid.AddChild (editEdfValueTextBox, 1, 1);
        inputGrid.AddChild (editEdfJustificationLabel, 0, 2);
        inputGrid.AddChild (combo, 1, 2);

        // IsDefault lets Enter trigger OK.
        var okButton = new Button ();
        okButton.Click += OnOkClick;
        okButton.Content = DgnDisplayUIStrings.ItemLabel_OK;
        okButton.IsDefault = true;

        m_cancelButton = new Button ();
        m_cancelButton.Click += OnCancelClick;
        m_cancelButton.Content = DgnDisplayUIStrings.ItemLabel_Cancel;
        m_cancelButton.IsCancel = true;

        // Stays null when inserting; the later style, padding and layout steps all check for that.
        Button dropButton = null;
        if (!isForInsert)
            {
            dropButton = new Button ();
            dropButton.Click += OnDropClick;
            dropButton.Content = DgnDisplayUIStrings.ItemLabel_Drop;
            dropButton.HorizontalAlignment = HorizontalAlignment.Left;
            }

        // These data triggers disable any button using dialogButtonStyle while either text box has
        // a validation error; Cancel keeps the base style and stays enabled.
        var editEdfLengthInvalidTrigger = new DataTrigger ();
        editEdfLengthInvalidTrigger.Binding = WpfBindingFactory.CreateToPropertyOfObject ("(Validation.HasError)", editEdfLengthTextBox);
        editEdfLengthInvalidTrigger.Value = true;

        var editEdfValueInvalidTrigger = new DataTrigger ();
        editEdfValueInvalidTrigger.Binding = WpfBindingFactory.CreateToPropertyOfObject ("(Validation.HasError)", editEdfValueTextBox);
        editEdfValueInvalidTrigger.Value = true;

        var dialogButtonStyle = new Style (typeof(Button), (Style) this.TryFindResource(typeof(Button)));
        editEdfLengthInvalidTrigger.Setters.Add (new Setter (Button.IsEnabledProperty, false));
        editEdfValueInvalidTrigger.Setters.Add (new Setter (Button.IsEnabledProperty, false));
        dialogButtonStyle.Triggers.Add (editEdfLengthInvalidTrigger);
        dialogButtonStyle.Triggers.Add (editEdfValueInvalidTrigger);
        okButton.Style = dialogButtonStyle;

        // Padding is applied only when the resource exists; otherwise the buttons keep their
        // style's padding.
        object resourceObject = this.TryFindResource ("buttonPadding");
        if (resourceObject != null)
            {
            okButton.Padding = (Thickness)resourceObject;
            }

        if (null != dropButton)
            {
            dropButton.Style = dialogButtonStyle;

            if (resourceObject != null)
                {
                dropButton.Padding = (Thickness)resourceObject;
                }
            }

        // One row of two equal columns, so OK and Cancel get the same width and sit at the right
        // edge.
        var buttonGrid = new UniformGrid ();
        buttonGrid.Columns = 2;
        buttonGrid.HorizontalAlignment = HorizontalAlignment.Right;
        buttonGrid.Rows = 1;
        buttonGrid.Children.Add (okButton);
        buttonGrid.Children.Add (m_cancelButton);

        // Row 0 holds the inputs across both columns, row 1 a fixed-height separator, and row 2
        // has Drop in column 0 and OK/Cancel in column 1.
        var mainGrid = new BGrid ();
        mainGrid.AddColumnDefinition (GridLength.Auto);
        mainGrid.AddColumnDefinition (GridLength.Auto);
        mainGrid.AddRowDefinition (GridLength.Auto);
        mainGrid.AddRowDefinition (new GridLength (DgnTextEditorResourceDictionary.GetDefaultSeparatorCellHeight (), GridUnitType.Pixel));
        mainGrid.AddRowDefinition (GridLength.Auto);

        mainGrid.AddChild (inputGrid, 0, 0, 2, 1);
        mainGrid.AddChild (new Separator(), 0, 1, mainGrid.ColumnDefinitions.Count, 1);
        mainGrid.AddChild (buttonGrid, 1, 2, 1, 1);
        if (null != dropButton)
            {
            mainGrid.AddChild (dropButton, 0, 2, 1, 1);
            }

        WpfUtilities.ApplyUniformCellMargin (mainGrid, DgnTextEditorResourceDictionary.GetDefaultGridCellMargin ());

        Content = mainGrid;

        m_initialInputControl   = isForInsert ? (UIElement)editEdfLengthTextBox : (UIElement)editEdfValueTextBox;
        m_valueInputControl     = editEdfValueTextBox;
        // Read after SetBinding, because a binding expression exists only once the binding is set.
        m_edfLengthTextBinding  = editEdfLengthTextBox.GetBindingExpression (TextBox.TextProperty);
        m_edfValueTextBinding   = editEdfValueTextBox.GetBindingExpression (TextBox.TextProperty);

        DialogInformation.FeatureTrackOpen (this);
        }

    /// <summary>
    /// Updates the allowed length first, then forces the value text through validation again, so a
    /// value accepted under the old length is checked against the new one and can switch on the
    /// error trigger that disables OK.
    /// </summary>
    void OnEdfLengthChanged (DependencyPropertyChangedEventArgs args)
        {
        m_edfValueValidator.SetAllowedLength ((byte)args.NewValue);
        m_edfValueTextBinding.UpdateSource ();
        }

    /// <summary>
    /// The static form required by PropertyChangedCallback; it forwards to the instance method on
    /// the window whose property changed.
    /// </summary>
    static void OnEdfLengthChanged (DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
        ((EdfModalEditor)obj).OnEdfLengthChanged (args);
        }

    /// <summary>
    /// Tells the host that editing ended; the host reads the result and values from this editor.
    /// </summary>
    unsafe void SendDoneEditingToHost ()
        {
        if (null != m_host)
            Module1.edfEditorHost_onDoneEditing (m_host);
        }

    /// <summary>
    /// The result is set before anything else, so both a ShowDialog caller and the host callback
    /// read Ok.
    /// </summary>
    void OnOkClick (object sender, RoutedEventArgs args)
        {
        m_result = EdfEditorResult.Ok;

        // If we're modal, we should take control and return.
        if (ComponentDispatcher.IsThreadModal)
            {
            // Setting DialogResult ends ShowDialog with true; this path does not notify the host.
            DialogResult = true;
            }
        else
            {
            // Close runs before the host is told, so the window is already closed when the host
            // reads the result; without auto-close, the window stays open.
            if (m_shouldAutoClose)
                {
                Close ();
                SendDoneEditingToHost ();
                }
            else
                {
                SendDoneEditingToHost ();
                }
            }
        }

    /// <summary>
    /// Same flow as OK; DialogResult is also true here, so a modal caller must read
    /// GetEdfEditorResult to tell Drop from OK.
    /// </summary>
    void OnDropClick (object sender, RoutedEventArgs args)
        {
        m_result = EdfEditorResult.DropEdf;

        // If we're modal, we should take control and return.
        if (ComponentDispatcher.IsThreadModal)
            {
            DialogResult = true;
            }
        else
            {
            if (m_shouldAutoClose)
                {
                Close ();
                SendDoneEditingToHost ();
                }
            else
                {
                SendDoneEditingToHost ();
                }
            }
        }

    /// <summary>
    /// Same flow as OK, except that DialogResult is false when modal.
    /// </summary>
    void OnCancelClick (object sender, RoutedEventArgs args)
        {
        m_result = EdfEditorResult.Cancel;

        // If we're modal, we should take control and return.
        if (ComponentDispatcher.IsThreadModal)
            {
            DialogResult = false;
            }
        else
            {
            if (m_shouldAutoClose)
                {
                Close ();
                SendDoneEditingToHost ();
                }
            else
                {
                SendDoneEditingToHost ();
                }
            }
        }

    /// <summary>
    /// On first activation only, focus moves to the chosen box and both text bindings push their
    /// current text through their rules, so invalid starting values show errors and disable OK at
    /// once. The length goes first, so a length change re-checks the value before the value's own
    /// update.
    /// </summary>
    protected sealed override void OnActivated (EventArgs args)
        {
        base.OnActivated (args);

        // We want the input controls the update anything bound to their Text property when the dialog first appears.
        if (m_isFirstActivate)
            {
            m_initialInputControl.Focus ();
            m_edfLengthTextBinding.UpdateSource ();
            m_edfValueTextBinding.UpdateSource ();
            m_isFirstActivate = false;
            }
        }

    protected sealed override void OnClosed (EventArgs args)
        {
        base.OnClosed (args);
        }

    /// <summary>
    /// Show is modeless and returns at once.
    /// </summary>
    public void ShowEditorWindow ()
        {
        this.Show ();
        }

    /// <summary>
    /// Records the result first; when modal, any result other than Cancel, DropEdf included,
    /// becomes DialogResult true. The host is not notified on either path.
    /// </summary>
    public void CloseEditorWindow (EdfEditorResult editorResult)
        {
        m_result = editorResult;

        if (ComponentDispatcher.IsThreadModal)
            {
            bool isOkResult = (EdfEditorResult.Cancel != editorResult);
            DialogResult = isOkResult;
            }
        else
            {
            Close ();
            }
        }

    public void SetEdfValue (string newVal)
        {
        EdfValue = newVal;
        }

    /// <summary>
    /// A value different from the current one re-checks the value text against the new length
    /// through the change callback.
    /// </summary>
    public void SetEdfLength (byte newVal)
        {
        EdfLength = newVal;
        }

    public void SetEdfJustification (byte newVal)
        {
        EdfJustification = newVal;
        }

    /// <summary>
    /// If the value box already has focus, Focus would not select its text again, so SelectAll does
    /// it; otherwise only focus is moved to the box.
    /// </summary>
    public void TakeFocusAndSelectEdfValue ()
        {
        Focus ();       // This gives us focus is user tabbed to the window, and thus our controls are in focus.

        // Now select the desired control.
        if (m_valueInputControl.IsFocused)
            {
            m_valueInputControl.SelectAll ();   
            }
        else
            {
            m_valueInputControl.Focus ();
            }
        }

    public string GetEdfValue ()
        {
        return EdfValue;
        }

    public byte GetEdfLength ()
        {
        return EdfLength;
        }

    public byte GetEdfJustification ()
        {
        return EdfJustification;
        }
    }

internal sealed partial class JustificationToIconConverter : IValueConverter
    {
    /// <summary>
    /// Side length passed to the icon factory, in the same units for every icon this converter
    /// creates.
    /// </summary>
    int m_iconSize;
    /// <summary>
    /// Cache keyed by justification value; entries are added and never removed, one per distinct
    /// value converted.
    /// </summary>
    Dictionary<uint, System.Windows.Media.ImageSource> m_iconMap;

    public JustificationToIconConverter (int iconSize)
        {
        m_iconSize = iconSize;
        m_iconMap = new Dictionary<uint, System.Windows.Media.ImageSource> ();
        }

    /// <summary>
    /// Only a boxed uint is accepted; any other type, such as a boxed int or a byte, asserts in
    /// debug builds and yields UnsetValue.
    /// </summary>
    public object Convert (object value, Type ignored1, object ignored2, System.Globalization.CultureInfo ignored3)
        {
        if (!typeof (uint).IsInstanceOfType (value))
            {
            Debug.Assert (false, "Invalid justification value type.");
            return DependencyProperty.UnsetValue;
            }
        uint val = (uint)value;

        if (m_iconMap.ContainsKey (val))
            {
            return m_iconMap[val];
            }

        return GetIconForJustification (val);
        }

    /// <summary>
    /// The host's icon for the justification, m_iconSize square, kept in the map for later calls.
    /// </summary>
    private unsafe System.Windows.Media.ImageSource GetIconForJustification (uint justification)
        {
        // ASCII bytes of the name with a terminating NUL for the native call, for example
        // "TextJustification2\0" for 2; fixed pins the array for the call.
        byte[] iconName = System.Text.Encoding.ASCII.GetBytes (string.Format ("TextJustification{0}\0", justification));
        System.Windows.Media.ImageSource icon;
        fixed (byte* name = iconName)
            icon = DgnDisplayUIUtilities.CreateImageSourceForDgnViewIcon ((sbyte*) name, (uint) m_iconSize);
        // Whatever the factory returns is cached, so later conversions of this value skip the
        // native call.
        m_iconMap[justification] = icon;
        return icon;
        }

    /// <summary>
    /// One-way only; asserts and returns null.
    /// </summary>
    public object ConvertBack (object ignored1, Type ignored2, object ignored3, System.Globalization.CultureInfo ignored4)
        {
        Debug.Assert (false, "Cannot convert from image to justification value.");
        return null;
        }
    }

/// <summary>
/// Builds a wrapping TextBlock tooltip from a fixed base string and the bound value.
/// </summary>
internal sealed class FormatStringToolTipConverter : IValueConverter
    {
    string m_baseString;
    string m_formatString;

    public FormatStringToolTipConverter (string baseString, string formatString)
        {
        m_baseString    = baseString;
        m_formatString  = formatString;
        }

    /// <summary>
    /// A null value gives the base string alone; otherwise the format receives the base as {0} and
    /// the value as {1}, so "{0} ({1})" with "Size" and 12 gives "Size (12)". A new TextBlock is
    /// built on every call.
    /// </summary>
    public object Convert (object value, Type ignored1, object ignored2, System.Globalization.CultureInfo ignored3)
        {
        string rawString;

        if (null == value)
            {
            rawString = m_baseString;
        }
        else
            {
            rawString = string.Format (m_formatString, m_baseString, value);
            }

        return new System.Windows.Controls.TextBlock { Text = rawString, TextWrapping = TextWrapping.Wrap };
        }

    /// <summary>
    /// One-way only; always throws.
    /// </summary>
    public object ConvertBack (object ignored1, Type ignored2, object ignored3, System.Globalization.CultureInfo ignored4)
        {
        throw new NotSupportedException ();
        }
    }

internal sealed partial class TextColorRepToSwatchConverter : IValueConverter
    {
    /// <summary>
    /// Side length of the swatch square; 0 until SetImageDim is called.
    /// </summary>
    double  m_imageDim;
    uint    m_levelId;

    public double GetImageDim () 
        {
        return m_imageDim;
        }

    public void SetImageDim (double newVal)
        {
        m_imageDim = newVal;
        }

    public uint GetLevelId ()
        {
        return m_levelId;
        }

    public void SetLevelId (uint newVal)
        {
        m_levelId = newVal;
        }

    /// <summary>
    /// A square swatch of the text colour, m_imageDim on a side.
    /// </summary>
    public object Convert (object value, Type ignored1, object ignored2, System.Globalization.CultureInfo ignored3)
        {
        // Any non-ColorRep value, null included, yields UnsetValue.
        if (!(value is ColorRep))
            return DependencyProperty.UnsetValue;
        // Filled with the colour's Rgb and outlined with a black pen 1.0 wide.
        var swatch = new System.Windows.Media.GeometryDrawing (new SolidColorBrush (((ColorRep) value).Rgb), new Pen (Brushes.Black, 1.0),
                                                                new System.Windows.Media.RectangleGeometry (new Rect (0, 0, m_imageDim, m_imageDim)));
        return new System.Windows.Media.DrawingImage (swatch);
        }

    public object ConvertBack (object value, Type ignored1, object ignored2, System.Globalization.CultureInfo ignored3)
        {
        throw new NotSupportedException ();
        }
    }

internal sealed partial class FontHeightInWUsTextConverter : IValueConverter
    {
    /// <summary>
    /// Model used for formatting and parsing; the converter stores the pointer and does not own it.
    /// </summary>
    unsafe DgnModel* m_model;

    public unsafe FontHeightInWUsTextConverter (DgnModel* model)
        {
        m_model = model;
        }

    /// <summary>
    /// A font height in the model's units as text in its working units.
    /// </summary>
    public unsafe object Convert (object value, Type ignored1, object ignored2, System.Globalization.CultureInfo ignored3)
        {
        // Only a boxed double is formatted; other values yield UnsetValue.
        if (!(value is double))
            return DependencyProperty.UnsetValue;
        return Module1.dgnModel_formatDistance (m_model, (double) value);
        }

    /// <summary>
    /// Text in the model's working units as a font height in its units; text that does not read as
    /// a distance leaves the source unchanged.
    /// </summary>
    public unsafe object ConvertBack (object value, Type ignored1, object ignored2, System.Globalization.CultureInfo ignored3)
        {
        double height;
        // The string check runs first, so the parse is only attempted on strings, and height is
        // read only when the parse returns true.
        if (!(value is string) || !Module1.dgnModel_parseDistance (m_model, (string) value, &height))
            return DependencyProperty.UnsetValue;
        return height;
        }
    }

/// <summary>
/// Carries the font and symbol of a context menu that is opening; handlers add items through
/// AddMenuItem, and the raiser reads them back through GetMenuItems.
/// </summary>
public class SymbolContextMenuOpeningEventArgs : RoutedEventArgs
    {
    DgnFontHolder   m_font;
    string          m_symbol;
    List<MenuItem>  m_menuItems;

    public DgnFontHolder GetFont ()
        {
        return m_font;
        }

    public string GetSymbol ()
        {
        return m_symbol;
        }

    internal IEnumerable<MenuItem> GetMenuItems ()
        {
        return m_menuItems;
        }

    /// <summary>
    /// Internal, so only this assembly can raise the event with these arguments.
    /// </summary>
    internal SymbolContextMenuOpeningEventArgs (DgnFontHolder font, string symbol)
        {
        m_font = font;
        m_symbol = symbol;
        // Starts empty; AddMenuItem appends in call order and does not check for duplicates.
        m_menuItems = new List<MenuItem> ();
        }

    public void AddMenuItem (MenuItem menuItem)
        {
        m_menuItems.Add (menuItem);
        }
    }
}
