/*
 * Two flow model classes are defined here. NonQueueSMSPreparation answers, for a requested child
 * type, which of its node or metadata collections may hold children of that exact type. It also
 * lists its four child collections, creates its own scope entry and scope cache, and runs
 * OnAfterInit under the write lock when it is built with a parent. OnSubmitAction always has the
 * name "OnSubmit", a WebBlock parent and a Description string. The Description setter normalizes
 * the value, records an undo change and raises a property update under the write lock. Its
 * property list is built lazily with Description added, and validation caps Description at 2000
 * characters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using BridaNia.RuntimeCommon;
namespace ServiceStudio.Model
{
	public static partial class Flows
	{
		#region NonQueueSMSPreparation
		public sealed partial class NonQueueSMSPreparation : AbstractSMSPreparationFlow
		{
			#region GetCollectionsThatMayHaveChildrenOfTypeDirectly
			/// <summary>
			/// Enumerates the collection metadata
			/// of the children collections
			/// that may have the children of type <typeparamref name="Type"/>.
			/// </summary>
			[DebuggerNonUserCode]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<
				#region Type
				Type
				#endregion
			>()
			{
				#region typeof(Type) == typeof(AbstractNode)
				// This method is an iterator, so none of these checks run until the caller
				// enumerates the result. Each branch compares exact type identity, not
				// assignability, so a subtype that is not listed here falls through to the final
				// else. For example, asking for Nodes.If yields only the collection of nodes not
				// shown in the tree.
				if (typeof(Type) == typeof(AbstractNode))
				{
					// Both node collections may hold any AbstractNode, so both are yielded, shown
					// first. The text resources collection is never yielded by this method,
					// whatever type is asked for.
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				#endregion
				#region typeof(Type) == typeof(Interfaces.IDestination)
				else if (typeof(Type) == typeof(Interfaces.IDestination))
				{
					// IDestination children are looked for only among the nodes not shown in the
					// eSpace tree.
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				#endregion
				#region typeof(Type) == typeof(Interfaces.IDownloadAndOpenTarget)
				else if (typeof(Type) == typeof(Interfaces.IDownloadAndOpenTarget))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				#endregion
				#region typeof(Type) == typeof(Interfaces.IInputParametersConsumer)
				else if (typeof(Type) == typeof(Interfaces.IInputParametersConsumer))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				#endregion
				#region typeof(Type) == typeof(Interfaces.IInputParametersProvider)
				else if (typeof(Type) == typeof(Interfaces.IInputParametersProvider))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				#endregion
				#region typeof(Type) == typeof(Interfaces.IIntermediateObject)
				else if (typeof(Type) == typeof(Interfaces.IIntermediateObject))
				{
					// This is the only branch that yields the metadata collection, so
					// IIntermediateObject children are looked for there and nowhere else.
					yield return MetadataCollectionMetadata;
				}
				#endregion
				#region typeof(Type) == typeof(Interfaces.INodeWithFlowInNameUsedInReference)
				else if (typeof(Type) == typeof(Interfaces.INodeWithFlowInNameUsedInReference))
				{
					// Unlike most interface branches, this one yields only the shown collection.
					yield return NodesShownInESpaceTreeCollectionMetadata;
				}
				#endregion
				#region typeof(Type) == typeof(Interfaces.IObjectWithCalculatedName)
				else if (typeof(Type) == typeof(Interfaces.IObjectWithCalculatedName))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				#endregion
				#region typeof(Type) == typeof(Interfaces.IObjectWithChangeTracking)
				else if (typeof(Type) == typeof(Interfaces.IObjectWithChangeTracking))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				#endregion
				#region typeof(Type) == typeof(Interfaces.IObjectWithDestinationProperty)
				else if (typeof(Type) == typeof(Interfaces.IObjectWithDestinationProperty))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				#endregion
				#region typeof(Type) == typeof(Interfaces.IObjectWithLicensedCache)
				else if (typeof(Type) == typeof(Interfaces.IObjectWithLicensedCache))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				#endregion
				#region typeof(Type) == typeof(Interfaces.IObjectWithMetadata)
				else if (typeof(Type) == typeof(Interfaces.IObjectWithMetadata))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				#endregion
				#region typeof(Type) == typeof(Interfaces.IObjectWithPropertiesReferedByName)
				else if (typeof(Type) == typeof(Interfaces.IObjectWithPropertiesReferedByName))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				#endregion
				#region typeof(Type) == typeof(Interfaces.IObjectWithTypeProperty)
				else if (typeof(Type) == typeof(Interfaces.IObjectWithTypeProperty))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				#endregion
				#region typeof(Type) == typeof(Interfaces.IObjectWithWritableLabel)
				else if (typeof(Type) == typeof(Interfaces.IObjectWithWritableLabel))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				#endregion
				#region typeof(Type) == typeof(Interfaces.IObjectWithWritableName)
				else if (typeof(Type) == typeof(Interfaces.IObjectWithWritableName))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				#endregion
				#region typeof(Type) == typeof(Interfaces.IReferedByName)
				else if (typeof(Type) == typeof(Interfaces.IReferedByName))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				#endregion
				#region typeof(Type) == typeof(Interfaces.IRefreshQueryTarget)
				else if (typeof(Type) == typeof(Interfaces.IRefreshQueryTarget))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				#endregion
				#region typeof(Type) == typeof(Interfaces.ITestableObject)
				else if (typeof(Type) == typeof(Interfaces.ITestableObject))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				#endregion
				#region typeof(Type) == typeof(Interfaces.ITreeElementWithTypeHierarchyRoot)
				else if (typeof(Type) == typeof(Interfaces.ITreeElementWithTypeHierarchyRoot))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				#endregion
				#region typeof(Type) == typeof(Interfaces.ITypeSuggestionsProvider)
				else if (typeof(Type) == typeof(Interfaces.ITypeSuggestionsProvider))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				#endregion
				#region typeof(Type) == typeof(Interfaces.IWatchable)
				else if (typeof(Type) == typeof(Interfaces.IWatchable))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				#endregion
				#region typeof(Type) == typeof(Nodes.AbstractContentNode)
				else if (typeof(Type) == typeof(Nodes.AbstractContentNode))
				{
					// The content node types (this one and the SMS, web and interactive web
					// variants below) map only to the collection of nodes shown in the tree.
					yield return NodesShownInESpaceTreeCollectionMetadata;
				}
				#endregion
				#region typeof(Type) == typeof(Nodes.AbstractDataSet)
				else if (typeof(Type) == typeof(Nodes.AbstractDataSet))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				#endregion
				#region typeof(Type) == typeof(Nodes.AbstractExecuteAction)
				else if (typeof(Type) == typeof(Nodes.AbstractExecuteAction))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				#endregion
				#region typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode)
				else if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				#endregion
				#region typeof(Type) == typeof(Nodes.AbstractQuery)
				else if (typeof(Type) == typeof(Nodes.AbstractQuery))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				#endregion
				#region typeof(Type) == typeof(Nodes.AbstractSMSContentNode)
				else if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
				}
				#endregion
				#region typeof(Type) == typeof(Nodes.AbstractWebContentNode)
				else if (typeof(Type) == typeof(Nodes.AbstractWebContentNode))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
				}
				#endregion
				#region typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode)
				else if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
				}
				#endregion
				#region typeof(Type) == typeof(Nodes.AdvancedQuery)
				else if (typeof(Type) == typeof(Nodes.AdvancedQuery))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				#endregion
				#region typeof(Type) == typeof(Nodes.Assign)
				else if (typeof(Type) == typeof(Nodes.Assign))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				#endregion
				#region typeof(Type) == typeof(Nodes.Comment)
				else if (typeof(Type) == typeof(Nodes.Comment))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				#endregion
				#region typeof(Type) == typeof(Nodes.DataSet)
				else if (typeof(Type) == typeof(Nodes.DataSet))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				#endregion
				#region typeof(Type) == typeof(Nodes.End)
				else if (typeof(Type) == typeof(Nodes.End))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				#endregion
				#region typeof(Type) == typeof(Nodes.ErrorHandler)
				else if (typeof(Type) == typeof(Nodes.ErrorHandler))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				#endregion
				#region typeof(Type) == typeof(Nodes.ExcelToRecordList)
				else if (typeof(Type) == typeof(Nodes.ExcelToRecordList))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				#endregion
				#region typeof(Type) == typeof(Nodes.ForEach)
				else if (typeof(Type) == typeof(Nodes.ForEach))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				#endregion
				#region typeof(Type) == typeof(Nodes.If)
				else if (typeof(Type) == typeof(Nodes.If))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				#endregion
				#region typeof(Type) == typeof(Nodes.JSONDeserialize)
				else if (typeof(Type) == typeof(Nodes.JSONDeserialize))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				#endregion
				#region typeof(Type) == typeof(Nodes.JSONSerialize)
				else if (typeof(Type) == typeof(Nodes.JSONSerialize))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				#endregion
				#region typeof(Type) == typeof(Nodes.QueueBulkSMS)
				else if (typeof(Type) == typeof(Nodes.QueueBulkSMS))
				{
					// QueueBulkSMS is looked for among the shown nodes, while QueueInteractiveSMS
					// below is looked for among the nodes not shown.
					yield return NodesShownInESpaceTreeCollectionMetadata;
				}
				#endregion
				#region typeof(Type) == typeof(Nodes.QueueInteractiveSMS)
				else if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				#endregion
				#region typeof(Type) == typeof(Nodes.RaiseError)
				else if (typeof(Type) == typeof(Nodes.RaiseError))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				#endregion
				#region typeof(Type) == typeof(Nodes.RecordListToExcel)
				else if (typeof(Type) == typeof(Nodes.RecordListToExcel))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				#endregion
				#region typeof(Type) == typeof(Nodes.SimpleQuery)
				else if (typeof(Type) == typeof(Nodes.SimpleQuery))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				#endregion
				#region typeof(Type) == typeof(Nodes.SMSDestination)
				else if (typeof(Type) == typeof(Nodes.SMSDestination))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				#endregion
				#region typeof(Type) == typeof(Nodes.Start)
				else if (typeof(Type) == typeof(Nodes.Start))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				#endregion
				#region typeof(Type) == typeof(Nodes.Switch)
				else if (typeof(Type) == typeof(Nodes.Switch))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				#endregion
				#region Others
				else
				{
					// For any type not matched above, nothing is yielded, so the caller gets an
					// empty sequence after this check returns. The check runs only when
					// enumeration starts, not when the method is called.
					CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
				}
				#endregion
			}
			#endregion
			#region ChildCollections
			/// <summary>
			/// Enumerates the child collection metadata objects.
			/// </summary>
			public sealed override IEnumerable<CollectionMetadata> ChildCollections
			{
				get
				{
					// The collections come in a fixed order: text resources, shown nodes, nodes
					// not shown, then metadata. Each read of the property starts a new iterator.
					yield return TextResourcesCollectionMetadata;
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield return MetadataCollectionMetadata;
				}
			}
			#endregion
			#region Constructors
			/// <summary>
			/// Constructor for class <see cref="NonQueueSMSPreparation"/>.
			/// </summary>
			public NonQueueSMSPreparation(Nodes.AbstractNonQueueSMSContentNode parent) : this((Interfaces.IParent<NonQueueSMSPreparation>)parent)
			{
			}
			/// <summary>
			/// Constructor for class <see cref="NonQueueSMSPreparation"/>.
			/// </summary>
			public NonQueueSMSPreparation(Nodes.WaitForMessage parent) : this((Interfaces.IParent<NonQueueSMSPreparation>)parent)
			{
			}
			/// <summary>
			/// Constructor for class <see cref="NonQueueSMSPreparation"/>.
			/// </summary>
			public NonQueueSMSPreparation(Interfaces.IParent<NonQueueSMSPreparation> parent) : base(parent.AsAbstractObject)
			{
				// The lock is taken before OnAfterInit and released in finally, so an exception
				// thrown by OnAfterInit still releases it. The two typed-parent constructors above
				// forward here after casting their argument to IParent<NonQueueSMSPreparation>.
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
			/// This key-only constructor runs no OnAfterInit and takes no lock, unlike the
			/// constructors that receive a parent.
			/// </summary>
			private NonQueueSMSPreparation(BridaNia.ObjectKeys.ObjectKey key) : base(key)
			{
			}
			/// <summary>
			/// This constructor takes a parent and an explicit key and runs the same locked
			/// OnAfterInit step as the public parent constructor. The undo-reader constructor below
			/// skips that step.
			/// </summary>
			[ModelAPIConstructor]
			internal NonQueueSMSPreparation(Interfaces.IParent<NonQueueSMSPreparation> parent, BridaNia.ObjectKeys.ObjectKey key) : base(parent.AsAbstractObject, key)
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
			/// Constructor of class <see cref="NonQueueSMSPreparation" /> for the use of <see cref="Undo.IUndoDeserializer" />.
			/// </summary>
			public NonQueueSMSPreparation(Undo.IUndoDeserializer reader) : base(reader)
			{
			}
			#endregion
			#region AsScopeEntry
			/// <summary>
			/// Gets the <see cref="Scope.ScopeEntry" /> that represents this <see cref="NonQueueSMSPreparation" />.
			/// </summary>
			public sealed override Scope.ScopeEntry AsScopeEntry(Scope.ScopeEntry parent, AbstractObject context)
			{
				// Each call creates a new entry that binds this flow to the given parent entry and
				// context. Nothing is cached at this level.
				return new NonQueueSMSPreparationScopeEntry(parent, context, this);
			}
			#endregion
			#region Nested classes
			/// <summary>
			/// Constructs the <see cref="Scope.ScopeCache" /> that will hold the top-level scope entries for objects of type <see cref="NonQueueSMSPreparation" />.
			/// </summary>
			protected override Scope.ScopeCache CreateTopLevelScopeEntriesCache()
			{
				// The cache is tied to this instance, so each flow has its own top-level scope
				// entries.
				return new NonQueueSMSPreparationScopeCache(this);
			}
			#endregion
		}
		#endregion
		#region OnSubmitAction
		/// <summary>
		/// The OnSubmit action of a web block.
		/// </summary>
		public sealed partial class OnSubmitAction : AbstractContentNodeActionFlow, Interfaces.IObjectWithDescription
		{
			/// <summary>
			/// Backing field for Description. It holds the normalized value and is changed only
			/// inside SetDescription.
			/// </summary>
			private string _description;
			/// <summary>
			/// Cache for Properties. It stays null until the first read, then holds the built
			/// array.
			/// </summary>
			private IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
			#region AbstractContentNodeActionFlowKind
			/// <summary>
			/// For a given <see cref="AbstractContentNodeActionFlow"/> gets its
			/// <see cref="AbstractContentNodeActionFlowKind"/>.
			/// </summary>
			public sealed override AbstractContentNodeActionFlowKind AbstractContentNodeActionFlowKind
			{
				get
				{
					// Returns the Instance member of the kind type closed over the nested Kind
					// type, rather than building a new kind object on each read.
					return AbstractContentNodeActionFlowKind<Kind>.Instance;
				}
			}
			#endregion
			#region Description
			private void SetDescription(string value, SetReason reason)
			{
				// Normalization happens before the comparison, so a value that normalizes to the
				// current one records no undo step and raises no update.
				value = StringUtils.FixEmptyStringAndNormalizeNewLines(value);
				// The equality check runs before the lock is taken. Only an actual change enters
				// the locked block.
				if (_description != value)
				{
					EnterWriteLock();
					try
					{
						// The undo change is created before the assignment, while the getter still
						// returns the old value.
						Undo.Operations.CreateChangeField<OnSubmitAction, string>(this, _descriptionGetter, _descriptionSetter, DescriptionPropertyDescriptor.PropertyCSharpType);
						_description = value;
						// Listeners are notified after the field holds the new value. The finally
						// block then releases the lock, even if notification throws.
						OnPropertyUpdate(DescriptionPropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}
			/// <summary>
			/// Gets or sets the value of the Description
			/// property of this <see cref="OnSubmitAction"/>
			/// instance.
			/// </summary>
			public string Description
			{
				get
				{
					return _description;
				}
				set
				{
					// Every assignment through the public property passes
					// SetReason.PropertyChanged.
					SetDescription(value, SetReason.PropertyChanged);
				}
			}
			#endregion
			#region Name
			/// <summary>
			/// The name of this <see cref="OnSubmitAction"/> node.
			/// </summary>
			public sealed override string Name
			{
				get
				{
					// The name is a constant with no setter, so every OnSubmitAction reports
					// "OnSubmit".
					return "OnSubmit";
				}
			}
			#endregion
			#region Parent
			/// <summary>
			/// The parent of this <see cref="OnSubmitAction"/>.
			/// </summary>
			public new Nodes.WebBlock Parent
			{
				get
				{
					// The base parent is cast to WebBlock. A parent of another type makes the cast
					// throw InvalidCastException, and a null parent comes back as null.
					return (Nodes.WebBlock)GetParent();
				}
			}
			#endregion
			#region Execute
			/// <summary>
			/// Executes the <see cref="ParentDependentAction" /> on this <see cref="OnSubmitAction" />.
			/// </summary>
			public sealed override void Execute(ParentDependentAction action)
			{
				// The action gets the WebBlock parent and this node, with OnSubmitAction as its
				// type argument.
				action.Execute<OnSubmitAction>(Parent, this);
			}
			#endregion
			#region Accept
			/// <summary>
			/// Accepts the specified visitor.
			/// </summary>
			[DebuggerNonUserCode]
			public sealed override void Accept(Visitor visitor)
			{
				// Double dispatch: the static type of this picks the Visit overload for
				// OnSubmitAction.
				visitor.Visit(this);
			}
			#endregion
			#region CallOnEnterOfVisitor
			/// <summary>
			/// Accepts the specified <see cref="RecursiveVisitor" />, by calling its
			/// <see cref="RecursiveVisitor.OnEnter(OnSubmitAction)" />.
			/// </summary>
			[DebuggerNonUserCode]
			protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
			{
				// The VisitorResult from OnEnter is passed back unchanged to the base traversal.
				return visitor.OnEnter(this);
			}
			#endregion
			#region CallOnExitOfVisitor
			/// <summary>
			/// Accepts the specified <see cref="RecursiveVisitor" />, by calling its
			/// <see cref="RecursiveVisitor.OnExit(OnSubmitAction)" />.
			/// </summary>
			[DebuggerNonUserCode]
			protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
			{
				// This is the exit half of the recursive visit, matching the OnEnter call above.
				visitor.OnExit(this);
			}
			#endregion
			#region Properties
			/// <summary>
			/// Gets the properties for this kind of object.
			/// </summary>
			public override IEnumerable<PropertyDescriptors.PropertyDescriptor> Properties
			{
				get
				{
					// The list is built once per instance. With N base descriptors it becomes an
					// array of N+1, with Description last. ToArray fixes the list, so later reads
					// return the same array without running Concat again.
					if (properties == null)
					{
						properties = base.Properties.Concat(new PropertyDescriptors.PropertyDescriptor[]
						{
							DescriptionPropertyDescriptor
						}).ToArray();
					}
					return properties;
				}
			}
			#endregion
			#region GetPropertyByName
			/// <summary>
			/// Gets a <see cref="PropertyDescriptors.PropertyDescriptor"/> by its name.
			/// </summary>
			public override PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
			{
				// Description is checked before the base lookup, so if a base descriptor had the
				// same name, this one would be returned.
				if (name == DescriptionPropertyDescriptor.Name)
				{
					return DescriptionPropertyDescriptor;
				}
				#region Others
				return base.GetPropertyByName(name);
				#endregion
			}
			#endregion
			#region ValidateProperties
			/// <summary>
			/// Validates the properties of this <see cref="OnSubmitAction"/>.
			/// </summary>
			protected override void ValidateProperties(Action<Verify.VerifyMessage> addMessage)
			{
				// Base validation runs first, so its messages come before the Description length
				// check. Both checks report through the same addMessage callback.
				base.ValidateProperties(addMessage);
				#region Description
				// Reports through addMessage when Description exceeds 2000 characters, a limit the
				// setter itself does not enforce.
				DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);
				#endregion
			}
			#endregion
		}
		#endregion
	}
}
