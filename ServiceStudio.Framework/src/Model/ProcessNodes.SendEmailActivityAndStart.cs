/*
 * Holds part of two process node classes. SendEmailActivity points at an email screen, and its
 * arguments are synchronized against that screen's input parameters. When the screen cannot be
 * resolved after an import, merge or rename, the activity keeps a PreviousEmailScreenValue by
 * name, and the merge, refresh and rebind paths use it to restore the link later. Start is a
 * process's start node: it exposes its audit fields and connectors through the V1 node interfaces,
 * builds its display name from the parent process's event provider, and refuses ConditionalStart
 * nodes as link targets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Model.API;
using ServiceStudio.Model.Exceptions;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.PropertyMetadata;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using BridaNia.Model;
using BridaNia.Model.Processes;
using BridaNia.Model.Implementation;
using BridaNia.Model.Processes.Nodes;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using Map = System.Collections.Generic.HashSet<ServiceStudio.PluginAPI.DragDrop.IDraggableType>;
using Set = System.Collections.Generic.HashSet<ServiceStudio.PluginAPI.DragDrop.IDraggableType>;
using ServiceStudio.Model.API.V1;
using IInputParameter = global::ServiceStudio.Model.Interfaces.IInputParameter;
using static BridaNia.Model.Enumerations.CultureExtensions;
using TranslationBehavior = BridaNia.Model.Enumerations.TranslationBehavior;

namespace ServiceStudio.Model {
	public static partial class ProcessNodes {
		public sealed partial class SendEmailActivity : AbstractNamedProcessActivity, ISendEmailNode, IInputParametersConsumer, IObjectWithPropertiesReferedByName, IObjectWithWritableName {
			/// <summary>
			/// Shared by every SendEmailActivity instance and built lazily the first time
			/// SpecificPropertyCollection is read.
			/// </summary>
			private static List<IPropertyDescriptor> specificProperties;
			/// <summary>
			/// Shared by every instance and created inside the type lock in PropertyCollection.
			/// </summary>
			private static List<IPropertyDescriptor> inheritedProperties;
			/// <summary>
			/// Per-instance list of inherited plus specific descriptors, built once on first
			/// access.
			/// </summary>
			private List<IPropertyDescriptor> propertyCollection;
			/// <summary>
			/// Drops the email screen link when the object being cleaned up is that same screen
			/// instance, so ReferedObjects no longer reports it.
			/// </summary>
			public override void CleanupReferences(AbstractObject previousObject) {
				base.CleanupReferences(previousObject);
				
				// Expects change tracking on the owning eSpace to be off while references are
				// cleared.
				this.OwnerESpace.TrackChanges.MustBeFalse();
				
				// This is an identity check, so a different object with an equal name does not
				// clear the link.
				if (_emailScreen != null && ReferenceEquals(previousObject, _emailScreen)) {
					_emailScreen = null;
				}
			}
			
			/// <summary>
			/// Yields the base references first and then the email screen, but only while one is
			/// set.
			/// </summary>
			public override IEnumerable<AbstractObject> ReferedObjects {
				get {
					foreach (var referedObjs in base.ReferedObjects) {
						yield return referedObjs;
					}
					
					if (_emailScreen != null) {
						yield return _emailScreen;
					}
				}
			}
			
			/// <summary>
			/// No state is captured before synchronization, so the after hook receives null and
			/// does nothing.
			/// </summary>
			object IArgumentParametersConsumer<IInputParameter>.OnBeforeSynchronizeArguments() { return null; }
			void IArgumentParametersConsumer<IInputParameter>.OnAfterSynchronizeArguments(object stateBeforeSynchronization) { }
			IEnumerable<IArgument<IInputParameter>> IArgumentParametersConsumer<IInputParameter>.Arguments { get { return this.Arguments.Cast<IArgument<IInputParameter>>(); } }
			/// <summary>
			/// The email screen supplies the parameter list that the arguments are synchronized
			/// against; with no screen there is no provider.
			/// </summary>
			IArgumentParametersProvider<IInputParameter> IArgumentParametersConsumer<IInputParameter>.ParametersProvider { get { return this.EmailScreen; } }
			PropertyDescriptor IArgumentParametersConsumer<IInputParameter>.ParametersProviderPropertyDescriptor { get { return EmailScreenPropertyDescriptor; } }
			PreviousValue IArgumentParametersConsumer<IInputParameter>.PreviousParametersProviderValue { get { return this.PreviousEmailScreenValue; } }
			/// <summary>
			/// Each new argument is created with this activity as its owner.
			/// </summary>
			IArgument<IInputParameter> IArgumentParametersConsumer<IInputParameter>.CreateNewArgument() { return new Argument(this); }
			
			IInputParametersProvider IInputParametersConsumer.ParametersProvider { get { return this.EmailScreen; } }
			
			/// <summary>
			/// Returns true when the rename is unrelated, that is, no previous value or a different
			/// name. Returns false when the name matches but the object is not an EmailScreen, or
			/// fails the reference or validity checks. On success the screen is rebound and the
			/// previous value is cleared.
			/// </summary>
			bool IObjectWithPropertiesReferedByName.Rebind(IReferedByName renamedObj) {
				
				bool rebinded = true;
				
				// Both names are read before any change, so they still reflect the state the
				// previous value was recorded against.
				string oldReference = renamedObj.AsAbstractObject.GetNameUsedInReference(this);
				string oldReferredName = renamedObj.AsAbstractObject.Name;
				
				// Comparison ignores case: a previous name "Welcome" matches a renamed object
				// currently named "welcome".
				if(this.PreviousEmailScreenValue != null && StringUtils.EqualsIgnoreCase(oldReferredName, this.PreviousEmailScreenValue.PreviousName)) {
					var newRenamedObj = renamedObj as Nodes.EmailScreen;
					
					if(newRenamedObj == null) {
						rebinded = false;
						
					} else if(StringUtils.EqualsIgnoreCase(oldReference, this.PreviousEmailScreenValue.PreviousNameUsedInReference) &&
							EmailScreenPropertyDescriptor.IsValid(this, renamedObj) && IsValidValueForPropertyRebind(EmailScreenPropertyDescriptor, renamedObj)) {
						
						this.EmailScreen = newRenamedObj;
						this.PreviousEmailScreenValue = null;
					} else {
						rebinded = false;
					}
				}
				
				return rebinded;
			}
			
			/// <summary>
			/// Yields at most one name, the unresolved email screen name, until a rebind or refresh
			/// clears it.
			/// </summary>
			IEnumerable<string> IObjectWithPropertiesReferedByName.UnboundReferencesNames {
				get {
					if(this.PreviousEmailScreenValue != null) {
						yield return this.PreviousEmailScreenValue.PreviousName;
					}
				}
			}

			/// <summary>
			/// Raises one property update, after the base class, for each merged property that the
			/// merge actually set.
			/// </summary>
			protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
				base.CallEventsForMergedProperties(wasSet);
				

				if (wasSet(NamePropertyMetadata)) {
					OnPropertyUpdate(NamePropertyMetadata);
				}
				
				if (wasSet(FromPropertyMetadata)) {
					OnPropertyUpdate(FromPropertyMetadata);
				}
				
				if (wasSet(ToPropertyMetadata)) {
					OnPropertyUpdate(ToPropertyMetadata);
				}
				
				if (wasSet(CCPropertyMetadata)) {
					OnPropertyUpdate(CCPropertyMetadata);
				}
				
				if (wasSet(BCCPropertyMetadata)) {
					OnPropertyUpdate(BCCPropertyMetadata);
				}
				
				if (wasSet(StoreContentPropertyMetadata)) {
					OnPropertyUpdate(StoreContentPropertyMetadata);
				}
				
				if (wasSet(EmailScreenPropertyMetadata)) {
					OnPropertyUpdate(EmailScreenPropertyMetadata);
				}
				
				if (wasSet(PreviousEmailScreenValuePropertyMetadata)) {
					OnPropertyUpdate(PreviousEmailScreenValuePropertyMetadata);
				}
			}
			/// <summary>
			/// Copies each regular property from the matched foreign object unless the match skips
			/// it; skipped properties are added to skippedProperties for the caller.
			/// </summary>
			internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties) {
				base.MergeRegularProperties(skippedProperties);
				var foreignObject = (SendEmailActivity) this.Match.ForeignObject;
				
				if (this.Match.SkipProperty(PreviousEmailScreenValuePropertyMetadata)){
					skippedProperties.Add(PreviousEmailScreenValuePropertyMetadata);
				} else {
					// Merged first, so the email screen branch below can still overwrite it when
					// the foreign screen has no local counterpart.
					this.SetPreviousEmailScreenValue(foreignObject.PreviousEmailScreenValue, SetReason.Merge);
				}
				
				if (this.Match.SkipProperty(NamePropertyMetadata)){
					skippedProperties.Add(NamePropertyMetadata);
				} else {
					this.SetName(foreignObject.Name, SetReason.Merge);
				}
				
				
				if (this.Match.SkipProperty(StoreContentPropertyMetadata)){
					skippedProperties.Add(StoreContentPropertyMetadata);
				} else {
					this.SetStoreContent(foreignObject.StoreContent, SetReason.Merge);
				}
				
				if (this.Match.SkipProperty(EmailScreenPropertyMetadata)){
					skippedProperties.Add(EmailScreenPropertyMetadata);
				} else {
					Nodes.EmailScreen emailScreen = foreignObject.EmailScreen;
					// Translates the foreign screen into its counterpart in the local tree; a
					// foreign null stays null.
					Nodes.EmailScreen mergedEmailScreen = emailScreen == null? null : (Nodes.EmailScreen) this.MatchTree.ForeignToLocal(emailScreen); 
					
					// A zombie counterpart counts as missing, so no link to a dead object is
					// stored.
					if (mergedEmailScreen != null && mergedEmailScreen.IsZombie) { 
						mergedEmailScreen = null; 
					} 
					
					// The foreign side pointed at a screen that has no usable local counterpart,
					// so its name is kept. InnerRefreshState and Rebind use it to bind the screen
					// later.
					if (mergedEmailScreen == null && emailScreen != null) { 
						IReferedByName emailScreenIReferedByName = emailScreen; 
						this.PreviousEmailScreenValue = new PreviousValue(this, emailScreenIReferedByName); 
					} 
					
					this.SetEmailScreen(mergedEmailScreen, SetReason.Merge);
				}
			}
			
			/// <summary>
			/// For each of From, To, CC and BCC, copies the foreign expression unless it is
			/// skipped. The lambda maps objects referenced inside the expression to their local
			/// counterparts.
			/// </summary>
			internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties) {
				base.MergeExpressionsAndSQLExpressions(skippedProperties);
				var foreignObject = (SendEmailActivity) this.Match.ForeignObject;

				if (this.Match.SkipProperty(FromPropertyMetadata, foreignObject?.From)){
					skippedProperties.Add(FromPropertyMetadata);
				} else {
					AbstractExpression.SetExpression(this, FromPropertyDescriptor, foreignObject.From, (AbstractObject obj)=>{return (AbstractObject) this.MatchTree.ForeignToLocal(obj);});
					if (foreignObject.From != null){
						// The local expression takes over the foreign expression's match, and the
						// match is pointed back at the local copy so later merge steps find this
						// object.
						this.From.Match = foreignObject.From.Match;
						this.From.Match.LocalObject = this.From;
					}
				}
				
				if (this.Match.SkipProperty(ToPropertyMetadata, foreignObject?.To)){
					skippedProperties.Add(ToPropertyMetadata);
				} else {
					AbstractExpression.SetExpression(this, ToPropertyDescriptor, foreignObject.To, (AbstractObject obj)=>{return (AbstractObject) this.MatchTree.ForeignToLocal(obj);});
					if (foreignObject.To != null){
						this.To.Match = foreignObject.To.Match;
						this.To.Match.LocalObject = this.To;
					}
				}
				
				if (this.Match.SkipProperty(CCPropertyMetadata, foreignObject?.CC)){
					skippedProperties.Add(CCPropertyMetadata);
				} else {
					AbstractExpression.SetExpression(this, CCPropertyDescriptor, foreignObject.CC, (AbstractObject obj)=>{return (AbstractObject) this.MatchTree.ForeignToLocal(obj);});
					if (foreignObject.CC != null){
						this.CC.Match = foreignObject.CC.Match;
						this.CC.Match.LocalObject = this.CC;
					}
				}
				
				if (this.Match.SkipProperty(BCCPropertyMetadata, foreignObject?.BCC)){
					skippedProperties.Add(BCCPropertyMetadata);
				} else {
					AbstractExpression.SetExpression(this, BCCPropertyDescriptor, foreignObject.BCC, (AbstractObject obj)=>{return (AbstractObject) this.MatchTree.ForeignToLocal(obj);});
					if (foreignObject.BCC != null){
						this.BCC.Match = foreignObject.BCC.Match;
						this.BCC.Match.LocalObject = this.BCC;
					}
				}
			}

			/// <summary>
			/// Visits only the address expressions that exist and that this object's kind reports
			/// as carrying translation resources.
			/// </summary>
			internal override void ApplyToTextResources(VisitTextResource action) {
				base.ApplyToTextResources(action);
				if(this.From != null && this.AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, nameof(From), this.From)) {
						this.From.ApplyToTextResources(action);
				}
				if(this.To != null && this.AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, nameof(To), this.To)) {
						this.To.ApplyToTextResources(action);
				}
				if(this.CC != null && this.AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, nameof(CC), this.CC)) {
						this.CC.ApplyToTextResources(action);
				}
				if(this.BCC != null && this.AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, nameof(BCC), this.BCC)) {
						this.BCC.ApplyToTextResources(action);
				}
			}

			/// <summary>
			/// Never excluded from scope, whatever the context or the property being edited.
			/// </summary>
			protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition) {
				return false;
			}

			public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
				return new SendEmailActivityScopeEntry(parent, context, this);
			}

			protected override ScopeCache CreateTopLevelScopeEntriesCache() {
				return new SendEmailActivityScopeCache(this);
			}

			/// <summary>
			/// Arguments are resynchronized only when the email screen changed. After an import or
			/// merge with an unresolved previous value, a valid current screen is kept and the
			/// previous value dropped. Otherwise the screen is looked up by the previous value. If
			/// it is found, the previous value is cleared; if not, the reference is registered with
			/// the eSpace under that name.
			/// </summary>
			protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter) {
				base.InnerRefreshState(reason, wasSet, additionalDataGetter);
				
				if (wasSet(EmailScreenPropertyMetadata)) {
					ArgumentUtils.SynchronizeArguments(this);
				}
				if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject) {
					// Zombie objects are skipped so no named reference is registered for them.
					if (this.PreviousEmailScreenValue != null && !this.IsZombie) {
						
						if( EmailScreen != null ){
							if (EmailScreenPropertyDescriptor.IsValid(this, EmailScreen)) {
								this.PreviousEmailScreenValue = null;
							} else {
								this.EmailScreen = EmailScreenPropertyDescriptor.GetValueByPreviousValue(this, this.PreviousEmailScreenValue);
								if (EmailScreen == null) {
									this.OwnerESpace.RegisterNamedReference(this, this.PreviousEmailScreenValue);
								} else {
									this.PreviousEmailScreenValue = null;
								}
							}
						} else {
							this.EmailScreen = EmailScreenPropertyDescriptor.GetValueByPreviousValue(this, this.PreviousEmailScreenValue);
							if (EmailScreen == null) {
								this.OwnerESpace.RegisterNamedReference(this, this.PreviousEmailScreenValue);
							} else {
								this.PreviousEmailScreenValue = null;
							}
						}
					}
				}
				if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject) {
					// Runs after resolution, so coercion sees the screen chosen above rather than
					// a stale one.
					EmailScreenPropertyDescriptor.CoerceValueAndKeepPrevious(this);
				}
			}

			/// <summary>
			/// A send email activity must always have a name.
			/// </summary>
			bool IObjectWithWritableName.NameIsOptional { 
				get { 
					return false;
				} 
			}
			PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor { 
				get { 
					return NamePropertyDescriptor; 
				} 
			}
			
			protected override List<IPropertyDescriptor> SpecificPropertyCollection {
				get {
					// Built lazily once; the descriptor order here is the default order before
					// CustomizePropertiesOrder runs.
					if (specificProperties == null) {
						specificProperties = new List<IPropertyDescriptor> {
							NamePropertyDescriptor,
							FromPropertyDescriptor,
							ToPropertyDescriptor,
							CCPropertyDescriptor,
							BCCPropertyDescriptor,
							StoreContentPropertyDescriptor,
							EmailScreenPropertyDescriptor,
							new ChildrenWrapperPropertyDescriptor(CollectionIndex.Arguments, "Arguments"),
							
						};
					}
					return specificProperties;
				}
			}
			protected override List<IPropertyDescriptor> PropertyCollection {
				get {
					// The type-wide lock guards both the shared static list and this instance's
					// list during creation.
					lock (typeof(SendEmailActivity)) {
						if (inheritedProperties == null) {
							inheritedProperties = new List<IPropertyDescriptor> {
								AbstractNamedProcessActivity.DescriptionPropertyDescriptor,
								AbstractNamedProcessActivity.LabelPropertyDescriptor,
								
							};
						}
						if (this.propertyCollection == null) {
							this.propertyCollection = new List<IPropertyDescriptor>();
							// Inherited descriptors (Description, Label) come before the specific
							// ones; CustomizePropertiesOrder may then reorder the combined list.
							this.propertyCollection.AddRange(inheritedProperties);
							this.propertyCollection.AddRange(SpecificPropertyCollection);
							CustomizePropertiesOrder(propertyCollection);
						}
						return this.propertyCollection;
					}
				}
			}
		}
		public sealed partial class Start : AbstractProcessActivity, IStartNode, IProcessNode {
			/// <summary>
			/// Cache that GetTargets fills through ref, so the Targets wrapper is built at most
			/// once per node.
			/// </summary>
			private global::ServiceStudio.Model.API.CollectionOfModelObjects<global::ServiceStudio.Model.AbstractLink, global::BridaNia.Model.Processes.Nodes.IProcessNode> targetsWrapper;
			/// <summary>
			/// A new sequence wrapper over Metadata is created on every access.
			/// </summary>
			ISequence<IMetadata> IFlowNode.Metadata => new SequenceOfModelObjects<IMetadata, Model.AbstractMetadata>(()=>Metadata, (c)=>c);

			/// <summary>
			/// Yields an empty sequence when the node has no text resource container.
			/// </summary>
			IEnumerable<ITextResource> IFlowNode.TextResources => this.TextResources?.Resources ?? Enumerable.Empty<ITextResource>();

			T IFlowNode.CreateMetadata<T>(string name, string managedBy) => ModelFactory.Create<T>(this, null, name, managedBy);
			/// <summary>
			/// Converts the model culture enum to a CultureInfo before storing the translation.
			/// </summary>
			void IFlowNode.CreateOrUpdateTranslation(global::BridaNia.Model.Enumerations.Culture culture, string id, string value) => CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
			void IFlowNode.SetTranslationBehavior(string id, TranslationBehavior behavior) => this.CreateOrUpdateTranslationBehavior(id, behavior);
			/// <summary>
			/// Only links that expose the V1 connector interface are returned.
			/// </summary>
			IEnumerable<IProcessConnector> IProcessNode.Connectors => Links.OfV1Type<IProcessConnector>();
			string IProcessNode.CreatedBy { get => this.CreatedBy; set => this.CreatedBy = value; }
			IEnumerable<IProcessConnector> IProcessNode.IncomingConnectors => InLinks.OfV1Type<IProcessConnector>();
			string IProcessNode.LastMergedBy { get => this.LastMergedBy; set => this.LastMergedBy = value; }
			DateTime IProcessNode.LastMergedDate { get => this.LastMergedDate; set => this.LastMergedDate = value; }
			string IProcessNode.LastModifiedBy { get => this.LastModifiedBy; set => this.LastModifiedBy = value; }
			DateTime IProcessNode.LastModifiedDate { get => this.LastModifiedDate; set => this.LastModifiedDate = value; }
			ICollection<IProcessNode> IStartNode.Targets => this.GetTargets(ref targetsWrapper);
			/// <summary>
			/// Read-only signature view of the same audit fields that IProcessNode exposes as
			/// writable.
			/// </summary>
			string IProcessNodeSignature.CreatedBy => CreatedBy;
			string IProcessNodeSignature.LastMergedBy => LastMergedBy;
			DateTime IProcessNodeSignature.LastMergedDate => LastMergedDate;
			string IProcessNodeSignature.LastModifiedBy => LastModifiedBy;
			DateTime IProcessNodeSignature.LastModifiedDate => LastModifiedDate;

			public sealed override AbstractProcessActivityKind AbstractProcessActivityKind { get { return ProcessNodes.Start.Kind.Instance; } }
			public override bool IsMergeUnit { get { return true; } }
			
			/// <summary>
			/// Without an event provider the name is "Start"; with one named "Order" it becomes
			/// "New Order".
			/// </summary>
			public sealed override string DisplayName {
				get {
					if (Parent.EventProvider == null) {
						return "Start";
					}
					return "New " + Parent.EventProvider.Name;
				}
			}

			[DebuggerNonUserCode] public sealed override void Accept(Visitor visitor) { visitor.Visit(this); }

			[DebuggerNonUserCode] protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) { return visitor.OnEnter(this); }

			[DebuggerNonUserCode] protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) { visitor.OnExit(this); }

			/// <summary>
			/// For IIntermediateObject both the metadata and links collections may hold such
			/// children, for IObjectWithMetadata only links. Any other type goes to
			/// CheckIfTypeIsInTypesForESpaceElementSelector and yields nothing.
			/// </summary>
			[DebuggerNonUserCode]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
				if (typeof(Type) == typeof(IIntermediateObject)) {
					yield return ProcessNodes.AbstractProcessActivity.MetadataCollectionMetadata;
					yield return AbstractProcessActivity.LinksCollectionMetadata;
				} else if (typeof(Type) == typeof(IObjectWithMetadata)) {
					yield return AbstractProcessActivity.LinksCollectionMetadata;
				} else CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}

			[DebuggerNonUserCode]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
				if (typeof(Type) == typeof(IIntermediateObject)) {
					yield return ProcessNodes.AbstractProcessActivity.MetadataCollectionMetadata;
				} else if (typeof(Type) == typeof(IObjectWithMetadata)) {
					yield return AbstractProcessActivity.LinksCollectionMetadata;
				} else CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}
			
			/// <summary>
			/// Text resources, metadata and links, in that order.
			/// </summary>
			public sealed override IEnumerable<CollectionMetadata> ChildCollections {
				get {
					yield return AbstractObject.TextResourcesCollectionMetadata;
					yield return ProcessNodes.AbstractProcessActivity.MetadataCollectionMetadata;
					yield return AbstractProcessActivity.LinksCollectionMetadata;
				}
			}
			
			/// <summary>
			/// Each typed public constructor funnels into the IParent overload, so all of them run
			/// OnAfterInit under the write lock.
			/// </summary>
			public Start(AbstractEntity parent) : this((IParent<AbstractNode>) parent) { }
			
			public Start(Model.AbstractFlow parent) : this((IParent<AbstractNode>) parent) { }
			
			public Start(NRNodes.AbstractWebInteractiveContentNode parent) : this((IParent<AbstractNode>) parent) { }
			
			public Start(IParent<AbstractNode> parent) : base(parent) { 
				// OnAfterInit runs under the write lock, and the finally releases the lock even if
				// initialization throws.
				this.EnterWriteLock();
				try {
					this.OnAfterInit();
				} finally {
					this.ExitWriteLock();
				}
			}
			
			/// <summary>
			/// Key-only construction skips OnAfterInit and the write lock.
			/// </summary>
			private Start(ObjectKey key) : base(key) { }

			[ModelAPIConstructorAttribute]
			internal Start(IParent<AbstractNode> parent, ObjectKey key) : base(parent, key) { 
				this.EnterWriteLock();
				try {
					this.OnAfterInit();
				} finally {
					this.ExitWriteLock();
				}
			}
			
			/// <summary>
			/// Built from undo data; OnAfterInit is not called here.
			/// </summary>
			public Start(IUndoDeserializer reader) : base(reader) { }
			
			public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
				return new StartScopeEntry(parent, context, this);
			}

			protected override ScopeCache CreateTopLevelScopeEntriesCache() {
				return new StartScopeCache(this);
			}

			/// <summary>
			/// Casts the stored parent to a process, so DisplayName can read its event provider.
			/// </summary>
			public new Flows.Process Parent { get { return (Flows.Process)this.GetParent(); } }

			/// <summary>
			/// Keeps every base rule and also rejects ConditionalStart targets, compared by kind
			/// instance identity.
			/// </summary>
			public override bool CheckIfValidLinkTarget(AbstractLinkKind linkKind, AbstractNodeKind targetNodeKind) {
				return base.CheckIfValidLinkTarget(linkKind, targetNodeKind) &&
					!ReferenceEquals(targetNodeKind, ProcessNodes.AbstractNamedProcessActivityKind<ProcessNodes.ConditionalStart.Kind>.Instance);
			}
		}
	}
}
