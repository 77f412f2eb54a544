/*
 * Models two kinds of action flow: WebScreenAction, a screen or block action with URL-serializable
 * inputs, generic outputs and a cached IsCalledByAjax flag, and AbstractServiceAPIMethod, a
 * standalone method with image, folder and serializable parameter collections. WebScreenAction
 * constructors set both parameter sequences to empty before anything reads them, and the public
 * ones then run OnAfterInit under the write lock, which marks the cached flag invalid. The flag
 * travels with a validity bit: undo streams carry both, XML carries either the value or a
 * WasSkipped marker, and RefreshCacheProperties recomputes the value when the bit is false.
 * AbstractServiceAPIMethod records each image, folder or sequence change through
 * Operations.CreateChangeField before assigning it, and merges parameter order from a matched
 * foreign object.
 */
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using BridaNia.MetaModel;
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        #region Class Common
        /// <summary>
        /// A Web (Screen or Block) Action.
        /// </summary>
        public sealed partial class WebScreenAction :
            AbstractScreenActionFlow,
            BridaNia.Model.UI.Web.IScreenAction,
            // Interfaces
            IObjectWithCustomCreateForProperty,
            IExecutableWebDestinationWithNoOutputs, IInputOrReferenceParametersProvider<IInputParameter>
        {
            /// <summary>
            /// Tells whether _isCalledByAjax holds a current value; false means the next
            /// RefreshCacheProperties recomputes it through CalculateIsCalledByAjax.
            /// </summary>
            private bool _isCalledByAjaxValueIsValid;
            /// <summary>
            /// These three static lists are shared by every WebScreenAction and are built lazily,
            /// on the first read of SpecificPropertyCollection or PropertyCollection.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            /// <summary>
            /// The explicit cast is checked at run time, so a node that does not implement
            /// IParent&lt;WebScreenAction&gt; throws InvalidCastException before the chained
            /// constructor runs.
            /// </summary>
            public WebScreenAction(Nodes.AbstractWebInteractiveContentNode parent, string name)
                : this((IParent<WebScreenAction>)parent, name)
            {
                // Empty for now
            }

            #region Event Handlers
            /// <summary>
            /// Called after an object is initialized by schema (name and key have been set already)
            /// This method is called by reflection and shouldn't be renamed.
            /// </summary>
            public override void OnAfterInit()
            {
                // Base initialization runs first, so the invalidation below also reaches any cache
                // properties the base class invalidates.
                base.OnAfterInit();
                // A new object's validity field already holds the default false, so the setter
                // only notifies OwnerESpace and records no change field, because the value does
                // not differ.
                this.InvalidateAllCacheProperties();
            }
            #endregion
            #region Constructors & Serialization
            /// <summary>
            /// parent.AsAbstractObject is evaluated in the base call, so a null parent throws
            /// before the body runs.
            /// </summary>
            public WebScreenAction(IParent<WebScreenAction> parent, string name) : base(parent.AsAbstractObject, name)
            {
                // Both sequences are set before OnAfterInit, so code that runs during
                // initialization sees empty sequences rather than null.
                this._inputParameters = Collections.EmptySequence<Variables.URLSerializableInputParameter>();
                this._outputParameters = Collections.EmptySequence<Variables.GenericOutputParameter>();
                // OnAfterInit may record change fields and raise notifications, so it runs under
                // the write lock; the finally block releases the lock even when it throws.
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
            /// Same as the parent-and-name constructor, with the key given by the caller (the model API).
            /// </summary>
            internal WebScreenAction(IParent<WebScreenAction> parent, BridaNia.ObjectKeys.ObjectKey key, string name) : base(parent.AsAbstractObject, key, name)
            {
                // Same order as the parent-and-name constructor: sequences first, then OnAfterInit
                // under the write lock.
                this._inputParameters = Collections.EmptySequence<Variables.URLSerializableInputParameter>();
                this._outputParameters = Collections.EmptySequence<Variables.GenericOutputParameter>();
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
            /// Builds an WebScreenAction with collections initialized
            /// </summary>
            private WebScreenAction(BridaNia.ObjectKeys.ObjectKey key)
                : base(key)
            {
                // Unlike the other constructors, this one does not call OnAfterInit, so no cache
                // invalidation is sent and the validity field keeps its default false.
                this._inputParameters = Collections.EmptySequence<Variables.URLSerializableInputParameter>();
                this._outputParameters = Collections.EmptySequence<Variables.GenericOutputParameter>();
            }

            /// <summary>
            /// Builds an Action from a undo stream
            /// </summary>
            public WebScreenAction(IUndoDeserializer reader)
                : base(reader)
            {
                // The sequences start empty here and are overwritten by the reads below.
                this._inputParameters = Collections.EmptySequence<Variables.URLSerializableInputParameter>();
                this._outputParameters = Collections.EmptySequence<Variables.GenericOutputParameter>();

                // The four reads are unconditional and in this fixed order, so they line up with a
                // stream that Serialize wrote with ForUndo true and all three ShouldSerialize
                // checks passing.
                reader.Read(out this._isCalledByAjax);
                reader.Read(out this._isCalledByAjaxValueIsValid);

                reader.Read(out this._inputParameters);
                // A stream that holds null for a sequence gives an empty sequence again, so later
                // Count and enumeration never see null.
                if (this._inputParameters == null)
                {
                    this._inputParameters = Collections.EmptySequence<Variables.URLSerializableInputParameter>();
                }

                // Same null fallback for outputs; the output read must follow the input read to
                // match Serialize.
                reader.Read(out this._outputParameters);
                if (this._outputParameters == null)
                {
                    this._outputParameters = Collections.EmptySequence<Variables.GenericOutputParameter>();
                }
            }

            /// <summary>
            /// Serializes an WebScreenAction to a undo stream
            /// </summary>
            /// <param name="writer">Stream where the WebScreenAction will be saved to</param>
            public override void Serialize(IBinarySerializer writer)
            {
                // Base fields are written first, so a reader has to consume them before this
                // class's fields.
                base.Serialize(writer);

                // The flag and its validity bit are skipped together; the validity bit is written
                // only when ForUndo is set, so other streams carry the value alone.
                if (writer.ShouldSerialize(IsCalledByAjaxPropertyMetadata))
                {
                    writer.Write(this._isCalledByAjax);
                    if (writer.ForUndo)
                    {
                        writer.Write(this._isCalledByAjaxValueIsValid);
                    }
                }
                if (writer.ShouldSerialize(InputParametersCollectionMetadata))
                {
                    writer.Write(this.InputParameters);
                }
                if (writer.ShouldSerialize(OutputParametersCollectionMetadata))
                {
                    writer.Write(this.OutputParameters);
                }
            }

            /// <summary>
            /// Loads the Properties of WebScreenAction
            /// </summary>
            /// <param name="loader">Deserializer</param>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);

                // Only set, don't change stuff after this:
                this._isCalledByAjax = loader.GetBoolean(IsCalledByAjaxPropertyMetadata);

                // The stored attribute is inverted: IsCalledByAjaxWasSkipped read as true means
                // the file did not store the value, so it is marked invalid and recomputed on the
                // next refresh.
                this._isCalledByAjaxValueIsValid = !loader.GetBoolean(IsCalledByAjaxWasSkippedPropertyMetadata);
            }

            /// <summary>
            /// Saves the properties of this WebScreenAction
            /// </summary>
            /// <param name="saver">Serializer</param>
            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);

                // When the value is not saved, the else branch writes the WasSkipped marker, which
                // LoadPropertyAttributes turns back into an invalid cache state.
                if (saver.ShouldSave(this, IsCalledByAjaxPropertyMetadata))
                {
                    saver.AddAttribute(IsCalledByAjaxPropertyMetadata, this._isCalledByAjax);
                }
                else
                {
                    saver.AddAttribute(IsCalledByAjaxWasSkippedPropertyMetadata, true);
                }
            }

            /// <summary>
            /// Loads the childrens of the InterfaceAction
            /// </summary>
            /// <param name="loader">Deserializer</param>
            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
                // Base children load first, then inputs, then outputs, each gated by ShouldLoad
                // and placed by collection index.
                base.InnerLoadChildren(loader);
                if (loader.ShouldLoad(InputParametersCollectionMetadata))
                {
                    loader.LoadChildren(this, InputParametersCollectionMetadata.CollectionIndex);
                }
                if (loader.ShouldLoad(OutputParametersCollectionMetadata))
                {
                    loader.LoadChildren(this, OutputParametersCollectionMetadata.CollectionIndex);
                }
            }

            /// <summary>
            /// Save the children of the InterfaceAction
            /// </summary>
            /// <param name="saver">Serializer</param>
            public override void SaveChildren(IXmlSerializer saver)
            {
                // Save order mirrors InnerLoadChildren: base children, then inputs, then outputs,
                // each gated by ShouldSave.
                base.SaveChildren(saver); // this will save the equivalent AbstractServiceFlowType
                if (saver.ShouldSave(this, InputParametersCollectionMetadata))
                    saver.SaveChildren(this, InputParametersCollectionMetadata, this.InputParameters, this.InputParameters.Count);
                if (saver.ShouldSave(this, OutputParametersCollectionMetadata))
                    saver.SaveChildren(this, OutputParametersCollectionMetadata, this.OutputParameters, this.OutputParameters.Count);
            }
            #endregion

            #region IAction Members
            /// <summary>
            /// Cast is lazy, so an element that is not an IInputParameter throws
            /// InvalidCastException only when enumerated.
            /// </summary>
            IEnumerable<IInputParameter> IArgumentParametersProvider<IInputParameter>.Parameters =>
                this.InputParameters.Cast<IInputParameter>();
            /// <summary>
            /// True only when the object is not read-only and its kind allows importing a
            /// URL-serializable input parameter; the lambda answers every tag name with null
            /// additional data.
            /// </summary>
            bool IInputOrReferenceParametersProvider<IInputParameter>.MayAddNewParameter =>
                IsReadOnly == false && this.AbstractObjectKind.AllowImportOf(
                    this,
                    Variables.AbstractURLSerializableInputParameterKind<Variables.URLSerializableInputParameter.Kind>.Instance,
                    (tagName) => null);
            AbstractObjectKind IInputOrReferenceParametersProvider<IInputParameter>.ParametersKind =>
                Variables.AbstractURLSerializableInputParameterKind<Variables.URLSerializableInputParameter.Kind>.Instance;
            /// <summary>
            /// When MayAddNewParameter is false this throws InvalidOperationException; otherwise a
            /// new parameter is created with this action as parent, and a type that is not an
            /// AbstractURLSerializableType becomes a null Type through the as cast, with no
            /// exception.
            /// </summary>
            IInputParameter IInputOrReferenceParametersProvider<IInputParameter>.AddNewParameter(string name, AbstractType type) =>
                !((IInputOrReferenceParametersProvider<IInputParameter>)this).MayAddNewParameter
                    ? throw new System.InvalidOperationException("Cannot add parameters because the object is readonly")
                    : new Variables.URLSerializableInputParameter(this, name) { Type = type as AbstractURLSerializableType };
            #endregion

            #region IParametersProviders and IDestinations Members
            protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
            {
                base.InnerOnAfterCollectionUpdate(collection, reason);
                // Only a reorder inside the input collection triggers this; additions, removals
                // and output changes fall through after the base handling.
                if (reason == UpdateReason.ChildMoved && collection == InputParametersCollectionMetadata)
                {
                    // Every parsed expression that refers to this action is rebound with a null
                    // argument after the input order changes.
                    ReferersOfType<Expressions.ParsedExpression>()
                        .Apply(expr => expr.Rebind(null));
                }
            }
            #endregion
            #region Properties

            #region Merge
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                // The base raises its own events first; IsCalledByAjax gets an update event only
                // when the merge actually set it.
                base.CallEventsForMergedProperties(wasSet);

                // Merge change IsCalledByAjax?
                if (wasSet(IsCalledByAjaxPropertyMetadata)) OnPropertyUpdate(IsCalledByAjaxPropertyMetadata);
            }

            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);
                // The foreign object of the match is cast directly, so it must be a
                // WebScreenAction or an InvalidCastException is thrown.
                WebScreenAction mg = (WebScreenAction)Match.ForeignObject;

                //Update IsCalledByAJax property.
                if (Match.SkipProperty(IsCalledByAjaxPropertyMetadata))
                {
                    skippedProperties.Add(IsCalledByAjaxPropertyMetadata);
                }
                else
                {
                    SetIsCalledByAjax(mg.IsCalledByAjax, SetReason.Merge);
                }
            }
            #endregion
            #region Scope
            /// <summary>
            /// Scope lookups for this action use a WebScreenActionScopeEntry built over the given
            /// parent and context.
            /// </summary>
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) =>
                new WebScreenActionScopeEntry(parent, context, this);

            /// <summary>
            /// The top-level scope cache for this action is a WebScreenActionScopeCache bound to
            /// this instance.
            /// </summary>
            protected override ScopeCache CreateTopLevelScopeEntriesCache() =>
                new WebScreenActionScopeCache(this);
            #endregion
            #region Cache Properties
            bool IsCalledByAjaxValueIsValid
            {
                get => this._isCalledByAjaxValueIsValid;
                set
                {
                    // Every assignment of false notifies OwnerESpace, even when the bit is already
                    // false, so repeated invalidations notify each time.
                    if (value == false)
                    {
                        this.OwnerESpace.OnCachePropertyInvalidation(this);
                    }

                    // The change field is recorded only on a real change and before the
                    // assignment, so it captures the old value; for example, true to false records
                    // one change, while false to false records none.
                    if (value != this._isCalledByAjaxValueIsValid)
                    {
                        Operations.CreateChangeField(
                            this, _isCalledByAjaxValueIsValidGetter, _isCalledByAjaxValueIsValidSetter, typeof(bool));
                        this._isCalledByAjaxValueIsValid = value;
                    }
                }
            }

            /// <summary>
            /// Invalidation only clears the validity bit; the value itself stays until
            /// RefreshCacheProperties recomputes it.
            /// </summary>
            internal void InvalidateIsCalledByAjax()
            {
                this.IsCalledByAjaxValueIsValid = false;
            }

            internal override void InvalidateAllCacheProperties()
            {
                // Base caches are invalidated before this class's own flag.
                base.InvalidateAllCacheProperties();
                this.InvalidateIsCalledByAjax();
            }

            /// <summary>
            /// True when the base reports any invalid cache or when this class's flag is invalid.
            /// </summary>
            internal override bool HasInvalidCacheProperties =>
                base.HasInvalidCacheProperties
                    || IsCalledByAjaxValueIsValid == false;

            internal override void RefreshCacheProperties()
            {
                base.RefreshCacheProperties();
                // The value is recomputed only while the bit is false, so repeated refreshes do no
                // extra work; the bit is set to true before CalculateIsCalledByAjax runs.
                if (this.IsCalledByAjaxValueIsValid == false)
                {
                    this.IsCalledByAjaxValueIsValid = true;
                    this.IsCalledByAjax = CalculateIsCalledByAjax();
                }
            }
            #endregion
            #region Import
            internal override void OnAfterLoad()
            {
                base.OnAfterLoad();
                // We are valid by default, we only check which one are invalid
                this._isCalledByAjaxValueIsValid = true;
            }

            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                // Imported and merged objects get all cache properties invalidated before the base
                // refresh runs; other refresh reasons keep their cached state.
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    InvalidateAllCacheProperties();
                }

                base.InnerRefreshState(reason, wasSet, additionalDataGetter);
            }
            #endregion
            #region PropertyDescriptors

            #region IsCalledByAjax

            /// <summary>
            /// Identifies IsCalledByAjax to ShouldSerialize, ShouldSave, the loader, the merge skip
            /// check and the property update events.
            /// </summary>
            public static readonly PropertyMetadata IsCalledByAjaxPropertyMetadata = new PropertyMetadata(
                "IsCalledByAjax", "", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null
            );

            /// <summary>
            /// Ties the InputParameters collection index to the URL-serializable input parameter
            /// kind; it is used for loading, saving and the reorder check in
            /// InnerOnAfterCollectionUpdate.
            /// </summary>
            public static readonly CollectionMetadata InputParametersCollectionMetadata = new CollectionMetadata(
                BridaNia.Model.Implementation.CollectionIndex.InputParameters,
                "InputParameters",
                false, false, true, false, true, true, false, null, "All", false,
                typeof(Variables.URLSerializableInputParameter.Kind),
                false, false, false, true, false, true, false, false, false, false
            );

            /// <summary>
            /// Same shape as the input metadata, for the OutputParameters index and the generic
            /// output parameter kind.
            /// </summary>
            public static readonly CollectionMetadata OutputParametersCollectionMetadata = new CollectionMetadata(
                BridaNia.Model.Implementation.CollectionIndex.OutputParameters,
                "OutputParameters",
                false, false, true, false, true, true, false, null, "All", false,
                typeof(Variables.GenericOutputParameter.Kind),
                false, false, false, true, false, true, false, false, false, false
            );

            /// <summary>
            /// Static accessor pairs let one delegate serve every instance when
            /// Operations.CreateChangeField is given a getter and setter for a field.
            /// </summary>
            static readonly Func<WebScreenAction, bool> _isCalledByAjaxValueIsValidGetter = (obj) => obj._isCalledByAjaxValueIsValid;
            static readonly Action<WebScreenAction, bool> _isCalledByAjaxValueIsValidSetter = (obj, val) => obj._isCalledByAjaxValueIsValid = val;

            static readonly Func<WebScreenAction, bool> _isCalledByAjaxGetter = (obj) => obj._isCalledByAjax;
            static readonly Action<WebScreenAction, bool> _isCalledByAjaxSetter = (obj, val) => obj._isCalledByAjax = val;

            /// <summary>
            /// Written in place of IsCalledByAjax when that value is not saved, and read back to
            /// set the validity bit.
            /// </summary>
            public static readonly PropertyMetadata IsCalledByAjaxWasSkippedPropertyMetadata = new PropertyMetadata(
                "IsCalledByAjaxWasSkipped", null, false, string.Empty, false, false, false, false, true, false, true, false, true, true, false, true, false, true, null
            );

            static readonly Func<WebScreenAction, ISSSequence<Variables.URLSerializableInputParameter>> _inputParametersGetter = (obj) => obj._inputParameters;
            static readonly Action<WebScreenAction, ISSSequence<Variables.URLSerializableInputParameter>> _inputParametersSetter = (obj, val) => obj._inputParameters = val;

            static readonly Func<WebScreenAction, ISSSequence<Variables.GenericOutputParameter>> _outputParametersGetter = (obj) => obj._outputParameters;
            static readonly Action<WebScreenAction, ISSSequence<Variables.GenericOutputParameter>> _outputParametersSetter = (obj, val) => obj._outputParameters = val;

            /// <summary>
            /// Obtains the descriptor of the isCalledByAjax property (SD_WebScreenAction_0_IsCalledByAjax).
            /// </summary>
            public static readonly BooleanPropertyDescriptor<WebScreenAction> IsCalledByAjaxPropertyDescriptor =
                new BooleanPropertyDescriptor<WebScreenAction>
                (
                    new PropertyDescriptorInfo
                    (
                        BridaNia.MetaModel.Enumerations.PropertyType.IsCalledByAjax,
                        "IsCalledByAjax",
                        "Is Called By Ajax",
                        null,
                        null,
                        true, false, true, false, false, false, false,
                        obj => false,
                        null
                    ),
                    o => IsCalledByAjaxPropertyMetadata,
                    (abstractObject) => ((Flows.WebScreenAction)abstractObject).IsCalledByAjax,
                    null
                );


            #endregion

            #endregion

            #endregion

            #region Specific Properties
            /// <summary>
            /// Includes those properties not defined by diagram designer that are specific to the kind of object of this type.
            /// </summary>
            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    // Built once on first read, then returned to every instance; this check runs
                    // outside the lock used by PropertyCollection.
                    if (specificProperties == null)
                    {
                        specificProperties = new List<IPropertyDescriptor>(){
                            IsCalledByAjaxPropertyDescriptor,
                            new ChildrenWrapperPropertyDescriptor(InputParametersCollectionMetadata.CollectionIndex, InputParametersCollectionMetadata.Name),
                            new ChildrenWrapperPropertyDescriptor(OutputParametersCollectionMetadata.CollectionIndex, OutputParametersCollectionMetadata.Name)
                        };
                    }
                    return specificProperties;
                }
            }

            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // The lock on the type object keeps the two shared lists from being built
                    // twice by concurrent readers; the returned list is shared, so callers must
                    // not modify it.
                    lock (typeof(WebScreenAction))
                    {
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new List<IPropertyDescriptor> {
                                NamePropertyDescriptor,
                                DescriptionPropertyDescriptor,
                            };
                        }
                        if (propertyCollection == null)
                        {
                            // The combined list holds Name and Description first, then the
                            // specific descriptors, and is reordered once by
                            // CustomizePropertiesOrder.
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
            #region Verify

            protected override void InvalidateDependentsOnCompilationInterfaceHashInvalidated()
            {
                base.InvalidateDependentsOnCompilationInterfaceHashInvalidated();

                // Only custom event handlers whose Handler is this action have their self-verify
                // cache invalidated; other referers are untouched.
                this.ReferersOfType<CustomEventHandler>()
                    .Where(e => e.Handler == this)
                    .Apply(o => o.InvalidateSelfVerifyCache());
            }
            protected override void InvalidateDependentsOnRefererAddedOrRemoved()
            {
                base.InvalidateDependentsOnRefererAddedOrRemoved();
                // Adding or removing any referer invalidates this action's own verification
                // result.
                this.InvalidateSelfVerifyCache();
            }
            #endregion 
        }
        #endregion

        #region Class Action
        public abstract partial class AbstractServiceAPIMethod :
            AbstractStandaloneActionFlow,
            ServiceStudio.Model.Interfaces.IServiceAPIMethod,
            ServiceStudio.Model.Interfaces.IAction,
            ServiceStudio.Model.Interfaces.IObjectWithCustomizableIcon,
            ServiceStudio.Model.Interfaces.IObjectWithCustomLocalsScopeFolder,
            ServiceStudio.Model.Interfaces.IReferedInScope
        {
        /// <summary>
        /// Each concrete subclass supplies its kind; AbstractStandaloneActionFlowKind returns this
        /// same value.
        /// </summary>
        public abstract global::ServiceStudio.Model.Flows.AbstractServiceAPIMethodKind AbstractServiceAPIMethodKind { get; }
            /// <summary>
            /// Per-instance cache of the descriptor array, built on the first read of Properties.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            #region Stub
            internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                // Forwards unchanged to the base refresh.
                base.RefreshState(reason, wasSet, additionalDataGetter);
            }
            #endregion
            #region IAction Members
            /// <summary>
            /// Cast adapts the typed sequences to the IAction element types lazily, at enumeration
            /// time.
            /// </summary>
            IEnumerable<Variables.AbstractInputParameter> IAction.InputParameters => this.InputParameters.Cast<Variables.AbstractInputParameter>();
            IEnumerable<Variables.AbstractOutputParameter> IAction.OutputParameters => this.OutputParameters.Cast<Variables.AbstractOutputParameter>();
            #endregion

            #region Scope

            public void InvalidateTopLevelScopeEntriesCachesOfPossibleReferers()
            {
                // Invalidates every top-level scope cache in the owning eSpace, whether or not it
                // actually refers to this method.
                this.OwnerESpace.InvalidateTopLevelScopeEntriesCaches();
            }

            /// <summary>
            /// IsFunction is the constant false, so the first operand is always true and the method
            /// is always excluded from scope, without the context test being evaluated.
            /// </summary>
            public override bool ExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition) =>
                this.IsFunction == false ||
                context != null && ModelExtensions.IsInsideScreenOrClientSideContext(context);
            #endregion Merge
            #region Member Names
            #region IsFunction
            /// <summary>
            /// Gets whether this method is a function.
            /// </summary>
            public bool IsFunction => false;

            #endregion Function
            #endregion Member Names
            #region Properties
            /// <summary>
            /// The effective icon is kept in the icon field passed by reference;
            /// InnerOnPropertyUpdate resets that field when the image changes.
            /// </summary>
            public override ServiceStudio.Model.Icon Icon =>
                this.GetEffectiveIcon(base.Icon, ref this.icon);

            protected override void InnerOnPropertyUpdate(PropertyMetadata metadata)
            {
                base.InnerOnPropertyUpdate(metadata);
                // Resetting icon to Empty after an Image update makes the next Icon read derive a
                // new icon from the new image.
                if (metadata == ImagePropertyMetadata)
                {
                    this.icon = ServiceStudio.Model.Icon.Empty;
                }
            }

            /// <summary>
            /// Constant: every service API method reports itself as asynchronous.
            /// </summary>
            public bool IsAsync => true;

            #region Move To
            /// <summary>
            /// Is valid to move the flow to a folder.
            /// </summary>
            public override bool IsValidForKind(Flows.AbstractActionFlow actionFlow, IDraggableKind kindToMatch)
            {
                // Only an ExecuteClientAction kind is rejected; every other draggable kind is
                // accepted.
                var result = !(kindToMatch is NRNodes.ExecuteClientAction.Kind);

                return result;
            }
            #endregion Move To
            /// <summary>
            /// Called after an object is initialized by schema (name and key have been set already)
            /// This method is called by reflection and shouldn't be renamed.
            /// </summary>
            public override void OnAfterInit()
            {
                // Forwards to the base initialization with no extra steps.
                base.OnAfterInit();
            }
            #region AbstractStandaloneActionFlowKind
            /// <summary>
            /// Sealed, so subclasses change the standalone kind only through
            /// AbstractServiceAPIMethodKind.
            /// </summary>
            public sealed override AbstractStandaloneActionFlowKind AbstractStandaloneActionFlowKind =>
                this.AbstractServiceAPIMethodKind;
            #endregion AbstractStandAloneActionFlowKind
            #region PropertyDescriptors
            /// <summary>
            /// Sets the Image property (SD_Action_0_Image).
            /// </summary>
            private void SetImage(byte[] value, SetReason reason)
            {
                // Arrays are compared by reference, so a new array with the same bytes still
                // counts as a change and records an undo field.
                if (this._image != value)
                {
                    EnterWriteLock();
                    try
                    {
                        // The change field is recorded before assignment so it holds the old
                        // image, and the update event fires only after the new value is in place.
                        Operations.CreateChangeField(
                            this, _imageGetter, _imageSetter, ImagePropertyDescriptor.PropertyCSharpType);
                        this._image = value;
                        OnPropertyUpdate(ImagePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
       #region folder
            /// <summary>
            /// Sets the Folder property (SD_Action_0_Folder).
            /// </summary>
            private void SetFolder(AbstractModelFolder value, SetReason reason)
            {
                if (_folder != value)
                {
                    EnterWriteLock();
                    try
                    {
                        // Folder validation runs only for user edits; merge and other reasons
                        // assign the value as given, and validation may replace it through ref.
                        if (reason == SetReason.PropertyChanged)
                        {
                            ValidateFolderChange(ref value);
                        }
                        // The old folder is kept so that, after the assignment, the new folder
                        // registers this method as a referer before the old one drops it; either
                        // side is skipped when null.
                        AbstractModelFolder oldValue = _folder;
                        Operations.CreateChangeField(this, _folderGetter, _folderSetter, FolderPropertyDescriptor.PropertyCSharpType);
                        _folder = value;
                        if (_folder != null)
                        {
                            _folder.AddReferer(this);
                        }
                        if (oldValue != null)
                        {
                            oldValue.RemoveReferer(this);
                        }
                        // The property update fires after the referer lists are consistent with
                        // the new folder.
                        OnPropertyUpdate(FolderPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
        #endregion folder
            /// <summary>
            /// Gets or sets the Image property (SD_Action_0_Image).
            /// </summary>

            #region image & folder
            public byte[] Image
            {
                get { return this._image; }
                // Public assignment always uses SetReason.PropertyChanged, so it goes through the
                // equality check and the write lock in SetImage.
                set { SetImage(value, SetReason.PropertyChanged); }
            }

            public AbstractModelFolder Folder
            {
                get { return this._folder; }
                // Public assignment uses SetReason.PropertyChanged, which is the one reason that
                // triggers ValidateFolderChange.
                set { SetFolder(value, SetReason.PropertyChanged); }
            }
            #endregion image & folder

            public override IEnumerable<PropertyDescriptor> Properties
            {
                get
                {
                    if (properties == null)
                    {
                        // Appends Image and Folder to the base descriptors once; ToArray fixes the
                        // result for later reads.
                        properties = base.Properties.Concat(
                            ImagePropertyDescriptor,
                            FolderPropertyDescriptor
                        ).ToArray();
                    }
                    return properties;
                }
            }

            public override PropertyDescriptor GetPropertyByName(string name)
            {
                // Own descriptors are matched by name before the base lookup, so these two names
                // resolve here first.
                if (name == ImagePropertyDescriptor.Name)
                {
                    return ImagePropertyDescriptor;
                }
                if (name == FolderPropertyDescriptor.Name)
                {
                    return FolderPropertyDescriptor;
                }
                return base.GetPropertyByName(name);
            }

            #region Validation
            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                // Adds no checks of its own; only the base validation runs.
                base.ValidateProperties(addMessage);
            }

            #endregion
            #endregion Properties

            #region IObjectWIthCustomizableIcon implementation

            /// <summary>
            /// Exposes the same ImagePropertyDescriptor through the customizable-icon interface.
            /// </summary>
            PropertyDescriptor IObjectWithCustomizableIcon.ImagePropertyDescriptor => ImagePropertyDescriptor;
            #endregion

            #region Input/OutputParameters
            /// <summary>
            /// Gets or sets the InputParameters collection.
            /// </summary>
            public ISSSequence<Variables.SerializableInputParameter> InputParameters
            {
                get
                {
                    return this._inputParameters;
                }
                private set
                {
                    // A change is recorded only when a different sequence instance is assigned,
                    // and it is recorded before the field is replaced.
                    if (this._inputParameters != value)
                    {
                        Operations.CreateChangeField(this, _inputParametersGetter, _inputParametersSetter);
                        this._inputParameters = value;
                    }
                }
            }

            /// <summary>
            /// Gets or sets the OutputParameters collection.
            /// </summary>
            public ISSSequence<Variables.SerializableOutputParameter> OutputParameters
            {
                get
                {
                    return this._outputParameters;
                }
                private set
                {
                    // Same rule as InputParameters: reference comparison, then the change field,
                    // then the assignment.
                    if (this._outputParameters != value)
                    {
                        Operations.CreateChangeField(this, _outputParametersGetter, _outputParametersSetter);
                        this._outputParameters = value;
                    }
                }
            }
            #endregion

            #region Merge
            internal override void MergeSequencesOrder()
            {
                base.MergeSequencesOrder();

                // The match's foreign object must be an AbstractServiceAPIMethod, or the cast
                // throws.
                AbstractServiceAPIMethod mergedAction = (AbstractServiceAPIMethod)Match.ForeignObject;

                //Input parameters
                if (!Match.SkipProperty(InputParametersCollectionMetadata.CollectionIndex))
                {
                    // The null check short-circuits the merge; when MergeOrderWith returns true, a
                    // ChildMoved update is raised for the inputs.
                    if (InputParameters != null && this.InputParameters.MergeOrderWith(mergedAction.InputParameters))
                    {
                        OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
                    }
                }

                //Output parameters
                if (!Match.SkipProperty(OutputParametersCollectionMetadata.CollectionIndex))
                {
                    // Outputs follow the same rule independently, so either collection can be
                    // merged while the other is skipped.
                    if (OutputParameters != null && this.OutputParameters.MergeOrderWith(mergedAction.OutputParameters))
                    {
                        OnCollectionUpdate(OutputParametersCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
                    }
                }
            }
            #endregion
            #region Childs

            public override bool AcceptsKindInCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                // The input and output indexes accept only their exact serializable parameter kind
                // instance, and only when that kind is allowed in this object; every other index
                // defers to the base.
                return collectionIndex switch
                {
                    _ when collectionIndex == BridaNia.Model.Implementation.CollectionIndex.InputParameters =>
                        childKind == Variables.AbstractSerializableInputParameterKind<Variables.SerializableInputParameter.Kind>.Instance && childKind.IsAllowedIn(this),
                    _ when collectionIndex == BridaNia.Model.Implementation.CollectionIndex.OutputParameters =>
                        childKind == Variables.AbstractSerializableOutputParameterKind<Variables.SerializableOutputParameter.Kind>.Instance && childKind.IsAllowedIn(this),
                    _ => base.AcceptsKindInCollection(collectionIndex, childKind),
                };
            }

            protected override ISSCollection TryGetChildCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex,
                bool skipUnloadedObjects)
            {
                // Returns the backing sequences directly for the two parameter indexes;
                // skipUnloadedObjects is passed on only to the base lookup for other indexes.
                return collectionIndex switch
                {
                    _ when collectionIndex == BridaNia.Model.Implementation.CollectionIndex.InputParameters =>
                        this._inputParameters,
                    _ when collectionIndex == BridaNia.Model.Implementation.CollectionIndex.OutputParameters =>
                        this._outputParameters,
                    _ => base.TryGetChildCollection(collectionIndex, skipUnloadedObjects)
                };
            }
            #endregion Children
        }
        #endregion
        #endregion

    }
}
