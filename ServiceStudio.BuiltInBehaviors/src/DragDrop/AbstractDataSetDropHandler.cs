/*
 * Decides what happens when something is dragged onto a target inside a data set. A drop is tried
 * as a move of attribute references first, then as a creation of sources and attributes, and
 * otherwise passes to the base handler. Subclasses decide which targets accept moves and creations
 * and how attributes are placed, through CanHandleMove, ExecuteMove and CanHandleCreate. When
 * dropParameters.TestOnly is set, the same checks run and the feedback is built, but no command
 * changes the model. Creation first finds which dragged attributes are not yet visible, then adds
 * them in one undoable command through ExecuteCreate, handling the main dragged source before any
 * other.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Commands.Properties;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Model;
using static ServiceStudio.Model.DataSetOperations;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Model.PropertyDescriptors;
using Import = ServiceStudio.Import;
using ServiceStudio.BuiltInBehaviors.AI.NaturalLanguage;

namespace ServiceStudio.DragDrop;

public abstract class AbstractDataSetDropHandler<ConcreteDropHandler, DropTargetType> : InSpecificPointAbstractDropHandler<ConcreteDropHandler, DropTargetType> where ConcreteDropHandler : AbstractDataSetDropHandler<ConcreteDropHandler, DropTargetType>, new() where DropTargetType : AbstractObject {
    protected abstract bool CanHandleMove (DropTargetType dropTarget, IEnumerable<AttributeReference> draggedAttrRefs);

    protected abstract void ExecuteMove (DropTargetType dropTarget, IEnumerable<AttributeReference> draggedAttrRefs);

    protected abstract bool CanHandleCreate (DropTargetType dropTarget);

    /// <summary>
    /// MustBeSet asserts that the target sits inside a data set. The order of the ?? chain matters:
    /// a set of attribute references is treated as a move before creation is considered, and the
    /// base handler runs only when both attempts return null.
    /// </summary>
    protected override DropResult Handle (DropTargetType dropTarget, int x, int y, DropParameters dropParameters) {
        AbstractDataSet dataSet = dropTarget.FindParentOrSelf<AbstractDataSet>();
        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeSet(dataSet);

        return TryHandleMove(dropTarget, dropParameters) ??
            TryHandleCreate(dataSet, dropTarget, dropParameters) ??
            base.BaseHandle(dropTarget, x, y, dropParameters);
    }

    protected DropResult? TryHandleMove (DropTargetType dropTarget, DropParameters dropParameters) {
        IEnumerable<AbstractObject> draggedAbsObjects = DataSetDropHandlerUtils.GetDraggedAbstractObjects(dropParameters.ObjectBeingDragged);
        // Every dragged object must be an attribute reference, so a mixed selection or an empty
        // one is not treated as a move.
        if (draggedAbsObjects.IsEmpty() || draggedAbsObjects.Any(obj => !(obj is AttributeReference)))
            return null;

        IEnumerable<AttributeReference> draggedAttrRefs = draggedAbsObjects.Cast<AttributeReference>();
        if (!CanHandleMove(dropTarget, draggedAttrRefs))
            return null;

        // In test mode no command runs, yet the same feedback is returned, so hovering and
        // dropping report the same result.
        if (!dropParameters.TestOnly)
            Command.Execute(dropParameters.DropTargetPresenter.GetPresenterContext(), "Move Attribute", () => {
                ExecuteMove(dropTarget, draggedAttrRefs);
                return CommandResult.Select(draggedAttrRefs);
            });

        // Feedback shows each moved attribute by icon and name, and the moved references are
        // passed on as the affected objects.
        IEnumerable<DropFeedbackElement> feedbackElements = draggedAttrRefs.Select(attrRef => new DropFeedbackElement(attrRef.Icon, attrRef.Name));
        return new DropResult(new DropFeedback(DropType.Move, feedbackElements), draggedAttrRefs.Select(attrRef => attrRef.AbstractObjectKind), draggedAttrRefs.Cast<AbstractObject>());
    }

    private DropResult? HandleVariable (AbstractDataSet dataSet, AbstractVariable variable, DropParameters dropParameters) {
        // The variable only counts when it has the same parent as the data set.
        if (dataSet.GetParent() != variable.GetParent())
            return null;

        // Only variables typed as an entity identifier apply, and the entity is taken as that
        // identifier type's parent.
        EntityIdentifierType? idType = variable.VariableType as EntityIdentifierType;
        if (idType is null)
            return null;
        AbstractEntity entity = idType.Parent;

        // TestOnly is passed through, so TryUpdateDataSet decides both whether the drop is
        // possible and whether to apply it.
        if (!CreateDataSetCommands.TryUpdateDataSet(dataSet, entity, variable, dropParameters.DropTargetPresenter.Aggregator, dropParameters.TestOnly))
            return null;

        return new DropResult(new DropFeedback(DropType.Create, new List<DropFeedbackElement>() { new(entity.Icon, entity.Name) }), Enumerable.Empty<AbstractObjectKind>(), Enumerable.Empty<AbstractObject>());
    }

    protected DropResult? TryHandleCreate (AbstractDataSet dataset, DropTargetType dropTarget, DropParameters dropParameters) {
        if (!CanHandleCreate(dropTarget))
            return null;

        IDraggableObject draggedObject = dropParameters.ObjectBeingDragged;
        // A dropped variable never reaches the attribute logic below; its result, even null, is
        // final.
        if (draggedObject is AbstractVariable droppedVariable)
            return HandleVariable(dataset, droppedVariable, dropParameters);

        // Entities owned by a different eSpace than the data set are rejected.
        if (draggedObject is AbstractEntity entity && entity.OwnerESpace != dataset.OwnerESpace)
            return null;

        // A null result means the dragged object gives no data source attributes for this data
        // set.
        IDictionary<IDataSource, HashSet<IDataSourceAttribute>>? dsAttributeDict = DataSetDropHandlerUtils.TryGetDraggedDataSourceAttributes(dataset, draggedObject);
        if (dsAttributeDict is null)
            return null;

        // Discover existent table sources that have draggedObject as data source
        IEnumerable<AddSource> existentSourcesOps = Enumerable.Empty<AddSource>();
        // Only sources already in the table that are also keys of the dragged dictionary are
        // considered.
        if (dataset.Table is not null)
            existentSourcesOps = dataset.Table.TableOperations.OfType<AddSource>().Where(sourceOp => sourceOp.Source is not null && dsAttributeDict.ContainsKey(sourceOp.Source!));

        // Remove attributes, that were already added
        foreach (AddSource existentSourceOp in existentSourcesOps) {
            // Attributes already visible in an existing source count as added. Hidden ones stay in
            // the dragged set, so dropping them again makes them visible.
            IEnumerable<IDataSourceAttribute> newExistingAttributes = existentSourceOp.PreviewAttributes.Where(srcRef => srcRef.IsVisible).Select(srcRef => srcRef.Attribute);
            HashSet<IDataSourceAttribute> draggedAttributes = dsAttributeDict.GetValueOrDefault(existentSourceOp.Source);
            draggedAttributes.ExceptWith(newExistingAttributes);
            // A source whose dragged attributes are all present is dropped from the dictionary, so
            // the main-source lookup later may find nothing.
            if (draggedAttributes.IsEmpty())
                dsAttributeDict.Remove(existentSourceOp.Source);
        }

        // Returns null when nothing new is left, including when every source was removed above,
        // because All is true on an empty dictionary.
        if (dsAttributeDict.All(kvp => kvp.Value.IsEmpty()))
            return null;

        List<DropFeedbackElement> elements = new();
        foreach (var (ds, attributes) in dsAttributeDict) {
            // A source that is not in the table yet shows up in the feedback by itself.
            bool existantDs = existentSourcesOps.Any(op => Equals(op.Source, ds));
            if (!existantDs)
                elements.Add(new(ds.Object.Icon, ds.Object.Name));

            // Attributes are listed when their source already exists or when the dragged object is
            // not a data source. Dragging a whole new entity therefore shows only the entity, not
            // each of its attributes.
            if (existantDs || draggedObject is not IDataSource)
                foreach (IDataSourceAttribute attr in attributes)
                    elements.Add(new(attr.Object.Icon, attr.Object.Name));
        }

        List<AttributeReference> newAttrRefs = new();
        if (!dropParameters.TestOnly) {
            string commandName;
            if (draggedObject is IDataSource && existentSourcesOps.Any(op => Equals(op.Source, draggedObject))) {
                commandName = "Add Data Source";
            } else {
                // The checks above leave at least one attribute. For example, 1 new attribute
                // gives "Add Attribute" and 3 give "Add Attributes".
                int numAttributesAdded = dsAttributeDict.Sum((KeyValuePair<IDataSource, HashSet<IDataSourceAttribute>> kvp) => kvp.Value.Count);
                commandName = "Add Attribute" + (numAttributesAdded == 1 ? "" : "s");
            }

            Command.Execute(dropParameters.DropTargetPresenter.GetPresenterContext(), commandName, () => {
                IDataSource mainSource = DataSetDropHandlerUtils.GetDraggedDataSource(draggedObject);
                // This is read before ExecuteCreate may create the table, so it records whether
                // the data set had no table before this drop.
                bool previousStateWasEmptyQueryWithNoSource = dataset.Table is null;

                // The main dragged source goes first and is the only one allowed to rename the
                // table and be treated as master. It is skipped when all its attributes were
                // already present.
                if (dsAttributeDict.ContainsKey(mainSource))
                    newAttrRefs.AddRange(ExecuteCreate(dataset, dropTarget, mainSource, dsAttributeDict[mainSource], true, true));

                foreach (KeyValuePair<IDataSource, HashSet<IDataSourceAttribute>> kvp in dsAttributeDict.Where(kvp => kvp.Key != mainSource))
                    newAttrRefs.AddRange(ExecuteCreate(dataset, dropTarget, kvp.Key, kvp.Value, false, false));

                // A natural-language sentence is requested only when this drop created the table
                // and the AI_NL2Agg feature is on.
                if (previousStateWasEmptyQueryWithNoSource && FeaturesProvider.Values.AI_NL2Agg)
                    DataSetNLMetadataGenerator.TrySetOrGenerateDataSetSentence(
                        dataset,
                        DataSetSentenceGenerationTelemetry.InteractionType.DragDropCreate,
                        dropTarget.KindDisplayName(),
                        null);
            });
        }

        // Kinds and objects are reported only when exactly one attribute reference was created. In
        // test mode the list stays empty, so nothing is reported.
        IEnumerable<AbstractObjectKind> elemKinds = newAttrRefs.IsSingle() ? newAttrRefs.Select(attrRef => attrRef.AbstractObjectKind) : Enumerable.Empty<AbstractObjectKind>();
        IEnumerable<AbstractObject> elemObjects = newAttrRefs.IsSingle() ? newAttrRefs.Cast<AbstractObject>() : Enumerable.Empty<AbstractObject>();
        return new DropResult(new DropFeedback(DropType.Create, elements), elemKinds, elemObjects);
    }

    DropResult? TryHandleDropInputParameter (DataSet dataSet, AbstractInputParameter inputParam, DropParameters dropParameters) {
        if (inputParam is not IObjectWithTypeProperty typeProp || typeProp.Type is not EntityIdentifierType entIdType)
            return null;

        if (dataSet.Table is null)
            return null;

        // Search any attribute in the same entity in existing entities
        IEnumerable<Pair<AddSource, AttributeReference>> candidateAttributes =
            dataSet.Table.TableOperations
            .OfType<AddSource>()
            .SelectMany(op => op.AttributesInPreview.Select(attr => Pair.Create(op, attr)));

        var sourceAttributePair =
            // first try to filter an attribute of same type
            candidateAttributes.FirstOrDefault(p => p.Second.Attribute.Type == entIdType) ??
            // then try the explicit id
            candidateAttributes.FirstOrDefault(p => p.Second.Attribute == entIdType.Parent.GetIdentifier());
        if (sourceAttributePair is null)
            return null;
        Filter? filter = null;
        if (!dropParameters.TestOnly) {
            string filterExpr = $"{dataSet.Table.PrefixWithAlias(sourceAttributePair.First, sourceAttributePair.Second.DisplayName)} = {inputParam.DisplayName}";
            if (dataSet.Table.TableOperations.OfType<GroupBy>().IsEmpty() || sourceAttributePair.First.IsInside<GroupBy>())
                filter = dataSet.Table.AddFilter(filterExpr);
            else
                filter = dataSet.Table.AddGroupByFilter(filterExpr);
        }

        return new DropResult(
                new DropFeedback(DropType.Create, new DropFeedbackElement(AbstractObjectKind<Filter.Kind>.Instance.Icon, inputParam.DisplayName).ToEnumerable()),
                AbstractObjectKind<Filter.Kind>.Instance.ToEnumerable(),
                ((AbstractObject)filter).ToEnumerable());
    }

    protected IEnumerable<AttributeReference> ExecuteCreate (AbstractDataSet dataSet, DropTargetType dropTarget, IDataSource newSource, HashSet<IDataSourceAttribute> newAttributes, bool shouldUpdateTableName, bool isMasterSource) {
        // The DataTable is built with the data set and not assigned here. The lines below rely on
        // it being reachable through dataSet.Table afterwards.
        if (dataSet.Table is null)
            new DataTable(dataSet);

        // Check if the source already exists
        bool newSource_wasAdded = false;
        // An existing AddSource is reused when its Source is the same data source, so a source is
        // not added twice.
        AddSource? sourceOp = dataSet.Table.TableOperations
            .OfType<AddSource>()
            .FirstOrDefault(ds => ds.Source == newSource);

        // if it doesn't exist, then add the source
        if (sourceOp is null) {
            sourceOp = dataSet.Table.AddDataSourceAndDependencies(newSource, shouldUpdateTableName);
            newSource_wasAdded = true;
        }

        // Once the table has a master source, the caller's isMasterSource is overridden by whether
        // this operation is that master.
        if (dataSet.Table.MasterSource is not null)
            isMasterSource = sourceOp == dataSet.Table.MasterSource;

        // The master source is given an is-active filter through TryAddIsActiveFilter.
        if (isMasterSource)
            dataSet.Table.TryAddIsActiveFilter(sourceOp);

        List<AttributeReference> newAttrRefs = [];
        // Requested attributes become visible and are returned. The other attributes are hidden
        // only for a newly added source; on an existing source their visibility is left as it was.
        foreach (AttributeReference attrRef in sourceOp.PreviewAttributes) {
            if (newAttributes.Contains(attrRef.Attribute)) {
                attrRef.IsVisible = true;
                newAttrRefs.Add(attrRef);
            } else if (newSource_wasAdded)
                attrRef.IsVisible = false;
        }

        // For a new source every preview attribute, hidden ones included, is passed to
        // ExecuteMove. For an existing source only the newly shown ones are moved, and nothing is
        // moved when there are none.
        if (newSource_wasAdded)
            ExecuteMove(dropTarget, sourceOp.PreviewAttributes);
        else if (!newAttrRefs.IsEmpty())
            ExecuteMove(dropTarget, newAttrRefs);

        return newAttrRefs;
    }
}
