/*
 * Defines three process-flow nodes: a decision that names its outgoing links, an end node that may
 * terminate the process, and a node that runs another process. Decision picks each new link's name
 * from a restored outcome name or from which of "Yes" and "No" are already taken. End keeps one
 * boolean flag and carries it through the setter with undo, binary undo serialization, XML load
 * and save, merge and property descriptors. ExecuteProcess normalizes its name before storing it,
 * and tracks the processes it refers to. All writes happen inside EnterWriteLock and
 * ExitWriteLock, with an undo change registered before the field is assigned.
 */
using System.Diagnostics.CodeAnalysis;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.CopyPaste;
using ServiceStudio.Merge;
using ServiceStudio.Model.API;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.WeakReferences;
using ServiceStudio.Verify;

namespace ServiceStudio.Model {
	public static partial class ProcessNodes {

		public sealed partial class Decision : AbstractNamedProcessActivity, BridaNia.Model.IFlowNode, BridaNia.Model.Processes.Nodes.IProcessNode, BridaNia.Model.Processes.Nodes.IProcessNodeSignature, BridaNia.Model.Processes.Nodes.IDecisionNode, INodeWithFlow, IObjectWithWritableName {
			/// <summary>
			/// Static caches shared by every Decision instance, built once on first access to
			/// PropertyCollection under the type lock.
			/// </summary>
			private static List<IPropertyDescriptor> inheritedProperties;
			private static List<IPropertyDescriptor> propertyCollection;

			/// <summary>
			/// Picks the name for the next outgoing link. An Outcome directly in Flow that still
			/// holds a previous link value wins, so its earlier name comes back. Otherwise the
			/// first free name of "Yes" and "No" is used. For example, with links "Yes" and "No"
			/// already present, the result is "Outcome1".
			/// </summary>
			private string GetLinkName()
            {
                if (Flow != null)
                {
                    var existingOutcomeWithPrevious = Flow.GetDirectChildrenOfType<Nodes.Outcome>()
                        .FirstOrDefault(outcome => outcome.PreviousLinkOutcomeValue != null);

                    if (existingOutcomeWithPrevious != null)
                    {
                        return existingOutcomeWithPrevious.PreviousLinkOutcomeValue.PreviousName;
                    }
                }

                // A null Links collection counts as having no names, so the first link is always
                // "Yes".
                if (Links == null || !Links.OfType<Links.Named>().Any(link => link.Name == "Yes"))
                {
                    return "Yes";
                }

                if (!Links.OfType<Links.Named>().Any(link => link.Name == "No"))
                {
                    return "No";
                }

                // Returned as a fixed string, without checking whether a link already has this
                // name.
                return "Outcome1";
            }
			
			/// <summary>
			/// Each new link is a named link that takes its name from GetLinkName at the moment of
			/// the call.
			/// </summary>
			public override AbstractLink LinkTo(AbstractNode destination) {
				return new Links.Named(this, GetLinkName(), destination);
			}

			/// <summary>
			/// Uses the same name source as LinkTo, so the name shown before a link is created
			/// matches the name the link gets, as long as the links and flow do not change in
			/// between.
			/// </summary>
			public override Pair<AbstractLinkKind, string> GetNextLinkKindAndDisplayName() { 
                return Pair.Create<AbstractLinkKind,string>(ServiceStudio.Model.Links.Named.Kind.Instance,GetLinkName()); 
            }

			AbstractFlow INodeWithFlow.Flow { get { return Flow; }}

			/// <summary>
			/// Exchanges the targets of the first two named links, keeping the links themselves.
			/// Casting fails at runtime if either link is not a Links.Named.
			/// </summary>
			public void SwapConnectors () {
				Debug.Assert(this.Links.Count == 2);
				var firstLink = (Links.Named) this.Links.First();
				var secondLink = (Links.Named) this.Links.Second();
		
				// A temporary End under the same parent is a placeholder target, so the two links
				// never point at the same node during the swap. It is deleted afterwards.
				var tempNode = new End(this.Parent);
				var firstNode = firstLink.TargetNode;
				var secondNode = secondLink.TargetNode;
				// Steps in order: first link moves to the placeholder, second link takes the
				// first's old target, first link takes the second's old target.
				firstLink.TargetNode = tempNode;
				secondLink.TargetNode = firstNode;
				firstLink.TargetNode = secondNode;
				tempNode.Delete();
			}

