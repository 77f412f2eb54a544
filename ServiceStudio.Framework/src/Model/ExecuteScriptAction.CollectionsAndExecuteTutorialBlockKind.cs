/*
 * Reports which of the script-action node's child collections can hold objects of a requested
 * model type, either as direct children or anywhere deeper, and also lists all four of its
 * collections. Each type test compares the type argument for exact equality, so each call follows
 * at most one branch and then stops with yield break. A type that matches no branch falls through
 * to a shared check in AbstractObject. These methods are iterators, so no test runs until the
 * caller enumerates the result. The nested Kind class describes the tutorial-block node: its
 * names, where it may be placed, how instances are built, and which properties it exposes, in
 * order.
 */
using System;
using System.Collections.Generic;
using BridaNia.ObjectKeys;
using BridaNia.Model.Implementation;
using ServiceStudio.CopyPaste;
using BridaNia.Internal.Db;
using ServiceStudio.DragDrop;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Model;
using global::BridaNia.Extensibility;
using BridaNia.ObjectKeys;
using ServiceStudio.Telemetry;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.CrashAPI;
using ServiceStudio.Import;
using ServiceStudio.WeakReferences;
using ServiceStudio.Model.Interfaces;
using BridaNia.Model.Concurrency;
using JetBrains.Annotations;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.UserSettings;
using ServiceStudio.ExpressionParser;
using BridaNia.SOAP.Introspection;
using C5;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation.Keys;
using JetBrains.Annotations;
using ServiceStudio.CrashAPI;
using ServiceStudio.Serialization;
using ServiceStudio.ExpressionParser;

using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Undo;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Plugins;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.ExpressionParser;
using ServiceStudio.Undo;
using ServiceStudio.ProcessWatcher;
using ServiceStudio.ModelFeatures;


