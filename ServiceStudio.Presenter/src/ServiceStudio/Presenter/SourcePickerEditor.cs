/*
 * Provides the modal picker that chooses the source for an AddSource operation of a data set.
 * CanMerge accepts only that operation's source property, and CreateEditor then builds an element
 * picker whose groups come from BuildPickerElements, run on the data set two parent levels above
 * the AddSource. GetDataSourcesForDataSet works out which entities are linked to the sources
 * already added, so the picker can list them apart from the full entity list. Picking an element
 * writes it back into the AddSource through the target property.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Model;
using static ServiceStudio.Model.DataSetOperations;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;

using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.View;

namespace ServiceStudio.Presenter {
    internal sealed class SourcePickerEditor : EditorPresenterBase<SourcePickerEditor> {
        const string SelectSourceTitle = "Select Source";
        const string SearchSourcesHint = "Search sources";
        const string SourcesLabel = "sources";

        public override EditorType EditorKind => EditorType.StandaloneModal;

        /// <summary>
        /// Only a plain, unmerged context qualifies, and only for a writable source property of an
        /// AddSource; any other holder, property or context returns false.
        /// </summary>
        public override bool CanMerge(AbstractObject attributeHolder, PropertyDescriptor property, MergeContext context) {
            if(context.IsNone()) {
                if(property == null || property.IsReadOnly(attributeHolder))
                    return false;

                if(attributeHolder is AddSource)
                    return property == AddSource.SourcePropertyDescriptor;
            }

            return false;
        }

        internal override Pair<AbstractEditorPresenter, IEditorView> CreateEditor(string commandName, AbstractPresenter presenter, MergeContext mergeContext, AbstractObject targetObject, PropertyDescriptor targetProperty, PresenterContext presenterContext, AbstractObject ancestor = null) {
            // The cast relies on CanMerge having admitted only AddSource targets.
            return BuildModalEditor(commandName, presenter, mergeContext, (AddSource)targetObject, targetProperty);
        }

        static Pair<AbstractEditorPresenter, IEditorView> BuildModalEditor(string commandName, AbstractPresenter presenter, MergeContext mergeContext, AddSource addSource, PropertyDescriptor targetProperty) {
            var dialog = ElementPickerProvider.CreateElementPickerEditor(presenter.Aggregator, commandName,
                SelectSourceTitle,
                true,
                SearchSourcesHint,
                BuildPickerElements(addSource.Parent.Parent),
                Enumerable.Empty<IPickerElement>(),
                new ElementPickerProvider.TelemetryData { CommandTarget = SelectSourceTitle },
                SourcesLabel,
                (elementPicker, selectedElements, uniqueID) => {
                    // Only the first selected element is used; its predefined value wraps the
                    // chosen entity or structure, which is stored as the new source.
                    var selectedSource = (IDataSource)((PropertyDescriptor.PredefinedValue)selectedElements.First().Value).Object;
                    targetProperty.SetValue(addSource, selectedSource);
                }).Item1;
            
            return new Pair<AbstractEditorPresenter, IEditorView>(dialog.AsEditorPresenter(), (IEditorView)dialog.View);
        }

        /// <summary>
        /// Suggests entities that are one identifier reference away from the current sources or
        /// from entities used by the implicit parameters, in either direction. Attributes already
        /// used in a join condition do not count as links. For example, if Order is a source and
        /// its CustomerId attribute has type Customer Identifier and appears in no join, Customer
        /// is suggested. An OrderLine entity with an Order Identifier attribute is suggested as
        /// well.
        /// </summary>
        public static IEnumerable<IDataSource> GetDataSourcesForDataSet(AbstractDataSet dataSet) {
            var filteredEntities = new HashSet<AbstractAttribute>();
            // Collects every attribute referred to by any join condition, so links that are
            // already joined are not offered again.
            foreach (var joinCondition in dataSet.GetAllChildrenOfType<JoinCondition>()) {
                if (joinCondition.Condition is ParsedExpression condition) {
                    filteredEntities.UnionWith(condition.ReferedObjects.OfType<AbstractAttribute>());
                }
            }

            // A data set without a table yields no current sources; only AddSource operations
            // whose source is an entity count.
            var sourceStructures = dataSet.Table == null ? new HashSet<AbstractEntity>() : new HashSet<AbstractEntity>(dataSet.Table.TableOperations.OfType<AddSource>().Select(_ => _.Source).OfType<AbstractEntity>());

            // Forward links: entities whose identifiers are the types of non-joined attributes of
            // the current sources.
            var usedEntities = new HashSet<AbstractEntity>(sourceStructures
                                                                            .SelectMany(_ => _.EntityAttributes)
                                                                            .Except(filteredEntities)
                                                                            .Select(_ => _.AttributeType)
                                                                            .OfType<EntityIdentifierType>()
                                                                            .Select(_ => _.Parent));

            // Entities whose identifier type is used by an implicit parameter, skipping those
            // whose identifier is in a join and those already added as sources.
            var inputParametersUsedEntities = new HashSet<AbstractEntity>(dataSet.ImplicitParameters.Select(_ => _.Type).OfType<EntityIdentifierType>()
                                                                                .Select(_ => _.Parent)
                                                                                .Where(entity => !filteredEntities.Contains(entity.GetIdentifier()) && !sourceStructures.Contains(entity))
                                                                                );

            // Reverse links: every entity in the module that has a non-joined identifier attribute
            // pointing at a current source.
            var filteredStructures = new HashSet<AbstractEntity>(((AbstractObject)dataSet).OwnerESpace.GetAllChildrenOfType<AbstractEntity>()
                                                                                                       .Where(entity => entity.EntityAttributes.Except(filteredEntities).Select(_ => _.AttributeType).OfType<EntityIdentifierType>().Select(_ => _.Parent).Any(source => sourceStructures.Contains(source))));

            // Same reverse search, but pointing at the parameter-derived entities instead of the
            // sources.
            var subsetUsedEntities = new HashSet<AbstractEntity>(((AbstractObject)dataSet).OwnerESpace.GetAllChildrenOfType<AbstractEntity>().Where(entity => entity.EntityAttributes.Except(filteredEntities).Select(_ => _.AttributeType).OfType<EntityIdentifierType>().Select(_ => _.Parent).Any(source => inputParametersUsedEntities.Contains(source))));

            // The four sets may overlap, so Distinct removes repeats after the visibility and
            // Allows filters.
            return usedEntities
                .Concat(inputParametersUsedEntities)
                .Concat(filteredStructures)
                .Concat(subsetUsedEntities)
                .Where(_ => _.IsUserVisible && !_.IsMetaObject && dataSet.Allows(_))
                .Distinct();
        }

        /// <summary>
        /// Builds the picker groups: suggested sources first, then all allowed entities, then
        /// structures, each sorted by display text.
        /// </summary>
        public static IEnumerable<IPickerElement> BuildPickerElements(AbstractDataSet dataSet) {
            var elementPickerChoices = new List<IPickerElement>();
            var eSpace = ((AbstractObject)dataSet).OwnerESpace;

            var relevantSources = eSpace.GetAllChildrenOfType<AbstractEntity>().Where(_ => _.IsUserVisible && !_.IsMetaObject && dataSet.Allows(_));
            var sourcesPredefinedValues = new List<PropertyDescriptor.PredefinedValue>();
            foreach (var entity in relevantSources) {
                sourcesPredefinedValues.Add(entity.ToPredefinedValue());
            }

            elementPickerChoices.Add(ElementPickerProvider.CreatePickerElement(StringResources.LookupString(250578), GetDataSourcesForDataSet(dataSet).ToPredefinedValues().OrderBy(_ => _.StringRepresentation), null));
            elementPickerChoices.Add(ElementPickerProvider.CreatePickerElement("Entities", sourcesPredefinedValues.OrderBy(_ => _.StringRepresentation), null));

            // Structures are offered only when the data set already has sources, and unlike
            // entities they are not checked with Allows.
            if (dataSet.HasSources) {
                var relevantStructures = eSpace.GetAllChildrenOfType<AbstractStructure>().Where(_ => _.IsUserVisible && !_.IsMetaObject);
                var structuresPredefinedValues = new List<PropertyDescriptor.PredefinedValue>();
                foreach (var structure in relevantStructures) {
                    structuresPredefinedValues.Add(structure.ToPredefinedValue());
                }
                elementPickerChoices.Add(ElementPickerProvider.CreatePickerElement("Structures", structuresPredefinedValues.OrderBy(_ => _.StringRepresentation), null));
            }

            // Any null group returned by CreatePickerElement is dropped.
            return elementPickerChoices.Where(_ => _ != null);
        }
    }
}
