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
				HICON__* panCursor = Module1.LoadCursorW(null, (char*)IdcHand);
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
			m_defaultRectangle = rect;
			m_panToolActive = false;
			m_panStarted = false;
			m_decorator = null;
			m_options = new PreviewControlOptions();
		}

		#endregion

		// New() End

		#region Miscellaneous

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					ReleaseResources();
				}
				finally
				{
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
		/// <param name="value0">The viewport being decorated.</param>
		protected void raise_DrawVPHostDecoration(Bentley.DgnPlatformNET.Viewport value0)
		{
			var handler = this.DrawVPHostDecoration;
			if (null != handler)
			{
				handler(value0);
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
