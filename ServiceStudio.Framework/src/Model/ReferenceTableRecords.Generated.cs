/*
 * Defines the merge, scope, refresh and property-list behaviour of a table-of-records web widget,
 * and exposes its header row and data row through the table interfaces. During a merge, the base
 * class runs first. Each of this widget's style, header and design-mode properties, and its
 * LineCount expression, is then either recorded as skipped or copied from the matched foreign
 * object. After a refresh in which any of its own properties was set, the preview generation of
 * the widget and of its referers is bumped. The property descriptor lists are static, so all
 * instances share them; each is built on first read.
 */
namespace ServiceStudio.Model
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using BridaNia.ObjectKeys;
    using BridaNia.Model;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Model.HtmlModel;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using ServiceStudio.WeakReferences;
    using ServiceStudio.Scope;
    using ServiceStudio.Import;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.DragDrop;
    using ServiceStudio.Commands;
    using ServiceStudio.Merge;
    using ServiceStudio.Model.PropertyDescriptors;



    public static partial class WebWidgets
    {
        public sealed partial class ReferenceTableRecords : AbstractReferenceTable, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.ITableRecords, ILegacyWidgetWithFormatting
        {
            /// <summary>
            /// Holds the two child-collection descriptors, one for HeaderRow and one for DataRow;
            /// null until SpecificPropertyCollection is first read.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            /// <summary>
            /// Holds the Width, MarginLeft and MarginTop descriptors; built inside the type lock in
            /// PropertyCollection.
            /// </summary>
            private static List<IPropertyDescriptor> inheritedProperties;
            /// <summary>
            /// Holds the combined, reordered list that PropertyCollection returns; once built,
            /// every instance returns this same list.
            /// </summary>
            private static List<IPropertyDescriptor> propertyCollection;
            #region Merge
            /// <summary>
            /// Each property is handled on its own: if Match.SkipProperty says to skip it, its
            /// metadata goes into skippedProperties for the caller; otherwise the foreign value is
            /// set locally with SetReason.Merge.
            /// </summary>
            internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);
                // The cast requires the matched foreign object to be of this same widget type; any
                // other type throws InvalidCastException here.
                ReferenceTableRecords actualMatch = (ReferenceTableRecords)Match.ForeignObject;

                if (Match.SkipProperty(ShowHeaderPropertyMetadata)) {
                    skippedProperties.Add(ShowHeaderPropertyMetadata);
                } else {
                    SetShowHeader(actualMatch.ShowHeader, SetReason.Merge);
                }

                if (Match.SkipProperty(StylePropertyMetadata)) {
                    skippedProperties.Add(StylePropertyMetadata);
                } else {
                    SetStyle(actualMatch.Style, SetReason.Merge);
                }

                if (Match.SkipProperty(HeaderStylePropertyMetadata)) {
                    skippedProperties.Add(HeaderStylePropertyMetadata);
                } else {
                    SetHeaderStyle(actualMatch.HeaderStyle, SetReason.Merge);
                }

                if (Match.SkipProperty(OddLineStylePropertyMetadata)) {
                    skippedProperties.Add(OddLineStylePropertyMetadata);
                } else {
                    SetOddLineStyle(actualMatch.OddLineStyle, SetReason.Merge);
                }

                if (Match.SkipProperty(EvenLineStylePropertyMetadata)) {
                    skippedProperties.Add(EvenLineStylePropertyMetadata);
                } else {
                    SetEvenLineStyle(actualMatch.EvenLineStyle, SetReason.Merge);
                }

                if (Match.SkipProperty(DesignModePropertyMetadata)) {
                    skippedProperties.Add(DesignModePropertyMetadata);
                } else {
                    SetDesignMode(actualMatch.DesignMode, SetReason.Merge);
                }
            }

            internal override void MergeExpressionsAndSQLExpressions(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeExpressionsAndSQLExpressions(skippedProperties);
                ReferenceTableRecords actualMatch = (ReferenceTableRecords)Match.ForeignObject;

                // The foreign LineCount expression is passed in so SkipProperty can weigh its
                // value, not just the property metadata.
                if (Match.SkipProperty(LineCountPropertyMetadata, actualMatch?.LineCount)) {
                    skippedProperties.Add(LineCountPropertyMetadata);
                } else {
                    // Copies the foreign expression onto this widget, with
                    // MatchTree.ForeignToLocal mapping each object it refers to onto its local
                    // counterpart.
                    ServiceStudio.Expressions.AbstractExpression.SetExpression(this, LineCountPropertyDescriptor, actualMatch.LineCount, obj => MatchTree.ForeignToLocal(obj));
                    // When the foreign expression exists, the new local copy takes over its Match,
                    // and LocalObject is pointed back at the local copy. This keeps the pairing
                    // consistent for later merge steps; a null foreign expression leaves no match
                    // to carry.
                    if (actualMatch.LineCount != null) {
                        LineCount.Match = actualMatch.LineCount.Match;
                        LineCount.Match.LocalObject = LineCount;
                    }
                }
            }
            #endregion

