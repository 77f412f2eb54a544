/*
 * Gives the name-reference views of a web destination node: its descendants, the earlier names of
 * the destination, the properties that hold names, and the static list of its collection metadata.
 * Each getter is a lazy iterator, so it is rebuilt on every enumeration.
 */
using System.Collections.Generic;
using ServiceStudio.Commands;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.CrashAPI;
using ServiceStudio.DragDrop;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {

        public sealed partial class WebDestination :
AbstractDestinationNode
    , BridaNia.Model.Logic.Nodes.IDestinationNode
    , IObjectWithPropertiesReferedByName
    , IReferer
             {

            public IEnumerable<AbstractObject> Descendants
             {
                get
                 {
                    foreach (var childObject in GetChildren())
                     {
                        yield return childObject;
                    }

                    // The destination comes after every child. When it is null, only the children
                    // are produced.
                    if (_destination != null)
                    {
                        // The field is cast to IObject to reach its AsAbstractObject view.
                        yield return ((IObject)_destination).AsAbstractObject;
                    }
                }
            }

            public IEnumerable<string> PreviousNamesReferedByName
             {
                get
                 {
                    // With no previous destination value, the sequence is empty rather than
                    // holding a null name.
                    if (PreviousDestinationValue != null)
                    {
                        yield return PreviousDestinationValue.PreviousName;
                    }
                }
            }

            public IEnumerable<PropertyDescriptor> PropertiesReferedByName
             {
                get
                 {
                    // Destination is the only property listed here as referring to something by
                    // name.
                    yield return DestinationPropertyDescriptor;
                }
            }

            public static IEnumerable<CollectionMetadata> AllCollectionsMetadata
             {
                get
                 {
                    // Four collections are yielded, one of them borrowed from
                    // AbstractTerminalNode.
                    yield return TextResourcesCollectionMetadata;
                    yield return ArgumentsCollectionMetadata;
                    yield return AbstractTerminalNode.MetadataCollectionMetadata;
                    yield return LinksCollectionMetadata;
                }
            }
        }
    }
}
