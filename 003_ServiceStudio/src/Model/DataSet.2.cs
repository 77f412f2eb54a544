namespace ServiceStudio.Model
{
    using System.Collections.Generic;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.Indexes;
    using ServiceStudio.IO;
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
    using ServiceStudio.Model.PluginAPI.Extensions;
    using ServiceStudio.Commands;
    using ServiceStudio.ExpressionParser;
    using ServiceStudio.FunctionalForms.Expressions;
    using ServiceStudio.MetadataAnalyzer;
    using ServiceStudio.Menus.Features.MoveTo;
    using ServiceStudio.Properties;
    using ServiceStudio.Refactorings;
    using ServiceStudio.Test.AutomatedTests;
    using ServiceStudio.Test.AddFunctionalForms;
    using ServiceStudio.Test.FailedDialogs;
    using ServiceStudio.Test.RefreshModel;
    using ServiceStudio.Test.ReplaceInEWSDL;
    using System.Collections;
    using System.Xml.XPath;
    using BridaNia.Model.Logic;
    using System.Runtime.CompilerServices;
    using PluginAPI.Commands;
    using ServiceStudio.Menus.Features;
    using ServiceStudio.Model.Logic.Nodes;
    using ServiceStudio.Dialogs;
    using ServiceStudio.DragDrop;
    using BridaNia.Model.Implementation.Keys;
    using BridaNia.Model.Settings;
    using ServiceStudio.Documentation;
    using ServiceStudio.FunctionalForms.Widgets;
    using BridaNia.C5.Extensions;
    using ServiceStudio.Compliance.TransitionRules.ModelAnalysis;
    using ServiceStudio.Compliance.TransitionRules.ModelAnalysis.Filters;
    using ServiceStudio.PluginAPI.DragDrop;
    using ServiceStudio.Undo;
    using BridaNia.Internal.Db;
    using ServiceStudio.Refactorings.Model.Nodes;
    using ServiceStudio.LogicalRefactoringAndAnalysis.Services;
    using ServiceStudio.Commands.Model;
    using ServiceStudio.EnterpriseSearch;
    using BridaNia.Model.Features.EntityModelling;
    using ServiceStudio.WeakReferences;
    using BridaNia.Model.Logic.Expressions;
    using ServiceStudio.FileInfo;
    using ServiceStudio.LogicalRefactoringAndAnalysis.Framework;
    using ServiceStudio.RefactorProperties;
    using ServiceStudio.Dialogs.MessageBox;
    using ServiceStudio.Model.Implementation.DropActions;

    public static partial class Nodes
    {
        public sealed class DataSet : AbstractDataSet
        {
            /// <summary>
            /// Specifies the metadata of the collections of this entity.
            /// </summary>
            public static new IEnumerable<CollectionMetadata> CollectionsMetadata
            {
                get
                {
                    // Yields collection metadata in a fixed order: inherited text resources first,
                    // then the table and implicit-parameter collections, then query metadata,
                    // links, start index and maximum record count; any code that walks these
                    // collections sees them in this order.
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    yield return AbstractDataSet.TableCollectionMetadata;
                    yield return AbstractDataSet.ImplicitParametersCollectionMetadata;
                    yield return AbstractQuery.MetadataCollectionMetadata;
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield return AbstractDataSet.StartIndexCollectionMetadata;
                    // The start-index and maximum-records collections come last, after links, so a
                    // change in position here changes the order in which every consumer of this
                    // sequence visits them.
                    yield return AbstractQuery.MaxRecordsCollectionMetadata;
                }
            }
        }
    }
}
