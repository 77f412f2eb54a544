/*
 * Decides what dropping an object onto a legacy widget would do, returning a DropResult with the
 * feedback to show, the target and the property to change, or null when the drop is refused.
 * Handle first swaps an unloaded target for its replacement. It then tests the allowed drop types
 * together with the property descriptors that accept the target, and the first branch whose
 * condition matches decides the result. Field, optional-action and HTML alternate-text drops are
 * passed to the private helpers below. HandleMove adds a case for moving a Link onto a submit
 * widget's link property and otherwise defers to the base handler.
 */
#pragma warning disable IDE1006
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Commands.LegacyIntelliWarp;
using Microsoft.Extensions.DependencyInjection;
using BridaNia.FrameworkExtensions;
using ServiceStudio.Model;
using static ServiceStudio.Model.DataSetOperations;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Presenter;
using ServiceStudio.UserSettings;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Telemetry;

namespace ServiceStudio.DragDrop
{
	public sealed partial class LegacyWidgetDropHandler : OverDropTargetAbstractDropHandler<LegacyWidgetDropHandler, AbstractWidget>
	{
		#region Handle Methods

		/// <summary>
		/// The branches form one if/else-if chain, so only the block of the first matching
		/// condition runs. A block whose condition matches but which finds no suitable dragged
		/// object falls through to the final return null without trying later branches.
		/// </summary>
		protected override DropResult Handle(AbstractWidget dropTarget, DropParameters dropParameters)
		{
			// The descriptor checks and the returned DropResult both use the loaded replacement,
			// so the swap must happen before any test.
			if (!dropTarget.IsLoaded)
			{
				dropTarget = (AbstractWidget)dropTarget.TryGetReplacement()!; //this should never be null because we check if its loaded before trying to get the replacement
			}

			if (AllowedDropTypesExtensions.IsSetIn(AllowedDropTypes.CopyOrCreate, dropParameters.AllowedDropTypes))
			{
				// A target that accepts default-item attributes gets a field drop, and one that
				// accepts optional actions gets an action drop. If neither descriptor accepts the
				// target, the method ends with null.
				if (Attribute.DefaultItemsPropertyDescriptor.Value.IsValidDropTarget(dropTarget))
				{
					return DropFieldOnWidget(dropTarget, dropParameters);
				}

				if (OptionalActionAttribute.DefaultItemsPropertyDescriptor.Value.IsValidDropTarget(dropTarget))
				{
					return DropWidgetActionOnWidget(dropTarget, dropParameters);
				}
			}
			else if (AllowedDropTypesExtensions.HasFlagsSet(AllowedDropTypes.CopyOrCreate, dropParameters.AllowedDropTypes) &&
					 AbstractSubmitWidgetOnClickEvent.DestinationPropertyDescriptor.Value.IsValidDropTarget(dropTarget))
			{
				// Only scoped variables are handled in this branch; any other dragged object ends
				// in null.
				var scopedVariable = dropParameters.ObjectBeingDragged as AbstractScopedVariable;
				if (scopedVariable != null)
				{
					// The variable must be a valid destination within the screen flow node that
					// contains the target.
					if (!AbstractSubmitWidgetOnClickEvent.IsValidDestination(scopedVariable, dropTarget.FindParent<IScreenFlowNode>()))
					{
						return null;
					}

					// A List, Enumeration, Record or Mixed variable passes as is, while a variable
					// of any other kind is refused when the widget outputs one of those four
					// kinds. For example, a Text variable dropped on a widget whose output type is
					// a Record returns null, but on a widget with a Text output it goes on to the
					// result.
					switch (scopedVariable.VariableType.UnderlyingType.Kind)
					{
						case TypeKind.List:
						case TypeKind.Enumeration:
						case TypeKind.Record:
						case TypeKind.Mixed:
							break;

						default:
							// The cast expects any target that the destination descriptor accepts
							// to be a ValueWidget.
							switch (((ValueWidget)dropTarget).OutputDataType.UnderlyingType.Kind)
							{
								case TypeKind.List:
								case TypeKind.Enumeration:
								case TypeKind.Record:
								case TypeKind.Mixed:
									return null;
							}
							break;
					}

					// The feedback names the variable as it is referenced from the target, and
					// RefreshOptions asks for the target's tree nodes to be refreshed.
					return new DropResult(new DropFeedback(DropType.Create, scopedVariable.Icon, "Assign destination value of " + scopedVariable.GetNameUsedInReference(dropTarget)),
						 dropTarget.AbstractObjectKind, dropTarget, true, null,
						 AbstractSubmitWidgetOnClickEvent.DestinationPropertyDescriptor.Value)
						{
							RefreshOptions = GetRefreshTreeForNodes(dropTarget)
						};
				}
			}
			else if (AllowedDropTypesExtensions.HasFlagsSet(AllowedDropTypes.CopyOrCreate, dropParameters.AllowedDropTypes) &&
					 AbstractSubmitWidgetOnClickEvent.DestinationPropertyDescriptor.Value.IsValidDropTarget(dropTarget))
			{
				// These are the same validity and type checks, with the same result shape as the
				// scoped-variable branch, applied to a global variable.
				var globalVariable = dropParameters.ObjectBeingDragged as AbstractGlobalVariable;
				if (globalVariable != null)
				{
					if (!AbstractSubmitWidgetOnClickEvent.IsValidDestination(globalVariable, dropTarget.FindParent<IScreenFlowNode>()))
					{
						return null;
					}

					switch (globalVariable.VariableType.UnderlyingType.Kind)
					{
						case TypeKind.List:
						case TypeKind.Enumeration:
						case TypeKind.Record:
						case TypeKind.Mixed:
							break;

						default:
							switch (((ValueWidget)dropTarget).OutputDataType.UnderlyingType.Kind)
							{
								case TypeKind.List:
								case TypeKind.Enumeration:
								case TypeKind.Record:
								case TypeKind.Mixed:
									return null;
							}
							break;
					}

					return new DropResult(new DropFeedback(DropType.Create, globalVariable.Icon, "Assign destination value of " + globalVariable.GetNameUsedInReference(dropTarget)),
						 dropTarget.AbstractObjectKind, dropTarget, true, null,
						 AbstractSubmitWidgetOnClickEvent.DestinationPropertyDescriptor.Value)
						{
							RefreshOptions = GetRefreshTreeForNodes(dropTarget)
						};
				}
			}
			else if (AllowedDropTypesExtensions.HasFlagsSet(AllowedDropTypes.CopyOrCreate, dropParameters.AllowedDropTypes) && AbstractLogicalExpressionWidget.ExpressionPropertyDescriptor.Value.IsValidDropTarget(dropTarget))
			{
				// Two Role types are accepted, the model one and the web-widgets one. Each gives
				// "Add role" feedback with the role name as an extra argument, targets the
				// expression property and sets no RefreshOptions.
				var role = dropParameters.ObjectBeingDragged as Role;
				if (role != null)
				{
					var dropFeedback = new DropFeedback(role.Icon, "Add role " + role.Name, role.Name);
					return new DropResult(dropFeedback, dropTarget.AbstractObjectKind, dropTarget,
						 false, null, AbstractLogicalExpressionWidget.ExpressionPropertyDescriptor.Value);
				}

				var role2 = dropParameters.ObjectBeingDragged as ServiceStudio.Model.WebWidgets.Role;
				if (role2 != null)
				{
					var dropFeedback = new DropFeedback(role2.Icon, "Add role " + role2.Name, role2.Name);
					return new DropResult(dropFeedback, dropTarget.AbstractObjectKind, dropTarget,
						 false, null, AbstractLogicalExpressionWidget.ExpressionPropertyDescriptor.Value);
				}
			}
			else if (AllowedDropTypesExtensions.HasFlagsSet(AllowedDropTypes.CopyOrCreate, dropParameters.AllowedDropTypes) &&
					 AbstractHTMLEditorWidget.AlternateTextPropertyDescriptor.Value.IsValidDropTarget(dropTarget))
			{
				// The dragged object is passed on as a TableRecord.
				return HandleHtmlTextAreaDropTarget(dropTarget, (TableRecord)dropParameters.ObjectBeingDragged);
			}
			else if (AllowedDropTypesExtensions.IsSetIn(AllowedDropTypes.CopyOrCreate, dropParameters.AllowedDropTypes) &&
					 DataSetOperation.RequestAggregateSourcePropertyDescriptor.Value.IsValidDropTarget(dropTarget))
			{
				// An entity dropped on an aggregate source request is refused when the target has
				// no data-set operation source. It is also refused when the entity is not the main
				// data source but an AddSource operation already uses it. For example, with main
				// source A and B already added, A and a new C are accepted, while B is refused.
				var entity = dropParameters.ObjectBeingDragged as AbstractEntity;
				if (entity != null)
				{
					var source = dropTarget.AsDataSetOperation?.Source;
					if (source == null || (!entity.Equals(source.DataSourceObject) && source.Operations.OfType<DataSetOperation.AddSource>().Any(op => op.Source == entity)))
					{
						return null;
					}

					return new DropResult(
							new DropFeedback(DropType.Create, entity.Icon, "New {Table} " + entity.Name),
							dropTarget.AbstractObjectKind, dropTarget, false, null,
							DataSetOperation.RequestAggregateSourcePropertyDescriptor.Value)
					{
						RefreshOptions = GetRefreshTreeForNodes(dropTarget)
					};
				}
			}
			else if (AllowedDropTypesExtensions.IsSetIn(AllowedDropTypes.CopyOrCreate, dropParameters.AllowedDropTypes))
			{
				// For this CopyOrCreate branch, the dragged object is offered as a structure
				// mapping onto the web block instance's source structure property.
				var dropFeedback = new DropFeedback(DropType.Create,
					 dropParameters.ObjectBeingDragged.Icon,
					 "Map {Structure} " + dropParameters.ObjectBeingDragged.Name);
				return new DropResult(dropFeedback, dropTarget.AbstractObjectKind, dropTarget, false, null, AbstractWebBlockInstanceKind.SourceStructurePropertyDescriptor);
			}

			return null;
		}

