namespace Bentley.DgnPlatform
{
	using System;
	using System.Runtime.InteropServices;
	using Bentley.DgnPlatform.TextEditor;
	using Bentley.DgnPlatformNET;

	internal partial class ElementPreviewHost : Bentley.DgnPlatform.TextEditor.DgnViewPortHwndHost
	{
		internal unsafe ElementPreviewViewport* m_viewPort;
		internal unsafe BitmapViewport* m_bitmapVp;
		internal PreviewControlOptions m_options;
		internal Bentley.DgnPlatformNET.ElementAgenda m_agenda;
		internal unsafe DgnModel* m_rootModel;
		internal System.Windows.Rect m_defaultRectangle;
		internal bool m_panToolActive;
		internal bool m_panStarted;
		internal unsafe PreviewConrolDecorator* m_decorator;

		private const int IdcHand = 32649;
		private const int IdcArrow = 32512;

		// Mouse Events published from ElementPreviewHost are also captured by PreviewControl...but used for different purposes

		#region Mouse Interaction related methods

		protected override System.Windows.Rect GetDefaultWindowSize()
		{
			return m_defaultRectangle;
		}

		protected override unsafe HICON__* GetCursor()
		{
			if (IsPanToolActive())
			{
				// An integer ID passed as a pointer with a null module selects a system cursor,
				// following the Win32 resource ordinal convention.
				HICON__* panCursor = Module1.LoadCursorW(null, (char*)IdcHand);
				// This keeps the host reachable until the native call has returned.
				GC.KeepAlive(this);
				return panCursor;
			}
			else
			{
				HICON__* arrowCursor = Module1.LoadCursorW(null, (char*)IdcArrow);
				GC.KeepAlive(this);
				return arrowCursor;
			}
		}

		public void ActivatePanTool()
		{
			m_panToolActive = true;
		}

		public void DeActivatePanTool()
		{
			m_panToolActive = false;
			// Leaving pan mode also cancels a pan in progress, so reactivating the tool starts
			// without a first point.
			m_panStarted = false;
		}

		public bool IsPanToolActive()
		{
			return m_panToolActive;
		}

		public void SetPanStarted(bool status)
		{
			m_panStarted = status;
		}

		public bool GetPanStarted()
		{
			return m_panStarted;
		}

		#endregion

		#region Custom properties/methods

		public PreviewControlOptions GetOptions()
		{
			return m_options;
		}

		public void SetOptions(PreviewControlOptions options)
		{
			m_options = options;
		}

		public void InitOptionsFrom(PreviewControlOptions options)
		{
			this.m_options = options;
		}

		/// <summary>
		/// Bitmap mode is read on every call, but m_bitmapVp exists only if that mode was already
		/// set when InitViewPort ran. Otherwise this returns null, and the draw, fit, zoom and pan
		/// paths do nothing.
		/// </summary>
		public unsafe QvViewport* GetViewPort()
		{
			if (m_options.IsBitMapMode)
			{
				return (QvViewport*)m_bitmapVp;
			}
			return (QvViewport*)m_viewPort;
		}

		protected override unsafe void DrawContent()
		{
			DrawContentInViewPort(GetViewPort(), DrawPurpose.Update);
		}

		internal void DrawPreviewContent()
		{
			DrawContent();
		}

		public unsafe void UpdateViewPortOnSizeChange()
		{
			Module1.ResizeViewport(GetViewPort());
			GC.KeepAlive(this);
		}

		public void SetElementAgenda(Bentley.DgnPlatformNET.ElementAgenda agenda)
		{
			m_agenda = agenda;
		}

		public unsafe void SetRootModel(DgnModel* rootModel)
		{
			m_rootModel = rootModel;
		}

		protected override HandleRef BuildWindowCore(HandleRef parentHwnd)
		{
			HandleRef windowHandle = base.BuildWindowCore(parentHwnd);
			// InitViewPort needs the host window handle, so it runs only after the base has
			// created the window.
			InitViewPort();
			return windowHandle;
		}

		internal HandleRef BuildPreviewWindow(HandleRef parentHwnd)
		{
			return BuildWindowCore(parentHwnd);
		}

		internal void DestroyPreviewWindow(HandleRef hwnd)
		{
			DestroyWindowCore(hwnd);
		}

		public void SetRotationType(RotationMode rotationType)
		{
			// This assignment reaches m_options because GetOptions returns the shared options
			// object; a struct return could not be assigned into.
			GetOptions().RotationMode = rotationType;
		}

