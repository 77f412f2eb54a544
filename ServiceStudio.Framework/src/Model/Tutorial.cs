/*
 * Defines the Tutorial element of the ScriptFlows model: its settings, its baseline description,
 * an optional reference to a model folder, and an AppliesTo child collection. A Tutorial comes
 * into being in one of three ways: built fresh, where enum defaults are filled in under the write
 * lock; rebuilt from an undo stream; or filled from XML attributes through LoadPropertyAttributes.
 * The binary path and the XML path each have a matching reader and writer, and each pair must
 * visit the fields in step. The folder is the only outgoing reference handled here, so
 * ReplaceReferences, CleanupReferences, ReferedObjects, merge and display naming all treat it
 * specially. The property descriptor lists are cached: one static list is shared by every
 * Tutorial, and one combined list is kept per instance.
 */
using System;
using System.Collections.Generic;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.MetaModel;
using BridaNia.ObjectKeys;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Undo;
using ServiceStudio.UserSettings;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Merge;

using P = ServiceStudio.Model.ScriptFlows;

namespace ServiceStudio.Model
{
    public static partial class ScriptFlows
    {
        public sealed partial class Tutorial: P.AbstractTutorial, IObjectWithModelFolder, ServiceStudio.Model.Interfaces.IReferer
        {
            /// <summary>
            /// Per-instance cache filled on first read of SpecificPropertyCollection; it stays null
            /// until then.
            /// </summary>
            private List<IPropertyDescriptor> specificProperties;
            /// <summary>
            /// Shared by every Tutorial instance and built only once, inside the lock on
            /// typeof(Tutorial) in PropertyCollection, so concurrent first reads cannot build it
            /// twice.
            /// </summary>
            private static List<IPropertyDescriptor> inheritedProperties;
            /// <summary>
            /// Per-instance combined descriptor list: the inherited descriptors first, then the
            /// specific ones, then whatever reordering CustomizePropertiesOrder applies. After the
            /// first build it is cached for the object's lifetime.
            /// </summary>
            private List<IPropertyDescriptor> propertyCollection;
            #region PRIVATE PROPERTIES

            /// <summary>
            /// Replaces an enum value only when it still equals default(T), its zero value, so a
            /// value already set by the base constructor survives. A stored zero value cannot be
            /// told apart from an unset one, so it is always swapped for the default constant.
            /// </summary>
            private void InitializeDefaultValues()  {
                if (this.TutorialType == default(TutorialType))
                    this.TutorialType = TutorialTypeDefaultValue;
                if (this.TutorialColumn == default(TutorialColumn))
                    this.TutorialColumn = TutorialColumnDefaultValue;
                if (this.BaselineType == default(BaselineType))
                    this.BaselineType = BaselineTypeDefaultValue;
            }

            #endregion PRIVATE PROPERTIES

            /// <summary>Default constructor.</summary>
            /// <param name="parent">Parent Element.</param>
            /// <param name="name">Object name.</param>
            public Tutorial(ESpace parent, string name) : this((IParent<P.Tutorial>)parent, name)
            { }

            /// <summary>Default constructor.</summary>
            /// <param name="parent">Parent Element.</param>
            /// <param name="name">Object name.</param>
            public Tutorial(IParent<P.Tutorial> parent, string name) : base(((IObject)parent).AsAbstractObject, name)
            {
                // Defaults and OnAfterInit both run while the write lock is held, so other code
                // does not see the object half initialized.
                this.EnterWriteLock();
                try {
                    this.InitializeDefaultValues();

                    // Runs after InitializeDefaultValues, so OnAfterInit sees TutorialType,
                    // TutorialColumn and BaselineType with their default values already in place.
                    this.OnAfterInit();
                }
                finally {
                    // Placed in finally so the lock is released even if initialization or
                    // OnAfterInit throws.
                    this.ExitWriteLock();
                }
            }

            /// <summary>
            /// Passes only the key to the base class. Unlike the other constructors, it neither
            /// fills in defaults nor calls OnAfterInit.
            /// </summary>
            private Tutorial(ObjectKey key) : base(key)
            { }

