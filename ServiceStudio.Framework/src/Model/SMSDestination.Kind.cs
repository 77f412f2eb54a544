namespace ServiceStudio.Model
{
    using System.Collections.Generic;

    /// <summary>
    /// Members of Nodes.SMSDestination.Kind cut from SMSDestination.PreviousNamesAndDependentObjects.cs (also PropertyDescriptors, a name no kind
    /// base declares either), of another generator design: the child
    /// collections listed as PropertiesMetadata (a name no kind base declares, typed PropertyMetadata), repeating
    /// Kind.Children of SimpleQuery.SMSDestination.cs, into which its text resources entry was merged (left out of the build).
    /// </summary>
    public static partial class Nodes
    {
        public sealed partial class SMSDestination
        {
            public partial class Kind
            {
                /// <summary>
                /// The destination reference is the only property descriptor this kind lists.
                /// </summary>
                public override IEnumerable<PropertyDescriptor> PropertyDescriptors
                {
                    get
                    {
                        yield return DestinationPropertyDescriptor;
                    }
                }
                /// <summary>
                /// Child collection metadata for a destination: text resources, arguments, metadata
                /// and links, in that order.
                /// </summary>
                public override IEnumerable<PropertyMetadata> PropertiesMetadata
                {
                    get
                    { 

                        yield return AbstractObject.TextResourcesCollectionMetadata;
                        yield return SMSDestination.ArgumentsCollectionMetadata;
                        yield return AbstractTerminalNode.MetadataCollectionMetadata;
                        yield return AbstractNode.LinksCollectionMetadata;

                    }
                }
            }
        }
    }
}
