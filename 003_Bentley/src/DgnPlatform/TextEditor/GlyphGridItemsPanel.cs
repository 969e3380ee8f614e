using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace Bentley.DgnPlatform.TextEditor
/*__PUBLISH_SECTION_START__*/
{
/*__PUBLISH_SECTION_END__*/

/// <summary>
/// An item panel for use in an GlyphGrid ListBox.
/// </summary>
/*__PUBLISH_SECTION_START__*/
public sealed class GlyphGridItemsPanel : VirtualizingPanel, IScrollInfo
    /*__PUBLISH_ABSTRACT__*/
{
    #region Public

    #region Constructors

    /// <summary>
    /// Creates a GlyphGridItemsPanel
    /// </summary>
    public GlyphGridItemsPanel()
    {
        m_transform = new TranslateTransform();
        m_canHScroll = false;
        m_canVScroll = false;
        m_extent = new System.Windows.Size(0.0, 0.0);
        m_viewportSize = new System.Windows.Size(0.0, 0.0);

        // All scrolling is done by moving this transform; children keep their unscrolled positions
        // and only the rendered offset changes.
        this.RenderTransform = m_transform;
        this.SnapsToDevicePixels = true;
    }
#endregion

    #region IScrollInfo Interface
    /// <summary>
    /// Gets a value that indicates whether scrolling on the vertical axis is possible.			
    /// </summary>
    /// <returns>true if scrolling is possible; otherwise, false. This property has no default value.</returns>
    public Boolean CanVerticallyScroll
    {
        get { return m_canVScroll; }
        set { m_canVScroll = value; }
    }

    /// <summary>
    /// Gets a value that indicates whether scrolling on the horizontal axis is possible.
    /// </summary>
    /// <returns>true if scrolling is possible; otherwise, false. This property has no default value.</returns>
    public Boolean CanHorizontallyScroll
    {
        get { return m_canHScroll; }
        set { m_canHScroll = value; }
    }

    /// <summary>
    /// Gets the horizontal size of the extent.			
    /// </summary>
    /// <returns>The horizontal size of the extent. This property has no default value.</returns>
    public Double ExtentWidth
    {
        get { return m_extent.Width; }
    }

    /// <summary>
    /// Gets the vertical size of the extent.			
    /// </summary>
    /// <returns>The vertical size of the extent. This property has no default value.</returns>
    public Double ExtentHeight
    {
        get { return m_extent.Height; }
    }

    /// <summary>
    /// Gets the horizontal size of the viewport for this content.			
    /// </summary>
    /// <returns>The horizontal size of the viewport for this content. This property has no default value.</returns>
    public Double ViewportWidth
    {
        get { return m_viewportSize.Width; }
    }

    /// <summary>
    /// Gets the vertical size of the viewport for this content.		
    /// </summary>
    /// <returns>The vertical size of the viewport for this content. This property has no default value.</returns>
    public Double ViewportHeight
    {
        get { return m_viewportSize.Height; }
    }

    /// <summary>
    /// Gets the horizontal offset of the scrolled content.			
    /// </summary>
    /// <returns>The horizontal offset. This property has no default value.</returns>
    public Double HorizontalOffset
    {
        get { return m_offset.X; }
    }

    /// <summary>
    /// Gets the vertical offset of the scrolled content.
    /// </summary>
    /// <returns>The vertical offset of the scrolled content. This property has no default value.</returns>
    public Double VerticalOffset
    {
        get { return m_offset.Y; }
    }

    /// <summary>
    /// Gets or sets a ScrollViewer element that controls scrolling behavior.			
    /// </summary>
    /// <returns>The ScrollViewer element that controls scrolling behavior. This property has no default value.</returns>
    /*__PUBLISH_SECTION_END__*/
    public ScrollViewer ScrollOwner
    {
        get { return m_owner; }
        set { m_owner = value; }
    }

    /// <summary>
    /// Scrolls up within content by one logical unit.
    /// </summary>
    public void LineUp()
    {
        SetVerticalOffset(VerticalOffset - ChildSize);
    }

    /// <summary>
    /// Scrolls down within content by one logical unit.
    /// </summary>
    public void LineDown()
    {
        SetVerticalOffset(VerticalOffset + ChildSize);
    }

    /// <summary>
    /// Scrolls up within content by one page.
    /// </summary>
    public void PageUp()
    {
        SetVerticalOffset(VerticalOffset - this.ViewportHeight);
    }

    /// <summary>
    /// Scrolls down within content by one page.
    /// </summary>
    public void PageDown()
    {
        SetVerticalOffset(VerticalOffset + this.ViewportHeight);
    }

    /// <summary>
    /// Scrolls up within content after a user clicks the wheel button on a mouse.
    /// </summary>
    public void MouseWheelUp()
    {
        LineUp();
    }

    /// <summary>
    /// Scrolls down within content after a user clicks the wheel button on a mouse.			
    /// </summary>
    public void MouseWheelDown()
    {
        LineDown();
    }

    /// <summary>
    /// Not supported.  Use HorizontalAlignment and ChildSize instead.
    /// </summary>
    /// <param name="value">Not used.</param>
    public void SetHorizontalOffset(double value)
    {
        throw new InvalidOperationException();
    }

    /// <summary>
    /// Not supported; use CanHorizontallyScroll and the HorizontalAlignment.
    /// </summary>
    public void PageLeft()
    {
        throw new InvalidOperationException();
    }

    /// <summary>
    /// Not supported; use CanHorizontallyScroll and the HorizontalAlignment.
    /// </summary>
    public void PageRight()
    {
        throw new InvalidOperationException();
    }

    /// <summary>
    /// Not supported.  Use HorizontalAlignment and ChildSize instead.
    /// </summary>
    public void LineLeft()
    {
        throw new InvalidOperationException();
    }

    /// <summary>
    /// Not supported.  Use HorizontalAlignment and ChildSize instead.
    /// </summary>
    public void LineRight()
    {
        throw new InvalidOperationException();
    }

    /// <summary>
    /// Scrolls left within content after a user clicks the wheel button on a mouse.	
    /// Not supported.  Use HorizontalAlignment and ChildSize instead.
    /// </summary>
    public void MouseWheelLeft()
    {
        LineLeft();
    }

    /// <summary>
    /// Scrolls right within content after a user clicks the wheel button on a mouse.
    /// Not supported.  Use HorizontalAlignment and ChildSize instead.
    /// </summary>
    public void MouseWheelRight()
    {
        LineRight();
    }

    /// <summary>
    /// This operation is not supported.
    /// </summary>
    /// <param name="visual">Not used.</param>
    /// <param name="rectangle">Not used.</param>
    /// <returns>Nothing.</returns>
    public Rect MakeVisible(Visual visual, Rect rectangle)
    {
        return new Rect();
    }
    #endregion

    #region Properties

    /// <summary>
    /// The length (horizontal and vertical) of the child elements.
    /// </summary>
    /*__PUBLISH_SECTION_START__*/
    public Double ChildSize
    {
        get { return (Double)GetValue(ChildSizeProperty); }
        set { SetValue(ChildSizeProperty, value); }
    }
    /*__PUBLISH_SECTION_END__*/
    #endregion
    #endregion

    #region Protected

    /// <summary>
    /// Called to measure a VirtualizingPanel.
    /// </summary>
    /// <param name="availableSize">The size that is available for the VirtualizingPanel to use.</param>
    /// <returns></returns>
    protected sealed override System.Windows.Size MeasureOverride(System.Windows.Size availableSize)
    {
        // The extent and viewport must be current before computing which rows are visible, because
        // the index range below depends on them.
        UpdateScrollInfo(availableSize);

        // Determine how many child items there are to display.
        int childrenPerRow = this.ComputeChildrenPerRow(m_extent);
        int itemIndex;
        // The first realized item is the first item of the topmost row that is partly visible; for
        // example, with an offset of 50, ChildSize 24 and 8 per row, realization starts at index
        // 16.
        int targetStartIndex = (int) Math.Floor(m_offset.Y / ChildSize) * childrenPerRow;
        // The rows are counted from the top of the content down to the bottom of the viewport;
        // with a height of 100 and an offset of 50 this is ceil(150/24)=7 rows, so the range ends
        // at index 55.
        int viewportSize = (int) Math.Ceiling((m_viewportSize.Height + m_offset.Y) / ChildSize) * childrenPerRow;
        int targetEndIndex = viewportSize - 1;

        ItemsControl itemsOwner = ItemsControl.GetItemsOwner(this);
        int itemCount;
        if (itemsOwner.HasItems)
        {
            itemCount = itemsOwner.Items.Count;
        }
        else
        {
            itemCount = 0;
        }

        // The end index is clamped to the last item; with no items it becomes -1 and the
        // generation loop does not run.
        if (targetEndIndex >= itemCount)
        {
            targetEndIndex = itemCount - 1;
        }

        // Get the children of the panel and the generator.
        UIElementCollection children = this.InternalChildren;
        IItemContainerGenerator generator = this.ItemContainerGenerator;

        // Determine where in the generator the children can be generated.
        GeneratorPosition generatorPosition = generator.GeneratorPositionFromIndex(targetStartIndex);
        int childrenIdx;
        // A non-zero offset means the start index is not yet realized and lies after the child at
        // Index, so new children are inserted one slot further on.
        if (generatorPosition.Offset == 0)
        {
            childrenIdx = generatorPosition.Index;
        }
        else
        {
            childrenIdx = generatorPosition.Index + 1;
        }
        
        // Render the items that should be visible.
        using (generator.StartAt(generatorPosition, GeneratorDirection.Forward, true))
        {
            for (itemIndex = targetStartIndex; itemIndex <= targetEndIndex; ++itemIndex, ++childrenIdx)
            {
                bool newlyRealized;
                UIElement child = (UIElement)generator.GenerateNext(out newlyRealized);
                if (newlyRealized)
                {
                    // New containers are appended at the end of the children or inserted in order,
                    // so the child order stays the same as the item order; ArrangeOverride and the
                    // cleanup pass depend on this.
                    if (childrenIdx >= children.Count)
                    {
                        AddInternalChild(child);
                    }
                    else
                    {
                        InsertInternalChild(childrenIdx, child);
                    }

                    generator.PrepareItemContainer(child);
                }

                System.Windows.Size childAvailableSize = new System.Windows.Size(ChildSize, ChildSize);
                child.Measure(childAvailableSize);
            }
        }

        // Clean if there are items that should no longer be visible.
        int childIndex = children.Count - 1;
        while (childIndex >= 0)
        {
            GeneratorPosition position = new GeneratorPosition(childIndex, 0);
            itemIndex = generator.IndexFromGeneratorPosition(position);
            if (itemIndex < targetStartIndex || itemIndex > targetEndIndex)
            {
                // The generator position is removed before the visual child, so both stay aligned
                // at the same index.
                generator.Remove(position, 1);
                UIElement childToRemove = InternalChildren[childIndex];
                RemoveInternalChildRange(childIndex, 1);
                IDisposable disposable = childToRemove as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }

            --childIndex;
        }
        
        // The whole available size is claimed; the scrolling extent is reported separately through
        // IScrollInfo.
        return availableSize;
    }

    /// <summary>
    /// Arranges the content of a VirtualizingPanel.
    /// </summary>
    /// <param name="finalSize">The size that this Panel should use to arrange its children content.</param>
    /// <returns></returns>
    protected sealed override System.Windows.Size ArrangeOverride(System.Windows.Size finalSize)
    {
        IItemContainerGenerator generator = this.ItemContainerGenerator;
        UpdateScrollInfo(finalSize);

        for (int i = 0; i < this.Children.Count; ++i)
        {
            UIElement child = this.Children[i];

            // Determine where the next child element is located.
            GeneratorPosition generatorPosition = new GeneratorPosition(i, 0);
            int itemIndex = generator.IndexFromGeneratorPosition(generatorPosition);

            // Columns come from the final width here but from m_extent in MeasureOverride, where
            // the extent width is ChildSize times the column count, so both give the same value.
            int numChildrenPerRow = ComputeChildrenPerRow(finalSize);
            // The cell position is taken from the item index, not the child index; for example,
            // item 19 with 8 per row lands at column 3, row 2, which is (72, 48) when ChildSize is
            // 24.
            Rect bounds = new Rect(ChildSize * (itemIndex % numChildrenPerRow), ChildSize * (itemIndex / numChildrenPerRow), ChildSize, ChildSize);
            child.Arrange(bounds);
        }

        return finalSize;
    }

    #endregion

    #region Internal

    /// <summary>
    /// Called when the Items property changes.
    /// </summary>
    /// <param name="sender">The system-supplied sender information (not used).</param>
    /// <param name="args">Information about the item change.</param>
    protected sealed override void OnItemsChanged(Object sender, ItemsChangedEventArgs args)
    {
        switch (args.Action)
        {
            case NotifyCollectionChangedAction.Remove:
            case NotifyCollectionChangedAction.Replace:
            case NotifyCollectionChangedAction.Move:
                GeneratorPosition generatorPosition = args.Position;
                // Removed, replaced or moved items have their containers dropped here, so the next
                // measure regenerates them in the correct order.
                RemoveInternalChildRange(generatorPosition.Index, args.ItemUICount);
                break;
        }
    }

    /// <summary>
    /// Computes the number of child elements for each row based on the availableSize.
    /// </summary>
    /// <param name="availableSize">The available size to use.</param>
    /// <returns>The number of children per row.</returns>
    private int ComputeChildrenPerRow(System.Windows.Size availableSize)
    {
        // With unbounded width every current child fits in one row; the result can then be 0.
        if (Double.PositiveInfinity == availableSize.Width)
        {
            return this.Children.Count;
        }
        else
        {
            // At least one column is always returned, so the divisions by this value elsewhere
            // cannot divide by zero.
            return Math.Max(1, (int)Math.Floor(availableSize.Width / this.ChildSize));
        }
    }

    /// <summary>
    /// Updates the extents of the panel based on the newly specified available size.
    /// </summary>
    /// <param name="availableSize">The new size.</param>
    private void UpdateScrollInfo(System.Windows.Size availableSize)
    {
        ItemsControl itemsOwner = ItemsControl.GetItemsOwner(this);
        int itemCount;
        if (itemsOwner.HasItems)
        {
            itemCount = itemsOwner.Items.Count;
        }
        else
        {
            itemCount = 0;
        }

        double childrenPerRow = this.ComputeChildrenPerRow(availableSize);

        // Determine the new extent size.
        System.Windows.Size newExtent = new System.Windows.Size(ChildSize * childrenPerRow, Math.Ceiling((itemCount / childrenPerRow)) * ChildSize);
        if (newExtent != m_extent)
        {
            m_extent = newExtent;
            if (null != this.m_owner)
            {
                this.m_owner.InvalidateScrollInfo();
            }
        }

        // Determine the new viewport size.
        if (availableSize != m_viewportSize)
        {
            m_viewportSize = availableSize;
            if (null != this.m_owner)
            {
                this.m_owner.InvalidateScrollInfo();
            }
        }
    }

    /// <summary>
    /// Called when the KeyDown event is raised.
    /// </summary>
    /// <param name="args">Information about the key event.</param>
    protected sealed override void OnKeyDown(KeyEventArgs args)
    {
        // Process keys that will change the selection.
        switch (args.Key)
        {
            case Key.Prior:     // fall through
            case Key.Next:      // fall through
            case Key.End:       // fall through
            case Key.Home:      // fall through
            case Key.Up:        // fall through
            case Key.Down:      // fall through
                Selector owner = ItemsControl.GetItemsOwner(this) as Selector;
                if (null == owner)
                {
                    Debug.Assert(false);
                }
                else
                {
                    double newSelectionOffset;
                    int destSelectedRow;
                    int selectedIndex = owner.SelectedIndex;
                    int childrenPerRow = ComputeChildrenPerRow(m_extent);
                    // Row navigation is computed from the current selection; a SelectedIndex of -1
                    // gives row 0 through integer division toward zero.
                    int selectedRow = selectedIndex / childrenPerRow;
                    int itemCount;

                    if (owner.HasItems)
                    {
                        // Number of columns multiplied by the count of the rows minus 1 is the first column of the last row.
                        itemCount = owner.Items.Count;
                    }
                    else
                    {
                        // One item count, so last row index = 0.
                        itemCount = 1;
                    }

                    // lastRow is the row count rather than the last zero-based row, so Down,
                    // PageDown and End can set a target one row past the content;
                    // SetVerticalOffset clamps the resulting offset.
                    int lastRow = (int) Math.Ceiling((double)itemCount / childrenPerRow);
                    if (Key.Down == args.Key)
                        {
                        // Last item just continues to be the selected item.
                        destSelectedRow = Math.Min(selectedRow + 1, lastRow);
                        }
                    else if (Key.Up == args.Key)
                        {
                        destSelectedRow = Math.Max(selectedRow - 1, 0);
                        }
                    else if (Key.Next == args.Key)
                        {
                        // A page advances by the number of fully visible rows minus one, so one
                        // row stays visible across the jump.
                        destSelectedRow = Math.Min((int)Math.Floor(this.m_viewportSize.Height / ChildSize) + selectedRow - 1, lastRow);
                        }
                    else if (Key.Prior == args.Key)
                        {
                        destSelectedRow = Math.Max(selectedRow - (int)Math.Floor(this.m_viewportSize.Height / ChildSize) + 1 , 0);
                        }
                    else if (Key.Home == args.Key)
                        {
                        destSelectedRow = 0;
                        }
                    else // Key.End == args.Key
                        {
                        destSelectedRow = lastRow;
                        }

                    // Only scrolling is adjusted here; the selection change itself is handled when
                    // the key reaches the base ListBox.
                    newSelectionOffset = ChildSize * destSelectedRow;
                    if (newSelectionOffset < m_offset.Y)
                    {
                        // Selected item is scrolled up: scroll it into view.
                        this.SetVerticalOffset(newSelectionOffset);
                        // The layout is updated at once so the target container is realized before
                        // base key handling moves the selection onto it.
                        this.UpdateLayout();
                    }
                    else
                    {
                        // Selected item is scrolled down: scroll it into view.
                        double bottomOfSelection = (ChildSize + newSelectionOffset);
                        if (bottomOfSelection > m_offset.Y + this.m_viewportSize.Height)
                        {
                            double lastValidOffset = (ChildSize + newSelectionOffset);
                            this.SetVerticalOffset(lastValidOffset - this.m_viewportSize.Height);
                            this.UpdateLayout();
                        }
                    }
                }
                break;  // switch
        }

        // The base handler always runs, including for the keys handled above.
        base.OnKeyDown(args);
    }

    /// <summary>
    /// Scrolls the content that is displayed vertically by the specified amount.
    /// </summary>
    /// <param name="offset">Amount to scroll vertically.</param>
    public void SetVerticalOffset(double offset)
    {
        // Negative offsets, and any offset when all content fits in the viewport, reset the scroll
        // to the top.
        if (offset < 0.0 || m_viewportSize.Height >= m_extent.Height)
        {
            offset = 0.0;
        }
        else
        {
            // The offset is clamped so the bottom of the viewport never passes the bottom of the
            // extent.
            if (offset + m_viewportSize.Height >= m_extent.Height)
            {
                offset = m_extent.Height - m_viewportSize.Height;
            }
        }

        m_offset.Y = offset;

        if (null != m_owner)
        {
            m_owner.InvalidateScrollInfo();
        }

        m_transform.Y = -offset;

        // Force us to realize the correct children.
        this.InvalidateMeasure();
    }
    
    #endregion

    #region Fields

    /// <summary>
    /// Dependency Property for ChildSize.
    /// </summary>
    public static readonly DependencyProperty ChildSizeProperty =
        DependencyProperty.Register("ChildSize", typeof(Double), typeof(GlyphGridItemsPanel), new
            FrameworkPropertyMetadata(24.0, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange));
    #endregion

    #region Private members

    /// <summary>
    /// m_offset.X is never assigned, so the horizontal offset stays 0.
    /// </summary>
    private TranslateTransform m_transform;
    private ScrollViewer m_owner;
    private Boolean m_canHScroll;
    private Boolean m_canVScroll;
    private System.Windows.Size m_extent;
    private System.Windows.Size m_viewportSize;
    private Point m_offset;
    #endregion
}

/*__PUBLISH_SECTION_START__*/
}
/*__PUBLISH_SECTION_END__*/
