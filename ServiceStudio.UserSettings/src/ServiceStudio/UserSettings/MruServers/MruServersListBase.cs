namespace ServiceStudio.UserSettings.MruServers
{
    public partial class MruServersListBase<T>
    {
        /// <summary>
        /// A login with an empty user name is stored as a copy whose user name is null, so that it matches the other
        /// entries of its server that have no user.
        /// </summary>
        private static T ReplaceEmptyUsernameByNull(T entry)
        {
            if (entry == null || entry.UserName == null || entry.UserName.Length > 0)
            {
                return entry;
            }
            var copy = (T)entry.Clone();
            copy.UserName = null;
            return copy;
        }
    }
}
