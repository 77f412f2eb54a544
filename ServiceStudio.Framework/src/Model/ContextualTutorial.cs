/*
 * Defines the contextual tutorial model object inside ScriptFlows: a flow whose children sit in
 * three collections (nodes shown in the eSpace tree, nodes not shown there, and metadata) and
 * which carries one reference property, Folder, to a model folder. Two lookup methods map a
 * requested child type to the collections that may hold such children, either at any depth or
 * directly. The Folder reference is carried through binary undo serialization, XML load and save,
 * merge, reference replacement and cleanup, and the refresh after import or merge. Constructors
 * that take a parent run OnAfterInit under the write lock; the key-only one does not.
 */
using System;
using System.Collections.Generic;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.API;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using BridaNia.Model;
using BridaNia.ObjectKeys;
using BridaNia.MetaModel;
using BridaNia.MetaModel.ModelFeatures;

using ServiceStudio.Commands;
using System.Diagnostics;
namespace ServiceStudio.Model {	
		public static partial class ScriptFlows
		{
			
			public sealed partial class ContextualTutorial : AbstractTutorial, BridaNia.Model.IObjectSignature, IObjectWithModelFolder
			{
				/// <summary>
				/// Static cache behind SpecificPropertyCollection, shared by every
				/// ContextualTutorial and filled on first access to that property.
				/// </summary>
				private static List<IPropertyDescriptor> specificProperties;
				/// <summary>
				/// The three child collections, always in this order: shown nodes, hidden nodes,
				/// metadata. The lookup methods below only ever yield members of this same set.
				/// </summary>
				public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections
				{
					get
					{
						yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
						yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
						yield return AbstractFlow.MetadataCollectionMetadata;
					}
				}

				/// <summary>
				/// Maps a child type to the collections that may contain it at any depth. The test
				/// is exact type equality, not assignability, so a subtype that is not listed falls
				/// to the final else. The yield order differs between cases, so callers should not
				/// rely on shown nodes coming first. Because this is an iterator, none of the body
				/// runs until the result is enumerated.
				/// </summary>
				[System.Diagnostics.DebuggerNonUserCode]
				public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
		        		
				// AbstractNode may sit in either node collection but never in metadata.
				if (typeof(Type) == typeof(AbstractNode)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(AbstractVariable)) {
					// Variables are only looked for among the nodes shown in the tree. For
					// example, GetCollectionsThatMayHaveChildrenOfType<AbstractVariable>() yields
					// exactly one collection.
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(AbstractWidget)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(Argument)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(Assignment)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
					// IIntermediateObject is the only type for which this method yields the
					// metadata collection; every other match yields one or both node collections.
					yield return AbstractFlow.MetadataCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObjectWithCommands)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(Links.Condition)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(Nodes.AbstractContentNode)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(Nodes.AbstractWebContentNode)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(Nodes.Assign)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(Nodes.Comment)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(Nodes.End)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(Nodes.ForEach)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(Nodes.If)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(Nodes.Start)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(Nodes.Switch)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(ScriptNodes.ExecuteScriptAction)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(ScriptNodes.ExecuteTutorialBlock)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(ScriptNodes.Pointer)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(ScriptNodes.Task)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(ScriptNodes.Validate)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(TutorialWidgets.HighlightContainer)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(TutorialWidgets.List)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(TutorialWidgets.SubTask)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(TutorialWidgets.SubTasksContainer)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(Variables.AbstractOutputParameter)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else {
					// For a type with no case, this check is called, and once it returns the
					// sequence ends with no items. The check runs only when the result is
					// enumerated, not when the method is called.
					AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
				}

				}
				/// <summary>
				/// Narrower form of the lookup above that lists only collections holding the type
				/// as an immediate child. Types missing here, such as AbstractVariable,
				/// AbstractWidget or Argument, reach the else branch and yield nothing, even though
				/// the any-depth method names a collection for them.
				/// </summary>
				[System.Diagnostics.DebuggerNonUserCode]
				public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
		        		