#pragma warning disable 219
            /// <summary>
            /// Wraps this widget in its own scope entry type under the given parent and context.
            /// </summary>
            public sealed override ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context)
            {
                return new ReferenceTableRecordsScopeEntry(parent, context, this);
            }

#pragma warning restore 219
#pragma warning disable 219
            /// <summary>
            /// Supplies the widget-specific cache that holds this widget's top-level scope entries.
            /// </summary>
            protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new ReferenceTableRecordsScopeCache(this);
            }

#pragma warning restore 219
            #region RefreshState
            protected override void InnerRefreshState(RefreshReason reason, System.Func<PropertyMetadata, bool> wasSet, System.Func<string, ServiceStudio.Import.IImportAdditionalData> additionalDataGetter)
            {
#pragma warning disable 219
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);

                // Only this widget's seven own properties are checked here; any other property
                // that was set gets no extra preview bump from this override.
                if (wasSet(LineCountPropertyMetadata) ||
                    wasSet(ShowHeaderPropertyMetadata) ||
                    wasSet(StylePropertyMetadata) ||
                    wasSet(HeaderStylePropertyMetadata) ||
                    wasSet(OddLineStylePropertyMetadata) ||
                    wasSet(EvenLineStylePropertyMetadata) ||
                    wasSet(DesignModePropertyMetadata))
                {
                    // Marks this widget's own preview as changed first, then propagates the change
                    // to objects that refer to it.
                    IncreasePreviewGeneration(ContentObjectChangeType.Self);
                    IncreaseReferersPreviewGeneration();
                }
#pragma warning restore 219
            }
            #endregion

            #region Properties

            protected override System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    // Built once on the first read. PropertyCollection also reads this property,
                    // from inside its type lock.
                    if (specificProperties == null)
                    {
                        specificProperties = new System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>
                            {
                                new ServiceStudio.Model.PropertyDescriptors.ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.HeaderRow, "HeaderRow"),
                                new ServiceStudio.Model.PropertyDescriptors.ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.DataRow, "DataRow")
                            };
                    }
                    return specificProperties;
                }
            }

            protected override System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // Locking on the type object makes concurrent first reads build the shared
                    // lists only once.
                    lock (typeof(ReferenceTableRecords))
                    {
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>
                            {
                                WidthPropertyDescriptor,
                                MarginLeftPropertyDescriptor,
                                MarginTopPropertyDescriptor
                            };
                        }
                        if (propertyCollection == null)
                        {
                            // Order of assembly: the three inherited descriptors, then HeaderRow
                            // and DataRow. CustomizePropertiesOrder may then rearrange the list
                            // before it is cached.
                            propertyCollection = new System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);

                            CustomizePropertiesOrder(propertyCollection);
                        }

                        return propertyCollection;
                    }
                }
            }

            /// <summary>
            /// Tells callers which descriptor carries this widget's style.
            /// </summary>
            public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetStyleProperty()
            {
                return StylePropertyDescriptor;
            }
            #endregion

            #region Children
            /// <summary>
            /// Returns a new two-element array on every call, header row first and then data row;
            /// an element is null after its row has been removed.
            /// </summary>
            System.Collections.Generic.IEnumerable<ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractRow> ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable.Rows { get { return new ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractRow[] { this.HeaderRow, this.DataRow }; } }

            void RemoveHeaderRow()
            {
                // Debug check that a header row exists before it is cleared.
                global::BridaNia.RuntimeCommon.DebugExtensions.MustBeSet(HeaderRow);
                HeaderRow = null;
            }

            ServiceStudio.Model.Interfaces.WebWidgetInterfaces.ITableRecordsHeaderRow ServiceStudio.Model.Interfaces.WebWidgetInterfaces.ITableRecords.HeaderRow { get { return HeaderRow; } }
            #endregion

            #region Datarow
            ServiceStudio.Model.Interfaces.WebWidgetInterfaces.ITableRecordsDataRow ServiceStudio.Model.Interfaces.WebWidgetInterfaces.ITableRecords.DataRow { get { return DataRow; } }
            void RemoveDataRow()
            {
                // Debug check that a data row exists before it is cleared.
                global::BridaNia.RuntimeCommon.DebugExtensions.MustBeSet(DataRow);
                DataRow = null;
            }
            #endregion

            /// <summary>
            /// A matched widget always reports its header as shown. For example, with ShowHeader
            /// false and HasBeenMatched true the result is true, while with HasBeenMatched false it
            /// is false.
            /// </summary>
            bool ServiceStudio.Model.Interfaces.WebWidgetInterfaces.ITableRecords.ShowHeaderEffectiveValue => (this.HasBeenMatched ? true : ShowHeader);

            /// <summary>
            /// Exposes the stored DesignMode value through the table-records interface.
            /// </summary>
            BridaNia.Model.Implementation.Enumerations.DesignMode ServiceStudio.Model.Interfaces.WebWidgetInterfaces.ITableRecords.GetDesignMode() => DesignMode;
        }
    }
}
