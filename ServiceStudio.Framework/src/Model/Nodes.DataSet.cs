/*
 * Builds data set nodes and keeps their client-side flag consistent with their parent. Some
 * constructors take isClientSide explicitly, while others derive it from whether the parent is
 * inside a client-side context. The creating constructors run OnAfterInit while holding the write
 * lock. When the flag is set by a refresh, or when the node starts to be deleted, an IAsyncAction
 * parent is asked to recursively invalidate its async state. Verification reports data sets placed
 * in function client flows and any mismatch between the stored flag and the value derived from the
 * parent.
 */
namespace ServiceStudio.Model
{
    using System;
    using System.Linq;

    using BridaNia.Internal.Db;
    using BridaNia.ObjectKeys;
    using ServiceStudio.Import;
    using ServiceStudio.Scope;
    using ServiceStudio.Verify;

    using static ServiceStudio.Model.ModelExtensions;
    using ServiceStudio.Model.PropertyDescriptors;
    using NRImport = ServiceStudio.Import;
    using NRInterfaces = ServiceStudio.Model.Interfaces;

    public static partial class Nodes
    {

        public sealed partial class DataSet : AbstractDataSet, IDataSetInternal
        {
            //FUNCTIONS START
            public sealed override AbstractDataSetKind AbstractDataSetKind => AbstractDataSetKind<DataSet.Kind>.Instance;
            //FUNCTIONS END

            static DataSet()
            {
            }

            /// <summary>
            /// Each typed overload casts its parent to IParent&lt;AbstractNode&gt; and forwards, so
            /// all three parent kinds share the main constructor.
            /// </summary>
            public DataSet(AbstractEntity parent, string name, bool isClientSide) : this((NRInterfaces.IParent<AbstractNode>)parent, name, isClientSide) { }
            public DataSet(AbstractFlow parent, string name, bool isClientSide) : this((NRInterfaces.IParent<AbstractNode>)parent, name, isClientSide) { }
            public DataSet(NRNodes.AbstractWebInteractiveContentNode parent, string name, bool isClientSide) : this((NRInterfaces.IParent<AbstractNode>)parent, name, isClientSide) { }

            /// <summary>
            /// Init a new node contained within the parent
            /// </summary>
            /// <param name="parent">Data set parent</param>
            /// <param name="name">Name of the data set</param>
            /// <param name="isClientSide">Must be true if the aggregate will run in the browser, i.e. using the Local Storage provider</param>
            public DataSet(NRInterfaces.IParent<AbstractNode> parent, String name, Boolean isClientSide)
                : base(parent, name, isClientSide)
            {
                // OnAfterInit runs under the write lock, and the finally block releases the lock
                // even if OnAfterInit throws.
                EnterWriteLock();
                try
                {
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /**
             * This constructor is only used when importing objects from other bundles
             */
            private DataSet(ObjectKey key) : base(key) { }

            /// <summary>
            /// Same as the public constructor but with a caller-supplied ObjectKey.
            /// </summary>
            [ModelAPIConstructor]
            internal DataSet(NRInterfaces.IParent<AbstractNode> parent, ObjectKey key, String name, Boolean isClientSide)
                : base(parent, key, name, isClientSide)
            {
                EnterWriteLock();
                try
                {
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// This constructor is only used by [Copy]/[SmartPaste]/[Import]
            /// </summary>
            public DataSet(Undo.IUndoDeserializer reader) : base(reader) { }
            /// <summary>
            /// This override never excludes a data set from scope, whatever the context or property
            /// being edited.
            /// </summary>
            protected sealed override Boolean InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition) { return false; }

            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                return new DataSetScopeEntry(parent, context, this);
            }

            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new DataSetScopeCache(this);
            }

            /// <summary>
            /// The flag is taken from the parent at construction, so a data set created under a
            /// client-side parent starts out client side.
            /// </summary>
            public DataSet(NRInterfaces.IParent<AbstractNode> parent, String name)
                : this(parent, name, CalculateIsClientSide(parent)) { }

            /// <summary>
            /// Key-taking variant that derives the flag from the parent; CreateWithGivenKey goes
            /// through it.
            /// </summary>
            [ModelAPIConstructor(Priority=1)]
            private DataSet(NRInterfaces.IParent<AbstractNode> parent, ObjectKey key, String name) : this(parent, key, name, CalculateIsClientSide(parent)) { }

            /// <summary>
            /// The parent is cast to IObject, so a parent that does not implement it throws
            /// InvalidCastException. The result is that object's IsInsideClientSide.
            /// </summary>
            internal static Boolean CalculateIsClientSide(NRInterfaces.IParent<AbstractNode> parent)
            {
                return ((NRInterfaces.IObject)parent).AsAbstractObject.IsInsideClientSide;
            }

            private Boolean CalculateIsClientSide()
            {
                return CalculateIsClientSide(this.Parent);
            }

            internal static DataSet CreateWithGivenKey(NRInterfaces.IParent<AbstractNode> parent, ObjectKey key, String name)
            {
                return new DataSet(parent, key, name);
            }

            /// <summary>
            /// A data set is async exactly when it is client side.
            /// </summary>
            internal Boolean IsAsync => this.IsClientSide;

            /// <summary>
            /// After the base refresh, the dependent caches are invalidated only when IsClientSide
            /// was set, because IsAsync follows that flag.
            /// </summary>
            internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, Boolean> wasSet,
                Func<String, NRImport.IImportAdditionalData> additionalDataGetter)
            {
                base.RefreshState(reason, wasSet, additionalDataGetter);
                if (wasSet(Nodes.AbstractDataSet.IsClientSidePropertyMetadata))
                {
                    InvalidateDependentCaches();
                }
            }

            protected override void InnerVerifyNode(Action<VerifyMessage> addMessage)
            {
                base.InnerVerifyNode(addMessage);

                // Any data set whose direct parent is a client action flow marked as a function
                // gets this message.
                NRFlows.AbstractClientActionFlow flow = this.Parent as NRFlows.AbstractClientActionFlow;
                if (flow != null && flow.IsFunction)
                {
                    addMessage(new VerifyMessage(this, VerifyMessageId.InvalidFunction_UnsupportedLocalStorage, flow.DisplayName, this.DisplayName));
                }

                // Validate LocalStorage AggregateNode execution
                if (IsClientSide != CalculateIsClientSide())
                {
                    // For example, if IsClientSide is true but the parent is not inside a
                    // client-side context, the message carries "Local Storage" and the display
                    // name of the parent's kind.
                    addMessage(new VerifyMessage(this, VerifyMessageId.InvalidDataSet_InvalidExecutionContext, IsClientSide ? "Local Storage" : "Database", ((NRInterfaces.IObject)this.Parent).AsAbstractObject.AbstractObjectKind.GetDisplayName(((NRInterfaces.IObject)this.Parent).AsAbstractObject)));
                }
            }

            /// <summary>
            /// Removing this node may change whether its parent is async, so the parent's cache is
            /// invalidated once the base step has run.
            /// </summary>
            protected override void OnStartingToDelete()
            {
                base.OnStartingToDelete();
                InvalidateDependentCaches();
            }

            /// <summary>
            /// Only a parent that implements IAsyncAction is affected; for any other parent this
            /// does nothing.
            /// </summary>
            private void InvalidateDependentCaches()
            {
                if (this.Parent is NRInterfaces.IAsyncAction a)
                {
                    a.RecursivelyInvalidateIsAsync();
                }
            }
        }
    }
}
