/*
 * Verifies web blocks against their public-visibility rules and works out which screen
 * destinations a block reaches, either through its own widgets or through block instances nested
 * inside it. It also declares a web external site node with a name, description, fixed URL, input
 * parameters and metadata. During verification, a public block in a mobile module that lacks the
 * needed model feature stores its destinations in WebBlocksWithLinks; every other outcome resets
 * that field to null. When a block's destinations change, the cached HasScreenDestination flag is
 * invalidated upward through the blocks whose widgets hold an instance of it, and their verify
 * caches are cleared. The external site's scalar setters normalize the value, skip unchanged
 * values, and record the change and raise a property update while holding the write lock; its
 * explicit interface members forward to those same setters.
 */
using BridaNia.Model.UI;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.CopyPaste;
using ServiceStudio.Framework.ModelFeatures.Extensions;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.Variables;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using System;
using System.Collections.Generic;
using System.Linq;
using static BridaNia.Model.Enumerations.CultureExtensions;
using IWebBlock = ServiceStudio.Model.Interfaces.IWebBlock;

namespace ServiceStudio.Model
{
    public static partial class NRNodes
    {
        public sealed partial class WebBlock : AbstractWebInteractiveContentNode, IClientWebBlock, IPlaceholdersProvider, IClientPlaceholdersProvider, ITopLevelReferenceableElement
        {
            /// <summary>
            /// Runs the base checks first, then the public-only checks, and ends with a loop check
            /// that applies to public and non-public blocks alike.
            /// </summary>
            protected override void InnerVerifyNode(Action<VerifyMessage> addMessage)
            {
                base.InnerVerifyNode(addMessage);

                // Every branch assigns WebBlocksWithLinks, so a list left from an earlier
                // verification cannot outlive a change of Public, module kind or destinations.
                if (Public)
                {
                    // Checks the input parameters of a public block against public records through
                    // the shared helper and reports on the Public property with the
                    // block-parameter message id.
                    VerifyUtils.VerifyAllTypesAreFromPublicRecords(
                        this,
                        InputParameters,
                        param => param.Type,
                        addMessage,
                        NRNodes.WebBlock.PublicPropertyDescriptor,
                        VerifyMessageId.InvalidPublic_WebBlockParameterNotPublic);

                    // Custom event parameters are checked one by one. Apply adds a separate
                    // message for each non-public record that NonPublicRecords yields for the
                    // parameter's type, so a type holding two non-public records gives two
                    // messages, each naming the block, parameter, event and record.
                    foreach (var customEvents in CustomEvents)
                    {
                        foreach (var parameter in customEvents.InputParameters)
                        {
                            VerifyUtils.NonPublicRecords(parameter.Type).Apply(
                                rec => addMessage(new VerifyMessage(
                                    this,
                                    PublicPropertyDescriptor,
                                    VerifyMessageId.InvalidPublic_WebBlockEventParameterNotPublic,
                                    DisplayName,
                                    parameter.DisplayName,
                                    customEvents.DisplayName,
                                    rec.DisplayNameWithKind()
                                )));
                        }
                    }

                    // The message is raised only when all three conditions hold: the cached
                    // HasScreenDestination is true, the module is a mobile one, and
                    // MobilePublicNRScreens cannot be used in it. A public block without
                    // destinations, or one in a module where the feature is usable, takes the else
                    // branch.
                    if (HasScreenDestination && OwnerESpace.IsMobileEspace && !ModelFeatures.ModelFeatures.CanBeUsedInServiceStudio(ModelFeatures.ModelFeatures.MobilePublicNRScreens, OwnerESpace))
                    {
                        // AllScreenDestinations returns a deferred LINQ query, so what is stored
                        // here is re-evaluated against the model each time WebBlocksWithLinks is
                        // enumerated, not a snapshot taken at verification time.
                        WebBlocksWithLinks = AllScreenDestinations();
                        addMessage(new VerifyMessage(this,
                               NRNodes.WebBlock.PublicPropertyDescriptor,
                               VerifyMessageId.InvalidPublicNRBlock,
                               DisplayName));
                    }
                    else
                    {
                        WebBlocksWithLinks = null;
                    }
                }
                else
                {
                    WebBlocksWithLinks = null;
                }

                // Fresh key and block sets are passed on every call, so state gathered by one
                // verification run does not carry into the next.
                VerifyUtils.CheckLoop(this, new HashSet<ObjectKey>(), new HashSet<IWebBlock>(), addMessage);
            }

