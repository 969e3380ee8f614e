/*
 * A WPF popup panel that merges two snippet collections into one sorted, grouped view and narrows
 * it with a filter box that accepts substring or near-miss matches. Setting either collection
 * property moves the change subscription to the new collection and rebuilds the view, reattaching
 * the filter each time. Hovering selects an item and focuses the list. A left click, or Return on
 * the list, raises the bubbling TextSnippetSelected routed event with the chosen snippet.
 * SetEditMode and the context-menu handlers share m_suppressListHotTracking, which stops hover
 * from changing the selection while a snippet is being renamed or has its menu open.
 */
using Bentley.UI.Controls.Wpf;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Bentley.DgnPlatform.TextEditor
{
    internal sealed partial class TextSnippetPickerPopupContent : DockPanel, IDisposable
    {
        /// <summary>
        /// Both source collections register OnTextSnippetsChanged, so assigning either one rebuilds
        /// the merged AllTextSnippets view.
        /// </summary>
        public static readonly DependencyProperty AutoTextSnippetsProperty = DependencyProperty.Register("AutoTextSnippets", typeof(ICollection<DgnTextSnippetHolder>), typeof(TextSnippetPickerPopupContent),
                                                                                                         new FrameworkPropertyMetadata((ICollection<DgnTextSnippetHolder>) null, new PropertyChangedCallback(OnTextSnippetsChanged)));
        public static readonly DependencyProperty DgnTextSnippetsProperty = DependencyProperty.Register("DgnTextSnippets", typeof(ICollection<DgnTextSnippetHolder>), typeof(TextSnippetPickerPopupContent),
                                                                                                         new FrameworkPropertyMetadata((ICollection<DgnTextSnippetHolder>) null, new PropertyChangedCallback(OnTextSnippetsChanged)));
        /// <summary>
        /// Has no change callback; it is the view the ListBox binds to, and UpdateAllTextSnippets
        /// replaces it wholesale.
        /// </summary>
        public static readonly DependencyProperty AllTextSnippetsProperty = DependencyProperty.Register("AllTextSnippets", typeof(ICollectionView), typeof(TextSnippetPickerPopupContent),
                                                                                                         new FrameworkPropertyMetadata(null));
        /// <summary>
        /// Bubble routing lets ancestors of the popup handle a selection raised from the list.
        /// </summary>
        public static readonly RoutedEvent TextSnippetSelectedEvent = EventManager.RegisterRoutedEvent("TextSnippetSelected", RoutingStrategy.Bubble, typeof(EventHandler<TextSnippetArgs>), typeof(TextSnippetPickerPopupContent));
        /// <summary>
        /// When true, mouse move and leave no longer change the selection. Opening a snippet's
        /// context menu or calling SetEditMode sets it. Closing the menu clears it only if no
        /// rename is in progress.
        /// </summary>
        bool m_suppressListHotTracking;
        ListBox m_snippetPicker;
        /// <summary>
        /// Lowercased filter text; null until FilterText is first assigned while a view exists.
        /// </summary>
        string m_filterString;
        /// <summary>
        /// Host passed to the second constructor; the parameterless constructor leaves it null.
        /// </summary>
        unsafe IFullDgnTextEditorHost* m_textEditorHost;
        IconToggle m_textFavManager;

        public ICollection<DgnTextSnippetHolder> AutoTextSnippets
            {
            get { return (ICollection<DgnTextSnippetHolder>) GetValue(AutoTextSnippetsProperty); }
            set { SetValue(AutoTextSnippetsProperty, value); }
            }

        public ICollection<DgnTextSnippetHolder> DgnTextSnippets
            {
            get { return (ICollection<DgnTextSnippetHolder>) GetValue(DgnTextSnippetsProperty); }
            set { SetValue(DgnTextSnippetsProperty, value); }
            }

        public ICollectionView AllTextSnippets
            {
            get { return (ICollectionView) GetValue(AllTextSnippetsProperty); }
            set { SetValue(AllTextSnippetsProperty, value); }
            }

        /// <summary>
        /// The filter box binds here with UpdateSourceTrigger.PropertyChanged, so every keystroke
        /// runs the setter. The getter reports null while there is no view, whatever text is
        /// stored.
        /// </summary>
        public string FilterText
            {
            get
                {
                if (null == AllTextSnippets)
                    return null;

                return m_filterString;
                }

            set
                {
                if (null == AllTextSnippets)
                    return;

                // Lowercasing once here pairs with the lowercased label in FilterSnippet to make
                // matching case-insensitive.
                m_filterString = value.ToLower();
                AllTextSnippets.Filter = new Predicate<object>(FilterSnippet);
                AllTextSnippets.Refresh();
                }
            }

        public event EventHandler<TextSnippetArgs> TextSnippetSelected
            {
            add { AddHandler(TextSnippetSelectedEvent, value); }
            remove { RemoveHandler(TextSnippetSelectedEvent, value); }
            }

        public unsafe TextSnippetPickerPopupContent()
            {
            m_suppressListHotTracking = false;
            m_textEditorHost = null;
            Init();
            }

        public unsafe TextSnippetPickerPopupContent(IFullDgnTextEditorHost* host)
            {
            m_suppressListHotTracking = false;
            m_textEditorHost = host;
            Init();
            }

        /// <summary>
        /// Builds the picker: a filter box over the grouped snippet list, and the toggle that opens
        /// the snippet manager.
        /// </summary>
        private void Init()
            {
            // Merged first so the DgnTextSnippetTemplate lookup below, and the one in SetEditMode,
            // can resolve.
            Resources.MergedDictionaries.Add(DgnTextEditorResourceDictionary.GetSharedInstance());

            m_textFavManager = new IconToggle();
            m_textFavManager.ToolTip = DgnDisplayUIStrings.ItemLabel_SavedSnippet;
            DockPanel.SetDock(m_textFavManager, Dock.Bottom);

            TextBox filterBox = new SelectOnFocusTextBox();
            Binding filterBinding = WpfBindingFactory.CreateToPropertyOfObject("FilterText", this);
            filterBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            filterBox.SetBinding(TextBox.TextProperty, filterBinding);
            filterBox.KeyDown += OnKeyPress;
            DockPanel.SetDock(filterBox, Dock.Top);

            m_snippetPicker = new ListBox();
            m_snippetPicker.ItemTemplate = Resources["DgnTextSnippetTemplate"] as DataTemplate;
            // An empty GroupStyle is enough for the ListBox to display the groups defined by the
            // view's GroupDescriptions.
            m_snippetPicker.GroupStyle.Add(new GroupStyle());
            m_snippetPicker.SetBinding(ItemsControl.ItemsSourceProperty, WpfBindingFactory.CreateToPropertyOfObject("AllTextSnippets", this));
            m_snippetPicker.ContextMenu = new ContextMenu();
            m_snippetPicker.MouseMove += OnTextSnippetPickerMouseMove;
            m_snippetPicker.MouseLeave += OnTextSnippetPickerMouseLeave;
            m_snippetPicker.PreviewMouseUp += OnTextSnippetPickerMouseUp;
            m_snippetPicker.KeyDown += OnKeyPressForListBox;
            m_snippetPicker.ContextMenuOpening += OnTextSnippetContextMenuOpening;
            m_snippetPicker.ContextMenuClosing += OnTextSnippetContextMenuClosing;

            // Order matters to the DockPanel: the toggle docks bottom, the filter box top, and the
            // list, added last, fills the remaining space.
            Children.Add(m_textFavManager);
            Children.Add(filterBox);
            Children.Add(m_snippetPicker);

            IsVisibleChanged += OnVisibleChanged;
            // Runs inside the constructor, before any caller can set the collection properties, so
            // the first view is built over an empty list.
            UpdateAllTextSnippets();
            }

        private void DisposeManaged()
            {
            ReleaseUnmanaged();
            }

        private void ReleaseUnmanaged()
        {
        }

        /// <summary>
        /// Keeps non-snippet objects and every snippet when the filter is blank. Otherwise a
        /// snippet passes on a substring match, or when the edit distance l is below a threshold.
        /// That threshold works out to a third of the shorter length plus the length difference,
        /// because maxLen - diff equals the shorter length.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool FilterSnippet(object obj)
            {
            DgnTextSnippetHolder snippet = obj as DgnTextSnippetHolder;
            if (null == snippet)
                return true;

                if (String.IsNullOrWhiteSpace(m_filterString))
                    return true;

                String label = snippet.Label.ToLower();
                if (label.Contains(m_filterString))
                    return true;

                // Example: filter "tezt" against label "text" gives maxLen 4, diff 0, thresh 4 *
                // .333 = 1.332. A distance of 1 passes; a distance of 2 is rejected.
                int l = Bentley.General.LevenshteinDistance.Compute(m_filterString, label); // levenshtein distance 
                
                int maxLen = Math.Max(m_filterString.Length, label.Length);
                int diff = maxLen - Math.Min(m_filterString.Length, label.Length);
                // Example with unequal lengths: filter "nite" (4) against "notes" (5) gives diff 1
                // and thresh 4 * .333 + 1 = 2.332. A distance of 2 still passes.
                float thresh = ((float) (maxLen - diff) * .333f) + ((float) diff);
                
                if (l < thresh) 
                    return true;

            return false;
            }

        /// <summary>
        /// Also attached to the rename TextBox in SetEditMode. For IsVisible the new value is a
        /// boxed bool, so the view refreshes on both showing and hiding.
        /// </summary>
        void OnVisibleChanged(Object sender, DependencyPropertyChangedEventArgs e)
            {
            if (e.Property.Name != "IsVisible")
                return;

            if (e.NewValue != null)
                AllTextSnippets.Refresh();
            }

        /// <summary>
        /// Shared by the filter box's KeyDown and the rename TextBox's PreviewKeyDown. Return hands
        /// focus back to the previous element in the tab order.
        /// </summary>
        void OnKeyPress(Object sender, KeyEventArgs args)
            {
            TextBox tb = (TextBox) args.Source;
            if (null == tb)
                return;

            if (args.Key == Key.Return)
                {
                tb.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
                }
            }

        /// <summary>
        /// Return raises the selection event for the current selected item. Nothing happens when no
        /// item is selected or its container has not been generated.
        /// </summary>
        void OnKeyPressForListBox(Object sender, KeyEventArgs args)
            {
            ListBox currentListBox = sender as ListBox;
            if (null == currentListBox)
                return;

            ListBoxItem currentItem = (ListBoxItem) currentListBox.ItemContainerGenerator.ContainerFromItem(currentListBox.SelectedItem);
            if (null == currentItem)
                return;

            if (args.Key == Key.Return)
                {
                RaiseEvent(new TextSnippetArgs(TextSnippetSelectedEvent, (DgnTextSnippetHolder) currentItem.Content));
                }
            }

        void OnTextSnippetCollectionChanged(Object sender, NotifyCollectionChangedEventArgs e)
            {
            RebuildFilteredSnippets();
            }

        /// <summary>
        /// Rebuilds the snippet view, then reattaches the filter to it and reapplies the current
        /// filter text.
        /// </summary>
        void RebuildFilteredSnippets()
            {
            UpdateAllTextSnippets();
            if (null != AllTextSnippets)
                {
                AllTextSnippets.Filter = new Predicate<object>(FilterSnippet);
                AllTextSnippets.Refresh();
                }
            }

        public void UpdateAllTextSnippets()
            {
            // The snippets are copied into a fresh list, so later changes to the source
            // collections do not reach the view. Their CollectionChanged events trigger a full
            // rebuild instead.
            List<DgnTextSnippetHolder> allSnippets = null != DgnTextSnippets ? new List<DgnTextSnippetHolder>(DgnTextSnippets) : new List<DgnTextSnippetHolder>();
            if (null != AutoTextSnippets)
                allSnippets.AddRange(AutoTextSnippets);
            
            // A new list yields a new default view, so the group and sort descriptions are added
            // once per view and do not accumulate.
            ICollectionView snippets = CollectionViewSource.GetDefaultView(allSnippets);
            // A null property path groups on the snippet object itself, passed through
            // SnippetDescriptionConverter.
            snippets.GroupDescriptions.Add(new PropertyGroupDescription(null, new global::SnippetDescriptionConverter()));
            SortDescription descriptionGrp = new SortDescription("DisplayLabel", ListSortDirection.Ascending);
            snippets.SortDescriptions.Add(descriptionGrp);
           
            AllTextSnippets = snippets;
            }

        /// <summary>
        /// Hot tracking: this makes hover behave like keyboard selection. Return in
        /// OnKeyPressForListBox then acts on the item under the mouse.
        /// </summary>
        void OnTextSnippetPickerMouseMove(Object sender, MouseEventArgs args)
            {
            if (m_suppressListHotTracking)
                return;

            ListBoxItem listBoxItem = WpfUtilities.FindFirstParentOfType<ListBoxItem>((DependencyObject) args.OriginalSource);
            if (null == listBoxItem)
                return;

            ListBox hoverListBox = (ListBox) sender;

            // We want the list to always have focus even if the user is using the mouse. This is needed for matching with keyboard navigation.
            hoverListBox.Focus();

            // Allows us to select an item via a mouse over
            hoverListBox.SelectedValue = listBoxItem.Content;
            }

        /// <summary>
        /// Clears the selection when the element being left is not inside a ListBoxItem, so no
        /// stale hover selection remains.
        /// </summary>
        void OnTextSnippetPickerMouseLeave(Object sender, MouseEventArgs args)
            {
            if (m_suppressListHotTracking)
                return;

            ListBoxItem listBoxItem = WpfUtilities.FindFirstParentOfType<ListBoxItem>((DependencyObject) args.OriginalSource);
            if (null == listBoxItem)
                ((ListBox) sender).SelectedValue = null;
            }

        /// <summary>
        /// Hooked as PreviewMouseUp and limited to the left button, so right clicks for the context
        /// menu do not select.
        /// </summary>
        void OnTextSnippetPickerMouseUp(Object sender, MouseButtonEventArgs args)
            {
            if (MouseButton.Left != args.ChangedButton)
                return;

            ListBoxItem listBoxItem = WpfUtilities.FindFirstParentOfType<ListBoxItem>((DependencyObject) args.OriginalSource);
            if (null == listBoxItem)
                return;

            // Two events get raised. 1. For the list box the event is being raised on. 2. For the parent window the list box is a part of.
            // Let's handle this.
            args.Handled = true;

            RaiseEvent(new TextSnippetArgs(TextSnippetSelectedEvent, (DgnTextSnippetHolder) listBoxItem.Content));
            }

        /// <summary>
        /// Only items whose content is exactly DgnTextSnippetHolder, not a subtype, get a menu.
        /// Hover tracking is suspended while that menu is open so the selection stays on the
        /// clicked snippet.
        /// </summary>
        void OnTextSnippetContextMenuOpening(Object sender, ContextMenuEventArgs args)
            {
            ListBoxItem item = WpfUtilities.FindFirstParentOfType<ListBoxItem>((DependencyObject) args.OriginalSource);
            if (null != item && typeof(DgnTextSnippetHolder) == item.Content.GetType())
                m_suppressListHotTracking = true;
            else // Don't allow other context menus to display. This is typically for grouping nodes
                args.Handled = true;
            }

        /// <summary>
        /// Resumes hot tracking only when the snippet is not being renamed. If a menu command
        /// started an edit through SetEditMode, tracking stays off.
        /// </summary>
        void OnTextSnippetContextMenuClosing(Object sender, ContextMenuEventArgs args)
            {
            ListBoxItem item = WpfUtilities.FindFirstParentOfType<ListBoxItem>((DependencyObject) args.OriginalSource);
            
            if (null != item && typeof(DgnTextSnippetHolder) == item.Content.GetType())
                {
                DgnTextSnippetHolder currentSnippet = (DgnTextSnippetHolder) item.Content;
                if (null != currentSnippet && !currentSnippet.EditInProgress)
                    m_suppressListHotTracking = false;
                }
            else // Don't allow other context menus to display. This is typically for grouping nodes
                args.Handled = true;
            }

        /// <summary>
        /// Moves the CollectionChanged subscription from the old collection to the new one so
        /// in-place edits rebuild the view. Collections without change notification are read only
        /// when a rebuild happens.
        /// </summary>
        static void OnTextSnippetsChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
            {
            TextSnippetPickerPopupContent thisControl = (TextSnippetPickerPopupContent) sender;

            INotifyCollectionChanged oldListener = args.OldValue as INotifyCollectionChanged;
            if (null != oldListener)
                oldListener.CollectionChanged -= thisControl.OnTextSnippetCollectionChanged;

            INotifyCollectionChanged listener = args.NewValue as INotifyCollectionChanged;
            if (null != listener)
                listener.CollectionChanged += thisControl.OnTextSnippetCollectionChanged;
            
			thisControl.RebuildFilteredSnippets();
            }

        /// <summary>
        /// Puts a snippet into rename mode: hover is suspended, the item is selected and flagged
        /// EditInProgress, then the template's nameBox TextBox is found and focused. It returns
        /// early when DgnTextSnippets or the snippet is null. The ContainerFromItem lookup returns
        /// null when the item's container has not been generated, and then no TextBox is focused.
        /// </summary>
        public void SetEditMode(DgnTextSnippetHolder newSnippet)
            {
            if (null == DgnTextSnippets || null == newSnippet)
                return;

            m_suppressListHotTracking = true;   // Preven List hot tracking from hijacking the mouse hover

            m_snippetPicker.SelectedItem = newSnippet;
            newSnippet.EditInProgress = true;

            // This line of code and the one immediately below are dependent on the three pane layout that this popup uses
            // Get the list box item associated with the name of the current selected snippet

            if (m_snippetPicker.ItemContainerGenerator.ContainerFromItem(newSnippet) is ListBoxItem editItem)
                {
                // Finds the ContentPresenter inside the item, which FindName needs as the
                // template's root to locate named parts.
                ContentPresenter editPresenter = global::DataTemplateHelper<ContentPresenter>.FindVisualChild(editItem);

                //If the mouse wasn't directly over the item we won't find a visual child
                if (null != editPresenter)
                    {
                    // Find the datatemplate
                    DataTemplate dataTemplate = Resources["DgnTextSnippetTemplate"] as DataTemplate;
                    if (null != dataTemplate)
                        {
                        // Get the nested textbox object defined in the dataTemplate
                        TextBox tb = dataTemplate.FindName("nameBox", editPresenter) as TextBox;
                        if (null != tb)
                            {
                            // Select the text for editing
                            tb.SelectAll();
                            // Sets logical focus within this panel's focus scope, then keyboard
                            // focus on the box.
                            FocusManager.SetFocusedElement(this, tb);
                            tb.Focus();
                            // Return in the rename box moves focus away through OnKeyPress, and
                            // hiding the box refreshes the view through OnVisibleChanged.
                            tb.PreviewKeyDown += OnKeyPress;
                            tb.IsVisibleChanged += OnVisibleChanged;
                            }
                        }
                    }
                }
            }
            
        [HandleProcessCorruptedStateExceptions]
        protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
            {
            if (disposing)
                DisposeManaged();
            else
                ReleaseUnmanaged();
            }

        public void Dispose()
            {
            Dispose(true);
            // Called after Dispose(true) so the GC does not also run finalization for this object.
            GC.SuppressFinalize(this);
            }
        }
    }
