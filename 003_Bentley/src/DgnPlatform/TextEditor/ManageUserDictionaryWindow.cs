/*
 * Builds, entirely in code, a fixed-size tool window for editing the words of the
 * DgnSpellCheckUserDictionary that the caller assigns to UserDictionary. The path box and word
 * list bind through the UserDictionary property path. The Add, Remove and Remove All handlers
 * change UserDictionary.Words directly, so the list refreshes from the ObservableCollection. Every
 * edit turns the OK button on, and OK sets DialogResult to true and turns it off again. Nothing in
 * this class calls DgnSpellCheckUserDictionary.Write.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Bentley.UI.Attributes;
using Bentley.UI.Controls.Wpf;

namespace Bentley.DgnPlatform.TextEditor
    {
    [DialogInformation(
    	EnglishTitle        = "Manage User Dictionary",
        FeatureTrackingId   = "0b010de4-3aa9-11e4-909e-6894231a2840",
        SourceFile          = @"$Source: DgnDisplayUI/DgnSpellCheckUI.cpp $",
        OpenKeyin           = "NEEDSWORK_OPENKEYIN",
        CloseKeyin          = ""
        )]
    internal sealed class ManageUserDictionaryWindow : Window
        {
        /// <summary>
        /// The sizes are in WPF device-independent units, and with SizeToContent they set how small
        /// the window can become.
        /// </summary>
        private static double                           WORD_FIELD_MIN_HEIGHT = 200.0;

        private static double                           WORD_FIELD_MIN_WIDTH = 200.0;

        private SelectOnFocusTextBox                    m_newWordField;
        private System.Windows.Controls.ListBox         m_existingWordsField;

        /// <summary>
        /// It is registered without metadata, so EnableOKButtonProperty starts false and OK stays
        /// disabled until the first edit.
        /// </summary>
        public static DependencyProperty EnableOKButtonProp = DependencyProperty.Register ("EnableOKButtonProperty", typeof(bool), typeof(ManageUserDictionaryWindow));
        /// <summary>
        /// Bindings use the paths UserDictionary.FilePath and UserDictionary.Words, so they update
        /// when this property is assigned after construction.
        /// </summary>
        public static DependencyProperty UserDictionaryProperty = DependencyProperty.Register ("UserDictionary", typeof(DgnSpellCheckUserDictionary), typeof(ManageUserDictionaryWindow));

        private void EnableOkButton (bool enableOkButton)
            {
            EnableOKButtonProperty = enableOkButton;
            }

        public bool EnableOKButtonProperty
            {
            get { return (bool) GetValue (EnableOKButtonProp); }
            set { SetValue (EnableOKButtonProp, value); }
            }

        public DgnSpellCheckUserDictionary UserDictionary
            {
            get { return (DgnSpellCheckUserDictionary) GetValue (UserDictionaryProperty); }
            set { SetValue (UserDictionaryProperty, value); }
            }

        public ManageUserDictionaryWindow ()
            {
            m_newWordField = null;
            m_existingWordsField = null;
            
            // The shared editor dictionary is merged before any control is built, so its resources
            // are available to all of them.
            Resources.MergedDictionaries.Add (DgnTextEditorResourceDictionary.GetSharedInstance());
            this.Background = SystemColors.ControlBrush;

            ResizeMode              = ResizeMode.NoResize;
            // With NoResize and SizeToContent, the window size comes only from its content,
            // including the minimum sizes of the word controls.
            SizeToContent           = SizeToContent.WidthAndHeight;
            this.SnapsToDevicePixels = true;
            Title                   = DgnDisplayUIStrings.WindowTitle_SpellCheck_ManageUserDictionary;
            WindowStartupLocation   = WindowStartupLocation.CenterScreen;
            WindowStyle             = WindowStyle.ToolWindow;

            // Simple controls used multiple times
            System.Windows.Controls.TextBlock filePathLabel = new System.Windows.Controls.TextBlock ();
            filePathLabel.Text      = DgnDisplayUIStrings.ItemLabel_SpellCheck_UserDictionaryFilePath;
            System.Windows.Controls.TextBox filePathText = new System.Windows.Controls.TextBox ();
            // The box is transparent and read-only. Its text shows only the file name, while the
            // tooltip binding below shows the full path.
            filePathText.Background = System.Windows.Media.Brushes.Transparent;
            filePathText.IsReadOnly = true;

            // Elements that require event handling
            m_newWordField = new SelectOnFocusTextBox ();
            m_newWordField.KeyUp += OnNewWordFieldKeyUp;
            m_newWordField.MinWidth = WORD_FIELD_MIN_WIDTH;
            
            m_existingWordsField = new System.Windows.Controls.ListBox ();
            m_existingWordsField.MinHeight  = WORD_FIELD_MIN_HEIGHT;
            m_existingWordsField.MinWidth   = WORD_FIELD_MIN_WIDTH;
            
            System.Windows.Controls.Button addButton = new System.Windows.Controls.Button ();
            addButton.Click         += OnAddWordClick;
            addButton.Content       = DgnDisplayUIStrings.ItemLabel_SpellCheck_AddToDictionary;
            System.Windows.Controls.Button removeButton = new System.Windows.Controls.Button ();
            removeButton.Click      += OnRemoveWordClick;
            removeButton.Content    = DgnDisplayUIStrings.ItemLabel_SpellCheck_RemoveWord;
            removeButton.VerticalAlignment = VerticalAlignment.Bottom;
            System.Windows.Controls.Button removeAllButton = new System.Windows.Controls.Button ();
            removeAllButton.Click   += OnRemoveAllWordsClick;
            removeAllButton.Content = DgnDisplayUIStrings.ItemLabel_SpellCheck_RemoveAllWords;

            // OK and Cancel buttons found on all dialogs
            System.Windows.Controls.Button okButton = new System.Windows.Controls.Button ();
            okButton.Click          += new RoutedEventHandler(OnOkClick);
            okButton.Content        = DgnDisplayUIStrings.ItemLabel_OK;
            System.Windows.Controls.Button cancelButton = new System.Windows.Controls.Button ();
            cancelButton.Content    = DgnDisplayUIStrings.ItemLabel_Cancel;
            // IsCancel makes Escape and this button close a window opened with ShowDialog with
            // DialogResult false, so no Click handler is needed.
            cancelButton.IsCancel   = true;
            System.Windows.Controls.Primitives.UniformGrid buttonPanel = new System.Windows.Controls.Primitives.UniformGrid ();
            buttonPanel.Columns             = 2;
            buttonPanel.HorizontalAlignment = HorizontalAlignment.Right;
            buttonPanel.Rows                = 1;
        
            // Assemble the grid
            BGrid grid = new BGrid ();
            // The grid has two columns, star then auto, and seven rows: 0 label, 1 path, 2 new
            // word with Add, 3 and 4 the list beside Remove and Remove All, 5 a separator of fixed
            // pixel height, 6 OK and Cancel. Row 3 is the only star row, so extra height goes to
            // the list.
            grid.AddColumnDefinition (new GridLength (1.0, GridUnitType.Star));
            grid.AddColumnDefinition (new GridLength( 0, GridUnitType.Auto));
            grid.AddRowDefinition (new GridLength ( 0, GridUnitType.Auto));
            grid.AddRowDefinition (new GridLength ( 0, GridUnitType.Auto));
            grid.AddRowDefinition (new GridLength ( 0, GridUnitType.Auto));
            grid.AddRowDefinition (new GridLength (1.0, GridUnitType.Star));
            grid.AddRowDefinition (new GridLength ( 0, GridUnitType.Auto));
            grid.AddRowDefinition (new GridLength ( DgnTextEditorResourceDictionary.GetDefaultSeparatorCellHeight(), GridUnitType.Pixel));
            grid.AddRowDefinition (new GridLength ( 0, GridUnitType.Auto));
            buttonPanel.Children.Add (okButton);
            buttonPanel.Children.Add (cancelButton);
            // AddChild takes the column, the row and then the column and row spans. The label,
            // path box, separator and button panel span both columns.
            grid.AddChild (filePathLabel, 0, 0, grid.ColumnDefinitions.Count, 1);
            grid.AddChild (filePathText, 0, 1, grid.ColumnDefinitions.Count, 1);
            grid.AddChild (m_newWordField, 0, 2);
            grid.AddChild (addButton, 1, 2);
            // The list spans rows 3 and 4. Remove is bottom-aligned in the stretching row 3, so it
            // sits just above Remove All in row 4.
            grid.AddChild (m_existingWordsField, 0, 3, 1, 2);
            grid.AddChild (removeButton, 1, 3);
            grid.AddChild (removeAllButton, 1, 4);
            grid.AddChild (new Separator (), 0, 5, grid.ColumnDefinitions.Count, 1);
            grid.AddChild (buttonPanel, 0, 6, grid.ColumnDefinitions.Count, 1);

            // Make the spacing around the inside of the cells agree with our standard value
            WpfUtilities.ApplyUniformCellMargin (grid, DgnTextEditorResourceDictionary.GetDefaultGridCellMargin ());
        
            // Make the list box and text box adjacent
            Thickness thickness = new Thickness ();
            // This runs after ApplyUniformCellMargin, so only the named sides differ from the
            // uniform margin. Thickness is a struct, so each margin is copied, changed and
            // assigned back.
            thickness = filePathLabel.Margin;
            thickness.Bottom = 0.0;
            filePathLabel.Margin = thickness;
            thickness = m_newWordField.Margin;
            thickness.Bottom = 0.0;
            m_newWordField.Margin = thickness;
            thickness = m_existingWordsField.Margin;
            thickness.Top = 0.0;
            m_existingWordsField.Margin = thickness;
        
            // Install the grid as the content for the window
            this.Content = grid;

            // Set data bindings on the items that have data model presence
            filePathText.SetBinding (System.Windows.Controls.TextBox.TextProperty, WpfBindingFactory.CreateToPropertyOfObject ("UserDictionary.FilePath", this, FileNameFromFullPathConverter.GetInstance (), BindingMode.OneWay));
            // The text shows only the file name through FileNameFromFullPathConverter, while this
            // tooltip shows the unconverted full path.
            filePathText.SetBinding (ToolTipService.ToolTipProperty, WpfBindingFactory.CreateToPropertyOfObject ("UserDictionary.FilePath", this));
            // ItemsSource is the ObservableCollection itself, so Add, Remove and Clear in the
            // handlers below show in the list without rebinding.
            m_existingWordsField.SetBinding (ItemsControl.ItemsSourceProperty, WpfBindingFactory.CreateToPropertyOfObject ("UserDictionary.Words", this));
            // Add, Remove and Remove All are enabled from the typed text, the selection and the
            // item count, each passed through a TrueIfNotConverter given string.Empty, null and 0.
            addButton.SetBinding (IsEnabledProperty, WpfBindingFactory.CreateToPropertyOfObject ("Text", m_newWordField, new TrueIfNotConverter<string>(string.Empty)));
            removeButton.SetBinding (IsEnabledProperty, WpfBindingFactory.CreateToPropertyOfObject ("SelectedItem", m_existingWordsField, new TrueIfNotConverter<string>(null)));
            removeAllButton.SetBinding (IsEnabledProperty, WpfBindingFactory.CreateToPropertyOfObject( "Items.Count", m_existingWordsField, new TrueIfNotConverter<int>(0)));
            // OK follows EnableOKButtonProperty, which the edit handlers set and OnOkClick clears.
            okButton.SetBinding (IsEnabledProperty, WpfBindingFactory.CreateToPropertyOfObject ("EnableOKButtonProperty", this));
            UI.Attributes.DialogInformation.FeatureTrackOpen (this);
            }

        /// <summary>
        /// Return with text adds the word. Return with an empty box is still marked handled but
        /// adds nothing, and every other key is left unhandled.
        /// </summary>
        private void OnNewWordFieldKeyUp (object sender, System.Windows.Input.KeyEventArgs args)
            {
            args.Handled = true;
            if (System.Windows.Input.Key.Return != args.Key)
                args.Handled = false;
            else if (!string.IsNullOrEmpty (m_newWordField.Text))
                OnAddWordClick (null, null);
            }
        /// <summary>
        /// The key handler calls this with null arguments, which are never read. There is no
        /// duplicate or whitespace check, so the same word can be listed twice. The change goes
        /// straight into UserDictionary.Words, so Cancel does not roll it back in that object.
        /// </summary>
        private void OnAddWordClick (object sender, RoutedEventArgs args)
            {
            UserDictionary.Words.Add (m_newWordField.Text);
            m_newWordField.Text = "";
            EnableOkButton (true);
            }

        private void OnRemoveWordClick (object sender, RoutedEventArgs args)
            {
            // Collection Remove deletes only the first matching entry, so one of two duplicates
            // stays listed.
            UserDictionary.Words.Remove ((string) m_existingWordsField.SelectedItem);
            EnableOkButton (true);
            }

        private void OnRemoveAllWordsClick (object sender, RoutedEventArgs args)
            {
            // This empties only the in-memory list, and the file keeps its words until the
            // dictionary is written.
            UserDictionary.Words.Clear ();
            EnableOkButton (true);
            }

        private void OnOkClick (object sender, RoutedEventArgs args)
            {
            // Setting DialogResult closes the window, but it is allowed only when the window was
            // opened with ShowDialog and throws otherwise.
            DialogResult = true;
            EnableOkButton (false);
        }
    } // end ManageUserDictionaryWindow
} // end Bentley.DgnPlatform.TextEditor namespace
