using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using BridaNia.Internal.Db;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.ObjectKeys;
using ServiceStudio.WeakReferences;
using System.Diagnostics;
using ServiceStudio.Common.FeatureManagement;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using BridaNia.ObjectKeys;
using BridaNia.Model;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation.Keys;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel;
using ServiceStudio.Common;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using BridaNia.Model.Concurrency;
using ServiceStudio.Model.API;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Model.API;
using BridaNia.ObjectKeys;
using BridaNia.Model;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;


namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        /// <summary>
        /// This widget represents an HTML Span element.
        /// </summary>
        public sealed partial class Text : AbstractTopLevelWidget, BridaNia.Model.UI.Web.Widgets.ITextWidget, ServiceStudio.Model.Interfaces.ITextWidget, IWidgetWithEditableText, IObjectWithExtendedProperties, IObjectWithWritableName, ServiceStudio.PluginAPI.Model.UI.IText, ServiceStudio.PluginAPI.Model.UI.IBuiltinWidget, IParent<ExtendedProperty>
        {
            private static readonly Func<Text, string> _nameGetter;
            private static readonly Func<Text, string> _valueGetter;
            private static readonly Func<Text, string> _styleGetter;
            private static readonly Func<Text, ISSSequence<ExtendedProperty>> _extendedPropertiesGetter;
            private static readonly Action<Text, string> _nameSetter;
            private static readonly Action<Text, string> _valueSetter;
            private static readonly Action<Text, string> _styleSetter;
            private static readonly Action<Text, ISSSequence<ExtendedProperty>> _extendedPropertiesSetter;
            public static readonly PropertyMetadata NamePropertyMetadata;
            public static readonly PropertyMetadata ValuePropertyMetadata;
            public static readonly PropertyMetadata StylePropertyMetadata;
            public static readonly CollectionMetadata ExtendedPropertiesCollectionMetadata;
            public static readonly NamePropertyDescriptor<Text> NamePropertyDescriptor;
            public static readonly StringPropertyDescriptor<Text> ValuePropertyDescriptor;
            public static readonly StylePropertyDescriptor<Text> StylePropertyDescriptor;
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            internal override void MergeSequencesOrder()
            {
                base.MergeSequencesOrder();
                Text foreignSecondaryKindWidget = (Text)Match.ForeignObject;

                if (!MergeExtensions.SkipProperty(Match, CollectionIndex.ExtendedProperties) && ExtendedProperties != null)
                {
                    if (SSCollectionsExtensions.MergeOrderWith<ServiceStudio.Model.ExtendedProperty>(ExtendedProperties, foreignSecondaryKindWidget.ExtendedProperties))
                    {
                        this.OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
                    }
                }
            }

            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    const int x_ = 0;

                    switch (x_)
                    {
                        default:
                            yield return WebWidgets.Text.TextResourcesCollectionMetadata;
                            yield return ExtendedPropertiesCollectionMetadata;
                            yield return WebWidgets.Text.MetadataCollectionMetadata;

                            break;
                    }
                    yield break;
                }
            }

            /// <summary>
            /// Checks whether an <see cref="AbstractWebContentElement" /> of the specified <see cref="AbstractObjectKind" /> can be a child of this element.
            /// </summary>
            /// <param name="collectionIndex">The child collection index</param>
            /// <param name="childKind">Type of the child element.</param>
            /// <returns>True if can be a child, False otherwise.</returns>
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                if (collectionIndex == CollectionIndex.ExtendedProperties)
                {
                    return childKind == AbstractExtendedPropertyKind<ExtendedProperty.Kind>.Instance && childKind.IsAllowedIn(this);
                }

                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }

            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                if (collectionIndex == CollectionIndex.ExtendedProperties)
                {
                    return _extendedProperties;
                }

                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }

            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, Int32 capacity)
            {
                if (collectionIndex == CollectionIndex.ExtendedProperties)
                {
                    if (FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        DebugExtensions.MustBeTrue(_extendedProperties.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex));
                    }
                    else
                    {
                        DebugExtensions.MustBeTrue(_extendedProperties.IsReadOnly);
                    }

                    if (Collections.IsEmpty(_extendedProperties))
                    {
                        _extendedProperties = Collections.CreateSSSequence<ServiceStudio.Model.ExtendedProperty>(this, ExtendedPropertiesCollectionMetadata, capacity);
                    }
                    else
                    {
                        DebugExtensions.MustBeTrue(_extendedProperties.All(x => x.FromSystemStructure));
                        ISSSequence<ServiceStudio.Model.ExtendedProperty> oldCollection = _extendedProperties;
                        _extendedProperties = Collections.CreateSSSequence<ServiceStudio.Model.ExtendedProperty>(this, ExtendedPropertiesCollectionMetadata, capacity + oldCollection.Count);

                        _extendedProperties.AddAll(oldCollection);
                    }
                }
                else
                {
                    base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                }
            }

            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
            {
                if (collectionIndex == CollectionIndex.ExtendedProperties)
                {
                    return Collections.IsEmpty(ExtendedProperties);
                }

                return base.ChildCollectionIsEmpty(collectionIndex);
            }

            #region ServiceStudio.Model.Interfaces.IParent<ExtendedProperty> Members

            void IParent<ExtendedProperty>.AddChild(ExtendedProperty child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(
                    isLazyLoading,
                    () =>
                    {
                        ExtendedProperties = Collections.Initialize(ExtendedProperties, this, ExtendedPropertiesCollectionMetadata, null);
                        (ExtendedProperties).Add(child).AndCheckResult();
                    });

                OnAfterChildAdded(child);
                this.OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            }

            void IParent<ExtendedProperty>.RemoveChild(ExtendedProperty child)
            {
                int indexInParent = ExtendedProperties.IndexOf(child).AndCheckResult();

                OwnerESpace.DoModelChangeAffectingScopeCaches(
                    false,
                    () => (ExtendedProperties).RemoveAt(indexInParent));

                this.OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
                OnAfterChildRemoved(child, indexInParent);
            }

            void IParent<ExtendedProperty>.OnChildUpdate(ExtendedProperty child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, Boolean ignoreChangeTracking)
            {
                this.OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            CollectionMetadata IParent<ExtendedProperty>.GetChildCollectionMetadata(ExtendedProperty child)
            {
                return ExtendedPropertiesCollectionMetadata;
            }

            ISSCollection<ExtendedProperty> IParent<ExtendedProperty>.GetChildCollection(ExtendedProperty child)
            {
                return this.ExtendedProperties;
            }

            #endregion

            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                if (kind== AbstractExtendedPropertyKind<ExtendedProperty.Kind>.Instance)
                {
                    return ExtendedPropertiesCollectionMetadata;
                }

                return base.GetChildCollectionMetadataForKind(kind);
            }

            /// <summary>
            /// Gets the <see cref="T:System.String" /> representation of the default value of <see cref="P:Value" />.
            /// </summary>
            public string ValueDefaultValue
            {
                get
                {
                    return "text";
                }
            }

            #region Static constructor

            static Text()
            {
            _nameGetter = obj => ((Text)obj)._name;
            _nameSetter = (obj, val) => ((Text)obj)._name = val;
            _valueGetter = obj => ((Text)obj)._value;
            _valueSetter = (obj, val) => ((Text)obj)._value = val;
            _styleGetter = obj => ((Text)obj)._style;
            _styleSetter = (obj, val) => ((Text)obj)._style = val;
            NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, "", false, false, false, false, false, true, true, false, false, false, false, true, false, false, null);
            ValuePropertyMetadata = new PropertyMetadata("Value", "Text", false, "\"text\"", false, false, false, false, false, false, false, false, false, false, false, true, false, false, null);
            StylePropertyMetadata = new PropertyMetadata("Style", "Style", false, "", true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            _extendedPropertiesGetter = obj => ((Text)obj)._extendedProperties;
            _extendedPropertiesSetter = (obj, val) => ((Text)obj)._extendedProperties = val;
            ExtendedPropertiesCollectionMetadata = new CollectionMetadata(CollectionIndex.ExtendedProperties, "ExtendedProperties", false, false, true, false, false, false, false, null, "All", false, typeof(ExtendedProperty.Kind), false, false, false, false, false, false, false, false, false, false);

                 var nameGetter = new Func<Text, String>(obj => obj.Name);
                 var nameSetter = new Action<Text, String>((obj, val) => obj.SetName(val));

                 var valueGetter = new Func<Text, String>(obj => obj.Value);
                 var valueSetter = new Action<Text, String>((obj, val) => obj.Value = val);

                 var styleGetter = new Func<Text, String>(obj => obj.Style);
                 var styleSetter = new Action<Text, String>((obj, val) => obj.Style = val);
                
                 NamePropertyDescriptor = new NamePropertyDescriptor<Text>(new PropertyDescriptorInfo(PropertyType.Name, "Name", "Name", null, null, false, false, false, true, true, false, false, o => null, null),o => NamePropertyMetadata, nameGetter, nameSetter); 
                 ValuePropertyDescriptor = new StringPropertyDescriptor<Text>(new PropertyDescriptorInfo(PropertyType.Value, "Value", "Text", null, null, false, false, false, true, true, true, false, o => ((Text)o).ValueDefaultValue, null),o => ValuePropertyMetadata, valueGetter, valueSetter, true); 
                 StylePropertyDescriptor = new StylePropertyDescriptor<Text>(new PropertyDescriptorInfo(PropertyType.Style, "Style", "Style Classes", null, null, false, false, false, true, true, true, false, o => null, null),o => StylePropertyMetadata, styleGetter, styleSetter); 
            }

            #endregion

            #region Constructors

            private void InitializeDefaultValues()
            {
                if (this.Value == null)
                {
                    this.Value = this.ValueDefaultValue;
                }
            }
            
            /// <summary>
            /// Creates a new <see cref="Text"/> instance, in write lock, as a child of the specified <see cref="Nodes.AbstractWebContentNode"/>.
            /// </summary>
            /// <param name="parent">
            /// Parent of the <see cref="Text"/> instance.
            /// When null, object becomes a top-level object.
            /// </param>
            /// <param name="name">The <see cref="TopLevelWidgetWithPreview.Name"/> <see cref="String"/>.</param>
            /// <exception cref="ObjectCreationException">
            /// If the <paramref name="parent"/> is read-only.
            /// </exception>
            /// <exception cref="ObjectCreationException">
            /// When the indicated <paramref name="name"/> already exists.
            /// </exception>
            public Text(Nodes.AbstractWebContentNode parent, String name)
                : this((IParent<AbstractTopLevelWidget>) parent, name)
            {
            }
            
            /// <summary>
            /// Creates a new <see cref="Text"/> instance, in write lock, as a child of the specified <see cref="CustomPlaceholderWidget"/>.
            /// </summary>
            /// <param name="parent">
            /// Parent of the <see cref="Text"/> instance.
            /// When null, object becomes a top-level object.
            /// </param>
            /// <param name="name">The <see cref="TopLevelWidgetWithPreview.Name"/> <see cref="String"/>.</param>
            /// <exception cref="ObjectCreationException">
            /// If the <paramref name="parent"/> is read-only.
            /// </exception>
            /// <exception cref="ObjectCreationException">
            /// When the indicated <paramref name="name"/> already exists.
            /// </exception>
            public Text(CustomPlaceholderWidget parent, String name)
                : this((IParent<AbstractTopLevelWidget>) parent, name)
            {
            }
            
            /// <summary>
            /// Creates a new <see cref="Text"/> instance, in write lock, as a child of the specified <see cref="WebWidgets.AbstractCell"/>.
            /// </summary>
            /// <param name="parent">
            /// Parent of the <see cref="Text"/> instance.
            /// When null, object becomes a top-level object.
            /// </param>
            /// <param name="name">The <see cref="TopLevelWidgetWithPreview.Name"/> <see cref="String"/>.</param>
            /// <exception cref="ObjectCreationException">
            /// If the <paramref name="parent"/> is read-only.
            /// </exception>
            /// <exception cref="ObjectCreationException">
            /// When the indicated <paramref name="name"/> already exists.
            /// </exception>
            public Text(WebWidgets.AbstractCell parent, String name)
                : this((IParent<AbstractTopLevelWidget>) parent, name)
            {
            }
            
            /// <summary>
            /// Creates a new <see cref="Text"/> instance, in write lock, as a child of the specified <see cref="WebWidgets.AbstractContainer"/>.
            /// </summary>
            /// <param name="parent">
            /// Parent of the <see cref="Text"/> instance.
            /// When null, object becomes a top-level object.
            /// </param>
            /// <param name="name">The <see cref="TopLevelWidgetWithPreview.Name"/> <see cref="String"/>.</param>
            /// <exception cref="ObjectCreationException">
            /// If the <paramref name="parent"/> is read-only.
            /// </exception>
            /// <exception cref="ObjectCreationException">
            /// When the indicated <paramref name="name"/> already exists.
            /// </exception>
            public Text(WebWidgets.AbstractContainer parent, String name)
                : this((IParent<AbstractTopLevelWidget>) parent, name)
            {
            }
            
            /// <summary>
            /// Creates a new <see cref="Text"/> instance, in write lock, as a child of the specified <see cref="WebWidgets.IfBranch"/>.
            /// </summary>
            /// <param name="parent">
            /// Parent of the <see cref="Text"/> instance.
            /// When null, object becomes a top-level object.
            /// </param>
            /// <param name="name">The <see cref="TopLevelWidgetWithPreview.Name"/> <see cref="String"/>.</param>
            /// <exception cref="ObjectCreationException">
            /// If the <paramref name="parent"/> is read-only.
            /// </exception>
            /// <exception cref="ObjectCreationException">
            /// When the indicated <paramref name="name"/> already exists.
            /// </exception>
            public Text(WebWidgets.IfBranch parent, String name)
                : this((IParent<AbstractTopLevelWidget>) parent, name)
            {
            }
            
            /// <summary>
            /// Creates a new <see cref="Text"/> instance, in write lock, as a child of the specified <see cref="WebWidgets.ListRecords"/>.
            /// </summary>
            /// <param name="parent">
            /// Parent of the <see cref="Text"/> instance.
            /// When null, object becomes a top-level object.
            /// </param>
            /// <param name="name">The <see cref="TopLevelWidgetWithPreview.Name"/> <see cref="String"/>.</param>
            /// <exception cref="ObjectCreationException">
            /// If the <paramref name="parent"/> is read-only.
            /// </exception>
            /// <exception cref="ObjectCreationException">
            /// When the indicated <paramref name="name"/> already exists.
            /// </exception>
            public Text(WebWidgets.ListRecords parent, String name)
                : this((IParent<AbstractTopLevelWidget>) parent, name)
            {
            }
            
            /// <summary>
            /// Creates a new <see cref="Text"/> instance, in write lock, as a child of the specified <see cref="WebWidgets.Link"/>.
            /// </summary>
            /// <param name="parent">
            /// Parent of the <see cref="Text"/> instance.
            /// When null, object becomes a top-level object.
            /// </param>
            /// <param name="name">The <see cref="TopLevelWidgetWithPreview.Name"/> <see cref="String"/>.</param>
            /// <exception cref="ObjectCreationException">
            /// If the <paramref name="parent"/> is read-only.
            /// </exception>
            /// <exception cref="ObjectCreationException">
            /// When the indicated <paramref name="name"/> already exists.
            /// </exception>
            public Text(WebWidgets.Link parent, String name)
                : this((IParent<AbstractTopLevelWidget>) parent, name)
            {
            }
            
            /// <summary>
            /// Creates a new <see cref="Text"/> instance, in write lock, as a child of the specified <see cref="WebWidgets.EmailLink"/>.
            /// </summary>
            /// <param name="parent">
            /// Parent of the <see cref="Text"/> instance.
            /// When null, object becomes a top-level object.
            /// </param>
            /// <param name="name">The <see cref="TopLevelWidgetWithPreview.Name"/> <see cref="String"/>.</param>
            /// <exception cref="ObjectCreationException">
            /// If the <paramref name="parent"/> is read-only.
            /// </exception>
            /// <exception cref="ObjectCreationException">
            /// When the indicated <paramref name="name"/> already exists.
            /// </exception>
            public Text(WebWidgets.EmailLink parent, String name)
                : this((IParent<AbstractTopLevelWidget>) parent, name)
            {
            }
            
            /// <summary>
            /// Creates a new <see cref="Text"/> instance, in write lock, as a child of the specified <see cref="WebWidgets.Placeholder"/>.
            /// </summary>
            /// <param name="parent">
            /// Parent of the <see cref="Text"/> instance.
            /// When null, object becomes a top-level object.
            /// </param>
            /// <param name="name">The <see cref="TopLevelWidgetWithPreview.Name"/> <see cref="String"/>.</param>
            /// <exception cref="ObjectCreationException">
            /// If the <paramref name="parent"/> is read-only.
            /// </exception>
            /// <exception cref="ObjectCreationException">
            /// When the indicated <paramref name="name"/> already exists.
            /// </exception>
            public Text(WebWidgets.Placeholder parent, String name)
                : this((IParent<AbstractTopLevelWidget>) parent, name)
            {
            }
            
            /// <summary>
            /// Creates a new <see cref="Text"/> instance, in write lock, as a child of the specified <see cref="WebWidgets.PlaceholderArgument"/>.
            /// </summary>
            /// <param name="parent">
            /// Parent of the <see cref="Text"/> instance.
            /// When null, object becomes a top-level object.
            /// </param>
            /// <param name="name">The <see cref="TopLevelWidgetWithPreview.Name"/> <see cref="String"/>.</param>
            /// <exception cref="ObjectCreationException">
            /// If the <paramref name="parent"/> is read-only.
            /// </exception>
            /// <exception cref="ObjectCreationException">
            /// When the indicated <paramref name="name"/> already exists.
            /// </exception>
            public Text(WebWidgets.PlaceholderArgument parent, String name)
                : this((IParent<AbstractTopLevelWidget>) parent, name)
            {
            }
            
            /// <summary>
            /// Creates a new <see cref="Text"/> instance, in write lock, as a child of the specified parent.
            /// </summary>
            /// <param name="parent">
            /// Parent of the <see cref="Text"/> instance.
            /// When null, object becomes a top-level object.
            /// </param>
            /// <param name="name">The <see cref="TopLevelWidgetWithPreview.Name"/> <see cref="String"/>.</param>
            /// <exception cref="ObjectCreationException">
            /// If the <paramref name="parent"/> is read-only.
            /// </exception>
            /// <exception cref="ObjectCreationException">
            /// When the indicated <paramref name="name"/> already exists.
            /// </exception>
            public Text(IParent<AbstractTopLevelWidget> parent, String name)
                : base(parent)
            {
                _extendedProperties = Collections.EmptySequence<ExtendedProperty>();
                EnterWriteLock();
                try
                {
                    
                    this.SetName(name);
                    
                    InitializeDefaultValues();
                    
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }
            
            /// <param name="key">
            /// Key of the <see cref="AbstractObject"/>.
            /// This constructor does not check if the key is bound.
            /// </param>
            private Text(ObjectKey key) : base(key)
            {
                _extendedProperties = Collections.EmptySequence<ExtendedProperty>();
            }

            /// <summary>
            /// Create a new instance of this class with the specified <paramref name="parent"/>.
            /// </summary>
            /// <param name="parent">
            /// The parent of this item.
            /// The new item becomes the last child of <paramref name="parent"/>.
            /// </param>
            /// <param name="key">
            /// Unique key of the new object.
            /// </param>
            /// <param name="name">
            /// Value of <see cref="TopLevelWidgetWithPreview.Name"/>.
            /// </param>
            /// <exception cref="ObjectAlreadyBoundException">
            /// When a <see cref="AbstractObject"/> with the specified <paramref name="key"/> already exists.
            /// </exception>
            /// <exception cref="ObjectCreationException">
            /// When the <paramref name="parent"/> or the written model was locked for write.
            /// </exception>
            /// <exception cref="ObjectCreationException">
            /// When the indicated <paramref name="name"/> already exists.
            /// </exception>
            /// <remarks>
            /// For internal use only.
            /// Do not use this method.
            /// </remarks>
            [ModelAPIConstructor]
            internal Text(IParent<AbstractTopLevelWidget> parent, BridaNia.ObjectKeys.ObjectKey key, String name)
                : base(parent, key)
            {
                _extendedProperties = Collections.EmptySequence<ExtendedProperty>();
                EnterWriteLock();
                try
                {
                    
                    this.SetName(name);
                    
                    InitializeDefaultValues();
                    
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }
            
            /// <summary>
            /// Constructor for Undo / Redo.
            /// </summary>
            /// <remarks>
            /// For internal use only.
            /// Do not use this method.
            /// </remarks>
            public Text(ServiceStudio.Undo.IUndoDeserializer reader)
                : base(reader)
            {
                _extendedProperties = Collections.EmptySequence<ExtendedProperty>();
                reader.Read(out _name);
                reader.Read(out _value);
                reader.Read(out _style);
                reader.Read(out _extendedProperties);
                if (_extendedProperties == null)
                {
                    _extendedProperties = Collections.EmptySequence<ExtendedProperty>();
                }
            }

            #endregion
            
            
            #region Serialization

            public override void Serialize(ServiceStudio.Serialization.IBinarySerializer writer)
            {
                base.Serialize(writer);
                if (writer.ShouldSerialize(NamePropertyMetadata))
                {
                    writer.Write(_name);
                }
                if (writer.ShouldSerialize(ValuePropertyMetadata))
                {
                    writer.Write(_value);
                }
                if (writer.ShouldSerialize(StylePropertyMetadata))
                {
                    writer.Write(_style);
                }
                if (writer.ShouldSerialize(ExtendedPropertiesCollectionMetadata))
                {
                    writer.Write(ExtendedProperties);
                }
            }

            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                _name = loader.GetString(NamePropertyMetadata);
                _value = loader.GetString(ValuePropertyMetadata);
                _style = loader.GetString(StylePropertyMetadata);
            }
            
            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                if (saver.ShouldSave(this, NamePropertyMetadata))
                {
                    saver.AddAttribute(NamePropertyMetadata, _name);
                }
                if (saver.ShouldSave(this, ValuePropertyMetadata))
                {
                    saver.AddAttribute(ValuePropertyMetadata, _value);
                }
                if (saver.ShouldSave(this, StylePropertyMetadata))
                {
                    saver.AddAttribute(StylePropertyMetadata, _style);
                }
            }

            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);
                if (loader.ShouldLoad(ExtendedPropertiesCollectionMetadata))
                {
                    loader.LoadChildren(this, CollectionIndex.ExtendedProperties);
                }
            }
            
            public override void SaveChildren(ServiceStudio.Serialization.IXmlSerializer saver)
            {
                base.SaveChildren(saver);
                if (saver.ShouldSave(this, ExtendedPropertiesCollectionMetadata))
                {
                    saver.SaveChildren(this, ExtendedPropertiesCollectionMetadata, ExtendedProperties, ExtendedProperties.Count);
                }
            }
            #endregion

            #region Legacy methods

            /// <exception cref="VisitorException">If thrown by the visitor.</exception>
