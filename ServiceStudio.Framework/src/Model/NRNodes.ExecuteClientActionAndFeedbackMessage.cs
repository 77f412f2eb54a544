/*
 * Supplies type metadata for two client-flow nodes: ExecuteClientAction answers which of its
 * collections relate to a given child type or interface, and FeedbackMessage adds static accessors
 * for Label, Message and Type, a nested Kind that describes and creates the node, its own
 * collection queries, and scope cache and entry classes. The static accessors take a general
 * IObject and cast it to FeedbackMessage before reading or writing. The collection queries are
 * lazy iterators, so none of their checks run until a caller enumerates the result.
 */
namespace ServiceStudio.Model {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using BridaNia.Model;
    using BridaNia.Model.Implementation;
    using BridaNia.Model.Implementation.Enumerations;
    using BridaNia.Model.Concurrency;
    using BridaNia.Model.Logic.Nodes;
    using BridaNia.Model.Plugins;
    using BridaNia.ObjectKeys;
    using BridaNia.RuntimeCommon;
    using BridaNia.MetaModel;
    using BridaNia.MetaModel.ModelFeatures;
    using C5;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.DragDrop;
    using ServiceStudio.Expressions;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.PluginAPI;
    using ServiceStudio.PluginAPI.DragDrop;
    using ServiceStudio.PluginAPI.Commands;
    using ServiceStudio.Scope;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using ServiceStudio.WeakReferences;
    using ServiceStudio.Import;
    using ServiceStudio.Model.PropertyDescriptors;

    public static partial class NRNodes {
        #region Exported Types
        public sealed partial class ExecuteClientAction : Nodes.AbstractExecuteAction {
            #region Collection Metadata

