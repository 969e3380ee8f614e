using Bentley.DgnPlatformNET;
using Bentley.GeometryNET;
using System;

namespace Bentley.DgnPlatform
    {
    /// <summary>
    /// PreviewControlDataButtonEventArgs
    /// </summary>
    public sealed class PreviewControlDataButtonEventArgs : EventArgs
        {
        /// <summary>
        /// The point is kept boxed as a ValueType, so handlers must unbox it to the exact struct
        /// type that was stored.
        /// </summary>
        public System.ValueType m_pointClicked;
        public Bentley.DgnPlatformNET.Viewport m_vp;

        public PreviewControlDataButtonEventArgs (System.ValueType pointClicked, Bentley.DgnPlatformNET.Viewport vp)
            {
            m_pointClicked = pointClicked;
            m_vp = vp;
            }
        }

    /// <summary>
    /// FitViewEventArgs
    /// </summary>
    public sealed class FitViewEventArgs : EventArgs
        {
        /// <summary>
        /// The range is boxed as a ValueType; handlers must unbox it to the exact type that was
        /// supplied.
        /// </summary>
        public System.ValueType m_range;
        public Bentley.DgnPlatformNET.Viewport m_vp;

        public FitViewEventArgs (System.ValueType range, Bentley.DgnPlatformNET.Viewport vp)
            {
            m_range = range;
            m_vp = vp;
            }
        }

    /// <summary>
    /// PreviewControlZoomEventArgs
    /// </summary>
    public sealed class PreviewControlZoomEventArgs : EventArgs
        {
        double m_zoomFactor;
        /// <summary>
        /// The center is boxed, so reading it back needs an unbox to the stored struct type.
        /// </summary>
        System.ValueType m_center;

        /// <summary>
        /// ZoomFactor
        /// </summary>
        /// <returns>zoom factor</returns>
        public double ZoomFactor
            {
            get
                {
                return m_zoomFactor;
                }
            }
        /// <summary>
        /// Center
        /// </summary>
        /// <returns>zoom center</returns>
        public System.ValueType Center
            {
            get
                {
                return m_center;
                }
            }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="zoomFactor">zoom factor</param>
        /// <param name="center">zoom center</param>
        public PreviewControlZoomEventArgs (double zoomFactor, System.ValueType center)
            {
            m_zoomFactor = zoomFactor;
            m_center = center;
            }
        }

    /// <summary>
    /// PreviewControlPanEventArgs
    /// </summary>
    public sealed class PreviewControlPanEventArgs : EventArgs
        {
        /// <summary>
        /// Stored by value as DPoint2d, so the event data cannot see later changes to the caller's
        /// point.
        /// </summary>
        DPoint2d m_point;

        /// <summary>
        /// Point
        /// </summary>
        /// <returns>pan point</returns>
        public DPoint2d Point
            {
            get
                {
                return m_point;
                }
            }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="point">pan point</param>
        public PreviewControlPanEventArgs (DPoint2d point)
            {
            m_point = point;
            }
        }

    /// <summary>
    /// It's options for preview control.
    /// </summary>
    public class PreviewControlOptions
        {
        private bool m_includeTransients;
        private bool m_bitMapMode;
        private bool m_allowZoom;
        private bool m_zoomToolVisible;
        private bool m_allowPan;
        private bool m_panToolVisible;
        private bool m_allowFit;
        private bool m_fitToolVisible;
        private bool m_rotationToolVisible;
        private bool m_renderModeToolVisible;
        private bool m_viewingToolsVisibility;
        private RotationMode m_rotationMode;
        private RenderMode m_renderMode;
        private System.ValueType m_backgroundColor;

        /// <summary>
        /// Every option is copied field by field, so the clone keeps the source's visible zoom, pan
        /// and fit tools whatever order their allow flags were set in.
        /// </summary>
        public PreviewControlOptions Clone ()
            {
            PreviewControlOptions newPCO = new PreviewControlOptions ();

            newPCO.m_viewingToolsVisibility = m_viewingToolsVisibility;
            newPCO.m_bitMapMode = m_bitMapMode;
            newPCO.m_includeTransients = m_includeTransients;
            newPCO.m_zoomToolVisible = m_zoomToolVisible;
            newPCO.m_allowZoom = m_allowZoom;
            newPCO.m_panToolVisible = m_panToolVisible;
            newPCO.m_allowPan = m_allowPan;
            newPCO.m_fitToolVisible = m_fitToolVisible;
            newPCO.m_allowFit = m_allowFit;
            newPCO.m_rotationToolVisible = m_rotationToolVisible;
            newPCO.m_renderModeToolVisible = m_renderModeToolVisible;
            newPCO.m_rotationMode = m_rotationMode;
            newPCO.m_renderMode = m_renderMode;
            // The background colour is boxed; the new object gets its own copy of the boxed value.
            newPCO.m_backgroundColor = m_backgroundColor;

            return newPCO;
            }
        /// <summary>
        /// Gets or sets RenderMode option in preview control.
        /// </summary>
        /// <value>
        /// render mode
        /// </value>
        /// <returns>render mode</returns>
        public RenderMode RenderMode
            {
            get
                {
                return m_renderMode;
                }
            set
                {
                m_renderMode = value;
                }
            }

        /// <summary>
        /// Gets or sets BackgroundColor.
        /// </summary>
        /// <value>
        /// The background color.
        /// </value>
        /// <returns>background color</returns>
        public System.ValueType BackgroundColor
            {
            get
                {
                return m_backgroundColor;
                }
            set
                {
                m_backgroundColor = value;
                }
            }

        /// <summary>
        /// Gets or sets RotationMode.
        /// </summary>
        /// <value>
        /// rotation mode
        /// </value>
        /// <returns>rotation mode</returns>
        public RotationMode RotationMode
            {
            get
                {
                return m_rotationMode;
                }
            set
                {
                m_rotationMode = value;
                }
            }

        /// <summary>
        /// Gets or sets whether additional viewing tools are visible (animation &amp; perspective mode).
        /// </summary>
        /// <value>
        ///   <c>true</c> if [additional viewing tools visible]; otherwise, <c>false</c>.
        /// </value>
        /// <returns>
        ///   <c>true</c> if [additional viewing tools visible]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsViewingToolsVisible
            {
            // The one-byte bool marshalling is used by all the boolean accessors in this class.
            [return: System.Runtime.InteropServices.MarshalAs (System.Runtime.InteropServices.UnmanagedType.U1)]
            get
                {
                return m_viewingToolsVisibility;
                }
            [param: System.Runtime.InteropServices.MarshalAs (System.Runtime.InteropServices.UnmanagedType.U1)]
            set
                {
                m_viewingToolsVisibility = value;
                }
            }

        ///<summary>
        /// Gets and sets whether or not to use bitmap mode
        /// </summary>
        /// <value>
        /// Return true if using bitmap mode.
        /// </value>
        /// <returns>
        /// Return true if using bitmap mode.
        /// </returns>
        public bool IsBitMapMode
            {
            [return: System.Runtime.InteropServices.MarshalAs (System.Runtime.InteropServices.UnmanagedType.U1)]
            get
                {
                return m_bitMapMode;
                }
            [param: System.Runtime.InteropServices.MarshalAs (System.Runtime.InteropServices.UnmanagedType.U1)]
            set
                {
                m_bitMapMode = value;
                }
            }

        ///<summary>
        /// Gets and sets whether or not to include transients
        /// </summary>
        /// <value>
        ///   <c>true</c> if [including tranients]; otherwise, <c>false</c>.
        /// </value>
        /// <returns>
        /// Return true if viewing transients
        /// </returns>
        public bool IncludeTransients
            {
            [return: System.Runtime.InteropServices.MarshalAs (System.Runtime.InteropServices.UnmanagedType.U1)]
            get
                {
                return m_includeTransients;
                }
            [param: System.Runtime.InteropServices.MarshalAs (System.Runtime.InteropServices.UnmanagedType.U1)]
            set
                {
                m_includeTransients = value;
                }
            }

        /// <summary>
        /// Gets or sets whether or not zoom tools are visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [zoom tools are viewable]; otherwise, <c>false</c>.
        /// </value>
        /// <returns>
        ///   <c>true</c> if [zoom tools are viewable]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsZoomToolsVisible
            {
            [return: System.Runtime.InteropServices.MarshalAs (System.Runtime.InteropServices.UnmanagedType.U1)]
            get
                {
                return m_zoomToolVisible;
                }
            // A visible zoom tool needs zooming allowed first: with IsZoomAllowed false, setting
            // true stores false. Set IsZoomAllowed before this property.
            [param: System.Runtime.InteropServices.MarshalAs (System.Runtime.InteropServices.UnmanagedType.U1)]
            set
                {
                if (m_allowZoom)
                    {
                    m_zoomToolVisible = value;
                    }
                else
                    {
                    m_zoomToolVisible = false;
                    }
                }
            }

        /// <summary>
        ///  Gets or sets whether or not zooming is allowed.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [is zoom allowed]; otherwise, <c>false</c>.
        /// </value>
        public bool IsZoomAllowed
            {
            [return: System.Runtime.InteropServices.MarshalAs (System.Runtime.InteropServices.UnmanagedType.U1)]
            get
                {
                return m_allowZoom;
                }
            // Turning zoom off later does not clear the zoom tool flag already stored.
            [param: System.Runtime.InteropServices.MarshalAs (System.Runtime.InteropServices.UnmanagedType.U1)]
            set
                {
                m_allowZoom = value;
                }
            }


        /// <summary>
        /// Gets or sets whether or not pan tools are visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [panning tools are visible]; otherwise, <c>false</c>.
        /// </value>
        public bool IsPanToolVisible
            {
            [return: System.Runtime.InteropServices.MarshalAs (System.Runtime.InteropServices.UnmanagedType.U1)]
            get
                {
                return m_panToolVisible;
                }
            // Pan tool visibility is stored only while panning is allowed; otherwise it is forced
            // to false, so set IsPanAllowed first.
            [param: System.Runtime.InteropServices.MarshalAs (System.Runtime.InteropServices.UnmanagedType.U1)]
            set
                {
                if (m_allowPan)
                    {
                    m_panToolVisible = value;
                    }
                else
                    {
                    m_panToolVisible = false;
                    }
                }
            }

        /// <summary>
        /// Gets or sets whether or not panning is allowed.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [is pan allowed]; otherwise, <c>false</c>.
        /// </value>
        /// <returns>
        ///   <c>true</c> if [is pan allowed]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsPanAllowed
            {
            [return: System.Runtime.InteropServices.MarshalAs (System.Runtime.InteropServices.UnmanagedType.U1)]
            get
                {
                return m_allowPan;
                }
            // Clearing this does not reset a pan tool flag already set.
            [param: System.Runtime.InteropServices.MarshalAs (System.Runtime.InteropServices.UnmanagedType.U1)]
            set
                {
                m_allowPan = value;
                }
            }

        /// <summary>
        /// Gets or sets whether or not fit tool is visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [fit tool is visible]; otherwise, <c>false</c>.
        /// </value>
        /// <returns>
        ///   <c>true</c> if [fit tool is visible]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsFitToolVisible
            {
            [return: System.Runtime.InteropServices.MarshalAs (System.Runtime.InteropServices.UnmanagedType.U1)]
            get
                {
                return m_fitToolVisible;
                }
            // Fit tool visibility is stored only while fitting is allowed; otherwise false is
            // stored, so set IsFitAllowed first.
            [param: System.Runtime.InteropServices.MarshalAs (System.Runtime.InteropServices.UnmanagedType.U1)]
            set
                {
                if (m_allowFit)
                    {
                    m_fitToolVisible = value;
                    }
                else
                    {
                    m_fitToolVisible = false;
                    }
                }
            }

        /// <summary>
        /// Gets or sets whether or not fit is allowed.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [is fit allowed]; otherwise, <c>false</c>.
        /// </value>
        public bool IsFitAllowed
            {
            [return: System.Runtime.InteropServices.MarshalAs (System.Runtime.InteropServices.UnmanagedType.U1)]
            get
                {
                return m_allowFit;
                }
            // Disallowing fit later leaves an already stored fit tool flag unchanged.
            [param: System.Runtime.InteropServices.MarshalAs (System.Runtime.InteropServices.UnmanagedType.U1)]
            set
                {
                m_allowFit = value;
                }
            }

        /// <summary>
        /// Gets or sets whether or not rotation tool is visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [rotation quick access is allowed]; otherwise, <c>false</c>.
        /// </value>
        /// <returns>
        ///   <c>true</c> if [rotation quick access is allowed];  otherwise, <c>false</c>.
        /// </returns>
        public bool IsRotationToolVisible
            {
            [return: System.Runtime.InteropServices.MarshalAs (System.Runtime.InteropServices.UnmanagedType.U1)]
            get
                {
                return m_rotationToolVisible;
                }
            // Unlike zoom, pan and fit, rotation and render mode tool visibility do not depend on
            // any allow flag.
            [param: System.Runtime.InteropServices.MarshalAs (System.Runtime.InteropServices.UnmanagedType.U1)]
            set
                {
                m_rotationToolVisible = value;
                }
            }

        /// <summary>
        /// Gets or sets whether or not render mode tool is visible
        /// </summary>
        /// <value>
        /// <c>True</c> if render mode tool is visible; false otherwise.
        /// </value>
        /// <returns>
        /// <c>True</c> if render mode tool is visible; false otherwise.
        /// </returns>
        public bool IsRenderModeToolVisible
            {
            [return: System.Runtime.InteropServices.MarshalAs (System.Runtime.InteropServices.UnmanagedType.U1)]
            get
                {
                return m_renderModeToolVisible;
                }
            [param: System.Runtime.InteropServices.MarshalAs (System.Runtime.InteropServices.UnmanagedType.U1)]
            set
                {
                m_renderModeToolVisible = value;
                }
            }

        }
    }
