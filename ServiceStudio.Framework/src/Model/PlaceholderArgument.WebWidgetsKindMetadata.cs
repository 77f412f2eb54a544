/*
 * Extends the PlaceholderArgument widget with a preview-generation override that spreads a change
 * down to its children, and with the kind's property and collection metadata. A call to
 * InnerIncreasePreviewGeneration first updates the argument itself through the base class. It then
 * recurses into each child widget with the same change type, so one call reaches the whole subtree
 * below the argument.
 */
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using BridaNia.Model;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using System.Collections.Generic;
using System.ComponentModel;

namespace ServiceStudio.Model
{
	public static partial class WebWidgets
	{
		public sealed partial class PlaceholderArgument : AbstractServerWebWidget, ServiceStudio.Model.Interfaces.IServerPlaceholderArgumentWidget
		{
			/// <summary>
			/// ChangeType.Generic applies when the caller gives no type; the children receive
			/// whatever value this call got, unchanged.
			/// </summary>
			protected override void InnerIncreasePreviewGeneration(ChangeType changeType=ChangeType.Generic) {
				base.InnerIncreasePreviewGeneration(changeType);
				// The foreach casts each element of ChildWidgets to AbstractTopLevelWidget, so an
				// element of any other type throws InvalidCastException. An empty collection
				// leaves only the base update.
				foreach (AbstractTopLevelWidget c in ChildWidgets) {
					c.InnerIncreasePreviewGeneration(changeType);
				}
			}

			public sealed new partial class Kind : AbstractServerWebWidgetKind<WebWidgets.PlaceholderArgument.Kind>
			{
				/// <summary>
				/// Yields two pairs in a fixed order: the shared custom style pair taken from
				/// AbstractWidget, then the argument's own Placeholder property pair.
				/// </summary>
				protected override global::System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> CreatePropertyDescriptors() {
					yield return BridaNia.RuntimeCommon.Pair.Create<global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
					yield return BridaNia.RuntimeCommon.Pair.Create<global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(WebWidgets.PlaceholderArgument.PlaceholderPropertyDescriptor, WebWidgets.PlaceholderArgument.PlaceholderPropertyMetadata);
				}

				/// <summary>
				/// Yields the common metadata collection from AbstractNonReferenceWidget first,
				/// then this widget's child widgets collection metadata.
				/// </summary>
				protected override global::System.Collections.Generic.IEnumerable<CollectionMetadata> CreateCollectionsMetadata() {
					yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
					yield return WebWidgets.PlaceholderArgument.ChildWidgetsCollectionMetadata;
				}
			}
		}
	}
}