				// AbstractNode may be a direct child of either node collection.
				if (typeof(Type) == typeof(AbstractNode)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination)) {
					// Here a destination is a direct child only of the hidden-node collection,
					// while the any-depth method also yields the shown one.
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
					// Only IIntermediateObject yields the metadata collection, and here it yields
					// nothing else, since the node collections can hold such objects only further
					// down.
					yield return AbstractFlow.MetadataCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(Nodes.AbstractContentNode)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(Nodes.AbstractWebContentNode)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(Nodes.Assign)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(Nodes.Comment)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(Nodes.End)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(Nodes.ForEach)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(Nodes.If)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(Nodes.Start)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(Nodes.Switch)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(ScriptNodes.ExecuteScriptAction)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(ScriptNodes.ExecuteTutorialBlock)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else if (typeof(Type) == typeof(ScriptNodes.Task)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				else {
					// Same fallback as the any-depth method. Once this check returns, the sequence
					// is empty.
					AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
				}

				}

		/// <summary>
		/// These delegates read and write the _folder backing field itself rather than the Folder
		/// property.
		/// </summary>
		private static readonly System.Func<ScriptFlows.ContextualTutorial, AbstractModelFolder> _folderGetter = (ScriptFlows.ContextualTutorial obj) => obj._folder;
		private static readonly System.Action<ScriptFlows.ContextualTutorial, AbstractModelFolder> _folderSetter = (ScriptFlows.ContextualTutorial obj, AbstractModelFolder val) => obj._folder = val;
		/// <summary>
		/// Metadata key for Folder. It is the value tested by ShouldSerialize, ShouldSave and
		/// Match.SkipProperty, passed to LoadReference and SaveReference, and raised in
		/// OnPropertyUpdate below.
		/// </summary>
		internal static readonly PropertyMetadata FolderPropertyMetadata = new PropertyMetadata("Folder", "Folder", true, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
		/// <summary>
		/// Descriptor for Folder, typed as a parent reference. Its getter and setter go through the
		/// Folder property, unlike the field delegates above. It is the only entry in
		/// SpecificPropertyCollection and the descriptor coerced in InnerRefreshState.
		/// </summary>
		public static readonly ModelObjectPropertyDescriptor<ScriptFlows.ContextualTutorial, AbstractModelFolder> FolderPropertyDescriptor = new ModelObjectPropertyDescriptor<ScriptFlows.ContextualTutorial, AbstractModelFolder>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.ParentReference, "Folder", "Folder", null, null, false, false, false, false, false, true, false, (ServiceStudio.Model.Interfaces.IObject obj) => null, null), (ScriptFlows.ContextualTutorial o) => FolderPropertyMetadata, (ScriptFlows.ContextualTutorial obj) => obj.Folder, (ScriptFlows.ContextualTutorial obj, AbstractModelFolder val) => obj.Folder = val);
		
		/// <summary>
		/// Creates the object with a caller-chosen key. OnAfterInit runs while the write lock is
		/// held, and the finally block releases the lock even if OnAfterInit throws.
		/// </summary>
		[ModelAPIConstructor]
		internal
		ContextualTutorial(ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.ScriptFlows.ContextualTutorial> parent, ObjectKey key, string name)
		: base(parent.AsAbstractObject, key, name)
		{
		EnterWriteLock();
		try {
			OnAfterInit();
		}
		finally {
			ExitWriteLock();
		}
		}
		/// <summary>
		/// Key-only construction takes no lock and skips OnAfterInit, so any setup done there does
		/// not happen on this path.
		/// </summary>
		private
		ContextualTutorial(ObjectKey key)
		: base(key)
		{
		}

