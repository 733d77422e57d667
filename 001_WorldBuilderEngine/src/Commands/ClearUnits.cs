using System;

namespace WorldBuilderEngine.Commands
{
    /// <summary>
    /// Holds an unmanaged copy of the units removed from a plot so they can be restored; the buffer
    /// must be released through Dispose or the finalizer.
    /// </summary>
    public sealed unsafe class ClearUnits : Command, IDisposable
    {
        private Map m_pmMap;
        private MapLocation m_kPlot;
        private uint m_uiUnitCount;
        private CvWorldBuilderMap.Unit* m_akOldUnits;

        protected override string GenerateDescription()
        {
            return "Clear Units";
        }

        ~ClearUnits()
        {
            Dispose(bDisposing: false);
        }

        /// <summary>
        /// Only the true path frees the native buffer; the false path calls Dispose(), which
        /// re-enters with true and then suppresses finalization.
        /// </summary>
        protected void Dispose(bool bDisposing)
        {
            if (bDisposing)
            {
                CvWorldBuilderMap.Unit* pkOldUnits = m_akOldUnits;
                if (pkOldUnits != (CvWorldBuilderMap.Unit*)0)
                {
                    // Native memory is released with the matching native free, not the managed
                    // allocator.
                    NativeMethods.free(pkOldUnits);
                }

                return;
            }

            Dispose();
        }

        public void Dispose()
        {
            Dispose(bDisposing: true);
            GC.SuppressFinalize(this);
        }
    }
}