#if !BACKEND_MODEL_ONLY
            [System.Diagnostics.DebuggerNonUserCode]
#endif
            public sealed override void Accept(WidgetVisitor visitor)
            {
                visitor.Visit(this);
            }

            /// <exception cref="VisitorException">If thrown by the visitor.</exception>
            protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            /// <exception cref="VisitorException">If thrown by the visitor.</exception>
            protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
            {
                visitor.OnExit(this);
            }

#if !BACKEND_MODEL_ONLY
            /// <summary>
            /// This HTML tag will be used to write the markup text in the client-side.
            /// </summary>
            /// <value>The HTML tag.</value>
            /// <remarks>
            /// For internal use only.
            /// Do not use this method.
            /// </remarks>
            [System.Diagnostics.DebuggerNonUserCode]
            public string HtmlTag
            {
                [System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return "span";
                }
            }
            
            /// <summary>
            /// Gets an array of CSS classes that should be applied to the widget.
            /// This value is based on the <see cref="Style"/> value.
            /// </summary>
            /// <value>Array of CSS classes.</value>
            /// <remarks>
            /// For internal use only.
            /// Do not use this method.
            /// </remarks>
            [System.Diagnostics.DebuggerNonUserCode]
            public string[] CssClasses
            {
                [System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return StringUtils.SafeSplit(Style, ' ');
                }
            }

            /// <summary>
            /// Adds to the specified <see cref="CssPropertyDictionary"/> dictionary the "non-inherited" CSS properties implied by this widget (through its visual properties).
            /// </summary>
            /// <param name="dictionary">
            /// Dictionary where the CSS properties must be added.
            /// </param>
            public void GetCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary)
            {
            }

            /// <summary>
            /// Adds to the specified <see cref="CssPropertyDictionary"/> dictionary the "inherited" CSS properties implied by this widget (through its visual properties).
            /// </summary>
            /// <param name="dictionary">
            /// Dictionary where the CSS properties must be added.
            /// </param>
            public void GetInheritedCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary)
            {
            }
