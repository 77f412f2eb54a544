/*
 * Supplies the type-level description of a reference theme that generic model code reads instead
 * of an instance: its tag and display names, which parent kind may hold it, the factories used
 * when loading and merging, and the ordered property and child-collection lists. The loader and
 * merge factories both go through the key-only constructor, which leaves the fields to be filled
 * afterwards. The import hooks first defer to the base kind and then add top-level reference
 * handling, relying on the instance implementing ITopLevelReferenceElement.
 */
using System;
using System.Collections.Generic;
using BridaNia.MetaModel;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.NewRuntime;

namespace ServiceStudio.Model.NewRuntime {

	partial class ReferenceTheme {

		/// <summary>
		/// Type information for ReferenceTheme: tag name, display name, allowed parent, factories
		/// and the property list used by generic code.
		/// </summary>
		sealed public class Kind : AbstractThemeKind<Kind> {
			public override string TagName {
				get {
					return "NewRuntime.ReferenceTheme";
				}
			}

			public override string DisplayName {
				get {
					return "Theme";
				}
			}

			/// <summary>
			/// Loading and merging share the private key-only constructor, which only passes the
			/// key to the base. It does not set OriginalKey or the theme values itself, so the
			/// loader or merge must fill them afterwards.
			/// </summary>
			protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
				return new ReferenceTheme(key);
			}

			protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
				return new ReferenceTheme(key);
			}

			/// <summary>
			/// Both conditions must hold: the base check must pass and parentKind must equal the
			/// singleton Reference kind instance. Any other parent kind returns false, even when
			/// the base would accept it.
			/// </summary>
			public override bool IsAllowedInKind(Model.AbstractObjectKind parentKind) {
				// The only allowed parent kind is Reference, in addition to whatever the base
				// permits.
				return BaseIsAllowedInKind(parentKind) && (parentKind == ServiceStudio.Model.AbstractObjectKind<Reference.Kind>.Instance);
			}

			public override BridaNia.MetaModel.Enumerations.RuntimeKind RuntimeKind {
				get {
					return BridaNia.MetaModel.Enumerations.RuntimeKind.Interface;
				}
			}

			public override bool StoresTextResources {
				get {
					return false;
				}
			}

			/// <summary>
			/// DocName, TagName and DisplayName are three separate constants here, so changing one
			/// leaves the other two as they are.
			/// </summary>
			public override string DocName {
				get {
					return "ThemeReference";
				}
			}

			public override bool DocSummary {
				get {
					return true;
				}
			}

			/// <summary>
			/// True here matches the ITopLevelReferenceElement interface that ReferenceTheme
			/// implements, which SetAdditionalData below casts to.
			/// </summary>
			public override bool IsTopLevelReferenceElement {
				get {
					return true;
				}
			}

			public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass {
				get {
					return BridaNia.Model.Implementation.SoftwareUnitClass.ReferenceTheme;
				}
			}

