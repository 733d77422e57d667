/*
 * Holds a raw copy of the first eight bytes of an unmanaged plot record as two 32-bit words. There
 * are overloads for plot map data and for plot scenario data. The words are copied as they are,
 * without reading the fields they cover.
 */
namespace WorldBuilderEngine
{
    internal struct PlotData
    {
        public unsafe void FromUnmanaged(CvWorldBuilderMap.PlotScenarioData* pkData)
        {
            uint* puiRaw = (uint*)pkData;

            m_FirstDWORD = puiRaw[0];
            m_SecondDWORD = puiRaw[1];
        }//	FromUnmanaged()

        public unsafe void FromUnmanaged(CvWorldBuilderMap.PlotMapData* pkData)
        {
            uint* puiRaw = (uint*)pkData;

            m_FirstDWORD = puiRaw[0];
            m_SecondDWORD = puiRaw[1];
        }//	FromUnmanaged()

        /// <summary>
        /// Writing back overwrites the first eight bytes of the record. The pointer must point at a
        /// whole record.
        /// </summary>
        public unsafe void ToUnmanaged(CvWorldBuilderMap.PlotScenarioData* pkData)
        {
            uint* puiRaw = (uint*)pkData;

            puiRaw[0] = m_FirstDWORD;
            puiRaw[1] = m_SecondDWORD;
        }//	ToUnmanaged()

        public unsafe void ToUnmanaged(CvWorldBuilderMap.PlotMapData* pkData)
        {
            uint* puiRaw = (uint*)pkData;

            puiRaw[0] = m_FirstDWORD;
            puiRaw[1] = m_SecondDWORD;
        }//	ToUnmanaged()

        private uint m_FirstDWORD;
        private uint m_SecondDWORD;
    }//	struct PlotData
}//	namespace WorldBuilderEngine
