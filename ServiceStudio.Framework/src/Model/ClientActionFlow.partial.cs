/*
 * Defines the ClientActionFlow model object, which adds one optional folder reference to what it
 * inherits from AbstractClientActionFlow. That folder travels through undo serialization, XML load
 * and save, reference replacement and cleanup, merge, merge events and the refresh after an import
 * or merge. In every one of these the base class runs first and the folder is handled after it.
 * The class also answers which child collections can hold a given child type, builds its property
 * descriptor lists once per type and shares them across all instances, and uses the folder for its
 * display name and view parent.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model
{
	public static partial class NRFlows
	{
		#region ClientActionFlow
		public sealed partial class ClientActionFlow : AbstractClientActionFlow, IObjectWithModelFolder, ServiceStudio.Model.Interfaces.IReferer
		{
			/// <summary>
			/// Lazily built descriptor list shared by every ClientActionFlow; it holds only the
			/// members declared in this class.
			/// </summary>
			private static List<IPropertyDescriptor> specificProperties;
			/// <summary>
			/// Lazily built list of the five descriptors inherited from AbstractClientActionFlow,
			/// shared by every instance.
			/// </summary>
			private static List<IPropertyDescriptor> inheritedProperties;
			/// <summary>
			/// Cached merged and ordered descriptor list that PropertyCollection returns to all
			/// instances once it is built.
			/// </summary>
			private static List<IPropertyDescriptor> propertyCollection;
			#region Constructors

			/// <summary>
			/// Casts the ESpace to IParent&lt;ClientActionFlow&gt; and forwards to the general
			/// constructor, so both paths run the same initialization.
			/// </summary>
			public ClientActionFlow(ESpace parent, string name)
				: this((IParent<ClientActionFlow>)parent, name)
			{
			}

			public ClientActionFlow(IParent<ClientActionFlow> parent, string name)
				: base(((IObject)parent).AsAbstractObject, name)
			{
				// OnAfterInit runs while this object's write lock is held.
				this.EnterWriteLock();
				try
				{
					// The finally block releases the lock even if OnAfterInit throws, so the new
					// object is never left locked.
					this.OnAfterInit();
				}
				finally
				{
					this.ExitWriteLock();
				}
			}

			/// <summary>
			/// Key-only constructor that skips OnAfterInit and the write lock.
			/// </summary>
			private ClientActionFlow(ObjectKey key)
				: base(key)
			{
			}

			/// <summary>
			/// Works like the public parent constructor, except that the caller supplies the
			/// ObjectKey instead of leaving it to the base class.
			/// </summary>
			[ModelAPIConstructor]
			internal ClientActionFlow(IParent<ClientActionFlow> parent, ObjectKey key, string name): base(((IObject)parent).AsAbstractObject, key, name)
			{
				this.EnterWriteLock();
				try
				{
					this.OnAfterInit();
				}
				finally
				{
					this.ExitWriteLock();
				}
			}
			#endregion

			#region FormalParameters

			#region Folder (property)
			/// <summary>
			/// This one static metadata instance identifies the Folder property everywhere in this
			/// class: serialization gates, XML references, merge skipping, merge events and the
			/// interface below.
			/// </summary>
			public static readonly PropertyMetadata FolderPropertyMetadata = new PropertyMetadata(
																	"Folder",
																	"Folder",
																	true, // isFileProperty
																	string.Empty,
																	true, //diffByValue
																	false, // canBeMerged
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
																	true // NOT Copied / Duplicated
																	);

			/// <summary>
			/// The descriptor reads and writes through the Folder property. Its metadata lambda
			/// ignores the instance and always returns the static FolderPropertyMetadata.
			/// </summary>
			static readonly ModelObjectPropertyDescriptor<ClientActionFlow, AbstractModelFolder> FolderPropertyDescriptor = new ModelObjectPropertyDescriptor<ClientActionFlow, AbstractModelFolder>(new PropertyDescriptorInfo(
																	BridaNia.MetaModel.Enumerations.PropertyType.Folder,
																	"Folder",
																	"Folder",
																	null,
																	null,
																	false,
																	false,
																	false,
																	false,
																	false,
																	true,
																	false,
																	(IObject obj) => { return null; },
																	null
																	),
																	(ClientActionFlow o) =>
																	{
																		// The same metadata object is returned for every
																		// instance.
																		return FolderPropertyMetadata;
																	},
																	(ClientActionFlow obj) => { return obj.Folder; },
																	(ClientActionFlow obj, AbstractModelFolder val) => { obj.Folder = val; });

			/// <summary>
			/// Explicit interface implementation, so code that only sees IObjectWithModelFolder
			/// gets the same static metadata as FolderPropertyMetadata.
			/// </summary>
			BridaNia.MetaModel.IPropertyMetadata IObjectWithModelFolder.FolderPropertyMetadata
			{
				get
				{
					return FolderPropertyMetadata;
				}
			}
			#endregion
			#endregion

			#region Serialization
            /// <summary>
            /// The folder is read straight after the base state, the same position at which
            /// Serialize writes it after base.Serialize.
            /// </summary>
            public ClientActionFlow(IUndoDeserializer reader)
				: base(reader)
			{
				// Assigns the field directly, so SetFolder does not run during deserialization.
				reader.Read(out _folder);
			}

			public override void Serialize(IBinarySerializer writer)
			{
				base.Serialize(writer);

				// The folder is written only when the writer accepts the Folder metadata.
				if(writer.ShouldSerialize(FolderPropertyMetadata))
				{
					writer.Write(this._folder);
				}
			}

			public override void LoadPropertyAttributes(IObjectAttributeReader loader)
			{
				base.LoadPropertyAttributes(loader);

				// Resolves the reference through the loader and stores it in the field directly,
				// without going through the Folder setter or SetFolder.
				this._folder = loader.LoadReference<AbstractModelFolder>(this, FolderPropertyMetadata);
			}

			public override void SavePropertyAttributes(IXmlSerializer saver)
			{
				base.SavePropertyAttributes(saver);

				// Writes the reference only when the saver decides the Folder property should be
				// saved for this object. It passes the current folder, or null when there is none.
				if(saver.ShouldSave(this, FolderPropertyMetadata))
				{
					saver.SaveReference(this, FolderPropertyMetadata, null, this._folder == null ? null : this._folder);
				}
			}

			public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
			{
				base.ReplaceReferences(previousObject, newObject);

				// Matches by reference identity, so only the exact folder instance this flow holds
				// triggers a replacement.
				if (this._folder != null && ReferenceEquals(previousObject, this._folder))
				{
					// The 'as' cast yields null when the replacement is not an
					// AbstractModelFolder, so the folder is then cleared instead of a cast
					// exception being thrown.
					AbstractModelFolder newValue = newObject as AbstractModelFolder;
					// Goes through SetFolder with ReferenceReplaced as the reason, unlike
					// CleanupReferences, which writes the field. For example, replacing folder A
					// with folder B calls SetFolder(B).
					SetFolder(newValue, SetReason.ReferenceReplaced);
				}
			}

			public override void CleanupReferences(AbstractObject previousObject)
			{
				base.CleanupReferences(previousObject);
				// Debug assertion that the owning eSpace is not tracking changes while references
				// are cleaned up.
				DebugExtensions.MustBeFalse(OwnerESpace.TrackChanges);

				// If the folder being removed is the one this flow holds, the field is nulled
				// directly, with no SetFolder reason or update event.
				if (this._folder != null && ReferenceEquals(previousObject, this._folder))
				{
					this._folder = null;
				}
			}
			#endregion

			#region IReferer implementation
			public override IEnumerable<AbstractObject> ReferedObjects
			{
				get
				{
					// Lazy iterator: the base referenced objects come first, then the folder, and
					// only when one is set.
					foreach(AbstractObject referedObject in base.ReferedObjects)
					{
						yield return referedObject;
					}
					if (_folder != null)
					{
						yield return _folder;
					}
				}
			}
			#endregion
			#region ReferenceReplacement
			protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
			{
				base.CallEventsForMergedProperties(wasSet);
				// Raises the Folder update event only when the merge reported that it set Folder.
				if (wasSet(FolderPropertyMetadata))
				{
					this.OnPropertyUpdate(FolderPropertyMetadata);
				}
			}
			#endregion

			#region Merge
			internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
			{
				// The base properties are merged before Folder, so skipping Folder below does not
				// undo the base merge.
				base.MergeRegularProperties(skippedProperties);
				ClientActionFlow foreignObject = (ClientActionFlow)Match.ForeignObject;
				// A skipped Folder is recorded in skippedProperties for the caller and left
				// unchanged. The return ends the method because Folder is the last property merged
				// here.
				if (Match.SkipProperty(FolderPropertyMetadata))
				{
					skippedProperties.Add(FolderPropertyMetadata);
					return;
				}
				AbstractModelFolder foreignFolder = foreignObject.Folder;
				// Maps the foreign side's folder to its local counterpart through the match tree.
				// A null foreign folder stays null without a lookup.
				AbstractModelFolder localFolder = foreignFolder == null ? null : (AbstractModelFolder)MatchTree.ForeignToLocal(foreignFolder);
				// A local folder that is a zombie is treated as absent. For example, if foreign
				// folder F maps to a zombie local L, the flow ends up with no folder.
				if (localFolder != null && localFolder.IsZombie)
				{
					localFolder = null;
				}
				// SetFolder is called with the Merge reason even when the result is null or equals
				// the current folder.
				SetFolder(localFolder, SetReason.Merge);
			}
			#endregion

			#region Scope
			/// <summary>
			/// Always returns false, so this flow is never excluded from scope, whatever the
			/// context or the property being edited.
			/// </summary>
			protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
			{
				return false;
			}

			/// <summary>
			/// Wraps this flow in a ClientActionFlowScopeEntry under the given parent entry and
			/// context.
			/// </summary>
			public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
			{
				return new ClientActionFlowScopeEntry(parent, context, this);
			}

			protected override ScopeCache CreateTopLevelScopeEntriesCache()
			{
				// The top-level scope cache is bound to this flow instance.
				return new ClientActionFlowScopeCache(this);
			}
			#endregion

			#region RefreshState
			protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
			{
				base.InnerRefreshState(reason, wasSet, additionalDataGetter);
				// The folder value is coerced only after an import or merge; other refresh reasons
				// run just the base refresh.
				if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
				{
					FolderPropertyDescriptor.CoerceValueAndKeepPrevious(this);
				}
			}
			#endregion

			#region GetChildren
			public sealed override IEnumerable<CollectionMetadata> ChildCollections
			{
				get
				{
					// All seven child collections are yielded in this fixed order, starting with
					// text resources.
					yield return TextResourcesCollectionMetadata;
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield return LocalVariablesCollectionMetadata;
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield return MetadataCollectionMetadata;
				}
			}

			/// <summary>
			/// Maps T to the child collections that can hold it by exact type equality, not
			/// assignability: a subtype of a listed type does not match and falls through. A
			/// matching branch yields its collections and stops. An unlisted T yields nothing and
			/// reaches the selector type check at the end, which runs only when the caller
			/// enumerates that far. No branch yields TextResourcesCollectionMetadata.
			/// </summary>
			[DebuggerNonUserCode]
			[SuppressMessage("BridaNia.Internal", "OS0005:Suppress this warning on all properties that can be used to store instances of ESpace objects in the model as named objects resiliently (to delete and undo operations) for nodes that have available explicit change tracking mechanisms (e.g. NodeChanged) and are not tracked by OptimisticNameInfo. (Issue #63277)", Justification = "ClientActionFlow can only be changed with details (never generated)")]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<T>()
			{
				// Generic nodes can sit in either node collection.
				if(typeof(T) == typeof(AbstractNode))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// Variables can come from locals, inputs or outputs. For example, T =
				// AbstractVariable yields exactly these three collections.
				if(typeof(T) == typeof(AbstractVariable))
				{
					yield return LocalVariablesCollectionMetadata;
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;

					yield break;
				}
				// Destinations are looked for only among nodes not shown in the eSpace tree.
				if(typeof(T) == typeof(Interfaces.IDestination))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(T) == typeof(Interfaces.IDownloadAndOpenTarget))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// Parameter interfaces map only to the input and output collections, never to
				// local variables.
				if(typeof(T) == typeof(Interfaces.IInputOrOutputParameter))
				{
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if(typeof(T) == typeof(Interfaces.IInputParameter))
				{
					yield return InputParametersCollectionMetadata;
					yield break;
				}
				if(typeof(T) == typeof(Interfaces.IInputParametersConsumer))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(T) == typeof(Interfaces.IInputParametersProvider))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// Intermediate objects are looked for only in the metadata collection.
				if(typeof(T) == typeof(Interfaces.IIntermediateObject))
				{
					yield return MetadataCollectionMetadata;
					yield break;
				}
				if(typeof(T) == typeof(Interfaces.INodeWithFlowInNameUsedInReference))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(T) == typeof(Interfaces.IObjectThatMayContainJavaScript))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(T) == typeof(Interfaces.IObjectWithCalculatedName))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// Interfaces that nodes and variables share yield all five node and variable
				// collections.
				if(typeof(T) == typeof(Interfaces.IObjectWithChangeTracking))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield return LocalVariablesCollectionMetadata;
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if(typeof(T) == typeof(Interfaces.IObjectWithDefaultValue))
				{
					yield return LocalVariablesCollectionMetadata;
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if(typeof(T) == typeof(Interfaces.IObjectWithDestinationProperty))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(T) == typeof(Interfaces.IObjectWithLicensedCache))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(T) == typeof(Interfaces.IObjectWithMetadata))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield return LocalVariablesCollectionMetadata;
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if(typeof(T) == typeof(Interfaces.IObjectWithPropertiesReferedByName))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield return LocalVariablesCollectionMetadata;
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if(typeof(T) == typeof(Interfaces.IObjectWithTypeProperty))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield return LocalVariablesCollectionMetadata;
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if(typeof(T) == typeof(Interfaces.IObjectWithWritableLabel))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(T) == typeof(Interfaces.IObjectWithWritableName))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield return LocalVariablesCollectionMetadata;
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if(typeof(T) == typeof(Interfaces.IParameter))
				{
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if(typeof(T) == typeof(Interfaces.IReferedByName))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield return LocalVariablesCollectionMetadata;
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if(typeof(T) == typeof(Interfaces.IReferenceableElement))
				{
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if(typeof(T) == typeof(Interfaces.IRefreshQueryTarget))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(T) == typeof(Interfaces.ITestableObject))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(T) == typeof(Interfaces.ITreeElementWithTypeHierarchyRoot))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield return LocalVariablesCollectionMetadata;
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if(typeof(T) == typeof(Interfaces.ITypeSuggestionsProvider))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(T) == typeof(Interfaces.IWatchable))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield return LocalVariablesCollectionMetadata;
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				// Content node types appear only among the nodes shown in the eSpace tree.
				if(typeof(T) == typeof(Nodes.AbstractContentNode))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(T) == typeof(Nodes.AbstractDataSet))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(T) == typeof(Nodes.AbstractExecuteAction))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(T) == typeof(Nodes.AbstractGoToDestinationNode))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(T) == typeof(Nodes.AbstractQuery))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(T) == typeof(Nodes.AbstractSMSContentNode))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(T) == typeof(Nodes.AbstractWebContentNode))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(T) == typeof(Nodes.AbstractWebInteractiveContentNode))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// Concrete flow-step node types such as queries, Assign, If, ForEach and End map
				// only to the nodes not shown in the tree. For example, T = Nodes.If yields one
				// collection.
				if(typeof(T) == typeof(Nodes.AdvancedQuery))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(T) == typeof(Nodes.Assign))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(T) == typeof(Nodes.Comment))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(T) == typeof(Nodes.DataSet))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(T) == typeof(Nodes.End))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(T) == typeof(Nodes.ErrorHandler))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(T) == typeof(Nodes.ExcelToRecordList))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(T) == typeof(Nodes.ForEach))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(T) == typeof(Nodes.If))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(T) == typeof(Nodes.JSONDeserialize))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(T) == typeof(Nodes.JSONSerialize))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// QueueBulkSMS is listed under the shown nodes, while QueueInteractiveSMS below is
				// listed under the not-shown nodes.
				if(typeof(T) == typeof(Nodes.QueueBulkSMS))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(T) == typeof(Nodes.QueueInteractiveSMS))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(T) == typeof(Nodes.RaiseError))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(T) == typeof(Nodes.RecordListToExcel))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(T) == typeof(Nodes.SimpleQuery))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(T) == typeof(Nodes.Start))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(T) == typeof(Nodes.Switch))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(T) == typeof(NRNodes.JavascriptNode))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// Concrete input and output parameter types each map to their own single
				// collection.
				if(typeof(T) == typeof(Variables.AbstractInputParameter))
				{
					yield return InputParametersCollectionMetadata;
					yield break;
				}
				if(typeof(T) == typeof(Variables.AbstractOutputParameter))
				{
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				// Reached only for a T that matches no branch above; the type is handed to the
				// eSpace element selector check.
				AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(T));
			}
			#endregion

			#region Customizations
			public override AbstractObject CustomViewParent
			{
				get
				{
					// Null when no folder is set; otherwise the folder serves as the parent for
					// custom views.
					return this.Folder;
				}
			}
			public override string GetDisplayNameUsedInReference(AbstractObject referer)
			{
				if (this.Folder != null)
				{
					// Prefixes the folder display name with a backslash. For example, folder
					// "Utils" and base name "Calc" give "Utils\Calc"; with no folder the result is
					// just "Calc".
					return this.Folder.DisplayName + @"\" + base.GetDisplayNameUsedInReference(referer);
				}
				else
				{
					return base.GetDisplayNameUsedInReference(referer);
				}
			}
			#endregion

			#region Inherited Properties Management
			protected override List<IPropertyDescriptor> SpecificPropertyCollection
			{
				get
				{
					// Built on first access and then reused. This getter takes no lock itself;
					// PropertyCollection calls it while holding the type lock.
					if (specificProperties == null)
					{
						specificProperties = new List<IPropertyDescriptor> {
																FolderPropertyDescriptor
										, 								};
					}
					return specificProperties;
				}
			}

			/// <summary>
			/// Returns one cached list of the five inherited descriptors followed by Folder, in the
			/// order CustomizePropertiesOrder leaves them.
			/// </summary>
			protected override List<IPropertyDescriptor> PropertyCollection
			{
				get
				{
					// Locking on the type object makes concurrent first reads build the shared
					// lists only once.
					lock (typeof (ClientActionFlow))
					{
						if (inheritedProperties == null)
						{
							inheritedProperties = new List<IPropertyDescriptor> {
									 AbstractClientActionFlow.NamePropertyDescriptor,
									 AbstractClientActionFlow.DescriptionPropertyDescriptor,
									 AbstractClientActionFlow.PublicPropertyDescriptor,
									 AbstractClientActionFlow.IsFunctionPropertyDescriptor,
									 AbstractClientActionFlow.ImagePropertyDescriptor,																};
						}

						// The merged list is built once: inherited descriptors first, then the
						// specific ones, then reordered.
						if (propertyCollection == null)
						{
							propertyCollection = new List<IPropertyDescriptor>();
							propertyCollection.AddRange(inheritedProperties);
							propertyCollection.AddRange(SpecificPropertyCollection);

							// The reordering runs only on that first build; every later call
							// returns the same list instance without reordering it.
							CustomizePropertiesOrder(propertyCollection);
						}

						return propertyCollection;
					}
				}
			}
			#endregion
		}
		#endregion // ClientActionFlow
	}
}