		public RotationMode GetRotationType()
		{
			return m_options.RotationMode;
		}

		public RenderMode GetRenderMode()
		{
			return m_options.RenderMode;
		}

		public unsafe void FitToView()
		{
			DeActivatePanTool();
			if (0 == SetUpViewInfo())
			{
				DrawContentInViewPort(GetViewPort(), DrawPurpose.Update);
			}
		}

		public unsafe void RotateView(RotationMode rotationType)
		{
			DeActivatePanTool();
			// The rotation is stored before SetUpViewInfo because the fit reads it from m_options.
			SetRotationType(rotationType);
			if (0 == SetUpViewInfo())
			{
				m_options.RotationMode = rotationType;
				DrawContentInViewPort(GetViewPort(), DrawPurpose.Update);
			}
		}

		#endregion

		#region Constructors

		public unsafe ElementPreviewHost(DgnModel* model, System.Windows.Rect rect)
		{
			m_viewPort = null;
			m_bitmapVp = null;
			m_rootModel = model;
			// The rectangle is both the default window size and the pixel size of the bitmap
			// viewport.
			m_defaultRectangle = rect;
			m_panToolActive = false;
			m_panStarted = false;
			m_decorator = null;
			m_options = new PreviewControlOptions();
		}

		#endregion

		// New() End

		#region Viewport

		/// <summary>
		/// Creates the native viewport in the host window (and the bitmap viewport in bitmap mode)
		/// with the decorator that raises DrawVPHostDecoration.
		/// </summary>
		private unsafe void InitViewPort()
		{
			m_viewPort = Module1.elementPreviewViewport_new(m_hostWindowHwnd, m_rootModel);
			if (m_options.IsBitMapMode)
			{
				m_bitmapVp = Module1.bitmapViewport_new(m_rootModel, (int)m_defaultRectangle.Width, (int)m_defaultRectangle.Height);
			}
			// The decorator is attached to whichever viewport GetViewPort picks, so in bitmap mode
			// it decorates the bitmap viewport.
			m_decorator = Module1.previewDecorator_new(GetViewPort());
			// This pushes a render mode that was set before the window existed, since
			// ApplyRenderMode keeps the mode even when no viewport was there to take it.
			ApplyRenderMode(m_options.RenderMode);
		}

		/// <summary>
		/// Frames the agenda's elements (or the whole model) in the current rotation. Zero is success.
		/// </summary>
		public unsafe int SetUpViewInfo()
		{
			QvViewport* viewPort = GetViewPort();
			if (null == viewPort || null == m_rootModel)
			{
				return (int)BentleyStatus.ERROR;
			}
			int status = Module1.previewViewport_setUpViewInfo(viewPort, m_rootModel, GetNativeAgenda(), (int)m_options.RotationMode, m_options.IncludeTransients);
			// The fit event fires only when framing succeeded, and it carries empty arguments.
			if (0 == status)
			{
				raise_OnFitViewEPHost(new FitViewEventArgs(null, null));
			}
			return status;
		}

		/// <summary>
		/// Draws the agenda's elements (or the model) into the viewport, then the decorations.
		/// </summary>
		public unsafe void DrawContentInViewPort(QvViewport* viewPort, DrawPurpose purpose)
		{
			if (null == viewPort)
			{
				// With no viewport there is no draw and no decoration event.
				return;
			}
			Module1.previewViewport_draw(viewPort, m_rootModel, GetNativeAgenda(), purpose);
			raise_DrawVPHostDecoration(null);
		}

		/// <summary>
		/// The host's native agenda behind the elements to show; null shows the whole model.
		/// </summary>
		private unsafe ElementAgenda* GetNativeAgenda()
		{
			return null == m_agenda ? null : (ElementAgenda*)m_agenda.GetElementAgendaP();
		}

		public unsafe int ApplyRenderMode(RenderMode renderMode)
		{
			// The mode is stored first so that, with no viewport yet, it still waits in the
			// options for InitViewPort.
			m_options.RenderMode = renderMode;
			QvViewport* viewPort = GetViewPort();
			if (null == viewPort)
			{
				return (int)BentleyStatus.ERROR;
			}
			int status = Module1.previewViewport_setRenderMode(viewPort, renderMode);
			if (0 == status)
			{
				DrawContentInViewPort(viewPort, DrawPurpose.Update);
			}
			return status;
		}

