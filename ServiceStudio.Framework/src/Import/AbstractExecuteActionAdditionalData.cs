/*
 * Carries the client and server built-in action keys of an execute-action node through copy and
 * paste, as XML attributes under the "AbstractExecuteAction" tag. One constructor captures the
 * keys from a live node and the other reads them back from XML. The configuration class registers
 * that tag and builds instances from elements.
 */
using System;
using System.Xml.Linq;
using BridaNia.FrameworkExtensions;
using BridaNia.ObjectKeys;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.Signatures;

namespace ServiceStudio.Import
{
    public class AbstractExecuteActionAdditionalData : IImportAdditionalData
    {
        /// <summary>
        /// Either key may be null; Serialize writes only the keys that are present.
        /// </summary>
        public readonly ObjectKey ClientBuiltinActionKey;
        public readonly ObjectKey ServerBuiltinActionKey;

        public AbstractExecuteActionAdditionalData(AbstractExecuteAction node)
        {
            // Both keys come from the node's action through References, which fills both out
            // parameters.
            References.GetBuiltinActionKeys(node.Action, out this.ClientBuiltinActionKey, out this.ServerBuiltinActionKey);
        }

        public AbstractExecuteActionAdditionalData(XElement element)
        {
            // An attribute missing from the element is passed straight to ObjectKey.Parse; the
            // result for that case depends on Parse.
            this.ClientBuiltinActionKey = ObjectKey.Parse(element.GetAttribute("ClientBuiltinActionKey"));
            this.ServerBuiltinActionKey = ObjectKey.Parse(element.GetAttribute("ServerBuiltinActionKey"));
        }

        public void Serialize(XStreamingElement element)
        {
            if (this.ClientBuiltinActionKey != null)
                element.AddAttribute("ClientBuiltinActionKey", this.ClientBuiltinActionKey.ToString());

            if (this.ServerBuiltinActionKey != null)
                element.AddAttribute("ServerBuiltinActionKey", this.ServerBuiltinActionKey.ToString());
        }

        public IImportAdditionalDataConfiguration Configuration
        {
            get { return AutoRegistryType<AbstractExecuteActionAdditionalDataConfiguration>.Instance; }
        }

        /// <summary>
        /// The getter is called with the same tag name the configuration declares; the cast throws
        /// if something else is stored under that name.
        /// </summary>
        public static AbstractExecuteActionAdditionalData Get(Func<string, IImportAdditionalData> additionalDataGetter)
        {
            return (AbstractExecuteActionAdditionalData)additionalDataGetter("AbstractExecuteAction");
        }
    }

    internal sealed class AbstractExecuteActionAdditionalDataConfiguration : AutoRegistryImportAdditionalDataConfiguration<AbstractExecuteActionAdditionalDataConfiguration>
    {
        public override IImportAdditionalData CreateAdditionalData(XElement element)
        {
            return new AbstractExecuteActionAdditionalData(element);
        }

        /// <summary>
        /// Must match the name used in Get and the attributes written by Serialize.
        /// </summary>
        public override string TagName => "AbstractExecuteAction";
    }
}