            /// <summary>
            /// The widget-level block hook runs only after the base removal handling has finished.
            /// </summary>
            internal override void OnAfterRefererRemoved(IReferer referer)
            {
                base.OnAfterRefererRemoved(referer);
                WidgetExtensions.OnBlockRefererRemoved(this, referer);
            }

            /// <summary>
            /// True only when a JavaScript element is set on the block; it does not look at
            /// OnRenderJavascript or OnParametersChanged.
            /// </summary>
            public bool HasDesigntimeJavascript => this.JavaScript != null;

            // CalculateHasScreenDestination checks if this block has a ScreenDestination either in itself or in its blocks.
            public bool CalculateHasScreenDestination() => HasScreenDestinationsInSelf() || HasScreenDestinationsInBlocks();

            // HasScreenDestinationsInSelf checks if this block has a ScreenDestination in itself directly.
            // This is calculated from ScreenDestinationsInSelf which uses all the Screens in the ESpace
            //  to find all the destinations that are in the block.
            private bool HasScreenDestinationsInSelf() => ScreenDestinationsInSelf().Any();

            // HasScreenDestinationsInBlocks checks if this block has a ScreenDestination in any of its blocks.
            private bool HasScreenDestinationsInBlocks() => BlocksWithScreenDestinations().Any();

            // AllScreenDestinations combines the destinations inside the block with the destinations in other blocks.
            public IEnumerable<AbstractObject> AllScreenDestinations() => ScreenDestinationsInSelf().Concat(ScreenDestinationsInBlocks());

            // ScreenDestinationsInSelf finds the destinations in the block by searching all web screens (regular and reference)
            // and finding all screen destinations that belong to this block.
            private IEnumerable<AbstractObject> ScreenDestinationsInSelf() => OwnerESpace.GetAllChildrenOfType<WebScreen>().OfType<AbstractObject>().Concat(OwnerESpace.GetAllChildrenOfType<NewRuntime.ReferenceWebScreen>())
                .SelectMany(screen => screen.Referers)
                .Where(obj => obj.FindParent<WebBlock>() == this);

            // BlocksWithScreenDestinations finds the blocks that have a destination (HasScreenDestination is true).
            private IEnumerable<WebBlock> BlocksWithScreenDestinations() => AllWidgets.OfType<NRWebWidgets.WebBlockInstance>().
                Select(block => block.SourceWebBlock).OfType<WebBlock>().
                Where(block => block.HasScreenDestination);

            // ScreenDestinationsInBlocks gathers all the destinations of the blocks that have destinations, including the blocks within those blocks.
            private IEnumerable<AbstractObject> ScreenDestinationsInBlocks() => BlocksWithScreenDestinations().SelectMany(block => block.AllScreenDestinations());

            // RecursivelyInvalidateHasScreenDestination is used by some changes to invalidate the value of HasScreenDestination for all the relevant nodes.
            // All the blocks that use this block (transitively) will need to reevaluate their destinations.
            public void RecursivelyInvalidateHasScreenDestination()
            {
                // When the cached flag is already invalid, nothing is done and the walk stops
                // here. Invalidation runs before the referers are visited, so a block reached
                // again through another path or through a cycle of block instances returns at this
                // check once its flag reads invalid.
                if (HasScreenDestinationValueIsValid)
                {
                    InvalidateHasScreenDestination();

                    // Each instance of this block placed elsewhere is a referer; its enclosing
                    // block is the one whose destinations include this block's.
                    foreach (var refBlock in ReferersOfType<NRWebWidgets.WebBlockInstance>())
                    {
                        // Block instances placed anywhere inside a WebBlock are followed;
                        // instances that are not inside a WebBlock do not propagate the
                        // invalidation to a block.
                        if (refBlock.FindParent<WebBlock>() is WebBlock block)
                        {
                            // The recursion comes first so the whole chain above is invalidated;
                            // clearing each enclosing block's verify cache keeps it from reusing
                            // results, such as WebBlocksWithLinks, computed from the old
                            // HasScreenDestination value.
                            block.RecursivelyInvalidateHasScreenDestination();
                            block.RecursiveInvalidateVerifyCache();
                        }
                    }
                }
            }

            /// <summary>
            /// A block is offered in the toolbar only when it is user-visible and has an image;
            /// missing either one hides it.
            /// </summary>
            public override bool IsValidForToolbar()
            {
                return IsUserVisible && Image != null;
            }

