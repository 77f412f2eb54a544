/*
 * Builds data sets (queries) for record and record-list widgets and binds widget sources to them.
 * A data set is placed either in the owner's preparation flow or directly under a web screen node.
 * The public TryCreateDataSet overloads check the owner and entity and resolve or create an id
 * input parameter. They run a dry pass (testOnly) before creating anything, and the property
 * commands reuse that same pass for their applicability checks and display names.
 * TryCreateOrUpdateDataSet is the shared core that fills a new or existing data set with sources,
 * joins, filters, ordering and referenced label entities. UpdateDataSet runs that core on an
 * existing data set and can rename it.
 */
using ServiceStudio.BuiltInBehaviors.AI.NaturalLanguage;
using ServiceStudio.Commands.LegacyIntelliWarp;
using ServiceStudio.Commands.Auxiliar;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.PluginAPI.Model.UI;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.Model;
using static ServiceStudio.Model.DataSetOperations;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.NRNodes;
using static ServiceStudio.Model.Variables;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Presenter;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;
using System.Linq;
using IInputParameter = ServiceStudio.PluginAPI.Model.IInputParameter;
using IObjectWithInputParameters = ServiceStudio.PluginAPI.Model.IObjectWithInputParameters;
using IWidget = ServiceStudio.Model.Interfaces.IWidget;
using AbstractWebInteractiveContentNode = ServiceStudio.Model.NRNodes.AbstractWebInteractiveContentNode;

namespace ServiceStudio.Commands.Properties
{

	public static class CreateDataSetCommands
	{
		/// <summary>
		/// Creates a DataSet that queries by the given entity.
		/// If foreignIdParam is assigned, then the data set will be querying by an entity different than the one we are filtering by.
		/// E.g. EntityHealthProvider has an Structure_Id attribute, we want to query something from that structure. foreignIdParam would then have the Structure_Id value and entity Structure.
		/// </summary>
		internal static bool TryCreateDataSet(QueryById byId, AbstractInputParameter foreignIdParam, IWidgetOwner compositeWidgetOwner, ICompositeWidget compositeWidget, IBaseAggregatorPresenter aggregator, bool checkIfDataSetWithSameNameAlreadyExists, bool testOnly, out AbstractDataSet dataset, out string datasetName)
		{
			// Forwards with no entity or attribute override, so the widget's master entity decides
			// what is queried.
			return TryCreateDataSet(byId, foreignIdParam, compositeWidgetOwner, compositeWidget, aggregator, checkIfDataSetWithSameNameAlreadyExists, testOnly, out dataset, out datasetName, null, null);
		}

		internal static bool TryCreateDataSet(QueryById byId, AbstractInputParameter foreignIdParam, IWidgetOwner widgetOwner, ICompositeWidget widget, IBaseAggregatorPresenter aggregator, bool checkIfQueryWithSameNameAlreadyExists, bool testOnly, out AbstractDataSet dataSet, out string dataSetName, AbstractEntity entityOverride, IEnumerable<AbstractAttribute> attributesOverride)
		{
			// A null entityOverride falls back to the widget's master entity. The widget's
			// ElementType is passed on so that a widget which has an element type but no entity is
			// rejected.
			return TryCreateDataSet(byId, foreignIdParam, widgetOwner, (IWidget) widget, aggregator, checkIfQueryWithSameNameAlreadyExists, testOnly, out dataSet, out dataSetName, entityOverride ?? widget.GetMasterEntity(), widget.ElementType, attributesOverride);
		}

