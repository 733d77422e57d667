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

        /// <summary>
        /// Starts the graphics engine and the strategic-view renderer that map views draw through;
        /// the host calls it once before showing a MapView.
        /// </summary>
        public static void Startup()
        {
            if (!Module1.FGX_IsInitialized())
            {
                Module1.FGX_Startup();
                sm_pkStrategicViewRenderer = (CvStrategicViewRenderer*)Module1.AllocateMemory((uint)sizeof(CvStrategicViewRenderer));
            }
        }

        private Engine()
        {
        }
    }
}