            /// <summary>
            /// Adds the base usages, then a strong-dependency usage tied to the Public property
            /// when the helper decides one is needed.
            /// </summary>
            internal override void AddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, PropertyDescriptor> addUsage)
            {
                base.AddModelFeaturesUsages(addUsage);
                this.AddStrongDependencyUsageIfNeeded(NRNodes.WebBlock.PublicPropertyDescriptor, addUsage);
            }

            /// <summary>
            /// A property is read-only when the base rule says so, or when it is read-only under
            /// strong dependencies and the module is not a library. In a library module the second
            /// clause is always false, so only the base rule applies there.
            /// </summary>
            internal override bool PropertyIsReadOnly(PropertyDescriptor prop)
            {
                return base.PropertyIsReadOnly(prop) ||
                       (prop.IsReadOnlyInPropertiesWithStrongDependencies(this) && !OwnerESpace.IsLibraryEspace);
            }
            
            /// <summary>
            /// Returns the block's Metadata collection as is.
            /// </summary>
            private IEnumerable<AbstractMetadata> vsd()
            {
                return this.Metadata;
            }
            
            /// <summary>
            /// Returns the block's input parameters.
            /// </summary>
            private IEnumerable<SerializableInputParameter> vse()
            {
                return InputParameters;
            }
            
            /// <summary>
            /// Returns the block's local variables.
            /// </summary>
            private IEnumerable<LocalVariable> vsf()
            {
                return LocalVariables;
            }
            
            /// <summary>
            /// Returns the top-level Widgets collection; vsh below returns the same collection.
            /// </summary>
            private IEnumerable<NRWebWidgets.AbstractTopLevelWidget> vsg()
            {
                return Widgets;
            }
            
            private IEnumerable<NRWebWidgets.AbstractTopLevelWidget> vsh()
            {
                return Widgets;
            }
            
            /// <summary>
            /// Returns the ScriptDependencies collection itself, typed as ISSCollection.
            /// </summary>
            private ISSCollection<ScriptDependency> vsi()
            {
                return ScriptDependencies;
            }
            
            /// <summary>
            /// Creates a ScriptDependency owned by this block and points it at the given script.
            /// The cast requires the item to be an AbstractScript and throws InvalidCastException
            /// for any other IScriptSignature.
            /// </summary>
            private void vsj(global::BridaNia.Model.UI.IScriptSignature item)
            {
                var val = new ScriptDependency(this);
                val.Dependency = (AbstractScript)item;
            }
            
            /// <summary>
            /// Calls MustBeSet on the current JavaScript value before clearing the property to
            /// null.
            /// </summary>
            private void vsk()
            {
                JavaScript.MustBeSet();
                JavaScript = null;
            }
            
            /// <summary>
            /// Follows the same pattern as vsk for OnRenderJavascript: it calls MustBeSet on the
            /// current value, then clears it to null.
            /// </summary>
            private void vsl()
            {
                OnRenderJavascript.MustBeSet();
                OnRenderJavascript = null;
            }
            
            /// <summary>
            /// Follows the same pattern for OnParametersChanged.
            /// </summary>
            private void vsm()
            {
                OnParametersChanged.MustBeSet();
                OnParametersChanged = null;
            }
            
            /// <summary>
            /// True when the enclosing WebBlock found by FindParent is this block, the same test
            /// ScreenDestinationsInSelf applies to screen referers; objects that belong to a
            /// different block give false.
            /// </summary>
            private bool vsn(AbstractObject obj)
            {
                return obj.FindParent<WebBlock>() == this;
            }
        }
        
