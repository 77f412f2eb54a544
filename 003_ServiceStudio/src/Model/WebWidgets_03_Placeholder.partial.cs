using System;
using SkiaSharp;
using ServiceStudio;
using SysRes = ServiceStudio.Resources.ServiceStudioResources;
using BridaNia.RuntimeCommon;
using System.Collections.Generic;
using System.Collections.Concurrent;
using C5;
using BridaNia.C5;
using System.ComponentModel;
using BridaNia.ObjectKeys;
using BridaNia.Model;
using BridaNia.Internal.Db;
using ServiceStudio.Scope;
using ServiceStudio.DataTypes;
using ServiceStudio.Serialization;
using ServiceStudio.Properties;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;

namespace ServiceStudio.Model
{
    partial class WebWidgets
    {
        partial class ReferencePlaceholder
        {
            /// <summary>
            /// Each reset returns a new scope cache bound to this widget. It adds nothing beyond
            /// the base entries.
            /// </summary>
            override public ScopeCache scopeCacheReset() { return new WebWidgets.ReferencePlaceholder.ReferencePlaceholderScopeCache(this); }
            private class ReferencePlaceholderScopeCache : WebWidgets.AbstractReferenceTopLevelWidget.AbstractReferenceTopLevelWidgetScopeCache
            {
                /// <summary>
                /// This cast always succeeds, because the only constructor takes a
                /// ReferencePlaceholder as its owner.
                /// </summary>
                private WebWidgets.ReferencePlaceholder Owner
                { [System.Diagnostics.DebuggerStepThrough] get { return (WebWidgets.ReferencePlaceholder)owner; } }

                public ReferencePlaceholderScopeCache(WebWidgets.ReferencePlaceholder owner) : base(owner) { }

                /// <summary>
                /// This adds no entries of its own. It is kept as an override point.
                /// </summary>
                override protected void AddEntries()
                {
                    base.AddEntries();
                }

            }

            /// <summary>
            /// A new scope entry is created on every call. It is not cached.
            /// </summary>
            override public ScopeEntry scopeGet(ScopeEntry parent, AbstractObject context)
            { return new WebWidgets.ReferencePlaceholder.ReferencePlaceholderScopeEntry(parent, context, this); }
            private class ReferencePlaceholderScopeEntry : WebWidgets.AbstractReferenceTopLevelWidget.AbstractReferenceTopLevelWidgetScopeEntry
            {
                /// <summary>
                /// This cast holds for the same reason: the only constructor is given a
                /// ReferencePlaceholder.
                /// </summary>
                private WebWidgets.ReferencePlaceholder Owner
                { [System.Diagnostics.DebuggerStepThrough] get { return (WebWidgets.ReferencePlaceholder)OwnerObject; } }

                public ReferencePlaceholderScopeEntry(ScopeEntry parent, AbstractObject context, WebWidgets.ReferencePlaceholder owner) : base(parent, context, owner) { }

            }

            public ReferencePlaceholder(AbstractBranch branch) : base(branch)
            { }

            /// <summary>
            /// A standalone instance with a null branch. OwnerBranch is then passed as-is to the
            /// property validators during deserialization.
            /// </summary>
            public ReferencePlaceholder() : this(null) { }

            public string Height
            {
                [System.Diagnostics.DebuggerStepThrough]
                get { return this._height; }
                set { SetHeight(value); }
            }

            public string MarginTop
            {
                [System.Diagnostics.DebuggerStepThrough]
                get { return this._marginTop; }
                set { SetMarginTop(value); }
            }

            public string MarginLeft
            {
                [System.Diagnostics.DebuggerStepThrough]
                get { return this._marginLeft; }
                set { SetMarginLeft(value); }
            }

            public string Width
            {
                [System.Diagnostics.DebuggerStepThrough]
                get { return this._width; }
                set { SetWidth(value); }
            }

