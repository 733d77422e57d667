using System;

namespace WorldBuilderEngine
{
    public partial class MapScaler
    {
        public MapScaler()
        {
            m_uiDestinationWidth = 0;
            m_uiDestinationHeight = 0;
            m_pmSourceMap = null;
            m_pmDestinationMap = null;

            // Mountains and features are scaled by default, rivers are not.
            m_kOptions.Mountains = true;
            m_kOptions.Features = true;
            m_kOptions.Rivers = false;

        }//	MapScaler()

        /// <summary>
        /// Every setter here reruns DoScaling at once, so setting width then height scales twice.
        /// </summary>
        public Map SourceMap
        {
            set
            {
                m_pmSourceMap = value;

                DoScaling();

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

                DoScaling();

            }//set()

            get
            {
                return m_pmDestinationMap;
            }//get()
        }//	DestinationMap

        public struct ScalingOptions
        {
            public bool Mountains;
            public bool Features;
            public bool Rivers;
        }//	ScalingOptions

        public ScalingOptions Options
        {
            set
            {
                // Scaling runs before OptionsChanged fires, so handlers see the new result.
                m_kOptions = value;

                DoScaling();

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

        public uint DestinationWidth
        {
            get
            {
                return m_uiDestinationWidth;
            }//	get()

            set
            {
                // Zero is the initial value; assigning size alone does not raise OptionsChanged.
                m_uiDestinationWidth = value;

                DoScaling();

            }//	set()
        }//	DestinationWidth

        public uint DestinationHeight
        {
            get
            {
                return m_uiDestinationHeight;
            }//	get()

            set
            {
                m_uiDestinationHeight = value;

                DoScaling();

            }//	set()
        }//	DestinationHeight

        public System.EventHandler OptionsChanged;

        private uint m_uiDestinationWidth;
        private uint m_uiDestinationHeight;
        private Map m_pmSourceMap;
        private Map m_pmDestinationMap;
        private ScalingOptions m_kOptions;
    }//	class MapScaler
}//	namespace WorldBuilderEngine
