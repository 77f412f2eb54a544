/*
 * Defines the scope cache and scope entry types for AbstractCustomRuntimeProperty, each a thin
 * subclass of its non-builtin runtime property counterpart. The cache is built over one property,
 * and the entry is built from a parent scope entry, a context object and the owning property; all
 * of these go straight to the base constructors. Neither type keeps state of its own, and each
 * only exposes the owner as the concrete property type.
 */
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
        public abstract partial class AbstractCustomRuntimeProperty : AbstractNonBuiltinRuntimeProperty
        {
            protected class AbstractCustomRuntimePropertyScopeCache : AbstractNonBuiltinRuntimePropertyScopeCache
            {
                private AbstractCustomRuntimeProperty Owner
                {
                    // The cast relies on the base-held owner being the property passed to the
                    // constructor; any other type would throw InvalidCastException.
                    get { return (AbstractCustomRuntimeProperty)owner; }
                }

                public AbstractCustomRuntimePropertyScopeCache(AbstractCustomRuntimeProperty owner) : base(owner)
                {
                }
                protected override void AddEntries()
                {
                    // Only the base entries are added, so this property's scope matches its
                    // non-builtin base.
                    base.AddEntries();
                }
            }

            protected class AbstractCustomRuntimePropertyScopeEntry : AbstractNonBuiltinRuntimePropertyScopeEntry
            {
                private AbstractCustomRuntimeProperty Owner
                {
                    // Casts the base OwnerObject back to the owning property type.
                    get { return (AbstractCustomRuntimeProperty)OwnerObject; }
                }

                public AbstractCustomRuntimePropertyScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, AbstractCustomRuntimeProperty owner)
                    : base(parent, context, owner)
                {
                }
            }
        }
    }
}
