/*
 * Holds the backing fields for the node's state. Arguments is kept in an ISSCollection, while
 * metadata lives in an ordered ISSSequence, which is why only metadata has insert and remove
 * helpers by index.
 */
namespace ServiceStudio.Model
{
    using C5;
    using ServiceStudio.Model;
    using ServiceStudio.WeakReferences;
    using ServiceStudio.Undo;
    using BridaNia.Internal.Db;
    using BridaNia.ObjectKeys;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.Common;
    using ServiceStudio.Serialization;

    public static partial class Nodes
    {
        public sealed partial class QueueInteractiveSMS
        {
            private string _name;

            private Expressions.AbstractExpression _msisdn;

            private ISSCollection<Argument> _arguments;

            private InteractiveSMS _interactiveSMS;

            private BridaNia.Model.Plugins.PreviousValue _previousInteractiveSMSValue;

            private string _customName;

            private bool _customNameIsSuffix;

            private ISSSequence<AbstractMetadata> _metadata;
        }
    }

}
