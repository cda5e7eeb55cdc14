namespace MIVEFEN.Shared {
    /// <summary>
    /// A manager that is started by a call (or by itself when its automaticStart is set).
    /// </summary>
    public interface IRunnable {
        void Run();
    }
}
