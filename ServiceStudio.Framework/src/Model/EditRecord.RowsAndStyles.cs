/*
 * Holds the form-style single-record widget: its rows of caption/value cells, its source record,
 * its record type, its master entity and its three style strings, plus the hooks that visitors,
 * merge, import, scope and the property grid call. During a merge, values come from the matched
 * foreign widget (Match.ForeignObject), and references are mapped through
 * MatchTree.ForeignToLocal. When a type cannot be mapped locally, its name is kept in
 * PreviousTypeValue, and a later import or merge refresh tries to resolve it by that name or
 * registers it with the eSpace. Style changes raise the preview generation of the widget and of
 * its referers. The property descriptor lists are static, built once on first use and shared by
 * every EditRecord instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Merge;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using BridaNia.ObjectKeys;
using ServiceStudio.CopyPaste;
using ServiceStudio.Import;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.Common.FeatureManagement;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class EditRecord : AbstractSingleRecordTable, IRecordCompositeWidget, IValidationWidget, IWidgetWithReplaceableDataDescriptor
        {
            /// <summary>
            /// Lazily built by SpecificPropertyCollection and shared by all instances; null until
            /// first read.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            /// <summary>
            /// The inherited descriptors followed by the specific ones, then reordered by
            /// CustomizePropertiesOrder; built once under the type lock in PropertyCollection.
            /// </summary>
            private static List<IPropertyDescriptor> propertyCollection;
            /// <summary>
            /// Yields at most one name, the name of a type reference that could not be resolved;
            /// yields nothing when PreviousTypeValue is null.
            /// </summary>
            IEnumerable<string> IObjectWithPropertiesReferedByName.UnboundReferencesNames {
                get {
                    if (PreviousTypeValue != null)
                        yield return PreviousTypeValue.PreviousName;
                }
            }

            [System.Diagnostics.DebuggerNonUserCode]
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

            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override string[] CssClasses
            {
                [System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return Style.SafeSplit(' ');
                }
            }

            /// <summary>
            /// Only changes to the Rows collection raise the widget-collection event; updates to
            /// other collections go through the base handling alone.
            /// </summary>
            protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
            {
                base.InnerOnAfterCollectionUpdate(collection, reason);

                if (collection == RowsCollectionMetadata)
                    this.OnWidgetCollectionUpdated(reason);
            }

            /// <summary>
            /// After a merge, raises a property update for each EditRecord-specific property that
            /// the merge actually set; the base call covers the inherited properties.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);

                if (wasSet(SourceRecordPropertyMetadata))
                    OnPropertyUpdate(SourceRecordPropertyMetadata);

                if (wasSet(TypePropertyMetadata))
                    OnPropertyUpdate(TypePropertyMetadata);

                if (wasSet(PreviousTypeValuePropertyMetadata))
                    OnPropertyUpdate(PreviousTypeValuePropertyMetadata);

                if (wasSet(MasterEntityPropertyMetadata))
                    OnPropertyUpdate(MasterEntityPropertyMetadata);

                if (wasSet(StylePropertyMetadata))
                    OnPropertyUpdate(StylePropertyMetadata);

                if (wasSet(DefaultCaptionStylePropertyMetadata))
                    OnPropertyUpdate(DefaultCaptionStylePropertyMetadata);

                if (wasSet(DefaultValueStylePropertyMetadata))
                    OnPropertyUpdate(DefaultValueStylePropertyMetadata);
            }

            /// <summary>
            /// Each property is either recorded in skippedProperties when the match says to skip
            /// it, or copied from the foreign widget with SetReason.Merge. PreviousTypeValue is
            /// copied before Type, so that the Type step can overwrite it with a fresh pending
            /// name.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);

                EditRecord sourceWidget = (EditRecord) Match.ForeignObject;

                if (Match.SkipProperty(PreviousTypeValuePropertyMetadata))
                    skippedProperties.Add(PreviousTypeValuePropertyMetadata);
                else
                    SetPreviousTypeValue(sourceWidget.PreviousTypeValue, SetReason.Merge);

                if (Match.SkipProperty(TypePropertyMetadata))
                    skippedProperties.Add(TypePropertyMetadata);
                else
                {
                    AbstractRecord sourceType = sourceWidget.Type;
                    // A mapped local type that is a zombie is treated the same as one with no
                    // local match.
                    AbstractRecord tgtType = sourceType == null ? null : (AbstractRecord) MatchTree.ForeignToLocal(sourceType);
                    if (tgtType != null && tgtType.IsZombie)
                        tgtType = null;
                    // Example: the source points at a record type that has no live local match, so
                    // tgtType is null; its name is kept in PreviousTypeValue and Type is set to
                    // null, letting the import or merge refresh try to bind it by name. Anonymous
                    // structures have no usable name, so they get no pending value.
                    if (tgtType == null && sourceType != null && !(sourceType is AnonymousStructure))
                    {
                        IReferedByName sourceTypeOrName = sourceType;
                        PreviousTypeValue = new PreviousValue(this, sourceTypeOrName);
                    }
                    SetType(tgtType, SetReason.Merge);
                }

                if (Match.SkipProperty(MasterEntityPropertyMetadata))
                    skippedProperties.Add(MasterEntityPropertyMetadata);
                else
                {
                    // The master entity is mapped in the same way but has no by-name fallback: a
                    // missing or zombie local entity simply becomes null.
                    AbstractEntity sourceMasterEntity = sourceWidget.MasterEntity;
                    AbstractEntity tgtMasterEntity = sourceMasterEntity == null ? null : (AbstractEntity) MatchTree.ForeignToLocal(sourceMasterEntity);
                    if (tgtMasterEntity != null && tgtMasterEntity.IsZombie)
                        tgtMasterEntity = null;
                    SetMasterEntity(tgtMasterEntity, SetReason.Merge);
                }

                if (Match.SkipProperty(StylePropertyMetadata))
                    skippedProperties.Add(StylePropertyMetadata);
                else
                    SetStyle(sourceWidget.Style, SetReason.Merge);

                if (Match.SkipProperty(DefaultCaptionStylePropertyMetadata))
                    skippedProperties.Add(DefaultCaptionStylePropertyMetadata);
                else
                    SetDefaultCaptionStyle(sourceWidget.DefaultCaptionStyle, SetReason.Merge);

                if (Match.SkipProperty(DefaultValueStylePropertyMetadata))
                    skippedProperties.Add(DefaultValueStylePropertyMetadata);
                else
                    SetDefaultValueStyle(sourceWidget.DefaultValueStyle, SetReason.Merge);
            }

            /// <summary>
            /// Copies the SourceRecord expression, translating every object it references through
            /// MatchTree.ForeignToLocal.
            /// </summary>
            internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeExpressionsAndSQLExpressions(skippedProperties);

                EditRecord sourceWidget = (EditRecord) Match.ForeignObject;

                if (Match.SkipProperty(SourceRecordPropertyMetadata, sourceWidget?.SourceRecord)) {
                    skippedProperties.Add(SourceRecordPropertyMetadata);
                }
                else {
                    AbstractExpression.SetExpression(this, SourceRecordPropertyDescriptor, sourceWidget.SourceRecord, (AbstractObject obj) => MatchTree.ForeignToLocal(obj));
                    // Reuses the foreign expression's match and points its LocalObject at the
                    // expression just created locally, so the match pairs the foreign and local
                    // expressions.
                    if (sourceWidget.SourceRecord != null) {
                        SourceRecord.Match = sourceWidget.SourceRecord.Match;
                        SourceRecord.Match.LocalObject = SourceRecord;
                    }
                }
            }

            internal override void ApplyToTextResources(VisitTextResource action) {
                base.ApplyToTextResources(action);

                // The source record's text resources are visited only when the kind reports
                // translation resources for the SourceRecord property.
                if (SourceRecord != null && AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "SourceRecord", SourceRecord)) {
                    SourceRecord.ApplyToTextResources(action);
                }
            }

            /// <summary>
            /// Always false, so this widget is never excluded from scope.
            /// </summary>
            protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
            {
                return false;
            }

            public override sealed ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                return new EditRecordScopeEntry(parent, context, this);
            }

            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new EditRecordScopeCache(this);
            }

            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);

                // Any of the three style properties changing invalidates the preview of this
                // widget and of the objects that refer to it.
                if (wasSet(StylePropertyMetadata) || wasSet(DefaultCaptionStylePropertyMetadata) || wasSet(DefaultValueStylePropertyMetadata))
                {
                    IncreasePreviewGeneration(ContentObjectChangeType.Self);
                    IncreaseReferersPreviewGeneration();
                }

                // Only after an import or merge, and only for a live widget with a pending type
                // name. A current Type that is valid drops the pending name. Otherwise the type is
                // looked up from that name: on success the pending name is cleared; on failure the
                // reference is registered with the owning eSpace, and Type is left null.
                if ((reason == RefreshReason.ImportedObject) || (reason == RefreshReason.MergedObject))
                {
                    if ((PreviousTypeValue != null) && (!IsZombie))
                    {
                        if (Type != null)
                        {
                            if (TypePropertyDescriptor.IsValid(this, Type))
                            {
                                PreviousTypeValue = null;
                            }
                            else
                            {
                                Type = TypePropertyDescriptor.GetValueByPreviousValue(this, PreviousTypeValue);
                                if (Type == null)
                                    OwnerESpace.RegisterNamedReference(this, PreviousTypeValue);
                                else
                                    PreviousTypeValue = null;
                            }
                        }
                        else
                        {
                            Type = TypePropertyDescriptor.GetValueByPreviousValue(this, PreviousTypeValue);
                            if (Type == null)
                                OwnerESpace.RegisterNamedReference(this, PreviousTypeValue);
                            else
                                PreviousTypeValue = null;
                        }
                    }
                }

                // Coerces Type and MasterEntity into allowed values while keeping the previous
                // values available for later resolution.
                if ((reason == RefreshReason.ImportedObject) || (reason == RefreshReason.MergedObject))
                {
                    TypePropertyDescriptor.CoerceValueAndKeepPrevious(this);
                    MasterEntityPropertyDescriptor.CoerceValueAndKeepPrevious(this);
                }
            }

            protected override void InnerOnBeforeNameChange(string oldName, string newName, SetReason reason)
            {
                base.InnerOnBeforeNameChange(oldName, newName, reason);

                // Runs only for propagated renames, on an editable widget whose Type property is
                // writable, and not during load or import; the feature flag decides whether an
                // ongoing import is also checked separately.
                if (reason != SetReason.Merge && reason == SetReason.Propagation && !IsReadOnly && (FeaturesProvider.Values.UseExecuteDuringLoadOrImportForAcknowledgeNewChildOnImporter ? (!IsLoadingOrImporting && !IsImporting) : !IsLoadingOrImporting) && !PropertyIsReadOnly(TypePropertyDescriptor)) {
                    // Derives a type from the old and new names; when the filtered result is null,
                    // the current Type is kept.
                    Type = (AbstractRecord)FilterValidType(this.GetTypeBasedOnName<AbstractRecord>(oldName, newName)) ?? Type;
                }
            }

            #region Properties

            /// <summary>
            /// The list order is the base order of the properties before CustomizePropertiesOrder
            /// runs; Rows is exposed through a children wrapper descriptor.
            /// </summary>
            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if (specificProperties == null)
                    {
                        specificProperties = new List<IPropertyDescriptor>{
                            SourceRecordPropertyDescriptor,

                            TypeRecordDefinitionPropertyDescriptor,
                            WebWidgets.AbstractTable.WidthPropertyDescriptor,
                            WebWidgets.AbstractTable.MarginLeftPropertyDescriptor,
                            WebWidgets.AbstractTable.MarginTopPropertyDescriptor,
                            WebWidgets.AbstractSingleRecordTable.DisplayColumnsPropertyDescriptor,
                            WebWidgets.AbstractSingleRecordTable.CaptionWidthPropertyDescriptor,
                            WebWidgets.AbstractTable.CellHeightPropertyDescriptor,
                            WebWidgets.AbstractTable.CellSpacingPropertyDescriptor,

                            MasterEntityPropertyDescriptor,

                            StylePropertyDescriptor,
                            DefaultCaptionStylePropertyDescriptor,
                            DefaultValueStylePropertyDescriptor,
                            new ChildrenWrapperPropertyDescriptor(CollectionIndex.Rows, "Rows")
                        };
                    }
                    return specificProperties;
                }
            }

            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // Locking on the type object serializes the one-time build of the shared
                    // static lists across all instances.
                    lock (typeof(WebWidgets.EditRecord))
                    {
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new List<IPropertyDescriptor>{
                                WebWidgets.AbstractSingleRecordTable.NamePropertyDescriptor
                            };
                        }
                        if (propertyCollection == null)
                        {
                            propertyCollection = new List<IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            // Builds the specific list too if it has not been built yet.
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }

            public override PropertyDescriptor GetStyleProperty()
            {
                return StylePropertyDescriptor;
            }

            #endregion
            #region Methods

            /// <summary>
            /// Iterate through all the widget rows
            /// </summary>
            public override IEnumerable<AbstractRow> AllRows
            {
                get
                {
                    // Each element of Rows is cast to AbstractRow as the sequence is enumerated.
                    return Rows.Cast<AbstractRow>();
                }
            }

            /// <summary>
            /// Method called to add a new content row instance to the widget
            /// </summary>
            /// <returns>EditRecordRow - the newly created instance</returns>
            public override AbstractRow AddEmptyRow()
            {
                // The new row is created with this widget as its parent.
                return new EditRecordRow(this, null);
            }

            internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                base.RefreshState(reason, wasSet, additionalDataGetter);

                // Re-synchronizes the widget's type through ScopeUtils whenever the source record
                // was set during this refresh.
                if (wasSet(SourceRecordPropertyMetadata))
                    ServiceStudio.Scope.ScopeUtils.SyncronizeType(this);
            }

            internal override bool PropertyIsReadOnly(PropertyDescriptor prop)
            {
                if (base.PropertyIsReadOnly(prop))
                    return true;

                // Besides the base rules, the record definition becomes read-only once a
                // SourceRecord is set, while RefreshState synchronizes the type from the source
                // record.
                return (prop == TypeRecordDefinitionPropertyDescriptor) && SourceRecord != null;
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

            PropertyDescriptor IRecordCompositeWidget.SourceRecordPropertyDescriptor => SourceRecordPropertyDescriptor;

            /// <summary>
            /// Both interfaces expose the SourceRecord descriptor as the widget's data source
            /// property.
            /// </summary>
            PropertyDescriptor ServiceStudio.Model.Interfaces.IWidgetWithDataSource.DataSourcePropertyDescriptor => SourceRecordPropertyDescriptor;

            public PropertyMetadata GetNamePropertyMetadata() => AbstractSingleRecordTable.NamePropertyMetadata;

            public bool HasValidationBehavior => true;

            public AbstractType ElementType
            {
                get => Type;
                // A value that is not an AbstractRecord sets Type to null, because of the "as"
                // cast.
                set => Type = value as AbstractRecord;
            }

            ServiceStudio.PluginAPI.Model.UI.IWidget IWidgetWithReplaceableDataDescriptor.ContextForAfterReplaceData => this;
            AfterReplaceWidgets IWidgetWithReplaceableDataDescriptor.WidgetTypesToProcess => AfterReplaceWidgets.OnlyNaturalChildren;
            /// <summary>
            /// Resolved from the current SourceRecord each time it is read; the result may be null
            /// when no data source is found.
            /// </summary>
            IWidgetDataSource IWidgetWithReplaceableDataDescriptor.DataSource => ServiceStudio.PluginAPI.Model.UI.UIProviders.DataSourceOperations.TryGetDataSource(SourceRecord);

            #endregion Methods
        }
    }
}
