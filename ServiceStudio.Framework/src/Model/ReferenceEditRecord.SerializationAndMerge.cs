/*
 * Reads, writes and merges the per-instance state of an edit-record widget made of rows: three
 * style strings (Style, DefaultCaptionStyle, DefaultValueStyle) and a Rows child collection.
 * Saving and loading go through the serializer, with each item gated by ShouldSave or ShouldLoad.
 * The merge path copies matched style values from the foreign object, raises property-update
 * events for those that were set, and refreshes previews of this widget and its referers. Visitor,
 * scope and property-descriptor overrides hook the widget into tree walks, name lookup and the
 * property editor. The descriptor lists are built lazily and then cached.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BridaNia.ObjectKeys;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Undo;
using BridaNia.Model.UI;
using BridaNia.RuntimeCommon;
using ServiceStudio.Merge;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using System;
using BridaNia.Internal.Db;
using BridaNia.RuntimeCommon;
using ServiceStudio.Undo;
using BridaNia.Model.UI;
using System.Collections.Generic;
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.UserSettings;
using ServiceStudio.WeakReferences;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BridaNia.ObjectKeys;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Undo;
using BridaNia.Model.UI;
using BridaNia.RuntimeCommon;
using ServiceStudio.Merge;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using BridaNia.Internal.Db;
using BridaNia.RuntimeCommon;
using ServiceStudio.Import;
using ServiceStudio.Serialization;
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using ServiceStudio.Import;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using BridaNia.Internal.Db;
using BridaNia.RuntimeCommon;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Serialization;
using ServiceStudio.Serialization;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.CopyPaste;
using ServiceStudio.Import;
using ServiceStudio.Scope;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class ReferenceEditRecord : AbstractReferenceSingleRecordTable, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, BridaNia.Model.UI.Web.Widgets.IEditRecordWidgetSignature, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IEditRecord
        {
            /// <summary>
            /// Lazily built list holding only the Rows descriptor; filled on first read of
            /// SpecificPropertyCollection and then reused.
            /// </summary>
            private List<IPropertyDescriptor> specificProperties;
            /// <summary>
            /// Width and margin descriptors taken from AbstractReferenceTable; created inside the
            /// PropertyCollection lock on first use.
            /// </summary>
            private List<IPropertyDescriptor> inheritedProperties;
            /// <summary>
            /// Cached, ordered union of the inherited and specific descriptors. It is built once
            /// per instance, and the same list object is returned on every later call.
            /// </summary>
            private List<IPropertyDescriptor> propertyCollection;
            /// <summary>
            /// Writes the base attributes first, then each of the three style strings as an
            /// attribute, but only when the serializer's ShouldSave approves that metadata.
            /// </summary>
            public override void SavePropertyAttributes(ServiceStudio.Serialization.IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);

                if (saver.ShouldSave(this, StylePropertyMetadata)) {
                    saver.AddAttribute(StylePropertyMetadata, this._style);
                }

                if (saver.ShouldSave(this, DefaultCaptionStylePropertyMetadata)) {
                    saver.AddAttribute(DefaultCaptionStylePropertyMetadata, this._defaultCaptionStyle);
                }

                if (saver.ShouldSave(this, DefaultValueStylePropertyMetadata)) {
                    saver.AddAttribute(DefaultValueStylePropertyMetadata, this._defaultValueStyle);
                }
            }

            /// <summary>
            /// Base children load first. Rows are then read into the SUB_ELEMENTS_INDEX slot, which
            /// is the same index the "Rows" descriptor wraps.
            /// </summary>
            protected override void InnerLoadChildren(ServiceStudio.Serialization.IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);

                if (loader.ShouldLoad(RowsCollectionMetadata)) {
                    loader.LoadChildren(this, CollectionIndex.SUB_ELEMENTS_INDEX);
                }
            }

            /// <summary>
            /// Mirrors InnerLoadChildren: base children first, then the Rows collection, passing
            /// its current count so the serializer knows how many items to write.
            /// </summary>
            public override void SaveChildren(ServiceStudio.Serialization.IXmlSerializer saver)
            {
                base.SaveChildren(saver);

                if (saver.ShouldSave(this, RowsCollectionMetadata)) {
                    saver.SaveChildren<WebWidgets.ReferenceEditRecordRow>(this, RowsCollectionMetadata, Rows, Rows.Count);
                }
            }

            /// <summary>
            /// Double dispatch: the visitor chooses its overload for ReferenceEditRecord from the
            /// static type of this.
            /// </summary>
            [DebuggerNonUserCode()]
            public sealed override void Accept(WidgetVisitor visitor)
            {
                visitor.Visit(this);
            }

            /// <summary>
            /// Hook for recursive visitors entering this widget. The VisitorResult returned by the
            /// visitor is passed back unchanged to the base walk.
            /// </summary>
            protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
            {
                visitor.OnExit(this);
            }

            /// <summary>
            /// The widget's CSS classes come from Style split at spaces, so editing Style changes
            /// this value directly; nothing is cached.
            /// </summary>
            [DebuggerNonUserCode()]
            public sealed override string[] CssClasses
            {
                [DebuggerNonUserCode()]
                get
                {
                    return StringUtils.SafeSplit(Style, ' ');
                }
            }

            /// <summary>
            /// Compares by reference against the Rows metadata object, so only updates to the Rows
            /// collection raise OnWidgetCollectionUpdated. Other collections get only the base
            /// handling.
            /// </summary>
            protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
            {
                base.InnerOnAfterCollectionUpdate(collection, reason);

                if (object.ReferenceEquals(collection, RowsCollectionMetadata)) {
                    this.OnWidgetCollectionUpdated(reason);
                }
            }

            /// <summary>
            /// Runs after a merge and raises OnPropertyUpdate for each style property that the
            /// wasSet callback reports as changed. Unchanged styles raise no event.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);

                if (wasSet(StylePropertyMetadata)) {
                    OnPropertyUpdate(StylePropertyMetadata);
                }
                if (wasSet(DefaultCaptionStylePropertyMetadata)) {
                    OnPropertyUpdate(DefaultCaptionStylePropertyMetadata);
                }
                if (wasSet(DefaultValueStylePropertyMetadata)) {
                    OnPropertyUpdate(DefaultValueStylePropertyMetadata);
                }
            }

            /// <summary>
            /// For each style property, either copies the foreign object's value with
            /// SetReason.Merge or, if the match says to skip it, adds it to skippedProperties for
            /// the caller. Each property goes to exactly one of these two paths.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);

                // The matched foreign object is cast to this type without a check, so Match must
                // pair this widget with another ReferenceEditRecord.
                WebWidgets.ReferenceEditRecord foreignThis = (WebWidgets.ReferenceEditRecord)Match.ForeignObject;

                if (!Match.SkipProperty(StylePropertyMetadata)) {
                    SetStyle(foreignThis.Style, SetReason.Merge);
                }
                else {
                    skippedProperties.Add(StylePropertyMetadata);
                }

                if (!Match.SkipProperty(DefaultCaptionStylePropertyMetadata)) {
                    SetDefaultCaptionStyle(foreignThis.DefaultCaptionStyle, SetReason.Merge);
                }
                else {
                    skippedProperties.Add(DefaultCaptionStylePropertyMetadata);
                }

                if (!Match.SkipProperty(DefaultValueStylePropertyMetadata)) {
                    SetDefaultValueStyle(foreignThis.DefaultValueStyle, SetReason.Merge);
                }
                else {
                    skippedProperties.Add(DefaultValueStylePropertyMetadata);
                }
            }

            /// <summary>
            /// Wraps this widget in a scope entry under the given parent and context, for name
            /// resolution.
            /// </summary>
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                return new ReferenceEditRecordScopeEntry(parent, context, this);
            }

            /// <summary>
            /// Supplies the cache type that the base class uses for this widget's top-level scope
            /// entries.
            /// </summary>
            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new ReferenceEditRecordScopeCache(this);
            }

            /// <summary>
            /// Base refresh runs first. If any one of the three styles changed, the preview
            /// generation of this widget and of every widget referring to it is advanced once,
            /// which marks their previews as out of date.
            /// </summary>
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);

                if (wasSet(StylePropertyMetadata) || wasSet(DefaultCaptionStylePropertyMetadata) || wasSet(DefaultValueStylePropertyMetadata)) {
                    IncreasePreviewGeneration(ContentObjectChangeType.Self);
                    this.IncreaseReferersPreviewGeneration();
                }
            }

            /// <summary>
            /// Not locked. On first access it creates a one-element list exposing the Rows children
            /// through SUB_ELEMENTS_INDEX.
            /// </summary>
            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get {
                    if (this.specificProperties == null) {
                        this.specificProperties = new List<IPropertyDescriptor>() {
                            new ChildrenWrapperPropertyDescriptor(CollectionIndex.SUB_ELEMENTS_INDEX, "Rows")
                        };
                    }
                    return this.specificProperties;
                }
            }

            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get {
                    // The lock is on the type object, so building the cached lists is serialized
                    // across every ReferenceEditRecord instance, not just this one.
                    lock (typeof(WebWidgets.ReferenceEditRecord)) {
                        if (this.inheritedProperties == null) {
                            this.inheritedProperties = new List<IPropertyDescriptor>() {
                                AbstractReferenceTable.WidthPropertyDescriptor,
                                AbstractReferenceTable.MarginLeftPropertyDescriptor,
                                AbstractReferenceTable.MarginTopPropertyDescriptor
                            };
                        }

                        // Order is inherited width/margins, then Rows, before
                        // CustomizePropertiesOrder adjusts the list. This happens only on first
                        // build, so later changes to either source list are not picked up.
                        if (this.propertyCollection == null) {
                            this.propertyCollection = new List<IPropertyDescriptor>();
                            this.propertyCollection.AddRange(this.inheritedProperties);
                            this.propertyCollection.AddRange(this.SpecificPropertyCollection);

                            CustomizePropertiesOrder(this.propertyCollection);
                        }

                        return this.propertyCollection;
                    }
                }
            }

            /// <summary>
            /// These accessors expose this type's style descriptor, values and metadata to
            /// base-class code that works on the style properties without knowing the concrete
            /// type.
            /// </summary>
            public override PropertyDescriptor GetStyleProperty()
            {
                return StylePropertyDescriptor;
            }

            public override string GetDefaultCaptionStyle()
            {
                return DefaultCaptionStyle;
            }

            public override string GetDefaultValueStyle()
            {
                return DefaultValueStyle;
            }

            protected override PropertyMetadata GetDefaultCaptionStylePropertyMetadata()
            {
                return DefaultCaptionStylePropertyMetadata;
            }

            protected override PropertyMetadata GetDefaultValueStylePropertyMetadata()
            {
                return DefaultValueStylePropertyMetadata;
            }
        }
    }
}