			/// <summary>
			/// Order here lists inherited theme properties first and then the nine
			/// reference-specific ones, as in the instance property lists.
			/// </summary>
			public override IEnumerable<Pair<Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties {
				// Each enumeration yields 25 pairs afresh, 16 taken from AbstractTheme and 9 from
				// ReferenceTheme, and pairs every descriptor with its own metadata. A new theme
				// property needs a pair here as well as an entry in the instance list.
				get {
					yield return Pair.Create<Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractTheme.NamePropertyDescriptor, AbstractTheme.NamePropertyMetadata);
					yield return Pair.Create<Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractTheme.DescriptionPropertyDescriptor, AbstractTheme.DescriptionPropertyMetadata);
					yield return Pair.Create<Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractTheme.BaseThemePropertyDescriptor, AbstractTheme.BaseThemePropertyMetadata);
					yield return Pair.Create<Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractTheme.UseGridPropertyDescriptor, AbstractTheme.UseGridPropertyMetadata);
					yield return Pair.Create<Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractTheme.GridColumnsPropertyDescriptor, AbstractTheme.GridColumnsPropertyMetadata);
					yield return Pair.Create<Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractTheme.ColumnWidthPropertyDescriptor, AbstractTheme.ColumnWidthPropertyMetadata);
					yield return Pair.Create<Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractTheme.GutterWidthPropertyDescriptor, AbstractTheme.GutterWidthPropertyMetadata);
					yield return Pair.Create<Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractTheme.GridWidthPropertyDescriptor, AbstractTheme.GridWidthPropertyMetadata);
					yield return Pair.Create<Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractTheme.GutterPercentagePropertyDescriptor, AbstractTheme.GutterPercentagePropertyMetadata);
					yield return Pair.Create<Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractTheme.MinWidthPropertyDescriptor, AbstractTheme.MinWidthPropertyMetadata);
					yield return Pair.Create<Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractTheme.MaxWidthPropertyDescriptor, AbstractTheme.MaxWidthPropertyMetadata);
					yield return Pair.Create<Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractTheme.NormalPageLayoutPropertyDescriptor, AbstractTheme.NormalPageLayoutPropertyMetadata);
					yield return Pair.Create<Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractTheme.HeaderWebBlockPropertyDescriptor, AbstractTheme.HeaderWebBlockPropertyMetadata);
					yield return Pair.Create<Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractTheme.MenuWebBlockPropertyDescriptor, AbstractTheme.MenuWebBlockPropertyMetadata);
					yield return Pair.Create<Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractTheme.FooterWebBlockPropertyDescriptor, AbstractTheme.FooterWebBlockPropertyMetadata);
					yield return Pair.Create<Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractTheme.FolderPropertyDescriptor, AbstractTheme.FolderPropertyMetadata);
					// From here on the pairs come from ReferenceTheme's own static members; these
					// are the nine properties that the instance's binary and XML serialization
					// handle on top of the base.
					yield return Pair.Create<Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ReferenceTheme.CreatedByPropertyDescriptor, ReferenceTheme.CreatedByPropertyMetadata);
					yield return Pair.Create<Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ReferenceTheme.LastModifiedByPropertyDescriptor, ReferenceTheme.LastModifiedByPropertyMetadata);
					yield return Pair.Create<Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ReferenceTheme.LastModifiedDatePropertyDescriptor, ReferenceTheme.LastModifiedDatePropertyMetadata);
					yield return Pair.Create<Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ReferenceTheme.LastMergedByPropertyDescriptor, ReferenceTheme.LastMergedByPropertyMetadata);
					yield return Pair.Create<Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ReferenceTheme.LastMergedDatePropertyDescriptor, ReferenceTheme.LastMergedDatePropertyMetadata);
					yield return Pair.Create<Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ReferenceTheme.OriginalKeyPropertyDescriptor, ReferenceTheme.OriginalKeyPropertyMetadata);
					yield return Pair.Create<Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ReferenceTheme.OriginalNamePropertyDescriptor, ReferenceTheme.OriginalNamePropertyMetadata);
					yield return Pair.Create<Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ReferenceTheme.FullSignatureHashPropertyDescriptor, ReferenceTheme.FullSignatureHashPropertyMetadata);
					yield return Pair.Create<Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ReferenceTheme.CompatibilitySignatureHashPropertyDescriptor, ReferenceTheme.CompatibilitySignatureHashPropertyMetadata);
				}
			}

			/// <summary>
			/// Returns an empty sequence rather than null, so callers can enumerate it without a
			/// null check.
			/// </summary>
			public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
				get {
					return global::System.Linq.Enumerable.Empty<Triplet<string, bool, string>>();
				}
			}

			/// <summary>
			/// The collections of this instance in the containment hierarchy
			/// </summary>
			public override IEnumerable<global::ServiceStudio.Model.CollectionMetadata> Children {
				// These are the same three collections, in the same order, as the instance's
				// ChildCollections. The two style sheet slots each hold at most one child.
				get {
					yield return ReferenceTheme.StyleSheetCollectionMetadata;
					yield return ReferenceTheme.InvisibleStyleSheetCollectionMetadata;
					yield return ReferenceTheme.ThemeValuesCollectionMetadata;
				}
			}

			/// <summary>
			/// Falls back to looking up the top-level reference element when the base import yields
			/// nothing.
			/// </summary>
			public override Model.AbstractObject CreateReferenceOnImport(CreateReferenceOnImportArgs args) {
				// The fallback runs only when the base returns null. It takes the referer, the
				// originally referred identifier and the importer from args.
				return base.CreateReferenceOnImport(args) ??
					ImportExtensions.GetTopLevelReferenceOrReferenceElementOnImport(args.Referer, args.OriginallyReferedObjectIdentifier, args.Importer);
			}

			/// <summary>
			/// Base data is set first. The cast then requires self to implement
			/// ITopLevelReferenceElement, as ReferenceTheme does; any other object throws
			/// InvalidCastException.
			/// </summary>
			protected override void SetAdditionalData(Model.AbstractObject self, Action<IImportAdditionalData> additionalDataSetter, bool forReference) {
				base.SetAdditionalData(self, additionalDataSetter, forReference);
				((ITopLevelReferenceElement)self).SetAdditionalData(additionalDataSetter, forReference);
			}

		}
	}
}
