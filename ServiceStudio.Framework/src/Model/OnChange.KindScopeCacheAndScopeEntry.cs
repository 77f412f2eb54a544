/*
 * Defines how the model describes the OnChange widget event. The nested Kind supplies the event's
 * fixed names and indexes, builds OnChange instances when loading or merging, decides which parent
 * widget kinds may hold it, and lists its one property and two child collections.
 * OnChangeScopeCache and OnChangeScopeEntry bind the Ajax event scope machinery to an OnChange
 * owner. They add nothing beyond their base classes, so scope lookups for this event behave
 * exactly as for any built-in Ajax event.
 */
using System.Runtime.CompilerServices;
using BridaNia.ObjectKeys;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.UI.Web.Events;

using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using BridaNia.SOAP.Introspection;
using ServiceStudio.Properties;
namespace ServiceStudio.Model
{
	public static partial class WebWidgetEvents
	{
		
		public sealed partial class OnChange : WebWidgetEvents.AbstractBuiltinAjaxEvent, IOnChange
		{
			public sealed partial class Kind : WebWidgetEvents.AbstractBuiltinAjaxEventKind<WebWidgetEvents.OnChange.Kind>
			{
				public override string TagName {
					get {
						return "WebWidgetEvents.OnChange";
					}
				}
				
				
				public override string DisplayName {
					get {
						return "On Change";
					}
				}
				
				
				public override bool ExcludeFromAutoDoc {
					get {
						return true;
					}
				}
				
				
				/// <summary>
				/// Both the loader and the merge paths build the same OnChange from the key, so an
				/// object read from storage and one created during a merge have the same type.
				/// </summary>
				protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
					return new WebWidgetEvents.OnChange(key);
				}
				
				
				protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
					return new WebWidgetEvents.OnChange(key);
				}
				
				
				/// <summary>
				/// The base check must pass first. The parent kind must then either derive from the
				/// edit-record-with-validation kind, where a type test also accepts subclasses, or
				/// be exactly the RadioButton edit-record kind instance, where a reference
				/// comparison rejects every other kind built from that generic.
				/// </summary>
				public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
					return (base.BaseIsAllowedInKind(parentKind) && ((parentKind is WebWidgets.AbstractTopLevelWidgetWithParentEditRecordAndValidationKind) || (parentKind == WebWidgets.AbstractTopLevelWidgetWithParentEditRecordKind<WebWidgets.RadioButton.Kind>.Instance)));
				}
				
				
				public override LocalKeyValue SignatureElementIndex {
					get {
						return ((LocalKeyValue)(110));
					}
				}
				
				
				public override string DocName {
					get {
						return "OnChange";
					}
				}
				
				
				public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass {
					get {
						return ((SoftwareUnitClass)(456));
					}
				}
				
				
				/// <summary>
				/// Yields one pair, the destination descriptor and metadata from AbstractAjaxEvent,
				/// so OnChange has no property of its own.
				/// </summary>
				public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
					get {
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebWidgetEvents.AbstractAjaxEvent.DestinationPropertyDescriptor, WebWidgetEvents.AbstractAjaxEvent.DestinationPropertyMetadata);
					}
				}
				
				
				public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
					get {
						// This is an empty sequence rather than null, so callers can enumerate it
						// without a check.
						return Enumerable.Empty<Triplet<string, bool, string>>();
					}
				}
				#region Enumerable<CollectionMetadata> Members
				
				
				/// <summary>
				/// The order is metadata first, then arguments.
				/// </summary>
				public override IEnumerable<CollectionMetadata> Children {
					get {
						yield return AbstractBuiltinWebWidgetEvent.MetadataCollectionMetadata;
						yield return AbstractAjaxEvent.ArgumentsCollectionMetadata;
					}
				}
				#endregion
				
				
				/// <summary>
				/// Every object gets the same group, and the argument is never read.
				/// </summary>
				public override string GetPropertyGroup(IIntermediateObject obj) {
					return "On Change";
				}
			}
			
			
			private partial class OnChangeScopeCache : WebWidgetEvents.AbstractBuiltinAjaxEvent.AbstractBuiltinAjaxEventScopeCache
			{
				
				
				private Model.WebWidgetEvents.OnChange Owner {
					get {
						// The cast holds because the only constructor takes an OnChange owner.
						return ((Model.WebWidgetEvents.OnChange)(this.owner));
					}
				}
				
				
				public OnChangeScopeCache(Model.WebWidgetEvents.OnChange owner) : 
						base(owner) {
				}
				
				
				protected override void AddEntries() {
					base.AddEntries();
				}
			}
			
			
			private partial class OnChangeScopeEntry : WebWidgetEvents.AbstractBuiltinAjaxEvent.AbstractBuiltinAjaxEventScopeEntry
			{
				
				
				private Model.WebWidgetEvents.OnChange Owner {
					get {
						return ((Model.WebWidgetEvents.OnChange)(this.OwnerObject));
					}
				}
				
				
				public OnChangeScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, Model.WebWidgetEvents.OnChange owner) : 
						base(parent, context, owner) {
				}
			}
		}
	}
}
