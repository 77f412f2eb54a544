/*
 * Supplies the collection metadata and the scope cache and scope entry types for
 * AbstractScopedVariableWithDefaultValue. Its metadata enumeration yields only the default value
 * collection. That same DefaultValueCollectionMetadata is also reused by other variable classes.
 * The cache covers one scoped variable with a default value. The entry joins a parent scope entry,
 * a context object and that variable. Both hand everything to the AbstractScopedVariable base
 * types and add no state of their own.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using GoldParser;
using BridaNia;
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
        /// <summary>
        /// Base class representing a Variable
        /// </summary>
        public abstract partial class AbstractScopedVariableWithDefaultValue : AbstractScopedVariable, IObjectWithDefaultValue
        {
            /// <summary>
            /// Hides the inherited static method with a lazy one-item sequence; calls made through
            /// a base class name still get the base list.
            /// </summary>
            internal new static IEnumerable<CollectionMetadata> GetCollectionMetadataEnumerable()
            {
                yield return DefaultValueCollectionMetadata;
            }

            protected class AbstractScopedVariableWithDefaultValueScopeCache : AbstractScopedVariableScopeCache
            {
                private AbstractScopedVariableWithDefaultValue Owner
                {
                    // Throws InvalidCastException if owner is not an
                    // AbstractScopedVariableWithDefaultValue.
                    get { return (AbstractScopedVariableWithDefaultValue)owner; }
                }

                public AbstractScopedVariableWithDefaultValueScopeCache(AbstractScopedVariableWithDefaultValue owner) : base(owner)
                {
                }
                protected override void AddEntries()
                {
                    // Leaves the scope exactly as the AbstractScopedVariable cache builds it, with
                    // no extra entries.
                    base.AddEntries();
                }
            }

            protected class AbstractScopedVariableWithDefaultValueScopeEntry : AbstractScopedVariableScopeEntry
            {
                private AbstractScopedVariableWithDefaultValue Owner
                {
                    // Casts the base OwnerObject to the variable type this entry was built for.
                    get { return (AbstractScopedVariableWithDefaultValue)OwnerObject; }
                }

                public AbstractScopedVariableWithDefaultValueScopeEntry(ServiceStudio.Scope.ScopeEntry parent,
                    AbstractObject context, AbstractScopedVariableWithDefaultValue owner)
                    : base(parent, context, owner)
                {
                }
            }
        }
    }
}
