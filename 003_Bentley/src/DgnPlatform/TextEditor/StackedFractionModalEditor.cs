/*
 * Builds, entirely in code, a fixed-size modal WPF dialog for entering a stacked fraction. It has
 * numerator and denominator text boxes and type and alignment combo boxes, laid out in a grid
 * above a separator and a button bar. Each input is bound to a dependency property on the window
 * itself, so a caller sets NumeratorValue, DenominatorValue, FractionType and FractionAlignment
 * before showing the dialog and reads them back afterwards. Empty text in either box raises a
 * validation error that disables OK. The user's choice is kept in a StackDialogResult that starts
 * as Cancel, becomes Ok or Drop only through the matching button, and is read with
 * GetStackDialogResult.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Bentley.UI.Attributes;
using System.Windows.Data;
using Bentley.UI.Controls.Wpf;
using System.Collections.Generic;

namespace Bentley.DgnPlatform.TextEditor
{
    [DialogInformation(OpenKeyin = "NEEDSWORK_OPENKEYIN", CloseKeyin = "", EnglishTitle = "Stacked Fraction Editor",
        FeatureTrackingId = "0b2bee82-3aa9-11e4-92e0-6894231a2840",
        SourceFile = "$Source: DgnDisplayUI/DgnTextEditor/StackedFractionModalEditor.h $")]
    internal sealed class StackedFractionModalEditor : Window
    {
        /// <summary>
        /// Ok and Drop each come from their own button. Cancel is the value left in place whenever
        /// the window closes any other way.
        /// </summary>
        public enum StackDialogResult
        {
            Ok,
            Cancel,
            Drop,
        }

        #region Dependency Properies
        /// <summary>
        /// Denominator Value
        /// </summary>
        // METADATA {"ControlType": "TextBox", "Help": ""}
        public string DenominatorValue
        {
            get { return (string)GetValue(DenominatorValueProperty); }
            set { SetValue(DenominatorValueProperty, value); }
        }
        /// <summary>
        /// Defaults to an empty string. The denominator box binds to this property by the path
        /// "DenominatorValue", so the registered name and that path must stay identical.
        /// </summary>
        public static readonly DependencyProperty DenominatorValueProperty =
            DependencyProperty.Register("DenominatorValue", typeof(string), typeof(StackedFractionModalEditor),
            new FrameworkPropertyMetadata(String.Empty));

        /// <summary>
        /// Fraction Alignment
        /// </summary>
        // METADATA {"ControlType": "ComboBox", "ControlVariant": "byte", "Help": ""}
        public byte FractionAlignment
        {
            get { return (byte)GetValue(FractionAlignmentProperty); }
            set { SetValue(FractionAlignmentProperty, value); }
        }
        /// <summary>
        /// Stored as a raw byte. The alignment combo converts it to and from display names through
        /// the table set up in the constructor, bound by the path "FractionAlignment".
        /// </summary>
        public static readonly DependencyProperty FractionAlignmentProperty =
            DependencyProperty.Register("FractionAlignment", typeof(byte), typeof(StackedFractionModalEditor),
            new FrameworkPropertyMetadata((byte)0x03));

        /// <summary>
        /// Fraction Type
        /// </summary>
        // METADATA {"ControlType": "ComboBox", "ControlVariant": "byte", "Help": ""}
        public byte FractionType
        {
            get { return (byte)GetValue(FractionTypeProperty); }
            set { SetValue(FractionTypeProperty, value); }
        }
        /// <summary>
        /// A raw byte that defaults to 0. The type combo maps it to a display name through its own
        /// table, bound by the path "FractionType".
        /// </summary>
        public static readonly DependencyProperty FractionTypeProperty =
            DependencyProperty.Register("FractionType", typeof(byte), typeof(StackedFractionModalEditor),
            new FrameworkPropertyMetadata((byte)0x00));

        /// <summary>
        /// Numerator Value
        /// </summary>
        // METADATA {"ControlType": "TextBox", "Help": ""}
        public string NumeratorValue
        {
            get { return (string)GetValue(NumeratorValueProperty); }
            set { SetValue(NumeratorValueProperty, value); }
        }
        /// <summary>
        /// Bound from the numerator box by the path "NumeratorValue". Each keystroke that passes
        /// validation writes the new text here, and text that fails validation leaves the last
        /// accepted value.
        /// </summary>
        public static readonly DependencyProperty NumeratorValueProperty =
            DependencyProperty.Register("NumeratorValue", typeof(string), typeof(StackedFractionModalEditor),
            new FrameworkPropertyMetadata(String.Empty));
        #endregion Dependency Properties

        /// <summary>
        /// True until the first OnActivated, so the initial focus move happens only once.
        /// </summary>
        private bool m_isFirstActivate;
        /// <summary>
        /// The numerator box, remembered so that OnActivated can give it focus.
        /// </summary>
        private UIElement m_initialInputControl;
        /// <summary>
        /// Starts as Cancel, and only OnOkClick and OnDropClick change it.
        /// </summary>
        private StackDialogResult m_result;

        /// <summary>
        /// isForInsert chooses between the insert and edit titles and decides whether a Drop button
        /// exists. That button is created only when isForInsert is false.
        /// </summary>
        public StackedFractionModalEditor([MarshalAs(UnmanagedType.U1)] bool isForInsert)
        {
            this.m_isFirstActivate = true;
            this.m_initialInputControl = null;
            this.m_result = StackDialogResult.Cancel;

            // Add the shared resources that are needed within the controls in this Window.
            this.Resources.MergedDictionaries.Add(DgnTextEditorResourceDictionary.GetSharedInstance());

            // Set size and deny resizing to look like a pro dialog
            this.Background = SystemColors.ControlBrush;
            this.ResizeMode = ResizeMode.NoResize;
            this.SizeToContent = SizeToContent.WidthAndHeight;

            // Setup the display and styling
            this.SnapsToDevicePixels = true;

            // Set up messages in the title bar
            if (isForInsert)
                this.Title = DgnDisplayUIStrings.WindowTitle_ModalFractionEditor_Insert;
            else
                this.Title = DgnDisplayUIStrings.WindowTitle_ModalFractionEditor_Edit;

            // If we have a parent, set ourselves to sit in the center of it.
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            // Build the content of the editor
            BGrid uiContentGrid = new BGrid();
            // The four labels are right-aligned so they sit against the input in the next grid
            // column.
            System.Windows.Controls.TextBlock fractionNumeratorLabelElement = new System.Windows.Controls.TextBlock()
            {
                HorizontalAlignment = System.Windows.HorizontalAlignment.Right,
                Text = DgnDisplayUIStrings.ItemLabel_FractionNumerator,
                VerticalAlignment = System.Windows.VerticalAlignment.Center
            };
            System.Windows.Controls.TextBlock fractionDenominatorLabelElement = new System.Windows.Controls.TextBlock()
            {
                HorizontalAlignment = System.Windows.HorizontalAlignment.Right,
                Text = DgnDisplayUIStrings.ItemLabel_FractionDenominator,
                VerticalAlignment = System.Windows.VerticalAlignment.Center
            };
            System.Windows.Controls.TextBlock fractionTypeLabelElement = new System.Windows.Controls.TextBlock
            {
                HorizontalAlignment = System.Windows.HorizontalAlignment.Right,
                Text = DgnDisplayUIStrings.ItemLabel_FractionType,
                VerticalAlignment = System.Windows.VerticalAlignment.Center
            };
            System.Windows.Controls.TextBlock fractionAlignmentLabelElement = new System.Windows.Controls.TextBlock
            {
                HorizontalAlignment = System.Windows.HorizontalAlignment.Right,
                Text = DgnDisplayUIStrings.ItemLabel_FractionAlignment,
                VerticalAlignment = System.Windows.VerticalAlignment.Center
            };

            SelectOnFocusTextBox fractionNumeratorTextBoxElement = new SelectOnFocusTextBox()
            {
                HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                TabIndex = 0,
                VerticalAlignment = System.Windows.VerticalAlignment.Center,
            };
            // The width is the measured width of ten '8' characters in this box's font, which
            // leaves room for about ten digits.
            fractionNumeratorTextBoxElement.Width = DgnDisplayUIUtilities.MeasureStringWidth(new string('8', 10), fractionNumeratorTextBoxElement);
            // When validation fails on the box, this trigger sets the tooltip to the first error's
            // content, so the user can see why OK is disabled.
            Trigger errorVialidationTrigger = new Trigger()
            {
                Property = Validation.HasErrorProperty,
                Value = true
            };
            // The new style is based on the SelectOnFocusTextBox style found in the merged
            // resources, so the added trigger keeps that look. If no such style is found, the base
            // is null and the new style starts empty.
            var style = (Style)TryFindResource(typeof(SelectOnFocusTextBox));
            Style fractionNumeratorTextBoxStyle = new Style(typeof(SelectOnFocusTextBox), style);
            errorVialidationTrigger.Setters.Add(new Setter(SelectOnFocusTextBox.ToolTipProperty,
                                                            WpfBindingFactory.CreateToSelf("(Validation.Errors)[0].ErrorContent")));
            fractionNumeratorTextBoxStyle.Triggers.Add(errorVialidationTrigger);
            fractionNumeratorTextBoxElement.Style = fractionNumeratorTextBoxStyle;

            SelectOnFocusTextBox denominatorFractionTextBoxElement = new SelectOnFocusTextBox()
            {
                HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                TabIndex = 1,
                VerticalAlignment = System.Windows.VerticalAlignment.Center,
            };
            // The denominator box repeats the same width, trigger and style setup, using its own
            // trigger and style instances.
            denominatorFractionTextBoxElement.Width = DgnDisplayUIUtilities.MeasureStringWidth(new string('8', 10), denominatorFractionTextBoxElement);
            Trigger errorVialidationTrigger2 = new Trigger()
            {
                Property = Validation.HasErrorProperty,
                Value = true
            };
            Style denominatorFractionTextBoxStyle = new Style(typeof(SelectOnFocusTextBox), style);
            errorVialidationTrigger2.Setters.Add(new Setter(SelectOnFocusTextBox.ToolTipProperty,
                                                            WpfBindingFactory.CreateToSelf("(Validation.Errors)[0].ErrorContent")));
            denominatorFractionTextBoxStyle.Triggers.Add(errorVialidationTrigger2);
            denominatorFractionTextBoxElement.Style = denominatorFractionTextBoxStyle;

            ComboBox fractionTypeCombo = new ComboBox()
            {
                HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch,
                TabIndex = 2,
                VerticalAlignment = System.Windows.VerticalAlignment.Center
            };
            ComboBox fractionAlignmentCombo = new ComboBox()
            {
                HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch,
                TabIndex = 3,
                VerticalAlignment = System.Windows.VerticalAlignment.Center
            };

            // Setup bindings
            fractionNumeratorTextBoxElement.SetBinding(TextBox.TextProperty,
                                            WpfBindingFactory.CreateToPropertyOfObject("NumeratorValue", this,
                                            new NonEmptyStringValidationRule(), UpdateSourceTrigger.PropertyChanged));
            // Both boxes use NonEmptyStringValidationRule and update on every keystroke. Clearing
            // either box flags the error at once, and its source property keeps the last accepted
            // text.
            denominatorFractionTextBoxElement.SetBinding(TextBox.TextProperty,
                                            WpfBindingFactory.CreateToPropertyOfObject("DenominatorValue", this,
                                            new NonEmptyStringValidationRule(), UpdateSourceTrigger.PropertyChanged));

            // Set up the fraction type selection.
            {
                // The arrays line up by index: 2 with Diagonal, 1 with NoBar, 3 with Normal, and 0
                // with the placeholder text. The converter is built from this pair and translates
                // between the stored byte and the combo's selected string.
                byte[] fractionTypes = { 2, 1, 3, 0 };
                string[] fractionTypeNames = { DgnDisplayUIStrings.ItemLabel_FractionType_Diagonal, DgnDisplayUIStrings.ItemLabel_FractionType_NoBar, DgnDisplayUIStrings.ItemLabel_FractionType_Normal, "***INVALID***" };
                fractionTypeCombo.SetBinding(Selector.SelectedItemProperty,
                                                WpfBindingFactory.CreateToPropertyOfObject("FractionType", this,
                                                new ValueMapConverter<byte, string>(fractionTypes, fractionTypeNames)));
            }
            {
                // Alignment uses the same scheme: 2 with Top, 1 with Middle, 0 with Bottom, and 3
                // with the placeholder text.
                byte[] alignments = { 2, 1, 0, 3 };
                string[] alignmentNames = { DgnDisplayUIStrings.ItemLabel_FractionAlignment_Top, DgnDisplayUIStrings.ItemLabel_FractionAlignment_Middle, DgnDisplayUIStrings.ItemLabel_FractionAlignment_Bottom, "***INVALID***" };
                fractionAlignmentCombo.SetBinding(Selector.SelectedItemProperty,
                                                    WpfBindingFactory.CreateToPropertyOfObject("FractionAlignment", this,
                                                    new ValueMapConverter<byte, string>(alignments, alignmentNames)));
            }

            {
                List<string> options = new List<string>();
                // Only the three named types become items, in a different order from the converter
                // table. The selection is matched by string equality, so this order only affects
                // how the list is shown.
                options.Add(DgnDisplayUIStrings.ItemLabel_FractionType_Normal);
                options.Add(DgnDisplayUIStrings.ItemLabel_FractionType_Diagonal);
                options.Add(DgnDisplayUIStrings.ItemLabel_FractionType_NoBar);

                double maxWidth = 0;
                foreach (var option in options)
                {
                    fractionTypeCombo.Items.Add(option);
                    // Each label is measured in the combo's font and the widest is kept. For
                    // example, widths 60, 72 and 55 give a MinWidth of 72 + 25 = 97.
                    var width = DgnDisplayUIUtilities.MeasureStringWidth(option, fractionTypeCombo);
                    if (width > maxWidth) maxWidth = width;
                }

                // Give fraction type additional width to display arrow
                fractionTypeCombo.MinWidth = maxWidth + 25;
            }

            {
                List<string> options = new List<string>();
                options.Add(DgnDisplayUIStrings.ItemLabel_FractionAlignment_Top);
                options.Add(DgnDisplayUIStrings.ItemLabel_FractionAlignment_Middle);
                options.Add(DgnDisplayUIStrings.ItemLabel_FractionAlignment_Bottom);

                double maxWidth = 0;
                foreach (var option in options)
                {
                    fractionAlignmentCombo.Items.Add(option);
                    // Alignment is sized the same way: the widest of the Top, Middle and Bottom
                    // labels plus 25.
                    var width = DgnDisplayUIUtilities.MeasureStringWidth(option, fractionAlignmentCombo);
                    if (width > maxWidth) maxWidth = width;
                }

                // Give fraction alignment additional width to display arrow
                fractionAlignmentCombo.MinWidth = maxWidth + 25;
            }

            // Build the inner grid.
            uiContentGrid.AddColumnDefinition(GridLength.Auto);
            // Columns alternate between a label column (Auto) and an input column (Star), so any
            // extra width is split equally between the two input columns.
            uiContentGrid.AddColumnDefinition(new GridLength(1, GridUnitType.Star));
            uiContentGrid.AddColumnDefinition(GridLength.Auto);
            uiContentGrid.AddColumnDefinition(new GridLength(1, GridUnitType.Star));
            uiContentGrid.AddRowDefinition(GridLength.Auto);
            uiContentGrid.AddRowDefinition(GridLength.Auto);

            // AddChild's arguments read as column, then row. Row 0 holds the numerator and the
            // type, and row 1 holds the denominator and the alignment.
            uiContentGrid.AddChild(fractionNumeratorLabelElement, 0, 0);
            uiContentGrid.AddChild(fractionNumeratorTextBoxElement, 1, 0);
            uiContentGrid.AddChild(fractionTypeLabelElement, 2, 0);
            uiContentGrid.AddChild(fractionTypeCombo, 3, 0);

            uiContentGrid.AddChild(fractionDenominatorLabelElement, 0, 1);
            uiContentGrid.AddChild(denominatorFractionTextBoxElement, 1, 1);
            uiContentGrid.AddChild(fractionAlignmentLabelElement, 2, 1);
            uiContentGrid.AddChild(fractionAlignmentCombo, 3, 1);

            // Now we finish the content of the dialog + buttonbar
            Button okButton = new Button() { Content = DgnDisplayUIStrings.ItemLabel_OK, IsDefault = true };
            // OK is the default button, so Enter presses it, but only while it is enabled.
            okButton.Click += new RoutedEventHandler(this.OnOkClick);
            // This style is based on the resource button style. The validation triggers below are
            // added to it, and it is later shared with the Drop button.
            Style okButtonStyle = new Style(typeof(Button), (Style)TryFindResource(typeof(Button)));
            // IsCancel lets Escape or this button close the dialog with DialogResult false, and
            // m_result stays Cancel.
            Button cancelButton = new Button() { Content = DgnDisplayUIStrings.ItemLabel_Cancel, IsCancel = true };
            Button dropButton = null;
            if (!isForInsert)
            {
                dropButton = new Button()
                {
                    Content = "Drop",
                    HorizontalAlignment = System.Windows.HorizontalAlignment.Left
                };
                dropButton.Click += this.OnDropClick;
            }
            // There is one data trigger per text box, each watching Validation.HasError. If either
            // trigger is true, OK is disabled, so OK cannot be pressed while either box shows an
            // error.
            DataTrigger okButtonFormValidTrigger = new DataTrigger();
            okButtonFormValidTrigger.Binding = WpfBindingFactory.CreateToPropertyOfObject("(Validation.HasError)", fractionNumeratorTextBoxElement);
            okButtonFormValidTrigger.Value = true;

            DataTrigger okButtonFormValidTrigger2 = new DataTrigger();
            okButtonFormValidTrigger2.Binding = WpfBindingFactory.CreateToPropertyOfObject("(Validation.HasError)", denominatorFractionTextBoxElement);
            okButtonFormValidTrigger2.Value = true;

            okButtonFormValidTrigger.Setters.Add(new Setter(IsEnabledProperty, false));
            okButtonFormValidTrigger2.Setters.Add(new Setter(IsEnabledProperty, false));

            okButtonStyle.Triggers.Add(okButtonFormValidTrigger);
            okButtonStyle.Triggers.Add(okButtonFormValidTrigger2);
            okButton.Style = okButtonStyle;

            // Check If there is a shared style found for buttons that we should use for padding to support high DPIs
            object buttonPaddingStyle = this.TryFindResource("buttonPadding");
            // buttonPadding is read as a Thickness resource, and when it is absent the buttons
            // keep their default padding. Cancel gets neither this style nor this padding.
            if (buttonPaddingStyle != null)
                okButton.Padding = (Thickness)buttonPaddingStyle;

            if (null != dropButton)
            {
                // Drop shares OK's style, so it is disabled under the same validation errors.
                dropButton.Style = okButtonStyle;
                if (buttonPaddingStyle != null)
                    dropButton.Padding = (Thickness)buttonPaddingStyle;
            }

            // One row of two equal cells keeps OK and Cancel the same width, aligned to the right.
            UniformGrid buttonBar = new UniformGrid()
            {
                Columns = 2,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Right,
                Rows = 1
            };
            buttonBar.Children.Add(okButton);
            buttonBar.Children.Add(cancelButton);

            BGrid uiWholeContentGrid = new BGrid();
            uiWholeContentGrid.AddColumnDefinition(GridLength.Auto);
            uiWholeContentGrid.AddColumnDefinition(GridLength.Auto);
            uiWholeContentGrid.AddRowDefinition(GridLength.Auto);
            // The middle row has a fixed pixel height taken from the shared resource dictionary
            // and holds the separator.
            uiWholeContentGrid.AddRowDefinition(new GridLength(DgnTextEditorResourceDictionary.GetDefaultSeparatorCellHeight(), GridUnitType.Pixel));
            uiWholeContentGrid.AddRowDefinition(GridLength.Auto);
            // These calls add column and row spans. The input grid spans both columns of row 0 and
            // the separator spans every column of row 1. The button bar takes column 1 of row 2,
            // and Drop, when it exists, takes column 0.
            uiWholeContentGrid.AddChild(uiContentGrid, 0, 0, 2, 1);
            uiWholeContentGrid.AddChild(new Separator(), 0, 1, uiWholeContentGrid.ColumnDefinitions.Count, 1);
            uiWholeContentGrid.AddChild(buttonBar, 1, 2, 1, 1);
            if (null != dropButton)
                uiWholeContentGrid.AddChild(dropButton, 0, 2, 1, 1);
            WpfUtilities.ApplyUniformCellMargin(uiWholeContentGrid, DgnTextEditorResourceDictionary.GetDefaultGridCellMargin());

            this.Content = uiWholeContentGrid;

            this.m_initialInputControl = fractionNumeratorTextBoxElement as UIElement;

            DialogInformation.FeatureTrackOpen(this);
        }

        /// <summary>
        /// Ok is recorded before DialogResult is set. On a dialog shown with ShowDialog, setting
        /// DialogResult closes the window and returns true to the caller.
        /// </summary>
        private void OnOkClick(object sender, RoutedEventArgs e)
        {
            this.m_result = StackDialogResult.Ok;

            DialogResult = true;
        }

        /// <summary>
        /// Works like OK but records Drop. Both buttons make ShowDialog return true, so callers
        /// tell them apart with GetStackDialogResult.
        /// </summary>
        private void OnDropClick(object sender, RoutedEventArgs e)
        {
            this.m_result = StackDialogResult.Drop;

            DialogResult = true;
        }

        protected sealed override void OnActivated(EventArgs args)
        {
            base.OnActivated(args);

            // Activated fires every time the window gains focus. The flag limits the move to the
            // numerator box to the first activation, so returning to the dialog later does not
            // pull focus away from the control the user was in.
            if (this.m_isFirstActivate)
            {
                this.m_initialInputControl.Focus();
                this.m_isFirstActivate = false;
            }
        }

        /// <summary>
        /// Read after ShowDialog returns. The value is still Cancel if neither OK nor Drop was
        /// clicked.
        /// </summary>
        public StackDialogResult GetStackDialogResult()
        {
            return this.m_result;
        }
    }
}
