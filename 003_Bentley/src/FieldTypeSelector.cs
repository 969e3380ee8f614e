/*
 * A modal window listing the field types reported by the native text-editor host, plus a link-type
 * list shown only when the placeholder-link field type is selected. The constructor fills the
 * field-type list through the host pointer, then selects the first entry. That selection fires the
 * handlers that record the choice in FieldType and set the link-type row's visibility. The chosen
 * link type goes to PlaceholderLinkType, and Result reads Ok only after OK is clicked.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Bentley.DgnPlatform;
using Bentley.DgnPlatform.TextEditor;
using Bentley.UI;
using Bentley.UI.Attributes;
using Bentley.UI.Controls.Wpf;
using Bentley.UI.Mvvm;

/*__PUBLISH_SECTION_START__*/
    /// <summary>
    /// A dialog that lets the user select the field type.
    /// </summary>
    [DialogInformation (OpenKeyin="NEEDSWORK_OPENKEYIN", CloseKeyin="", EnglishTitle="Field Type Selector", FeatureTrackingId="0b20cae5-3aa9-11e4-9af9-6894231a2840", SourceFile="$Source: DgnDisplayUI/DgnTextEditor/FieldEditor.cpp $")]
    internal class FieldTypeSelector : Window
        {
        internal static readonly DependencyProperty LinkTypeProperty  = DependencyProperty.Register ("PlaceholderLinkType",   typeof (LinkType),             typeof (FieldTypeSelector), new FrameworkPropertyMetadata (LinkType.File));
        /// <summary>
        /// Pairs the selected index with its displayed name; before any selection it is (0, null).
        /// </summary>
        internal static readonly DependencyProperty FieldTypeProperty = DependencyProperty.Register ("FieldType",            typeof (Tuple <int, string>),  typeof (FieldTypeSelector), new FrameworkPropertyMetadata (new Tuple<int, string>(0, null)));

        /// <summary>
        /// Explicit values 0 to 14; Enum.GetValues lists them in this order in the link-type box.
        /// </summary>
        internal enum LinkType
            {
            File                        = 0,
            Model                       = 1,
            Reference                   = 2,
            View                        = 3,
            Drawing                     = 4,
            NamedBoundary               = 5,
            ConfigVarLink               = 6,
            FileLink                    = 7,
            FolderLink                  = 8,
            URLLink                     = 9,
            WordHeadingLink             = 10,
            WordBookmarkLink            = 11,
            ExcelSheetLink              = 12,
            PDFBookmarkLink             = 13,
            LinkSet                     = 14,
            }

        /// <summary>
        /// Starts as Cancel and becomes Ok only in OnOkClick, so closing any other way leaves
        /// Cancel.
        /// </summary>
        private IFieldEditor.Result     m_result;

        private ComboBox                m_linkTypeSelector;
        private System.Windows.Controls.TextBlock               m_linkTypeLabel;

        /// <summary>
        /// Pointer to the native host; in this class only the constructor uses it, to read field
        /// type names.
        /// </summary>
        unsafe IFullDgnTextEditorHost* m_editorHost;

        /// <summary>
        /// Lists the host's field types (the first one selected) and, for a placeholder link, the
        /// link types, above OK and Cancel.
        /// </summary>
        internal unsafe FieldTypeSelector (IFullDgnTextEditorHost* editorHost)
            {
            m_editorHost = editorHost;
            m_result = IFieldEditor.Result.Cancel;

            Resources.MergedDictionaries.Add (DgnTextEditorResourceDictionary.GetSharedInstance ());
            Background = SystemColors.ControlBrush;
            ResizeMode = ResizeMode.NoResize;
            SizeToContent = SizeToContent.WidthAndHeight;
            Title = DgnDisplayUIStrings.WindowTitle_FieldTypeSelector;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            var fieldTypeSelector = new ComboBox ();
            char* fieldTypeName;
            // Asks the host for names at index 0, 1, 2 and so on until it returns a null pointer;
            // new string(char*) copies each name up to its terminating null character. If names
            // exist at 0 to 2 and index 3 returns null, the box holds three items.
            for (int index = 0; null != (fieldTypeName = Module1.fullTextEditorHost_getFieldTypeName (m_editorHost, index)); ++index)
                fieldTypeSelector.Items.Add (new string (fieldTypeName));
            // Both selection handlers are attached before the first selection below, so that
            // selection already sets FieldType and the link-type visibility.
            fieldTypeSelector.SelectionChanged += (sender, args) => FieldType = new Tuple<int, string> (fieldTypeSelector.SelectedIndex, fieldTypeSelector.SelectedItem as string);
            fieldTypeSelector.SelectionChanged += OnFieldTypeSelectionChanged;

            m_linkTypeLabel = new System.Windows.Controls.TextBlock { Text = DgnDisplayUIStrings.ItemLabel_LinkType, Visibility = Visibility.Collapsed };
            // Starts at the property's current value, File unless changed, and stays collapsed
            // with its label until the placeholder-link type is picked.
            m_linkTypeSelector = new ComboBox { ItemsSource = Enum.GetValues (typeof (LinkType)), SelectedItem = PlaceholderLinkType, Visibility = Visibility.Collapsed };
            // Sends each pick back into PlaceholderLinkType; the cast assumes an item is selected.
            m_linkTypeSelector.SelectionChanged += (sender, args) => PlaceholderLinkType = (LinkType) m_linkTypeSelector.SelectedItem;
            // Selecting here, after both link-type controls exist, lets
            // OnFieldTypeSelectionChanged update them rather than skip on its null checks.
            fieldTypeSelector.SelectedIndex = 0;

            // OK is the default button, so Enter accepts; the Cancel button below answers Esc.
            var okButton = new Button { Content = DgnDisplayUIStrings.ItemLabel_OK, IsDefault = true };
            okButton.Click += OnOkClick;
            var buttonPanel = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttonPanel.Children.Add (okButton);
            buttonPanel.Children.Add (new Button { Content = DgnDisplayUIStrings.ItemLabel_Cancel, IsCancel = true });

            var grid = new BGrid ();
            grid.AddColumnDefinition (GridLength.Auto);
            grid.AddColumnDefinition (new GridLength (1, GridUnitType.Star));
            grid.AddRowDefinition (GridLength.Auto);
            grid.AddRowDefinition (GridLength.Auto);
            grid.AddRowDefinition (GridLength.Auto);
            grid.AddChild (new System.Windows.Controls.TextBlock { Text = DgnDisplayUIStrings.ItemLabel_FieldType }, 0, 0);
            grid.AddChild (fieldTypeSelector, 1, 0);
            grid.AddChild (m_linkTypeLabel, 0, 1);
            grid.AddChild (m_linkTypeSelector, 1, 1);
            // Column 0, row 2, spanning both columns.
            grid.AddChild (buttonPanel, 0, 2, 2, 1);
            WpfUtilities.ApplyUniformCellMargin (grid, DgnTextEditorResourceDictionary.GetDefaultGridCellMargin ());
            Content = grid;
            }

        private void OnOkClick (object sender, RoutedEventArgs args)
            {
            // Closes the window when it is shown modally.
            DialogResult = true;
            m_result = IFieldEditor.Result.Ok;
            }

        private void OnFieldTypeSelectionChanged(object sender, SelectionChangedEventArgs args)
            {
            // AddedItems is empty when the selection is cleared, and then the visibility is left
            // as it was.
            if (0 < args.AddedItems.Count)
                {
                var selectedFieldString = args.AddedItems[0] as string;
            
                if (null != selectedFieldString && null != m_linkTypeSelector && null != m_linkTypeLabel)
                    {
                    // An ordinal comparison, since string.Equals(string) is ordinal, against the
                    // localized placeholder-link name.
                    var selectedFiledVisibility = selectedFieldString.Equals(DgnDisplayUIStrings.FieldType_PlaceHolderLink) ? Visibility.Visible : Visibility.Collapsed;

                    m_linkTypeSelector.Visibility = selectedFiledVisibility;
                    m_linkTypeLabel.Visibility    = selectedFiledVisibility;
                    }
                }
            }

        internal LinkType PlaceholderLinkType
            {
            get { return (LinkType) GetValue (LinkTypeProperty); }
            set { SetValue (LinkTypeProperty, value); }
            }

        /// <summary>
        /// Gets or sets the fieldType property.
        /// </summary>
        internal Tuple<int, string> FieldType
            {
            get { return (Tuple<int, string>) GetValue (FieldTypeProperty); }
            set { SetValue (FieldTypeProperty, value); }
            }

        /// <summary>
        /// Cancel unless OK was clicked.
        /// </summary>
        internal IFieldEditor.Result Result { get { return m_result; } }
        }
/*__PUBLISH_SECTION_END__*/
