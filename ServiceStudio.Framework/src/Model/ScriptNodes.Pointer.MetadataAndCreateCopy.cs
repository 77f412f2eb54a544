/*
 * Declares the persisted properties of the Pointer script node and how they are loaded and listed.
 * Each property has a private backing field, a descriptor that gives its name, group and hint, a
 * CollectionMetadata slot under the inherited MetadataCollectionMetadata, and a PropertyMetadata
 * that ties the type information to getter and setter lambdas over the field. During XML loading,
 * LoadProperty matches the incoming metadata by reference and routes seven expression properties
 * to their Set* methods as raw strings; all other properties go to the base class. The public
 * properties read their fields directly but write through SetField with the matching metadata. The
 * static collection methods report which child slots a Pointer exposes: overall, per interface
 * view, and for expressions only.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Properties;
using ServiceStudio.Scope;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.CrashAPI;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Serialization;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Plugins;
using ServiceStudio.Model;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Commands;
using System.Text;
using BridaNia.Model.Implementation;
using BridaNia.Model.Types;
using BridaNia.Model.Concurrency;
using Environment = System.Environment;
using System.Xml.Serialization;
using BridaNia.Internal.Db;
using BridaNia.SOAP.Introspection;
using ServiceStudio.UserSettings;
using BridaNia.Model;
using BridaNia.Model.Data;

namespace ServiceStudio.Model
{
    public static partial class ScriptNodes
    {
    #region Nested type: Pointer
    public sealed partial class Pointer : AbstractPointer
    {
        /// <summary>
        /// An explicit static constructor, even an empty one, stops the C# compiler from marking
        /// the type beforefieldinit. The metadata statics below are therefore initialized exactly
        /// when the type is first used, not at an earlier point the runtime may choose.
        /// </summary>
        static Pointer() {
        }

        /// <summary>
        /// Parameterless constructor, used by CreateCopy to produce a blank instance.
        /// </summary>
        public Pointer()
        {
        }

        /// <summary>
        /// Attaches the new pointer to a parent and forwards originalModuleName to AbstractPointer.
        /// </summary>
        public Pointer(Interfaces.IParent<AbstractNode> parent, string originalModuleName) : base(parent, originalModuleName)
        {
        }

        /// <summary>
        /// Returns a fresh Pointer built with the parameterless constructor. None of this
        /// instance's fields, and no parent, are carried over by this method.
        /// </summary>
        protected override Interfaces.IObject CreateCopy()
        {
            return new Pointer();
        }

        /// <summary>
        /// XmlIgnore keeps System.Xml.Serialization from touching the field; its value is read and
        /// written through TargetPropertyMetadata and the Target property instead.
        /// </summary>
        [XmlIgnore]
        private AbstractExpression _target;
        /// <summary>
        /// Slot for Target, nested under the inherited MetadataCollectionMetadata. It is listed
        /// both in GetChildrenStaticCollection and in GetExpressionsStaticCollection.
        /// </summary>
        private static readonly CollectionMetadata TargetCollectionMetadata = new CollectionMetadata("Target", MetadataCollectionMetadata, false, true, () => AbstractObject.EmptyLoadFunction);
        /// <summary>
        /// Target is the only property here whose descriptor is built inline as a
        /// MetadataDescriptor with a resource description, rather than from a separate hint and
        /// PropertyDescriptor field. The accessor lambdas read and write _target directly and skip
        /// SetField. The initial value is null. LoadProperty compares against this exact instance,
        /// so it must stay a single static object.
        /// </summary>
        private static readonly PropertyMetadata TargetPropertyMetadata = new PropertyMetadata(new MetadataDescriptor("Target", "Target", Resources.Pointer_Target_MetadataDescription, MetadataCategories.BridaNia, false, false, false), new PropertyTypeInformation(PropertyTypes.Expression), TargetCollectionMetadata, new Accessors { Setter = (Pointer obj, AbstractExpression val) => obj._target = val, Getter = (Pointer obj) => obj._target, InitialValueGetter = (Interfaces.IObject obj) => null }, false, new ModuleReference(), DomainMode.Read, null);
        [XmlIgnore]
        private AbstractExpression _textPosition;
        /// <summary>
        /// The hint text is read from resources once, when the type initializes, and CultureCreator
        /// then wraps it for the descriptor below.
        /// </summary>
        private static readonly string TextPositionPropertyHint =
            Resources.TutorialPointerTextPositionPropertyHint;

        /// <summary>
        /// TextPosition is grouped under "Target", as are Target, FolderName, CustomObjectKindName
        /// and PropertyValue. TargetX, TargetY and Location are grouped under "Position", and
        /// ShowAt and HideAt under "Display".
        /// </summary>
        private static readonly PropertyDescriptor TextPositionPropertyDescriptor = new PropertyDescriptor("TextPosition", "Target", CultureCreator.Instance.From(TextPositionPropertyHint), MetadataCategories.BridaNia, false, true, false);
        private static readonly CollectionMetadata TextPositionCollectionMetadata = new CollectionMetadata("TextPosition", MetadataCollectionMetadata, false, true, () => AbstractObject.EmptyLoadFunction);
        private static readonly PropertyMetadata TextPositionPropertyMetadata = new PropertyMetadata(TextPositionPropertyDescriptor, new PropertyTypeInformation(PropertyTypes.Expression), TextPositionCollectionMetadata, new Accessors { Getter = (Pointer obj) => obj._textPosition, Setter = (Pointer obj, AbstractExpression val) => obj._textPosition = val, InitialValueGetter = (Interfaces.IObject obj) => null }, false, new ModuleReference(), DomainMode.Read, null);
        [XmlIgnore]
        private AbstractExpression _folderName;
        private static readonly string FolderNamePropertyHint = Resources.WidgetFolderNameProperyHint;
        private static readonly PropertyDescriptor FolderNamePropertyDescriptor = new PropertyDescriptor("FolderName", "Target", CultureCreator.Instance.From(FolderNamePropertyHint), MetadataCategories.BridaNia, false, true, false);
        private static readonly CollectionMetadata FolderNameCollectionMetadata = new CollectionMetadata("FolderName", MetadataCollectionMetadata, false, true, () => AbstractObject.EmptyLoadFunction);
        /// <summary>
        /// FolderName is the only property in this class whose type information carries
        /// AttributeValueIsRequired, so the property system can flag it when it is left empty.
        /// </summary>
        private static readonly PropertyMetadata FolderNamePropertyMetadata = new PropertyMetadata(FolderNamePropertyDescriptor, new PropertyTypeInformation(PropertyTypes.Expression, null, new AttributeValueIsRequired(), null), FolderNameCollectionMetadata, new Accessors { Getter = (Pointer obj) => obj._folderName, Setter = (Pointer obj, AbstractExpression val) => obj._folderName = val, InitialValueGetter = (Interfaces.IObject obj) => null }, false, new ModuleReference(), DomainMode.Read, null);
        [XmlIgnore]
        private AbstractExpression _targetX;
        private static readonly string TargetXPropertyHint = Resources.TutorialPointerTargetXPropertyHint;
        /// <summary>
        /// TargetX and TargetY are expressions, not integers, so a coordinate can be computed
        /// instead of fixed.
        /// </summary>
        private static readonly PropertyDescriptor TargetXPropertyDescriptor = new PropertyDescriptor("TargetX", "Position", CultureCreator.Instance.From(TargetXPropertyHint), MetadataCategories.BridaNia, false, true, false);
        private static readonly CollectionMetadata TargetXCollectionMetadata = new CollectionMetadata("TargetX", MetadataCollectionMetadata, false, true, () => AbstractObject.EmptyLoadFunction);
        private static readonly PropertyMetadata TargetXPropertyMetadata = new PropertyMetadata(TargetXPropertyDescriptor, new PropertyTypeInformation(PropertyTypes.Expression), TargetXCollectionMetadata, new Accessors { Getter = (Pointer obj) => obj._targetX, Setter = (Pointer obj, AbstractExpression val) => obj._targetX = val, InitialValueGetter = (Interfaces.IObject obj) => null }, false, new ModuleReference(), DomainMode.Read, null);
        [XmlIgnore]
        private AbstractExpression _targetY;
        private static readonly string TargetYPropertyHint = Resources.TutorialPointerTargetYPropertyHint;
        private static readonly PropertyDescriptor TargetYPropertyDescriptor = new PropertyDescriptor("TargetY", "Position", CultureCreator.Instance.From(TargetYPropertyHint), MetadataCategories.BridaNia, false, true, false);
        private static readonly CollectionMetadata TargetYCollectionMetadata = new CollectionMetadata("TargetY", MetadataCollectionMetadata, false, true, () => AbstractObject.EmptyLoadFunction);
        private static readonly PropertyMetadata TargetYPropertyMetadata = new PropertyMetadata(TargetYPropertyDescriptor, new PropertyTypeInformation(PropertyTypes.Expression), TargetYCollectionMetadata, new Accessors { Getter = (Pointer obj) => obj._targetY, Setter = (Pointer obj, AbstractExpression val) => obj._targetY = val, InitialValueGetter = (Interfaces.IObject obj) => null }, false, new ModuleReference(), DomainMode.Read, null);
        [XmlIgnore]
        private BridaNia.Model.Implementation.Enumerations.PointerLocation _location;
        private static readonly string LocationPropertyHint = Resources.TutorialPointerLocationPropertyHint;
        private static readonly PropertyDescriptor LocationPropertyDescriptor = new PropertyDescriptor("Location", "Position", CultureCreator.Instance.From(LocationPropertyHint), MetadataCategories.BridaNia, false, false, false);
        /// <summary>
        /// This slot is internal, not private. Its third constructor argument is true, unlike every
        /// other slot here. It does not appear in GetChildrenStaticCollection or in
        /// GetExpressionsStaticCollection.
        /// </summary>
        internal static readonly CollectionMetadata LocationCollectionMetadata = new CollectionMetadata("Location", MetadataCollectionMetadata, true, true, () => AbstractObject.EmptyLoadFunction);
        /// <summary>
        /// Location is a static list of fourteen choices. Each StaticValue pairs a localized label
        /// with a stored token such as "Top_Right", plus a description that is empty except for the
        /// four corner values (Top_Right, Top_Left, Bottom_Right, Bottom_Left). Unlike the other
        /// properties, the initial value is the instance's LocationDefaultValue, not null.
        /// </summary>
        private static readonly PropertyMetadata LocationPropertyMetadata = new PropertyMetadata(LocationPropertyDescriptor, new PropertyTypeInformation(PropertyTypes.StaticList, new List<StaticListProperties.StaticValue> { new StaticListProperties.StaticValue(Resources.PointerLocation_Bottom, "Bottom", ""), new StaticListProperties.StaticValue(Resources.PointerLocation_Top, "Top", ""), new StaticListProperties.StaticValue(Resources.PointerLocation_Center, "Center", ""), new StaticListProperties.StaticValue(Resources.PointerLocation_Right, "Right", ""), new StaticListProperties.StaticValue(Resources.PointerLocation_Left, "Left", ""), new StaticListProperties.StaticValue(Resources.PointerLocation_TopRight, "Top_Right", Resources.PointerLocation_TopRightValueDescription), new StaticListProperties.StaticValue(Resources.PointerLocation_TopLeft, "Top_Left", Resources.PointerLocation_TopLeftValueDescription), new StaticListProperties.StaticValue(Resources.PointerLocation_BottomRight, "Bottom_Right", Resources.PointerLocation_BottomRightValueDescription), new StaticListProperties.StaticValue(Resources.PointerLocation_BottomLeft, "Bottom_Left", Resources.PointerLocation_BottomLeftValueDescription), new StaticListProperties.StaticValue(Resources.PointerLocation_LocationCenterTop, "Center_Top", ""), new StaticListProperties.StaticValue(Resources.PointerLocation_LocationCenterRight, "Center_Right", ""), new StaticListProperties.StaticValue(Resources.PointerLocation_LocationCenterBottom, "Center_Bottom", ""), new StaticListProperties.StaticValue(Resources.PointerLocation_LocationCenterLeft, "Center_Left", ""), new StaticListProperties.StaticValue(Resources.PointerLocation_SpecifyLocation, "Specify_Location", "")}), LocationCollectionMetadata, new Accessors { InitialValueGetter = (Interfaces.IObject obj) => ((Pointer)obj).LocationDefaultValue, Getter = (Pointer obj) => obj._location, Setter = (Pointer obj, BridaNia.Model.Implementation.Enumerations.PointerLocation val) => obj._location = val }, false, new ModuleReference(), DomainMode.Read, null);
        /// <summary>
        /// Nullable, so null stands for "not set" and is also the initial value given by
        /// ShowAtPropertyMetadata.
        /// </summary>
        [XmlIgnore]
        private int? _showAt;
        private static readonly string ShowAtPropertyHint = Resources.TutorialPointerShowAtPropertyHint;
        private static readonly PropertyDescriptor ShowAtPropertyDescriptor = new PropertyDescriptor("ShowAt", "Display", CultureCreator.Instance.From(ShowAtPropertyHint), MetadataCategories.BridaNia, false, true, false);
        private static readonly CollectionMetadata ShowAtCollectionMetadata = new CollectionMetadata("ShowAt", MetadataCollectionMetadata, false, true, () => AbstractObject.EmptyLoadFunction);
        /// <summary>
        /// Typed as Integer rather than Expression, so ShowAt holds a literal number. It is not
        /// listed among the expression slots and has no branch in LoadProperty.
        /// </summary>
        private static readonly PropertyMetadata ShowAtPropertyMetadata = new PropertyMetadata(ShowAtPropertyDescriptor, new PropertyTypeInformation(PropertyTypes.Integer), ShowAtCollectionMetadata, new Accessors { Getter = (Pointer obj) => obj._showAt, Setter = (Pointer obj, int? val) => obj._showAt = val, InitialValueGetter = (Interfaces.IObject obj) => null }, false, new ModuleReference(), DomainMode.Read, null);
        [XmlIgnore]
        private int? _hideAt;
        private static readonly string HideAtPropertyHint = Resources.TutorialPointerHideAtPropertyHint;
        private static readonly PropertyDescriptor HideAtPropertyDescriptor = new PropertyDescriptor("HideAt", "Display", CultureCreator.Instance.From(HideAtPropertyHint), MetadataCategories.BridaNia, false, true, false);
        private static readonly CollectionMetadata HideAtCollectionMetadata = new CollectionMetadata("HideAt", MetadataCollectionMetadata, false, true, () => AbstractObject.EmptyLoadFunction);
        /// <summary>
        /// Same shape as ShowAt. The two values are independent, and nothing in this class checks
        /// how HideAt relates to ShowAt.
        /// </summary>
        private static readonly PropertyMetadata HideAtPropertyMetadata = new PropertyMetadata(HideAtPropertyDescriptor, new PropertyTypeInformation(PropertyTypes.Integer), HideAtCollectionMetadata, new Accessors { Getter = (Pointer obj) => obj._hideAt, Setter = (Pointer obj, int? val) => obj._hideAt = val, InitialValueGetter = (Interfaces.IObject obj) => null }, false, new ModuleReference(), DomainMode.Read, null);
        [XmlIgnore]
        private AbstractExpression _customObjectKindName;
        private static readonly string CustomObjectKindNamePropertyHint = Resources.PointerCustomObjectKindNameProperyHint;
        private static readonly PropertyDescriptor CustomObjectKindNamePropertyDescriptor = new PropertyDescriptor("CustomObjectKindName", "Target", CultureCreator.Instance.From(CustomObjectKindNamePropertyHint), MetadataCategories.BridaNia, false, true, false);
        private static readonly CollectionMetadata CustomObjectKindNameCollectionMetadata = new CollectionMetadata("CustomObjectKindName", MetadataCollectionMetadata, false, true, () => AbstractObject.EmptyLoadFunction);
        private static readonly PropertyMetadata CustomObjectKindNamePropertyMetadata = new PropertyMetadata(CustomObjectKindNamePropertyDescriptor, new PropertyTypeInformation(PropertyTypes.Expression), CustomObjectKindNameCollectionMetadata, new Accessors { Getter = (Pointer obj) => obj._customObjectKindName, Setter = (Pointer obj, AbstractExpression val) => obj._customObjectKindName = val, InitialValueGetter = (Interfaces.IObject obj) => null }, false, new ModuleReference(), DomainMode.Read, null);
        [XmlIgnore]
        private AbstractExpression _propertyValue;
        private static readonly string PropertyValuePropertyHint = Resources.PointerPropertyValueProperyHint;
        private static readonly PropertyDescriptor PropertyValuePropertyDescriptor = new PropertyDescriptor("PropertyValue", "Target", CultureCreator.Instance.From(PropertyValuePropertyHint), MetadataCategories.BridaNia, false, true, false);
        private static readonly CollectionMetadata PropertyValueCollectionMetadata = new CollectionMetadata("PropertyValue", MetadataCollectionMetadata, false, true, () => AbstractObject.EmptyLoadFunction);
        private static readonly PropertyMetadata PropertyValuePropertyMetadata = new PropertyMetadata(PropertyValuePropertyDescriptor, new PropertyTypeInformation(PropertyTypes.Expression), PropertyValueCollectionMetadata, new Accessors { Getter = (Pointer obj) => obj._propertyValue, Setter = (Pointer obj, AbstractExpression val) => obj._propertyValue = val, InitialValueGetter = (Interfaces.IObject obj) => null }, false, new ModuleReference(), DomainMode.Read, null);

        /// <summary>
        /// Dispatches on the metadata object by reference equality. For each of the seven
        /// expression properties, it reads the raw attribute text with loader.GetString, hands it
        /// to the matching Set* method, and returns at once so the base class does not load the
        /// same property a second time. For example, when the property is TargetXPropertyMetadata,
        /// the text goes to SetTargetX and the method stops there.
        /// </summary>
        protected override void LoadProperty(XmlReader loader, PropertyMetadata property)
        {
            if (property == TargetPropertyMetadata)
            {
                SetTarget(loader.GetString(TargetPropertyMetadata));
                return;
            }

            if (property == TextPositionPropertyMetadata)
            {
                SetTextPosition(loader.GetString(TextPositionPropertyMetadata));
                return;
            }

            if (property == FolderNamePropertyMetadata)
            {
                SetFolderName(loader.GetString(FolderNamePropertyMetadata));
                return;
            }

            if (property == TargetXPropertyMetadata)
            {
                SetTargetX(loader.GetString(TargetXPropertyMetadata));
                return;
            }

            if (property == TargetYPropertyMetadata)
            {
                SetTargetY(loader.GetString(TargetYPropertyMetadata));
                return;
            }

            if (property == CustomObjectKindNamePropertyMetadata)
            {
                SetCustomObjectKindName(loader.GetString(CustomObjectKindNamePropertyMetadata));
                return;
            }

            if (property == PropertyValuePropertyMetadata)
            {
                SetPropertyValue(loader.GetString(PropertyValuePropertyMetadata));
                return;
            }

            // Location, ShowAt, HideAt and every inherited property reach this call, so the base
            // class decides how they are read.
            base.LoadProperty(loader, property);
        }
        /// <summary>
        /// The getter returns the field directly. The setter goes through SetField with
        /// TargetPropertyMetadata, which is the path for changes made through the public API; the
        /// accessor lambdas in the metadata assign the field without it. The other public
        /// properties below follow the same pattern.
        /// </summary>
        public AbstractExpression Target
        {
            get {
				return _target;
			}
            set {
				SetField(TargetPropertyMetadata, ref _target, value);
			}
        }

        public AbstractExpression TextPosition
        {
            get {
				return _textPosition;
			}
            set {
				SetField(TextPositionPropertyMetadata, ref _textPosition, value);
			}
        }

        public AbstractExpression FolderName
        {
            get {
				return _folderName;
			}
            set {
				SetField(FolderNamePropertyMetadata, ref _folderName, value);
			}
        }

        public AbstractExpression TargetX
        {
            get {
				return _targetX;
			}
            set {
				SetField(TargetXPropertyMetadata, ref _targetX, value);
			}
        }

        public AbstractExpression TargetY
        {
            get {
				return _targetY;
			}
            set {
				SetField(TargetYPropertyMetadata, ref _targetY, value);
			}
        }

        /// <summary>
        /// Null means no value has been chosen. Assigning null goes through SetField like any other
        /// value.
        /// </summary>
        public int? ShowAt
        {
            get {
				return _showAt;
			}
            set {
				SetField(ShowAtPropertyMetadata, ref _showAt, value);
			}
        }

        public int? HideAt
        {
            get {
				return _hideAt;
			}
            set {
				SetField(HideAtPropertyMetadata, ref _hideAt, value);
			}
        }

        public AbstractExpression CustomObjectKindName
        {
            get {
				return _customObjectKindName;
			}
            set {
				SetField(CustomObjectKindNamePropertyMetadata, ref _customObjectKindName, value);
			}
        }

        public AbstractExpression PropertyValue
        {
            get {
				return _propertyValue;
			}
            set {
				SetField(PropertyValuePropertyMetadata, ref _propertyValue, value);
			}
        }

        /// <summary>
        /// The "new" modifier hides the base class's static method of the same name, so callers get
        /// this list only when they call it through Pointer. It yields text resources, metadata and
        /// links first, then the seven expression slots. Location, ShowAt and HideAt have no slot
        /// here.
        /// </summary>
        public new static IEnumerable<CollectionMetadata> GetChildrenStaticCollection()
        {
            yield return TextResourcesCollectionMetadata;
            yield return AbstractPointer.MetadataCollectionMetadata;
            yield return AbstractNode.LinksCollectionMetadata;
            yield return TargetCollectionMetadata;
            yield return TextPositionCollectionMetadata;
            yield return FolderNameCollectionMetadata;
            yield return TargetXCollectionMetadata;
            yield return TargetYCollectionMetadata;
            yield return CustomObjectKindNameCollectionMetadata;
            yield return PropertyValueCollectionMetadata;
        }

        /// <summary>
        /// Narrows the child slots to one interface view. IIntermediateObject yields metadata and
        /// links, and IObjectWithMetadata yields links only. Any other type is passed to
        /// CheckIfTypeIsInTypesForESpaceElementSelector and yields nothing. Because this is an
        /// iterator, the type check runs when enumeration starts, not when the method is called.
        /// The type parameter named Type hides System.Type here, so typeof(Type) means the generic
        /// argument.
        /// </summary>
        public new static IEnumerable<CollectionMetadata> GetChildrenStaticCollection<Type>() where Type : Interfaces.IObject
        {
            if (typeof(Type) == typeof(Interfaces.IIntermediateObject))
            {
                yield return AbstractPointer.MetadataCollectionMetadata;
                yield return AbstractNode.LinksCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IObjectWithMetadata))
            {
                yield return AbstractNode.LinksCollectionMetadata;
                yield break;
            }
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        /// <summary>
        /// Unlike the children overload, IIntermediateObject yields only MetadataCollectionMetadata
        /// here, without links. IObjectWithMetadata again yields only links, and other types go to
        /// the same deferred check.
        /// </summary>
        public static IEnumerable<CollectionMetadata> GetMetadataStaticCollection<Type>() where Type : Interfaces.IObject
        {
            if (typeof(Type) == typeof(Interfaces.IIntermediateObject))
            {
                yield return AbstractPointer.MetadataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IObjectWithMetadata))
            {
                yield return AbstractNode.LinksCollectionMetadata;
                yield break;
            }
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        /// <summary>
        /// Lists exactly the seven expression-typed slots, in the same order they appear in
        /// GetChildrenStaticCollection. The integer and static-list properties are left out.
        /// </summary>
        public static IEnumerable<CollectionMetadata> GetExpressionsStaticCollection()
        {
            yield return TargetCollectionMetadata;
            yield return TextPositionCollectionMetadata;
            yield return FolderNameCollectionMetadata;
            yield return TargetXCollectionMetadata;
            yield return TargetYCollectionMetadata;
            yield return CustomObjectKindNameCollectionMetadata;
            yield return PropertyValueCollectionMetadata;
        }
    }
    #endregion
    }
}
