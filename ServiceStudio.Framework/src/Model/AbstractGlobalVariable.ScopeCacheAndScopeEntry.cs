/*
 * Gives AbstractGlobalVariable its scope cache and scope entry types, each derived from the
 * AbstractVariable versions. The cache is created for one global variable. The entry is created
 * from a parent scope entry, a context object and that variable. Both forward their arguments
 * unchanged to the base constructors, and both expose the owner typed as AbstractGlobalVariable.
 */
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
        /// <summary>
        /// Base class representing a Global Variable
        /// </summary>
        public abstract partial class AbstractGlobalVariable : AbstractVariable, IObjectWithDescription
        {
            protected class AbstractGlobalVariableScopeCache : AbstractVariableScopeCache
            {
                private AbstractGlobalVariable Owner
                {
                    // The cast assumes owner is still the AbstractGlobalVariable handed to the
                    // constructor; another type would throw.
                    get { return (AbstractGlobalVariable)owner; }
                }

                public AbstractGlobalVariableScopeCache(AbstractGlobalVariable owner) : base(owner)
                {
                }
                protected override void AddEntries()
                {
                    // Keeps the base entry set unchanged; no global-variable-specific entries are
                    // added here.
                    base.AddEntries();
                }
            }

            protected class AbstractGlobalVariableScopeEntry : AbstractVariableScopeEntry
            {
                private AbstractGlobalVariable Owner
                {
                    // Returns the base OwnerObject cast to the concrete global variable type.
                    get { return (AbstractGlobalVariable)OwnerObject; }
                }

                public AbstractGlobalVariableScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, AbstractGlobalVariable owner)
                    : base(parent, context, owner)
                {
                }
            }
        }
    }
}