            /// <summary>Find the object by the key and with the same name.</summary>
            /// <param name="parent">Parent Element.</param>
            /// <param name="key">Object key.</param>
            /// <param name="name">Object name.</param>
            [ModelAPIConstructor]
            internal Tutorial(IParent<P.Tutorial> parent, ObjectKey key, string name) : base(((IObject)parent).AsAbstractObject, key, name)
            {
                // Same locked initialization as the public constructor; the only difference is
                // that the caller supplies the object key instead of letting the base create one.
                this.EnterWriteLock();
                try {
                    this.InitializeDefaultValues();

                    this.OnAfterInit();
                }
                finally {
                    this.ExitWriteLock();
                }
            }

            /// <summary>
            /// Rebuilds the object from an undo stream by reading each field in a fixed order,
            /// which must match the write order in Serialize. A field added, removed or moved in
            /// one place has to change at the same position in the other. No defaults are applied
            /// here; every value comes from the stream.
            /// </summary>
            public Tutorial(IUndoDeserializer reader) : base(reader)
            {
                // The base constructor has already consumed its own part of the stream, so the
                // first value read here is the tutorial type.
                reader.Read(out _tutorialType);
                reader.Read(out _openInBrowser);
                reader.Read(out _tutorialColumn);
                reader.Read(out _category);
                reader.Read(out _keywords);
                reader.Read(out _isReadOnlyTutorial);
                reader.Read(out _pdfResourceName);
                reader.Read(out _forumTopic);
                reader.Read(out _componentId);
                reader.Read(out _helpTopicId);
                reader.Read(out _baselineType);
                reader.Read(out _baselineResourceName);
                reader.Read(out _baselineESpaceName);
                reader.Read(out _baselineESpaceInitialObject);
                reader.Read(out _baselineSolutionName);
                reader.Read(out _baselineSolutionResourceName);
                // The folder and the AppliesTo collection are read last, matching their position
                // at the end of Serialize.
                reader.Read(out this._folder);
                reader.Read(out this._appliesTo);
            }

            /// <summary>
            /// Writes the base part first, then each field in the same order the undo constructor
            /// reads them. Each write happens only if the writer accepts that field's metadata
            /// through ShouldSerialize.
            /// </summary>
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);

                if (writer.ShouldSerialize(TutorialTypePropertyMetadata))
                    writer.Write(_tutorialType);
                if (writer.ShouldSerialize(OpenInBrowserPropertyMetadata))
                    writer.Write(_openInBrowser);
                if (writer.ShouldSerialize(TutorialColumnPropertyMetadata))
                    writer.Write(_tutorialColumn);
                if (writer.ShouldSerialize(CategoryPropertyMetadata))
                    writer.Write(_category);
                if (writer.ShouldSerialize(KeywordsPropertyMetadata))
                    writer.Write(_keywords);
                if (writer.ShouldSerialize(IsReadOnlyTutorialPropertyMetadata))
                    writer.Write(_isReadOnlyTutorial);
                if (writer.ShouldSerialize(PDFResourceNamePropertyMetadata))
                    writer.Write(_pdfResourceName);
                if (writer.ShouldSerialize(ForumTopicPropertyMetadata))
                    writer.Write(_forumTopic);
                if (writer.ShouldSerialize(ComponentIdPropertyMetadata))
                    writer.Write(_componentId);
                if (writer.ShouldSerialize(HelpTopicIdPropertyMetadata))
                    writer.Write(_helpTopicId);
                if (writer.ShouldSerialize(BaselineTypePropertyMetadata))
                    writer.Write(_baselineType);
                if (writer.ShouldSerialize(BaselineResourceNamePropertyMetadata))
                    writer.Write(_baselineResourceName);
                if (writer.ShouldSerialize(BaselineESpaceNamePropertyMetadata))
                    writer.Write(_baselineESpaceName);
                if (writer.ShouldSerialize(BaselineESpaceInitialObjectPropertyMetadata))
                    writer.Write(_baselineESpaceInitialObject);
                if (writer.ShouldSerialize(BaselineSolutionNamePropertyMetadata))
                    writer.Write(_baselineSolutionName);
                if (writer.ShouldSerialize(BaselineSolutionResourceNamePropertyMetadata))
                    writer.Write(_baselineSolutionResourceName);
                if (writer.ShouldSerialize(FolderPropertyMetadata))
                    writer.Write(this._folder);
                // The collection is written through the AppliesTo property, while the undo
                // constructor reads it straight into the _appliesTo field.
                if (writer.ShouldSerialize(AppliesToCollectionMetadata))
                    writer.Write(this.AppliesTo);
            }

