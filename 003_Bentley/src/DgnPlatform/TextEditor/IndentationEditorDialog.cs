/*
 * A modal WPF window for editing a first-line indent, a hanging indent and a list of custom tab
 * stops, all held in dependency properties on the window and exposed as public properties. The
 * constructor builds the whole layout in code and binds each text field to one of these properties
 * through a validation rule. Triggers show the first validation error as a tooltip and disable OK
 * or Add while a field is invalid. Tab stops typed in the add field are inserted into the list in
 * ascending order without duplicates. Collection change events keep Remove All enabled only while
 * the list is non-empty, and Enter presses Add while the add field has focus and OK otherwise.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Bentley.UI;
using Bentley.UI.Attributes;
using Bentley.UI.Controls.Wpf;

namespace Bentley.DgnPlatform.TextEditor
{
[DialogInformation (OpenKeyin="NEEDSWORK_OPENKEYIN", CloseKeyin="", EnglishTitle="Indentation Editor", FeatureTrackingId="0b2a67da-3aa9-11e4-8269-6894231a2840", SourceFile="$Source: DgnDisplayUI/DgnTextEditor/IndentationEditor.h $")]
internal class IndentationEditorDialog : Window
    {
    /// <summary>
    /// Defaults to null. The change callback moves the CollectionChanged subscription from the old
    /// list to the new one and refreshes the Remove All button, so that button must exist before
    /// any value is assigned.
    /// </summary>
    public static readonly DependencyProperty CustomTabStopsProperty = DependencyProperty.Register ("CustomTabStops", typeof (IList<double>), typeof (IndentationEditorDialog), new FrameworkPropertyMetadata (null, OnCustomTabStopsChanged));

    public static readonly DependencyProperty FirstLineIndentProperty    = DependencyProperty.Register ("FirstLineIndent",    typeof (double), typeof (IndentationEditorDialog), new FrameworkPropertyMetadata (0.0));
    public static readonly DependencyProperty HangingIndentProperty      = DependencyProperty.Register ("HangingIndent",      typeof (double), typeof (IndentationEditorDialog), new FrameworkPropertyMetadata (0.0));
    
    /// <summary>
    /// Raw text of the add field, initially "4.0". It is parsed to a double only when Add is
    /// clicked.
    /// </summary>
    private static readonly DependencyProperty NewCustomTabStopProperty  = DependencyProperty.Register ("NewCustomTabStop",  typeof (string), typeof (IndentationEditorDialog), new FrameworkPropertyMetadata ("4.0"));

    /// <summary>
    /// True until the first OnActivated call, which uses it to move focus to the add field exactly
    /// once.
    /// </summary>
    private bool         m_isFirstActivate;
    /// <summary>
    /// OK and Add are kept as fields because the add field's focus handlers swap which of them is
    /// the default button.
    /// </summary>
    private Button       m_dialogOkButton;
    private Button       m_addCustomTabStopButton;
    private Button       m_removeAllCustomTabStopsButton;
    private TextBox      m_addCustomTabStopField;
    /// <summary>
    /// Shows CustomTabStops; its selected value is what Remove deletes.
    /// </summary>
    private ListBox      m_customTabStopsList;

/*---------------------------------------------------------------------------------**//**
* @bsimethod                                                                      @isa
+---------------+---------------+---------------+---------------+---------------+------*/
public IList<double> CustomTabStops
    {
    get { return (IList<double>) GetValue (CustomTabStopsProperty); }
    set { SetValue (CustomTabStopsProperty, value); }
    }

/*---------------------------------------------------------------------------------**//**
* @bsimethod                                                                      @isa
+---------------+---------------+---------------+---------------+---------------+------*/
public double FirstLineIndent
    {
    get { return (double) GetValue (FirstLineIndentProperty); }
    set { SetValue (FirstLineIndentProperty, value); }
    }
    
/*---------------------------------------------------------------------------------**//**
* @bsimethod                                                                      @isa
+---------------+---------------+---------------+---------------+---------------+------*/
public double HangingIndent
    {
    get { return (double) GetValue (HangingIndentProperty); }
    set { SetValue (HangingIndentProperty, value); }
    }

