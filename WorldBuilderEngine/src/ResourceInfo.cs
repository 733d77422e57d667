/*
 * Read-only view of one resource type, holding the ID, name and class that Mod.ResourceTypes sets
 * from the native records.
 */
using System.Windows.Forms;

namespace WorldBuilderEngine
{
    public struct ResourceInfo
    {
        /// <summary>
        /// The members take the values 0 to 3 in order, and Mod.ResourceTypes casts the native
        /// class integer straight to this enum, so native 2 reads as CLASS_BONUS.
        /// </summary>
        public enum ResourceClass
        {
            CLASS_RUSH,
            CLASS_MODERN,
            CLASS_BONUS,
            CLASS_LUXURY,
        }

        uint m_uiID;
        string m_sName;
        ResourceClass m_eClass;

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

        public ResourceClass ClassType
        {
            get
            {
                return m_eClass;
            }
        }

        internal void Set(uint uiID, string sName, ResourceClass eClass)
        {
            m_uiID = uiID;
            m_sName = sName;
            m_eClass = eClass;
        }

    }
}