		/// <summary>
		/// With testOnly true, the same checks run and the name is computed, but no data set is
		/// created. Callers use this dry run to decide whether a command applies and to show its
		/// name before running it with testOnly false.
		/// </summary>
		internal static bool TryCreateDataSet(QueryById byId, AbstractInputParameter foreignIdParam, IWidgetOwner widgetOwner, IWidget widget, IBaseAggregatorPresenter aggregator, bool checkIfDataSetWithSameNameAlreadyExists, bool testOnly, out AbstractDataSet dataset, out string datasetName, AbstractEntity entity, AbstractType elementType, IEnumerable<AbstractAttribute> attributesOverride)
		{
			// Querying by id and filtering by a foreign id parameter are mutually exclusive.
			if (byId != QueryById.No) foreignIdParam.MustNotBeSet();

			dataset = null;
			datasetName = null;

			if (entity == null)
			{
				// With no entity, only a by-id query without an element type may go on. Its entity
				// can still come from an existing id input parameter through the ref argument
				// below.
				if (byId == QueryById.No || elementType != null)
				{
					return false;
				}
			}
			// entity is passed by ref and may be filled from the type of an existing id input
			// parameter. Once past the next check, entity is never null: either it was given, or a
			// returned or created parameter fixed it.
			var idVarName = GetOrCreateIdInputParameter(widgetOwner, ref entity, byId, testOnly, out var createdInputParam);
			// Both QueryById modes other than No need an id name. With YesIfIdAvailable, that name
			// can only come from a parameter that already exists.
			if (byId != QueryById.No && idVarName == null)
			{
				return false;
			}

			if (foreignIdParam != null)
			{
				// The foreign parameter must hold an entity identifier, and the queried entity
				// must have a matching attribute. GetDataSetName and TryCreateOrUpdateDataSet
				// later look up that attribute with Single.
				if (!(foreignIdParam.VariableType is EntityIdentifierType identifierType))
				{
					return false;
				}

				var existingAttribute = entity.EntityAttributes.FirstIfSingleOrDefault(attr => attr.Type == identifierType);
				if (existingAttribute == null)
				{
					return false;
				}
			}

			// Dry run with a null flow: it computes the name and checks entity visibility, and the
			// client-side check is skipped. If it fails, an id input parameter created above (only
			// when not testOnly) is deleted again.
			if (!TryCreateDataSet((AbstractFlowWithScope) null, entity, idVarName, foreignIdParam, widget, aggregator, true, out dataset, out datasetName, attributesOverride))
			{
				(createdInputParam as AbstractObject)?.Delete();
				return false;
			}

			var widgetOwnerWithPreparation = widgetOwner as IObjectWithPreparation;
			var web = widgetOwner as AbstractWebInteractiveContentNode;
			// The owner must have a preparation or be a web interactive content node, because
			// those are the only places a data set is put.
			if (widgetOwnerWithPreparation == null && web == null)
			{
				return false;
			}

			// An existing preparation must have one Start node with exactly one outgoing link,
			// since the new node is later inserted along the chain that starts at that link.
			if (widgetOwnerWithPreparation?.Preparation != null)
			{
				
				var start = widgetOwnerWithPreparation.Preparation.AsAbstractObject.GetDirectChildrenOfType<Start>().FirstIfSingleOrDefault();
				if (start == null)
				{
					return false;
				}
				if (!start.Links.IsSingle())
				{
					return false;
				}
				if (checkIfDataSetWithSameNameAlreadyExists)
				{
					var thisDataSetName = datasetName;
					// In a preparation, any data set whose name starts with the proposed one
					// counts as a clash. For example, "GetCustomers2" blocks "GetCustomers". On a
					// web screen only an exact name match blocks.
					if (widgetOwnerWithPreparation.Preparation.AsAbstractObject.GetDirectChildrenOfType<AbstractDataSet>().Any(otherDataSet => otherDataSet.Name.StartsWith(thisDataSetName)))
					{
						return false;
					}
				}
			}
			else if (web != null && checkIfDataSetWithSameNameAlreadyExists)
			{
				var thisDataSetName = datasetName;
				if (web.GetDirectChildrenOfType<AbstractDataSet>().Any(otherDataSet => otherDataSet.Name == thisDataSetName))
				{
					return false;
				}
			}

			if (!testOnly)
			{
				if (web != null)
				{
					// On web screens the data set becomes a child of the screen and is not placed
					// in any flow.
					return TryCreateDataSet(web, entity, idVarName, foreignIdParam, widget, aggregator, false, out dataset, out datasetName, attributesOverride).AndCheckResult();
				}

				// A missing preparation is created here with its standard nodes. The Start checks
				// above ran only when a preparation already existed.
				if (widgetOwnerWithPreparation.Preparation == null)
				{
					widgetOwnerWithPreparation.CreatePreparation();
					widgetOwnerWithPreparation.Preparation.AsAbstractFlowWithScope.CreateStandardNodes();
					if (aggregator != null)
					{
						aggregator.RegisterIntelliwarpOperation(LegacyIntelliWarpOperationType.Create, widgetOwnerWithPreparation.Preparation.AsAbstractObject.AbstractObjectKind);
					}
				}

				aggregator?.StartStarsAnimation(widgetOwnerWithPreparation.Preparation.AsAbstractObject);

				// The real creation inside the preparation flow. The dry run already passed, so a
				// failure here is asserted rather than returned.
				TryCreateDataSet(widgetOwnerWithPreparation.Preparation.AsAbstractFlowWithScope, entity, idVarName, foreignIdParam, widget, aggregator, false, out dataset, out datasetName, attributesOverride).AndCheckResult();
				// Walks from Start's link while each target node allows exactly one outgoing link.
				// Example: Start→A→B where B allows a different count; the loop stops with
				// lastLink = A→B, so the data set is inserted between A and B.
				var link = widgetOwnerWithPreparation.Preparation.AsAbstractObject.GetDirectChildrenOfType<Start>().Single().Links.Single();
				AbstractLink lastLink;
				do
				{
					lastLink = link;
					var node = lastLink.TargetNode;
					if (node.AbstractNodeKind.AllowedOutLinks != 1)
					{
						break;
					}
					link = node.Links.SingleOrDefault();
				} while (link != null);

				FlowArrange.PlaceNodeInLink(lastLink, dataset, false);
			}

			return true;
		}

