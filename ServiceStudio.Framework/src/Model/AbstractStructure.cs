/*
 * Defines the shared behaviour of named record structures that can sit in a model folder. It
 * exposes the structure's attributes to plugin-facing interfaces and detects whether a structure
 * contains itself through its attributes, using the nested visitor. It also keeps a single folder
 * reference. Every undoable change to that reference goes through SetFolder, which takes the write
 * lock, records an undo change, moves this object between the old and new folders' referer lists
 * and raises a property update. The same reference is carried through binary serialization, XML
 * load and save, merge, reference replacement and cleanup, and property descriptor lists are built
 * lazily and cached.
 */
using System;
using System.Collections.Generic;
using BridaNia.ObjectKeys;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using BridaNia.Internal.Db;
using System.Linq;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using BridaNia.RuntimeCommon;
using ServiceStudio.CopyPaste;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Telemetry;
using ServiceStudio.Merge;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Scope;
using ServiceStudio.WeakReferences;
using ServiceStudio.Verify;
using BridaNia.Model;
using BridaNia.Model.Data;
using BridaNia.Model.Logic.Aggregates;
using BridaNia.Model.Types;
using ServiceStudio.PluginAPI.Model;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;

namespace ServiceStudio.Model
{
    public abstract partial class AbstractStructure : AbstractNamedRecord, IStructureType,  IStructureSignature, IObjectWithModelFolder, ServiceStudio.Model.Interfaces.IReferer
    {
        /// <summary>
        /// Supplied by each concrete subclass; GetAttributes and Fields both cast from this
        /// sequence rather than keeping their own lists.
        /// </summary>
        public abstract global::System.Collections.Generic.IEnumerable<global::ServiceStudio.Model.AbstractStructureAttribute> StructureAttributes { get; }
        /// <summary>
        /// Surfaced through the sealed AbstractNamedRecordKind override, so a subclass reports its
        /// kind only here.
        /// </summary>
        public abstract global::ServiceStudio.Model.AbstractStructureKind AbstractStructureKind { get; }
        /// <summary>
        /// Backing field for Folder; SetFolder is the undoable, notifying path, while loading, undo
        /// deserialization and cleanup assign it directly.
        /// </summary>
        private AbstractModelFolder _folder;
        /// <summary>
        /// Static and shared by all instances; filled once, inside the lock in PropertyCollection,
        /// with the description descriptor.
        /// </summary>
        private static List<IPropertyDescriptor> inheritedProperties;
        /// <summary>
        /// Per-instance cache for Properties, built on first read and reused afterwards.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        # region Old File

        // Here we prepare the object to be used by external code (like plugins) and abstract delegates
        IEnumerable<IAttributeSignature> IRecordTypeSignature.Attributes
        {
            get { throw new NotImplementedException();  }
        }

        string IStructureSignature.CreatedBy
        {
            get { throw new NotImplementedException();  }
        }

        string IStructureSignature.Description 
        { 
            get { return Description; }
        }

        IFolderSignature IStructureSignature.Folder
        {
            get { return Folder; }
        }

        string IStructureSignature.LastMergedBy
        {
            get { throw new NotImplementedException();  }
        }

        DateTime IStructureSignature.LastMergedDate
        {
            get { throw new NotImplementedException();  }
        }

        string IStructureSignature.LastModifiedBy
        {
            get { throw new NotImplementedException ();  }
        }

        DateTime IStructureSignature.LastModifiedDate
        {
            get { throw new NotImplementedException();  }
        }

        string IStructureSignature.Name
        {
            get { throw new NotImplementedException();  }
            set { throw new NotImplementedException();  }
        }


        IEnumerable<IStructureAttributeSignature> IStructureSignature.Attributes
        {
            get { throw new NotImplementedException();  }
        }

        /// <summary>
        /// Runs a fresh visitor on every read, so nothing is cached here. Example: structure A with
        /// an attribute of type List of A; entering A records its key, the attribute's element type
        /// is A, re-entering A finds the key already on the path, marks recursion and aborts.
        /// </summary>
        internal override Boolean IsRecursiveStructure
        {
            get
            {
                HasRecordCycleVisitor visitor = new HasRecordCycleVisitor();
                Accept(visitor);

                return visitor.StructureIsRecursive;
            }
        }

