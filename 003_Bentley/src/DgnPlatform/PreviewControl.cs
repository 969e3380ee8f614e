namespace Bentley.DgnPlatform
{
	using System;
	using System.Runtime.InteropServices;
	using System.Windows.Controls;
	using Bentley.DgnPlatformNET;

	/// <summary>
	/// A custom control that represents a GraphicalPreview.
	/// </summary>
	public partial class PreviewControl : ContentControl
	{
		public delegate void DecorationHandler(Bentley.DgnPlatformNET.Viewport vp);

		public delegate void FitViewHandler(object sender, FitViewEventArgs args);

		// Summary:
		//     Occurs when the user clicks a pointing device button, presses a pointing device
		//     button, completes a drag operation, or presses a keypad or keyboard button while
		//     the current instance has active input focus.
		public delegate void OnDataButtonHandler(object sender, PreviewControlDataButtonEventArgs args);

		// Summary:
		//     Occurs when the current RenderMode is changed
		public delegate void OnDisplayModeChangedHandler(object sender, System.Enum args);

		// Summary:
		//     Occurs when the view is panned
		public delegate void PanHandler(object sender, PreviewControlPanEventArgs args);

		// Summary:
		//     Occurs when the user zooms while the current instance has active input focus.
		public delegate void ZoomHandler(object sender, PreviewControlZoomEventArgs args);

		private void ZoomInClicked(object sender, System.Windows.RoutedEventArgs args)
		{
			// Zooming turns pan mode off first, so a half-started pan does not continue
			// afterwards.
			DeActivatePanTool();
			Zoom(1, null);
		}

		private void ZoomOutClicked(object sender, System.Windows.RoutedEventArgs args)
		{
			DeActivatePanTool();
			Zoom(-1, null);
		}

		private void FitClicked(object sender, System.Windows.RoutedEventArgs args)
		{
			FitToView();
		}

		private void PanClicked(object sender, System.Windows.RoutedEventArgs args)
		{
			// The button toggles the tool. Deactivating also drops a pan that was already started.
			if (IsPanToolActive())
			{
				DeActivatePanTool();
			}
			else
			{
				ActivatePanTool();
			}
		}

		private Bentley.UI.Vendor.Wpf.DisplayMode SelectedDisplayMode
		{
			get
			{
				return this.m_basePreviewControl.SelectedDisplayMode;
			}
			set
			{
				this.m_basePreviewControl.SelectedDisplayMode = value;
			}
		}

		private Bentley.UI.Vendor.Wpf.Rotation SelectedRotation
		{
			get
			{
				return this.m_basePreviewControl.SelectedRotation;
			}
			set
			{
				this.m_basePreviewControl.SelectedRotation = value;
			}
		}

		private static unsafe System.Windows.Media.Imaging.BitmapSource GetPreviewImage(DgnModel* rootModel, Bentley.DgnPlatformNET.ElementAgenda elementAgenda, System.Runtime.InteropServices.HandleRef parent, System.Windows.Rect rect, bool includeTransient)
		{
			// Disposing the temporary host at the end of this block releases its native viewports.
			using (var ep = new ElementPreviewHost(rootModel, rect))
			{
				ep.SetElementAgenda(elementAgenda);
				HandleRef windowedHandle = ep.BuildPreviewWindow(parent);

				int status = ep.SetUpViewInfo();

				if (0 != status)
				{
					return null;
				}

				ep.DrawPreviewContent();
				System.Windows.Media.Imaging.BitmapSource image = ep.GetImage();
				ep.DestroyPreviewWindow(windowedHandle);
				return image;
			}
		}

		private unsafe System.Windows.Interop.HwndHost CreateHost(DgnModel* rootModel)
		{
			// The host starts with an empty default rectangle. OnViewportAfterSizeChanged resizes
			// the viewport once layout gives the window a size.
			System.Windows.Rect rect = new System.Windows.Rect(0, 0, 0, 0);
			// A host is made once per control. Later calls return it and keep the model that was
			// passed first.
			if (null != this.m_vpHost)
			{
				return this.m_vpHost;
			}
			this.m_vpHost = new ElementPreviewHost(rootModel, rect);
			m_vpHost.AfterSizeChanged += new System.EventHandler(this.OnViewportAfterSizeChanged);
			m_vpHost.ViewportMouseWheel += new Bentley.DgnPlatform.TextEditor.ViewportHostMouseWheelEventHandler(this.OnViewportMouseWheel);
			m_vpHost.ViewportMouseClick += new Bentley.DgnPlatform.TextEditor.ViewportHostMouseEventHandler(this.OnViewportMouseClick);
			m_vpHost.ViewportMouseMove += new Bentley.DgnPlatform.TextEditor.ViewportHostMouseEventHandler(this.OnViewportMouseMove);
			m_vpHost.ViewportMouseDoubleClick += new Bentley.DgnPlatform.TextEditor.ViewportHostMouseEventHandler(this.OnViewportDoubleClick);
			m_vpHost.ViewportMouseMiddleButtonPress += new Bentley.DgnPlatform.TextEditor.ViewportHostMouseEventHandler(this.OnViewportMiddleButton);

			m_vpHost.DrawVPHostDecoration += new ElementPreviewHost.DrawViewPortHostDecoration(DrawPreviewControlDecoration);
			m_vpHost.OnFitViewEPHost += new ElementPreviewHost.FitViewEPHostHandler(FitViewListener);
			return this.m_vpHost;
		}

		private void DrawPreviewControlDecoration(Bentley.DgnPlatformNET.Viewport vp)
		{
			raise_DrawDecoration(vp);
		}

		private void FitViewListener(FitViewEventArgs args)
		{
			raise_OnFitView(this, args);
		}

		protected virtual void OnViewportAfterSizeChanged(object sender, System.EventArgs args)
		{
			m_vpHost.UpdateViewPortOnSizeChange();
		}

		protected virtual void OnViewportMouseWheel(object sender, Bentley.DgnPlatform.TextEditor.ViewportHostMouseWheelEventArgs args)
		{
			if (this.PreviewControlOptions.IsZoomAllowed)
			{
				int delta = args.GetDelta();
				Zoom(delta, null);
				// The wheel event is marked handled only when zoom is allowed; otherwise it passes
				// on.
				args.SetWasHandled(true);
			}
		}

		protected virtual void OnViewportDoubleClick(object sender, Bentley.DgnPlatform.TextEditor.ViewportHostMouseEventArgs args)
		{
			if (this.PreviewControlOptions.IsFitAllowed &&
				Bentley.DgnPlatform.TextEditor.ViewportHostMouseButton.Left == args.GetButton())
			{
				FitToView();
				args.SetWasHandled(true);
			}
		}

		protected virtual void OnViewportMiddleButton(object sender, Bentley.DgnPlatform.TextEditor.ViewportHostMouseEventArgs args)
		{
			if (this.PreviewControlOptions.IsPanAllowed)
			{
				// A middle press walks through three states: off becomes active and started,
				// active but not started becomes started, and active and started becomes off. A
				// release only moves the recorded point.
				if (System.Windows.Input.MouseButtonState.Pressed == args.GetButtonState())
				{
					// Start Pan Mode
					if (!m_vpHost.IsPanToolActive())
					{
						m_vpHost.ActivatePanTool();
						m_vpHost.SetPanStarted(true);
					}
					// Go to first Point on Pan Mode
					else if (m_vpHost.IsPanToolActive() && (!m_vpHost.GetPanStarted()))
					{
						m_vpHost.SetPanStarted(true);
					}
					// Exit Pan Mode
					else if (m_vpHost.IsPanToolActive() && m_vpHost.GetPanStarted())
					{
						m_vpHost.DeActivatePanTool();
					}
				}

				System.Windows.Point point = new System.Windows.Point(args.GetXCoordinate(), args.GetYCoordinate());
				// The point is recorded on press and release alike, so the next pan offset starts
				// from the latest middle-button event.
				m_lastClickedPosition = point;
				args.SetWasHandled(true);
			}
		}

		public unsafe PreviewControl(DgnModel* dgnModel, PreviewControlOptions options) : base()
		{
			this.m_basePreviewControl = new Bentley.UI.Vendor.Wpf.PreviewControlBase();
			m_basePreviewControl.ZoomInClicked += new System.Windows.RoutedEventHandler(this.ZoomInClicked);
			m_basePreviewControl.ZoomOutClicked += new System.Windows.RoutedEventHandler(this.ZoomOutClicked);
			m_basePreviewControl.FitClicked += new System.Windows.RoutedEventHandler(this.FitClicked);
			m_basePreviewControl.PanClicked += new System.Windows.RoutedEventHandler(this.PanClicked);
			m_basePreviewControl.RotationChanged += new System.Windows.RoutedEventHandler(this.RotationModeChanged);
			m_basePreviewControl.DisplayModeChanged += new System.Windows.RoutedEventHandler(this.DisplayStyleChanged);

			// The host must exist before options are applied, because the options setter forwards
			// everything to it.
			this.m_basePreviewControl.HwndHost = (System.Windows.FrameworkElement)CreateHost(dgnModel);
			// Without options the host keeps its defaults. The host window is not built yet at
			// this point, so the rotation finds no viewport. The render mode waits in the options
			// until the viewport is made.
			if (null != options)
			{
				this.PreviewControlOptions = options;
			}
			this.Content = this.m_basePreviewControl;
		}

		public unsafe PreviewControl(DgnModel* dgnModel) : base()
		{
			this.m_basePreviewControl = new Bentley.UI.Vendor.Wpf.PreviewControlBase();
			m_basePreviewControl.ZoomInClicked += new System.Windows.RoutedEventHandler(this.ZoomInClicked);
			m_basePreviewControl.ZoomOutClicked += new System.Windows.RoutedEventHandler(this.ZoomOutClicked);
			m_basePreviewControl.FitClicked += new System.Windows.RoutedEventHandler(this.FitClicked);
			m_basePreviewControl.PanClicked += new System.Windows.RoutedEventHandler(this.PanClicked);
			m_basePreviewControl.RotationChanged += new System.Windows.RoutedEventHandler(this.RotationModeChanged);
			m_basePreviewControl.DisplayModeChanged += new System.Windows.RoutedEventHandler(this.DisplayStyleChanged);

			this.m_basePreviewControl.HwndHost = (System.Windows.FrameworkElement)CreateHost(dgnModel);
			this.Content = this.m_basePreviewControl;
		}

		/// <summary>
		/// Change the model being displayed in the PreviewControl
		/// </summary>
		public unsafe bool SetDgnModel(Bentley.DgnPlatformNET.DgnModel dgnModel)
		{
			return SetDgnModel((DgnModel*)dgnModel.GetDgnModelP());
		}

		/// <summary>
		/// Shows the selected graphical element in the PreviewControl.
		/// </summary>
		public void ShowPreview(Bentley.DgnPlatformNET.ElementAgenda agenda)
		{
			if (null != agenda)
			{
				// Only the first element decides this. A 2D model hides the rotation tool, and
				// nothing here shows it again.
				if (!agenda.IsEmpty && null != agenda.GetFirst().DgnModel && ((Bentley.DgnPlatformNET.DgnModelRef)agenda.GetFirst().DgnModel).Is3d == false)
				{
					m_basePreviewControl.IsRotationToolVisible = false;
				}

				m_vpHost.SetElementAgenda(agenda);
				// The fit status is not checked; the content is drawn either way.
				m_vpHost.SetUpViewInfo();
				m_vpHost.DrawPreviewContent();
			}
		}

		/// Property wrapper to get and set PreviewControlOptions.
		public PreviewControlOptions PreviewControlOptions
		{
			get
			{
				return m_vpHost.GetOptions();
			}
			set
			{
				// The caller's options object itself is kept, so later changes the caller makes to
				// it reach the host.
				m_vpHost.SetOptions(value);

				// Rotate and SetRenderMode also move the toolbar selections to match the new
				// options.
				Rotate(value.RotationMode);
				SetRenderMode(value.RenderMode);

				#region for only WPF preview control...

				this.m_basePreviewControl.IsViewToolsVisible = value.IsViewingToolsVisible;
				this.m_basePreviewControl.IsZoomToolsVisible = value.IsZoomToolsVisible;
				this.m_basePreviewControl.IsFitToolVisible = value.IsFitToolVisible;
				this.m_basePreviewControl.IsPanToolVisible = value.IsPanToolVisible;
				this.m_basePreviewControl.IsRotationToolVisible = value.IsRotationToolVisible;
				this.m_basePreviewControl.IsDisplayModeToolVisible = value.IsRenderModeToolVisible;
				#endregion
			}

		}

		/// <summary>
		/// Zooms in or out depending on the sign of the delta.
		/// </summary>
		public unsafe void Zoom(int delta, System.ValueType center)
		{
			// The first settings value is read as a double. Ratios below 1 are raised to 1, so a
			// positive step never zooms out.
			double zoomAmount = *(double*)GetMouseWheelSettings();
			if (zoomAmount < 1)
			{
				zoomAmount = 1;
			}

			// Only the sign of delta counts. With a ratio of 1.25, a wheel delta of 120 or 240 and
			// the Zoom In button (delta 1) all give 0.8, while wheel back and Zoom Out give 1.25.
			if (delta > 0)
			{
				zoomAmount = 1 / zoomAmount;
			}
			Zoom(zoomAmount, delta, center);
		}

		// Summary:
		//     Activates pan mode allowing pan operations with primary pointing device button.
		public void ActivatePanTool()
		{
			m_vpHost.ActivatePanTool();
		}

		// Summary:
		//     Deactivates pan operations allowing to make more choices in interaction mode.
		public void DeActivatePanTool()
		{
			m_vpHost.DeActivatePanTool();
		}

		// Summary:
		//     Query pan tool status regarding its current activation state.
		//
		// Returns:
		//     true enable pan mode interaction, false pan disable.
		public bool IsPanToolActive()
		{
			return m_vpHost.IsPanToolActive();
		}

		// Fit the current Viewport to its Model contents.
		public void FitToView()
		{
			m_vpHost.FitToView();
		}

		/// <summary>
		/// Modifies the current Viewport Rotation Mode.
		/// </summary>
		/// <param name="rotationtype">The new mode to Rotate.</param>
		public void Rotate(RotationMode rotationtype)
		{
			if (RotationMode.Left == rotationtype)
			{
				SelectedRotation = Bentley.UI.Vendor.Wpf.Rotation.Left;
			}
			else if (RotationMode.Right == rotationtype)
			{
				SelectedRotation = Bentley.UI.Vendor.Wpf.Rotation.Right;
			}
			else if (RotationMode.Front == rotationtype)
			{
				SelectedRotation = Bentley.UI.Vendor.Wpf.Rotation.Front;
			}
			else if (RotationMode.Back == rotationtype)
			{
				SelectedRotation = Bentley.UI.Vendor.Wpf.Rotation.Back;
			}
			else if (RotationMode.Top == rotationtype)
			{
				SelectedRotation = Bentley.UI.Vendor.Wpf.Rotation.Top;
			}
			else if (RotationMode.Bottom == rotationtype)
			{
				SelectedRotation = Bentley.UI.Vendor.Wpf.Rotation.Bottom;
			}
			else if (RotationMode.Isometric == rotationtype)
			{
				SelectedRotation = Bentley.UI.Vendor.Wpf.Rotation.Isometric;
			}
			else if (RotationMode.RightIsometric == rotationtype)
			{
				SelectedRotation = Bentley.UI.Vendor.Wpf.Rotation.RightIsometric;
			}
			// Values outside the eight listed leave the toolbar selection unchanged but still
			// reach the host.
			m_vpHost.RotateView(rotationtype);
		}

		/// <summary>
		/// Modifies the current Viewport Rotation Mode.
		/// </summary>
		/// <param name="rotationType">The Standard view to Rotate.</param>
		public void Rotate(StandardView rotationType)
		{
			switch (rotationType)
			{
				case StandardView.Left:
					SelectedRotation = Bentley.UI.Vendor.Wpf.Rotation.Left;
					break;

				case StandardView.Right:
					SelectedRotation = Bentley.UI.Vendor.Wpf.Rotation.Right;
					break;

				case StandardView.Front:
					SelectedRotation = Bentley.UI.Vendor.Wpf.Rotation.Front;
					break;

				case StandardView.Back:
					SelectedRotation = Bentley.UI.Vendor.Wpf.Rotation.Back;
					break;

				case StandardView.Top:
					SelectedRotation = Bentley.UI.Vendor.Wpf.Rotation.Top;
					break;

				case StandardView.Bottom:
					SelectedRotation = Bentley.UI.Vendor.Wpf.Rotation.Bottom;
					break;

				case StandardView.Iso:
					SelectedRotation = Bentley.UI.Vendor.Wpf.Rotation.Isometric;
					break;

				case StandardView.RightIso:
					SelectedRotation = Bentley.UI.Vendor.Wpf.Rotation.RightIsometric;
					break;

				default:
					break;
			}

			RotationMode rotationMode;
			switch (rotationType)
			{
				case StandardView.Left:
					rotationMode = RotationMode.Left;
					break;

				case StandardView.Right:
					rotationMode = RotationMode.Right;
					break;

				case StandardView.Front:
					rotationMode = RotationMode.Front;
					break;

				case StandardView.Back:
					rotationMode = RotationMode.Back;
					break;

				case StandardView.Top:
					rotationMode = RotationMode.Top;
					break;

				case StandardView.Bottom:
					rotationMode = RotationMode.Bottom;
					break;

				case StandardView.Iso:
					rotationMode = RotationMode.Isometric;
					break;

				case StandardView.RightIso:
					rotationMode = RotationMode.RightIsometric;
					break;

				default:
					rotationMode = RotationMode.Top;
					break;
			}
			// StandardView values not listed fall back to Top for the options and the host, while
			// the toolbar rotation is left as it was.
			this.PreviewControlOptions.RotationMode = rotationMode;

			switch (rotationType)
			{
				case StandardView.Left:
					m_vpHost.SetRotationType(RotationMode.Left);
					break;

				case StandardView.Right:
					m_vpHost.SetRotationType(RotationMode.Right);
					break;

				case StandardView.Front:
					m_vpHost.SetRotationType(RotationMode.Front);
					break;

				case StandardView.Back:
					m_vpHost.SetRotationType(RotationMode.Back);
					break;

				case StandardView.Top:
					m_vpHost.SetRotationType(RotationMode.Top);
					break;

				case StandardView.Bottom:
					m_vpHost.SetRotationType(RotationMode.Bottom);
					break;

				case StandardView.Iso:
					m_vpHost.SetRotationType(RotationMode.Isometric);
					break;

				case StandardView.RightIso:
					m_vpHost.SetRotationType(RotationMode.RightIsometric);
					break;

				default:
					m_vpHost.SetRotationType(RotationMode.Top);
					break;
			}

			// RotateView refits and redraws using the rotation just stored.
			m_vpHost.RotateView(m_vpHost.GetRotationType());
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Sets the render mode.
		/// </summary>
		/// <param name="renderMode">The render mode.</param>
		public int SetRenderMode(RenderMode renderMode)
		{
			switch (renderMode)
			{
				case RenderMode.WireFrame:
					this.PreviewControlOptions.RenderMode = RenderMode.WireFrame;
					SelectedDisplayMode = Bentley.UI.Vendor.Wpf.DisplayMode.Wiremesh;
					break;

				case RenderMode.Solid:
					this.PreviewControlOptions.RenderMode = RenderMode.Solid;
					SelectedDisplayMode = Bentley.UI.Vendor.Wpf.DisplayMode.Solidfill;
					break;

				case RenderMode.VisibleEdge:
					this.PreviewControlOptions.RenderMode = RenderMode.VisibleEdge;
					SelectedDisplayMode = Bentley.UI.Vendor.Wpf.DisplayMode.Shaded;
					break;

				case RenderMode.FilledVisibleEdge:
					this.PreviewControlOptions.RenderMode = RenderMode.FilledVisibleEdge;
					SelectedDisplayMode = Bentley.UI.Vendor.Wpf.DisplayMode.Shadedwithedges;
					break;
			}
			// A mode not listed leaves the toolbar alone, yet ApplyRenderMode still records it in
			// the options.
			return m_vpHost.ApplyRenderMode(renderMode);
		}

		// Summary:
		//     Invalidate and use this PreviewControl certain parameters changed.
		public unsafe void Refresh()
		{
			// This redraws with the current framing; nothing is refitted.
			m_vpHost.DrawContentInViewPort(m_vpHost.GetViewPort(), DrawPurpose.Update);
		}

		/// <summary>
		/// Occurs when the user clicks a pointing device button, presses a pointing device
		/// button, completes a drag operation, or presses a keypad or keyboard button while
		/// the current instance has active input focus.
		/// </summary>
		public event OnDataButtonHandler OnDataButton;

		/// <summary>
		/// Sends an OnDataButton event to all event handler functions that have been registered
		/// with this event via the meta-operation +=
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="args">An PreviewControlDataButtonEventArgs that contains the event data.</param>
		protected void raise_OnDataButton(object sender, PreviewControlDataButtonEventArgs args)
		{
			// Copying to a local means a handler removed between the check and the call cannot
			// leave a null delegate to invoke.
			var handler = this.OnDataButton;
			if (null != handler)
			{
				handler(sender, args);
			}
		}

		/// <summary>
		/// Occurs when decorations are drawn in the preview viewport.
		/// </summary>
		public event DecorationHandler DrawDecoration;

		/// <summary>
		/// Sends a DrawDecoration event to all event handler functions that have been registered
		/// with this event via the meta-operation +=
		/// </summary>
		/// <param name="sender">The viewport being decorated.</param>
		protected void raise_DrawDecoration(Bentley.DgnPlatformNET.Viewport sender)
		{
			var handler = this.DrawDecoration;
			if (null != handler)
			{
				handler(sender);
			}
		}

		/// <summary>
		/// Occurs when the view is fitted to its contents.
		/// </summary>
		public event FitViewHandler OnFitView;

		/// <summary>
		/// Sends an OnFitView event to all event handler functions that have been registered
		/// with this event via the meta-operation +=
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="args">A FitViewEventArgs that contains the event data.</param>
		protected void raise_OnFitView(object sender, FitViewEventArgs args)
		{
			var handler = this.OnFitView;
			if (null != handler)
			{
				handler(sender, args);
			}
		}

		/// <summary>
		/// Occurs when the user zooms while the current instance has active input focus.
		/// </summary>
		public event ZoomHandler OnZoom;

		/// <summary>
		/// Sends an OnZoom event to all event handler functions that have been registered
		/// with this event via the meta-operation +=
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="args">An PreviewControlZoomEventArgs that contains the event data.</param>
		protected void raise_OnZoom(object sender, PreviewControlZoomEventArgs args)
		{
			var handler = this.OnZoom;
			if (null != handler)
			{
				handler(sender, args);
			}
		}

		/// <summary>
		/// Occurs when the view is panned
		/// </summary>
		public event PanHandler OnPan;

		/// <summary>
		/// Sends an OnPan event to all event handler functions that have been registered
		/// with this event via the meta-operation +=
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="args">An PreviewControlPanEventArgs that contains the event data.</param>
		protected void raise_OnPan(object sender, PreviewControlPanEventArgs args)
		{
			var handler = this.OnPan;
			if (null != handler)
			{
				handler(sender, args);
			}
		}

		/// <summary>
		/// Occurs when the display mode is changed
		/// </summary>
		public event OnDisplayModeChangedHandler OnDisplayModeChanged;

		/// <summary>
		/// Sends an OnDisplayModeChanged event to all event handler functions that have been registered
		/// with this event via the meta-operation +=
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="args">The new display mode.</param>
		protected void raise_OnDisplayModeChanged(object sender, System.Enum args)
		{
			var handler = this.OnDisplayModeChanged;
			if (null != handler)
			{
				handler(sender, args);
			}
		}

		/// <summary>
		/// Change the model being displayed in the PreviewControl
		/// </summary>
		public unsafe bool SetDgnModel(DgnModel* dgnModel)
		{
			// A null model is refused, and the current model is kept.
			if (null == dgnModel)
			{
				return false;
			}
			m_vpHost.SetRootModel(dgnModel);
			// This refits without drawing, and returns true only when the fit succeeded.
			return 0 == m_vpHost.SetUpViewInfo();
		}

		/// <summary>
		/// Zooms about the center (or the view center when null) by the factor, which the host's
		/// mouse wheel settings gave for the wheel delta.
		/// </summary>
		public unsafe void Zoom(double zoomFactor, int delta, System.ValueType center)
		{
			// A zero delta neither zooms nor raises OnZoom.
			if (0 == delta)
			{
				return;
			}
			m_vpHost.ZoomView(zoomFactor, center);
			raise_OnZoom(this, new PreviewControlZoomEventArgs(zoomFactor, center));
		}

		/// <summary>
		/// The host's mouse wheel settings; the first value is the zoom ratio of one wheel step.
		/// </summary>
		private static unsafe void* GetMouseWheelSettings()
		{
			return Module1.mouseWheel_getSettings();
		}

		/// <summary>
		/// A left click is a data point, unless it ends a pan.
		/// </summary>
		protected virtual void OnViewportMouseClick(object sender, Bentley.DgnPlatform.TextEditor.ViewportHostMouseEventArgs args)
		{
			if (Bentley.DgnPlatform.TextEditor.ViewportHostMouseButton.Left != args.GetButton())
			{
				return;
			}
			System.Windows.Point point = new System.Windows.Point(args.GetXCoordinate(), args.GetYCoordinate());
			if (m_vpHost.IsPanToolActive())
			{
				// Pan clicks alternate: one click sets the start point, and the next pans to the
				// pointer and ends the drag. The tool stays active.
				if (m_vpHost.GetPanStarted())
				{
					PanTo(point);
				}
				m_vpHost.SetPanStarted(!m_vpHost.GetPanStarted());
			}
			else
			{
				raise_OnDataButton(this, new PreviewControlDataButtonEventArgs(point, null));
			}
			// Every left click is recorded, so the next pan offset is measured from here.
			m_lastClickedPosition = point;
			args.SetWasHandled(true);
		}

		/// <summary>
		/// While a pan is under way, the view follows the pointer.
		/// </summary>
		protected virtual void OnViewportMouseMove(object sender, Bentley.DgnPlatform.TextEditor.ViewportHostMouseEventArgs args)
		{
			if (m_vpHost.IsPanToolActive() && m_vpHost.GetPanStarted())
			{
				PanTo(new System.Windows.Point(args.GetXCoordinate(), args.GetYCoordinate()));
				args.SetWasHandled(true);
			}
		}

		private void PanTo(System.Windows.Point point)
		{
			// The offset is in window coordinates, measured from the last recorded point. For
			// example, a last point of (100, 50) and a pointer at (110, 45) give (10, -5).
			var offset = new Bentley.GeometryNET.DPoint2d(point.X - m_lastClickedPosition.X, point.Y - m_lastClickedPosition.Y);
			// The point is updated before panning, so each move pans by the step since the
			// previous event, not since the pan began.
			m_lastClickedPosition = point;
			m_vpHost.PanView(offset.X, offset.Y);
			raise_OnPan(this, new PreviewControlPanEventArgs(offset));
		}

		private void RotationModeChanged(object sender, System.Windows.RoutedEventArgs args)
		{
			// A selection not listed does nothing.
			switch (SelectedRotation)
			{
				case Bentley.UI.Vendor.Wpf.Rotation.Top:            Rotate(RotationMode.Top); break;
				case Bentley.UI.Vendor.Wpf.Rotation.Bottom:         Rotate(RotationMode.Bottom); break;
				case Bentley.UI.Vendor.Wpf.Rotation.Left:           Rotate(RotationMode.Left); break;
				case Bentley.UI.Vendor.Wpf.Rotation.Right:          Rotate(RotationMode.Right); break;
				case Bentley.UI.Vendor.Wpf.Rotation.Front:          Rotate(RotationMode.Front); break;
				case Bentley.UI.Vendor.Wpf.Rotation.Back:           Rotate(RotationMode.Back); break;
				case Bentley.UI.Vendor.Wpf.Rotation.Isometric:      Rotate(RotationMode.Isometric); break;
				case Bentley.UI.Vendor.Wpf.Rotation.RightIsometric: Rotate(RotationMode.RightIsometric); break;
			}
		}

		private void DisplayStyleChanged(object sender, System.Windows.RoutedEventArgs args)
		{
			RenderMode renderMode;
			switch (SelectedDisplayMode)
			{
				case Bentley.UI.Vendor.Wpf.DisplayMode.Solidfill:       renderMode = RenderMode.Solid; break;
				case Bentley.UI.Vendor.Wpf.DisplayMode.Shaded:          renderMode = RenderMode.VisibleEdge; break;
				case Bentley.UI.Vendor.Wpf.DisplayMode.Shadedwithedges: renderMode = RenderMode.FilledVisibleEdge; break;
				// Any display mode not listed falls back to WireFrame.
				default:                                                renderMode = RenderMode.WireFrame; break;
			}
			// The render mode is only reapplied when it changed, which avoids a redraw for the
			// same mode. The event is raised either way.
			if (renderMode != this.PreviewControlOptions.RenderMode)
			{
				SetRenderMode(renderMode);
			}
			raise_OnDisplayModeChanged(this, SelectedDisplayMode);
		}

		private ElementPreviewHost m_vpHost;
		private System.Windows.Point m_lastClickedPosition;
		private Bentley.UI.Vendor.Wpf.PreviewControlBase m_basePreviewControl;
	}

}