		/// <summary>
		/// Order of lookup: an existing matching id parameter wins. YesIfIdAvailable never creates
		/// one. Otherwise "&lt;EntityName&gt;Id" is created (e.g. "CustomerId") when the owner
		/// accepts input parameters. In testOnly mode the name is returned but nothing is created,
		/// so createdInputParam stays null.
		/// </summary>
		private static string GetOrCreateIdInputParameter(IWidgetOwner widgetOwner, ref AbstractEntity ownerEntity, QueryById byId, bool testOnly, out IInputParameter createdInputParam)
		{
			createdInputParam = null;

			if (byId == QueryById.No)
			{
				return null;
			}
			var foundIdParam = GetIdInputParameter(widgetOwner, ref ownerEntity);
			if (foundIdParam != null)
			{
				return foundIdParam.Name;
			}

			if (byId == QueryById.YesIfIdAvailable || ownerEntity == null || ownerEntity.GetIdentifier() == null)
			{
				return null;
			}

			if (!(widgetOwner is IObjectWithInputParameters iwp))
			{
				return null;
			}
			var idName = ownerEntity.Name + "Id";
			if (!testOnly)
			{
				createdInputParam = iwp.CreateInputParameter(idName, ownerEntity.IdentifierType, false);
			}

			return idName;
		}

		/// <summary>
		/// Returns the first direct input parameter whose type is an entity identifier for
		/// ownerEntity. When no entity is known, the first such parameter whose entity is
		/// user-visible is taken, and ownerEntity is set to that entity.
		/// </summary>
		private static AbstractInputParameter GetIdInputParameter(IWidgetOwner widgetOwner, ref AbstractEntity ownerEntity)
		{
			foreach (var inputParam in widgetOwner.AsAbstractObject.GetDirectChildrenOfType<AbstractInputParameter>())
			{
				var type = inputParam.VariableType;
				if (type is EntityIdentifierType eit)
				{
					if (ownerEntity == null && eit.Parent.IsUserVisible)
					{
						ownerEntity = eit.Parent;
					}
					else if (ownerEntity != eit.Parent)
					{
						continue;
					}

					return inputParam;
				}
			}

			return null;
		}

		/// <summary>
		/// Builds the name from the entity's pretty names. By id, an entity with pretty name
		/// "Customer" and identifier "Id" gives "GetCustomerById". A list gives "Get" plus the
		/// plural pretty name. A foreign filter appends "By" and the Pascal-cased name of the
		/// attribute that holds the foreign identifier.
		/// </summary>
		internal static string GetDataSetName(AbstractEntity entity, bool byId, AbstractInputParameter foreignIdParam)
		{
			if (byId)
			{
				foreignIdParam.MustNotBeSet();
			}

			if (foreignIdParam == null)
			{
				return byId
					? "Get" + entity.GetPrettyName() + "By" + entity.GetIdentifier().Name.ToPascalCase()
					: "Get" + entity.GetPrettyNamePlural();
			}
			var otherEntity = entity.EntityAttributes.Single(attr => attr.Type == foreignIdParam.VariableType);
			return "Get" + entity.GetPrettyName().ToPlural() + "By" + otherEntity.Name.ToPascalCase();
		}

