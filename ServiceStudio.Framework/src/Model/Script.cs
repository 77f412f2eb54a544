/*
 * Models a module's script element: a name, change-tracking and visibility fields, an optional
 * single JavaScript child holding the code, an ordered list of dependencies on other scripts and a
 * list of metadata children. Writes from the public properties, the explicit IScript members, the
 * property descriptors and merge all end in private Set methods. Those methods normalise strings,
 * take the write lock, record an undo change and raise OnPropertyUpdate, while the XML loader and
 * the undo deserialiser assign the fields directly. The nested Kind creates instances for loading,
 * merging and referers, and InnerVerify reports syntax flags, dependency cycles and public scripts
 * that require non-public ones.
 */
namespace ServiceStudio.Model
{
    using System;
    using System.Collections.Generic;
    using BridaNia.RuntimeCommon;
    using System.Linq;
    using System.Diagnostics;
    using BridaNia.Model.Implementation;
    using BridaNia.ObjectKeys;
    using BridaNia.MetaModel.ModelFeatures;
    using ServiceStudio.ModelFeatures;
    using BridaNia.MetaModel.Enumerations;
    using BridaNia.Model.UI;
    using ServiceStudio.Serialization;
    using ServiceStudio.Commands;
    using ServiceStudio.Undo;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.Merge;
    using ServiceStudio.Import;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.Model.API;
    using ServiceStudio.Model.API.V1;
    using ServiceStudio.Verify;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Scope;
    using ServiceStudio.Presenter;
    using BridaNia.Model;
    using ServiceStudio.DragDrop;
    using ServiceStudio.ExpressionParser;
    using ServiceStudio.WeakReferences;
    using ServiceStudio.PluginAPI.Model;
    using ServiceStudio.PluginAPI.DragDrop;
    using IModelObject = ServiceStudio.PluginAPI.Model.IModelObject;
    using IPropertyMetadata = BridaNia.MetaModel.IPropertyMetadata;
    using ServiceStudio.PluginAPI.Commands;

    //----------------------------------------------------------------
    using System.Text;
    using ServiceStudio.Framework.ModelFeatures.Extensions;
    using ServiceStudio.Common.FeatureManagement;
    using static BridaNia.Model.Enumerations.CultureExtensions;

    public sealed partial class Script : AbstractScript, IScript, IScriptSignature, IShareable<IScript, IScriptSignature>,
        ITopLevelReferenceableElement, IObjectWithWritableName, IObjectWithDescription, IDownloadAndOpenTarget,
        IObjectWithChangeTracking, IObjectWithSyntaxValidation,
        IParent<JavaScript>, IParent<ScriptDependency>, IParent<AbstractMetadata>
    {
        /// <summary>
        /// Each explicit IScript property forwards to the matching public member. A write through
        /// the API therefore still passes through the normalising, undo-recording setters and
        /// raises the same property events as any other edit.
        /// </summary>
        string IScript.CreatedBy
        {
            get { return this.CreatedBy; }
            set { this.CreatedBy = value; }
        }

        string IScript.Description
        {
            get { return this.Description; }
            set { this.Description = value; }
        }

        BridaNia.Model.IFolder IScript.Folder
        {
            // The getter uses an explicit cast, so a folder object that does not implement the
            // interface throws InvalidCastException rather than giving null.
            get { return (BridaNia.Model.IFolder)this.Folder; }
            // TryCast converts the interface value to the model folder type. The "Folder" string
            // is passed along as the property name.
            set { this.Folder = this.TryCast<AbstractModelFolder>(value, "Folder"); }
        }
        
        bool IScript.HasSyntaxErrors
        {
            get { return this.HasSyntaxErrors; }
            set { this.HasSyntaxErrors = value; }
        }

        string IScript.LastMergedBy
        {
            get { return this.LastMergedBy; }
            set { this.LastMergedBy = value; }
        }

        DateTime IScript.LastMergedDate
        {
            get { return this.LastMergedDate; }
            set { this.LastMergedDate = value; }
        }

        string IScript.LastModifiedBy
        {
            get { return this.LastModifiedBy; }
            set { this.LastModifiedBy = value; }
        }

        DateTime IScript.LastModifiedDate
        {
            get { return this.LastModifiedDate; }
            set { this.LastModifiedDate = value; }
        }

        bool IScript.Public
        {
            get { return this.Public; }
            set { this.Public = value; }
        }

        IEnumerable<string> IScript.TextResourcesIds
        {
            get { return GetTextResourcesIds(); }
        }

        /// <summary>
        /// The wrapper receives a getter rather than the sequence itself. The first AddChild
        /// replaces the field's shared empty sequence with a new object, so a captured sequence
        /// would no longer be the one holding the children.
        /// </summary>
        ISequence<IMetadata> IScript.Metadata
        {
            get { return new SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => this.Metadata, c => c); }
        }

        IEnumerable<ITextResource> IScript.TextResources
        {
            get
            {
                // A missing TextResources object gives an empty sequence rather than null.
                IEnumerable<ITextResource> list = this.TextResources?.Resources;
                return list ?? Enumerable.Empty<ITextResource>();
            }
        }

        /// <summary>
        /// Creation is delegated to ModelFactory with this script as the parent. The name and
        /// managedBy values pass through unchanged, and the second argument is always null here.
        /// </summary>
        T IScript.CreateMetadata<T>(string name, string managedBy)
        {
            return ModelFactory.Create<T>(this, null, name, managedBy);
        }

        /// <summary>
        /// The model culture enumeration becomes a CultureInfo through the ToCultureInfo extension
        /// brought in by the static using. The CultureInfo overload then does the work.
        /// </summary>
        void IScript.CreateOrUpdateTranslation(global::BridaNia.Model.Enumerations.Culture culture, string id, string value)
        {
            CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
        }

        /// <summary>
        /// This only forwards: CreateOrUpdateTranslationBehavior sets the behaviour for the text
        /// resource with the given id.
        /// </summary>
        void IScript.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
        {
            CreateOrUpdateTranslationBehavior(id, behavior);
        }

        /// <summary>
        /// The IScriptSignature members are a read-only view of the same backing fields, except
        /// Name, which stays writable.
        /// </summary>
        string IScriptSignature.CreatedBy
        {
            get { return this.CreatedBy; }
        }

        string IScriptSignature.LastMergedBy
        {
            get { return this.LastMergedBy; }
        }

        DateTime IScriptSignature.LastMergedDate
        {
            get { return this.LastMergedDate; }
        }

        string IScriptSignature.LastModifiedBy
        {
            get { return this.LastModifiedBy; }
        }

        DateTime IScriptSignature.LastModifiedDate
        {
            get { return this.LastModifiedDate; }
        }

        /// <summary>
        /// Writing Name here takes the PropertyChanged path, so NameClash may adjust the value, and
        /// the name read back can differ from the one written.
        /// </summary>
        string IScriptSignature.Name
        {
            get { return this.Name; }
            set { this.SetName(value); }
        }

        /// <summary>
        /// Each dependency is projected to its target script. The query is lazy and re-runs on
        /// every enumeration. A dependency without a target yields a null entry, which the cycle
        /// search below also allows for.
        /// </summary>
        IEnumerable<IScriptSignature> IScriptSignature.RequiredScripts
        {
            get { return from d in ScriptDependencies select d.Dependency; }
        }

        /// <summary>
        /// Cached API view of the dependency list. It is created on the first read of
        /// IScript.RequiredScripts and then reused for the life of the script.
        /// </summary>
        private CollectionOfModelObjects<ScriptDependency, IScriptSignature> requiredScriptsWrapper;

        ICollection<IScriptSignature> IScript.RequiredScripts
        {
            get
            {
                // The list is passed as a getter, so the cached wrapper keeps reaching the current
                // sequence after AddChild swaps the empty placeholder for a real one.
                if (this.requiredScriptsWrapper == null)
                {
                    // Adding through this wrapper creates a ScriptDependency owned by this script.
                    // The constructor itself attaches it, so the lambda's local variable is never
                    // used. The item must be an AbstractScript, or the cast throws.
                    this.requiredScriptsWrapper = new CollectionOfModelObjects<ScriptDependency, IScriptSignature>(() => this.ScriptDependencies, d => d.Dependency, item =>
                    {
                        var newScript = new ScriptDependency(this) { Dependency = (AbstractScript)item };
                    });
                }
                return this.requiredScriptsWrapper;
            }
        }

