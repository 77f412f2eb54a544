/*
 * Describes the placeholder-content widget kind and its scope support. The nested Kind builds a
 * PlaceholderArgument from an object key on both load and merge, accepts only a web block instance
 * as parent, and lists the custom style and placeholder properties plus the metadata and child
 * widget collections. Two conversion classes link this kind with the reference placeholder
 * argument kind, one class per direction. The scope cache and scope entry classes pass their owner
 * to their base classes and add nothing of their own.
 */
using C5;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Mobile;
using BridaNia.Model.UI.Mobile.Widgets;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Telemetry;
using ServiceStudio.WeakReferences;
using ServiceStudio.Model.PropertyDescriptors;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Undo;

namespace ServiceStudio.Model
{
  public static partial class NRWebWidgets
  {
    public sealed partial class PlaceholderArgument : AbstractNRWebWidget, IPlaceholderArgument, IObjectThatCanBeUnused, IClientPlaceholderArgumentWidget
    {
		public sealed partial class Kind : AbstractNRWebWidgetKind<Kind>, global::ServiceStudio.PluginAPI.Model.UI.IBuiltinWidgetKind
        {
            private static readonly Icon _icon;

            /// <summary>
            /// The static constructor runs once, before Kind is first used, so the icon is loaded a
            /// single time.
            /// </summary>
            static Kind()
            {
                _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/PlaceholderArgument.ico");
            }

            public override string TagName { get { return "NRWebWidgets.PlaceholderArgument"; } }
            public override string DisplayName { get { return "Placeholder Content"; } }
            /// <summary>
            /// Loading and merging take identical paths: each builds a new PlaceholderArgument from
            /// the given key.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new PlaceholderArgument(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new PlaceholderArgument(key);
            }

			/// <summary>
			/// Indicates if the object may be contained by another object.
			/// </summary>
			/// <param name="parentKind">The current parent kind</param>
			/// <returns>If this object kind can be contained by the current parent kind</returns>
			public override bool IsAllowedInKind(AbstractObjectKind parentKind)
			{
				// Both checks must pass. A parent of the web block instance kind still fails if
				// the base rule rejects it, and any other parent kind gives false whatever the
				// base rule says.
				return BaseIsAllowedInKind(parentKind) && parentKind == NRWebWidgets.AbstractTopLevelWidgetKind<NRWebWidgets.WebBlockInstance.Kind>.Instance;
			}
			public override int HelpId => 17141;
            public override bool IsSoftwareUnit => true;
            public override bool GenerateScriptingMetadata => true;
            /// <summary>
            /// The default property and the navigation property both point to the placeholder
            /// descriptor, so changing one without the other makes them disagree.
            /// </summary>
            public sealed override PropertyDescriptor DefaultPropertyForKind => PlaceholderPropertyDescriptor;
            public sealed override PropertyDescriptor NavigationProperty => PlaceholderPropertyDescriptor;
            /// <summary>
            /// Pairs are yielded lazily in a fixed order, custom style first and then placeholder,
            /// and each pairs a descriptor with its metadata.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {

                get
                {
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CustomStylePropertyDescriptor, CustomStylePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(PlaceholderPropertyDescriptor, PlaceholderPropertyMetadata);

                }

            }
            /// <summary>
            /// Returns an empty sequence rather than null, so callers can enumerate it without a
            /// null check.
            /// </summary>
            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties => Enumerable.Empty<Triplet<string, bool, string>>();
            /// <summary>
            /// Child collections are yielded in order: metadata first, then child widgets.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children { get
                {
                    yield return MetadataCollectionMetadata;
                    yield return ChildWidgetsCollectionMetadata;
                } }

        }

        /// <summary>
        /// Converts from this kind to the reference kind, using the base for referenceable
        /// elements.
        /// </summary>
        public sealed class FromPlaceholderArgumentToReferencePlaceholderArgumentConversion : FromReferenceableElementToReferenceElementConversion<FromPlaceholderArgumentToReferencePlaceholderArgumentConversion>
        {
            public override AbstractObjectKind SourceKind => AbstractNRWebWidgetKind<PlaceholderArgument.Kind>.Instance;
            public override AbstractObjectKind TargetKind => AbstractReferenceNRWebWidgetKind<ReferencePlaceholderArgument.Kind>.Instance;
        }

        /// <summary>
        /// Converts from the reference kind back to this kind; unlike the opposite direction, it
        /// derives from the generic auto-registry conversion.
        /// </summary>
        public sealed class FromReferencePlaceholderArgumentToPlaceholderArgumentConversion : AutoRegistryKindConversion<FromReferencePlaceholderArgumentToPlaceholderArgumentConversion>
        {
            public override AbstractObjectKind SourceKind => AbstractReferenceNRWebWidgetKind<ReferencePlaceholderArgument.Kind>.Instance;
            public override AbstractObjectKind TargetKind => AbstractNRWebWidgetKind<PlaceholderArgument.Kind>.Instance;
        }
        /// <summary>
        /// The Owner property casts the base owner to PlaceholderArgument; the constructor accepts
        /// only that type.
        /// </summary>
        private class PlaceholderArgumentScopeCache : AbstractNRWebWidget.AbstractNRWebWidgetScopeCache
        {
         
            private PlaceholderArgument Owner
            {
                get { return (PlaceholderArgument)owner;}
            }
            public PlaceholderArgumentScopeCache(PlaceholderArgument owner) : base(owner)
            {
            }

            /// <summary>
            /// Adds only the entries the base cache adds; entries for this widget would go after
            /// the base call.
            /// </summary>
            protected override void AddEntries()
            {
                base.AddEntries();
            }

		}
        /// <summary>
        /// Its owner, like the cache's, can only be a PlaceholderArgument, as the constructor
        /// requires, and its parent and context are passed unchanged to the base.
        /// </summary>
        private class  PlaceholderArgumentScopeEntry : AbstractNRWebWidget.AbstractNRWebWidgetScopeEntry
        {	

            private PlaceholderArgument Owner
            {
                get { return (PlaceholderArgument)OwnerObject;}
            }

            public PlaceholderArgumentScopeEntry(ScopeEntry parent, AbstractObject context, PlaceholderArgument owner) : base(parent, context, owner)
            {
            }
        }
    }
  }
}
