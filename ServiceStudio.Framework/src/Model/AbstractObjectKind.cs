/*
 * Describes one kind of model object and keeps a process-wide registry of every kind created.
 * Constructing any subclass registers the instance under its tag name. A custom object kind is
 * also registered under its descriptor GUID, in one of two maps chosen by IsReferenceObjectKind.
 * The constructor also records which explorer tab the kind's folder belongs to. Lookups by tag,
 * the GUID maps and UnregisterKind share a lock on the type object. The rest is per-kind metadata
 * with overridable defaults, plus rules for key creation, placement under a parent, import
 * additional data and translation resources.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Plugins;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.RuntimeCommon.ObfuscationProperties;
using ServiceStudio.Framework.Recorder;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter;
using ServiceStudio.WeakReferences;
using ModelFeatures = BridaNia.MetaModel.ModelFeatures;

namespace ServiceStudio.Model
{
	/// <summary>
	/// This is the kind/class/type <see cref="Kind">Kind</see> of an object.
	/// </summary>
	public abstract partial class AbstractObjectKind : AutoRegistryType, IRecordable
	{
		/// <summary>
		/// Records a kind as its tag name and restores it through WithTagName, so decoding a tag
		/// with no registered kind throws KeyNotFoundException; the owner and presenter passed to
		/// Decode play no part.
		/// </summary>
		[DoNotObfuscate]
		private class RecordableSerializer : AutoRegistryRecordableSerializer<RecordableSerializer, AbstractObjectKind>
		{
			protected override string Encode(AbstractObjectKind recordable)
			{
				return recordable.TagName;
			}

			protected override AbstractObjectKind Decode(AbstractObject owner, IPresenter forPresenter, string recorded)
			{
				return AbstractObjectKind.WithTagName(recorded);
			}
		}

		/// <summary>
		/// Maps each tree folder to the tab it is shown in. The static constructor seeds it, and
		/// each kind that has a folder writes its entry while it is being constructed. The indexer
		/// overwrites, so the last kind registered for a folder decides that folder's tab.
		/// </summary>
		protected static Dictionary<ESpaceTreeFolder, ESpaceTreeTab> FolderToTab = new Dictionary<ESpaceTreeFolder, ESpaceTreeTab>();

        static AbstractObjectKind()
        {
            // Field initializers run before this body, so the dictionary already exists; these two
            // seeded entries are replaced if a kind later declares one of these folders.
            FolderToTab[BridaNia.Model.Implementation.Enumerations.ESpaceTreeFolder.ExternalLogic] = BridaNia.Model.Implementation.Enumerations.ESpaceTreeTab.Connections;
            FolderToTab[BridaNia.Model.Implementation.Enumerations.ESpaceTreeFolder.WebLogic] = BridaNia.Model.Implementation.Enumerations.ESpaceTreeTab.Connections;
        }

		/// <summary>
		/// Tag-name registry: custom object kinds with a concrete tag are stored under that
		/// concrete tag, and all other kinds under TagName.
		/// </summary>
		private static IDictionary<string, AbstractObjectKind> allObjectKinds = new Dictionary<string, AbstractObjectKind>();
		/// <summary>
		/// Custom object kinds keyed by descriptor GUID; reference kinds go to the second map, so
		/// one GUID can resolve to both a plain kind and a reference kind.
		/// </summary>
		private static Dictionary<Guid, AbstractObjectKind> customObjImplKeyToKind = new Dictionary<Guid, AbstractObjectKind>();
		private static Dictionary<Guid, AbstractObjectKind> customObjImplKeyToReferenceKind = new Dictionary<Guid, AbstractObjectKind>();

		/// <summary>
		/// Constructor for the kind. Registers the new kind on static list.
		/// </summary>
		public AbstractObjectKind()
		{
            // The same type-object lock guards registration, UnregisterKind, AllObjectKinds and
            // TryGetWithTagName. TagName and ESpaceTreeFolder read here are the subclass
            // overrides, since the base constructor calls them virtually.
            lock (typeof (AbstractObjectKind))
            {
				
                string nonConcreteCustomObjectTagName;
                string concreteCustomObjectTagName;
                if (TagName.IsConcreteCustomObjectTag(out nonConcreteCustomObjectTagName, out concreteCustomObjectTagName))
                {
                    // Dictionary.Add throws ArgumentException on a duplicate key, so constructing
                    // a second kind with the same tag, or a second custom kind with the same GUID
                    // in the same map, fails.
                    allObjectKinds.Add(concreteCustomObjectTagName, this);
                    if (this is ICustomObjectKind)
                    {
                        (((ICustomObjectKind)this).IsReferenceObjectKind ? customObjImplKeyToReferenceKind : customObjImplKeyToKind).Add(((ICustomObjectKind)this).Descriptor.GetGuid(), this);
                    }
                }
                else
                {
                    allObjectKinds.Add(TagName, this);
                }
				
                // A null folder means the kind is not filed in a folder and leaves the map
                // untouched; otherwise the folder and tab strings are converted to their
                // enumeration values before storing.
                if (ESpaceTreeFolder != null)
				{
				    FolderToTab[ModelFrameworkConstants.ESpaceTreeFolders.GetESpaceTreeFolder(ESpaceTreeFolder)] =
						ModelFrameworkConstants.ESpaceTreeTabs.GetESpaceTreeTab(ESpaceTreeTab);
				}
            }
		}

        /// <summary>
        /// This removes the entry from the tag map and any guid-map entry for the kind. Its
        /// FolderToTab entry is left in place.
        /// </summary>
        internal static void UnregisterKind(AbstractObjectKind kind)
        {
            lock (typeof(AbstractObjectKind))
            {
                allObjectKinds.Remove(kind.TagName);
                var customKind = kind as ICustomObjectKind;
                if (customKind != null)
                {
                    var kindsByImplKey = customKind.IsReferenceObjectKind ? customObjImplKeyToReferenceKind : customObjImplKeyToKind;
                    var guid = customKind.Descriptor.GetGuid();
                    AbstractObjectKind registered;
                    // The GUID entry is removed only while it still points at this instance, so a
                    // different kind registered under the same GUID keeps its entry.
                    if (kindsByImplKey.TryGetValue(guid, out registered) && registered == kind)
                    {
                        kindsByImplKey.Remove(guid);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the TagName of the custom kind registered for customObjImplKey, or null if there
        /// is none. The given tag must name a registered ICustomObjectKind, because its
        /// IsReferenceObjectKind chooses which GUID map is searched; otherwise WithTagName or the
        /// cast throws.
        /// </summary>
        internal static string GetConcreteCustomObjectTagName(string nonConcreteCustomObjectTagName, Guid customObjImplKey)
        {
            var kindsByImplKey = ((ICustomObjectKind)WithTagName(nonConcreteCustomObjectTagName)).IsReferenceObjectKind ? customObjImplKeyToReferenceKind : customObjImplKeyToKind;
            AbstractObjectKind kind;
            if (kindsByImplKey.TryGetValue(customObjImplKey, out kind)) { return kind.TagName; }
            return null;
        }

        public static IEnumerable<AbstractObjectKind> AllObjectKinds
        {
            get {
                lock (typeof (AbstractObjectKind))
                {
                    // Copies the values to an array inside the lock, so callers enumerate a
                    // snapshot that later registrations do not change.
                    return allObjectKinds.Values.ToArray();
                }
            }
        }

		public string BaseTagName { get { return TagName.GetBaseTag(); } }

		public virtual Icon Icon { get { return Icon.Empty; } }

		public virtual bool DraggedKindRequiresStandardEndNode()
		{
			return false;
		}

		public virtual Icon GetIconForObject(AbstractObject sourceObject, bool isForObjectKind = false)
		{
			return Icon;
		}

		public static bool TryGetWithTagName(string tagName, out AbstractObjectKind kind)
		{
		    lock (typeof (AbstractObjectKind))
		    {
                string nonConcreteCustomObjectTagName;
                string concreteCustomObjectTagName;
                // A concrete custom tag is looked up first as itself and then as its non-concrete
                // tag, so the call still succeeds when only the generic kind is registered.
                if (tagName.IsConcreteCustomObjectTag(out nonConcreteCustomObjectTagName, out concreteCustomObjectTagName))
                {
                    if (!allObjectKinds.TryGetValue(concreteCustomObjectTagName, out kind)) // the kind was created but not its implementation
                    {
                        return allObjectKinds.TryGetValue(nonConcreteCustomObjectTagName, out kind);
                    }
                    return true;
                }
				
                return allObjectKinds.TryGetValue(tagName, out kind);
		    }
		}

		/// <summary>
		/// Same lookup as TryGetWithTagName, but a missing tag becomes a KeyNotFoundException
		/// naming the tag.
		/// </summary>
		public static AbstractObjectKind WithTagName(string tagName)
		{
			AbstractObjectKind kind;
			if (TryGetWithTagName(tagName, out kind)) { return kind; }
			throw new KeyNotFoundException("Unable to get kind for tag " + tagName);
		}

		/// <summary>
		/// Displayed in error messages
		/// </summary>
		public abstract string DisplayName { get; }

		public virtual string DefaultName { get { return DisplayName; } }

		/// <summary>
		/// ModelFeature
		/// </summary>
		public virtual global::BridaNia.MetaModel.ModelFeatures.ModelFeature ModelFeature { get { return null; } }

		/// <summary>
		/// The help id used to show help from the property pane.
		/// </summary>
		public virtual int PropertyHelpId { get { return 0; } }

		/// <summary>
		/// The help id used to show help from the main toolbar or a help button (not the property pane help button).
		/// </summary>
		public virtual int HelpId { get { return 0; } }

		/// <summary>
		/// Limit (maximum number of chars) that allowed to each instance of this kind in the application explorer.
		/// </summary>
		public virtual int NameLimit { get { return 50;} }

        public virtual bool NameDependsOnParent { get { return false; } }

		/// <summary>
		/// If this flag is set to <code>true</code> the verifier will check display names used by children.
		/// </summary>
		public virtual bool NameMayBeUsedInChildVerifyMessages
		{
			get { return false; }
		}

		/// <summary>
		/// Whether this kind is a Compilation Unit
		/// </summary>
		public virtual bool IsCompilationUnit
		{
			get { return false; }
		}

        /// <summary>
        /// Picks the key for a new instance in priority order: a key derived from the collection
        /// index when UsesCollectionIndexAsKeyInside holds, then a non-zero SignatureElementIndex,
        /// then a key generated by the parent's owner eSpace, and finally a fresh ObjectKey.NewKey
        /// when there is no parent.
        /// </summary>
        public ObjectKey NewKey(AbstractObject parent, CollectionIndex collectionIndex)
        {
            if (UsesCollectionIndexAsKeyInside(parent, collectionIndex))
            {
                var key = collectionIndex.ToObjectKey();
                // A collection-index key that needs a parent is not used as-is for
                // ExtendedProperties; it is replaced by a parent-generated key, or by a fresh key
                // when parent is null.
                if (key.NeedsParent && collectionIndex == CollectionIndex.ExtendedProperties)
                {
                    key = parent != null ? parent.OwnerESpace.NewKey(parent, collectionIndex) : ObjectKey.NewKey();
                }
                return key;
            }
            // Zero, the default, means the kind has no signature element index, so key creation
            // falls through to generated keys.
            if (SignatureElementIndex != 0)
            {
                return SignatureElementIndex.ToObjectKey();
            }
            if (parent != null)
            {
                return parent.OwnerESpace.NewKey(parent, collectionIndex);
            }
            return ObjectKey.NewKey();
        }

        public bool UsesCollectionIndexAsKeyInside(AbstractObject parent, CollectionIndex collectionIndex)
        {
            // True if the kind always keys by collection index, or if the parent's base tag
            // declares this collection a singleton child collection; with a null parent only the
            // kind-level flag counts.
            return UsesCollectionIndexAsKey || (parent != null && parent.BaseTagName.IsSingletonChildCollection(collectionIndex));
        }

        /// <summary>
		/// Create an object from the loader with a owner eSpace
		/// </summary>
		public AbstractObject CreateInstanceFromLoader(ESpace ownerESpace, ObjectKey key)
		{
			// Delegates creation to the key-only overload and then sets the owner eSpace on the
			// result; CreateInstanceOnMerge below follows the same two steps.
			AbstractObject obj = CreateInstanceFromLoader(key);
			obj.SetOwnerESpace(ownerESpace);
			return obj;
		}

		public AbstractObject CreateInstanceOnMerge(ESpace ownerESpace, ObjectKey key)
		{
			var obj = CreateInstanceOnMerge(key);
			obj.SetOwnerESpace(ownerESpace);
			return obj;
		}

		public virtual AbstractObjectKind GetKindToCreateForEmptyProperty(AbstractObject owner, PropertyDescriptor prop)
		{
        	// Returns null when the property is null, has no metadata for this owner, or has no
        	// KindToCreateForEmptyProperty delegate; otherwise that delegate picks the kind from
        	// the owner.
        	var metaData = prop?.GetMetadata(owner);
        	return metaData?.KindToCreateForEmptyProperty?.Invoke(owner);
		}

		public virtual PropertyCustomImplementation? GetCustomImplementationForEmptyProperty(AbstractObject owner, PropertyDescriptor prop, IPresenter targetPresenter = null)
		{
			return null;
		}

		public virtual bool IsAdvanced { get { return false; } }

		/// <summary>
		/// This kind won't be considered when generating documentation files.
		/// </summary>
		public virtual bool ExcludeFromAutoDoc { get { return false; } }

        public virtual bool GenerateScriptingMetadata{ get{ return true; } }

		/// <summary>
		/// Also read by the constructor to fill FolderToTab; null means the kind has no folder.
		/// </summary>
		protected virtual string ESpaceTreeFolder { get { return null; } }
        public virtual string GetESpaceTreeFolderForObject(AbstractObject obj)
        {
	        return ESpaceTreeFolder;
        }

        public virtual string ESpaceTreeTab { get { return ModelFrameworkConstants.ESpaceTreeTabsConstants.All; } }

        public virtual string GetESpaceTreeTabForObject(AbstractObject obj)
        {
            return ESpaceTreeTab;
        }

        public virtual bool IsAllowedIn(AbstractObject parent)
		{
		    // A parent accepts this kind only if the parent's kind permits it and either the
		    // runtime kind of the parent's eSpace matches or the reference rule below holds. The
		    // parent must not be null, because its kind is read first.
		    return IsAllowedInKind(parent.AbstractObjectKind)
		           && (IsAllowedInRuntimeKind(parent) || IsReferenceInAddRemoveReferences(parent));
        }

		private bool IsReferenceInAddRemoveReferences(AbstractObject parent)
		{
		    // && binds tighter than ||, so a Reference parent also needs
		    // IsTopLevelReferenceElement, while any IReferenceElement parent qualifies on its own;
		    // both cases need an unregistered owner eSpace.
		    return ESpaceInstances.IsUnregisteredESpace(parent.OwnerESpace)
		            && (parent is IReferenceElement || parent is Reference && IsTopLevelReferenceElement);
		}

		public virtual string GetDefaultName(AbstractObject obj)
		{
			return DefaultName;
		}

		public virtual string GetDisplayName(AbstractObject obj)
		{
			return DisplayName;
		}

		public virtual bool AffectsParentValidity
		{
			get { return true; }
		}

		public virtual bool IncludeNameInPropertyMessage
		{
			get { return true; }
		}

        public virtual bool MustBeIncludedWhenCopyingParent { get { return false; } }

		/// <summary>
		/// This is implemented by the actual kinds, do not use directly.
		/// </summary>
		public virtual bool IsAllowedInKind(AbstractObjectKind parentKind)
		{
			return false;
		}

		protected virtual bool BaseIsAllowedInKind(AbstractObjectKind parentKind)
		{
			return true;
		}

		protected virtual bool DisallowImportOf(AbstractObjectKind childKind)
		{
			return false;
		}

        protected virtual bool DisallowImportFromIfRoot { get { return false; } }

        public virtual bool CanBeRootOfImport(AbstractObject self)
        {
            return !DisallowImportFromIfRoot;
        }

        public virtual AbstractObject CreateReferenceOnImport(CreateReferenceOnImportArgs args)
        {
            // Resolves the referenced object's compound key within the referer's owner eSpace. The
            // result may be null, and overrides such as the record kind use that to try another
            // lookup.
            var element = CompoundKeyResolver.TryGetObject(args.OriginallyReferedObjectIdentifier.CompoundKey, args.Referer.AsAbstractObject.OwnerESpace);
			
            return element;
        }

		public virtual bool AllowImportOf(AbstractObject self, AbstractObjectKind childKind, Func<string, IImportAdditionalData> childAdditionalDataGetter)
		{
		    // DisallowImportOf lets this kind veto a child kind before the child's own placement
		    // rules in IsAllowedIn are checked.
		    return !DisallowImportOf(childKind) && childKind.IsAllowedIn(self);
		}

		/// <summary>
		/// Only used by the importer, so it's a internal function
		/// </summary>
		internal IDictionary<string, IImportAdditionalData> GetImportAdditionalDataDictionary(AbstractObject self, bool forReference = false, bool includeRootOfImportAdditionalData = false)
		{
			if (forReference)
			{
				// including IsRootOfImportAdditionalData doesn't make sense for a reference
                DebugExtensions.MustBeFalse(includeRootOfImportAdditionalData);
            }

            var importAdditionDataDictionary = new Dictionary<string, IImportAdditionalData>();

			// Each piece of additional data is keyed by its configuration tag name; Dictionary.Add
			// throws if SetAdditionalData supplies two pieces with the same tag.
			SetAdditionalData(self, importAdditionalData => importAdditionDataDictionary.Add(importAdditionalData.Configuration.TagName, importAdditionalData), forReference);

            if (includeRootOfImportAdditionalData)
            {
                // The shared IsRootOfImportAdditionalData instance is added last, only when
                // requested, under its own configuration tag.
                importAdditionDataDictionary.Add(IsRootOfImportAdditionalData.Instance.Configuration.TagName, IsRootOfImportAdditionalData.Instance);
            }

            return importAdditionDataDictionary;
		}

		public Func<string, IImportAdditionalData> GetImportAdditionalData(AbstractObject self, bool forReference, bool includeRootOfImportAdditionalData = false)
		{
			return GetImportAdditionalDataDictionary(self, forReference, includeRootOfImportAdditionalData).ToFunc();
		}

		internal Func<string, IImportAdditionalData> GetImportAdditionalData(AbstractObject self,
			IDictionary<ObjectKey, Func<string, IImportAdditionalData>> extraAdditionalDatas,
			bool includeRootOfImportAdditionalData = false)
		{
			var additionalData = GetImportAdditionalData(self, forReference: false, includeRootOfImportAdditionalData);
			// Extra data is looked up by the object's key; a null dictionary or a missing entry
			// leaves only the kind's own data.
			var extraAdditionalData = extraAdditionalDatas?.GetValueOrDefault(self.Key);

			if (extraAdditionalData != null)
				return tagName => extraAdditionalData(tagName) ?? additionalData(tagName);

			return additionalData;
		}

		/// <summary>
		/// Only check additional data relevant for the kind. Example: If called for an entity, only entity additional data is used
		/// </summary>
		protected virtual void SetAdditionalData(AbstractObject self, Action<IImportAdditionalData> additionalDataSetter, bool forReference)
		{
		}

		public abstract string TagName { get; }

		/// <summary>
		/// Controls the order in which object kinds instances are displayed in the properties pane in the toolbox 
		/// </summary>
		public InteractionItemOrder Order { get; set; }

		/// <summary>
		/// Controls the order in which folders are displayed in the application explorer.
		/// </summary>
		public InteractionItemOrder ESpaceTreeFolderOrder { get; set; }

		/// <summary>
		/// Controls the order in which tabs are displayed in the application explorer.
		/// </summary>
		public InteractionItemOrder ESpaceTreeTabOrder { get; set; }

		public override string ToString()
		{
			return this.TagName;
		}

        public virtual bool IsShownInESpaceTree { get { return false; } }

        /// <summary>
        /// Defaults to the tree setting, so a kind shown in the explorer tree also shows in the
        /// diff tree unless this is overridden.
        /// </summary>
        public virtual bool IsShownInESpaceDiffTree { get { return this.IsShownInESpaceTree; } }

        public virtual bool IsESpaceTreeGroupOwner { get { return false; } }

        public virtual bool MergeNotRequiredToBringAllChildren { get { return false; } }

        public virtual bool HasSiblingCreationCommand { get { return false; } }

        public virtual bool UsesDefaultPropertyIcon { get { return false; } }

        public virtual bool KindIsShownInTools { get {  return false; } }

        public virtual bool KindIsShownInToolsOverride(AbstractObject parent) {  return this.KindIsShownInTools; }

		public virtual AbstractObject CreateInstanceFromReferer(AbstractObject referer, IPresenter targetPresenter)
		{
			// Throws InvalidOperationException unless overridden; kinds that can be created from a
			// referer must supply their own version.
			throw new InvalidOperationException();
		}

		public virtual PropertyDescriptor DefaultPropertyForKind { get { return null; } }

		public virtual PropertyDescriptor NavigationProperty { get { return null; } }

        public virtual bool ChildrenParametersAreReadOnly { get { return false; } }

        public virtual bool IsSystemObject { get { return false; } }

        public virtual SoftwareUnitClass SoftwareUnitClass { get { return SoftwareUnitClass.Normal; } }

        public string GetKindMetaEntityStaticRecordId()
        {
            // Turns a tag into a static record id by replacing dots with underscores, e.g. "A.B"
            // becomes "A_B". WithKindMetaEntityStaticRecordId reverses this, so the round trip
            // holds only for tags that contain no underscores.
            return TagName.Replace('.', '_');
        }

        public static AbstractObjectKind WithKindMetaEntityStaticRecordId(string id)
        {
            return AbstractObjectKind.WithTagName(id.Replace('_', '.'));
        }

        #region RuntimeKind

        public virtual RuntimeKind RuntimeKind { get { return RuntimeKind.All; } }

        public virtual bool IsAllowedInRuntimeKind(AbstractObject parentObject)
        {
            var espace = parentObject?.OwnerESpace;
            // A null parent, or a parent with no owner eSpace, is never allowed; otherwise the
            // runtime kind of that eSpace is tested.
            return espace != null && IsAllowedInRuntimeKind(espace.RuntimeKind);
        }

        public virtual bool IsAllowedInRuntimeKind(RuntimeKind espaceRuntimeKind)
        {
            // Flags test: the kind is allowed when it shares at least one runtime bit with the
            // eSpace, e.g. a kind marked Mobile | Web passes in a Web eSpace.
            return (RuntimeKind & espaceRuntimeKind) != 0;
        }
        #endregion 


		public virtual IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
		{
			// These three metadata enumerations throw InvalidOperationException unless a subclass
			// overrides them.
			get { throw new InvalidOperationException(); }
		}

        public virtual IEnumerable<Triplet<string, bool, string>> RuntimeProperties
        {
            get { throw new InvalidOperationException(); }
        }

        public virtual IEnumerable<CollectionMetadata> Children
        {
            get { throw new InvalidOperationException(); }
        }

        #region MVA

        public virtual IEnumerable<AbstractObjectKind> Metamorphosis
        {
            get { return Enumerable.Empty<AbstractObjectKind>(); }
        }

        #endregion

        public virtual bool HasTranslationResources(AbstractObject obj, TextResourceType resType, string propertyName, object propertyValue)
        {
            // Baseline: the kind must store text resources and the object must be writable; the
            // checks below only narrow this or rule it out.
            bool validResType = obj.AbstractObjectKind.StoresTextResources && !obj.IsReadOnly;
            bool insideNRPlaceholder = obj.IsInside<NRWebWidgets.Placeholder>();
            // Inside a Placeholder, translations apply only outside the new runtime. An
            // ExtendedProperty directly under a Placeholder skips this rule and goes on to the
            // later checks. Because this test comes first, it also decides for placeholder content
            // inside an EmailScreen.
            if (insideNRPlaceholder && !(obj is ExtendedProperty && obj.GetParent() is NRWebWidgets.Placeholder))
            {
                return validResType && !obj.OwnerESpace.IsNewRuntime;
            }
            // Objects that are, or are inside, an EmailScreen never have translation resources.
            if (obj.IsOrIsInside<NRNodes.EmailScreen>())
            {
                return false;
            }
            // The default value property, like placeholder content, gets translations only outside
            // the new runtime.
            if(propertyName == BridaNia.Model.Implementation.PropertyConstants.DefaultValuePropertyName)
            {
                return validResType && !obj.OwnerESpace.IsNewRuntime;
            }
            return validResType;
        }

        public virtual bool IsTranslationUserVisible(string propertyName, TextResourceType resType, object propertyValue)
        {
            return true;
        }

        public virtual bool IsPasteSupported(AbstractObject pasteTarget)
        {
            return true;
        }

        public virtual bool IsTopLevelScopeEntry { get { return false; } }
        public virtual bool IsTopLevelReferenceElement { get { return false; } }

        public virtual bool StoresTextResources { get { return true; } }

        public virtual bool IsSoftwareUnit { get { return false; } }

        public virtual bool IsLicensedFeature { get { return false; } }

		public virtual bool OpenGrandParentInsteadOfParentWhenSelecting { get { return false; } }

        public virtual bool IsStatelessObject { get { return false; } }

        public virtual bool HasExtendedName { get { return false; } }

        /// <summary>
        /// Returns true when this kind should open a checklist page when it is dropped onto an canvas
        /// </summary>
        public virtual bool AutoOpenOnCreateByDrop { get { return false; } }

        /// <summary>
        /// This is the identifier used by the kind when saving a signature, its used as a "key" for the element and can be null for any element.
        /// </summary>
        public virtual LocalKeyValue SignatureElementIndex { get { return 0; } }

        /// <summary>
        /// override this to true to use the SignatureElementIndex as the identifier of instances of this kind.
        /// </summary>
        protected virtual bool UsesCollectionIndexAsKey { get { return false; } }

        public virtual string DocName { get { return null; } }

        public virtual bool CountReferers { get { return false; } }

        public virtual bool CountAsReferer { get { return true; } }

        public virtual bool DocSummary { get { return false; } }

        /// <summary>
        /// Used if the object kind should have a <c>your operation created</c> notification when a label override exists.
        /// </summary>
        public virtual string LabelOverrideForCreateOperation { get { return null; } }

		/// <summary>
		/// A suffix for the create sibling action name, may be used an alternative to LabelOverrideForCreateOperation 
		/// </summary>
		public virtual string LabelOverrideForCreateOperationSuffix { get { return null; } }

        public virtual string Keywords { get { return string.Empty; } }

        public virtual void OnAfterCreateSibling(AbstractObject newObject) {}
	}
}
