/*
 * Models an output parameter of a JavaScript node. It holds a data type reference, an optional
 * record of an unbound previous type, creator and modifier names and dates, a folder reference,
 * and a child collection of metadata objects. Each field is carried through four matching paths:
 * binary undo serialization, XML attribute and child load/save, reference replacement and cleanup,
 * and merge event raising. A set of static property and collection metadata objects identifies
 * each property across those paths. Static descriptors expose the properties to generic editing
 * code. The undo reader must consume fields in the exact order Serialize writes them.
 */
using System;
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model;
using BridaNia.Model.Implementation;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model;
using BridaNia.Model.Plugins;
using ServiceStudio.Commands;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.Import;
using ServiceStudio.DragDrop;
using ServiceStudio.CopyPaste;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Common;
using C5;
using PropertyType = BridaNia.MetaModel.Enumerations.PropertyType;
using IObject = ServiceStudio.Model.Interfaces.IObject;

namespace ServiceStudio.Model
{
    public static partial class Variables
    {
        public sealed partial class JSOutputParameter : AbstractOutputParameter, IParent<AbstractMetadata>
        {
			
			#region Type
			/// <summary>
			/// Backing field for the data type reference. It is filled with the default text type
			/// at construction when empty. CleanupReferences sets it to null when the referenced
			/// type goes away, and it may also be null after loading.
			/// </summary>
			private AbstractType _type;
			
			
			/// <summary>
			/// Default-value getter for the type property; it returns TypeDefaultValue, which is
			/// recomputed on each read.
			/// </summary>
			private static object get_TypeDefaultValue(Model.Interfaces.IObject obj) => ((global::ServiceStudio.Model.Variables.JSOutputParameter)obj).TypeDefaultValue;
			
			#endregion
			
