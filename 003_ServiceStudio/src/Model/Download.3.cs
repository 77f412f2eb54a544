using System;
using System.Collections.Generic;
using ServiceStudio.Serialization;
using ServiceStudio.Services;
using ServiceStudio.Commands;
using ServiceStudio.Expressions;
using ServiceStudio.Collections;
using ServiceStudio.Exceptions;
using ServiceStudio.DataTypes;
using ServiceStudio.Functionality;
using ServiceStudio.Functionality.Attachables;
using ServiceStudio.Functionality.Legacy;
using ServiceStudio.Functionality.DeployStatusReport;
using ServiceStudio.Functionality.MobileApps;
using ServiceStudio.Functionality.MobileBuild;
using ServiceStudio.Import;
using ServiceStudio.Modelers;
using ServiceStudio.Undo;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.Properties;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.Filters;
using ServiceStudio.Model.Observers;
using ServiceStudio.Model.Traits;
using ServiceStudio.Server;
using ServiceStudio.Server.SqlGenerator;
using ServiceStudio.Tools;
using ServiceStudio.Tools.Factories;
using ServiceStudio.WeakReferences;
using ServiceStudio.Wiring;
using ServiceStudio.Wiring.Wires;
using ServiceStudio.Wiring.ESpacePropertyAssigns.Values;
using ServiceStudio.CopyPaste;
using ServiceStudio.Debugger;
using ServiceStudio.DragDrop;
using ServiceStudio.Badges;
using ServiceStudio.ImageManipulation;
using ServiceStudio.UndoUtils;
using ServiceStudio.Lessons;
using ServiceStudio.Lessons.CourseWork;
using ServiceStudio.Lessons.LabWork;
using ServiceStudio.Lessons.Reminders;
using ServiceStudio.Lessons.TrophiesDefinition;
using ServiceStudio.Lessons.TrophiesUpdate;
using ServiceStudio.Lessons.TrophyData;
using ServiceStudio.Lessons.TutorialData;
using ServiceStudio.Lessons.TutorialReminders;
using ServiceStudio.Lessons.Tutorials;
using ServiceStudio.Lessons.UserTutorialState;
using ServiceStudio.Lessons.UserTutorialState.Actions;
using ServiceStudio.MinimalModel;
using ServiceStudio.TemporaryObjects;
using ServiceStudio.ModelNavigator;
using ServiceStudio.Annotations.Badges;
using ServiceStudio.ApplicationCommands;
using ServiceStudio.DragDrop.KindValidators;
using ServiceStudio.Errors;
using ServiceStudio.Errors.AbstractErrors;
using ServiceStudio.Tools.CheckList;
using ServiceStudio.UnusedSearch;
using ServiceStudio.UsageSearch;
using ServiceStudio.PasteAction;
using BridaNia.MetaModel;
using ServiceStudio.Functionality.WebContentBuild;
using ServiceStudio.Topics;
using ServiceStudio.Topics.ESpaceTopics;
using ServiceStudio.Utils;
using ServiceStudio.Model;
using ServiceStudio.Logging;
using ServiceStudio.Findings;
using ServiceStudio.Copilot;
using ServiceStudio.Files;
using GoldParser;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using BridaNia.Model;
using BridaNia.Model.Operators;
using BridaNia.Model.Expressions;
using BridaNia.Model.Variables;
using BridaNia.Model.Nodes;
using BridaNia.Model.Nodes.Keys;
using BridaNia.Model.Logic;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web;
using BridaNia.Model.Widgets;
using BridaNia.Model.Widgets.Ajax;
using BridaNia.Model.UI.Styling;
using BridaNia.ObjectKeys.Internal;
using BridaNia.Internal.Common;
using BridaNia.ExternalLibraries.SciChart;
using BridaNia.Hub.Communication;
using Action = System.Action;
using ActionNode = BridaNia.Model.Logic.Nodes.Keys.Action;
using RecordListV1 = BridaNia.Model.Nodes.Keys.RecordList;
using RecordList = BridaNia.Model.Widgets.Keys.RecordList;
using Switch = BridaNia.Model.Nodes.Keys.Switch;
using ValueType = BridaNia.Model.Nodes.Keys.ValueType;
using VariablesWidget = ServiceStudio.Functionality.Attachables.Variables;
using System.Linq;
using ServiceStudio.Logging2.Tracers;
using ServiceStudio.BridaNiaAI.Features.Snapshots;
using ServiceStudio.MCPServer.Tools;
using ServiceStudio.MCPServer.Tools.DTOs;
using ServiceStudio.BridaNiaAI.Features;
using ServiceStudio.BridaNiaAI.Features.Snapshots.DeveloperPortal;
using BridaNia.ObjectKeys.Fillers;
using ServiceStudio.DragDrop.KindValidators;
using Flows = BridaNia.Model.Nodes.Keys.Flows;
namespace ServiceStudio.Model {

