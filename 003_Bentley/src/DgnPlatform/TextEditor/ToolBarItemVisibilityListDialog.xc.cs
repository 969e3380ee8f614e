/*
 * Lists toolbar items as check boxes and writes changed visibilities to the bound preferences when
 * OK is pressed. The constructor builds the whole layout in code, with a label, a list box and a
 * column holding the OK and Cancel buttons, then fills the list from the given toolbar items. Each
 * check box mirrors whether its item is currently Visible and carries the item key in its Tag.
 * OnOkClick reads those tags back and calls SetToolBarItemVisibility only where the stored value
 * differs or is absent, so Preferences must be assigned before OK is pressed. Cancel writes
 * nothing.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Bentley.DgnPlatform.TextEditor
{
    /// <summary>
    /// This window allows the user to enable and disable ToolBarItems (toolbar buttons). When the user presses OK,
    /// the chosen visibilities are written to <see cref="Preferences"/>.
    /// </summary>
    [Bentley.UI.Attributes.DialogInformationAttribute(OpenKeyin = "NEEDSWORK_OPENKEYIN", CloseKeyin = "", EnglishTitle = "ToolBar Item Visibility List",
        FeatureTrackingId = "0b2fbf1b-3aa9-11e4-82e2-6894231a2840",
        SourceFile = "$Source: DgnDisplayUI/DgnTextEditor/ToolBarItemVisibilityListDialog.h $")]
    internal sealed class ToolBarItemVisibilityListDialog : Window
    {
        /// <summary>
        /// The list holds separators and check boxes in toolbar order. OnOkClick relies on every
        /// check box's Tag being a toolbar item key string.
        /// </summary>
        private ListBox m_toolsList;

        /// <summary>
        /// Dependency property.
        /// </summary>
        public static readonly DependencyProperty PreferencesProperty =
            DependencyProperty.Register("Preferences", typeof(FullEditorPreferences), typeof(ToolBarItemVisibilityListDialog), new FrameworkPropertyMetadata());

        /// <summary>
        /// Dependency property.
        /// </summary>
        public FullEditorPreferences Preferences
        {
            get
            {
                return (FullEditorPreferences)this.GetValue(PreferencesProperty);
            }

            set
            {
                this.SetValue(PreferencesProperty, value);
            }
        }

        #region Constructor(s) and Destructor(s).
        /// <summary>
        /// Constructs the dialog with one check box for each labelled toolbar item.
        /// </summary>
        /// <param name="toolBarItems">The toolbar items to list.</param>
        public ToolBarItemVisibilityListDialog(IEnumerable toolBarItems)
        {
            // Makes the shared editor resources available to this window and the controls it
            // creates.
            Resources.MergedDictionaries.Add(DgnTextEditorResourceDictionary.GetSharedInstance());
            Background = SystemColors.ControlBrush;
            ResizeMode = ResizeMode.NoResize;
            // The window sizes itself to its content, and NoResize keeps that size fixed.
            SizeToContent = SizeToContent.WidthAndHeight;
            Title = DgnDisplayUIStrings.WindowTitle_ShowHideTools;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            Button okButton = new Button();
            okButton.Click += OnOkClick;
            okButton.Content = DgnDisplayUIStrings.ItemLabel_OK;
            // IsDefault lets Enter trigger OK, and IsCancel below lets Escape trigger Cancel.
            okButton.IsDefault = true;

            Button cancelButton = new Button();
            cancelButton.Content = DgnDisplayUIStrings.ItemLabel_Cancel;
            cancelButton.IsCancel = true;

            System.Windows.Controls.TextBlock labelBlock = new System.Windows.Controls.TextBlock();
            labelBlock.Text = DgnDisplayUIStrings.ItemLabel_ShowHideTools;

            m_toolsList = new ListBox();

            UniformGrid buttonGrid = new UniformGrid();
            buttonGrid.Columns = 1;
            buttonGrid.Rows = 2;

            Bentley.UI.Controls.Wpf.BGrid layoutGrid = new Bentley.UI.Controls.Wpf.BGrid();
            layoutGrid.AddColumnDefinition(GridLength.Auto);
            layoutGrid.AddColumnDefinition(GridLength.Auto);
            layoutGrid.AddRowDefinition(GridLength.Auto);
            layoutGrid.AddRowDefinition(GridLength.Auto);
            layoutGrid.AddRowDefinition(new GridLength(1.0, GridUnitType.Star));

            buttonGrid.Children.Add(okButton);
            buttonGrid.Children.Add(cancelButton);

            layoutGrid.AddChild(labelBlock, 0, 0);
            layoutGrid.AddChild(m_toolsList, 0, 1, 1, 2);
            layoutGrid.AddChild(buttonGrid, 1, 1);

            // The foreach casts each element to UIElement, so toolBarItems must contain only
            // UIElements.
            foreach (UIElement toolBarItem in toolBarItems)
            {
                if (typeof(Separator).IsInstanceOfType(toolBarItem))
                {
                    // A new Separator is added instead of the toolbar's own, because that element
                    // already has a parent in the toolbar.
                    m_toolsList.Items.Add(new Separator());
                    continue;
                }

                string toolBarItemKey = FullEditorPreferences.GetToolBarItemKey(toolBarItem);
                string toolBarItemLabel = FullEditorPreferences.GetToolBarItemLabel(toolBarItem);

                // Items without both a key and a label are skipped, so they never appear in the
                // list and are never written on OK.
                if (string.IsNullOrEmpty(toolBarItemKey) || string.IsNullOrEmpty(toolBarItemLabel))
                    continue;

                CheckBox checkBox = new CheckBox();
                checkBox.Content = toolBarItemLabel;
                // Only Visible checks the box; Hidden and Collapsed both give 0, so the box starts
                // unchecked.
                byte visibility = (byte)((Visibility.Visible == toolBarItem.Visibility)  ?  1  : 0);

                bool? checkStatus = (visibility != 0);

                checkBox.IsChecked = checkStatus;
                // The Tag carries the key to OnOkClick, which uses it as the preference key.
                checkBox.Tag = toolBarItemKey;

                m_toolsList.Items.Add(checkBox);
                }

            Bentley.UI.Controls.Wpf.WpfUtilities.ApplyUniformCellMargin(layoutGrid, DgnTextEditorResourceDictionary.GetDefaultGridCellMargin());

            Content = layoutGrid;

            Bentley.UI.Attributes.DialogInformation.FeatureTrackOpen(this);
        }
        #endregion // Constructor(s) and Destructor(s).

        private void OnOkClick(object sender, RoutedEventArgs e)
        {
            foreach (object element in m_toolsList.Items)
            {
                CheckBox checkBox = element as CheckBox;

                // Separators in the list are skipped here.
                if (null == checkBox)
                    continue;

                var prefs = Preferences.ToolBarItemVisibilities;
                string toolBarItemKey = (string)checkBox.Tag;
                bool? check = checkBox.IsChecked;
                // IsChecked holds a bool here because it was initialised from one and IsThreeState
                // is left false.
                bool intCheck = check.Value;

                // For example, a key stored as true whose box is still checked is skipped. A key
                // missing from the stored map is written even when unchanged, recording the
                // current state.
                if (prefs.ContainsKey(toolBarItemKey) && intCheck == prefs[toolBarItemKey])
                    continue;

                Preferences.SetToolBarItemVisibility(toolBarItemKey, intCheck);
            }

            // Setting DialogResult to true closes the dialog and reports OK to the caller of
            // ShowDialog.
            DialogResult = true;
        }
    }
}