            protected override System.Collections.Generic.List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // Locking on the type object serializes the one-time build across threads,
                    // because the lists are static and shared by all instances.
                    lock (typeof(Decision))
                    {
                        if (inheritedProperties == null)
                        {
                            // The inherited part is fixed to the Description and Label descriptors
                            // of the base activity.
                            inheritedProperties = new System.Collections.Generic.List<IPropertyDescriptor>()
                            {
                                AbstractNamedProcessActivity.DescriptionPropertyDescriptor,
                                AbstractNamedProcessActivity.LabelPropertyDescriptor
                            };
                        }
                        if (propertyCollection == null)
                        {
                            propertyCollection = new System.Collections.Generic.List<IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(this.SpecificPropertyCollection);
                            // The list is reordered once, right after it is built. Later calls
                            // return the same cached, ordered list.
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }


			private IEnumerable<AbstractMetadata> GetMetadataItems() { return this.Metadata; }
            /// <summary>
            /// Callers must only clear a flow that exists. The assertion checks this in debug
            /// builds only.
            /// </summary>
            private void ClearFlow() { Debug.Assert(Flow != null);
                            Flow = null;
            }
		}

		public sealed partial class End : AbstractProcessActivity, BridaNia.Model.IFlowNode, BridaNia.Model.IFlowNodeSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, BridaNia.Model.Processes.Nodes.IProcessNode, BridaNia.Model.Processes.Nodes.IProcessNodeSignature, BridaNia.Model.Processes.Nodes.IEndNode {
			/// <summary>
			/// Backing field for TerminateProcess. It is read and written directly by
			/// serialization, load and the static getter/setter pair used for undo.
			/// </summary>
			private bool _terminateProcess;
			/// <summary>
			/// Per-instance cache of the public descriptor list, built lazily by Properties.
			/// </summary>
			private IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
			/// <summary>
			/// These three static lists are shared by all End instances. specificProperties is
			/// built without a lock, while the other two are built under the type lock in
			/// PropertyCollection.
			/// </summary>
			private static List<IPropertyDescriptor> specificProperties;
			private static List<IPropertyDescriptor> inheritedProperties;
			private static List<IPropertyDescriptor> propertyCollection;

			/// <summary>
			/// Passes delegates instead of the current Metadata collection, so the sequence reads
			/// Metadata through this node and converts each item by identity.
			/// </summary>
			ISequence<IMetadata> IFlowNode.Metadata { get { return new SequenceOfModelObjects<IMetadata,AbstractMetadata>(delegate { return this.Metadata; }, delegate(AbstractMetadata c) { return c; }); } }
			/// <summary>
			/// Returns an empty sequence when there are no text resources, so callers never get
			/// null.
			/// </summary>
			IEnumerable<ITextResource> IFlowNode.TextResources { get { return this.TextResources?.Resources ?? Enumerable.Empty<ITextResource>(); } }
			T IFlowNode.CreateMetadata<T>(string name, string managedBy) { return ModelFactory.Create<T>(this, null, name, managedBy); }
			void IFlowNode.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) { this.CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value); }
			void IFlowNode.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) { this.CreateOrUpdateTranslationBehavior(id, behavior); }