            /// <summary>
            /// The name suggests a flag for this widget or an ancestor, but the code computes
            /// nothing here. It is a plain stored value that defaults to false.
            /// </summary>
            public bool ThisOrAncestorIsAjaxRefreshed
            {
                [System.Diagnostics.DebuggerStepThrough]
                get { return this._thisOrAncestorIsAjaxRefreshed; }
                set { SetThisOrAncestorIsAjaxRefreshed(value); }
            }

            public string Style
            {
                [System.Diagnostics.DebuggerStepThrough]
                get { return this._style; }
                set { SetStyle(value); }
            }

            public string Description
            {
                [System.Diagnostics.DebuggerStepThrough]
                get { return this._description; }
                set { SetDescription(value); }
            }

            public string Name
            {
                [System.Diagnostics.DebuggerStepThrough]
                get { return this._name; }
                set { SetName(value); }
            }

            private string _name;

            private string _description;

            private BridaNia.Model.Implementation.Enumerations.Align _align;

            private string _style;

            private bool _thisOrAncestorIsAjaxRefreshed;

            private string _width;

            private string _marginLeft;

            private string _marginTop;

            private BridaNia.Model.Implementation.Enumerations.EffectiveWidthType _effectiveWidth;

            private BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType _effectiveMarginLeft;

            private string _height;

            private BridaNia.ObjectKeys.ObjectKey _originalKey;

            /// <summary>
            /// This also stays null until the first extended property is added.
            /// </summary>
            private ISSSequence<ReferenceExtendedProperty> _extendedProperties;

            /// <summary>
            /// This stays null until the first child is added. See
            /// AddChildWidgetToChildWidgetsActions.
            /// </summary>
            private ISSSequence<WebWidgets.AbstractReferenceTopLevelWidget> _childWidgets;

            /// <summary>
            /// Types not handled in the switch fall through to the base class. A property added
            /// here needs a case in this method, in GetDefaultValue, in both serializers and in
            /// both merge methods.
            /// </summary>
            override public PropertyMetadata GetPropertyMetadata(PropertyType type)
            {
                switch (type)
                {
                    case PropertyType.Name: return WebWidgets.ReferencePlaceholder.NamePropertyMetadata;
                    case PropertyType.Description: return WebWidgets.ReferencePlaceholder.DescriptionPropertyMetadata;
                    case PropertyType.Align: return WebWidgets.ReferencePlaceholder.AlignPropertyMetadata;
                    case PropertyType.Style: return WebWidgets.ReferencePlaceholder.StylePropertyMetadata;
                    case PropertyType.ThisOrAncestorIsAjaxRefreshed: return WebWidgets.ReferencePlaceholder.ThisOrAncestorIsAjaxRefreshedPropertyMetadata;
                    case PropertyType.Width: return WebWidgets.ReferencePlaceholder.WidthPropertyMetadata;
                    case PropertyType.MarginLeft: return WebWidgets.ReferencePlaceholder.MarginLeftPropertyMetadata;
                    case PropertyType.MarginTop: return WebWidgets.ReferencePlaceholder.MarginTopPropertyMetadata;
                    case PropertyType.EffectiveWidth: return WebWidgets.ReferencePlaceholder.EffectiveWidthPropertyMetadata;
                    case PropertyType.EffectiveMarginLeft: return WebWidgets.ReferencePlaceholder.EffectiveMarginLeftPropertyMetadata;
                    case PropertyType.Height: return WebWidgets.ReferencePlaceholder.HeightPropertyMetadata;
                    case PropertyType.OriginalKey: return WebWidgets.ReferencePlaceholder.OriginalKeyPropertyMetadata;
                }

                return base.GetPropertyMetadata(type);
            }

