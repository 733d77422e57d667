using System;
using WorldBuilderEngine;

namespace WorldBuilderEngine
{
    public partial class MapResizer
    {
        public MapResizer()
        {
            m_pmSourceMap = null;
            m_pmDestinationMap = null;

            // All edges start at zero so an untouched resizer leaves the map size unchanged.
            m_kOptions.LeftExpansion = 0;
            m_kOptions.RightExpansion = 0;
            m_kOptions.TopExpansion = 0;
            m_kOptions.BottomExpansion = 0;
        }//	MapResizer()


        /// <summary>
        /// Setting either map or the options reruns DoResize at once, so assigning several in turn
        /// resizes once per assignment.
        /// </summary>
        public Map SourceMap
        {
            set
            {
                m_pmSourceMap = value;

                DoResize();
            }//set()

            get
            {
                return m_pmSourceMap;
            }//get()
        }//	SourceMap

        public Map DestinationMap
        {
            set
            {
                m_pmDestinationMap = value;

                DoResize();
            }//set()

            get
            {
                return m_pmDestinationMap;
            }//get()
        }//	DestinationMap

        public struct ResizeOptions
        {
            public int LeftExpansion;
            public int RightExpansion;
            public int TopExpansion;
            public int BottomExpansion;
        }//	ResizeOptions

        public ResizeOptions Options
        {
            set
            {
                // The resize runs before listeners are told, so handlers see the updated result.
                m_kOptions = value;

                DoResize();

                if (OptionsChanged != null)
                {
                    OptionsChanged(this, EventArgs.Empty);
                }//if()
            }//	set()

            get
            {
                return m_kOptions;
            }//	get()
        }//	Options

        /// <summary>
        /// Raised only by the Options setter, not when a map is assigned.
        /// </summary>
        public System.EventHandler OptionsChanged;

        private Map m_pmSourceMap;
        private Map m_pmDestinationMap;
        private ResizeOptions m_kOptions;
    }//	class MapResizer
}//	namespace WorldBuilderEngine