            /// <summary>
            /// Fills the backing fields from XML attributes after the base class has loaded its
            /// own. It assigns the fields directly instead of calling the SetX methods that merge
            /// uses.
            /// </summary>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);

                // Enum properties are read with their enum type so the attribute text becomes a
                // typed value.
                _tutorialType = loader.GetEnum<TutorialType>(TutorialTypePropertyMetadata);
                _openInBrowser = loader.GetBoolean(OpenInBrowserPropertyMetadata);
                _tutorialColumn = loader.GetEnum<TutorialColumn>(TutorialColumnPropertyMetadata);
                _category = loader.GetString(CategoryPropertyMetadata);
                _keywords = loader.GetString(KeywordsPropertyMetadata);
                _isReadOnlyTutorial = loader.GetBoolean(IsReadOnlyTutorialPropertyMetadata);
                _pdfResourceName = loader.GetString(PDFResourceNamePropertyMetadata);
                _forumTopic = loader.GetString(ForumTopicPropertyMetadata);
                // These two properties are nullable integers, unlike the string, boolean and enum
                // fields around them.
                _componentId = loader.GetNullableInteger(ComponentIdPropertyMetadata);
                _helpTopicId = loader.GetNullableInteger(HelpTopicIdPropertyMetadata);
                _baselineType = loader.GetEnum<BaselineType>(BaselineTypePropertyMetadata);
                _baselineResourceName = loader.GetString(BaselineResourceNamePropertyMetadata);
                _baselineESpaceName = loader.GetString(BaselineESpaceNamePropertyMetadata);
                _baselineESpaceInitialObject = loader.GetString(BaselineESpaceInitialObjectPropertyMetadata);
                _baselineSolutionName = loader.GetString(BaselineSolutionNamePropertyMetadata);
                _baselineSolutionResourceName = loader.GetString(BaselineSolutionResourceNamePropertyMetadata);
                // The folder is resolved as a reference to another model object, with this
                // Tutorial passed as the referer, rather than read as a plain value.
                this._folder = loader.LoadReference<AbstractModelFolder>(this,
                    FolderPropertyMetadata);
            }

            /// <summary>
            /// Mirrors LoadPropertyAttributes: base attributes first, then one attribute per
            /// property. Each is written only when ShouldSave accepts this object and that
            /// property's metadata.
            /// </summary>
            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);

                if (saver.ShouldSave(this, TutorialTypePropertyMetadata))
                    saver.AddAttribute(TutorialTypePropertyMetadata, _tutorialType);
                if (saver.ShouldSave(this, OpenInBrowserPropertyMetadata))
                    saver.AddAttribute(OpenInBrowserPropertyMetadata, _openInBrowser);
                if (saver.ShouldSave(this, TutorialColumnPropertyMetadata))
                    saver.AddAttribute(TutorialColumnPropertyMetadata, _tutorialColumn);
                if (saver.ShouldSave(this, CategoryPropertyMetadata))
                    saver.AddAttribute(CategoryPropertyMetadata, _category);
                if (saver.ShouldSave(this, KeywordsPropertyMetadata))
                    saver.AddAttribute(KeywordsPropertyMetadata, _keywords);
                if (saver.ShouldSave(this, IsReadOnlyTutorialPropertyMetadata))
                    saver.AddAttribute(IsReadOnlyTutorialPropertyMetadata, _isReadOnlyTutorial);
                if (saver.ShouldSave(this, PDFResourceNamePropertyMetadata))
                    saver.AddAttribute(PDFResourceNamePropertyMetadata, _pdfResourceName);
                if (saver.ShouldSave(this, ForumTopicPropertyMetadata))
                    saver.AddAttribute(ForumTopicPropertyMetadata, _forumTopic);
                if (saver.ShouldSave(this, ComponentIdPropertyMetadata))
                    saver.AddAttribute(ComponentIdPropertyMetadata, _componentId);
                if (saver.ShouldSave(this, HelpTopicIdPropertyMetadata))
                    saver.AddAttribute(HelpTopicIdPropertyMetadata, _helpTopicId);
                if (saver.ShouldSave(this, BaselineTypePropertyMetadata))
                    saver.AddAttribute(BaselineTypePropertyMetadata, _baselineType);
                if (saver.ShouldSave(this, BaselineResourceNamePropertyMetadata))
                    saver.AddAttribute(BaselineResourceNamePropertyMetadata, _baselineResourceName);
                if (saver.ShouldSave(this, BaselineESpaceNamePropertyMetadata))
                    saver.AddAttribute(BaselineESpaceNamePropertyMetadata, _baselineESpaceName);
                if (saver.ShouldSave(this, BaselineESpaceInitialObjectPropertyMetadata))
                    saver.AddAttribute(BaselineESpaceInitialObjectPropertyMetadata, _baselineESpaceInitialObject);
                if (saver.ShouldSave(this, BaselineSolutionNamePropertyMetadata))
                    saver.AddAttribute(BaselineSolutionNamePropertyMetadata, _baselineSolutionName);
                if (saver.ShouldSave(this, BaselineSolutionResourceNamePropertyMetadata))
                    saver.AddAttribute(BaselineSolutionResourceNamePropertyMetadata, _baselineSolutionResourceName);

                // The folder is written with SaveReference instead of AddAttribute because it
                // points to another model object rather than holding a value.
                if (saver.ShouldSave(this, FolderPropertyMetadata))
                    saver.SaveReference(this, FolderPropertyMetadata, null, this._folder == null ? null : this._folder);
            }

            /// <summary>
            /// Loads the base children first, then fills the AppliesTo collection through its
            /// collection index, but only when the loader's ShouldLoad accepts that collection.
            /// </summary>
            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);

                if (loader.ShouldLoad(AppliesToCollectionMetadata))
                    loader.LoadChildren(this, CollectionIndex.AppliesTo);
            }

            /// <summary>
            /// Saves the children in the same order they are loaded: the base children first, then
            /// AppliesTo.
            /// </summary>
            public override void SaveChildren(IXmlSerializer saver)
            {
                base.SaveChildren (saver);

                if (saver.ShouldSave(this, AppliesToCollectionMetadata))
                    saver.SaveChild(this, AppliesToCollectionMetadata, this.AppliesTo);
            }


            /// <summary>
            /// The folder is the only reference kept in this class. It is swapped only when
            /// previousObject is the very same instance, compared with ReferenceEquals, so an equal
            /// but distinct object does not trigger the swap.
            /// </summary>
            public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
            {
                base.ReplaceReferences(previousObject, newObject);

                if (this._folder != null && ReferenceEquals(previousObject, this._folder))
                {
                    // Because of the "as" cast, a newObject that is not an AbstractModelFolder
                    // leaves the Tutorial with a null folder rather than throwing.
                    AbstractModelFolder replacementReference = newObject as AbstractModelFolder;
                    // Goes through SetFolder with ReferenceReplaced as the reason, unlike
                    // CleanupReferences, which writes the field directly.
                    this.SetFolder(replacementReference, SetReason.ReferenceReplaced);
                }
            }


            /// <summary>
            /// Drops the folder reference when that folder is going away, again matching by
            /// instance identity.
            /// </summary>
            public override void CleanupReferences(AbstractObject previousObject)
            {
                base.CleanupReferences(previousObject);
                // Asserts that the owning ESpace is not tracking changes. Clearing _folder
                // directly below bypasses SetFolder, so the assertion makes that bypass happen
                // only with tracking off.
                global::BridaNia.RuntimeCommon.DebugExtensions.MustBeFalse(this.OwnerESpace.TrackChanges);
                if (this._folder != null && ReferenceEquals(previousObject, this._folder))
                {
                    this._folder = null;
                }
            }


            /// <summary>
            /// Built lazily with yield: the base references come first, then the folder if one is
            /// set. The sequence is computed each time it is enumerated, so it reflects the folder
            /// at that moment.
            /// </summary>
            public override System.Collections.Generic.IEnumerable<AbstractObject> ReferedObjects
            {
                get
                {
                    foreach(AbstractObject inherited in base.ReferedObjects)
                    {
                        yield return inherited;
                    }
                    if (this._folder != null)
                    {
                        yield return this._folder;
                    }
                }
            }

            /// <summary>
            /// After a merge, raises OnPropertyUpdate for each property that wasSet reports as
            /// changed, after the base class has raised its own. The AppliesTo collection is not
            /// part of this list.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);

                if (wasSet(TutorialTypePropertyMetadata))
                    this.OnPropertyUpdate(TutorialTypePropertyMetadata);
                if (wasSet(OpenInBrowserPropertyMetadata))
                    this.OnPropertyUpdate(OpenInBrowserPropertyMetadata);
                if (wasSet(TutorialColumnPropertyMetadata))
                    this.OnPropertyUpdate(TutorialColumnPropertyMetadata);
                if (wasSet(CategoryPropertyMetadata))
                    this.OnPropertyUpdate(CategoryPropertyMetadata);
                if (wasSet(KeywordsPropertyMetadata))
                    this.OnPropertyUpdate(KeywordsPropertyMetadata);
                if (wasSet(IsReadOnlyTutorialPropertyMetadata))
                    this.OnPropertyUpdate(IsReadOnlyTutorialPropertyMetadata);
                if (wasSet(PDFResourceNamePropertyMetadata))
                    this.OnPropertyUpdate(PDFResourceNamePropertyMetadata);
                if (wasSet(ForumTopicPropertyMetadata))
                    this.OnPropertyUpdate(ForumTopicPropertyMetadata);
                if (wasSet(ComponentIdPropertyMetadata))
                    this.OnPropertyUpdate(ComponentIdPropertyMetadata);
                if (wasSet(HelpTopicIdPropertyMetadata))
                    this.OnPropertyUpdate(HelpTopicIdPropertyMetadata);
                if (wasSet(BaselineTypePropertyMetadata))
                    this.OnPropertyUpdate(BaselineTypePropertyMetadata);
                if (wasSet(BaselineResourceNamePropertyMetadata))
                    this.OnPropertyUpdate(BaselineResourceNamePropertyMetadata);
                if (wasSet(BaselineESpaceNamePropertyMetadata))
                    this.OnPropertyUpdate(BaselineESpaceNamePropertyMetadata);
                if (wasSet(BaselineESpaceInitialObjectPropertyMetadata))
                    this.OnPropertyUpdate(BaselineESpaceInitialObjectPropertyMetadata);
                if (wasSet(BaselineSolutionNamePropertyMetadata))
                    this.OnPropertyUpdate(BaselineSolutionNamePropertyMetadata);
                if (wasSet(BaselineSolutionResourceNamePropertyMetadata))
                    this.OnPropertyUpdate(BaselineSolutionResourceNamePropertyMetadata);
                if (wasSet(FolderPropertyMetadata))
                    this.OnPropertyUpdate(FolderPropertyMetadata);
            }

            /// <summary>
            /// Copies each property from the matched foreign Tutorial unless Match.SkipProperty
            /// says to leave it alone. Skipped properties are added to the caller's set instead of
            /// being set, so the caller learns which ones were left out.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);

                // The cast throws InvalidCastException if the matched foreign object is not a
                // Tutorial.
                Tutorial foreign = (Tutorial)this.Match.ForeignObject;

                if (Match.SkipProperty(TutorialTypePropertyMetadata))
                    skippedProperties.Add(TutorialTypePropertyMetadata);
                else
                    SetTutorialType(foreign.TutorialType, SetReason.Merge);
                if (Match.SkipProperty(OpenInBrowserPropertyMetadata))
                    skippedProperties.Add(OpenInBrowserPropertyMetadata);
                else
                    SetOpenInBrowser(foreign.OpenInBrowser, SetReason.Merge);
                if (Match.SkipProperty(TutorialColumnPropertyMetadata))
                    skippedProperties.Add(TutorialColumnPropertyMetadata);
                else
                    SetTutorialColumn(foreign.TutorialColumn, SetReason.Merge);
                if (Match.SkipProperty(CategoryPropertyMetadata))
                    skippedProperties.Add(CategoryPropertyMetadata);
                else
                    SetCategory(foreign.Category, SetReason.Merge);
                if (Match.SkipProperty(KeywordsPropertyMetadata))
                    skippedProperties.Add(KeywordsPropertyMetadata);
                else
                    SetKeywords(foreign.Keywords, SetReason.Merge);
                if (Match.SkipProperty(IsReadOnlyTutorialPropertyMetadata))
                    skippedProperties.Add(IsReadOnlyTutorialPropertyMetadata);
                else
                    SetIsReadOnlyTutorial(foreign.IsReadOnlyTutorial, SetReason.Merge);
                if (Match.SkipProperty(PDFResourceNamePropertyMetadata))
                    skippedProperties.Add(PDFResourceNamePropertyMetadata);
                else
                    SetPDFResourceName(foreign.PDFResourceName, SetReason.Merge);
                if (Match.SkipProperty(ForumTopicPropertyMetadata))
                    skippedProperties.Add(ForumTopicPropertyMetadata);
                else
                    SetForumTopic(foreign.ForumTopic, SetReason.Merge);
                if (Match.SkipProperty(ComponentIdPropertyMetadata))
                    skippedProperties.Add(ComponentIdPropertyMetadata);
                else
                    SetComponentId(foreign.ComponentId, SetReason.Merge);
                if (Match.SkipProperty(HelpTopicIdPropertyMetadata))
                    skippedProperties.Add(HelpTopicIdPropertyMetadata);
                else
                    SetHelpTopicId(foreign.HelpTopicId, SetReason.Merge);
                if (Match.SkipProperty(BaselineTypePropertyMetadata))
                    skippedProperties.Add(BaselineTypePropertyMetadata);
                else
                    SetBaselineType(foreign.BaselineType, SetReason.Merge);
                if (Match.SkipProperty(BaselineResourceNamePropertyMetadata))
                    skippedProperties.Add(BaselineResourceNamePropertyMetadata);
                else
                    SetBaselineResourceName(foreign.BaselineResourceName, SetReason.Merge);
                if (Match.SkipProperty(BaselineESpaceNamePropertyMetadata))
                    skippedProperties.Add(BaselineESpaceNamePropertyMetadata);
                else
                    SetBaselineESpaceName(foreign.BaselineESpaceName, SetReason.Merge);
                if (Match.SkipProperty(BaselineESpaceInitialObjectPropertyMetadata))
                    skippedProperties.Add(BaselineESpaceInitialObjectPropertyMetadata);
                else
                    SetBaselineESpaceInitialObject(foreign.BaselineESpaceInitialObject, SetReason.Merge);
                if (Match.SkipProperty(BaselineSolutionNamePropertyMetadata))
                    skippedProperties.Add(BaselineSolutionNamePropertyMetadata);
                else
                    SetBaselineSolutionName(foreign.BaselineSolutionName, SetReason.Merge);
                if (Match.SkipProperty(BaselineSolutionResourceNamePropertyMetadata))
                    skippedProperties.Add(BaselineSolutionResourceNamePropertyMetadata);
                else
                    SetBaselineSolutionResourceName(foreign.BaselineSolutionResourceName, SetReason.Merge);
                if (Match.SkipProperty(FolderPropertyMetadata))
                    skippedProperties.Add(FolderPropertyMetadata);
                else
                {
                    // The foreign folder belongs to the other model, so it is mapped to its local
                    // counterpart through MatchTree before use. A null foreign folder stays null.
                    var foreignFolder = foreign.Folder;
                    var newFolder = foreignFolder == null ?
                            null :
                            (AbstractModelFolder)this.MatchTree.ForeignToLocal(foreignFolder);
                    // A local counterpart that is a zombie is treated as no folder. For example,
                    // if foreign folder F maps to local folder L and L.IsZombie is true, the
                    // Tutorial ends up with a null folder.
                    if (newFolder != null && newFolder.IsZombie)
                    {
                        newFolder = null;
                    }
                    this.SetFolder(newFolder, SetReason.Merge);
                }
            }

            /// <summary>
            /// Wraps this Tutorial in a TutorialScopeEntry under the given parent and context. The
            /// method is sealed, so no subclass can change this.
            /// </summary>
            public override sealed ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                return new TutorialScopeEntry(parent, context, this);
            }

            /// <summary>
            /// Each call creates a new TutorialScopeCache bound to this Tutorial.
            /// </summary>
            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new TutorialScopeCache(this);
            }

            #region Overrides

            /// <summary>
            /// After the base refresh, the folder value is coerced only for imported or merged
            /// objects, because those are the cases where the folder may have come from another
            /// model. Other refresh reasons leave it unchanged.
            /// </summary>
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);

                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                    FolderPropertyDescriptor.CoerceValueAndKeepPrevious(this);
            }

            /// <summary>
            /// Explicit interface implementation, so callers reach it only through
            /// IObjectWithModelFolder. It returns the same static Tutorial folder metadata that the
            /// rest of this class uses.
            /// </summary>
            IPropertyMetadata Interfaces.IObjectWithModelFolder.FolderPropertyMetadata
            {
                get
                {
                    return P.Tutorial.FolderPropertyMetadata;
                }
            }

            /// <summary>
            /// In custom views the Tutorial is shown under its folder; the value is null when no
            /// folder is set.
            /// </summary>
            public override AbstractObject CustomViewParent
            {
                get
                {
                    return this.Folder;
                }
            }

            /// <summary>
            /// Prefixes the base reference name with the folder's display name and a backslash. For
            /// example, folder "Basics" and base name "Intro" give "Basics\Intro"; without a
            /// folder, only "Intro" is returned.
            /// </summary>
            public override string GetDisplayNameUsedInReference(AbstractObject referer)
            {
                if (this.Folder != null)
                    return this.Folder.DisplayName + "\\" + base.GetDisplayNameUsedInReference(referer);
                else
                    return base.GetDisplayNameUsedInReference(referer);
            }
            #endregion

            #region PROPERTY COLLECTIONS

            /// <summary>
            /// Collection of the properties IPropertyDescriptors of the specific object type.
            /// </summary>
            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                // Built on first read and cached afterwards. Unlike PropertyCollection, this
                // getter takes no lock of its own.
                get
                {
                    if (this.specificProperties == null)
                    {
                        // The order here is the order in which the specific properties appear
                        // before any reordering. The last entry is a new
                        // ChildrenWrapperPropertyDescriptor created for each instance, unlike the
                        // other descriptors.
                        this.specificProperties = new List<IPropertyDescriptor>
                        {
                            TutorialTypePropertyDescriptor ,
                            OpenInBrowserPropertyDescriptor ,
                            TutorialColumnPropertyDescriptor ,
                            CategoryPropertyDescriptor ,
                            KeywordsPropertyDescriptor ,
                            IsReadOnlyTutorialPropertyDescriptor ,
                            PDFResourceNamePropertyDescriptor ,
                            ForumTopicPropertyDescriptor ,
                            ComponentIdPropertyDescriptor ,
                            HelpTopicIdPropertyDescriptor ,
                            BaselineTypePropertyDescriptor ,
                            BaselineResourceNamePropertyDescriptor ,
                            BaselineESpaceNamePropertyDescriptor ,
                            BaselineESpaceInitialObjectPropertyDescriptor ,
                            BaselineSolutionNamePropertyDescriptor ,
                            BaselineSolutionResourceNamePropertyDescriptor ,
                            FolderPropertyDescriptor ,
                            new ChildrenWrapperPropertyDescriptor(CollectionIndex.AppliesTo, "AppliesTo"),
                        };
                    }

                    // Returns the same cached list on every call, so any change a caller makes to
                    // it persists.
                    return this.specificProperties;
                }
            }

            /// <summary>
            /// Collection of the properties IPropertyDescriptors of the object type.
            /// </summary>
            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // Locks on the Tutorial type object, which every instance shares, so building
                    // the static list and building each instance's list never run at the same
                    // time.
                    lock (typeof(Tutorial))
                    {
                        // Built by the first instance to read PropertyCollection and reused by all
                        // later instances. It lists the base-class descriptors reached through
                        // P.Tutorial.
                        if (P.Tutorial.inheritedProperties == null)
                        {
                            P.Tutorial.inheritedProperties = new List<IPropertyDescriptor>
                            {
                                P.Tutorial.NamePropertyDescriptor,
                                P.Tutorial.DescriptionPropertyDescriptor,
                                P.Tutorial.TutorialWindowPositionPropertyDescriptor,
                                P.Tutorial.UsesMultipleESpacesPropertyDescriptor,
                                P.Tutorial.WindowTitlePropertyDescriptor,
                            };
                        }

                        // Built once per instance. The inherited descriptors come first and the
                        // specific ones second; CustomizePropertiesOrder then gets the final say
                        // on order.
                        if (this.propertyCollection == null)
                        {
                            this.propertyCollection = new List<IPropertyDescriptor> ();
                            this.propertyCollection.AddRange (P.Tutorial.inheritedProperties);
                            // Reading SpecificPropertyCollection here fills that cache too if it
                            // is still empty.
                            this.propertyCollection.AddRange (this.SpecificPropertyCollection);

                            this.CustomizePropertiesOrder(this.propertyCollection);
                        }

                        // Returns the cached list itself, not a copy, so changes made by a caller
                        // show up on later calls.
                        return this.propertyCollection;
                    }
                }
            }

            #endregion

            /// <summary>
            /// Asserts that AppliesTo is currently set and then clears it, so it expects to be
            /// called only while a collection is present.
            /// </summary>
            private void ClearAppliesTo()
            {
                global::BridaNia.RuntimeCommon.DebugExtensions.MustBeSet(this.AppliesTo);
                this.AppliesTo = null;
            }
        }
    }
}
