/*
 * Reports an upgrade that cannot proceed because of some object in the module. The problem and the
 * suggested remedy are kept as separate properties alongside the formatted message.
 */
namespace ServiceStudio.Model.Exceptions
{
    using System;

    public class UnsupportedUpgradeException : Exception
    {
        /// <summary>
        /// For example, problem "X" and fix "Remove X" give "It's not possible to upgrade modules
        /// containing X. Remove X, and try upgrading again."
        /// </summary>
        const string MsgTemplate = "It's not possible to upgrade modules containing {0}. {1}, and try upgrading again.";

        public UnsupportedUpgradeException(string problematicObjectDescription, string fixDescription) : base(string.Format(MsgTemplate, problematicObjectDescription, fixDescription))
        {
            this.ProblematicObjectDescription = problematicObjectDescription;
            this.FixDescription = fixDescription;
        }

        public UnsupportedUpgradeException(string problematicObjectDescription, string fixDescription, Exception innerException) : base(string.Format(MsgTemplate, problematicObjectDescription, fixDescription), innerException)
        {
            this.ProblematicObjectDescription = problematicObjectDescription;
            this.FixDescription = fixDescription;
        }

        /// <summary>
        /// Rebuilds the text from innerException's two descriptions rather than from message.
        /// innerException must be an UnsupportedUpgradeException, otherwise the cast throws
        /// InvalidCastException; a null one throws NullReferenceException.
        /// </summary>
        public UnsupportedUpgradeException(string message, Exception innerException) : this(((UnsupportedUpgradeException)innerException).ProblematicObjectDescription, ((UnsupportedUpgradeException)innerException).FixDescription, innerException)
        {
        }

        public string ProblematicObjectDescription { get; }
        public string FixDescription { get; }
    }
}
