/*
 * Adds the scope-cache and scope-entry types, child-widget list editing and a type-to-collection
 * lookup to PlaceholderArgument. AddChildWidget sets up the ChildWidgets collection before
 * appending to it. RemoveChildWidgetAt works on that same collection by position.
 * GetCollectionMetadataForType maps a compile-time type argument to the collection metadata of
 * this class whose collections it can live in. Most types map to ChildWidgets alone;
 * IIntermediateObject also maps to Metadata.
 */
using System.Collections.Generic;
using ServiceStudio;
using ServiceStudio.Undo;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Commands;
using ServiceStudio.Import;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Commands;
using BridaNia.RuntimeCommon;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.HtmlModel;
using ICustomObject = ServiceStudio.Model.Interfaces.ICustomObject;

namespace ServiceStudio.Model {
	public static partial class WebWidgets {
		public sealed partial class PlaceholderArgument {
			/// <summary>
			/// Scope cache for a PlaceholderArgument. It adds no entries of its own: AddEntries
			/// defers entirely to AbstractServerWebWidgetScopeCache.
			/// </summary>
			private class PlaceholderArgumentScopeCache : AbstractServerWebWidgetScopeCache {
				/// <summary>
				/// Typed view of the base class's owner field. The cast holds because the only
				/// constructor takes a PlaceholderArgument and passes it to base.
				/// </summary>
				private PlaceholderArgument Owner { get { return (PlaceholderArgument)owner; } }
				public PlaceholderArgumentScopeCache(PlaceholderArgument owner) : base(owner) {
				}
				/// <summary>
				/// The override only calls base.AddEntries, so the entries are whatever the server
				/// web widget cache supplies.
				/// </summary>
				protected override void AddEntries() {
					base.AddEntries();
				}
			}

			/// <summary>
			/// Scope entry tied to a PlaceholderArgument, built from a parent entry, a context
			/// object and the owner. All behaviour comes from AbstractServerWebWidgetScopeEntry.
			/// </summary>
			private class PlaceholderArgumentScopeEntry : AbstractServerWebWidgetScopeEntry {
				/// <summary>
				/// Reads OwnerObject from the base entry and casts it back to the
				/// PlaceholderArgument given to the constructor.
				/// </summary>
				private PlaceholderArgument Owner { get { return (PlaceholderArgument)OwnerObject; } }
				public PlaceholderArgumentScopeEntry(ScopeEntry parent, AbstractObject context, PlaceholderArgument owner) : base(parent, context, owner) {
				}
			}

			/// <summary>
			/// Appends a top-level widget to the end of ChildWidgets, creating the collection first
			/// when needed.
			/// </summary>
			public void AddChildWidget(AbstractTopLevelWidget child)
			{
				// The current collection, this owner and the ChildWidgets metadata are handed to
				// Collections.Initialize, and its result is stored back. This means Add runs on
				// the collection that call returns, even on a placeholder argument that has never
				// held children.
				ChildWidgets = Collections.Initialize(ChildWidgets, this, ChildWidgetsCollectionMetadata);
				// The result of Add is passed to DebugExtensions.AndCheckResult instead of being
				// dropped.
				DebugExtensions.AndCheckResult(ChildWidgets.Add(child));
			}
			
			/// <summary>
			/// Removes the child at the given zero-based position. Unlike AddChildWidget it does
			/// not initialize ChildWidgets, so it expects the collection to exist and hold an item
			/// at indexInParent.
			/// </summary>
			public void RemoveChildWidgetAt(int indexInParent)
			{
				ChildWidgets.RemoveAt(indexInParent);
			}
			
			/// <summary>
			/// Lazy iterator, so none of the branches run, including the fallback check, until the
			/// caller enumerates. The type parameter is named Type, so inside this method
			/// typeof(Type) means the type argument and not System.Type.
			/// </summary>
			public static IEnumerable<CollectionMetadata> GetCollectionMetadataForType<Type>() {
				// Each test is exact type equality, so a type that derives from or implements a
				// listed type but is not itself listed falls through to the final else. For
				// example, <Button> yields just ChildWidgetsCollectionMetadata, and
				// <IIntermediateObject> yields two items. For an unlisted type nothing is yielded;
				// the type goes to AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector,
				// and the sequence stays empty.
				if (typeof(Type) == typeof(AbstractWidget))
					yield return ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(Argument))
					yield return ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(CustomEventHandler))
					yield return ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(CustomProperty))
					yield return ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(ExtendedProperty))
					yield return ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(IAjaxRefreshTarget))
					yield return ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(ICompositeWidget))
					yield return ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(ICustomEventsConsumer))
					yield return ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(ICustomObject))
					yield return ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(IHtmlElementWidget))
					yield return ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(IIfWidget))
					yield return ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(IInlineExpressionWidget))
					yield return ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(IInputParametersConsumer))
					yield return ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(IIntermediateObject)) {
					// IIntermediateObject is the only branch with two results. Callers enumerate
					// Metadata first, then ChildWidgets, in the order of these yields.
					yield return MetadataCollectionMetadata;
					// After the Metadata collection, intermediate objects can also be found among
					// the child widgets, the same as every other listed type.
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IIntermediateObjectWithCommands))
					yield return ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(IObjectThatMayContainJavaScript))
					yield return ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(IObjectWithCalculatedName))
					yield return ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(IObjectWithChangeTracking))
					yield return ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(IObjectWithDestinationProperty))
					yield return ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(IObjectWithMetadata))
					yield return ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
					yield return ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(IObjectWithTypeConversions))
					yield return ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(IObjectWithTypeProperty))
					yield return ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(IObjectWithWritableName))
					yield return ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(IPlaceholderWidget))
					yield return ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(IRecordCompositeWidget))
					yield return ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(IRecordListCompositeWidget))
					yield return ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(IReferableWidget))
					yield return ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(IReferedByName))
					yield return ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(IReferenceableElement))
					yield return ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(IReferenceParametersConsumer))
					yield return ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(IServerPlaceholderWidget))
					yield return ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(IServerWebBlockInstanceWidget))
					yield return ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(IValidationWidget))
					yield return ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(IWatchable))
					yield return ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(IWebBlockInstanceWidget))
					yield return ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(IWidget))
					yield return ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(IWidgetWithVariables))
					yield return ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(ReferenceParameterArgument))
					yield return ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(WebWidgetEvents.AbstractSubmitWidgetOnClickEvent))
					yield return ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(WebWidgetEvents.OnNotify))
					yield return ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(IAbstractTable))
					yield return ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(AbstractSingleRecordTable))
					yield return ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(AbstractSubmitWidget))
					yield return ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(AbstractWebBlockInstance))
					yield return ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(Button))
					yield return ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(ComboBox))
					yield return ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(Container))
					yield return ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(CustomWidget))
					yield return ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(EditRecord))
					yield return ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(Image))
					yield return ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(InlineExpression))
					yield return ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(Input))
					yield return ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(InputFilename))
					yield return ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(Link))
					yield return ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(ListBox))
					yield return ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(ListRecords))
					yield return ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(Placeholder))
					yield return ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(ShowRecord))
					yield return ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(TableRecords))
					yield return ChildWidgetsCollectionMetadata;
				else if (typeof(Type) == typeof(WebBlockInstance))
					yield return ChildWidgetsCollectionMetadata;
				else
					AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}
		}
	}
}