/*---------------------------------------------------------------------------------**//**
* @bsimethod                                                                      @isa
+---------------+---------------+---------------+---------------+---------------+------*/
private string NewCustomTabStop
    {
    get { return (string) GetValue (NewCustomTabStopProperty); }
    set { SetValue (NewCustomTabStopProperty, value); }
    }

/*---------------------------------------------------------------------------------**//**
* @bsimethod                                                                      @isa
+---------------+---------------+---------------+---------------+---------------+------*/
public IndentationEditorDialog() : base ()
    {
    m_isFirstActivate                = true;
    m_dialogOkButton                 = null;
    m_addCustomTabStopButton         = null;
    m_removeAllCustomTabStopsButton  = null;
    m_addCustomTabStopField          = null;
    m_customTabStopsList             = null;

    // Merged before any resource lookup below, so those lookups can also search the shared
    // dictionary.
    Resources.MergedDictionaries.Add (DgnTextEditorResourceDictionary.GetSharedInstance ());

    Background              = SystemColors.ControlBrush;
    ResizeMode              = ResizeMode.NoResize;
    // The window cannot be resized and takes its size from the layout built below.
    SizeToContent           = SizeToContent.WidthAndHeight;
    SnapsToDevicePixels     = true;
    Title                   = DgnDisplayUIStrings.WindowTitle_IndentationEditor;
    WindowStartupLocation   = WindowStartupLocation.CenterOwner;
    
    var indentLevelGrid = new BGrid ();
    // Four columns hold label, field, label and field in one row. The two star columns share the
    // spare width between the two fields' cells.
    indentLevelGrid.AddColumnDefinition (GridLength.Auto);
    indentLevelGrid.AddColumnDefinition (new GridLength (1.0, GridUnitType.Star));
    indentLevelGrid.AddColumnDefinition (GridLength.Auto);
    indentLevelGrid.AddColumnDefinition (new GridLength (1.0, GridUnitType.Star));
    indentLevelGrid.AddRowDefinition (GridLength.Auto);
    
    var firstLineLabel                  = new System.Windows.Controls.TextBlock ();
    firstLineLabel.Text                 = DgnDisplayUIStrings.ItemLabel_FirstLineIndent;
    firstLineLabel.VerticalAlignment    = VerticalAlignment.Center;
    firstLineLabel.HorizontalAlignment  = HorizontalAlignment.Right;
    
    var firstLineField                  = new SelectOnFocusTextBox ();
    firstLineField.HorizontalAlignment  = HorizontalAlignment.Left;
    // Sized to the measured width of ten '8' characters in this box's font.
    firstLineField.Width                = DgnDisplayUIUtilities.MeasureStringWidth ("8888888888", firstLineField);
    
    var hangingLabel                    = new System.Windows.Controls.TextBlock ();
    hangingLabel.Text                   = DgnDisplayUIStrings.ItemLabel_HangingIndent;
    hangingLabel.VerticalAlignment      = VerticalAlignment.Center;
    hangingLabel.HorizontalAlignment    = HorizontalAlignment.Right;
    
    var hangingField                    = new SelectOnFocusTextBox ();
    hangingField.HorizontalAlignment    = HorizontalAlignment.Left;
    hangingField.Width                  = DgnDisplayUIUtilities.MeasureStringWidth ("8888888888", hangingField);

    // Each text field gets its own Style with a trigger that, while Validation.HasError is true,
    // sets the tooltip to the first error's message.
    var firstLineIndentFieldErrorTrigger = new Trigger ();
    firstLineIndentFieldErrorTrigger.Property = Validation.HasErrorProperty;
    firstLineIndentFieldErrorTrigger.Value = true;
    
    var hangingIndentFieldErrorTrigger = new Trigger ();
    hangingIndentFieldErrorTrigger.Property = Validation.HasErrorProperty;
    hangingIndentFieldErrorTrigger.Value = true;
    
    // TryFindResource returns null when no style is found, and a Style based on null simply has no
    // base.
    var baseTextBoxStyle = (Style)TryFindResource (typeof (SelectOnFocusTextBox));

    var firstLineToolTipTextBoxStyle = new Style (typeof (SelectOnFocusTextBox), baseTextBoxStyle);
    var hangingToolTipTextBoxStyle   = new Style (typeof (SelectOnFocusTextBox), baseTextBoxStyle);

    // The path reads the first entry of the attached Validation.Errors list. The setter applies
    // only while HasError is true, when that list has at least one entry.
    firstLineIndentFieldErrorTrigger.Setters.Add (new Setter (FrameworkElement.ToolTipProperty, WpfBindingFactory.CreateToSelf ("(Validation.Errors)[0].ErrorContent")));
    firstLineToolTipTextBoxStyle.Triggers.Add (firstLineIndentFieldErrorTrigger);
    firstLineField.Style = firstLineToolTipTextBoxStyle;
    
    hangingIndentFieldErrorTrigger.Setters.Add (new Setter (FrameworkElement.ToolTipProperty, WpfBindingFactory.CreateToSelf ("(Validation.Errors)[0].ErrorContent")));
    hangingToolTipTextBoxStyle.Triggers.Add (hangingIndentFieldErrorTrigger);
    hangingField.Style = hangingToolTipTextBoxStyle;

    // Binds to this window's property through the validation rule and updates the source on every
    // keystroke, so an invalid entry flags the field, and disables OK, as soon as it is typed.
    var firstLineFieldBinding   = WpfBindingFactory.CreateToPropertyOfObject ("FirstLineIndent", this, new IndentationValueValidationRule (true), UpdateSourceTrigger.PropertyChanged);
    // "F02" formats with two decimals, so 1.5 shows as "1.50".
    firstLineFieldBinding.StringFormat = "F02";
    var hangingFieldBinding     = WpfBindingFactory.CreateToPropertyOfObject ("HangingIndent",   this, new IndentationValueValidationRule (true), UpdateSourceTrigger.PropertyChanged);
    hangingFieldBinding.StringFormat = "F02";
    
    firstLineField.SetBinding (TextBox.TextProperty, firstLineFieldBinding);
    hangingField.SetBinding (TextBox.TextProperty,   hangingFieldBinding);

    // Arguments are column then row here, matching the four columns and single row defined above.
    indentLevelGrid.AddChild (firstLineLabel,   0, 0);
    indentLevelGrid.AddChild (firstLineField,   1, 0);
    indentLevelGrid.AddChild (hangingLabel,     2, 0);
    indentLevelGrid.AddChild (hangingField,     3, 0);
    
    // The top margin of 12 separates this header from the indent row above.
    var customTabStopLabel = CreateSectionHeaderElement (DgnDisplayUIStrings.ItemLabel_CustomTabStops);
    customTabStopLabel.Margin = new Thickness (0, 12, 0, 0);
    
    m_addCustomTabStopField                          = new SelectOnFocusTextBox ();
    // The focus handlers swap the default button, so Enter adds a tab stop while typing here and
    // presses OK elsewhere.
    m_addCustomTabStopField.GotFocus                += OnAddCustomTabStopFieldGotFocus;
    m_addCustomTabStopField.HorizontalAlignment      = HorizontalAlignment.Stretch;
    m_addCustomTabStopField.LostFocus               += OnAddCustomTabStopFieldLostFocus;
    m_addCustomTabStopField.MinWidth                 = DgnDisplayUIUtilities.MeasureStringWidth ("8888888888", m_addCustomTabStopField);
    
    m_customTabStopsList                             = new ListBox ();
    m_customTabStopsList.HorizontalAlignment         = HorizontalAlignment.Stretch;
    // FindResource throws if no TabStopDoubleTemplate is found in the window's resources, its
    // merged dictionaries or the application.
    m_customTabStopsList.ItemTemplate                = (DataTemplate)FindResource ("TabStopDoubleTemplate");
    m_customTabStopsList.MinHeight                   = 100;
    m_customTabStopsList.SetValue (ScrollViewer.VerticalScrollBarVisibilityProperty, ScrollBarVisibility.Visible);
    
    m_addCustomTabStopButton                         = new Button ();
    m_addCustomTabStopButton.Click                  += OnAddCustomTabStopButtonClick;
    m_addCustomTabStopButton.Content                 = DgnDisplayUIStrings.ItemLabel_Add;
    
    var removeCustomTabStopButton                    = new Button ();
    removeCustomTabStopButton.Click                 += OnRemoveCustomTabStopButtonClick;
    removeCustomTabStopButton.Content                = DgnDisplayUIStrings.ItemLabel_Remove;
    
    m_removeAllCustomTabStopsButton                  = new Button ();
    m_removeAllCustomTabStopsButton.Click           += OnRemoveAllCustomTabStopsButtonClick;
    m_removeAllCustomTabStopsButton.Content          = DgnDisplayUIStrings.ItemLabel_RemoveAll;

    var addCustomTabStopFieldErrorTrigger            = new Trigger ();
    addCustomTabStopFieldErrorTrigger.Property       = Validation.HasErrorProperty;
    addCustomTabStopFieldErrorTrigger.Value          = true;
    
    // The add field gets the same error-tooltip style as the indent fields.
    var toolTipTextBoxStyle                          = new Style (typeof (SelectOnFocusTextBox), baseTextBoxStyle);
    addCustomTabStopFieldErrorTrigger.Setters.Add (new Setter (FrameworkElement.ToolTipProperty, WpfBindingFactory.CreateToSelf ("(Validation.Errors)[0].ErrorContent")));
    toolTipTextBoxStyle.Triggers.Add (addCustomTabStopFieldErrorTrigger);
    m_addCustomTabStopField.Style                    = toolTipTextBoxStyle;
    
    // While the add field has a validation error this trigger disables Add. A disabled default
    // button also ignores Enter, so the rejected text cannot be added either way.
    var addCustomTabStopButtonDisabledTrigger        = new DataTrigger();
    addCustomTabStopButtonDisabledTrigger.Binding    = WpfBindingFactory.CreateToPropertyOfObject ("(Validation.HasError)", m_addCustomTabStopField);
    addCustomTabStopButtonDisabledTrigger.Value      = true;
    
    var addCustomTabStopButtonStyle                  = new Style (typeof (Button), (Style) TryFindResource (typeof (Button)));
    addCustomTabStopButtonDisabledTrigger.Setters.Add (new Setter (FrameworkElement.IsEnabledProperty, false));
    addCustomTabStopButtonStyle.Triggers.Add (addCustomTabStopButtonDisabledTrigger);
    m_addCustomTabStopButton.Style                   = addCustomTabStopButtonStyle;
    
    // The padding resource is optional. It is looked up once and applied to Add and OK only when
    // found; the cast throws if it exists but is not a Thickness.
    object paddingProperty = TryFindResource ("buttonPadding");
    if (null != paddingProperty)
        m_addCustomTabStopButton.Padding                 = (Thickness) paddingProperty;

    // Unlike the indent fields, this rule is built with false. Updating on each keystroke keeps
    // NewCustomTabStop and Add's enabled state current while typing.
    m_addCustomTabStopField.SetBinding     (TextBox.TextProperty,        WpfBindingFactory.CreateToPropertyOfObject ("NewCustomTabStop", this, new IndentationValueValidationRule (false), UpdateSourceTrigger.PropertyChanged));
    // The list displays CustomTabStops itself, so when that is an observable collection, as the
    // one assigned below is, inserts and removals appear without rebinding.
    m_customTabStopsList.SetBinding        (ItemsControl.ItemsSourceProperty, WpfBindingFactory.CreateToPropertyOfObject ("CustomTabStops", this));
    // Remove is enabled according to the list's SelectedIndex passed through
    // EnabledIfSelectionValueConverter.
    removeCustomTabStopButton.SetBinding (UIElement.IsEnabledProperty,  WpfBindingFactory.CreateToPropertyOfObject ("SelectedIndex", m_customTabStopsList, new EnabledIfSelectionValueConverter ()));

    var tabStopGrid = new BGrid ();
    // The add field and Add sit in row 0, and the list spans rows 1 to 3 of column 0. Remove and
    // Remove All sit in rows 2 and 3 of column 1, and the empty star row 1 above them pushes them
    // to the bottom of the list.
    tabStopGrid.AddColumnDefinition (new GridLength (1.0, GridUnitType.Star));
    tabStopGrid.AddColumnDefinition (GridLength.Auto);
    tabStopGrid.AddRowDefinition (GridLength.Auto);
    tabStopGrid.AddRowDefinition (new GridLength (1.0, GridUnitType.Star));
    tabStopGrid.AddRowDefinition (GridLength.Auto);
    tabStopGrid.AddRowDefinition (GridLength.Auto);

    tabStopGrid.AddChild (m_addCustomTabStopField,             0, 0);
    // Column 0, row 1, spanning one column and three rows.
    tabStopGrid.AddChild (m_customTabStopsList,                0, 1, 1, 3);
    tabStopGrid.AddChild (m_addCustomTabStopButton,            1, 0);
    tabStopGrid.AddChild (removeCustomTabStopButton,           1, 2);
    tabStopGrid.AddChild (m_removeAllCustomTabStopsButton,     1, 3);

    m_dialogOkButton                            = new Button ();
    m_dialogOkButton.Click                     += OnOkClick;
    m_dialogOkButton.Content                    = DgnDisplayUIStrings.ItemLabel_OK;
    
    var     cancelButton                        = new Button ();
    cancelButton.Content                        = DgnDisplayUIStrings.ItemLabel_Cancel;
    // As the cancel button it also answers Esc, and closing a modal dialog through it leaves
    // DialogResult false.
    cancelButton.IsCancel                       = true;
    
    var buttonPanel                             = new System.Windows.Controls.Primitives.UniformGrid ();
    // Two equal columns give OK and Cancel the same width.
    buttonPanel.Columns                         = 2;
    buttonPanel.HorizontalAlignment             = HorizontalAlignment.Right;
    buttonPanel.Rows                            = 1;
    buttonPanel.Children.Add (m_dialogOkButton);
    buttonPanel.Children.Add (cancelButton);

    // OK gets its own style with two triggers, one per indent field, so it is disabled while
    // either field has a validation error.
    var firstLineIndentFieldDisableTrigger      = new DataTrigger();
    firstLineIndentFieldDisableTrigger.Binding  = WpfBindingFactory.CreateToPropertyOfObject ("(Validation.HasError)", firstLineField);
    firstLineIndentFieldDisableTrigger.Value    = true;
    
    var hangingIndentFieldDisableTrigger        = new DataTrigger();
    hangingIndentFieldDisableTrigger.Binding    = WpfBindingFactory.CreateToPropertyOfObject ("(Validation.HasError)", hangingField);
    hangingIndentFieldDisableTrigger.Value      = true;
    
    var okButtonStyle                           = new Style (typeof (Button), (Style) TryFindResource (typeof (Button)));
    firstLineIndentFieldDisableTrigger.Setters.Add (new Setter (FrameworkElement.IsEnabledProperty, false));
    hangingIndentFieldDisableTrigger.Setters.Add (new Setter (FrameworkElement.IsEnabledProperty, false));
    okButtonStyle.Triggers.Add (firstLineIndentFieldDisableTrigger);
    okButtonStyle.Triggers.Add (hangingIndentFieldDisableTrigger);
    m_dialogOkButton.Style                      = okButtonStyle;
    
    if (null != paddingProperty)
        m_dialogOkButton.Padding                    = (Thickness) paddingProperty;
    
    var layoutGrid = new BGrid ();
    layoutGrid.AddColumnDefinition (GridLength.Auto);
    layoutGrid.AddRowDefinition (GridLength.Auto);
    layoutGrid.AddRowDefinition (GridLength.Auto);
    layoutGrid.AddRowDefinition (GridLength.Auto);
    layoutGrid.AddRowDefinition (GridLength.Auto);
    // Fixed-height row that holds the separator.
    layoutGrid.AddRowDefinition (new GridLength (DgnTextEditorResourceDictionary.GetDefaultSeparatorCellHeight (), GridUnitType.Pixel));
    layoutGrid.AddRowDefinition (GridLength.Auto);
    
    layoutGrid.AddChild (CreateSectionHeaderElement (DgnDisplayUIStrings.ItemLabel_Indentation), 0, 0);
    layoutGrid.AddChild (indentLevelGrid, 0, 1);
    layoutGrid.AddChild (customTabStopLabel, 0, 2);
    layoutGrid.AddChild (tabStopGrid, 0, 3);
    layoutGrid.AddChild (new Separator (), 0, 4);
    layoutGrid.AddChild (buttonPanel, 0, 5);
    WpfUtilities.ApplyUniformCellMargin (layoutGrid, DgnTextEditorResourceDictionary.GetDefaultGridCellMargin ());
    
    Content = layoutGrid;
    // Assigned last because this fires OnCustomTabStopsChanged, which needs
    // m_removeAllCustomTabStopsButton to exist. It subscribes to the new empty collection and
    // starts Remove All disabled.
    CustomTabStops = new System.Collections.ObjectModel.ObservableCollection<double> ();

    DialogInformation.FeatureTrackOpen (this);
    }
    
