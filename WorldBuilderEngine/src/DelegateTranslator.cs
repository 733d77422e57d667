/// <summary>
/// Declares a value type with no fields, methods or nested types.
/// </summary>
public struct DelegateTranslator { }