            /// <summary>
            /// Matches the type argument by exact typeof equality, so a type that merely implements
            /// one of these interfaces does not hit that interface's branch. Each branch ends in
            /// yield break, so only one branch ever contributes. For example, Type =
            /// IIntermediateObject yields arguments, then metadata, then links. Because this is an
            /// iterator, calling it does nothing until the sequence is enumerated.
            /// </summary>
            public new static IEnumerable<CollectionMetadata> GetCollectionMetadataForType<Type>() {
                if (typeof(Type) == typeof(Argument)) {
                    yield return Nodes.AbstractExecuteAction.ArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
                    yield return Nodes.AbstractExecuteAction.ArgumentsCollectionMetadata;
                    yield return Nodes.AbstractExecuteAction.MetadataCollectionMetadata;
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) {
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) {
                    yield return Nodes.AbstractExecuteAction.ArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions)) {
                    yield return Nodes.AbstractExecuteAction.ArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement)) {
                    yield return Nodes.AbstractExecuteAction.ArgumentsCollectionMetadata;
                    yield break;
                }
                // No branch matched, so the sequence ends empty. This call is the only effect, and
                // it runs during enumeration rather than when the method is invoked.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Mirrors GetCollectionMetadataForType except in the IIntermediateObject branch. That
            /// branch omits the links collection, yielding only arguments and metadata. Keep both
            /// methods in step when a collection is added or removed.
            /// </summary>
            public new static IEnumerable<CollectionMetadata> GetChildCollectionMetadataForType<Type>() {
                if (typeof(Type) == typeof(Argument)) {
                    yield return Nodes.AbstractExecuteAction.ArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
                    yield return Nodes.AbstractExecuteAction.ArgumentsCollectionMetadata;
                    yield return Nodes.AbstractExecuteAction.MetadataCollectionMetadata;
                    yield break;
                }
                // IObjectWithMetadata maps to the links collection, not the metadata collection,
                // and does so in both queries.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) {
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) {
                    yield return Nodes.AbstractExecuteAction.ArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions)) {
                    yield return Nodes.AbstractExecuteAction.ArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement)) {
                    yield return Nodes.AbstractExecuteAction.ArgumentsCollectionMetadata;
                    yield break;
                }
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Returns a fixed list that ignores any type. Text resources appear only here, not in
            /// either per-type query.
            /// </summary>
            public new static IEnumerable<CollectionMetadata> GetCustomVisibleCollectionMetadatas() {
                yield return AbstractObject.TextResourcesCollectionMetadata;
                yield return Nodes.AbstractExecuteAction.ArgumentsCollectionMetadata;
                yield return Nodes.AbstractExecuteAction.MetadataCollectionMetadata;
                yield return AbstractNode.LinksCollectionMetadata;
            }

            #endregion // Collection Metadata

        }
        public sealed partial class FeedbackMessage : AbstractNode, BridaNia.Model.Logic.Nodes.IMessageNode, ServiceStudio.Model.Interfaces.IObjectWithWritableLabel, ServiceStudio.Model.Interfaces.IBreakpointable {
            #region Property Getters and Setters

            /// <summary>
            /// Each accessor in this region casts the IObject to FeedbackMessage. Passing any other
            /// object type throws InvalidCastException at the cast.
            /// </summary>
            private static string GetLabel(ServiceStudio.Model.Interfaces.IObject obj) {
                FeedbackMessage data = (FeedbackMessage)obj;
                return data.Label;
            }

            private static void SetLabel(ServiceStudio.Model.Interfaces.IObject obj, string val) {
                FeedbackMessage data = (FeedbackMessage)obj;
                data.Label = val;
            }

            /// <summary>
            /// Message has a getter here but no matching setter, unlike Label and Type.
            /// </summary>
            private static ServiceStudio.Expressions.AbstractExpression GetMessage(ServiceStudio.Model.Interfaces.IObject obj) {
                FeedbackMessage data = (FeedbackMessage)obj;
                return data.Message;
            }

            private static BridaNia.Model.Implementation.Enumerations.FeedbackMessageType GetType(ServiceStudio.Model.Interfaces.IObject obj) {
                FeedbackMessage data = (FeedbackMessage)obj;
                return data.Type;
            }

            private static void SetType(ServiceStudio.Model.Interfaces.IObject obj, BridaNia.Model.Implementation.Enumerations.FeedbackMessageType val) {
                FeedbackMessage data = (FeedbackMessage)obj;
                data.Type = val;
            }

            #endregion // Property Getters and Setters

            #region Property Descriptors

            /// <summary>
            /// Label and Message both report a null default. Type's default is read from the
            /// instance's TypeDefaultValue, so that call needs a real FeedbackMessage.
            /// </summary>
            private static object GetDefaultLabel(ServiceStudio.Model.Interfaces.IObject obj) {
                return null;
            }

            /// <summary>
            /// The argument is ignored, and every instance gets the same static metadata object.
            /// </summary>
            private static PropertyMetadata GetLabelPropertyDescriptor(FeedbackMessage o) {
                return FeedbackMessage.LabelPropertyMetadata;
            }
            private static object GetDefaultMessage(ServiceStudio.Model.Interfaces.IObject obj) {
                return null;
            }

            private static PropertyMetadata GetMessagePropertyDescriptor(FeedbackMessage o) {
                return FeedbackMessage.MessagePropertyMetadata;
            }
            private static object GetDefaultType(ServiceStudio.Model.Interfaces.IObject obj) {
                FeedbackMessage data = (FeedbackMessage)obj;
                return data.TypeDefaultValue;
            }

            private static PropertyMetadata GetTypePropertyDescriptor(FeedbackMessage o) {
                return FeedbackMessage.TypePropertyMetadata;
            }


            #endregion // Property Descriptors

            #region Property Holders

            #endregion // Property Holders

            #region Protected Methods

            #endregion // Protected Methods

            #region Constructors

            #endregion // Constructors

            public sealed partial class Kind : AbstractNodeKind<FeedbackMessage.Kind> {
                /// <summary>
                /// Loaded once by the static constructor and shared through the Icon property by
                /// every Kind instance.
                /// </summary>
                private static readonly Icon _icon;

                static Kind() {
                    _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/MessageInfo.ico");
                }

                public override string TagName {
                    get { return "NRNodes.FeedbackMessage"; }
                }

                public override string DisplayName {
                    get { return "Message"; }
                }

                public override Icon Icon {
                    get { return _icon; }
                }

                /// <summary>
                /// The loader path and the merge path both build the node from an object key.
                /// Creation inside a parent uses the parent-taking constructor instead.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) {
                    return new FeedbackMessage(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) {
                    return new FeedbackMessage(key);
                }

                public override AbstractNode CreateInstanceInParent(ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent) {
                    return new FeedbackMessage(parent);
                }

                /// <summary>
                /// Both conditions must hold: the base check, and a parent kind that is one of the
                /// four client flow kinds listed. A parent of any other kind is rejected even when
                /// BaseIsAllowedInKind returns true.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                    return BaseIsAllowedInKind(parentKind) && (parentKind is NRFlows.AbstractClientScreenActionFlowKind || parentKind is NRFlows.AbstractClientActionFlowKind || parentKind is NRFlows.AbstractClientExceptionHandlingFlowKind || parentKind is NRFlows.AbstractSystemClientActionKind);
                }

                public override string DefaultName {
                    get { return "Message"; }
                }

                public override bool IsSoftwareUnit {
                    get { return true; }
                }

                public override string DocName {
                    get { return "Message"; }
                }

                /// <summary>
                /// Names Message as this kind's default property, using the same descriptor that
                /// appears in Properties below.
                /// </summary>
                public sealed override PropertyDescriptor DefaultPropertyForKind {
                    get { return FeedbackMessage.MessagePropertyDescriptor; }
                }

                public override SoftwareUnitClass SoftwareUnitClass {
                    get { return SoftwareUnitClass.InfoMessage; }
                }

                /// <summary>
                /// Yields six descriptor and metadata pairs in a fixed order. The three shared node
                /// properties (X, Y, IsDisabled) come first, followed by Label, Message and Type.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
                    get {
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(FeedbackMessage.LabelPropertyDescriptor, FeedbackMessage.LabelPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(FeedbackMessage.MessagePropertyDescriptor, FeedbackMessage.MessagePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(FeedbackMessage.TypePropertyDescriptor, FeedbackMessage.TypePropertyMetadata);
                    }
                }

                /// <summary>
                /// This node declares no runtime properties, so enumeration ends at once.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
                    get {
                        return Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }

                /// <summary>
                /// Lists only links and metadata. The message collection and text resources appear
                /// in GetCustomVisibleCollectionMetadatas, not here.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children {
                    get {
                        yield return AbstractNode.LinksCollectionMetadata;
                        yield return FeedbackMessage.MetadataCollectionMetadata;
                    }
                }
            } // End of FeedbackMessage.Kind

            #region Collection Metadata

            /// <summary>
            /// Recognises just two interfaces, using exact type equality. For IIntermediateObject
            /// it yields metadata and then links, the same as ExecuteClientAction without the
            /// arguments collection. Every other type falls through to the final call and yields
            /// nothing.
            /// </summary>
            public static IEnumerable<CollectionMetadata> GetCollectionMetadataForType<Type>() {
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
                    yield return FeedbackMessage.MetadataCollectionMetadata;
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) {
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield break;
                }
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Same as GetCollectionMetadataForType except that IIntermediateObject yields only the
            /// metadata collection, without links.
            /// </summary>
            public static IEnumerable<CollectionMetadata> GetChildCollectionMetadataForType<Type>() {
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
                    yield return FeedbackMessage.MetadataCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) {
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield break;
                }
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// A fixed list of four collections. The message collection is included here but in
            /// neither per-type query nor Kind.Children.
            /// </summary>
            public static IEnumerable<CollectionMetadata> GetCustomVisibleCollectionMetadatas() {
                yield return AbstractObject.TextResourcesCollectionMetadata;
                yield return FeedbackMessage.MetadataCollectionMetadata;
                yield return AbstractNode.LinksCollectionMetadata;
                yield return FeedbackMessage.MessageCollectionMetadata;
            }

            #endregion // Collection Metadata

            #region FeedbackMessageScopeEntry
            /// <summary>
            /// Caches scope data for one FeedbackMessage. AddEntries only defers to the base class,
            /// so no entries specific to this node are added.
            /// </summary>
            private class FeedbackMessageScopeCache : AbstractNode.AbstractNodeScopeCache {
                /// <summary>
                /// Casts the base owner field, which is only correct because the constructor
                /// accepts a FeedbackMessage alone.
                /// </summary>
                FeedbackMessage Owner {
                    get { return (FeedbackMessage)owner; }
                }

                public FeedbackMessageScopeCache(FeedbackMessage owner)
                    : base(owner) {
                }

                protected override void AddEntries() {
                    base.AddEntries();
                }
            } // End of FeedbackMessage.FeedbackMessageScopeCache

            /// <summary>
            /// Scope entry tied to a parent entry, a context object and the owning FeedbackMessage.
            /// Owner recovers the typed node by casting OwnerObject.
            /// </summary>
            private class FeedbackMessageScopeEntry : AbstractNode.AbstractNodeScopeEntry {
                FeedbackMessage Owner {
                    get { return (FeedbackMessage)OwnerObject; }
                }

                public FeedbackMessageScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, FeedbackMessage owner)
                    : base(parent, context, owner) {
                }
            } // End of FeedbackMessage.FeedbackMessageScopeEntry
            #endregion //  FeedbackMessageScopeEntry

        }
        #endregion // Exported Types

    } // End of NRNodes

} // End of namespace ServiceStudio.Model
