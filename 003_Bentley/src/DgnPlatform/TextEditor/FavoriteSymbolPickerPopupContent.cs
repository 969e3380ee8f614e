using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Bentley.UI.Controls.Wpf;

using System.Windows.Interop;
using System.Linq;
using Bentley.DgnPlatformNET;

namespace Bentley.DgnPlatform.TextEditor
{
    /// <summary>
    /// Symbol picker popup content.
    /// </summary>
    internal sealed partial class FavoriteSymbolPickerPopupContent : DockPanel, IDisposable
    {
        /// <summary>
        /// Changing the active font rebuilds the symbol list, because the favourites shown depend
        /// on the font as well as on the favourites collection.
        /// </summary>
        public static readonly DependencyProperty ActiveFontProperty = DependencyProperty.Register("ActiveFont", typeof(DgnFontHolder),
            typeof(FavoriteSymbolPickerPopupContent), new FrameworkPropertyMetadata(null, OnActiveFontChanged)); 

        public static readonly DependencyProperty AllSymbolsProperty = DependencyProperty.Register("AllSymbols", typeof(IEnumerable<object>),
            typeof(FavoriteSymbolPickerPopupContent), new FrameworkPropertyMetadata(null));

        /// <summary>
        /// The change callback moves the CollectionChanged subscription from the old collection to
        /// the new one, so edits made inside the collection also refresh the list.
        /// </summary>
        public static readonly DependencyProperty FavoriteSymbolsProperty = DependencyProperty.Register("FavoriteSymbols", typeof(ICollection<FavoriteSymbol>),
            typeof(FavoriteSymbolPickerPopupContent), new FrameworkPropertyMetadata(null, OnFavoriteSymbolChanged));

        /// <summary>
        /// Both events bubble, so an ancestor can handle a pick or a removal without subscribing to
        /// this control directly.
        /// </summary>
        public static readonly RoutedEvent FavoriteSymbolSelectedEvent = EventManager.RegisterRoutedEvent("FavoriteSymbolSelected", RoutingStrategy.Bubble, typeof(EventHandler<FavoriteSymbolEventArgs>), typeof(FavoriteSymbolPickerPopupContent));
        public static readonly RoutedEvent FavoriteSymbolRemovedEvent = EventManager.RegisterRoutedEvent("FavoriteSymbolRemoved", RoutingStrategy.Bubble, typeof(EventHandler<FavoriteSymbolEventArgs>), typeof(FavoriteSymbolPickerPopupContent));

        /// <summary>
        /// Native renderer pointer; it is released through ReleaseNativeResources on both dispose
        /// paths.
        /// </summary>
        private unsafe GlyphViewport* m_glyphRenderer;
        /// <summary>
        /// Set while the remove context menu is open so that mouse movement does not shift the
        /// selection the Remove item acts on.
        /// </summary>
        private bool m_suppressListHotTracking;

        /// <summary>
        /// Builds the list of AllSymbols, each symbol drawn in its font by a glyph renderer made
        /// for the window, with its description as tooltip.
        /// </summary>
        /// <param name="windowHandle">A HWND that can be used with the glyph renderer.</param>
        public unsafe FavoriteSymbolPickerPopupContent(HWND__* windowHandle)
        {
            m_glyphRenderer = DgnFontManager.glyphViewport_new(windowHandle);
            Resources.MergedDictionaries.Add(DgnTextEditorResourceDictionary.GetSharedInstance());

            FrameworkElementFactory glyph = new FrameworkElementFactory(typeof(GlyphImageControl));
            glyph.SetBinding(GlyphImageControl.GlyphCodeProperty, new System.Windows.Data.Binding("Symbol") { Converter = new FavoriteSymbolCodePointUInt32Converter() });
            glyph.SetBinding(GlyphImageControl.GlyphFontProperty, new System.Windows.Data.Binding("Font"));
            glyph.SetValue(GlyphImageControl.GlyphRendererProperty, (IntPtr)m_glyphRenderer);
            glyph.SetBinding(ToolTipProperty, new System.Windows.Data.Binding("Description"));

            ListBox symbolsList = new ListBox();
            symbolsList.ItemTemplate = new DataTemplate(typeof(FavoriteSymbol)) { VisualTree = glyph };
            symbolsList.ItemContainerStyle = (Style)FindResource("GlyphGridItemContainerStyle");
            symbolsList.ItemsPanel = (ItemsPanelTemplate)FindResource("GlyphGridItemsPanelTemplate");
            symbolsList.SetBinding(ItemsControl.ItemsSourceProperty, WpfBindingFactory.CreateToPropertyOfObject("AllSymbols", this));
            symbolsList.ContextMenu = new ContextMenu();
            symbolsList.MouseMove += OnSymbolsPickerMouseMove;
            symbolsList.PreviewMouseUp += OnSymbolsPickerMouseUp;
            symbolsList.ContextMenuOpening += OnSymbolPickerContextMenuOpening;
            symbolsList.ContextMenuClosing += OnSymbolPickerContextMenuClosing;
            Children.Add(symbolsList);
        }