			#region PreviousTypeValue
			/// <summary>
			/// Holds the name data of a type reference that could not be bound. Rebind compares its
			/// PreviousName and PreviousNameUsedInReference against a renamed object. XML saving
			/// writes it on its own only while _type is null.
			/// </summary>
			private PreviousValue _previousTypeValue;
			
			
			/// <summary>
			/// The <see cref="PropertyMetadata{TState}"/> for <see cref="PreviousTypeValue"/>.
			/// </summary>
			public static readonly PropertyMetadata PreviousTypeValuePropertyMetadata = new PropertyMetadata("PreviousTypeValue", "PreviousTypeValue", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
			
			
			/// <summary>
			/// A null default means no unbound type name is pending, which is also the state Rebind
			/// leaves after a successful bind.
			/// </summary>
			private static object get_PreviousTypeValueDefaultValue(Model.Interfaces.IObject obj) => null;
			
			#endregion
			
			#region CreatedBy
			/// <summary>
			/// Name of the creator, stored as a plain string. It is read and written only through
			/// the static accessors, the loader and the serializers in this class.
			/// </summary>
			private string _createdBy;
			
			
			private static object get_CreatedByDefaultValue(Model.Interfaces.IObject obj) => null;
			
			#endregion
			
			#region LastModifiedBy
			private string _lastModifiedBy;
			
			
			private static object get_LastModifiedByDefaultValue(Model.Interfaces.IObject obj) => null;
			
			#endregion
			
			#region LastModifiedDate
			/// <summary>
			/// Defaults to default(DateTime), which is DateTime.MinValue, until a loader or undo
			/// reader supplies a value.
			/// </summary>
			private System.DateTime _lastModifiedDate;
			
			
			[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1804")]
			private static object get_LastModifiedDateDefaultValue(Model.Interfaces.IObject obj) => default(System.DateTime);
			
			#endregion
			
			#region LastMergedBy
			private string _lastMergedBy;
			
			
			private static object get_LastMergedByDefaultValue(Model.Interfaces.IObject obj) => null;
			
			#endregion
			
			#region LastMergedDate
			/// <summary>
			/// Like _lastModifiedDate, this starts at DateTime.MinValue on objects built without a
			/// loader or undo reader.
			/// </summary>
			private System.DateTime _lastMergedDate;
			
			
			[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1804")]
			private static object get_LastMergedDateDefaultValue(Model.Interfaces.IObject obj) => default(System.DateTime);
			
			#endregion
			
			#region Folder
			/// <summary>
			/// Folder reference. It is tracked in ReferedObjects, replaced in ReplaceReferences and
			/// nulled in CleanupReferences, the same way as _type.
			/// </summary>
			private AbstractModelFolder _folder;
			
			
			private static object get_FolderDefaultValue(Model.Interfaces.IObject obj) => null;
			
			#endregion
			[OSEPInclude]
			private ISSSequence<global::ServiceStudio.Model.AbstractMetadata> _metadata = Collections.EmptySequence<global::ServiceStudio.Model.AbstractMetadata>(); 
            /// <summary>
            /// Answers emptiness for the metadata collection itself. Every other collection index
            /// is handed to the base class, which owns those collections.
            /// </summary>
            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
            {
                if (collectionIndex == CollectionIndex.Metadata)
                {
                    return ServiceStudio.Model.Collections.IsEmpty(Metadata);
                }
                else
                {
                    return base.ChildCollectionIsEmpty(collectionIndex);
                }
            }


            /// <summary>
            /// Adds a metadata child. The collection is swapped through Collections.Initialize
            /// (given this object and the collection metadata) before Add, because the field may
            /// still hold the empty sequence it was created with. The change runs inside
            /// DoModelChangeAffectingScopeCaches with the lazy-loading flag passed through. The
            /// child-added hook fires before the collection update notification.
            /// </summary>
            void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                    {
                        Metadata = ServiceStudio.Model.Collections.Initialize(Metadata, this, MetadataCollectionMetadata);
                        Metadata.Add(child).AndCheckResult();
                    });
                OnAfterChildAdded(child);
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
            }


            /// <summary>
            /// The index is looked up before the removal because the child is no longer in the
            /// collection afterwards, yet OnAfterChildRemoved still needs its former position.
            /// Unlike AddChild, the collection update notification fires before the after-removed
            /// hook, and lazy loading is always passed as false.
            /// </summary>
            void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
            {
                var indexInParent = this.Metadata.IndexOf(child).AndCheckResult();
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
                    {
                        Metadata.RemoveAt(indexInParent);
                    });
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>
            /// Forwards a change inside a metadata child as an update of this object's metadata
            /// collection. It passes along the original change metadata and owner so listeners can
            /// tell which child property changed. The change-tracking flag is passed through
            /// unchanged.
            /// </summary>
            void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            /// <summary>
            /// Every metadata child lives in the single Metadata collection, so the child argument
            /// is not inspected.
            /// </summary>
            CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
            {
                return MetadataCollectionMetadata;
            }

            /// <summary>
            /// Returns the live collection rather than a copy, so callers' changes go straight into
            /// this object's children.
            /// </summary>
            ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
            {
                return Metadata;
            }

            /// <summary>
            /// Routes any AbstractMetadataKind to the metadata collection. This matches the kind
            /// type given in MetadataCollectionMetadata; other kinds fall back to the base mapping.
            /// </summary>
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                if(kind is AbstractMetadataKind)
                {
                    return MetadataCollectionMetadata;
                }
                else
                    return base.GetChildCollectionMetadataForKind(kind);
            }

