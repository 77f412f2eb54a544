/*
 * Gives the reference placeholder widget its persistence, merge, layout, scope and
 * property-descriptor behaviour. Binary undo data is read back in the deserializing constructor in
 * the same field order that Serialize writes it. The XML path is split into four steps: plain
 * attributes, a separate critical pass for the original key, loading of child elements, and saving
 * of child elements. Style travels either as an attribute or as a child element, never both.
 * Merging runs as a regular-property pass and a separate Style expression pass, each recording
 * skipped properties, and CallEventsForMergedProperties then raises update events for whatever was
 * set. Layout changes are forwarded to GridLayout, and the preview generation counters are bumped
 * for this widget and its referers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BridaNia.MetaModel;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Mobile.Widgets;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using BridaNia.ObjectKeys;
using IObject = ServiceStudio.Model.Interfaces.IObject;

namespace ServiceStudio.Model
{
    public static partial class NRWebWidgets
    {

        public sealed partial class ReferencePlaceholder :
            AbstractReferenceTopLevelWidget,
            BridaNia.Model.UI.IWidgetSignature,
            ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IPlaceholder,
            ServiceStudio.Model.Interfaces.IArgumentParameter,
            ServiceStudio.Model.Interfaces.IObjectWithDescription,
            ServiceStudio.Model.Interfaces.IObjectWithWritableName,
            ServiceStudio.Model.Interfaces.IReferencePlaceholder
        {
            /// <summary>
            /// Static, so one list of this class's own descriptors is shared by every
            /// ReferencePlaceholder; SpecificPropertyCollection fills it on first access.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            /// <summary>
            /// Shared list of inherited descriptors; PropertyCollection creates it empty and
            /// nothing in this class adds to it.
            /// </summary>
            private static List<IPropertyDescriptor> inheritedProperties;
            /// <summary>
            /// Combined, ordered descriptor list, built once by PropertyCollection and then
            /// returned to every instance.
            /// </summary>
            private static List<IPropertyDescriptor> propertyCollection;
            ///<summary> Prevents a default instance of the <see cref="ReferencePlaceholder" /> class from being created.</summary>
            ///<remarks> This constructor is necessary for deserialization and <see cref="Copy" />.</remarks>
            ///<param name="key">The identifier of this object.</param>
            private ReferencePlaceholder(ObjectKey key)
                : base(key)
            {
                // Empty Constructor. To be used for deserialization and copies
                _childWidgets = Collections.EmptySequence<AbstractReferenceTopLevelWidget>();
                // Like the child widget collection above, extended properties start as an empty
                // sequence rather than null, so a copy can be enumerated and counted before
                // anything fills it.
                _extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>();
            }

            /// <summary> Initializes a new instance of the <see cref="ReferencePlaceholder" /> class.</summary>
            /// <param name="reader"> The deserializer.</param>
            public ReferencePlaceholder(IUndoDeserializer reader): base(reader)
            {
                // Both collections get an empty sequence before any read, so they hold a usable
                // value even while the reads below are still running.
                _childWidgets = Collections.EmptySequence<AbstractReferenceTopLevelWidget>();
                _extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>();
                // Fields are read in exactly the order Serialize writes them: name, description,
                // align, style, width, the two margins, the two effective values, height, original
                // key, then the two collections. Changing the order on one side without the other
                // shifts every later field onto the wrong target.
                reader.Read(out _name);
                reader.Read(out _description);
                reader.Read(out _align);
                reader.Read(out _style);
                reader.Read(out _width);
                reader.Read(out _marginLeft);
                reader.Read(out _marginTop);
                reader.Read(out _effectiveWidth);
                reader.Read(out _effectiveMarginLeft);
                reader.Read(out _height);
                reader.Read(out _originalKey);
                reader.Read(out _childWidgets);
                // A null collection from the reader becomes an empty sequence, so ChildWidgets is
                // never null after construction; a stream with no child widgets yields Count 0
                // instead of a null reference.
                if (_childWidgets == null)
                {
                    _childWidgets = Collections.EmptySequence<AbstractReferenceTopLevelWidget>();
                }
                reader.Read(out _extendedProperties);
                // Same null guard for extended properties, so ExtendedProperties.Count in
                // SaveChildren also works on freshly read objects.
                if (_extendedProperties == null)
                {
                    _extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>();
                }
            }

            /// <summary>
            /// Serializes this instance.
            /// </summary>
            /// <param name="writer">The writer.</param>
            public override void Serialize(IBinarySerializer writer)
            {
                // Base fields are written first, matching the constructor, where base(reader) runs
                // before this class reads its own fields.
                base.Serialize(writer);
                // Each field is written only when the writer asks for its metadata, so which
                // fields reach the stream depends on the writer's choice for each property.
                if (writer.ShouldSerialize(NamePropertyMetadata))
                {
                    writer.Write(_name);
                }
                if (writer.ShouldSerialize(DescriptionPropertyMetadata))
                {
                    writer.Write(_description);
                }
                if (writer.ShouldSerialize(AlignPropertyMetadata))
                {
                    writer.Write(_align);
                }
                if (writer.ShouldSerialize(StylePropertyMetadata))
                {
                    writer.Write(_style);
                }
                if (writer.ShouldSerialize(WidthPropertyMetadata))
                {
                    writer.Write(_width);
                }
                if (writer.ShouldSerialize(MarginLeftPropertyMetadata))
                {
                    writer.Write(_marginLeft);
                }
                if (writer.ShouldSerialize(MarginTopPropertyMetadata))
                {
                    writer.Write(_marginTop);
                }
                if (writer.ShouldSerialize(EffectiveWidthPropertyMetadata))
                {
                    writer.Write(_effectiveWidth);
                }
                if (writer.ShouldSerialize(EffectiveMarginLeftPropertyMetadata))
                {
                    writer.Write(_effectiveMarginLeft);
                }
                if (writer.ShouldSerialize(HeightPropertyMetadata))
                {
                    writer.Write(_height);
                }
                if (writer.ShouldSerialize(OriginalKeyPropertyMetadata))
                {
                    writer.Write(_originalKey);
                }
                // Collections are written through the ChildWidgets and ExtendedProperties
                // properties rather than the backing fields.
                if (writer.ShouldSerialize(ChildWidgetsCollectionMetadata))
                {
                    writer.Write(ChildWidgets);
                }
                if (writer.ShouldSerialize(ExtendedPropertiesCollectionMetadata))
                {
                    writer.Write(ExtendedProperties);
                }
            }

            /// <summary>
            /// Loads the properties values.        
            /// </summary>
            /// <remarks>
            /// For elements that are collections, this should load everything except the collection members.
            /// </remarks>
            /// <param name="loader">The loader.</param>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                // Plain attributes are read directly: the text values through GetString and align
                // and the two effective values through GetEnum; Style is handled separately below.
                _name = loader.GetString(NamePropertyMetadata);
                _description = loader.GetString(DescriptionPropertyMetadata);
                _align = loader.GetEnum<Align>(AlignPropertyMetadata);
                _width = loader.GetString(WidthPropertyMetadata);
                _marginLeft = loader.GetString(MarginLeftPropertyMetadata);
                _marginTop = loader.GetString(MarginTopPropertyMetadata);
                _effectiveWidth = loader.GetEnum<EffectiveWidthType>(EffectiveWidthPropertyMetadata);
                _effectiveMarginLeft = loader.GetEnum<EffectiveMarginLeftType>(EffectiveMarginLeftPropertyMetadata);
                _height = loader.GetString(HeightPropertyMetadata);
                // Style is stored either as a child element holding an expression or as an
                // attribute. Only the attribute form is read here, and SetStyle is deferred
                // through ExecuteDuringLoadOrImport rather than called at once. The element form
                // is loaded in InnerLoadChildren.
                if (!loader.LoadExpressionOrSQLExpressionAsElement(StylePropertyMetadata))
                {
                    ExecuteDuringLoadOrImport(() => SetStyle(loader.GetString(StylePropertyMetadata)));
                }
            }

            /// <summary>
            /// Loads property values that are critical to the identity of the object (ex.the key) during a section load.
            /// </summary>
            /// <param name="loader">The loader.</param>
            public override void LoadCriticalPropertyAttributes(IObjectSimpleAttributeReader loader)
            {
                base.LoadCriticalPropertyAttributes(loader);
                // The original key is read in this critical pass rather than in
                // LoadPropertyAttributes because it is part of the object's identity, which a
                // section load reads separately from the other attributes.
                _originalKey = loader.GetKey(OriginalKeyPropertyMetadata);
            }

            /// <summary>
            /// Saves the properties values.        
            /// </summary>
            /// <remarks>
            /// For elements that are collections, this should save everything except the collection members.
            /// </remarks>
            /// <param name="saver">The serializer.</param>
            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                // Each attribute is added only when the saver says it should be saved for this
                // object, so unsaved properties leave no attribute at all.
                if (saver.ShouldSave(this, NamePropertyMetadata))
                {
                    saver.AddAttribute(NamePropertyMetadata, _name);
                }
                if (saver.ShouldSave(this, DescriptionPropertyMetadata))
                {
                    saver.AddAttribute(DescriptionPropertyMetadata, _description);
                }
                if (saver.ShouldSave(this, AlignPropertyMetadata))
                {
                    saver.AddAttribute(AlignPropertyMetadata, _align);
                }
                if (saver.ShouldSave(this, WidthPropertyMetadata))
                {
                    saver.AddAttribute(WidthPropertyMetadata, _width);
                }
                if (saver.ShouldSave(this, MarginLeftPropertyMetadata))
                {
                    saver.AddAttribute(MarginLeftPropertyMetadata, _marginLeft);
                }
                if (saver.ShouldSave(this, MarginTopPropertyMetadata))
                {
                    saver.AddAttribute(MarginTopPropertyMetadata, _marginTop);
                }
                if (saver.ShouldSave(this, EffectiveWidthPropertyMetadata))
                {
                    saver.AddAttribute(EffectiveWidthPropertyMetadata, _effectiveWidth);
                }
                if (saver.ShouldSave(this, EffectiveMarginLeftPropertyMetadata))
                {
                    saver.AddAttribute(EffectiveMarginLeftPropertyMetadata, _effectiveMarginLeft);
                }
                if (saver.ShouldSave(this, HeightPropertyMetadata))
                {
                    saver.AddAttribute(HeightPropertyMetadata, _height);
                }
                if (saver.ShouldSave(this, OriginalKeyPropertyMetadata))
                {
                    saver.AddAttribute(OriginalKeyPropertyMetadata, _originalKey, true);
                }
                // Style is written as an attribute only when the saver does not save it as an
                // element. This mirrors SaveChildren, so Style appears in exactly one of the two
                // forms.
                if (!saver.SaveExpressionOrSQLExpressionAsElement(StylePropertyMetadata) && saver.ShouldSave(this, StylePropertyMetadata))
                {
                    saver.AddAttribute(StylePropertyMetadata, _style);
                }
            }

            /// <summary>
            /// Loads the children (when there are multiple children, calls for each).
            /// </summary>
            /// <param name="loader">The loader.</param>
            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);
                // An element-form Style is loaded as a child under the Style descriptor's
                // collection index, matching the SaveChild call in SaveChildren.
                if (loader.LoadExpressionOrSQLExpressionAsElement(StylePropertyMetadata))
                {
                    loader.LoadChildren(this, StylePropertyDescriptor.CollectionIndex);
                }
                // Child widgets and extended properties are loaded under fixed numeric collection
                // indexes, each only when the loader says its collection metadata should be
                // loaded.
                if (loader.ShouldLoad(ChildWidgetsCollectionMetadata))
                {
                    loader.LoadChildren(this, (CollectionIndex)(ushort)112);
                }
                if (loader.ShouldLoad(ExtendedPropertiesCollectionMetadata))
                {
                    loader.LoadChildren(this, (CollectionIndex)(ushort)108);
                }
            }

            /// <summary>
            /// Saves the children.
            /// </summary>
            /// <param name="saver">The serializer.</param>
            public override void SaveChildren(IXmlSerializer saver)
            {
                base.SaveChildren(saver);
                // Style becomes a child element only when element-form saving is on and the saver
                // wants it; otherwise SavePropertyAttributes has already written it as an
                // attribute.
                if (saver.SaveExpressionOrSQLExpressionAsElement(StylePropertyMetadata) && saver.ShouldSave(this, StylePropertyMetadata))
                {
                    saver.SaveChild(StylePropertyMetadata, StylePropertyDescriptor.CollectionIndex, Style);
                }
                if (saver.ShouldSave(this, ChildWidgetsCollectionMetadata))
                {
                    // Each collection is passed to the saver together with its current Count.
                    saver.SaveChildren(this, ChildWidgetsCollectionMetadata, ChildWidgets, ChildWidgets.Count);
                }
                if (saver.ShouldSave(this, ExtendedPropertiesCollectionMetadata))
                {
                    saver.SaveChildren(this, ExtendedPropertiesCollectionMetadata, ExtendedProperties, ExtendedProperties.Count);
                }
            }

            /// <summary>
            /// Allows the <see cref="ITreeVisitor{TNode}"/> to interact with this instance.
            /// </summary>
            /// <param name="visitor"> The visitor.</param>
            [DebuggerNonUserCode()]
            public override sealed void Accept(WidgetVisitor visitor) => visitor.Visit(this);

            /// <summary>
            /// Recursive visitors get OnEnter and OnExit called with this concrete type, so their
            /// ReferencePlaceholder overloads are the ones chosen.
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
            /// In the HTML model the placeholder renders as a div element.
            /// </summary>
            [DebuggerNonUserCode()]
            public string HtmlTag => "div";

            /// <summary>
            /// Adapts the properties to the given dictionary of CSS properties.
            /// </summary>
            /// <param name="dictionary">The dictionary.</param>
            public void GetCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary)
            {
                // Grid layout adds its CSS first; then alignment and height are turned into CSS
                // values and parsed into the same dictionary.
                GridLayout.GetCssPropertiesFromWidgetProperties(dictionary);

                HtmlModel.CssParser.ParseTextAlign(this.Align.ToCssProperty(), dictionary);

                HtmlModel.CssParser.ParseHeight(this.Height.ToCssProperty(), dictionary);
            }

            /// <summary>
            /// Recalculates the cached properties when a parent widget is moved or updated.
            /// </summary>
            public void InvalidateLayoutCacheProperties()
            {
                // Throws InvalidOperationException unless the eSpace is upgrading or in a merge
                // step other than NotMerging; the cached layout values are recomputed here only in
                // those states.
                if ((!OwnerESpace.IsUpgrading) && (OwnerESpace.MergeStep == ServiceStudio.Merge.MergeStep.NotMerging))
                {
                    throw new InvalidOperationException();
                }

                // Effective width and left margin are recomputed from the grid layout and assigned
                // through the properties, so their setters run rather than the fields being
                // written directly.
                EffectiveWidth = GridLayout.ComputeEffectiveWidth();
                EffectiveMarginLeft = GridLayout.ComputeEffectiveMarginLeft();
            }

            /// <summary>
            /// After the base handling, the move is forwarded to GridLayout with both old and new
            /// indexes, keeping layout state in step with the widget's position among its siblings.
            /// </summary>
            protected override void OnAfterMovedInParent(int oldIndexInParent, int newIndexInParent)
            {
                base.OnAfterMovedInParent(oldIndexInParent, newIndexInParent);
                GridLayout.OnAfterWidgetMovedInParent(oldIndexInParent, newIndexInParent);
            }

            /// <summary>
            /// Removal is forwarded the same way, with only the index the widget held before it was
            /// removed.
            /// </summary>
            protected override void OnAfterRemovedFromParent(int oldIndexInParent)
            {
                base.OnAfterRemovedFromParent(oldIndexInParent);
                GridLayout.OnAfterWidgetRemovedFromParent(oldIndexInParent);
            }

            /// <summary>
            /// Adds no inherited CSS properties; the dictionary is left as it was.
            /// </summary>
            public void GetInheritedCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary)
            {
            }

            protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
            {
                base.InnerOnAfterCollectionUpdate(collection, reason);
                // Only updates to the child widget collection trigger OnWidgetCollectionUpdated;
                // changes to extended properties get just the base handling.
                if (collection == ChildWidgetsCollectionMetadata)
                {
                    this.OnWidgetCollectionUpdated(reason);
                }
            }

            /// <summary>
            /// Calls the property events for merge.
            /// </summary>
            /// <param name="wasSet">Defines whether a property was set.</param>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);
                // Raises OnPropertyUpdate for each property the merge reports as set. Style is
                // included even though it is merged in MergeExpressionsAndSQLExpressions rather
                // than with the regular properties.
                if (wasSet(NamePropertyMetadata)) { OnPropertyUpdate(NamePropertyMetadata); }
                if (wasSet(DescriptionPropertyMetadata)) { OnPropertyUpdate(DescriptionPropertyMetadata); }
                if (wasSet(AlignPropertyMetadata)) { OnPropertyUpdate(AlignPropertyMetadata); }
                if (wasSet(StylePropertyMetadata)) { OnPropertyUpdate(StylePropertyMetadata); }
                if (wasSet(WidthPropertyMetadata)) { OnPropertyUpdate(WidthPropertyMetadata); }
                if (wasSet(MarginLeftPropertyMetadata)) { OnPropertyUpdate(MarginLeftPropertyMetadata); }
                if (wasSet(MarginTopPropertyMetadata)) { OnPropertyUpdate(MarginTopPropertyMetadata); }
                if (wasSet(EffectiveWidthPropertyMetadata)) { OnPropertyUpdate(EffectiveWidthPropertyMetadata); }
                if (wasSet(EffectiveMarginLeftPropertyMetadata)) { OnPropertyUpdate(EffectiveMarginLeftPropertyMetadata); }
                if (wasSet(HeightPropertyMetadata)) { OnPropertyUpdate(HeightPropertyMetadata); }
                if (wasSet(OriginalKeyPropertyMetadata)) { OnPropertyUpdate(OriginalKeyPropertyMetadata); }
            }

            /// <summary>
            /// Merges all normal properties of this object without expression.
            /// </summary>
            /// <param name = "skippedProperties">List of skipped properies.</param>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);
                // The matched foreign object is cast to ReferencePlaceholder. Each property below
                // is either recorded in skippedProperties or copied from it with SetReason.Merge,
                // never both. Style is left to the expression pass.
                ReferencePlaceholder match = (ReferencePlaceholder)Match.ForeignObject;
                if (Match.SkipProperty(NamePropertyMetadata))
                {
                    skippedProperties.Add(NamePropertyMetadata);
                }
                else
                {
                    SetName(match.Name, SetReason.Merge);
                }
                if (Match.SkipProperty(DescriptionPropertyMetadata))
                {
                    skippedProperties.Add(DescriptionPropertyMetadata);
                }
                else
                {
                    SetDescription(match.Description, SetReason.Merge);
                }
                if (Match.SkipProperty(AlignPropertyMetadata))
                {
                    skippedProperties.Add(AlignPropertyMetadata);
                }
                else
                {
                    SetAlign(match.Align, SetReason.Merge);
                }
                if (Match.SkipProperty(WidthPropertyMetadata))
                {
                    skippedProperties.Add(WidthPropertyMetadata);
                }
                else
                {
                    SetWidth(match.Width, SetReason.Merge);
                }
                if (Match.SkipProperty(MarginLeftPropertyMetadata))
                {
                    skippedProperties.Add(MarginLeftPropertyMetadata);
                }
                else
                {
                    SetMarginLeft(match.MarginLeft, SetReason.Merge);
                }
                if (Match.SkipProperty(MarginTopPropertyMetadata))
                {
                    skippedProperties.Add(MarginTopPropertyMetadata);
                }
                else
                {
                    SetMarginTop(match.MarginTop, SetReason.Merge);
                }
                if (Match.SkipProperty(EffectiveWidthPropertyMetadata))
                {
                    skippedProperties.Add(EffectiveWidthPropertyMetadata);
                }
                else
                {
                    SetEffectiveWidth(match.EffectiveWidth, SetReason.Merge);
                }
                if (Match.SkipProperty(EffectiveMarginLeftPropertyMetadata))
                {
                    skippedProperties.Add(EffectiveMarginLeftPropertyMetadata);
                }
                else
                {
                    SetEffectiveMarginLeft(match.EffectiveMarginLeft, SetReason.Merge);
                }
                if (Match.SkipProperty(HeightPropertyMetadata))
                {
                    skippedProperties.Add(HeightPropertyMetadata);
                }
                else
                {
                    SetHeight(match.Height, SetReason.Merge);
                }
                // The original key comes last, so this early return skips only its setter.
                // Example: if SkipProperty holds for Name and OriginalKey only, skippedProperties
                // gains those two and the other eight values are copied from the foreign object.
                if (Match.SkipProperty(OriginalKeyPropertyMetadata))
                {
                    skippedProperties.Add(OriginalKeyPropertyMetadata);
                    return;
                }
                SetOriginalKey(match.OriginalKey, SetReason.Merge);
            }

            /// <summary>
            /// Merges all expressions and SQL expressions.
            /// </summary>
            /// <param name = "skippedProperties">List of skipped properties.</param>
            internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeExpressionsAndSQLExpressions(skippedProperties);
                ReferencePlaceholder match = (ReferencePlaceholder)Match.ForeignObject;
                // The foreign Style is passed with a null-conditional, so SkipProperty is asked
                // even when there is no match object; skipping records Style and ends the pass.
                if (Match.SkipProperty(StylePropertyMetadata, match?.Style))
                {
                    skippedProperties.Add(StylePropertyMetadata);
                    return;
                }
                // SetExpression copies the foreign Style expression, mapping each foreign object
                // it refers to onto its local counterpart through MatchTree.ForeignToLocal.
                AbstractExpression.SetExpression(this, StylePropertyDescriptor, match.Style, obj => this.MatchTree.ForeignToLocal(obj));
                // When a foreign Style exists, the local Style takes the same Match object, and
                // that match's LocalObject is pointed at the local Style, tying the pair together
                // for later merge steps.
                if (match.Style != null)
                {
                    Style.Match = match.Style.Match;
                    Style.Match.LocalObject = Style;
                }
            }

            /// <summary>
            /// Gets the scope entry for this instance.
            /// </summary>
            /// <param name="parent">The parent.</param>
            /// <param name="context">The context.</param>
            /// <returns>The scope entry.</returns>
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                // Both the scope entry and the top-level scope cache are placeholder-specific
                // types wrapping this instance.
                return new ReferencePlaceholderScopeEntry(parent, context, this);
            }

            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new ReferencePlaceholderScopeCache(this);
            }

            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);
                // Only layout and appearance properties bump the preview generation for this
                // widget and for its referers; a change limited to Name, Description or
                // OriginalKey leaves previews alone.
                if (wasSet(AlignPropertyMetadata) || wasSet(StylePropertyMetadata) || wasSet(WidthPropertyMetadata) || wasSet(MarginLeftPropertyMetadata) || wasSet(MarginTopPropertyMetadata) || wasSet(EffectiveWidthPropertyMetadata) || wasSet(EffectiveMarginLeftPropertyMetadata) || wasSet(HeightPropertyMetadata))
                {
                    IncreasePreviewGeneration(ContentObjectChangeType.Self);
                    IncreaseReferersPreviewGeneration();
                }
            }

            #region Interfaces

            #region IObjectWithWritableName Members

            /// <summary>
            /// The name is required: interface callers always see NameIsOptional as false.
            /// </summary>
            bool IObjectWithWritableName.NameIsOptional
            {
                get { return false; }
            }

            PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor
            {
                get { return NamePropertyDescriptor; }
            }

            #endregion

            #region IObjectWithDescription Members

            PropertyMetadata IObjectWithDescription.DescriptionPropertyMetadata
            {
                get { return DescriptionPropertyMetadata; }
            }

            /// <summary>
            /// The complete description is just Description, with nothing appended.
            /// </summary>
            string IObjectWithDescription.CompleteDescription
            {
                get { return this.Description; }
            }
            #endregion

            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    // Built on first access and kept for every later instance. The last two
                    // entries wrap the child widget and extended property collections so they are
                    // listed next to the plain properties.
                    if (specificProperties == null)
                    {
                        specificProperties = new List<IPropertyDescriptor>
                        {
                            NamePropertyDescriptor,
                            DescriptionPropertyDescriptor,
                            WidthPropertyDescriptor,
                            MarginLeftPropertyDescriptor,
                            MarginTopPropertyDescriptor,
                            EffectiveWidthPropertyDescriptor,
                            EffectiveMarginLeftPropertyDescriptor,
                            HeightPropertyDescriptor,
                            OriginalKeyPropertyDescriptor,
                            new ChildrenWrapperPropertyDescriptor(CollectionIndex.ChildWidgets, "ChildWidgets"),
                            new ChildrenWrapperPropertyDescriptor(CollectionIndex.ExtendedProperties, "ExtendedProperties")
                        };
                    }
                    return specificProperties;
                }
            }

            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // Locks on the type so the shared lists are created once even with concurrent
                    // callers. Because inheritedProperties stays empty, propertyCollection is the
                    // specific list reordered by CustomizePropertiesOrder.
                    lock (typeof(ReferencePlaceholder))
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
            /// Exposes the Style descriptor, the same one the load, save and merge steps use.
            /// </summary>
            public override PropertyDescriptor GetStyleProperty() => StylePropertyDescriptor;

            #endregion

            #region IArgumentParameter members

            /// <summary>
            /// Every placeholder counts as a valid parameter.
            /// </summary>
            bool IArgumentParameter.IsValidParameter
            {
                get
                {
                    return true;
                }
            }

            /// <summary>
            /// Gets the custom view parent.
            /// </summary>
            /// <value>The custom view parent.</value>
            public sealed override AbstractObject CustomViewParent => ((IObject)Owner).AsAbstractObject;

            #endregion

            ///<summary> Gets a value indicating whether this instance is user visible.</summary>
            public override bool IsUserVisible => true;

            /// <summary>
            /// Gets the css classes based on the widget's properties.
            /// </summary>
            [DebuggerNonUserCode()]
            public string[] CssClasses => this.GetWidgetWithFormattingCssClasses();
        }
    }
}
