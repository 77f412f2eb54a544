/*
 * A container widget that renders as a div, holds child widgets, and binds a source record
 * expression to a record type and a master entity reference. ReplaceReferences, CleanupReferences
 * and ReferedObjects all check the same _type and _masterEntity fields, so the references stay
 * consistent across them. Merging happens in two steps. MergeRegularProperties copies the name,
 * type and master entity from the matched foreign widget. MergeExpressionsAndSQLExpressions copies
 * the source record expression. Both add any property they skip to the shared set, and
 * CallEventsForMergedProperties then raises updates for the properties that were set. The property
 * descriptor lists are built lazily and cached per instance.
 */
using System;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model
{
    public static partial class SMSWidgets
    {
        public sealed partial class ShowRecord : AbstractTopLevelWidget, ITopLevelSMSWidgetParent, IHtmlElementWidget, ICompositeWidget, IRecordCompositeWidget, IWidgetWithDataSource, IObjectWithWritableName
        {
            /// <summary>
            /// Built on the first read of SpecificPropertyCollection and reused after that.
            /// </summary>
            private System.Collections.Generic.List<IPropertyDescriptor> specificProperties;
            /// <summary>
            /// Starts as an empty list and is placed ahead of the specific descriptors when
            /// propertyCollection is built.
            /// </summary>
            private System.Collections.Generic.List<IPropertyDescriptor> inheritedProperties;
            /// <summary>
            /// The cached combined list. Once it is built it is returned as is, so later changes to
            /// the other two lists do not show up in it.
            /// </summary>
            private System.Collections.Generic.List<IPropertyDescriptor> propertyCollection;
            #region Widget Overrides

            /// <summary>
            /// Saves the base children first, then the source record expression, then the child
            /// widgets.
            /// </summary>
            public override void SaveChildren(IXmlSerializer saver)
            {
                base.SaveChildren(saver);

                // The source record is written as a child element only when the serializer chooses
                // element form for this expression and the property should be saved. Otherwise
                // nothing is written for it here.
                if (saver.SaveExpressionOrSQLExpressionAsElement(SourceRecordPropertyMetadata) && saver.ShouldSave(this, SourceRecordPropertyMetadata)) { saver.SaveChild(SourceRecordPropertyMetadata, SourceRecordPropertyDescriptor.CollectionIndex, SourceRecord); }

                if (saver.ShouldSave(this, ChildWidgetsCollectionMetadata))
                {
                    // The count is passed along with the collection, so every child widget is
                    // written in one call.
                    saver.SaveChildren(this, ChildWidgetsCollectionMetadata, ChildWidgets, ChildWidgets.Count);
                }
            }

            /// <summary>
            /// Swaps a referenced object for its replacement. If the old object is the current type
            /// or master entity, the new one is assigned through the setter with ReferenceReplaced.
            /// A replacement of the wrong kind fails the as-cast and the reference becomes null.
            /// </summary>
            public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
            {
                base.ReplaceReferences(previousObject, newObject);

                // Reference identity decides the match, not equality, so an equal but distinct
                // object is left untouched.
                if ((_type != null) && ReferenceEquals(previousObject, _type))
                {
                    AbstractRecord newRecord = newObject as AbstractRecord;
                    this.SetType(newRecord, SetReason.ReferenceReplaced);
                }

                if ((_masterEntity != null) && ReferenceEquals(previousObject, _masterEntity))
                {
                    AbstractEntity newEntity = newObject as AbstractEntity;
                    this.SetMasterEntity(newEntity, SetReason.ReferenceReplaced);
                }
            }

            /// <summary>
            /// Clears references to an object that is going away by writing the fields directly,
            /// without the setters or their notifications. The check before it requires change
            /// tracking on the owning eSpace to be off while this happens.
            /// </summary>
            public override void CleanupReferences(AbstractObject previousObject)
            {
                base.CleanupReferences(previousObject);

                global::BridaNia.RuntimeCommon.DebugExtensions.MustBeFalse(this.OwnerESpace.TrackChanges);
                if ((_type != null) && ReferenceEquals(previousObject, _type))
                {
                    _type = null;
                }

                if ((_masterEntity != null) && ReferenceEquals(previousObject, _masterEntity))
                {
                    _masterEntity = null;
                }
            }

            /// <summary>
            /// Enumerated lazily. The base references come first, then the type and the master
            /// entity, each only when it is non-null, so an instance with neither yields just the
            /// base references.
            /// </summary>
            public override System.Collections.Generic.IEnumerable<AbstractObject> ReferedObjects
            {
                get
                {
                    foreach (var referedObj in base.ReferedObjects) { yield return referedObj; }
                    
                    if (_type != null) { yield return _type; }
                    if (this._masterEntity != null) { yield return _masterEntity; }
                }
            }

            #region Visiting

            public sealed override void Accept(WidgetVisitor visitor)
            {
                visitor.Visit(this);
            }

            protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
            {
                visitor.OnExit(this);
            }

            #endregion

            #endregion

            #region IHtmlElementWidget Members

            public string HtmlTag => "div";

            public string[] CssClasses => BridaNia.RuntimeCommon.EmptyArray<string>.Instance;

            /// <summary>
            /// By default, inner elements do not inherit any widget property.
            /// Specific widgets might override this method to inherit properties from its parent.
            /// </summary>
            /// <param name="dictionary">The output dictionary which will contain the properties for the inner elements widget</param>
            public void GetCssPropertiesFromWidgetProperties(HtmlModel.CssPropertyDictionary dictionary)
            {
                //no inner properties
            }

            /// <summary>
            /// By default, inner elements do not inherit any widget property.
            /// Specific widgets might override this method to inherit properties from its parent.
            /// </summary>
            /// <param name="dictionary">The output dictionary which will contain the properties for the inner elements widget</param>
            public void GetInheritedCssPropertiesFromWidgetProperties(HtmlModel.CssPropertyDictionary dictionary)
            {
                //no inner properties
            }

            #endregion

            #region CollectionObserver

            /// <summary>
            /// Only updates to the child widget collection call OnWidgetCollectionUpdated. Other
            /// collections get only the base handling.
            /// </summary>
            protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
            {
                base.InnerOnAfterCollectionUpdate(collection, reason);

                if (collection == ChildWidgetsCollectionMetadata)
                {
                    this.OnWidgetCollectionUpdated(reason);
                }
            }

            #endregion

            #region Merge

            /// <summary>
            /// After the base class raises its events, this raises a property update for each of
            /// the four own properties that the predicate reports as set during the merge.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);

                if (wasSet(NamePropertyMetadata)) { OnPropertyUpdate(NamePropertyMetadata); }
                if (wasSet(SourceRecordPropertyMetadata)) { OnPropertyUpdate(SourceRecordPropertyMetadata); }
                if (wasSet(TypePropertyMetadata)) { OnPropertyUpdate(TypePropertyMetadata); }
                if (wasSet(MasterEntityPropertyMetadata)) { OnPropertyUpdate(MasterEntityPropertyMetadata); }
            }

            /// <summary>
            /// Copies the name, type and master entity from the matched foreign ShowRecord using
            /// SetReason.Merge. Any property the match says to skip is added to skippedProperties
            /// instead of being assigned.
            /// </summary>
            internal /* Actually internal */  override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);
                var mf = (ShowRecord)this.Match.ForeignObject;

                // Merge regular properties (direct assigns)
                if (Merge.MergeExtensions.SkipProperty(this.Match, NamePropertyMetadata)) { skippedProperties.Add(NamePropertyMetadata); } else { this.SetName(mf.Name, SetReason.Merge); }
                if (Merge.MergeExtensions.SkipProperty(this.Match, TypePropertyMetadata)) { skippedProperties.Add(TypePropertyMetadata); }
                else
                {
                    // The foreign record is translated to its local counterpart through the match
                    // tree. A foreign type of null stays null, and a translated record that is a
                    // zombie is also turned into null, so this merge never assigns a zombie
                    // record.
                    var localType = mf.Type == null ? null : (AbstractRecord)this.MatchTree.ForeignToLocal(mf.Type);
                    if (localType != null && localType.IsZombie) { localType = null; }
                    this.SetType(localType, SetReason.Merge);
                }
                if (Merge.MergeExtensions.SkipProperty(this.Match, MasterEntityPropertyMetadata)) { skippedProperties.Add(MasterEntityPropertyMetadata); }
                else
                {
                    // The same translation and zombie filter, applied to the master entity.
                    var localEntity = mf.MasterEntity == null ? null : (AbstractEntity)this.MatchTree.ForeignToLocal(mf.MasterEntity);
                    if (localEntity != null && localEntity.IsZombie) { localEntity = null; }
                    this.SetMasterEntity(localEntity, SetReason.Merge);
                }
            }

            /// <summary>
            /// Merges the source record expression in its own step, apart from the plain
            /// properties.
            /// </summary>
            internal /* Actually internal */ override void MergeExpressionsAndSQLExpressions(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeExpressionsAndSQLExpressions(skippedProperties);
                var mf = (ShowRecord)this.Match.ForeignObject;

                // Merge expression and SQL expression properties (direct assigns)
                if (Merge.MergeExtensions.SkipProperty(this.Match, SourceRecordPropertyMetadata, mf?.SourceRecord))
                {
                    skippedProperties.Add(SourceRecordPropertyMetadata);
                }
                else
                {
                    // Copies the foreign expression onto this widget. The lambda hands foreign
                    // objects to MatchTree.ForeignToLocal to be translated.
                    ServiceStudio.Expressions.AbstractExpression.SetExpression(this,
                                                                 SourceRecordPropertyDescriptor,
                                                                 mf.SourceRecord,
                                                                 (obj) => MatchTree.ForeignToLocal(obj));

                    // When a foreign expression exists, the new local expression takes over its
                    // match, and the match is pointed back at the local expression. Later merge
                    // steps then see it as the match's local object.
                    if (mf.SourceRecord != null)
                    {
                        this.SourceRecord.Match = mf.SourceRecord.Match;
                        this.SourceRecord.Match.LocalObject = this.SourceRecord;
                    }
                }
            }

            internal /* Actually internal */ override void ApplyToTextResources(BridaNia.Model.Implementation.VisitTextResource action)
            {
                base.ApplyToTextResources(action);

                // Text resources inside the source record expression are visited only when the
                // expression exists and the object kind reports translation resources for that
                // property.
                if (SourceRecord != null && this.AbstractObjectKind.HasTranslationResources(this, BridaNia.Model.Implementation.TextResourceType.Property, nameof(SourceRecord), SourceRecord)) { SourceRecord.ApplyToTextResources(action); }
            }

            #endregion

            #region ExcludeFromScope

            /// <summary>
            /// This widget is never excluded from scope, whatever the context or the property being
            /// edited.
            /// </summary>
            protected override sealed bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptors.PropertyDescriptor propertyInEdition)
            {
                return false;
            }

            #endregion

            #region AsScopeEntry

            public override sealed Scope.ScopeEntry AsScopeEntry(Scope.ScopeEntry parent, AbstractObject context)
            {
                return new ShowRecordScopeEntry(parent, context, this);
            }

            #endregion

            #region Scope Cache

            protected override Scope.ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new ShowRecordScopeCache(this);
            }
            #endregion

            #region RefreshState
            /// <summary>
            /// On import or merge, the type and master entity are coerced again through
            /// CoerceValueAndKeepPrevious. Other refresh reasons run only the base refresh.
            /// </summary>
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, Import.IImportAdditionalData> additionalDataGetter)
            {
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    TypePropertyDescriptor.CoerceValueAndKeepPrevious(this);
                    MasterEntityPropertyDescriptor.CoerceValueAndKeepPrevious(this);
                }
            }
            #endregion

            #region IObjectWithWritableName Members

            /// <summary>
            /// This widget must have a name, unlike Text, which reports its name as optional.
            /// </summary>
            bool IObjectWithWritableName.NameIsOptional => false;
            PropertyDescriptors.PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor => NamePropertyDescriptor;

            #endregion

            #region Properties

            protected override System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
            {
                // Holds the name, source record, type and master entity descriptors, then a
                // wrapper for the ChildWidgets collection, in that order. The null-coalescing
                // assignment builds the list once per instance.
                get { return (this.specificProperties = this.specificProperties ?? new System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor> { NamePropertyDescriptor, SourceRecordPropertyDescriptor, TypePropertyDescriptor, MasterEntityPropertyDescriptor, new PropertyDescriptors.ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.ChildWidgets, "ChildWidgets") }); }
            }

            protected override System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // The lock is taken on the type object, so building this list is serialized
                    // across all ShowRecord instances, not just this one.
                    lock (typeof(ShowRecord))
                    {
                        inheritedProperties = inheritedProperties ?? new System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor>();
                        if (this.propertyCollection == null)
                        {
                            this.propertyCollection = new System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor>();
                            this.propertyCollection.AddRange(this.inheritedProperties);
                            this.propertyCollection.AddRange(SpecificPropertyCollection);

                            // The order is customized once, when the list is built, and the change
                            // is made to the cached list itself.
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return this.propertyCollection;
                    }
                }
            }

            #endregion

            #region ICompositeWidget

            PropertyDescriptors.PropertyDescriptor IRecordCompositeWidget.SourceRecordPropertyDescriptor => SourceRecordPropertyDescriptor;

            /// <summary>
            /// The source record descriptor serves as both the record composite source and the data
            /// source.
            /// </summary>
            PropertyDescriptors.PropertyDescriptor IWidgetWithDataSource.DataSourcePropertyDescriptor => SourceRecordPropertyDescriptor;

            #endregion

            #region IWidgetWithChildrenForExpression Members

            /// <summary>
            /// Exposes Type as a general AbstractType. When a value that is not an AbstractRecord
            /// is set, the as-cast stores null instead.
            /// </summary>
            public AbstractType ElementType
            {
                get
                {
                    return Type;
                }
                set
                {
                    Type = value as AbstractRecord;
                }
            }
            #endregion
        }
    }
}
