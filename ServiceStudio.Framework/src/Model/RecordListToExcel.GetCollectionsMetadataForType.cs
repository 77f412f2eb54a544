/*
 * Reports which child collections of a RecordListToExcel node belong to a given model interface,
 * and lists every child collection its kind declares. GetCollectionsMetadataForType branches on
 * the generic argument and yields the matching collection metadata, while Kind.Children yields the
 * full set in a fixed order next to the runtime kind.
 */
namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        public sealed partial class RecordListToExcel : AbstractNode, BridaNia.Model.Logic.Nodes.IRecordListToExcelNode
        {
            /// <summary>
            /// As an iterator, nothing here runs until the result is enumerated, so the type check
            /// in the fallback branch also happens only on enumeration. For example,
            /// IObjectWithMetadata yields two entries, metadata then links, and any unlisted type
            /// yields none.
            /// </summary>
            [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
            public static global::System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsMetadataForType<Type>()
            {
                // IIntermediateObject and IRecordListToExcelTarget both map to the attribute
                // selection collection alone.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    yield return AttributeSelectionCollectionMetadata;
                }
                else
                {
                    if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                    {
                        yield return MetadataCollectionMetadata;
                        yield return LinksCollectionMetadata;
                    }
                    else
                    {
                        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordListToExcelTarget))
                        {
                            yield return AttributeSelectionCollectionMetadata;
                        }
                        else
                        {
                            // The type is not allowed. Did you add Nodes.RecordListToExcel to a new type of model object?
                            // In that case, you have to modify code manually in all the places
                            // where similar ifs are done.

                            Model.AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                            // If the check returns, the enumeration ends with no items.
                            yield break;
                        }
                    }
                }
            }

            public sealed partial class Kind : AbstractNodeKind<Nodes.RecordListToExcel.Kind>
            {
                [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
                public override global::System.Collections.Generic.IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        // Text resources and the record list are declared here, but none of the
                        // interface branches above return them.
                        yield return AbstractObject.TextResourcesCollectionMetadata;
                        yield return AttributeSelectionCollectionMetadata;
                        yield return MetadataCollectionMetadata;
                        yield return LinksCollectionMetadata;
                        yield return RecordListCollectionMetadata;
                    }
                }

                public override global::BridaNia.MetaModel.Enumerations.RuntimeKind RuntimeKind { get { return global::BridaNia.MetaModel.Enumerations.RuntimeKind.RecordListToExcel; } }
            }

        }
    }
}