        public override IEnumerable<AbstractAttribute> GetAttributes()
        {
            return StructureAttributes.Cast<AbstractAttribute>();
        }

        /// <summary>
        /// Dependent expression previews are invalidated only when the name was set, the eSpace is
        /// not loading and it is a registered eSpace; other refreshes leave previews alone.
        /// </summary>
        internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, Boolean> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            base.RefreshState(reason, wasSet, additionalDataGetter);

            if (!OwnerESpace.IsLoading &&
                !ESpaceInstances.IsUnregisteredESpace(OwnerESpace) &&
                wasSet(GetNamePropertyMetadata()))
            {
                this.InvalidateDependentExpressionPreviews();
            }
        }

        /// <summary>
        /// Adding or removing attributes can create or break a record cycle, so the eSpace-level
        /// cycle visitor is reset before base handling of the collection change.
        /// </summary>
        protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
        {
            if (collection.Equals(GetAttributesCollectionMetadata()))
            {
                OwnerESpace.HasRecordCycleVisitor.Reset();
            }
            base.OnAfterCollectionUpdate(collection, reason);
        }

        // Lets ref the name of the structures with a different type called "IModelObjectWithName". 
        // They both have the same purpose, so we set the behaviour in one place. Otherwise we'll need to repeat everything
        String ServiceStudio.PluginAPI.Model.IModelObjectWithName.Name
        {
            get
            {
                return Name;
            }
            set
            {
                // Writes through the name property descriptor instead of a field, so plugin
                // renames take the same path as edits of the Name property.
                GetNamePropertyDescriptor().SetValue(this, value);
            }
        }

        public IEnumerable<ServiceStudio.PluginAPI.Model.IStructureField> Fields
        {
            get
            {
                return StructureAttributes.Cast<IStructureField>();
            }
        }

        /// <summary>
        /// A named structure is never anonymous; together with the members below, it reports no
        /// identifier or label attribute and exposes no create or change actions.
        /// </summary>
        bool IStructureType.IsAnonymous { get { return false; } }

        IStructureField IStructureType.Identifier
        {
            get { return null; }
        }

        IStructureField IStructureType.LabelOrFirstAttribute
        {
            get { return null; }
        }

        bool IStructureType.ExposeCreateAndChangeActions
        {
            get { return false; }
        }
        
        public override IEnumerable<IDataSourceAttribute> PreviewableAttributes
        {
            get { return Enumerable.Empty<IDataSourceAttribute>(); } // Records don't support Preview()
        }

        /// <summary>
        /// Structures cannot take part in joins, matching the empty PreviewableAttributes above.
        /// </summary>
        public override bool IsAllowedInJoins
        {
            get { return false; }
        }

        /// <summary>
        /// Applies the base ordering first, then puts Name first and Description right after it;
        /// for example [Description, Folder, Name] becomes [Name, Description, Folder].
        /// </summary>
        protected override void CustomizePropertiesOrder(List<IPropertyDescriptor> properties)
        {
            base.CustomizePropertiesOrder(properties);
            properties.MoveToBeginning(GetNamePropertyDescriptor());
            properties.MoveAfter(DescriptionPropertyDescriptor, GetNamePropertyDescriptor());
        }

        bool IStructureType.IsStaticEntity { get { return false; } }

        string IStructureType.Icon
        {
            get { return this.Icon.ImageFile; }
        }
        #endregion

        /// <summary>
        /// Sealed so the kind always comes from AbstractStructureKind and subclasses cannot
        /// diverge.
        /// </summary>
        public sealed override AbstractNamedRecordKind AbstractNamedRecordKind
        {
            get { return this.AbstractStructureKind; }
        }

