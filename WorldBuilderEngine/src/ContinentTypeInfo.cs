/*
 * Read-only view of one continent type: an ID, a name and a display colour, which
 * Mod.ContinentTypes fills through Set and the getters expose.
 */
using System.Drawing;
using System.Windows.Forms;

namespace WorldBuilderEngine
{
    public struct ContinentTypeInfo
    {
        uint m_uiID;
        string m_sName;
        Color m_kColor;

        public uint ID
        {
            get
            {
                return m_uiID;
            }
        }

        public string Name
        {
            get
            {
                return m_sName;
            }
        }

        public Color Color
        {
            get
            {
                return m_kColor;
            }
        }

        /// <summary>
        /// Set is internal, so only engine code can change an entry.
        /// </summary>
        internal void Set(uint uiID, string sName, Color kColor)
        {
            m_uiID = uiID;
            m_sName = sName;
            m_kColor = kColor;
        }
    }
}