        /// <summary>
        /// Reads and writes the Value of the JavaScript child, so the child must exist. OnAfterInit
        /// and InnerRefreshState create it only when the module's runtime kind shares a bit with
        /// JavaScriptRuntimeKinds.
        /// </summary>
        string IScript.JavaScript
        {
            get { return this.JavaScript.Value; }
            set { this.JavaScript.Value = value; }
        }
    }
    //----------------------------------------------------------------
    public sealed partial class Script
    {
        /// <summary>
        /// Supplies only the source kind, Script, and the target kind, ReferenceScript, to the
        /// generic conversion base.
        /// </summary>
        public sealed class FromScriptToReferenceScriptConversion :
            FromTopLevelReferenceableElementToTopLevelReferenceElementConversion<FromScriptToReferenceScriptConversion>
        {
            public override AbstractObjectKind SourceKind { get { return AbstractScriptKind<Kind>.Instance; } }
            public override AbstractObjectKind TargetKind { get { return AbstractScriptKind<ReferenceScript.Kind>.Instance; } }
        }

        /// <summary>
        /// The actual target kind is a plain Reference, while PerceivedTargetKind reports
        /// ReferenceScript. Callers asking for the perceived kind therefore see a script reference
        /// rather than the general Reference kind.
        /// </summary>
        public sealed class FromScriptToReferenceConversion :
            FromTopLevelReferenceableElementToReferenceConversion<FromScriptToReferenceConversion>
        {
            public override AbstractObjectKind SourceKind { get { return AbstractScriptKind<Kind>.Instance; } }
            public override AbstractObjectKind TargetKind { get { return AbstractObjectKind<Reference.Kind>.Instance; } }

            public override AbstractObjectKind PerceivedTargetKind
            {
                get
                {
                    return AbstractScriptKind<ReferenceScript.Kind>.Instance;
                }
            }
        }
    }
    //----------------------------------------------------------------
    public sealed partial class Script
    {
        //----------------------------------------------------------------
        public override AbstractScriptKind AbstractScriptKind { get { return AbstractScriptKind<Kind>.Instance; } }
        /// <summary>
        /// Double dispatch: the action runs with the typed Script and its owning ESpace, so it can
        /// choose behaviour for this element type.
        /// </summary>
        public override void Execute(ParentDependentAction action) { action.Execute<Script>(Parent, this); }
        //----------------------------------------------------------------
        public sealed class Kind : AbstractScriptKind<Kind>
        {
            public override string TagName { get { return "Script"; } }

            public override string DisplayName { get { return "Script"; } }

            /// <summary>
            /// Loading and merging both build a bare instance through the private key constructor:
            /// no parent, no name, no lock and no JavaScript child. Fields and children are filled
            /// in afterwards by the loader or the merge.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new Script(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new Script(key);
            }

            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                // Scripts may only be placed directly under an ESpace.
                return BaseIsAllowedInKind(parentKind) &&
                    parentKind == AbstractObjectKind<ESpace.Kind>.Instance;
            }

            public override AbstractObject CreateReferenceOnImport(CreateReferenceOnImportArgs args)
            {
                // If the base cannot create the reference, the referer's top-level lookup resolves
                // it by the original identifier.
                return base.CreateReferenceOnImport(args) ??
                    args.Referer.GetTopLevelReferenceOrReferenceElementOnImport(args.OriginallyReferedObjectIdentifier, args.Importer);
            }

            protected override void SetAdditionalData(AbstractObject self, Action<IImportAdditionalData> additionalDataSetter, bool forReference)
            {
                // The base additional data is set first, then the top-level referenceable part
                // through the interface. The object must implement ITopLevelReferenceableElement,
                // or the cast throws.
                base.SetAdditionalData(self, additionalDataSetter, forReference);
                ((ITopLevelReferenceableElement)self).SetAdditionalData(additionalDataSetter, forReference);
            }

            /// <summary>
            /// The three flags are combined with bitwise OR, so the kind declares the server,
            /// mobile and generic webhook actions runtimes together.
            /// </summary>
            public override RuntimeKind RuntimeKind { get { return RuntimeKind.Server | RuntimeKind.Mobile | RuntimeKind.GenericWebhookActionsRuntime; } }

            public override string LabelOverrideForCreateOperation { get { return "Create"; } }
            public override string DocName { get { return "Script"; } }
            public override bool DocSummary { get { return true; } }
            public override SoftwareUnitClass SoftwareUnitClass { get { return SoftwareUnitClass.PLATFORM_SCRIPT; } }

            /// <summary>
            /// Yields eleven descriptor and metadata pairs in a fixed order. Folder, Description
            /// and RuntimePath come from AbstractScript, and the other eight come from Script. The
            /// iterator is lazy, so each enumeration builds new pairs over the same static
            /// descriptors.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    yield return Pair.Create((PropertyDescriptor)AbstractScript.FolderPropertyDescriptor, AbstractScript.FolderPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)Script.NamePropertyDescriptor, Script.NamePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)AbstractScript.DescriptionPropertyDescriptor, AbstractScript.DescriptionPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)Script.PublicPropertyDescriptor, Script.PublicPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)AbstractScript.RuntimePathPropertyDescriptor, AbstractScript.RuntimePathPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)Script.HasSyntaxErrorsPropertyDescriptor, Script.HasSyntaxErrorsPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)Script.CreatedByPropertyDescriptor, Script.CreatedByPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)Script.LastModifiedByPropertyDescriptor, Script.LastModifiedByPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)Script.LastModifiedDatePropertyDescriptor, Script.LastModifiedDatePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)Script.LastMergedByPropertyDescriptor, Script.LastMergedByPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)Script.LastMergedDatePropertyDescriptor, Script.LastMergedDatePropertyMetadata);
                }
            }

            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
            {
                // Declares a single runtime property triplet, named URL.
                get { yield return Triplet.Create("URL", true, "Text"); }
            }

            public override IEnumerable<CollectionMetadata> Children
            {
                // The child collections are listed in the order that Serialize, InnerLoadChildren
                // and SaveChildren also use: JavaScript, then dependencies, then metadata.
                get
                {
                    yield return Script.JavaScriptCollectionMetadata;
                    yield return Script.ScriptDependenciesCollectionMetadata;
                    yield return Script.MetadataCollectionMetadata;
                }
            }

            public override AbstractObject CreateInstanceFromReferer(AbstractObject referer, IPresenter targetPresenter)
            {
                // When created from a ScriptDependency, the name is taken from the dependency's
                // parent.
                var scriptName = referer is ScriptDependency ? GetScriptNameFromReferer(((IModelObject)referer).AsAbstractObject().GetParent()) : GetScriptNameFromReferer(referer);
                // The new script is created in the referer's owning module through the public
                // constructor. It therefore goes through SetName and gets a JavaScript child when
                // the module's runtime kind matches.
                return new Script(referer.OwnerESpace, scriptName);
            }

            private string GetScriptNameFromReferer(AbstractObject referer)
            {
                // A referer whose name still starts with its kind's default display name gives a
                // null name, so the new script gets a generated name instead.
                return (referer.Name.StartsWith(referer.AbstractObjectKind.GetDisplayName(referer).FixName(HasExtendedName))) ? null : referer.Name;
            }
        }
        //----------------------------------------------------------------
        //--------------------------------------------------------------
        public Script(ESpace ownerESpace, string name, string content)
            : this(ownerESpace, name)
        {
            // The chained constructor has already finished by this point: it has released its
            // write lock and, when the runtime kind matches, created the JavaScript child that
            // SetContent writes to.
            SetContent(content);
        }

        public override string GetNameUsedInReference(AbstractObject referer)
        {
            // References use the Scripts. prefix with the scoped name, for example
            // "Scripts.MyLib".
            return "Scripts." + this.NameForScope;
        }

        //--------------------------------------------------------------

        protected override void CustomizePropertiesOrder(List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> properties)
        {
            // Call base class implementation.
            base.CustomizePropertiesOrder(properties);

            // Moves the JavaScript child property so it appears directly after Public in the
            // property grid.
            IPropertyDescriptor jsProperty = this.GetChildPropertyDescriptor(Script.JavaScriptCollectionMetadata.CollectionIndex);
            properties.MoveAfter(jsProperty, PublicPropertyDescriptor);
        }

        /// <summary>
        /// The script text is stored on the JavaScript child, not on the script, so this requires
        /// the child to exist.
        /// </summary>
        public void SetContent(string content)
        {
            this.JavaScript.Value = content;
        }

        /// <summary>
        /// Checks run in this order: the base checks, the syntax error flag, duplicates, dependency
        /// cycles, then the public rule. Problems are reported through addMessage rather than
        /// returned, and one call may report several messages.
        /// </summary>
        internal override void InnerVerify(Action<VerifyMessage> addMessage)
        {
            base.InnerVerify(addMessage);

            // The flag is only read here. It is set from outside, through
            // IObjectWithSyntaxValidation.SetHasSyntaxErrors or the HasSyntaxErrors property.
            if (this.HasSyntaxErrors)
            {
                addMessage(new VerifyMessage(this, VerifyMessageId.Script_SyntaxErrors, this.Name));
            }

            this.ValidateDuplicates(addMessage);

            // The set lives for a single call, so repeated cycle messages are filtered only within
            // one verification run.
            HashSet<VerifyMessage> addedMessages = new HashSet<VerifyMessage>();
            // recursivePath[1] is the first script required directly by this one. The message is
            // attached to the direct dependency that starts the cycle. A path has at least two
            // elements because it begins and ends with this script.
            foreach (IList<AbstractScript> recursivePath in this.FindRecursiveScriptPaths())
            {
                // Worked example: if A requires B and B requires A, the path is [A, B, A]. The
                // message is attached to A's dependency on B, and its text joins the display names
                // as "A -> B -> A". When two of A's dependencies point at B, First picks the
                // earlier one.
                var message = new VerifyMessage(
                    this.ScriptDependencies.AsEnumerable().First(d => d.Dependency == recursivePath[1]),
                    AbstractScriptDependency.DependencyPropertyDescriptor,
                    VerifyMessageId.InvalidRecursiveScript,
                    recursivePath.Select(s => s.DisplayName).StrCat(" -> "));
                // The same message can come from several chains. The HashSet keeps only the first
                // one reported, as judged by VerifyMessage equality.
                if (addedMessages.Add(message))
                {
                    addMessage(message);
                }
            }

            // A public script may not require a non-public Script. Dependencies whose target is
            // not a Script, such as references, are not checked here.
            if (this.Public)
            {
                foreach (var dependency in ScriptDependencies)
                {
                    var dependencyScript = dependency.Dependency as Script;
                    if (dependencyScript != null && !dependencyScript.Public)
                    {
                        // Both display names are passed, the requiring public script first and the
                        // non-public target second.
                        var message = new VerifyMessage(
                            dependency,
                            AbstractScriptDependency.DependencyPropertyDescriptor,
                            VerifyMessageId.InvalidPublic_RequiredScriptNotPublic,
                            this.DisplayName,
                            dependencyScript.DisplayName);
                        addMessage(message);
                    }
                }
            }
        }

        /// <summary>
        /// The base refresh runs first. wasSet says which properties this refresh changed, and only
        /// Public and Name cause extra work here.
        /// </summary>
        internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            base.RefreshState(reason, wasSet, additionalDataGetter);

            // A change to Public affects verification in both directions, so both sets of cached
            // results must be invalidated. Scripts that require this one may now break or satisfy
            // the public rule, and so may this script's own dependencies.
            if (wasSet(PublicPropertyMetadata))
            {
                // Only dependencies owned by a Script matter here, since only they take part in
                // the public rule. Both the dependency and its owning script have their caches
                // cleared.
                foreach (ScriptDependency dependency in this.ReferersOfType<ScriptDependency>().Where(s => s.Parent is Script))
                {
                    dependency.InvalidateSelfVerifyCache();
                    ((Interfaces.IObject)dependency.Parent).AsAbstractObject.InvalidateSelfVerifyCache();
                }
                this.ScriptDependencies.Where(s => s.Dependency is Script).Apply(d => d.InvalidateSelfVerifyCache());
            }

            // Script name can impact runtime path of other modules
            // i.e when this scriptName is used inside a referencing module
            if (wasSet(NamePropertyMetadata))
            {
                this.InvalidateRuntimePath();
            }
        }

        #region IObjectWithSyntaxValidation

        /// <summary>
        /// Goes through the HasSyntaxErrors property. An unchanged value records nothing, while a
        /// change is recorded for undo and raises a property event.
        /// </summary>
        void IObjectWithSyntaxValidation.SetHasSyntaxErrors(bool value)
        {
            this.HasSyntaxErrors = value;
        }

        #endregion

        #region Details

        /// <summary>
        /// The base usages are added first. A StrongDependency usage for Public is then added
        /// whenever the helper decides one is needed.
        /// </summary>
        internal override void AddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage)
        {
            base.AddModelFeaturesUsages(addUsage);

            this.AddStrongDependencyUsageIfNeeded(PublicPropertyDescriptor, addUsage);
        }

        internal override bool PropertyIsReadOnly(PropertyDescriptor prop)
        {
            // Properties with strong dependencies are read-only except in library modules.
            return base.PropertyIsReadOnly(prop)
                || (prop.IsReadOnlyInPropertiesWithStrongDependencies(this) && !this.OwnerESpace.IsLibraryEspace);
        }

        #endregion

        #region ScriptScopeCache

        /// <summary>
        /// Typed scope cache for a script. It adds no entries beyond those the base class adds, and
        /// Owner casts the stored owner back to Script.
        /// </summary>
        private class ScriptScopeCache : AbstractScriptScopeCache
        {
            private new Script Owner { get { return (Script)owner; } }

            public ScriptScopeCache(Script owner)
                : base(owner)
            {
            }

            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }

        #endregion ScriptScopeCache

        #region ScriptScopeEntry

        /// <summary>
        /// Scope entry handed out by AsScopeEntry. It adds only a typed Owner accessor over the
        /// base entry.
        /// </summary>
        private class ScriptScopeEntry : AbstractScriptScopeEntry
        {
            private new Script Owner { get { return (Script)base.OwnerObject; } }

            public ScriptScopeEntry(ScopeEntry parent, AbstractObject context, Script owner)
                : base(parent, context, owner)
            {
            }
        }

        #endregion ScriptScopeEntry
    }
    //----------------------------------------------------------------
    public sealed partial class Script
    {
        /// <summary>
        /// Child sequences start as the shared empty sequence. The first AddChild or
        /// InitializeCollectionDuringLoad replaces it with a writable sequence owned by this
        /// script.
        /// </summary>
        private ISSSequence<ScriptDependency> _scriptDependencies = Collections.EmptySequence<ScriptDependency>();
        private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
        /// <summary>
        /// Backing fields for the plain properties. Edits and merges write them through the Set
        /// methods, while LoadPropertyAttributes and the undo constructor assign them directly.
        /// </summary>
        private string _name;
        private bool _hasSyntaxErrors;
        private string _createdBy;
        private string _lastModifiedBy;
        private DateTime _lastModifiedDate;
        private string _lastMergedBy;
        private DateTime _lastMergedDate;
        private bool _public;
        /// <summary>
        /// Null while the script has no JavaScript child.
        /// </summary>
        private JavaScript _javaScript;
        /// <summary>
        /// Static accessors handed to Operations.CreateChangeField, so a change record can read and
        /// restore a field. They touch the field only: there is no normalisation, clash check, lock
        /// or event inside them.
        /// </summary>
        private static readonly Func<Script, string> _nameGetter;
        private static readonly Func<Script, bool> _hasSyntaxErrorsGetter;
        private static readonly Func<Script, string> _createdByGetter;
        private static readonly Func<Script, string> _lastModifiedByGetter;
        private static readonly Func<Script, DateTime> _lastModifiedDateGetter;
        private static readonly Func<Script, string> _lastMergedByGetter;
        private static readonly Func<Script, DateTime> _lastMergedDateGetter;
        private static readonly Func<Script, bool> _publicGetter;
        private static readonly Func<Script, JavaScript> _javaScriptGetter;
        private static readonly Func<Script, ISSSequence<ScriptDependency>> _scriptDependenciesGetter;
        private static readonly Func<Script, ISSSequence<AbstractMetadata>> _metadataGetter;
        private static readonly Action<Script, string> _nameSetter;
        private static readonly Action<Script, bool> _hasSyntaxErrorsSetter;
        private static readonly Action<Script, string> _createdBySetter;
        private static readonly Action<Script, string> _lastModifiedBySetter;
        private static readonly Action<Script, DateTime> _lastModifiedDateSetter;
        private static readonly Action<Script, string> _lastMergedBySetter;
        private static readonly Action<Script, DateTime> _lastMergedDateSetter;
        private static readonly Action<Script, bool> _publicSetter;
        private static readonly Action<Script, JavaScript> _javaScriptSetter;
        private static readonly Action<Script, ISSSequence<ScriptDependency>> _scriptDependenciesSetter;
        private static readonly Action<Script, ISSSequence<AbstractMetadata>> _metadataSetter;
        /// <summary>
        /// Static metadata shared by every Script. These objects are the keys passed to wasSet,
        /// ShouldSerialize, ShouldSave, the loader getters and OnPropertyUpdate.
        /// </summary>
        public static readonly PropertyMetadata NamePropertyMetadata;
        public static readonly PropertyMetadata HasSyntaxErrorsPropertyMetadata;
        public static readonly PropertyMetadata CreatedByPropertyMetadata;
        public static readonly PropertyMetadata LastModifiedByPropertyMetadata;
        public static readonly PropertyMetadata LastModifiedDatePropertyMetadata;
        public static readonly PropertyMetadata LastMergedByPropertyMetadata;
        public static readonly PropertyMetadata LastMergedDatePropertyMetadata;
        public static readonly PropertyMetadata PublicPropertyMetadata;
        /// <summary>
        /// Each collection metadata carries the CollectionIndex that AcceptsKindInCollection,
        /// TryGetChildCollection, InitializeCollectionDuringLoad and ChildCollectionIsEmpty compare
        /// against to pick a child list.
        /// </summary>
        public static readonly CollectionMetadata JavaScriptCollectionMetadata;
        public static readonly CollectionMetadata ScriptDependenciesCollectionMetadata;
        public static readonly CollectionMetadata MetadataCollectionMetadata;
        /// <summary>
        /// Descriptors pair each property with its metadata and accessors. The Kind property list,
        /// GetPropertyByName, Properties and SpecificPropertyCollection all hand out these same
        /// static instances.
        /// </summary>
        public static readonly NamePropertyDescriptor<Script> NamePropertyDescriptor;
        public static readonly BooleanPropertyDescriptor<Script> HasSyntaxErrorsPropertyDescriptor;
        public static readonly StringPropertyDescriptor<Script> CreatedByPropertyDescriptor;
        public static readonly StringPropertyDescriptor<Script> LastModifiedByPropertyDescriptor;
        public static readonly DateTimePropertyDescriptor<Script> LastModifiedDatePropertyDescriptor;
        public static readonly StringPropertyDescriptor<Script> LastMergedByPropertyDescriptor;
        public static readonly DateTimePropertyDescriptor<Script> LastMergedDatePropertyDescriptor;
        public static readonly BooleanPropertyDescriptor<Script> PublicPropertyDescriptor;
        /// <summary>
        /// Per-instance cache for Properties, filled on the first read.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// Static lists shared by all Script instances and built on first use. propertyCollection
        /// is built under the type lock in PropertyCollection.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;
        /// <summary>
        /// Bit mask ANDed with the owning module's RuntimeKind in OnAfterInit and
        /// InnerRefreshState. A non-zero result means the script gets a JavaScript child.
        /// </summary>
        private const long JavaScriptRuntimeKinds = 123;

        /// <summary>
        /// The static constructor runs once, before any Script member is used, so every accessor,
        /// metadata and descriptor exists before the first instance is built. Descriptor setters
        /// call the public members, so an edit through a descriptor still normalises, checks name
        /// clashes and records undo.
        /// </summary>
        static Script()
        {
            _nameGetter = obj => obj._name;
            _nameSetter = (obj, val) => obj._name = val;
            _hasSyntaxErrorsGetter = obj => obj._hasSyntaxErrors;
            _hasSyntaxErrorsSetter = (obj, val) => obj._hasSyntaxErrors = val;
            _createdByGetter = obj => obj._createdBy;
            _createdBySetter = (obj, val) => obj._createdBy = val;
            _lastModifiedByGetter = obj => obj._lastModifiedBy;
            _lastModifiedBySetter = (obj, val) => obj._lastModifiedBy = val;
            _lastModifiedDateGetter = obj => obj._lastModifiedDate;
            _lastModifiedDateSetter = (obj, val) => obj._lastModifiedDate = val;
            _lastMergedByGetter = obj => obj._lastMergedBy;
            _lastMergedBySetter = (obj, val) => obj._lastMergedBy = val;
            _lastMergedDateGetter = obj => obj._lastMergedDate;
            _lastMergedDateSetter = (obj, val) => obj._lastMergedDate = val;
            _publicGetter = obj => obj._public;
            _publicSetter = (obj, val) => obj._public = val;

            NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, string.Empty, false, false, false, false, false, true, false, true, false, false, false, true, false, false, null);
            HasSyntaxErrorsPropertyMetadata = new PropertyMetadata("HasSyntaxErrors", null, false, string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);
            CreatedByPropertyMetadata = new PropertyMetadata("CreatedBy", "CreatedBy", false, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            LastModifiedByPropertyMetadata = new PropertyMetadata("LastModifiedBy", "LastModifiedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            LastModifiedDatePropertyMetadata = new PropertyMetadata("LastModifiedDate", "LastModifiedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            LastMergedByPropertyMetadata = new PropertyMetadata("LastMergedBy", "LastMergedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            LastMergedDatePropertyMetadata = new PropertyMetadata("LastMergedDate", "LastMergedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            PublicPropertyMetadata = new PropertyMetadata("Public", "Public", true, string.Empty, true, false, false, false, false, false, true, false, false, false, false, false, false, false, null);

            _javaScriptGetter = obj => obj._javaScript;
            _javaScriptSetter = (obj, val) => obj._javaScript = val;
            _scriptDependenciesGetter = obj => obj._scriptDependencies;
            _scriptDependenciesSetter = (obj, val) => obj._scriptDependencies = val;
            _metadataGetter = obj => obj._metadata;
            _metadataSetter = (obj, val) => obj._metadata = val;

            JavaScriptCollectionMetadata = new CollectionMetadata(CollectionIndex.JavaScript, "JavaScript", false, false, true, true, false, true, false, null, "Interface", false, typeof(JavaScript.Kind), false, false, false, false, false, false, false, false, false, false);
            ScriptDependenciesCollectionMetadata = new CollectionMetadata(CollectionIndex.ScriptDependencies, "RequiredScripts", false, false, true, false, false, false, false, null, "All", false, typeof(ScriptDependency.Kind), false, false, false, true, false, true, false, false, false, false);
            MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);

            // Name has no property setter, so its descriptor writes through SetName. The
            // PropertyChanged reason makes NameClash apply to descriptor edits too.
            NamePropertyDescriptor = new NamePropertyDescriptor<Script>(
                new PropertyDescriptorInfo(PropertyType.Name, "Name", "Name", (string)null, (string)null, false, false, false, true, true, false, false, obj => null, (ModelFeature)null),
                o => NamePropertyMetadata,
                obj => obj.Name,
                (obj, val) => obj.SetName(val));
            HasSyntaxErrorsPropertyDescriptor = new BooleanPropertyDescriptor<Script>(
                new PropertyDescriptorInfo(PropertyType.Boolean, "HasSyntaxErrors", "HasSyntaxErrors", (string)null, (string)null, false, false, false, false, false, false, false, obj => false, (ModelFeature)null),
                o => HasSyntaxErrorsPropertyMetadata,
                obj => obj.HasSyntaxErrors,
                (obj, val) => obj.HasSyntaxErrors = val);
            CreatedByPropertyDescriptor = new StringPropertyDescriptor<Script>(
                new PropertyDescriptorInfo(PropertyType.CreatedBy, "CreatedBy", "Created By", (string)null, (string)null, false, false, false, false, false, true, false, obj => null, (ModelFeature)null),
                o => CreatedByPropertyMetadata,
                obj => obj.CreatedBy,
                (obj, val) => obj.CreatedBy = val,
                false);
            LastModifiedByPropertyDescriptor = new StringPropertyDescriptor<Script>(
                new PropertyDescriptorInfo(PropertyType.LastModifiedBy, "LastModifiedBy", "Last Modified By", (string)null, (string)null, false, false, false, false, false, true, false, obj => null, (ModelFeature)null),
                o => LastModifiedByPropertyMetadata,
                obj => obj.LastModifiedBy,
                (obj, val) => obj.LastModifiedBy = val,
                false);
            LastModifiedDatePropertyDescriptor = new DateTimePropertyDescriptor<Script>(
                new PropertyDescriptorInfo(PropertyType.LastModifiedDate, "LastModifiedDate", "Last Modified Date", (string)null, (string)null, false, false, false, false, false, true, false, obj => default(DateTime), (ModelFeature)null),
                o => LastModifiedDatePropertyMetadata,
                obj => obj.LastModifiedDate,
                (obj, val) => obj.LastModifiedDate = val);
            LastMergedByPropertyDescriptor = new StringPropertyDescriptor<Script>(
                new PropertyDescriptorInfo(PropertyType.LastMergedBy, "LastMergedBy", "Last Merged By", (string)null, (string)null, false, false, false, false, false, true, false, obj => null, (ModelFeature)null),
                o => LastMergedByPropertyMetadata,
                obj => obj.LastMergedBy,
                (obj, val) => obj.LastMergedBy = val,
                false);
            LastMergedDatePropertyDescriptor = new DateTimePropertyDescriptor<Script>(
                new PropertyDescriptorInfo(PropertyType.LastMergedDate, "LastMergedDate", "Last Merged Date", (string)null, (string)null, false, false, false, false, false, true, false, obj => default(DateTime), (ModelFeature)null),
                o => LastMergedDatePropertyMetadata,
                obj => obj.LastMergedDate,
                (obj, val) => obj.LastMergedDate = val);
            // Public is the only descriptor built here with a model feature, StrongDependency.
            // AddModelFeaturesUsages reports its usage through PublicPropertyDescriptor.
            PublicPropertyDescriptor = new BooleanPropertyDescriptor<Script>(
                new PropertyDescriptorInfo(PropertyType.Boolean, "Public", "Public", (string)null, (string)null, false, false, false, true, true, false, false, obj => false, ModelFeatures.StrongDependency),
                o => PublicPropertyMetadata,
                obj => obj.Public,
                (obj, val) => obj.Public = val);
        }

        /// <summary>
        /// The cast to IParent&lt;Script&gt; selects the overload below. Without it, this
        /// constructor would call itself, which C# rejects at compile time.
        /// </summary>
        public Script(ESpace parent, string name)
            : this((IParent<Script>)parent, name)
        {
        }

        /// <summary>
        /// The write lock spans naming and OnAfterInit, so the name and the JavaScript child are
        /// set under one lock, and finally releases it even if either throws. A new name takes the
        /// PropertyChanged path, so NameClash applies at creation as well.
        /// </summary>
        public Script(IParent<Script> parent, string name) : base(parent.AsAbstractObject)
        {
            _scriptDependencies = Collections.EmptySequence<ScriptDependency>();
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            EnterWriteLock();
            try
            {
                SetName(name);
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }
        /// <summary>
        /// Same steps as the constructor above, except that the given ObjectKey is also passed to
        /// the base.
        /// </summary>
        [ModelAPIConstructor]
        internal Script(IParent<Script> parent, ObjectKey key, string name) : base(parent.AsAbstractObject, key)
        {
            _scriptDependencies = Collections.EmptySequence<ScriptDependency>();
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            EnterWriteLock();
            try
            {
                SetName(name);
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Key-only constructor used by Kind for loading and merging. It takes no lock, sets no
        /// name and does not call OnAfterInit, so it creates no JavaScript child.
        /// </summary>
        private Script(ObjectKey key)
            : base(key)
        {
            // Empty shared sequences avoid allocating a collection until a child is added or
            // loaded.
            _scriptDependencies = Collections.EmptySequence<ScriptDependency>();
            _metadata = Collections.EmptySequence<AbstractMetadata>();
        }

        /// <summary>
        /// Undo deserialisation. The reads must stay in the same order as Serialize writes the
        /// fields.
        /// </summary>
        public Script(IUndoDeserializer reader)
            : base(reader)
        {
            _scriptDependencies = Collections.EmptySequence<ScriptDependency>();
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            // The undo reader must also be an IBinaryDeserializer, or this cast throws
            // InvalidCastException.
            var deserializer = (IBinaryDeserializer)reader;
            // Reads go in Serialize's order: name, syntax flag, created by, last modified by and
            // date, last merged by and date, public, then the JavaScript child and the two
            // sequences.
            deserializer.Read(out _name);
            deserializer.Read(out _hasSyntaxErrors);
            deserializer.Read(out _createdBy);
            deserializer.Read(out _lastModifiedBy);
            deserializer.Read(out _lastModifiedDate);
            deserializer.Read(out _lastMergedBy);
            deserializer.Read(out _lastMergedDate);
            deserializer.Read(out _public);
            deserializer.Read<JavaScript>(out _javaScript);
            deserializer.Read<ISSSequence<ScriptDependency>>(out _scriptDependencies);
            // A null sequence read from the stream is normalised to empty, so later code never
            // sees null.
            if (_scriptDependencies == null)
            {
                _scriptDependencies = Collections.EmptySequence<ScriptDependency>();
            }
            deserializer.Read<ISSSequence<AbstractMetadata>>(out _metadata);
            if (_metadata == null)
            {
                _metadata = Collections.EmptySequence<AbstractMetadata>();
            }
        }

        /// <summary>
        /// The three constructors that take a parent call this; the key constructor and the undo
        /// constructor do not. Imported and merged scripts therefore get their JavaScript child
        /// from InnerRefreshState instead.
        /// </summary>
        public override void OnAfterInit()
        {
            base.OnAfterInit();
            // JavaScriptRuntimeKinds is a bit mask over RuntimeKind. The JavaScript child is
            // created only when the owning module's runtime kind shares a bit with it. Creating it
            // registers it as the single JavaScript child through IParent<JavaScript>.AddChild.
            if ((JavaScriptRuntimeKinds & (long)OwnerESpace.RuntimeKind) != 0)
            {
                new JavaScript(this);
            }
        }

        #region Properties

        /// <summary>
        /// Name setter shared by user edits and merges. The value is first normalised: empty
        /// strings are fixed and newlines removed. Only user edits go through NameClash, so a merge
        /// applies the foreign name as it is.
        /// </summary>
        private void SetName(string value, SetReason reason)
        {
            // Normalisation comes first, so the clash check and the equality test both see the
            // cleaned value.
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (reason == SetReason.PropertyChanged)
            {
                value = AbstractObject.NameClash(this, value);
            }
            // No change is recorded when the value is equal after normalisation, so setting the
            // same name causes no undo entry or event.
            if (_name != value)
            {
                // The constructors already hold the write lock when they call SetName, so this
                // nested entry relies on the lock allowing re-entry by the same thread.
                EnterWriteLock();
                try
                {
                    // The before-change callback can be suppressed per module. When it runs, it
                    // receives the old name while _name is still unchanged.
                    if (!OwnerESpace.SkipOnBeforeNameChange)
                    {
                        CallOnBeforeNameChange(Name, value, reason);
                    }
                    // The undo change record must be created before the field is written, so that
                    // it captures the old value.
                    Operations.CreateChangeField<Script, string>(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                    _name = value;
                    // The event is raised after the field is written and while the lock is still
                    // held, so handlers already read the new name.
                    OnPropertyUpdate(NamePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Same steps as SetName, without normalising or the clash check: compare, lock, record
        /// undo, write, raise the event.
        /// </summary>
        private void SetHasSyntaxErrors(bool value, SetReason reason)
        {
            if (_hasSyntaxErrors != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField<Script, bool>(this, _hasSyntaxErrorsGetter, _hasSyntaxErrorsSetter, HasSyntaxErrorsPropertyDescriptor.PropertyCSharpType);
                    _hasSyntaxErrors = value;
                    OnPropertyUpdate(HasSyntaxErrorsPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Normalising comes before the comparison, so a value that normalises to the current one
        /// records no undo entry and raises no event.
        /// </summary>
        private void SetCreatedBy(string value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (_createdBy != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField<Script, string>(this, _createdByGetter, _createdBySetter, CreatedByPropertyDescriptor.PropertyCSharpType);
                    _createdBy = value;
                    OnPropertyUpdate(CreatedByPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Same pattern as SetCreatedBy, for the last modifier's name.
        /// </summary>
        private void SetLastModifiedBy(string value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (_lastModifiedBy != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField<Script, string>(this, _lastModifiedByGetter, _lastModifiedBySetter, LastModifiedByPropertyDescriptor.PropertyCSharpType);
                    _lastModifiedBy = value;
                    OnPropertyUpdate(LastModifiedByPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// DateTime equality compares ticks only. A value with the same ticks but a different
        /// DateTimeKind counts as unchanged and is not stored.
        /// </summary>
        private void SetLastModifiedDate(DateTime value, SetReason reason)
        {
            if (_lastModifiedDate != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField<Script, DateTime>(this, _lastModifiedDateGetter, _lastModifiedDateSetter, LastModifiedDatePropertyDescriptor.PropertyCSharpType);
                    _lastModifiedDate = value;
                    OnPropertyUpdate(LastModifiedDatePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Same pattern as SetCreatedBy, for the last merger's name.
        /// </summary>
        private void SetLastMergedBy(string value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (_lastMergedBy != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField<Script, string>(this, _lastMergedByGetter, _lastMergedBySetter, LastMergedByPropertyDescriptor.PropertyCSharpType);
                    _lastMergedBy = value;
                    OnPropertyUpdate(LastMergedByPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Same comparison rule as SetLastModifiedDate: equal ticks mean no change is recorded.
        /// </summary>
        private void SetLastMergedDate(DateTime value, SetReason reason)
        {
            if (_lastMergedDate != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField<Script, DateTime>(this, _lastMergedDateGetter, _lastMergedDateSetter, LastMergedDatePropertyDescriptor.PropertyCSharpType);
                    _lastMergedDate = value;
                    OnPropertyUpdate(LastMergedDatePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Booleans are not normalised. The change is recorded and raised only when the value
        /// actually flips.
        /// </summary>
        private void SetPublic(bool value, SetReason reason)
        {
            if (_public != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField<Script, bool>(this, _publicGetter, _publicSetter, PublicPropertyDescriptor.PropertyCSharpType);
                    _public = value;
                    OnPropertyUpdate(PublicPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Name has no setter. Writes go through SetName so that normalisation, clash handling and
        /// undo apply.
        /// </summary>
        public override string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// Public entry point for renames. It always uses PropertyChanged, so NameClash runs;
        /// merges call the private overload with SetReason.Merge instead.
        /// </summary>
        public void SetName(string value)
        {
            SetName(value, SetReason.PropertyChanged);
        }

        public bool HasSyntaxErrors
        {
            get { return _hasSyntaxErrors; }
            set { SetHasSyntaxErrors(value, SetReason.PropertyChanged); }
        }

        public string CreatedBy
        {
            get { return _createdBy; }
            set { SetCreatedBy(value, SetReason.PropertyChanged); }
        }

        public string LastModifiedBy
        {
            get { return _lastModifiedBy; }
            set { SetLastModifiedBy(value, SetReason.PropertyChanged); }
        }

        public DateTime LastModifiedDate
        {
            get { return _lastModifiedDate; }
            set { SetLastModifiedDate(value, SetReason.PropertyChanged); }
        }

        public string LastMergedBy
        {
            get { return _lastMergedBy; }
            set { SetLastMergedBy(value, SetReason.PropertyChanged); }
        }

        public DateTime LastMergedDate
        {
            get { return _lastMergedDate; }
            set { SetLastMergedDate(value, SetReason.PropertyChanged); }
        }

        public bool Public
        {
            get { return _public; }
            set { SetPublic(value, SetReason.PropertyChanged); }
        }

        /// <summary>
        /// Scripts are grouped in scope under "Scripts", the same prefix that
        /// GetNameUsedInReference puts before the scoped name.
        /// </summary>
        public override string ParentAggregatorScopeEntry
        {
            get { return "Scripts"; }
        }

        /// <summary>
        /// The explicit cast expects an ESpace parent, which Kind.IsAllowedInKind requires. Any
        /// other parent makes this getter throw InvalidCastException.
        /// </summary>
        public ESpace Parent
        {
            get { return (ESpace)GetParent(); }
        }

        public bool HiddenWhenIndirectlyReferenced
        {
            get { return false; }
        }

        /// <summary>
        /// A script must always have a name.
        /// </summary>
        bool IObjectWithWritableName.NameIsOptional
        {
            get { return false; }
        }

        PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor
        {
            get { return NamePropertyDescriptor; }
        }

        /// <summary>
        /// Built once per instance: the base properties followed by the eight Script descriptors.
        /// ToArray takes a snapshot, so the base sequence is enumerated only on the first read.
        /// </summary>
        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                if (properties == null)
                {
                    properties = base.Properties.Concat(new PropertyDescriptor[]
                    {
                        NamePropertyDescriptor,
                        HasSyntaxErrorsPropertyDescriptor,
                        CreatedByPropertyDescriptor,
                        LastModifiedByPropertyDescriptor,
                        LastModifiedDatePropertyDescriptor,
                        LastMergedByPropertyDescriptor,
                        LastMergedDatePropertyDescriptor,
                        PublicPropertyDescriptor
                    }).ToArray();
                }
                return properties;
            }
        }

        /// <summary>
        /// Names are compared with string ==, which is ordinal and case-sensitive. For example,
        /// "public" does not match "Public" and falls through to the base lookup.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name)
        {
            if (name == NamePropertyDescriptor.Name)
            {
                return NamePropertyDescriptor;
            }
            if (name == HasSyntaxErrorsPropertyDescriptor.Name)
            {
                return HasSyntaxErrorsPropertyDescriptor;
            }
            if (name == CreatedByPropertyDescriptor.Name)
            {
                return CreatedByPropertyDescriptor;
            }
            if (name == LastModifiedByPropertyDescriptor.Name)
            {
                return LastModifiedByPropertyDescriptor;
            }
            if (name == LastModifiedDatePropertyDescriptor.Name)
            {
                return LastModifiedDatePropertyDescriptor;
            }
            if (name == LastMergedByPropertyDescriptor.Name)
            {
                return LastMergedByPropertyDescriptor;
            }
            if (name == LastMergedDatePropertyDescriptor.Name)
            {
                return LastMergedDatePropertyDescriptor;
            }
            if (name == PublicPropertyDescriptor.Name)
            {
                return PublicPropertyDescriptor;
            }
            return base.GetPropertyByName(name);
        }

        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);
        }

        /// <summary>
        /// Thirteen entries: the eight Script descriptors, Description and RuntimePath from
        /// AbstractScript, and three wrappers that expose the JavaScript, dependency and metadata
        /// collections as properties. CustomizePropertiesOrder may adjust this order later.
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                if (specificProperties == null)
                {
                    specificProperties = new List<IPropertyDescriptor>
                    {
                        NamePropertyDescriptor,
                        AbstractScript.DescriptionPropertyDescriptor,
                        PublicPropertyDescriptor,
                        new ChildrenWrapperPropertyDescriptor(JavaScriptCollectionMetadata.CollectionIndex, "JavaScript"),
                        AbstractScript.RuntimePathPropertyDescriptor,
                        new ChildrenWrapperPropertyDescriptor(ScriptDependenciesCollectionMetadata.CollectionIndex, "ScriptDependencies"),
                        HasSyntaxErrorsPropertyDescriptor,
                        CreatedByPropertyDescriptor,
                        LastModifiedByPropertyDescriptor,
                        LastModifiedDatePropertyDescriptor,
                        LastMergedByPropertyDescriptor,
                        LastMergedDatePropertyDescriptor,
                        new ChildrenWrapperPropertyDescriptor(MetadataCollectionMetadata.CollectionIndex, "Metadata")
                    };
                }
                return specificProperties;
            }
        }

        /// <summary>
        /// Combines the inherited list, which starts empty here, with the specific list, then
        /// applies CustomizePropertiesOrder once. Every later call returns the same shared list, so
        /// callers must not change it.
        /// </summary>
        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // The lock is on the type because the collection is built once and shared.
                // CustomizePropertiesOrder runs once, inside the lock.
                lock (typeof(Script))
                {
                    if (inheritedProperties == null)
                    {
                        inheritedProperties = new List<IPropertyDescriptor>();
                    }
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

        #region Visitors

        /// <summary>
        /// Double dispatch, so the visitor's Script overload runs.
        /// </summary>
        [DebuggerNonUserCode]
        public override void Accept(Visitor visitor)
        {
            visitor.Visit(this);
        }

        /// <summary>
        /// The visitor's answer on entering is handed back to the base traversal. OnExit is the
        /// matching call on the way out.
        /// </summary>
        [DebuggerNonUserCode]
        protected override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            return visitor.OnEnter(this);
        }

        [DebuggerNonUserCode]
        protected override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            visitor.OnExit(this);
        }

        #endregion

        #region Children

        /// <summary>
        /// Maps a child type to the collections that may hold it. Unknown types fall through to a
        /// check rather than returning nothing silently.
        /// </summary>
        [DebuggerNonUserCode]
        public override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            // Types are compared exactly with ==, so a type that only derives from or implements
            // one of the listed interfaces does not match. For example, asking for
            // IObjectThatMayContainJavaScript gives only the JavaScript collection.
            if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return JavaScriptCollectionMetadata;
                yield return ScriptDependenciesCollectionMetadata;
                yield return MetadataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectThatMayContainJavaScript))
            {
                yield return JavaScriptCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithChangeTracking))
            {
                yield return JavaScriptCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithMetadata))
            {
                yield return JavaScriptCollectionMetadata;
                yield return ScriptDependenciesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
            {
                yield return ScriptDependenciesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IReferenceableElement))
            {
                yield return ScriptDependenciesCollectionMetadata;
                yield break;
            }
            // Iterator bodies run only when enumerated, so this check happens when a caller
            // enumerates the result. If the check returns, the sequence is empty.
            AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        /// <summary>
        /// Gives the same answers as GetCollectionsThatMayHaveChildrenOfType for every type listed
        /// here.
        /// </summary>
        [DebuggerNonUserCode]
        public override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return JavaScriptCollectionMetadata;
                yield return ScriptDependenciesCollectionMetadata;
                yield return MetadataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectThatMayContainJavaScript))
            {
                yield return JavaScriptCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithChangeTracking))
            {
                yield return JavaScriptCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithMetadata))
            {
                yield return JavaScriptCollectionMetadata;
                yield return ScriptDependenciesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
            {
                yield return ScriptDependenciesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IReferenceableElement))
            {
                yield return ScriptDependenciesCollectionMetadata;
                yield break;
            }
            AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        /// <summary>
        /// The setter compares by reference and records the old child for undo, but raises no
        /// event. The IParent&lt;JavaScript&gt; methods raise the collection events around it.
        /// </summary>
        public JavaScript JavaScript
        {
            get { return _javaScript; }
            private set
            {
                if (!ReferenceEquals(_javaScript, value))
                {
                    Operations.CreateChangeField<Script, JavaScript>(this, _javaScriptGetter, _javaScriptSetter);
                    _javaScript = value;
                }
            }
        }

        /// <summary>
        /// Only replacing the sequence object is recorded here. Adding or removing items goes
        /// through the sequence itself inside AddChild and RemoveChild.
        /// </summary>
        public ISSSequence<ScriptDependency> ScriptDependencies
        {
            get { return _scriptDependencies; }
            private set
            {
                if (!ReferenceEquals(_scriptDependencies, value))
                {
                    Operations.CreateChangeField<Script, ISSSequence<ScriptDependency>>(this, _scriptDependenciesGetter, _scriptDependenciesSetter);
                    _scriptDependencies = value;
                }
            }
        }

        /// <summary>
        /// Same rules as ScriptDependencies, applied to the metadata sequence.
        /// </summary>
        public ISSSequence<AbstractMetadata> Metadata
        {
            get { return _metadata; }
            private set
            {
                if (!ReferenceEquals(_metadata, value))
                {
                    Operations.CreateChangeField<Script, ISSSequence<AbstractMetadata>>(this, _metadataGetter, _metadataSetter);
                    _metadata = value;
                }
            }
        }

        /// <summary>
        /// Four collections: the text resources declared on AbstractObject, then this script's
        /// three.
        /// </summary>
        public override IEnumerable<CollectionMetadata> ChildCollections
        {
            get
            {
                yield return AbstractObject.TextResourcesCollectionMetadata;
                yield return JavaScriptCollectionMetadata;
                yield return ScriptDependenciesCollectionMetadata;
                yield return MetadataCollectionMetadata;
            }
        }

        /// <summary>
        /// Each child collection accepts exactly one kind, except Metadata, which accepts any
        /// metadata kind. The kind must also allow this script as a parent.
        /// </summary>
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            // Kinds are tested against their singleton instances, and IsAllowedIn(this) adds the
            // kind's own placement rules. Indexes not handled here go to the base.
            if (collectionIndex == JavaScriptCollectionMetadata.CollectionIndex)
            {
                return childKind == AbstractObjectKind<JavaScript.Kind>.Instance && childKind.IsAllowedIn(this);
            }
            if (collectionIndex == ScriptDependenciesCollectionMetadata.CollectionIndex)
            {
                return childKind == AbstractScriptDependencyKind<ScriptDependency.Kind>.Instance && childKind.IsAllowedIn(this);
            }
            if (collectionIndex == MetadataCollectionMetadata.CollectionIndex)
            {
                return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
            }
            return base.AcceptsKindInCollection(collectionIndex, childKind);
        }

        /// <summary>
        /// skipUnloadedObjects matters only for the collections the base handles. The JavaScript
        /// wrapper is built anew on each call.
        /// </summary>
        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            if (collectionIndex == JavaScriptCollectionMetadata.CollectionIndex)
            {
                // The single JavaScript child is exposed as a sequence of zero or one item.
                return Collections.ToSSSequence<JavaScript>(_javaScript);
            }
            if (collectionIndex == ScriptDependenciesCollectionMetadata.CollectionIndex)
            {
                return _scriptDependencies;
            }
            if (collectionIndex == MetadataCollectionMetadata.CollectionIndex)
            {
                return _metadata;
            }
            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }

        /// <summary>
        /// Loader hook that replaces the placeholder collection with a writable one sized for the
        /// incoming children. Any entries already present must be system-structure objects, and
        /// they are kept ahead of the loaded ones.
        /// </summary>
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
        {
            if (collectionIndex == ScriptDependenciesCollectionMetadata.CollectionIndex)
            {
                // With the feature off, the placeholder must be read-only. With it on, a writable
                // collection is also allowed when the index may contain system objects.
                if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                {
                    DebugExtensions.MustBeTrue(_scriptDependencies.IsReadOnly);
                }
                else
                {
                    DebugExtensions.MustBeTrue(_scriptDependencies.IsReadOnly || collectionIndex.MayContainSystemObjects());
                }
                // An empty sequence is just replaced by a writable one with capacity for the
                // loaded children.
                if (Collections.IsEmpty<ScriptDependency>(_scriptDependencies))
                {
                    // With no system entries, the capacity is exactly the number of children the
                    // loader announced.
                    _scriptDependencies = Collections.CreateSSSequence<ScriptDependency>((AbstractObject)this, ScriptDependenciesCollectionMetadata, capacity);
                    return;
                }
                DebugExtensions.MustBeTrue(_scriptDependencies.AsEnumerable().All(x => x.FromSystemStructure));
                ISSSequence<ScriptDependency> systemDependencies = _scriptDependencies;
                // Capacity covers the loaded children plus the system entries kept from before.
                // For example, 3 loaded plus 2 system gives 5.
                _scriptDependencies = Collections.CreateSSSequence<ScriptDependency>((AbstractObject)this, ScriptDependenciesCollectionMetadata, capacity + systemDependencies.Count);
                ((C5.IExtensible<ScriptDependency>)_scriptDependencies).AddAll(systemDependencies);
                return;
            }
            if (collectionIndex == MetadataCollectionMetadata.CollectionIndex)
            {
                if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                {
                    DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
                }
                else
                {
                    DebugExtensions.MustBeTrue(_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects());
                }
                // Same procedure as for ScriptDependencies above, applied to the metadata
                // collection.
                if (Collections.IsEmpty<AbstractMetadata>(_metadata))
                {
                    _metadata = Collections.CreateSSSequence<AbstractMetadata>((AbstractObject)this, MetadataCollectionMetadata, capacity);
                    return;
                }
                DebugExtensions.MustBeTrue(_metadata.AsEnumerable().All(x => x.FromSystemStructure));
                // Same merge of system entries as for dependencies: the capacity is the loaded
                // count plus the kept count, and the kept entries are added first.
                ISSSequence<AbstractMetadata> systemMetadata = _metadata;
                _metadata = Collections.CreateSSSequence<AbstractMetadata>((AbstractObject)this, MetadataCollectionMetadata, capacity + systemMetadata.Count);
                ((C5.IExtensible<AbstractMetadata>)_metadata).AddAll(systemMetadata);
                return;
            }
            base.InitializeCollectionDuringLoad(collectionIndex, capacity);
        }

        /// <summary>
        /// Answers without building a collection: the JavaScript slot is empty when null, and the
        /// sequences are checked through Collections.IsEmpty.
        /// </summary>
        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            if (collectionIndex == JavaScriptCollectionMetadata.CollectionIndex)
            {
                return this.JavaScript == null;
            }
            if (collectionIndex == ScriptDependenciesCollectionMetadata.CollectionIndex)
            {
                return Collections.IsEmpty<ScriptDependency>(ScriptDependencies);
            }
            if (collectionIndex == MetadataCollectionMetadata.CollectionIndex)
            {
                return Collections.IsEmpty<AbstractMetadata>(this.Metadata);
            }
            return base.ChildCollectionIsEmpty(collectionIndex);
        }

        /// <summary>
        /// The field change runs inside DoModelChangeAffectingScopeCaches, which receives
        /// isLazyLoading. Afterwards, the after-add hook runs before the ChildCreated collection
        /// event.
        /// </summary>
        void IParent<JavaScript>.AddChild(JavaScript child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                // A script holds at most one JavaScript child. Adding a second one without
                // removing the first breaks this check.
                DebugExtensions.MustNotBeSet(this.JavaScript);
                this.JavaScript = child;
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(JavaScriptCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
        }

        /// <summary>
        /// Unlike adding, removal raises the collection event first and runs the after-remove hook
        /// second.
        /// </summary>
        void IParent<JavaScript>.RemoveChild(JavaScript child)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
            {
                DebugExtensions.MustBeSet(this.JavaScript);
                this.JavaScript = null;
            });
            OnCollectionUpdate(JavaScriptCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
            // JavaScript is a single-value slot with no position, so -1 is passed as the index.
            OnAfterChildRemoved(child, -1);
        }

        /// <summary>
        /// Relays a change inside the child as a ChildUpdated event on the JavaScript collection,
        /// passing the original change metadata through, then runs the after-update hook.
        /// </summary>
        void IParent<JavaScript>.OnChildUpdate(JavaScript child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(JavaScriptCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<JavaScript>.GetChildCollectionMetadata(JavaScript child)
        {
            return JavaScriptCollectionMetadata;
        }

        /// <summary>
        /// Returns a new wrapper holding zero or one child on each call.
        /// </summary>
        ISSCollection<JavaScript> IParent<JavaScript>.GetChildCollection(JavaScript child)
        {
            return Collections.ToSSSequence<JavaScript>(this.JavaScript);
        }

        void IParent<ScriptDependency>.AddChild(ScriptDependency child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                // Initialize swaps the shared empty sequence for a real one on the first add. The
                // setter records that swap for undo.
                ScriptDependencies = Collections.Initialize<ScriptDependency>(ScriptDependencies, (AbstractObject)this, ScriptDependenciesCollectionMetadata, null);
                // AndCheckResult checks that Add reported success.
                DebugExtensions.AndCheckResult(((C5.IList<ScriptDependency>)ScriptDependencies).Add(child));
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(ScriptDependenciesCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
        }

        void IParent<ScriptDependency>.RemoveChild(ScriptDependency child)
        {
            // The index is taken before removal, because OnAfterChildRemoved needs the child's
            // former position.
            int indexInParent = DebugExtensions.AndCheckResult(((C5.IList<ScriptDependency>)ScriptDependencies).IndexOf(child));
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
            {
                ((C5.IList<ScriptDependency>)ScriptDependencies).RemoveAt(indexInParent);
            });
            OnCollectionUpdate(ScriptDependenciesCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
            OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>
        /// Same relay as for the JavaScript child, on the dependency collection.
        /// </summary>
        void IParent<ScriptDependency>.OnChildUpdate(ScriptDependency child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(ScriptDependenciesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<ScriptDependency>.GetChildCollectionMetadata(ScriptDependency child)
        {
            return ScriptDependenciesCollectionMetadata;
        }

        ISSCollection<ScriptDependency> IParent<ScriptDependency>.GetChildCollection(ScriptDependency child)
        {
            return ScriptDependencies;
        }

        /// <summary>
        /// Same steps as adding a dependency. Initialize swaps in a real sequence on first use, and
        /// the setter records that swap for undo.
        /// </summary>
        void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                this.Metadata = Collections.Initialize<AbstractMetadata>(this.Metadata, (AbstractObject)this, MetadataCollectionMetadata, null);
                DebugExtensions.AndCheckResult(((C5.IList<AbstractMetadata>)this.Metadata).Add(child));
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
        }

        /// <summary>
        /// The index is read before removal, as for dependencies, so OnAfterChildRemoved receives
        /// the former position.
        /// </summary>
        void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
        {
            int indexInParent = DebugExtensions.AndCheckResult(((C5.IList<AbstractMetadata>)this.Metadata).IndexOf(child));
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
            {
                ((C5.IList<AbstractMetadata>)this.Metadata).RemoveAt(indexInParent);
            });
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
            OnAfterChildRemoved(child, indexInParent);
        }

        void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
        {
            return MetadataCollectionMetadata;
        }

        ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
        {
            return this.Metadata;
        }

        /// <summary>
        /// Uses the same kind tests as AcceptsKindInCollection but skips the IsAllowedIn check. It
        /// can therefore name a collection even for a kind this script would not accept.
        /// </summary>
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            if (kind == AbstractObjectKind<JavaScript.Kind>.Instance)
            {
                return JavaScriptCollectionMetadata;
            }
            if (kind == AbstractScriptDependencyKind<ScriptDependency.Kind>.Instance)
            {
                return ScriptDependenciesCollectionMetadata;
            }
            if (kind is AbstractMetadataKind)
            {
                return MetadataCollectionMetadata;
            }
            return base.GetChildCollectionMetadataForKind(kind);
        }

        #endregion

        #region Serialization

        /// <summary>
        /// Writing is conditional per property, but the constructor that takes IUndoDeserializer
        /// reads every field without condition. Field order is shared between the two and must stay
        /// in step.
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            // Base state is written first, then the eight fields and the three child collections,
            // each only when ShouldSerialize allows it.
            base.Serialize(writer);
            if (writer.ShouldSerialize(NamePropertyMetadata))
            {
                writer.Write(_name);
            }
            if (writer.ShouldSerialize(HasSyntaxErrorsPropertyMetadata))
            {
                writer.Write(_hasSyntaxErrors);
            }
            if (writer.ShouldSerialize(CreatedByPropertyMetadata))
            {
                writer.Write(_createdBy);
            }
            if (writer.ShouldSerialize(LastModifiedByPropertyMetadata))
            {
                writer.Write(_lastModifiedBy);
            }
            if (writer.ShouldSerialize(LastModifiedDatePropertyMetadata))
            {
                writer.Write(_lastModifiedDate);
            }
            if (writer.ShouldSerialize(LastMergedByPropertyMetadata))
            {
                writer.Write(_lastMergedBy);
            }
            if (writer.ShouldSerialize(LastMergedDatePropertyMetadata))
            {
                writer.Write(_lastMergedDate);
            }
            if (writer.ShouldSerialize(PublicPropertyMetadata))
            {
                writer.Write(_public);
            }
            if (writer.ShouldSerialize(JavaScriptCollectionMetadata))
            {
                // The JavaScript child is written as one serializable object, which is null when
                // the script has none.
                writer.Write((ISSSerializable)this.JavaScript);
            }
            if (writer.ShouldSerialize(ScriptDependenciesCollectionMetadata))
            {
                writer.Write<ScriptDependency>(ScriptDependencies);
            }
            if (writer.ShouldSerialize(MetadataCollectionMetadata))
            {
                writer.Write<AbstractMetadata>(this.Metadata);
            }
        }

        /// <summary>
        /// Assigns the fields directly and bypasses the Set methods: no normalising, no clash
        /// check, no undo record and no events.
        /// </summary>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            _name = loader.GetString(NamePropertyMetadata);
            _hasSyntaxErrors = loader.GetBoolean(HasSyntaxErrorsPropertyMetadata);
            _createdBy = loader.GetString(CreatedByPropertyMetadata);
            _lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata);
            _lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata);
            _lastMergedBy = loader.GetString(LastMergedByPropertyMetadata);
            _lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata);
            _public = loader.GetBoolean(PublicPropertyMetadata);
        }

        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            // Each attribute is saved only when ShouldSave allows it for this object, in the same
            // order that LoadPropertyAttributes reads them.
            if (saver.ShouldSave((AbstractObject)this, (IPropertyMetadata)NamePropertyMetadata))
            {
                saver.AddAttribute((IPropertyMetadata)NamePropertyMetadata, _name);
            }
            if (saver.ShouldSave((AbstractObject)this, (IPropertyMetadata)HasSyntaxErrorsPropertyMetadata))
            {
                saver.AddAttribute((IPropertyMetadata)HasSyntaxErrorsPropertyMetadata, _hasSyntaxErrors);
            }
            if (saver.ShouldSave((AbstractObject)this, (IPropertyMetadata)CreatedByPropertyMetadata))
            {
                saver.AddAttribute((IPropertyMetadata)CreatedByPropertyMetadata, _createdBy);
            }
            if (saver.ShouldSave((AbstractObject)this, (IPropertyMetadata)LastModifiedByPropertyMetadata))
            {
                saver.AddAttribute((IPropertyMetadata)LastModifiedByPropertyMetadata, _lastModifiedBy);
            }
            if (saver.ShouldSave((AbstractObject)this, (IPropertyMetadata)LastModifiedDatePropertyMetadata))
            {
                saver.AddAttribute((IPropertyMetadata)LastModifiedDatePropertyMetadata, _lastModifiedDate);
            }
            if (saver.ShouldSave((AbstractObject)this, (IPropertyMetadata)LastMergedByPropertyMetadata))
            {
                saver.AddAttribute((IPropertyMetadata)LastMergedByPropertyMetadata, _lastMergedBy);
            }
            if (saver.ShouldSave((AbstractObject)this, (IPropertyMetadata)LastMergedDatePropertyMetadata))
            {
                saver.AddAttribute((IPropertyMetadata)LastMergedDatePropertyMetadata, _lastMergedDate);
            }
            if (saver.ShouldSave((AbstractObject)this, (IPropertyMetadata)PublicPropertyMetadata))
            {
                saver.AddAttribute((IPropertyMetadata)PublicPropertyMetadata, _public);
            }
        }

        /// <summary>
        /// Children load per collection, each only when ShouldLoad allows it, in the same order
        /// that SaveChildren writes them.
        /// </summary>
        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);
            if (loader.ShouldLoad(JavaScriptCollectionMetadata))
            {
                loader.LoadChildren((AbstractObject)this, JavaScriptCollectionMetadata.CollectionIndex);
            }
            if (loader.ShouldLoad(ScriptDependenciesCollectionMetadata))
            {
                loader.LoadChildren((AbstractObject)this, ScriptDependenciesCollectionMetadata.CollectionIndex);
            }
            if (loader.ShouldLoad(MetadataCollectionMetadata))
            {
                loader.LoadChildren((AbstractObject)this, MetadataCollectionMetadata.CollectionIndex);
            }
        }

        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);
            if (saver.ShouldSave((AbstractObject)this, JavaScriptCollectionMetadata))
            {
                // The JavaScript child is saved as a single child. The two sequences pass their
                // counts along.
                saver.SaveChild((AbstractObject)this, JavaScriptCollectionMetadata, (AbstractObject)this.JavaScript);
            }
            if (saver.ShouldSave((AbstractObject)this, ScriptDependenciesCollectionMetadata))
            {
                saver.SaveChildren<ScriptDependency>((AbstractObject)this, ScriptDependenciesCollectionMetadata, ScriptDependencies, ScriptDependencies.Count);
            }
            if (saver.ShouldSave((AbstractObject)this, MetadataCollectionMetadata))
            {
                saver.SaveChildren<AbstractMetadata>((AbstractObject)this, MetadataCollectionMetadata, this.Metadata, this.Metadata.Count);
            }
        }

        #endregion

        #region Merge

        internal override void MergeSequencesOrder()
        {
            base.MergeSequencesOrder();
            // Match pairs this script with the foreign one. The cast throws if the foreign object
            // is not a Script.
            Script foreign = (Script)Match.ForeignObject;
            // Reorders the dependency and metadata children to follow the foreign object. A
            // ChildMoved event is raised only when the order actually changed.
            if (!Match.SkipProperty(ScriptDependenciesCollectionMetadata.CollectionIndex)
                && ScriptDependencies != null
                && SSCollectionsExtensions.MergeOrderWith<ScriptDependency>(ScriptDependencies, foreign.ScriptDependencies))
            {
                OnCollectionUpdate(ScriptDependenciesCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
            }
            if (!Match.SkipProperty(MetadataCollectionMetadata.CollectionIndex)
                && this.Metadata != null
                && SSCollectionsExtensions.MergeOrderWith<AbstractMetadata>(this.Metadata, foreign.Metadata))
            {
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
            }
        }

        /// <summary>
        /// Events are raised only for properties that the merge actually set.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);
            if (wasSet(NamePropertyMetadata))
            {
                OnPropertyUpdate(NamePropertyMetadata);
            }
            if (wasSet(HasSyntaxErrorsPropertyMetadata))
            {
                OnPropertyUpdate(HasSyntaxErrorsPropertyMetadata);
            }
            if (wasSet(CreatedByPropertyMetadata))
            {
                OnPropertyUpdate(CreatedByPropertyMetadata);
            }
            if (wasSet(LastModifiedByPropertyMetadata))
            {
                OnPropertyUpdate(LastModifiedByPropertyMetadata);
            }
            if (wasSet(LastModifiedDatePropertyMetadata))
            {
                OnPropertyUpdate(LastModifiedDatePropertyMetadata);
            }
            if (wasSet(LastMergedByPropertyMetadata))
            {
                OnPropertyUpdate(LastMergedByPropertyMetadata);
            }
            if (wasSet(LastMergedDatePropertyMetadata))
            {
                OnPropertyUpdate(LastMergedDatePropertyMetadata);
            }
            if (wasSet(PublicPropertyMetadata))
            {
                OnPropertyUpdate(PublicPropertyMetadata);
            }
        }

        /// <summary>
        /// Each property is either applied from the foreign script or listed as skipped. The Merge
        /// reason bypasses name clash resolution.
        /// </summary>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            // The base merge runs first, then the eight properties in their usual order. Each
            // setter records nothing when the foreign value equals the local one after
            // normalising.
            base.MergeRegularProperties(skippedProperties);
            Script foreign = (Script)Match.ForeignObject;
            if (Match.SkipProperty(NamePropertyMetadata))
            {
                skippedProperties.Add(NamePropertyMetadata);
            }
            else
            {
                // The Merge reason skips NameClash, but the value is still normalised. The
                // before-change callback still runs unless the owning module suppresses it.
                SetName(foreign.Name, SetReason.Merge);
            }
            if (Match.SkipProperty(HasSyntaxErrorsPropertyMetadata))
            {
                skippedProperties.Add(HasSyntaxErrorsPropertyMetadata);
            }
            else
            {
                SetHasSyntaxErrors(foreign.HasSyntaxErrors, SetReason.Merge);
            }
            if (Match.SkipProperty(CreatedByPropertyMetadata))
            {
                skippedProperties.Add(CreatedByPropertyMetadata);
            }
            else
            {
                SetCreatedBy(foreign.CreatedBy, SetReason.Merge);
            }
            if (Match.SkipProperty(LastModifiedByPropertyMetadata))
            {
                skippedProperties.Add(LastModifiedByPropertyMetadata);
            }
            else
            {
                SetLastModifiedBy(foreign.LastModifiedBy, SetReason.Merge);
            }
            if (Match.SkipProperty(LastModifiedDatePropertyMetadata))
            {
                skippedProperties.Add(LastModifiedDatePropertyMetadata);
            }
            else
            {
                SetLastModifiedDate(foreign.LastModifiedDate, SetReason.Merge);
            }
            if (Match.SkipProperty(LastMergedByPropertyMetadata))
            {
                skippedProperties.Add(LastMergedByPropertyMetadata);
            }
            else
            {
                SetLastMergedBy(foreign.LastMergedBy, SetReason.Merge);
            }
            if (Match.SkipProperty(LastMergedDatePropertyMetadata))
            {
                skippedProperties.Add(LastMergedDatePropertyMetadata);
            }
            else
            {
                SetLastMergedDate(foreign.LastMergedDate, SetReason.Merge);
            }
            if (Match.SkipProperty(PublicPropertyMetadata))
            {
                skippedProperties.Add(PublicPropertyMetadata);
            }
            else
            {
                SetPublic(foreign.Public, SetReason.Merge);
            }
        }

        #endregion

        #region Scope

        /// <summary>
        /// Scripts are never excluded from scope, whatever the context or the property being
        /// edited.
        /// </summary>
        protected override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
        {
            return false;
        }

        /// <summary>
        /// Each request builds a new ScriptScopeEntry.
        /// </summary>
        public override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            return new ScriptScopeEntry(parent, context, this);
        }

        /// <summary>
        /// Top-level scope entries are cached in a ScriptScopeCache that has this script as its
        /// owner.
        /// </summary>
        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new ScriptScopeCache(this);
        }

        #endregion

        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            // Imported or merged scripts may arrive without a JavaScript child. One is created
            // under the same runtime-kind rule as OnAfterInit, but only if none exists yet. The
            // child is created before the base refresh runs.
            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
            {
                if (this.JavaScript == null && (JavaScriptRuntimeKinds & (long)OwnerESpace.RuntimeKind) != 0)
                {
                    new JavaScript(this);
                }
            }
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);
        }

        protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage)
        {
            base.InnerAddModelFeaturesUsages(addUsage);
            // Records use of the ElementsMetadata feature when any metadata child's kind has no
            // feature or a different one.
            if (this.Metadata.AsEnumerable().Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ElementsMetadata))
            {
                addUsage(ModelFeatures.ElementsMetadata, null);
            }
        }

        #region Dependencies

        /// <summary>
        /// Depth-first search for dependency chains that lead back to this script. A chain is
        /// recorded when a dependency is this instance, compared by reference; the result holds
        /// every such chain, including all repeats reached through different routes.
        /// </summary>
        private IEnumerable<IList<AbstractScript>> FindRecursiveScriptPaths(C5.HashedArrayList<AbstractScript> currentPath, IObjectWithScriptDependencies objectToSearch)
        {
            // The hashed array list keeps insertion order for the recorded chain and uses hashing
            // for the Contains test.
            var recursivePaths = new List<IList<AbstractScript>>();
            // Worked example: A requires B, B requires A and C, C requires B. From [A], B is new,
            // so the path becomes [A, B]. In B, A is this script, so [A, B, A] is recorded, and C
            // extends the path to [A, B, C]. In C, B is already on the path, so the search stops;
            // this keeps cycles that do not pass through A from looping.
            foreach (AbstractScript script in objectToSearch.ScriptDependencies.Select(d => d.Dependency))
            {
                // Stop and record the cycle when the path reaches this script again. The recorded
                // path starts and ends with this script, for example [A, B, C, A].
                if (ReferenceEquals(script, this))
                {
                    recursivePaths.Add(currentPath.Concat(new[] { script }).ToList());
                }
                else if (script != null && !currentPath.Contains(script))
                {
                    // Each branch gets its own clone of the path, so sibling branches never see
                    // each other's entries. The clone is then extended by one script.
                    var nextPath = (C5.HashedArrayList<AbstractScript>)currentPath.Clone();
                    nextPath.Add(script);
                    // The cast assumes every non-null dependency target implements
                    // IObjectWithScriptDependencies.
                    recursivePaths.AddRange(FindRecursiveScriptPaths(nextPath, (IObjectWithScriptDependencies)script));
                }
            }
            return recursivePaths;
        }

        /// <summary>
        /// Seeds the path with this script, so each returned path has this script at index 0 and
        /// the first hop at index 1.
        /// </summary>
        private IEnumerable<IList<AbstractScript>> FindRecursiveScriptPaths()
        {
            var path = new C5.HashedArrayList<AbstractScript>();
            path.Add(this);
            return FindRecursiveScriptPaths(path, this);
        }

        /// <summary>
        /// The cast is lazy and re-runs over the live sequence on each enumeration.
        /// </summary>
        protected override IEnumerable<AbstractScriptDependency> GetDependencies()
        {
            return ScriptDependencies.Cast<AbstractScriptDependency>();
        }

        protected override CollectionMetadata GetScriptDependenciesCollectionMetadata()
        {
            return ScriptDependenciesCollectionMetadata;
        }

        /// <summary>
        /// The ScriptDependency constructor attaches the new dependency to this script, so it is
        /// already a child when it is returned.
        /// </summary>
        public override AbstractScriptDependency AddNewDependency()
        {
            return new ScriptDependency(this);
        }

        #endregion
    }
}