            /// <summary>
            /// Most defaults are null. Align and the two Effective* enums use their own named
            /// default constants, and the bool defaults to false.
            /// </summary>
            override public object GetDefaultValue(PropertyType type)
            {
                switch (type)
                {
                    case PropertyType.Name: return null;
                    case PropertyType.Description: return null;
                    case PropertyType.Align: return AlignDefaultValue;
                    case PropertyType.Style: return null;
                    case PropertyType.ThisOrAncestorIsAjaxRefreshed: return false;
                    case PropertyType.Width: return null;
                    case PropertyType.MarginLeft: return null;
                    case PropertyType.MarginTop: return null;
                    case PropertyType.EffectiveWidth: return EffectiveWidthDefaultValue;
                    case PropertyType.EffectiveMarginLeft: return EffectiveMarginLeftDefaultValue;
                    case PropertyType.Height: return null;
                    case PropertyType.OriginalKey: return null;
                }

                return base.GetDefaultValue(type);
            }

            /// <summary>
            /// Each value goes through its metadata validator, together with the current value and
            /// the owning branch, before it is stored. The fields are written directly, bypassing
            /// the Set* methods.
            /// </summary>
            override public void DeSerializeProperty(ServiceStudio.Serialization.XmlDeserializer reader, PropertyMetadata property)
            {
                DebugExtensions.And(property != null);
                switch (property.Type)
                {
                    case PropertyType.Name:
                    {
                        _name = NamePropertyMetadata.Validator(reader.ReadStringProperty(), Name, OwnerBranch);
                        break;
                    }
                    case PropertyType.Description:
                    {
                        _description = DescriptionPropertyMetadata.Validator(reader.ReadStringProperty(), Description, OwnerBranch);
                        break;
                    }
                    case PropertyType.Align:
                    {
                        // Enums are read as strings and checked against the descriptor's allowed
                        // values, using the reader's string property table.
                        _align = EnumValidator<BridaNia.Model.Implementation.Enumerations.Align>(reader.ReadStringProperty(), AlignPropertyMetadata.Descriptor, reader.StringProperties);
                        break;
                    }
                    case PropertyType.Style:
                    {
                        _style = StylePropertyMetadata.Validator(reader.ReadStringProperty(), Style, OwnerBranch);
                        break;
                    }
                    case PropertyType.ThisOrAncestorIsAjaxRefreshed:
                    {
                        _thisOrAncestorIsAjaxRefreshed = ThisOrAncestorIsAjaxRefreshedPropertyMetadata.Validator(reader.ReadBoolProperty(), ThisOrAncestorIsAjaxRefreshed, OwnerBranch);
                        break;
                    }
                    case PropertyType.Width:
                    {
                        _width = WidthPropertyMetadata.Validator(reader.ReadStringProperty(), Width, OwnerBranch);
                        break;
                    }
                    case PropertyType.MarginLeft:
                    {
                        _marginLeft = MarginLeftPropertyMetadata.Validator(reader.ReadStringProperty(), MarginLeft, OwnerBranch);
                        break;
                    }
                    case PropertyType.MarginTop:
                    {
                        _marginTop = MarginTopPropertyMetadata.Validator(reader.ReadStringProperty(), MarginTop, OwnerBranch);
                        break;
                    }
                    case PropertyType.EffectiveWidth:
                    {
                        _effectiveWidth = EnumValidator<BridaNia.Model.Implementation.Enumerations.EffectiveWidthType>(reader.ReadStringProperty(), EffectiveWidthPropertyMetadata.Descriptor, reader.StringProperties);
                        break;
                    }
                    case PropertyType.EffectiveMarginLeft:
                    {
                        _effectiveMarginLeft = EnumValidator<BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType>(reader.ReadStringProperty(), EffectiveMarginLeftPropertyMetadata.Descriptor, reader.StringProperties);
                        break;
                    }
                    case PropertyType.Height:
                    {
                        _height = HeightPropertyMetadata.Validator(reader.ReadStringProperty(), Height, OwnerBranch);
                        break;
                    }
                    case PropertyType.OriginalKey:
                    {
                        // The key is parsed from its string form and checked as a UI-type key. The
                        // current OriginalKey is passed in alongside it.
                        _originalKey = KeyPropertyValidator(reader.ReadStringProperty(), OriginalKey, BridaNia.ObjectKeys.ObjectKey.GetKeyType.UI);
                        break;
                    }
                    default:
                    {
                        base.DeSerializeProperty(reader, property);
                        break;
                    }
                }

            }