        #region Properties
        /// <summary>
        /// Gets or sets the symbols.
        /// </summary>
        /// <value>
        /// The symbols to pick from.
        /// </value>
        public IEnumerable<object> AllSymbols
        {
            get { return (IEnumerable<object>)GetValue(FavoriteSymbolPickerPopupContent.AllSymbolsProperty); }
            set { SetValue(FavoriteSymbolPickerPopupContent.AllSymbolsProperty, value); }
        }

        /// <summary>
        /// Gets or sets the favorite symbols.
        /// </summary>
        /// <value>
        /// The favorite symbols.
        /// </value>
        public ICollection<FavoriteSymbol> FavoriteSymbols
        {
            get { return (ICollection<FavoriteSymbol>)GetValue(FavoriteSymbolsProperty); }
            set { SetValue(FavoriteSymbolsProperty, value); }
        }
        /// <summary>
        /// Gets or sets the active font.
        /// </summary>
        /// <value>
        /// The active font.
        /// </value>
        public DgnFontHolder ActiveFont
        {
            get { return (DgnFontHolder)GetValue(ActiveFontProperty); }
            set { SetValue(ActiveFontProperty, value); }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Adds an event handler for the symbol selected event.
        /// </summary>
        public event EventHandler<FavoriteSymbolEventArgs> FavoriteSymbolSelected
        {
            add { AddHandler(FavoriteSymbolSelectedEvent, value); }
            remove { RemoveHandler(FavoriteSymbolSelectedEvent, value); }
        }

        /// <summary>
        /// Adds an event handler for the symbol Removed event.
        /// </summary>
        public event EventHandler<FavoriteSymbolEventArgs> FavoriteSymbolRemoved
        {
            add { AddHandler(FavoriteSymbolRemovedEvent, value); }
            remove { RemoveHandler(FavoriteSymbolRemovedEvent, value); }
        }

        /// <summary>
        /// Method that is invoked when the symbols property changes.
        /// </summary>
        /// <param name="sender">The control that owns the symbols property.</param>
        /// <param name="args">Additional event arguments.</param>
        private static void OnFavoriteSymbolChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            FavoriteSymbolPickerPopupContent picker = (FavoriteSymbolPickerPopupContent)sender;

            // The handler is unhooked from the old collection first; otherwise a replaced
            // collection would keep this control alive and keep triggering refreshes.
            INotifyCollectionChanged oldCollection = args.OldValue as INotifyCollectionChanged;
            if (null != oldCollection)
                {
                oldCollection.CollectionChanged -= picker.OnFavoriteSymbolCollectionChanged;
                }

            // A plain ICollection with no change notification is accepted, but later edits to it
            // show up only when the property or the font changes.
            INotifyCollectionChanged newCollection = args.NewValue as INotifyCollectionChanged;
            if (null != newCollection)
                {
                newCollection.CollectionChanged += picker.OnFavoriteSymbolCollectionChanged;
                }

            // The list is rebuilt even when either value is null, so clearing the property also
            // clears what is shown.
            picker.UpdateAllSymbolsProperty();
        }

        /// <summary>
        /// Handles changes of the favorite symbols collection.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="args">The event arguments.</param>
        private void OnFavoriteSymbolCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            UpdateAllSymbolsProperty();
        }

