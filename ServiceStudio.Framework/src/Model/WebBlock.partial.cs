/*
 * Exposes the web block node through the public model interfaces IFlowNode, IBlock,
 * IBlockSignature, IWebBlock and IWebBlockSignature, using explicit implementations that forward
 * to the node's own properties and collections. The read-write interfaces and the read-only
 * signature views read the same backing properties, so a value written through one is what the
 * other reports. Collections are either wrapped live in SequenceOfModelObjects or filtered with
 * OfType. Create methods that take an IKey turn it into an ObjectKey and pass it, with this block,
 * to the child's constructor or the model factory. The private setters share one sequence: compare
 * with the stored field, take the write lock, record the change with Operations.CreateChangeField,
 * write the field, raise OnPropertyUpdate, and release the lock in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;


using BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.MetaModel;
using BridaNia.ObjectKeys;

using ServiceStudio.Undo;
using ServiceStudio.Telemetry;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.API;
using IWidget = ServiceStudio.Model.Interfaces.IWidget;

// USED VIEWS
using ServiceStudio.Serialization;
using ServiceStudio.Scope;
using ServiceStudio.DragDrop;
using ServiceStudio.WeakReferences;
using IInputParameter = global::ServiceStudio.Model.Interfaces.IInputParameter;
using IWidgetSignature = global::BridaNia.Model.UI.IWidgetSignature;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {

        #region V2OrderedAndV1Nodes

        public sealed partial class WebBlock
        {
            /// <summary>
            /// Starts null by field default. Its type pairs AbstractLink items on the model side
            /// with IUIFlowNode items on the interface side, which matches the
            /// ICollection&lt;IUIFlowNode&gt; that IWebBlock.Targets returns.
            /// </summary>
            private CollectionOfModelObjects<AbstractLink, IUIFlowNode> targetsWrapper;
            #region BridaNia.Model.IFlowNode Members

            /// <summary>
            /// IFlowNode is implemented explicitly, so these members are reachable only through an
            /// IFlowNode reference. Code holding a WebBlock directly sees the class's own Metadata
            /// and TextResources instead.
            /// </summary>
            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.IFlowNode.Metadata
            { 
                get 
                {
                    // Lazily wraps the Metadata collection so callers always see its current
                    // contents.
                    return new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(
                        new Func<IEnumerable<AbstractMetadata>>(() => Metadata),
                        c => c);
                }
            }

            IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.IFlowNode.TextResources 
            { 
                get 
                {
                    // An empty sequence is returned when TextResources is null.
                    return this.TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
                } 
            }

            /// <summary>
            /// The interface supplies no key, so the factory gets null for it. IBlock.CreateWidget,
            /// by contrast, converts a caller key. The name and managedBy arguments are forwarded
            /// unchanged.
            /// </summary>
            T BridaNia.Model.IFlowNode.CreateMetadata<T>(string name, string managedBy)
            {
                return ModelFactory.Create<T>(this, null, name, managedBy);
            }

            /// <summary>
            /// The interface takes the Culture enumeration, while the class's overload takes a
            /// CultureInfo. ToCultureInfo bridges the two before the class's own
            /// CreateOrUpdateTranslation does the work.
            /// </summary>
            void BridaNia.Model.IFlowNode.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
            {
                this.CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            /// <summary>
            /// The interface name differs from the class method it calls, but the id and behavior
            /// pass through unchanged.
            /// </summary>
            void BridaNia.Model.IFlowNode.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
            {
                this.CreateOrUpdateTranslationBehavior(id, behavior);
            }

            #endregion

            #region BridaNia.Model.UI.IBlock members

            /// <summary>
            /// IBlock exposes read-write forms of the block's attributes. Each accessor below
            /// forwards to the same-named class property, so any checks, normalization or undo
            /// recording done by that property also apply to writes made through the interface.
            /// </summary>
            string IBlock.CreatedBy
            {
                get
                {
                    return CreatedBy;
                }
                set
                {
                    CreatedBy = value;
                }
            }

            string IBlock.Description
            {
                get
                {
                    return Description;
                }
                set
                {
                    Description = value;
                }
            }

            byte[] IBlock.Icon
            {
                get
                {
                    // The public Icon maps onto the Image property.
                    return Image;
                }
                // Writes go to Image. IBlockSignature.Icon also reads Image, so it returns the
                // array set here.
                set
                {
                    Image = value;
                }
            }

            string IBlock.LastMergedBy
            {
                get
                {
                    return LastMergedBy;
                }
                set
                {
                    LastMergedBy = value;
                }
            }

            /// <summary>
            /// DateTime is a value type, so this interface cannot report an unset merge date as
            /// null; callers get whatever value the property holds.
            /// </summary>
            DateTime IBlock.LastMergedDate
            {
                get
                {
                    return LastMergedDate;
                }
                set
                {
                    LastMergedDate = value;
                }
            }

            string IBlock.LastModifiedBy
            {
                get
                {
                    return LastModifiedBy;
                }
                set
                {
                    LastModifiedBy = value;
                }
            }

            DateTime IBlock.LastModifiedDate
            {
                get
                {
                    return LastModifiedDate;
                }
                set
                {
                    LastModifiedDate = value;
                }
            }
            bool IBlock.Public
            {
                get
                {
                    return Public;
                }
                set
                {
                    Public = value;
                }
            }
            IEnumerable<IBlockEvent> IBlock.Events
            {
                get
                {
                    // Only custom events that implement IBlockEvent are exposed; others are
                    // skipped.
                    return CustomEvents.OfType<IBlockEvent>();
                }
            }

            BridaNia.Model.ISequence<global::BridaNia.Model.IInputParameter> IBlock.InputParameters
            {
                get
                {
                    // Each of these sequences wraps the live collection through a delegate, so
                    // added or removed items show up without rebuilding the wrapper.
                    return new SequenceOfModelObjects<global::BridaNia.Model.IInputParameter, Variables.SerializableInputParameter>(
                        new Func<IEnumerable<Variables.SerializableInputParameter>>(() => InputParameters),
                        c => c);
                 }
            }

            BridaNia.Model.ISequence<ILocalVariable> IBlock.LocalVariables
            {
                get
                {
                    return new SequenceOfModelObjects<ILocalVariable, Variables.LocalVariable>(
                        new Func<IEnumerable<Variables.LocalVariable>>(() => LocalVariables),
                        c => c);
                 }
            }

            /// <summary>
            /// This and IWebBlock.Widgets further down wrap the same Widgets collection. They
            /// differ only in the element interface they present.
            /// </summary>
            BridaNia.Model.ISequence<global::BridaNia.Model.UI.IWidget> IBlock.Widgets
            {
                get
                {
                    return new SequenceOfModelObjects<global::BridaNia.Model.UI.IWidget, WebWidgets.AbstractTopLevelWidget>(
                        new Func<IEnumerable<WebWidgets.AbstractTopLevelWidget>>(() => Widgets),
                        c => c);
                }
            }

            IBlockEvent IBlock.CreateEvent(string name, IKey key)
            {
                // The caller's IKey is converted to an ObjectKey so the new child keeps the
                // identity the caller chose.
                return new WebBlockCustomEvent(this, ToObjectKey(key), name);
            }
            /// <summary>
            /// Like CreateEvent, this constructs the new parameter with this block and the
            /// converted key, and passes the name through as given.
            /// </summary>
            BridaNia.Model.IInputParameter IBlock.CreateInputParameter(string name, IKey key)
            {
                return new Variables.SerializableInputParameter(this, ToObjectKey(key), name);
            }
            ILocalVariable IBlock.CreateLocalVariable(string name, IKey key)
            {
                return new Variables.LocalVariable(this, ToObjectKey(key), name);
            }
            /// <summary>
            /// Widgets go through ModelFactory because the caller chooses T. The factory receives
            /// this block, the converted key and the name.
            /// </summary>
            T IBlock.CreateWidget<T>(string name, IKey key)
            {
                return ModelFactory.Create<T>(this, ToObjectKey(key), name);
            }


            /// <summary>
            /// IBlockSignature is the read-only view of the same attributes. Its getters read the
            /// same properties as the IBlock accessors above, so a value set through IBlock is what
            /// the signature reports.
            /// </summary>
            string IBlockSignature.CreatedBy
            {
                get
                {
                    return CreatedBy;
                }
            }

            string IBlockSignature.Description
            {
                get
                {
                    return Description;
                }
            }

            byte[] IBlockSignature.Icon
            {
                get
                {
                    return Image;
                }
            }

            string IBlockSignature.LastMergedBy
            {
                get
                {
                    return LastMergedBy;
                }
            }

            DateTime IBlockSignature.LastMergedDate
            {
                get
                {
                    return LastMergedDate;
                }
            }

            string IBlockSignature.LastModifiedBy
            {
                get
                {
                    return LastModifiedBy;
                }
            }

            DateTime IBlockSignature.LastModifiedDate
            {
                get
                {
                    return LastModifiedDate;
                }
            }

            string IBlockSignature.Name
            {
                get
                {
                    return Name;
                }
                set
                {
                    // Renaming goes through SetName, not a plain field write. The read-only
                    // signature interfaces expose getters only.
                    this.SetName(value);
                }
            }

            /// <summary>
            /// OfType silently drops events that do not implement IBlockEventSignature instead of
            /// throwing. It is also deferred, so the filter runs each time the result is enumerated
            /// and sees CustomEvents as it is at that moment.
            /// </summary>
            IEnumerable<IBlockEventSignature> IBlockSignature.Events
            {
                get
                {
                    return CustomEvents.OfType<IBlockEventSignature>();
                }
            }

            /// <summary>
            /// IBlock.InputParameters wraps the collection as a sequence, but this returns a plain
            /// filtered enumeration over the same InputParameters.
            /// </summary>
            IEnumerable<IInputParameterSignature> IBlockSignature.InputParameters
            {
                get
                {
                    return InputParameters.OfType<IInputParameterSignature>();
                }
            }

            IEnumerable<IWidgetSignature> IBlockSignature.Widgets
            {
                get
                {
                    return Widgets.OfType<IWidgetSignature>();
                }
            }

            #endregion
            #region BridaNia.Model.UI.Web.Block members

            int? BridaNia.Model.UI.Web.IWebBlock.CacheInMinutes
            {
                get
                {
                    // CacheInMinutes maps onto Cache; null and minute values pass through
                    // unchanged.
                    return Cache;
                }
                set
                {
                    Cache = value;
                }
            }

            bool BridaNia.Model.UI.Web.IWebBlock.HasValidationBehavior
            {
                get
                {
                    return HasValidationBehavior;
                }
                set
                {
                    HasValidationBehavior = value;
                }
            }

            /// <summary>
            /// The interface spells JavaScript with a capital S, while the class property is
            /// IncludeRuntimeJavascript. Both accessors forward to that one property.
            /// </summary>
            bool BridaNia.Model.UI.Web.IWebBlock.IncludeRuntimeJavaScript
            {
                get
                {
                    return IncludeRuntimeJavascript;
                }
                set
                {
                    IncludeRuntimeJavascript = value;
                }
            }

            bool BridaNia.Model.UI.Web.IWebBlock.IsNotAjaxSelfRefreshable
            {
                get
                {
                    return IsNotAjaxSelfRefreshable;
                }
                set
                {
                    IsNotAjaxSelfRefreshable = value;
                }
            }

            ICollection<IUIFlowNode> global::BridaNia.Model.UI.Web.IWebBlock.Targets
            {
                get
                {
                    // The wrapper is cached in targetsWrapper, which is passed by reference so the
                    // first call can create it and later calls reuse it.
                    return this.GetTargets<IUIFlowNode>(ref targetsWrapper);
                }
            }

            /// <summary>
            /// Returns the block's current Preparation. CreatePreparation, below, is the path that
            /// builds a new one.
            /// </summary>
            IPreparation global::BridaNia.Model.UI.Web.IWebBlock.Preparation
            {
                get { return this.Preparation; }
            }

            /// <summary>
            /// OfType keeps only screen actions that implement IScreenAction. Because the filter is
            /// deferred, it sees ScreenActions as they are when the result is enumerated.
            /// </summary>
            IEnumerable<IScreenAction> global::BridaNia.Model.UI.Web.IWebBlock.ScreenActions
            {
                get
                {
                    return this.ScreenActions.OfType<IScreenAction>();
                }
            }
            

            BridaNia.Model.ISequence<IWebWidget> global::BridaNia.Model.UI.Web.IWebBlock.Widgets
            {
                get 
                {
                    return new SequenceOfModelObjects<IWebWidget, WebWidgets.AbstractTopLevelWidget>(
                        new Func<IEnumerable<WebWidgets.AbstractTopLevelWidget>>(() => Widgets),
                        c => c);
                }
            }

            IPreparation global::BridaNia.Model.UI.Web.IWebBlock.CreatePreparation()
            {
                // Each call builds a new preparation attached to this block; it does not return
                // the existing one.
                return new Flows.WebPreparation(this);
            }

            /// <summary>
            /// The screen action gets this block and the converted key, the same way the IBlock
            /// create methods build their children.
            /// </summary>
            IScreenAction global::BridaNia.Model.UI.Web.IWebBlock.CreateScreenAction(string name, IKey key)
            {
                return new Flows.WebScreenAction(this, ToObjectKey(key), name);
            }

            /// <summary>
            /// The body is the same as IBlock.CreateWidget. The two explicit implementations let a
            /// caller reach widget creation through either interface.
            /// </summary>
            T global::BridaNia.Model.UI.Web.IWebBlock.CreateWidget<T>(string name, IKey key)
            {
                return ModelFactory.Create<T>(this, ToObjectKey(key), name);
            }



            /// <summary>
            /// Reads Cache just as the IWebBlock property does, but offers no setter.
            /// </summary>
            int? IWebBlockSignature.CacheInMinutes
            {
                get
                {
                    return Cache;
                }
            }

            bool IWebBlockSignature.HasInputs
            {
                get
                {
                    return ContainsInvalidEmailWidgets;
                }
            }

            bool IWebBlockSignature.HasNotification
            {
                get
                {
                    return CallsNotifyWidget;
                }
            }
            
            bool IWebBlockSignature.HasValidationBehavior
            {
                get
                {
                    return HasValidationBehavior;
                }
            }

            bool IWebBlockSignature.IncludeRuntimeJavaScript
            {
                get
                {
                    return IncludeRuntimeJavascript;
                }
            }

            bool IWebBlockSignature.IsNotAjaxSelfRefreshable
            {
                get
                {
                    return IsNotAjaxSelfRefreshable;
                }
            }

            /// <summary>
            /// Filtered by IWebWidgetSignature, so the result can differ from
            /// IBlockSignature.Widgets when a widget implements one of the two signature interfaces
            /// but not the other.
            /// </summary>
            IEnumerable<IWebWidgetSignature> IWebBlockSignature.Widgets
            {
                get
                {
                    return Widgets.OfType<IWebWidgetSignature>();
                }
            }

            #endregion
            #region BridaNia.Model.UI.Block & Web.Block related members

            string IBlockSignature.StyleSheet
            {
                // Returns null when the stylesheet has no CSS source.
                get { return this.StyleSheet.CssSource?.GetText(); }
            }

            string IBlock.StyleSheet
            {
                get { return this.StyleSheet.CssSource?.GetText(); }
                // The setter goes through SetCorrectCssSource rather than assigning the source
                // directly.
                set { this.StyleSheet.SetCorrectCssSource(value); }
            }

            string IBlockSignature.JavaScript
            {
                get { return this.JavaScript.Value; }
            }

            /// <summary>
            /// These accessors read and write JavaScript.Value in place. The JavaScript object
            /// itself is not replaced through this interface.
            /// </summary>
            string IBlock.JavaScript
            {
                get { return this.JavaScript.Value; }
                set { this.JavaScript.Value = value; }
            }

            #endregion

            #region Overrides

            /// <summary>
            /// The kind comes from the generic holder's Instance for this class's Kind type.
            /// Because the override is sealed, it cannot be overridden further.
            /// </summary>
            public sealed override Nodes.AbstractWebInteractiveContentNodeKind AbstractWebInteractiveContentNodeKind
            {
                get { return AbstractWebInteractiveContentNodeKind<Kind>.Instance; }
            }


            /// <summary>
            /// SetDescription and the setters below share one shape and differ only in the field,
            /// the getter and setter pair, the descriptor and the metadata. A new setter should
            /// copy that shape whole, keeping the comparison outside the lock and the record, write
            /// and notify steps inside it.
            /// </summary>
            private void SetDescription(string value, SetReason reason)
            {
                // The value is normalized before comparison. Inputs that normalize to the current
                // text therefore record no change and raise no update.
                value = StringUtils.FixEmptyStringAndNormalizeNewLines(value);

                // String inequality compares contents, so text equal to the stored description
                // after normalization does nothing. For example, setting the same new description
                // twice records one undo entry, made by the first call.
                if (_description != value)
                {
                    // Each setter follows the same order under the write lock. First the undo
                    // record captures the old value, then the field is written, then listeners are
                    // notified. If the field were written first, undo would record the new value.
                    this.EnterWriteLock();
                    try
                    {
                        // The change operation receives the field's getter and setter delegates
                        // rather than values. The descriptor supplies the property's C# type.
                        Operations.CreateChangeField<Nodes.WebBlock, string>(this, _descriptionGetter, _descriptionSetter,
                            DescriptionPropertyDescriptor.PropertyCSharpType);
                        _description = value;
                        // The metadata argument names the property that changed, so listeners can
                        // tell a description change apart from the other properties set in this
                        // class.
                        this.OnPropertyUpdate(DescriptionPropertyMetadata);
                    }
                    finally
                    {
                        // This runs whether or not the steps above throw, so a failed change
                        // record or listener does not leave the write lock held.
                        this.ExitWriteLock();
                    }
                }
            }

            private void SetImage(byte[] value, SetReason reason)
            {
                // byte[] is compared by reference, so assigning a different array with identical
                // bytes still counts as a change and is recorded for undo.
                if (_image != value)
                {
                    this.EnterWriteLock();
                    try
                    {
                        // For example, going from null to a new array is recorded. Passing the
                        // same array instance again is skipped, even if its bytes were edited in
                        // place in the meantime.
                        Operations.CreateChangeField<Nodes.WebBlock, byte[]>(this, _imageGetter, _imageSetter,
                            ImagePropertyDescriptor.PropertyCSharpType);
                        _image = value;
                        // Notification happens inside the lock, after the field already holds the
                        // new value.
                        this.OnPropertyUpdate(ImagePropertyMetadata);
                    }
                    finally
                    {
                        this.ExitWriteLock();
                    }
                }
            }

            private void SetIsNotAjaxSelfRefreshable(bool value, SetReason reason)
            {
                // An unchanged value returns early with no lock, no undo entry and no
                // notification.
                if (_isNotAjaxSelfRefreshable != value)
                {
                    this.EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField<Nodes.WebBlock, bool>(this, _isNotAjaxSelfRefreshableGetter, _isNotAjaxSelfRefreshableSetter,
                            IsNotAjaxSelfRefreshablePropertyDescriptor.PropertyCSharpType);
                        _isNotAjaxSelfRefreshable = value;
                        this.OnPropertyUpdate(IsNotAjaxSelfRefreshablePropertyMetadata);
                    }
                    finally
                    {
                        this.ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// This uses the same pattern for IncludeRuntimeJavascript. For example, true to false
            /// records one change and raises one notification, while false to false returns at
            /// once.
            /// </summary>
            private void SetIncludeRuntimeJavascript(bool value, SetReason reason)
            {
                if (_includeRuntimeJavascript != value)
                {
                    this.EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField<Nodes.WebBlock, bool>(this, _includeRuntimeJavascriptGetter, _includeRuntimeJavascriptSetter,
                            IncludeRuntimeJavascriptPropertyDescriptor.PropertyCSharpType);
                        _includeRuntimeJavascript = value;
                        this.OnPropertyUpdate(IncludeRuntimeJavascriptPropertyMetadata);
                    }
                    finally
                    {
                        this.ExitWriteLock();
                    }
                }
            }

            private void SetCache(int? value, SetReason reason)
            {
                // Nullable comparison treats null and a number as different, so clearing the cache
                // or setting it from null is recorded. Null to null is not recorded.
                if (_cache != value)
                {
                    this.EnterWriteLock();
                    try
                    {
                        // Worked cases: 15 to 30 is recorded like any other change, while 15 to 15
                        // is skipped by the check above.
                        Operations.CreateChangeField<Nodes.WebBlock, int?>(this, _cacheGetter, _cacheSetter,
                            CachePropertyDescriptor.PropertyCSharpType);
                        _cache = value;
                        // The reason parameter is not consulted; every real change is recorded the
                        // same way.
                        this.OnPropertyUpdate(CachePropertyMetadata);
                    }
                    finally
                    {
                        this.ExitWriteLock();
                    }
                }
            }
            #endregion
        }
        #endregion V2OrderedAndV1Nodes

    }
}
