/*
 * Defines the model object for one placed instance of a web block: a name, a reference to its
 * source block plus the previous value of that reference, a design mode, a custom name with a
 * suffix flag, and three child collections (arguments, placeholder arguments and custom event
 * handlers). The static constructor builds field accessors, per-property and per-collection
 * metadata, and the property descriptors that generic editing code uses. Objects are created new,
 * by key, or from an undo stream. They are loaded from and saved to XML through the attribute and
 * children methods, and written to binary through Serialize. The reference to the source block is
 * kept in step with the rest of the model by ReplaceReferences, CleanupReferences and
 * ReferedObjects.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime;
using System.Collections;
using System.Collections.Generic;


using BridaNia;
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;

using BridaNia.MetaModel;

using ServiceStudio.Model;
using ServiceStudio.Commands;
using ServiceStudio.WeakReferences;
using ServiceStudio.Import;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Descriptors.Builtin;

using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.DragDrop;

using ServiceStudio.PluginAPI.Model;
using static ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces;
using ServiceStudio.PluginAPI.Model.UI;

namespace ServiceStudio.Model {
    public static partial class NRWebWidgets {
        public sealed partial class WebBlockInstance : AbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IClientWebBlockInstanceWidget, ServiceStudio.PluginAPI.Model.UI.IWebBlockInstance, ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IWebBlockInstance{
            /// <summary>
            /// These delegates read and write the backing fields directly. The property-level
            /// delegates built later in the static constructor go through the public properties and
            /// SetName instead.
            /// </summary>
            private static readonly Func<WebBlockInstance, string> _nameGetter;
            private static readonly Func<WebBlockInstance, IClientWebBlock> _sourceWebBlockGetter;
            private static readonly Func<WebBlockInstance, PreviousValue> _previousSourceWebBlockValueGetter;
            private static readonly Func<WebBlockInstance, DesignMode> _designModeGetter;
            private static readonly Func<WebBlockInstance, string> _customNameGetter;
            private static readonly Func<WebBlockInstance, bool> _customNameIsSuffixGetter;
            private static readonly Func<WebBlockInstance, ISSCollection<Argument>> _argumentsGetter;
            private static readonly Func<WebBlockInstance, ISSSequence<PlaceholderArgument>> _placeholderArgumentsGetter;
            private static readonly Func<WebBlockInstance, ISSCollection<CustomEventHandler>> _customEventHandlersGetter;
            private static readonly Action<WebBlockInstance, string> _nameSetter;
            private static readonly Action<WebBlockInstance, IClientWebBlock> _sourceWebBlockSetter;
            private static readonly Action<WebBlockInstance, PreviousValue> _previousSourceWebBlockValueSetter;
            private static readonly Action<WebBlockInstance, DesignMode> _designModeSetter;
            private static readonly Action<WebBlockInstance, string> _customNameSetter;
            private static readonly Action<WebBlockInstance, bool> _customNameIsSuffixSetter;
            private static readonly Action<WebBlockInstance, ISSCollection<Argument>> _argumentsSetter;
            private static readonly Action<WebBlockInstance, ISSSequence<PlaceholderArgument>> _placeholderArgumentsSetter;
            private static readonly Action<WebBlockInstance, ISSCollection<CustomEventHandler>> _customEventHandlersSetter;
            /// <summary>
            /// This metadata decides, through ShouldSerialize and ShouldSave, whether each scalar
            /// value takes part in binary and XML persistence. It also supplies the key that the
            /// XML loader reads each value by.
            /// </summary>
            public static readonly PropertyMetadata NamePropertyMetadata;
            public static readonly PropertyMetadata SourceWebBlockPropertyMetadata;
            public static readonly PropertyMetadata PreviousSourceWebBlockValuePropertyMetadata;
            public static readonly PropertyMetadata DesignModePropertyMetadata;
            public static readonly PropertyMetadata CustomNamePropertyMetadata;
            public static readonly PropertyMetadata CustomNameIsSuffixPropertyMetadata;
            /// <summary>
            /// Each descriptor pairs a PropertyDescriptorInfo with a lazy lookup of its metadata
            /// and with getter and setter delegates that go through the public members.
            /// </summary>
            public static readonly NamePropertyDescriptor<WebBlockInstance> NamePropertyDescriptor;
            public static readonly PreviousValuePropertyDescriptor<WebBlockInstance> PreviousSourceWebBlockValuePropertyDescriptor;
            public static readonly EnumPropertyDescriptor<WebBlockInstance, DesignMode> DesignModePropertyDescriptor;
            public static readonly StringPropertyDescriptor<WebBlockInstance> CustomNamePropertyDescriptor;
            public static readonly BooleanPropertyDescriptor<WebBlockInstance> CustomNameIsSuffixPropertyDescriptor;
            /// <summary>
            /// Assignment order matters here. The previous-value descriptor receives
            /// SourceWebBlockPropertyDescriptor as a plain argument, so the source descriptor must
            /// already be built at that point. The metadata fields, by contrast, are reached
            /// through lambdas and are only read when those lambdas run.
            /// </summary>
            static WebBlockInstance() {
                _nameGetter = obj => obj._name;
                _nameSetter = (obj, val) => obj._name = val;
                _sourceWebBlockGetter = obj => obj._sourceWebBlock;
                _sourceWebBlockSetter = (obj, val) => obj._sourceWebBlock = val;
                _previousSourceWebBlockValueGetter = obj => obj._previousSourceWebBlockValue;
                _previousSourceWebBlockValueSetter = (obj, val) => obj._previousSourceWebBlockValue = val;
                _designModeGetter = obj => obj._designMode;
                _designModeSetter = (obj, val) => obj._designMode = val;
                _customNameGetter = obj => obj._customName;
                _customNameSetter = (obj, val) => obj._customName = val;
                _customNameIsSuffixGetter = obj => obj._customNameIsSuffix;
                _customNameIsSuffixSetter = (obj, val) => obj._customNameIsSuffix = val;

                NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, string.Empty, false, false, false, false, false, false, true, false, false, false, false, true, false, false, null);
                // The last argument is a function that returns the web block node kind for any
                // object. It ties this reference's metadata to web block nodes rather than to some
                // other node kind.
                SourceWebBlockPropertyMetadata = new PropertyMetadata("SourceWebBlock", "SourceWebBlock", false, string.Empty, true, true, false, true, false, false, false, false, false, false, false, false, false, false,
                    new Func<AbstractObject, AbstractObjectKind>(obj => NRNodes.AbstractWebInteractiveContentNodeKind<NRNodes.WebBlock.Kind>.Instance));
                PreviousSourceWebBlockValuePropertyMetadata = new PropertyMetadata("PreviousSourceWebBlockValue", "", false, string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);
                DesignModePropertyMetadata = new PropertyMetadata("DesignMode", "", false, string.Empty, false, false, false, false, true, false, false, false, false, false, false, false, false, true, null);
                CustomNamePropertyMetadata = new PropertyMetadata("CustomName", "", false, string.Empty, false, false, false, false, false, true, true, false, false, false, false, false, false, true, null);
                CustomNameIsSuffixPropertyMetadata = new PropertyMetadata("CustomNameIsSuffix", "", false, string.Empty, false, false, false, false, false, true, true, false, false, false, false, false, false, true, null);

                _argumentsGetter = obj => obj._arguments;
                _argumentsSetter = (obj, val) => obj._arguments = val;
                _placeholderArgumentsGetter = obj => obj._placeholderArguments;
                _placeholderArgumentsSetter = (obj, val) => obj._placeholderArguments = val;
                _customEventHandlersGetter = obj => obj._customEventHandlers;
                _customEventHandlersSetter = (obj, val) => obj._customEventHandlers = val;

                // Metadata for the three child collections, each bound to its CollectionIndex and
                // child Kind type. InnerLoadChildren casts the Index values back to that enum, and
                // SaveChildren and Serialize also use these entries. The event handler collection
                // is the only one given a null name.
                ArgumentsCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.Arguments, "Arguments", false, false, false, false, false, false, false, null, "All", false, typeof(Argument.Kind), false, false, false, false, false, false, false, true, false, false);
                PlaceholderArgumentsCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.PlaceholderArguments, "PlaceholderArguments", false, false, true, false, false, false, false, null, "All", false, typeof(PlaceholderArgument.Kind), false, false, false, false, false, true, false, true, true, false);
                CustomEventHandlersCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.CustomEventHandlers, null, false, false, false, false, false, false, false, null, "All", false, typeof(CustomEventHandler.Kind), false, false, false, false, true, false, false, false, false, false);

                // These delegates call the public properties and SetName, so whatever those
                // setters do runs when a value is set through a descriptor. The raw field
                // delegates above would skip that work.
                Func<WebBlockInstance, string> getName = obj => obj.Name;
                Action<WebBlockInstance, string> setName = (obj, val) => obj.SetName(val);
                Func<WebBlockInstance, IClientWebBlock> getSourceWebBlock = obj => obj.SourceWebBlock;
                Action<WebBlockInstance, IClientWebBlock> setSourceWebBlock = (obj, val) => obj.SourceWebBlock = val;
                Func<WebBlockInstance, PreviousValue> getPreviousSourceWebBlockValue = obj => obj.PreviousSourceWebBlockValue;
                Action<WebBlockInstance, PreviousValue> setPreviousSourceWebBlockValue = (obj, val) => obj.PreviousSourceWebBlockValue = val;
                Func<WebBlockInstance, BridaNia.Model.Implementation.Enumerations.DesignMode> getDesignMode = obj => obj.DesignMode;
                Action<WebBlockInstance, BridaNia.Model.Implementation.Enumerations.DesignMode> setDesignMode = (obj, val) => obj.DesignMode = val;
                Func<WebBlockInstance, string> getCustomName = obj => obj.CustomName;
                Action<WebBlockInstance, string> setCustomName = (obj, val) => obj.CustomName = val;
                Func<WebBlockInstance, bool> getCustomNameIsSuffix = obj => obj.CustomNameIsSuffix;
                Action<WebBlockInstance, bool> setCustomNameIsSuffix = (obj, val) => obj.CustomNameIsSuffix = val;

                // The name descriptor's default-value function always returns null, so there is no
                // default name for it to compare against.
                NamePropertyDescriptor = new NamePropertyDescriptor<WebBlockInstance>(
                    new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Name, "Name", "Name", null, null, false, false, true, true, true, false, false,
                        new Func<ServiceStudio.Model.Interfaces.IObject, object>(obj => null), null),
                    o => NamePropertyMetadata, getName, setName);
                // The source block descriptor receives both the reference accessors and the
                // previous-value accessors. This lets it work on the reference and its previous
                // value as a pair.
                SourceWebBlockPropertyDescriptor = new ReferedByNamePropertyDescriptor<WebBlockInstance, IClientWebBlock>(
                    new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.WebBlock, "SourceWebBlock", "Source Block", "ServiceStudio.Framework/Images/WebBlock.ico", null, false, false, false, true, true, false, false,
                        new Func<ServiceStudio.Model.Interfaces.IObject, object>(obj => null), null),
                    o => SourceWebBlockPropertyMetadata, getSourceWebBlock, setSourceWebBlock, getPreviousSourceWebBlockValue, setPreviousSourceWebBlockValue);
                // The previous-value descriptor is linked to the source block descriptor built
                // just above. Moving this statement before that one would pass null.
                PreviousSourceWebBlockValuePropertyDescriptor = new PreviousValuePropertyDescriptor<WebBlockInstance>(
                    new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.PreviousValue, "PreviousSourceWebBlockValue", "PreviousSourceWebBlockValue", null, null, true, false, false, false, false, false, false,
                        new Func<ServiceStudio.Model.Interfaces.IObject, object>(obj => null), null),
                    o => PreviousSourceWebBlockValuePropertyMetadata, getPreviousSourceWebBlockValue, SourceWebBlockPropertyDescriptor);
                // The default design mode is taken from each instance's DesignModeDefaultValue.
                // Every other descriptor here uses a fixed default (null, or false for the suffix
                // flag).
                DesignModePropertyDescriptor = new EnumPropertyDescriptor<WebBlockInstance, BridaNia.Model.Implementation.Enumerations.DesignMode>(
                    new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.DesignMode, "DesignMode", "Design Mode", null, null, false, false, false, false, false, false, false,
                        new Func<ServiceStudio.Model.Interfaces.IObject, object>(obj => ((WebBlockInstance)obj).DesignModeDefaultValue), null),
                    o => DesignModePropertyMetadata, getDesignMode, setDesignMode);
                CustomNamePropertyDescriptor = new StringPropertyDescriptor<WebBlockInstance>(
                    new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Text, "CustomName", "CustomName", null, null, false, false, false, false, false, true, false,
                        new Func<ServiceStudio.Model.Interfaces.IObject, object>(obj => null), null),
                    o => CustomNamePropertyMetadata, getCustomName, setCustomName, false);
                CustomNameIsSuffixPropertyDescriptor = new BooleanPropertyDescriptor<WebBlockInstance>(
                    new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Boolean, "CustomNameIsSuffix", "CustomNameIsSuffix", null, null, false, false, false, false, false, false, false,
                        new Func<ServiceStudio.Model.Interfaces.IObject, object>(obj => false), null),
                    o => CustomNameIsSuffixPropertyMetadata, getCustomNameIsSuffix, setCustomNameIsSuffix);
            }

            /// <summary>
            /// Only replaces the Unknown design mode, so a value already present is kept. It runs
            /// from the two constructors that create a new object, not from the key-only or undo
            /// constructors.
            /// </summary>
            private void InitializeDefaultValues() {
                    if( DesignMode == BridaNia.Model.Implementation.Enumerations.DesignMode.Unknown )
                        DesignMode = DesignModeDefaultValue;

            }
    
            /// <summary>
            /// Each typed overload narrows, at compile time, the parents a caller may pass. All of
            /// them cast to IParent of AbstractTopLevelWidget and continue in the general
            /// constructor.
            /// </summary>
            public  WebBlockInstance( NRNodes.AbstractWebContentNode parent,  string name) : this((IParent<AbstractTopLevelWidget>)parent, name) {}
    
            public  WebBlockInstance( CustomPlaceholderWidget parent,  string name) : this((IParent<AbstractTopLevelWidget>)parent, name) {}
    
            public  WebBlockInstance( Placeholder parent,  string name) : this((IParent<AbstractTopLevelWidget>)parent, name) {}
    
            public  WebBlockInstance( PlaceholderArgument parent,  string name) : this((IParent<AbstractTopLevelWidget>)parent, name) {}
    
            public  WebBlockInstance( IfBranch parent,  string name) : this((IParent<AbstractTopLevelWidget>)parent, name) {}
    
            /// <summary>
            /// The collections are set to empty instances before anything else, so no later code
            /// sees them as null. Name, defaults and OnAfterInit then run under the write lock, and
            /// the finally block releases the lock even if one of them throws.
            /// </summary>
            public  WebBlockInstance(IParent<AbstractTopLevelWidget> parent,  string name) : base(parent) {
                _arguments = Collections.EmptyCollection<Argument>();
                _placeholderArguments = Collections.EmptySequence<PlaceholderArgument>();
                _customEventHandlers = Collections.EmptyCollection<CustomEventHandler>();
                EnterWriteLock();
                try {
                    SetName(name);
                    InitializeDefaultValues();
                    OnAfterInit();
                }
                finally {
                    ExitWriteLock();
                }
            }
    
            /// <summary>
            /// Builds an object from its key only. Beyond the empty collections it sets no name,
            /// applies no defaults and does not call OnAfterInit, so the other fields keep their
            /// language defaults (for example a null name).
            /// </summary>
            private WebBlockInstance(ObjectKey key) : base(key) {
                _arguments = Collections.EmptyCollection<Argument>();
                _placeholderArguments = Collections.EmptySequence<PlaceholderArgument>();
                _customEventHandlers = Collections.EmptyCollection<CustomEventHandler>();
            }
    
            /// <summary>
            /// Works like the public parent-and-name constructor but also passes an explicit key to
            /// the base, with the same locking and initialization order.
            /// </summary>
            [ModelAPIConstructor]
            internal  WebBlockInstance(IParent<AbstractTopLevelWidget> parent, ObjectKey key, string name) : base(parent, key) {
                _arguments = Collections.EmptyCollection<Argument>();
                _placeholderArguments = Collections.EmptySequence<PlaceholderArgument>();
                _customEventHandlers = Collections.EmptyCollection<CustomEventHandler>();
                EnterWriteLock();
                try {
                    SetName(name);
                    InitializeDefaultValues();
                    OnAfterInit();
                }
                finally {
                    ExitWriteLock();
                }
            }
    
            /// <summary>
            /// Reads values in exactly the order Serialize writes them: name, source, previous
            /// value, design mode, custom name, suffix flag, then the three collections. Changing
            /// the order in one method without the other would misread the stream.
            /// </summary>
            public  WebBlockInstance(IUndoDeserializer reader) : base(reader) {
                _arguments = Collections.EmptyCollection<Argument>();
                _placeholderArguments = Collections.EmptySequence<PlaceholderArgument>();
                _customEventHandlers = Collections.EmptyCollection<CustomEventHandler>();
                reader.Read(out _name);
                reader.Read(out _sourceWebBlock);
                reader.Read(out _previousSourceWebBlockValue);
                reader.Read(out _designMode);
                reader.Read(out _customName);
                reader.Read(out _customNameIsSuffix);
                reader.Read(out _arguments);
                // The stream can yield a null collection. Falling back to an empty one keeps the
                // non-null invariant that Serialize and SaveChildren rely on when they read Count
                // or iterate.
                if( _arguments == null ) { _arguments = Collections.EmptyCollection<Argument>(); }
                reader.Read(out _placeholderArguments);
                if( _placeholderArguments == null ) { _placeholderArguments = Collections.EmptySequence<PlaceholderArgument>(); }
                reader.Read(out _customEventHandlers);
                if( _customEventHandlers == null ) { _customEventHandlers = Collections.EmptyCollection<CustomEventHandler>(); }
            }
    
            /// <summary>
            /// The base data is written first, to match the base constructor reading first in the
            /// undo path.
            /// </summary>
            public override  void  Serialize(IBinarySerializer writer) {
                base.Serialize(writer);
                // The name is written only for undo streams. Every other value is written only
                // when the writer's ShouldSerialize accepts its metadata.
                if( writer.ForUndo ) { writer.Write(_name); }
                if( writer.ShouldSerialize(SourceWebBlockPropertyMetadata) ) { writer.Write(_sourceWebBlock); }
                if( writer.ShouldSerialize(PreviousSourceWebBlockValuePropertyMetadata) ) { writer.Write(_previousSourceWebBlockValue); }
                if( writer.ShouldSerialize(DesignModePropertyMetadata) ) { writer.Write(_designMode); }
                if( writer.ShouldSerialize(CustomNamePropertyMetadata) ) { writer.Write(_customName); }
                if( writer.ShouldSerialize(CustomNameIsSuffixPropertyMetadata) ) { writer.Write(_customNameIsSuffix); }
                // The collections are written through their public properties rather than the
                // backing fields.
                if( writer.ShouldSerialize(ArgumentsCollectionMetadata) ) { writer.Write(Arguments); }
                if( writer.ShouldSerialize(PlaceholderArgumentsCollectionMetadata) ) { writer.Write(PlaceholderArguments); }
                if( writer.ShouldSerialize(CustomEventHandlersCollectionMetadata) ) { writer.Write(CustomEventHandlers); }
            }
    
            /// <summary>
            /// Assigns each field straight from the loader, bypassing the property setters. Name is
            /// not read here. A missing reference comes back as whatever LoadReference returns for
            /// this metadata.
            /// </summary>
            public  override  void  LoadPropertyAttributes(IObjectAttributeReader loader) {
                base.LoadPropertyAttributes(loader);
                _sourceWebBlock = loader.LoadReference<IClientWebBlock>(this, SourceWebBlockPropertyMetadata);
                _previousSourceWebBlockValue = loader.GetPreviousValue(PreviousSourceWebBlockValuePropertyMetadata);
                _designMode = loader.GetEnum<BridaNia.Model.Implementation.Enumerations.DesignMode>(DesignModePropertyMetadata);
                _customName = loader.GetString(CustomNamePropertyMetadata);
                _customNameIsSuffix = loader.GetBoolean(CustomNameIsSuffixPropertyMetadata);
            }
    
            public  override  void  SavePropertyAttributes(IXmlSerializer saver) {
                base.SavePropertyAttributes(saver);
                // The name goes into the attributes only when the saver is a document saver.
                if( saver.IsDocSaver ) { saver.AddAttribute(NamePropertyMetadata, Name); }
                // SaveReference receives both the current and the previous-value metadata so it
                // can write the reference together with its fallback. An unset source is passed as
                // null, not dereferenced.
                if( saver.ShouldSave(this, SourceWebBlockPropertyMetadata) ) { saver.SaveReference(this, SourceWebBlockPropertyMetadata, PreviousSourceWebBlockValuePropertyMetadata, _sourceWebBlock != null ? _sourceWebBlock.AsAbstractObject : null); }
                // The previous value is written as its own attribute only when it exists and no
                // current reference is held. For example, a null source with a previous value
                // writes the attribute, while a set source skips it even if a previous value is
                // stored.
                if( saver.ShouldSave(this, PreviousSourceWebBlockValuePropertyMetadata) && _previousSourceWebBlockValue != null && _sourceWebBlock == null ) { saver.AddAttribute(PreviousSourceWebBlockValuePropertyMetadata, _previousSourceWebBlockValue); }
                if( saver.ShouldSave(this, DesignModePropertyMetadata) ) { saver.AddAttribute(DesignModePropertyMetadata, _designMode); }
                if( saver.ShouldSave(this, CustomNamePropertyMetadata) ) { saver.AddAttribute(CustomNamePropertyMetadata, _customName); }
                if( saver.ShouldSave(this, CustomNameIsSuffixPropertyMetadata) ) { saver.AddAttribute(CustomNameIsSuffixPropertyMetadata, _customNameIsSuffix); }
            }
    
            /// <summary>
            /// Child loading runs base first and then one collection at a time. Each collection is
            /// addressed by the CollectionIndex stored in its metadata.
            /// </summary>
            protected  override  void  InnerLoadChildren(IXmlDeserializer loader) {
                base.InnerLoadChildren(loader);
                if( loader.ShouldLoad(ArgumentsCollectionMetadata) ) { loader.LoadChildren(this, (BridaNia.Model.Implementation.CollectionIndex)ArgumentsCollectionMetadata.Index); }
                if( loader.ShouldLoad(PlaceholderArgumentsCollectionMetadata) ) { loader.LoadChildren(this, (BridaNia.Model.Implementation.CollectionIndex)PlaceholderArgumentsCollectionMetadata.Index); }
                if( loader.ShouldLoad(CustomEventHandlersCollectionMetadata) ) { loader.LoadChildren(this, (BridaNia.Model.Implementation.CollectionIndex)CustomEventHandlersCollectionMetadata.Index); }
            }
    
            public  override  void  SaveChildren(IXmlSerializer saver) {
                base.SaveChildren(saver);
                // Arguments and custom event handlers are saved sorted by Key, so their output
                // order does not depend on in-memory order. Placeholder arguments are a sequence
                // and are saved in their stored order. Each call also passes the count separately.
                if( saver.ShouldSave(this, ArgumentsCollectionMetadata) ) { saver.SaveChildren(this, ArgumentsCollectionMetadata, Arguments.OrderBy(o => o.Key), Arguments.Count); }
                if( saver.ShouldSave(this, PlaceholderArgumentsCollectionMetadata) ) { saver.SaveChildren(this, PlaceholderArgumentsCollectionMetadata, PlaceholderArguments, PlaceholderArguments.Count); }
                if( saver.ShouldSave(this, CustomEventHandlersCollectionMetadata) ) { saver.SaveChildren(this, CustomEventHandlersCollectionMetadata, CustomEventHandlers.OrderBy(o => o.Key), CustomEventHandlers.Count); }
            }
    
            /// <summary>
            /// The match is by reference identity against the source block's AbstractObject. The
            /// replacement is cast with as, so a new object that is not an IClientWebBlock becomes
            /// null. It is stored through SetSourceWebBlock with the ReferenceReplaced reason
            /// rather than by assigning the field.
            /// </summary>
            public override  void  ReplaceReferences(AbstractObject previousObject, AbstractObject newObject) {
                base.ReplaceReferences(previousObject, newObject);
                if( _sourceWebBlock != null && previousObject == _sourceWebBlock.AsAbstractObject ) {
                    var tmp = newObject as IClientWebBlock;
                    SetSourceWebBlock(tmp, SetReason.ReferenceReplaced);
                }
            }
    
            /// <summary>
            /// Requires change tracking to be off on the owning eSpace, which is checked through a
            /// debug assertion. The field is then cleared directly, without the setter, and only
            /// when it currently points to previousObject.
            /// </summary>
            public override  void  CleanupReferences(AbstractObject previousObject) {
                base.CleanupReferences(previousObject);
                global::BridaNia.RuntimeCommon.DebugExtensions.MustBeFalse(OwnerESpace.TrackChanges);
                if( _sourceWebBlock != null && previousObject == _sourceWebBlock.AsAbstractObject ) {
                    _sourceWebBlock = null;
                }
            }
            
            /// <summary>
            /// A lazy iterator that yields the base class's referred objects first, then the source
            /// block's AbstractObject when one is set. The result is rebuilt on every enumeration,
            /// so it reflects the current reference.
            /// </summary>
            public override IEnumerable<AbstractObject> ReferedObjects {
                get {
                    foreach( var obj in base.ReferedObjects ) {
                        yield return obj;
                    }
                    if( _sourceWebBlock != null ) { yield return _sourceWebBlock.AsAbstractObject; }
                }
            }
        }
    }
}
