/*
 * Answers collection-metadata queries for ReferencePlaceholderArgument and defines the Kind
 * descriptor of ReferenceRadioButton. The two generic lookups compare the requested type argument
 * against a fixed list of types. On a match they yield only ChildWidgetsCollectionMetadata. Types
 * not in the list are handed to CheckIfTypeIsInTypesForESpaceElementSelector.
 * GetAllCollectionsMetadata yields every collection, text resources included. Kind creates
 * ReferenceRadioButton instances from a key when loading or merging, or from a parent when one is
 * created in place, and it also exposes display data for the widget.
 */
using System.Collections.Generic;

namespace ServiceStudio.Model
{
	public static partial class WebWidgets
	{
		public sealed partial class ReferencePlaceholderArgument : AbstractReferenceServerWebWidget, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, BridaNia.Model.UI.Web.Widgets.IPlaceholderContentWidgetSignature, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IPlaceholderArgument, ServiceStudio.Model.Interfaces.IServerPlaceholderArgumentWidget, ServiceStudio.Model.Interfaces.IObjectThatCanBeUnused, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IPlaceholderArgumentWidget, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.ITopLevelWebWidgetParent, ServiceStudio.Model.Interfaces.ITopLevelWidgetParent, ServiceStudio.Model.Interfaces.IAbstractServerWebWidget, ServiceStudio.Model.Interfaces.IServerWidget, ServiceStudio.Model.Interfaces.IAbstractWebWidget, ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName, ServiceStudio.Model.Interfaces.IReferer, ServiceStudio.PluginAPI.Model.IReferenceableObject, ServiceStudio.PluginAPI.Model.IModelObjectWithName, ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets
		{
			// Yields at most one name, the PreviousName of PreviousPlaceholderValue. It yields
			// nothing when there is no previous value. Because this is an iterator, the null check
			// runs only when the sequence is enumerated, not when the method is called.
			private IEnumerable<string> GetPreviousNames()
			{
				if (PreviousPlaceholderValue is not null)
				{
					// Only the previous value's own name is reported, so the result has at most
					// one item.
					yield return PreviousPlaceholderValue.PreviousName;
				}
			}
			