/*---------------------------------------------------------------------------------**//**
* @bsimethod                                                                      @isa
+---------------+---------------+---------------+---------------+---------------+------*/
static private void OnCustomTabStopsChanged
(
DependencyObject                sender,
DependencyPropertyChangedEventArgs  args
)
    {
    // Static because it is the dependency property's change callback; the dialog instance comes
    // from sender.
    var dialog = (IndentationEditorDialog) sender;
    
    // Unhooking the previous collection stops a replaced list from still toggling this dialog's
    // button.
    var oldObservableCollection = args.OldValue as INotifyCollectionChanged;
    if (null != oldObservableCollection)
        oldObservableCollection.CollectionChanged -= dialog.OnCustomTabStopsCollectionChanged;
      
    var newObservableCollection = args.NewValue as INotifyCollectionChanged;
    if (null != newObservableCollection)
        newObservableCollection.CollectionChanged += dialog.OnCustomTabStopsCollectionChanged;

    // Remove All is enabled only for a non-null list with at least one item. A list that does not
    // raise CollectionChanged is checked only here, when it is assigned.
    dialog.m_removeAllCustomTabStopsButton.IsEnabled = null != args.NewValue && ((IList<double>) args.NewValue).Count > 0;
    }

/*---------------------------------------------------------------------------------**//**
* @bsimethod                                                                      @isa
+---------------+---------------+---------------+---------------+---------------+------*/
private void OnCustomTabStopsCollectionChanged (object sender, NotifyCollectionChangedEventArgs args)
    {
    // sender is the collection that changed, so its count is re-read after every add, remove or
    // clear.
    m_removeAllCustomTabStopsButton.IsEnabled = ((IList<double>) sender).Count > 0;
    }

