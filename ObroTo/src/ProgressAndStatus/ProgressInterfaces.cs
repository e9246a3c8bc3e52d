namespace ObroTo.ProgressAndStatus
{
    /// <summary>
    /// Cancels an operation in progress.
    /// </summary>
    public interface IProgressAborter
    {
        void OnProgressCancel(object userState);

        bool AllowAbortion { get; set; }
    }

    /// <summary>
    /// Receives the status text and progress of an operation, and the aborter that can cancel it.
    /// </summary>
    public interface IProgressHandler : ICompletionHandler
    {
        void OnStatusChanged(string strStatus);

        void OnProgressChanged(uint uiProgress, uint uiUpperBound, string strUnit);

        void SetAbortHandler(IProgressAborter iHandler, object userState);
    }

    /// <summary>
    /// Told when an operation has ended.
    /// </summary>
    public interface ICompletionHandler
    {
        void OnCompleted(object userState);
    }

    /// <summary>
    /// Hands out a progress handler for an operation that is about to start.
    /// </summary>
    public interface IProgresProvider
    {
        void AddProgressHandler(IProgressHandler iHandler, IProgressAborter iAborter, object userState);
    }
}
