/*
 * Models an abstract container widget that renders as a div and holds child widgets and extended
 * properties, together with its name, alignment, style, Display visibility, size, margin and
 * cached layout values. Its state moves through several paths: the binary undo stream (the
 * constructor and Serialize), XML attributes and child elements (the Load/Save pairs), merges from
 * a matched foreign object, and refresh hooks. Display may be an expression, so the XML code
 * writes it either as an attribute or as a child element, and the matching loaders read it back
 * from the same place. EffectiveWidth and EffectiveMarginLeft are layout values that GridLayout
 * derives from Width and MarginLeft. They are recomputed on import, on merge and when those inputs
 * change. Position changes of this widget and of its children are forwarded to GridLayout.
 */
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.MetaModel;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Model.UI;
using IWidget = ServiceStudio.Model.Interfaces.IWidget;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public abstract partial class AbstractContainer : WebWidgets.AbstractTopLevelWidget, IHtmlElementWidget, ILegacyWidgetWithFormatting, IWidgetWithVisibility, ITopLevelWebWidgetParent, IObjectWithSizeProperties, IObjectWithWritableName, IBuiltinWidget
        {
            /// <summary>
            /// Lazily built property descriptor lists. They are static fields of a non-generic
            /// class, so one copy is shared by every instance of every subclass.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            protected AbstractContainer(IUndoDeserializer reader)
                : base(reader)
            {
                // Both collections start as empty sequences, and the null checks after the reads
                // restore them. As a result, ChildWidgets and ExtendedProperties are never left
                // null after deserialization.
                _childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
                _extendedProperties = Collections.EmptySequence<ExtendedProperty>();
                // The reads must keep the exact order that Serialize writes: name, align, style,
                // display, width, marginLeft, marginTop, effectiveWidth, effectiveMarginLeft,
                // height, child widgets, extended properties. Reordering either side shifts every
                // later value.
                reader.Read(out this._name);
                reader.Read(out this._align);
                reader.Read(out this._style);
                reader.Read(out this._display);
                reader.Read(out this._width);
                reader.Read(out this._marginLeft);
                reader.Read(out this._marginTop);
                reader.Read(out this._effectiveWidth);
                reader.Read(out this._effectiveMarginLeft);
                reader.Read(out this._height);
                reader.Read(out this._childWidgets);
                if (this._childWidgets == null) this._childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
                reader.Read(out this._extendedProperties);
                if (this._extendedProperties == null) this._extendedProperties = Collections.EmptySequence<ExtendedProperty>();
            }

            /// <summary>
            /// The base fields are written first, to match the constructor, which calls
            /// base(reader) before its own reads. Each field is written only when the writer's
            /// ShouldSerialize accepts its metadata.
            /// </summary>
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);
                if (writer.ShouldSerialize(NamePropertyMetadata))
                    writer.Write(_name);
                if (writer.ShouldSerialize(AlignPropertyMetadata))
                    writer.Write(_align);
                if (writer.ShouldSerialize(StylePropertyMetadata))
                    writer.Write(_style);
                if (writer.ShouldSerialize(DisplayPropertyMetadata))
                    writer.Write(_display);
                if (writer.ShouldSerialize(WidthPropertyMetadata))
                    writer.Write(_width);
                if (writer.ShouldSerialize(MarginLeftPropertyMetadata))
                    writer.Write(_marginLeft);
                if (writer.ShouldSerialize(MarginTopPropertyMetadata))
                    writer.Write(_marginTop);
                if (writer.ShouldSerialize(EffectiveWidthPropertyMetadata))
                    writer.Write(_effectiveWidth);
                if (writer.ShouldSerialize(EffectiveMarginLeftPropertyMetadata))
                    writer.Write(_effectiveMarginLeft);
                if (writer.ShouldSerialize(HeightPropertyMetadata))
                    writer.Write(_height);
                if (writer.ShouldSerialize(ChildWidgetsCollectionMetadata))
                    writer.Write<AbstractTopLevelWidget>(this.ChildWidgets);
                if (writer.ShouldSerialize(ExtendedPropertiesCollectionMetadata))
                    writer.Write<ExtendedProperty>(this.ExtendedProperties);
            }

            /// <summary>
            /// Reads the plain XML attributes after the base class has read its own. Display is
            /// treated separately because it can be an expression element instead of an attribute.
            /// </summary>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                _name = loader.GetString(NamePropertyMetadata);
                _align = loader.GetEnum<Align>(AlignPropertyMetadata);
                _style = loader.GetString(StylePropertyMetadata);
                _width = loader.GetString(WidthPropertyMetadata);
                _marginLeft = loader.GetString(MarginLeftPropertyMetadata);
                _marginTop = loader.GetString(MarginTopPropertyMetadata);
                _effectiveWidth = loader.GetEnum<EffectiveWidthType>(EffectiveWidthPropertyMetadata);
                _effectiveMarginLeft = loader.GetEnum<EffectiveMarginLeftType>(EffectiveMarginLeftPropertyMetadata);
                _height = loader.GetString(HeightPropertyMetadata);

                // When Display is stored as an element, it is loaded by InnerLoadChildren.
                // Otherwise the attribute string is passed to SetDisplay inside
                // ExecuteDuringLoadOrImport instead of being assigned to the field directly.
                if (!loader.LoadExpressionOrSQLExpressionAsElement(DisplayPropertyMetadata))
                {
                    ExecuteDuringLoadOrImport(() => SetDisplay(loader.GetString(DisplayPropertyMetadata)));
                }
            }

            /// <summary>
            /// Mirrors LoadPropertyAttributes. Each attribute is written only when the saver's
            /// ShouldSave accepts it for this object.
            /// </summary>
            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                if (saver.ShouldSave(this, NamePropertyMetadata))
                    saver.AddAttribute(NamePropertyMetadata, _name);
                if (saver.ShouldSave(this, AlignPropertyMetadata))
                    saver.AddAttribute(AlignPropertyMetadata, _align);
                if (saver.ShouldSave(this, StylePropertyMetadata))
                    saver.AddAttribute(StylePropertyMetadata, _style);
                if (saver.ShouldSave(this, WidthPropertyMetadata))
                    saver.AddAttribute(WidthPropertyMetadata, _width);
                if (saver.ShouldSave(this, MarginLeftPropertyMetadata))
                    saver.AddAttribute(MarginLeftPropertyMetadata, _marginLeft);
                if (saver.ShouldSave(this, MarginTopPropertyMetadata))
                    saver.AddAttribute(MarginTopPropertyMetadata, _marginTop);
                if (saver.ShouldSave(this, EffectiveWidthPropertyMetadata))
                    saver.AddAttribute(EffectiveWidthPropertyMetadata, _effectiveWidth);
                if (saver.ShouldSave(this, EffectiveMarginLeftPropertyMetadata))
                    saver.AddAttribute(EffectiveMarginLeftPropertyMetadata, _effectiveMarginLeft);
                if (saver.ShouldSave(this, HeightPropertyMetadata))
                    saver.AddAttribute(HeightPropertyMetadata, _height);

                // This is the attribute half of the Display rule. SaveChildren uses the opposite
                // result of SaveExpressionOrSQLExpressionAsElement, so a given saver writes
                // Display in at most one of the two places.
                if (!saver.SaveExpressionOrSQLExpressionAsElement(DisplayPropertyMetadata) &&
                    saver.ShouldSave(this, DisplayPropertyMetadata))
                {
                    saver.AddAttribute(DisplayPropertyMetadata, _display);
                }
            }

            /// <summary>
            /// Display children are loaded into the Display descriptor's collection index only when
            /// the loader reports Display as an element. This pairs with the check in
            /// LoadPropertyAttributes.
            /// </summary>
            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);

                if (loader.LoadExpressionOrSQLExpressionAsElement(DisplayPropertyMetadata))
                    loader.LoadChildren(this, DisplayPropertyDescriptor.CollectionIndex);

                if (loader.ShouldLoad(ChildWidgetsCollectionMetadata))
                    loader.LoadChildren(this, CollectionIndex.ChildWidgets);
                if (loader.ShouldLoad(ExtendedPropertiesCollectionMetadata))
                    loader.LoadChildren(this, CollectionIndex.ExtendedProperties);
            }

            /// <summary>
            /// Writes Display as a child element when the saver asks for element form and
            /// ShouldSave agrees. Child widgets and extended properties follow, each with its
            /// current count.
            /// </summary>
            public override void SaveChildren(IXmlSerializer saver)
            {
                base.SaveChildren(saver);

                if (saver.SaveExpressionOrSQLExpressionAsElement(DisplayPropertyMetadata) &&
                    saver.ShouldSave(this, DisplayPropertyMetadata))
                {
                    saver.SaveChild(DisplayPropertyMetadata, DisplayPropertyDescriptor.CollectionIndex, Display);
                }

                if (saver.ShouldSave(this, ChildWidgetsCollectionMetadata))
                    saver.SaveChildren(this, ChildWidgetsCollectionMetadata, ChildWidgets, ChildWidgets.Count);
                if (saver.ShouldSave(this, ExtendedPropertiesCollectionMetadata))
                    saver.SaveChildren(this, ExtendedPropertiesCollectionMetadata, ExtendedProperties, ExtendedProperties.Count);
            }

            /// <summary>
            /// The container always renders as a div element.
            /// </summary>
            [DebuggerNonUserCode]
            public string HtmlTag
            {
                get { return "div"; }
            }

            /// <summary>
            /// Splits Style on single spaces, so a Style of "card wide" yields the classes "card"
            /// and "wide".
            /// </summary>
            [DebuggerNonUserCode]
            public virtual string[] CssClasses
                => StringUtils.SafeSplit(Style, ' ');

            /// <summary>
            /// Adds the CSS that comes from the widget's visibility settings. It runs last in
            /// GetCssPropertiesFromWidgetProperties.
            /// </summary>
            private void ExtraGetCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary)
            {
                this.FillCssPropertiesFromWidgetVisibility(dictionary);
            }

            /// <summary>
            /// Fills the dictionary in a fixed order: grid layout values first, then text-align
            /// from Align, then height, and finally the visibility CSS.
            /// </summary>
            public virtual void GetCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary)
            {
                GridLayout.GetCssPropertiesFromWidgetProperties(dictionary);
                CssParser.ParseTextAlign(Align.ToCssProperty(), dictionary);
                CssParser.ParseHeight(Height.ToCssProperty(), dictionary);

                ExtraGetCssPropertiesFromWidgetProperties(dictionary);
            }

            /// <summary>
            /// Refreshes both cached layout values from GridLayout. Assigning through the
            /// properties, instead of the fields, keeps the normal property-set path.
            /// </summary>
            public void InvalidateLayoutCacheProperties()
            {
                EffectiveWidth = GridLayout.ComputeEffectiveWidth();
                EffectiveMarginLeft = GridLayout.ComputeEffectiveMarginLeft();
            }

            /// <summary>
            /// After the base handling, tells GridLayout the old and new index so it can account
            /// for this widget's new position among its siblings.
            /// </summary>
            protected override void OnAfterMovedInParent(int oldIndexInParent, int newIndexInParent)
            {
                base.OnAfterMovedInParent(oldIndexInParent, newIndexInParent);
                GridLayout.OnAfterWidgetMovedInParent(oldIndexInParent, newIndexInParent);
            }

            /// <summary>
            /// Passes the index this widget had before removal on to GridLayout.
            /// </summary>
            protected override void OnAfterRemovedFromParent(int oldIndexInParent)
            {
                base.OnAfterRemovedFromParent(oldIndexInParent);
                GridLayout.OnAfterWidgetRemovedFromParent(oldIndexInParent);
            }

            /// <summary>
            /// Only child widgets that are not grid child widgets reach GridLayout. Other children,
            /// and IGridChildWidget children, get only the base handling.
            /// </summary>
            internal override void OnAfterChildMoved(AbstractObject child, int oldIndexInParent, int newIndexInParent)
            {
                base.OnAfterChildMoved(child, oldIndexInParent, newIndexInParent);
                if (child is IWidget && !(child is IGridChildWidget))
                {
                    GridLayout.OnAfterChildWidgetMoved(oldIndexInParent, newIndexInParent);
                }
            }

            /// <summary>
            /// Applies the same filter as OnAfterChildMoved. GridLayout receives the removed
            /// child's former index only for widgets that are not grid children.
            /// </summary>
            protected override void OnAfterChildRemoved(AbstractObject child, int oldIndexInParent)
            {
                base.OnAfterChildRemoved(child, oldIndexInParent);
                if (child is IWidget && !(child is IGridChildWidget))
                {
                    GridLayout.OnAfterChildWidgetRemoved(oldIndexInParent);
                }
            }

            /// <summary>
            /// Default hook with no effect. Subclasses can override it to add inherited CSS
            /// properties.
            /// </summary>
            public virtual void GetInheritedCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary)
            {
                
            }

            /// <summary>
            /// Changes to the ChildWidgets collection are reported to WidgetExtensions. Every
            /// direct ExtendedProperty child then has its self-verify cache invalidated, whichever
            /// collection changed.
            /// </summary>
            protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
            {
                base.InnerOnAfterCollectionUpdate(collection, reason);

                if (collection == ChildWidgetsCollectionMetadata)
                    WidgetExtensions.OnWidgetCollectionUpdated(this, reason);

                this.GetDirectChildrenOfType<ExtendedProperty>().Apply(extProp => extProp.InvalidateSelfVerifyCache());
            }

            /// <summary>
            /// After the base class, raises a property update for each regular property the merge
            /// set. Display is included here, even though it is merged in
            /// MergeExpressionsAndSQLExpressions.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);
                if (wasSet(NamePropertyMetadata))
                    OnPropertyUpdate(NamePropertyMetadata);
                if (wasSet(AlignPropertyMetadata))
                    OnPropertyUpdate(AlignPropertyMetadata);
                if (wasSet(StylePropertyMetadata))
                    OnPropertyUpdate(StylePropertyMetadata);
                if (wasSet(DisplayPropertyMetadata))
                    OnPropertyUpdate(DisplayPropertyMetadata);
                if (wasSet(WidthPropertyMetadata))
                    OnPropertyUpdate(WidthPropertyMetadata);
                if (wasSet(MarginLeftPropertyMetadata))
                    OnPropertyUpdate(MarginLeftPropertyMetadata);
                if (wasSet(MarginTopPropertyMetadata))
                    OnPropertyUpdate(MarginTopPropertyMetadata);
                if (wasSet(EffectiveWidthPropertyMetadata))
                    OnPropertyUpdate(EffectiveWidthPropertyMetadata);
                if (wasSet(EffectiveMarginLeftPropertyMetadata))
                    OnPropertyUpdate(EffectiveMarginLeftPropertyMetadata);
                if (wasSet(HeightPropertyMetadata))
                    OnPropertyUpdate(HeightPropertyMetadata);
            }

            /// <summary>
            /// For each regular property, the merge either records it in skippedProperties or
            /// copies the foreign value through its setter with SetReason.Merge. The cast requires
            /// Match.ForeignObject to be an AbstractContainer. Display is not handled here because
            /// it is an expression.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);

                var foreignWidget = (AbstractContainer)Match.ForeignObject;
                if (Match.SkipProperty(NamePropertyMetadata))
                    skippedProperties.Add(NamePropertyMetadata);
                else
                    SetName(foreignWidget.Name, SetReason.Merge);
                if (Match.SkipProperty(AlignPropertyMetadata))
                    skippedProperties.Add(AlignPropertyMetadata);
                else
                    SetAlign(foreignWidget.Align, SetReason.Merge);
                if (Match.SkipProperty(StylePropertyMetadata))
                    skippedProperties.Add(StylePropertyMetadata);
                else
                    SetStyle(foreignWidget.Style, SetReason.Merge);
                if (Match.SkipProperty(WidthPropertyMetadata))
                    skippedProperties.Add(WidthPropertyMetadata);
                else
                    SetWidth(foreignWidget.Width, SetReason.Merge);
                if (Match.SkipProperty(MarginLeftPropertyMetadata))
                    skippedProperties.Add(MarginLeftPropertyMetadata);
                else
                    SetMarginLeft(foreignWidget.MarginLeft, SetReason.Merge);
                if (Match.SkipProperty(MarginTopPropertyMetadata))
                    skippedProperties.Add(MarginTopPropertyMetadata);
                else
                    SetMarginTop(foreignWidget.MarginTop, SetReason.Merge);
                if (Match.SkipProperty(EffectiveWidthPropertyMetadata))
                    skippedProperties.Add(EffectiveWidthPropertyMetadata);
                else
                    SetEffectiveWidth(foreignWidget.EffectiveWidth, SetReason.Merge);
                if (Match.SkipProperty(EffectiveMarginLeftPropertyMetadata))
                    skippedProperties.Add(EffectiveMarginLeftPropertyMetadata);
                else
                    SetEffectiveMarginLeft(foreignWidget.EffectiveMarginLeft, SetReason.Merge);
                if (Match.SkipProperty(HeightPropertyMetadata))
                    skippedProperties.Add(HeightPropertyMetadata);
                else
                    SetHeight(foreignWidget.Height, SetReason.Merge);
            }

            /// <summary>
            /// Merges Display separately from the plain properties because it is an expression
            /// whose references must be mapped from the foreign tree to the local one.
            /// </summary>
            internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeExpressionsAndSQLExpressions(skippedProperties);
                var foreignWidget = (AbstractContainer) Match.ForeignObject;
                if (Match.SkipProperty(DisplayPropertyMetadata, foreignWidget?.Display))
                    skippedProperties.Add(DisplayPropertyMetadata);
                else
                {
                    // References inside the copied expression are translated with
                    // MatchTree.ForeignToLocal, so the local Display points at local objects.
                    AbstractExpression.SetExpression(this, DisplayPropertyDescriptor, foreignWidget.Display, o => MatchTree.ForeignToLocal(o));
                    if (foreignWidget.Display != null)
                    {
                        // Reuses the foreign expression's Match and points its LocalObject at the
                        // new local Display, which links the pair for later merge steps.
                        Display.Match = foreignWidget.Display.Match;
                        Display.Match.LocalObject = Display;
                    }
                }
            }

            /// <summary>
            /// Display is visited for text resources only when it exists and AbstractObjectKind
            /// reports translation resources for the "Display" property.
            /// </summary>
            internal override void ApplyToTextResources(VisitTextResource action)
            {
                base.ApplyToTextResources(action);
                if (Display != null && AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "Display", Display))
                    Display.ApplyToTextResources(action);
            }

            /// <summary>
            /// The layout cache is updated before base.InnerRefreshState runs. Import and merge
            /// recompute both cached values.
            /// </summary>
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                    InvalidateLayoutCacheProperties();
                else if (reason == RefreshReason.ChangedProperty)
                {
                    // A Width change also invalidates the siblings' layout, because sibling
                    // positions in the grid depend on this widget's width. A MarginLeft change
                    // recomputes only this widget's effective margin.
                    if (wasSet(WidthPropertyMetadata))
                    {
                        InvalidateLayoutCacheProperties();
                        GridLayout.InvalidateSiblingsLayout();
                    }
                    if (wasSet(MarginLeftPropertyMetadata))
                        EffectiveMarginLeft = GridLayout.ComputeEffectiveMarginLeft();
                }
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);

                // Any change to a visual property increases the preview generation of this widget
                // and of the objects that refer to it. Name is left out of the check, so a rename
                // alone does not trigger this step.
                if (wasSet(AlignPropertyMetadata) ||
                    wasSet(StylePropertyMetadata) ||
                    wasSet(DisplayPropertyMetadata) ||
                    wasSet(WidthPropertyMetadata) ||
                    wasSet(MarginLeftPropertyMetadata) ||
                    wasSet(MarginTopPropertyMetadata) ||
                    wasSet(EffectiveWidthPropertyMetadata) ||
                    wasSet(EffectiveMarginLeftPropertyMetadata) ||
                    wasSet(HeightPropertyMetadata))
                {
                    IncreasePreviewGeneration(ContentObjectChangeType.Self);
                    IncreaseReferersPreviewGeneration();
                }
            }

            /// <summary>
            /// A container can exist without a name.
            /// </summary>
            bool IObjectWithWritableName.NameIsOptional
                => true;

            PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor
                => NamePropertyDescriptor;

            /// <summary>
            /// Built on first access and then reused by every instance. The ExtendedProperties
            /// wrapper sits in the middle of this list, but CustomizePropertiesOrder later moves it
            /// to the end of the combined collection.
            /// </summary>
            protected override List<IPropertyDescriptor> SpecificPropertyCollection
                => specificProperties ?? (specificProperties = new List<IPropertyDescriptor>
                {
                    NamePropertyDescriptor,
                    WidthPropertyDescriptor,
                    HeightPropertyDescriptor,
                    MarginLeftPropertyDescriptor,
                    MarginTopPropertyDescriptor,
                    AlignPropertyDescriptor,
                    StylePropertyDescriptor,
                    DisplayPropertyDescriptor,
                    new ChildrenWrapperPropertyDescriptor(CollectionIndex.ExtendedProperties,"ExtendedProperties"),
                    EffectiveWidthPropertyDescriptor,
                    EffectiveMarginLeftPropertyDescriptor,
                    new ChildrenWrapperPropertyDescriptor(CollectionIndex.ChildWidgets,"ChildWidgets"),
                });

            /// <summary>
            /// Locks on the type so the shared list is built only once. inheritedProperties starts
            /// empty, so the combined list holds the specific descriptors, reordered by
            /// CustomizePropertiesOrder. The build uses the overrides of whichever instance
            /// accesses it first, and later calls return that same list.
            /// </summary>
            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    lock (typeof(AbstractContainer))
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
            /// A change of Name makes every AjaxRefresh referer whose WidgetOrWebBlock is this
            /// widget re-run its self-verification.
            /// </summary>
            protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata)
            {
                base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);

                if (metadata == NamePropertyMetadata)
                    this.ReferersOfType<AjaxRefresh>().Where(e => e.WidgetOrWebBlock == this).Apply(o => o.InvalidateSelfVerifyCache());
            }

            /// <summary>
            /// Visibility for IWidgetWithVisibility is the Display expression itself.
            /// </summary>
            AbstractExpression IWidgetWithVisibility.Visible
                => Display;

            /// <summary>
            /// Delegates to the shared extension that lists the predefined extended property
            /// values.
            /// </summary>
            public IEnumerable<string> GetBasicExtendedPropertiesPredefinedValues()
                => this.InnerGetBasicExtendedPropertiesPredefinedValues();

            /// <summary>
            /// Moves the child descriptor for the ExtendedProperties collection to the end of the
            /// list, after ChildWidgets and the other descriptors.
            /// </summary>
            protected override void CustomizePropertiesOrder(List<IPropertyDescriptor> properties)
            {
                properties.MoveToEnd(GetChildPropertyDescriptor(CollectionIndex.ExtendedProperties));
            }

            /// <summary>
            /// Identifies the widget kind as AbstractContainerKind.
            /// </summary>
            IBuiltinWidgetKind IBuiltinWidget.Kind 
                => AbstractContainerKind;
        }
    }
}
