/*
 * Helpers that build and wire model elements directly, without validation: linking and laying out
 * flow nodes, creating data sets, folders, actions, parameters, attributes and flow nodes, and
 * setting arguments and attribute mappings. Callers pass in the parent each element is constructed
 * under. Several helpers chain: an action creator calls InnerCreateActionFlow, a RaiseError
 * overload resolves the exception and delegates, and CreateAssign goes through AddAssignment.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands.Auxiliar;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Links;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.NRFlows;
using static ServiceStudio.Model.NRNodes;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Presenter;
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.DragDrop;
using Comment = ServiceStudio.Model.Nodes.Comment;



namespace ServiceStudio.BuiltInBehaviors
{
    /// <summary>
    /// Aggregates a set of methods related to create BridaNia model elements without doing any checking.
    /// </summary>
    static class ModelAPI
    {
#pragma warning disable CS0618
        /// <summary>
        /// Links first and then places the target directly below the source, sharing its X.
        /// </summary>
        public static void LinkToAndPositionBelow(AbstractNode from, AbstractNode to)
        {
            from.LinkTo(to);

            PositionBelowOf(to, from);
        }

        public static void LinkTrueTo(If from, AbstractNode to)
        {
            // Only the construction from `from` and `to` is used; the new True object is not
            // stored.
            new True(from, to);
        }

        public static void LinkFalseTo(If from, AbstractNode to)
        {
            new False(from, to);
        }

        public static void LinkToAndPositionRight(AbstractNode from, AbstractNode to)
        {
            from.LinkTo(to);

            PositionRightOf(to, from);
        }

        public static void PositionRightOf(AbstractNode node, AbstractNode referenceNode)
        {
            // All three layout helpers use this same local step of 228 units.
            const int NODE_HEIGHT = 228;

            node.Y = referenceNode.Y;
            // Keeps the same row and moves 7 steps right: for reference X = 100, node X = 100 +
            // 1596 = 1696.
            node.X = referenceNode.X + NODE_HEIGHT * 7;
        }

        public static void PositionRightOf(Comment comment, AbstractNode referenceNode)
        {
            const int NODE_HEIGHT = 228;

            PositionRightOf((AbstractNode)comment, referenceNode);
            // After the shared right placement, the comment is lifted one step (228) above the
            // reference row.
            comment.Y -= NODE_HEIGHT;
        }

        public static void PositionBelowOf(AbstractNode node, AbstractNode referenceNode)
        {
            const int NODE_HEIGHT = 228;

            node.X = referenceNode.X;
            // Adds the remainder of the reference Y modulo 228 plus 6 steps. For reference Y =
            // 500: 500 % 228 = 44, so Y = 500 + 44 + 1368 = 1912.
            node.Y = referenceNode.Y + referenceNode.Y % NODE_HEIGHT + NODE_HEIGHT * 6;
        }

        public static DataSet CreateDataSet(AbstractFlow parent, string name, AbstractEntity entity, IEnumerable<string> filters = null)
        {
            // The data set takes its client or server side from the entity.
            DataSet dataSet = new DataSet(parent, name, entity.IsClientEntity);

            DataTable table = new DataTable(dataSet);
            // Adds the entity and its dependencies as the table's source. The returned object
            // lists the preview attributes that were added.
            DataSetOperations.AddSource addedSource = table.AddDataSourceAndDependencies(entity,false);
            IDataSource previewDataSource;
            IDictionary<IDataSource, HashSet<IDataSourceAttribute>> autoPreviewAttributes = DataSetDropHandlerUtils.TryGetDraggedDataSourceAttribute(entity, table, out previewDataSource);

            // Each added preview attribute is visible only when it is in the set found for the
            // previewDataSource chosen by TryGetDraggedDataSourceAttribute.
            foreach (AttributeReference attr in addedSource.PreviewAttributes)
                attr.IsVisible = autoPreviewAttributes[previewDataSource].Contains(attr.Attribute);         

            // A null filter list adds no filters. Otherwise each condition becomes a filter on the
            // table, in the given order.
            if (filters != null)
            {
                foreach (string filter in filters)
                    AddFilter(dataSet, filter);
            }

            // Telemetry is sent after the filters are added, so it sees the finished data set.
            DataSetTelemetryHelper.SendDataSetCreationTelemetry(dataSet, null);

            return dataSet;
        }

        public static Filter AddFilter(AbstractDataSet dataSet, string condition)
        {
            return dataSet.Table.AddFilter(condition);
        }

        public static ModelFolder CreateServerActionFolder(IParent<ModelFolder> parent, string name)
        {
            return new ModelFolder(parent, name, ESpaceTreeFolder.ServerActions);
        }

        public static ModelFolder CreateClientActionFolder(IParent<ModelFolder> parent, string name)
        {
            return new ModelFolder(parent, name, ESpaceTreeFolder.ClientActions);
        }

        public static UserAction CreateServerAction(ModelFolder folder, string name)
        {
            // The action is constructed under the folder's parent rather than the folder itself.
            // It is then tied to the folder through its Folder property.
            UserAction result = InnerCreateActionFlow<UserAction>(new UserAction(folder.Parent, name));

            result.Folder = folder;

            return result;
        }

        public static UserAction CreateServerAction(IParent<UserAction> parent, string name)
        {
            return InnerCreateActionFlow<UserAction>(new UserAction(parent, name));
        }

        public static ClientActionFlow CreateClientAction(ModelFolder folder, string name)
        {
            // Same pattern as the server action: built under the folder's parent, then assigned to
            // the folder.
            ClientActionFlow result = InnerCreateActionFlow<ClientActionFlow>(new ClientActionFlow(folder.Parent, name));

            result.Folder = folder;

            return result;
        }

        public static ClientActionFlow CreateClientAction(IParent<ClientActionFlow> parent, string name)
        {
            return InnerCreateActionFlow<ClientActionFlow>(new ClientActionFlow(parent, name));
        }

        static ActionFlowType InnerCreateActionFlow<ActionFlowType>(ActionFlowType action) where ActionFlowType : AbstractStandaloneActionFlow
        {
            // Every action creator in this class passes through here, so each returned flow has
            // had CreateStandardNodes called on it.
            action.CreateStandardNodes();
            return action;
        }

        public static GenericOutputParameter CreateOutputParameter(IParent<GenericOutputParameter> parent, string name, AbstractType type)
        {
            GenericOutputParameter outputParam = new GenericOutputParameter(parent, name);
            outputParam.Type = type;
            return outputParam;
        }

        public static GenericInputParameter CreateInputParameter(IParent<GenericInputParameter> parent, string name, AbstractType type)
        {
            GenericInputParameter inputParam = new GenericInputParameter(parent, name);
            inputParam.Type = type;
            return inputParam;
        }

        public static EntityAttribute CreateEntityAttribute(IParent<EntityAttribute> parent, string name, AbstractDatabaseType type, string defaultValueExp = null, string description = null)
        {
            EntityAttribute inputParam = new EntityAttribute(parent, name);
            inputParam.Type = type;
            inputParam.Description = description;
            // The description is assigned even when null, but a default value is only set when an
            // expression is given.
            if (defaultValueExp != null)
                inputParam.SetDefaultValue(defaultValueExp);
            return inputParam;
        }

        // create new nodes

        public static ExecuteClientAction CreateExecuteClientAction(IParent<AbstractNode> parent, IExecuteActionClientSideTarget action)
        {
            // The target must also implement IExecuteActionTarget, or this cast throws
            // InvalidCastException.
            return new ExecuteClientAction(parent, string.Empty)
            {
                Action = (IExecuteActionTarget)action
            };
        }

        public static ExecuteAction CreateExecuteServerAction(IParent<AbstractNode> parent, IExecuteActionTarget action)
        {
            return new ExecuteAction(parent, string.Empty)
            {
                Action = action
            };
        }
        // action utility functions

        public static void SetArgument(IInputParametersConsumer paramConsumer, IInputParameter param, string value)
        {
            // Finds the consumer's argument for the given parameter and writes the value through
            // its property descriptor.
            IArgument<IInputParameter> arg = paramConsumer.GetCorrespondingArgument(param);
            arg.ValuePropertyDescriptor.SetValue(arg, value);
        }

        public static void SetAttributeMapping(IObjectWithTypeConversions typeConvOwner, AbstractAttribute targetAttr, string value)
        {
            // Looks up the mapping by the attribute's scoped name. MustBeSet receives a message
            // naming the attribute before the value is written.
            AttributeMapping mapping = typeConvOwner.PropertyForMapping.GetTypeConversion(typeConvOwner).GetMappingFor(targetAttr.NameForScope);
            mapping.MustBeSet($"Mapping to attribute '{targetAttr.Name}' should exist");
            mapping.SourceValue.SetValue(value);
        }

        public static void SetAttributeMapping(IObjectWithTypeConversions typeConvOwner, string targetExpr, string value)
        {
            // Looks up the mapping by a raw target expression, with no MustBeSet step.
            typeConvOwner.PropertyForMapping.GetTypeConversion(typeConvOwner).GetMappingFor(targetExpr).SourceValue.SetValue(value);
        }

        public static EntityActionType GetEntityAction<EntityActionType>(AbstractEntity entity) where EntityActionType : AbstractEntityAction
        {
            // Single() throws unless the entity has exactly one action of the requested type.
            return entity.EntityActions.OfType<EntityActionType>().Single();
        }

        // create and configure existing nodes

        public static If CreateIf(IParent<AbstractNode> parent, string condition, string label = null)
        {
            If result = new If(parent) { Label = label };
            result.SetCondition(condition);
            return result;
        }

        public static Assign CreateAssign(IParent<AbstractNode> parent, string label = null, params Pair<string, string>[] assignments)
        {
            Assign result = new Assign(parent) { Label = label };
            // Each pair is a variable (First) and a value (Second), added in order. With no pairs,
            // the Assign is left empty.
            foreach (Pair<string, string> assignment in assignments)
                AddAssignment(result, assignment.First, assignment.Second);
            return result;
        }

        public static Assignment AddAssignment(IParent<Assignment> parent, string variable, string value)
        {
            Assignment assignment = new Assignment(parent);
            assignment.SetVariable(variable);
            assignment.SetValue(value);
            return assignment;
        }

        public static ForEach CreateForEach(IParent<AbstractNode> parent, string sourceList)
        {
            ForEach result = new ForEach(parent);
            result.SetRecordList(sourceList);
            return result;
        }

        public static RaiseError CreateRaiseError(IParent<AbstractNode> parent, ObjectKey systemExceptionKey, string message)
        {
            // Resolves the exception by key from the owning module's system exceptions. The cast
            // in the next line throws if that exception is not user-raisable.
            AbstractSystemException exception = parent.AsAbstractObject.OwnerESpace.SystemExceptions[systemExceptionKey];
            return CreateRaiseError(parent, (IUserRaisableException)exception, message);
        }

        public static RaiseError CreateRaiseError(IParent<AbstractNode> parent, IUserRaisableException exception, string message)
        {
            RaiseError raise = new RaiseError(parent) { Exception = exception };
            raise.SetMessage(message);
            return raise;
        }

        public static End CreateEnd(IParent<AbstractNode> parent)
        {
            return new End(parent);
        }

        // comments

        public static Comment CreateComment(IParent<AbstractNode> parent, string text, bool isReminder = false)
        {
            // When isReminder is omitted, the comment is created as a plain, non-reminder comment.
            return new Comment(parent) { Text = text, IsReminder = isReminder };
        }
#pragma warning restore CS0618
        
    }
}
