/*
 * Holds the element-selector type map of SubTasksContainer and the whole of the Text tutorial
 * widget: its kind descriptor, scope classes and selector map. Each
 * TypesForESpaceElementSelector<Type> compares the type argument against fixed lists with typeof
 * and yields the collection metadata under which elements of that type may be found inside the
 * widget. A type in no list yields nothing and is handed to
 * AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector. Text.Kind tells the model how to
 * name, show, create and describe a Text, and the scope cache and entry add only typed Owner
 * accessors over the top-level widget versions.
 */
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.WeakReferences;
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using BridaNia.Model.Concurrency;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.Import;
using ServiceStudio.Undo;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model;

namespace ServiceStudio.Model
{
    public static partial class TutorialWidgets
    {
        #region SubTasksContainer

        public sealed partial class SubTasksContainer : AbstractTopLevelWidget
        {
            /// <summary>
            /// The type parameter has no constraint, so the branch is chosen by exact equality of
            /// typeof(Type). A subtype or implementer of a listed type does not match unless it is
            /// listed itself. As an iterator, none of this runs, including the check in the last
            /// branch, until the result is enumerated.
            /// </summary>
            internal static IEnumerable<CollectionMetadata> TypesForESpaceElementSelector<Type>()
            {
                // For these types only the sub-task collection is searched.
                if (typeof(Type) == typeof(AbstractNode) ||
                    typeof(Type) == typeof(AbstractVariable) ||
                    typeof(Type) == typeof(AbstractWidget) ||
                    typeof(Type) == typeof(Argument) ||
                    typeof(Type) == typeof(Assignment) ||
                    typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction) ||
                    typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination) ||
                    typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget) ||
                    typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget) ||
                    typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget) ||
                    typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget) ||
                    typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer) ||
                    typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider))
                {
                    yield return SubTasksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    // IIntermediateObject is the one type here that also searches the widget's
                    // metadata collection, and it is yielded before the sub-tasks, so an
                    // enumeration visits metadata first.
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return SubTasksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObjectWithCommands) ||
                    typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference) ||
                    typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName) ||
                    typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking) ||
                    typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue) ||
                    typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty) ||
                    typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata) ||
                    typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName) ||
                    typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions) ||
                    typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty) ||
                    typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel) ||
                    typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName) ||
                    typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName) ||
                    typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement) ||
                    typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot) ||
                    typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable) ||
                    typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget) ||
                    typeof(Type) == typeof(Links.Condition) ||
                    typeof(Type) == typeof(Nodes.AbstractContentNode) ||
                    typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode) ||
                    typeof(Type) == typeof(Nodes.AbstractSMSContentNode) ||
                    typeof(Type) == typeof(Nodes.AbstractWebContentNode) ||
                    typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode) ||
                    typeof(Type) == typeof(Nodes.Assign) ||
                    typeof(Type) == typeof(Nodes.Comment) ||
                    typeof(Type) == typeof(Nodes.End) ||
                    typeof(Type) == typeof(Nodes.ForEach) ||
                    typeof(Type) == typeof(Nodes.If) ||
                    typeof(Type) == typeof(Nodes.Start) ||
                    typeof(Type) == typeof(Nodes.Switch) ||
                    typeof(Type) == typeof(ScriptNodes.ExecuteScriptAction) ||
                    typeof(Type) == typeof(ScriptNodes.Pointer) ||
                    typeof(Type) == typeof(ScriptNodes.Validate) ||
                    typeof(Type) == typeof(HighlightContainer) ||
                    typeof(Type) == typeof(SubTask))
                {
                    // Yields the same single collection as the first branch. For example,
                    // TypesForESpaceElementSelector<Nodes.If>() yields SubTasksCollectionMetadata
                    // alone.
                    yield return SubTasksCollectionMetadata;
                }
                else
                {
                    // Reached for any type in no list: nothing is yielded, and the unmatched type
                    // is passed to the shared check when the sequence is first enumerated.
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }
        }

        #endregion

        #region Text

        public sealed partial class Text : AbstractTopLevelWidget, ITextWidget
        {
            public sealed partial class Kind : AbstractTopLevelWidgetKind<Kind>
            {
                /// <summary>
                /// Loaded once for the type as a static readonly field and returned by Icon for
                /// every Kind instance.
                /// </summary>
                private static readonly global::ServiceStudio.Model.Icon _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/Text.ico");

                /// <summary>
                /// Qualified with the TutorialWidgets container, while DisplayName is the bare
                /// word.
                /// </summary>
                public override string TagName
                {
                    get { return "TutorialWidgets.Text"; }
                }

                public override string DisplayName
                {
                    get { return "Text"; }
                }

                public override global::ServiceStudio.Model.Icon Icon
                {
                    get { return _icon; }
                }

                public override bool ExcludeFromAutoDoc
                {
                    get { return true; }
                }

                /// <summary>
                /// The loader and merge paths both build a Text from an existing ObjectKey, while
                /// CreateInstanceInParent builds one from its parent. Each call returns a new
                /// object.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    return new Text(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new Text(key);
                }

                /// <summary>
                /// With ExcludeFromAutoDoc also set, this kind is neither auto-documented nor shown
                /// in tools, yet it keeps its full set of factories.
                /// </summary>
                public override bool KindIsShownInTools
                {
                    get { return false; }
                }

                public override SoftwareUnitClass SoftwareUnitClass
                {
                    get { return SoftwareUnitClass.TutorialWidgets_Text; }
                }

                /// <summary>
                /// Yielded in this order: the custom style that every AbstractWidget declares
                /// first, then Text's own Value and Style. Each pairs a descriptor with its
                /// metadata.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ValuePropertyDescriptor, ValuePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(StylePropertyDescriptor, StylePropertyMetadata);
                    }
                }

                /// <summary>
                /// An empty sequence rather than null, so callers can enumerate it without a check.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
                }

                /// <summary>
                /// Only the metadata collection, which matches the IIntermediateObject branch of
                /// this widget's TypesForESpaceElementSelector, the one branch of it that yields
                /// anything.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    }
                }

                public override AbstractTopLevelWidget CreateInstanceInParent(IParent<AbstractTopLevelWidget> parent)
                {
                    return new Text(parent);
                }
            }

            private class TextScopeCache : AbstractTopLevelWidget.AbstractTopLevelWidgetScopeCache
            {
                /// <summary>
                /// Casts the base's owner back to Text. The constructor accepts only a Text, so the
                /// cast matches what was passed in.
                /// </summary>
                private Text Owner
                {
                    get { return (Text)owner; }
                }

                public TextScopeCache(Text owner) : base(owner)
                {
                }

                /// <summary>
                /// Adds no entries of its own and only delegates to the base, so a Text contributes
                /// the same scope entries as any top-level widget.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            /// <summary>
            /// Like TextScopeCache, adds only a typed Owner, here over OwnerObject. The constructor
            /// passes parent, context and owner straight to the base.
            /// </summary>
            private class TextScopeEntry : AbstractTopLevelWidget.AbstractTopLevelWidgetScopeEntry
            {
                private Text Owner
                {
                    get { return (Text)OwnerObject; }
                }

                public TextScopeEntry(ScopeEntry parent, AbstractObject context, Text owner) : base(parent, context, owner)
                {
                }
            }

            /// <summary>
            /// Uses the same exact-type dispatch as SubTasksContainer's map, but with shorter
            /// lists, because a Text has fewer collections to search.
            /// </summary>
            internal static IEnumerable<CollectionMetadata> TypesForESpaceElementSelector<Type>()
            {
                if (typeof(Type) == typeof(AbstractWidget) ||
                    typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget) ||
                    typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata) ||
                    typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName) ||
                    typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName) ||
                    typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable) ||
                    typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget) ||
                    typeof(Type) == typeof(SubTask))
                {
                    // A Text has no child collection that holds these types, so nothing is
                    // yielded, as in its GetCollectionsThatMayHaveChildrenOfType (Text.TutorialWidgetsText.cs).
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    // IIntermediateObject is the only type for which a Text yields a collection:
                    // its metadata, the single entry of Kind.Children.
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                }
                else
                {
                    // Any type in neither list yields nothing here, and the type goes to the
                    // shared check, as in SubTasksContainer.
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }
        }

        #endregion
    }
}