		/// <summary>
		/// Adds each entity in sequence as a source and left-joins it to the one before it by
		/// identifiers, so the order of entities sets the join chain. Preview attribute visibility
		/// follows the dragged attribute data. For lists, each source also gets an IsActive filter
		/// where possible, plus a descending-flag-false order by on orderBy when that attribute
		/// belongs to the source's entity.
		/// </summary>
		internal static void BasicDataSetInitialization(AbstractDataSet dataset, IEnumerable<AbstractEntity> entities, AbstractEntityAttribute orderBy, bool forList)
		{
			AbstractEntity previousEntity = null;
			AddSource previousSource = null;
			foreach (var entity in entities)
			{
				if (dataset.Table == null)
				{
					// The next line reads dataset.Table, relying on this constructor to attach the
					// new table to the data set.
					new DataTable(dataset);
				}
				var table = dataset.Table;

				var draggedAttrData = DragDrop.DataSetDropHandlerUtils.TryGetDraggedDataSourceAttribute(entity, table, out var dataSource);

				var source = table.AddSource(dataSource);
				foreach (var attribute in source.PreviewAttributes)
				{
					attribute.IsVisible = draggedAttrData[dataSource].Contains(attribute.Attribute);
				}

				if (previousEntity != null)
				{
					// The join equates the previous source's identifier with the current source's
					// identifier, each prefixed with its own alias.
					var joinCondition = table.PrefixWithAlias(previousSource, previousEntity.GetIdentifier().Name) + " = " + table.PrefixWithAlias(source, entity.GetIdentifier().Name);
					table.AddJoinCondition(previousSource, source, joinCondition, JoinType.Left);
				}

				if (forList)
				{
					table.TryAddIsActiveFilter(source);

					if (orderBy != null && orderBy.GetParent() == entity)
					{
						var orderByName = table.PrefixWithAlias(source, orderBy.Name);
						table.AddOrderBy(orderByName, false);
					}
				}

				previousEntity = entity;
				previousSource = source;
			}
		}

		/// <summary>
		/// Flow entry point: the id variable's name is taken as it is referenced from the flow,
		/// with no foreign filter, widget or attribute override.
		/// </summary>
		internal static bool TryCreateDataSet(AbstractFlowWithScope flow, AbstractEntity entity, AbstractVariable idVar, IBaseAggregatorPresenter aggregator, bool testOnly, out AbstractDataSet dataset, out string datasetName)
		{
			return TryCreateDataSet(flow, entity, idVar?.GetNameUsedInReference(flow), null, null, aggregator, testOnly, out dataset, out datasetName, null);
		}

		/// <summary>
		/// The name is computed first, so it is returned even when the method fails. A mismatch
		/// between the flow's client side and the entity's client side fails. The creation lambda
		/// runs only when testOnly is false, so a dry run leaves dataset null.
		/// </summary>
		private static bool TryCreateDataSet(AbstractFlowWithScope flow, AbstractEntity entity, string idVarName, AbstractInputParameter foreignIdParam,
			IWidget widget, IBaseAggregatorPresenter aggregator, bool testOnly, out AbstractDataSet dataset, out string datasetName, IEnumerable<AbstractAttribute> attributesOverride)
		{
			AbstractDataSet dataset_ = null;
			var datasetName_ = GetDataSetName(entity, idVarName != null, foreignIdParam);
			if (flow != null && flow.IsInsideClientSide != entity.IsClientEntity)
			{
				dataset = dataset_;
				datasetName = datasetName_;
				return false;
			}

			var result = TryCreateOrUpdateDataSet(() =>
			{
				dataset_ = new DataSet(flow, datasetName_);
				dataset_.SetName(datasetName_);
				DataSetTelemetryHelper.SendDataSetCreationTelemetry(dataset_, (widget as IObject)?.AsAbstractObject ?? flow);
				return dataset_;
			}, entity, idVarName, foreignIdParam, widget, aggregator, testOnly, attributesOverride);

			dataset = dataset_;
			// After creation, the name actually set on the data set is preferred over the computed
			// one.
			datasetName = dataset?.Name ?? datasetName_;
			return result;
		}