#endif

            #endregion

            /// <summary>
            /// Handles the update of child collections.
            /// </summary>
            /// <param name="collection">Child collection metadata.</param>
            /// <param name="reason">Reason for the update.</param>
            protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
            {
                base.InnerOnAfterCollectionUpdate(collection, reason);
                ModelExtensions.GetDirectChildrenOfType<ServiceStudio.Model.ExtendedProperty>(this).Apply(extProp => extProp.InvalidateSelfVerifyCache());
            }

            /// <summary>
            /// Call the events for the properties marked as MayBeMergedAsProperty that were set.
            /// This method is implemented by the objects that directly inherit from one of the objects marked with a MayBeMergedAsProperty property.
            /// </summary>
            /// <param name="wasSet">Delegate to check if a <see cref="PropertyMetadata"/> was set.</param>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);

                if (wasSet(NamePropertyMetadata))
                {
                    OnPropertyUpdate(NamePropertyMetadata);
                }
                if (wasSet(ValuePropertyMetadata))
                {
                    OnPropertyUpdate(ValuePropertyMetadata);
                }
                if (wasSet(StylePropertyMetadata))
                {
                    OnPropertyUpdate(StylePropertyMetadata);
                }
            }

            /// <summary>
            /// Merge properties.
            /// </summary>
            /// <param name="skippedProperties">Never null.</param>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);

                Text foreignSecondaryKindWidget = (Text)Match.ForeignObject;

                if (MergeExtensions.SkipProperty(Match, NamePropertyMetadata))
                {
                    skippedProperties.Add(NamePropertyMetadata);
                }
                else
                {
                    this.SetName(foreignSecondaryKindWidget.Name, SetReason.Merge);
                }

                if (MergeExtensions.SkipProperty(Match, ValuePropertyMetadata))
                {
                    skippedProperties.Add(ValuePropertyMetadata);
                }
                else
                {
                    SetValue(foreignSecondaryKindWidget.Value, SetReason.Merge);
                }

                if (MergeExtensions.SkipProperty(Match, StylePropertyMetadata))
                {
                    skippedProperties.Add(StylePropertyMetadata);
                }
                else
                {
                    SetStyle(foreignSecondaryKindWidget.Style, SetReason.Merge);
                }
            }

            internal override void ApplyToTextResources(BridaNia.Model.Implementation.VisitTextResource action)
            {
                base.ApplyToTextResources(action);
                if (AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "Value", Value))
                {
                    action("Value", TextResourceType.Property, Value);
                }
            }

            protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
            {
                return StringUtils.IsEmpty(Name);
            }

            public sealed override Scope.ScopeEntry AsScopeEntry(Scope.ScopeEntry parent, AbstractObject context)
            {
                return new WebWidgets.Text.TextScopeEntry(parent, context, this);
            }

            protected override Scope.ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new TextScopeCache(this);
            }

            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);

                if (wasSet(ValuePropertyMetadata) || wasSet(StylePropertyMetadata)) //Required to refresh the BIText preview on render...
                {
                    this.IncreasePreviewGeneration(Model.ContentObjectChangeType.Self);
                    this.IncreaseReferersPreviewGeneration();
                }
            }

            #region ServiceStudio.Model.Interfaces.IObjectWithWritableName Members

            bool IObjectWithWritableName.NameIsOptional => true;

            PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor => NamePropertyDescriptor;

            #endregion

            /// <summary>
            /// Gets a collection of the specific properties.
            /// </summary>
            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if (specificProperties == null)
                    {
                        specificProperties = new List<IPropertyDescriptor>()
                        {
                            NamePropertyDescriptor,
                            ValuePropertyDescriptor,
                            StylePropertyDescriptor,
                            new ChildrenWrapperPropertyDescriptor(ExtendedPropertiesCollectionMetadata.CollectionIndex, "ExtendedProperties")
                        };
                    }

                    return specificProperties;
                }
            }

            /// <summary>
            /// Gets a collection of Property.
            /// </summary>
            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    lock (typeof(Text))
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

            /// <summary>
            /// Returns a reference to the object's style property
            /// </summary>
            /// <returns>the style property descriptor, or null if the style property doesn't exist</returns>
            public override PropertyDescriptor GetStyleProperty()
            {
                return StylePropertyDescriptor;
            }

            /// <summary>
            /// Handle an update to Preview related properties.
            /// </summary>
            /// <param name="metadata">Metadata of the property changed.</param>
            protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata)
            {
                base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);
                if (metadata == NamePropertyMetadata)
                {
                    this.ReferersOfType<Nodes.AjaxRefresh>().Where(e => e.WidgetOrWebBlock == this).Apply(o => o.InvalidateSelfVerifyCache());
                    return;
                }
            }

            /// <summary>
            /// <see cref="PropertyDescriptor"/> that describes the <see cref="IWidgetWithEditableText.Text"/> property.
            /// </summary>
            PropertyDescriptor IWidgetWithEditableText.TextPropertyDescriptor
            {
                get
                {
                    return ValuePropertyDescriptor;
                }
            }

            /// <summary>
            /// Gets or sets the textual representation of an object.
            /// </summary>
            string IWidgetWithEditableText.Text
            {
                get
                {
                    return this.Value;
                }
                set
                {
                    this.Value = value;
                }
            }

            /// <summary>
            /// Gets or sets the textual representation/name of an object.
            /// </summary>
            string ServiceStudio.PluginAPI.Model.UI.IText.Value
            {
                get
                {
                    return Value;
                }
                set
                {
                    Value = value;
                }
            }

            /// <summary>
            /// Gets or sets the text style class.
            /// </summary>
            string ServiceStudio.PluginAPI.Model.UI.IText.Style
            {
                get
                {
                    return Style;
                }
                set
                {
                    Style = value;
                }
            }

            public IEnumerable<string> GetBasicExtendedPropertiesPredefinedValues()
            {
                return this.InnerGetBasicExtendedPropertiesPredefinedValues();
            }

            #region ServiceStudio.PluginAPI.Model.UI.IBuiltinWidget Members

            ServiceStudio.PluginAPI.Model.UI.IBuiltinWidgetKind ServiceStudio.PluginAPI.Model.UI.IBuiltinWidget.Kind => Kind.Instance;

            #endregion
        }
    }
}
