/*
 * Adapts an execute-action flow node to the public server action node interface by mapping the
 * interface members onto the node's own properties, links and collections. The node adds two
 * fields of its own: an animation effect and an optional server request timeout. Both setters
 * follow the same path: compare, take the write lock, record an undo entry holding the old value,
 * store the new value, then raise a property update. The property list and the lookup by name add
 * these two descriptors to the base ones, and validation adds a lower bound check on the timeout.
 * The visitor hooks dispatch to the ExecuteAction overloads, and the collection query names the
 * child collections that may hold objects of a requested type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WeakReferences=ServiceStudio.WeakReferences;
using Serialization=ServiceStudio.Serialization;
using Model=ServiceStudio.Model;
using RuntimeCommon=BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;
using System.Diagnostics;
using ServiceStudio.Model.Interfaces;
using BridaNia.RuntimeCommon;
using ServiceStudio.Verify;
using ServiceStudio.Model.API.V1;

namespace ServiceStudio.Model
{
public static partial class Nodes
{
    public sealed partial class ExecuteAction : AbstractExecuteAction,
        BridaNia.Model.Logic.Nodes.IExecuteServerActionNode,
        IObjectWithWritableName,
        IObjectWithCalculatedName
    {
        /// <summary>
        /// Backing field for AnimationEffect; the public setter goes through SetAnimationEffect, so
        /// a change gets an undo entry and an update event.
        /// </summary>
        private BridaNia.Model.Implementation.Enumerations.ExecuteActionAnimationEffectType _animationEffect;
        /// <summary>
        /// Backing field for Timeout. Assignment does not check its range; the lower bound is
        /// checked only in ValidateProperties.
        /// </summary>
        private int? _timeout;
        /// <summary>
        /// Cache for the Properties getter: null until the first read, then the combined array of
        /// base and own descriptors.
        /// </summary>
        private IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
        #region IFlowNode and it's interfaces

        /// <summary>
        /// A new wrapper is built on each read. The lambda reads Metadata when the wrapper is used,
        /// and the second lambda passes each item through unchanged.
        /// </summary>
        BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.IFlowNode.Metadata { get { return new Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c); } }

        /// <summary>
        /// Returns an empty sequence rather than null when the node has no text resources object.
        /// </summary>
        System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.IFlowNode.TextResources { get { return TextResources?.Resources ?? System.Linq.Enumerable.Empty<BridaNia.Model.ITextResource>(); } }

        T BridaNia.Model.IFlowNode.CreateMetadata<T>(string name, string managedBy)
        {
            return Model.API.ModelFactory.Create<T>(this, null, name, managedBy);
        }

        void BridaNia.Model.IFlowNode.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
        {
            // Converts the API culture value to a CultureInfo before calling the node's own
            // translation method.
            CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value);
        }

        void BridaNia.Model.IFlowNode.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
        {
            CreateOrUpdateTranslationBehavior(id, behavior);
        }

        #endregion

        #region IActionNode

        /// <summary>
        /// Outgoing links filtered to those that expose the API connector type; links of other
        /// kinds are skipped.
        /// </summary>
        System.Collections.Generic.IEnumerable<BridaNia.Model.Logic.IActionConnector> BridaNia.Model.Logic.Nodes.IActionNode.Connectors { get { return Links.OfV1Type<BridaNia.Model.Logic.IActionConnector>(); } }
        /// <summary>
        /// Same filter applied to the incoming links.
        /// </summary>
        System.Collections.Generic.IEnumerable<BridaNia.Model.Logic.IActionConnector> BridaNia.Model.Logic.Nodes.IActionNode.IncomingConnectors { get { return InLinks.OfV1Type<BridaNia.Model.Logic.IActionConnector>(); } }

        #endregion

        #region IServerActionNode

        /// <summary>
        /// The interface setter casts the value to IExecuteActionTarget by name; values of other
        /// types go through TryCast.
        /// </summary>
        BridaNia.Model.Logic.IActionSignature BridaNia.Model.Logic.Nodes.IExecuteServerActionNode.Action { get { return (BridaNia.Model.Logic.IActionSignature)Action; } set { Action = this.TryCast<Model.Interfaces.IExecuteActionTarget>(value, "Action"); } }
        /// <summary>
        /// Both directions use a plain cast between the two enumerations, so their numeric values
        /// must correspond; no range check is made.
        /// </summary>
        BridaNia.Model.Enumerations.ExecuteActionAnimationEffectType BridaNia.Model.Logic.Nodes.IExecuteServerActionNode.AnimationEffect { get { return (BridaNia.Model.Enumerations.ExecuteActionAnimationEffectType)AnimationEffect; } set { AnimationEffect = (BridaNia.Model.Implementation.Enumerations.ExecuteActionAnimationEffectType)value; } }
        /// <summary>
        /// Writes go through SetName instead of assigning the name directly.
        /// </summary>
        string BridaNia.Model.Logic.Nodes.IExecuteServerActionNode.Name { get { return Name; } set { SetName(value); } }

        /// <summary>
        /// The server request timeout is exposed as Timeout. A null value means no timeout is set
        /// on this node.
        /// </summary>
        int? BridaNia.Model.Logic.Nodes.IExecuteServerActionNode.ServerRequestTimeout { get { return Timeout; } set { Timeout = value; } }

        /// <summary>
        /// Setting a target creates a Sequence link to the given node when none exists. The value
        /// is cast to AbstractNode without a check.
        /// </summary>
        BridaNia.Model.Logic.Nodes.IActionNode BridaNia.Model.Logic.Nodes.IExecuteServerActionNode.Target { get { return (BridaNia.Model.Logic.Nodes.IActionNode)GetTarget<Model.Links.Sequence>(); } set { SetTarget<Model.Links.Sequence>(value, () => new Model.Links.Sequence(this, (AbstractNode)value)); } }

        /// <summary>
        /// Exposes only the arguments that implement IArgument; any others are filtered out.
        /// </summary>
        IEnumerable<BridaNia.Model.IArgument> BridaNia.Model.Logic.Nodes.IExecuteServerActionNode.Arguments { get { return Arguments.OfType<BridaNia.Model.IArgument>(); } }
        #endregion

        public sealed override AbstractExecuteActionKind AbstractExecuteActionKind
        {
            // Returns the shared kind instance, so every ExecuteAction reports the same kind
            // object.
            get { return AbstractExecuteActionKind<Kind>.Instance; }
        }

        #region AnimationEffect
        public BridaNia.Model.Implementation.Enumerations.ExecuteActionAnimationEffectType AnimationEffect
        {
            get { return _animationEffect; }
            // Property writes pass PropertyChanged as the reason.
            set { this.SetAnimationEffect(value, SetReason.PropertyChanged); }
        }


        private void SetAnimationEffect(BridaNia.Model.Implementation.Enumerations.ExecuteActionAnimationEffectType value, SetReason reason)
        {
            // Equal values return early, so they create no undo entry and raise no update event.
            if (_animationEffect != value)
            {
                // The lock is taken only after the equality check, so an unchanged value never
                // takes the lock.
                EnterWriteLock();
                try
                {
                    // The undo entry is recorded before the field changes, so it captures the old
                    // value. This happens under the write lock, which is released even if the
                    // event handler throws.
                    Undo.Operations.CreateChangeField<ExecuteAction, BridaNia.Model.Implementation.Enumerations.ExecuteActionAnimationEffectType>
                        (this, _animationEffectGetter, _animationEffectSetter, AnimationEffectPropertyDescriptor.PropertyCSharpType);
                    _animationEffect = value;
                    // Raised after the field is stored, so listeners that read AnimationEffect see
                    // the new value.
                    this.OnPropertyUpdate(AnimationEffectPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        #endregion

        #region Timeout
        public int? Timeout
        {
            get { return _timeout; }
            set { this.SetTimeout(value, SetReason.PropertyChanged); }
        }
        
        /// <summary>
        /// Null and equal values follow the same rule as SetAnimationEffect. A change from 5 to
        /// null still records undo and raises the event.
        /// </summary>
        private void SetTimeout(int? value, SetReason reason)
        {
            // Nullable comparison: null against null counts as equal and returns early, while null
            // against any number counts as a change.
            if (_timeout != value)
            {
                EnterWriteLock();
                try
                {
                    Undo.Operations.CreateChangeField<ExecuteAction, int?>
                        (this, _timeoutGetter, _timeoutSetter, TimeoutPropertyDescriptor.PropertyCSharpType);
                    _timeout = value;
                    // Raised after the store, as in SetAnimationEffect.
                    this.OnPropertyUpdate(TimeoutPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        #endregion

        #region IObjectWithVisit Members

        [DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor)
        {
            // Double dispatch: the Visit overload for ExecuteAction is chosen from the static type
            // of this.
            visitor.Visit(this);
        }

        [DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            // Calls the ExecuteAction overload of OnEnter and hands its result back to the base
            // traversal.
            return visitor.OnEnter(this);
        }

        [DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            // Calls the ExecuteAction overload of OnExit.
            visitor.OnExit(this);
        }
        #endregion
        #region Properties

        public override IEnumerable<Model.PropertyDescriptors.PropertyDescriptor> Properties
        {
            get
            {
                // The property array is built on first use and cached. Base descriptors come
                // first, then the animation effect and then the timeout.
                if (properties == null)
                {
                    // ToArray stores the combined list, so later reads do not enumerate
                    // base.Properties again.
                    properties = base.Properties.Concat(
                            AnimationEffectPropertyDescriptor,
                            TimeoutPropertyDescriptor
                        ).ToArray();
                }
                return properties;
            }
        }

        /// <summary>
        /// Lookup is by exact, case-sensitive name. Names not matched here fall through to the base
        /// lookup.
        /// </summary>
        public override Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
        {
            // Compares the name against the animation effect first and then against the timeout,
            // using ordinal string equality.
            if (name == AnimationEffectPropertyDescriptor.Name)
            {
                return AnimationEffectPropertyDescriptor;
            }

            if (name == TimeoutPropertyDescriptor.Name)
            {
                return TimeoutPropertyDescriptor;
            }

            // Any other name, including one that only differs in case, is resolved by the base
            // lookup.
            return base.GetPropertyByName(name);
        }
        #endregion
        #region Validate

        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            // Base validation runs first, so its messages come before the timeout check's message.
            // For example, a timeout of -1 is reported, but 0 is not.
            base.ValidateProperties(addMessage);
            // The timeout must not be below 0, so 0 is accepted. A null timeout has no value to
            // check.
            TimeoutPropertyDescriptor.ValidateMinValue(this, 0, addMessage);
        }

        #endregion
        #region ContainsChildrenOf

        /// <summary>
        /// Because this is an iterator, none of the type checks below run until the caller
        /// enumerates the result.
        /// </summary>
        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            // Each branch compares the exact type, so a type derived from Argument does not match
            // this branch. The first branch that matches yields its collections and stops.
            if (typeof(Type) == typeof(Argument))
            {
                yield return ArgumentsCollectionMetadata;
                yield break;
            }
            // Intermediate objects may sit in the arguments, metadata or links collections; they
            // are yielded in that order.
            if (typeof(Type) == typeof(Interfaces.IIntermediateObject))
            {
                yield return ArgumentsCollectionMetadata;
                yield return MetadataCollectionMetadata;
                yield return LinksCollectionMetadata;
                yield break;
            }
            // Yields links before arguments, so callers that depend on order see links first.
            if (typeof(Type) == typeof(Interfaces.IObjectWithMetadata))
            {
                yield return LinksCollectionMetadata;
                yield return ArgumentsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IObjectWithPropertiesReferedByName))
            {
                yield return ArgumentsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IObjectWithTypeConversions))
            {
                yield return ArgumentsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IReferenceableElement))
            {
                yield return ArgumentsCollectionMetadata;
                yield break;
            }
            // An unmatched type yields nothing; it is only passed to the base check, and that
            // check runs when enumeration reaches this point.
            AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }
        #endregion
    }
}
}