			// The type parameter is named Type, so typeof(Type) here means the caller's generic
			// argument, not System.Type. Each check is exact type equality, not assignability: a
			// class derived from a listed type matches none of the branches. A match yields only
			// the child-widgets collection, never the text-resources one. Like any iterator, none
			// of this runs until the caller enumerates the result.
			public static IEnumerable<CollectionMetadata> GetCollectionsMetadataForType<Type>()
			{
				// For example, GetCollectionsMetadataForType<AbstractWidget>() yields
				// ChildWidgetsCollectionMetadata once and then stops, while a subclass of
				// AbstractWidget that is not listed falls through every branch.
				if (typeof(Type) == typeof(AbstractWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
					// Ending the sequence here keeps later branches and the final selector check
					// from running once a match is found. Every branch below repeats this pattern.
					yield break;
				}
				
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomObject))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				
				// IIntermediateObject is matched in this method but not in
				// GetCollectionsMetadataForTypeWithoutIntermediates, so the two methods give
				// different results for it.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				
				// IObjectWithDefaultValue is also listed only here and is missing from the variant
				// without intermediates.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IPlaceholderWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceElement))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerPlaceholderWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerWebBlockInstanceWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ISignatureVisibleReferenceElement))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IUserVisibleReferenceElement))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				
				// From this point the checks compare against concrete model classes rather than
				// interfaces.
				if (typeof(Type) == typeof(AbstractReferenceWebBlockInstance))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(ReferenceImage))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(ReferencePlaceholder))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				
				// This line is reached only when no branch matched, and the method itself yields
				// no metadata for such a type. The runtime type of the argument is passed on, so
				// any outcome beyond an empty sequence depends on that call. Since the method is
				// an iterator, the call happens only when the caller enumerates past the end.
				CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}
			
			// Same lookup as GetCollectionsMetadataForType, except that IIntermediateObject and
			// IObjectWithDefaultValue are not listed. A request for either of them reaches the
			// final selector check here instead of yielding the child-widgets collection. The
			// remaining types, their order and the exact-equality rule are identical, so a new
			// type added to one list usually needs a matching decision in the other.
			public static IEnumerable<CollectionMetadata> GetCollectionsMetadataForTypeWithoutIntermediates<Type>()
			{
				if (typeof(Type) == typeof(AbstractWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomObject))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				
				// The list moves straight from IInlineExpressionWidget to this interface; the two
				// omitted interfaces would otherwise sit between them.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IPlaceholderWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceElement))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerPlaceholderWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerWebBlockInstanceWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ISignatureVisibleReferenceElement))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IUserVisibleReferenceElement))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(AbstractReferenceWebBlockInstance))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(ReferenceImage))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(ReferencePlaceholder))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				
				// The fallback for unmatched types is the same as in the method above, and it too
				// runs only on full enumeration.
				CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}
			
			// Yields both collections in a fixed order, text resources first and child widgets
			// second. This is the only shown method that yields TextResourcesCollectionMetadata;
			// the type-filtered lookups never do.
			private static IEnumerable<CollectionMetadata> GetAllCollectionsMetadata()
			{
				yield return TextResourcesCollectionMetadata;
				yield return ChildWidgetsCollectionMetadata;
			}
			
		}

		public sealed partial class ReferenceRadioButton : AbstractReferenceTopLevelWidgetWithParentEditRecord, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, BridaNia.Model.UI.Web.Widgets.IRadioButtonWidgetSignature, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IRadioButton, ServiceStudio.Model.Interfaces.ISubmittableWidget, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.IGridChildWidget, ServiceStudio.Model.Interfaces.IObjectWithSizeProperties, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidgetWithParentEditRecord, ServiceStudio.Model.Interfaces.ILegacyWidgetWithFormatting, ServiceStudio.Model.Interfaces.IWidgetWithVisibility, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, ServiceStudio.Model.Interfaces.IWidgetWithParentEditRecord, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IAbstractServerWebWidget, ServiceStudio.Model.Interfaces.IServerWidget, ServiceStudio.Model.Interfaces.IAbstractWebWidget
		{
			public sealed partial class Kind : AbstractReferenceTopLevelWidgetWithParentEditRecordKind<ReferenceRadioButton.Kind>
			{
				/// <summary>
				/// Shared by every Kind instance; the Icon property returns this field directly.
				/// </summary>
				private static readonly Icon _icon;
				/// <summary>
				/// The tag joins the enclosing WebWidgets class name and the widget class name with
				/// a dot.
				/// </summary>
				public override string TagName => "WebWidgets.ReferenceRadioButton";
				
				/// <summary>
				/// Label shown for this kind. It is a plain string, so it is the same regardless of
				/// instance.
				/// </summary>
				public override string DisplayName => "Radio Button";
				
				public override Icon Icon => _icon;
				
				/// <summary>
				/// Used when an existing object is read in with its key. The instance is created
				/// through the key-based constructor, so it carries the loaded identity rather than
				/// a fresh one.
				/// </summary>
				protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
				{
					return new ReferenceRadioButton(key);
				}
				
				/// <summary>
				/// Builds the instance the same way as the loader path, from the given key. Only
				/// the caller's context differs.
				/// </summary>
				protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
				{
					return new ReferenceRadioButton(key);
				}
				
				/// <summary>
				/// Creation inside a parent uses the parent-taking constructor instead of a key.
				/// The result is returned as the base type AbstractReferenceTopLevelWidget, which
				/// matches the generic base Kind's signature.
				/// </summary>
				public override AbstractReferenceTopLevelWidget CreateInstanceInParent(ServiceStudio.Model.Interfaces.IParent<AbstractReferenceTopLevelWidget> parent)
				{
					return new ReferenceRadioButton(parent);
				}
				
				/// <summary>
				/// Fixed to true for every radio button of this kind; the base Kind decides how the
				/// flag is used.
				/// </summary>
				public override bool EnclosedInAjaxSpan => true;
				
				public override int PropertyHelpId => 4045;
			}
		}
	}
}
