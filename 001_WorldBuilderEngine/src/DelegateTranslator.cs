public struct DelegateTranslator { }
