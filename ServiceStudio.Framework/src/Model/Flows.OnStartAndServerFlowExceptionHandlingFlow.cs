/*
 * Defines two model objects nested in the static partial Flows class: OnStart, a callback flow
 * whose parent is a human activity, a wait activity or a conditional start, and
 * ServerFlowExceptionHandlingFlow, an exception-handling flow whose parent is a WebFlow and which
 * adds a Public flag. All OnStart construction routes that take a parent pass through one
 * constructor, which runs OnAfterInit under the object's write lock. OnStart answers which of its
 * child collections can hold a given model type, and reports its full set of child collections.
 * For the exception flow, every Public write goes through SetPublic, which records an undo change
 * and raises a property update while holding the write lock. A later refresh that sees Public was
 * set invalidates the verification cache of each referring Theme, and the explicit interface
 * members forward to the class's own properties so both paths share the same setters.
 */
#pragma warning disable
namespace ServiceStudio.Model
{
	public static partial class Flows
	{
		public sealed partial class OnStart : ServiceStudio.Model.Flows.AbstractActivityCallback, BridaNia.Model.Logic.ICallback, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature
		{
			#region Imports
			#endregion

			#region Nested Types
			#endregion

			#region Constructors
			/// <summary>
			/// The three typed constructors each cast their parent to
			/// IParent&lt;AbstractActivityCallback&gt; and chain to the general constructor, so
			/// every one of them runs the same locked OnAfterInit step.
			/// </summary>
			public OnStart(ProcessNodes.HumanActivity parent) : this((ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.Flows.AbstractActivityCallback>)parent) {}

			public OnStart(ProcessNodes.WaitActivity parent) : this((ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.Flows.AbstractActivityCallback>)parent) {}

			public OnStart(ProcessNodes.ConditionalStart parent) : this((ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.Flows.AbstractActivityCallback>)parent) {}

			/// <summary>
			/// OnAfterInit runs only while the write lock is held, and ExitWriteLock sits in
			/// finally so the lock is released even if initialisation throws.
			/// </summary>
			[global::ServiceStudio.Model.ModelAPIConstructor]
			public OnStart(ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.Flows.AbstractActivityCallback> parent) : base(parent)
			{
				EnterWriteLock();
				try
				{
					OnAfterInit();
				}
				finally
				{
					ExitWriteLock();
				}
			}

			/// <summary>
			/// This key-based constructor only calls the base constructor; unlike the parent-based
			/// one it neither takes the write lock nor runs OnAfterInit.
			/// </summary>
			private OnStart(BridaNia.ObjectKeys.ObjectKey key) : base(key)
			{
			}

			/// <summary>
			/// Restoring from an undo reader also goes straight to the base constructor, without
			/// running OnAfterInit here.
			/// </summary>
			public OnStart(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader) {}
			#endregion

			#region Methods
			/// <summary>
			/// Builds a fresh OnStartScopeEntry on every call, carrying the caller's parent entry,
			/// the context object and this flow.
			/// </summary>
			public sealed override ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context)
			{
				return new OnStartScopeEntry(parent, context, this);
			}

			/// <summary>
			/// The top-level scope cache is bound to this flow instance; a new OnStartScopeCache is
			/// created each time the base asks for one.
			/// </summary>
			protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache()
			{
				return new OnStartScopeCache(this);
			}