        public sealed partial class WebExternalSite : AbstractNode, BridaNia.Model.UI.Mobile.IExternalSite, IWebDestinationWithUrl
        {
            /// <summary>
            /// Backing field of Name; SetName writes it after normalization and, for property
            /// changes, after name-clash resolution.
            /// </summary>
            private string _name;
            /// <summary>
            /// Backing field of Description, written through SetDescription.
            /// </summary>
            private string _description;
            /// <summary>
            /// Backing field of FixedURL, written through SetFixedURL with new lines removed.
            /// </summary>
            private string _fixedURL;
            /// <summary>
            /// Has no initializer here, unlike _metadata below.
            /// </summary>
            private ISSSequence<ConstantDBInputParameter> _inputParameters;
            /// <summary>
            /// Starts as an empty sequence, so Metadata and the IFlowNode wrapper read a collection
            /// rather than null until it is replaced.
            /// </summary>
            private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
            /// <summary>
            /// Per-instance cache, filled on the first read of Properties and reused afterwards.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            /// <summary>
            /// Wraps Metadata in a SequenceOfModelObjects built from a getter lambda and an
            /// identity conversion. A new wrapper is created on each read, and the lambda reads
            /// this.Metadata when the wrapper calls it, so a replaced collection is still seen.
            /// </summary>
            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.IFlowNode.Metadata {
                get {
                    return new ServiceStudio.Model.API.SequenceOfModelObjects
                        <global::BridaNia.Model.IMetadata, AbstractMetadata>(() => this.Metadata, c => c);
                }
            }
            /// <summary>
            /// Never returns null: when TextResources or its Resources is null, an empty sequence
            /// is returned instead.
            /// </summary>
            System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.IFlowNode.TextResources {
                get {
                    return this.TextResources?.Resources ?? 
                        global::System.Linq.Enumerable.Empty<BridaNia.Model.ITextResource>();
                }
            }
            /// <summary>
            /// Delegates to ModelFactory.Create with this node as the first argument, a null second
            /// argument, the given name, and managedBy passed inside an object array.
            /// </summary>
            T BridaNia.Model.IFlowNode.CreateMetadata<T>(string name, string managedBy) {
                return ServiceStudio.Model.API.ModelFactory.Create
                    <T>(this, null, name, new object[] { managedBy });
            }
            /// <summary>
            /// Converts the API culture value to a CultureInfo with ToCultureInfo before passing it
            /// on with the id and value.
            /// </summary>
            void BridaNia.Model.IFlowNode.CreateOrUpdateTranslation(
                    global::BridaNia.Model.Enumerations.Culture culture,
                    string id, string value) {
                this.CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }
            /// <summary>
            /// Forwards to CreateOrUpdateTranslationBehavior with the same id and behavior.
            /// </summary>
            void BridaNia.Model.IFlowNode.SetTranslationBehavior(
                    string id,
                    global::BridaNia.Model.Enumerations.TranslationBehavior behavior) {
                this.CreateOrUpdateTranslationBehavior(id, behavior);
            }
            /// <summary>
            /// Goes through the public Description property, so API writes get the same
            /// normalization, change recording and notification as any other write.
            /// </summary>
            string BridaNia.Model.UI.Mobile.IExternalSite.Description {
                get {
                    return this.Description;
                }
                set {
                    this.Description = value;
                }
            }
            /// <summary>
            /// The getter reads Name; the setter calls SetName(value), which uses
            /// SetReason.PropertyChanged, so API writes also get name-clash resolution.
            /// </summary>
            string BridaNia.Model.UI.Mobile.IExternalSite.Name {
                get {
                    return this.Name;
                }
                set {
                    this.SetName(value);
                }
            }
            /// <summary>
            /// The API's URL is the FixedURL property; writes go through SetFixedURL and so lose
            /// any line breaks.
            /// </summary>
            string BridaNia.Model.UI.Mobile.IExternalSite.URL {
                get {
                    return this.FixedURL;
                }
                set {
                    this.FixedURL = value;
                }
            }
            /// <summary>
            /// Uses the same wrapping pattern as IFlowNode.Metadata, exposing the
            /// ConstantDBInputParameter collection as API input parameters.
            /// </summary>
            BridaNia.Model.ISequence<BridaNia.Model.IInputParameter> BridaNia.Model.UI.Mobile.IExternalSite.InputParameters {
                get {
                    return new ServiceStudio.Model.API.SequenceOfModelObjects
                        <global::BridaNia.Model.IInputParameter, ServiceStudio.Model.Variables.ConstantDBInputParameter>(
                        () => this.InputParameters, c => c);
                }
            }
            /// <summary>
            /// Builds a ConstantDBInputParameter with this site as the first argument, the API key
            /// converted by ToObjectKey, and the given name.
            /// </summary>
            BridaNia.Model.IInputParameter BridaNia.Model.UI.Mobile.IExternalSite.CreateInputParameter(string name, BridaNia.Model.IKey key) {
                return new ServiceStudio.Model.Variables.ConstantDBInputParameter(this, AbstractObject.ToObjectKey(key), name);
            }
            
            /// <summary>
            /// Returns the shared singleton kind instance for WebExternalSite; every site returns
            /// the same object.
            /// </summary>
            public sealed override AbstractNodeKind AbstractNodeKind
            {
                get
                {
                    return ServiceStudio.Model.AbstractNodeKind<WebExternalSite.Kind>.Instance;
                }
            }
            
