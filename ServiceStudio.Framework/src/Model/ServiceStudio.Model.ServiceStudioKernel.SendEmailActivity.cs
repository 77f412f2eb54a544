/*
 * Models a send-email process activity. It keeps a collection of Argument children plus four
 * single-expression slots, From, To, CC and BCC, and presents all of them through the generic
 * collection-index API that the rest of the model uses to walk, load, query and edit children.
 * Each override checks a CollectionIndex, property descriptor or kind against the members it owns
 * and hands anything else to the base class. Changes to Arguments run inside the owner eSpace's
 * scope-cache-aware change wrapper, record undo entries when the collection instance is replaced,
 * and then raise the child and collection notifications. All four address expressions must be of
 * Text type, but only To is checked as mandatory.
 */
namespace ServiceStudio.Model
{
    using ServiceStudio.Common.FeatureManagement;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.DragDrop;
    using ServiceStudio.Expressions;
    using ServiceStudio.Import;
    using ServiceStudio.PluginAPI.DragDrop;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using ServiceStudio.Verify;
    using ServiceStudio.WeakReferences;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ServiceStudio.Commands;
    using ServiceStudio.Expressions;
    using ServiceStudio.Import;
    using ServiceStudio.Model;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.Serialization;
    using ServiceStudio.ServerCommunications;
    using ServiceStudio.Telemetry;
    using ServiceStudio.Undo;
    using ServiceStudio.Verify;
    using ServiceStudio.WeakReferences;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using ServiceStudio.Commands;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using ServiceStudio.Verify;
    using ServiceStudio.WeakReferences;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using ServiceStudio.Expressions;
    using ServiceStudio.Import;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.PluginAPI.DragDrop;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using ServiceStudio.Verify;
    using ServiceStudio.WeakReferences;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ServiceStudio.Commands;
    using ServiceStudio.Model;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using ServiceStudio.Verify;
    using ServiceStudio.WeakReferences;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using ServiceStudio.Commands;
    using ServiceStudio.Import;
    using ServiceStudio.Model;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.PluginAPI.Commands;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using ServiceStudio.Verify;
    using ServiceStudio.WeakReferences;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.PluginAPI.Commands;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using ServiceStudio.Verify;
    using ServiceStudio.WeakReferences;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using ServiceStudio.Model;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using ServiceStudio.Verify;
    using ServiceStudio.WeakReferences;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using ServiceStudio.Expressions;
    using ServiceStudio.Import;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.PluginAPI.DragDrop;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using ServiceStudio.Verify;
    using ServiceStudio.WeakReferences;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ServiceStudio.Model;
    using ServiceStudio.Model.PropertyDescriptors;
    using BridaNia.Model.Processes.Nodes;
    using BridaNia.RuntimeCommon;
    using BridaNia.Model.Implementation;
    using BridaNia.Model.Concurrency;
    using BridaNia.Model.Implementation.Keys;
    using System.Collections.Generic;
    using System;
    using BridaNia.Model;
    public static partial class ProcessNodes
    {
        /// <summary>
        /// Send E-mail
        /// </summary>
        /// <remarks>
        /// This AST node specifies the properties that shape the e-mail to be sent.
        /// </remarks>
        public sealed partial class SendEmailActivity : AbstractNamedProcessActivity, ISendEmailNode, global::ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.Argument>
        {
            /// <summary>
            /// Arguments is the live child collection. Load and reset paths write the backing field
            /// directly, while AddChild reassigns it through the private setter so that replacing
            /// the collection is recorded for undo.
            /// </summary>
            public ISSCollection<global::ServiceStudio.Model.Argument> Arguments
            {
                get
                {
                    return _arguments;
                }

                private set
                {
                    // This is a reference comparison, so assigning the same collection instance
                    // records nothing. Only a real replacement produces an undo entry.
                    if (_arguments != value)
                    {
                        // The undo change is created before the field is assigned, while the
                        // getter delegate still yields the old collection. Moving the assignment
                        // above this call would change what the undo entry sees.
                        Undo.Operations.CreateChangeField<SendEmailActivity, ISSCollection<global::ServiceStudio.Model.Argument>>(this, _argumentsGetter, _argumentsSetter);
                        _arguments = value;
                    }
                }
            }
            /// <summary>
            /// This order is what callers get when they walk every child collection: text
            /// resources, arguments, metadata and links first, then the four address expression
            /// slots in the same From, To, CC, BCC order that Expressions reports.
            /// </summary>
            public sealed override global::System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    yield return ArgumentsCollectionMetadata;
                    yield return AbstractProcessActivity.MetadataCollectionMetadata;
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield return FromCollectionMetadata;
                    yield return ToCollectionMetadata;
                    yield return CCCollectionMetadata;
                    yield return BCCCollectionMetadata;
                }
            }