		/// <summary>
		/// Only a Link dropped onto a target that accepts the submit widget link property is
		/// handled here. Everything else goes to the base implementation, including a Link whose
		/// destination descriptor rejects the link's OnClick.
		/// </summary>
		protected override DropResult? HandleMove(AbstractWidget dropTarget, AbstractWidget objectBeingDragged, DropType dropType, bool testOnly)
		{
			if (AbstractSubmitWidgetOnClickEvent.LinkPropertyDescriptor.Value.IsValidDropTarget(dropTarget))
			{
				if (!dropTarget.IsLoaded)
				{
					dropTarget = (AbstractWidget)dropTarget.TryGetReplacement()!; //this should never be null because we check if its loaded before trying to get the replacement
				}

				var linkWidget = objectBeingDragged as Link;
				if (linkWidget != null)
				{
					//check if widget will be copied
					var widgetToBeCopied = linkWidget;
					// In test-only mode no copy is made. For a real drop whose drop type requires
					// a copy, a copy that is not added to any owner is created, and it becomes the
					// result's target widget.
					if (!testOnly && dropType.RequiresWidgetToBeCopied)
					{
						widgetToBeCopied = (Link)linkWidget.Kind.CreateAndCopyPropertiesFrom(linkWidget, Object.CreationBehavior.DonNotAddToOwner)!;
					}

					// The destination descriptor is taken from the copy but tested against the
					// original link's OnClick.
					if (((IModelObjectPropertyDescriptor)widgetToBeCopied.OnClick.DestinationProperty).AsPropertyDescriptor.IsValidDropTarget(linkWidget.OnClick))
					{
						return new DropResult(new DropFeedback(DropType.Move, dropTarget.Icon, "Move {Link} " + objectBeingDragged.Name + " to target " + dropTarget.Name, objectBeingDragged.Name, dropTarget.Name),
							dropTargetKind: dropTarget.AbstractObjectKind, dropTarget: dropTarget, targetWidget: widgetToBeCopied, changedProperty: AbstractSubmitWidgetOnClickEvent.LinkPropertyDescriptor.Value)
									 {
										 RefreshOptions = GetRefreshTreeForNodes(dropTarget)
									 };
					}
				}
			}

			return base.HandleMove(dropTarget, objectBeingDragged, dropType, testOnly);
		}
		#endregion

