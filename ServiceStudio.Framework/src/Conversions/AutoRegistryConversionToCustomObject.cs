/*
 * Picks the custom-object implementation that an imported object becomes when it is pasted under a
 * custom-object parent, and forces that choice into the object's implementation key before the
 * shared conversion runs. The candidate list depends only on the parent's descriptor, so it is
 * computed once per descriptor and kept in a locked cache. Each request then filters the cached
 * list against the actual parent instance. IsAllowed and ConvertCriticalPropertyAttributes use the
 * same lookup, so any target that passes IsAllowed has at least one candidate to convert to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Plugins;
using BridaNia.RuntimeCommon;
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Descriptors;

namespace ServiceStudio.Conversions
{
    public abstract class AutoRegistryConversionToCustomObject<ConcreteConversionType> : AutoRegistryKindConversion<ConcreteConversionType> where ConcreteConversionType : AutoRegistryConversionToCustomObject<ConcreteConversionType>, new()
    {
        /// <summary>
        /// Keyed by parent descriptor and holding candidates that have not yet been filtered per
        /// instance; entries are never removed, and the lock below guards all reads and writes.
        /// </summary>
        private Dictionary<CustomObjectDescriptor, IEnumerable<CustomObjectDescriptor>> possibleChildrenCache = new Dictionary<CustomObjectDescriptor, IEnumerable<CustomObjectDescriptor>>();

        private CustomObjectDescriptor GetPossibleCustomObjectImplementation(AbstractObject obj)
        {
            // Takes the first allowed candidate in command-group order; yields null when the
            // parent is not a custom object or has no allowed children.
            return this.GetPossibleCustomObjectChildren(obj.GetParent() as ICustomObject).FirstOrDefault();
        }

        private IEnumerable<CustomObjectDescriptor> GetPossibleCustomObjectChildren(ICustomObject customObjectParent)
        {
            if (customObjectParent != null)
            {
                var parentDescriptor = customObjectParent.GetCustomObjectDescriptor();
                if (parentDescriptor != null)
                {
                    IEnumerable<CustomObjectDescriptor> possibleChildrenCustomObjects;

                    // Only the cache lookup and fill happen under the lock; the per-instance
                    // filter below runs outside it.
                    lock (this.possibleChildrenCache)
                    {
                        if (!this.possibleChildrenCache.TryGetValue(parentDescriptor, out possibleChildrenCustomObjects))
                        {
                            possibleChildrenCustomObjects = InnerGetPossibleCustomObjectChildren(parentDescriptor);
                            this.possibleChildrenCache[parentDescriptor] = possibleChildrenCustomObjects;
                        }
                    }

                    // Filtering is left out of the cache because IsAllowedIn depends on the parent
                    // instance, not only its descriptor; the query runs lazily each time it is
                    // enumerated.
                    return from newChildDescriptor in possibleChildrenCustomObjects
                           where newChildDescriptor.IsAllowedIn(customObjectParent, true)
                           select newChildDescriptor;
                }
            }

            return Enumerable.Empty<CustomObjectDescriptor>();
        }

        private IEnumerable<CustomObjectDescriptor> InnerGetPossibleCustomObjectChildren(CustomObjectDescriptor parentDescriptor)
        {
            // ToArray materializes the sorted list so the cached value is not re-queried. Sorting
            // by group order and then by order within the group decides which candidate
            // FirstOrDefault picks.
            return (from descriptor in parentDescriptor.GetPossibleChildrenForKind(TargetKind)
                    where descriptor.AllowsCopyPaste()
                    orderby descriptor.GetCommandsGroupOrder(), descriptor.GetCommandsInGroupOrder()
                    select descriptor).ToArray();
        }

        public override void ConvertCriticalPropertyAttributes(AbstractObject obj, IObjectCriticalPropertiesConverter converter, Func<string, IImportAdditionalData> sourceAdditionalData)
        {
            var customObject = (ICustomObject)obj;

            // discover the possible custom-object implementation and set the property accordingly...
            CustomObjectDescriptor customObjectImpl = GetPossibleCustomObjectImplementation(obj).AndCheckNotNull();
            // The Guid is read through AbstractCustomObjectDescriptor, so the chosen descriptor
            // must derive from it or the cast throws.
            Guid customObjectImplGuid = ((AbstractCustomObjectDescriptor)customObjectImpl).GetGuid();

            // The key is forced before base conversion so the base step already sees the chosen
            // implementation.
            converter.ForcePropertyValue(customObject.CustomObjectImplKeyPropertyMetadata, customObjectImplGuid);

            base.ConvertCriticalPropertyAttributes(obj, converter, sourceAdditionalData);
        }

        public override bool IsAllowed(IImportTarget target, Func<string, IImportAdditionalData> sourceAdditionalData)
        {
            // A target that is not a custom object gives null, which yields an empty sequence and
            // so false.
            var customObject = target.Object as ICustomObject;
            return GetPossibleCustomObjectChildren(customObject).Any();
        }
    }
}
