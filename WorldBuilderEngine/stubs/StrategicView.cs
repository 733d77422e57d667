// Stand-in for the strategic-view renderer, outside code that is not part of this project.
// Only the types and members the engine names are declared. It keeps what the view hands it
// (the map, the camera, the flags, the viewport, the callbacks) and on each frame asks the
// callbacks for the visible plots; it draws nothing.

public struct CvStrategicViewCamera { }
public struct CvStrategicViewPlotData { }
/// <summary>
/// The plots a frame asks for; the maxima are exclusive.
/// </summary>
public struct CvStrategicViewPlotRange
{
	public uint m_uiMinX;
	public uint m_uiMaxX;
	public uint m_uiMinY;
	public uint m_uiMaxY;
}
/// <summary>
/// A plot's vertex record: one word, whose edge flags FillPlotEdgeFlags writes whole; the
/// highlight is its top byte.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Explicit, Size = 4)]
public struct CvStrategicViewPlotVertexData
{
	[System.Runtime.InteropServices.FieldOffset(3)] public HighlightStyle m_eHighlightStyle;
	public enum HighlightStyle : byte { HIGHLIGHT_None, HIGHLIGHT_Selected }
}
public struct CvStrategicViewRenderer { }
/// <summary>
/// A view of a map: the flags word at +0 (RenderFlag), the camera, the area mode, and what the
/// view hands the renderer. Module1 reads two words at +112 and +116.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Explicit, Size = 120)]
public unsafe struct CvStrategicViewVis
{
	[System.Runtime.InteropServices.FieldOffset(0)] public int m_lFlags;
	[System.Runtime.InteropServices.FieldOffset(4)] public float m_fZoom;
	[System.Runtime.InteropServices.FieldOffset(8)] public float m_fX;
	[System.Runtime.InteropServices.FieldOffset(12)] public float m_fY;
	[System.Runtime.InteropServices.FieldOffset(16)] public int m_lAreaMode;
	[System.Runtime.InteropServices.FieldOffset(20)] public uint m_uiTeamVisibility;
	[System.Runtime.InteropServices.FieldOffset(24)] public RenderableMap* m_pkMap;
	[System.Runtime.InteropServices.FieldOffset(32)] public uint m_uiViewWidth;
	[System.Runtime.InteropServices.FieldOffset(36)] public uint m_uiViewHeight;
	[System.Runtime.InteropServices.FieldOffset(48)] public PlotVertexCallback* m_pkVertexCallback;
	[System.Runtime.InteropServices.FieldOffset(56)] public Location* m_akSelection;
	[System.Runtime.InteropServices.FieldOffset(64)] public uint m_uiNumSelected;
	[System.Runtime.InteropServices.FieldOffset(68)] public bool m_bVisibilityBox;
	[System.Runtime.InteropServices.FieldOffset(72)] public System.Drawing.RectangleF m_kVisibilityBox;

	public struct Location { }
	public struct PlotLookupHelper { }
	public enum RenderFlag : int { }
	public struct Road { }
}
public struct RenderWindowManager { }
public struct StrategicViewCityText { }
public struct StrategicViewFont { }

/// <summary>
/// The renderer's calls the engine makes. The renderer is not rebuilt: for now each does nothing
/// harmful.
/// </summary>
internal partial class Module1
{
	/// <summary>
	/// The single render window manager, when one is kept.
	/// </summary>
	internal static unsafe RenderWindowManager* renderWindowManagerInstance;

	/// <summary>
	/// Starts the manager's 16-byte block zeroed.
	/// </summary>
	internal static unsafe RenderWindowManager* ConstructRenderWindowManager(RenderWindowManager* manager)
	{
		*(long*)manager = 0;
		*(long*)((byte*)manager + 8) = 0;
		return manager;
	}

	internal static unsafe void DestructRenderWindowManager(RenderWindowManager* manager)
	{
	}

	/// <summary>
	/// The view's tear-down (DestroyVis runs it as the destructor).
	/// </summary>
	internal static unsafe void DestructStrategicView(CvStrategicViewVis* self)
	{
	}

	internal static unsafe void ShutdownViewRenderer(CvStrategicViewRenderer* self)
	{
	}

	internal static unsafe void ClearCityText(StrategicViewCityText* self)
	{
	}
}

