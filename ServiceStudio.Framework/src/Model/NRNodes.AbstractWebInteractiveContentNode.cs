/*
 * Defines an abstract web node that owns four lifecycle event children, input parameters, screen
 * data sets, data and client actions, and script dependencies. It also defines a sealed Download
 * terminal node that exposes its metadata, text resources and translations through the BridaNia
 * flow node interface. The abstract node saves and loads these collections in two ways: as a
 * binary stream for undo, and as XML through a loader and saver keyed by collection index. It
 * keeps derived state current through overrides. Moving an input parameter rebinds expressions,
 * renaming the node invalidates child hashes, and editing actions or data sets refreshes
 * JavaScript views and scalability warnings. A static helper adds a conditional "fetching"
 * container right after a list-like custom widget.
 */
using ServiceStudio;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Model.API;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using BridaNia.Model.Enumerations;
using static ServiceStudio.Model.Reference;
using ServiceStudio.Model;
using System.Diagnostics;
using HashType = ServiceStudio.Hashes.HashType;


using IInputParameter = ServiceStudio.Model.Interfaces.IInputParameter;
using GoldParser;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
	public static partial class NRNodes
	{
		#region AbstractWebInteractiveContentNode

		public abstract partial class AbstractWebInteractiveContentNode : NRNodes.AbstractWebContentNode, BridaNia.Model.IFlowNode, BridaNia.Model.IFlowNodeSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject,
			ServiceStudio.Model.Interfaces.IViewWithModel, ServiceStudio.Model.Interfaces.IObjectWithTopLevelJsModel, ServiceStudio.Model.Interfaces.IObjectWithJsModel, ServiceStudio.Model.Interfaces.IObjectWithJsModule, ServiceStudio.Model.Interfaces.IObject,
			ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget,
			ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget,
			ServiceStudio.Model.Interfaces.IViewWithController, ServiceStudio.Model.Interfaces.IObjectWithTopLevelJsController, ServiceStudio.Model.Interfaces.IObjectWithJsController, ServiceStudio.Model.Interfaces.IObjectWithServerSideController,
			ServiceStudio.Model.Interfaces.INodeWithScreenActions, ServiceStudio.Model.Interfaces.IScreenFlowNode, ServiceStudio.Model.Interfaces.INode, ServiceStudio.Model.Interfaces.IInputParametersProvider, ServiceStudio.Model.Interfaces.IReferedByName,
			ServiceStudio.Model.Interfaces.IObjectWithScriptDependencies, ServiceStudio.Model.Interfaces.IObjectWithJsMvc, ServiceStudio.PluginAPI.Model.IModelObjectWithName
		{
			// Static caches shared by every instance and every subclass of this abstract node;
			// once built, they never change.
			private static List<IPropertyDescriptor> specificProperties;
			private static List<IPropertyDescriptor> inheritedProperties;
			private static List<IPropertyDescriptor> propertyCollection;
			// The reads follow exactly the order in which Serialize writes the collections. Any
			// collection that comes back null is replaced with an empty one, so the rest of the
			// class can enumerate these fields without null checks.
			protected AbstractWebInteractiveContentNode(IUndoDeserializer reader)
				: base(reader)
			{
				((IBinaryDeserializer)reader).Read(out _onInitialize);
				((IBinaryDeserializer)reader).Read(out _onReady);
				((IBinaryDeserializer)reader).Read(out _onRender);
				((IBinaryDeserializer)reader).Read(out _onDestroy);
				((IBinaryDeserializer)reader).Read(out _inputParameters);
				// For example, a node stored with no input parameters gets an empty sequence here,
				// so InputParameters.Count returns 0 instead of throwing.
				if (_inputParameters == null) _inputParameters = Collections.EmptySequence<Variables.SerializableInputParameter>();
				((IBinaryDeserializer)reader).Read(out _screenDataSets);
				if (_screenDataSets == null) _screenDataSets = Collections.EmptyCollection<AbstractNode>();
				((IBinaryDeserializer)reader).Read(out _dataActions);
				if (_dataActions == null) _dataActions = Collections.EmptyCollection<NRFlows.DataScreenActionFlow>();
				((IBinaryDeserializer)reader).Read(out _clientActions);
				if (_clientActions == null) _clientActions = Collections.EmptyCollection<NRFlows.ClientScreenActionFlow>();
				((IBinaryDeserializer)reader).Read(out _scriptDependencies);
				if (_scriptDependencies == null) _scriptDependencies = Collections.EmptySequence<ScriptDependency>();
			}

			// The base class writes first, then the nine members follow in the same order the undo
			// constructor reads them. Changing the order on one side only would make reading pick
			// up the wrong data.
			public override void Serialize(IBinarySerializer writer)
			{
				base.Serialize(writer);
				if (writer.ShouldSerialize(OnInitializeCollectionMetadata)) writer.Write(OnInitialize);
				if (writer.ShouldSerialize(OnReadyCollectionMetadata)) writer.Write(OnReady);
				if (writer.ShouldSerialize(OnRenderCollectionMetadata)) writer.Write(OnRender);
				if (writer.ShouldSerialize(OnDestroyCollectionMetadata)) writer.Write(OnDestroy);
				if (writer.ShouldSerialize(InputParametersCollectionMetadata)) writer.Write(InputParameters);
				if (writer.ShouldSerialize(ScreenDataSetsCollectionMetadata)) writer.Write(ScreenDataSets);
				if (writer.ShouldSerialize(DataActionsCollectionMetadata)) writer.Write(DataActions);
				if (writer.ShouldSerialize(ClientActionsCollectionMetadata)) writer.Write(ClientActions);
				if (writer.ShouldSerialize(ScriptDependenciesCollectionMetadata)) writer.Write(ScriptDependencies);
			}

			// Each collection is loaded by its CollectionIndex, and only when the loader reports
			// that its metadata should be loaded.
			protected override void InnerLoadChildren(IXmlDeserializer loader)
			{
				base.InnerLoadChildren(loader);
				if (loader.ShouldLoad(OnInitializeCollectionMetadata)) loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.OnInitialize);
				if (loader.ShouldLoad(OnReadyCollectionMetadata)) loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.OnReady);
				if (loader.ShouldLoad(OnRenderCollectionMetadata)) loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.OnRender);
				if (loader.ShouldLoad(OnDestroyCollectionMetadata)) loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.OnDestroy);
				if (loader.ShouldLoad(InputParametersCollectionMetadata)) loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.InputParameters);
				if (loader.ShouldLoad(ScreenDataSetsCollectionMetadata)) loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.ScreenDataSets);
				if (loader.ShouldLoad(DataActionsCollectionMetadata)) loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.DataActions);
				if (loader.ShouldLoad(ClientActionsCollectionMetadata)) loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.ClientActions);
				if (loader.ShouldLoad(ScriptDependenciesCollectionMetadata)) loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.ScriptDependencies);
			}

			// Single lifecycle events are saved with SaveChild, and collections with SaveChildren
			// plus an explicit count. Data sets and both action collections are sorted by Key, so
			// their XML does not depend on insertion order. Input parameters and script
			// dependencies keep their stored order, because parameter position matters (see
			// InnerOnAfterCollectionUpdate).
			public override void SaveChildren(IXmlSerializer saver)
			{
				base.SaveChildren(saver);
				if (saver.ShouldSave(this, OnInitializeCollectionMetadata)) saver.SaveChild(this, OnInitializeCollectionMetadata, OnInitialize);
				if (saver.ShouldSave(this, OnReadyCollectionMetadata)) saver.SaveChild(this, OnReadyCollectionMetadata, OnReady);
				if (saver.ShouldSave(this, OnRenderCollectionMetadata)) saver.SaveChild(this, OnRenderCollectionMetadata, OnRender);
				if (saver.ShouldSave(this, OnDestroyCollectionMetadata)) saver.SaveChild(this, OnDestroyCollectionMetadata, OnDestroy);
				if (saver.ShouldSave(this, InputParametersCollectionMetadata)) saver.SaveChildren(this, InputParametersCollectionMetadata, InputParameters, InputParameters.Count);
				if (saver.ShouldSave(this, ScreenDataSetsCollectionMetadata)) saver.SaveChildren(this, ScreenDataSetsCollectionMetadata, ScreenDataSets.OrderBy(o => o.Key), ScreenDataSets.Count);
				if (saver.ShouldSave(this, DataActionsCollectionMetadata)) saver.SaveChildren(this, DataActionsCollectionMetadata, DataActions.OrderBy(o => o.Key), DataActions.Count);
				if (saver.ShouldSave(this, ClientActionsCollectionMetadata)) saver.SaveChildren(this, ClientActionsCollectionMetadata, ClientActions.OrderBy(o => o.Key), ClientActions.Count);
				if (saver.ShouldSave(this, ScriptDependenciesCollectionMetadata)) saver.SaveChildren(this, ScriptDependenciesCollectionMetadata, ScriptDependencies, ScriptDependencies.Count);
			}

			// These explicit interface members expose the input parameter collection to generic
			// parameter-editing code without making new public members.
			IEnumerable<IInputParameter> IArgumentParametersProvider<IInputParameter>.Parameters { get { return InputParameters.Cast<IInputParameter>(); } }
			// True only when the node is not read-only and its object kind allows importing a
			// serializable input parameter. The lambda passes null as additional import data.
			bool IInputOrReferenceParametersProvider<IInputParameter>.MayAddNewParameter => !IsReadOnly && this.AbstractObjectKind.AllowImportOf(this, Variables.AbstractSerializableInputParameterKind<Variables.SerializableInputParameter.Kind>.Instance, _ => null);
			AbstractObjectKind IInputOrReferenceParametersProvider<IInputParameter>.ParametersKind => Variables.AbstractSerializableInputParameterKind<Variables.SerializableInputParameter.Kind>.Instance;

			IInputParameter IInputOrReferenceParametersProvider<IInputParameter>.AddNewParameter(string name, AbstractType type)
			{
				// The same check as MayAddNewParameter, so callers that skip that check still
				// cannot add to a read-only node.
				if (!((IInputOrReferenceParametersProvider<IInputParameter>)this).MayAddNewParameter) throw new InvalidOperationException("Cannot add parameters because the object is readonly");
				// The cast uses "as", so a type that is not an AbstractSerializableType produces a
				// parameter whose Type is null rather than an exception.
				return new Variables.SerializableInputParameter(this, name) { Type = type as AbstractSerializableType };
			}

			protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
			{
				base.InnerOnAfterCollectionUpdate(collection, reason);
				// Only a move within InputParameters triggers this. Expressions that refer to this
				// node are rebound so they follow the new parameter order; adds and removes are
				// left to the base handling.
				if (reason == UpdateReason.ChildMoved && collection == InputParametersCollectionMetadata)
				{
					this.ReferersOfType<ParsedExpression>().Apply(expr => expr.Rebind());
				}
			}

			protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, ServiceStudio.Import.IImportAdditionalData> additionalDataGetter)
			{
				// Imported or merged nodes may lack lifecycle events. Any missing one is created
				// with this node as its parent before the base refresh runs. The constructed
				// object is not kept here.
				if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
				{
					if (OnInitialize == null) new NREvents.OnInitialize(this);
					if (OnReady == null) new NREvents.OnReady(this);
					if (OnRender == null) new NREvents.OnRender(this);
					if (OnDestroy == null) new NREvents.OnDestroy(this);
				}
				base.InnerRefreshState(reason, wasSet, additionalDataGetter);
			}

			protected override List<IPropertyDescriptor> SpecificPropertyCollection
			{
				get
				{
					// Built lazily without a lock; PropertyCollection calls this getter while
					// holding its own lock.
					if (specificProperties == null)
					{
						specificProperties = new List<IPropertyDescriptor>
						{
							new ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.OnInitialize, "OnInitialize"),
							new ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.OnReady, "OnReady"),
							new ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.OnRender, "OnRender"),
							new ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.OnDestroy, "OnDestroy"),
							new ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.InputParameters, "InputParameters"),
							new ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.ScreenDataSets, "ScreenDataSets"),
							new ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.DataActions, "DataActions"),
							new ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.ClientActions, "ClientActions"),
							new ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.ScriptDependencies, "ScriptDependencies"),
						};
					}
					return specificProperties;
				}
			}

			// Takes a lock on the type, so the shared list is built only once. It combines the
			// Name descriptor with the nine specific descriptors, and then
			// CustomizePropertiesOrder is applied. Because the field is static, the first call
			// fixes the list for every subclass.
			protected override List<IPropertyDescriptor> PropertyCollection
			{
				get
				{
					lock (typeof(AbstractWebInteractiveContentNode))
					{
						if (inheritedProperties == null)
						{
							inheritedProperties = new List<IPropertyDescriptor>{
								NamePropertyDescriptor,
							};
						}
						if (propertyCollection == null)
						{
							propertyCollection = new List<IPropertyDescriptor>();
							propertyCollection.AddRange(inheritedProperties);
							propertyCollection.AddRange(SpecificPropertyCollection);
							CustomizePropertiesOrder(propertyCollection);
						}
						return propertyCollection;
					}
				}
			}

			protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata)
			{
				base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);
				// A rename affects generated code in the children. Direct content-node children
				// have their Compilation, Debugger and CompilationInterface hashes invalidated.
				// Screens and blocks lose Compilation and Debugger hashes, and process activities
				// lose CompilationInterface.
				if (metadata == AbstractContentNode.NamePropertyMetadata)
				{
					this.GetDirectChildrenOfType<ServiceStudio.Model.Nodes.AbstractContentNode>().Apply(o => o.InvalidateHashes(HashType.Compilation | HashType.Debugger));
					this.GetDirectChildrenOfType<ServiceStudio.Model.Nodes.AbstractContentNode>().Apply(o => o.InvalidateHashes(HashType.CompilationInterface));
					this.GetDirectChildrenOfType<AbstractContentNode>().Apply(o => o.InvalidateHashes(HashType.Compilation | HashType.Debugger));
					this.GetDirectChildrenOfType<AbstractContentNode>().Apply(o => o.InvalidateHashes(HashType.CompilationInterface));
					this.GetDirectChildrenOfType<WebScreen>().Apply(o => o.InvalidateHashes(HashType.Compilation | HashType.Debugger));
					this.GetDirectChildrenOfType<WebBlock>().Apply(o => o.InvalidateHashes(HashType.Compilation | HashType.Debugger));
					this.GetDirectChildrenOfType<ProcessNodes.AbstractProcessActivity>().Apply(o => o.InvalidateHashes(HashType.CompilationInterface));
				}
			}
			// The plugin-facing Name reads the model name, and writes go through SetName instead
			// of assigning the field directly.
			string ServiceStudio.PluginAPI.Model.IModelObjectWithName.Name
			{
				get { return Name; }
				set { SetName(value); }
			}

			// A plain cast view of the stored dependencies. The node reports that new dependencies
			// can always be added.
			IEnumerable<AbstractScriptDependency> IObjectWithScriptDependencies.ScriptDependencies { get { return ScriptDependencies.Cast<AbstractScriptDependency>(); } }
			bool IObjectWithScriptDependencies.CanHaveNewDependencies { get { return true; } }
			// ScreenActions covers only ClientActions, not DataActions.
			public IEnumerable<Flows.AbstractScreenActionFlow> ScreenActions { get { return ClientActions.Cast<Flows.AbstractScreenActionFlow>(); } }
			public IEnumerable<WebScreenDataSet> DataSets { get { return ScreenDataSets.Cast<WebScreenDataSet>(); } }
			protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
			{
				base.OnAfterCollectionUpdate(collection, reason);
				// Any change to client actions bumps the view generation of every JavascriptNode
				// descendant, not only direct children, and of their child collections, so views
				// built from the old action set are refreshed.
				if (collection == ClientActionsCollectionMetadata)
				{
					this.GetAllChildrenOfType<JavascriptNode>().Apply(jsNode =>
					{
						jsNode.IncreaseViewGeneration();
						jsNode.IncreaseChildCollectionsViewGeneration();
					});
				}
				// Data sets, data actions, input parameters and local variables can all affect
				// lifecycle-event scalability checks. Every client screen action therefore drops
				// its cached warnings when one of these collections changes.
				if (collection.IsOneOf(ScreenDataSetsCollectionMetadata, DataActionsCollectionMetadata, InputParametersCollectionMetadata, LocalVariablesCollectionMetadata))
					ScreenActions.OfType<NRFlows.ClientScreenActionFlow>().Apply(
						act => act.InvalidateLifecycleEventsScalabilityWarnings());
			}
			// The new dependency is created with this node as its owner.
			public AbstractScriptDependency AddNewDependency() { return new ScriptDependency(this); }
			protected override void InnerVerifyNode(Action<VerifyMessage> addMessage)
			{
				base.InnerVerifyNode(addMessage);
				// Adds the duplicate checks after the base verification, so its messages are
				// reported after the base ones.
				this.ValidateDuplicates(addMessage);
			}
			// A fixed label for grouping script dependencies.
			public string ScriptDependenciesGroupName => "Required Scripts";

			// Unlike the explicit AddNewParameter, this uses a direct cast, so a type that is not
			// an AbstractSerializableType throws InvalidCastException. It also does not check
			// whether the node is read-only.
			public override ServiceStudio.PluginAPI.Model.IInputParameter CreateInputParameter(string name, ServiceStudio.PluginAPI.Model.IType type, bool isMandatory) =>
				new Variables.SerializableInputParameter(this, name) { Type = (AbstractSerializableType)type, IsMandatory = isMandatory };

			public static void CreateStandardUIForInfiniteScroll(NRWebWidgets.CustomWidget customWidget)
			{
				// The style is passed with embedded quotes because it is used as expression text.
				// The fallback condition refers to a data source named ListWidgetSource.
				CreateStandardUIForFetching(customWidget, "\"list-updating\"", "ListWidgetSource.IsDataFetched or ListWidgetSource.List.Empty");
			}

			// Creates an If widget in the custom widget's parent and chooses its condition from
			// the widget's data source. It then moves the If widget directly after the custom
			// widget and puts a styled container in its False branch.
			private static void CreateStandardUIForFetching(NRWebWidgets.CustomWidget customWidget, string containerStyle, string defaultIfCondition)
			{
				AbstractExpression datasourceExp = customWidget.GetDataSource();
				// The result may be null when the expression does not resolve to a view data
				// source that has a fetch status.
				IViewDataSourceWithDataFetchStatus viewDataSource = datasourceExp.TryGetViewDataSource();

				ServiceStudio.PluginAPI.Model.UI.IIf ifWidget = ServiceStudio.PluginAPI.Model.UI.UIProviders.WidgetFactory.CreateBuiltinWidget<ServiceStudio.PluginAPI.Model.UI.IIf>((ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets)customWidget.GetParent());

				// The derived condition is used only when a view data source exists and the
				// expression is valid; otherwise the caller's default condition is used.
				if (viewDataSource != null && datasourceExp.IsValid)
				{
					// For example, a source whose display name is GetItems and whose expression
					// text is GetItems.List produces "GetItems.IsDataFetched or
					// GetItems.List.Empty".
					string isDataFetchedExp = $"{viewDataSource.SafeDisplayName()}.IsDataFetched";
					string isDataSourceNull = $"{datasourceExp.GetText()}.Empty";
					//If Datasource is valid, create the If condition with "IsDataFetched" or "Datasource.Empty" 
					ifWidget.SetCondition($"{isDataFetchedExp} or {isDataSourceNull}");
				}
				else
				{
					ifWidget.SetCondition(defaultIfCondition);
				}

				// Index plus one places the If widget immediately after the custom widget, with
				// both in the same parent.
				ifWidget.MoveToIndex(((ServiceStudio.PluginAPI.Model.UI.IWidget)customWidget).GetIndexInParent() + 1);

				// The container sits in the False branch, so it shows while the data is neither
				// fetched nor empty, and it carries the style passed in by the caller.
				ServiceStudio.PluginAPI.Model.UI.ICustomWidget container =
					ServiceStudio.PluginAPI.Model.UI.UIProviders.WidgetFactory.CreateWidget<IContainerWidgetDescriptor>(ifWidget.FalseBranch);

				((IWidgetWithStyleDescriptor)container.CustomWidgetDescriptor).SetStyle(container, containerStyle);

			}
		}
		#endregion
		#region Download

		public sealed partial class Download : Nodes.AbstractTerminalNode, BridaNia.Model.IFlowNode, BridaNia.Model.IFlowNodeSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject,
			BridaNia.Model.Logic.Nodes.IActionNode, BridaNia.Model.Logic.Nodes.IDownloadNode, ServiceStudio.Model.Interfaces.IBreakpointable, ServiceStudio.Model.Interfaces.IObject,
			ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget,
			ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget
		{
			/// <summary>
			/// Each read returns a new wrapper that reads the node's Metadata collection through
			/// the delegate and passes every item through unchanged.
			/// </summary>
			BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.IFlowNode.Metadata
			{
				get
				{
					return new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c);
				}
			}

			/// <summary>
			/// A node with no TextResources object yields an empty sequence instead of null.
			/// </summary>
			IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.IFlowNode.TextResources => TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();

			/// <summary>
			/// The factory creates the metadata with this node as its parent and null as the second
			/// argument.
			/// </summary>
			T BridaNia.Model.IFlowNode.CreateMetadata<T>(string name, string managedBy)
			{
				return ModelFactory.Create<T>(this, null, name, managedBy);
			}

			/// <summary>
			/// Converts the BridaNia culture enumeration to a CultureInfo before calling the
			/// extension that creates or updates the translation.
			/// </summary>
			void BridaNia.Model.IFlowNode.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
			{
				this.CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
			}
		}
		#endregion

	}
}