		#region Private Methods

		/// <summary>
		/// Offers the first attribute of the dragged record that the target does not already hold
		/// as a new expression. It returns null if the dragged object is not an AbstractNamedRecord
		/// or if every attribute is skipped.
		/// </summary>
		private static DropResult? DropFieldOnWidget(AbstractWidget dropTarget, DropParameters dropParameters)
		{
			var rec = dropParameters.ObjectBeingDragged as AbstractNamedRecord;

			if (rec == null)
			{
				return null;
			}

			var (i18nScreen, entity, method, transition, webBlock, format) = dropTarget.GetNameParentSpaceAndDataSource();
			// The theme comes from the owner espace of the first non-null item among entity,
			// format and transition, in that order.
			var theme = entity?.OwnerESpace.FindDependency<ITheme>() ?? format?.OwnerESpace.FindDependency<ITheme>() ?? transition?.OwnerESpace.FindDependency<ITheme>();
			var compositeWidget = dropTarget as ICompositeWidget;
			var contentNodeKind = theme.GetDefaultContentNodeKind((AbstractObjectKindId)CommonKindsPlugin.Format.ObjectKindId);
			foreach (var attribute in GetAttributes(theme, rec, compositeWidget is EditRecord, compositeWidget is IRecordListCompositeWidget, contentNodeKind,
				_ => true, null))
			{
				//verify if the attributes are already existent
				var attributeExpressionFromTarget = compositeWidget != null ? GetAttributeExpressionAndCreateDataSourcesIfNeeded(compositeWidget, attribute, null, false, theme, contentNodeKind, dropParameters.DropTargetPresenter.Aggregator, null, !dropParameters.TestOnly) : null;
				// An attribute whose expression already equals its reference name is skipped, so
				// the offer moves on to the next attribute not yet present.
				if (attributeExpressionFromTarget == attribute.PropertyNameInReference)
				{
					continue;
				}

				var type = attribute.AttributeType;
				var dropFeedback = new DropFeedback(DropType.Create, attribute.Icon, type.GetDescription(true, TypeNameFlags.OMIT_BRIDANIA_LANG_FORMATS, NamePlurality.Singular) + $" expression ({type.SourceString})");
				// The loop returns on the first attribute that is not skipped. For composite
				// targets, the callback sets DisableDelayedExpressionFallback on a created
				// expression widget, and the default items property changes. Other targets use the
				// TreeOpsLabel descriptor instead.
				return new DropResult(dropFeedback, dropTarget.AbstractObjectKind, dropTarget, attribute, true,
						 compositeWidget != null ? val => val is IExpressionWidget expressionWidget && (expressionWidget.DisableDelayedExpressionFallback = true) : null,
						 compositeWidget != null ? CompositeWidget.DefaultItemsPropertyDescriptor.Value : TreeOpsLabel.Descriptor.Value)
				{
					RefreshOptions = GetRefreshTreeForNodes(dropTarget)
				};
			}

			return null;
		}

