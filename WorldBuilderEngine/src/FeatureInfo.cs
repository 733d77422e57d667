/*
 * Read-only view of one feature or natural wonder type, filled through Set by Mod.FeatureTypes
 * with the flag false, or by Mod.NaturalWonderTypes with it true.
 */
using System.Windows.Forms;

namespace WorldBuilderEngine
{
    public struct FeatureInfo
    {
        uint m_uiID;
        string m_sName;
        bool m_bNaturalWonder;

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

        internal void Set(uint uiID, string sName, bool bNaturalWonder)
        {
            m_uiID = uiID;
            m_sName = sName;
            m_bNaturalWonder = bNaturalWonder;
        }
    }       
}
