/*
 * Adds extra verification and type restrictions for a serializable input parameter, layered on top
 * of the base checks. InnerVerify reports a type message when the parameter sits under a non-block
 * content node and its type is a record list, binary data or a non-basic user-defined record.
 * TypeIsAllowedInProperty rejects list, record, binary and unknown record or list types when the
 * parent is a WebScreen. VerifyVariableType turns that rejection into a message when the owner is
 * a WebScreen.
 */
#nullable enable
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace ServiceStudio.Model
{
    public static partial class Variables
    {
        [BridaNia.Model.ExternalConcept("SerializableInputParameter", "ServiceStudio.Framework.Model", false, false)]
        [DebuggerDisplay("{GetType().Name,nq} - {Name.Value,nq}")]
        public sealed partial class SerializableInputParameter : AbstractSerializableInputParameter
        {
            internal override void InnerVerify(Action<VerifyMessage> addMessage)
            {
                // Base messages are emitted first, so these content-node messages follow whatever
                // the base class reports.
                base.InnerVerify(addMessage);

                // A parent that is not a content node, a block parent or a null Type skips every
                // check below.
                if (GetParent() is Nodes.AbstractContentNode node &&
                    !node.AbstractContentNodeKind.IsBlock &&
                    Type is not null)
                {
                    // The branches form an else-if chain, so at most one of the three messages is
                    // added per parameter.
                    if (Type.UnderlyingType == BridaNia.RuntimeCommon.TypeKind.TableRecordUnsorted)
                    {
                        addMessage(new VerifyMessage(this, AbstractSerializableInputParameter.TypePropertyDescriptor, VerifyMessageId.RecordListParameter));
                    }
                    else if (Type.UnderlyingType == BridaNia.RuntimeCommon.TypeKind.Binary)
                    {
                        addMessage(new VerifyMessage(this, AbstractSerializableInputParameter.TypePropertyDescriptor, VerifyMessageId.BinaryDataParameter));
                    }
                    else if (Type.UnderlyingType == BridaNia.RuntimeCommon.TypeKind.UserDefinedRecord && VerifyUtils.IsNonBasicRecord((IRecordType)Type))
                    {
                        addMessage(new VerifyMessage(this, AbstractSerializableInputParameter.TypePropertyDescriptor, VerifyMessageId.NonBasicRecordParameter));
                    }
                }
            }

            internal override void VerifyVariableType(AbstractObject variableOwner, Action<VerifyMessage> addMessage)
            {
                base.VerifyVariableType(variableOwner, addMessage);

                // Two different objects are tested here: variableOwner must be a WebScreen, and
                // TypeIsAllowedInProperty separately tests GetParent(). When the parent is not a
                // WebScreen, that method returns true and no message is added.
                if (variableOwner is NRNodes.WebScreen && !TypeIsAllowedInProperty(Type))
                {
                    addMessage(new VerifyMessage(this, AbstractSerializableInputParameter.TypePropertyDescriptor, VerifyMessageId.InvalidPropertyValue_UnsupportedInputVariableType));
                }
            }

            public override bool TypeIsAllowedInProperty(AbstractType type)
            {
                // Outside a WebScreen parent every type, including null, is allowed.
                if (GetParent() is NRNodes.WebScreen)
                {
                    // The unknown record and list types are looked up per owning eSpace and
                    // compared by reference.
                    if (type is ListType ||
                        type is IRecordType ||
                        type is BasicTypes.BinaryData ||
                        type == BasicTypes.GetUnknownRecordType(this.OwnerESpace) ||
                        type == BasicTypes.GetUnknownListType(this.OwnerESpace))
                    {
                        return false;
                    }
                }

                return true;
            }


        }
    }
}