            /// <summary>
            /// The value is normalized first, so comparison and name-clash resolution see the
            /// cleaned string. Only SetReason.PropertyChanged goes through NameClash; other reasons
            /// keep the normalized value as given.
            /// </summary>
            private void SetName(string value, SetReason reason)
            {
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (reason == SetReason.PropertyChanged)
                {
                    value = AbstractObject.NameClash(this, value);
                }
                // A value equal to the current name after normalization, and after clash
                // resolution when it applies, leaves the node untouched: there is no lock, no
                // callback, no change record and no notification.
                if ((_name != value))
                {
                    // The lock is released in finally, so an exception from the callback, the
                    // change record or the notification still releases it.
                    this.EnterWriteLock();
                    try
                    {
                        if ((OwnerESpace.SkipOnBeforeNameChange == false))
                        {
                            // Called before _name changes, so Name still yields the old name and
                            // the callback receives the old and new names side by side. It is
                            // skipped when the owning module sets SkipOnBeforeNameChange.
                            this.CallOnBeforeNameChange(Name, value, reason);
                        }
                        // Runs ahead of the assignment, while the getter still yields the old
                        // value; every setter in this class keeps the same order.
                        Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                        _name = value;
                        // The property update is raised only after the field holds the new value.
                        this.OnPropertyUpdate(NamePropertyMetadata);
                    }
                    finally
                    {
                        this.ExitWriteLock();
                    }
                }
            }
            
