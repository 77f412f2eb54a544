/*
 * Restores this node's event provider reference by name after it was lost, for example through a
 * rename. When an object arrives whose name matches the remembered previous name, Rebind checks it
 * and binds it, then clears the pending value. While a pending value remains, its name is reported
 * as unbound.
 */
namespace ServiceStudio.Model
{
    using BridaNia.RuntimeCommon;
    using ServiceStudio.Model.Interfaces;
    using System.Collections.Generic;

    public static partial class ProcessNodes
    {
        public sealed partial class ConditionalStart
        {
            #region NamedReferences

            #region Entity EventProvider
            /// <summary>
            /// The result stays true whenever the candidate's name does not match the pending
            /// previous name. Only a matching candidate that fails a check returns false, and in
            /// that case the pending value is kept.
            /// </summary>
            bool IObjectWithPropertiesReferedByName.Rebind(IReferedByName renamedObj)
            {
                bool result = true;
                string nameUsedInReference = ((ServiceStudio.Model.Interfaces.IObject)renamedObj).AsAbstractObject.GetNameUsedInReference(this);
                string name = ((ServiceStudio.Model.Interfaces.IObject)renamedObj).AsAbstractObject.Name;
                // The name match ignores case; the name used in the reference is checked only in
                // the next branch.
                if (PreviousEventProviderValue != null && StringUtils.EqualsIgnoreCase(name, PreviousEventProviderValue.PreviousName))
                {
                    var eventProvider = renamedObj as AbstractEntity;
                    // The candidate has the remembered name but is not an AbstractEntity, so it
                    // cannot become the provider.
                    if (eventProvider == null)
                    {
                        result = false;
                    }
                    else if (StringUtils.EqualsIgnoreCase(nameUsedInReference, PreviousEventProviderValue.PreviousNameUsedInReference)
                        && EventProviderPropertyDescriptor.IsValid(this, renamedObj)
                        && IsValidValueForPropertyRebind(EventProviderPropertyDescriptor, renamedObj))
                    {
                        // Clearing the pending value here makes UnboundReferencesNames empty from
                        // now on.
                        EventProvider = eventProvider;
                        PreviousEventProviderValue = null;
                    }
                    else
                    {
                        result = false;
                    }
                }
                return result;
            }

            IEnumerable<string> IObjectWithPropertiesReferedByName.UnboundReferencesNames
            {
                get
                {
                    // Yields at most one name, and only while the provider is still unresolved.
                    if (PreviousEventProviderValue != null)
                    {
                        yield return PreviousEventProviderValue.PreviousName;
                    }
                }
            }
            #endregion
            #endregion
        }
    }
}