        private void SetFolder(AbstractModelFolder value, SetReason reason)
        {
            // Assigning the same instance returns before taking the lock, so no undo record,
            // referer change or notification is produced.
            if (ReferenceEquals(this._folder, value)) return;

            this.EnterWriteLock();
            try 
            {
                // Only user edits are validated; merge and reference replacement pass other
                // reasons and skip this, and validation may replace the value through the ref
                // argument.
                if (reason == SetReason.PropertyChanged)
                    this.ValidateFolderChange(ref value);
                    
                
                // Kept so the previous folder can drop this object from its referers after the
                // field changes.
                AbstractModelFolder oldValue = this._folder;

                // Records the undo change with the static getter and setter before the field is
                // overwritten, so undo can restore the prior folder.
                this.CreateChangeField(_folderGetter, _folderSetter,
                                       FolderPropertyDescriptor.PropertyCSharpType);
                this._folder = value;
                
                // The new folder gains this object as a referer before the old one loses it; a
                // null on either side is skipped.
                if (this._folder != null)
                {
                    this._folder.AddReferer(this);
                }

                if (oldValue != null)
                {
                    oldValue.RemoveReferer(this);
                }

                
                // Raised only after both referer lists are consistent, so listeners see the final
                // state.
                this.OnPropertyUpdate(FolderPropertyMetadata);
            }
            finally 
            {
                // Released in finally so a failing validation or notification does not leave the
                // object locked.
                this.ExitWriteLock();
            }
        }

        /// <summary>
        /// The getter reads the field directly; the setter always goes through SetFolder as a user
        /// change, so it is validated and undoable.
        /// </summary>
        public AbstractModelFolder Folder
        {
            get
            {
                return (AbstractModelFolder) this._folder;
            }
            set
            {
                this.SetFolder(value, SetReason.PropertyChanged);
            }
        }
        
        /// <summary>
        /// Identifies the folder property to the serializers, merge, undo and change notifications
        /// used throughout this class.
        /// </summary>
        public static readonly PropertyMetadata FolderPropertyMetadata = new PropertyMetadata
        (
            "Folder",
            "Folder",
            true,
            string.Empty,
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
            true,
            null
        );
        
        /// <summary>
        /// Static accessor pair handed to CreateChangeField so an undo can read and write the field
        /// directly without re-entering SetFolder.
        /// </summary>
        private static readonly Func<AbstractStructure, AbstractModelFolder> _folderGetter = (obj => obj._folder);
        private static readonly Action<AbstractStructure, AbstractModelFolder> _folderSetter = ((obj, val) => obj._folder = val);
        
        /// <summary>
        /// Exposes Folder as a local reference property; its setter calls the Folder property, so
        /// descriptor edits get validation and undo like direct ones.
        /// </summary>
        public static readonly ModelObjectPropertyDescriptor<AbstractStructure, AbstractModelFolder> FolderPropertyDescriptor = new ModelObjectPropertyDescriptor<AbstractStructure, AbstractModelFolder>
        (
                   new PropertyDescriptorInfo(
                   PropertyType.LocalReferenceProperty,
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
                   o => null,
                   null),
                 o => FolderPropertyMetadata,
                 obj => obj.Folder,
                 (obj, val) => obj.Folder = val
        );

        #region Constructors

        protected AbstractStructure(AbstractObject parent)
            : base(parent)
        {
            this.EnterWriteLock();
            try {} finally { this.ExitWriteLock(); }
        }

        protected AbstractStructure(ObjectKey key)
            : base(key)
        {}

        protected internal AbstractStructure(AbstractObject parent, ObjectKey key)
            : base(parent, key)
        {
            this.EnterWriteLock();
            try {} finally { this.ExitWriteLock(); }
        }

        /// <summary>
        /// Used by the undo of a object deletion.
        /// </summary>
        protected AbstractStructure(IUndoDeserializer reader)
            : base(reader)
        {
            // Assigns the field directly, so no referer registration, undo record or notification
            // happens during undo deserialization.
            reader.Read(out this._folder);
        }

        #endregion

