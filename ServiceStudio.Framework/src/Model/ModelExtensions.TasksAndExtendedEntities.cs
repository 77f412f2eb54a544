/*
 * Extension helpers over the model: walking a tutorial's tasks in order, following an entity's
 * extension chain, turning a type into suggestion values for property editors, and finding the
 * nodes visible at every End of a preparation. Tasks and ExtendedEntities are iterators, so they
 * do their walk only as the caller enumerates and start again on each enumeration. Object kinds
 * also take part in recordings here by refusing deletion, and a small value type describes a
 * custom property implementation.
 */
using BridaNia.RuntimeCommon;
using Drawing = System.Drawing;
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.ObjectKeys;
using ScriptNodes = ServiceStudio.Model.ScriptNodes;
using Nodes = ServiceStudio.Model.Nodes;
using BridaNia.Internal.Db;

namespace ServiceStudio.Model
{
    public static partial class ModelExtensions
    {
        public static IEnumerable<ScriptNodes.Task> Tasks(this ScriptFlows.Tutorial tutorial)
        {
            // Every node on the path must have exactly one outgoing link, because Single throws
            // otherwise.
            var node = tutorial.GetDirectChildrenOfType<Nodes.Start>().Single().Links.Single().TargetNode;
            // Holds the node that follows each ExecuteTutorialBlock whose block is being walked,
            // so nested blocks are flattened depth-first.
            var stack = new Stack<AbstractNode>();
            while (true)
            {
                // An End inside a block resumes after the block that ran it. An End with nothing
                // pending ends the tutorial.
                if (node is Nodes.End)
                {
                    if (stack.IsEmpty())
                        break;
                    node = stack.Pop();
                    continue;
                }
                var task = node as ScriptNodes.Task;
                if (task != null)
                {
                    yield return task;
                    node = node.Links.Single().TargetNode;
                    continue;
                }
                // Any node that is neither End nor Task is cast to ExecuteTutorialBlock, and the
                // cast throws for anything else. For example, Start→A→Execute(B)→D→End, with B
                // being Start→C→End, yields A, C, D.
                var execute = (ScriptNodes.ExecuteTutorialBlock)node;
                stack.Push(execute.Links.Single().TargetNode);
                var tstart = execute.TutorialBlock.GetDirectChildrenOfType<Nodes.Start>().Single();
                node = tstart.Links.Single().TargetNode;
            }
        }

        public static IEnumerable<AbstractEntity> ExtendedEntities(this AbstractEntity entity, HashSet<ObjectKey> visitedEntities = null)
        {
            // A caller can pass its own set, so entities visited in earlier calls are skipped.
            visitedEntities = visitedEntities ?? new HashSet<ObjectKey>();
            // Add returns false for a key already seen, which stops a cyclic chain. For example,
            // E1 extends E2 and E2 extends E1 yields E1 and then E2 only.
            while (entity != null && visitedEntities.Add(entity.Key))
            {
                yield return entity;
                entity = entity.TryGetExtendedEntity();
            }
        }

        public static IEnumerable<AbstractNamedRecord> RecordAndExtendedRecords(this AbstractNamedRecord namedRec)
        {
            yield return namedRec;
        }

        public static IEnumerable<PropertyDescriptor.PredefinedValue> TypeSuggestionToPredefinedValues<TargetType>(
            this AbstractType type,
            string typeProviderName,
            Icon icon,
            bool showListType,
            bool useClientEntitiesPreferably)
                where TargetType : AbstractType
        { 
            if (type == null)
                yield break;

            // Every suggestion resolves its type through GetActualTypeToSuggest with the caller's
            // client-entity preference.
            Func<AbstractType, AbstractType> getActualType = 
                t => ModelExtensions.GetActualTypeToSuggest(t, useClientEntitiesPreferably, true);

            var listType = type as ListType;
            if (listType != null)
            {
                // For a list, an anonymous-structure element of TargetType is offered as "Record".
                // The list itself is offered as "List" only when showListType is set and the list
                // is a TargetType.
                var anonStruct = listType.ElementType as AnonymousStructure;
                if (anonStruct != null && anonStruct is TargetType)
                    yield return ModelExtensions.TypeSuggestionToPredefinedValue(delegate
                    {
						return getActualType(anonStruct);
                    }, typeProviderName, "Record", icon);

                if (showListType && listType is TargetType)
                    yield return ModelExtensions.TypeSuggestionToPredefinedValue(delegate
                    {
                        return getActualType(listType);
                    }, typeProviderName, "List", icon);
            }
            else
            {
                // A type that is not a list is offered only when it is an anonymous structure of
                // TargetType, with null instead of a Record or List name.
                var anonStruct = type as AnonymousStructure;
                if (anonStruct != null && anonStruct is TargetType)
                    yield return ModelExtensions.TypeSuggestionToPredefinedValue(delegate
                    {
                        return getActualType(anonStruct);
                    }, typeProviderName, null, icon);

            }
        }

        /// <summary>
        /// The nodes of a preparation that the screen around it sees: those on every path from the start to an
        /// end of the flow (visible at each End node), that can be referred to in scope. A preparation with no
        /// End shows none.
        /// </summary>
        public static IEnumerable<ServiceStudio.Model.Interfaces.IReferedInScope> CalculateNodesVisibleFromOutside(this ServiceStudio.Model.Interfaces.IPreparationFlow preparation)
        {
            var flow = preparation.AsAbstractFlowWithScope;
            AbstractNode[] visible = null;
            // Visible starts null, so the first End's list is taken as it is and each later End
            // narrows it. For example, {A,B,C} and {B,C,D} give {B,C}.
            foreach (var end in flow.Nodes.OfType<Nodes.End>())
            {
                var visibleAtEnd = flow.GetVisibleNodeListForNode(end);
                visible = visible == null ? visibleAtEnd.ToArray() : visible.Intersect(visibleAtEnd).ToArray();
            }
            // Only nodes that implement IReferedInScope are returned.
            return (visible ?? new AbstractNode[0]).OfType<ServiceStudio.Model.Interfaces.IReferedInScope>();
        }
    }

    public abstract partial class AbstractObjectKind : AutoRegistryType, ServiceStudio.Framework.Recorder.IRecordable
    {
        /// <summary>
        /// A recording refers to a kind only to name what was created; a kind is not a model object and
        /// cannot be deleted.
        /// </summary>
        void ServiceStudio.Framework.Recorder.IRecordable.Delete()
        {
            throw new NotSupportedException("Object kind '" + TagName + "' cannot be deleted.");
        }

        public partial struct PropertyCustomImplementation
        {
            /// <summary>
            /// The properties are get-only, so these three values are set only here and never
            /// change afterwards.
            /// </summary>
            public PropertyCustomImplementation(Func<AbstractObject> constructor, string displayName, Icon icon)
            {
                Constructor = constructor;
                DisplayName = displayName;
                Icon = icon;
            }

            /// <summary>Creates the object that implements the empty property.</summary>
            public Func<AbstractObject> Constructor { get; }
            public string DisplayName { get; }
            public Icon Icon { get; }
        }

    }
}
