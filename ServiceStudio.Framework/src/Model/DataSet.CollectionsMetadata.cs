/*
 * Lists the collections a DataSet node holds as one fixed sequence of seven metadata entries,
 * drawn from four base types: AbstractObject, AbstractDataSet, AbstractQuery and AbstractNode.
 * Because the property is declared static and new, it hides the base list only where DataSet is
 * named; code that reads it through a base type gets that type's list instead.
 */
namespace ServiceStudio.Model
{
    using System.Collections.Generic;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Scope;
    using ServiceStudio.Serialization;
    using ServiceStudio.Telemetry;
    using ServiceStudio.Telemetry.Extensions;
    using C5;
    using BridaNia.Model;
    using BridaNia.Model.Implementation;
    using BridaNia.Model.Logic.Nodes;
    using ServiceStudio.Import;
    using ServiceStudio.ModelFeatures;
    using ServiceStudio.Commands;
    using ServiceStudio.ExpressionParser;
    using ServiceStudio.Properties;
    using System.Collections;
    using System.Xml.XPath;
    using BridaNia.Model.Logic;
    using System.Runtime.CompilerServices;
    using PluginAPI.Commands;
    using ServiceStudio.DragDrop;
    using BridaNia.Model.Implementation.Keys;
    using ServiceStudio.PluginAPI.DragDrop;
    using ServiceStudio.Undo;
    using BridaNia.Internal.Db;
    using ServiceStudio.WeakReferences;

    public static partial class Nodes
    {
        public sealed partial class DataSet : AbstractDataSet
        {
            /// <summary>
            /// Specifies the metadata of the collections of this entity.
            /// </summary>
            public static new IEnumerable<CollectionMetadata> CollectionsMetadata
            {
                // The getter is an iterator, so nothing runs until the sequence is enumerated, and
                // each enumeration reads the static entries again.
                get
                {
                    // Entries are yielded in this order, mixing the base types, rather than
                    // grouped by declaring type.
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    yield return AbstractDataSet.TableCollectionMetadata;
                    yield return AbstractDataSet.ImplicitParametersCollectionMetadata;
                    // This and MaxRecords come from AbstractQuery, so DataSet reuses query-level
                    // collections alongside its own data-set ones.
                    yield return AbstractQuery.MetadataCollectionMetadata;
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield return AbstractDataSet.StartIndexCollectionMetadata;
                    yield return AbstractQuery.MaxRecordsCollectionMetadata;
                }
            }
        }
    }
}
