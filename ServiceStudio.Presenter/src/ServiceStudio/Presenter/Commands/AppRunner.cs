namespace ServiceStudio.Presenter.Commands
{
    /// <summary>
    /// Facts about the running program that the command-line usage texts name.
    /// </summary>
    internal static class AppRunner
    {
        /// <summary>
        /// The program's name as typed on a command line (the start project's assembly name).
        /// </summary>
        public const string ServiceStudioName = "ServiceStudio";
    }
}
