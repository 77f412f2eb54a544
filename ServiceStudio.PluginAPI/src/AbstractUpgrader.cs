using ServiceStudio.PluginAPI.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.PluginAPI
{
    /// <summary>
    /// Base class that must be subclassed when an upgrade of custom objects is necessary
    /// </summary>
    public abstract class AbstractUpgrader : IDiscoverable
    {
        /// <summary>
        /// Returns a collection of upgraders for plugins that are more recent than the one passed as parameter.
        /// </summary>
        /// <param name="version">Version of the plugin</param>
        /// <returns>A collection of upgraders</returns>
        public static IEnumerable<AbstractUpgrader> GetApplicableUpgraders(Version version)
        {
            // Upgraders is kept sorted by version, so SkipWhile drops every upgrader at or below
            // the given version and yields the newer ones in ascending order. For example, with
            // upgraders at 1.0, 1.2 and 2.0 and version 1.2, only 2.0 is returned.
            return Upgraders.SkipWhile(upgrader => upgrader.Key <= version).Select(upgrader => upgrader.Value);
        }

        /// <summary>
        /// Version of the plugin this upgrader applies to
        /// </summary>
        public abstract Version Version { get; }

        /// <summary>
        /// Performs the actions necessary to upgrade a custom object
        /// </summary>
        /// <param name="obj">Custom object to upgrade</param>
        public abstract void Upgrade(ICustomObject obj);

        /// <summary>
        /// Checks if this upgrader applies to the given custom object
        /// </summary>
        /// <param name="obj">The object to upgrade.</param>
        /// <returns><c>True</c>, if this upgrader applies to the object, <c>false</c> otherwise.</returns>
        public abstract bool AppliesTo(ICustomObject obj);

        /// <summary>
        /// This constructor is inserted into the Upgraders
        /// </summary>
        protected AbstractUpgrader() => Upgraders.Add(Version, this);

        /// <summary>
        /// Collection of registered upgraders, sorted by version.
        /// </summary>
        private static SortedList<Version, AbstractUpgrader> Upgraders = new SortedList<Version, AbstractUpgrader>();
    }

    /// <summary>
    /// Base class that must be subclassed when an upgrade of custom objects is necessary
    /// </summary>
    /// <typeparam name="ConcreteType">Auto reference to the concrete final realization</typeparam>
    /// <typeparam name="CustomObjectType">The specific type of the CustomObject to upgrade</typeparam>
    public abstract class AbstractUpgrader<ConcreteType, CustomObjectType> : AbstractUpgrader
        where ConcreteType : AbstractUpgrader<ConcreteType, CustomObjectType>, new()
        where CustomObjectType : ICustomObject
    {
        /// <summary>
        /// The singletion instance of an upgrader
        /// </summary>
        public static readonly ConcreteType Instance = new ConcreteType();

        /// <summary>
        /// Performs the actions necessary to upgrade a custom object
        /// </summary>
        /// <param name="obj">Custom object to upgrade</param>
        protected abstract void ExecuteUpgrade(CustomObjectType obj);

        /// <summary>
        /// Wrapper for Upgrade(CustomObjectType) to allow for calls form CustomObject
        /// </summary>
        /// <param name="obj">Custom object to upgrade</param>
        public override void Upgrade(ICustomObject obj) => ExecuteUpgrade((CustomObjectType) obj);

        /// <summary>
        /// Checks if this upgrader applies to the given custom object
        /// </summary>
        /// <param name="obj">The object to upgrade.</param>
        /// <returns><c>True</c>, if this upgrader applies to the object, <c>false</c> otherwise.</returns>
        public override bool AppliesTo(ICustomObject obj) => obj is CustomObjectType;
    }
}
