/*
 * Supplies the singleton metadata for ReferenceWebFlow objects: tag name, display name, icons,
 * tree placement, allowed parent, child collections, property list, help ids and import behaviour.
 * The loader and merge factories both build a new ReferenceWebFlow from the given key. Import
 * hooks first run the base kind's logic. They then pass the top-level reference work to the object
 * through the ITopLevelReferenceElementParent and ITopLevelReferenceElement interfaces, which
 * ReferenceWebFlow implements.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Implementation;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.RuntimeCommon;
using static ServiceStudio.Model.Collections;
using BridaNia.Model;

namespace ServiceStudio.Model.NewRuntime
{
	public sealed partial class ReferenceWebFlow {

		public sealed class Kind : AbstractObjectKind<ReferenceWebFlow.Kind> {

			#region Static Members
			/// <summary>
			/// Default icon, loaded once with the class; GetIconForObject replaces it with a web
			/// flow icon for reactive parents.
			/// </summary>
			private static readonly Icon _icon = "ServiceStudio.Framework/Images/Flow_Mobile.ico".ToIcon();
			#endregion

			#region Type Description

			public sealed override string TagName { get { return "NewRuntime.ReferenceWebFlow"; } }

			public override string DisplayName { get { return "UI Flow"; } }

			public override Icon Icon { get { return _icon; } }

			#endregion

			#region Type factory method

			/// <summary>
			/// The loader and merge factories both construct the object from the key alone, so a
			/// loaded flow and a merged flow start out the same.
			/// </summary>
			protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) {
				return new ReferenceWebFlow(key);
			}

			protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) {
				return new ReferenceWebFlow(key);
			}

			#endregion

			#region ESpace Tree Position

			/// <summary>
			/// Flows appear in the "UI Flows" folder under the "Interface" tab.
			/// </summary>
			protected override string ESpaceTreeFolder { get { return "UI Flows"; } }

			public override string ESpaceTreeTab { get { return "Interface"; } }

			/// <summary>
			/// Every object gets the same tab, whatever object is passed.
			/// </summary>
			public override string GetESpaceTreeTabForObject(AbstractObject obj) {
				return ESpaceTreeTab;
			}

			public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
				// ReferenceEquals requires the parent kind to be exactly the Reference kind
				// singleton, and the base check must also pass; any other parent kind is refused.
				return BaseIsAllowedInKind(parentKind) && ReferenceEquals(parentKind, Reference.Kind.Instance);
			}

			public override bool IsShownInESpaceTree { get => true; }

			#endregion

			#region Contained Children Types

			/// <summary>
			/// Three child collections are yielded in this order: screens, blocks, then the
			/// exception handler.
			/// </summary>
			public override IEnumerable<CollectionMetadata> Children {
				get {
					yield return ReferenceWebFlow.ReferenceWebScreensCollectionMetadata;
					yield return ReferenceWebFlow.ReferenceWebBlocksCollectionMetadata;
					yield return ReferenceWebFlow.FlowExceptionHandlerCollectionMetadata;
				}
			}

			#endregion

			#region Runtime kind

			public override BridaNia.MetaModel.Enumerations.RuntimeKind RuntimeKind => BridaNia.MetaModel.Enumerations.RuntimeKind.ReferenceWebFlow;

			#endregion

			#region Property OpenWorld helps

			public override int PropertyHelpId { get { return (int)BridaNia.Internal.Help.HelpId.ESpace_Flow_Properties; } }

			#endregion

			#region General info

			public override int HelpId { get { return (int)BridaNia.Internal.Help.AbstractObjectKind_EspaceElementNames.ReferenceFlow; } }

			public override bool StoresTextResources { get { return false; } }

			#endregion

			#region Documentation

			public override string DocName { get { return "WebFlowReference"; } }

			public override bool DocSummary { get { return true; } }

			#endregion

			public override bool MergeNotRequiredToBringAllChildren { get { return true; } }

			/// <summary>
			/// Other kinds read this flag in AllowImportOf to decide whether the parent's extra
			/// import check applies.
			/// </summary>
			public override bool IsTopLevelReferenceElement { get { return true; } }

			/// <summary>
			/// Both flags are combined with a bitwise OR, so the flow counts as both unit classes.
			/// </summary>
			public override SoftwareUnitClass SoftwareUnitClass { get { return SoftwareUnitClass.NativeMobileApi | SoftwareUnitClass.ReferenceFlow; } }

			/// <summary>
			/// Twelve descriptor/metadata pairs, yielded lazily in this fixed order each time the
			/// sequence is enumerated.
			/// </summary>
			public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
				get {
					yield return Pair.Create(ReferenceWebFlow.NamePropertyDescriptor, ReferenceWebFlow.NamePropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ReferenceWebFlow.DescriptionPropertyDescriptor, ReferenceWebFlow.DescriptionPropertyMetadata);
					yield return Pair.Create(ReferenceWebFlow.CreatedByPropertyDescriptor, ReferenceWebFlow.CreatedByPropertyMetadata);
					yield return Pair.Create(ReferenceWebFlow.LastModifiedByPropertyDescriptor, ReferenceWebFlow.LastModifiedByPropertyMetadata);
					yield return Pair.Create(ReferenceWebFlow.LastModifiedDatePropertyDescriptor, ReferenceWebFlow.LastModifiedDatePropertyMetadata);
					yield return Pair.Create(ReferenceWebFlow.LastMergedByPropertyDescriptor, ReferenceWebFlow.LastMergedByPropertyMetadata);
					yield return Pair.Create(ReferenceWebFlow.LastMergedDatePropertyDescriptor, ReferenceWebFlow.LastMergedDatePropertyMetadata);
					yield return Pair.Create(ReferenceWebFlow.OriginalKeyPropertyDescriptor, ReferenceWebFlow.OriginalKeyPropertyMetadata);
					yield return Pair.Create(ReferenceWebFlow.OriginalNamePropertyDescriptor, ReferenceWebFlow.OriginalNamePropertyMetadata);
					yield return Pair.Create(ReferenceWebFlow.FullSignatureHashPropertyDescriptor, ReferenceWebFlow.FullSignatureHashPropertyMetadata);
					yield return Pair.Create(ReferenceWebFlow.CompatibilitySignatureHashPropertyDescriptor, ReferenceWebFlow.CompatibilitySignatureHashPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ReferenceWebFlow.FolderPropertyDescriptor, ReferenceWebFlow.FolderPropertyMetadata);
				}
			}

			public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
				// An empty sequence rather than null, so callers can enumerate it without a check.
				get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
			}

			#region Implementation of IAbstractObjectKind

			public override bool AllowImportOf(AbstractObject self, AbstractObjectKind childKind, Func<string, IImportAdditionalData> childAdditionalDataGetter) {
				// The base check must always pass. For a child kind whose
				// IsTopLevelReferenceElement is true, the owner, cast to
				// ITopLevelReferenceElementParent, must also allow it. For example, a child of
				// this same kind needs both checks, while other child kinds need only the base
				// one.
				return base.AllowImportOf(self, childKind, childAdditionalDataGetter) && (!childKind.IsTopLevelReferenceElement || ((ITopLevelReferenceElementParent)self).AllowImportOf(childKind, childAdditionalDataGetter));
			}

			public override AbstractObject CreateReferenceOnImport(CreateReferenceOnImportArgs args) {
				// A non-null base result is returned as is; only when it is null does the referer
				// resolve the top-level reference or reference element from the original
				// identifier.
				return base.CreateReferenceOnImport(args) ?? args.Referer.GetTopLevelReferenceOrReferenceElementOnImport(args.OriginallyReferedObjectIdentifier, args.Importer);
			}

			protected override void SetAdditionalData(AbstractObject self, Action<IImportAdditionalData> additionalDataSetter, bool forReference) {
				// Base data is set first, then the object adds its own top-level reference data
				// with the same setter and forReference flag.
				base.SetAdditionalData(self, additionalDataSetter, forReference);
				((ITopLevelReferenceElement)self).SetAdditionalData(additionalDataSetter, forReference);
			}

			public override Icon GetIconForObject(AbstractObject sourceObject, bool isForObjectKind = false) {
				// The nearest Reference parent decides the icon: a reactive eSpace yields the web
				// flow icon, loaded on each call, and otherwise the static default icon is used.
				return sourceObject.FindParent<Reference>().IsReactiveEspace ? "ServiceStudio.Framework/Images/WebFlow.ico".ToIcon() : Icon;
			}
			#endregion
		}
	}
}