            /// <summary>
            /// The written form must match what DeSerializeProperty reads back. Enums are written
            /// as strings and the key is converted to a string.
            /// </summary>
            override public void SerializeProperty(ServiceStudio.Serialization.XmlSerializer writer, PropertyType type)
            {
                switch (type)
                {
                    case PropertyType.Name:
                    {
                        writer.WriteStringProperty(XmlStringProperty.Name, Name);
                        break;
                    }
                    case PropertyType.Description:
                    {
                        writer.WriteStringProperty(XmlStringProperty.Description, Description);
                        break;
                    }
                    case PropertyType.Align:
                    {
                        EnumSerializer(writer, Align, AlignPropertyMetadata.Descriptor);
                        break;
                    }
                    case PropertyType.Style:
                    {
                        writer.WriteStringProperty(XmlStringProperty.Style, Style);
                        break;
                    }
                    case PropertyType.ThisOrAncestorIsAjaxRefreshed:
                    {
                        writer.WriteBoolProperty(XmlBoolProperty.ThisOrAncestorIsAjaxRefreshed, ThisOrAncestorIsAjaxRefreshed);
                        break;
                    }
                    case PropertyType.Width:
                    {
                        writer.WriteStringProperty(XmlStringProperty.Width, Width);
                        break;
                    }
                    case PropertyType.MarginLeft:
                    {
                        writer.WriteStringProperty(XmlStringProperty.MarginLeft, MarginLeft);
                        break;
                    }
                    case PropertyType.MarginTop:
                    {
                        writer.WriteStringProperty(XmlStringProperty.MarginTop, MarginTop);
                        break;
                    }
                    case PropertyType.EffectiveWidth:
                    {
                        EnumSerializer(writer, EffectiveWidth, EffectiveWidthPropertyMetadata.Descriptor);
                        break;
                    }
                    case PropertyType.EffectiveMarginLeft:
                    {
                        EnumSerializer(writer, EffectiveMarginLeft, EffectiveMarginLeftPropertyMetadata.Descriptor);
                        break;
                    }
                    case PropertyType.Height:
                    {
                        writer.WriteStringProperty(XmlStringProperty.Height, Height);
                        break;
                    }
                    case PropertyType.OriginalKey:
                    {
                        // The key is converted to a string here. On load it is parsed back by
                        // KeyPropertyValidator.
                        writer.WriteStringProperty(XmlStringProperty.OriginalKey, ObjectKeys.ConvertKeyToString(OriginalKey));
                        break;
                    }
                    default:
                    {
                        base.SerializeProperty(writer, type);
                        break;
                    }
                }

            }

            /// <summary>
            /// The properties are captured in the same fixed order used by SetMergeState, and then
            /// the base state is captured. Keep both lists in step.
            /// </summary>
            override protected void GetMergeState(DiffMerger merger)
            {
                GetProperty(merger, PropertyType.Name);
                GetProperty(merger, PropertyType.Description);
                GetProperty(merger, PropertyType.Align);
                GetProperty(merger, PropertyType.Style);
                GetProperty(merger, PropertyType.ThisOrAncestorIsAjaxRefreshed);
                GetProperty(merger, PropertyType.Width);
                GetProperty(merger, PropertyType.MarginLeft);
                GetProperty(merger, PropertyType.MarginTop);
                GetProperty(merger, PropertyType.EffectiveWidth);
                GetProperty(merger, PropertyType.EffectiveMarginLeft);
                GetProperty(merger, PropertyType.Height);
                GetProperty(merger, PropertyType.OriginalKey);
                base.GetMergeState(merger);
            }