		/// <summary>
		/// Screen variant: creates a WebScreenDataSet marked client-side when the entity is a
		/// client entity, and notifies the screen's child presenters. Unlike the flow variant, it
		/// always returns the computed name.
		/// </summary>
		private static bool TryCreateDataSet(AbstractWebInteractiveContentNode screen, AbstractEntity entity, string idVarName, AbstractInputParameter foreignIdParam, IWidget widget, IBaseAggregatorPresenter aggregator, bool testOnly, out AbstractDataSet dataset, out string datasetName, IEnumerable<AbstractAttribute> attributesOverride)
		{
			WebScreenDataSet dataset_ = null;
			var datasetName_ = GetDataSetName(entity, idVarName != null, foreignIdParam);
			var result = TryCreateOrUpdateDataSet(() =>
			{
				dataset_ = new WebScreenDataSet(screen, datasetName_, entity.IsClientEntity);
				dataset_.SetName(datasetName_);
				var aggregator1 = Runtime.Instance.GetAggregator(screen.OwnerESpace);
				aggregator1.ChildPresenters.Apply(p => p.OnAfterNewObjectChild(CommandResult.Open(screen)));
				aggregator1.StartStarsAnimation(dataset_);
				DataSetTelemetryHelper.SendDataSetCreationTelemetry(dataset_, (widget as IObject)?.AsAbstractObject ?? screen);
				return dataset_;
			}, entity, idVarName, foreignIdParam, widget, aggregator, testOnly, attributesOverride);

			dataset = dataset_;
			datasetName = datasetName_;
			return result;
		}

		/// <summary>
		/// Refuses entities the data set does not allow. Otherwise it runs the core with a getter
		/// that returns the existing data set, so sources and filters are added to its current
		/// table.
		/// </summary>
		internal static bool TryUpdateDataSet(AbstractDataSet dataSet, AbstractEntity entity, AbstractVariable idVar, IBaseAggregatorPresenter aggregator, bool testOnly)
		{
			if (!dataSet.Allows(entity))
			{
				return false;
			}

			return TryCreateOrUpdateDataSet(() => dataSet, entity, idVar?.Name, null, null, aggregator, testOnly, null);
		}

