/*
 * Gives the abstract screen flow its eight own properties (name, description, creator, last
 * modifier and date, last merger and date, folder) and connects each to binary undo serialization,
 * XML load and save, merging, reference tracking and the property grid. A static constructor
 * builds a getter and setter delegate, a PropertyMetadata and a typed descriptor for each
 * property. The metadata objects are the keys that serializers, loaders, the merger and update
 * events use to pick a property. Each override calls its base first and then handles the eight
 * properties in one fixed order. The folder is the one reference property, so only it takes part
 * in reference replacement, cleanup and display-name prefixing.
 */
using System;               
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using BridaNia.ObjectKeys;
using ServiceStudio.Undo;
using System.Collections.Generic;
using ServiceStudio.CopyPaste;
using BridaNia.RuntimeCommon;



namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        public abstract partial class AbstractScreenFlow : AbstractFlow, IScreenFlow, IDownloadAndOpenTarget, IObjectWithChangeTracking, IObjectWithDescription, IObjectWithWritableName, IObjectWithModelFolder, IReferer
        {
            /// <summary>
            /// Field accessors that read or write the backing fields directly, with no lock, undo
            /// or event; all of them are assigned once in the static constructor.
            /// </summary>
            private static readonly Func<AbstractScreenFlow, string> _nameGetter;
            private static readonly Func<AbstractScreenFlow, string> _descriptionGetter;
            private static readonly Func<AbstractScreenFlow, string> _createdByGetter;
            private static readonly Func<AbstractScreenFlow, string> _lastModifiedByGetter;
            private static readonly Func<AbstractScreenFlow, DateTime> _lastModifiedDateGetter;
            private static readonly Func<AbstractScreenFlow, string> _lastMergedByGetter;
            private static readonly Func<AbstractScreenFlow, DateTime> _lastMergedDateGetter;
            private static readonly Func<AbstractScreenFlow, AbstractModelFolder> _folderGetter;
            private static readonly Action<AbstractScreenFlow, string> _nameSetter;
            private static readonly Action<AbstractScreenFlow, string> _descriptionSetter;
            private static readonly Action<AbstractScreenFlow, string> _createdBySetter;
            private static readonly Action<AbstractScreenFlow, string> _lastModifiedBySetter;
            private static readonly Action<AbstractScreenFlow, DateTime> _lastModifiedDateSetter;
            private static readonly Action<AbstractScreenFlow, string> _lastMergedBySetter;
            private static readonly Action<AbstractScreenFlow, DateTime> _lastMergedDateSetter;
            private static readonly Action<AbstractScreenFlow, AbstractModelFolder> _folderSetter;
            /// <summary>
            /// Per-property metadata used as the lookup key in ShouldSerialize, ShouldSave, the
            /// attribute loader, Match.SkipProperty, wasSet callbacks and OnPropertyUpdate.
            /// </summary>
            public static readonly PropertyMetadata NamePropertyMetadata;
            public static readonly PropertyMetadata DescriptionPropertyMetadata;
            public static readonly PropertyMetadata CreatedByPropertyMetadata;
            public static readonly PropertyMetadata LastModifiedByPropertyMetadata;
            public static readonly PropertyMetadata LastModifiedDatePropertyMetadata;
            public static readonly PropertyMetadata LastMergedByPropertyMetadata;
            public static readonly PropertyMetadata LastMergedDatePropertyMetadata;
            public static readonly PropertyMetadata FolderPropertyMetadata;
            /// <summary>
            /// Typed descriptors that expose each property through the public getters and setters,
            /// so edits made through them follow the normal setter path rather than the raw field
            /// delegates above.
            /// </summary>
            public static readonly NamePropertyDescriptor<AbstractScreenFlow> NamePropertyDescriptor;
            public static readonly DescriptionPropertyDescriptor<AbstractScreenFlow> DescriptionPropertyDescriptor;
            public static readonly StringPropertyDescriptor<AbstractScreenFlow> CreatedByPropertyDescriptor;
            public static readonly StringPropertyDescriptor<AbstractScreenFlow> LastModifiedByPropertyDescriptor;
            public static readonly DateTimePropertyDescriptor<AbstractScreenFlow> LastModifiedDatePropertyDescriptor;
            public static readonly StringPropertyDescriptor<AbstractScreenFlow> LastMergedByPropertyDescriptor;
            public static readonly DateTimePropertyDescriptor<AbstractScreenFlow> LastMergedDatePropertyDescriptor;
            public static readonly ModelObjectPropertyDescriptor<AbstractScreenFlow, AbstractModelFolder> FolderPropertyDescriptor;
            /// <summary>
            /// Lazily built, shared descriptor lists: the specific list holds this type's eight
            /// descriptors, and propertyCollection is the merged and reordered list returned by
            /// PropertyCollection.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            #region Constructors

            /// <summary>
            /// Creates a new flow under a parent and assigns its initial name; the write lock is
            /// held around SetName so the name is set as one locked change, and the finally block
            /// releases the lock even if SetName throws.
            /// </summary>
            protected AbstractScreenFlow(AbstractObject parent, string name) : base(parent)
            {
                this.EnterWriteLock();
                try
                {
                    this.SetName(name);
                }
                finally
                {
                    this.ExitWriteLock();
                }
            }

            /// <summary>
            /// Builds the object from a key alone without setting any property, so every backing
            /// field keeps its default until a loader or deserializer fills it.
            /// </summary>
            protected AbstractScreenFlow(ObjectKey key) : base(key)
            {
            }

            /// <summary>
            /// Same as the parent-and-name constructor, but it also passes an existing key to the
            /// base, so the new object takes that identity instead of a fresh one.
            /// </summary>
            protected internal AbstractScreenFlow(AbstractObject parent, ObjectKey key, string name) : base(parent, key)
            {
                this.EnterWriteLock();
                try
                {
                    this.SetName(name);
                }
                finally
                {
                    this.ExitWriteLock();
                }
            }

            #endregion

            #region Serialization

            /// <summary>
            /// Rebuilds a flow from an undo stream; the base reads its own data first, then the
            /// eight fields are read in the same order Serialize writes them (name, description,
            /// created by, last modified by and date, last merged by and date, folder), so
            /// reordering either side breaks the other.
            /// </summary>
            protected AbstractScreenFlow(IUndoDeserializer reader) : base(reader)
            {
                reader.Read(out _name);
                reader.Read(out _description);
                reader.Read(out _createdBy);
                reader.Read(out _lastModifiedBy);
                reader.Read(out _lastModifiedDate);
                reader.Read(out _lastMergedBy);
                reader.Read(out _lastMergedDate);
                reader.Read(out _folder);
            }

            /// <summary>
            /// Writes the base state first and then each property in the fixed order read back by
            /// the undo constructor; a property is written only when the writer's ShouldSerialize
            /// accepts its metadata.
            /// </summary>
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);

                if (writer.ShouldSerialize(NamePropertyMetadata))
                    writer.Write(_name);

                if (writer.ShouldSerialize(DescriptionPropertyMetadata))
                    writer.Write(_description);

                if (writer.ShouldSerialize(CreatedByPropertyMetadata))
                    writer.Write(_createdBy);

                if (writer.ShouldSerialize(LastModifiedByPropertyMetadata))
                    writer.Write(_lastModifiedBy);

                if (writer.ShouldSerialize(LastModifiedDatePropertyMetadata))
                    writer.Write(_lastModifiedDate);

                if (writer.ShouldSerialize(LastMergedByPropertyMetadata))
                    writer.Write(_lastMergedBy);

                if (writer.ShouldSerialize(LastMergedDatePropertyMetadata))
                    writer.Write(_lastMergedDate);

                if (writer.ShouldSerialize(FolderPropertyMetadata))
                    writer.Write(_folder);
            }
            /// <summary>
            /// Fills the fields from stored attributes after the base has loaded its own; the
            /// fields are assigned directly, so no setters, undo entries or update events run
            /// during load.
            /// </summary>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);

                _name = loader.GetString(NamePropertyMetadata);
                _description = loader.GetString(DescriptionPropertyMetadata);
                _createdBy = loader.GetString(CreatedByPropertyMetadata);
                _lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata);
                _lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata);
                _lastMergedBy = loader.GetString(LastMergedByPropertyMetadata);
                _lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata);
                // The folder is resolved through LoadReference with this object as the referer,
                // unlike the plain string and date reads above.
                _folder = loader.LoadReference<AbstractModelFolder>(this, FolderPropertyMetadata);
            }
            
            /// <summary>
            /// Adds an attribute for each property the saver accepts via ShouldSave, in the same
            /// order as the other serialization methods.
            /// </summary>
            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                if (saver.ShouldSave(this, NamePropertyMetadata))
                    saver.AddAttribute(NamePropertyMetadata, _name);
                if (saver.ShouldSave(this, DescriptionPropertyMetadata))
                    saver.AddAttribute(DescriptionPropertyMetadata, _description);
                if (saver.ShouldSave(this, CreatedByPropertyMetadata))
                    saver.AddAttribute(CreatedByPropertyMetadata, _createdBy);
                if (saver.ShouldSave(this, LastModifiedByPropertyMetadata))
                    saver.AddAttribute(LastModifiedByPropertyMetadata, _lastModifiedBy);
                if (saver.ShouldSave(this, LastModifiedDatePropertyMetadata))
                    saver.AddAttribute(LastModifiedDatePropertyMetadata, _lastModifiedDate);
                if (saver.ShouldSave(this, LastMergedByPropertyMetadata))
                    saver.AddAttribute(LastMergedByPropertyMetadata, _lastMergedBy);
                if (saver.ShouldSave(this, LastMergedDatePropertyMetadata))
                    saver.AddAttribute(LastMergedDatePropertyMetadata, _lastMergedDate);
                if (saver.ShouldSave(this, FolderPropertyMetadata))
                    saver.SaveReference(this, FolderPropertyMetadata, null, _folder == null ? null : this._folder);
            }
            
            /// <summary>
            /// Re-points the folder when the object being replaced is the current folder; the base
            /// first replaces any references it owns.
            /// </summary>
            public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
            {
                base.ReplaceReferences(previousObject, newObject);
                if((this._folder != null) && (previousObject == this._folder))
                {
                    // The as-cast yields null when newObject is not a folder, so in that case the
                    // flow ends up with no folder rather than throwing.
                    AbstractModelFolder oldValue = newObject as AbstractModelFolder;
                    // Goes through SetFolder with ReferenceReplaced as the reason, so the change
                    // follows the normal setter path instead of writing the field directly.
                    SetFolder(oldValue, SetReason.ReferenceReplaced);
                }
            }
            
            /// <summary>
            /// Drops the folder reference when the object being cleaned up is the current folder.
            /// </summary>
            public override void CleanupReferences(AbstractObject previousObject)
            {
                base.CleanupReferences(previousObject);
                // The call on TrackChanges states the rule that change tracking is off for the
                // owning eSpace while references are cleaned up.
                this.OwnerESpace.TrackChanges.MustBeFalse();
                if((this._folder != null) && (previousObject == this._folder))
                {
                    // The field is cleared directly, bypassing SetFolder, so this path records no
                    // set reason and raises no update.
                    this._folder = null;
                }
            }
            
            /// <summary>
            /// Lazily lists every object this flow refers to: all base references first, then the
            /// folder when one is set; nothing runs until the sequence is enumerated.
            /// </summary>
            public override IEnumerable<AbstractObject> ReferedObjects
            {
                get
                {
                    foreach (AbstractObject obj in base.ReferedObjects)
                        yield return obj;

                    if (this._folder != null)
                        yield return this._folder;
                }
            }
            
            /// <summary>
            /// After a merge, raises an update for each property that the wasSet callback reports
            /// as changed, once the base has raised its own; properties that were not set raise
            /// nothing.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);
                if (wasSet(NamePropertyMetadata))
                    OnPropertyUpdate(NamePropertyMetadata);
                if (wasSet(DescriptionPropertyMetadata))
                    OnPropertyUpdate(DescriptionPropertyMetadata);
                if (wasSet(CreatedByPropertyMetadata))
                    OnPropertyUpdate(CreatedByPropertyMetadata);
                if (wasSet(LastModifiedByPropertyMetadata))
                    OnPropertyUpdate(LastModifiedByPropertyMetadata);
                if (wasSet(LastModifiedDatePropertyMetadata))
                    OnPropertyUpdate(LastModifiedDatePropertyMetadata);
                if (wasSet(LastMergedByPropertyMetadata))
                    OnPropertyUpdate(LastMergedByPropertyMetadata);
                if (wasSet(LastMergedDatePropertyMetadata))
                    OnPropertyUpdate(LastMergedDatePropertyMetadata);
                if (wasSet(FolderPropertyMetadata))
                    OnPropertyUpdate(FolderPropertyMetadata);
            }
            #endregion
            
            #region Merge

            /// <summary>
            /// Copies this type's properties from the matched foreign object during a merge; each
            /// property is either recorded in skippedProperties or set from the foreign value with
            /// SetReason.Merge, never both.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);
                #pragma warning disable CS8600
                AbstractScreenFlow foreignObject = (AbstractScreenFlow)Match.ForeignObject;
                #pragma warning restore CS8600
                if (Match.SkipProperty(NamePropertyMetadata))
                    skippedProperties.Add(NamePropertyMetadata);
                else
                    SetName(foreignObject.Name, SetReason.Merge);
                if (Match.SkipProperty(DescriptionPropertyMetadata))
                    skippedProperties.Add(DescriptionPropertyMetadata);
                else
                    SetDescription(foreignObject.Description, SetReason.Merge);
                if (Match.SkipProperty(CreatedByPropertyMetadata))
                    skippedProperties.Add(CreatedByPropertyMetadata);
                else
                    SetCreatedBy(foreignObject.CreatedBy, SetReason.Merge);
                if (Match.SkipProperty(LastModifiedByPropertyMetadata))
                    skippedProperties.Add(LastModifiedByPropertyMetadata);
                else
                    SetLastModifiedBy(foreignObject.LastModifiedBy, SetReason.Merge);
                if (Match.SkipProperty(LastModifiedDatePropertyMetadata))
                    skippedProperties.Add(LastModifiedDatePropertyMetadata);
                else
                    SetLastModifiedDate(foreignObject.LastModifiedDate, SetReason.Merge);
                if (Match.SkipProperty(LastMergedByPropertyMetadata))
                    skippedProperties.Add(LastMergedByPropertyMetadata);
                else
                    SetLastMergedBy(foreignObject.LastMergedBy, SetReason.Merge);
                if (Match.SkipProperty(LastMergedDatePropertyMetadata))
                    skippedProperties.Add(LastMergedDatePropertyMetadata);
                else
                    SetLastMergedDate(foreignObject.LastMergedDate, SetReason.Merge);
                if (Match.SkipProperty(FolderPropertyMetadata))
                    skippedProperties.Add(FolderPropertyMetadata);
                else
                {
                    // A foreign folder cannot be used as-is, because it belongs to the other model
                    // tree and has to be mapped to its local counterpart first.
                    AbstractModelFolder foreignFolder = foreignObject.Folder;
                    // When the foreign flow has no folder, the local result is null and
                    // ForeignToLocal is not called.
                    AbstractModelFolder abstractModelFolder = (foreignFolder == null) ? null : (AbstractModelFolder)this.MatchTree.ForeignToLocal(foreignFolder);
                    // A mapped folder that is a zombie is treated as no folder. For example, if
                    // the foreign flow's folder maps to a local folder flagged IsZombie, the local
                    // flow ends up with a null folder.
                    if (abstractModelFolder != null && abstractModelFolder.IsZombie)
                        abstractModelFolder = null;
                    SetFolder(abstractModelFolder, SetReason.Merge);
                }
            }
            
            /// <summary>
            /// Refreshes state after the base has done so; only imported or merged objects get the
            /// extra folder step, and every other refresh reason does just the base work.
            /// </summary>
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    // The folder is passed through its descriptor's CoerceValueAndKeepPrevious,
                    // since an import or merge may have set it without going through the normal
                    // setter.
                    FolderPropertyDescriptor.CoerceValueAndKeepPrevious(this);
                }
            }
            #endregion
            #region Helper Methods

            /// <summary>
            /// Reports to name-editing code that a screen flow must always have a name.
            /// </summary>
            bool IObjectWithWritableName.NameIsOptional
            {
                get { return false; /*Name is Mandatory*/ }
            }
            
            /// <summary>
            /// Hands name-editing code the shared name descriptor, so renames go through SetName.
            /// </summary>
            PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor
            {
                get { return NamePropertyDescriptor; }
            }
            
            /// <summary>
            /// Gives folder-handling code the folder metadata through the meta-model interface
            /// type.
            /// </summary>
            global::BridaNia.MetaModel.IPropertyMetadata IObjectWithModelFolder.FolderPropertyMetadata
            {
                get { return FolderPropertyMetadata; }
            }

            #endregion
            
            #region Implementation of IScreenFlow

            /// <inheritdoc/>
            public override AbstractObject CustomViewParent
            {
                // Custom views place the flow under its folder; when there is no folder, this
                // returns null.
                get { return Folder; }
            }
            
            /// <summary>
            /// Prefixes the base display name with the folder's display name and a backslash. For
            /// example, a flow named Login in a folder shown as Screens becomes Screens\Login; with
            /// no folder, the base name is returned unchanged.
            /// </summary>
            public override string GetDisplayNameUsedInReference(AbstractObject referer)
            {
                if (Folder != null)
                    return string.Concat(Folder.DisplayName, "\\", base.GetDisplayNameUsedInReference(referer));
    
                return base.GetDisplayNameUsedInReference(referer);
            }
            
            /// <summary>
            /// Points description-editing code at the description metadata.
            /// </summary>
            PropertyMetadata IObjectWithDescription.DescriptionPropertyMetadata
            {
                get { return DescriptionPropertyMetadata; }
            }

            /// <inheritdoc/>
            string IObjectWithDescription.CompleteDescription
            {
                // The complete description is the description itself, with nothing added.
                get { return Description; }
            }
            
            /// <inheritdoc/>
            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                // Builds the eight-descriptor list on first access and reuses that same static
                // list afterwards; the order here is the starting order before
                // CustomizePropertiesOrder runs.
                get
                {
                    if (specificProperties == null)
                        specificProperties = new List<IPropertyDescriptor>()
                        {
                            NamePropertyDescriptor,
                            DescriptionPropertyDescriptor,
                            CreatedByPropertyDescriptor,
                            LastModifiedByPropertyDescriptor,
                            LastModifiedDatePropertyDescriptor,
                            LastMergedByPropertyDescriptor,
                            LastMergedDatePropertyDescriptor,
                            FolderPropertyDescriptor
                        };
                    return specificProperties;
                }
            }

            /// <inheritdoc/>
            protected override List<IPropertyDescriptor> PropertyCollection
            {
                // Builds the full list once under a lock on the type object, so concurrent first
                // callers all receive the same list.
                get
                {
                    lock (typeof(AbstractScreenFlow))
                    {
                        // inheritedProperties starts empty, so its AddRange copies nothing and the
                        // collection begins as the specific descriptors alone.
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new List<IPropertyDescriptor>();
                        }

                        if (propertyCollection == null)
                        {
                            propertyCollection = new List<IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            // CustomizePropertiesOrder reorders the combined list in place before
                            // it is cached, so the cached order is the customized one.
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }
    
            #endregion

            #region Property Metadata & Descriptor

            /// <summary>
            /// Assigns every static member exactly once, in this order: raw field delegates, then
            /// metadata, then descriptors.
            /// </summary>
            static AbstractScreenFlow()
            {
                // Each delegate pair reads or writes one backing field with no locking,
                // validation, undo or events; setting a property through the public API goes
                // through the descriptors below instead.
                _nameGetter = delegate(AbstractScreenFlow obj)
                {
                    return obj._name;
                };
                _nameSetter = delegate(AbstractScreenFlow obj, String val)
                {
                    obj._name = val;
                };
                _descriptionGetter = delegate(AbstractScreenFlow obj)
                {
                    return obj._description;
                };
                _descriptionSetter = delegate(AbstractScreenFlow obj, String val)
                {
                    obj._description = val;
                };
                _createdByGetter = delegate(AbstractScreenFlow obj)
                {
                    return obj._createdBy;
                };
                _createdBySetter = delegate(AbstractScreenFlow obj, String val)
                {
                    obj._createdBy = val;
                };
                _lastModifiedByGetter = delegate(AbstractScreenFlow obj)
                {
                    return obj._lastModifiedBy;
                };
                _lastModifiedBySetter = delegate(AbstractScreenFlow obj, String val)
                {
                    obj._lastModifiedBy = val;
                };
                _lastModifiedDateGetter = delegate(AbstractScreenFlow obj)
                {
                    return obj._lastModifiedDate;
                };
                _lastModifiedDateSetter = delegate(AbstractScreenFlow obj, DateTime val)
                {
                    obj._lastModifiedDate = val;
                };
                _lastMergedByGetter = delegate(AbstractScreenFlow obj)
                {
                    return obj._lastMergedBy;
                };
                _lastMergedBySetter = delegate(AbstractScreenFlow obj, String val)
                {
                    obj._lastMergedBy = val;
                };
                _lastMergedDateGetter = delegate(AbstractScreenFlow obj)
                {
                    return obj._lastMergedDate;
                };
                _lastMergedDateSetter = delegate(AbstractScreenFlow obj, DateTime val)
                {
                    obj._lastMergedDate = val;
                };
                _folderGetter = delegate(AbstractScreenFlow obj)
                {
                    return obj._folder;
                };
                _folderSetter = delegate(AbstractScreenFlow obj, AbstractModelFolder val)
                {
                    obj._folder = val;
                };
                // The metadata arguments are positional: a name, a second name, a flag, an empty
                // default string, a run of boolean flags and a trailing null. Swapping any two of
                // them changes the meaning without a compile error.
                NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, String.Empty, false, false, false, false, false, true, false, true, false, false, false, true, false, false, null);
                DescriptionPropertyMetadata = new PropertyMetadata("Description", "Description", true, String.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
                CreatedByPropertyMetadata = new PropertyMetadata("CreatedBy", "CreatedBy", false, String.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
                LastModifiedByPropertyMetadata = new PropertyMetadata("LastModifiedBy", "LastModifiedBy", true, String.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
                LastModifiedDatePropertyMetadata = new PropertyMetadata("LastModifiedDate", "LastModifiedDate", true, String.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
                LastMergedByPropertyMetadata = new PropertyMetadata("LastMergedBy", "LastMergedBy", true, String.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
                LastMergedDatePropertyMetadata = new PropertyMetadata("LastMergedDate", "LastMergedDate", true, String.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
                FolderPropertyMetadata = new PropertyMetadata("Folder", "Folder", true, String.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
                // Each descriptor pairs a PropertyDescriptorInfo (property type, name and display
                // caption, then positional flags) with a lambda returning the metadata and getter
                // and setter lambdas over the public API; the metadata lambda reads the static
                // field when called, not when the descriptor is built.
                NamePropertyDescriptor = new NamePropertyDescriptor<AbstractScreenFlow>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.String, "Name", "Name", null, null, false, false, false, true, true, false, false, (obj => null), null), o => NamePropertyMetadata, delegate(AbstractScreenFlow obj)
                {
                    return obj.Name;
                }, delegate(AbstractScreenFlow obj, String val)
                {
                    // The name setter calls SetName rather than a property setter, the same call
                    // the constructors make.
                    obj.SetName(val);
                });
                DescriptionPropertyDescriptor = new DescriptionPropertyDescriptor<AbstractScreenFlow>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LongDescription, "Description", "Description", null, null, false, false, false, true, true, true, false, (obj => null), null), o => DescriptionPropertyMetadata, delegate(AbstractScreenFlow obj)
                {
                    return obj.Description;
                }, delegate(AbstractScreenFlow obj, String val)
                {
                    obj.Description = val;
                });
                CreatedByPropertyDescriptor = new StringPropertyDescriptor<AbstractScreenFlow>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.CreatedBy, "CreatedBy", "Created By", null, null, false, false, false, false, false, true, false, (obj => null), null), o => CreatedByPropertyMetadata, delegate(AbstractScreenFlow obj)
                {
                    return obj.CreatedBy;
                }, delegate(AbstractScreenFlow obj, String val)
                {
                    obj.CreatedBy = val;
                }, false);
                LastModifiedByPropertyDescriptor = new StringPropertyDescriptor<AbstractScreenFlow>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LastModifiedBy, "LastModifiedBy", "Last Modified By", null, null, false, false, false, false, false, true, false, (obj => null), null), o => LastModifiedByPropertyMetadata, delegate(AbstractScreenFlow obj)
                {
                    return obj.LastModifiedBy;
                }, delegate(AbstractScreenFlow obj, String val)
                {
                    obj.LastModifiedBy = val;
                }, false);
                // The date descriptors use default(DateTime) in the slot where the string and
                // folder descriptors use null.
                LastModifiedDatePropertyDescriptor = new DateTimePropertyDescriptor<AbstractScreenFlow>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LastModifiedDate, "LastModifiedDate", "Last Modified Date", null, null, false, false, false, false, false, true, false, (obj => default(DateTime)), null), o => LastModifiedDatePropertyMetadata, delegate(AbstractScreenFlow obj)
                {
                    return obj.LastModifiedDate;
                }, delegate(AbstractScreenFlow obj, DateTime val)
                {
                    obj.LastModifiedDate = val;
                });
                LastMergedByPropertyDescriptor = new StringPropertyDescriptor<AbstractScreenFlow>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LastMergedBy, "LastMergedBy", "Last Merged By", null, null, false, false, false, false, false, true, false, (obj => null), null), o => LastMergedByPropertyMetadata, delegate(AbstractScreenFlow obj)
                {
                    return obj.LastMergedBy;
                }, delegate(AbstractScreenFlow obj, String val)
                {
                    obj.LastMergedBy = val;
                }, false);
                LastMergedDatePropertyDescriptor = new DateTimePropertyDescriptor<AbstractScreenFlow>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LastMergedDate, "LastMergedDate", "Last Merged Date", null, null, false, false, false, false, false, true, false, (obj => default(DateTime)), null), o => LastMergedDatePropertyMetadata, delegate(AbstractScreenFlow obj)
                {
                    return obj.LastMergedDate;
                }, delegate(AbstractScreenFlow obj, DateTime val)
                {
                    obj.LastMergedDate = val;
                });
                // The folder descriptor is the one whose CoerceValueAndKeepPrevious
                // InnerRefreshState calls; its setter goes through the public Folder property.
                FolderPropertyDescriptor = new ModelObjectPropertyDescriptor<AbstractScreenFlow, ServiceStudio.Model.AbstractModelFolder>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Folder, "Folder", "Folder", null, null, false, false, false, false, false, true, false, (obj => null), null), o => FolderPropertyMetadata, delegate(AbstractScreenFlow obj)
                {
                    return obj.Folder;
                }, delegate(AbstractScreenFlow obj, AbstractModelFolder val)
                {
                    obj.Folder = val;
                });
            }

            #endregion
        }
    }
}
