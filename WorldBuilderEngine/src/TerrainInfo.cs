/*
 * Read-only view of one terrain type, holding the ID and name that Mod.TerrainTypes passes to Set;
 * the ID is the record's native index.
 */
using System.Windows.Forms;

namespace WorldBuilderEngine
{
    public struct TerrainInfo
    {
        uint m_uiID;
        string m_sName;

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

        internal void Set(uint uiID, string sName)
        {
            m_uiID = uiID;
            m_sName = sName;
        }
    }
}