/*---------------------------------------------------------------------------------**//**
* @bsimethod                                                                      @isa
+---------------+---------------+---------------+---------------+---------------+------*/
static private FrameworkElement CreateSectionHeaderElement (string headerText)
    {
    // Builds a header row: bold text, then a 1-pixel line in the star column filling the rest of
    // the width.
    var textBlock       = new System.Windows.Controls.TextBlock ();
    textBlock.FontWeight = FontWeights.Bold;
    textBlock.Margin    = new Thickness (0, 0, 6, 0);
    textBlock.Text      = headerText;
    
    var rectangle       = new System.Windows.Shapes.Rectangle ();
    rectangle.Fill      = SystemColors.ControlDarkBrush;
    rectangle.Height    = 1;
    rectangle.HorizontalAlignment = HorizontalAlignment.Stretch;
    
    var grid = new BGrid ();
    grid.AddColumnDefinition (GridLength.Auto);
    grid.AddColumnDefinition (new GridLength (1.0, GridUnitType.Star));
    grid.AddRowDefinition (GridLength.Auto);
    grid.AddChild (textBlock, 0, 0);
    grid.AddChild (rectangle, 1, 0);
    return grid;
    }

/*---------------------------------------------------------------------------------**//**
* @bsimethod                                                                      @isa
+---------------+---------------+---------------+---------------+---------------+------*/
private void OnAddCustomTabStopFieldGotFocus
(
object              sender,
RoutedEventArgs     args
)
    {
    // Enter now presses Add while the add field has focus; OnAddCustomTabStopFieldLostFocus
    // reverses this.
    m_dialogOkButton.IsDefault          = false;
    m_addCustomTabStopButton.IsDefault  = true;
    }