			/// <summary>
			/// The type parameter is named Type, so typeof(Type) here is the requested generic
			/// type, not System.Type. Matching uses exact equality, so a type only gets the answer
			/// written for it: for example,
			/// GetCollectionsThatMayHaveChildrenOfTypeDirectly&lt;Nodes.Assign&gt;() yields only
			/// the not-shown node collection, even though the AbstractNode branch would give two.
			/// Being an iterator, nothing runs, including the fallback check, until the result is
			/// enumerated.
			/// </summary>
			[global::System.Diagnostics.DebuggerNonUserCode]
			public sealed override global::System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
			{
				// A general AbstractNode may sit in either node collection, so both are yielded,
				// shown collection first.
				if (typeof(Type) == typeof(AbstractNode))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(AbstractVariable))
				{
					// Variables live only in the local variables collection, never among the
					// nodes.
					yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
				{
					// Intermediate objects are found only in the metadata collection.
					yield return AbstractFlow.MetadataCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
				{
					// Change tracking applies to nodes in both collections and to local variables,
					// so all three are yielded.
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
				{
					yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRefreshQueryTarget))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.AbstractContentNode))
				{
					// Content nodes, like the SMS, web and web-interactive content branches below,
					// are reported only in the shown node collection.
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.AbstractDataSet))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.AbstractExecuteAction))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.AbstractQuery))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.AbstractWebContentNode))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.AdvancedQuery))
				{
					// Concrete node kinds from here on, such as AdvancedQuery, Assign, If or
					// Switch, are reported only in the not-shown node collection; QueueBulkSMS is
					// the one exception and goes to the shown collection.
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.Assign))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.Comment))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.DataSet))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.End))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.ErrorHandler))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.ExcelToRecordList))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.ForEach))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.If))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.JSONDeserialize))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.JSONSerialize))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.QueueBulkSMS))
				{
					// Unlike QueueInteractiveSMS just below, QueueBulkSMS yields the shown node
					// collection.
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.RaiseError))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.RecordListToExcel))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.SimpleQuery))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.Start))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.Switch))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else
				{
					// Any type not listed yields an empty sequence; the check on the type is made
					// only when enumeration reaches this branch.
					AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
				}
			}

			/// <summary>
			/// Lists the five child collections in a fixed order: text resources, local variables,
			/// shown nodes, not-shown nodes, then metadata. A new iterator is produced on each
			/// read.
			/// </summary>
			public sealed override global::System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections
			{
				get
				{
					yield return AbstractObject.TextResourcesCollectionMetadata;
					yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.AbstractFlow.MetadataCollectionMetadata;
				}
			}
			#endregion
		}

		public sealed partial class ServerFlowExceptionHandlingFlow : Flows.AbstractServerExceptionHandlingFlow, BridaNia.Model.UI.IOnExceptionAction, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.IOnExceptionActionSignature, BridaNia.Model.IShareable<BridaNia.Model.UI.IOnExceptionAction, BridaNia.Model.UI.IOnExceptionActionSignature>, BridaNia.Model.IShareable, ServiceStudio.Model.Interfaces.ITopLevelReferenceableElement, ServiceStudio.Model.Interfaces.IUserVisibleReferenceableElement, ServiceStudio.Model.Interfaces.IReferenceableElement, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IObjectWithDescription, ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget, ServiceStudio.Model.Interfaces.IObjectWithChangeTracking, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IServerExceptionHandler, ServiceStudio.Model.Interfaces.IExceptionHandler
		{
			/// <summary>
			/// Backing value for Public; in this file it is written only inside SetPublic, after
			/// the undo change has been created.
			/// </summary>
			private bool _public;
			/// <summary>
			/// Cached property descriptor list, null until the first read of Properties fills it.
			/// </summary>
			private System.Collections.Generic.IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
			#region Imports
			#endregion

			#region Nested Types
			#endregion

			#region Constructors
			#endregion

			#region Converters
			#endregion

			#region Methods
			/// <summary>
			/// Joins the parent's name and this flow's name with a backslash; for a parent named
			/// MainFlow and a flow named OnException the result is MainFlow\OnException.
			/// </summary>
			public override string GetNameUsedInReference(AbstractObject referer)
			{
				return GetParent().Name + @"\" + Name;
			}

			/// <summary>
			/// Same shape as the reference name but built from display names, e.g. a parent display
			/// name Main Flow and Handler gives Main Flow\Handler.
			/// </summary>
			public override string GetDisplayNameUsedInReference(AbstractObject referer)
			{
				return GetParent().DisplayName + @"\" + DisplayName;
			}

			/// <summary>
			/// Double dispatch: calling Visit with this picks the visitor overload for this
			/// concrete class.
			/// </summary>
			[global::System.Diagnostics.DebuggerNonUserCode]
			public sealed override void Accept(Visitor visitor)
			{
				visitor.Visit(this);
			}

			/// <summary>
			/// Hands this object to the recursive visitor's enter hook and returns its
			/// VisitorResult to the base traversal.
			/// </summary>
			[global::System.Diagnostics.DebuggerNonUserCode]
			protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
			{
				return visitor.OnEnter(this);
			}

			/// <summary>
			/// Exit hook for the recursive visitor, matched with the enter call above.
			/// </summary>
			[global::System.Diagnostics.DebuggerNonUserCode]
			protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
			{
				visitor.OnExit(this);
			}

			/// <summary>
			/// The base refresh runs first. Then, only when Public was among the properties set in
			/// this refresh, every Theme that refers to this flow has its self-verify cache
			/// invalidated, so its next verification does not reuse a result computed before the
			/// change.
			/// </summary>
			internal override void RefreshState(RefreshReason reason, global::System.Func<PropertyMetadata, bool> wasSet, global::System.Func<string, ServiceStudio.Import.IImportAdditionalData> additionalDataGetter)
			{
				base.RefreshState(reason, wasSet, additionalDataGetter);
				if (wasSet(PublicPropertyMetadata))
				{
					global::BridaNia.RuntimeCommon.CollectionsExtensions.Apply(this.ReferersOfType<Theme>(), delegate(Theme theme) {
						theme.InvalidateSelfVerifyCache();
					});
				}
			}
			#endregion

			#region Operations
			/// <summary>
			/// Reads return the field directly; writes go through SetPublic with the
			/// PropertyChanged reason, so they are undoable and notify listeners.
			/// </summary>
			public bool Public 
			{ 
				get { return _public;}
				set { SetPublic(value, SetReason.PropertyChanged); }
			}
			#endregion

			#region Auxiliary Members
			#region Imports
			#endregion

			#region Nested Types
			#endregion

			#region Constructors
			#endregion

			#region Fields
			#endregion

			#region KindStuff
			/// <summary>
			/// Returns the shared Instance of AbstractServerExceptionHandlingFlowKind for this
			/// class's Kind type, so every instance reports the same kind object.
			/// </summary>
			public sealed override Flows.AbstractServerExceptionHandlingFlowKind AbstractServerExceptionHandlingFlowKind
			{
				get
				{
					return AbstractServerExceptionHandlingFlowKind<Kind>.Instance;
				}
			}
			#endregion

			#region ParentStuff
			/// <summary>
			/// Casts whatever GetParent returns to WebFlow; a parent of another type makes the cast
			/// throw, while a null parent comes back as null.
			/// </summary>
			public Flows.WebFlow Parent {
				get {
					return (Flows.WebFlow)GetParent();
				}
			}
			#endregion

			#region Primitive
			/// <summary>
			/// Returns at once when the value is unchanged, so assigning the same value leaves no
			/// undo entry and raises no update. Otherwise, inside the write lock, the undo change
			/// is created before the field is written and OnPropertyUpdate runs after it; the lock
			/// is released in finally even if one of these steps throws. The equality test is made
			/// before the lock is taken.
			/// </summary>
			private void SetPublic(bool value, SetReason reason)
			{
				if (this._public != value)
				{
					EnterWriteLock();
					try
					{
						Undo.Operations.CreateChangeField<Flows.ServerFlowExceptionHandlingFlow, bool>(this, _publicGetter, _publicSetter, PublicPropertyDescriptor.PropertyCSharpType);
						this._public = value;
						OnPropertyUpdate(PublicPropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}

            /// <summary>
            /// Runs the action with the WebFlow parent first and this flow second.
            /// </summary>
            public sealed override void Execute(ParentDependentAction action) {
                action.Execute(Parent, this);
            }
			#endregion

			#region ICustomPropertiesContainer
			/// <summary>
			/// Built once on first read: the base descriptors followed by PublicPropertyDescriptor
			/// as the last entry, copied into an array. Later reads return that same array, so
			/// descriptors the base would report afterwards are not picked up.
			/// </summary>
			public override global::System.Collections.Generic.IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> Properties
			{
				get
				{
					if (properties == null)
					{
						properties = global::System.Linq.Enumerable.ToArray(global::BridaNia.RuntimeCommon.CollectionsExtensions.Concat(base.Properties, new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor[] {
							PublicPropertyDescriptor
						}));
					}
					return properties;
				}
			}

			/// <summary>
			/// The Public descriptor is matched by exact, case-sensitive name before falling back
			/// to the base lookup, so a base property with the same name would be hidden.
			/// </summary>
			public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
			{
				if (name == PublicPropertyDescriptor.Name)
				{
					return PublicPropertyDescriptor;
				}
				return base.GetPropertyByName(name);
			}
			#endregion

			#region VerificationWork
			/// <summary>
			/// Only the base validation runs; the Public flag adds no verification messages of its
			/// own.
			/// </summary>
			protected override void ValidateProperties(global::System.Action<ServiceStudio.Verify.VerifyMessage> addMessage)
			{
				base.ValidateProperties(addMessage);
			}
			#endregion

			#region Getter/Setter
			/// <summary>
			/// The IOnExceptionAction members from here on forward to this class's own properties,
			/// so writes through the interface use the same setters as direct writes; Public, for
			/// example, still goes through SetPublic and its undo step.
			/// </summary>
			string BridaNia.Model.UI.IOnExceptionAction.CreatedBy {
                get {
                    return CreatedBy;
                }
                set {
                    CreatedBy = value;
                }
            }

            string BridaNia.Model.UI.IOnExceptionAction.Description {
                get {
                    return Description;
                }
                set {
                    Description = value;
                }
            }

            string BridaNia.Model.UI.IOnExceptionAction.LastMergedBy {
                get {
                    return LastMergedBy;
                }
                set {
                    LastMergedBy = value;
                }
            }

            System.DateTime BridaNia.Model.UI.IOnExceptionAction.LastMergedDate {
                get {
                    return LastMergedDate;
                }
                set {
                    LastMergedDate = value;
                }
            }

            string BridaNia.Model.UI.IOnExceptionAction.LastModifiedBy {
                get {
                    return LastModifiedBy;
                }
                set {
                    LastModifiedBy = value;
                }
            }

            System.DateTime BridaNia.Model.UI.IOnExceptionAction.LastModifiedDate {
                get {
                    return LastModifiedDate;
                }
                set {
                    LastModifiedDate = value;
                }
            }

            bool BridaNia.Model.UI.IOnExceptionAction.Public {
                get {
                    return Public;
                }
                set {
                    Public = value;
                }
            }

            /// <summary>
            /// Ids come from GetTextResourcesIds rather than from a stored list.
            /// </summary>
            System.Collections.Generic.IEnumerable<string> BridaNia.Model.UI.IOnExceptionAction.TextResourcesIds {
                get {
                    return GetTextResourcesIds();
                }
            }

            /// <summary>
            /// Each read builds a new sequence wrapper, given a delegate that returns
            /// LocalVariables and an identity conversion for the elements, rather than a copy of
            /// the collection.
            /// </summary>
            BridaNia.Model.ISequence<BridaNia.Model.ILocalVariable> BridaNia.Model.UI.IOnExceptionAction.LocalVariables {
                get {
                    return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.ILocalVariable, Variables.LocalVariable>(() => { return LocalVariables; }, c => { return c; });
                }
            }

            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.UI.IOnExceptionAction.Metadata {
                get {
                    return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => { return Metadata; }, c => { return c; });
                }
            }

            /// <summary>
            /// Filters the flow's nodes with OfType, so nodes that do not implement IActionNode are
            /// left out; the filter is lazy and re-reads Nodes on each enumeration.
            /// </summary>
            System.Collections.Generic.IEnumerable<BridaNia.Model.Logic.Nodes.IActionNode> BridaNia.Model.UI.IOnExceptionAction.Nodes {
                get {
                    return System.Linq.Enumerable.OfType<BridaNia.Model.Logic.Nodes.IActionNode>(this.Nodes);
                }
            }

            /// <summary>
            /// Both a missing TextResources object and a null Resources list produce an empty
            /// sequence, so callers never receive null.
            /// </summary>
            System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IOnExceptionAction.TextResources {
                get {
                    System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> res = TextResources?.Resources;
                    return res ?? System.Linq.Enumerable.Empty<BridaNia.Model.ITextResource>();
                }
            }

            /// <summary>
            /// The API key is converted with ToObjectKey before the local variable is created with
            /// this flow as its owner.
            /// </summary>
            BridaNia.Model.ILocalVariable BridaNia.Model.UI.IOnExceptionAction.CreateLocalVariable(string name, BridaNia.Model.IKey key) {
                return new Variables.LocalVariable(this, ToObjectKey(key), name);
            }

            /// <summary>
            /// Metadata is created with a null key and the given managedBy value, leaving the key
            /// to the factory.
            /// </summary>
            T BridaNia.Model.UI.IOnExceptionAction.CreateMetadata<T>(string name, string managedBy) {
                return ServiceStudio.Model.API.ModelFactory.Create<T>(this, null, name, managedBy);
            }

            /// <summary>
            /// The new node is created under this flow with the converted key, then placed at its
            /// default position before it is returned.
            /// </summary>
            T BridaNia.Model.UI.IOnExceptionAction.CreateNode<T>(string name, BridaNia.Model.IKey key) {
                return ServiceStudio.Model.API.V1.ModelExtensions.AtDefaultPosition(ServiceStudio.Model.API.ModelFactory.Create<T>(this, ToObjectKey(key), name));
            }

            /// <summary>
            /// The API culture value is converted to a CultureInfo before the translation is
            /// created or updated.
            /// </summary>
            void BridaNia.Model.UI.IOnExceptionAction.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) {
                CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value);
            }

            /// <summary>
            /// Forwards to CreateOrUpdateTranslationBehavior, so a behavior for an id that has none
            /// yet is created rather than rejected.
            /// </summary>
            void BridaNia.Model.UI.IOnExceptionAction.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) {
                CreateOrUpdateTranslationBehavior(id, behavior);
            }

            /// <summary>
            /// The signature interface exposes read-only views of the same values as the action
            /// interface above.
            /// </summary>
            string BridaNia.Model.UI.IOnExceptionActionSignature.CreatedBy {
                get {
                    return CreatedBy;
                }
            }

            string BridaNia.Model.UI.IOnExceptionActionSignature.Description {
                get {
                    return Description;
                }
            }

            string BridaNia.Model.UI.IOnExceptionActionSignature.LastMergedBy {
                get {
                    return LastMergedBy;
                }
            }

            System.DateTime BridaNia.Model.UI.IOnExceptionActionSignature.LastMergedDate {
                get {
                    return LastMergedDate;
                }
            }

            string BridaNia.Model.UI.IOnExceptionActionSignature.LastModifiedBy {
                get {
                    return LastModifiedBy;
                }
            }

            System.DateTime BridaNia.Model.UI.IOnExceptionActionSignature.LastModifiedDate {
                get {
                    return LastModifiedDate;
                }
            }

            /// <summary>
            /// Name is the only signature member with a setter; it forwards to SetName.
            /// </summary>
            string BridaNia.Model.UI.IOnExceptionActionSignature.Name {
                get {
                    return Name;
                }
                set {
                    SetName(value);
                }
            }
			#endregion
			#endregion
		}
	}
}
#pragma warning restore
