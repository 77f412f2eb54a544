/*
 * Result of CheckPublish; as a struct, its default has Messages null and Completed false.
 */
using BridaNia.Communication;
using System.Collections.Generic;

namespace ServiceStudio.ServerCommunications.API
{
    public struct CheckPublishResult
    {
        public IEnumerable<IMessage> Messages;
        public bool Completed;
    }
}