		/// <summary>
		/// Casts the ESpace to the parent interface and forwards it, so it follows the same path as
		/// any other parent.
		/// </summary>
		public ContextualTutorial(ESpace parent, string name) : this((ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.ScriptFlows.ContextualTutorial>)parent, name) {
		}
		/// <summary>
		/// Same as the keyed constructor, except the base constructor receives no key.
		/// </summary>
		public ContextualTutorial(ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.ScriptFlows.ContextualTutorial> parent, string name) : base(parent.AsAbstractObject, name) {
		EnterWriteLock();
		try {
			OnAfterInit();
		}
		finally {
			ExitWriteLock();
		}
		}
		/// <summary>
		/// Rebuilds the object from undo data. _folder is read after the base state, the same point
		/// at which Serialize writes it, so the two must change together.
		/// </summary>
		public
		ContextualTutorial(IUndoDeserializer reader)
		: base(reader)
		{
			((IBinaryDeserializer)reader).Read<AbstractModelFolder>(out _folder);
		}
		/// <summary>
		/// Base state is written first, then Folder when the writer accepts its metadata.
		/// </summary>
		public override void
		Serialize(IBinarySerializer writer)
		{
			base.Serialize(writer);
			if (writer.ShouldSerialize(FolderPropertyMetadata))
			{
				writer.Write(_folder);
			}
		}
		/// <summary>
		/// Sets _folder from the loaded reference directly, without going through SetFolder.
		/// </summary>
		public override void
		LoadPropertyAttributes(IObjectAttributeReader loader)
		{
			base.LoadPropertyAttributes(loader);
			_folder = loader.LoadReference<AbstractModelFolder>(this, FolderPropertyMetadata);
		}
		/// <summary>
		/// Folder is saved only when the saver accepts it for this object.
		/// </summary>
		public override void
		SavePropertyAttributes(IXmlSerializer saver)
		{
			base.SavePropertyAttributes(saver);
			if (saver.ShouldSave(this, FolderPropertyMetadata))
			{
				saver.SaveReference(this, FolderPropertyMetadata, null, _folder);
			}
		}
		/// <summary>
		/// When the current folder is the very object being replaced (identity, not equality), the
		/// new object takes its place through SetFolder. If newObject is not an
		/// AbstractModelFolder, the as-cast gives null and the folder is cleared.
		/// </summary>
		public override void
		ReplaceReferences(AbstractObject? previousObject, AbstractObject? newObject)
		{
			base.ReplaceReferences(previousObject, newObject);
			if (_folder != null && ReferenceEquals(previousObject, _folder))
			{
				AbstractModelFolder newRef = newObject as AbstractModelFolder;
				SetFolder(newRef, SetReason.ReferenceReplaced);
			}
		}
		/// <summary>
		/// Drops Folder when it points at previousObject. The debug check requires change tracking
		/// on the owning eSpace to be off, and the field is cleared directly instead of through
		/// SetFolder.
		/// </summary>
		public override void
		CleanupReferences(AbstractObject? previousObject)
		{
			base.CleanupReferences(previousObject);
			global::BridaNia.RuntimeCommon.DebugExtensions.MustBeFalse(OwnerESpace.TrackChanges);
			if (_folder != null && ReferenceEquals(previousObject, _folder))
			{
				_folder = null;
			}
		}
		/// <summary>
		/// Base references come first, then the folder when one is set, so an unfoldered tutorial
		/// adds nothing.
		/// </summary>
		public override System.Collections.Generic.IEnumerable<AbstractObject> ReferedObjects
		{
			get
			{
				foreach (AbstractObject o in base.ReferedObjects)
					yield return o;
				if (_folder != null)
				{
					yield return _folder;
				}
			}
		}
		/// <summary>
		/// After a merge, raises a property update for Folder only when wasSet reports that its
		/// metadata was set.
		/// </summary>
		protected override void
		CallEventsForMergedProperties(System.Func<PropertyMetadata, bool> wasSet)
		{
			base.CallEventsForMergedProperties(wasSet);
			if (wasSet(FolderPropertyMetadata))
			{
				OnPropertyUpdate(FolderPropertyMetadata);
			}
		}