		/// <summary>
		/// Returns false only for an entity that is not user-visible, and in testOnly mode it does
		/// nothing more. Otherwise it obtains the data set and adds the entity with its extended
		/// entities, picture referers, and either an id filter or view label joins plus an optional
		/// foreign filter.
		/// </summary>
		private static bool TryCreateOrUpdateDataSet(Func<AbstractDataSet> dataSetCreateOrGet, AbstractEntity entity, string idVarName, AbstractInputParameter foreignIdParam, IWidget widget, IBaseAggregatorPresenter aggregator, bool testOnly, IEnumerable<AbstractAttribute> attributesOverride)
		{
			if (idVarName != null)
			{
				foreignIdParam.MustNotBeSet();
			}

			EntityIdentifierType foreignEntityIdentifierType = null;
			AbstractEntity foreignEntity = null;
			if (foreignIdParam != null)
			{
				foreignEntityIdentifierType = (EntityIdentifierType) foreignIdParam.VariableType;
				foreignEntity = foreignEntityIdentifierType.Parent;
			}

			if (!entity.IsUserVisible)
			{
				return false;
			}

			if (!testOnly)
			{
				var dataSet = dataSetCreateOrGet();
				if (aggregator != null)
				{
					aggregator.StartStarsAnimation(dataSet);
					aggregator.RegisterIntelliwarpOperation(LegacyIntelliWarpOperationType.Create, dataSet.AbstractObjectKind);
				}

				var allEntities = entity.GetSelfAndAllExtendedEntities();
				var defaultOrderBy = allEntities.GetDefaultOrderByAttribute();
				// forList is true only when there is no id variable, so by-id queries get neither
				// the IsActive filter nor default ordering.
				BasicDataSetInitialization(dataSet, allEntities, defaultOrderBy, idVarName == null);

				// For each entity's picture attribute (limited to attributesOverride when one is
				// given), the table adds the identifier of the attribute's owner as a referer
				// entity.
				foreach (var entityWithPictureEntity in allEntities.Select(ent => ent.GetPictureEntityPictureAttribute()).Where(attr => attr != null && (attributesOverride == null || attributesOverride.Contains(attr))))
				{
					dataSet.Table.AddRefererEntity(entityWithPictureEntity.GetParent().GetIdentifier());
				}

				if (idVarName != null)
				{
					// The by-id filter equates the entity's aliased identifier with the raw id
					// variable name.
					var joinCondition = dataSet.Table.PrefixWithAlias(entity, entity.GetIdentifier().Name) + " = " + idVarName;
					dataSet.Table.AddFilter(joinCondition);
				}
				else
				{
					// Without a widget, the data set's parent is used as the owner when it is one;
					// otherwise no view attributes are gathered.
					var attributes = GetRequiredAttributesForView(widget != null ? widget.Owner : (dataSet.Parent as IWidgetOwner), widget, entity, attributesOverride);
					if (attributes.Any())
					{
						AddMissingLabelEntitiesToDataSet(dataSet, attributes);
					}

					if (foreignIdParam != null)
					{
						// The foreign filter compares the aliased attribute of the foreign
						// identifier type with the parameter's name.
						var cleanEntityAttribute = entity.EntityAttributes.Single(attr => attr.Type == foreignEntityIdentifierType);
						var joinCondition = dataSet.Table.PrefixWithAlias(entity, cleanEntityAttribute.Name) + " = " + foreignIdParam.Name;
						dataSet.Table.AddFilter(joinCondition);

						if (widget != null && widget.AsAbstractObject.BehavesAs<IRecordListCompositeWidget>())
						{
							// Looks for a single inline expression in the list that is bound to an
							// attribute of the foreign entity. It is removed only when it is not
							// the list's only attribute-bound expression.
							var expressionInTable = widget.AsAbstractObject.GetAllChildrenOfType<IInlineExpressionWidget>().Select(expr => new { expr, attr = expr.TryGetAttribute() })
								.Where(a => a.attr != null && a.attr.GetParent() == foreignEntity).Select(a => a.expr).FirstIfSingleOrDefault();
							if (expressionInTable != null)
							{
								if (!widget.AsAbstractObject.GetAllChildrenOfType<IInlineExpressionWidget>().Select(expr => new { expr, attr = expr.TryGetAttribute() }).Where(a => a.attr != null).Select(a => a.expr).IsSingle())
								{
									// For a table the whole column that holds the expression's
									// cell is deleted; in other list widgets only the expression
									// itself is deleted.
									if (widget is AbstractTable table)
									{
										table.TableOperations.DeleteColumn(expressionInTable.AsAbstractObject.FindParent<AbstractCell>().AndCheckNotNull().ToEnumerable());
									}
									else
									{
										expressionInTable.AsAbstractObject.Delete();
									}
								}
							}
						}
					}
				}

				// The natural-language sentence for the data set is set or generated only when the
				// AI_NL2Agg feature flag is on.
				if (FeaturesProvider.Values.AI_NL2Agg)
				{
					DataSetNLMetadataGenerator.TrySetOrGenerateDataSetSentence(dataSet, DataSetSentenceGenerationTelemetry.InteractionType.DragDropCreate, null, idVarName);
				}
			}

			return true;
		}

		/// <summary>
		/// Returns an empty sequence when there is no owner and returns the override unchanged when
		/// one is given. Otherwise the legacy drop handler picks attributes for the owner's theme,
		/// using form and list flags taken from the widget, with a filter that accepts every
		/// attribute.
		/// </summary>
		private static IEnumerable<AbstractAttribute> GetRequiredAttributesForView(IWidgetOwner widgetOwner, IWidget widget, AbstractNamedRecord entity, IEnumerable<AbstractAttribute> attributesOverride = null)
		{
			if (widgetOwner == null)
			{
				return [];
			}

			if (attributesOverride != null)
			{
				return attributesOverride;
			}

			var isForm = false;
			var isList = false;

			if (widget != null)
			{
				// Asserts that the given owner matches the widget's own owner.
				widget.Owner.MustBe(widgetOwner, "Expected widget owner to be the already provided object");

				isForm = widget.AsAbstractWidget.BehavesAs<EditRecord>();
				isList = widget.AsAbstractWidget.BehavesAs<IRecordListCompositeWidget>();
			}

			var theme = widgetOwner.GetThemeBeingUsed();
			return DragDrop.LegacyWidgetDropHandler.GetAttributes(theme, entity, isForm, isList, (ICommonContentNodeKind) widgetOwner.AsAbstractObject.AbstractObjectKind, _ => true);
		}

