/*
 * Draws a ruler strip beside a text editor and lets the user drag a first-line indent marker, a
 * hanging indent marker, tab stops and a word wrap handle along it, writing each change into a
 * native text block through EditorInterop. ArrangeOverride drives layout: it fills m_layoutData
 * from the paragraph indentation at the insert caret, the scale and the scroll position, keeps the
 * three fixed shapes at child indices 0 to 2 and one tab stop shape per native tab stop from index
 * 3, then places them for the reading order in InputDirection. OnRender draws the strip and its
 * ticks from the same layout data. The mouse handlers track the pressed child in
 * m_mouseDownChildIndex, update the native block on every move, raise IndentationChanged and
 * record the final value on release. The host supplies the text block, scale and caret through
 * SetTextBlock, SetViewportData and SetInsertCaret and keeps the scroll and reading order
 * properties in step, and the native carets are freed by Dispose or the finalizer.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Bentley.DgnPlatform.TextEditor
    {
    //+===================================================================================
    //! Manages the edit control ruler.
    //==================================================================================================
    internal sealed partial class EditorRuler : FrameworkElement, IDisposable
        {
        #region Private data members and methods.

        /// <summary>
        /// Thickness of the strip across the reading direction in pixels: its height when
        /// horizontal, its width when vertical, and the length of the word wrap line.
        /// </summary>
        static double RULER_HEIGHT = 13.0;
        /// <summary>
        /// Gap on each side of the strip across the reading direction, so MeasureOverride asks for
        /// 13 + 2 * 3 = 19 pixels of thickness and the strip starts 3 pixels in.
        /// </summary>
        static double RULER_PAD = 3.0;

        /// <summary>
        /// Created lazily by GetVisualChildren. Index 0 is the first-line indent, 1 the hanging
        /// indent, 2 the word wrap handle, and 3 onward one tab stop each, in the same order as the
        /// native tab stop list; the mouse handlers depend on these indices.
        /// </summary>
        UIElementCollection m_visualChildren;
        /// <summary>
        /// Set by SetTextBlock and read by every native call here; this class never frees it.
        /// </summary>
        unsafe TextBlock* m_textBlock;
        /// <summary>
        /// Owned by this ruler: created in the constructor, filled by SetInsertCaret, and destroyed
        /// then deleted in ReleaseCarets. The indentation shown is always read at this caret.
        /// </summary>
        unsafe CaretPtr* m_insertCaret;
        /// <summary>
        /// Destroyed and deleted by ReleaseCarets when it is not null, the same way as
        /// m_insertCaret.
        /// </summary>
        unsafe CaretPtr* m_selectionAnchorCaret;

        /// <summary>
        /// Snapshot recomputed by InitializeLayoutData at every arrange and read by the arrange
        /// routines, OnRender and GetDocumentPosition, so drawing and hit testing use the values of
        /// the last arrange pass.
        /// </summary>
        struct LayoutData
            {
            /// <summary>
            /// Native indentation of the paragraph at the insert caret;
            /// OnEditIndentationAndTabSettingsClick does nothing while it is null.
            /// </summary>
            public unsafe IndentationData* m_indentationData;
            /// <summary>
            /// Font height at the caret converted to pixels; it is the spacing of the ticks in
            /// OnRender and, converted back, the snap step in GetDocumentPosition.
            /// </summary>
            public double m_fontHeightPx;
            /// <summary>
            /// Reciprocal of m_uorsPerPixel, or 0 when that scale is not positive, in which case
            /// every marker collapses onto the start of the strip.
            /// </summary>
            public double m_pixelsPerUor;
            public Thickness m_viewportPaddingPx;
            /// <summary>
            /// Scroll value converted to pixels; every document position is shifted by it before
            /// the in-view test.
            /// </summary>
            public double m_scrollOffsetPx;
            /// <summary>
            /// The strip in control pixels. Horizontal example: width 400, padding left 10 and
            /// right 20 gives Rect(10, 3, 370, 13).
            /// </summary>
            public Rect m_rulerPositionPx;
            /// <summary>
            /// True whenever a text block is set; the arrange routines also require the scroll to
            /// be at its end before showing the handle.
            /// </summary>
            public bool m_shouldEnableWWHandle;
            }

        /// <summary>
        /// Document units per screen pixel, set by SetViewportData; GetDocumentPosition multiplies
        /// pointer offsets by it.
        /// </summary>
        double m_uorsPerPixel;
        /// <summary>
        /// Padding of the text viewport, used so the strip starts and ends where the text does.
        /// </summary>
        Thickness m_textViewportPadding;
        //! Layout data computed in ArrangeOverride. It's a member because it's used through
        //! lots of private methods.
        LayoutData m_layoutData;

        /// <summary>
        /// Fill of the strip, taken from the system window color in the constructor.
        /// </summary>
        Brush m_rulerFillBrush;
        /// <summary>
        /// One-pixel outline of the strip and pen for every tick.
        /// </summary>
        Pen m_rulerStrokePen;

        //! Index of the child visual containing the mouse down if any, otherwise -1.
        int m_mouseDownChildIndex;
        /// <summary>
        /// Document width at the press, written back by OnLostMouseCapture when a word wrap drag
        /// loses capture before release.
        /// </summary>
        double m_mouseDownDocumentWidth;
        /// <summary>
        /// Set by InsertNewTabStop; CancelDrag treats it as a drag in progress even when no child
        /// index is held.
        /// </summary>
        bool m_hasDragDroppedTabStop;
        /// <summary>
        /// Cursor position when the context menu opened; OnToggleWordWrapping turns it into the new
        /// word wrap width.
        /// </summary>
        Point m_contextMenuOpenLocation;

        //+===============+===============+===============+===============+===============+======
        void ReleaseResources()
            {
            this.ReleaseCarets();
            }

        //+===============+===============+===============+===============+===============+======
        unsafe void ReleaseCarets()
            {
            // Clean up any resources created here so we don't leak them.
            CaretPtr* insertCaret = m_insertCaret;
            if (null != insertCaret)
                {
                CaretPtr* caret = insertCaret;
                EditorInterop.destroyCaret(caret);
                EditorInterop.delete(caret);
                m_insertCaret = null;
                }

            CaretPtr* selectionAnchorCaret = m_selectionAnchorCaret;
            if (null != selectionAnchorCaret)
                {
                CaretPtr* caret = selectionAnchorCaret;
                EditorInterop.destroyCaret(caret);
                EditorInterop.delete(caret);
                m_selectionAnchorCaret = null;
                }

            // Keeps this object reachable until the native calls above have returned, so the
            // finalizer cannot run in the middle of them.
            GC.KeepAlive(this);
            }

        //+===============+===============+===============+===============+===============+======
        //! Initialize the static visual children. Call this once before working at all with the
        //! visual children.
        void EnsureStaticChildVisuals(Size arrangeSize)
            {
            // Runs only on the first arrange; the shapes live until the ruler does.
            if (0 >= GetVisualChildren().Count)
                {
                Polygon firstLineIndent;
                Point topLeft;
                Point botLeft;
                Point botRight;
                Point topRight;
                Point rightTop;

                firstLineIndent = new Polygon();
                firstLineIndent.Style = (Style)FindResource("EditorRulerIndentShapeStyle");
                firstLineIndent.ToolTip = DgnDisplayUIStrings.ToolTip_Ruler_FirstLineIndent;

                // Five points: a flat top 8 pixels wide from x -4 to 4, sides down to y 3, meeting
                // in a tip at (0, 7). Coordinates are relative to where Arrange places the shape,
                // so the tip at x 0 lands on the indent position.
                topLeft = new Point(-4.0, 0.0);
                firstLineIndent.Points.Add(topLeft);
                botLeft = new Point(-4.0, 3.0);
                firstLineIndent.Points.Add(botLeft);
                botRight = new Point(0.0, 7.0);
                firstLineIndent.Points.Add(botRight);
                topRight = new Point(4.0, 3.0);
                firstLineIndent.Points.Add(topRight);
                rightTop = new Point(4.0, 0.0);
                firstLineIndent.Points.Add(rightTop);

                GetVisualChildren().Add(firstLineIndent);
                // Measuring now gives the DesiredSize that the arrange routines pass to Arrange.
                firstLineIndent.Measure(arrangeSize);

                Polygon hangingIndent;
                hangingIndent = new Polygon();
                hangingIndent.Style = (Style)FindResource("EditorRulerIndentShapeStyle");
                hangingIndent.ToolTip = DgnDisplayUIStrings.ToolTip_Ruler_HangingIndent;

                Point reflectedPoint;
                // Negating y turns the tip to (0, -7), so this shape points up and, placed below
                // the strip, reaches into it from underneath.
                foreach (Point sourcePoint in firstLineIndent.Points)
                    {
                    // Reflect the First-line indent shape vertically to make it look like a Hanging-indent shape.
                    reflectedPoint = new Point(sourcePoint.X, -sourcePoint.Y);
                    hangingIndent.Points.Add(reflectedPoint);
                    }

                GetVisualChildren().Add(hangingIndent);
                hangingIndent.Measure(arrangeSize);

                Polyline wordWrap;
                wordWrap = new Polyline();
                wordWrap.ToolTip = DgnDisplayUIStrings.ToolTip_Ruler_WordWrap;
                // The word wrap style follows InputDirection through a binding: both horizontal
                // orders map to the horizontal style and the vertical order to the vertical one,
                // so a change of reading order restyles the line without rebuilding it.
                var directions = new int[] { (int)ReadingOrder.LeftToRight, (int)ReadingOrder.RightToLeft, (int)ReadingOrder.Vertical };
                var styles = new Style[]
                 {
                    (Style)FindResource("EditorRulerHorizontalWWShapeStyle"),
                    (Style)FindResource("EditorRulerHorizontalWWShapeStyle"),
                    (Style)FindResource("EditorRulerVerticalWWShapeStyle")
                 };
                var converter = new Bentley.UI.Controls.Wpf.ValueMapConverter<int, Style>(directions, styles, false);
                System.Windows.Data.Binding b = Bentley.UI.Controls.Wpf.WpfBindingFactory.CreateToPropertyOfObject("InputDirection", this, converter);
                wordWrap.SetBinding(StyleProperty, b);

                // A line from y 0 to RULER_HEIGHT, spanning the full thickness of the strip.
                Point wordWrapTop = new Point(0.0, 0.0);
                wordWrap.Points.Add(wordWrapTop);
                Point wordWrapBottom = new Point(0.0, RULER_HEIGHT);
                wordWrap.Points.Add(wordWrapBottom);

                // Third child, index 2, which the mouse handlers treat as the word wrap handle.
                GetVisualChildren().Add(wordWrap);
                wordWrap.Measure(arrangeSize);
                }
            }

        //+===============+===============+===============+===============+===============+======
        //! Add one tab stop indicator to the ruler.
        void AppendTabStopChildVisual(Size arrangeSize)
            {
            Polyline p = new Polyline();
            p.Style = (Style)FindResource("EditorRulerTabShapeStyle");
            p.ToolTip = DgnDisplayUIStrings.ToolTip_Ruler_TabStop;

            Point left = new Point(0.0, -5.0);
            p.Points.Add(left);
            Point corner = new Point(0.0, 0.0);
            p.Points.Add(corner);
            Point right = new Point(5.0, 0.0);
            p.Points.Add(right);

            GetVisualChildren().Add(p);
            p.Measure(arrangeSize);
            }

        //+===============+===============+===============+===============+===============+======
        //! For our own sanity, each reading order has its own layout routine. This is typed,
        //! differently-named copy-and-paste code.
        unsafe void ArrangeForLeftToRightReadingOrder()
            {
            UIElement indentChild = GetVisualChildren()[0];

            // First-line indent
            double docPosPx, controlPosPx;
            docPosPx = m_layoutData.m_rulerPositionPx.Left + (EditorInterop.getFirstLineIndent(m_layoutData.m_indentationData)) * m_layoutData.m_pixelsPerUor;
            controlPosPx = docPosPx - m_layoutData.m_scrollOffsetPx;
            // Both ends are inclusive, so a marker exactly on the strip edge stays visible.
            bool childIsInView = ((controlPosPx >= m_layoutData.m_rulerPositionPx.Left) && (controlPosPx <= m_layoutData.m_rulerPositionPx.Right));
            indentChild.Visibility = childIsInView ? Visibility.Visible : Visibility.Collapsed;
            if (childIsInView)
                {
                // Clears any rotation left by an earlier vertical arrangement of the same child.
                indentChild.RenderTransform = Transform.Identity;
                Size indentChildSize = indentChild.DesiredSize;
                // y 1 puts the first-line marker at the top edge, its tip pointing down into the
                // strip.
                Point indentChildPoint = new Point(controlPosPx, 1.0);
                Rect indentChildRect = new Rect(indentChildPoint, indentChildSize);
                indentChild.Arrange(indentChildRect);
                }

            UIElement hangingIndentChild = GetVisualChildren()[1];

            // Hanging indent
            docPosPx = m_layoutData.m_rulerPositionPx.Left + (EditorInterop.getHangingIndent(m_layoutData.m_indentationData)) * m_layoutData.m_pixelsPerUor;
            controlPosPx = docPosPx - m_layoutData.m_scrollOffsetPx;
            childIsInView = ((controlPosPx >= m_layoutData.m_rulerPositionPx.Left) && (controlPosPx <= m_layoutData.m_rulerPositionPx.Right));
            hangingIndentChild.Visibility = childIsInView ? Visibility.Visible : Visibility.Collapsed;
            if (childIsInView)
                {
                hangingIndentChild.RenderTransform = Transform.Identity;
                Size hangingIndentChildSize = hangingIndentChild.DesiredSize;
                // The hanging marker sits just below the strip and, being drawn upward, reaches
                // into it.
                Point hangingIndentChildPoint = new Point(controlPosPx, m_layoutData.m_rulerPositionPx.Bottom + 1.0);
                Rect hangingIndentChildRect = new Rect(hangingIndentChildPoint, hangingIndentChildSize);
                hangingIndentChild.Arrange(hangingIndentChildRect);
                }

            UIElement wordWrapChild = GetVisualChildren()[2];

            // Word Wrap position
            bool wordWrapEnabled = m_layoutData.m_shouldEnableWWHandle && (HScrollMinimum == HScrollMaximum || HScrollMaximum == HScrollValue);
            wordWrapChild.Visibility = wordWrapEnabled ? Visibility.Visible : Visibility.Collapsed;
            if (wordWrapEnabled)
                {
                wordWrapChild.RenderTransform = Transform.Identity;
                Size wordWrapChildSize = wordWrapChild.DesiredSize;
                // The word wrap position is the document width scaled to pixels, shifted by the
                // scroll offset like the others.
                docPosPx = m_layoutData.m_rulerPositionPx.Left + (EditorInterop.getDocumentWidth(m_textBlock)) * m_layoutData.m_pixelsPerUor;
                controlPosPx = docPosPx - m_layoutData.m_scrollOffsetPx;
                Point wordWrapPoint = new Point(controlPosPx, m_layoutData.m_rulerPositionPx.Top);
                Rect wordWrapRect = new Rect(wordWrapPoint, wordWrapChildSize);
                wordWrapChild.Arrange(wordWrapRect);
                }

            // There might be multiple tab stops.
            IndentationDeque* indentationDeque = EditorInterop.getTabStopsList(m_layoutData.m_indentationData);
            unsafe
                {
                int tabStopCount = (int)EditorInterop.getTabStopCount(indentationDeque);
                ulong tabIndex = 0;
                for (int controlChildIndex = 0; controlChildIndex < tabStopCount; ++controlChildIndex)
                    {
                    UIElement tabStopChild = GetVisualChildren()[controlChildIndex + 3];
                    double* pTabPos = EditorInterop.getTabStop(indentationDeque, tabIndex);
                    docPosPx = m_layoutData.m_rulerPositionPx.Left + (m_layoutData.m_pixelsPerUor * *pTabPos);
                    controlPosPx = docPosPx - m_layoutData.m_scrollOffsetPx;
                    bool tabStopChildIsInView = ((controlPosPx >= m_layoutData.m_rulerPositionPx.Left) && (controlPosPx <= m_layoutData.m_rulerPositionPx.Right));
                    tabStopChild.Visibility = tabStopChildIsInView ? Visibility.Visible : Visibility.Collapsed;
                    if (tabStopChildIsInView)
                        {
                        tabStopChild.RenderTransform = Transform.Identity;
                        Size tabStopChildSize = tabStopChild.DesiredSize;
                        // Put the bottom of the tab above the other child shapes so it can be clicked without clicking something else.
                        Point tabStopChildPoint = new Point(controlPosPx, m_layoutData.m_rulerPositionPx.Bottom - 2.0);
                        Rect tabStopChildRect = new Rect(tabStopChildPoint, tabStopChildSize);
                        tabStopChild.Arrange(tabStopChildRect);
                        }
                    ++tabIndex;
                    }
                }
            GC.KeepAlive(this);
            }

        //+===============+===============+===============+===============+===============+======
        //! For our own sanity, each reading order has its own layout routine. This is typed,
        //! differently-named copy-and-paste code.
        void ArrangeForRightToLeftReadingOrder()
            {
            // Just hide everything now.
            for (int childIndex = 0; childIndex < VisualChildrenCount; ++childIndex)
                ((UIElement)GetVisualChild(childIndex)).Visibility = Visibility.Collapsed;
            }

        //+===============+===============+===============+===============+===============+======
        //! For our own sanity, each reading order has its own layout routine. This is typed,
        //! differently-named copy-and-paste code.
        unsafe void ArrangeForVerticalReadingOrder()
            {
            UIElement indentChild = GetVisualChildren()[0];

            // First-line indent
            double docPosPx, controlPosPx;
            docPosPx = m_layoutData.m_rulerPositionPx.Top + (EditorInterop.getFirstLineIndent(m_layoutData.m_indentationData)) * m_layoutData.m_pixelsPerUor;
            controlPosPx = docPosPx - m_layoutData.m_scrollOffsetPx;
            bool childIsInView = ((controlPosPx >= m_layoutData.m_rulerPositionPx.Top) && (controlPosPx <= m_layoutData.m_rulerPositionPx.Bottom));
            indentChild.Visibility = childIsInView ? Visibility.Visible : Visibility.Collapsed;
            if (childIsInView)
                {
                Size indentChildSize = indentChild.DesiredSize;
                // The rotation centre is half the desired width along the top edge, so the shape
                // turns in place.
                indentChild.RenderTransform = new RotateTransform(-90.0, indentChildSize.Width * 0.5, 0.0);
                indentChildSize = indentChild.DesiredSize;
                // The first-line marker sits just left of the strip and the hanging marker just
                // right of it, the vertical counterpart of top and bottom.
                Point indentChildPoint = new Point(m_layoutData.m_rulerPositionPx.Left - 3.0, controlPosPx - 2.0);
                Rect indentChildRect = new Rect(indentChildPoint, indentChildSize);
                indentChild.Arrange(indentChildRect);
                }

            UIElement hangingIndentChild = GetVisualChildren()[1];

            // Hanging indent
            docPosPx = m_layoutData.m_rulerPositionPx.Top + (EditorInterop.getHangingIndent(m_layoutData.m_indentationData)) * m_layoutData.m_pixelsPerUor;
            controlPosPx = docPosPx - m_layoutData.m_scrollOffsetPx;
            childIsInView = ((controlPosPx >= m_layoutData.m_rulerPositionPx.Top) && (controlPosPx <= m_layoutData.m_rulerPositionPx.Bottom));
            hangingIndentChild.Visibility = childIsInView ? Visibility.Visible : Visibility.Collapsed;
            if (childIsInView)
                {
                Size hangingIndentChildSize = hangingIndentChild.DesiredSize;
                hangingIndentChild.RenderTransform = new RotateTransform(-90.0, hangingIndentChildSize.Width * 0.5, 0.0);
                hangingIndentChildSize = hangingIndentChild.DesiredSize;
                Point hangingIndentChildPoint = new Point(m_layoutData.m_rulerPositionPx.Right - 1.0, controlPosPx - 2.0);
                Rect hangingIndentChildRect = new Rect(hangingIndentChildPoint, hangingIndentChildSize);
                hangingIndentChild.Arrange(hangingIndentChildRect);
                }

            UIElement wordWrapChild = GetVisualChildren()[2];
            docPosPx = m_layoutData.m_rulerPositionPx.Top + (EditorInterop.getDocumentWidth(m_textBlock)) * m_layoutData.m_pixelsPerUor;
            controlPosPx = docPosPx - m_layoutData.m_scrollOffsetPx;
            // Uses the vertical scroll range for the same at-the-end rule as the horizontal
            // routine.
            bool wordWrapEnabled = m_layoutData.m_shouldEnableWWHandle && (VScrollMinimum == VScrollMaximum || VScrollMaximum == VScrollValue);
            wordWrapChild.Visibility = wordWrapEnabled ? Visibility.Visible : Visibility.Collapsed;
            if (wordWrapEnabled)
                {
                Size wordWrapChildSize = wordWrapChild.DesiredSize;
                wordWrapChild.RenderTransform = new RotateTransform(-90.0, wordWrapChildSize.Width * 0.5, 0.0);
                wordWrapChildSize = wordWrapChild.DesiredSize;
                // The handle sits 1 pixel left of the strip at the document width position along
                // y.
                Point wordWrapPoint = new Point(m_layoutData.m_rulerPositionPx.Left - 1.0, controlPosPx);
                Rect wordWrapRect = new Rect(wordWrapPoint, wordWrapChildSize);
                wordWrapChild.Arrange(wordWrapRect);
                }

            // There might be multiple tab stops.
            IndentationDeque* indentationDeque = EditorInterop.getTabStopsList(m_layoutData.m_indentationData);
            unsafe
                {
                int tabStopCount = (int)EditorInterop.getTabStopCount(indentationDeque);
                ulong tabIndex = 0;
                for (int controlChildIndex = 0; controlChildIndex < tabStopCount; ++controlChildIndex)
                    {
                    // Same child-to-tab-stop pairing as the horizontal routine, starting at child
                    // index 3.
                    UIElement tabStopChild = GetVisualChildren()[controlChildIndex + 3];
                    double* pTabPos = EditorInterop.getTabStop(indentationDeque, tabIndex);
                    docPosPx = m_layoutData.m_rulerPositionPx.Top + (m_layoutData.m_pixelsPerUor * *pTabPos);
                    controlPosPx = docPosPx - m_layoutData.m_scrollOffsetPx;
                    bool tabStopChildIsInView = ((controlPosPx >= m_layoutData.m_rulerPositionPx.Top) && (controlPosPx <= m_layoutData.m_rulerPositionPx.Bottom));
                    tabStopChild.Visibility = tabStopChildIsInView ? Visibility.Visible : Visibility.Collapsed;
                    if (tabStopChildIsInView)
                        {
                        Size tabStopChildSize = tabStopChild.DesiredSize;
                        tabStopChild.RenderTransform = new RotateTransform(-90.0, tabStopChildSize.Width * 0.5, 0.0);
                        tabStopChildSize = tabStopChild.DesiredSize;
                        // Put the right of the tab above the other child shapes so it can be clicked without clicking something else.
                        Point tabStopChildPoint = new Point(m_layoutData.m_rulerPositionPx.Right - 4.0, controlPosPx - 2.0);
                        Rect tabStopChildRect = new Rect(tabStopChildPoint, tabStopChildSize);
                        tabStopChild.Arrange(tabStopChildRect);
                        }
                    ++tabIndex;
                    }
                }
            GC.KeepAlive(this);
            }

        //+===============+===============+===============+===============+===============+======
        //! Cancels any drag in progress and releases the mouse capture. Returns true if there
        //! was something to cancel.
        bool CancelDrag()
            {
            if (0 <= m_mouseDownChildIndex || m_hasDragDroppedTabStop)
                {
                // The flags are cleared before the capture is released, so when the release raises
                // the lost-capture event and it reaches OnLostMouseCapture, the nested CancelDrag
                // finds nothing to cancel and the dragged width is not rolled back.
                m_hasDragDroppedTabStop = false;
                m_mouseDownChildIndex = -1;
                IInputElement inputCapturer = Mouse.Captured;
                if (null != inputCapturer)
                    {
                    inputCapturer.ReleaseMouseCapture();
                    }
                return true;
                }
            return false;
            }

        //+===============+===============+===============+===============+===============+======
        //! Computes the layout data for the arrange size: the indentation at the insert caret, the
        //! scale between document units and pixels, the scroll offset and where the ruler strip lies.
        unsafe void InitializeLayoutData(Size arrangeSize)
            {
            Caret* caret = (null == m_insertCaret) ? null : EditorInterop.getCaret(m_insertCaret);
            m_layoutData.m_indentationData = EditorInterop.getIndentation(m_textBlock, caret);
            m_layoutData.m_pixelsPerUor = (m_uorsPerPixel > 0.0) ? 1.0 / m_uorsPerPixel : 0.0;
            m_layoutData.m_fontHeightPx = EditorInterop.getFontHeight(m_textBlock, caret) * m_layoutData.m_pixelsPerUor;
            m_layoutData.m_viewportPaddingPx = m_textViewportPadding;
            m_layoutData.m_shouldEnableWWHandle = null != m_textBlock;

            Thickness padding = m_textViewportPadding;
            // The vertical strip runs down the padded height at x 3 with width 13; the height is
            // clamped at 0 when the padding exceeds the arrange size.
            if ((int)ReadingOrder.Vertical == InputDirection)
                {
                m_layoutData.m_scrollOffsetPx = VScrollValue * m_layoutData.m_pixelsPerUor;
                m_layoutData.m_rulerPositionPx = new Rect(RULER_PAD, padding.Top, RULER_HEIGHT, Math.Max(0.0, arrangeSize.Height - padding.Top - padding.Bottom));
                }
            else
                {
                m_layoutData.m_scrollOffsetPx = HScrollValue * m_layoutData.m_pixelsPerUor;
                m_layoutData.m_rulerPositionPx = new Rect(padding.Left, RULER_PAD, Math.Max(0.0, arrangeSize.Width - padding.Left - padding.Right), RULER_HEIGHT);
                }
            }

        //+===============+===============+===============+===============+===============+======
        //! Adds a tab stop at the document position to the paragraph at the insert caret and returns
        //! its index among the tab stops.
        unsafe ulong InsertNewTabStop(double docPos)
            {
            Caret* caret = (null == m_insertCaret) ? null : EditorInterop.getCaret(m_insertCaret);
            ulong index = EditorInterop.insertTabStop(m_textBlock, caret, docPos);
            // Lets CancelDrag report a drag even if the press ends before any child index is held.
            m_hasDragDroppedTabStop = true;
            // Invalidating arrange lets the next layout pass add the shape for the new tab stop.
            AnnounceIndentationChanged();
            return index;
            }

        //+===============+===============+===============+===============+===============+======
        //! Lets the user type the indents and tab stops of the paragraph at the insert caret.
        unsafe void OnEditIndentationAndTabSettingsClick(object sender, RoutedEventArgs args)
            {
            IndentationData* indentation = m_layoutData.m_indentationData;
            if (null == indentation)
                return;

            IndentationEditorDialog dialog = new IndentationEditorDialog();
            dialog.Owner = Window.GetWindow(this);
            dialog.FirstLineIndent = EditorInterop.getFirstLineIndent(indentation);
            dialog.HangingIndent = EditorInterop.getHangingIndent(indentation);
            dialog.CustomTabStops = new System.Collections.Generic.List<double>(GetTabStops(indentation));
            // ShowDialog returns a nullable bool; anything but true, including null, leaves the
            // paragraph unchanged.
            if (true != dialog.ShowDialog())
                return;

            double[] newTabStops = new double[dialog.CustomTabStops.Count];
            dialog.CustomTabStops.CopyTo(newTabStops, 0);
            Caret* caret = (null == m_insertCaret) ? null : EditorInterop.getCaret(m_insertCaret);
            // Pins the managed array so the native call can read it through a pointer for the
            // duration of the call.
            fixed (double* newTabStopsP = newTabStops)
                EditorInterop.setIndentation(m_textBlock, caret, dialog.FirstLineIndent, dialog.HangingIndent, newTabStopsP, (ulong)newTabStops.Length);
            AnnounceIndentationChanged();
            RecordChange(false);
            }

        //+===============+===============+===============+===============+===============+======
        //! The tab stops of the indentation, in document units.
        unsafe double[] GetTabStops(IndentationData* indentation)
            {
            IndentationDeque* deque = EditorInterop.getTabStopsList(indentation);
            double[] tabStops = new double[EditorInterop.getTabStopCount(deque)];
            for (ulong tabIndex = 0; tabIndex < (ulong)tabStops.Length; ++tabIndex)
                tabStops[tabIndex] = *EditorInterop.getTabStop(deque, tabIndex);
            return tabStops;
            }

        //+===============+===============+===============+===============+===============+======
        //! Tells the editor the indentation or word wrap width changed, and lays the shapes out again.
        void AnnounceIndentationChanged()
            {
            RaiseEvent(new RoutedEventArgs(IndentationChangedEvent, this));
            InvalidateArrange();
            }

        //+===============+===============+===============+===============+===============+======
        //! Records the word wrap width, or the indentation at the insert caret, in text heights as the
        //! editor's playback reads them back.
        unsafe void RecordChange(bool wordWrap)
            {
            Caret* caret = (null == m_insertCaret) ? null : EditorInterop.getCaret(m_insertCaret);
            double textHeight = EditorInterop.getFontHeight(m_textBlock, caret);
            if (wordWrap)
                EditorRecordCommands.SetWordWrapCommand.Execute((EditorInterop.getDocumentWidth(m_textBlock) / textHeight).ToString(), this);
            else
                EditorRecordCommands.SetIndentationCommand.Execute(EditorRecordCommands.IndentationDataToString(EditorInterop.getIndentation(m_textBlock, caret), textHeight), this);
            GC.KeepAlive(this);
            }

        //+===============+===============+===============+===============+===============+======
        //! Turns word wrapping off (width 0), or on at the document position where the context menu
        //! was opened.
        unsafe void OnToggleWordWrapping(object sender, ExecutedRoutedEventArgs args)
            {
            double width = (EditorInterop.getDocumentWidth(m_textBlock) > 0.0) ? 0.0 : GetDocumentPosition(m_contextMenuOpenLocation);
            EditorInterop.setDocumentWidth(m_textBlock, width);
            AnnounceIndentationChanged();
            RecordChange(true);
            }

        //+===============+===============+===============+===============+===============+======
        //! Updates the menu text of the toggle word wrapping command for the current document width.
        unsafe void UpdateToggleWordWrappingCommand()
            {
            if (EditorInterop.getDocumentWidth(m_textBlock) > 0.0)
                {
                ToggleWordWrappingCommand.GetMetaData().MenuItemText = DgnDisplayUIStrings.ItemLabel_RemoveWordWrapping;
                GC.KeepAlive(this);
                }
            else
                {
                ToggleWordWrappingCommand.GetMetaData().MenuItemText = DgnDisplayUIStrings.ItemLabel_EnableWordWrapping;
                GC.KeepAlive(this);
                }
            }

        /// <summary>
        /// Static, so every ruler uses one command object; each ruler's own CommandBinding from the
        /// constructor handles it when that ruler is the command target.
        /// </summary>
        private static readonly EditorRoutedCommand s_toggleWordWrappingCommand = new EditorRoutedCommand("ToggleWordWrappingCommand", typeof(EditorRuler), null);

        #endregion

        //+===============+===============+===============+===============+===============+======
        //! Creates the ruler's own insert caret (SetInsertCaret copies the editor's caret into it),
        //! the strip's fill and stroke, and the context menu that OnContextMenuOpening fills, whose
        //! word wrap toggle is bound here.
        public unsafe EditorRuler()
            {
            m_insertCaret = EditorInterop.newCaret();
            // -1 means no shape is held.
            m_mouseDownChildIndex = -1;
            m_rulerFillBrush = SystemColors.WindowBrush;
            m_rulerStrokePen = new Pen(SystemColors.ControlDarkBrush, 1.0);
            // Starts empty; OnContextMenuOpening adds its items the first time the menu opens.
            ContextMenu = new ContextMenu();
            CommandBindings.Add(new CommandBinding(ToggleWordWrappingCommand, OnToggleWordWrapping));
            }

        //+===============+===============+===============+===============+===============+======
        //! Gets the command that toggles word wrapping.
        public static EditorRoutedCommand ToggleWordWrappingCommand
            {
            get
                {
                return s_toggleWordWrappingCommand;
                }
            }

        #region FrameworkElement overrides

        //+===============+===============+===============+===============+===============+======
        protected override int VisualChildrenCount
            {
            get
                {
                // This override and GetVisualChild expose the lazy collection to WPF, so rendering
                // and hit testing see the shapes.
                return GetVisualChildren().Count;
                }
            }

        //+===============+===============+===============+===============+===============+======
        protected override Visual GetVisualChild(int iChild)
            {
            return GetVisualChildren()[iChild];
            }

        //+===============+===============+===============+===============+===============+======
        protected override unsafe Size ArrangeOverride(Size arrangeSize)
            {
            UpdateToggleWordWrappingCommand();

            InitializeLayoutData(arrangeSize);
            EnsureStaticChildVisuals(arrangeSize);

            IndentationDeque* deque = EditorInterop.getTabStopsList(m_layoutData.m_indentationData);
            int iTabStops = (int)EditorInterop.getTabStopCount(deque);
            // Number of tab stop shapes currently present.
            int deltaChildren = VisualChildrenCount - 3;

            // Remove any additional unused children.
            if (deltaChildren > iTabStops)
                GetVisualChildren().RemoveRange(iTabStops + 3, deltaChildren - iTabStops);

            // Append child visuals for each tab stop.
            while (VisualChildrenCount < iTabStops + 3)
                AppendTabStopChildVisual(arrangeSize);

            // Arrange the child visuals for the reading order.
            switch (InputDirection)
                {
                case (int)ReadingOrder.LeftToRight:
                    ArrangeForLeftToRightReadingOrder();
                    break;
                case (int)ReadingOrder.RightToLeft:
                    ArrangeForRightToLeftReadingOrder();
                    break;
                case (int)ReadingOrder.Vertical:
                    ArrangeForVerticalReadingOrder();
                    break;
                default:
                    // An unknown reading order only asserts in debug builds; the children keep
                    // their previous arrangement.
                    Debug.Assert(false, "Unknown ReadingOrder.");
                    break;
                }

            GC.KeepAlive(this);
            return arrangeSize;
            }

        //+===============+===============+===============+===============+===============+======
        protected override Size MeasureOverride(Size sizeConstraint)
            {
            Size sizeDesired = new Size();
            switch (InputDirection)
                {
                case (int)ReadingOrder.LeftToRight:
                case (int)ReadingOrder.RightToLeft:
                    {
                    double padThickness = RULER_PAD * 2.0;
                    Size horizontalSize = new Size(sizeConstraint.Width, RULER_HEIGHT + padThickness);
                    sizeDesired = horizontalSize;
                    }
                    break;
                case (int)ReadingOrder.Vertical:
                    {
                    double padThickness = RULER_PAD * 2.0;
                    Size verticalSize = new Size(RULER_HEIGHT + padThickness, sizeConstraint.Height);
                    sizeDesired = verticalSize;
                    }
                    break;
                default:
                    Debug.Assert(false, "Unknown ReadingOrder.");
                    break;
                }
            // An infinite constraint along the reading direction becomes 0, since measure must
            // return a finite size.
            if (double.PositiveInfinity == sizeDesired.Width)
                {
                sizeDesired.Width = 0.0;
                }
            if (double.PositiveInfinity == sizeDesired.Height)
                {
                sizeDesired.Height = 0.0;
                }
            return sizeDesired;
            }

        //+===============+===============+===============+===============+===============+======
        protected override void OnRender(DrawingContext dc)
            {
            double tickLen;
            GuidelineSet guidelines = new GuidelineSet();
            guidelines.GuidelinesX.Add(0.5);
            guidelines.GuidelinesX.Add(RenderSize.Width + 0.5);
            guidelines.GuidelinesY.Add(0.5);
            guidelines.GuidelinesY.Add(RenderSize.Height + 0.5);
            dc.PushGuidelineSet(guidelines);

            Rect drawRect = new Rect(m_layoutData.m_rulerPositionPx.Left, m_layoutData.m_rulerPositionPx.Top, m_layoutData.m_rulerPositionPx.Width - 1.0, m_layoutData.m_rulerPositionPx.Height - 1.0);
            dc.DrawRectangle(m_rulerFillBrush, m_rulerStrokePen, drawRect);

            // The loop has no condition of its own; each reading-order branch breaks out once a
            // tick reaches the far end of the strip.
            for (ulong tickIndex = 0; ;++tickIndex)
                {
                // Tick indices 0, 4, 8 and so on get 5-pixel ticks, all others 2 pixels.
                if (0 == (tickIndex & 0x00000003))
                    tickLen = 5.0;
                else
                    tickLen = 2.0;

                if ((int)ReadingOrder.LeftToRight == InputDirection)
                    {
                    // Example: left 10, font height 20 px, scroll offset 50: tick 2 lands at 0 and
                    // is skipped, tick 3 lands at 20 and is drawn.
                    double tickPos = m_layoutData.m_rulerPositionPx.Left + m_layoutData.m_fontHeightPx * tickIndex;
                    double dispPos = tickPos - m_layoutData.m_scrollOffsetPx;
                    if (dispPos <= m_layoutData.m_rulerPositionPx.Left)
                        continue;
                    if (dispPos >= m_layoutData.m_rulerPositionPx.Right)
                        break;
                    // Don't worry about the endpoints--they are always an empty gap.
                    double tickLen2 = RenderSize.Height * 0.5 - tickLen * 0.5;
                    Point tickPoint1 = new Point(dispPos, tickLen2 + tickLen);
                    Point tickPoint0 = new Point(dispPos, tickLen2);
                    dc.DrawLine(m_rulerStrokePen, tickPoint0, tickPoint1);
                    }
                else if ((int)ReadingOrder.RightToLeft == InputDirection)
                    {
                    // Right-to-left ticks count leftward from the right end of the strip, and the
                    // scroll offset is added instead of subtracted.
                    double tickPos = m_layoutData.m_rulerPositionPx.Right - m_layoutData.m_fontHeightPx * tickIndex;
                    double dispPos = m_layoutData.m_scrollOffsetPx + tickPos;
                    if (dispPos >= m_layoutData.m_rulerPositionPx.Right)
                        continue;
                    if (dispPos <= m_layoutData.m_rulerPositionPx.Left)
                        break;
                    // Don't worry about the endpoints--they are always an empty gap.
                    double tickLen2 = RenderSize.Height * 0.5 - tickLen * 0.5;
                    Point tickPoint1 = new Point(dispPos, tickLen2 + tickLen);
                    Point tickPoint0 = new Point(dispPos, tickLen2);
                    dc.DrawLine(m_rulerStrokePen, tickPoint0, tickPoint1);
                    }
                else if ((int)ReadingOrder.Vertical == InputDirection)
                    {
                    // Vertical ticks run down the strip and are centred across the control's
                    // width.
                    double tickPos = m_layoutData.m_rulerPositionPx.Top + m_layoutData.m_fontHeightPx * tickIndex;
                    double dispPos = tickPos - m_layoutData.m_scrollOffsetPx;
                    if (dispPos <= m_layoutData.m_rulerPositionPx.Top)
                        continue;
                    if (dispPos >= m_layoutData.m_rulerPositionPx.Bottom)
                        break;
                    // Don't worry about the endpoints--they are always an empty gap.
                    Size renderSize = RenderSize;
                    double tickLen2 = renderSize.Width * 0.5 - tickLen * 0.5;
                    Point tickPoint1 = new Point(tickLen2 + tickLen, dispPos);
                    Point tickPoint0 = new Point(tickLen2, dispPos);
                    dc.DrawLine(m_rulerStrokePen, tickPoint0, tickPoint1);
                    }
                else
                    {
                    Debug.Assert(false, "Unknown ReadingOrder.");
                    }
                }

            // Removes the guideline set pushed at the start.
            dc.Pop();
            }

        //+===============+===============+===============+===============+===============+======
        //! The document position at a point of the ruler, snapped to whole ems unless an Alt key is
        //! held.
        double GetDocumentPosition(Point hitLocationCtl)
            {
            double docPos = 0.0;
            switch (InputDirection)
                {
                case (int)ReadingOrder.LeftToRight:
                // Right-to-left uses the same left-based formula as left-to-right.
                case (int)ReadingOrder.RightToLeft:
                    {
                    double dispPos = hitLocationCtl.X - m_layoutData.m_rulerPositionPx.Left;
                    double docDelta = m_uorsPerPixel * dispPos;
                    docPos = HScrollValue + docDelta;
                    }
                    break;
                case (int)ReadingOrder.Vertical:
                    {
                    double dispPos = hitLocationCtl.Y - m_layoutData.m_rulerPositionPx.Top;
                    double docDelta = m_uorsPerPixel * dispPos;
                    docPos = VScrollValue + docDelta;
                    }
                    break;
                // An unknown reading order leaves the position at 0 before snapping.
                default:
                    Debug.Assert(false, "Unknown ReadingOrder.");
                    break;
                }
            if (!(Keyboard.IsKeyDown(System.Windows.Input.Key.LeftAlt) || Keyboard.IsKeyDown(Key.RightAlt)))
                {
                // Normally snap to the closest discrete character advance, otherwise
                // put it wherever.
                double emPx = m_layoutData.m_fontHeightPx * m_uorsPerPixel;
                docPos = Math.Round(docPos / emPx) * emPx;
                }
            return docPos;
            }

        //+===============+===============+===============+===============+===============+======
        //! A left click on a ruler shape starts dragging it. A left click anywhere else inserts a
        //! new tab stop at that position and starts dragging the new tab stop.
        protected override unsafe void OnMouseDown(MouseButtonEventArgs args)
            {
            base.OnMouseDown(args);
            if (!args.Handled && System.Windows.Input.MouseButton.Left == args.ChangedButton)
                {
                args.Handled = true;
                m_mouseDownChildIndex = GetVisualChildren().IndexOf((UIElement)args.OriginalSource);
                if (m_mouseDownChildIndex < 0)
                    {
                    // Find the document coordinate at the hit location.
                    double docPos = GetDocumentPosition(args.MouseDevice.GetPosition(this));
                    m_mouseDownChildIndex = (int)(InsertNewTabStop(docPos) + 3);
                    }

                UIElement child = (UIElement)GetVisualChild(m_mouseDownChildIndex);
                // Capturing the mouse on the held shape keeps the move and release events coming
                // while the pointer leaves the ruler; they bubble up to these handlers.
                child.CaptureMouse();
                // Saved so OnLostMouseCapture can restore the width if the drag is cut short.
                m_mouseDownDocumentWidth = EditorInterop.getDocumentWidth(m_textBlock);
                GC.KeepAlive(this);
                }
            }

        //+===============+===============+===============+===============+===============+======
        //! While a shape is held, it follows the pointer: the indent, tab stop or word wrap width it
        //! stands for takes the document position under the pointer.
        protected override unsafe void OnMouseMove(MouseEventArgs args)
            {
            base.OnMouseMove(args);
            if (m_mouseDownChildIndex < 0 || MouseButtonState.Pressed != args.LeftButton)
                return;
            args.Handled = true;
            double docPos = GetDocumentPosition(args.MouseDevice.GetPosition(this));
            if (2 == m_mouseDownChildIndex)
                {
                EditorInterop.setDocumentWidth(m_textBlock, docPos);
                }
            else
                {
                Caret* caret = (null == m_insertCaret) ? null : EditorInterop.getCaret(m_insertCaret);
                IndentationData* indentation = EditorInterop.getIndentation(m_textBlock, caret);
                double[] tabStops = GetTabStops(indentation);
                // Child 0 moves the first-line indent and child 1 the hanging indent; other values
                // are written back unchanged.
                double firstLineIndent = (0 == m_mouseDownChildIndex) ? docPos : EditorInterop.getFirstLineIndent(indentation);
                double hangingIndent = (1 == m_mouseDownChildIndex) ? docPos : EditorInterop.getHangingIndent(indentation);
                // The paragraph may have merged the held tab stop with another one it was dragged onto.
                if (m_mouseDownChildIndex >= 3 && m_mouseDownChildIndex - 3 < tabStops.Length)
                    tabStops[m_mouseDownChildIndex - 3] = docPos;
                // The array is pinned only for the native call that receives its pointer.
                fixed (double* tabStopsP = tabStops)
                    EditorInterop.setIndentation(m_textBlock, caret, firstLineIndent, hangingIndent, tabStopsP, (ulong)tabStops.Length);
                }
            AnnounceIndentationChanged();
            GC.KeepAlive(this);
            }

        //+===============+===============+===============+===============+===============+======
        //! Releasing the left button ends the drag and records the value the held shape was left at.
        protected override void OnMouseUp(MouseButtonEventArgs args)
            {
            base.OnMouseUp(args);
            int childIndex = m_mouseDownChildIndex;
            if (System.Windows.Input.MouseButton.Left == args.ChangedButton && CancelDrag())
                {
                args.Handled = true;
                if (childIndex >= 0)
                    RecordChange(2 == childIndex);
                }
            }

        //+===============+===============+===============+===============+===============+======
        protected override unsafe void OnLostMouseCapture(MouseEventArgs args)
            {
            // Only the word wrap handle, child 2, is checked; losing capture during an indent or
            // tab stop drag leaves the drag state as it is.
            if (GetVisualChild(2) == args.OriginalSource)
                {
                //! Mouse capture can be stolen, so we may need to cancel the drag as well, and the
                //! width goes back to what it was at the press.
                if (CancelDrag())
                    {
                    EditorInterop.setDocumentWidth(m_textBlock, m_mouseDownDocumentWidth);
                    AnnounceIndentationChanged();
                    }
                }
            // The base handler runs after any restore, whichever child lost capture.
            base.OnLostMouseCapture(args);
            }

        //+===============+===============+===============+===============+===============+======
        protected override void OnContextMenuOpening(ContextMenuEventArgs args)
            {
            // Items are built once, on the first opening. The toggle item targets this ruler so
            // the constructor's CommandBinding runs it, and its header is bound to the command's
            // MenuItemText, which UpdateToggleWordWrappingCommand keeps current.
            if (ContextMenu.Items.IsEmpty)
                {
                MenuItem edit = new MenuItem();
                edit.Click += OnEditIndentationAndTabSettingsClick;
                edit.Header = DgnDisplayUIStrings.ItemLabel_IndentationSettings;

                MenuItem toggleWordWrapping = new MenuItem();
                toggleWordWrapping.Command = ToggleWordWrappingCommand;
                toggleWordWrapping.CommandTarget = this;
                System.Windows.Data.Binding binding = Bentley.UI.Controls.Wpf.WpfBindingFactory.CreateToPropertyOfObject("MenuItemText",
                    ToggleWordWrappingCommand.GetMetaData());
                toggleWordWrapping.SetBinding(MenuItem.HeaderProperty, binding);

                ContextMenu.Items.Add(edit);
                ContextMenu.Items.Add(toggleWordWrapping);
                }

            Point cursorPos = new Point(args.CursorLeft, args.CursorTop);
            // Stored on every opening so the toggle uses the most recent position.
            m_contextMenuOpenLocation = cursorPos;
            base.OnContextMenuOpening(args);
            }
        #endregion

        //+===============+===============+===============+===============+===============+======
        //! Sets the insert caret to a particular document position.
        //! @param[in]        value New value of the insert caret.
        public unsafe void SetInsertCaret(Caret* value)
            {
            Caret* c = EditorInterop.getCaret(m_insertCaret);
            EditorInterop.assignCaret(c, value);
            if (2 != m_mouseDownChildIndex)
                {
                CancelDrag();
                }
            InvalidateVisual();
            GC.KeepAlive(this);
            }

        //+===============+===============+===============+===============+===============+======
        public unsafe void SetTextBlock(TextBlock* textBlock)
            {
            // Only stores the pointer; no layout pass is requested here.
            m_textBlock = textBlock;
            }

        //+===============+===============+===============+===============+===============+======
        public void SetViewportData(double uorsPerPixel, Thickness padding)
            {
            // The new scale and padding reach the shapes and ticks through the layout pass that
            // InvalidateVisual forces.
            m_uorsPerPixel = uorsPerPixel;
            m_textViewportPadding = padding;
            InvalidateVisual();
            }

        //+===============+===============+===============+===============+===============+======
        //! Gets the collection of child visuals, creating it on first use.
        private UIElementCollection GetVisualChildren()
            {
            // The ruler is both visual and logical parent, so every shape added becomes a child of
            // this element.
            if (null == m_visualChildren)
                m_visualChildren = new UIElementCollection(this, this);

            return m_visualChildren;
            }


        //$region "IDisposable interface methods."
        //+===============+===============+===============+===============+===============+======
        //! "IDisposable interface and finalizer.
        ~EditorRuler()
            {
            // The finalizer passes false; that path only frees the native carets.
            this.Dispose(false);
            }

        //+===============+===============+===============+===============+===============+======
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected void Dispose(bool disposing)
            {
            // Both branches end in ReleaseCarets, the disposing one through ReleaseResources.
            if (disposing)
                {
                this.ReleaseResources();
                }
            else
                {
                this.ReleaseCarets();
                }
            }
        //+===============+===============+===============+===============+===============+======
        //! IDisposable interface.
        public void Dispose()
            {
            Dispose(true);
            // Suppressing finalization after release keeps the finalizer from running again; the
            // nulled pointers would make a second release do nothing anyway.
            GC.SuppressFinalize(this);
            }
        //$endregion "IDisposable interface methods."
        #region WPF dependency properties

        //! Maximum of the host's horizontal scroll range.
        static public readonly DependencyProperty HScrollMaximumProperty = DependencyProperty.Register
            (
            "HScrollMaximum", typeof(double), typeof(EditorRuler),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsArrange)
            );

        //+===============+===============+===============+===============+===============+======
        public double HScrollMaximum
            {
            set
                {
                // AffectsArrange reruns ArrangeOverride on each change, where the maximum is
                // compared with the value to show or hide the word wrap handle.
                SetValue(HScrollMaximumProperty, value);
                }
            get
                {
                return (double)GetValue(HScrollMaximumProperty);
                }
            }

        //! Minimum of the host's horizontal scroll range.
        static public readonly DependencyProperty HScrollMinimumProperty = DependencyProperty.Register
            (
            "HScrollMinimum", typeof(double), typeof(EditorRuler),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsArrange)
            );

        //+===============+===============+===============+===============+===============+======
        public double HScrollMinimum
            {
            set
                {
                // Equal minimum and maximum mean there is no horizontal scroll range, which shows
                // the word wrap handle whatever the value.
                SetValue(HScrollMinimumProperty, value);
                }
            get
                {
                return (double)GetValue(HScrollMinimumProperty);
                }
            }

        //! Mirrors the host's horizontal scroll position.
        static public readonly DependencyProperty HScrollValueProperty = DependencyProperty.Register
            (
            "HScrollValue", typeof(double), typeof(EditorRuler),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender)
            );

        //+===============+===============+===============+===============+===============+======
        public double HScrollValue
            {
            set
                {
                // In document units: InitializeLayoutData multiplies it by pixelsPerUor for the
                // offset, and GetDocumentPosition adds it directly. AffectsRender redraws the
                // ticks on every scroll.
                SetValue(HScrollValueProperty, value);
                }
            get
                {
                return (double)GetValue(HScrollValueProperty);
                }
            }

        //! Reading order of the edited text.
        static public readonly DependencyProperty InputDirectionProperty = DependencyProperty.Register
            (
            "InputDirection", typeof(int), typeof(EditorRuler),
            new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender)
            );

        //+===============+===============+===============+===============+===============+======
        public int InputDirection
            {
            set
                {
                // Compared with ReadingOrder values cast to int. A change remeasures, because the
                // thickness moves between height and width, rearranges and redraws, and the word
                // wrap style binding follows it.
                SetValue(InputDirectionProperty, value);
                }
            get
                {
                return (int)GetValue(InputDirectionProperty);
                }
            }

        //! Maximum of the host's vertical scroll range.
        static public readonly DependencyProperty VScrollMaximumProperty = DependencyProperty.Register
            (
            "VScrollMaximum", typeof(double), typeof(EditorRuler),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsArrange)
            );

        //+===============+===============+===============+===============+===============+======
        public double VScrollMaximum
            {
            set
                {
                // Vertical counterpart of HScrollMaximum, used only when InputDirection is
                // vertical.
                SetValue(VScrollMaximumProperty, value);
                }
            get
                {
                return (double)GetValue(VScrollMaximumProperty);
                }
            }

        //! Minimum of the host's vertical scroll range.
        static public readonly DependencyProperty VScrollMinimumProperty = DependencyProperty.Register
            (
            "VScrollMinimum", typeof(double), typeof(EditorRuler),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsArrange)
            );

        //+===============+===============+===============+===============+===============+======
        public double VScrollMinimum
            {
            set
                {
                // Vertical counterpart of HScrollMinimum.
                SetValue(VScrollMinimumProperty, value);
                }
            get
                {
                return (double)GetValue(VScrollMinimumProperty);
                }
            }

        //! Mirrors the host's vertical scroll position.
        static public readonly DependencyProperty VScrollValueProperty = DependencyProperty.Register
            (
            "VScrollValue", typeof(double), typeof(EditorRuler),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender)
            );

        //+===============+===============+===============+===============+===============+======
        public double VScrollValue
            {
            set
                {
                // Vertical counterpart of HScrollValue, in document units and redrawn on change.
                SetValue(VScrollValueProperty, value);
                }
            get
                {
                return (double)GetValue(VScrollValueProperty);
                }
            }

        //! Routed event for changes to the indentation.
        static public readonly RoutedEvent IndentationChangedEvent = EventManager.RegisterRoutedEvent
            (
            "IndentationChanged", RoutingStrategy.Bubble, typeof(System.Windows.RoutedEventHandler), typeof(EditorRuler)
            );

        //+===============+===============+===============+===============+===============+======
        public event RoutedEventHandler IndentationChanged
            {
            add
                {
                // The event is registered as bubbling, so handlers on the ruler or any ancestor
                // receive what AnnounceIndentationChanged raises.
                this.AddHandler(IndentationChangedEvent, value);
                }
            remove
                {
                this.RemoveHandler(IndentationChangedEvent, value);
                }
            }


        #endregion
        }

    }