            /// <summary>
            /// The order must mirror GetMergeState, so that each captured value is restored to the
            /// same property.
            /// </summary>
            override protected void SetMergeState(DiffMerger merger)
            {
                SetProperty(merger, PropertyType.Name);
                SetProperty(merger, PropertyType.Description);
                SetProperty(merger, PropertyType.Align);
                SetProperty(merger, PropertyType.Style);
                SetProperty(merger, PropertyType.ThisOrAncestorIsAjaxRefreshed);
                SetProperty(merger, PropertyType.Width);
                SetProperty(merger, PropertyType.MarginLeft);
                SetProperty(merger, PropertyType.MarginTop);
                SetProperty(merger, PropertyType.EffectiveWidth);
                SetProperty(merger, PropertyType.EffectiveMarginLeft);
                SetProperty(merger, PropertyType.Height);
                SetProperty(merger, PropertyType.OriginalKey);
                base.SetMergeState(merger);
            }

            /// <summary>
            /// This adds no copy state beyond the base.
            /// </summary>
            override protected void SetCopyState(VersionCopy copier)
            {
                base.SetCopyState(copier);
            }

            /// <summary>
            /// Inline creation is allowed when either child collection permits an inline add. Here
            /// null means "not allowed".
            /// </summary>
            override protected ScopeCapability CreationAllowsInlineEditCapability(ScopeEntry scope, AbstractObject context)
            { return (AddChildWidgetToChildWidgetsAllowedInlineEdit(scope, context) != null) || (AddExtendedPropertyToExtendedPropertiesAllowedInlineEdit(scope, context) != null); }

            /// <summary>
            /// The decision depends on which collection of the parent holds this widget. Unknown
            /// collection names fall back to the base class.
            /// </summary>
            override protected ScopeCapability CreationAllowsForParentCapability(ScopeEntry scope, AbstractObject context)
            {
                switch (OwnerCollection.CollectionName)
                {
                    case XmlCollection.ChildWidgets: return AddChildWidgetToChildWidgetsAllowsForParentCapability(scope, context);
                    case XmlCollection.ExtendedProperties: return AddExtendedPropertyToExtendedPropertiesAllowsForParentCapability(scope, context);
                }

                return base.CreationAllowsForParentCapability(scope, context);
            }

            /// <summary>
            /// As above, the collection that owns this widget decides whether inline removal is
            /// allowed.
            /// </summary>
            override protected ScopeCapability RemovalAllowsInlineEditCapability(ScopeEntry scope, AbstractObject context)
            {
                switch (OwnerCollection.CollectionName)
                {
                    case XmlCollection.ChildWidgets: return RemoveChildWidgetFromChildWidgetsAllowedInlineEdit(scope, context);
                    case XmlCollection.ExtendedProperties: return RemoveExtendedPropertyFromExtendedPropertiesAllowedInlineEdit(scope, context);
                }

                return base.RemovalAllowsInlineEditCapability(scope, context);
            }

            override public CollectionKindMetadata GetChildCollectionCreateMetadata(ScopeEntry scope, AbstractObject context, string collectionName)
            {
                switch (collectionName)
                {
                    case XmlCollection.ChildWidgets: return GetCreate_ChildWidgetsMetadata(scope, context);
                    case XmlCollection.ExtendedProperties: return GetCreate_ExtendedPropertiesMetadata(scope, context);
                }

                return base.GetChildCollectionCreateMetadata(scope, context, collectionName);
            }

            /// <summary>
            /// The collection is created lazily, because it may still be null. AndCheckResult
            /// asserts that the add succeeded.
            /// </summary>
            protected override void AddChildWidgetToChildWidgetsActions(WebWidgets.AbstractReferenceTopLevelWidget child)
            {
                ChildWidgets = Collections.Initialize(ChildWidgets, this, WebWidgets.ReferencePlaceholder.ChildWidgetsCollectionMetadata, null);
                DebugExtensions.AndCheckResult(((C5.IList<WebWidgets.AbstractReferenceTopLevelWidget>)ChildWidgets).Add(child));
            }

