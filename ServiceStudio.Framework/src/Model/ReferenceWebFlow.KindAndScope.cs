/*
 * Describes how a referenced UI flow lists its properties, reacts to changes in its children, and
 * declares its kind metadata, with a scope cache and entry that add nothing to their bases. The
 * property list is built once under a lock on the type and shared by every instance. When a child
 * is deleted and the flow has no children left, the flow deletes itself. A change to its web block
 * references can make the owning eSpace re-verify. The nested Kind fixes the tag, icon, tree
 * placement and allowed parent (a Reference), lists the properties and child collections, and
 * supplies import hooks used when the flow is brought in as a top-level reference element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Properties;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Verify;
using MetaModel = BridaNia.MetaModel;
using ImplObjects = BridaNia.Model.Implementation;
using static ServiceStudio.Model.ModelExtensions;
using BridaNia.Model.Concurrency;
using ServiceStudio.Undo;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web;

namespace ServiceStudio.Model
{
    public sealed partial class ReferenceWebFlow :
        AbstractObject,
        IUIFlowSignature,
        IWebFlowSignature,
        IPassiveTopLevelReferenceElement
    {
        /// <summary>
        /// Static, so all instances share it; it is first set inside the PropertyCollection getter.
        /// </summary>
        private static List<PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
        private static List<PropertyDescriptors.IPropertyDescriptor> propertyCollection;
        protected override List<PropertyDescriptors.IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // Locking on the type makes one thread build the shared list while the others wait
                // and then get that same list, so it is never built twice or seen half filled.
                lock (typeof(ReferenceWebFlow))
                {
                    if (inheritedProperties == null)
                    {
                        inheritedProperties = new List<PropertyDescriptors.IPropertyDescriptor>();
                    }
                    if (propertyCollection == null)
                    {
                        propertyCollection = new List<PropertyDescriptors.IPropertyDescriptor>();
                        // Inherited descriptors come first and this kind's own descriptors follow;
                        // CustomizePropertiesOrder then reorders the result once, before the list
                        // is cached.
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        CustomizePropertiesOrder(propertyCollection);
                    }
                    return propertyCollection;
                }
            }
        }

        protected override void ForEachNameUsedInReferenceDependentChildren(Action<AbstractObject> action)
        {
            base.ForEachNameUsedInReferenceDependentChildren(action);

            // After the base pass, the action is also applied to each direct child that implements
            // INodeWithFlowInNameUsedInReference, so those children are visited as well.
            this.GetDirectChildrenOfType<INodeWithFlowInNameUsedInReference>().Apply(obj => action(obj.AsAbstractObject));
        }

        protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
        {
            base.OnAfterCollectionUpdate(collection, reason);

            // The ScreenFlow was deleted, must delete the references it has
            if (reason == UpdateReason.ChildDeleted && !DirectChildren.Any())
            {
                // For example, deleting the only referenced screen, with no blocks and no
                // exception handler, leaves no direct children, and the flow removes itself.
                Delete();
            }

            // Reference Web Blocks are Client HTML / JS Cacheable. JQueryVersion is inherited by ReferenceWebBlocks from the OwnerESpace
            // Change the version to what the owner is and invalidate the ReferenceWebBlocks hashes
            if (collection == ReferenceWebBlocksCollectionMetadata && Parent.JQueryVersion != OwnerESpace.JQueryVersion)
            {
                // Only creating or deleting a web block reference triggers this, and only when the
                // parent's JQueryVersion differs from the owner eSpace's; other update reasons, or
                // matching versions, leave the cache alone.
                if (reason == UpdateReason.ChildCreated || reason == UpdateReason.ChildDeleted)
                {
                    OwnerESpace.InvalidateSelfVerifyCache();
                }
            }

        }

        #region Custom properties

        public bool Hidden
        {
            // Hidden is derived and never stored: it is true only when every referenced block and
            // screen is hidden and no exception handler exists. All returns true on an empty
            // sequence, so a flow with no blocks, no screens and no handler counts as hidden.
            get { return ReferenceWebBlocks.All(webBlock => webBlock.Hidden) && ReferenceWebScreens.All(webScreen => webScreen.Hidden) && FlowExceptionHandler == null; }

            // The setter stores nothing; it asserts that the assigned value equals the derived
            // Hidden, so assigning any other value fails.
            set { value.MustBeEqualTo(Hidden); }
        }

        internal override void InnerVerify(Action<VerifyMessage> addMessage)
        {
            base.InnerVerify(addMessage);
        }

        internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            base.RefreshState(reason, wasSet, additionalDataGetter);
            // Only when Name was set during this refresh is the compilation-interface hash of
            // every referenced web block invalidated; changes to other properties leave those
            // hashes as they are.
            if (wasSet(NamePropertyMetadata))
            {
                ReferenceWebBlocks.Apply(block => block.InvalidateHashes(HashType.CompilationInterface));
            }
        }

        /// <summary>
        /// Both CanBeUserDeleted and IsUserVisible follow Hidden, so a hidden flow can neither be
        /// deleted by the user nor shown.
        /// </summary>
        public override bool CanBeUserDeleted { get { return !Hidden; } }

        public override bool IsUserVisible { get { return !Hidden; } }

        protected override void CustomizePropertiesOrder(List<PropertyDescriptors.IPropertyDescriptor> properties)
        {
            base.CustomizePropertiesOrder(properties);
            // Places the original name directly after the name in the list built by
            // PropertyCollection.
            properties.MoveAfter(OriginalNamePropertyDescriptor, NamePropertyDescriptor);
        }

        private void ClearFlowExceptionHandler()
        {
            // Precondition: a handler must already be set, so this cannot be used to clear one
            // that is already null.
            FlowExceptionHandler.MustBeSet();
            FlowExceptionHandler = null;
        }

        public sealed partial class Kind : AbstractObjectKind<Kind>
        {
            public override string TagName { get { return "ReferenceWebFlow"; } }
            public override string DisplayName { get { return "UI Flow"; } }
            public override ImplObjects.SoftwareUnitClass SoftwareUnitClass { get { return ImplObjects.SoftwareUnitClass.UIFlow; } }
            /// <summary>
            /// The icon is loaded once into a static field, and every call returns that same
            /// object.
            /// </summary>
            public override Icon Icon { get { return _icon; } } private static readonly Icon _icon = "ServiceStudio.Framework/Images/WebFlow.ico".ToIcon();
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) { return new ReferenceWebFlow(key); }
            /// <summary>
            /// Kinds that are not top-level reference elements need only the base check; for
            /// top-level reference element kinds, this flow, acting as
            /// ITopLevelReferenceElementParent, must also accept the child.
            /// </summary>
            public override bool AllowImportOf(AbstractObject self, AbstractObjectKind childKind, Func<string, IImportAdditionalData> childAdditionalDataGetter)
                => base.AllowImportOf(self, childKind, childAdditionalDataGetter) && (!childKind.IsTopLevelReferenceElement || ((ITopLevelReferenceElementParent)self).AllowImportOf(childKind, childAdditionalDataGetter));
            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) { return new ReferenceWebFlow(key); }
            protected override string ESpaceTreeFolder { get { return "UI Flows"; } }
            public override string ESpaceTreeTab { get { return "Interface"; } }
            public override string GetESpaceTreeTabForObject(AbstractObject obj) { return ESpaceTreeTab; }

            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                // The only parent kind allowed is Reference, and the base rules must pass as well.
                return BaseIsAllowedInKind(parentKind) && parentKind == AbstractObjectKind<Reference.Kind>.Instance;
            }

            public override bool IsShownInESpaceTree { get { return true; } }
            public override MetaModel.Enumerations.RuntimeKind RuntimeKind { get { return MetaModel.Enumerations.RuntimeKind.UI_WEB; } }
            public override int PropertyHelpId { get { return 4034; } }
            public override int HelpId { get { return 17149; } }
            public override bool StoresTextResources { get { return false; } }
            public override string DocName => "WebFlowReference";
            public override bool DocSummary => true;
            public override bool MergeNotRequiredToBringAllChildren => true;

            /// <summary>
            /// Yields 15 descriptor and metadata pairs in a fixed order; this order is what
            /// SpecificPropertyCollection is expected to supply before CustomizePropertiesOrder
            /// moves the original name after the name.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(HTTPSecurityPropertyDescriptor, HTTPSecurityPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(IntegratedAuthenticationPropertyDescriptor, IntegratedAuthenticationPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(InternalAccessPropertyDescriptor, InternalAccessPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(OriginalKeyPropertyDescriptor, OriginalKeyPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(OriginalNamePropertyDescriptor, OriginalNamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(FullSignatureHashPropertyDescriptor, FullSignatureHashPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(CompatibilitySignatureHashPropertyDescriptor, CompatibilitySignatureHashPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(FolderPropertyDescriptor, FolderPropertyMetadata);
                }
            }

            /// <summary>
            /// These three collections are the ones Hidden reads and OnAfterCollectionUpdate reacts
            /// to; when all three are empty after a deletion, the flow deletes itself.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children
            {
                get
                {
                    yield return ReferenceWebScreensCollectionMetadata;
                    yield return ReferenceWebBlocksCollectionMetadata;
                    yield return FlowExceptionHandlerCollectionMetadata;
                }
            }

            /// <summary>
            /// A referenced flow declares no runtime properties, so an empty sequence is returned
            /// rather than null.
            /// </summary>
            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties => Enumerable.Empty<Triplet<string, bool, string>>();

            public override bool IsTopLevelReferenceElement => true;

            /// <summary>
            /// The base result is used when there is one; when it is null, the referer resolves the
            /// top-level reference or reference element from the original identifier through the
            /// importer.
            /// </summary>
            public override AbstractObject CreateReferenceOnImport(CreateReferenceOnImportArgs args)
                => base.CreateReferenceOnImport(args) ?? args.Referer.GetTopLevelReferenceOrReferenceElementOnImport(args.OriginallyReferedObjectIdentifier, args.Importer);
            /// <summary>
            /// The base data is set first, and then this flow, as an ITopLevelReferenceElement,
            /// adds its own reference-specific import data.
            /// </summary>
            protected override void SetAdditionalData(AbstractObject self, Action<IImportAdditionalData> additionalDataSetter, bool forReference)
            {
                base.SetAdditionalData(self, additionalDataSetter, forReference);
                ((ITopLevelReferenceElement)self).SetAdditionalData(additionalDataSetter, forReference);
            }
        }

        /// <summary>
        /// Converts this kind into a Reference, while PerceivedTargetKind keeps it presented as
        /// this flow kind.
        /// </summary>
        public sealed class FromReferenceWebFlowToReferenceConversion : FromTopLevelReferenceElementToReferenceConversion<FromReferenceWebFlowToReferenceConversion>
        {
            public override AbstractObjectKind SourceKind { get { return AbstractObjectKind<Kind>.Instance; } }
            public override AbstractObjectKind TargetKind { get { return AbstractObjectKind<Reference.Kind>.Instance; } }
            public override AbstractObjectKind PerceivedTargetKind { get { return AbstractObjectKind<Kind>.Instance; } }
        }

        #endregion

        #region Scope

        #region Cache
        /// <summary>
        /// Adds no scope entries beyond those of the base cache.
        /// </summary>
        private class ReferenceWebFlowScopeCache : AbstractObjectScopeCache
        {
            private ReferenceWebFlow Owner { get { return ((ReferenceWebFlow)owner); } }

            public ReferenceWebFlowScopeCache(ReferenceWebFlow owner) : base(owner) {}

            protected override void AddEntries()
            {
                base.AddEntries();

                // Do nothing
            }
        }
        #endregion
        #region Entry
        /// <summary>
        /// Adds nothing to the base entry apart from a typed Owner accessor.
        /// </summary>
        private class ReferenceWebFlowScopeEntry : AbstractObjectScopeEntry
        {
            private ReferenceWebFlow Owner { get { return ((ReferenceWebFlow)OwnerObject); } }

            public ReferenceWebFlowScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceWebFlow owner) : base(parent, context, owner) {}
        }
        #endregion
        #endregion
    }


}
