/*
 * A message object that also carries a MessageDefinition.
 */
namespace BridaNia.Communication;
using BridaNia.RuntimeCommon;

public interface IMessage : IMessageObject
{
    MessageDefinition MessageDefinition { get; }
}
