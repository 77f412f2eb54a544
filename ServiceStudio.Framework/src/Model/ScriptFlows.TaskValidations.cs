/*
 * Describes a task-validation flow whose only own child is a text expression called Message; local
 * variables, shown and hidden nodes, and metadata come from the base flow types. Two generic type
 * queries turn a requested element type into the collection metadata that may hold such elements.
 * Child-collection lookup, emptiness, kind acceptance and expression access all send Message's
 * collection index to the single _message field and hand every other index to the base class.
 * Message is carried through binary undo serialization, through XML as either an attribute or a
 * child element as the serializer chooses, through merge, and through text-resource visits. The
 * expression add and remove overrides keep the field in step with the object tree.
 */
using System.Collections.Generic;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using ServiceStudio.Expressions;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using System.Diagnostics;
using System;

namespace ServiceStudio.Model {
    public static partial class ScriptFlows { public sealed partial class TaskValidations : AbstractTaskValidations {


        #region AbstractFlow implementation
        /// <include file="..\..\Doc\Model\TaskValidationsWithProcedureFlow.Model.tribalLogicDoc.xml" path="doc/AbstractFlow.GetCollectionsThatMayHaveChildrenOfType/member[@name='M:T']/*" />
        [global::System.Diagnostics.DebuggerNonUserCode]
        public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
            // Each branch compares the requested type for exact equality, so a subtype of a listed
            // type does not match its base type's branch; it falls through to the final check
            // unless it has its own branch. The iterator body, including that check, runs only
            // when the caller enumerates the result. For example, with IIntermediateObject this
            // yields the metadata collection, hidden nodes, local variables and shown nodes, in
            // that order. Some types, such as Argument, Assignment and Condition, are answered
            // here but have no branch in the Directly variant.
            if (typeof(Type) == typeof(AbstractNode)) {
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            // Variables are only found in the local-variables collection; neither node collection
            // is listed for them.
            if (typeof(Type) == typeof(AbstractVariable)) {
                yield return AbstractTaskValidations.LocalVariablesCollectionMetadata;
                yield break;
            }
            // Argument maps only to the hidden-node collection, and this type is answered here but
            // not by GetCollectionsThatMayHaveChildrenOfTypeDirectly.
            if (typeof(Type) == typeof(Argument)) {
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Assignment)) {
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IDestination)) {
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IDownloadAndOpenTarget)) {
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IInputParametersConsumer)) {
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IInputParametersProvider)) {
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            // This type gets the widest answer in this method, with all four collections. The
            // Directly variant returns only the metadata collection for it.
            if (typeof(Type) == typeof(IIntermediateObject)) {
                yield return AbstractFlow.MetadataCollectionMetadata;
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return AbstractTaskValidations.LocalVariablesCollectionMetadata;
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IIntermediateObjectWithCommands)) {
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(INodeWithFlowInNameUsedInReference)) {
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithCalculatedName)) {
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithChangeTracking)) {
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return AbstractTaskValidations.LocalVariablesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithDefaultValue)) {
                yield return AbstractTaskValidations.LocalVariablesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithDestinationProperty)) {
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithMetadata)) {
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return AbstractTaskValidations.LocalVariablesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) {
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return AbstractTaskValidations.LocalVariablesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithTypeConversions)) {
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithTypeProperty)) {
                yield return AbstractTaskValidations.LocalVariablesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithWritableLabel)) {
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithWritableName)) {
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return AbstractTaskValidations.LocalVariablesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IReferedByName)) {
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return AbstractTaskValidations.LocalVariablesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IReferenceableElement)) {
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot)) {
                yield return AbstractTaskValidations.LocalVariablesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IWatchable)) {
                yield return AbstractTaskValidations.LocalVariablesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Links.Condition)) {
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractContentNode)) {
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractGoToDestinationNode)) {
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractSMSContentNode)) {
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractWebContentNode)) {
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode)) {
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Assign)) {
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Comment)) {
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.End)) {
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.ForEach)) {
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.If)) {
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Start)) {
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Switch)) {
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.ScriptNodes.ExecuteScriptAction)) {
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.ScriptNodes.Pointer)) {
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.ScriptNodes.Validate)) {
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            // A type with no matching branch yields nothing from this sequence. The call is made
            // only for its check on the type, and it runs only once enumeration reaches this
            // point.
            AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        /// <include file="..\..\Doc\Model\TaskValidationsWithProcedureFlow.Model.tribalLogicDoc.xml" path="doc/AbstractFlow.GetCollectionsThatMayHaveChildrenOfTypeDirectly/member[@name='M:T']/*" />
        [global::System.Diagnostics.DebuggerNonUserCode]
        public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
            // This has the same exact-type dispatch as the previous method but a narrower mapping.
            // IIntermediateObject yields only the metadata collection here. Argument, Assignment,
            // IIntermediateObjectWithCommands, IObjectWithTypeConversions, IReferenceableElement
            // and Condition have no branch and fall through to the check at the end. For a type
            // listed in both methods, the answers should be read together when either one changes.
            if (typeof(Type) == typeof(AbstractNode)) {
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractVariable)) {
                yield return AbstractTaskValidations.LocalVariablesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IDestination)) {
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IDownloadAndOpenTarget)) {
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IInputParametersConsumer)) {
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IInputParametersProvider)) {
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            // The direct answer is only the metadata collection, while the other query also lists
            // both node collections and local variables for the same type.
            if (typeof(Type) == typeof(IIntermediateObject)) {
                yield return AbstractFlow.MetadataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(INodeWithFlowInNameUsedInReference)) {
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithCalculatedName)) {
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithChangeTracking)) {
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return AbstractTaskValidations.LocalVariablesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithDefaultValue)) {
                yield return AbstractTaskValidations.LocalVariablesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithDestinationProperty)) {
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithMetadata)) {
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return AbstractTaskValidations.LocalVariablesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) {
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return AbstractTaskValidations.LocalVariablesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithTypeProperty)) {
                yield return AbstractTaskValidations.LocalVariablesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithWritableLabel)) {
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithWritableName)) {
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return AbstractTaskValidations.LocalVariablesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IReferedByName)) {
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return AbstractTaskValidations.LocalVariablesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot)) {
                yield return AbstractTaskValidations.LocalVariablesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IWatchable)) {
                yield return AbstractTaskValidations.LocalVariablesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractContentNode)) {
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractGoToDestinationNode)) {
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractSMSContentNode)) {
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractWebContentNode)) {
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode)) {
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Assign)) {
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Comment)) {
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.End)) {
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.ForEach)) {
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.If)) {
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Start)) {
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Switch)) {
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.ScriptNodes.ExecuteScriptAction)) {
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.ScriptNodes.Pointer)) {
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.ScriptNodes.Validate)) {
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            // A type that matches no branch yields an empty sequence; this call runs only once the
            // caller enumerates this far.
            AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        /// <include file="..\..\Doc\Model\TaskValidationsWithProcedureFlow.Model.tribalLogicDoc.xml" path="doc/AbstractFlow.ChildCollections/member[@name='P:T']/*" />
        public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections {
            // The five collections are yielded in a fixed order, so a walk of the children visits
            // local variables, shown nodes, hidden nodes and metadata before the Message
            // expression.
            get {
                yield return AbstractTaskValidations.LocalVariablesCollectionMetadata;
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.MetadataCollectionMetadata;
                // Message is the one collection that this class adds on top of the inherited ones.
                // It holds at most the single expression kept in _message.
                yield return MessageCollectionMetadata;
            }
        }

        /// <include file="..\..\Doc\Model\TaskValidationsWithProcedureFlow.Model.tribalLogicDoc.xml" path="doc/AbstractFlow.AcceptsKindInCollection/member[@name='M:T:BridaNia.Model.Implementation.CollectionIndex,ServiceStudio.Model.AbstractObjectKind']/*" />
        public override bool AcceptsKindInCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, AbstractObjectKind childKind) {
            // The Message slot accepts a child kind only if it is an expression kind and that kind
            // also reports itself allowed under this object. Both conditions must hold. Every
            // other collection index is decided by the base class.
            if (collectionIndex == MessagePropertyDescriptor.CollectionIndex) {
                return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);
            }
            return base.AcceptsKindInCollection(collectionIndex, childKind);
        }

        /// <include file="..\..\Doc\Model\TaskValidationsWithProcedureFlow.Model.tribalLogicDoc.xml" path="doc/AbstractFlow.TryGetChildCollection/member[@name='M:T:BridaNia.Model.Implementation.CollectionIndex,System.Boolean']/*" />
        protected override ISSCollection TryGetChildCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, bool skipUnloadedObjects) {
            // The Message collection is built on demand from the single _message field, so
            // skipUnloadedObjects has no effect on this index. Other indexes go to the base
            // lookup.
            if (collectionIndex == MessagePropertyDescriptor.CollectionIndex) {
                return Collections.ToSSSequence(Message);
            }
            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }

        /// <include file="..\..\Doc\Model\TaskValidationsWithProcedureFlow.Model.tribalLogicDoc.xml" path="doc/AbstractFlow.ChildCollectionIsEmpty/member[@name='M:T:BridaNia.Model.Implementation.CollectionIndex']/*" />
        public override bool ChildCollectionIsEmpty(BridaNia.Model.Implementation.CollectionIndex collectionIndex) {
            // The Message slot counts as empty exactly when no expression is assigned, meaning
            // _message is null.
            if (collectionIndex == MessagePropertyDescriptor.CollectionIndex) {
                return Message == null;
            }
            return base.ChildCollectionIsEmpty(collectionIndex);
        }
        #endregion

        #region TaskBase.Interface implementation

        /// <include file="..\..\Doc\Model\TaskValidationsWithProcedureFlow.Model.tribalLogicDoc.xml" path="doc/OwnMessageDescriptor/member[@name='F']/*" />
        public static PropertyMetadata MessagePropertyMetadata = new PropertyMetadata(
            "Message", null, false, string.Empty, true,
            false, false, false, false, false, false, false, false, false, false, false, false, false,
            null
        );
        /// <summary>
        /// Reads the backing field directly, without going through the property. It is handed to
        /// MessagePropertyDescriptor as its value getter, so the descriptor can read Message from
        /// any instance.
        /// </summary>
        private static System.Func<ScriptFlows.TaskValidations, ServiceStudio.Expressions.AbstractExpression> _messageGetter = (ScriptFlows.TaskValidations obj) => { return obj._message; };
        private static System.Action<ScriptFlows.TaskValidations, ServiceStudio.Expressions.AbstractExpression> _messageSetter = (ScriptFlows.TaskValidations obj, ServiceStudio.Expressions.AbstractExpression val) => { obj._message = val; };
        /// <include file="..\..\Doc\Model\TaskValidationsWithProcedureFlow.Model.tribalLogicDoc.xml" path="doc/MessageCollectionIndex/member[@name='F']/*" />
        public static readonly CollectionMetadata MessageCollectionMetadata = new CollectionMetadata(CollectionIndex.Message, 
                                                             null, false, false, false, true, false, false, false, 
                                                             null, null, false, typeof(ServiceStudio.Expressions.AbstractExpressionKind), 
                                                             false, false, false, false, false, false, false, false, false, false);
        /// <include file="..\..\Doc\Model\TaskValidationsWithProcedureFlow.Model.tribalLogicDoc.xml" path="doc/MessagePropertyDescriptor/member[@name='F']/*" />
        public static readonly ExpressionPropertyDescriptor<ScriptFlows.TaskValidations> MessagePropertyDescriptor = new ExpressionPropertyDescriptor<ScriptFlows.TaskValidations>(
            new PropertyDescriptorInfo(
                BridaNia.MetaModel.Enumerations.PropertyType.Text,
                name: "Message",
                "Message",
                icon: "ServiceStudio.Framework/Images/Expression.ico",
                null,
                false,
                false,
                false,
                true,
                true,
                false,
                false,
                (ServiceStudio.Model.Interfaces.IObject obj) => { return null; },
                null),
            (ScriptFlows.TaskValidations o) => { return MessagePropertyMetadata; },
            _messageGetter,
            null,
            null,
            BridaNia.Model.Implementation.CollectionIndex.Message,
            MessagePropertyMetadata,
            false
        );
        /// <include file="..\..\Doc\Model\TaskValidationsWithProcedureFlow.Model.tribalLogicDoc.xml" path="doc/_message/member[@name='F']/*" />
        private ServiceStudio.Expressions.AbstractExpression _message;
        /// <include file="..\..\Doc\Model\TaskValidationsWithProcedureFlow.Model.tribalLogicDoc.xml" path="doc/..ctor/member[@name='M:T:ServiceStudio.Model.Interfaces.IParent{ServiceStudio.Model.ScriptFlows.TaskValidations}']/*" />
        public TaskValidations(ServiceStudio.Model.ScriptNodes.Task parent)
            : this((IParent<ScriptFlows.TaskValidations>)parent) { }

        /// <summary>Obsolete constructor for ModelAPI, Do not use.</summary>
        /// <api type="ModelAPI">
        /// <issue>Do not use this feature, it may be renamed or removed without warning and the new feature may have limited functionality.</issue>
        /// </api>
        public TaskValidations(ServiceStudio.Model.TutorialWidgets.SubTask parent)
            : this((IParent<ScriptFlows.TaskValidations>)parent) { }

        /// <include file="..\..\Doc\Model\TaskValidationsWithProcedureFlow.Model.tribalLogicDoc.xml" path="doc/..ctor/member[@name='M:T:ServiceStudio.Model.Interfaces.IParent{ServiceStudio.Model.ScriptFlows.TaskValidations}']/*" />
        public TaskValidations(IParent<ScriptFlows.TaskValidations> parent)
        : base(((IObject)parent).AsAbstractObject) {
            // OnAfterInit runs while the write lock is held. The finally block releases the lock
            // even if initialization throws, so a failed construction does not leave the lock
            // taken.
            EnterWriteLock();
            try {
                OnAfterInit();
            } finally {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// This key-only constructor just forwards to the base. Unlike the constructors that take a
        /// parent, it neither takes the write lock nor calls OnAfterInit.
        /// </summary>
        private TaskValidations(ObjectKey key)
        : base(key) { }

        /// <include file="..\..\Doc\Model\TaskValidationsWithProcedureFlow.Model.tribalLogicDoc.xml" path="doc/..ctor/member[@name='M:T:ServiceStudio.Model.ScriptFlows.TaskValidations.#ctor(ServiceStudio.Model.Interfaces.IParent{ServiceStudio.Model.ScriptFlows.TaskValidations},BridaNia.ObjectKeys.ObjectKey)']/*" />
        [global::ServiceStudio.Model.ModelAPIConstructor]
        internal TaskValidations(IParent<ScriptFlows.TaskValidations> parent, ObjectKey key)
        : base(((IObject)parent).AsAbstractObject, key) {
            // This follows the same lock-and-initialize sequence as the parent-only constructor,
            // with the object key also passed to the base.
            EnterWriteLock();
            try {
                OnAfterInit();
            } finally {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// The base state is read first and _message after it, which follows the order in which
        /// Serialize writes base state and then Message.
        /// </summary>
        public TaskValidations(IUndoDeserializer reader)
        : base(reader) {
            // The value is read straight into the field rather than through SetMessage, so
            // rebuilding from undo data does not go through the expression-setting path.
            reader.Read(out _message);
        }

        /// <include file="..\..\Doc\Model\TaskValidationsWithProcedureFlow.Model.tribalLogicDoc.xml" path="doc/Serialize/member[@name='M:T:ServiceStudio.Serialization.IBinarySerializer']/*" />
        public override void Serialize(IBinarySerializer writer) {
            base.Serialize(writer);
            // Message is written only when the writer asks for this property. The base state
            // always comes first, and the undo constructor reads in that same order.
            if (writer.ShouldSerialize(MessagePropertyMetadata)) writer.Write(_message);
        }

        /// <include file="..\..\Doc\Model\TaskValidationsWithProcedureFlow.Model.tribalLogicDoc.xml" path="doc/LoadPropertyAttributes/member[@name='M:T:ServiceStudio.Serialization.IObjectAttributeReader']/*" />
        public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
            base.LoadPropertyAttributes(loader);
            // When the loader reports that Message is stored as an element, it is skipped here and
            // InnerLoadChildren loads it. Otherwise the attribute string is read and applied
            // through SetMessage, inside a closure handed to ExecuteDuringLoadOrImport instead of
            // being run inline.
            if (!loader.LoadExpressionOrSQLExpressionAsElement(MessagePropertyMetadata))
                ExecuteDuringLoadOrImport(() => {
                    SetMessage(loader.GetString(MessagePropertyMetadata));
                });
        }

        /// <include file="..\..\Doc\Model\TaskValidationsWithProcedureFlow.Model.tribalLogicDoc.xml" path="doc/SavePropertyAttributes/member[@name='M:T:ServiceStudio.Serialization.IXmlSerializer']/*" />
        public override void SavePropertyAttributes(IXmlSerializer saver) {
            base.SavePropertyAttributes(saver);
            // This is half of a pair with SaveChildren. Here Message is written as an attribute
            // only when the saver does not store it as an element and ShouldSave agrees.
            // SaveChildren uses the opposite element test, so for a given saver at most one of the
            // two paths writes Message.
            if (!saver.SaveExpressionOrSQLExpressionAsElement(MessagePropertyMetadata) && saver.ShouldSave(this, MessagePropertyMetadata))
                saver.AddAttribute(MessagePropertyMetadata, _message);
        }

        /// <include file="..\..\Doc\Model\TaskValidationsWithProcedureFlow.Model.tribalLogicDoc.xml" path="doc/InnerLoadChildren/member[@name='M:T:ServiceStudio.Serialization.IXmlDeserializer']/*" />
        protected override void InnerLoadChildren(IXmlDeserializer loader) {
            base.InnerLoadChildren(loader);
            // This mirrors LoadPropertyAttributes. The Message child collection is loaded only
            // when the loader reports that the expression is stored as an element, so the
            // attribute path and the element path do not both set it.
            if (loader.LoadExpressionOrSQLExpressionAsElement(MessagePropertyMetadata))
                loader.LoadChildren(this, MessagePropertyDescriptor.CollectionIndex);
        }

        /// <include file="..\..\Doc\Model\TaskValidationsWithProcedureFlow.Model.tribalLogicDoc.xml" path="doc/SaveChildren/member[@name='M:T:ServiceStudio.Serialization.IXmlSerializer']/*" />
        public override void SaveChildren(IXmlSerializer saver) {
            base.SaveChildren(saver);
            // This is the element counterpart of the attribute save in SavePropertyAttributes. For
            // example, when SaveExpressionOrSQLExpressionAsElement returns true and ShouldSave
            // agrees, Message is written here as a child and the attribute path skips it.
            if (saver.SaveExpressionOrSQLExpressionAsElement(MessagePropertyMetadata) && saver.ShouldSave(this, MessagePropertyMetadata))
                saver.SaveChild(MessagePropertyMetadata, MessagePropertyDescriptor.CollectionIndex, Message);
        }

        /// <include file="..\..\Doc\Model\TaskValidationsWithProcedureFlow.Model.tribalLogicDoc.xml" path="doc/CallEventsForMergedProperties/member[@name='M:T:System.Func{ServiceStudio.Model.PropertyMetadata,System.Boolean}']/*" />
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
                // The base properties are notified first. The Message update event fires only if
                // the merge reported that Message was set.
                base.CallEventsForMergedProperties(wasSet);
                if (wasSet(MessagePropertyMetadata)) OnPropertyUpdate(MessagePropertyMetadata);
            }

        /// <include file="..\..\Doc\Model\TaskValidationsWithProcedureFlow.Model.tribalLogicDoc.xml" path="doc/MergeExpressionsAndSQLExpressions/member[@name='M:T:System.Collections.Generic.HashSet{ServiceStudio.Model.PropertyMetadata}']/*" />
        internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties) {
            // The base class merges its own expressions first. Then this class either records
            // Message as skipped or copies the foreign expression into this object.
            base.MergeExpressionsAndSQLExpressions(skippedProperties);
            // This direct cast throws if the foreign object has a different type, and passes null
            // through unchanged. The null-conditional access on the next line then passes a null
            // Message to SkipProperty.
            var foreignInstance = (ScriptFlows.TaskValidations) Match.ForeignObject;
            if (Match.SkipProperty(MessagePropertyMetadata, foreignInstance?.Message)) skippedProperties.Add(MessagePropertyMetadata);
            else {
                // The else branch reads foreignInstance.Message without a null check, so this path
                // expects a foreign TaskValidations to be present. SetExpression stores the
                // foreign expression through the Message descriptor and maps any objects it refers
                // to from the foreign tree to the local tree with MatchTree.ForeignToLocal.
                AbstractExpression.SetExpression(this, MessagePropertyDescriptor, foreignInstance.Message, obj => MatchTree.ForeignToLocal(obj));
                if (foreignInstance.Message != null) {
                    // After SetExpression, the new local Message takes over the foreign
                    // expression's Match. That Match's LocalObject is then pointed back at the
                    // local Message, so the pair stays linked. This relies on Message being
                    // non-null here whenever the foreign Message was non-null.
                    Message.Match = foreignInstance.Message.Match;
                    Message.Match.LocalObject = Message;
                }
            }
        }

        /// <summary>
        /// The base class visits its own text resources first. Message is visited only when it is
        /// set and the kind reports translation resources for the "Message" property.
        /// </summary>
        internal override void ApplyToTextResources(VisitTextResource action) {
            base.ApplyToTextResources(action);
            // The null test comes first and short-circuits, so HasTranslationResources is never
            // asked about a missing expression.
            if (Message != null && AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "Message", Message)) Message.ApplyToTextResources(action);
        }

        #endregion

        #region Internal expression(s)

        /// <include file="..\..\Doc\Model\TaskValidationsWithProcedureFlow.Model.tribalLogicDoc.xml" path="doc/Message_Text/member[@name='PROP:T']/*" />
        public ServiceStudio.Expressions.AbstractExpression Message {
            // This is a read-only view of _message. Changes go through SetMessage, or through
            // AddExpression and RemoveExpression when a child expression is attached or detached.
            get {
                return _message;
            }
        }
        /// <include file="..\..\Doc\Model\TaskValidationsWithProcedureFlow.Model.tribalLogicDoc.xml" path="doc/SetMessage/member[@name='M:T:System.String']/*" />
        public void SetMessage(string value) => AbstractExpression.SetExpression(this, MessagePropertyDescriptor, value);

        /// <include file="..\..\Doc\Model\TaskValidationsWithProcedureFlow.Model.tribalLogicDoc.xml" path="doc/Expressions/member[@name='P:T']/*" />
        public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> Expressions {
            // Message is the only expression collection this class lists.
            get {
                yield return MessageCollectionMetadata;
            }
        }

        /// <include file="..\..\Doc\Model\TaskValidationsWithProcedureFlow.Model.tribalLogicDoc.xml" path="doc/GetExpression/member[@name='M:T:BridaNia.Model.Implementation.CollectionIndex']/*" />
        public sealed override ServiceStudio.Expressions.AbstractExpression GetExpression(BridaNia.Model.Implementation.CollectionIndex expressionIndex) {
            // Only Message's index is answered from this class. Any other expression index goes to
            // the base, which owns the inherited expressions.
            if (expressionIndex == MessagePropertyDescriptor.CollectionIndex) return Message;
            return base.GetExpression(expressionIndex);
        }

        /// <include file="..\..\Doc\Model\TaskValidationsWithProcedureFlow.Model.tribalLogicDoc.xml" path="doc/AddExpression/member[@name='M:T:ServiceStudio.Expressions.AbstractExpression']/*" />
        protected sealed override void AddExpression(ServiceStudio.Expressions.AbstractExpression child) {
            // For a child bound to the Message descriptor, the slot is first asserted to be empty,
            // then the child is assigned, and only after that is OnAfterChildAdded called. This
            // way the notification sees Message already in place. Children bound to other
            // descriptors go to the base.
            if (child.AssociatedProperty.AsPropertyDescriptor == MessagePropertyDescriptor)
            {
                global::BridaNia.RuntimeCommon.DebugExtensions.MustNotBeSet(Message);
                SetMessage(child, SetReason.PropertyChanged);
                OnAfterChildAdded(child);
            }
            else base.AddExpression(child);
        }

        /// <include file="..\..\Doc\Model\TaskValidationsWithProcedureFlow.Model.tribalLogicDoc.xml" path="doc/RemoveExpression/member[@name='M:T:ServiceStudio.Expressions.AbstractExpression']/*" />
        protected sealed override void RemoveExpression(ServiceStudio.Expressions.AbstractExpression child) {
            // Removal asserts that Message is set and then clears it with the PropertyChanged
            // reason. The cast gives the null the type AbstractExpression so the expression
            // overload of SetMessage is the one bound. Unlike AddExpression, this override makes
            // no follow-up notification call.
            if (child.AssociatedProperty.AsPropertyDescriptor == MessagePropertyDescriptor)
            {
                global::BridaNia.RuntimeCommon.DebugExtensions.MustBeSet(Message);
                SetMessage((ServiceStudio.Expressions.AbstractExpression)(object)null, SetReason.PropertyChanged);
            }
            else base.RemoveExpression(child);
        }

        /// <include file="..\..\Doc\Model\TaskValidationsWithProcedureFlow.Model.tribalLogicDoc.xml" path="doc/GetExpressionCollectionId/member[@name='M:T:ServiceStudio.Expressions.AbstractExpression']/*" />
        protected sealed override CollectionMetadata GetExpressionCollectionId(ServiceStudio.Expressions.AbstractExpression child) {
            // An expression child bound to the Message descriptor belongs to
            // MessageCollectionMetadata. Any other child's collection is resolved by the base.
            if (child.AssociatedProperty.AsPropertyDescriptor == MessagePropertyDescriptor) return MessageCollectionMetadata;
            return base.GetExpressionCollectionId(child);
        }

        /// <include file="..\..\Doc\Model\TaskValidationsWithProcedureFlow.Model.tribalLogicDoc.xml" path="doc/GetRequiredExpressionTypes/member[@name='M:T:ServiceStudio.Model.PropertyDescriptors.IExpressionPropertyDescriptor']/*" />
        public sealed override ServiceStudio.Expressions.RequiredTypes GetRequiredExpressionTypes(ServiceStudio.Model.PropertyDescriptors.IExpressionPropertyDescriptor exprProperty) =>
          exprProperty.AsPropertyDescriptor != MessagePropertyDescriptor ? base.GetRequiredExpressionTypes(exprProperty) : new ServiceStudio.Expressions.RequiredTypes(OwnerESpace, BridaNia.RuntimeCommon.TypeKind.Text);
        /// <include file="..\..\Doc\Model\TaskValidationsWithProcedureFlow.Model.tribalLogicDoc.xml" path="doc/ValidateMandatoryOfExpression/member[@name='M:T:ServiceStudio.Model.PropertyDescriptors.IExpressionPropertyDescriptor']/*" />
        public sealed override void ValidateMandatoryOfExpression(ServiceStudio.Model.PropertyDescriptors.IExpressionPropertyDescriptor exprProperty, System.Action<ServiceStudio.Verify.VerifyMessage> addMessage) {
            // Mandatory checks for Message are handed to its descriptor, which reports problems
            // through addMessage. Other expression properties are validated by the base.
            if (exprProperty.AsPropertyDescriptor == MessagePropertyDescriptor) MessagePropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
            else base.ValidateMandatoryOfExpression(exprProperty, addMessage);
        }
        #endregion

        #region Scope expressions, attributes and child kinds.

        /// <include file="..\..\Doc\ScopeExpressions.tribalLogicDoc.xml" path="doc/OwnScopeEntries/member[@name='M:T']/*" />
        public sealed override ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context) => new TaskValidationsScopeEntry(parent, context, this);


        /// <include file="..\..\Doc\TaskValidationsWithProcedureFlow.Model.tribalLogicDoc.xml" path="doc/CreateTopLevelScopeEntriesCache/member[@name='M:T']/*" />
        protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache() => new TaskValidationsScopeCache(this);


        #endregion

    }

}
}