		/// <summary>
		/// Copies Folder from the matched foreign tutorial unless the match says to skip it. A
		/// skipped property is recorded in skippedProperties so the caller can see it was not
		/// merged.
		/// </summary>
		internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties) {
			base.MergeRegularProperties(skippedProperties);
			ScriptFlows.ContextualTutorial foreignElement = (ScriptFlows.ContextualTutorial)Match.ForeignObject;
			if (Match.SkipProperty(FolderPropertyMetadata)) { 
				skippedProperties.Add(FolderPropertyMetadata);
			} else {
				AbstractModelFolder localReference = foreignElement.Folder;
				// The foreign folder is mapped to its local counterpart through MatchTree. If the
				// foreign element has no folder, the result stays null.
				AbstractModelFolder localReferenceForeign = localReference != null ? (AbstractModelFolder)MatchTree.ForeignToLocal (localReference) : null;
				// A counterpart that is a zombie is treated as missing. For example, foreign
				// folder F maps to local L, and if L.IsZombie the tutorial ends up with no folder.
				if (localReferenceForeign != null && localReferenceForeign.IsZombie) localReferenceForeign = null;
				// SetFolder runs even when the result is null, so a merge can clear an existing
				// folder.
				SetFolder(localReferenceForeign, SetReason.Merge);
			}
		}

				/// <summary>
				/// Each call wraps this tutorial in a new scope entry under the given parent and
				/// context.
				/// </summary>
				public sealed override ScopeEntry AsScopeEntry(ScopeEntry? parent, AbstractObject? context) {
					return new ContextualTutorialScopeEntry(parent, context, this);
				}
				/// <summary>
				/// Builds the cache for this tutorial's top-level scope entries.
				/// </summary>
				protected override ScopeCache CreateTopLevelScopeEntriesCache() {
					return new ContextualTutorialScopeCache(this);
				}

		/// <summary>
		/// Runs the base refresh first. Folder is coerced only after import or merge, when its
		/// value came from outside; other refresh reasons leave it untouched.
		/// </summary>
		protected override void
		InnerRefreshState(RefreshReason reason, System.Func<PropertyMetadata, bool> wasSet, System.Func<string, ServiceStudio.Import.IImportAdditionalData> additionalDataGetter)
		{
			base.InnerRefreshState(reason, wasSet, additionalDataGetter);

			if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject) {
				FolderPropertyDescriptor.CoerceValueAndKeepPrevious(this);
			}
		}

		/// <summary>
		/// Exposes the static Folder metadata through the folder interface.
		/// </summary>
		BridaNia.MetaModel.IPropertyMetadata ServiceStudio.Model.Interfaces.IObjectWithModelFolder.FolderPropertyMetadata => FolderPropertyMetadata;
		/// <summary>
		/// In custom views, the tutorial appears under its folder. This is null when no folder is
		/// set.
		/// </summary>
		public override AbstractObject CustomViewParent
		{
			get
			{
				return Folder;
			}
		}
		/// <summary>
		/// Prefixes the base reference name with the folder's display name and a backslash. For
		/// example, folder "Intro" with base name "Tour" gives "Intro\Tour"; without a folder, the
		/// base name is returned unchanged.
		/// </summary>
		public override string GetDisplayNameUsedInReference(AbstractObject referer) {
			if (Folder != null) {
				return Folder.DisplayName + @"\" + base.GetDisplayNameUsedInReference(referer);
			}
			return base.GetDisplayNameUsedInReference(referer);
			}

	    /// <summary>
	    /// Built once on first access and reused afterwards. The caller receives the shared list
	    /// itself, holding only FolderPropertyDescriptor, so changing it changes it for every
	    /// tutorial.
	    /// </summary>
	    protected override System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection {
	 	get { 
					if (specificProperties == null) {
						specificProperties = new System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> { 
							FolderPropertyDescriptor
						}; 
					}

			return specificProperties;
	 	} 
	 	}
		
			}
		}
}
