/*
 * Describes the sub-tasks container widget of a tutorial through its nested Kind. Kind supplies
 * the container's tag name, display name and icon, plus factory methods for loading, merging and
 * creating it in a parent. It also supplies the properties and child collections the container
 * exposes and the rules for where it may be placed. Placement goes through two checks:
 * IsAllowedInKind admits only the ScriptNodes.Task kind, and IsAllowedIn then rejects a multi-task
 * Task unless that task is loading or importing. The file also declares the full interface list of
 * SubTask and two scope helper classes for the container, which add only typed Owner accessors to
 * their bases.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using C5;
using BridaNia.Communication.Identity;
using BridaNia.Internal.Db;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.Plugins;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model
{
    public static partial class TutorialWidgets
    {
        public sealed partial class SubTask : AbstractTutorialWidget, IReferedInScope, IReferedByName, global::ServiceStudio.Model.Interfaces.IObject, ITrackableObject, ISSSerializable, IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ICommandTarget, IImportTarget, IPasteTarget, IDropTarget, IDraggableObject, IDraggableType, ICustomCommandTarget, IObjectSignature, IHtmlElementWidget, IWidget, IContentObject, IHtmlElement, ITopLevelTutorialWidgetParent, ITopLevelWidgetParent, ServiceStudio.Model.Interfaces.IObjectWithPreparation, IObjectWithTaskValidations, IObjectWithWritableName
        {
        }

        public sealed partial class SubTasksContainer : AbstractTopLevelWidget, IHtmlElementWidget, IWidget, IContentObject, global::ServiceStudio.Model.Interfaces.IObject, ITrackableObject, ISSSerializable, IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ICommandTarget, IImportTarget, IPasteTarget, IDropTarget, IDraggableObject, IDraggableType, ICustomCommandTarget, IObjectSignature, IHtmlElement
        {
            public sealed partial class Kind: AbstractTopLevelWidgetKind<Kind>
            {
                /// <summary>
                /// Assigned once by the static constructor and returned by Icon; because it is
                /// readonly it cannot change after the type is initialised.
                /// </summary>
                private static readonly Model.Icon _icon;
                public override string TagName
                {
                    get {
                        return "TutorialWidgets.SubTasksContainer";
                    }
                }
                public override string DisplayName
                {
                    get {
                        return "Sub Tasks Container";
                    }
                }
                public override global::ServiceStudio.Model.Icon Icon
                {
                    get {
                        return _icon;
                    }
                }
                public override bool ExcludeFromAutoDoc
                {
                    get {
                        return true;
                    }
                }
                /// <summary>
                /// The loader and merge paths both build the container from an existing ObjectKey,
                /// whereas CreateInstanceInParent builds one attached to a given parent.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    return new SubTasksContainer(key);
                }
                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new SubTasksContainer(key);
                }
                public override AbstractTopLevelWidget CreateInstanceInParent(IParent<AbstractTopLevelWidget> parent)
                {
                    return new SubTasksContainer(parent);
                }
                /// <summary>
                /// Both conditions must hold: the base rule passes, and the parent kind is the Task
                /// kind instance, compared with ==. Any other parent kind is refused, even if it
                /// passes the base rule.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    return BaseIsAllowedInKind(parentKind) && parentKind == ScriptNodes.Task.Kind.Instance;
                }
                public override bool MustBeMatchedByKey
                {
                    get {
                        return true;
                    }
                }
                public override SoftwareUnitClass SoftwareUnitClass
                {
                    get {
                        return SoftwareUnitClass.TutorialWidgets_SubTasksContainer;
                    }
                }
                /// <summary>
                /// Exposes a single property, the custom style, paired with its metadata taken from
                /// AbstractWidget; the runtime property list below is empty.
                /// </summary>
                public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get {
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                    }
                }
                public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties
                {
                    get {
                        return Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>();
                    }
                }
                /// <summary>
                /// Yields two child collections in this order: the metadata collection shared with
                /// other non-reference widgets, then this container's own sub tasks.
                /// </summary>
                public override System.Collections.Generic.IEnumerable<CollectionMetadata> Children
                {
                    get {
                        yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                        yield return SubTasksContainer.SubTasksCollectionMetadata;
                    }
                }
                public override bool IsAllowedIn(AbstractObject parent)
                {
                    // The base check runs first, and a failure returns false before the cast below
                    // is attempted.
                    if (!base.IsAllowedIn(parent))
                    {
                        return false;
                    }
                    // The cast relies on the parent being a ScriptNodes.Task; any other parent
                    // type that reaches this line would throw InvalidCastException.
                    var task = (ScriptNodes.Task)parent;
                    // Example: in a multi-task Task during normal editing this evaluates false ||
                    // false, so the container is refused. While loading or importing it evaluates
                    // true || ..., so the container is accepted in such a Task.
                    return task.IsLoadingOrImporting || !task.IsMultiTask;
                }
                static Kind()
                {
                    // Runs once before Kind is first used and loads the icon from this resource
                    // path into _icon.
                    _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/SubTasksContainer.ico");
                }
            }
            /// <summary>
            /// Scope cache for the container. AddEntries only delegates to the base, so the
            /// container contributes no scope entries of its own.
            /// </summary>
            class SubTasksContainerScopeCache: AbstractTopLevelWidgetScopeCache
            {
                /// <summary>
                /// Casts the base owner field to SubTasksContainer. The cast holds because the only
                /// constructor takes a SubTasksContainer.
                /// </summary>
                SubTasksContainer Owner => (SubTasksContainer)owner;
                public SubTasksContainerScopeCache(SubTasksContainer owner): base(owner)
                {
                }
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }
            class SubTasksContainerScopeEntry: AbstractTopLevelWidgetScopeEntry
            {
                /// <summary>
                /// Hides the base Owner with a SubTasksContainer-typed view of OwnerObject. Code
                /// that holds this object through its base type sees the base member instead.
                /// </summary>
                new SubTasksContainer Owner => (SubTasksContainer)OwnerObject;
                public SubTasksContainerScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, SubTasksContainer owner): base(parent, context, owner)
                {
                }
            }
        }
    }
}