		/// <summary>
		/// For each attribute that refers to an entity with a label or first text attribute, adds
		/// that entity (or the entity it extends) as a referred entity. This is done only when its
		/// client-side flag matches the data set's.
		/// </summary>
		private static void AddMissingLabelEntitiesToDataSet(AbstractDataSet dataset, IEnumerable<AbstractAttribute> attributes)
		{
			foreach (var attribute in attributes.Select(attr => Pair.Create(attr, attr.GetLabelOrFirstTextAttributeForReferedEntity())).Where(p => p.Second != null).Select(p => p.First))
			{
				var otherEntity = (AbstractEntity) attribute.AttributeType.GetParent();
				if (otherEntity.IsClientEntity == dataset.IsClientSide)
				{
					dataset.Table.AddReferredEntity(otherEntity.TryGetExtendedEntity() ?? otherEntity, attribute);
				}
			}
		}

		/// <summary>
		/// Offered on a record list's SourceRecordList property when a dry list query succeeds.
		/// Executing it creates the data set and binds the list to "&lt;name&gt;.List", for example
		/// "GetCustomers.List".
		/// </summary>
		[Command(InteractionType.All, Icon = "ServiceStudio.Framework/Images/DataSet.ico")]
		public sealed class CreateDataSetFromSourceRecordListProperty :
			PropertyCommand<CreateDataSetFromSourceRecordListProperty, IRecordListCompositeWidget>
		{
			protected override bool InnerAppliesTo(IRecordListCompositeWidget obj,
				ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor prop)
			{
				return prop == obj.SourceRecordListPropertyDescriptor &&
				       TryCreateDataSet(QueryById.No,
					       null,
					       obj.Owner,
					       obj,
					       null, true, true, out _, out _);
			}

			protected override CommandResult InnerExecute(IRecordListCompositeWidget obj,
				ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor prop, IPresenter targetPresenter)
			{
				TryCreateDataSet(QueryById.No,
					null,
					obj.Owner,
					obj,
					targetPresenter.Aggregator, true, false, out _, out var dsName).AndCheckResult();
				obj.SetSourceRecordList(dsName + ".List");

				return CommandResult.Select(obj.AsAbstractObject, prop);
			}

			protected override string GetDisplayName(IRecordListCompositeWidget obj,
				ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor prop)
			{
				TryCreateDataSet(QueryById.No,
					null,
					obj.Owner,
					obj,
					null, true, true, out _, out var dsName);

				// The label shows the name from a dry run, for example "New <kind>
				// 'GetCustomers'".
				return "New " + DataSet.Kind.Instance.DisplayName + " '" + dsName + "'";
			}
		}

		/// <summary>
		/// Record variant using YesIfIdAvailable, so it applies only when the owner already has a
		/// matching id input parameter. The record is bound to "&lt;name&gt;.List.Current".
		/// </summary>
		[Command(InteractionType.All, Icon = "ServiceStudio.Framework/Images/DataSet.ico")]
		public sealed class CreateDataSetFromSourceRecordProperty :
			PropertyCommand<CreateDataSetFromSourceRecordProperty, IRecordCompositeWidget>
		{
			protected override bool InnerAppliesTo(IRecordCompositeWidget obj,
				ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor prop)
			{
				return prop == obj.SourceRecordPropertyDescriptor &&
				       CreateDataSetCommands.TryCreateDataSet(QueryById.YesIfIdAvailable, null,
					       obj.Owner,
					       obj,
					       null, true, true, out _, out _);
			}

			protected override CommandResult InnerExecute(IRecordCompositeWidget obj,
				ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor prop, IPresenter targetPresenter)
			{
				TryCreateDataSet(QueryById.YesIfIdAvailable, null,
					obj.Owner,
					obj,
					targetPresenter.Aggregator, true, false, out _, out var dsName).AndCheckResult();
				obj.SetSourceRecord(dsName + ".List.Current");

				return CommandResult.Select(obj.AsAbstractObject, prop);
			}

			protected override string GetDisplayName(IRecordCompositeWidget obj,
				ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor prop)
			{
				TryCreateDataSet(QueryById.YesIfIdAvailable,
					null,
					obj.Owner,
					obj,
					null, true, true, out _, out var dsName);

				return "New " + DataSet.Kind.Instance.DisplayName + " '" + dsName + "'";
			}
		}


