/*
 * Represents a named, watchable entry in the scope tree that is not backed by its own model
 * object. Its type can be supplied in three ways: as a ready AbstractType, as a factory called on
 * first read, or as a TypeKind that is mapped to the basic type of the context's eSpace. Type
 * resolves whichever applies and caches the result. The icon is picked from the parent's owner
 * object and from this entry's name. The two generation overrides give the names Current, Record
 * and List special handling, so they keep tracking changes even without an owner object.
 */
using System;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.Variables;

namespace ServiceStudio.Scope
{
    public class RuntimeProperty : ScopeEntry, IWatchableScopeEntry
    {
        /// <summary>
        /// Resolved type. The AbstractType constructors set it directly; otherwise it is filled on
        /// the first read of Type.
        /// </summary>
        internal AbstractType type;
        internal Func<AbstractType> getScopeEntryType;
        private readonly string name;
        private readonly bool isReadOnly;
        private readonly TypeKind typeKind;
        /// <summary>
        /// Left null when no folder was given and the parent is a non-root entry.
        /// </summary>
        private string scopeTreeFolder;

        public static readonly Icon RuntimePropertyIcon = "ServiceStudio.Framework/Images/RuntimeProperty.ico".ToIcon();

        public override string Name => name;

        public override bool IsReadOnly => isReadOnly;

        /// <summary>
        /// Resolution order: an already stored type wins, then the factory, then the basic type for
        /// typeKind. Because ??= stores only non-null results, a factory that returns null is
        /// called again on every read.
        /// </summary>
        public override AbstractType Type =>
            this.type ??= (getScopeEntryType == null ? context.OwnerESpace.GetBasicTypeForUnderlyingType(typeKind) : getScopeEntryType());

        /// <summary>
        /// Passes a null name, so the IsDataFetched and HasFetchError rule in the private overload
        /// can never match here; only the parent's kind decides the icon.
        /// </summary>
        public static Icon GetRuntimePropertyIcon(AbstractObject parent) => RuntimeProperty.GetRuntimePropertyIcon(parent, null);
        private static Icon GetRuntimePropertyIcon(AbstractObject parent, string name)
        {
            // This check runs first, so if a parent also matches the next rule, these two status
            // names still get the runtime-property icon.
            if (parent is IViewDataSourceWithDataFetchStatus && (name == "IsDataFetched" || name == "HasFetchError"))
                return RuntimeProperty.RuntimePropertyIcon;

            // Outputs of queries, test query executions, data sets, and JSON serialize and
            // deserialize are shown with the generic output parameter icon.
            if (parent is AbstractQuery || parent is TestNodes.ExecuteQuery || parent is AbstractDataSet || parent is JSONDeserialize || parent is JSONSerialize)
                return GenericOutputParameter.Kind.Instance.Icon;

            return RuntimeProperty.RuntimePropertyIcon;
        }

        /// <summary>
        /// Uses the owner object of the parent scope entry, not this entry's own context.
        /// </summary>
        public override Icon Icon => RuntimeProperty.GetRuntimePropertyIcon(Parent.OwnerObject, Name);

        public RuntimeProperty(ScopeEntry parent, AbstractObject context, string name, bool isReadOnly, TypeKind typeKind)
            : this(parent, context, name, isReadOnly, typeKind, null, null, null)
        {
        }

        /// <summary>
        /// Passes typeKind as 0, but that value is consulted only when both the factory and the
        /// stored type are null.
        /// </summary>
        public RuntimeProperty(ScopeEntry parent, AbstractObject context, string name, bool isReadOnly, Func<AbstractType> getScopeEntryType)
            : this(parent, context, name, isReadOnly, 0, getScopeEntryType, null, null)
        {
        }

        public RuntimeProperty(ScopeEntry parent, AbstractObject context, string name, bool isReadOnly, AbstractType type)
            : this(parent, context, name, isReadOnly, 0, null, type, null)
        {
        }

        public RuntimeProperty(ScopeEntry parent, AbstractObject context, string name, bool isReadOnly, AbstractType type, string scopeTreeFolder)
            : this(parent, context, name, isReadOnly, 0, null, type, scopeTreeFolder)
        {
        }

        private RuntimeProperty(ScopeEntry parent, AbstractObject context, string name, bool isReadOnly, TypeKind typeKind, Func<AbstractType> getScopeEntryType, AbstractType type, string scopeTreeFolder)
            : base(parent, context)
        {
            this.name = name;
            this.isReadOnly = isReadOnly;
            this.typeKind = typeKind;
            this.getScopeEntryType = getScopeEntryType;
            this.type = type;
            // With no folder given, only top-level entries (no parent, or a ScopeEntryRoot parent)
            // default to "Locals"; nested entries keep a null folder.
            if (StringUtils.IsEmpty(scopeTreeFolder))
            {
                if (parent == null || parent is ScopeEntryRoot)
                    this.scopeTreeFolder = "Locals";
            }
            else
            {
                this.scopeTreeFolder = scopeTreeFolder;
            }
        }

        public override string ScopeTreeFolder => scopeTreeFolder;

        public override long Generation
        {
            get
            {
                // Without an owner object, an entry reports generation 0 unless it is named
                // Current, Record or List; those three fall through to the base generation.
                if (OwnerObject == null && !(Name == "Current" || Name == "Record" || Name == "List"))
                    return 0;
                return base.Generation;
            }
        }

        public override long ChildrenGeneration
        {
            get
            {
                // For these names, the children can change when either the type's children or the
                // parent's children change, so the larger of the two generations is reported. With
                // no type, the parent's generation alone is used.
                if (Name == "Current" || Name == "Record" || Name == "List")
                {
                    if (Type != null)
                        return Math.Max(Type.ScopeEntryChildrenGeneration, parent.ChildrenGeneration);
                    else
                        return parent.ChildrenGeneration;
                }

                return base.ChildrenGeneration;
            }
        }

        public bool IsIndeedWatchable => true;
    }
}
