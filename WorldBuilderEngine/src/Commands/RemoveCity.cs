/*
 * Removes the city on a plot as an undoable command. Do first copies the city into a native buffer
 * so that Undo can put it back at the same place in the city list. The command owns that buffer
 * and frees it through Dispose or the finalizer.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace WorldBuilderEngine.Commands
{
    
    public sealed class RemoveCity : Command, IDisposable
    {
        // Input variables.
        Map m_pmMap;
        MapLocation m_kPlot;

        // Change variables.
        unsafe CvWorldBuilderMap.City* m_pkOldCity;
        uint m_uiOldIndex;

        public RemoveCity(MapLocation kPlot)
        {
            m_kPlot = kPlot;
        }

        /// <summary>
        /// The copy is made on the first Do and kept for the redos.
        /// </summary>
        internal sealed override unsafe void Do(Map pmMap)
        {
            m_pmMap = pmMap;
            RenderableMap* pkMap = pmMap.GetUnmanaged();

            CvWorldBuilderMap.City* pkCity = pkMap->GetCity(m_kPlot.X, m_kPlot.Y);
            // If there is no city on the plot, nothing changes. On a first Do, m_pkOldCity also
            // stays null, so Undo adds nothing.
            if (pkCity != null)
            {
                if (m_pkOldCity == null)
                {
                    // Allocated once; each redo copies the city into the same buffer again.
                    m_pkOldCity = (CvWorldBuilderMap.City*)Module1.AllocateRawBuffer((uint)sizeof(CvWorldBuilderMap.City));
                }
                *m_pkOldCity = *pkCity;
                // The pointer difference gives the list index: a city at m_akCities + 4 has index
                // 4.
                m_uiOldIndex = (uint)(pkCity - pkMap->m_akCities);
                pkMap->RemoveCity(pkCity);
            }
        }

        /// <summary>
        /// The city goes back to its place in the list; the later ones move up again.
        /// </summary>
        internal sealed override unsafe void Undo()
        {
            RenderableMap* pkMap = m_pmMap.GetUnmanaged();
            CvWorldBuilderMap.City* pkCity = m_pkOldCity != null ? pkMap->AddCity() : null;
            if (pkCity != null)
            {
                // Example: removing B from [A,B,C] leaves [A,C]. AddCity then gives slot 2, C is
                // copied from slot 1 to slot 2, and B is written back at slot 1.
                for (; pkCity > pkMap->m_akCities + m_uiOldIndex; --pkCity)
                {
                    pkCity[0] = pkCity[-1];
                }
                *pkCity = *m_pkOldCity;
            }
        }

        unsafe private void _Dispose()
        {
            if (m_pkOldCity != null)
            {
                Module1.delete(m_pkOldCity);
                m_pkOldCity = null;
            }
        }

        /// <summary>
        /// Unlike _Dispose, this does not null the pointer; it runs only from the finalizer.
        /// </summary>
        unsafe private void OnFinalize()
        {
            if (m_pkOldCity != null)
            {
                Module1.delete(m_pkOldCity);
            }
        }

        ~RemoveCity()
        {
            Dispose(false);
        }

        protected sealed override string GenerateDescription()
        {
            return string.Format("Remove city at {0}", m_kPlot);
        }

        protected void Dispose([MarshalAs(UnmanagedType.U1)] bool bDisposing)
        {
            if (bDisposing)
            {
                _Dispose();
            }
            else
            {
                OnFinalize();
            }
        }
        public void Dispose()
        {
            Dispose(true);
            // Suppressing the finalizer after the buffer is freed keeps the buffer from being
            // freed a second time.
            GC.SuppressFinalize(this);
        }
    }
}
