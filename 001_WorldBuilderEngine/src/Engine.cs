namespace WorldBuilderEngine
{
    public unsafe sealed class Engine
    {
        internal static CvStrategicViewRenderer* sm_pkStrategicViewRenderer = null;
        internal static StrategicViewFont* sm_pkTwCenMT14 = null;

        /// <summary>
        /// Format version number of the map data, returned as a constant.
        /// </summary>
        public static uint GetMapVersion()
        {
            return 12;
        }

        private Engine()
        {
        }
    }
}
