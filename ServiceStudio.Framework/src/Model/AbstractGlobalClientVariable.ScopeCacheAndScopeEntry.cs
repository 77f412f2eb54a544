/*
 * Declares the collection metadata and the scope cache and scope entry types for
 * AbstractGlobalClientVariable. The static metadata enumeration lists the default value collection
 * as the one collection at this level. The cache wraps one global client variable. The entry links
 * a parent scope entry, a context object and that variable. Both pass their arguments straight to
 * the AbstractVariable base types and add no state.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using GoldParser;
using BridaNia;
using BridaNia.Communication;
using BridaNia.Internal.Db;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Commands;
using static ServiceStudio.Expressions.AbstractExpression;
using BridaNia.Model.Implementation;
using BridaNia.Model;

namespace ServiceStudio.Model
{
    public static partial class Variables
    {
        public abstract partial class AbstractGlobalClientVariable : AbstractVariable, IObjectWithDescription
        {
            /// <summary>
            /// The new modifier hides the inherited static method, so a call through this class
            /// yields this one-item sequence; as an iterator it runs each time it is enumerated.
            /// </summary>
            internal new static IEnumerable<CollectionMetadata> GetCollectionMetadataEnumerable()
            {
                yield return DefaultValueCollectionMetadata;
            }

            protected class AbstractGlobalClientVariableScopeCache : AbstractVariableScopeCache
            {
                private AbstractGlobalClientVariable Owner
                {
                    // Casting owner fails with InvalidCastException if it holds anything other
                    // than the variable given to the constructor.
                    get { return (AbstractGlobalClientVariable)owner; }
                }

                public AbstractGlobalClientVariableScopeCache(AbstractGlobalClientVariable owner) : base(owner)
                {
                }
                protected override void AddEntries()
                {
                    // Contributes no entries beyond those the AbstractVariable cache adds.
                    base.AddEntries();
                }
            }

            protected class AbstractGlobalClientVariableScopeEntry : AbstractVariableScopeEntry
            {
                private AbstractGlobalClientVariable Owner
                {
                    // Reads OwnerObject from the base entry and views it as the global client
                    // variable.
                    get { return (AbstractGlobalClientVariable)OwnerObject; }
                }

                public AbstractGlobalClientVariableScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, AbstractGlobalClientVariable owner)
                    : base(parent, context, owner)
                {
                }
            }
        }
    }
}