namespace ServiceStudio.Model {
    public static partial class ScriptNodes {
        public sealed partial class ExecuteScriptAction : AbstractNode, ServiceStudio.Model.Interfaces.IReferedInScope, ServiceStudio.Model.Interfaces.IReferedByName
        {
            /// <summary>
            ///    Gets all the collection metadata for model types of <typeparamref name="Type"/>
            ///    contained in <see cref="ExecuteScriptAction"/>, or any of its descendants. 
            /// </summary>
            public System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsOfTypeInDescendants<Type>() {
                // Unlike GetCollectionsOfType, which yields only Arguments for this type, this
                // also yields Callback, so a search for Argument objects also walks the callback
                // collection's contents.
                if (typeof(Type) == typeof(Argument)) {
                    yield return ArgumentsCollectionMetadata;
                    yield return CallbackCollectionMetadata;
                    yield break;
                }
                // IInputParametersConsumer here and IIntermediateObjectWithCommands below map only
                // to Callback, in both this variant and the direct one.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer)) {
                    yield return CallbackCollectionMetadata;
                    yield break;
                }
                // This branch adds Links compared with the direct variant, so a descendant search
                // for IIntermediateObject covers all four collections of this node.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
                    yield return ArgumentsCollectionMetadata;
                    yield return CallbackCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObjectWithCommands)) {
                    yield return CallbackCollectionMetadata;
                    yield break;
                }
                // These are the same three collections as in the direct variant, and Links comes
                // first, so a caller that relies on order sees Links before Arguments.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) {
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield return ArgumentsCollectionMetadata;
                    yield return CallbackCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) {
                    yield return ArgumentsCollectionMetadata;
                    yield return CallbackCollectionMetadata;
                    yield break;
                }
                // For IObjectWithTypeConversions and IReferenceableElement below, the direct
                // variant yields only Arguments; this variant adds Callback, so matches nested
                // under callback items are included.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions)) {
                    yield return ArgumentsCollectionMetadata;
                    yield return CallbackCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement)) {
                    yield return ArgumentsCollectionMetadata;
                    yield return CallbackCollectionMetadata;
                    yield break;
                }
                // Control reaches this line only when no branch matched, because each branch ends
                // in yield break. This check decides what happens for an unmatched type. Being
                // inside an iterator, it runs only when enumeration passes the last branch, for
                // example on the first MoveNext of a foreach over an unmatched type.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            ///    Gets all the collection metadata for model types of <typeparamref name="Type"/>
            ///    contained directly in <see cref="ExecuteScriptAction"/>. 
            /// </summary>
            public System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsOfType<Type>() {
                // In this variant, each type maps to the collections that may hold it as immediate
                // children. For example, GetCollectionsOfType<Argument>() yields a single item,
                // ArgumentsCollectionMetadata, while the descendants variant yields two.
                if (typeof(Type) == typeof(Argument)) {
                    yield return ArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer)) {
                    yield return CallbackCollectionMetadata;
                    yield break;
                }
                // Of all the types, only IIntermediateObject brings in the Metadata collection, in
                // both variants; here Links is reached directly only through IObjectWithMetadata.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
                    yield return ArgumentsCollectionMetadata;
                    yield return CallbackCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObjectWithCommands)) {
                    yield return CallbackCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) {
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield return ArgumentsCollectionMetadata;
                    yield return CallbackCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) {
                    yield return ArgumentsCollectionMetadata;
                    yield return CallbackCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions)) {
                    yield return ArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement)) {
                    yield return ArgumentsCollectionMetadata;
                    yield break;
                }
                // This is the same fallback as in the descendants variant, and it runs only when
                // enumeration gets this far.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            ///    Gets all the collection metadata contained in <see cref="ExecuteScriptAction"/>. 
            /// </summary>
            public System.Collections.Generic.IEnumerable<CollectionMetadata> GetAllCollections() {
                // Yields every collection of this node with no type filter; the type-filtered
                // variants draw only from these same four.
                yield return ArgumentsCollectionMetadata;
                yield return CallbackCollectionMetadata;
                yield return MetadataCollectionMetadata;
                yield return AbstractNode.LinksCollectionMetadata;
            }
        }
        public sealed partial class ExecuteTutorialBlock : AbstractNode, ServiceStudio.Model.Interfaces.ITaskNode
        {
            public sealed partial class Kind : AbstractNodeKind<ScriptNodes.ExecuteTutorialBlock.Kind> {
                /// <summary>
                /// The field is static and read-only, so every instance of this kind returns the
                /// same icon object from Icon.
                /// </summary>
                private static readonly Icon _icon;
                public override string TagName {
                    get {
                        return "ScriptNodes.ExecuteTutorialBlock";
                    }
                }

                public override string DisplayName {
                    get {
                        return "Execute Tutorial Block";
                    }
                }

                public override Icon Icon {
                    get {
                        return _icon;
                    }
                }

                public override bool ExcludeFromAutoDoc {
                    get {
                        return true;
                    }
                }

                /// <summary>
                /// Loading and merging use the same key-based constructor, so both paths build the
                /// node in the same way from the given ObjectKey. Only CreateInstanceInParent uses
                /// the parent-based constructor.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) {
                    return new ScriptNodes.ExecuteTutorialBlock(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) {
                    return new ScriptNodes.ExecuteTutorialBlock(key);
                }

                public override AbstractNode CreateInstanceInParent(ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent) {
                    return new ScriptNodes.ExecuteTutorialBlock(parent);
                }

                /// <summary>
                /// Both conditions must hold: the base rules for the parent kind, and the parent
                /// being ScriptFlows.AbstractTaskFlowKind or a subclass of it. Because &amp;&amp;
                /// short-circuits, the type test runs only when the base check passes. For example,
                /// a parent kind that passes the base rules but is not a task flow kind returns
                /// false.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                    return BaseIsAllowedInKind(parentKind) && parentKind is ScriptFlows.AbstractTaskFlowKind;
                }

                /// <summary>
                /// This override and the flags below are constants. The node is shown in the eSpace
                /// tree, opens automatically when created by a drop, stores no text resources,
                /// generates no scripting metadata and uses the default property icon.
                /// </summary>
                public override bool IsShownInESpaceTree {
                    get {
                        return true;
                    }
                }

                public override bool AutoOpenOnCreateByDrop {
                    get {
                        return true;
                    }
                }

                public override bool StoresTextResources {
                    get {
                        return false;
                    }
                }

                public override bool GenerateScriptingMetadata {
                    get {
                        return false;
                    }
                }

                public override bool UsesDefaultPropertyIcon {
                    get {
                        return true;
                    }
                }

                /// <summary>
                /// The default property and the navigation property below both return the
                /// TutorialBlock descriptor, so both resolve to that single property.
                /// </summary>
                public sealed override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor DefaultPropertyForKind {
                    get {
                        return ScriptNodes.ExecuteTutorialBlock.TutorialBlockPropertyDescriptor;
                    }
                }

                public sealed override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor NavigationProperty {
                    get {
                        return ScriptNodes.ExecuteTutorialBlock.TutorialBlockPropertyDescriptor;
                    }
                }

                /// <summary>
                /// The software unit class is fixed at ExecuteTutorialBlock for every instance of
                /// this kind.
                /// </summary>
                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass {
                    get {
                        return BridaNia.Model.Implementation.SoftwareUnitClass.ExecuteTutorialBlock;
                    }
                }

                /// <summary>
                /// Yields four descriptor and metadata pairs in a fixed order: X, Y and IsDisabled
                /// from AbstractNode, then the node's own TutorialBlock. Each read of this property
                /// starts a new iterator, so every enumeration produces the pairs afresh.
                /// </summary>
                public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties {
                    get {
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
                        // The TutorialBlock pair comes last and is the only property defined by
                        // this node rather than inherited, so a new node-specific property would
                        // be added as another pair alongside it.
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ScriptNodes.ExecuteTutorialBlock.TutorialBlockPropertyDescriptor, ScriptNodes.ExecuteTutorialBlock.TutorialBlockPropertyMetadata);
                    }
                }
            }
        }
    }
}
