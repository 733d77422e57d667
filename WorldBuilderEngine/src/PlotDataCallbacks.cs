/// <summary>
/// Holds only a delegate type that takes pointers to a plot range and plot data.
/// </summary>
public struct PlotDataCallbacks
{
	public unsafe delegate void DelegateType(CvStrategicViewPlotRange* pkRange, CvStrategicViewPlotData* pkData);
}