/*---------------------------------------------------------------------------------**//**
* @bsimethod                                                                      @isa
+---------------+---------------+---------------+---------------+---------------+------*/
private void OnAddCustomTabStopFieldLostFocus
(
object              sender,
RoutedEventArgs     args
)
    {
    // Restores OK as the default button once focus leaves the add field.
    m_addCustomTabStopButton.IsDefault  = false;
    m_dialogOkButton.IsDefault          = true;
    }
    
/*---------------------------------------------------------------------------------**//**
* @bsimethod                                                                      @isa
+---------------+---------------+---------------+---------------+---------------+------*/
private void OnAddCustomTabStopButtonClick
(
object              sender,
RoutedEventArgs     args
)
    {
    // double.Parse uses the current culture and throws on text it cannot read. Add is disabled
    // only while the field's validation rule reports an error.
    var newCustomTabStop = double.Parse (NewCustomTabStop);
    
    // Finds the first index whose value is at least the new one, keeping the list ascending. With
    // [1.0, 3.0], adding 2.0 stops at index 1 and is inserted there, giving [1.0, 2.0, 3.0].
    var index = 0;
    if (index < CustomTabStops.Count)
        while (!(newCustomTabStop <= CustomTabStops[index]))
            {
            index += 1;
            // Running past the end means every existing value is smaller: adding 5.0 to [1.0, 3.0]
            // leaves index 2 and appends.
            if (index >= CustomTabStops.Count)
                break;
            }

    // An equal value at index is skipped, so adding 3.0 to [1.0, 3.0] changes nothing, and an
    // empty list takes the value at index 0. The search assumes the list is already ascending;
    // lists assigned from outside are not sorted here.
    if (index >= CustomTabStops.Count || newCustomTabStop != CustomTabStops[index])
        CustomTabStops.Insert (index, newCustomTabStop);

    // Selecting all the text lets the next value typed replace the one just added.
    m_addCustomTabStopField.SelectAll ();
    }
    
