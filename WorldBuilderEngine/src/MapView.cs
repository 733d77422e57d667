namespace WorldBuilderEngine
{
	using System;
	using System.Drawing;
	using System.Timers;
	using System.Security.Permissions;
	using System.Windows.Forms;
	using FGXWinformsRendering;

	public unsafe partial class MapView : FGXControl
	{
		public class UnitSelection
		{
			public MapLocation Plot;
			public bool Civilian;
			public uint UnitID;

			public UnitSelection()
			{
			}
		}

		public EventHandler MapChanged;
		public EventHandler RiverPointSelectionChanged;
		public EventHandler SelectedUnitChanged;
		public EventHandler SelectionStyleChanged;
		public EventHandler CameraMoved;
		public EventHandler RenderFilterChanged;
		public EventHandler WorldViewStateChanged;
		public EventHandler PreDraw;

		private struct MapState
		{
			public float Zoom;
			public float X;
			public float Y;

			public MapState(CvStrategicViewVis* pkMapVis)
			{
				this.Zoom = pkMapVis->m_fZoom;
				this.X = pkMapVis->m_fX;
				this.Y = pkMapVis->m_fY;
			}

			public MapState(float fZoom, float fX, float fY)
			{
				this.Zoom = fZoom;
				this.X = fX;
				this.Y = fY;
			}

			public void Enter(CvStrategicViewVis* pkMapVis)
			{
				pkMapVis->m_fZoom = this.Zoom;
				pkMapVis->m_fX = this.X;
				pkMapVis->m_fY = this.Y;
			}
		}

		public MapView()
		{
			m_kDelegateMarshaller = new DelegateMarshaller(1);
			m_pmSelection = new PlotSet(RenderableMap.MaxPlots);
			m_pmFrameTimer = System.Diagnostics.Stopwatch.StartNew();
			m_kWorkingState = new MapState(1.0f, 0.0f, 0.0f);
			m_fWorldViewTransition = 1.0f;

			this.Resize += new EventHandler(this.OnResize);
			this.KeyDown += new KeyEventHandler(this.OnKeyDown);
			this.MouseDown += new MouseEventHandler(this.OnMouseDown);
			this.MouseUp += new MouseEventHandler(this.OnMouseUp);
			this.MouseMove += new MouseEventHandler(this.OnMouseMove);
			this.MouseLeave += new EventHandler(this.OnMouseLeave);
			this.MouseWheel += new MouseEventHandler(this.OnMouseWheel);

			CreateStrategicViewVis();
		}

		/// <summary>
		/// A new vis for the renderer, set up from the view's options and map, with the vertex
		/// callback registered.
		/// </summary>
		private void CreateStrategicViewVis()
		{
			m_pkMapVis = Module1.NewStrategicView();
			m_pkMapVis->m_pkVertexCallback = (PlotVertexCallback*)m_kDelegateMarshaller.Register(new PlotVertexDataCallbacks.DelegateType(this.GetVertexRenderData));
			Module1.SetViewSize(m_pkMapVis, (uint)this.DisplayRectangle.Width, (uint)this.DisplayRectangle.Height);

			this.MapRenderFilter = m_kRenderFilter;
			m_pkMapVis->m_lFlags |= (m_bWorldWrap ? 0x200000 : 0) | (m_bLargeIcons ? 0 : 0x400000) | (m_bShowRiverWidgets ? 0x4000 : 0);
			m_pkMapVis->m_lAreaMode = m_bRenderContinentType ? 1 : 0;
			if (m_pmMap != null)
			{
				Module1.SetMap(m_pkMapVis, m_pmMap.GetUnmanaged());
			}
		}

		/// <summary>
		/// One frame: the frame time into FPS, the world-view transition, PreDraw, then the
		/// selection, team visibility and visibility box handed to the renderer, which draws.
		/// </summary>
		protected override void RenderContent()
		{
			double dSeconds = m_pmFrameTimer.Elapsed.TotalSeconds;
			m_pmFrameTimer.Restart();
			if (dSeconds > 0.0)
			{
				m_fFPS = (float)(1.0 / dSeconds);
			}

			if (m_pkMapVis == null)
			{
				return;
			}

			UpdateWorldViewTransition();

			if (this.PreDraw != null)
			{
				this.PreDraw(this, EventArgs.Empty);
			}

			MapLocation[] akSelection = new MapLocation[m_pmSelection.Size];
			for (int i = 0; i < akSelection.Length; ++i)
			{
				akSelection[i] = m_pmSelection[i];
			}
			fixed (MapLocation* pkSelection = akSelection)
			{
				Module1.SetSelectedPlots(m_pkMapVis, (CvStrategicViewVis.Location*)pkSelection, (uint)akSelection.Length);
			}

			m_pkMapVis->m_uiTeamVisibility = m_uiRenderTeamVisibility;
			m_pkMapVis->m_bVisibilityBox = m_VisibilityBox.HasValue;
			m_pkMapVis->m_kVisibilityBox = m_VisibilityBox.GetValueOrDefault();

			Module1.RenderStrategicView(Engine.sm_pkStrategicViewRenderer, m_pkMapVis);
		}

		public Map Map
		{
			get { return m_pmMap; }
			set
			{
				// try to load the map we were given, but catch any exceptions so we can put up an error to the user
#if !DEBUG
				try
				{
#endif
				m_pmMap = value;
				if (m_pkMapVis != null)
				{
					if (value != null)
					{
						Module1.SetMap(m_pkMapVis, value.GetUnmanaged());
					}
					else
					{
						Module1.SetMap(m_pkMapVis, null);
					}

					if (this.CameraMoved != null)
					{
						this.CameraMoved(this, EventArgs.Empty);
					}

					if (this.MapChanged != null)
					{
						this.MapChanged(this, EventArgs.Empty);
					}
				}

				// reset the camera
				ResetView();

				this.Focus();
#if !DEBUG
				}
				catch (Exception e)
				{
					MessageBox.Show(this, "Error loading " + ((value == null) ? "new map" : value.FileName), e.Message);
					m_pmMap = null;
				}
#endif
			}
		}

		public void Activate()
		{
			if (m_pmMap != null)
			{
				m_pmMap.RefreshTeamColors();
			}
		}

		public void ResetView()
		{
			if (m_pkMapVis == null)
			{
				CreateStrategicViewVis();
			}

			m_fWorldViewTransition = 1.0f;
			CalculateWorldViewMapState();
			m_kWorldViewState.Enter(m_pkMapVis);

			if (!m_bWorldView)
			{
				this.Zoom = m_pkMapVis->m_fZoom;
			}

			if (this.CameraMoved != null)
			{
				this.CameraMoved(this, EventArgs.Empty);
			}
		}

		public bool FixedDisplay
		{
			get { return m_bFixedDisplay; }
			set { m_bFixedDisplay = value; }
		}

		public float FPS
		{
			get { return m_fFPS; }
		}

		public float Zoom
		{
			get { return m_kWorkingState.Zoom; }
			set
			{
				float fZoom;
				if (!(value > 0.0625f))
				{
					fZoom = 0.0625f;
				}
				else if (!(value < 1.0f))
				{
					fZoom = 1.0f;
				}
				else
				{
					fZoom = value;
				}

				m_kWorkingState.Zoom = fZoom;

				if (m_pkMapVis != null && !m_bWorldView)
				{
					m_pkMapVis->m_fZoom = fZoom;

					if (this.CameraMoved != null)
					{
						this.CameraMoved(this, EventArgs.Empty);
					}
				}
			}
		}

		public void CenterCamera(PointF kWorldPosition)
		{
			if (!m_bFixedDisplay && m_pkMapVis != null)
			{
				if (m_bWorldView)
				{
					m_kWorkingState.X = kWorldPosition.X;
					m_kWorkingState.Y = kWorldPosition.Y;
					this.WorldView = false;
				}
				else
				{
					m_pkMapVis->m_fX = kWorldPosition.X;
					m_pkMapVis->m_fY = kWorldPosition.Y;
				}
			}
		}

		public bool WorldView
		{
			get { return m_bWorldView; }
			set
			{
				if (m_bWorldView != value)
				{
					m_bWorldView = value;

					if (this.WorldViewStateChanged != null)
					{
						this.WorldViewStateChanged(this, EventArgs.Empty);
					}

					if (m_fWorldViewTransition == 1.0f)
					{
						if (value)
						{
							CalculateWorldViewMapState();
							if (m_pkMapVis != null)
							{
								m_fWorldViewTransition = 0.0f;
								m_kWorkingState.X = m_pkMapVis->m_fX;
								m_kWorkingState.Y = m_pkMapVis->m_fY;
							}
						}
						else if (m_pkMapVis != null)
						{
							m_fWorldViewTransition = 0.0f;
						}
					}
					else if (m_pkMapVis != null)
					{
						if (value)
						{
							CalculateWorldViewMapState();
						}
						else
						{
							m_fWorldViewTransition = 0.0f;
							m_kWorldViewState = new MapState(m_pkMapVis);
						}
					}
				}
			}
		}

		public bool WorldWrap
		{
			get { return m_bWorldWrap; }
			set
			{
				if (m_bWorldWrap != value)
				{
					m_bWorldWrap = value;
					if (m_pkMapVis != null)
					{
						if (value)
						{
							m_pkMapVis->m_lFlags |= 0x200000;
						}
						else
						{
							m_pkMapVis->m_lFlags &= ~0x200000;
						}
					}
				}
			}
		}

		public bool LargeIcons
		{
			get { return m_bLargeIcons; }
			set
			{
				if (m_bLargeIcons != value)
				{
					m_bLargeIcons = value;
					if (m_pkMapVis != null)
					{
						if (!value)
						{
							m_pkMapVis->m_lFlags |= 0x400000;
						}
						else
						{
							m_pkMapVis->m_lFlags &= ~0x400000;
						}
					}
				}
			}
		}

		public bool RenderContinentType
		{
			get { return m_bRenderContinentType; }
			set
			{
				if (m_bRenderContinentType != value)
				{
					m_bRenderContinentType = value;
					if (m_pkMapVis != null)
					{
						if (value)
						{
							m_pkMapVis->m_lAreaMode = 1;
						}
						else
						{
							m_pkMapVis->m_lAreaMode = 0;
						}
					}
				}
			}
		}

		public uint RenderTeamVisibility
		{
			set { m_uiRenderTeamVisibility = value; }
		}

		public bool LeftMouseButtonDown
		{
			get { return m_bLMouseDown; }
		}

		public bool RightMouseButtonDown
		{
			get { return m_bRMouseDown; }
		}

		public SelectionStyle SelectionStyle
		{
			get { return m_pmSelectionStyle; }
			set
			{
				if (m_pmSelectionStyle != null)
				{
					m_pmSelectionStyle.SetMapView(null);
				}

				m_pmSelection.Clear();
				m_pmSelectionStyle = value;

				if (value != null)
				{
					value.SetMapView(this);
				}

				if (this.SelectionStyleChanged != null)
				{
					this.SelectionStyleChanged(this, EventArgs.Empty);
				}
			}
		}

		public PlotSet Selection
		{
			get { return m_pmSelection; }
		}

		public MapLocation RiverPointSelection
		{
			get { return m_kSelectedRiverPoint; }
			set
			{
				if (m_kSelectedRiverPoint.X != value.X ||
					m_kSelectedRiverPoint.Y != value.Y)
				{
					m_kSelectedRiverPoint = value;
					if (this.RiverPointSelectionChanged != null)
					{
						this.RiverPointSelectionChanged(this, EventArgs.Empty);
					}
				}
			}
		}

		public UnitSelection SelectedUnit
		{
			get { return m_pmSelectedUnit; }
			set
			{
				if (m_pmSelectedUnit != value)
				{
					m_pmSelectedUnit = value;
					if (this.SelectedUnitChanged != null)
					{
						this.SelectedUnitChanged(this, EventArgs.Empty);
					}
				}
			}
		}

		public Point CursorPosition
		{
			get { return m_kCursorPos; }
		}

		public bool AllowClickCameraControls
		{
			get { return m_bClickCameraControls; }
			set { m_bClickCameraControls = value; }
		}

		public MapSize MapSize
		{
			get
			{
				Map pmMap = m_pmMap;
				if (pmMap != null)
				{
					RenderableMap* pkMap = pmMap.GetUnmanaged();
					return new MapSize((uint)pkMap->m_iGridW, (uint)pkMap->m_iGridH);
				}
				else
				{
					return new MapSize(0, 0);
				}
			}
		}

		public MapRenderFilter MapRenderFilter
		{
			get { return m_kRenderFilter; }
			set
			{
				m_kRenderFilter = value;
				if (m_pkMapVis != null)
				{
					if (m_kRenderFilter.RenderGrid)
					{
						m_pkMapVis->m_lFlags |= 0x100000;
					}
					else
					{
						m_pkMapVis->m_lFlags &= ~0x100000;
					}

					if (m_kRenderFilter.RenderContinentBorders)
					{
						m_pkMapVis->m_lFlags |= 2;
					}
					else
					{
						m_pkMapVis->m_lFlags &= ~2;
					}

					if (m_kRenderFilter.RenderRivers)
					{
						m_pkMapVis->m_lFlags |= 4;
					}
					else
					{
						m_pkMapVis->m_lFlags &= ~4;
					}

					if (m_kRenderFilter.RenderMountains)
					{
						m_pkMapVis->m_lFlags |= 8;
					}
					else
					{
						m_pkMapVis->m_lFlags &= ~8;
					}

					if (m_kRenderFilter.RenderFeatures)
					{
						m_pkMapVis->m_lFlags |= 0x10;
					}
					else
					{
						m_pkMapVis->m_lFlags &= ~0x10;
					}

					if (m_kRenderFilter.RenderFeatures)
					{
						m_pkMapVis->m_lFlags |= 0x20;
					}
					else
					{
						m_pkMapVis->m_lFlags &= ~0x20;
					}

					if (m_kRenderFilter.RenderResources)
					{
						m_pkMapVis->m_lFlags |= 0x40;
					}
					else
					{
						m_pkMapVis->m_lFlags &= ~0x40;
					}

					if (m_kRenderFilter.RenderUnits)
					{
						m_pkMapVis->m_lFlags |= 0x100;
					}
					else
					{
						m_pkMapVis->m_lFlags &= ~0x100;
					}

					if (m_kRenderFilter.RenderCities)
					{
						m_pkMapVis->m_lFlags |= 0x800;
					}
					else
					{
						m_pkMapVis->m_lFlags &= ~0x800;
					}

					if (m_kRenderFilter.RenderCities)
					{
						m_pkMapVis->m_lFlags |= 0x1000;
					}
					else
					{
						m_pkMapVis->m_lFlags &= ~0x1000;
					}

					if (m_kRenderFilter.RenderCultureBorders)
					{
						m_pkMapVis->m_lFlags |= 0x80;
					}
					else
					{
						m_pkMapVis->m_lFlags &= ~0x80;
					}

					if (m_kRenderFilter.RenderImprovements)
					{
						m_pkMapVis->m_lFlags |= 0x200;
					}
					else
					{
						m_pkMapVis->m_lFlags &= ~0x200;
					}

					if (m_kRenderFilter.RenderRoutes)
					{
						m_pkMapVis->m_lFlags |= 0x400;
					}
					else
					{
						m_pkMapVis->m_lFlags &= ~0x400;
					}
				}
				if (this.RenderFilterChanged != null)
				{
					this.RenderFilterChanged(this, EventArgs.Empty);
				}
			}
		}

		public RectangleF? VisibilityBox
		{
			get { return m_VisibilityBox; }
			set { m_VisibilityBox = value; }
		}

		internal bool ShowRiverWidgets
		{
			get { return m_bShowRiverWidgets; }
			set
			{
				m_bShowRiverWidgets = value;
				if (m_pkMapVis != null)
				{
					if (value)
					{
						m_pkMapVis->m_lFlags |= 0x4000;
					}
					else
					{
						m_pkMapVis->m_lFlags &= ~0x4000;
					}
				}
			}
		}

		private void DestroyMapVis()
		{
			this.Map = null;
			if (m_pkMapVis != null)
			{
				Module1.DisposeStrategicView(m_pkMapVis);
				if (m_pkMapVis != null)
				{
					Module1.DestructStrategicView(m_pkMapVis);
					Module1.delete(m_pkMapVis);
				}
				m_pkMapVis = null;
			}
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			if (!m_bFixedDisplay)
			{
				CvStrategicViewVis* pkMapVis;
				pkMapVis = m_pkMapVis;
				if (pkMapVis != null && !m_bWorldView)
				{
					float fSpeed;
					fSpeed = 10.0f / pkMapVis->m_fZoom;

					if (keyData == Keys.Left)
					{
						pkMapVis->m_fX -= fSpeed;
						return true;
					}
					else if (keyData == Keys.Right)
					{
						pkMapVis->m_fX += fSpeed;
						return true;
					}
					else if (keyData == Keys.Up)
					{
						pkMapVis->m_fY -= fSpeed;
						return true;
					}
					else if (keyData == Keys.Down)
					{
						pkMapVis->m_fY += fSpeed;
						return true;
					}
				}
			}

			return base.ProcessCmdKey(ref msg, keyData);
		}

		private void OnResize(object pmSender, EventArgs pmEvent)
		{
			if (m_pkMapVis != null)
			{
				Rectangle kDisplay;
				kDisplay = this.DisplayRectangle;
				Module1.SetViewSize(m_pkMapVis, (uint)kDisplay.Width, (uint)this.DisplayRectangle.Height);

				if (m_bWorldView && m_pmMap != null)
				{
					CalculateWorldViewMapState();
					m_kWorldViewState.Enter(m_pkMapVis);
				}
			}
		}

		private void OnKeyDown(object pmSender, KeyEventArgs pmEvent)
		{
			if (!m_bFixedDisplay)
			{
				if (pmEvent.Control && pmEvent.KeyCode == Keys.W)
				{
					this.WorldView = !m_bWorldView;
				}
				else if (m_pkMapVis != null && !m_bWorldView && !pmEvent.Control && !pmEvent.Alt)
				{
					float fSpeed;
					float fZoom;

					fZoom = m_pkMapVis->m_fZoom;
					fSpeed = 10.0f / fZoom;
					if (pmEvent.KeyCode == Keys.A || pmEvent.KeyCode == Keys.NumPad4)
					{
						m_pkMapVis->m_fX -= fSpeed;
					}
					else if (pmEvent.KeyCode == Keys.D || pmEvent.KeyCode == Keys.NumPad6)
					{
						m_pkMapVis->m_fX += fSpeed;
					}
					else if (pmEvent.KeyCode == Keys.W || pmEvent.KeyCode == Keys.NumPad8)
					{
						m_pkMapVis->m_fY -= fSpeed;
					}
					else if (pmEvent.KeyCode == Keys.S || pmEvent.KeyCode == Keys.NumPad2)
					{
						m_pkMapVis->m_fY += fSpeed;
					}
					else if (pmEvent.KeyCode == Keys.NumPad7)
					{
						float fDX;
						float fDY;

						fSpeed = 10.0f / fZoom;
						fDX = (float)(System.Math.Sqrt(fSpeed * fSpeed * 0.5f));
						fDY = fDX;

						m_pkMapVis->m_fX -= fDX;
						m_pkMapVis->m_fY -= fDY;
					}
					else if (pmEvent.KeyCode == Keys.NumPad9)
					{
						float fDX;
						float fDY;

						fSpeed = 10.0f / fZoom;
						fDX = (float)(System.Math.Sqrt(fSpeed * fSpeed * 0.5f));
						fDY = fDX;

						m_pkMapVis->m_fX += fDX;
						m_pkMapVis->m_fY -= fDY;
					}
					else if (pmEvent.KeyCode == Keys.NumPad3)
					{
						float fDX;
						float fDY;

						fSpeed = 10.0f / fZoom;
						fDX = (float)(System.Math.Sqrt(fSpeed * fSpeed * 0.5f));
						fDY = fDX;

						m_pkMapVis->m_fX += fDX;
						m_pkMapVis->m_fY += fDY;
					}
					else if (pmEvent.KeyCode == Keys.NumPad1)
					{
						float fDX;
						float fDY;

						fSpeed = 10.0f / fZoom;
						fDX = (float)(System.Math.Sqrt(fSpeed * fSpeed * 0.5f));
						fDY = fDX;

						m_pkMapVis->m_fX -= fDX;
						m_pkMapVis->m_fY += fDY;
					}
					else if (pmEvent.KeyCode == Keys.Oemplus || pmEvent.KeyCode == Keys.Add || (pmEvent.Shift && pmEvent.KeyCode == Keys.OemPeriod))
					{
						fZoom += 0.01f;
						this.Zoom = fZoom;
						return;
					}
					else if (pmEvent.KeyCode == Keys.OemMinus || pmEvent.KeyCode == Keys.Subtract || (pmEvent.Shift && pmEvent.KeyCode == Keys.Oemcomma))
					{
						fZoom -= 0.01f;
						this.Zoom = fZoom;
						return;
					}
					else
					{
						return;
					}

					if (this.CameraMoved != null)
					{
						this.CameraMoved(this, EventArgs.Empty);
					}
				}
			}
		}

		private void OnMouseDown(object pmSender, MouseEventArgs pmEvent)
		{
			if (pmEvent.Button == MouseButtons.Left)
			{
				m_bLMouseDown = true;
			}
			else if (pmEvent.Button == MouseButtons.Middle)
			{
				m_bMMouseDown = true;
			}
			else if (pmEvent.Button == MouseButtons.Right)
			{
				m_bRMouseDown = true;
			}
		}

		private void OnMouseUp(object pmSender, MouseEventArgs pmEvent)
		{
			if (pmEvent.Button == MouseButtons.Left)
			{
				m_bLMouseDown = false;
			}
			else if (pmEvent.Button == MouseButtons.Middle)
			{
				m_bMMouseDown = false;
			}
			else if (pmEvent.Button == MouseButtons.Right)
			{
				m_bRMouseDown = false;
			}
		}

		private void OnMouseMove(object pmSender, MouseEventArgs pmEvent)
		{
			m_kCursorPos = pmEvent.Location;
		}

		/// <summary>
		/// The plot under a point of the control, or false and (uint.MaxValue, uint.MaxValue) off
		/// the map.
		/// </summary>
		internal bool GetPlotAt(Point kPoint, out MapLocation kPlot)
		{
			return HitTest(kPoint, 128.0f, out kPlot);
		}

		/// <summary>
		/// The river point under a point of the control: river point (x, y) is the lowest corner of
		/// plot (x, y).
		/// </summary>
		internal bool GetRiverPointAt(Point kPoint, out MapLocation kRiverPoint)
		{
			return HitTest(kPoint, 256.0f, out kRiverPoint);
		}

		/// <summary>
		/// From the camera (m_fX, m_fY the world point at the centre of the control, m_fZoom pixels
		/// a world unit, Y down), the nearest of the points that sit at fOffsetY below the top of
		/// each plot. Plots are 222 across and 192 a row, 256 high; odd rows are shifted half a plot
		/// right. With wrap the columns repeat.
		/// </summary>
		private bool HitTest(Point kPoint, float fOffsetY, out MapLocation kLocation)
		{
			kLocation = new MapLocation(uint.MaxValue, uint.MaxValue);
			MapSize kSize = this.MapSize;
			if (m_pkMapVis == null || kSize.Width == 0 || kSize.Height == 0)
			{
				return false;
			}

			float fX = m_pkMapVis->m_fX + (kPoint.X - this.DisplayRectangle.Width * 0.5f) / m_pkMapVis->m_fZoom;
			float fY = m_pkMapVis->m_fY + (kPoint.Y - this.DisplayRectangle.Height * 0.5f) / m_pkMapVis->m_fZoom;

			// The nearest point lies in one of the two rows around fY.
			int iRow = (int)System.Math.Floor((fY - fOffsetY) / 192.0f);
			int iBestX = 0, iBestY = 0;
			float fBest = float.MaxValue;
			for (int iY = iRow; iY <= iRow + 1; ++iY)
			{
				float fShift = (iY & 1) * 111.0f;
				int iX = (int)System.Math.Round((fX - 111.0f - fShift) / 222.0f);
				float fDX = fX - (iX * 222.0f + 111.0f + fShift);
				float fDY = fY - (iY * 192.0f + fOffsetY);
				if (fDX * fDX + fDY * fDY < fBest)
				{
					fBest = fDX * fDX + fDY * fDY;
					iBestX = iX;
					iBestY = iY;
				}
			}

			if (m_bWorldWrap)
			{
				iBestX = ((iBestX % (int)kSize.Width) + (int)kSize.Width) % (int)kSize.Width;
			}
			if (iBestX < 0 || iBestX >= kSize.Width || iBestY < 0 || iBestY >= kSize.Height)
			{
				return false;
			}

			kLocation = new MapLocation((uint)iBestX, (uint)iBestY);
			return true;
		}

		private void OnMouseLeave(object pmSender, EventArgs pmEvent)
		{
			m_bLMouseDown = false;
			m_bMMouseDown = false;
			m_bRMouseDown = false;
		}

		private void OnMouseWheel(object pmSender, MouseEventArgs pmEvent)
		{
			if (!m_bFixedDisplay)
			{
				this.Zoom = 0.1f * (pmEvent.Delta / 120.0f) + this.Zoom;
			}
		}

		private void CalculateWorldViewMapState()
		{
			float fX, fY, fZoom;
			Map pmMap = m_pmMap;
			if (pmMap == null)
			{
				return;
			}

			RenderableMap* pkMap = pmMap.GetUnmanaged();

			fX = (uint)pkMap->m_iGridW;
			fX *= 222.0f;
			fX += 68.0f;

			fY = (uint)pkMap->m_iGridH;
			fY *= 192.0f;
			fY += 1024.0f;

			if ((this.DisplayRectangle.Width / fX) < (this.DisplayRectangle.Height / fY))
			{
				fZoom = this.DisplayRectangle.Width / fX;
			}
			else
			{
				fZoom = this.DisplayRectangle.Height / fY;
			}

			m_kWorldViewState.Zoom = fZoom;
			if (fZoom > 1.0f)
			{
				m_kWorldViewState.Zoom = 1.0f;
			}

			m_kWorldViewState.X = fX * 0.5f;
			m_kWorldViewState.Y = fY * 0.5f;
		}

		private void UpdateWorldViewTransition()
		{
			if (m_fWorldViewTransition < 1.0f)
			{
				m_fWorldViewTransition += (1.0f / m_fFPS);
				if (m_fWorldViewTransition > 1.0f)
				{
					m_fWorldViewTransition = 1.0f;
				}

				if (m_bWorldView)
				{
					float fDestT;
					float fSrcT;
					uint i;
					fSrcT = 1.0f - m_fWorldViewTransition;
					fDestT = 1.0f;
					for (i = 3; i != 0; i >>= 1)
					{
						if ((i & 1) != 0)
						{
							fDestT *= fSrcT;
						}
						fSrcT *= fSrcT;
					}

					m_pkMapVis->m_fZoom = ((m_kWorkingState.Zoom - m_kWorldViewState.Zoom) * fDestT) + m_kWorldViewState.Zoom;

					float fT = m_fWorldViewTransition;
					float fT2 = 1.0f;
					for (i = 4; i != 0; i >>= 1)
					{
						if ((i & 1) != 0)
						{
							fT2 *= fT;
						}
						fT *= fT;
					}
					fT = fT2;

					m_pkMapVis->m_fX = ((m_kWorldViewState.X - m_kWorkingState.X) * fT) + m_kWorkingState.X;
					m_pkMapVis->m_fY = ((m_kWorldViewState.Y - m_kWorkingState.Y) * fT) + m_kWorkingState.Y;
				}
				else
				{
					float fDestT;
					float fSrcT;
					uint i;
					fDestT = m_fWorldViewTransition;
					fSrcT = 1.0f;
					for (i = 3; i != 0; i >>= 1)
					{
						if ((i & 1) != 0)
						{
							fSrcT *= fDestT;
						}
						fDestT *= fDestT;
					}

					m_pkMapVis->m_fZoom = ((m_kWorkingState.Zoom - m_kWorldViewState.Zoom) * fSrcT) + m_kWorldViewState.Zoom;

					float fT = 1.0f - m_fWorldViewTransition;
					float fT2 = 1.0f;
					for (i = 4; i != 0; i >>= 1)
					{
						if ((i & 1) != 0)
						{
							fT2 *= fT;
						}
						fT *= fT;
					}
					fT = fT2;

					m_pkMapVis->m_fX = ((m_kWorldViewState.X - m_kWorkingState.X) * fT) + m_kWorkingState.X;
					m_pkMapVis->m_fY = ((m_kWorldViewState.Y - m_kWorkingState.Y) * fT) + m_kWorkingState.Y;
				}

				if (this.CameraMoved != null)
				{
					this.CameraMoved(this, EventArgs.Empty);
				}
			}
		}

		void GetVertexRenderData(CvStrategicViewPlotRange* pkRange, CvStrategicViewPlotVertexData* akPlotVertexData)
		{
			{
				Map pmMap = m_pmMap;
				if (pmMap != null)
				{
					Module1.FillPlotEdgeFlags(pmMap.GetUnmanaged(), pkRange, akPlotVertexData);
				}
			}

			{
				uint uiX, uiY;
				uint uiMinX, uiMaxX;
				uint uiMinY, uiMaxY;

				uiX = m_kSelectedRiverPoint.X;
				uiMinX = pkRange->m_uiMinX;
				if (uiX >= uiMinX)
				{
					uiMaxX = pkRange->m_uiMaxX;
					if (uiX < uiMaxX)
					{
						uiY = m_kSelectedRiverPoint.Y;
						uiMinY = pkRange->m_uiMinY;
						if (uiY >= uiMinY)
						{
							uiMaxY = pkRange->m_uiMaxY;
							if (uiY < uiMaxY)
							{
								akPlotVertexData[((uiY - uiMinY) * (uiMaxX - uiMinX)) + (uiX - uiMinX)].m_eHighlightStyle = CvStrategicViewPlotVertexData.HighlightStyle.HIGHLIGHT_Selected;
							}
						}
					}
				}
			}
		}

		private readonly DelegateMarshaller m_kDelegateMarshaller;

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					this.DestroyMapVis();
				}
				finally
				{
					try
					{
						base.Dispose(disposing);
					}
					finally
					{
						m_kDelegateMarshaller.Dispose();
					}
				}
			}
			else
			{
				base.Dispose(disposing);
			}
		}

		Map m_pmMap;
		CvStrategicViewVis* m_pkMapVis;
		MapRenderFilter m_kRenderFilter;
		MapLocation m_kSelectedRiverPoint;
		uint m_uiRenderTeamVisibility;
		bool m_bFixedDisplay;

		// selection
		SelectionStyle m_pmSelectionStyle;

		// input
		bool m_bLMouseDown;
		bool m_bMMouseDown;
		bool m_bRMouseDown;

		// camera movement on click
		bool m_bClickCameraControls;

		// draw options
		bool m_bShowRiverWidgets;
		bool m_bWorldView;
		bool m_bWorldWrap;
		bool m_bLargeIcons;
		bool m_bRenderContinentType;

		// frames per second
		float m_fFPS;
		float m_fWorldViewTransition;
		MapState m_kWorkingState;
		MapState m_kWorldViewState;

		// cursor position
		Point m_kCursorPos;

		System.Diagnostics.Stopwatch m_pmFrameTimer;

		PlotSet m_pmSelection;
		UnitSelection m_pmSelectedUnit;
		RectangleF? m_VisibilityBox;
	}

	public abstract class SelectionStyle
	{
		internal abstract void SetMapView(MapView pmMapView);
	};
}
