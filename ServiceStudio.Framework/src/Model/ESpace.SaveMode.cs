namespace ServiceStudio.Model
{
    public sealed partial class ESpace
    {
        /// <summary>
        /// What a save of the module writes (see WriteTo): everything (Full, the default); for a run, without the files that
        /// the server already has and without the run skip lists (Run); or without the fixed test-query skip lists (TestQuery).
        /// </summary>
        public enum SaveMode
        {
            Full,
            Run,
            TestQuery,
            // chosen: the tree holds no value for this
            Default,
            Normal,
            WithoutBackup
        }
    }
}
