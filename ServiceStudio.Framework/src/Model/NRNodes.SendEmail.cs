/*
 * Email-sending node with five expression slots: From, To, CC, BCC and Attachments. Adding,
 * removing, looking up and classifying child expressions all match the child's associated property
 * descriptor (or collection index) against each slot's descriptor, and fall back to the base node
 * for anything else. Required types are chosen in two steps: a generic type kind per slot, then an
 * optional narrowing of Attachments to a list of the Attachment structure. Mandatory validation
 * gives To its own check and leaves the other slots to the base node.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.MetaModel;
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.UserSettings;
using ServiceStudio.CrashAPI;
using ServiceStudio.CopyPaste;
using ServiceStudio.Serialization;
using ServiceStudio.Commands;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.Import;
using ServiceStudio.WeakReferences;
using ServiceStudio.DragDrop;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Model;
using ServiceStudio.Telemetry;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using DebugExtensions = BridaNia.RuntimeCommon.DebugExtensions;

namespace ServiceStudio.Model
{
    public static partial class NRNodes
    {
        public sealed partial class SendEmail : AbstractNode
        {
            /// <summary>
            /// Backing field returned by the Attachments getter; RemoveExpression clears this slot
            /// by passing null to the two-argument SetAttachments.
            /// </summary>
            private AbstractExpression _attachments;
            public AbstractExpression CC
            {
                get
                {
                    return _cc;
                }
            }

            /// <summary>
            /// Passes raw text and the CC descriptor to AbstractExpression.SetExpression, which
            /// decides how the slot is filled; AddExpression instead uses the overload that takes
            /// an already-built child and a SetReason.
            /// </summary>
            public void SetCC(string value)
            {
                AbstractExpression.SetExpression(this, CCPropertyDescriptor, value);
            }

            public AbstractExpression BCC
            {
                get
                {
                    return _bcc;
                }
            }

            public void SetBCC(string value)
            {
                AbstractExpression.SetExpression(this, BCCPropertyDescriptor, value);
            }

            public AbstractExpression Attachments
            {
                get
                {
                    return _attachments;
                }
            }

            public void SetAttachments(string value)
            {
                AbstractExpression.SetExpression(this, AttachmentsPropertyDescriptor, value);
            }

            /// <summary>
            /// Yields the five slot collections in a fixed order (From, To, CC, BCC, Attachments),
            /// so consumers that walk this sequence see the slots in that order.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> Expressions
            {
                get
                {
                    yield return FromCollectionMetadata;
                    yield return ToCollectionMetadata;
                    yield return CCCollectionMetadata;
                    yield return BCCCollectionMetadata;
                    yield return AttachmentsCollectionMetadata;
                }
            }

            /// <summary>
            /// Compares the index with each descriptor's CollectionIndex in turn; any index that
            /// matches none of the five goes to the base node, so slots declared above this class
            /// still resolve.
            /// </summary>
            public sealed override AbstractExpression GetExpression(CollectionIndex expressionIndex)
            {
                if (expressionIndex == FromPropertyDescriptor.CollectionIndex) { return From; }
                if (expressionIndex == ToPropertyDescriptor.CollectionIndex) { return To; }
                if (expressionIndex == CCPropertyDescriptor.CollectionIndex) { return CC; }
                if (expressionIndex == BCCPropertyDescriptor.CollectionIndex) { return BCC; }
                if (expressionIndex == AttachmentsPropertyDescriptor.CollectionIndex) { return Attachments; }

                return base.GetExpression(expressionIndex);
            }

            /// <summary>
            /// The child's AssociatedProperty chooses the slot. MustNotBeSet asserts the slot is
            /// empty first, so adding a second From without removing the first trips that debug
            /// check. OnAfterChildAdded runs only after the slot is assigned, and each early return
            /// keeps base.AddExpression from also handling the child.
            /// </summary>
            protected sealed override void AddExpression(AbstractExpression child)
            {
                PropertyDescriptor parentId = child.AssociatedProperty.AsPropertyDescriptor;
                if (parentId == FromPropertyDescriptor)
                {
                    DebugExtensions.MustNotBeSet(From);
                    SetFrom(child, SetReason.PropertyChanged);
                    OnAfterChildAdded(child);
                    return;
                }
                if (parentId == ToPropertyDescriptor)
                {
                    DebugExtensions.MustNotBeSet(To);
                    SetTo(child, SetReason.PropertyChanged);
                    OnAfterChildAdded(child);
                    return;
                }
                if (parentId == CCPropertyDescriptor)
                {
                    DebugExtensions.MustNotBeSet(CC);
                    SetCC(child, SetReason.PropertyChanged);
                    OnAfterChildAdded(child);
                    return;
                }
                if (parentId == BCCPropertyDescriptor)
                {
                    DebugExtensions.MustNotBeSet(BCC);
                    SetBCC(child, SetReason.PropertyChanged);
                    OnAfterChildAdded(child);
                    return;
                }
                if (parentId == AttachmentsPropertyDescriptor)
                {
                    DebugExtensions.MustNotBeSet(Attachments);
                    SetAttachments(child, SetReason.PropertyChanged);
                    OnAfterChildAdded(child);
                    return;
                }
                base.AddExpression(child);
            }

            /// <summary>
            /// Mirrors AddExpression: MustBeSet asserts the slot is filled, then the slot is
            /// cleared with null. Unlike the add path, no follow-up hook runs after removal.
            /// </summary>
            protected sealed override void RemoveExpression(AbstractExpression child)
            {
                PropertyDescriptor parentId = child.AssociatedProperty.AsPropertyDescriptor;
                if (parentId == FromPropertyDescriptor)
                {
                    DebugExtensions.MustBeSet(From);
                    SetFrom(null, SetReason.PropertyChanged);
                    return;
                }
                if (parentId == ToPropertyDescriptor)
                {
                    DebugExtensions.MustBeSet(To);
                    SetTo(null, SetReason.PropertyChanged);
                    return;
                }
                if (parentId == CCPropertyDescriptor)
                {
                    DebugExtensions.MustBeSet(CC);
                    SetCC(null, SetReason.PropertyChanged);
                    return;
                }
                if (parentId == BCCPropertyDescriptor)
                {
                    DebugExtensions.MustBeSet(BCC);
                    SetBCC(null, SetReason.PropertyChanged);
                    return;
                }
                if (parentId == AttachmentsPropertyDescriptor)
                {
                    DebugExtensions.MustBeSet(Attachments);
                    SetAttachments(null, SetReason.PropertyChanged);
                    return;
                }
                base.RemoveExpression(child);
            }

            /// <summary>
            /// Maps a child to the same collection metadata objects that Expressions yields, using
            /// the child's associated descriptor.
            /// </summary>
            protected sealed override CollectionMetadata GetExpressionCollectionId(AbstractExpression child)
            {
                PropertyDescriptor associatedProperty = child.AssociatedProperty.AsPropertyDescriptor;
                if (associatedProperty == FromPropertyDescriptor) { return FromCollectionMetadata; }
                if (associatedProperty == ToPropertyDescriptor) { return ToCollectionMetadata; }
                if (associatedProperty == CCPropertyDescriptor) { return CCCollectionMetadata; }
                if (associatedProperty == BCCPropertyDescriptor) { return BCCCollectionMetadata; }
                if (associatedProperty == AttachmentsPropertyDescriptor) { return AttachmentsCollectionMetadata; }

                return base.GetExpressionCollectionId(child);
            }

            /// <summary>
            /// Changes result only when three things hold: the descriptor is Attachments, the
            /// ReactiveEmailAttachments feature is usable for the owner eSpace, and a structure
            /// keyed FixedKeys.Attachment exists. When all hold, the requirement becomes a list of
            /// that structure. In every other case, result keeps whatever
            /// GetRequiredExpressionTypes already chose.
            /// </summary>
            private void GetRequiredExpressionTypesOverride(IExpressionPropertyDescriptor exprProperty, ref RequiredTypes result)
            {
                // Attachments property is dependent on Space/App
                if (exprProperty == AttachmentsPropertyDescriptor && ModelFeatures.ModelFeatures.CanBeUsedInServiceStudio(ModelFeatures.ModelFeatures.ReactiveEmailAttachments, OwnerESpace))
                {
                    // SingleOrDefault yields null when no structure has this key and throws if
                    // more than one does.
                    AbstractType attachment = OwnerESpace.StructureTypes.SingleOrDefault(x => x.Key == FixedKeys.Attachment);
                    if (attachment != null) 
                    {
                        result = new RequiredTypes(OwnerESpace.GetListType(attachment)); 
                    } 
                }
            }

            /// <summary>
            /// Example: for To, the result is any Record type of the owner eSpace. For Attachments,
            /// the result starts as any RecordList. With the feature enabled and the Attachment
            /// structure present, it is then narrowed to the list type of Attachment. Descriptors
            /// outside the five slots take the base node's answer.
            /// </summary>
            public sealed override RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty)
            {
                RequiredTypes result;

                PropertyDescriptor id = exprProperty.AsPropertyDescriptor;
                if (id == FromPropertyDescriptor) { result = new RequiredTypes(OwnerESpace, TypeKind.Record); }
                else if (id == ToPropertyDescriptor) { result = new RequiredTypes(OwnerESpace, TypeKind.Record); }
                else if (id == CCPropertyDescriptor) { result = new RequiredTypes(OwnerESpace, TypeKind.Record); }
                else if (id == BCCPropertyDescriptor) { result = new RequiredTypes(OwnerESpace, TypeKind.Record); }
                else if (id == AttachmentsPropertyDescriptor) { result = new RequiredTypes(OwnerESpace, TypeKind.RecordList); }
                else { result = base.GetRequiredExpressionTypes(exprProperty); }

                // Must run after the generic choice above, because the override only replaces
                // result and never builds one from scratch.
                GetRequiredExpressionTypesOverride(exprProperty, ref result);

                return result;
            }

            /// <summary>
            /// Only To gets the descriptor's own mandatory messages. From, CC, BCC and Attachments
            /// fall through to the base validation.
            /// </summary>
            public sealed override void ValidateMandatoryOfExpression(IExpressionPropertyDescriptor exprProperty, Action<VerifyMessage> addMessage)
            {
                if (exprProperty.AsPropertyDescriptor == ToPropertyDescriptor)
                {
                    ToPropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
                    return;
                }

                base.ValidateMandatoryOfExpression(exprProperty, addMessage);
            }

            /// <summary>
            /// Always false for this node, whatever its slots contain.
            /// </summary>
            public bool StoreContentDefaultValue
            {
                get { return false; }
            }
        }
    }
}
