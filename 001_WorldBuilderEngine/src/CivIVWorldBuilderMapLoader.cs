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
        }//}

        public delegate void ProgressMessageHandler(CivIVWorldBuilderMapLoader pmSender, ProgressMessageArgs pmArgs);

        public ProgressMessageHandler ProgressMessage;

        public class ProgressArgs : EventArgs
        {
            public float Progress;
        };//};

        public delegate void ProgressHandler(CivIVWorldBuilderMapLoader pmSender, ProgressArgs pmArgs);

        public ProgressHandler ProgressUpdated;

        public class LoadCompleteArgs : EventArgs
        {
            public bool Success;
            public Map Map;
            public string Error;
        };//}

        public delegate void LoadCompleteHandler(CivIVWorldBuilderMapLoader pmSender, LoadCompleteArgs pmArgs);

        public LoadCompleteHandler LoadComplete;
        /// <summary>
        /// Control used to marshal callbacks onto its UI thread; null leaves them on the raising
        /// thread.
        /// </summary>
        public System.Windows.Forms.Control InvokeTarget = null;

        private unsafe void Cleanup()
        {
            // The converter is joined before it is deleted so its worker finishes before the
            // listener and lock it may use are freed.
            if(m_pkConverter != null)
            {
                Module1.CivIVMapConverter_join(m_pkConverter);

                Module1.delete(m_pkConverter);
            }//if()

            Module1.delete(m_pkListener);

            // The lock is released last, after the converter thread that may take it has been
            // joined.
            FCriticalSection* pkLock = m_pkUpdateLock;

            if(pkLock != null)
            {
                // The section is torn down before its storage is deleted.
                Module1.DeleteSection(pkLock);

                Module1.delete(pkLock);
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