		/// <summary>
		/// Returns null when the dragged object is not an AbstractAggregateOptionalAction, when its
		/// optional parameters are not an IValue of an ActionParameter array, or when that array is
		/// empty. Otherwise the loop returns on its first pass, so only the first parameter is
		/// offered.
		/// </summary>
		private static DropResult? DropWidgetActionOnWidget(AbstractWidget dropTarget, DropParameters dropParameters)
		{
			var actionWidget = dropParameters.ObjectBeingDragged as AbstractAggregateOptionalAction;

			if (actionWidget == null)
			{
				return null;
			}

			var parameters = (actionWidget.GetOptionalParameters() as Locations.IValue<ActionParameter[]>)?.Value;
			if (parameters == null)
			{
				return null;
			}

			foreach (var parameter in parameters)
			{
				var actionName = OptionalActionAttribute.GetDefaultNameForAction(actionWidget, parameter.Name, dropTarget);
				var actionType = actionWidget.Kind.TypeDescription;
				var dropFeedback = new DropFeedback(DropType.Create, actionWidget.Icon, actionType + " " + actionName);
				return new DropResult(dropFeedback, dropTarget.AbstractObjectKind, dropTarget, parameter, true, null, OptionalActionAttribute.DefaultItemsPropertyDescriptor.Value);
			}

			return null;
		}

