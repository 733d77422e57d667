/// <summary>
/// Holds only a delegate type that takes pointers to a plot range and vertex data.
/// </summary>
public struct PlotVertexDataCallbacks
{
	public unsafe delegate void DelegateType(CvStrategicViewPlotRange* pkRange, CvStrategicViewPlotVertexData* pkData);
}
