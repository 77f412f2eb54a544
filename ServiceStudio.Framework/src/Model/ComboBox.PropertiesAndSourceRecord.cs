/*
 * Maintains the state of a web combo-box widget whose options come from a record list or a record
 * attribute, plus an optional identifier attribute. After any property change, RefreshState
 * recomputes the derived records SourceAttributeRecord and SourceIdentifierAttributeRecord, either
 * from the attribute-parent's type or from the record list's element type, and then rebinds each
 * parent/attribute pair against them. After an import or merge, InnerRefreshState tries to restore
 * each source reference from its saved Previous*Value, and clears that value once it resolves. If
 * it can't resolve, it registers the value as a named reference on the owning eSpace. Static
 * descriptor lists shared by every instance define the editable properties, PropertyIsReadOnly
 * keeps the record list and attribute parent from both being edited, and the IComboBox members let
 * plugins set sources and mandatory state.
 */
using ServiceStudio.Common;
using ServiceStudio.Expressions;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.PluginAPI.Model.UI.Legacy;
using static ServiceStudio.PluginAPI.Model.UI.UIProviders;
using ServiceStudio.PluginAPI.Services;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Verify;
using ServiceStudio.Verify.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Expressions;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class ComboBox : AbstractTopLevelWidgetWithParentEditRecordAndValidation, IComboBoxWidget, ILegacyWidgetWithFormatting, IWidgetWithVariables, IGridChildWidget, IObjectWithSizeProperties, IHtmlElementWidget, IWidgetWithMandatory, global::ServiceStudio.Model.Interfaces.IWidgetWithDataSource, IComboBox, IReferer, IObjectWithWritableName, IWidgetWithReplaceableDataDescriptor
        {
            /// <summary>
            /// Cached list shared by all ComboBox instances; it is built on the first read of
            /// SpecificPropertyCollection and reused unchanged afterwards.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            /// <summary>
            /// Holds the two children-collection descriptors, OnChange and ExtendedProperties, that
            /// come first in the combined list; it is created once inside the type lock in
            /// PropertyCollection.
            /// </summary>
            private static List<IPropertyDescriptor> inheritedProperties;
            /// <summary>
            /// Combined list, inherited descriptors first and then the specific ones, reordered
            /// once by CustomizePropertiesOrder and afterwards returned as is on every read.
            /// </summary>
            private static List<IPropertyDescriptor> propertyCollection;
            /// <summary>
            /// A combo box with an empty name is left out of scope, so expressions cannot resolve
            /// it by name; a named one is included.
            /// </summary>
            protected override sealed bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
            {
                return Name.IsEmpty();
            }

            /// <summary>
            /// Wraps this widget in a ComboBoxScopeEntry under the given parent, so lookups made in
            /// that context can reach it.
            /// </summary>
            public override sealed ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                return new ComboBoxScopeEntry(parent, context, this);
            }

            /// <summary>
            /// The top-level scope entries for this widget come from a dedicated ComboBoxScopeCache
            /// built around this instance.
            /// </summary>
            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new ComboBoxScopeCache(this);
            }

            /// <summary>
            /// Chooses its work from the reason and from which metadata was set: it re-verifies
            /// sibling variables, invalidates layout and preview, and after an import or merge
            /// reconciles each source reference with its saved previous value.
            /// </summary>
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, Import.IImportAdditionalData> additionalDataGetter)
            {
                // A new bound variable can create or remove clashes with other widgets that bind
                // variables, so their variable expressions must be verified again.
                if (wasSet(VariablePropertyMetadata))
                {
                    // Walks every descendant of the owner that has variables, skips this combo box
                    // itself, and collects each widget's variable expressions.
                    foreach (var expressions in ((Interfaces.IObject)Owner).AsAbstractObject.GetAllChildrenOfType<IWidgetWithVariables>()
                                                                        .Where(w => w != this)
                                                                        .Select(w => w.GetVariables()))
                    {
                        // Only ParsedExpression instances have their self-verify cache
                        // invalidated; other expression kinds are left untouched.
                        expressions.Where(v => v is ParsedExpression).Apply(v => v.InvalidateSelfVerifyCache());
                    }
                }

                // Since everything depends on XHTML width, just to be sure we invalidate it whenever importing/merging a widget
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    InvalidateLayoutCacheProperties();
                }

                // For a direct property edit, only a width or left-margin change affects layout
                // here.
                if (reason == RefreshReason.ChangedProperty)
                {
                    if (wasSet(WidthPropertyMetadata))
                    {
                        // A width change affects this widget's layout and also the layout of its
                        // grid siblings, so both are invalidated in this order.
                        InvalidateLayoutCacheProperties();
                        GridLayout.InvalidateSiblingsLayout();
                    }

                    if (wasSet(MarginLeftPropertyMetadata))
                    {
                        // The effective left margin is computed by the grid layout rather than
                        // copied from MarginLeft, so it may differ from the value the user typed.
                        EffectiveMarginLeft = GridLayout.ComputeEffectiveMarginLeft();
                    }
                }

                // The base refresh runs after the layout updates above, so it already sees the
                // recomputed effective margin.
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);

                // changing the mandatory, width or margins should also re-render the preview
                if (wasSet(MandatoryPropertyMetadata) || wasSet(WidthPropertyMetadata)
                    || wasSet(MarginLeftPropertyMetadata) || wasSet(MarginTopPropertyMetadata)
                    || wasSet(EffectiveWidthPropertyMetadata) || wasSet(EffectiveMarginLeftPropertyMetadata))
                {
                    // Bumps this widget's own preview generation and then that of each referer, so
                    // both re-render with the new mandatory flag or geometry.
                    IncreasePreviewGeneration(ContentObjectChangeType.Self);
                    IncreaseReferersPreviewGeneration();
                }

                // Five source references are reconciled the same way. The step runs only if a
                // previous value was saved and the widget is not a zombie. If the current value
                // still passes the descriptor's IsValid, the saved value is dropped. Otherwise the
                // descriptor looks up a replacement from the saved value. If none is found, the
                // saved value stays and is registered as a named reference on the owning eSpace;
                // if one is found, the saved value is cleared.
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    // The attribute parent is handled first; the records and attributes below are
                    // tied to it.
                    if (PreviousSourceAttributeParentValue != null && !IsZombie)
                    {
                        if (SourceAttributeParent != null)
                        {
                            if (SourceAttributeParentPropertyDescriptor.IsValid(this, SourceAttributeParent))
                            {
                                PreviousSourceAttributeParentValue = null;
                            }
                            else
                            {
                                // The current value exists but is no longer valid, so it is
                                // replaced by whatever matches the saved previous value, which may
                                // be null.
                                SourceAttributeParent =
                                    SourceAttributeParentPropertyDescriptor.GetValueByPreviousValue(this,
                                        PreviousSourceAttributeParentValue);
                                if (SourceAttributeParent == null)
                                {
                                    // Nothing matches yet, so PreviousSourceAttributeParentValue
                                    // is kept and registered, letting the eSpace resolve it by
                                    // name later.
                                    OwnerESpace.RegisterNamedReference(this, PreviousSourceAttributeParentValue);
                                }
                                else
                                {
                                    PreviousSourceAttributeParentValue = null;
                                }
                            }
                        }
                        else
                        {
                            // With no current value, the same lookup by previous value is used as
                            // in the invalid case.
                            SourceAttributeParent =
                                SourceAttributeParentPropertyDescriptor.GetValueByPreviousValue(this,
                                    PreviousSourceAttributeParentValue);
                            if (SourceAttributeParent == null)
                            {
                                OwnerESpace.RegisterNamedReference(this, PreviousSourceAttributeParentValue);
                            }
                            else
                            {
                                PreviousSourceAttributeParentValue = null;
                            }
                        }
                    }

                    // The same reconciliation is applied to the chosen source attribute.
                    if (PreviousSourceAttributeValue != null && !IsZombie)
                    {
                        if (SourceAttribute != null)
                        {
                            if (SourceAttributePropertyDescriptor.IsValid(this, SourceAttribute))
                            {
                                PreviousSourceAttributeValue = null;
                            }
                            else
                            {
                                SourceAttribute =
                                    SourceAttributePropertyDescriptor.GetValueByPreviousValue(this,
                                        PreviousSourceAttributeValue);
                                if (SourceAttribute == null)
                                {
                                    OwnerESpace.RegisterNamedReference(this, PreviousSourceAttributeValue);
                                }
                                else
                                {
                                    PreviousSourceAttributeValue = null;
                                }
                            }
                        }
                        else
                        {
                            SourceAttribute = SourceAttributePropertyDescriptor.GetValueByPreviousValue(this,
                                PreviousSourceAttributeValue);
                            if (SourceAttribute == null)
                            {
                                OwnerESpace.RegisterNamedReference(this, PreviousSourceAttributeValue);
                            }
                            else
                            {
                                PreviousSourceAttributeValue = null;
                            }
                        }
                    }

                    // The same reconciliation is applied to the record derived from the attribute
                    // parent.
                    if (PreviousSourceAttributeRecordValue != null && !IsZombie)
                    {
                        if (SourceAttributeRecord != null)
                        {
                            if (SourceAttributeRecordPropertyDescriptor.IsValid(this, SourceAttributeRecord))
                            {
                                PreviousSourceAttributeRecordValue = null;
                            }
                            else
                            {
                                SourceAttributeRecord =
                                    SourceAttributeRecordPropertyDescriptor.GetValueByPreviousValue(this,
                                        PreviousSourceAttributeRecordValue);
                                if (SourceAttributeRecord == null)
                                {
                                    OwnerESpace.RegisterNamedReference(this,
                                        PreviousSourceAttributeRecordValue);
                                }
                                else
                                {
                                    PreviousSourceAttributeRecordValue = null;
                                }
                            }
                        }
                        else
                        {
                            SourceAttributeRecord =
                                SourceAttributeRecordPropertyDescriptor.GetValueByPreviousValue(this,
                                    PreviousSourceAttributeRecordValue);
                            if (SourceAttributeRecord == null)
                            {
                                OwnerESpace.RegisterNamedReference(this, PreviousSourceAttributeRecordValue);
                            }
                            else
                            {
                                PreviousSourceAttributeRecordValue = null;
                            }
                        }
                    }

                    // The same reconciliation is applied to the record derived from the identifier
                    // attribute's parent.
                    if (PreviousSourceIdentifierAttributeRecordValue != null && !IsZombie)
                    {
                        if (SourceIdentifierAttributeRecord != null)
                        {
                            if (SourceIdentifierAttributeRecordPropertyDescriptor.IsValid(this,
                                SourceIdentifierAttributeRecord))
                            {
                                PreviousSourceIdentifierAttributeRecordValue = null;
                            }
                            else
                            {
                                SourceIdentifierAttributeRecord =
                                    SourceIdentifierAttributeRecordPropertyDescriptor.GetValueByPreviousValue(this,
                                        PreviousSourceIdentifierAttributeRecordValue);
                                if (SourceIdentifierAttributeRecord == null)
                                {
                                    OwnerESpace.RegisterNamedReference(this,
                                        PreviousSourceIdentifierAttributeRecordValue);
                                }
                                else
                                {
                                    PreviousSourceIdentifierAttributeRecordValue = null;
                                }
                            }
                        }
                        else
                        {
                            SourceIdentifierAttributeRecord =
                                SourceIdentifierAttributeRecordPropertyDescriptor.GetValueByPreviousValue(this,
                                    PreviousSourceIdentifierAttributeRecordValue);
                            if (SourceIdentifierAttributeRecord == null)
                            {
                                OwnerESpace.RegisterNamedReference(this,
                                    PreviousSourceIdentifierAttributeRecordValue);
                            }
                            else
                            {
                                PreviousSourceIdentifierAttributeRecordValue = null;
                            }
                        }
                    }

                    // The same reconciliation is applied to the identifier attribute.
                    if (PreviousSourceIdentifierAttributeValue != null && !IsZombie)
                    {
                        if (SourceIdentifierAttribute != null)
                        {
                            if (SourceIdentifierAttributePropertyDescriptor.IsValid(this, SourceIdentifierAttribute))
                            {
                                PreviousSourceIdentifierAttributeValue = null;
                            }
                            else
                            {
                                SourceIdentifierAttribute =
                                    SourceIdentifierAttributePropertyDescriptor.GetValueByPreviousValue(this,
                                        PreviousSourceIdentifierAttributeValue);
                                if (SourceIdentifierAttribute == null)
                                {
                                    OwnerESpace.RegisterNamedReference(this,
                                        PreviousSourceIdentifierAttributeValue);
                                }
                                else
                                {
                                    PreviousSourceIdentifierAttributeValue = null;
                                }
                            }
                        }
                        else
                        {
                            SourceIdentifierAttribute =
                                SourceIdentifierAttributePropertyDescriptor.GetValueByPreviousValue(this,
                                    PreviousSourceIdentifierAttributeValue);
                            if (SourceIdentifierAttribute == null)
                            {
                                OwnerESpace.RegisterNamedReference(this,
                                    PreviousSourceIdentifierAttributeValue);
                            }
                            else
                            {
                                PreviousSourceIdentifierAttributeValue = null;
                            }
                        }
                    }
                }

                // After reconciliation, each of the six source descriptors coerces its current
                // value while keeping its previous value; parents are coerced before their
                // attributes.
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    SourceAttributeParentPropertyDescriptor.CoerceValueAndKeepPrevious(this);
                    SourceAttributePropertyDescriptor.CoerceValueAndKeepPrevious(this);
                    SourceAttributeRecordPropertyDescriptor.CoerceValueAndKeepPrevious(this);
                    SourceIdentifierAttributeRecordPropertyDescriptor.CoerceValueAndKeepPrevious(this);
                    SourceIdentifierAttributeParentPropertyDescriptor.CoerceValueAndKeepPrevious(this);
                    SourceIdentifierAttributePropertyDescriptor.CoerceValueAndKeepPrevious(this);
                }
            }

            /// <summary>
            /// The name may be left empty; as InnerExcludeFromScope shows, an unnamed combo box
            /// simply stays out of scope.
            /// </summary>
            bool IObjectWithWritableName.NameIsOptional => true;

            PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor => NamePropertyDescriptor;

            /// <summary>
            /// Descriptors specific to ComboBox, built lazily; this is the order before
            /// CustomizePropertiesOrder is applied in PropertyCollection.
            /// </summary>
            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if (specificProperties == null)
                    {
                        specificProperties = new List<IPropertyDescriptor>
                        {
                            NamePropertyDescriptor, VariablePropertyDescriptor, ParentEditRecordPropertyDescriptor,
                            MandatoryPropertyDescriptor, SourceRecordListPropertyDescriptor, SourceAttributeParentPropertyDescriptor,
                            SourceAttributePropertyDescriptor,
                            SourceAttributeRecordPropertyDescriptor, SourceIdentifierAttributeRecordPropertyDescriptor,
                            SourceIdentifierAttributeParentPropertyDescriptor,
                            SourceIdentifierAttributePropertyDescriptor, SpecialVariablePropertyDescriptor, WidthPropertyDescriptor,
                            MarginLeftPropertyDescriptor, MarginTopPropertyDescriptor,
                            StylePropertyDescriptor, VisiblePropertyDescriptor, EnabledPropertyDescriptor,
                            new ChildrenWrapperPropertyDescriptor(CollectionIndex.SpecialList, "SpecialList"),
                            EffectiveWidthPropertyDescriptor, EffectiveMarginLeftPropertyDescriptor
                        };
                    }
                    return specificProperties;
                }
            }

            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // The type is locked because these caches are static and shared by every
                    // instance; both lists are built once and afterwards only read.
                    lock (typeof(ComboBox))
                    {
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new List<IPropertyDescriptor>
                            {
                                new ChildrenWrapperPropertyDescriptor(CollectionIndex.OnChange,
                                    "OnChange"),
                                new ChildrenWrapperPropertyDescriptor(CollectionIndex.ExtendedProperties,
                                    "ExtendedProperties"),
                            };
                        }
                        if (propertyCollection == null)
                        {
                            propertyCollection = new List<IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            // Reading SpecificPropertyCollection fills specificProperties on first
                            // use, so the combined list holds the very same descriptor objects.
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            // The list is reordered in place once; later callers receive the list
                            // already ordered.
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }

            /// <summary>
            /// Style is the property the base treats as the style property of this widget.
            /// </summary>
            public override PropertyDescriptor GetStyleProperty()
            {
                return StylePropertyDescriptor;
            }

            /// <summary>
            /// Renaming the combo box matters to AjaxRefresh nodes that target it, so only those
            /// referers whose WidgetOrWebBlock is this widget drop their cached verification.
            /// </summary>
            protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata)
            {
                base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);
                if (metadata == NamePropertyMetadata)
                {
                    this.ReferersOfType<Nodes.AjaxRefresh>().Where(e => e.WidgetOrWebBlock == this).Apply(o => o.InvalidateSelfVerifyCache());
                }
            }

            /// <summary>
            /// Prefers the identifier attribute's scope type, falls back to the type of its parent,
            /// and returns null when neither is set.
            /// </summary>
            private AbstractType GetSourceIdentifierAttributeTypeForScope()
            {
                if (SourceIdentifierAttribute != null)
                {
                    return SourceIdentifierAttribute.TypeForScope;
                }
                if (SourceIdentifierAttributeParent != null)
                {
                    return SourceIdentifierAttributeParent.TypeForScope;
                }

                return null;
            }

            /// <summary>
            /// Adds three read-only rules on top of the base ones. With a record list set, the
            /// attribute parent is locked. With an attribute parent but no record list, the record
            /// list is locked. So whichever source is set first blocks editing of the other.
            /// </summary>
            internal override bool PropertyIsReadOnly(PropertyDescriptor prop)
            {
                if (base.PropertyIsReadOnly(prop))
                {
                    return true;
                }

                if (prop == SourceAttributeParentPropertyDescriptor)
                {
                    return SourceRecordList != null;
                }

                if (prop == SourceRecordListPropertyDescriptor)
                {
                    return SourceAttributeParent != null && SourceRecordList == null;
                }

                // The identifier attribute cannot be edited while the source attribute record is
                // an entity; any other property not caught above stays editable.
                return prop == SourceIdentifierAttributePropertyDescriptor && SourceAttributeRecord is AbstractEntity;
            }

            /// <summary>
            /// Runs after the base refresh and keeps the derived records and attribute bindings in
            /// step with the sources that were just set.
            /// </summary>
            internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, Import.IImportAdditionalData> additionalDataGetter)
            {
                base.RefreshState(reason, wasSet, additionalDataGetter);

                if (wasSet(SourceAttributeParentPropertyMetadata))
                {
                    // The record derived from the new parent is recomputed before anything below
                    // reads SourceAttributeRecord.
                    CalculateSourceAttributeRecord();
                    IncreasePreviewGeneration(ContentObjectChangeType.Children);

                    // Only for a user edit outside an upgrade is the chosen attribute reset. For
                    // an entity record, the identifier parent, the identifier attribute and its
                    // saved previous value are reset too, because they pointed into the old
                    // source.
                    if (!OwnerESpace.IsUpgrading && reason == RefreshReason.ChangedProperty)
                    {
                        if (SourceAttributeRecord is AbstractEntity)
                        {
                            SetSourceIdentifierAttributeParent(null, SetReason.ReferenceReplaced);
                            SetSourceIdentifierAttribute(null, SetReason.ReferenceReplaced);
                            SetPreviousSourceIdentifierAttributeValue(null, SetReason.ReferenceReplaced);
                        }
                        SetSourceAttribute(null, SetReason.ReferenceReplaced);
                    }
                }

                if (wasSet(SourceIdentifierAttributeParentPropertyMetadata))
                {
                    CalculateSourceIdentifierAttributeRecord();
                }
                // A new record list can change both derived records; each parent/attribute pair is
                // then offered a rebind to the list.
                if (wasSet(SourceRecordListPropertyMetadata))
                {
                    CalculateSourceAttributeRecord();
                    CalculateSourceIdentifierAttributeRecord();
                    SourceAttributeHelper.TryRebindAttributeParentToRecordList(reason, this, SourceRecordListPropertyDescriptor,
                        SourceAttributeParentPropertyDescriptor, SourceAttributePropertyDescriptor);
                    SourceAttributeHelper.TryRebindAttributeParentToRecordList(reason, this, SourceRecordListPropertyDescriptor,
                        SourceIdentifierAttributeParentPropertyDescriptor, SourceIdentifierAttributePropertyDescriptor);
                }

                // With a derived record, the parent (flag true) and the attribute (flag false) are
                // each rebound against it, using their saved previous values.
                if (SourceAttributeRecord != null)
                {
                    this.RebindSourceAttribute(
                        SourceAttributeParent,
                        SourceAttributeRecord,
                        PreviousSourceAttributeParentValue,
                        SourceAttributeParentPropertyDescriptor,
                        true);

                    this.RebindSourceAttribute(
                        SourceAttribute,
                        SourceAttributeRecord,
                        PreviousSourceAttributeValue,
                        SourceAttributePropertyDescriptor,
                        false);
                }

                // The identifier pair is rebound the same way; its parent uses
                // PreviousSourceIdentifierAttributeRecordValue as the saved value.
                if (SourceIdentifierAttributeRecord != null)
                {
                    this.RebindSourceAttribute(
                        SourceIdentifierAttributeParent,
                        SourceIdentifierAttributeRecord,
                        PreviousSourceIdentifierAttributeRecordValue,
                        SourceIdentifierAttributeParentPropertyDescriptor,
                        true);

                    this.RebindSourceAttribute(
                        SourceIdentifierAttribute,
                        SourceIdentifierAttributeRecord,
                        PreviousSourceIdentifierAttributeValue,
                        SourceIdentifierAttributePropertyDescriptor,
                        false);
                }
            }

            /// <summary>
            /// Verification runs the base checks, the combo-box-specific checks and the
            /// iterated-variable check, then two local rules.
            /// </summary>
            internal override void InnerVerify(Action<VerifyMessage> addMessage)
            {
                base.InnerVerify(addMessage);
                this.VerifyComboBox(addMessage);
                ServiceStudio.Verify.Extensions.InputIteratedWrongVariable.VerifyInputIteratedWrongVariable(this, addMessage);

                // A special variable with no special list entries is reported against the
                // SpecialVariable property.
                if (SpecialVariable != null && SpecialList.IsEmpty())
                {
                    addMessage(new VerifyMessage(this, SpecialVariablePropertyDescriptor,
                        VerifyMessageId.InvalidPropertySelection_SpecialSpecified));
                }

                if (Variable != null)
                {
                    // Mandatory is validated against the variable only when the variable is a
                    // parsed expression; other expression kinds skip this check.
                    if (Variable is ParsedExpression pe)
                    {
                        VerifyUtils.ValidateMandatory(this, this, Mandatory, MandatoryPropertyDescriptor, pe, addMessage);
                    }
                }
            }

            /// <summary>
            /// The record list is what this interface reports as the widget's data source.
            /// </summary>
            PropertyDescriptor global::ServiceStudio.Model.Interfaces.IWidgetWithDataSource.DataSourcePropertyDescriptor => SourceRecordListPropertyDescriptor;

            string IComboBox.Style
            {
                get => Style;
                set => Style = value;
            }

            /// <summary>
            /// Only named records are accepted. The combo box binds to the record's singleton
            /// anonymous structure field as its attribute parent, and other structure types are
            /// ignored without notice.
            /// </summary>
            void IComboBox.SetSourceRecord(IStructureType structure)
            {
                if (structure is AbstractNamedRecord record)
                {
                    SourceAttributeParent = record.SingletonAnonymousStructureField;
                }
            }

            /// <summary>
            /// Fields that are not an AbstractAttribute are ignored, leaving the current source
            /// attribute unchanged.
            /// </summary>
            void IComboBox.SetSourceField(IStructureField field)
            {
                if (field is AbstractAttribute attribute)
                {
                    SourceAttribute = attribute;
                }
            }

            void IComboBox.SetMandatory(bool mandatory)
            {
                // The boolean is turned into its expression literal text through
                // ExpressionConstants before being set as the Mandatory expression.
                SetMandatory(ExpressionConstants.BooleanValueToString[mandatory]);
            }

            /// <summary>
            /// Creates a SpecialListEntry for this combo box with the given label and value.
            /// </summary>
            void IComboBox.AddSpecialValue(string label, string value)
            {
                var listEntry = new SpecialListEntry(this)
                {
                    Label = label,
                    Value = value
                };
            }

            global::ServiceStudio.PluginAPI.Model.IExpression IComboBox.IsMandatory => Mandatory;

            global::ServiceStudio.PluginAPI.Model.IExpression IComboBox.Variable => Variable;

            /// <summary>
            /// Recomputes both derived records, attribute record first and then identifier record;
            /// the two computations do not depend on each other.
            /// </summary>
            internal void CalculateRecordProperties()
            {
                CalculateSourceAttributeRecord();
                CalculateSourceIdentifierAttributeRecord();
            }

            private void CalculateSourceAttributeRecord()
            {
                SourceAttributeRecord = CalculateSourceRecord(SourceAttributeParent);
            }

            private void CalculateSourceIdentifierAttributeRecord()
            {
                SourceIdentifierAttributeRecord = CalculateSourceRecord(SourceIdentifierAttributeParent);
            }

            /// <summary>
            /// A record flagged IsZombie is treated as absent, so the derived record becomes null
            /// instead of pointing at it.
            /// </summary>
            private AbstractNamedRecord CalculateSourceRecord(AbstractAttribute attrParent)
            {
                var record = InnerCalculateSourceRecord(attrParent);
                return record is { IsZombie: false } ? record : null;
            }

            /// <summary>
            /// The parent attribute's type wins when it is a named record; otherwise the record
            /// list's element type is used. For example, a list of a record's singleton anonymous
            /// structure yields that record, a list of a named record yields that record, and
            /// anything else yields null.
            /// </summary>
            private AbstractNamedRecord InnerCalculateSourceRecord(AbstractAttribute attrParent)
            {
                if (attrParent != null && attrParent.AttributeType is AbstractNamedRecord record)
                {
                    return record;
                }

                var elemType = SourceRecordList.GetRecordListElementType();
                if (elemType == null)
                {
                    return null;
                }

                return elemType is AnonymousStructure structure
                    ? structure.RecordForWhichThisIsTheSingletonAnonymousStructure
                    : elemType as AbstractNamedRecord;
            }

            /// <summary>
            /// When the variable is a valid parsed expression bound to an entity attribute, the
            /// Mandatory literal is synced to the attribute's IsMandatory. For example, with a
            /// mandatory attribute and Mandatory set to False, it becomes True. A non-literal
            /// Mandatory has no boolean value and is left alone.
            /// </summary>
            public override void OnPropertyChanged(IProperty changedProperty)
            {
                base.OnPropertyChanged(changedProperty);
                if (changedProperty == VariablePropertyDescriptor)
                {
                    if (Variable is ParsedExpression pe && pe.IsValid && pe.AssociatedObject is AbstractEntityAttribute attr)
                    {
                        var mandatory = Mandatory.AsBooleanLiteral();
                        if (mandatory.HasValue && mandatory.Value != attr.IsMandatory)
                        {
                            // bool.ToString yields "True" or "False", which is stored as the new
                            // Mandatory expression text.
                            SetMandatory(attr.IsMandatory.ToString());
                        }
                    }
                }
            }

            /// <summary>
            /// For data replacement no context widget is given and no widget types are processed;
            /// only the data source below is exposed.
            /// </summary>
            ServiceStudio.PluginAPI.Model.UI.IWidget IWidgetWithReplaceableDataDescriptor.ContextForAfterReplaceData => null;

            AfterReplaceWidgets IWidgetWithReplaceableDataDescriptor.WidgetTypesToProcess => AfterReplaceWidgets.None;

            /// <summary>
            /// The data source is whatever DataSourceOperations can obtain from the current record
            /// list.
            /// </summary>
            IWidgetDataSource IWidgetWithReplaceableDataDescriptor.DataSource => DataSourceOperations.TryGetDataSource(SourceRecordList);
        }
    }
}