			IEnumerable<BridaNia.Model.Processes.IProcessConnector> BridaNia.Model.Processes.Nodes.IProcessNode.Connectors { get { return this.Links.OfV1Type<BridaNia.Model.Processes.IProcessConnector>(); } }
			string BridaNia.Model.Processes.Nodes.IProcessNode.CreatedBy { get { return this.CreatedBy; } set { this.CreatedBy = value; } }
			IEnumerable<BridaNia.Model.Processes.IProcessConnector> BridaNia.Model.Processes.Nodes.IProcessNode.IncomingConnectors { get { return this.InLinks.OfV1Type<BridaNia.Model.Processes.IProcessConnector>(); } }
			string BridaNia.Model.Processes.Nodes.IProcessNode.LastMergedBy { get { return this.LastMergedBy; } set { this.LastMergedBy = value; } }
			DateTime BridaNia.Model.Processes.Nodes.IProcessNode.LastMergedDate { get { return this.LastMergedDate; } set { this.LastMergedDate = value; } }
			string BridaNia.Model.Processes.Nodes.IProcessNode.LastModifiedBy { get { return this.LastModifiedBy; } set { this.LastModifiedBy = value; } }
			DateTime BridaNia.Model.Processes.Nodes.IProcessNode.LastModifiedDate { get { return this.LastModifiedDate; } set { this.LastModifiedDate = value; } }

			bool BridaNia.Model.Processes.Nodes.IEndNode.TerminateProcess { get { return this.TerminateProcess; } set { this.TerminateProcess = value; } }

			string BridaNia.Model.Processes.Nodes.IProcessNodeSignature.CreatedBy { get { return this.CreatedBy; } }
			string BridaNia.Model.Processes.Nodes.IProcessNodeSignature.LastMergedBy { get { return this.LastMergedBy; } }
			DateTime BridaNia.Model.Processes.Nodes.IProcessNodeSignature.LastMergedDate { get { return this.LastMergedDate; } }
			string BridaNia.Model.Processes.Nodes.IProcessNodeSignature.LastModifiedBy { get { return this.LastModifiedBy; } }
			DateTime BridaNia.Model.Processes.Nodes.IProcessNodeSignature.LastModifiedDate { get { return this.LastModifiedDate; } }




			public sealed override AbstractProcessActivityKind AbstractProcessActivityKind { get { return End.Kind.Instance; } }

			#region TerminateProcess

