/*
 * Holds the Folder property plumbing for AbstractSystemClientAction, built on metadata and
 * descriptors created once per type in the static constructor. The folder reference is written to
 * and read from undo binary streams and XML as a reference, following the base class's data. When
 * the referenced folder is replaced, the new object takes its place through SetFolder; when it is
 * cleaned up, the field is cleared directly. Merging maps the foreign folder to its local
 * counterpart and drops it when that counterpart is a zombie. Import and merge refreshes coerce
 * the value afterwards. Property lists are static and built lazily on first access, shared by
 * every instance.
 */
using System;
using System.Collections.Generic;
using BridaNia.Model;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Verify;
using CollectionsExtensions = BridaNia.RuntimeCommon.CollectionsExtensions;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.WeakReferences;
using ServiceStudio.Model.API;
using ServiceStudio.Model.API.V1;
using BridaNia.Model.Logic;
using BridaNia.ObjectKeys;
using ServiceStudio.Merge;
using ServiceStudio.Import;
using SurrogateHashMap = System.Collections.Generic.Dictionary<string, int>;

namespace ServiceStudio.Model
{
    public static partial class NRFlows
    {
        partial class AbstractSystemClientAction : Flows.AbstractSystemAction,
            BridaNia.Model.IFlow,
            BridaNia.Model.Logic.ISystemEvent,
            Interfaces.IClientActionFlowWithChildJsController,
            Interfaces.IAction,
            IObjectWithModelFolder,
            Interfaces.IReferer
        {
        /// <summary>
        /// Each concrete subclass supplies its kind; the sealed AbstractSystemActionKind override
        /// returns this value.
        /// </summary>
        public abstract global::ServiceStudio.Model.NRFlows.AbstractSystemClientActionKind AbstractSystemClientActionKind { get; }
            /// <summary>
            /// Raw accessors for the _folder field that bypass SetFolder; the undo change record in
            /// SetFolder uses them.
            /// </summary>
            private static readonly Func<AbstractSystemClientAction, AbstractModelFolder> _folderGetter;
            private static readonly Action<AbstractSystemClientAction, AbstractModelFolder> _folderSetter;
            /// <summary>
            /// Metadata and descriptor for Folder, shared by all instances and referenced by
            /// serialization, merge and change events.
            /// </summary>
            public static readonly PropertyMetadata FolderPropertyMetadata;
            public static readonly ModelObjectPropertyDescriptor<AbstractSystemClientAction, AbstractModelFolder> FolderPropertyDescriptor;
            /// <summary>
            /// Static caches for the property lists, filled lazily on first use.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            #region Generated Code
            static AbstractSystemClientAction()
            {
                // These two lambdas touch the field directly, while the descriptor below gets
                // folderGetter and folderSetter that go through the Folder property, so writes
                // made through the descriptor get validation, undo and referer updates.
                _folderGetter = obj => obj._folder;
                _folderSetter = (obj, val) => obj._folder = val;
                FolderPropertyMetadata = new PropertyMetadata("Folder", "Folder", true, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
                Func<AbstractSystemClientAction, AbstractModelFolder> folderGetter = obj => obj.Folder;
                Action<AbstractSystemClientAction, AbstractModelFolder> folderSetter = (obj, val) => obj.Folder = val;
                FolderPropertyDescriptor = new ModelObjectPropertyDescriptor<AbstractSystemClientAction, AbstractModelFolder>(
                    new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Folder, "Folder", "Folder", (string)null, (string)null, false, false, false, false, false, true, false, obj => null, (BridaNia.MetaModel.ModelFeatures.ModelFeature)null),
                    o => FolderPropertyMetadata,
                    folderGetter,
                    folderSetter);
            }

            /// <summary>
            /// Forwards to the IParent constructor overload by casting the eSpace.
            /// </summary>
            protected AbstractSystemClientAction(ESpace parent) : this((Interfaces.IParent<AbstractSystemClientAction>)parent)
            {
            }

            protected AbstractSystemClientAction(Interfaces.IParent<AbstractSystemClientAction> parent) : base(((Interfaces.IObject)parent).AsAbstractObject)
            {
                EnterWriteLock();
                try
                {
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Builds the action from a key alone, with no parent passed to the base.
            /// </summary>
            protected AbstractSystemClientAction(ObjectKey key) : base(key)
            {
            }

            protected internal AbstractSystemClientAction(Interfaces.IParent<AbstractSystemClientAction> parent, ObjectKey key) : base(((Interfaces.IObject)parent).AsAbstractObject, key)
            {
                EnterWriteLock();
                try
                {
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Reads the folder reference straight into the field after the base data, with no
            /// SetFolder call, so no referer registration, undo record or change event happens
            /// here.
            /// </summary>
            protected AbstractSystemClientAction(IUndoDeserializer reader) : base(reader)
            {
                ((IBinaryDeserializer)reader).Read(out _folder);
            }

            /// <summary>
            /// The folder is written after the base data and only when the writer asks for
            /// FolderPropertyMetadata.
            /// </summary>
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);
                if (writer.ShouldSerialize(FolderPropertyMetadata))
                {
                    writer.Write((ISSSerializable)_folder);
                }
            }

            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                // The folder is loaded as a reference straight into the field, without SetFolder.
                _folder = loader.LoadReference<AbstractModelFolder>(this, FolderPropertyMetadata);
            }

            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                // The reference is written to XML only when the saver says this property should be
                // saved.
                if (saver.ShouldSave(this, FolderPropertyMetadata))
                {
                    saver.SaveReference(this, FolderPropertyMetadata, null, _folder);
                }
            }

            public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
            {
                base.ReplaceReferences(previousObject, newObject);
                // Acts only when the replaced object is the current folder. If newObject is not an
                // AbstractModelFolder, the as cast yields null and the action loses its folder.
                // ReferenceReplaced skips validation in SetFolder.
                if (_folder != null && ReferenceEquals(previousObject, _folder))
                {
                    var newFolder = newObject as AbstractModelFolder;
                    SetFolder(newFolder, SetReason.ReferenceReplaced);
                }
            }

            public override void CleanupReferences(AbstractObject previousObject)
            {
                base.CleanupReferences(previousObject);
                // Expects change tracking to be off, since the field below is cleared with no undo
                // record, referer removal or change event.
                DebugExtensions.MustBeFalse(OwnerESpace.TrackChanges);
                if (_folder != null && ReferenceEquals(previousObject, _folder))
                {
                    _folder = null;
                }
            }

            public override IEnumerable<AbstractObject> ReferedObjects
            {
                get
                {
                    // Yields the base referred objects first, then the folder when one is set.
                    foreach (var referedObject in base.ReferedObjects)
                    {
                        yield return referedObject;
                    }
                    if (_folder != null)
                    {
                        yield return _folder;
                    }
                }
            }

            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);
                // A change event is raised only when the merge actually set Folder.
                if (wasSet(FolderPropertyMetadata))
                {
                    OnPropertyUpdate(FolderPropertyMetadata);
                }
            }

            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);
                var foreignObject = (AbstractSystemClientAction)Match.ForeignObject;
                // A skipped Folder is recorded in skippedProperties, and the method returns
                // without touching the local folder.
                if (Match.SkipProperty(FolderPropertyMetadata))
                {
                    skippedProperties.Add(FolderPropertyMetadata);
                    return;
                }
                var foreignFolder = foreignObject.Folder;
                // The foreign folder is mapped to its local match. For example, if the match is a
                // folder that was deleted locally (a zombie), the action ends up with no folder
                // instead of pointing at it.
                var localFolder = foreignFolder == null ? null : (AbstractModelFolder)MatchTree.ForeignToLocal(foreignFolder);
                if (localFolder != null && localFolder.IsZombie)
                {
                    localFolder = null;
                }
                // Merge bypasses ValidateFolderChange in SetFolder but still records undo and
                // updates referers.
                SetFolder(localFolder, SetReason.Merge);
            }

            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);
                // Only imported or merged objects get their folder coerced; other refresh reasons
                // leave it unchanged.
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    FolderPropertyDescriptor.CoerceValueAndKeepPrevious(this);
                }
            }

            BridaNia.MetaModel.IPropertyMetadata IObjectWithModelFolder.FolderPropertyMetadata => FolderPropertyMetadata;

            /// <summary>
            /// The folder acts as the parent in custom views, and is null when the action has no
            /// folder.
            /// </summary>
            public override AbstractObject CustomViewParent => Folder;

            public override string GetDisplayNameUsedInReference(AbstractObject referer)
            {
                // With a folder, the name is prefixed by the folder's display name and a
                // backslash; for example, folder Utils and base name OnReady give Utils\OnReady.
                if (Folder != null)
                {
                    return Folder.DisplayName + "\\" + base.GetDisplayNameUsedInReference(referer);
                }
                return base.GetDisplayNameUsedInReference(referer);
            }

            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    // Created once per type, and holds only the Folder descriptor.
                    if (specificProperties == null)
                    {
                        specificProperties = new List<IPropertyDescriptor> { FolderPropertyDescriptor };
                    }
                    return specificProperties;
                }
            }

            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // Locks on the type object so that the shared lists are built only once across
                    // threads.
                    lock (typeof(AbstractSystemClientAction))
                    {
                        if (inheritedProperties == null)
                        {
                            // The only inherited entry is the Description descriptor of
                            // AbstractSystemAction.
                            inheritedProperties = new List<IPropertyDescriptor> { Flows.AbstractSystemAction.DescriptionPropertyDescriptor };
                        }
                        if (propertyCollection == null)
                        {
                            // Inherited descriptors come first, then the specific ones.
                            // CustomizePropertiesOrder can reorder the list, and because the
                            // result is cached statically it runs only on the first instance that
                            // asks.
                            propertyCollection = new List<IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }
            #endregion
        }
    }
}
