/*
 * Describes the Task tutorial node's kind and how its output parameters enter expression scope.
 * Kind supplies fixed identity data (tag, display name, icon, tree tab), factories that all build
 * Task through its constructors, a placement rule tied to task flows, the tutorial widget kinds
 * used for text, expressions, conditions and containers, link limits, the ordered property list
 * and the child collections. The second part adds a scope cache and a scope entry. Both add the
 * task's OutputParameters, so those parameters become visible to expressions evaluated in the
 * task's context.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.Model;
using ServiceStudio.Scope;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Concurrency;
using System.Xml.Serialization;
using ServiceStudio.UserSettings;
using BridaNia.Model;
using ServiceStudio.CrashAPI;
using BridaNia.Internal.Db;
using BridaNia.ObjectKeys;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using BridaNia.Model.Types;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI;

namespace ServiceStudio.Model
{
    public static partial class ScriptNodes
    {
    #region Nested type: Task
    public sealed partial class Task : Nodes.AbstractContentNode,
               Interfaces.IReferedInScope,
               Interfaces.IReferedByName,
               Interfaces.ITopLevelTutorialWidgetParent,
               Interfaces.IObjectWithTaskValidations,
               Interfaces.ITaskNode,
               Interfaces.IObjectWithPreparation
    {
        #region Nested type: Kind

        public sealed partial class Kind : Nodes.AbstractContentNodeKind<Kind>
        {
            /// <summary>
            /// Loaded once in the static constructor and returned by Icon, so every access shares
            /// one icon instead of reloading the file.
            /// </summary>
            private static readonly Icon _icon;
            static Kind()
            {
                _icon = @"ServiceStudio.Framework/Images/Task.ico".ToIcon();
            }

            public override string TagName
            {
                get { return "ScriptNodes.Task"; }
            }

            public override string DisplayName
            {
                get { return "Task"; }
            }

            public override Icon Icon
            {
                get { return _icon; }
            }

            public override bool ExcludeFromAutoDoc
            {
                get { return true; }
            }

            /// <summary>
            /// Loading and merging both build a Task from the key with the same constructor. Any
            /// difference between the two paths has to come from the caller.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new Task(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new Task(key);
            }
        
            /// <summary>
            /// Creates a Task under the given parent, passing null as the constructor's second
            /// argument.
            /// </summary>
            public override AbstractNode CreateInstanceInParent(Interfaces.IParent<AbstractNode> parent)
            {
                return new Task(parent, null);
            }

            public override string ESpaceTreeTab
            { 
                 get { return "Tutorials"; }
            }

            public override string GetESpaceTreeTabForObject(AbstractObject obj)
            {
                return ESpaceTreeTab;
            }

            /// <summary>
            /// Both conditions must hold. A parent that passes the base check but is not an
            /// AbstractTaskFlowKind is rejected, so a Task can only be placed inside a task flow.
            /// </summary>
            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                return BaseIsAllowedInKind(parentKind) && parentKind is ScriptFlows.AbstractTaskFlowKind;
            }

            public override IDraggableKind TextWidgetKind
            {
                get { return TutorialWidgets.Text.Kind.Instance; }
            }

            public override IDraggableKind ExpressionWidgetKind
            {
                get { return TutorialWidgets.InlineExpression.Kind.Instance; }
            }

            public override IDraggableKind IfWidgetKind
            {
                get { return TutorialWidgets.If.Kind.Instance; }
            }

            /// <summary>
            /// Maps the generic container slot to the tooltip container and the alternative slot to
            /// the highlight container, so both widget types are available inside a task.
            /// </summary>
            public override IDraggableKind ContainerWidgetKind
            {
                get { return TutorialWidgets.ToolTipContainer.Kind.Instance; }
            }

            public override IDraggableKind AlternativeContainerWidgetKind
            {
                get { return TutorialWidgets.HighlightContainer.Kind.Instance; }
            }

            public override int AllowedNonCommentInLinks
            {
                get { return -1; }
            }

            /// <summary>
            /// A task has at most one outgoing link.
            /// </summary>
            public override int AllowedOutLinks
            {
                get { return 1; }
            }

            public override bool StoresTextResources
            {
                get { return false; }
            }

            public override bool GenerateScriptingMetadata
            {
                get { return false; }
            }

            /// <summary>
            /// Marks Task entries as top-level in scope, which pairs with TaskScopeEntry below
            /// placing the task's output parameters under "Locals".
            /// </summary>
            public override bool IsTopLevelScopeEntry
            {
                get { return true; }
            }

            public override SoftwareUnitClass SoftwareUnitClass
            {
                get { return SoftwareUnitClass.ScriptNodes_Task; }
            }

            /// <summary>
            /// Fixes the property order: the inherited X, Y and IsDisabled come first, then Name
            /// from AbstractContentNode, then Title, AutoAdvance, ShowInTaskList and
            /// ShowAsInfoTask. Each item pairs a descriptor with its metadata.
            /// </summary>
            public override IEnumerable<BridaNia.RuntimeCommon.Pair<PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(XPropertyDescriptor, XPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(YPropertyDescriptor, YPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(IsDisabledPropertyDescriptor, IsDisabledPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(Nodes.AbstractContentNode.NamePropertyDescriptor, Nodes.AbstractContentNode.NamePropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(TitlePropertyDescriptor, TitlePropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AutoAdvancePropertyDescriptor, AutoAdvancePropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(ShowInTaskListPropertyDescriptor, ShowInTaskListPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(ShowAsInfoTaskPropertyDescriptor, ShowAsInfoTaskPropertyMetadata);
                }
            }

            /// <summary>
            /// Task declares no runtime properties, so this returns an empty sequence rather than
            /// null.
            /// </summary>
            public override IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties
            {
                get { return Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>(); }
            }

            /// <summary>
            /// Lists the child collections in order, covering links, local variables, metadata,
            /// output parameters, preparation, task validations, widgets and the interaction
            /// script.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children
            {
                get
                {
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return Nodes.AbstractContentNode.MetadataCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield return TaskValidationsCollectionMetadata;
                    yield return WidgetsCollectionMetadata;
                    yield return InteractionScriptCollectionMetadata;
                }
            }
        }
        #endregion
    }
    #endregion
    }
}

namespace ServiceStudio.Model
{
    public static partial class ScriptNodes
    {
        #region Nested type: Task

        public sealed partial class Task
        {
            #region Nested type: TaskScopeCache

            /// <summary>
            /// Scope cache for a Task. It keeps everything the content-node cache gathers and adds
            /// the task's output parameters.
            /// </summary>
            private class TaskScopeCache : Nodes.AbstractContentNode.AbstractContentNodeScopeCache
            {
                public TaskScopeCache(Task owner)
                    : base(owner)
                {
                }

                /// <summary>
                /// Casts the base owner back to Task. This is valid because the only constructor
                /// takes a Task.
                /// </summary>
                private Task Owner
                {
                    get { return (Task)owner; }
                }

                /// <summary>
                /// Base entries are added first. Output parameters are added one by one afterwards,
                /// unless AvoidEntry excludes the OutputParametersCollectionMetadata slot for this
                /// cache.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                    if (!AvoidEntry(OutputParametersCollectionMetadata))
                    {
                        Owner.OutputParameters.Apply(obj => Add(obj));
                    }
                }
            }

            #endregion

            #region Nested type: TaskScopeEntry

            /// <summary>
            /// Scope tree node for a Task. It shows the task's output parameters as extra children
            /// beside what the base entry provides.
            /// </summary>
            private class TaskScopeEntry : Nodes.AbstractContentNode.AbstractContentNodeScopeEntry
            {
                public TaskScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, Task owner)
                    : base(parent, context, owner)
                {
                }

                private Task Owner
                {
                    get { return (Task)OwnerObject; }
                }

                public override string ScopeTreeFolder
                {
                    get { return "Locals"; }
                }

                /// <summary>
                /// Returns only the output parameters that VisibleScopeEntries reports as visible
                /// for this entry and the current context, so what is shown can vary from one
                /// context to another.
                /// </summary>
                protected override IEnumerable<ServiceStudio.Scope.ScopeEntry> GetExtraChildren()
                {
                    return Owner.OutputParameters.VisibleScopeEntries(this, context);
                }
            }
            #endregion
        }
        #endregion
    }
}
