public struct BasicCivIVMapConverterListener
{
	public enum UpdateFlags : int { }
}