/// <summary>
/// The renderer's views: each keeps what it is given (the map, the camera, the flags, the
/// viewport, the callbacks, the selection, team visibility and the visibility box), and a frame
/// asks the callbacks for the plots in view. Nothing is drawn.
/// </summary>
internal unsafe partial class Module1
{
	internal static CvStrategicViewVis* NewStrategicView()
	{
		CvStrategicViewVis* pkVis = (CvStrategicViewVis*)System.Runtime.InteropServices.Marshal.AllocHGlobal(sizeof(CvStrategicViewVis));
		*pkVis = default(CvStrategicViewVis);
		pkVis->m_fZoom = 1.0f;
		return pkVis;
	}

	/// <summary>
	/// Attaches the map, or detaches it with null.
	/// </summary>
	internal static void SetMap(CvStrategicViewVis* pkVis, RenderableMap* pkMap)
	{
		pkVis->m_pkMap = pkMap;
	}

	/// <summary>
	/// Sets the viewport's size in pixels.
	/// </summary>
	internal static void SetViewSize(CvStrategicViewVis* pkVis, uint uiWidth, uint uiHeight)
	{
		pkVis->m_uiViewWidth = uiWidth;
		pkVis->m_uiViewHeight = uiHeight;
	}

	/// <summary>
	/// Keeps a copy of the selected plots, 8 bytes each (x, y).
	/// </summary>
	internal static void SetSelectedPlots(CvStrategicViewVis* pkVis, CvStrategicViewVis.Location* akPlots, uint uiCount)
	{
		System.Runtime.InteropServices.Marshal.FreeHGlobal((System.IntPtr)pkVis->m_akSelection);
		pkVis->m_akSelection = (CvStrategicViewVis.Location*)System.Runtime.InteropServices.Marshal.AllocHGlobal((int)uiCount * 8);
		System.Buffer.MemoryCopy(akPlots, pkVis->m_akSelection, uiCount * 8, uiCount * 8);
		pkVis->m_uiNumSelected = uiCount;
	}

	/// <summary>
	/// Drops the map and the selection.
	/// </summary>
	internal static void DisposeStrategicView(CvStrategicViewVis* pkVis)
	{
		System.Runtime.InteropServices.Marshal.FreeHGlobal((System.IntPtr)pkVis->m_akSelection);
		pkVis->m_akSelection = null;
		pkVis->m_uiNumSelected = 0;
		pkVis->m_pkMap = null;
	}

	/// <summary>
	/// One frame: the viewport taken back through the camera to plots (222 by 192 world units
	/// each, one plot of margin), and the registered vertex callback asked for them.
	/// </summary>
	internal static void RenderStrategicView(CvStrategicViewRenderer* pkRenderer, CvStrategicViewVis* pkVis)
	{
		RenderableMap* pkMap = pkVis->m_pkMap;
		if (pkMap == null)
		{
			return;
		}
		float fHalfW = pkVis->m_uiViewWidth * 0.5f / pkVis->m_fZoom;
		float fHalfH = pkVis->m_uiViewHeight * 0.5f / pkVis->m_fZoom;
		CvStrategicViewPlotRange kRange;
		kRange.m_uiMinX = ViewPlot((pkVis->m_fX - fHalfW) / 222.0f - 1.0f, pkMap->m_iGridW);
		kRange.m_uiMaxX = ViewPlot((pkVis->m_fX + fHalfW) / 222.0f + 1.0f, pkMap->m_iGridW);
		kRange.m_uiMinY = ViewPlot((pkVis->m_fY - fHalfH) / 192.0f - 1.0f, pkMap->m_iGridH);
		kRange.m_uiMaxY = ViewPlot((pkVis->m_fY + fHalfH) / 192.0f + 1.0f, pkMap->m_iGridH);
		int iCount = (int)((kRange.m_uiMaxX - kRange.m_uiMinX) * (kRange.m_uiMaxY - kRange.m_uiMinY));
		if (iCount == 0)
		{
			return;
		}
		if (pkVis->m_pkVertexCallback != null)
		{
			System.IntPtr pData = System.Runtime.InteropServices.Marshal.AllocHGlobal(iCount * sizeof(CvStrategicViewPlotVertexData));
			InvokePlotVertexCallback(pkVis->m_pkVertexCallback, &kRange, (CvStrategicViewPlotVertexData*)pData);
			System.Runtime.InteropServices.Marshal.FreeHGlobal(pData);
		}
	}

	static uint ViewPlot(float fPlot, int iPlots)
	{
		return (uint)System.Math.Min(System.Math.Max((int)fPlot, 0), iPlots);
	}
}