            /// <summary>
            /// Follows the same sequence as SetName, but without name-clash resolution and without
            /// the before-name-change callback. New lines are normalized rather than removed, so a
            /// description can span several lines.
            /// </summary>
            private void SetDescription(string value, SetReason reason)
            {
                value = StringUtils.FixEmptyStringAndNormalizeNewLines(value);
                if ((_description != value))
                {
                    this.EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _descriptionGetter, _descriptionSetter, DescriptionPropertyDescriptor.PropertyCSharpType);
                        _description = value;
                        this.OnPropertyUpdate(DescriptionPropertyMetadata);
                    }
                    finally
                    {
                        this.ExitWriteLock();
                    }
                }
            }
            
            /// <summary>
            /// Follows the same sequence as SetDescription, but new lines are removed, so the
            /// stored URL never contains line breaks.
            /// </summary>
            private void SetFixedURL(string value, SetReason reason)
            {
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if ((_fixedURL != value))
                {
                    this.EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _fixedURLGetter, _fixedURLSetter, FixedURLPropertyDescriptor.PropertyCSharpType);
                        _fixedURL = value;
                        this.OnPropertyUpdate(FixedURLPropertyMetadata);
                    }
                    finally
                    {
                        this.ExitWriteLock();
                    }
                }
            }
            
            /// <summary>
            /// The  Name.
            /// </summary>
            public sealed override string Name
            {
                get
                {
                    return _name;
                }
            }
            
            /// <summary>
            /// Public entry point for renaming; it always passes SetReason.PropertyChanged, so
            /// callers get name-clash resolution.
            /// </summary>
            public void SetName(string value)
            {
                this.SetName(value, SetReason.PropertyChanged);
            }
            
            /// <summary>
            /// The  Description.
            /// </summary>
            public string Description
            {
                get
                {
                    return _description;
                }
                set
                {
                    this.SetDescription(value, SetReason.PropertyChanged);
                }
            }
            
            /// <summary>
            /// The  FixedURL.
            /// </summary>
            public string FixedURL
            {
                get
                {
                    return _fixedURL;
                }
                set
                {
                    this.SetFixedURL(value, SetReason.PropertyChanged);
                }
            }
            
            /// <summary>
            /// Double dispatch: the call binds to the Visit overload for WebExternalSite.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode()]
            public sealed override void Accept(global::ServiceStudio.Model.Visitor visitor)
            {
                visitor.Visit(this);
            }

            /// <summary>
            /// Passes on whatever VisitorResult the visitor's OnEnter overload for this type
            /// returns.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode()]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            /// <summary>
            /// Pairs with CallOnEnterOfVisitor by calling the OnExit overload for this type.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode()]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }

            public override System.Collections.Generic.IEnumerable<PropertyDescriptor> Properties
            {
                get
                {
                    // Built once per instance: base properties first, then Name, Description and
                    // FixedURL in that order. The result is copied into an array so later reads do
                    // not rerun the concatenation.
                    if ((this.properties == null))
                    {
                        this.properties = global::System.Linq.Enumerable.ToArray(global::BridaNia.RuntimeCommon.CollectionsExtensions.Concat(base.Properties, new PropertyDescriptor[] {
                                        NamePropertyDescriptor,
                                        DescriptionPropertyDescriptor,
                                        FixedURLPropertyDescriptor}));
                    }
                    return this.properties;
                }
            }

            /// <summary>
            /// Gets a property descriptor by name.
            /// </summary>
            /// <param name="name">Name of the property descriptor.</param>
            public override PropertyDescriptor GetPropertyByName(string name)
            {
                // This type's own descriptors are checked first, using ordinal, case-sensitive
                // string equality; any other name falls through to the base lookup.
                if ((name == NamePropertyDescriptor.Name))
                {
                    return NamePropertyDescriptor;
                }
                if ((name == DescriptionPropertyDescriptor.Name))
                {
                    return DescriptionPropertyDescriptor;
                }
                if ((name == FixedURLPropertyDescriptor.Name))
                {
                    return FixedURLPropertyDescriptor;
                }
                return base.GetPropertyByName(name);
            }

            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                // Adds one rule to the base validation: Description is checked against a maximum
                // length of 2000.
                base.ValidateProperties(addMessage);
                DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);
            }

            /// <summary>
            /// Returns the collections of this object which can have children of a specific type.
            /// </summary>
            /// <typeparam name="Type">Type of children to search for.</typeparam>
            [System.Diagnostics.DebuggerNonUserCode()]
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // Each branch compares the type argument for exact equality, so a subtype or
                // implementing type of a listed type matches no branch. The first match yields its
                // collections and stops. Most types yield only InputParameters,
                // IIntermediateObject yields Metadata, Links and InputParameters, and
                // IObjectWithMetadata yields Links and InputParameters.
                if ((typeof(Type) == typeof(AbstractVariable)))
                {
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter)))
                {
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter)))
                {
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)))
                {
                    yield return MetadataCollectionMetadata;
                    yield return LinksCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking)))
                {
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue)))
                {
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)))
                {
                    yield return LinksCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)))
                {
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty)))
                {
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)))
                {
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter)))
                {
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)))
                {
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot)))
                {
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable)))
                {
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(Variables.AbstractInputParameter)))
                {
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }
                // Reached only for a type that matches no branch, in which case nothing is
                // yielded. Because this is an iterator, the whole body, this check included, runs
                // only when the result is enumerated.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
            
            /// <summary>
            /// Returns the collections of this object which can have children of a specific type directly.
            /// </summary>
            /// <typeparam name="Type">Type of children to search for.</typeparam>
            [System.Diagnostics.DebuggerNonUserCode()]
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                // Has the same branches as GetCollectionsThatMayHaveChildrenOfType except for
                // IIntermediateObject, which yields only Metadata here, while the other method
                // also lists Links and InputParameters.
                if ((typeof(Type) == typeof(AbstractVariable)))
                {
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter)))
                {
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter)))
                {
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)))
                {
                    yield return MetadataCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking)))
                {
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue)))
                {
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)))
                {
                    yield return LinksCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)))
                {
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty)))
                {
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)))
                {
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter)))
                {
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)))
                {
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot)))
                {
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable)))
                {
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(Variables.AbstractInputParameter)))
                {
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }
                // As above, an unmatched type yields an empty sequence after this check, which
                // runs only on enumeration.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
            
            /// <summary>
            /// The collection containing the input parameters.
            /// </summary>
            public ISSSequence<Variables.ConstantDBInputParameter> InputParameters
            {
                get
                {
                    return _inputParameters;
                }
                private set
                {
                    // Assigning the same reference does nothing; otherwise the change is recorded
                    // before the field is overwritten. Unlike the scalar setters, this takes no
                    // write lock and raises no property update.
                    if ((_inputParameters != value))
                    {
                        Operations.CreateChangeField(this, _inputParametersGetter, _inputParametersSetter);
                        _inputParameters = value;
                    }
                }
            }
            
            /// <summary>
            /// The collection containing the metadata.
            /// </summary>
            public ISSSequence<AbstractMetadata> Metadata
            {
                get
                {
                    return _metadata;
                }
                private set
                {
                    // Same rule as InputParameters: a change is recorded only when a different
                    // sequence is assigned.
                    if ((_metadata != value))
                    {
                        Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
                        _metadata = value;
                    }
                }
            }
            
        }
    }
}