            protected override void AddReferenceExtendedPropertyToExtendedPropertiesActions(ReferenceExtendedProperty child)
            {
                ExtendedProperties = Collections.Initialize(ExtendedProperties, this, WebWidgets.ReferencePlaceholder.ExtendedPropertiesCollectionMetadata, null);
                DebugExtensions.AndCheckResult(((C5.IList<ReferenceExtendedProperty>)ExtendedProperties).Add(child));
            }

            /// <summary>
            /// This assumes the collection exists and that the index is in range. A removal should
            /// only follow an earlier add.
            /// </summary>
            protected override void RemoveChildWidgetFromChildWidgetsActions(int indexInParent)
            { ((C5.IList<WebWidgets.AbstractReferenceTopLevelWidget>)ChildWidgets).RemoveAt(indexInParent); }

            protected override void RemoveReferenceExtendedPropertyFromExtendedPropertiesActions(int indexInParent)
            { ((C5.IList<ReferenceExtendedProperty>)ExtendedProperties).RemoveAt(indexInParent); }

            /// <summary>
            /// Maps a requested element type to the collections that can hold it. Only
            /// IIntermediateObject and IReferenceElement also search the extended properties, and
            /// the two list them in opposite orders. Any type not listed is passed to the selector
            /// check and yields nothing.
            /// </summary>
            override protected IEnumerable<CollectionMetadata> OwnedCollections<Type>()
            {
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return WebWidgets.ReferencePlaceholder.ChildWidgetsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomObject))
                {
                    yield return WebWidgets.ReferencePlaceholder.ChildWidgetsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
                {
                    yield return WebWidgets.ReferencePlaceholder.ChildWidgetsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
                {
                    yield return WebWidgets.ReferencePlaceholder.ChildWidgetsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
                {
                    yield return WebWidgets.ReferencePlaceholder.ChildWidgetsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    yield return WebWidgets.ReferencePlaceholder.ExtendedPropertiesCollectionMetadata;
                    yield return WebWidgets.ReferencePlaceholder.ChildWidgetsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
                {
                    yield return WebWidgets.ReferencePlaceholder.ChildWidgetsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return WebWidgets.ReferencePlaceholder.ChildWidgetsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
                {
                    yield return WebWidgets.ReferencePlaceholder.ChildWidgetsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IPlaceholderWidget))
                {
                    yield return WebWidgets.ReferencePlaceholder.ChildWidgetsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
                {
                    yield return WebWidgets.ReferencePlaceholder.ChildWidgetsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceElement))
                {
                    yield return WebWidgets.ReferencePlaceholder.ChildWidgetsCollectionMetadata;
                    yield return WebWidgets.ReferencePlaceholder.ExtendedPropertiesCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerPlaceholderWidget))
                {
                    yield return WebWidgets.ReferencePlaceholder.ChildWidgetsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerWebBlockInstanceWidget))
                {
                    yield return WebWidgets.ReferencePlaceholder.ChildWidgetsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ISignatureVisibleReferenceElement))
                {
                    yield return WebWidgets.ReferencePlaceholder.ChildWidgetsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IUserVisibleReferenceElement))
                {
                    yield return WebWidgets.ReferencePlaceholder.ChildWidgetsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
                {
                    yield return WebWidgets.ReferencePlaceholder.ChildWidgetsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget))
                {
                    yield return WebWidgets.ReferencePlaceholder.ChildWidgetsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
                {
                    yield return WebWidgets.ReferencePlaceholder.ChildWidgetsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable))
                {
                    yield return WebWidgets.ReferencePlaceholder.ChildWidgetsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(WebWidgets.AbstractReferenceWebBlockInstance))
                {
                    yield return WebWidgets.ReferencePlaceholder.ChildWidgetsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(WebWidgets.ReferenceImage))
                {
                    yield return WebWidgets.ReferencePlaceholder.ChildWidgetsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(WebWidgets.ReferencePlaceholder))
                {
                    yield return WebWidgets.ReferencePlaceholder.ChildWidgetsCollectionMetadata; yield break;
                }

                // For unlisted types, the check runs the first time the sequence is enumerated,
                // not when the method is called.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                yield break;
            }

        }

    }

}