        #region Memory management

        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);
            // The folder is written after the base data, and only when the writer says the folder
            // property should be serialized.
            if (writer.ShouldSerialize(FolderPropertyMetadata)) writer.Write(this._folder );
        }

        #endregion
        #region Load & Save

        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            // Assigned directly while loading; going through SetFolder here would create undo
            // records and notifications for a load.
            this._folder = loader.LoadReference<AbstractModelFolder>(this, FolderPropertyMetadata);
        }

        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);

            if (saver.ShouldSave(this, FolderPropertyMetadata))
            {
                // Saved only when the saver says the property should be saved; a structure with no
                // folder is passed as null.
                saver.SaveReference(this, FolderPropertyMetadata, null, this._folder == null ? null : this._folder);
            }
        }

        #endregion


        #region Replace references, Cleanup, ReferedObjects

        public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
        {
            base.ReplaceReferences(previousObject, newObject);


            // Acts only when the replaced object is the current folder; a replacement that is not
            // a folder becomes null through the as-cast, which clears the folder and removes this
            // object from the old folder's referers.
            if ((this._folder != null) && (previousObject == this._folder))
            {
                AbstractModelFolder folderNewObject  = newObject as AbstractModelFolder;
                this.SetFolder( folderNewObject, SetReason.ReferenceReplaced);
            }
        }

        public override void CleanupReferences(AbstractObject previousObject)
        {
            base.CleanupReferences(previousObject);

            // Requires change tracking to be off, because the field is cleared below with no undo
            // record, notification or referer removal.
            DebugExtensions.MustBeFalse(this.OwnerESpace.TrackChanges);
            if ((this._folder != null) && (previousObject == this._folder))
            {
                this._folder = null;
            }
        }

        public override IEnumerable<AbstractObject> ReferedObjects
        {
            get
            {
                // Base references come first, then the folder when one is set.
                foreach (AbstractObject o in base.ReferedObjects) yield return o;

                if (this._folder != null) yield return (AbstractObject)this._folder;
            }
        }

        #endregion


        /// <summary>
        /// After a merge, listeners are told about the folder only if the merge actually set it.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, Boolean> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);

            if (wasSet(FolderPropertyMetadata))
            {
                this.OnPropertyUpdate(FolderPropertyMetadata);
            }
        }


        #region Merge

        /// <summary>
        /// The folder is either reported as skipped to the caller or mapped from the foreign object
        /// to its local match.
        /// </summary>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);

            AbstractStructure foreignObject = (AbstractStructure) this.Match.ForeignObject;
            
            if (this.Match.SkipProperty(FolderPropertyMetadata))
            {
                skippedProperties.Add(FolderPropertyMetadata);
            }
            else
            {
                AbstractModelFolder oldRef = foreignObject.Folder;
                // Example: the foreign structure sits in folder F and F matches local folder L;
                // the local structure is moved to L, or to no folder if F has no match or L is a
                // zombie.
                AbstractModelFolder newRef = oldRef != null ? (AbstractModelFolder) this.MatchTree.ForeignToLocal(oldRef) : null;
                if (newRef != null && newRef.IsZombie) { newRef = null; }
                // Uses the Merge reason, so the change is recorded and notified but not validated.
                this.SetFolder(newRef, SetReason.Merge);
            }
        }

        #endregion


        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, Boolean> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);
            // Only imported or merged objects have their folder coerced through the descriptor;
            // other refreshes keep the value as is.
            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
            {
                FolderPropertyDescriptor.CoerceValueAndKeepPrevious(this);
            }
        }

        #region FolderModelObject

        IPropertyMetadata IObjectWithModelFolder.FolderPropertyMetadata
        {
            get { return FolderPropertyMetadata; }
        }

        /// <summary>
        /// Returns the folder, or null when the structure is not in one.
        /// </summary>
        public override AbstractObject CustomViewParent
        {
            get { return Folder; }
        }

        /// <summary>
        /// Example: folder display name "Shared" and base name "Address" give "Shared\Address";
        /// without a folder only the base name is returned.
        /// </summary>
        public override string GetDisplayNameUsedInReference(AbstractObject referer)
        {
            if (Folder != null)
                return Folder.DisplayName + "\\" + base.GetDisplayNameUsedInReference(referer);
            return base.GetDisplayNameUsedInReference(referer);
        }

        /// <summary>
        /// Built on first read without a lock; two threads may each build a list, but both lists
        /// hold only the folder descriptor.
        /// </summary>
        private static volatile List<IPropertyDescriptor> specificProperties = null;
        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                if (specificProperties == null)
                    specificProperties = new List<IPropertyDescriptor> { FolderPropertyDescriptor };
                return specificProperties;
            }
        }

        private static volatile List<IPropertyDescriptor> propertyCollection = null;
        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // Locks on the type so the shared lists are built once. The virtual
                // CustomizePropertiesOrder runs on whichever instance reads this first, and that
                // ordered list is then shared by every instance.
                lock (typeof(AbstractStructure))
                {
                    if (inheritedProperties == null) 
                        inheritedProperties = new List<IPropertyDescriptor> { DescriptionPropertyDescriptor };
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

        /// <summary>
        /// Base properties followed by the folder descriptor, copied to an array once per instance.
        /// </summary>
        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                if (this.properties == null)
                {
                    this.properties = base.Properties
                        .Concat<PropertyDescriptor>
                        (
                            new PropertyDescriptor[]{
                                FolderPropertyDescriptor 
                            }
                        )
                        .ToArray();
                }
                return this.properties;
            }
        }

        /// <summary>
        /// The folder is resolved here by name; every other name is left to the base lookup.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name)
        {
            if (name == FolderPropertyDescriptor.Name)
                return FolderPropertyDescriptor;
            return base.GetPropertyByName(name);
        }

        #endregion



        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);
        }




        /// <summary>
        /// The visited set holds keys of records on the current path only, since OnExit removes
        /// them. A record reached twice through sibling attributes is not a cycle; only re-entering
        /// a record already on the path is. Example: A with two attributes of type B enters and
        /// leaves B twice with no cycle.
        /// </summary>
        protected sealed class HasRecordCycleVisitor : RecursiveVisitor
        {
            private readonly HashSet<ObjectKey> visited;
            private bool isRecursive;
            private AbstractAttribute currAttr;

            public override VisitorResult OnEnter(AbstractRecord recordObject)
            {
                if (visited.Contains(recordObject.Key))
                {
                    isRecursive = true;
                    return VisitorResult.Abort;
                }
                visited.Add(recordObject.Key);
                return VisitorResult.Continue;
            }

            public override void OnExit(AbstractRecord recordObject)
            {
                visited.Remove(recordObject.Key);
            }

            /// <summary>
            /// While no cycle has been found, remembers the last non-anonymous attribute entered,
            /// so after a cycle Attribute holds the attribute being walked when it was found.
            /// </summary>
            public override VisitorResult OnEnter(AbstractAttribute attribute)
            {
                if (!isRecursive && !(attribute is AnonymousStructureAttribute))
                {
                    currAttr = attribute;
                }

                // Follows the attribute type when it is a record, or the element type when it is a
                // list; other types end the walk here.
                AbstractRecord structure = attribute.AttributeType as AbstractRecord;
                ListType listStructure = attribute.AttributeType as ListType;
                if (listStructure != null)
                {
                    structure = listStructure.ElementType as AbstractRecord;
                }
                if (structure != null)
                {
                    structure.Accept(this);
                }

                // Recursion into the attribute's type is done by hand above, so the visitor is
                // told not to walk the attribute's own children.
                return VisitorResult.SkipChildren;
            }

            public AbstractAttribute Attribute
            {
                get
                {
                    return currAttr;
                }
            }

            public Boolean StructureIsRecursive
            {
                get
                {
                    return isRecursive;
                }
            }

            public HasRecordCycleVisitor()
            {
                visited = new HashSet<ObjectKey>();
            }
        }

        #region AbstractStructureScopeEntry

        /// <summary>
        /// A scope entry whose Type is the owning structure, obtained by casting the entry's owner
        /// object.
        /// </summary>
        protected class AbstractStructureScopeEntry : AbstractNamedRecord.AbstractNamedRecordScopeEntry
        {
            public override AbstractType Type { get { return Owner; } }

            private AbstractStructure Owner { get { return (AbstractStructure)this.OwnerObject; } }

            public AbstractStructureScopeEntry(ScopeEntry parent, AbstractObject context, AbstractStructure owner)
                : base(parent, context, owner)
            {
            }
        }

        #endregion

        #region AbstractStructureScopeCache

        protected class AbstractStructureScopeCache : AbstractNamedRecord.AbstractNamedRecordScopeCache
        {
            private AbstractStructure Owner { get { return (AbstractStructure)owner; } }

            public AbstractStructureScopeCache(AbstractStructure owner)
                : base(owner)
            {
            }

            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }

        #endregion
    }
}
