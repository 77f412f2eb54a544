/*
 * Holds the text value, the style-class string and the extended-property collection of a reference
 * text widget, and moves them in and out of the model. Values arrive through the constructors, the
 * undo deserializer, XML attribute and child loading, or a merge from a matched foreign object.
 * They leave through binary serialization and XML attribute and child saving. The serialization,
 * merge and refresh overrides call their base version before handling this class's fields.
 * Property metadata, accessor delegates and descriptor lists are static and shared by every
 * instance; the descriptor lists are built lazily on first read.
 */
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.UserSettings;
using ServiceStudio.Undo;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using IAbstractPropertiesOwner = ServiceStudio.Model.Interfaces.IAbstractPropertiesOwner;
using IWidget = ServiceStudio.Model.Interfaces.IWidget;


namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class ReferenceText : AbstractReferenceTopLevelWidget, BridaNia.Model.UI.Web.Widgets.ITextWidgetSignature, IText, ITextWidget, IHtmlElementWidget, IHtmlElement, IWidgetWithEditableText, ILegacyWidgetWithFormatting, IObjectWithExtendedProperties
        {
            /// <summary>
            /// Built on the first read of SpecificPropertyCollection and kept for the life of the
            /// process.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            /// <summary>
            /// Created as an empty list under the type lock and copied to the front of
            /// propertyCollection.
            /// </summary>
            private static List<IPropertyDescriptor> inheritedProperties;
            /// <summary>
            /// Holds the inherited entries followed by the specific ones, reordered once by
            /// CustomizePropertiesOrder, then reused by every instance.
            /// </summary>
            private static List<IPropertyDescriptor> propertyCollection;
            /// <summary>
            /// Reads and writes the backing fields directly, bypassing the Value and Style property
            /// setters and any logic they carry.
            /// </summary>
            private static readonly System.Func<ReferenceText, string> _valueGetter = obj => obj._value;
            private static readonly System.Action<ReferenceText, string> _valueSetter = (obj, val) => { obj._value = val; };
            private static readonly System.Func<ReferenceText, string> _styleGetter = obj => obj._style;
            private static readonly System.Action<ReferenceText, string> _styleSetter = (obj, val) => { obj._style = val; };
            /// <summary>
            /// Registers the property under the name "Value" with the display name "Text" and an
            /// empty-string default. The Style metadata below differs from this one only in its
            /// fifth argument.
            /// </summary>
            private static readonly PropertyMetadata ValuePropertyMetadata = new PropertyMetadata("Value", "Text", false, string.Empty, false, false, false, false, false, false, false, false, false, false, false, false, false, false);
            private static readonly PropertyMetadata StylePropertyMetadata = new PropertyMetadata("Style", "Style", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false);
            /// <summary>
            /// Gives direct access to the extended-properties field in the same way as the value
            /// and style accessors.
            /// </summary>
            private static readonly System.Func<ReferenceText, ISSSequence<ReferenceExtendedProperty>> _extendedPropertiesGetter = obj => obj._extendedProperties;
            private static readonly System.Action<ReferenceText, ISSSequence<ReferenceExtendedProperty>> _extendedPropertiesSetter = (obj, val) => { obj._extendedProperties = val; };
            /// <summary>
            /// The extended properties collection is registered under
            /// CollectionIndex.ExtendedProperties. That same index is used when loading
            /// children and in the property descriptor, so all three must stay in step.
            /// </summary>
            private static readonly CollectionMetadata ExtendedPropertiesCollectionMetadata = new CollectionMetadata(CollectionIndex.ExtendedProperties, "ExtendedProperties", false, false, true, false, false, false, false, null, "All", false, typeof(ReferenceExtendedProperty.Kind), false, false, false, false, false, false, false, false, false, false);

            /// <summary>
            /// Each typed constructor casts its parent to IParent and forwards it to the general
            /// constructor, so every kind of parent gets the same initialisation.
            /// </summary>
            public ReferenceText(ReferenceWebBlock parent) : this((IParent<AbstractReferenceTopLevelWidget>) parent) { }
            public ReferenceText(ReferenceCustomPlaceholderWidget parent) : this((IParent<AbstractReferenceTopLevelWidget>) parent) { }
            public ReferenceText(AbstractReferenceCell parent) : this((IParent<AbstractReferenceTopLevelWidget>) parent) { }
            public ReferenceText(AbstractReferenceContainer parent) : this((IParent<AbstractReferenceTopLevelWidget>) parent) { }
            public ReferenceText(ReferenceIfBranch parent) : this((IParent<AbstractReferenceTopLevelWidget>) parent) { }
            public ReferenceText(ReferenceListRecords parent) : this((IParent<AbstractReferenceTopLevelWidget>) parent) { }
            public ReferenceText(ReferenceLink parent) : this((IParent<AbstractReferenceTopLevelWidget>) parent) { }
            public ReferenceText(ReferenceEmailLink parent) : this((IParent<AbstractReferenceTopLevelWidget>) parent) { }
            public ReferenceText(ReferencePlaceholder parent) : this((IParent<AbstractReferenceTopLevelWidget>) parent) { }
            public ReferenceText(ReferencePlaceholderArgument parent) : this((IParent<AbstractReferenceTopLevelWidget>) parent) { }

            /// <summary>
            /// The extended-properties field is set to an empty sequence before OnAfterInit, so the
            /// hook never sees null. The hook runs while the write lock is held, and the finally
            /// block releases the lock even if the hook throws.
            /// </summary>
            public ReferenceText(IParent<AbstractReferenceTopLevelWidget> parent) : base(parent)
            {
                _extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>();
                EnterWriteLock();
                try
                {
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Builds an instance from a key alone, with only the empty extended-properties
            /// sequence. It takes no lock and does not run OnAfterInit.
            /// </summary>
            private ReferenceText(ObjectKey key) : base(key)
            {
                _extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>();
            }

            /// <summary>
            /// Works like the parent constructor but reuses the given key, so the object keeps its
            /// identity.
            /// </summary>
            [ModelAPIConstructor]
            internal ReferenceText(IParent<AbstractReferenceTopLevelWidget> parent, ObjectKey key) : base(parent, key)
            {
                _extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>();
                EnterWriteLock();
                try
                {
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Reads the fields in the order Serialize writes them: value, style, then extended
            /// properties. Changing either order would shift every later field.
            /// </summary>
            public ReferenceText(IUndoDeserializer reader) : base(reader)
            {
                _extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>();
                reader.Read(out _value);
                reader.Read(out _style);
                reader.Read(out _extendedProperties);
                // A null sequence from the reader is replaced with an empty one, so later Count
                // reads such as the one in SaveChildren cannot fail.
                if (_extendedProperties == null)
                    _extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>();
            }

            /// <summary>
            /// Base data is written first. Each field is then written only when the writer accepts
            /// its metadata, so the writer decides which fields appear.
            /// </summary>
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);

                if (writer.ShouldSerialize(ValuePropertyMetadata)) writer.Write(_value);
                if (writer.ShouldSerialize(StylePropertyMetadata)) writer.Write(_style);
                // Writes the ExtendedProperties property, not the _extendedProperties field.
                if (writer.ShouldSerialize(ExtendedPropertiesCollectionMetadata)) writer.Write(ExtendedProperties);
            }

            /// <summary>
            /// Only Value and Style are read here as attributes. The extended properties are loaded
            /// as children in InnerLoadChildren.
            /// </summary>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);

                _value = loader.GetString(ValuePropertyMetadata);
                _style = loader.GetString(StylePropertyMetadata);
            }

            /// <summary>
            /// An attribute is added only when the saver accepts it for this object and this
            /// metadata.
            /// </summary>
            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);

                if (saver.ShouldSave(this, ValuePropertyMetadata)) saver.AddAttribute(ValuePropertyMetadata, _value);
                if (saver.ShouldSave(this, StylePropertyMetadata)) saver.AddAttribute(StylePropertyMetadata, _style);
            }

            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);
                // Loads into the CollectionIndex.ExtendedProperties slot, the same index used by
                // the collection metadata and the property descriptor.
                if (loader.ShouldLoad(ExtendedPropertiesCollectionMetadata)) loader.LoadChildren(this, CollectionIndex.ExtendedProperties);
            }

            public override void SaveChildren(IXmlSerializer saver)
            {
                base.SaveChildren(saver);

                // Passes the current item count along with the collection itself.
                if (saver.ShouldSave(this, ExtendedPropertiesCollectionMetadata)) saver.SaveChildren(this, ExtendedPropertiesCollectionMetadata, ExtendedProperties, ExtendedProperties.Count);
            }
            #region Visitor

            /// <summary>
            /// Double dispatch: passing the typed instance selects the visitor's Visit overload for
            /// this class.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override void Accept(WidgetVisitor visitor)
            {
                visitor.Visit(this);
            }
            /// <summary>
            /// Returns whatever the visitor's OnEnter overload for this type returns.
            /// </summary>
            protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
            {
                visitor.OnExit(this);
            }

            #endregion

            #region HtmlElement

            /// <summary>
            /// The widget renders as an HTML span element.
            /// </summary>
            [DebuggerNonUserCode]
            public string HtmlTag => "span";

            /// <summary>
            /// Splits the Style string on spaces, so "title bold" gives the two classes "title" and
            /// "bold".
            /// </summary>
            [DebuggerNonUserCode]
            public string[] CssClasses => StringUtils.SafeSplit(Style, ' ');

            /// <summary>
            /// The body is empty, so the widget adds no CSS properties from its own properties and
            /// its styling comes only from CssClasses.
            /// </summary>
            public void GetCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary)
            {
            }

            public void GetInheritedCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary)
            {
            }
            #endregion HtmlElement

            #region Merge

            /// <summary>
            /// After the base events, an update is raised for each of Value and Style that the
            /// merge actually set.
            /// </summary>
            protected override void CallEventsForMergedProperties(System.Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);

                if (wasSet(ValuePropertyMetadata))
                    OnPropertyUpdate(ValuePropertyMetadata);
                if (wasSet(StylePropertyMetadata))
                    OnPropertyUpdate(StylePropertyMetadata);
            }

            /// <summary>
            /// Assumes the matched foreign object is also a ReferenceText; otherwise the cast
            /// throws InvalidCastException. Each property is either recorded in skippedProperties
            /// or copied from the match with SetReason.Merge, so the caller can see which ones were
            /// left alone.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);

                var matchingInstance = (ReferenceText) Match.ForeignObject;

                if (MergeExtensions.SkipProperty(Match, ValuePropertyMetadata))
                    skippedProperties.Add(ValuePropertyMetadata);
                else
                    SetValue(matchingInstance.Value, SetReason.Merge);
                if (MergeExtensions.SkipProperty(Match,  StylePropertyMetadata))
                    skippedProperties.Add(StylePropertyMetadata);
                else
                    SetStyle(matchingInstance.Style, SetReason.Merge);
            }

            #endregion Merge


            #region Scopes
            /// <summary>
            /// Each call wraps this widget in a new scope entry under the given parent and context.
            /// </summary>
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                return new ReferenceTextScopeEntry(parent, context, this);
            }

            /// <summary>
            /// The top-level scope cache is created specifically for this widget type.
            /// </summary>
            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new ReferenceTextScopeCache(this);
            }
            #endregion Scopes

            protected override void InnerRefreshState(RefreshReason reason, System.Func<PropertyMetadata, bool> wasSet, System.Func<string, IImportAdditionalData> additionalDataGetter)
            {
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);
                // A change to Value or Style alters the rendered output. The widget's own preview
                // generation is bumped with change type Self, and then that of its referrers.
                if (wasSet(ValuePropertyMetadata) || wasSet(StylePropertyMetadata))
                {
                   IncreasePreviewGeneration(ContentObjectChangeType.Self);
                   IncreaseReferersPreviewGeneration();
                }
            }

            // this section is for inherited properties. dont touch

            protected override List<IPropertyDescriptor> SpecificPropertyCollection {
                get {
                    if (specificProperties == null) {
                        // The list holds a single descriptor that exposes the extended-properties
                        // collection by its CollectionIndex and its name.
                        specificProperties = new List<IPropertyDescriptor>(){new ChildrenWrapperPropertyDescriptor(CollectionIndex.ExtendedProperties, "ExtendedProperties")};
                    }
                    return specificProperties;
                }
            }

            protected override List<IPropertyDescriptor> PropertyCollection {
                get {
                    // Locking on the type object covers every instance, so concurrent first reads
                    // build the shared lists only once.
                    lock (typeof(ReferenceText)) {
                        if (inheritedProperties == null) {
                            inheritedProperties = new List<IPropertyDescriptor>();
                        }
                        if (propertyCollection == null) {
                            propertyCollection = new List<IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            // The order customisation runs once, on the shared list, and is not
                            // repeated on later reads.
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }

            /// <summary>
            /// Returns the static style descriptor, so style edits go through the Style property
            /// setter.
            /// </summary>
            public override PropertyDescriptor GetStyleProperty()
            {
                return StylePropertyDescriptor;
            }

            /// <summary>
            /// Editing the text through IWidgetWithEditableText goes through the Value property and
            /// its descriptor, so it follows the same path as a direct Value edit.
            /// </summary>
            PropertyDescriptor IWidgetWithEditableText.TextPropertyDescriptor { get { return ValuePropertyDescriptor; } }
            string IWidgetWithEditableText.Text { get { return Value; } set { Value = value; } }

            // this section has all the properties metadata. dont touch
            private static readonly StringPropertyDescriptor<ReferenceText> ValuePropertyDescriptor =
                    new StringPropertyDescriptor<ReferenceText>(
                         new PropertyDescriptorInfo(
                             PropertyType.Text,
                             "Value",
                             "Text",
                             null,
                             null,
                             false,
                             false,
                             false,
                             true,
                             false,
                             true,
                             false,
                             obj => null,
                             null),
                    o => ValuePropertyMetadata,
                    obj => obj.Value,
                    (obj, val) => { obj.Value = val; },
                    true);
            /// <summary>
            /// The Style descriptor is typed as an expression property with the display name "Style
            /// Classes". Unlike the Value descriptor, it is built without the trailing true
            /// argument.
            /// </summary>
            private static readonly StylePropertyDescriptor<ReferenceText> StylePropertyDescriptor =
                    new StylePropertyDescriptor<ReferenceText>(
                         new PropertyDescriptorInfo(
                             PropertyType.Expression,
                             "Style",
                             "Style Classes",
                             null,
                             null,
                             false,
                             false,
                             false,
                             true,
                             false,
                             true,
                             false,
                             obj => null,
                             null),
                    o => StylePropertyMetadata,
                    obj => obj.Style,
                    (obj, val) => { obj.Style = val; });
        }
    }
}