			/// <summary>
			/// Does nothing when the value is unchanged, so repeated sets add no undo entry and
			/// raise no update.
			/// </summary>
			private void SetTerminateProcess(bool value, SetReason reason) {
				if (this._terminateProcess == value) return;
				this.EnterWriteLock();
				try {
					// The undo change is registered before the field is assigned, while the getter
					// still sees the old value.
					Undo.Operations.CreateChangeField(this, _terminateProcessGetter, _terminateProcessSetter, TerminateProcessPropertyDescriptor.PropertyCSharpType);
					this._terminateProcess = value;
					this.OnPropertyUpdate(TerminateProcessPropertyMetadata);
				}
				finally { this.ExitWriteLock(); }
			}
			public bool TerminateProcess {
				get { return this._terminateProcess; }
				set { this.SetTerminateProcess(value, SetReason.PropertyChanged); }
			}
			/// <summary>
			/// Static accessors that reach the field directly, without the setter's lock, undo or
			/// notification. They are handed to the undo system as the way to read and restore the
			/// value.
			/// </summary>
			public static readonly Func<End, bool> _terminateProcessGetter = obj => obj._terminateProcess;
			public static readonly Action<End, bool> _terminateProcessSetter = (obj, val) => { obj._terminateProcess = val; };
			public static readonly PropertyMetadata TerminateProcessPropertyMetadata = new PropertyMetadata(
				"TerminateProcess",
				"TerminateProcess",
				true,
				"false",
				true,
				false,
				false,
				false,
				false,
				false,
				false,
				false,
				false,
				false,
				false,
				false,
				false,
				false,
				null
			);
			/// <summary>
			/// Descriptor wiring: its default-value lambda reads TerminateProcessDefaultValue, and
			/// its setter goes through the public property, so edits made through the descriptor
			/// are recorded for undo.
			/// </summary>
			public static readonly BooleanPropertyDescriptor<End> TerminateProcessPropertyDescriptor = new BooleanPropertyDescriptor<End>(
				new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Boolean, "TerminateProcess", "Terminate Process", null, null, false, false, false, true, true, false, false, obj => ((End)obj).TerminateProcessDefaultValue),
				o => End.TerminateProcessPropertyMetadata,
				obj => obj.TerminateProcess,
				(obj, val) => { obj.TerminateProcess = val; }
			);

			public bool TerminateProcessDefaultValue { get { return false; } }

			// this method exists to ensure that the default value for TerminateProcess is the assigned value
			private void InitializeDefaultValues()	{
				// TerminateProcessDefaultValue is false, so when the flag is false this assigns an
				// equal value, and SetTerminateProcess returns at once.
				if (!this.TerminateProcess) this.TerminateProcess = this.TerminateProcessDefaultValue;
			}

			public override bool IsMergeUnit { get { return true; } }

			#endregion

			/// <summary>
			/// The node's label depends on the flag, for example true shows "Terminate" and false
			/// shows "End".
			/// </summary>
			public sealed override string DisplayName { get { return this.TerminateProcess ? "Terminate" : "End"; } }

			#region Constructors

			/// <summary>
			/// The typed parent constructors all cast to IParent and chain to the constructor that
			/// sets defaults and calls OnAfterInit under the write lock.
			/// </summary>
			public End(AbstractEntity parent)
				: this((IParent<AbstractNode>)parent) { }

			public End(AbstractFlow parent)
				: this((IParent<AbstractNode>)parent) { }
			public End(NRNodes.AbstractWebInteractiveContentNode parent)
					: this((IParent<AbstractNode>)parent) { }
            public End(ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent) : base(parent) {
				this.EnterWriteLock();
				try {
					this.InitializeDefaultValues();
					this.OnAfterInit();
				} finally { this.ExitWriteLock(); }
			}

			/// <summary>
			/// The key-only constructor skips default initialization and OnAfterInit.
			/// </summary>
			private End(ObjectKey key) : base(key) { }

			/// <summary>
			/// Constructor used by the model factory 
			/// </summary>
			[ModelAPIConstructor]
			internal End(ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent, ObjectKey key)
				: base(parent, key) {
				this.EnterWriteLock();
				try {
					this.InitializeDefaultValues();
					this.OnAfterInit();
				} finally { this.ExitWriteLock(); }
			}
			#endregion


			#region Updating

			/// <summary>
			/// Used by the undo system. 
			/// </summary>
			public End(IUndoDeserializer reader)
				: base(reader) {
				Serialization.IBinaryDeserializer _reader = reader;
				// Reads the flag in the same position that Serialize writes it, after the base
				// state.
				_reader.Read(out _terminateProcess);
			}

			public override void Serialize(Serialization.IBinarySerializer writer) {
				base.Serialize(writer);

				// The flag is written only when the writer asks for this property, after
				// everything the base class writes.
				if (writer.ShouldSerialize(TerminateProcessPropertyMetadata)) writer.Write(this._terminateProcess);
			}

			public override void LoadPropertyAttributes(Serialization.IObjectAttributeReader loader) {
				base.LoadPropertyAttributes(loader);

				// Assigns the field directly, with no undo entry and no property-update event, as
				// suits loading stored attributes.
				this._terminateProcess = loader.GetBoolean(TerminateProcessPropertyMetadata);
			}

			public override void SavePropertyAttributes(Serialization.IXmlSerializer saver) {
				base.SavePropertyAttributes(saver);

				if (saver.ShouldSave(this, TerminateProcessPropertyMetadata)) saver.AddAttribute(TerminateProcessPropertyMetadata, this._terminateProcess);
			}

			protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
				base.CallEventsForMergedProperties(wasSet);

				// Raises the update event only for properties that the merge actually set.
				if (wasSet(TerminateProcessPropertyMetadata)) this.OnPropertyUpdate(TerminateProcessPropertyMetadata);
			}
			#endregion

			#region Merge Properties
			/// <summary>
			/// Takes the flag from the matched foreign End unless the match says to skip it.
			/// Skipped properties are added to the caller's set instead of being applied.
			/// </summary>
			internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties) {
				base.MergeRegularProperties(skippedProperties);
				var self = this;
				var foreign = (End)Match.ForeignObject;
				if (Match.SkipProperty(TerminateProcessPropertyMetadata)) skippedProperties.Add(TerminateProcessPropertyMetadata);
				else self.SetTerminateProcess(foreign.TerminateProcess, SetReason.Merge);
			}
			#endregion

			#region Visitor
			[DebuggerNonUserCode]
			public sealed override void Accept(Visitor visitor) { visitor.Visit(this); }

			[DebuggerNonUserCode]
			protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) { return visitor.OnEnter(this); }

			[DebuggerNonUserCode]
			protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) { visitor.OnExit(this); }
			#endregion


			/// <summary>
			/// Built once per instance as an array: the base descriptors followed by the
			/// TerminateProcess descriptor.
			/// </summary>
			public override IEnumerable<PropertyDescriptors.PropertyDescriptor> Properties
			{
				get
				{
					if (properties == null)
					{
						properties = CollectionsExtensions.Concat(base.Properties, new PropertyDescriptors.PropertyDescriptor[] { TerminateProcessPropertyDescriptor })
							.ToArray();
					}
					return properties;
				}
			}

			public override PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name) {
				// Answers its own property by name first and defers every other name to the base
				// class.
				if (name == End.TerminateProcessPropertyDescriptor.Name) return End.TerminateProcessPropertyDescriptor;
				return base.GetPropertyByName(name);
			}

			protected override void ValidateProperties(Action<VerifyMessage> addMessage) {
				base.ValidateProperties(addMessage);
			}
			
			#region Get Contents
			[DebuggerNonUserCode]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
				// Intermediate objects may sit under both the metadata and links collections.
				if (typeof(Type) == typeof(IIntermediateObject)) {
				yield return ProcessNodes.AbstractProcessActivity.MetadataCollectionMetadata;
				yield return AbstractNode.LinksCollectionMetadata;
				yield break;
			}
				if (typeof(Type) == typeof(IObjectWithMetadata)) {
					yield return AbstractNode.LinksCollectionMetadata;
					yield break;
				}
				// For any other type nothing is yielded. The type is only passed to the check
				// helper.
				CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}
			[DebuggerNonUserCode]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
				// Unlike the indirect variant, only the metadata collection is listed here for
				// intermediate objects.
				if (typeof(Type) == typeof(IIntermediateObject)) {
				yield return ProcessNodes.AbstractProcessActivity.MetadataCollectionMetadata;
				yield break;
			}
				if (typeof(Type) == typeof(IObjectWithMetadata)) {
					yield return AbstractNode.LinksCollectionMetadata;
					yield break;
				}
				CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}
			/// <summary>
			/// Lists the three child collections in a fixed order: text resources, metadata, links.
			/// </summary>
			public sealed override IEnumerable<CollectionMetadata> ChildCollections { get {
				yield return AbstractObject.TextResourcesCollectionMetadata;
				yield return ProcessNodes.AbstractProcessActivity.MetadataCollectionMetadata;
				yield return AbstractNode.LinksCollectionMetadata;
				} }
			private IEnumerable<AbstractMetadata> GetMetadataItems() { return this.Metadata; }

			#endregion

			protected override List<IPropertyDescriptor> SpecificPropertyCollection {
				get {
					// Built lazily without locking. It holds only the TerminateProcess descriptor.
					if (specificProperties == null) {
						specificProperties = new List<IPropertyDescriptor> {
							TerminateProcessPropertyDescriptor
						};
					}
					return specificProperties;
				}
			}

			protected override List<IPropertyDescriptor> PropertyCollection {
            get {
                lock (typeof(End))
                {
                    // End has no inherited descriptors here, so the combined list is just the
                    // specific ones, reordered by CustomizePropertiesOrder.
                    if (inheritedProperties == null)
                    {
						inheritedProperties = new List<IPropertyDescriptor>();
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

			#region Scopes

			/// <summary>
			/// Scope lookups for this node use End-specific scope entry and cache types.
			/// </summary>
			public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) { return new EndScopeEntry(parent, context, this); }

			protected override ScopeCache CreateTopLevelScopeEntriesCache() { return new EndScopeCache(this); }
			#endregion


		}
		public sealed partial class ExecuteProcess : AbstractNamedProcessActivity, BridaNia.Model.IFlowNode, BridaNia.Model.Processes.Nodes.IProcessNode, BridaNia.Model.Processes.Nodes.IProcessNodeSignature, BridaNia.Model.Processes.Nodes.IExecuteProcessNode, IObjectWithWritableName, IObjectWithCalculatedName, IObjectWithPropertiesReferedByName, IReferer {
			/// <summary>
			/// Cached wrapper behind the Targets interface property. GetTargets receives it by
			/// reference, so the cache can live in this field between calls.
			/// </summary>
			private global::ServiceStudio.Model.API.CollectionOfModelObjects<global::ServiceStudio.Model.AbstractLink, global::BridaNia.Model.Processes.Nodes.IProcessNode> targetsWrapper;

			ISequence<IMetadata> IFlowNode.Metadata { get { return new SequenceOfModelObjects<IMetadata,AbstractMetadata>(delegate { return this.Metadata; }, delegate(AbstractMetadata c) { return c; }); } }
			IEnumerable<ITextResource> IFlowNode.TextResources { get { return this.TextResources?.Resources ?? Enumerable.Empty<ITextResource>(); } }
			T IFlowNode.CreateMetadata<T>(string name, string managedBy) { return ModelFactory.Create<T>(this, null, name, managedBy); }
			void IFlowNode.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) { this.CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value); }
			void IFlowNode.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) { this.CreateOrUpdateTranslationBehavior(id, behavior); }

			IEnumerable<BridaNia.Model.Processes.IProcessConnector> BridaNia.Model.Processes.Nodes.IProcessNode.Connectors { get { return this.Links.OfV1Type<BridaNia.Model.Processes.IProcessConnector>(); } }
			string BridaNia.Model.Processes.Nodes.IProcessNode.CreatedBy { get { return this.CreatedBy; } set { this.CreatedBy = value; } }
			IEnumerable<BridaNia.Model.Processes.IProcessConnector> BridaNia.Model.Processes.Nodes.IProcessNode.IncomingConnectors { get { return this.InLinks.OfV1Type<BridaNia.Model.Processes.IProcessConnector>(); } }
			string BridaNia.Model.Processes.Nodes.IProcessNode.LastMergedBy { get { return this.LastMergedBy; } set { this.LastMergedBy = value; } }
			DateTime BridaNia.Model.Processes.Nodes.IProcessNode.LastMergedDate { get { return this.LastMergedDate; } set { this.LastMergedDate = value; } }
			string BridaNia.Model.Processes.Nodes.IProcessNode.LastModifiedBy { get { return this.LastModifiedBy; } set { this.LastModifiedBy = value; } }
			DateTime BridaNia.Model.Processes.Nodes.IProcessNode.LastModifiedDate { get { return this.LastModifiedDate; } set { this.LastModifiedDate = value; } }

			string BridaNia.Model.Processes.Nodes.IExecuteProcessNode.Description { get { return this.Description; } set { this.Description = value; } }
			string BridaNia.Model.Processes.Nodes.IExecuteProcessNode.Label { get { return this.Label; } set { this.Label = value; } }
			/// <summary>
			/// The interface setter routes through SetName, so interface callers get the same
			/// normalization as other name changes.
			/// </summary>
			string BridaNia.Model.Processes.Nodes.IExecuteProcessNode.Name { get { return this.Name; } set { this.SetName(value); } }
			/// <summary>
			/// The setter converts the incoming signature with TryCast, passing "Process" as the
			/// property name.
			/// </summary>
			BridaNia.Model.Processes.IProcessSignature BridaNia.Model.Processes.Nodes.IExecuteProcessNode.Process { get { return (BridaNia.Model.Processes.IProcessSignature)this.Process; } set { this.Process = this.TryCast<Interfaces.IProcess> (value, "Process"); } }
			ICollection<BridaNia.Model.Processes.Nodes.IProcessNode> BridaNia.Model.Processes.Nodes.IExecuteProcessNode.Targets { get { return this.GetTargets(ref this.targetsWrapper); } }
			/// <summary>
			/// Only the arguments that implement the public IArgument interface are exposed.
			/// </summary>
			IEnumerable<BridaNia.Model.IArgument> BridaNia.Model.Processes.Nodes.IExecuteProcessNode.Arguments { get { return this.Arguments.OfType<BridaNia.Model.IArgument>(); } }

			string BridaNia.Model.Processes.Nodes.IProcessNodeSignature.CreatedBy { get { return this.CreatedBy; } }
			string BridaNia.Model.Processes.Nodes.IProcessNodeSignature.LastMergedBy { get { return this.LastMergedBy; } }
			DateTime BridaNia.Model.Processes.Nodes.IProcessNodeSignature.LastMergedDate { get { return this.LastMergedDate; } }
			string BridaNia.Model.Processes.Nodes.IProcessNodeSignature.LastModifiedBy { get { return this.LastModifiedBy; } }
			DateTime BridaNia.Model.Processes.Nodes.IProcessNodeSignature.LastModifiedDate { get { return this.LastModifiedDate; } }




			public sealed override AbstractNamedProcessActivityKind AbstractNamedProcessActivityKind { get { return ExecuteProcess.Kind.Instance; } }

			#region Name

			/// <summary>
			/// Normalizes the value first. Only user-driven changes (PropertyChanged) are run
			/// through NameClash to get a unique name. Merge and other reasons keep the value as
			/// given.
			/// </summary>
			private void SetName(string value, SetReason reason) {
				value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
				if (reason == SetReason.PropertyChanged) value = AbstractObject.NameClash(this, value);

				// The comparison uses the normalized, de-clashed value. When it equals the current
				// name, no undo entry or event is produced, but name caches are still refreshed.
				if (this._name != value) {
					this.EnterWriteLock();
					try {
						// The before-change callback gets the old Name and the new value before
						// the field changes, unless the owning eSpace has turned these callbacks
						// off.
						if (!this.OwnerESpace.SkipOnBeforeNameChange) this.CallOnBeforeNameChange(Name, value, reason);
						Undo.Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
						this._name = value;
						// Name caches are refreshed after the assignment and before the update
						// event, so listeners see refreshed caches.
						this.RefreshNameCacheProperties();
						this.OnPropertyUpdate(NamePropertyMetadata);
					} finally { this.ExitWriteLock(); }
				} else this.RefreshNameCacheProperties();
			}

			#endregion
			#region Process

			/// <summary>
			/// Same-reference assignments return at once, leaving referer lists and the
			/// previous-value record unchanged.
			/// </summary>
			private void SetProcess(Interfaces.IProcess value, SetReason reason) {
				if (this._process == value) return;

				this.EnterWriteLock();
				try {
					var previousProcessValue = this._process;
					Undo.Operations.CreateChangeField(this, _processGetter, _processSetter, ProcessPropertyDescriptor.PropertyCSharpType);
					this._process = value;
					// The referer is added to the new process before it is removed from the old
					// one, and both happen inside the write lock.
					if (this._process != null) this._process.AsAbstractObject.AddReferer(this);
					if (previousProcessValue != null) previousProcessValue.AsAbstractObject.RemoveReferer(this);
					// A non-null process clears any remembered previous reference. A null process
					// records it only when the change comes from replacing a reference on a live
					// (non-zombie) node. A null set for any other reason leaves
					// PreviousProcessValue as it was.
					if (value != null) this.PreviousProcessValue = null;
					else if ((reason == SetReason.ReferenceReplaced) && !this.IsZombie) {
						IReferedByName previousProcess = previousProcessValue;
						this.PreviousProcessValue = new PreviousValue(this, previousProcess);
					}
					this.OnPropertyUpdate(ProcessPropertyMetadata);
				} finally { this.ExitWriteLock(); }
			}
			#endregion

		}
	}
}
