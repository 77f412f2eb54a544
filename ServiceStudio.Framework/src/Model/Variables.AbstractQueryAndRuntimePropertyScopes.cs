/*
 * Adds scope-tree support to query parameters and non-builtin runtime properties through pairs of
 * nested cache and entry classes that extend the ones of their base variable classes. Each cache
 * adds only the entries its base cache adds. Each entry is built from a parent entry, a context
 * object and the owning variable. Query parameter entries go in the "Locals" folder, while runtime
 * property entries keep the folder of their base entry.
 */
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;

namespace ServiceStudio.Model
{
    public static partial class Variables
    {
        public abstract partial class AbstractQueryParameter :
            AbstractVariable, IQueryParameter, IInputParameterWithTestValue
        {
        /// <summary>
        /// Every concrete query parameter class must supply its kind here, since this class is
        /// abstract.
        /// </summary>
        public abstract global::ServiceStudio.Model.Variables.AbstractQueryParameterKind AbstractQueryParameterKind { get; }
            #region Model

            protected class AbstractQueryParameterScopeCache : AbstractVariable.AbstractVariableScopeCache
            {
                /// <summary>
                /// Typed view of the base owner field; the constructor accepts only an
                /// AbstractQueryParameter, so this cast holds.
                /// </summary>
                private AbstractQueryParameter Owner => (AbstractQueryParameter)owner;

                public AbstractQueryParameterScopeCache(AbstractQueryParameter owner) : base(owner) { }

                /// <summary>
                /// Adds nothing of its own; an override that adds more should keep the base call so
                /// the inherited variable entries stay in the cache.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            #endregion

            #region Scope

            /// <summary>
            /// Represents a variable in the ServiceStudio.Scope tree
            /// </summary>
            protected class AbstractQueryParameterScopeEntry : AbstractVariableScopeEntry
            {
                /// <summary>
                /// OwnerObject comes from the base entry, which receives the AbstractQueryParameter
                /// passed to the constructor, so this cast holds.
                /// </summary>
                private AbstractQueryParameter Owner => (AbstractQueryParameter)OwnerObject;

                public AbstractQueryParameterScopeEntry(ScopeEntry parent, AbstractObject context, AbstractQueryParameter owner) : base(parent, context, owner) { }

                /// <summary>
                /// The folder name is a constant, so every kind of query parameter lands in one
                /// shared folder.
                /// </summary>
                public override string ScopeTreeFolder => "Locals";
            }
            #endregion
        }


        public abstract partial class AbstractGlobalVariable :
            AbstractVariable, IObjectWithChangeTracking, IObjectWithDefaultValue, IObjectWithDescription
        {
        }

#pragma warning disable CS0660, CS0661
        public abstract partial class AbstractNonBuiltinRuntimeProperty : AbstractVariableWithoutStorage ,IObjectWithTypeProperty, IObjectWithPropertiesReferedByName, IReferer, IWatchable
#pragma warning restore CS0660, CS0661
        {
        /// <summary>
        /// Every concrete runtime property class must supply its kind here.
        /// </summary>
        public abstract global::ServiceStudio.Model.Variables.AbstractNonBuiltinRuntimePropertyKind AbstractNonBuiltinRuntimePropertyKind { get; }
            #region Model

            protected class AbstractNonBuiltinRuntimePropertyScopeCache : AbstractVariableWithoutStorageScopeCache
            {
                private AbstractNonBuiltinRuntimeProperty Owner => (AbstractNonBuiltinRuntimeProperty)owner;

                public AbstractNonBuiltinRuntimePropertyScopeCache(AbstractNonBuiltinRuntimeProperty owner) : base(owner) { }

                /// <summary>
                /// Like the query parameter cache, this adds only the entries of the storage-less
                /// variable base.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            #endregion

            #region Scope

            /// <summary>
            /// Represents a variable in the ServiceStudio.Scope tree
            /// </summary>
            protected class AbstractNonBuiltinRuntimePropertyScopeEntry : AbstractVariableWithoutStorageScopeEntry
            {
                private AbstractNonBuiltinRuntimeProperty Owner => (AbstractNonBuiltinRuntimeProperty)OwnerObject;

                /// <summary>
                /// With no ScopeTreeFolder override, the folder comes from
                /// AbstractVariableWithoutStorageScopeEntry.
                /// </summary>
                public AbstractNonBuiltinRuntimePropertyScopeEntry(ScopeEntry parent, AbstractObject context, AbstractNonBuiltinRuntimeProperty owner) : base(parent, context, owner) { }
            }
            #endregion
        }
    }
}