	public static partial class Nodes {

		public sealed partial class Download : Nodes.AbstractTerminalNode, BridaNia.Model.IFlowNode, BridaNia.Model.IFlowNodeSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, BridaNia.Model.Logic.Nodes.IActionNode, BridaNia.Model.Logic.Nodes.IDownloadNode, ServiceStudio.Model.Interfaces.IBreakpointable, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget {

			/// <summary>
			/// Kind metadata for the download step: icon, property list and child collections. It
			/// adds no runtime properties, so the editor shows and persists only what these lists
			/// name.
			/// </summary>
			public sealed class Kind : Nodes.AbstractTerminalNodeKind<Nodes.Download.Kind> {

				/// <summary>
				/// The static constructor runs once per type, so every Download.Kind instance
				/// shares one icon loaded from the embedded image path.
				/// </summary>
				static Kind() {
					_icon = ModelExtensions.ToIcon(
						"ServiceStudio.Framework/Images/DownloadWidget.ico"
					);
				}

				/// <summary>
				/// Order matters: the property grid and serialization walk this list in sequence,
				/// so the inherited position and disabled flags come first and the
				/// download-specific content, file name, MIME type and save-to-disk follow.
				/// </summary>
				public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties {
					get {
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ContentPropertyDescriptor, ContentPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(FilenamePropertyDescriptor, FilenamePropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(MimeTypePropertyDescriptor, MimeTypePropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(SaveToDiskPropertyDescriptor, SaveToDiskPropertyMetadata);
					}
				}

				/// <summary>
				/// An empty sequence rather than null, so callers can enumerate without a null
				/// check.
				/// </summary>
				public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties {
					get {
						return System.Linq.Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>();
					}
				}

				/// <summary>
				/// Only links and the terminal-node metadata collection are children. A download
				/// step owns no local variables or widgets, unlike the e-mail screen.
				/// </summary>
				public override System.Collections.Generic.IEnumerable<CollectionMetadata> Children {
					get {
						yield return AbstractNode.LinksCollectionMetadata;
						yield return Nodes.AbstractTerminalNode.MetadataCollectionMetadata;
					}
				}

				public Kind() {
				}

			}

			/// <summary>
			/// Scope cache for a download step. It currently adds nothing beyond the terminal-node
			/// entries, but it gives the step a place to contribute names later without changing
			/// callers.
			/// </summary>
			private class DownloadScopeCache : Nodes.AbstractTerminalNode.AbstractTerminalNodeScopeCache {

				/// <summary>
				/// The cast cannot fail while the constructor below only accepts a Download owner.
				/// </summary>
				private Nodes.Download Owner {
					get {
						return (Nodes.Download)owner;
					}
				}

				public DownloadScopeCache(Nodes.Download owner) : base(owner) {
				}

				/// <summary>
				/// The base call must stay, or the inherited terminal-node entries would disappear
				/// from scope lookups.
				/// </summary>
				protected override void AddEntries() {
					base.AddEntries();
				}
			}

			/// <summary>
			/// Scope entry tied to a download step; Owner casts back to the concrete type for the
			/// same reason as in the cache.
			/// </summary>
			private class DownloadScopeEntry : Nodes.AbstractTerminalNode.AbstractTerminalNodeScopeEntry {

				private Nodes.Download Owner {
					get {
						return (Nodes.Download)OwnerObject;
					}
				}

				public DownloadScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, Nodes.Download owner) : base(parent, context, owner) {
				}
			}
		}
	}
}
