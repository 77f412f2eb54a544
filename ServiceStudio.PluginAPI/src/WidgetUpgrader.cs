using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.PluginAPI.Model.UI.Legacy;

namespace ServiceStudio.PluginAPI
{
    /// <summary>
    /// Base class that must be subclassed when an Widget upgrade is necessary
    /// </summary>
    /// <typeparam name="ConcreteType">Auto reference to the concrete final realization</typeparam>
    public abstract class WidgetUpgrader<ConcreteType> : AbstractUpgrader<ConcreteType, ICustomWidget> where ConcreteType : WidgetUpgrader<ConcreteType>, new()
    {
        /// <summary>
        /// This version of the method checks that the object is an "ICustomWidget" but not an "ILegacyCustomWidget"
        /// </summary>
        /// <param name="obj">The object to upgrade.</param>
        /// <returns><c>True</c>, if this upgrader applies to the object, <c>false</c> otherwise.</returns>
        public override bool AppliesTo(ICustomObject obj) =>
            base.AppliesTo(obj) && !(obj is ILegacyCustomWidget);
    }
}