/*---------------------------------------------------------------------------------**//**
* @bsimethod                                                                      @isa
+---------------+---------------+---------------+---------------+---------------+------*/
private void OnRemoveCustomTabStopButtonClick
(
object              sender,
RoutedEventArgs     args
)
    {
    // Removes the first element equal to the selected value.
    CustomTabStops.Remove ((double) m_customTabStopsList.SelectedValue);    
    }

/*---------------------------------------------------------------------------------**//**
* @bsimethod                                                                      @isa
+---------------+---------------+---------------+---------------+---------------+------*/
private void OnRemoveAllCustomTabStopsButtonClick
(
object              sender,
RoutedEventArgs     args
)
    {
    // Clearing raises CollectionChanged, which disables Remove All.
    CustomTabStops.Clear ();
    }

/*---------------------------------------------------------------------------------**//**
* @bsimethod                                                                      @isa
+---------------+---------------+---------------+---------------+---------------+------*/
private void OnOkClick
(
object              sender,
RoutedEventArgs     args
)
    {
    // Setting DialogResult closes a dialog shown with ShowDialog and returns true to its caller.
    // Cancel needs no handler.
    DialogResult = true;
    }
    
/*---------------------------------------------------------------------------------**//**
* Event raised when the window becomes the active window.
* @bsimethod                                                                      @isa
+---------------+---------------+---------------+---------------+---------------+------*/
protected override void OnActivated
(
EventArgs           args
)
   {
   // The base call comes first so Activated handlers still run.
   base.OnActivated (args);

   // Only the first activation moves focus, so returning to the dialog later does not pull focus
   // away from another field. This focus also runs the add field's GotFocus handler, making Add
   // the default button.
   if (m_isFirstActivate)
      {
      m_isFirstActivate = false;
      m_addCustomTabStopField.Focus ();
      }
   }
}
}