            /// <summary>
            /// The default type is looked up from OwnerESpace on every read. The result therefore
            /// depends on the owner the object has at that moment, and the getter needs an owner to
            /// be set.
            /// </summary>
            public AbstractType TypeDefaultValue
            {
                get
                {
                   return BasicTypes.GetTextType(OwnerESpace);
                }
            }
            /// <summary>
            /// These static metadata instances are the keys used by ShouldSerialize, ShouldSave,
            /// the loader's Get and Load calls, and the merge wasSet checks. Each property must use
            /// the same instance in every path. The default-expression text for Type mirrors what
            /// TypeDefaultValue computes.
            /// </summary>
            static readonly PropertyMetadata TypePropertyMetadata = new PropertyMetadata("Type", "DataType", true, "OwnerESpace.GetTextType()", true, true, true, true, false, true, false, false, false, false, false, false, false, false, null);
            static readonly PropertyMetadata CreatedByPropertyMetadata = new PropertyMetadata("CreatedBy", "CreatedBy", false, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            static readonly PropertyMetadata LastModifiedByPropertyMetadata = new PropertyMetadata("LastModifiedBy", "LastModifiedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            static readonly PropertyMetadata LastModifiedDatePropertyMetadata = new PropertyMetadata("LastModifiedDate", "LastModifiedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            static readonly PropertyMetadata LastMergedByPropertyMetadata = new PropertyMetadata("LastMergedBy", "LastMergedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            static readonly PropertyMetadata LastMergedDatePropertyMetadata = new PropertyMetadata("LastMergedDate", "LastMergedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            static readonly PropertyMetadata FolderPropertyMetadata = new PropertyMetadata("Folder", "Folder", true, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
            /// <summary>
            /// Raw field accessors read and write the backing fields directly. They bypass the
            /// public properties, so no change events or undo handling run through them.
            /// </summary>
            private static readonly Func<Variables.JSOutputParameter, AbstractType> _typeGetter = (obj) => obj._type;
            private static readonly Action<Variables.JSOutputParameter, AbstractType> _typeSetter = (obj, val) => obj._type = val;
            private static readonly Func<Variables.JSOutputParameter, PreviousValue> _previousTypeValueGetter = (obj) => obj._previousTypeValue;
            private static readonly Action<Variables.JSOutputParameter, PreviousValue> _previousTypeValueSetter = (obj, val) => obj._previousTypeValue = val;
            private static readonly Func<Variables.JSOutputParameter, string> _createdByGetter = (obj) => obj._createdBy;
            private static readonly Action<Variables.JSOutputParameter, string> _createdBySetter = (obj, val) => obj._createdBy = val;
            private static readonly Func<Variables.JSOutputParameter, string> _lastModifiedByGetter = (obj) => obj._lastModifiedBy;
            private static readonly Action<Variables.JSOutputParameter, string> _lastModifiedBySetter = (obj, val) => obj._lastModifiedBy = val;
            private static readonly Func<Variables.JSOutputParameter, DateTime> _lastModifiedDateGetter = (obj) => obj._lastModifiedDate;
            private static readonly Action<Variables.JSOutputParameter, DateTime> _lastModifiedDateSetter = (obj, val) => obj._lastModifiedDate = val;
            private static readonly Func<Variables.JSOutputParameter, string> _lastMergedByGetter = (obj) => obj._lastMergedBy;
            private static readonly Action<Variables.JSOutputParameter, string> _lastMergedBySetter = (obj, val) => obj._lastMergedBy = val;
            private static readonly Func<Variables.JSOutputParameter, DateTime> _lastMergedDateGetter = (obj) => obj._lastMergedDate;
            private static readonly Action<Variables.JSOutputParameter, DateTime> _lastMergedDateSetter = (obj, val) => obj._lastMergedDate = val;
            private static readonly Func<Variables.JSOutputParameter, AbstractModelFolder> _folderGetter = (obj) => obj._folder;
            private static readonly Action<Variables.JSOutputParameter, AbstractModelFolder> _folderSetter = (obj, val) => obj._folder = val;
        
            /// <summary>
            /// Fills Type only when it is still null, so a type already set by the base constructor
            /// is kept. Constructors call this while holding the write lock.
            /// </summary>
            private void InitializeDefaultValues()
            {
                if(Type == null)
                {
                    Type = TypeDefaultValue;
                }
            }

            /// <summary>
            /// Casts the JavaScript node to IParent of this type. A node that does not implement
            /// that interface makes the cast throw InvalidCastException before the base constructor
            /// runs.
            /// </summary>
            public JSOutputParameter(NRNodes.JavascriptNode parent, string name)
              : this((IParent<Variables.JSOutputParameter>)parent, name)
            {
            }

            /// <summary>
            /// Defaults are applied and OnAfterInit runs under the write lock. The finally block
            /// releases the lock even when either step throws, so a failed construction does not
            /// leave the lock held.
            /// </summary>
            public JSOutputParameter(IParent<JSOutputParameter> parent, string name) : base(parent.AsAbstractObject, name)
            {
                EnterWriteLock();
                try
                {
                    InitializeDefaultValues();
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Same as the parent-and-name constructor, with the key given by the caller (the model API).
            /// </summary>
            internal JSOutputParameter(IParent<JSOutputParameter> parent, BridaNia.ObjectKeys.ObjectKey key, string name) : base(parent.AsAbstractObject, key, name)
            {
                // The lock and initialization steps are the same as in the public constructor, so
                // both creation routes end with a default type and an OnAfterInit call.
                EnterWriteLock();
                try
                {
                    InitializeDefaultValues();
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Key-only constructor: it sets no default type, takes no write lock and calls no
            /// OnAfterInit. All fields except _metadata keep their CLR defaults until a loader
            /// fills them.
            /// </summary>
            private JSOutputParameter(BridaNia.ObjectKeys.ObjectKey key)
              : base(key)
            {
                _metadata = ServiceStudio.Model.Collections.EmptySequence<AbstractMetadata>();
            }

            /// <summary>
            /// Rebuilds the object from an undo stream. The reads follow the same field order that
            /// Serialize writes: type, previous type, creator, modifier, modified date, merger,
            /// merged date, folder, metadata. Reordering either side would misassign fields.
            /// </summary>
            public JSOutputParameter(ServiceStudio.Undo.IUndoDeserializer reader)
              : base(reader)
            {
                // Set before reading so the field is never null, even for a moment.
                _metadata = ServiceStudio.Model.Collections.EmptySequence<AbstractMetadata>();
                reader.Read(out _type);
                reader.Read(out _previousTypeValue);
                reader.Read(out _createdBy);
                reader.Read(out _lastModifiedBy);
                reader.Read(out _lastModifiedDate);
                reader.Read(out _lastMergedBy);
                reader.Read(out _lastMergedDate);
                reader.Read(out _folder);
                reader.Read(out _metadata);
                // A null metadata sequence from the stream is replaced by an empty one, which
                // keeps the rule that Metadata is never null.
                if (_metadata == null)
                    _metadata = ServiceStudio.Model.Collections.EmptySequence<AbstractMetadata>();
            }

            /// <summary>
            /// Writes base state first, then each field only when the writer asks for that
            /// property's metadata. The order here is the same order the IUndoDeserializer
            /// constructor reads in.
            /// </summary>
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);
                if(writer.ShouldSerialize(TypePropertyMetadata))
                {
                    writer.Write(_type);
                }
                if(writer.ShouldSerialize(PreviousTypeValuePropertyMetadata))
                {
                    writer.Write(_previousTypeValue);
                }
                if(writer.ShouldSerialize(CreatedByPropertyMetadata))
                {
                    writer.Write(_createdBy);
                }
                if(writer.ShouldSerialize(LastModifiedByPropertyMetadata))
                {
                    writer.Write(_lastModifiedBy);
                }
                if(writer.ShouldSerialize(LastModifiedDatePropertyMetadata))
                {
                    writer.Write(_lastModifiedDate);
                }
                if(writer.ShouldSerialize(LastMergedByPropertyMetadata))
                {
                    writer.Write(_lastMergedBy);
                }
                if(writer.ShouldSerialize(LastMergedDatePropertyMetadata))
                {
                    writer.Write(_lastMergedDate);
                }
                if(writer.ShouldSerialize(FolderPropertyMetadata))
                {
                    writer.Write(_folder);
                }
                if (writer.ShouldSerialize(MetadataCollectionMetadata))
                {
                    writer.Write<AbstractMetadata>(Metadata);
                }
            }

          /// <summary>
          /// Type and Folder are loaded with LoadReference, passing this object as the owner. The
          /// previous type value is loaded by a separate call, so an unbound type can be restored
          /// with _type null and _previousTypeValue filled.
          /// </summary>
          public override void LoadPropertyAttributes(IObjectAttributeReader loader)
          {
            base.LoadPropertyAttributes(loader);
            this._type = loader.LoadReference<AbstractType>(this, Variables.JSOutputParameter.TypePropertyMetadata);
            this._previousTypeValue = loader.GetPreviousValue(Variables.JSOutputParameter.PreviousTypeValuePropertyMetadata);
            this._createdBy = loader.GetString(Variables.JSOutputParameter.CreatedByPropertyMetadata);
            this._lastModifiedBy = loader.GetString(Variables.JSOutputParameter.LastModifiedByPropertyMetadata);
            this._lastModifiedDate = loader.GetDateTime(Variables.JSOutputParameter.LastModifiedDatePropertyMetadata);
            this._lastMergedBy = loader.GetString(Variables.JSOutputParameter.LastMergedByPropertyMetadata);
            this._lastMergedDate = loader.GetDateTime(Variables.JSOutputParameter.LastMergedDatePropertyMetadata);
            this._folder = loader.LoadReference<AbstractModelFolder>(this, Variables.JSOutputParameter.FolderPropertyMetadata);
          }

          /// <summary>
          /// The type is saved as a reference that also carries PreviousTypeValuePropertyMetadata,
          /// letting the saver record an unbound name with it. For example, if _type is null and
          /// _previousTypeValue holds a name, the separate attribute below is also written. If
          /// _type is set, that attribute is skipped even when a previous value lingers.
          /// </summary>
          public override void SavePropertyAttributes(IXmlSerializer saver)
          {
            base.SavePropertyAttributes(saver);
            if (saver.ShouldSave((AbstractObject) this, (IPropertyMetadata) Variables.JSOutputParameter.TypePropertyMetadata))
              saver.SaveReference(this, Variables.JSOutputParameter.TypePropertyMetadata, Variables.JSOutputParameter.PreviousTypeValuePropertyMetadata, this._type == null ? (AbstractObject) null : (AbstractObject) this._type);
            if (saver.ShouldSave((AbstractObject) this, (IPropertyMetadata) Variables.JSOutputParameter.PreviousTypeValuePropertyMetadata) && this._previousTypeValue != null && this._type == null)
              saver.AddAttribute((IPropertyMetadata) Variables.JSOutputParameter.PreviousTypeValuePropertyMetadata, this._previousTypeValue);
            if (saver.ShouldSave((AbstractObject) this, (IPropertyMetadata) Variables.JSOutputParameter.CreatedByPropertyMetadata))
              saver.AddAttribute((IPropertyMetadata) Variables.JSOutputParameter.CreatedByPropertyMetadata, this._createdBy);
            if (saver.ShouldSave((AbstractObject) this, (IPropertyMetadata) Variables.JSOutputParameter.LastModifiedByPropertyMetadata))
              saver.AddAttribute((IPropertyMetadata) Variables.JSOutputParameter.LastModifiedByPropertyMetadata, this._lastModifiedBy);
            if (saver.ShouldSave((AbstractObject) this, (IPropertyMetadata) Variables.JSOutputParameter.LastModifiedDatePropertyMetadata))
              saver.AddAttribute((IPropertyMetadata) Variables.JSOutputParameter.LastModifiedDatePropertyMetadata, this._lastModifiedDate);
            if (saver.ShouldSave((AbstractObject) this, (IPropertyMetadata) Variables.JSOutputParameter.LastMergedByPropertyMetadata))
              saver.AddAttribute((IPropertyMetadata) Variables.JSOutputParameter.LastMergedByPropertyMetadata, this._lastMergedBy);
            if (saver.ShouldSave((AbstractObject) this, (IPropertyMetadata) Variables.JSOutputParameter.LastMergedDatePropertyMetadata))
              saver.AddAttribute((IPropertyMetadata) Variables.JSOutputParameter.LastMergedDatePropertyMetadata, this._lastMergedDate);
            // Folder is the last attribute. The early return therefore skips only the folder
            // reference, which is saved without a previous-value metadata.
            if (!saver.ShouldSave((AbstractObject) this, (IPropertyMetadata) Variables.JSOutputParameter.FolderPropertyMetadata))
              return;
            saver.SaveReference(this, Variables.JSOutputParameter.FolderPropertyMetadata, (PropertyMetadata) null, this._folder == null ? (AbstractObject) null : (AbstractObject) this._folder);
          }

          /// <summary>
          /// Base children load first, then the metadata children when the loader asks for that
          /// collection. They load by CollectionIndex.Metadata, which leads back to this object's
          /// IParent methods.
          /// </summary>
          protected override void InnerLoadChildren(IXmlDeserializer loader)
          {
            base.InnerLoadChildren(loader);
            if (!loader.ShouldLoad(Variables.JSOutputParameter.MetadataCollectionMetadata))
              return;
            loader.LoadChildren((AbstractObject) this, CollectionIndex.Metadata);
          }

          /// <summary>
          /// The saver gets the live Metadata sequence and its Count together, after the base
          /// children have been saved.
          /// </summary>
          public override void SaveChildren(IXmlSerializer saver)
          {
            base.SaveChildren(saver);
            if (!saver.ShouldSave((AbstractObject) this, Variables.JSOutputParameter.MetadataCollectionMetadata))
              return;
            saver.SaveChildren<AbstractMetadata>((AbstractObject) this, Variables.JSOutputParameter.MetadataCollectionMetadata, (IEnumerable<AbstractMetadata>) this.Metadata, this.Metadata.Count);
          }
        
            /// <summary>
            /// Redirects the type and folder references when previousObject is the one held. The
            /// null checks keep a null previousObject from matching an empty field. Changes go
            /// through SetType and SetFolder with ReferenceReplaced. If newObject is not of the
            /// expected type, the as-cast yields null and the reference is cleared.
            /// </summary>
            public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
            {
                base.ReplaceReferences(previousObject, newObject);

                if(_type != null && previousObject == _type)
                {
                    var newVal = newObject as AbstractType;
                    this.SetType(newVal, SetReason.ReferenceReplaced);
                }
                if(_folder != null && previousObject == _folder)
                {
                    var newVal = newObject as AbstractModelFolder;
                    this.SetFolder(newVal, SetReason.ReferenceReplaced);
                }
            }

            /// <summary>
            /// Unlike ReplaceReferences, this clears the fields directly without going through
            /// setters. The TrackChanges check expects change tracking to be off when it runs. Only
            /// a field that currently points at previousObject is nulled.
            /// </summary>
            public override void CleanupReferences(AbstractObject previousObject)
            {
                base.CleanupReferences(previousObject);
                OwnerESpace.TrackChanges.MustBeFalse();
            
                if(_type != null && previousObject == _type)
                {
                    _type = null;
                }
                if(_folder != null && previousObject == _folder)
                {
                    _folder = null;
                }
            }
        
            /// <summary>
            /// Lazy sequence: base references come first, then the type and folder only when they
            /// are non-null. Each call enumerates the fields as they are at that moment.
            /// </summary>
            public override IEnumerable<AbstractObject> ReferedObjects
            {
                get
                {
                    foreach(AbstractObject baseRes in base.ReferedObjects)
                    {
                        yield return baseRes;
                    }
                    if(_type != null)
                    {
                        yield return _type;
                    }
                    if(_folder != null)
                    {
                        yield return _folder;
                    }
                }
            }
        
            /// <summary>
            /// Runs when an object referred to by name is renamed. It acts only if its Name matches
            /// PreviousTypeValue.PreviousName, ignoring case. For example, a PreviousName of
            /// "Customer" matches an AbstractType named "customer". If the name used in reference
            /// equals PreviousNameUsedInReference and both validity checks pass, Type is bound and
            /// the pending value is cleared. A name match that is not an AbstractType, or that
            /// fails those checks, returns false. No match at all returns true.
            /// </summary>
            bool IObjectWithPropertiesReferedByName.Rebind(IReferedByName renamedObj)
            {
                var res = true;
                var newName = renamedObj.AsAbstractObject.GetNameUsedInReference(this);
                var renamedObjOldName = renamedObj.AsAbstractObject.Name;            
                
                if(PreviousTypeValue != null && renamedObjOldName.EqualsIgnoreCase(PreviousTypeValue.PreviousName))
                {
                    var objReferedInProperty = renamedObj as AbstractType;
                
                    if (objReferedInProperty == null)
                        res = false;
                    else if(newName.EqualsIgnoreCase(PreviousTypeValue.PreviousNameUsedInReference) && TypePropertyDescriptor.IsValid(this, renamedObj) && this.IsValidValueForPropertyRebind(TypePropertyDescriptor, renamedObj))
                    {
                        // Type is set before PreviousTypeValue is cleared, so the unbound name
                        // stays recorded until the reference is actually bound.
                        Type = objReferedInProperty;
                        PreviousTypeValue = null;
                    }
                    else res = false;
                }            
                return res;
            }
        
            /// <summary>
            /// Yields at most one name, the pending type name, and nothing once Rebind has bound
            /// the type.
            /// </summary>
            IEnumerable<string> IObjectWithPropertiesReferedByName.UnboundReferencesNames
            {
                get
                {
                    if (PreviousTypeValue != null)
                    {
                        yield return PreviousTypeValue.PreviousName;
                    }
                }
            }
        
            /// <summary>
            /// After a merge, raises a property update for each property the merge set, checked
            /// with the same metadata instances used elsewhere. The base class handles its own
            /// properties first.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);
                if(wasSet(TypePropertyMetadata))
                {
                    OnPropertyUpdate(TypePropertyMetadata);
                }
                if(wasSet(PreviousTypeValuePropertyMetadata))
                {
                    OnPropertyUpdate(PreviousTypeValuePropertyMetadata);
                }
                if(wasSet(CreatedByPropertyMetadata))
                {
                    OnPropertyUpdate(CreatedByPropertyMetadata);
                }
                if(wasSet(LastModifiedByPropertyMetadata))
                {
                    OnPropertyUpdate(LastModifiedByPropertyMetadata);
                }
                if(wasSet(LastModifiedDatePropertyMetadata))
                {
                    OnPropertyUpdate(LastModifiedDatePropertyMetadata);
                }
                if(wasSet(LastMergedByPropertyMetadata))
                {
                    OnPropertyUpdate(LastMergedByPropertyMetadata);
                }
                if(wasSet(LastMergedDatePropertyMetadata))
                {
                    OnPropertyUpdate(LastMergedDatePropertyMetadata);
                }
                if(wasSet(FolderPropertyMetadata))
                {
                    OnPropertyUpdate(FolderPropertyMetadata);
                }
            }
        
            /// <summary>
            /// Descriptor for the data type. It links getter and setter of both Type and
            /// PreviousTypeValue, so generic code can manage the bound reference and its unbound
            /// name together. Its default value comes from TypeDefaultValue.
            /// </summary>
            public static readonly TypePropertyDescriptor<Variables.JSOutputParameter, AbstractType> TypePropertyDescriptor = new TypePropertyDescriptor<Variables.JSOutputParameter, AbstractType>(
                new PropertyDescriptorInfo(PropertyType.Reference, "Type", "Data Type", null, null, false, false, false, true, true, false, false, (obj) => ((Variables.JSOutputParameter)obj).TypeDefaultValue, null),
                (Variables.JSOutputParameter o) => TypePropertyMetadata,
                (Variables.JSOutputParameter obj) => obj.Type,
                (Variables.JSOutputParameter obj, AbstractType val) => obj.Type = val,
                (Variables.JSOutputParameter obj) => obj.PreviousTypeValue,
                (Variables.JSOutputParameter obj, PreviousValue val) => obj.PreviousTypeValue = val);
            /// <summary>
            /// Takes TypePropertyDescriptor as an argument. Static field initializers run in
            /// textual order, so this declaration must stay below TypePropertyDescriptor; moving it
            /// above would pass null.
            /// </summary>
            public static readonly PropertyDescriptor PreviousTypeValuePropertyDescriptor = new PreviousValuePropertyDescriptor<Variables.JSOutputParameter>(
                new PropertyDescriptorInfo(PropertyType.PreviousValue, "PreviousTypeValue", "PreviousTypeValue", null, null, true, false, false, false, false, false, false, (obj) => null, null),
                (Variables.JSOutputParameter o) => PreviousTypeValuePropertyMetadata,
                (Variables.JSOutputParameter obj) => obj.PreviousTypeValue,
                Variables.JSOutputParameter.TypePropertyDescriptor);
            /// <summary>
            /// Unlike the raw delegates, these descriptors go through the public properties, such
            /// as obj.CreatedBy, so property-setter behavior applies to edits made through them.
            /// </summary>
            public static readonly PropertyDescriptor CreatedByPropertyDescriptor = new StringPropertyDescriptor<Variables.JSOutputParameter>(
                new PropertyDescriptorInfo(PropertyType.CreatedBy, "CreatedBy", "Created By", null, null, false, false, false, false, false, true, false, (obj) => null, null),
                (Variables.JSOutputParameter o) => CreatedByPropertyMetadata,
                (Variables.JSOutputParameter obj) => obj.CreatedBy,
                (Variables.JSOutputParameter obj, string val) => obj.CreatedBy = val,
                false);
            public static readonly PropertyDescriptor LastModifiedByPropertyDescriptor = new StringPropertyDescriptor<Variables.JSOutputParameter>(
                new PropertyDescriptorInfo(PropertyType.LastModifiedBy, "LastModifiedBy", "Last Modified By", null, null, false, false, false, false, false, true, false, (obj) => null, null),
                (Variables.JSOutputParameter o) => LastModifiedByPropertyMetadata,
                (Variables.JSOutputParameter obj) => obj.LastModifiedBy,
                (Variables.JSOutputParameter obj, string val) => obj.LastModifiedBy = val,
                false);
            /// <summary>
            /// Date descriptors use default(DateTime) as their default, matching the default-value
            /// getters of the date fields.
            /// </summary>
            public static readonly PropertyDescriptor LastModifiedDatePropertyDescriptor = new DateTimePropertyDescriptor<Variables.JSOutputParameter>(
                new PropertyDescriptorInfo(PropertyType.LastModifiedDate, "LastModifiedDate", "Last Modified Date", null, null, false, false, false, false, false, true, false, (obj) => default(DateTime), null),
                (Variables.JSOutputParameter o) => LastModifiedDatePropertyMetadata,
                (Variables.JSOutputParameter obj) => obj.LastModifiedDate,
                (Variables.JSOutputParameter obj, DateTime val) => obj.LastModifiedDate = val);
            public static readonly PropertyDescriptor LastMergedByPropertyDescriptor = new StringPropertyDescriptor<Variables.JSOutputParameter>(
                new PropertyDescriptorInfo(PropertyType.LastMergedBy, "LastMergedBy", "Last Merged By", null, null, false, false, false, false, false, true, false, (obj) => null, null),
                (Variables.JSOutputParameter o) => LastMergedByPropertyMetadata,
                (Variables.JSOutputParameter obj) => obj.LastMergedBy,
                (Variables.JSOutputParameter obj, string val) => obj.LastMergedBy = val,
                false);
            public static readonly PropertyDescriptor LastMergedDatePropertyDescriptor = new DateTimePropertyDescriptor<Variables.JSOutputParameter>(
                new PropertyDescriptorInfo(PropertyType.LastMergedDate, "LastMergedDate", "Last Merged Date", null, null, false, false, false, false, false, true, false, (obj) => default(DateTime), null),
                (Variables.JSOutputParameter o) => LastMergedDatePropertyMetadata,
                (Variables.JSOutputParameter obj) => obj.LastMergedDate,
                (Variables.JSOutputParameter obj, DateTime val) => obj.LastMergedDate = val);
            /// <summary>
            /// The folder descriptor has no previous-value link, just as the folder reference is
            /// saved without one in SavePropertyAttributes.
            /// </summary>
            public static readonly ModelObjectPropertyDescriptor<Variables.JSOutputParameter, AbstractModelFolder> FolderPropertyDescriptor = new ModelObjectPropertyDescriptor<Variables.JSOutputParameter, AbstractModelFolder>(
                new PropertyDescriptorInfo(PropertyType.Reference, "Folder", "Folder", null, null, false, false, false, false, false, true, false, (obj) => null, null),
                (Variables.JSOutputParameter o) => FolderPropertyMetadata,
                (Variables.JSOutputParameter obj) => obj.Folder,
                (Variables.JSOutputParameter obj, AbstractModelFolder val) => obj.Folder = val);

            /// <summary>
            /// Metadata for the child collection, keyed by CollectionIndex.Metadata. It gates
            /// metadata children in Serialize, SaveChildren and InnerLoadChildren. Its kind type,
            /// AbstractMetadataKind, is the one GetChildCollectionMetadataForKind tests for.
            /// </summary>
            public static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof (AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);
            /// <summary>
            /// Raw accessors for the metadata collection field. Setting through them skips the
            /// Collections.Initialize step that AddChild performs before adding.
            /// </summary>
            private static readonly Func<Variables.JSOutputParameter, ISSSequence<AbstractMetadata>> _metadataGetter = (obj) => obj._metadata;
            private static readonly Action<Variables.JSOutputParameter, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => obj._metadata = val;

        }
    }
}
