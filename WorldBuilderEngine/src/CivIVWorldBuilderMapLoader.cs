using System;
using WorldBuilderEngine;
using System.Threading;
using System.Timers;

namespace WorldBuilderEngine
{
    public class CivIVWorldBuilderMapLoader : IDisposable
    {
        public class ProgressMessageArgs : EventArgs
        {
            public string ProgressMessage;
        }

        public delegate void ProgressMessageHandler(CivIVWorldBuilderMapLoader pmSender, ProgressMessageArgs pmArgs);

        public ProgressMessageHandler ProgressMessage;

        public class ProgressArgs : EventArgs
        {
            public float Progress;
        }

        public delegate void ProgressHandler(CivIVWorldBuilderMapLoader pmSender, ProgressArgs pmArgs);

        public ProgressHandler ProgressUpdated;

        public class LoadCompleteArgs : EventArgs
        {
            public bool Success;
            public Map Map;
            public string Error;
        }

        public delegate void LoadCompleteHandler(CivIVWorldBuilderMapLoader pmSender, LoadCompleteArgs pmArgs);

        public LoadCompleteHandler LoadComplete;
        /// <summary>
        /// Control used to marshal callbacks onto its UI thread; null leaves them on the raising
        /// thread.
        /// </summary>
        public System.Windows.Forms.Control InvokeTarget = null;

        /// <summary>
        /// Starts importing a file of the older text format into a new map of the mod. The
        /// converter reads it on a thread of its own; the timer passes on what it reports through
        /// the events (on InvokeTarget's thread when one is set), until LoadComplete.
        /// </summary>
        public unsafe void Load(string sFilename, Mod pmMod)
        {
            m_pmMap = new Map(pmMod);
            m_pkUpdateLock = (FCriticalSection*)Module1.AllocateClearedBlock((uint)sizeof(IntPtr));
            m_pkListener = (BasicCivIVMapConverterListener*)Module1.AllocateClearedBlock((uint)sizeof(BasicCivIVMapConverterListener));
            m_pkConverter = CivIVMapConverter.Start(sFilename, m_pmMap.Mod, m_pmMap.GetUnmanaged(), m_pkListener, m_pkUpdateLock);

            m_pmUpdateTimer = new System.Timers.Timer(UpdateInterval);
            m_pmUpdateTimer.AutoReset = false;
            m_pmUpdateTimer.SynchronizingObject = InvokeTarget;
            m_pmUpdateTimer.Elapsed += OnUpdate;
            m_pmUpdateTimer.Start();
        }//	Load()

        /// <summary>
        /// Takes what the converter reported since the last tick under the lock, raises the events
        /// for it, and runs the timer again until the converter is done. Only a load that succeeds
        /// hands its map out.
        /// </summary>
        private unsafe void OnUpdate(object pmSender, ElapsedEventArgs pmArgs)
        {
            BasicCivIVMapConverterListener.UpdateFlags eFlags;
            ProgressMessageArgs pmMessageArgs = new ProgressMessageArgs();
            ProgressArgs pmProgressArgs = new ProgressArgs();
            LoadCompleteArgs pmCompleteArgs = new LoadCompleteArgs();

            lock(pmSender)
            {
                // A tick that comes after Cleanup stopped the timer would find the listener freed.
                if(m_pmUpdateTimer == null)
                {
                    return;
                }//if()

                nint kScope;
                Module1.ConstructScopedSection((FScopedCriticalSection*)&kScope, m_pkUpdateLock);
                eFlags = Module1.GetUpdateFlags(m_pkListener);
                pmMessageArgs.ProgressMessage = new string(Module1.GetListenerMessage(m_pkListener));
                pmProgressArgs.Progress = Module1.GetListenerProgress(m_pkListener);
                if((eFlags & BasicCivIVMapConverterListener.UpdateFlags.Error) != 0)
                {
                    pmCompleteArgs.Error = new string(Module1.GetListenerError(m_pkListener));
                }
                else if((eFlags & BasicCivIVMapConverterListener.UpdateFlags.Done) != 0)
                {
                    pmCompleteArgs.Success = true;
                    pmCompleteArgs.Map = m_pmMap;
                    m_pmMap = null;
                }//if()
                Module1.ClearUpdateFlags(m_pkListener);
                Module1.ReleaseScopedSection((FScopedCriticalSection*)&kScope);
            }//lock()

            if((eFlags & BasicCivIVMapConverterListener.UpdateFlags.Message) != 0 && ProgressMessage != null)
            {
                ProgressMessage(this, pmMessageArgs);
            }//if()
            if((eFlags & BasicCivIVMapConverterListener.UpdateFlags.Progress) != 0 && ProgressUpdated != null)
            {
                ProgressUpdated(this, pmProgressArgs);
            }//if()
            if((eFlags & BasicCivIVMapConverterListener.UpdateFlags.Done) != 0 && LoadComplete != null)
            {
                LoadComplete(this, pmCompleteArgs);
            }//if()

            lock(pmSender)
            {
                if(m_pmUpdateTimer != null && (eFlags & BasicCivIVMapConverterListener.UpdateFlags.Done) == 0)
                {
                    m_pmUpdateTimer.Start();
                }//if()
            }//lock()
        }//	OnUpdate()

        private unsafe void Cleanup()
        {
            // The timer stops first, so that no tick reads the listener or the lock once freed.
            System.Timers.Timer pmTimer = m_pmUpdateTimer;
            if(pmTimer != null)
            {
                lock(pmTimer)
                {
                    pmTimer.Dispose();
                    m_pmUpdateTimer = null;
                }//lock()
            }//if()

            // The converter is joined before it is deleted so its worker finishes before the
            // listener and lock it may use are freed.
            if(m_pkConverter != null)
            {
                Module1.JoinCivIVMapConverter(m_pkConverter);

                Module1.DestroyCivIVMapConverter(m_pkConverter, 1u);
                m_pkConverter = null;
            }//if()

            // A map that LoadComplete did not hand out goes with the loader.
            if(m_pmMap != null)
            {
                m_pmMap.Dispose();
            }//if()

            Module1.delete(m_pkListener);
            m_pkListener = null;

            // The lock is released last, after the converter thread that may take it has been
            // joined.
            FCriticalSection* pkLock = m_pkUpdateLock;

            if(pkLock != null)
            {
                // The section is torn down before its storage is deleted.
                Module1.DeleteSection(pkLock);

                Module1.delete(pkLock);
                m_pkUpdateLock = null;
            }//if()
        }//	Cleanup()

        protected virtual void Dispose(bool disposing)
        {
            if(disposing)
            {
                Cleanup();
            }
            else
            {
                // On the non-disposing path this calls the public Dispose, which re-enters with
                // disposing true and runs Cleanup.
                Dispose();
            }//	if()

        }//	Dispose()

        private const double UpdateInterval = 100;

        private Map m_pmMap = null;
        private System.Timers.Timer m_pmUpdateTimer = null;

        private unsafe CivIVMapConverter* m_pkConverter;
        private unsafe BasicCivIVMapConverterListener* m_pkListener;
        private unsafe FCriticalSection* m_pkUpdateLock;

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    };//	class CivIVWorldBuilderMapLoader
}//	namespace WorldBuilderEngine