            /// <summary>
            /// Arguments accepts only the exact Argument kind, compared by instance. The four
            /// expression slots accept any kind derived from AbstractExpressionKind. In both cases
            /// the kind must also pass IsAllowedIn for this node, and every other index is decided
            /// by the base class.
            /// </summary>
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                if (collectionIndex == CollectionIndex.Arguments)
                {
                    return (childKind == AbstractObjectKind<Argument.Kind>.Instance && childKind.IsAllowedIn(this));
                }

                if (collectionIndex == FromPropertyDescriptor.CollectionIndex)
                {
                    return (childKind is AbstractExpressionKind && childKind.IsAllowedIn(this));
                }

                if (collectionIndex == ToPropertyDescriptor.CollectionIndex)
                {
                    return (childKind is AbstractExpressionKind && childKind.IsAllowedIn(this));
                }

                if (collectionIndex == CCPropertyDescriptor.CollectionIndex)
                {
                    return (childKind is AbstractExpressionKind && childKind.IsAllowedIn(this));
                }

                if (collectionIndex == BCCPropertyDescriptor.CollectionIndex)
                {
                    return (childKind is AbstractExpressionKind && childKind.IsAllowedIn(this));
                }

                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }

            /// <summary>
            /// Arguments returns the backing collection itself, so callers see later edits. Each
            /// expression slot holds a single value, which is wrapped with ToSSSequence to fit the
            /// collection interface. skipUnloadedObjects reaches only the base call.
            /// </summary>
            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                if (collectionIndex == CollectionIndex.Arguments)
                {
                    return _arguments;
                }

                if (collectionIndex == FromPropertyDescriptor.CollectionIndex)
                {
                    return From.ToSSSequence();
                }

                if (collectionIndex == ToPropertyDescriptor.CollectionIndex)
                {
                    return To.ToSSSequence();
                }

                if (collectionIndex == CCPropertyDescriptor.CollectionIndex)
                {
                    return CC.ToSSSequence();
                }

                if (collectionIndex == BCCPropertyDescriptor.CollectionIndex)
                {
                    return BCC.ToSSSequence();
                }

                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }

            /// <summary>
            /// Arguments is prepared for loading here. Other indices go to the base class.
            /// </summary>
            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
            {
                if (collectionIndex == CollectionIndex.Arguments)
                {
                    //Initial conditions
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        this._arguments.IsReadOnly.MustBeTrue();
                    }
                    else
                    {
                        (this._arguments.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex)).MustBeTrue();
                    }

                    //Apply changes
                    if (_arguments.IsEmpty())
                    {
                        _arguments = Collections.CreateSSCollection<global::ServiceStudio.Model.Argument>(this, ArgumentsCollectionMetadata, capacity);
                    }
                    else
                    {
                        // A non-empty collection at load time may hold only arguments that come
                        // from the system structure. These are carried over into the new
                        // collection.
                        _arguments.All(x => x.FromSystemStructure).MustBeTrue();
                        var tmp = _arguments;
                        // The capacity covers both the kept and the incoming items. For example,
                        // with 2 system arguments already present and capacity 5, a collection of
                        // capacity 7 is created and the 2 are copied in first, leaving room for
                        // the 5 loaded ones.
                        _arguments = Collections.CreateSSCollection<global::ServiceStudio.Model.Argument>(this, ArgumentsCollectionMetadata, capacity + tmp.Count);
                        _arguments.AddAll(tmp);
                    }
                }
                else
                    base.InitializeCollectionDuringLoad(collectionIndex, capacity);
            }

            /// <summary>
            /// For the expression slots, "empty" means the single expression is null. For Arguments
            /// it means the collection has no items.
            /// </summary>
            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
            {
                if (collectionIndex.Equals(CollectionIndex.Arguments))
                {
                    return _arguments.IsEmpty();
                }

                if (collectionIndex.Equals(FromPropertyDescriptor.CollectionIndex))
                {
                    return From == null;
                }

                if (collectionIndex.Equals(ToPropertyDescriptor.CollectionIndex))
                {
                    return To == null;
                }

                if (collectionIndex.Equals(CCPropertyDescriptor.CollectionIndex))
                {
                    return CC == null;
                }

                if (collectionIndex.Equals(BCCPropertyDescriptor.CollectionIndex))
                {
                    return BCC == null;
                }

                return base.ChildCollectionIsEmpty(collectionIndex);
            }


            #region IParent<Argument> Members
            /// <summary>
            /// Collections.Initialize is given the current Arguments and its result is assigned
            /// back through the property. If a different collection instance comes back, the setter
            /// records the swap for undo before the child is added.
            /// </summary>
            void global::ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.Argument>.AddChild(global::ServiceStudio.Model.Argument child, bool isLazyLoading)
            {
                // isLazyLoading is passed through to the eSpace wrapper, so lazy loads and user
                // edits share this path. The collection is changed inside the wrapper, and
                // notifications are raised only after it returns.
                OwnerESpace.DoModelChangeAffectingScopeCaches(
                    isLazyLoading,
                    delegate
                    {
                        this.Arguments = Collections.Initialize<global::ServiceStudio.Model.Argument>(this.Arguments, this, ArgumentsCollectionMetadata);
                        // AndCheckResult asserts that Add succeeded. A failed add is not silently
                        // ignored.
                        this.Arguments.Add(child).AndCheckResult();
                    }
                );

                // After an add, the child-added hook runs before the collection update
                // notification. RemoveChild raises the two in the opposite order.
                OnAfterChildAdded(child);
                OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildCreated);
            }

            void global::ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.Argument>.RemoveChild(global::ServiceStudio.Model.Argument child)
            {
                // The index handed to OnAfterChildRemoved stays -1, because the removal below does
                // not look up the child's position.
                int indexInProperChildCollection = -1;
                OwnerESpace.DoModelChangeAffectingScopeCaches(
                    false,
                    delegate
                    {
                        // Removal runs with lazy loading set to false, and AndCheckResult asserts
                        // that the child was actually present.
                        this.Arguments.Remove(child).AndCheckResult();
                    }
                );

                OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInProperChildCollection);
            }

            /// <summary>
            /// The original change metadata, its owner and the ignoreChangeTracking flag are
            /// forwarded unchanged, so the collection update reflects the change that started in
            /// the child.
            /// </summary>
            void global::ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.Argument>.OnChildUpdate(global::ServiceStudio.Model.Argument child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }
            #endregion

            #region IParent<Argument> Members
            /// <summary>
            /// Every Argument child belongs to the same collection, so the child itself is not
            /// inspected.
            /// </summary>
            CollectionMetadata global::ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.Argument>.GetChildCollectionMetadata(global::ServiceStudio.Model.Argument child)
            {
                return ArgumentsCollectionMetadata;
            }
            #endregion

            #region IParent<Argument> Members
            /// <summary>
            /// The same reasoning applies here: every Argument child belongs to the same
            /// collection, so the live Arguments collection is returned whatever the child.
            /// </summary>
            ISSCollection<global::ServiceStudio.Model.Argument> global::ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.Argument>.GetChildCollection(global::ServiceStudio.Model.Argument child)
            {
                return Arguments;
            }
            #endregion

            /// <summary>
            /// Only the Argument kind is mapped here. Expression kinds and all others are resolved
            /// by the base class.
            /// </summary>
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                if (kind == AbstractObjectKind<Argument.Kind>.Instance)
                {
                    return ArgumentsCollectionMetadata;
                }

                return base.GetChildCollectionMetadataForKind(kind);
            }

            /// <summary>
            /// This string form differs from the SetFrom(child, SetReason) overload used by
            /// AddExpression. It passes the text and the From descriptor to the shared
            /// AbstractExpression.SetExpression helper.
            /// </summary>
            public void SetFrom(string value)
            {
                ServiceStudio.Expressions.AbstractExpression.SetExpression(this, FromPropertyDescriptor, value);
            }

            /// <summary>
            /// This is the To counterpart of SetFrom(string). It routes the text through the shared
            /// helper with the To descriptor.
            /// </summary>
            public void SetTo(string value)
            {
                ServiceStudio.Expressions.AbstractExpression.SetExpression(this, ToPropertyDescriptor, value);
            }

            /// <summary>
            /// This is the CC counterpart of SetFrom(string). It routes the text through the shared
            /// helper with the CC descriptor.
            /// </summary>
            public void SetCC(string value)
            {
                ServiceStudio.Expressions.AbstractExpression.SetExpression(this, CCPropertyDescriptor, value);
            }

            /// <summary>
            /// This is the BCC counterpart of SetFrom(string). It routes the text through the
            /// shared helper with the BCC descriptor.
            /// </summary>
            public void SetBCC(string value)
            {
                ServiceStudio.Expressions.AbstractExpression.SetExpression(this, BCCPropertyDescriptor, value);
            }

            /// <summary>
            /// Returns the metadata of expressions collections
            /// </summary>
            public sealed override global::System.Collections.Generic.IEnumerable<ServiceStudio.Model.CollectionMetadata> Expressions
            {
                get
                {
                        // The order matches the tail of ChildCollections and the branch order used
                        // by the expression lookups below.
                        yield return FromCollectionMetadata;
                        yield return ToCollectionMetadata;
                        yield return CCCollectionMetadata;
                        yield return BCCCollectionMetadata;
                }
            }

            /// <summary>
            /// Gets an expression
            /// </summary>
            /// <param name="expressionIndex">the collection index that identifies the child</param>
            /// <returns>the expression</returns>
            public sealed override ServiceStudio.Expressions.AbstractExpression GetExpression(BridaNia.Model.Implementation.CollectionIndex expressionIndex)
            {
                // Each slot returns its current value, which can be null when the expression is
                // not set. Indices not owned here go to the base class.
                if (expressionIndex == FromPropertyDescriptor.CollectionIndex)
                {
                    return From;
                }

                if (expressionIndex == ToPropertyDescriptor.CollectionIndex)
                {
                    return To;
                }

                if (expressionIndex == CCPropertyDescriptor.CollectionIndex)
                {
                    return CC;
                }

                if (expressionIndex == BCCPropertyDescriptor.CollectionIndex)
                {
                    return BCC;
                }

                return base.GetExpression(expressionIndex);
            }


            /// <summary>
            /// Add an expression
            /// </summary>
            /// <param name="child">the expression</param>
            protected sealed override void AddExpression(ServiceStudio.Expressions.AbstractExpression child)
            {
                // The target slot is chosen by the child's associated property descriptor, not by
                // any index passed in.
                PropertyDescriptors.PropertyDescriptor prop = child.AssociatedProperty.AsPropertyDescriptor;
                if (prop == FromPropertyDescriptor)
                {
                    // MustNotBeSet asserts that the slot is empty. Adding to an occupied slot
                    // fails the assertion instead of replacing the existing expression.
                    this.From.MustNotBeSet();
                    // The slot is set with SetReason.PropertyChanged, and OnAfterChildAdded is
                    // raised only for the slot that matched.
                    this.SetFrom(child, SetReason.PropertyChanged);
                    OnAfterChildAdded(child);
                    return;
                }

                if (prop == ToPropertyDescriptor)
                {
                    this.To.MustNotBeSet();
                    this.SetTo(child, SetReason.PropertyChanged);
                    OnAfterChildAdded(child);
                    return;
                }

                if (prop == CCPropertyDescriptor)
                {
                    this.CC.MustNotBeSet();
                    this.SetCC(child, SetReason.PropertyChanged);
                    OnAfterChildAdded(child);
                    return;
                }

                if (prop == BCCPropertyDescriptor)
                {
                    this.BCC.MustNotBeSet();
                    this.SetBCC(child, SetReason.PropertyChanged);
                    OnAfterChildAdded(child);
                    return;
                }

                base.AddExpression(child);
            }


            /// <summary>
            /// Remove an expression
            /// </summary>
            /// <param name="child">the expression</param>
            protected sealed override void RemoveExpression(ServiceStudio.Expressions.AbstractExpression child)
            {
                // As in AddExpression, the slot to clear is chosen from the child's associated
                // property descriptor.
                PropertyDescriptors.PropertyDescriptor prop = child.AssociatedProperty.AsPropertyDescriptor;
                if (prop == FromPropertyDescriptor)
                {
                    // MustBeSet asserts that the slot currently holds an expression, and the slot
                    // is then cleared to null. Unlike AddExpression, this method raises no
                    // child-removed hook itself.
                    this.From.MustBeSet();
                    this.SetFrom(null, SetReason.PropertyChanged);
                    return;
                }

                if (prop == ToPropertyDescriptor)
                {
                    this.To.MustBeSet();
                    this.SetTo(null, SetReason.PropertyChanged);
                    return;
                }

                if (prop == CCPropertyDescriptor)
                {
                    this.CC.MustBeSet();
                    this.SetCC(null, SetReason.PropertyChanged);
                    return;
                }

                if (prop == BCCPropertyDescriptor)
                {
                    this.BCC.MustBeSet();
                    this.SetBCC(null, SetReason.PropertyChanged);
                    return;
                }

                base.RemoveExpression(child);
            }


            protected sealed override CollectionMetadata GetExpressionCollectionId(ServiceStudio.Expressions.AbstractExpression child)
            {
                // The mapping here must agree with the Expressions list and ChildCollections,
                // because it tells callers which collection metadata an expression child lives
                // under.
                PropertyDescriptors.PropertyDescriptor prop = child.AssociatedProperty.AsPropertyDescriptor;
                if (prop == FromPropertyDescriptor)
                {
                    return FromCollectionMetadata;
                }

                if (prop == ToPropertyDescriptor)
                {
                    return ToCollectionMetadata;
                }

                if (prop == CCPropertyDescriptor)
                {
                    return CCCollectionMetadata;
                }

                if (prop == BCCPropertyDescriptor)
                {
                    return BCCCollectionMetadata;
                }

                return base.GetExpressionCollectionId(child);
            }

            /// <summary>
            /// Gets the required expression types of this property.
            /// </summary>
            /// <param name="exprProperty">The expression property.</param>
            /// <returns>The required expression types.</returns>
            public sealed override RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty)
            {
                // Each of the four address slots requires a Text result, scoped to the owner
                // eSpace. Any other expression property uses the base class rules.
                PropertyDescriptors.PropertyDescriptor prop = exprProperty.AsPropertyDescriptor;
                RequiredTypes retVal;
                if (prop == FromPropertyDescriptor)
                {
                    retVal = new RequiredTypes(OwnerESpace, TypeKind.Text);
                }
                else if (prop == ToPropertyDescriptor)
                {
                    retVal = new RequiredTypes(OwnerESpace, TypeKind.Text);
                }
                else if (prop == CCPropertyDescriptor)
                {
                    retVal = new RequiredTypes(OwnerESpace, TypeKind.Text);
                }
                else if (prop == BCCPropertyDescriptor)
                {
                    retVal = new RequiredTypes(OwnerESpace, TypeKind.Text);
                }
                else
                    retVal = base.GetRequiredExpressionTypes(exprProperty);
                return retVal;
            }

            public sealed override void ValidateMandatoryOfExpression(IExpressionPropertyDescriptor exprProperty, Action<VerifyMessage> addMessage)
            {
                PropertyDescriptors.PropertyDescriptor prop = exprProperty.AsPropertyDescriptor;
                // Only To is enforced as mandatory here, through its descriptor's own verification
                // messages. From, CC and BCC fall through to the base check.
                if (prop == ToPropertyDescriptor)
                {
                    ToPropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
                    return;
                }

                base.ValidateMandatoryOfExpression(exprProperty, addMessage);
            }

            #region StoreContentDefaultValue
            /// <summary>
            /// Content is stored by default
            /// </summary>
            public bool StoreContentDefaultValue
            {
            // This value is a constant true and does not depend on any state of the node.
            get
                {
                return true;
            }
            }
            #endregion
          }
    }
}