		/// <summary>
		/// Zooms about the center, a boxed DPoint3d (the view center when null).
		/// </summary>
		public unsafe void ZoomView(double zoomFactor, System.ValueType center)
		{
			QvViewport* viewPort = GetViewPort();
			_dPoint3d zoomCenter = default(_dPoint3d);
			if (null != center)
			{
				// The center must box a DPoint3d; any other boxed type throws InvalidCastException
				// here.
				var point = (Bentley.GeometryNET.DPoint3d)center;
				zoomCenter.x = point.X;
				zoomCenter.y = point.Y;
				zoomCenter.z = point.Z;
			}
			// zoomCenter lives on this stack frame, so the pointer is valid only during the call.
			// A null pointer means the view center.
			if (null != viewPort && 0 == Module1.previewViewport_zoom(viewPort, zoomFactor, null == center ? null : &zoomCenter))
			{
				DrawContentInViewPort(viewPort, DrawPurpose.Update);
			}
		}

		public unsafe void PanView(double deltaX, double deltaY)
		{
			QvViewport* viewPort = GetViewPort();
			if (null != viewPort && 0 == Module1.previewViewport_pan(viewPort, deltaX, deltaY))
			{
				DrawContentInViewPort(viewPort, DrawPurpose.Update);
			}
		}

		/// <summary>
		/// A snapshot of the window's pixels, as drawn by DrawContentInViewPort.
		/// </summary>
		public unsafe System.Windows.Media.Imaging.BitmapSource GetImage()
		{
			if (null == m_hostWindowHwnd)
			{
				return null;
			}
			IntPtr bitmap = Module1.previewViewport_getBitmap(GetViewPort());
			if (IntPtr.Zero == bitmap)
			{
				return null;
			}
			try
			{
				return System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(bitmap, IntPtr.Zero, System.Windows.Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
			}
			finally
			{
				// The bitmap handle is freed here, also when the conversion throws.
				Module1.DeleteObject(bitmap);
			}
		}

		private unsafe void ReleaseResources()
		{
			// The decorator is deleted first, because it was made on one of the viewports.
			if (null != m_decorator)
			{
				Module1.previewDecorator_delete(m_decorator);
			}
			if (null != m_bitmapVp)
			{
				Module1.previewViewport_delete((QvViewport*)m_bitmapVp);
			}
			if (null != m_viewPort)
			{
				Module1.previewViewport_delete((QvViewport*)m_viewPort);
			}
			// The pointers are nulled so a second call or a later draw sees no viewport instead of
			// a freed one.
			m_viewPort = null;
			m_bitmapVp = null;
			m_decorator = null;
		}

		#endregion

		#region Miscellaneous

		protected override void Dispose(bool disposing)
		{
			// Native viewports are released only on an explicit dispose; the finalizer path leaves
			// them alone.
			if (disposing)
			{
				try
				{
					ReleaseResources();
				}
				finally
				{
					// The base dispose runs even if a native delete throws.
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}

		public delegate void DrawViewPortHostDecoration(Bentley.DgnPlatformNET.Viewport vp);
		public delegate void FitViewEPHostHandler(FitViewEventArgs args);
		/// <summary>
		/// Occurs when decorations are drawn in the viewport.
		/// </summary>
		public event DrawViewPortHostDecoration DrawVPHostDecoration;

		/// <summary>
		/// Sends an DrawDecoration event to all event handler functions that have been registered
		/// with this event via the meta-operation +=
		/// </summary>
		/// <param name="sender">The viewport being decorated.</param>
		protected void raise_DrawVPHostDecoration(Bentley.DgnPlatformNET.Viewport sender)
		{
			var handler = this.DrawVPHostDecoration;
			if (null != handler)
			{
				handler(sender);
			}
		}

		/// <summary>
		/// Occurs when the view is fitted to its contents.
		/// </summary>
		public event FitViewEPHostHandler OnFitViewEPHost;

		/// <summary>
		/// Sends an OnFitViewEPHost event to all event handler functions that have been registered
		/// with this event via the meta-operation +=
		/// </summary>
		/// <param name="args">A FitViewEventArgs that contains the event data.</param>
		protected void raise_OnFitViewEPHost(FitViewEventArgs args)
		{
			var handler = this.OnFitViewEPHost;
			if (null != handler)
			{
				handler(args);
			}
		}

		#endregion
	}

}