		/// <summary>
		/// Offers one filtered-list command for each direct input parameter of the widget's owner
		/// that passes a dry run as the foreign id filter of the list's SourceRecordList.
		/// </summary>
		public sealed class CreateDataSetWithFilterFromSourceRecordListPropertyCommandProvider : AutoRegistryCommandProvider<CreateDataSetWithFilterFromSourceRecordListPropertyCommandProvider>
		{

			public override bool AppliesTo(InteractionType interactionType)
			{
				// Matches any interaction type that shares a flag with InteractionType.All.
				return (interactionType & InteractionType.All) != 0;
			}

			protected override IEnumerable<ICommand> GetCommands(ICommandTarget target, IPresenter targetPresenter)
			{
				if (!(target is IPropertyCommandTarget propertyTarget))
				{
					return [];
				}

				if (!(propertyTarget.RealPropertyOwner is IRecordListCompositeWidget recordListCompositeWidget))
				{
					return [];
				}

				if (propertyTarget.RealPropertyDescriptor != recordListCompositeWidget.SourceRecordListPropertyDescriptor)
				{
					return [];
				}

				return ((IWidget) recordListCompositeWidget).Owner.AsAbstractObject.GetDirectChildrenOfType<AbstractInputParameter>()
					.Where(inputParam => CreateDataSetCommands.TryCreateDataSet(QueryById.No,
						inputParam, ((IWidget) recordListCompositeWidget).Owner,
						recordListCompositeWidget, targetPresenter.Aggregator, true, true, out _, out string _))
					.Select(inputParam => new CreateDataSetWithFilterFromSourceRecordListProperty(inputParam));
			}
		}

		/// <summary>
		/// Command bound to one foreign input parameter; it creates the filtered data set and binds
		/// the list to "&lt;name&gt;.List".
		/// </summary>
		[Command(InteractionType.All, Icon = "ServiceStudio.Framework/Images/DataSet.ico")]
		sealed class CreateDataSetWithFilterFromSourceRecordListProperty :
			ParameterizedCommand<IPropertyCommandTarget>
		{
			private readonly AbstractInputParameter inputParameter;

			public CreateDataSetWithFilterFromSourceRecordListProperty(AbstractInputParameter inputParameter)
			{
				this.inputParameter = inputParameter;
			}

			protected override CommandResult InnerExecute(IPropertyCommandTarget prop, IPresenter targetPresenter)
			{
				var recordListCompositeWidget = (IRecordListCompositeWidget) prop.RealPropertyOwner;
				TryCreateDataSet(QueryById.No, this.inputParameter,
					((IWidget) recordListCompositeWidget).Owner,
					recordListCompositeWidget,
					targetPresenter.Aggregator, true, false, out _, out var dsName).AndCheckResult();
				recordListCompositeWidget.SetSourceRecordList(dsName + ".List");

				return CommandResult.Select(recordListCompositeWidget.AsAbstractObject, prop.RealPropertyDescriptor);
			}

			protected override string GetDisplayName(IPropertyCommandTarget prop, IPresenter targetPresenter)
			{
				var recordListCompositeWidget = (IRecordListCompositeWidget) prop.RealPropertyOwner;
				TryCreateDataSet(QueryById.No, inputParameter,
					((IWidget) recordListCompositeWidget).Owner,
					recordListCompositeWidget, null, true, true, out _, out var dsName);

				return "New " + DataSet.Kind.Instance.DisplayName + " '" + dsName + "'";
			}
		}

		/// <summary>
		/// Returns false for a null data set or entity. When shouldUpdateName is set, the rename
		/// happens even if the update failed; a non-null idVar selects the by-id name. Preview
		/// attributes of the master source are expanded only after a successful update.
		/// </summary>
		public static bool UpdateDataSet(DataSet dataSet, AbstractEntity entity, AbstractVariable idVar = null, IBaseAggregatorPresenter aggregator = null, bool shouldUpdateName = true, bool tryExpandPreviewAttributes = false)
		{
			if (dataSet == null || entity == null)
			{
				return false;
			}

			var retVal = TryUpdateDataSet(dataSet, entity, idVar, aggregator, false);

			if (shouldUpdateName)
			{
				var newName = GetDataSetName(entity, idVar != null ? true : false, null);
				dataSet.SetName(newName);
			}

			if (retVal && tryExpandPreviewAttributes)
			{
				dataSet.Table?.MasterSource?.ShowAllPreviewAttributes();
			}

			return retVal;
		}
	}
}
