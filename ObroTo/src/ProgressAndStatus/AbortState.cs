/*
 * Records whether a running operation was cancelled, alongside a flag saying whether cancelling is
 * allowed.
 */
using ObroTo;

namespace ObroTo.ProgressAndStatus
{
    /// <summary>
    /// Stocke l'etat d'annulation d'une operation en cours
    /// </summary>
    public class AbortState : IProgressAborter
    {
        private bool mAborted = false;
        private bool mAllowAbort = true;


        // IProgressAborter Members
        public bool Aborted
        {
            get
            {
                return mAborted;
            }
        }
        // IProgressAborter Members

        public void OnProgressCancel(object userState)
        {
            // The user state is ignored, and nothing here sets the flag back to false once a
            // cancel arrives.
            mAborted = true;
        }




        public bool AllowAbortion
        {
            get
            {
                return mAllowAbort;
            }
            set
            {
                mAllowAbort = value;
            }
        }
    }
}
