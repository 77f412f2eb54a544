using System;
using SkiaSharp;
using ServiceStudio;
using BridaNia.RuntimeCommon;
using System.Collections.Generic;
using System.Collections.Concurrent;
using C5;
using C5;
using System.ComponentModel;
using BridaNia.ObjectKeys;
using PropertyType = BridaNia.MetaModel.Enumerations.PropertyType;
using BridaNia.Model;
using BridaNia.Internal.Db;
using ServiceStudio.Scope;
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


            /// <summary>
            /// Types not handled in the switch fall through to the base class. A property added
            /// here needs a case in this method, in GetDefaultValue, in both serializers and in
            /// both merge methods.
            /// </summary>
            override public PropertyMetadata GetPropertyMetadata(PropertyType type)
            {
                switch (type)
                {
                    case BridaNia.MetaModel.Enumerations.PropertyType.Name: return WebWidgets.ReferencePlaceholder.NamePropertyMetadata;
                    case BridaNia.MetaModel.Enumerations.PropertyType.Description: return WebWidgets.ReferencePlaceholder.DescriptionPropertyMetadata;
                    case BridaNia.MetaModel.Enumerations.PropertyType.Align: return WebWidgets.ReferencePlaceholder.AlignPropertyMetadata;
                    case BridaNia.MetaModel.Enumerations.PropertyType.Style: return WebWidgets.ReferencePlaceholder.StylePropertyMetadata;
                    case BridaNia.MetaModel.Enumerations.PropertyType.ThisOrAncestorIsAjaxRefreshed: return WebWidgets.ReferencePlaceholder.ThisOrAncestorIsAjaxRefreshedPropertyMetadata;
                    case BridaNia.MetaModel.Enumerations.PropertyType.Width: return WebWidgets.ReferencePlaceholder.WidthPropertyMetadata;
                    case BridaNia.MetaModel.Enumerations.PropertyType.MarginLeft: return WebWidgets.ReferencePlaceholder.MarginLeftPropertyMetadata;
                    case BridaNia.MetaModel.Enumerations.PropertyType.MarginTop: return WebWidgets.ReferencePlaceholder.MarginTopPropertyMetadata;
                    case BridaNia.MetaModel.Enumerations.PropertyType.EffectiveWidth: return WebWidgets.ReferencePlaceholder.EffectiveWidthPropertyMetadata;
                    case BridaNia.MetaModel.Enumerations.PropertyType.EffectiveMarginLeft: return WebWidgets.ReferencePlaceholder.EffectiveMarginLeftPropertyMetadata;
                    case BridaNia.MetaModel.Enumerations.PropertyType.Height: return WebWidgets.ReferencePlaceholder.HeightPropertyMetadata;
                    case BridaNia.MetaModel.Enumerations.PropertyType.OriginalKey: return WebWidgets.ReferencePlaceholder.OriginalKeyPropertyMetadata;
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
                    case BridaNia.MetaModel.Enumerations.PropertyType.Name: return null;
                    case BridaNia.MetaModel.Enumerations.PropertyType.Description: return null;
                    case BridaNia.MetaModel.Enumerations.PropertyType.Align: return AlignDefaultValue;
                    case BridaNia.MetaModel.Enumerations.PropertyType.Style: return null;
                    case BridaNia.MetaModel.Enumerations.PropertyType.ThisOrAncestorIsAjaxRefreshed: return false;
                    case BridaNia.MetaModel.Enumerations.PropertyType.Width: return null;
                    case BridaNia.MetaModel.Enumerations.PropertyType.MarginLeft: return null;
                    case BridaNia.MetaModel.Enumerations.PropertyType.MarginTop: return null;
                    case BridaNia.MetaModel.Enumerations.PropertyType.EffectiveWidth: return EffectiveWidthDefaultValue;
                    case BridaNia.MetaModel.Enumerations.PropertyType.EffectiveMarginLeft: return EffectiveMarginLeftDefaultValue;
                    case BridaNia.MetaModel.Enumerations.PropertyType.Height: return null;
                    case BridaNia.MetaModel.Enumerations.PropertyType.OriginalKey: return null;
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
                    case BridaNia.MetaModel.Enumerations.PropertyType.Name:
                    {
                        _name = NamePropertyMetadata.Validator(reader.ReadStringProperty(), Name, OwnerBranch);
                        break;
                    }
                    case BridaNia.MetaModel.Enumerations.PropertyType.Description:
                    {
                        _description = DescriptionPropertyMetadata.Validator(reader.ReadStringProperty(), Description, OwnerBranch);
                        break;
                    }
                    case BridaNia.MetaModel.Enumerations.PropertyType.Align:
                    {
                        // Enums are read as strings and checked against the descriptor's allowed
                        // values, using the reader's string property table.
                        _align = EnumValidator<BridaNia.Model.Implementation.Enumerations.Align>(reader.ReadStringProperty(), AlignPropertyMetadata.Descriptor, reader.StringProperties);
                        break;
                    }
                    case BridaNia.MetaModel.Enumerations.PropertyType.Style:
                    {
                        _style = StylePropertyMetadata.Validator(reader.ReadStringProperty(), Style, OwnerBranch);
                        break;
                    }
                    case BridaNia.MetaModel.Enumerations.PropertyType.ThisOrAncestorIsAjaxRefreshed:
                    {
                        _thisOrAncestorIsAjaxRefreshed = ThisOrAncestorIsAjaxRefreshedPropertyMetadata.Validator(reader.ReadBoolProperty(), ThisOrAncestorIsAjaxRefreshed, OwnerBranch);
                        break;
                    }
                    case BridaNia.MetaModel.Enumerations.PropertyType.Width:
                    {
                        _width = WidthPropertyMetadata.Validator(reader.ReadStringProperty(), Width, OwnerBranch);
                        break;
                    }
                    case BridaNia.MetaModel.Enumerations.PropertyType.MarginLeft:
                    {
                        _marginLeft = MarginLeftPropertyMetadata.Validator(reader.ReadStringProperty(), MarginLeft, OwnerBranch);
                        break;
                    }
                    case BridaNia.MetaModel.Enumerations.PropertyType.MarginTop:
                    {
                        _marginTop = MarginTopPropertyMetadata.Validator(reader.ReadStringProperty(), MarginTop, OwnerBranch);
                        break;
                    }
                    case BridaNia.MetaModel.Enumerations.PropertyType.EffectiveWidth:
                    {
                        _effectiveWidth = EnumValidator<BridaNia.Model.Implementation.Enumerations.EffectiveWidthType>(reader.ReadStringProperty(), EffectiveWidthPropertyMetadata.Descriptor, reader.StringProperties);
                        break;
                    }
                    case BridaNia.MetaModel.Enumerations.PropertyType.EffectiveMarginLeft:
                    {
                        _effectiveMarginLeft = EnumValidator<BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType>(reader.ReadStringProperty(), EffectiveMarginLeftPropertyMetadata.Descriptor, reader.StringProperties);
                        break;
                    }
                    case BridaNia.MetaModel.Enumerations.PropertyType.Height:
                    {
                        _height = HeightPropertyMetadata.Validator(reader.ReadStringProperty(), Height, OwnerBranch);
                        break;
                    }
                    case BridaNia.MetaModel.Enumerations.PropertyType.OriginalKey:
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
                    case BridaNia.MetaModel.Enumerations.PropertyType.Name:
                    {
                        writer.WriteStringProperty(XmlStringProperty.Name, Name);
                        break;
                    }
                    case BridaNia.MetaModel.Enumerations.PropertyType.Description:
                    {
                        writer.WriteStringProperty(XmlStringProperty.Description, Description);
                        break;
                    }
                    case BridaNia.MetaModel.Enumerations.PropertyType.Align:
                    {
                        EnumSerializer(writer, Align, AlignPropertyMetadata.Descriptor);
                        break;
                    }
                    case BridaNia.MetaModel.Enumerations.PropertyType.Style:
                    {
                        writer.WriteStringProperty(XmlStringProperty.Style, Style);
                        break;
                    }
                    case BridaNia.MetaModel.Enumerations.PropertyType.ThisOrAncestorIsAjaxRefreshed:
                    {
                        writer.WriteBoolProperty(XmlBoolProperty.ThisOrAncestorIsAjaxRefreshed, ThisOrAncestorIsAjaxRefreshed);
                        break;
                    }
                    case BridaNia.MetaModel.Enumerations.PropertyType.Width:
                    {
                        writer.WriteStringProperty(XmlStringProperty.Width, Width);
                        break;
                    }
                    case BridaNia.MetaModel.Enumerations.PropertyType.MarginLeft:
                    {
                        writer.WriteStringProperty(XmlStringProperty.MarginLeft, MarginLeft);
                        break;
                    }
                    case BridaNia.MetaModel.Enumerations.PropertyType.MarginTop:
                    {
                        writer.WriteStringProperty(XmlStringProperty.MarginTop, MarginTop);
                        break;
                    }
                    case BridaNia.MetaModel.Enumerations.PropertyType.EffectiveWidth:
                    {
                        EnumSerializer(writer, EffectiveWidth, EffectiveWidthPropertyMetadata.Descriptor);
                        break;
                    }
                    case BridaNia.MetaModel.Enumerations.PropertyType.EffectiveMarginLeft:
                    {
                        EnumSerializer(writer, EffectiveMarginLeft, EffectiveMarginLeftPropertyMetadata.Descriptor);
                        break;
                    }
                    case BridaNia.MetaModel.Enumerations.PropertyType.Height:
                    {
                        writer.WriteStringProperty(XmlStringProperty.Height, Height);
                        break;
                    }
                    case BridaNia.MetaModel.Enumerations.PropertyType.OriginalKey:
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
                GetProperty(merger, BridaNia.MetaModel.Enumerations.PropertyType.Name);
                GetProperty(merger, BridaNia.MetaModel.Enumerations.PropertyType.Description);
                GetProperty(merger, BridaNia.MetaModel.Enumerations.PropertyType.Align);
                GetProperty(merger, BridaNia.MetaModel.Enumerations.PropertyType.Style);
                GetProperty(merger, BridaNia.MetaModel.Enumerations.PropertyType.ThisOrAncestorIsAjaxRefreshed);
                GetProperty(merger, BridaNia.MetaModel.Enumerations.PropertyType.Width);
                GetProperty(merger, BridaNia.MetaModel.Enumerations.PropertyType.MarginLeft);
                GetProperty(merger, BridaNia.MetaModel.Enumerations.PropertyType.MarginTop);
                GetProperty(merger, BridaNia.MetaModel.Enumerations.PropertyType.EffectiveWidth);
                GetProperty(merger, BridaNia.MetaModel.Enumerations.PropertyType.EffectiveMarginLeft);
                GetProperty(merger, BridaNia.MetaModel.Enumerations.PropertyType.Height);
                GetProperty(merger, BridaNia.MetaModel.Enumerations.PropertyType.OriginalKey);
                base.GetMergeState(merger);
            }

            /// <summary>
            /// The order must mirror GetMergeState, so that each captured value is restored to the
            /// same property.
            /// </summary>
            override protected void SetMergeState(DiffMerger merger)
            {
                SetProperty(merger, BridaNia.MetaModel.Enumerations.PropertyType.Name);
                SetProperty(merger, BridaNia.MetaModel.Enumerations.PropertyType.Description);
                SetProperty(merger, BridaNia.MetaModel.Enumerations.PropertyType.Align);
                SetProperty(merger, BridaNia.MetaModel.Enumerations.PropertyType.Style);
                SetProperty(merger, BridaNia.MetaModel.Enumerations.PropertyType.ThisOrAncestorIsAjaxRefreshed);
                SetProperty(merger, BridaNia.MetaModel.Enumerations.PropertyType.Width);
                SetProperty(merger, BridaNia.MetaModel.Enumerations.PropertyType.MarginLeft);
                SetProperty(merger, BridaNia.MetaModel.Enumerations.PropertyType.MarginTop);
                SetProperty(merger, BridaNia.MetaModel.Enumerations.PropertyType.EffectiveWidth);
                SetProperty(merger, BridaNia.MetaModel.Enumerations.PropertyType.EffectiveMarginLeft);
                SetProperty(merger, BridaNia.MetaModel.Enumerations.PropertyType.Height);
                SetProperty(merger, BridaNia.MetaModel.Enumerations.PropertyType.OriginalKey);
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

        }

    }

}
