/*
 * Base for custom object descriptors. A subclass supplies its property definitions once, and the
 * base caches them both as an ordered array and as a dictionary keyed by property name. Both
 * caches are rebuilt on the next access after ClearPropertiesCache. The Guid comes from a
 * CustomObjectAttribute on the concrete class, read through the cached attribute lookup. The owner
 * plugin can be assigned once, and the Concrete* members return null unless a subclass overrides
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BridaNia.Model.Plugins
{
    public abstract class AbstractCustomObjectDescriptor
    {
        private IDictionary<string, AbstractProperty> propertiesDictionaryCache = null;
        private AbstractProperty[] propertiesCache = null;

        protected abstract IEnumerable<AbstractProperty> InternalGetPropertyDefinitions();

        /// <summary>
        /// Reads the attribute from the runtime type of this instance, with inherited attributes
        /// counted, and yields Guid.Empty when the class has none.
        /// </summary>
        public Guid GetGuid()
        {
            CustomObjectAttribute attribute = this.GetAttribute<CustomObjectAttribute>();
            if (attribute == null) return Guid.Empty;
            return attribute.Guid;
        }

        public virtual bool IsEnabled
        {
            get { return true; }
        }

        public IDictionary<string, AbstractProperty> PropertiesDictionary
        {
            get
            {
                if (this.propertiesDictionaryCache == null) InitPropertyCaches();
                return this.propertiesDictionaryCache;
            }
        }

        public IEnumerable<AbstractProperty> Properties
        {
            get
            {
                if (this.propertiesCache == null) InitPropertyCaches();
                return this.propertiesCache;
            }
        }

        public void ClearPropertiesCache()
        {
            this.propertiesCache = null;
            this.propertiesDictionaryCache = null;
        }

        private void InitPropertyCaches()
        {
            // Both caches are filled together under a lock on this instance. The re-check inside
            // the lock stops a second caller from rebuilding them once the first caller has
            // finished.
            lock (this)
            {
                if (this.propertiesCache == null || this.propertiesDictionaryCache == null)
                {
                    // Get properties from the concrete descriptor
                    var nonCachedProps = InternalGetPropertyDefinitions();

                    // Fill the caches
                    this.propertiesCache = nonCachedProps.ToArray();
                    // ToDictionary throws ArgumentException when two definitions share a Name, and
                    // ArgumentNullException when a Name is null.
                    this.propertiesDictionaryCache = this.propertiesCache.ToDictionary(p => p.Name); ;
                }
            }
        }

        private AbstractPluginDescriptor ownerPlugin;

        public virtual AbstractPluginDescriptor OwnerPlugin
        {
            get { return ownerPlugin; }
            set
            {
                // A second assignment throws, even when it passes the same plugin. Assigning null
                // leaves the owner unset, so a later non-null assignment still succeeds.
                if (this.ownerPlugin != null) throw new InvalidOperationException("Owner plugin already set");
                this.ownerPlugin = value;
            }
        }

        public virtual Type ConcreteInterfaceType
        {
            get { return null; }
        }

        public virtual Type ConcreteClassType
        {
            get { return null; }
        }

        public virtual string ConcreteClassTagName
        {
            get { return null; }
        }
    }
}
