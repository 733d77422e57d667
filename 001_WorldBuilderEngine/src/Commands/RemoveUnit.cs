using System;
using System.Runtime.InteropServices;

namespace WorldBuilderEngine.Commands
{
    
    /// <summary>
    /// Holds unmanaged copies of the removed unit and its name; either may be null, and each is
    /// freed on its own.
    /// </summary>
    public sealed class RemoveUnit : Command, IDisposable
    {
        // Input variables.
        Map m_pmMap;
        MapLocation m_kPlot;
        uint m_uiUnit;

        // Change variables.
        private unsafe CvWorldBuilderMap.Unit* m_pkOldUnit;
        private unsafe CvWorldBuilderMap.UnitName* m_pkOldUnitName;

        private void OnDispose()
        {
            UninitializeMemory();
        }

        // Clears out unit and unit name - used for dispose and to revert changes after error
        private unsafe void UninitializeMemory()
        {
            // Pointers are set to null after delete, so later calls find null and skip the delete.
            CvWorldBuilderMap.Unit* pkUnit = m_pkOldUnit;
            if (pkUnit != null)
            {
                Module1.delete(pkUnit);
                m_pkOldUnit = null;
            }
            CvWorldBuilderMap.UnitName* pkName = m_pkOldUnitName;
            if (pkName != null)
            {
                Module1.delete(pkName);
                m_pkOldUnitName = null;
            }
        }

        ~RemoveUnit()
        {
            Dispose(false);
        }

        protected sealed override string GenerateDescription()
        {
            return string.Format("RemoveUnit unit at {0}", m_kPlot);
        }

        #region IDisposable Members

        /// <summary>
        /// Both paths end in UninitializeMemory, so disposing and finalizing release the same
        /// memory.
        /// </summary>
        protected void Dispose([MarshalAs(UnmanagedType.U1)] bool bDisposing)
        {
            if (bDisposing)
            {
                OnDispose();
            }
            else
            {
                UninitializeMemory();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
