/*
 * Models a server action exposed by a Reference, adding an optional model folder link on top of
 * the abstract reference server action. Every normal change to the folder goes through SetFolder,
 * which takes the write lock, records an undo step and keeps the referer lists of the old and new
 * folders in step. Loading, undo deserialization and cleanup write the `_folder` field directly
 * and skip that bookkeeping. The nested Kind supplies the type's metadata, including tag name,
 * property list, child collections and key-only creation for the loader and merge. The scope cache
 * and entry classes connect the action to scope lookup.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using BridaNia.ObjectKeys;
using ServiceStudio.PluginAPI;
using BridaNia.RuntimeCommon;
using ServiceStudio.Merge;
using ServiceStudio.Telemetry;
using ServiceStudio.WeakReferences;
using BridaNia.Model.Implementation;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Verify;
using ServiceStudio.ModelFeatures;

namespace ServiceStudio.Model
{
    public sealed partial class ReferenceAction :
        AbstractReferenceServerAction,
        BridaNia.Model.Logic.IActionSignature,
        BridaNia.Model.Logic.IServerActionSignature,
        BridaNia.Model.IFlowSignature,
        IObjectWithModelFolder,
        ServiceStudio.Model.Interfaces.IReferer
    {
        /// <summary>
        /// Undo delegates that read and write `_folder` directly, so an undo or redo restores the
        /// field without going through SetFolder or its validation.
        /// </summary>
        private static readonly Func<ReferenceAction, AbstractModelFolder> _folderGetter;
        private static readonly Action<ReferenceAction, AbstractModelFolder> _folderSetter;
        /// <summary>
        /// Metadata for the Folder property. Serialization, merge skipping, change events and
        /// refresh all use it as the property's key.
        /// </summary>
        public static readonly PropertyMetadata FolderPropertyMetadata;
        /// <summary>
        /// Editing descriptor for Folder; its setter goes through the public property, so edits
        /// made through it get PropertyChanged validation.
        /// </summary>
        public static readonly ModelObjectPropertyDescriptor<ReferenceAction, AbstractModelFolder> FolderPropertyDescriptor;
        /// <summary>
        /// Descriptor lists shared by every instance and built on first use.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;
        /// <summary>
        /// Runs once per type. The metadata is built before the descriptor that hands it out.
        /// </summary>
        static ReferenceAction()
        {
            _folderGetter = (ReferenceAction obj) => obj._folder;
            _folderSetter = (ReferenceAction obj, AbstractModelFolder val) => { obj._folder = val; };

            FolderPropertyMetadata = new PropertyMetadata("Folder", "Folder", true, string.Empty,
                true, false, false, false, false, false, false, false, false, false, false, false, false, true,
                null);

            FolderPropertyDescriptor = new ModelObjectPropertyDescriptor<ReferenceAction, AbstractModelFolder>(new PropertyDescriptorInfo(
                    BridaNia.MetaModel.Enumerations.PropertyType.ModelFolder, "Folder", "Folder", null, null,
                    false, false, false, false, false, true, false,
                    (IObject obj) => null, null),
                (o) => FolderPropertyMetadata,
                (ReferenceAction obj) => { return obj.Folder; },
                (ReferenceAction obj, AbstractModelFolder val) => { obj.Folder = val; });
        }

        /// <summary>
        /// Casts to IParent so the call picks the model API overload below.
        /// </summary>
        public ReferenceAction(Reference parent, string name, ObjectKey originalKey) : this((IParent<ReferenceAction>)parent, name, originalKey) { }

        [ModelAPIConstructor]
        public ReferenceAction(IParent<ReferenceAction> parent, string name, ObjectKey originalKey) : base(parent.AsAbstractObject, name, originalKey)
        {
            // OnAfterInit runs under the write lock. The finally block releases the lock even when
            // initialization throws.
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
        /// Key-only constructor used by Kind when loading or merging; properties are filled in
        /// afterwards.
        /// </summary>
        private ReferenceAction(ObjectKey key) : base(key) { }

        public ReferenceAction(Undo.IUndoDeserializer reader) : base(reader)
        {
            // Reads the folder after the base fields, the same order Serialize writes them.
            reader.Read(out _folder);
        }

        public override void Serialize(Serialization.IBinarySerializer writer)
        {
            base.Serialize(writer);

            // The folder is written only when the writer asks for this property; the base fields
            // always come first.
            if (writer.ShouldSerialize(FolderPropertyMetadata))
            {
                writer.Write(_folder);
            }
        }

        public override void LoadPropertyAttributes(Serialization.IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            // Assigns the field directly, so loading records no undo step, registers no referer
            // and raises no update event.
            _folder = loader.LoadReference<AbstractModelFolder>(this, FolderPropertyMetadata);
        }

        public override void SavePropertyAttributes(Serialization.IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);

            // The folder reference is saved only when the saver decides this property should be
            // saved for this object.
            if (saver.ShouldSave(this, FolderPropertyMetadata))
            {
                saver.SaveReference(this, FolderPropertyMetadata, null, _folder == null ? null : _folder);
            }
        }

        public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
        {
            base.ReplaceReferences(previousObject, newObject);

            // Acts only when the object being replaced is the current folder. If newObject is not
            // a folder, the `as` cast yields null and the folder is cleared. The ReferenceReplaced
            // reason skips ValidateFolderChange, but the undo step and referer updates still
            // happen.
            if ((_folder != null) && (previousObject == _folder))
            {
                var newValue = newObject as AbstractModelFolder;
                SetFolder(newValue, SetReason.ReferenceReplaced);
            }
        }

        public override void CleanupReferences(AbstractObject previousObject)
        {
            base.CleanupReferences(previousObject);

            // Cleanup requires change tracking to be off. The field is cleared with no undo step
            // and no RemoveReferer call.
            OwnerESpace.TrackChanges.MustBeFalse();

            if ((_folder != null) && (previousObject == _folder))
            {
                _folder = null;
            }
        }

        public override IEnumerable<AbstractObject> ReferedObjects
        {
            get
            {
                // Base referred objects come first and the folder is yielded last; a null folder
                // is left out.
                foreach (AbstractObject referedObject in base.ReferedObjects)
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

            // Raises the Folder update event only when the merge actually set this property.
            if (wasSet(FolderPropertyMetadata))
            {
                OnPropertyUpdate(FolderPropertyMetadata);
            }
        }

        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);

            // Reads the matched object from the other side of the merge; it must also be a
            // ReferenceAction.
            var foreignAction = (ReferenceAction)Match.ForeignObject;

            // A skipped Folder is recorded for the caller and the local value is left as it is.
            if (Match.SkipProperty(FolderPropertyMetadata))
            {
                skippedProperties.Add(FolderPropertyMetadata);
            }
            else
            {
                var foreignValue = foreignAction.Folder;
                // Maps the foreign folder to its local match. For example, a foreign folder F maps
                // to a local folder L; if L is a zombie, the action ends up with no folder.
                var localValue = (foreignValue == null) ? null : (AbstractModelFolder)MatchTree.ForeignToLocal(foreignValue);
                if (localValue is { IsZombie: true })
                {
                    localValue = null;
                }

                // The Merge reason skips ValidateFolderChange but still records undo and updates
                // the referer lists.
                SetFolder(localValue, SetReason.Merge);
            }
        }

        protected override sealed bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
        {
            // This type itself never excludes the action from scope.
            return false;
        }

        public override sealed ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            // Each request creates a new scope entry wrapping this action for the given parent and
            // context.
            return new ReferenceActionScopeEntry(parent, context, this);
        }

        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new ReferenceActionScopeCache(this);
        }

        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);

            // Only imported or merged objects have their Folder value coerced through its
            // descriptor. Other refresh reasons leave Folder untouched.
            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
            {
                FolderPropertyDescriptor.CoerceValueAndKeepPrevious(this);
            }
        }

        #region IReferer Members

        /// <summary>
        /// Exposes the static Folder metadata through the folder interface.
        /// </summary>
        BridaNia.MetaModel.IPropertyMetadata IObjectWithModelFolder.FolderPropertyMetadata => FolderPropertyMetadata;

        public override AbstractObject CustomViewParent
        {
            // In custom views the action sits under its folder, or under no parent when Folder is
            // null.
            get { return Folder; }
        }

        public override string GetDisplayNameUsedInReference(AbstractObject referer)
        {
            // With a folder, the name is prefixed with the folder path. For example, folder
            // "Utils" and base name "Log" give "Utils\Log".
            if (Folder != null)
            {
                return Folder.DisplayName + @"\" + base.GetDisplayNameUsedInReference(referer);
            }

            return base.GetDisplayNameUsedInReference(referer);
        }

        #endregion

        #region ITreeElement members

        /// <summary>
        /// Holds only the Folder descriptor and is created on first read.
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection => specificProperties ?? (specificProperties = new List<IPropertyDescriptor> { FolderPropertyDescriptor });

        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // Built once under a lock on the type. Inherited descriptors come first, then the
                // specific ones, and CustomizePropertiesOrder may reorder the list. All instances
                // share the returned list.
                lock (typeof(ReferenceAction))
                {
                    if (inheritedProperties == null)
                        inheritedProperties = new List<IPropertyDescriptor>
                                              {
                                                  NamePropertyDescriptor,
                                                  DescriptionPropertyDescriptor,
                                                  IsFunctionPropertyDescriptor,
                                                  ImagePropertyDescriptor,
                                                  OriginalNamePropertyDescriptor,
                                              };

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

        #endregion

        /// <summary>
        /// Reports the owning Reference as the parent reference.
        /// </summary>
        public override Reference ParentReference => Parent;
    
        public override PropertyDescriptor GetNamePropertyDescriptor()
        {
            return NamePropertyDescriptor;
        }

        internal override void InnerVerify(Action<VerifyMessage> addMessage)
        {
            base.InnerVerify(addMessage);

            // Runs only for actions of the sanitization extension, under either its current or its
            // deprecated key. The two deprecation checks are independent, and at most one can
            // match a given OriginalKey.
            if (Parent.ReferenceKey.Equals(Constants.SanitizationExtensionKey) || Parent.ReferenceKey.Equals(Constants.SanitizationExtensionKeyDeprecated))
            {
                if (OriginalKey.Equals(Constants.SanitizationVerifySqlLiteralKeyDeprecated))
                {
                    // The message is attached to the Name property so the warning points at the
                    // action's name.
                    addMessage(new VerifyMessage(this, NamePropertyDescriptor, VerifyMessageId.DeprecatedVerifySqlLiteral));
                }

                if (OriginalKey.Equals(Constants.SanitizationVerifyJavascriptLiteralKeyDeprecated))
                {
                    addMessage(new VerifyMessage(this, NamePropertyDescriptor, VerifyMessageId.DeprecatedVerifyJavascriptLiteral));
                }

            }

        }

        internal override void AddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, PropertyDescriptor> addUsage)
        {
            // Base usages are reported first. The checks below each add a feature based on which
            // Users action this reference stands for.
            base.AddModelFeaturesUsages(addUsage);

            // The unified logout URL action marks SAML use; reactive eSpaces report the reactive
            // variant.
            if (Parent.ReferenceKey == Constants.UsersESpaceKey && OriginalKey == Constants.Users_UserGetUnifiedLogoutURLActionKey)
            {
                if (OwnerESpace.IsReactiveEspace)
                {
                    addUsage(ModelFeatures.ModelFeatures.ReactiveSAMLAuthentication, null);
                }
                else
                {
                    addUsage(ModelFeatures.ModelFeatures.SAMLAuthentication, null);
                }
            }

            if (Parent.ReferenceKey == Constants.UsersESpaceKey && OriginalKey == ServiceStudio.Common.ServiceStudioConstants.Users_UserGetUnifiedLoginURLActionKey)
            {
                // UserAuthentication/UserGetUnifiedLoginURL
                if (InputParameters.Any(input => input.OriginalKey == ServiceStudio.Common.ServiceStudioConstants.Users_UserGetUnifiedLoginURL_ToolNameInputKey))
                {
                    addUsage(ModelFeatures.ModelFeatures.CustomToolNameOnLogin, null);
                }
            }

            // Mobile SSO counts only for the login or logout mobile actions inside a phone or
            // tablet template eSpace.
            if (Parent.ReferenceKey == Constants.UsersESpaceKey)
            {
                // UserAuthentication/UserLoginMobile
                if (OwnerESpace.Key == Constants.Template_Phone || OwnerESpace.Key == Constants.Template_Tablet)
                {
                    if (OriginalKey == ServiceStudio.Common.ServiceStudioConstants.UserLoginMobileActionKey || OriginalKey == ServiceStudio.Common.ServiceStudioConstants.UserLogoutMobileActionKey)
                    {
                        addUsage(ModelFeatures.ModelFeatures.MobileSSO, null);
                    }
                }
            }
        }

        #region IActionSignature Members
        /// <summary>
        /// OfType drops any parameter that does not implement the signature interface instead of
        /// throwing.
        /// </summary>
        IEnumerable<BridaNia.Model.IInputParameterSignature> BridaNia.Model.Logic.IActionSignature.InputParameters { get { return InputParameters.OfType<BridaNia.Model.IInputParameterSignature>(); } }
        IEnumerable<BridaNia.Model.IOutputParameterSignature> BridaNia.Model.Logic.IActionSignature.OutputParameters { get { return OutputParameters.OfType<BridaNia.Model.IOutputParameterSignature>(); } }
        string BridaNia.Model.Logic.IServerActionSignature.CreatedBy => CreatedBy;

        string BridaNia.Model.Logic.IServerActionSignature.Description { get { return Description; } }

        BridaNia.Model.IFolderSignature BridaNia.Model.Logic.IServerActionSignature.Folder => Folder;
        /// <summary>
        /// The signature's Icon is the action's Image bytes.
        /// </summary>
        byte[] BridaNia.Model.Logic.IServerActionSignature.Icon => Image;
        string BridaNia.Model.Logic.IServerActionSignature.LastMergedBy => LastMergedBy;
        DateTime BridaNia.Model.Logic.IServerActionSignature.LastMergedDate => LastMergedDate;
        string BridaNia.Model.Logic.IServerActionSignature.LastModifiedBy => LastModifiedBy;
        DateTime BridaNia.Model.Logic.IServerActionSignature.LastModifiedDate => LastModifiedDate;

        string BridaNia.Model.IFlowSignature.Name
        {
            get { return Name; }
            // Renaming through the flow signature goes through SetName instead of writing the name
            // directly.
            set { SetName(value); }
        }
        #endregion
    }

    partial class ReferenceAction
    {
        /// <summary>
        /// Backing field for Folder; null means the action is not in any folder.
        /// </summary>
        private AbstractModelFolder _folder;
        public sealed override AbstractReferenceServerActionKind AbstractReferenceServerActionKind => AbstractReferenceServerActionKind<Kind>.Instance;

        /// <summary>
        /// Does nothing when the value is unchanged. Only PropertyChanged runs
        /// ValidateFolderChange, which may replace the value through ref. The undo record is
        /// created before the field changes so it can capture the old value. The new folder
        /// registers this referer before the old folder drops it, and the update event fires last,
        /// still under the lock.
        /// </summary>
        private void SetFolder(AbstractModelFolder value, SetReason reason)
        {
            if (_folder != value)
            {
                EnterWriteLock();
                try
                {
                    if (reason == SetReason.PropertyChanged)
                    {
                        ValidateFolderChange(ref value);
                    }

                    AbstractModelFolder oldValue = _folder;

                    Undo.Operations.CreateChangeField(this, _folderGetter, _folderSetter, FolderPropertyDescriptor.PropertyCSharpType);
                    _folder = value;

                    if (_folder != null)
                    {
                        _folder.AddReferer(this);
                    }

                    if (oldValue != null)
                    {
                        oldValue.RemoveReferer(this);
                    }

                    OnPropertyUpdate(FolderPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        public AbstractModelFolder Folder
        {
            get
            {
                return _folder;
            }
            set
            {
                // Assigning through the property counts as a user edit, so the folder change is
                // validated.
                SetFolder(value, SetReason.PropertyChanged);
            }
        }

        /// <summary>
        /// The cast throws InvalidCastException if the parent is not a Reference.
        /// </summary>
        public Reference Parent => (Reference)GetParent();

        public sealed override void Execute(ParentDependentAction action)
        {
            // Passes both the parent Reference and this action to the parent-dependent action.
            action.Execute(Parent, this);
        }

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public sealed override void Accept(Visitor visitor)
        {
            // Double dispatch: visitors pick their ReferenceAction overload.
            visitor.Visit(this);
        }

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            // The visitor's return value from entering this action is passed back to the recursive
            // walk.
            return visitor.OnEnter(this);
        }

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            // Completes the enter and exit pair for recursive visitors.
            visitor.OnExit(this);
        }

        /// <summary>
        /// Singleton metadata for this type: naming, allowed parents, the property set and how
        /// instances are created.
        /// </summary>
        public sealed class Kind : AbstractReferenceServerActionKind<Kind>
        {
            public override string TagName => "ReferenceAction";

            public override string DisplayName => "Server Action";

            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                // Only the key is set here; the loader fills in the rest through
                // LoadPropertyAttributes.
                return new ReferenceAction(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                // Merge creates a bare instance; MergeRegularProperties then fills it.
                return new ReferenceAction(key);
            }

            protected override string ESpaceTreeFolder => "Server Actions";

            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                // Both the base rules and a Reference parent kind are required.
                return BaseIsAllowedInKind(parentKind)
                    && parentKind == AbstractObjectKind<Reference.Kind>.Instance;
            }

            /// <summary>
            /// Marks the action as a top-level scope entry, which CreateTopLevelScopeEntriesCache
            /// builds through ReferenceActionScopeCache.
            /// </summary>
            public override bool IsTopLevelScopeEntry => true;

            public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass => BridaNia.Model.Implementation.SoftwareUnitClass.Action;

            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    // The shared action properties come first, then audit data and keys, then the
                    // signature hashes, and Folder last.
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractReferenceAction.NamePropertyDescriptor, AbstractReferenceAction.NamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractReferenceAction.DescriptionPropertyDescriptor, AbstractReferenceAction.DescriptionPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractReferenceAction.IsFunctionPropertyDescriptor, AbstractReferenceAction.IsFunctionPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractReferenceAction.ImagePropertyDescriptor, AbstractReferenceAction.ImagePropertyMetadata);

                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractReferenceAction.CreatedByPropertyDescriptor, AbstractReferenceAction.CreatedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractReferenceAction.LastModifiedByPropertyDescriptor, AbstractReferenceAction.LastModifiedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractReferenceAction.LastModifiedDatePropertyDescriptor, AbstractReferenceAction.LastModifiedDatePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractReferenceAction.LastMergedByPropertyDescriptor, AbstractReferenceAction.LastMergedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractReferenceAction.LastMergedDatePropertyDescriptor, AbstractReferenceAction.LastMergedDatePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractReferenceAction.OriginalKeyPropertyDescriptor, AbstractReferenceAction.OriginalKeyPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractReferenceAction.OriginalNamePropertyDescriptor, AbstractReferenceAction.OriginalNamePropertyMetadata);

                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractReferenceAction.FullSignatureHashPropertyDescriptor, AbstractReferenceAction.FullSignatureHashPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractReferenceAction.CompatibilitySignatureHashPropertyDescriptor, AbstractReferenceAction.CompatibilitySignatureHashPropertyMetadata);

                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ReferenceAction.FolderPropertyDescriptor, ReferenceAction.FolderPropertyMetadata);
                }
            }

            /// <summary>
            /// The type declares no runtime properties.
            /// </summary>
            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties => Enumerable.Empty<Triplet<string, bool, string>>();

            public override IEnumerable<CollectionMetadata> Children
            {
                get
                {
                    // Input parameters come before output parameters.
                    yield return AbstractReferenceAction.InputParametersCollectionMetadata;
                    yield return AbstractReferenceAction.OutputParametersCollectionMetadata;
                }
            }

            public override AbstractObject CreateReferenceOnImport(CreateReferenceOnImportArgs args)
            {
                // Falls back to a lookup on the referer only when the base creates nothing.
                return base.CreateReferenceOnImport(args) ??
                    args.Referer.GetTopLevelReferenceOrReferenceElementOnImport(args.OriginallyReferedObjectIdentifier, args.Importer);
            }

            protected override void SetAdditionalData(AbstractObject self, Action<IImportAdditionalData> additionalDataSetter, bool forReference)
            {
                base.SetAdditionalData(self, additionalDataSetter, forReference);
                ((ITopLevelReferenceElement)self).SetAdditionalData(additionalDataSetter, forReference);
            }
        }

        /// <summary>
        /// Converts a reference action into a Reference while it is still perceived as a server
        /// action kind.
        /// </summary>
        public sealed class FromReferenceActionToReferenceConversion : FromTopLevelReferenceElementToReferenceConversion<FromReferenceActionToReferenceConversion>
        {
            public override AbstractObjectKind SourceKind => AbstractReferenceServerActionKind<Kind>.Instance;
            public override AbstractObjectKind TargetKind => AbstractObjectKind<Reference.Kind>.Instance;
            public override AbstractObjectKind PerceivedTargetKind => AbstractReferenceServerActionKind<Kind>.Instance;
        }
    }

    partial class ReferenceAction // ScopeCache and ScopeEntry
    {
        /// <summary>
        /// Scope cache that adds only the base server action entries.
        /// </summary>
        private class ReferenceActionScopeCache : AbstractReferenceServerActionScopeCache
        {
            private ReferenceAction Owner => (ReferenceAction)owner;

            public ReferenceActionScopeCache(ReferenceAction owner)
                : base(owner)
            {
            }

            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }

        private class ReferenceActionScopeEntry : AbstractReferenceServerActionScopeEntry
        {
            private ReferenceAction Owner => (ReferenceAction)OwnerObject;

            public ReferenceActionScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceAction owner)
                : base(parent, context, owner)
            {
            }

            /// <summary>
            /// Places these entries under the "User Functions" folder of the scope tree.
            /// </summary>
            public override string ScopeTreeFolder => "User Functions";
        }
    }
}
