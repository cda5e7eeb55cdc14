namespace MIVEFEN.Shared {
    /// <summary>
    /// Where a manager's run stands.
    /// </summary>
    public enum EManagerState {
        running,
        finished,
        /// <summary>
        /// Both finished states end the run; only this one marks a failure.
        /// </summary>
        finishedWithError
    }
}
