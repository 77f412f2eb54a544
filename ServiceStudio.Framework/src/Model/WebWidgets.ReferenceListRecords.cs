/*
 * Stores, persists, merges and describes a list-records widget inside a reference, including its
 * line separator, line count, style, design mode, child widgets and extended properties. The
 * binary constructor reads fields in the same order that Serialize writes them. XML loading and
 * saving handle the plain properties as attributes, while LineCount is stored either as an
 * attribute or, when it is an expression, as a child element. Merge methods copy foreign values
 * unless Match reports that the other side left them unchanged. Property descriptor lists are
 * built lazily and cached in static fields shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.Model.Implementation.Enumerations;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class ReferenceListRecords : AbstractReferenceTopLevelWidget, IListRecords, IListRecordsWidgetSignature
            
        {
            /// <summary>
            /// The three static caches are shared by every instance and are filled on first access
            /// by the property getters below.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            
            public ReferenceListRecords(IUndoDeserializer reader)
                : base(reader)
            {
                // Both collections start empty, and after reading they are replaced with empty
                // sequences again if the reader produced null, so later code can use them without
                // null checks.
                _childWidgets = Collections.EmptySequence<AbstractReferenceTopLevelWidget>();
                _extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>();
                // The read order (line separator, line count, style, design mode, child widgets,
                // extended properties) must match the write order in Serialize.
                reader.Read(out _lineSeparator);
                reader.Read(out _lineCount);
                reader.Read(out _style);
                reader.Read(out _designMode);
                reader.Read(out _childWidgets);
                if (_childWidgets == null)
                    _childWidgets = Collections.EmptySequence<AbstractReferenceTopLevelWidget>();
                reader.Read(out _extendedProperties);
                if (_extendedProperties == null)
                    _extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>();
            }

            /// <summary>
            /// Serializes an instance of <see cref="ReferenceListRecords"/> into <paramref name="writer"/>.
            /// </summary>
            /// <param name="writer">The serializer that must be used to serialize the instance.</param>
            public override void Serialize(IBinarySerializer writer)
            {
                // Base fields are written first, and the constructor's base(reader) call reads
                // them first as well; each field here is written only when ShouldSerialize accepts
                // its metadata.
                base.Serialize(writer);
                if (writer.ShouldSerialize(LineSeparatorPropertyMetadata)) writer.Write(_lineSeparator);
                if (writer.ShouldSerialize(LineCountPropertyMetadata)) writer.Write(_lineCount);
                if (writer.ShouldSerialize(StylePropertyMetadata)) writer.Write(_style);
                if (writer.ShouldSerialize(DesignModePropertyMetadata)) writer.Write(_designMode);
                // The collections are passed as ISSCollection views to the writer.
                if (writer.ShouldSerialize(ChildWidgetsCollectionMetadata)) writer.Write((ISSCollection<AbstractReferenceTopLevelWidget>)ChildWidgets);
                if (writer.ShouldSerialize(ExtendedPropertiesCollectionMetadata)) writer.Write((ISSCollection<ReferenceExtendedProperty>)ExtendedProperties);
            }

            /// <inheritdoc/>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                // These values are read straight into fields, bypassing the setters, so no undo
                // record or property event is raised during load.
                _lineSeparator = loader.GetEnum<ListRecordsLineSeparator>(LineSeparatorPropertyMetadata);
                _style = loader.GetString(StylePropertyMetadata);
                _designMode = loader.GetEnum<DesignMode>(DesignModePropertyMetadata);
                // If LineCount is stored as an element, InnerLoadChildren handles it; otherwise
                // its attribute string is applied through SetLineCount, deferred by
                // ExecuteDuringLoadOrImport.
                if (!loader.LoadExpressionOrSQLExpressionAsElement(LineCountPropertyMetadata))
                    ExecuteDuringLoadOrImport(() => this.SetLineCount(loader.GetString(LineCountPropertyMetadata)));
            }

            /// <inheritdoc/>
            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                if (saver.ShouldSave(this, LineSeparatorPropertyMetadata)) saver.AddAttribute(LineSeparatorPropertyMetadata, _lineSeparator);
                if (saver.ShouldSave(this, StylePropertyMetadata)) saver.AddAttribute(StylePropertyMetadata, _style);
                if (saver.ShouldSave(this, DesignModePropertyMetadata)) saver.AddAttribute(DesignModePropertyMetadata, _designMode);
                // LineCount becomes an attribute only when it is not saved as an element;
                // SaveChildren covers the element case, so at most one form is written.
                if (!saver.SaveExpressionOrSQLExpressionAsElement(LineCountPropertyMetadata) && saver.ShouldSave(this, LineCountPropertyMetadata)) saver.AddAttribute(LineCountPropertyMetadata, _lineCount);
            }

            /// <inheritdoc />
            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);
                // Mirrors LoadPropertyAttributes: the element form of LineCount is loaded here
                // into its descriptor's collection slot.
                if (loader.LoadExpressionOrSQLExpressionAsElement(LineCountPropertyMetadata))
                    loader.LoadChildren(this, LineCountPropertyDescriptor.CollectionIndex);
                if (loader.ShouldLoad(ChildWidgetsCollectionMetadata)) loader.LoadChildren(this, CollectionIndex.ChildWidgets);
                if (loader.ShouldLoad(ExtendedPropertiesCollectionMetadata)) loader.LoadChildren(this, CollectionIndex.ExtendedProperties);
            }

            /// <inheritdoc />
            public override void SaveChildren(IXmlSerializer saver)
            {
                base.SaveChildren(saver);
                // This is the complement of the attribute check in SavePropertyAttributes, and it
                // also requires ShouldSave before writing the expression.
                if (saver.SaveExpressionOrSQLExpressionAsElement(LineCountPropertyMetadata) && saver.ShouldSave(this, LineCountPropertyMetadata))
                    saver.SaveChild(LineCountPropertyMetadata, LineCountPropertyDescriptor.CollectionIndex, LineCount);
                // Each collection is saved with its metadata and current count, and only when
                // ShouldSave allows it.
                if (saver.ShouldSave(this, ChildWidgetsCollectionMetadata)) saver.SaveChildren(this, ChildWidgetsCollectionMetadata, ChildWidgets, ChildWidgets.Count);
                if (saver.ShouldSave(this, ExtendedPropertiesCollectionMetadata)) saver.SaveChildren(this, ExtendedPropertiesCollectionMetadata, ExtendedProperties, ExtendedProperties.Count);
            }

            /// <inheritdoc />
            [DebuggerNonUserCode]
            public override sealed void Accept(WidgetVisitor visitor)
            {
                // Double dispatch: the visitor's Visit overload for this concrete type is
                // selected.
                visitor.Visit(this);
            }

            /// <inheritdoc />
            protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            /// <inheritdoc />
            protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
            {
                visitor.OnExit(this);
            }

            /// <inheritdoc/>
            [DebuggerNonUserCode]
            public string HtmlTag
            {
                [DebuggerNonUserCode]
                get
                {
                    // The widget always renders as a span element.
                    return "span";
                }
            }

            /// <inheritdoc/>
            [DebuggerNonUserCode]
            public string[] CssClasses
            {
                [DebuggerNonUserCode]
                get
                {
                    // Each space-separated token of Style becomes one CSS class; for example, the
                    // Style "a b" yields the two classes "a" and "b".
                    return StringUtils.SafeSplit(Style, ' ');
                }
            }

            
            /// <inheritdoc/>
            public void GetCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary)
            {
            }

            /// <inheritdoc/>
            public void GetInheritedCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary)
            {
            }
            

            /// <inheritdoc/>
            protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
            {
                base.InnerOnAfterCollectionUpdate(collection, reason);
                // The metadata is matched by reference identity, and only changes to the child
                // widget collection trigger OnWidgetCollectionUpdated; changes to extended
                // properties do not.
                if (ReferenceEquals(collection, ChildWidgetsCollectionMetadata))
                    this.OnWidgetCollectionUpdated(reason);
            }

            /// <inheritdoc/>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);
                // After a merge, an update is raised only for the properties whose wasSet check
                // returns true.
                if (wasSet(LineSeparatorPropertyMetadata)) OnPropertyUpdate(LineSeparatorPropertyMetadata);
                if (wasSet(LineCountPropertyMetadata)) OnPropertyUpdate(LineCountPropertyMetadata);
                if (wasSet(StylePropertyMetadata)) OnPropertyUpdate(StylePropertyMetadata);
                if (wasSet(DesignModePropertyMetadata)) OnPropertyUpdate(DesignModePropertyMetadata);
            }

            /// <summary>
            /// Merges the properties marked as 'Regular' between this object and <paramref name="Match"/> into this object. 
            /// Regular properties are any properties whose type is an element with its Metadata.<see cref="IMetaProperty.ElementType"/> <c>== ElementType.Regular</c>. 
            /// They are delegated to the base class up until <see cref="AbstractObject"/>.
            /// </summary>
            /// <param name="skippedProperties">properties that where delegated explicitly to the inheriting classes.</param>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);
                // Match.ForeignObject is cast to this type, so the matched object has to be a
                // ReferenceListRecords.
                ReferenceListRecords match = (ReferenceListRecords)Match.ForeignObject;
                // When the other side left the property unchanged, it is added to
                // skippedProperties and the local value stays; otherwise the foreign value is set
                // with SetReason.Merge.
                bool theirPropertyUnchanged = Match.SkipProperty(LineSeparatorPropertyMetadata);
                if (theirPropertyUnchanged) skippedProperties.Add(LineSeparatorPropertyMetadata);
                else SetLineSeparator(match.LineSeparator, SetReason.Merge);

                theirPropertyUnchanged = Match.SkipProperty(StylePropertyMetadata);
                if (theirPropertyUnchanged) skippedProperties.Add(StylePropertyMetadata);
                else SetStyle(match.Style, SetReason.Merge);

                theirPropertyUnchanged = Match.SkipProperty(DesignModePropertyMetadata);
                if (theirPropertyUnchanged) skippedProperties.Add(DesignModePropertyMetadata);
                else SetDesignMode(match.DesignMode, SetReason.Merge);
            }

            /// <summary>
            /// Merges all expressions and SQL expressions between the local object and <paramref name="Match"/>. Expressions and SQL expressions are treated as regular properties whose metadata's 
            /// <see cref="IMetaProperty.ElementType"/> is <c>ElementType.Structural</c>.
            /// They are delegated to the base class up until <see cref="AbstractObject"/>.
            /// </summary>
            internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeExpressionsAndSQLExpressions(skippedProperties);
                ReferenceListRecords match = (ReferenceListRecords)Match.ForeignObject;
                // The foreign LineCount expression is passed to SkipProperty, which decides
                // whether the expression needs merging.
                bool theirPropertyUnchanged = Match.SkipProperty(LineCountPropertyMetadata, match?.LineCount);
                if (theirPropertyUnchanged) skippedProperties.Add(LineCountPropertyMetadata);
                else
                {
                    // The foreign expression is set on this object, and the lambda maps each
                    // foreign object it references to its local counterpart through MatchTree.
                    AbstractExpression.SetExpression(this, LineCountPropertyDescriptor, match.LineCount, obj => MatchTree.ForeignToLocal(obj));
                    if (match.LineCount != null)
                    {
                        // The new local expression takes over the foreign expression's match, and
                        // the match is pointed back at it so the link runs both ways.
                        LineCount.Match = match.LineCount.Match;
                        LineCount.Match.LocalObject = LineCount;
                    }
                }
            }
            
            
            /// <inheritdoc/>
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                // A new scope entry is created on each call, bound to the parent, the context and
                // this widget.
                return new ReferenceListRecordsScopeEntry(parent, context, this);
            }

            /// <inheritdoc/>
            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                // The top-level scope cache is specific to this widget type and wraps this
                // instance.
                return new ReferenceListRecordsScopeCache(this);
            }

            /// <inheritdoc />
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);
                // A change to any one of the four own properties increases the preview generation
                // for this widget and for the objects that refer to it.
                if (wasSet(LineSeparatorPropertyMetadata) || wasSet(LineCountPropertyMetadata) || wasSet(StylePropertyMetadata) || wasSet(DesignModePropertyMetadata))
                {
                    IncreasePreviewGeneration(ContentObjectChangeType.Self);
                    IncreaseReferersPreviewGeneration();
                }
            }
            
            /// <inheritdoc />
            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    // The list holds two descriptors, which wrap the child widget and extended
                    // property collections.
                    if (specificProperties == null)
                    {
                        specificProperties = new List<IPropertyDescriptor> { new ChildrenWrapperPropertyDescriptor(CollectionIndex.ChildWidgets, "ChildWidgets"),
                                            new ChildrenWrapperPropertyDescriptor(CollectionIndex.ExtendedProperties, "ExtendedProperties"),
                                            };
                    }
                    return specificProperties;
                }
            }

            /// <inheritdoc/>
            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // The lock covers both lazy initializations, so concurrent first accesses
                    // build propertyCollection only once.
                    lock (typeof(ReferenceListRecords))
                    {
                        // inheritedProperties starts and stays empty here, so propertyCollection
                        // ends up holding the specific descriptors in their customized order.
                        if (inheritedProperties == null)
                            inheritedProperties = new List<IPropertyDescriptor>();
                        if (propertyCollection == null)
                        {
                            propertyCollection = new List<IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            // The order is customized once, when the list is created; later
                            // accesses return the cached list unchanged.
                            this.CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }

            /// <inheritdoc />
            public override PropertyDescriptor GetStyleProperty()
            {
                // Returns the descriptor of this widget's own Style property.
                return StylePropertyDescriptor;
            }

            /// <summary>
            /// The interface method returns the same DesignMode value that is stored, merged and
            /// serialized above.
            /// </summary>
            DesignMode IListRecords.GetDesignMode() => DesignMode;
        }
    }
}