		/// <summary>
		/// Looks for an image attribute through the table record's IntelliWarp provider. An entity
		/// provider searches its entity's attributes, and a structure provider searches the
		/// structure's non-structure attributes plus matched anonymous-structure attributes. Any
		/// other provider, or finding no image attribute, gives null. The expression itself comes
		/// later, from the delegate passed to DropResult.
		/// </summary>
		public static DropResult? HandleHtmlTextAreaDropTarget(AbstractWidget dropTarget, TableRecord tableRecord)
		{
			var intelliWarpProvider = tableRecord.GetIntelliWarpProvider();
			if (intelliWarpProvider is EntityProvider entityProvider)
			{
				var imageAttribute = entityProvider.Entity.Attributes.FirstOrDefault(a => a.IsImage);

				if (imageAttribute == null)
				{
					return null;
				}

				var dropFeedback = new DropFeedback(DropType.Create, imageAttribute.Icon, imageAttribute.Name + " expression");
				return new DropResult(dropFeedback, dropTarget.AbstractObjectKind, dropTarget, () => GetAttributeExpressionForTable(imageAttribute, entityProvider.TheDataBlock as TableRecords),
					 true, null, AbstractHTMLEditorWidget.AlternateTextPropertyDescriptor.Value);
			}

			else if (intelliWarpProvider is StructureProvider structureProvider)
			{
				var structureType = (RecordDataType)structureProvider.Structure;
				// If an anonymous structure attribute of the record type matches the provider's
				// attribute name, attributes come from that attribute's plain structure. Otherwise
				// they come from the provider's own structure.
				var referenceAttribute = structureType.GetReferencesOfType<AnonymousStructureAttribute>().FirstOrDefault(attr => attr.PropertyNameInReference == structureProvider.AttributeName)?.Attribute;
				IStructure structureToProvideAttributes = referenceAttribute != null ? referenceAttribute.PlainStructureType : structureProvider.Structure;
				// Untyped structures have no attributes to offer.
				if (structureToProvideAttributes == null || structureToProvideAttributes.Description == CommonMessages.UntypedType)
				{
					return null;
				}

				// Each name is prefixed with the provider's attribute name, so attribute name Item
				// and attribute Photo give "Item.Photo".
				IEnumerable<(string name, IAttribute attribute)> attributes = structureToProvideAttributes.Attributes.Where(attr => !attr.Type.UnderlyingType.IsStructure)
																			.Select(attr => (name: structureProvider.AttributeName + "." + attr.Name, attribute: attr))
																			.Concat(RefineExpressionDetector.MatchAnonymousStructureAttributes(dataType: structureType, structure: structureToProvideAttributes,
																						 prefix: structureProvider.AttributeName + "."));

				(string name, IAttribute attribute) = attributes.FirstOrDefault(attr => attr.attribute.IsImage);
				// When nothing matches, FirstOrDefault over the tuple sequence yields a default
				// tuple whose name is null, so a null name means no image attribute was found.
				if (name == null)
				{
					return null;
				}

				var dropFeedback = new DropFeedback(DropType.Create, FormatIconCatalog.GetIcon(structureProvider.AttributeFormat), name + " expression");
				// The delegate builds the expression path from the provider's attribute name, a
				// dot and the matched attribute's Name, together with the provider's attribute
				// format.
				return new DropResult(dropFeedback, dropTarget.AbstractObjectKind, dropTarget, () => GetAttributeExpressionForStructure(structureProvider.AttributeName + "." + attribute.Name, structureProvider.AttributeFormat),
					 true, null, AbstractHTMLEditorWidget.AlternateTextPropertyDescriptor.Value);
			}

			return null;
		}
		#endregion

		/// <summary>
		/// When entering a dashboard widget (ex: chart) we want to go all the way up to the chartexpression (if it exists).
		/// This method is specific for this purpose.
		/// </summary>
		private static AbstractWidget GetReplacementIfContainedInDashboard(AbstractWidget widget)
		{
			// The dashboard ancestor is cast to AbstractWebWidget. From its replacement, the
			// method climbs to the nearest IParent<AbstractTopLevelWidget> ancestor and then to an
			// AbstractWebWidget above it. If either step finds nothing, the dashboard widget
			// itself is returned.
			var parentWebWidget = (AbstractWebWidget)widget.FindAscendantOfInterface(typeof(IDashboardWidget));
			if (parentWebWidget != null)
			{
				return parentWebWidget.TryGetReplacement().AndCheckNotNull().FindAscendantOfInterface(typeof(IParent<AbstractTopLevelWidget>))
					?.FindAscendantOfInterface(typeof(AbstractWebWidget)) as AbstractWebWidget ?? parentWebWidget;
			}
			// A widget with no dashboard ancestor comes back unchanged.
			return widget;
		}
	}
}
