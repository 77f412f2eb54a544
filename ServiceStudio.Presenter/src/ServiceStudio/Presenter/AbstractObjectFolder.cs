/*
 * Represents a named folder in the object tree that groups some of a parent object's child
 * collections and acts as an import, drop and paste target for that parent. The nested serializer
 * records a folder as its name, a separator and its parent's path. Decoding splits at the first
 * separator, resolves the parent from the path and rebuilds the folder from the parent's
 * collections whose tree folder name matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Framework.Recorder;
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.View;
using BridaNia.RuntimeCommon;
using BridaNia.RuntimeCommon.ObfuscationProperties;

namespace ServiceStudio.Presenter
{
    public sealed class AbstractObjectFolder : TreeFolder<AbstractObject>, IFolder, IImportTarget, IDropTarget, IPasteTarget, IRecordable
    {
        private readonly IEnumerable<CollectionMetadata> _collections;

        public IEnumerable<CollectionMetadata> Collections { get { return this._collections; } }
        /// <summary>
        /// Imports aimed at the folder go to its parent object.
        /// </summary>
        AbstractObject IImportTarget.Object
        {
            get { return this.Parent; }
        }

        public AbstractObjectFolder(string name, IEnumerable<CollectionMetadata> collections, AbstractObject parent): base(name, parent){
            _collections = collections;

            // Only these two names get a specific folder icon; other names set no icon here.
            if(name == "Identity"){
                this.Icon = new Icon("FolderIdentities", true);
            }
            else if(name == "Service Studio"){
                this.Icon = new Icon("FolderStudio", true);
            }
        }

        string IFolder.Name
        {
            get { return this.Name; }
        }

        AbstractObject IFolder.Parent
        {
            get { return this.Parent; }
        }

        /// <summary>
        /// A recording refers to a folder only to name it; a tree folder is not a model object and
        /// cannot be deleted.
        /// </summary>
        void IRecordable.Delete()
        {
            throw new NotSupportedException("Folder '" + this.Name + "' cannot be deleted.");
        }

        private static class Recordable
        {
            // Between the folder name and its parent's path in a recorded folder.
            internal const char Separator = '|'; // chosen: the tree holds no value for this
        }

        [DoNotObfuscate]
        private new class RecordableSerializer : AutoRegistryRecordableSerializer<RecordableSerializer, AbstractObjectFolder>
        {
            protected override string Encode(AbstractObjectFolder recordable)
            {
                // Example: a folder named Logic under a parent whose path is P encodes as
                // "Logic|P".
                return recordable.Name + Recordable.Separator + AutoRegistryRecordableSerializer.GetPathWithParent(recordable.Parent);
            }

            protected override AbstractObjectFolder Decode(AbstractObject owner, IPresenter forPresenter, string recorded)
            {
                // Splitting at the first separator recovers the name only while the name holds no
                // '|'. If no separator is present, IndexOf returns -1 and Substring throws
                // ArgumentOutOfRangeException.
                int separator = recorded.IndexOf(Recordable.Separator);
                string name = recorded.Substring(0, separator);

                string path = recorded.Substring(separator + 1);
                AbstractObject recordedParent = AutoRegistryRecordableSerializer.GetObject(owner, path);
                // Collections are looked up again on the resolved parent rather than recorded.
                // Because Where is deferred, the folder keeps a query that re-reads the parent's
                // ChildCollections each time it is enumerated.
                IEnumerable<CollectionMetadata> collections = recordedParent.ChildCollections.Where(ic => ic.ESpaceTreeFolder == name);
                // A folder with no matching collections cannot be rebuilt, so decoding fails
                // instead of returning an empty folder.
                if(collections.IsEmpty())
                {
                    throw new InvalidOperationException ("Could not find esspace folder");
                }

                return new AbstractObjectFolder(name, collections, recordedParent);
            }
        }
    }
}
