/*
 * Read-only view of one improvement type, holding the ID and name that Mod.ImprovementTypes passes
 * to Set from the native records.
 */
using System.Windows.Forms;

namespace WorldBuilderEngine
{
    public struct ImprovementInfo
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
