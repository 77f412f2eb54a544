using BridaNia.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Verify;
using ServiceStudio.Serialization;
using BridaNia.RuntimeCommon;

using BridaNia.Internal.Db;
using AbstractMasterFolder = ServiceStudio.Model.MasterFolder;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using ReferenceWebFlow = ServiceStudio.Model.NewRuntime.ReferenceWebFlow;
using ReferenceTheme = ServiceStudio.Model.NewRuntime.ReferenceTheme;
using System.Linq.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Undo;
using BridaNia.ObjectKeys;
using ServiceStudio.DragDrop;
using BridaNia.MetaModel.Enumerations;
using ServiceStudio.CopyPaste;

namespace ServiceStudio.Model
{
    public sealed partial class Reference : AbstractObject, ITopLevelReferenceElementParent, IReferer
    {
        private AbstractScopeCache _scopeCache;

        public override ISSReadOnlyCollection<IReferedInScope> VariablesInMicroflowScope
        {
            get
            {
                // Roles, actions and client actions are the only children that microflows inside
                // this reference can see in scope.
                var result = new DeferredSSCollection<IReferedInScope>();
                result.Push(ReferenceRoles);
                result.Push(ReferenceActions);
                result.Push(ReferenceClientActions);
                return result.AsReadOnly();
            }
        }

        public AbstractMasterFolder MasterFolder
        {
            get
            {
                // Walk up through any nesting of reference folders until reaching the first folder
                // that is not one.
                AbstractModelFolder current = this.Folder;
                ReferenceModelFolder subRef = current as ReferenceModelFolder;
                while (subRef != null)
                {
                    current = subRef.Folder;
                    subRef = current as ReferenceModelFolder;
                }
                // Returns null when the top folder reached is not a master folder, for example
                // when the reference has no folder.
                AbstractMasterFolder folder = current as AbstractMasterFolder;
                if (folder == null) return null;
                return folder;
            }
        }


        #region Scope


        public override ScopeEntry ScopeEntryForChildren(ScopeEntry parent, AbstractObject context)
        {
            // A collaborative user gets its own kind of scope entry; all other users get the plain
            // reference scope entry.
            if (IsInCollaborativeUser)
            {
                return this.ToScopeEntry(parent, context, new CollaborativeReferenceScopeEntry(parent, context, this));
            }
            return this.ToScopeEntry(parent, context, new ReferenceScopeEntry(parent, context, this));
        }

        /// <summary>
        /// Tenant-identifier checks are added only when the reference sits directly in a master
        /// folder; any other folder adds nothing.
        /// </summary>
        static partial void AbstractObjectAddTenantIdChecksForReference(List<Action<VerifyMessage>> result, AbstractModelFolder folder)
        {
            if (folder is MasterFolder folderMaster)
                folderMaster.AddTenantIdChecksForReferences(result);
        }

        #endregion

        public override IEnumerable<global::ServiceStudio.Model.Interfaces.IObject> Referers
        {
            // A reference is never reported as being used by anything, so this always yields an
            // empty sequence.
            get { yield break; }
        }

        public override AbstractScopeCache ScopeCache
        {
            // The scope cache is created lazily on first access and then reused.
            get { return _scopeCache ?? (_scopeCache = new ReferenceScopeCache(this)); }
        }

        private class ReferenceScopeCache : AbstractObjectScopeCache
        {
            private Reference Owner { get { return (Reference)owner; } }

            public ReferenceScopeCache(Reference owner) : base(owner) { }

            protected override void AddEntries()
            {
                base.AddEntries();

                // Only actions and client actions are added to the cache, and each collection is
                // skipped when its metadata is excluded.
                if (!AvoidEntry(ReferenceActionsCollectionMetadata))
                {
                    Owner.ReferenceActions.Apply(obj => { Add(obj); });
                }
                if (!AvoidEntry(ReferenceClientActionsCollectionMetadata))
                {
                    Owner.ReferenceClientActions.Apply(obj => { Add(obj); });
                }
            }
        }


        /// <summary>
        /// Any referent change made through this object invalidates caches for the whole session.
        /// </summary>
        bool IReferer.InvalidatesCacheThroughoutSession => true;

        bool IReferer.TryAddReferent(global::ServiceStudio.Model.Interfaces.IObject value) => TryAddReferent(value);

        bool IReferer.TryRemoveReferent(global::ServiceStudio.Model.Interfaces.IObject value) => TryRemoveReferent(value);

            }
        }

        // moved from Reference.KindScopeAndVerify.cs: HasExtensionContent reads ReferenceExtensionContent.Attributes, which is declared
        // nowhere; nothing calls it
        #region ExtensionContent
        public bool HasExtensionContent
        {
            get
            {
                // True when the extension content has no attributes, following the same negated
                // pattern as the other Has flags.
                return !this.ReferenceExtensionContent.Attributes.Any();
            }
        }
        #endregion
    }
}
