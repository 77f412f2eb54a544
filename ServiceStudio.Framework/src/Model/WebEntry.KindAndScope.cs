/*
 * Describes the web entry node kind to the model and keeps the "default" flag consistent across
 * the entries of one eSpace. RefreshState and OnAfterInit both scan every WebEntry under
 * OwnerESpace. A new entry, or one brought in by merge or import, becomes default when no entry
 * there is default yet. Explicitly setting IsDefault true clears the flag on all the others. The
 * nested Kind class supplies static configuration, such as allowed parent, property pairs, child
 * collections and instance factories, that generic node code reads. The static collection helpers
 * map an interface type to the child collections that can hold it.
 */
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using BridaNia.RuntimeCommon;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model
{
	public static partial class Nodes
	{
		public sealed partial class WebEntry : AbstractNode, BridaNia.Model.UI.Web.IEntry, IBreakpointable
		{
			#region Private

			/// <summary>
			/// Adds ElementsMetadata as a feature usage when at least one metadata item's kind has
			/// no model feature or a different one. Any stops at the first match, so the usage is
			/// added once with a null descriptor however many items qualify. An empty Metadata
			/// collection adds nothing beyond the base usages.
			/// </summary>
			protected override void InnerAddModelFeaturesUsages(System.Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, PropertyDescriptors.PropertyDescriptor> addUsage)
			{
				base.InnerAddModelFeaturesUsages(addUsage);

				if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata))
				{
					addUsage(ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata, null);
				}
			}

			/// <summary>
			/// Runs the base refresh first, then adjusts IsDefault. If this entry is default and
			/// the flag was set in this refresh, every other entry in the eSpace loses it. For
			/// example, with A default, setting B default leaves only B default. If it is default
			/// but the flag was not set now, nothing changes. A non-default entry becomes default
			/// only after a merge or import, and only if no entry in the eSpace is default.
			/// </summary>
			internal override void RefreshState(RefreshReason reason, System.Func<PropertyMetadata, bool> wasSet, System.Func<string, IImportAdditionalData> additionalDataGetter)
			{
				base.RefreshState(reason, wasSet, additionalDataGetter);

				if (IsDefault)
				{
					// wasSet tells a fresh change apart from a value that was already true, so
					// reloading an entry never strips other entries of their flag.
					if (wasSet(IsDefaultPropertyMetadata))
					{
						//make one IsDefault entry
						ModelExtensions.GetAllChildrenOfType<WebEntry>(OwnerESpace)
						               .Where(entry => entry != this && entry.IsDefault)
						               .Apply(entry => entry.IsDefault = false);
					}
				}
				else if (reason == RefreshReason.MergedObject || reason == RefreshReason.ImportedObject)
				{
					//by default make any web entry a default web entry
					if (!ModelExtensions.GetAllChildrenOfType<WebEntry>(OwnerESpace).Any(entry => entry.IsDefault))
					{
						IsDefault = true;
					}
				}
			}

			/// <summary>
			/// The scan includes this entry itself. The first entry created in an eSpace therefore
			/// becomes default, and a second one stays non-default because the first already holds
			/// the flag.
			/// </summary>
			public override void OnAfterInit()
			{
				base.OnAfterInit();

				//by default make the web entry a default web entry
				if (!ModelExtensions.GetAllChildrenOfType<WebEntry>(OwnerESpace).Any(entry => entry.IsDefault))
				{
					IsDefault = true;
				}
			}
			#endregion
		}
	}
}

// Kind, scope classes, descriptor declarations and collection lists from WebEntry.PropertyDescriptors.cs (left out of the build).
namespace ServiceStudio.Model
{
    using System.Collections.Generic;
    using ServiceStudio.Model.PropertyDescriptors;

