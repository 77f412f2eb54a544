/*
 * Answers, for a requested type, which collections of an If widget can hold elements of that type
 * or be referenced as that type, and lists the design modes the widget supports. Both lookup
 * methods compare the generic argument with fixed type sets and lazily yield matching collection
 * metadata. A type that matches nothing yields no items and is passed to an element-selector check
 * on the base object instead. The sets are static, built once, and never changed by the shown
 * code, so the methods can be called in any order.
 */
using System;
using System.Collections.Generic;
using BridaNia.Model.Implementation.Enumerations;

namespace ServiceStudio.Model
{
	public static partial class WebWidgets
	{
		#region class If

		public sealed partial class If : AbstractTopLevelWidget, BridaNia.Model.UI.Web.Widgets.IIfWidget, BridaNia.Model.UI.Web.Widgets.IIfWidgetSignature, ServiceStudio.Model.Interfaces.IIfWidget, ServiceStudio.Model.Interfaces.IWidgetWithDesignMode, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IIf
		{
			#region Properties / Getters / Setters

			#region CollectionsMetadata

			/// <summary>
			/// Types an element of the branches collection may be requested as. Contains compares
			/// Type objects for equality, so the generic argument must be listed exactly; an
			/// unlisted subclass of a listed type falls to the final branch.
			/// </summary>
			private static readonly HashSet<System.Type> BranchesMetadataTypes = new HashSet<System.Type>
			{
				typeof(AbstractWidget),
				typeof(Argument),
				typeof(CustomEventHandler),
				typeof(CustomProperty),
				typeof(ExtendedProperty),
				typeof(ServiceStudio.Model.Interfaces.IAjaxRefreshTarget),
				typeof(ServiceStudio.Model.Interfaces.ICompositeWidget),
				typeof(ServiceStudio.Model.Interfaces.ICustomEventsConsumer),
				typeof(ServiceStudio.Model.Interfaces.ICustomObject),
				typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget),
				typeof(ServiceStudio.Model.Interfaces.IIfWidget),
				typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget),
				typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer),
				typeof(ServiceStudio.Model.Interfaces.IIntermediateObjectWithCommands),
				typeof(ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript),
				typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName),
				typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking),
				typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty),
				typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata),
				typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName),
				typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions),
				typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty),
				typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName),
				typeof(ServiceStudio.Model.Interfaces.IPlaceholderWidget),
				typeof(ServiceStudio.Model.Interfaces.IRecordCompositeWidget),
				typeof(ServiceStudio.Model.Interfaces.IRecordListCompositeWidget),
				typeof(ServiceStudio.Model.Interfaces.IReferableWidget),
				typeof(ServiceStudio.Model.Interfaces.IReferedByName),
				typeof(ServiceStudio.Model.Interfaces.IReferenceableElement),
				typeof(ServiceStudio.Model.Interfaces.IReferenceParametersConsumer),
				typeof(ServiceStudio.Model.Interfaces.IServerPlaceholderWidget),
				typeof(ServiceStudio.Model.Interfaces.IServerWebBlockInstanceWidget),
				typeof(ServiceStudio.Model.Interfaces.IValidationWidget),
				typeof(ServiceStudio.Model.Interfaces.IWatchable),
				typeof(ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget),
				typeof(ServiceStudio.Model.Interfaces.IWidget),
				typeof(ServiceStudio.Model.Interfaces.IWidgetWithVariables),
				typeof(ReferenceParameterArgument),
				typeof(WebWidgetEvents.AbstractSubmitWidgetOnClickEvent),
				typeof(WebWidgetEvents.OnNotify),
				typeof(ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable),
				typeof(WebWidgets.AbstractSingleRecordTable),
				typeof(WebWidgets.AbstractSubmitWidget),
				typeof(WebWidgets.AbstractWebBlockInstance),
				typeof(WebWidgets.Button),
				typeof(WebWidgets.ComboBox),
				typeof(WebWidgets.Container),
				typeof(WebWidgets.CustomWidget),
				typeof(WebWidgets.EditRecord),
				typeof(WebWidgets.Image),
				typeof(WebWidgets.InlineExpression),
				typeof(WebWidgets.Input),
				typeof(WebWidgets.InputFilename),
				typeof(WebWidgets.Link),
				typeof(WebWidgets.ListBox),
				typeof(WebWidgets.ListRecords),
				typeof(WebWidgets.Placeholder),
				typeof(WebWidgets.ShowRecord),
				typeof(WebWidgets.TableRecords),
				typeof(WebWidgets.WebBlockInstance)
			};

			/// <summary>
			/// Narrower set for reference lookups, holding only general widget-level types. For
			/// example, Button is in the set above but not here, so asking for references of type
			/// Button yields nothing.
			/// </summary>
			private static readonly HashSet<System.Type> BranchesReferenceMetadataTypes = new HashSet<System.Type>
			{
				typeof(AbstractWidget),
				typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata),
				typeof(ServiceStudio.Model.Interfaces.IReferedByName),
				typeof(ServiceStudio.Model.Interfaces.IReferenceableElement),
				typeof(ServiceStudio.Model.Interfaces.IWatchable),
				typeof(ServiceStudio.Model.Interfaces.IWidget)
			};

			/// <summary>
			/// Iterator method, so nothing runs until the result is enumerated, including the
			/// fallback check below. Inside it, Type names the generic parameter, so typeof(Type)
			/// is the requested type and not System.Type.
			/// </summary>
			public static IEnumerable<CollectionMetadata> GetCollectionsMetadataForType<Type>()
			{
				// IIntermediateObject is tested first because it is in neither set. It is the only
				// case that yields two items.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
				{
					// The base-class metadata collection comes before the branches, and callers
					// get them in that order.
					yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
					yield return BranchesCollectionMetadata;
				}
				else if (BranchesMetadataTypes.Contains(typeof(Type)))
				{
					// For example, GetCollectionsMetadataForType<WebWidgets.Button>() yields
					// exactly this one item.
					yield return BranchesCollectionMetadata;
				}
				else
				{
					// Reached when no collection fits. Nothing is yielded after this call, so the
					// enumeration ends empty.
					AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
				}
			}

			public static IEnumerable<CollectionMetadata> GetReferenceCollectionsMetadataForType<Type>()
			{
				// For references, IIntermediateObject matches only the base metadata collection,
				// not the branches.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
				{
					yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
				}
				else if (BranchesReferenceMetadataTypes.Contains(typeof(Type)))
				{
					// For example, IWidget yields the branches here, while InlineExpression,
					// listed only in the owned set, reaches the else branch.
					yield return BranchesCollectionMetadata;
				}
				else
				{
					// Same fallback as for owned collections: no item is yielded, and only the
					// type check runs.
					AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
				}
			}

			#endregion

			#region DesignModes

			/// <summary>
			/// Each get returns a new iterator that yields the three modes in this fixed order.
			/// </summary>
			public IEnumerable<DesignMode> SupportedDesignModes
			{
				get
				{
					yield return DesignMode.Logic;
					yield return DesignMode.Layout;
					yield return DesignMode.LogicAndLayout;
				}
			}

			#endregion

			#endregion
		}

		#endregion
	}
}
