/// <summary>
/// Declares a struct with no fields that nests two memberless structs, String and TypeMap.
/// </summary>
public struct CvWorldBuilderMapTypeDesc
{
	public struct String { }
	public struct TypeMap { }
}