    public static partial class Nodes
    {
        public sealed partial class WebEntry :
AbstractNode
    , IObjectWithDescription
    , IObjectWithWritableName
    , BridaNia.Model.UI.Web.IEntry
            {

            #region Kind
            /// <summary>
            /// Auto-generated class that represents the configurations of the <c>WebEntry</c> class.
            /// </summary>
            public sealed partial class Kind : AbstractNodeKind<Kind>
            {
                /// <summary>
                /// Loaded once by the static constructor and shared by every lookup of Icon.
                /// </summary>
                private static readonly Icon _icon;
                /// <summary>
                /// The XML tag name.
                /// </summary>
                public override string TagName
                {
                    get { return "Nodes.WebEntry"; }
                }
                /// <summary>
                /// The visual name.
                /// </summary>
                public override string DisplayName
                {
                    get { return "Entry"; }
                }
                /// <summary>
                /// The visual icon.
                /// </summary>
                public override Icon Icon
                {
                    get { return _icon; }
                }
                static Kind()
                {
                    _icon = "ServiceStudio.Framework/Images/Entry.ico".ToIcon();
                }
                /// <summary>
                /// Loader and merge both build the entry around the supplied key, so its identity
                /// comes from the serialized or merged data.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
                {
                    return new WebEntry(key);
                }
                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
                {
                    return new WebEntry(key);
                }
                /// <summary>
                /// Builds an entry directly under the given parent, passing null as the second
                /// constructor argument.
                /// </summary>
                public override AbstractNode CreateInstanceInParent(IParent<AbstractNode> parent)
                {
                    return new WebEntry(parent, null);
                }
                /// <summary>
                /// Both checks must pass: the base rules and an exact match with the WebFlow flow
                /// kind instance. Any other parent kind is refused even when the base check accepts
                /// it.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    return BaseIsAllowedInKind(parentKind)
                        && parentKind == Flows.AbstractServerScreenFlowKind<Flows.WebFlow.Kind>.Instance;
                }
                /// <summary>
                /// Returning 0 lets no incoming link other than comment links target an entry.
                /// </summary>
                public override int AllowedNonCommentInLinks
                {
                    get { return 0; }
                }
                public override bool IsShownInESpaceTree
                {
                    get { return true; }
                }
                public override BridaNia.MetaModel.Enumerations.RuntimeKind RuntimeKind
                {
                    get { return BridaNia.MetaModel.Enumerations.RuntimeKind.Web; }
                }
                public override bool IsCompilationUnit
                {
                    get { return true; }
                }
                public override int PropertyHelpId
                {
                    get { return 4001; }
                }
                /// <summary>
                /// Identifier in the Structure Reference help file.
                /// </summary>
                public override int HelpId
                {
                    get { return 17066; }
                }
                public override string DocName
                {
                    get { return "Entry"; }
                }
                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
                {
                    get { return BridaNia.Model.Implementation.SoftwareUnitClass.WEB_ENTRY; }
                }
                /// <summary>
                /// Yields six descriptor and metadata pairs in a fixed order. The explicit type
                /// arguments make each pair a Pair&lt;PropertyDescriptor, PropertyMetadata&gt;, for
                /// example for the more specific DescriptionPropertyDescriptor type. The Name and
                /// IsDefault descriptors are already declared as PropertyDescriptor, so inference
                /// gives the right type for them.
                /// </summary>
                public override IEnumerable<BridaNia.RuntimeCommon.Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(XPropertyDescriptor, XPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(YPropertyDescriptor, YPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(IsDisabledPropertyDescriptor, IsDisabledPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create(NamePropertyDescriptor, NamePropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create(IsDefaultPropertyDescriptor, IsDefaultPropertyMetadata);
                    }
                }
                /// <summary>
                /// An empty iterator: the kind declares no runtime properties.
                /// </summary>
                public override IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        yield break;
                    }
                }
                /// <summary>
                /// Links are listed before Metadata. TextResources, which AllCollectionsMetadata
                /// includes, is not listed here.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return LinksCollectionMetadata;
                        yield return MetadataCollectionMetadata;
                    }
                }
            }
            #endregion Kind
            /// <summary>
            /// AddEntries only defers to the base, so the cache holds just the entries that
            /// AbstractNodeScopeCache adds.
            /// </summary>
            private class WebEntryScopeCache : AbstractNode.AbstractNodeScopeCache
            {
                /// <summary>
                /// The cast holds because the only constructor takes a WebEntry.
                /// </summary>
                private WebEntry Owner { get { return (WebEntry)owner; } }

                public WebEntryScopeCache(WebEntry owner)
                    : base(owner) { }

                protected override void AddEntries()
                {
                    base.AddEntries();
                }

            }

            private class WebEntryScopeEntry : AbstractNodeScopeEntry
            {
                /// <summary>
                /// Casts OwnerObject back to WebEntry. The constructor receives a WebEntry as
                /// owner, which the base stores.
                /// </summary>
                private WebEntry Owner { get { return (WebEntry)OwnerObject; } }

                public WebEntryScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, WebEntry owner)
                    : base(parent, context, owner) { }
            }
            #region Properties
            // Declared here; the values are assigned in the static constructor in Nodes.WebEntry.cs
            // (WebEntry.PropertyDescriptors.cs, left out of the build, built them with another generator's API).
            public static readonly PropertyMetadata NamePropertyMetadata;
            public static readonly PropertyDescriptor NamePropertyDescriptor;
            public static readonly PropertyMetadata DescriptionPropertyMetadata;
            /// <summary>
            /// Declared with the generic DescriptionPropertyDescriptor type, which is why
            /// Kind.Properties pairs it with explicit type arguments.
            /// </summary>
            public static readonly DescriptionPropertyDescriptor<Nodes.WebEntry> DescriptionPropertyDescriptor;
            public static readonly PropertyMetadata IsDefaultPropertyMetadata;
            public static readonly PropertyDescriptor IsDefaultPropertyDescriptor;
            #endregion Properties

            /// <summary>
            /// For IIntermediateObject it yields Metadata then Links, and for IObjectWithMetadata
            /// only Links. Any other type yields nothing and is passed to
            /// CheckIfTypeIsInTypesForESpaceElementSelector. This is an iterator, so that call runs
            /// only when the result is enumerated, never at the call itself.
            /// </summary>
            public static IEnumerable<CollectionMetadata> CollectionsMetadataForType<Type>()
            {
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return MetadataCollectionMetadata;
                    yield return LinksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return LinksCollectionMetadata;
                }
                else
                {
                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }

            /// <summary>
            /// Differs from CollectionsMetadataForType only for IIntermediateObject: it yields just
            /// Metadata, one collection instead of two. Results for IObjectWithMetadata and for
            /// other types are the same.
            /// </summary>
            public static IEnumerable<CollectionMetadata> DirectCollectionsMetadataForType<Type>()
            {
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return MetadataCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return LinksCollectionMetadata;
                }
                else
                {
                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }

            /// <summary>
            /// Lists all three child collections of the entry, including TextResources, whether or
            /// not they currently hold any objects.
            /// </summary>
            public static IEnumerable<CollectionMetadata> AllCollectionsMetadata
            {
                get
                {
                    yield return TextResourcesCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                    yield return LinksCollectionMetadata;
                }
            }
        }
    }
}
