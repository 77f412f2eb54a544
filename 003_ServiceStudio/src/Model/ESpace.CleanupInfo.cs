namespace ServiceStudio.Model
{
    /*---------------------------
     * BEGIN ABSTRACT OBJECT CLEAN UP
     *--------------------------*/
    public sealed partial class ESpace
    {

        #region Cleanup

        /// <summary>
        /// Holds state used while the module is cleaned up.
        /// </summary>
        partial class CleanupInfo
        {
        }
        #endregion
    }
}
