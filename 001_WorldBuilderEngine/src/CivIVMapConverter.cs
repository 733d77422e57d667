public struct CivIVMapConverter { }
