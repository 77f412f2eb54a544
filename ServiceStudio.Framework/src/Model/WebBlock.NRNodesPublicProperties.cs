/*
 * Exposes a block node through several interface views and adds four stored properties:
 * Description, Image, HasScreenDestination and Public. Interface members mostly forward to class
 * members or filter the block's existing collections by type. Creation methods build new model
 * objects owned by this block and convert the given key with ToObjectKey. Each property setter
 * skips equal values; otherwise, under the write lock, it records the change through
 * Operations.CreateChangeField, assigns the field and then raises OnPropertyUpdate. The four
 * descriptors are added to the base property list and to name lookup, and validation adds a length
 * limit on Description.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BridaNia.Model;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Mobile;
using BridaNia.Model.UI.Mobile.Events;
using BridaNia.Model.UI.Mobile.Widgets;
using BridaNia.RuntimeCommon;
using ServiceStudio.Undo;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.PluginAPI.DragDrop;
using BridaNia.Model.UI.Mobile.Widgets;
using ServiceStudio.Model;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.API;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Verify;
using IInputParameter = global::ServiceStudio.Model.Interfaces.IInputParameter;


namespace ServiceStudio.Model
{
    public static partial class NRNodes
    {
        public sealed partial class WebBlock : AbstractWebInteractiveContentNode, IBlock, IMobileBlock, IClientWebBlock, ServiceStudio.Model.Interfaces.IWebBlock, ServiceStudio.PluginAPI.Model.UI.IWebBlock, IObjectWithCustomizableIcon
        {
            /// <summary>
            /// Built on first read of RequiredScripts and kept, so later reads return the same
            /// wrapper object.
            /// </summary>
            private CollectionOfModelObjects<ScriptDependency, IScriptSignature> requiredScriptsWrapper;
            /// <summary>
            /// Passed by reference to GetTargets, which receives this field as its cache slot for
            /// the Targets view.
            /// </summary>
            private CollectionOfModelObjects<AbstractLink, IUIFlowNode> targetsWrapper;
            BridaNia.Model.IInputParameter IBlock.CreateInputParameter(string name, IKey key)
            {
                // The new parameter has this block as its owner; the caller's key goes through
                // ToObjectKey before use.
                return new Variables.SerializableInputParameter(this, ToObjectKey(key), name);
            }

            global::BridaNia.Model.ILocalVariable IBlock.CreateLocalVariable(string name, IKey key)
            {
                return new Variables.LocalVariable(this, ToObjectKey(key), name);
            }

            T IBlock.CreateWidget<T>(string name, IKey key)
            {
                // Creation of any widget type is left to ModelFactory, with this block as the
                // owner.
                return ModelFactory.Create<T>(this, ToObjectKey(key), name);
            }


            /// <summary>
            /// These signature members are read-only forwards to the class's own properties.
            /// </summary>
            string IBlockSignature.CreatedBy
            {
                get { return CreatedBy; }
            }

            string IBlockSignature.Description
            {
                get { return Description; }
            }

            byte[] IBlockSignature.Icon
            {
                get { return Image; }
            }

            string IBlockSignature.LastMergedBy
            {
                get { return LastMergedBy; }
            }

            DateTime IBlockSignature.LastMergedDate
            {
                get { return LastMergedDate; }
            }

            string IBlockSignature.LastModifiedBy
            {
                get { return LastModifiedBy; }
            }

            DateTime IBlockSignature.LastModifiedDate
            {
                get { return LastModifiedDate; }
            }

            string IBlockSignature.Name
            {
                get { return Name; }
                // Renaming goes through SetName rather than writing a field directly.
                set { SetName(value); }
            }

            IEnumerable<IBlockEventSignature> IBlockSignature.Events
            {
                get
                {
                    // OfType drops elements that do not implement the signature interface instead
                    // of throwing, and the query runs again on each enumeration.
                    return from signature in CustomEvents.OfType<IBlockEventSignature>()
                           select signature;
                }
            }

            IEnumerable<IInputParameterSignature> IBlockSignature.InputParameters
            {
                get
                {
                    return from signature in InputParameters.OfType<IInputParameterSignature>()
                           select signature;
                }
            }

            IEnumerable<IWidgetSignature> IBlockSignature.Widgets
            {
                get
                {
                    return from signature in Widgets.OfType<IWidgetSignature>()
                           select signature;
                }
            }

            ICollection<IUIFlowNode> IMobileBlock.Targets
            {
                // Targets is exposed as IUIFlowNode items over the cached targetsWrapper.
                get { return GetTargets<IUIFlowNode>(ref targetsWrapper); }
            }

            IEnumerable<IDataAction> IMobileBlock.DataActions
            {
                get
                {
                    return from signature in DataActions.OfType<IDataAction>()
                           select signature;
                }
            }

            IUILifeCycleEvent IMobileBlock.OnDestroy
            {
                get { return OnDestroy; }
            }

            IUILifeCycleEvent IMobileBlock.OnInitialize
            {
                get { return OnInitialize; }
            }

            IUILifeCycleEvent IMobileBlock.OnParametersChanged
            {
                get { return OnParametersChanged; }
            }

            IUILifeCycleEvent IMobileBlock.OnReady
            {
                get { return OnReady; }
            }

            IUILifeCycleEvent IMobileBlock.OnRender
            {
                get { return OnRender; }
            }

            IEnumerable<IScreenAction> IMobileBlock.ScreenActions
            {
                get
                {
                    return from signature in ClientActions.OfType<IScreenAction>()
                           select signature;
                }
            }

            ISequence<IMobileWidget> IMobileBlock.Widgets
            {
                get
                {
                    // A new sequence object is made on each access. Because the delegate reads
                    // Widgets when it is called, the sequence follows later changes to the widget
                    // list. The conversion c => c passes each item through unchanged.
                    return new SequenceOfModelObjects<IMobileWidget, NRWebWidgets.AbstractTopLevelWidget>(
                        delegate() { return Widgets; },
                        c => c
                    );
                }
            }

            IDataAction IMobileBlock.CreateDataAction(string name, IKey key)
            {
                // Data actions and screen actions differ only in the flow type created here and in
                // CreateScreenAction below.
                return new NRFlows.DataScreenActionFlow(this, ToObjectKey(key), name);
            }

            IScreenAction IMobileBlock.CreateScreenAction(string name, IKey key)
            {
                return new NRFlows.ClientScreenActionFlow(this, ToObjectKey(key), name);
            }

            T IMobileBlock.CreateWidget<T>(string name, IKey key)
            {
                return ModelFactory.Create<T>(this, ToObjectKey(key), name);
            }

            bool IMobileBlockSignature.HasScreenDestination
            {
                get { return HasScreenDestination; }
            }

            IEnumerable<IMobileWidgetSignature> IMobileBlockSignature.Widgets
            {
                get
                {
                    return from signature in Widgets.OfType<IMobileWidgetSignature>()
                           select signature;
                }
            }

            string IBlockSignature.StyleSheet
            {
                // If CssSource is null this returns null rather than throwing, but StyleSheet
                // itself must not be null.
                get { return StyleSheet.CssSource?.GetText(); }
            }

            string IBlock.StyleSheet
            {
                get { return StyleSheet.CssSource?.GetText(); }
                // The setter goes through SetCorrectCssSource instead of assigning CssSource.
                set { StyleSheet.SetCorrectCssSource(value); }
            }

            string IBlockSignature.JavaScript
            {
                get { return JavaScript.Value; }
            }

            string IBlock.JavaScript
            {
                get { return JavaScript.Value; }
                set { JavaScript.Value = value; }
            }

            ICollection<IScriptSignature> IMobileBlock.RequiredScripts
            {
                get
                {
                    // Lazy creation on first access. The three delegates give the wrapper its
                    // source list (read at call time), the item mapping (each dependency's
                    // script), and how to add an item.
                    if (requiredScriptsWrapper == null)
                        requiredScriptsWrapper = new CollectionOfModelObjects<ScriptDependency, IScriptSignature>(
                                delegate() { return ScriptDependencies; },
                                d => d.Dependency,
                                item =>
                                {
                                    // Adding a script creates a ScriptDependency owned by this
                                    // block. The cast means an IScriptSignature that is not an
                                    // AbstractScript throws InvalidCastException.
                                    var sd = new ScriptDependency(this);
                                    sd.Dependency = (AbstractScript)item;
                                });
                    return requiredScriptsWrapper;
                }
            }

            IScreenAggregate IMobileBlock.CreateScreenAggregate(bool isClientSide, string name, IKey key)
            {
                // isClientSide is passed straight to the new data set, together with the converted
                // key and name.
                return new WebScreenDataSet(this, ToObjectKey(key), name, isClientSide);
            }

            IEnumerable<IScreenAggregate> IMobileBlock.ScreenAggregates
            {
                get
                {
                    // The typed range variable makes this a Cast rather than OfType: any element
                    // of ScreenDataSets that is not an IScreenAggregate throws
                    // InvalidCastException during enumeration.
                    return from IScreenAggregate signature in ScreenDataSets
                           select signature;
                }
            }



            public sealed override AbstractWebInteractiveContentNodeKind AbstractWebInteractiveContentNodeKind
            {
                // Returns the shared kind instance for WebBlock.Kind.
                get { return AbstractWebInteractiveContentNodeKind<WebBlock.Kind>.Instance; }
            }

            private void SetDescription(string value, SetReason reason)
            {
                // The value is normalized before the comparison, so input that normalizes to the
                // stored text causes no change and no notification.
                value = StringUtils.FixEmptyStringAndNormalizeNewLines(value);
                if (_description != value)
                {
                    EnterWriteLock();
                    try
                    {
                        // Called while _description still holds the old value, along with the
                        // getter and setter delegates for the field.
                        Operations.CreateChangeField(this, _descriptionGetter, _descriptionSetter, DescriptionPropertyDescriptor.PropertyCSharpType);
                        _description = value;
                        // Raised after the assignment, so listeners read the new value.
                        OnPropertyUpdate(DescriptionPropertyMetadata);
                    }
                    finally
                    {
                        // In finally so the write lock is released even if recording the change or
                        // the notification throws.
                        ExitWriteLock();
                    }
                }
            }

            private void SetImage(byte[] value, SetReason reason)
            {
                // Arrays are compared by reference. A new array with the same bytes still counts
                // as a change, and setting the same array instance again does nothing.
                if (_image != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _imageGetter, _imageSetter, ImagePropertyDescriptor.PropertyCSharpType);
                        _image = value;
                        OnPropertyUpdate(ImagePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            private void SetHasScreenDestination(bool value, SetReason reason)
            {
                // Same pattern as SetDescription: compare, lock, record the change, assign,
                // notify, unlock.
                if (_hasScreenDestination != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _hasScreenDestinationGetter, _hasScreenDestinationSetter, HasScreenDestinationPropertyDescriptor.PropertyCSharpType);
                        _hasScreenDestination = value;
                        OnPropertyUpdate(HasScreenDestinationPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            private void SetPublic(bool value, SetReason reason)
            {
                // Assigning the current value leaves the model untouched and raises no update.
                if (_public != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _publicGetter, _publicSetter, PublicPropertyDescriptor.PropertyCSharpType);
                        _public = value;
                        OnPropertyUpdate(PublicPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            #region Public Properties

            public String Description
            {
                get { return _description; }
                // Every public setter passes SetReason.PropertyChanged.
                set { SetDescription(value, SetReason.PropertyChanged); }
            }

            public Byte[] Image
            {
                get { return _image; }
                set { SetImage(value, SetReason.PropertyChanged); }
            }

            public Boolean HasScreenDestination
            {
                get
                {
                    // Cached properties are refreshed only when the ESpace allows it and the
                    // Command type's monitor can be taken without waiting. If another thread holds
                    // that monitor, the getter does not block. It returns the stored value, which
                    // may not have been refreshed.
                    if (this.OwnerESpace.CanRefreshCachePropertiesNow && System.Threading.Monitor.TryEnter(typeof(ServiceStudio.Commands.Command)))
                        try { this.RefreshCacheProperties(); }
                        finally { System.Threading.Monitor.Exit(typeof(ServiceStudio.Commands.Command)); }

                    return _hasScreenDestination;
                }
                // The setter is private, so only code inside this class can change the value.
                private set { SetHasScreenDestination(value, SetReason.PropertyChanged); }
            }

            public Boolean Public
            {
                get { return _public; }
                set { SetPublic(value, SetReason.PropertyChanged); }
            }

            #endregion

            #region Visitor Pattern

            /// <summary>
            /// Double dispatch: the visitor's overload for WebBlock is chosen at compile time.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                visitor.Visit(this);
            }

            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                // The result from OnEnter is returned to the recursive traversal in the base
                // class.
                return visitor.OnEnter(this);
            }

            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }

            #endregion

            #region Properties Pattern

            /// <summary>
            /// Filled once by Properties and reused afterwards.
            /// </summary>
            private PropertyDescriptor[] properties;
            public override IEnumerable<PropertyDescriptor> Properties
            {
                get
                {
                    // Built on the first read: the base descriptors first, then the four declared
                    // here. Later changes to base.Properties are not reflected once the array
                    // exists.
                    if (properties == null)
                        properties = base.Properties.Concat(
                            new PropertyDescriptor[] { DescriptionPropertyDescriptor, ImagePropertyDescriptor, HasScreenDestinationPropertyDescriptor, PublicPropertyDescriptor }
                        ).ToArray();
                    return properties;
                }
            }

            /// <summary>
            /// The four own descriptors are checked first by exact name match; any other name falls
            /// back to the base lookup.
            /// </summary>
            public override PropertyDescriptor GetPropertyByName(string name)
            {
                if (name == DescriptionPropertyDescriptor.Name)
                    return DescriptionPropertyDescriptor;
                if (name == ImagePropertyDescriptor.Name)
                    return ImagePropertyDescriptor;
                if (name == HasScreenDestinationPropertyDescriptor.Name)
                    return HasScreenDestinationPropertyDescriptor;
                if (name == PublicPropertyDescriptor.Name)
                    return PublicPropertyDescriptor;
                return base.GetPropertyByName(name);
            }

            protected override void ValidateProperties(System.Action<VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);
                // Base validation runs first. Then any Description longer than 2000 characters
                // produces a message through addMessage.
                DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);
            }


            /// <summary>
            /// Returns the same descriptor used for Image, so icon customization edits that
            /// property.
            /// </summary>
            PropertyDescriptor IObjectWithCustomizableIcon.ImagePropertyDescriptor
            {
                get { return ImagePropertyDescriptor; }
            }

            #endregion
        }
    }
}
