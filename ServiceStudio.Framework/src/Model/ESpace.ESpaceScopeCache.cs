namespace ServiceStudio.Model
{
    using ServiceStudio.Scope;

    /*---------------------------
     * BEGIN ABSTRACT OBJECT SCOPE CACHE
     *--------------------------*/
    public sealed partial class ESpace
    {
        #region ESpaceScope

        /// <summary>
        /// Scope cache for the module; it adds nothing to the inherited cache.
        /// </summary>
        private partial class ESpaceScopeCache : AbstractObjectScopeCache
        {
        }

        #endregion
    }
}