        /// <summary>
        /// Method that is invoked when the active font property changes.
        /// </summary>
        /// <param name="sender">The control that owns the active font property.</param>
        /// <param name="args">Additional event arguments.</param>
        private static void OnActiveFontChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            FavoriteSymbolPickerPopupContent picker = (FavoriteSymbolPickerPopupContent)sender;
            picker.UpdateAllSymbolsProperty();
        }

        /// <summary>
        /// Even handler for the symbols picker mouse move event.
        /// </summary>
        /// <param name="sender">The control that raised the event.</param>
        /// <param name="args">Additional event arguments.</param>
        private void OnSymbolsPickerMouseMove(object sender, MouseEventArgs args)
        {
            // The cursor keeps moving over other items while the context menu is open, and
            // following it would move SelectedValue away from the item the menu opened on.
            if (m_suppressListHotTracking)
                {
                return;
                }

            // OriginalSource may be an element deep inside an item template, so the code walks up
            // to the containing ListBoxItem; movement over empty list space is ignored.
            ListBoxItem item = WpfUtilities.FindFirstParentOfType<ListBoxItem>((DependencyObject)args.OriginalSource);
            if (null == item)
                {
                return;
                }

            ListBox list = (ListBox)sender;
            // Focus is taken first so the hover selection shows as the focused selection.
            list.Focus();
            list.SelectedValue = item.Content;
        }

        /// <summary>
        /// Handles the mouse up event for the symbols picker.
        /// </summary>
        /// <param name="sender">The control that raised the event.</param>
        /// <param name="args">Additional event arguments.</param>
        private void OnSymbolsPickerMouseUp(object sender, MouseButtonEventArgs args)
        {
            // Only a left-button release picks a symbol; right-button releases are left to the
            // context menu.
            if (MouseButton.Left != args.ChangedButton)
                {
                return;
                }

            ListBoxItem item = WpfUtilities.FindFirstParentOfType<ListBoxItem>((DependencyObject)args.OriginalSource);
            if (null == item)
                {
                return;
                }

            // The release is marked handled before the event is raised, so the ListBox does not
            // also process it.
            args.Handled = true;
            RaiseEvent(new FavoriteSymbolEventArgs(FavoriteSymbolSelectedEvent, (FavoriteSymbol)item.Content));
        }

        /// <summary>
        /// Handles the context menu opening event for the symbols picker.
        /// </summary>
        /// <param name="sender">The control that raised the event.</param>
        /// <param name="args">Additional event arguments.</param>
        private void OnSymbolPickerContextMenuOpening(object sender, ContextMenuEventArgs args)
        {
            // support the option to remove a symbol from favorites
            ListBoxItem item = WpfUtilities.FindFirstParentOfType<ListBoxItem>((DependencyObject)args.OriginalSource);
            // The menu is allowed only over an item that holds exactly a FavoriteSymbol. The check
            // uses the exact type, so a subclass would not match, and Content must not be null.
            if (null != item && typeof(FavoriteSymbol) == item.Content.GetType())
                {
                m_suppressListHotTracking = true;

                ListBox list = (ListBox)sender;
                // The Remove item is created once per list and reused on every later opening, so
                // the click handler is never attached twice.
                if (list.ContextMenu.Items.IsEmpty)
                    {
                    MenuItem menuItem = new MenuItem();
                    menuItem.Click += OnRemoveFavoriteClick;
                    menuItem.Header = DgnDisplayUIStrings.ItemLabel_Remove;
                    // The list is stored in Tag so the click handler can find the selection it
                    // removes.
                    menuItem.Tag = list;
                    list.ContextMenu.Items.Add(menuItem);
                    }
                }
            else
                {
                // Marking the event handled stops the context menu from opening over empty space
                // or items of other types.
                args.Handled = true;
                }
        }

        /// <summary>
        /// Handles the context menu closing event for the symbols picker.
        /// </summary>
        /// <param name="sender">The control that raised the event.</param>
        /// <param name="args">Additional event arguments.</param>
        private void OnSymbolPickerContextMenuClosing(object sender, ContextMenuEventArgs args)
        {
            // Hover selection resumes once the menu closes, whether or not Remove was chosen.
            m_suppressListHotTracking = false;
        }

        /// <summary>
        /// Handles the remove favorite menu event.
        /// </summary>
        /// <param name="sender">The control that raised the event.</param>
        /// <param name="args">Additional event arguments.</param>
        private void OnRemoveFavoriteClick(object sender, RoutedEventArgs args)
        {
            ListBox list = (ListBox)((MenuItem)sender).Tag;
            // The hover selection is frozen while the menu is open, so SelectedValue is still the
            // item that was right-clicked.
            RaiseEvent(new FavoriteSymbolEventArgs(FavoriteSymbolRemovedEvent, (FavoriteSymbol)list.SelectedValue));
        }

        /// <summary>
        /// Lists the favorite symbols of the active font (all of them while no font is active).
        /// </summary>
        private void UpdateAllSymbolsProperty()
        {
            List<object> symbols = new List<object>();
            ICollection<FavoriteSymbol> favoriteSymbols = FavoriteSymbols;
            DgnFontHolder activeFont = ActiveFont;
            if (null != favoriteSymbols)
                {
                foreach (FavoriteSymbol symbol in favoriteSymbols)
                    {
                    if (null == activeFont || activeFont.Equals(symbol.Font))
                        symbols.Add(symbol);
                    }
                }
            AllSymbols = symbols;
        }

        private unsafe void ReleaseNativeResources()
        {
            if (null != m_glyphRenderer)
                {
                DgnFontManager.glyphViewport_delete(m_glyphRenderer);
                m_glyphRenderer = null;
                }
        }
        private void DisposeManagedResources()
        {
            ReleaseNativeResources();
        }

        /// <summary>
        /// This attribute lets corrupted-state exceptions from native code reach catch blocks in
        /// this method instead of ending the process silently.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool fDisposing)
        {
            // Both branches end in ReleaseNativeResources; the disposing path goes through
            // DisposeManagedResources, which currently does only that.
            if (fDisposing)
                {
                DisposeManagedResources();
                }
            else
                {
                ReleaseNativeResources();
                }
        }

        public void Dispose()
        {
            Dispose(true);

            // The finalizer is suppressed because the native resources have already been released
            // here.
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
