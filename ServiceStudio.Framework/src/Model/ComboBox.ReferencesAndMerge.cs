/*
 * Keeps a combo box widget's links to model attributes and records consistent when those objects
 * are deleted, renamed or merged in from another copy of the model, and exposes this widget to
 * visitors, grid layout, translation resources and merge notifications. Six reference fields point
 * at attributes and named records. CleanupReferences and ReferedObjects walk all six, and the
 * merge code fills them with the local equivalents of the matching widget's targets. When a merged
 * target has no live local equivalent, the reference is cleared and a PreviousValue is recorded
 * instead (five of the six references have such a slot). The pending name is then reported by
 * UnboundReferencesNames and resolved by Rebind once an object with that name and a valid type
 * appears. Expression properties are merged separately, and CallEventsForMergedProperties then
 * raises an update for each property the merge set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Merge;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class ComboBox : WebWidgets.AbstractTopLevelWidgetWithParentEditRecordAndValidation,
            BridaNia.Model.UI.Web.Widgets.IComboBoxWidget,
            ServiceStudio.Model.Interfaces.ISubmittableWidget,
            ServiceStudio.Model.Interfaces.ILegacyWidgetWithFormatting,
            ServiceStudio.Model.Interfaces.IWidgetWithVariables,
            ServiceStudio.Model.Interfaces.IGridChildWidget,
            ServiceStudio.Model.Interfaces.IObjectWithSizeProperties,
            ServiceStudio.Model.Interfaces.IWidgetWithMandatory,
            ServiceStudio.Model.Interfaces.IWidgetWithDataSource,
            ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IComboBox,
            ServiceStudio.PluginAPI.Model.UI.Legacy.IComboBox,
            ServiceStudio.PluginAPI.Model.UI.Legacy.IGenericInput,
            ServiceStudio.PluginAPI.Descriptors.Builtin.IWidgetWithReplaceableDataDescriptor
        {
            #region PreviousIdentifierProperties

            #region Referencing implementation
            /// <summary>
            /// Called with an object that is leaving the model. After the base cleanup, each of the
            /// six reference fields that holds that object is reset to null so the widget stops
            /// pointing at it. The fields are assigned directly rather than through the
            /// SourceAttribute-style property setters. The six fields here must match the six
            /// yielded by ReferedObjects, so a new reference field needs an entry in both.
            /// </summary>
            public override void CleanupReferences(ServiceStudio.Model.AbstractObject previousObject)
            {
                base.CleanupReferences(previousObject);

                // The null test on the field means a null previousObject never matches an unset
                // reference, so calling with null changes nothing.
                if (_sourceAttributeParent != null && previousObject == _sourceAttributeParent)
                {
                    _sourceAttributeParent = null;
                }

                if (_sourceAttribute != null && previousObject == _sourceAttribute)
                {
                    _sourceAttribute = null;
                }

                if (_sourceAttributeRecord != null && previousObject == _sourceAttributeRecord)
                {
                    _sourceAttributeRecord = null;
                }

                if (_sourceIdentifierAttributeRecord != null && previousObject == _sourceIdentifierAttributeRecord)
                {
                    _sourceIdentifierAttributeRecord = null;
                }

                if (_sourceIdentifierAttributeParent != null && previousObject == _sourceIdentifierAttributeParent)
                {
                    _sourceIdentifierAttributeParent = null;
                }

                if (_sourceIdentifierAttribute != null && previousObject == _sourceIdentifierAttribute)
                {
                    _sourceIdentifierAttribute = null;
                }
            }

            /// <summary>
            /// Lazy iterator that yields the base class's referenced objects first, then each
            /// non-null reference field of this widget in a fixed order. Unset references are
            /// skipped, so consumers see only real targets. An object referenced by two fields,
            /// such as one record used as both SourceAttributeRecord and
            /// SourceIdentifierAttributeRecord, is yielded once per field.
            /// </summary>
            public override IEnumerable<ServiceStudio.Model.AbstractObject> ReferedObjects
            {
                get
                {
                    foreach (ServiceStudio.Model.AbstractObject obj in base.ReferedObjects)
                    {
                        yield return obj;
                    }

                    if (_sourceAttributeParent != null)
                    {
                        yield return _sourceAttributeParent;
                    }

                    if (_sourceAttribute != null)
                    {
                        yield return _sourceAttribute;
                    }

                    if (_sourceAttributeRecord != null)
                    {
                        yield return _sourceAttributeRecord;
                    }

                    if (_sourceIdentifierAttributeRecord != null)
                    {
                        yield return _sourceIdentifierAttributeRecord;
                    }

                    if (_sourceIdentifierAttributeParent != null)
                    {
                        yield return _sourceIdentifierAttributeParent;
                    }

                    if (_sourceIdentifierAttribute != null)
                    {
                        yield return _sourceIdentifierAttribute;
                    }
                }
            }
            #endregion
            /// <summary>
            /// Tries to reconnect pending references to an object that was just renamed or added
            /// under a name. Each of the five previous-value slots is checked on its own, so one
            /// renamed object can satisfy several pending slots in a single call. The result starts
            /// from the base class's answer, and the blocks below can only turn it to false, never
            /// back to true.
            /// </summary>
            protected override bool Rebind(ServiceStudio.Model.Interfaces.IReferedByName renamedObj)
            {
                var returnedValue = base.Rebind(renamedObj);
                // This is the name by which the renamed object would be referenced from this
                // widget. It is compared with the PreviousNameUsedInReference that was stored when
                // the reference was lost, which can differ from the object's plain Name.
                var lowerCaseReference = renamedObj.AsAbstractObject.GetNameUsedInReference(this);
                var actualName = renamedObj.AsAbstractObject.Name;

                // Source Attribute Parent
                if (PreviousSourceAttributeParentValue != null)
                {
                    // The match is case-insensitive. For example, a slot with PreviousName
                    // "Customer" is considered for an object now named "customer", while a slot
                    // whose PreviousName differs in spelling is left untouched and does not affect
                    // the result.
                    if (actualName.EqualsIgnoreCase(PreviousSourceAttributeParentValue.PreviousName))
                    {
                        // A name match with the wrong kind of object, such as a record carrying an
                        // attribute's old name, reports failure and keeps the previous value, so
                        // the reference stays pending.
                        var found = renamedObj as AbstractAttribute;
                        if (found == null)
                        {
                            returnedValue = false;
                        }
                        else if (lowerCaseReference.EqualsIgnoreCase(PreviousSourceAttributeParentValue.PreviousNameUsedInReference) &&
                            SourceAttributeParentPropertyDescriptor.IsValid(this, renamedObj) && IsValidValueForPropertyRebind(SourceAttributeParentPropertyDescriptor, renamedObj))
                        {
                            // The value is assigned through the property setter. Clearing the
                            // previous value afterwards removes this name from
                            // InnerUnboundReferencesNames, so the reference is no longer reported
                            // as unbound.
                            SourceAttributeParent = found;
                            PreviousSourceAttributeParentValue = null;
                        }
                        else
                        {
                            // The plain name matched but the qualified reference name differed, or
                            // the descriptor or rebind validation rejected the object. The slot
                            // keeps its previous value and waits for a later rename.
                            returnedValue = false;
                        }
                    }
                }

                // Source Attribute
                if (PreviousSourceAttributeValue != null)
                {
                    // Same procedure for SourceAttribute: the object must be an AbstractAttribute,
                    // match both stored names and pass both validations before the reference is
                    // restored.
                    if (actualName.EqualsIgnoreCase(PreviousSourceAttributeValue.PreviousName))
                    {
                        var found = renamedObj as AbstractAttribute;
                        if (found == null)
                        {
                            returnedValue = false;
                        }
                        else if (lowerCaseReference.EqualsIgnoreCase(PreviousSourceAttributeValue.PreviousNameUsedInReference) &&
                            SourceAttributePropertyDescriptor.IsValid(this, renamedObj) && IsValidValueForPropertyRebind(SourceAttributePropertyDescriptor, renamedObj))
                        {
                            SourceAttribute = found;
                            PreviousSourceAttributeValue = null;
                        }
                        else
                        {
                            returnedValue = false;
                        }
                    }
                }

                // Source Attribute Record
                if (PreviousSourceAttributeRecordValue != null)
                {
                    // Record slots accept only AbstractNamedRecord, so an attribute that happens
                    // to carry the record's old name is rejected here.
                    if (actualName.EqualsIgnoreCase(PreviousSourceAttributeRecordValue.PreviousName))
                    {
                        var found = renamedObj as AbstractNamedRecord;

                        if (found == null)
                        {
                            returnedValue = false;
                        }
                        else if (lowerCaseReference.EqualsIgnoreCase(PreviousSourceAttributeRecordValue.PreviousNameUsedInReference) &&
                            SourceAttributeRecordPropertyDescriptor.IsValid(this, renamedObj) && IsValidValueForPropertyRebind(SourceAttributeRecordPropertyDescriptor, renamedObj))
                        {
                            SourceAttributeRecord = found;
                            PreviousSourceAttributeRecordValue = null;
                        }
                        else
                        {
                            returnedValue = false;
                        }
                    }
                }

                // Source Identifier Attribute Record
                if (PreviousSourceIdentifierAttributeRecordValue != null)
                {
                    // This slot is checked independently of the SourceAttributeRecord slot above,
                    // so one record can restore both references in the same call.
                    if (actualName.EqualsIgnoreCase(PreviousSourceIdentifierAttributeRecordValue.PreviousName))
                    {
                        var found = renamedObj as AbstractNamedRecord;

                        if (found == null)
                        {
                            returnedValue = false;
                        }
                        else if (lowerCaseReference.EqualsIgnoreCase(PreviousSourceIdentifierAttributeRecordValue.PreviousNameUsedInReference) &&
                            SourceIdentifierAttributeRecordPropertyDescriptor.IsValid(this, renamedObj) && IsValidValueForPropertyRebind(SourceIdentifierAttributeRecordPropertyDescriptor, renamedObj))
                        {
                            SourceIdentifierAttributeRecord = found;
                            PreviousSourceIdentifierAttributeRecordValue = null;
                        }
                        else
                        {
                            returnedValue = false;
                        }
                    }
                }

                // Source Identifier Attribute
                if (PreviousSourceIdentifierAttributeValue != null)
                {
                    // Last slot. No previous-value slot exists for
                    // SourceIdentifierAttributeParent, so that reference is never restored by this
                    // method.
                    if (actualName.EqualsIgnoreCase(PreviousSourceIdentifierAttributeValue.PreviousName))
                    {
                        var found = renamedObj as AbstractAttribute;
                        if (found == null)
                        {
                            returnedValue = false;
                        }
                        else if (lowerCaseReference.EqualsIgnoreCase(PreviousSourceIdentifierAttributeValue.PreviousNameUsedInReference) &&
                            SourceIdentifierAttributePropertyDescriptor.IsValid(this, renamedObj) && IsValidValueForPropertyRebind(SourceIdentifierAttributePropertyDescriptor, renamedObj))
                        {
                            SourceIdentifierAttribute = found;
                            PreviousSourceIdentifierAttributeValue = null;
                        }
                        else
                        {
                            returnedValue = false;
                        }
                    }
                }

                // True only if the base rebind succeeded and no slot whose name matched failed its
                // type check or validation. Slots whose names did not match do not affect the
                // result.
                return returnedValue;
            }

            /// <summary>
            /// Appends this widget's pending names after the base class's names. Concat is lazy, so
            /// the previous-value slots are read only when the sequence is enumerated, not when the
            /// property is read.
            /// </summary>
            protected override IEnumerable<string> UnboundReferencesNames
            {
                get => base.UnboundReferencesNames.Concat(InnerUnboundReferencesNames);
            }

            /// <summary>
            /// Yields the stored PreviousName of each non-null previous-value slot, in the same
            /// order Rebind checks them. An empty sequence means every reference of this widget is
            /// either bound or was never set.
            /// </summary>
            private IEnumerable<string> InnerUnboundReferencesNames
            {
                get
                {
                    if (PreviousSourceAttributeParentValue != null)
                    {
                        yield return PreviousSourceAttributeParentValue.PreviousName;

                    }
                    if (PreviousSourceAttributeValue != null)
                    {
                        yield return PreviousSourceAttributeValue.PreviousName;

                    }
                    if (PreviousSourceAttributeRecordValue != null)
                    {
                        yield return PreviousSourceAttributeRecordValue.PreviousName;

                    }
                    if (PreviousSourceIdentifierAttributeRecordValue != null)
                    {
                        yield return PreviousSourceIdentifierAttributeRecordValue.PreviousName;

                    }
                    if (PreviousSourceIdentifierAttributeValue != null)
                    {
                        yield return PreviousSourceIdentifierAttributeValue.PreviousName;
                    }
                }
            }

            #endregion



            #region Visitable Members



            /// <summary>
            /// Double dispatch: because this is typed as ComboBox, the Visit overload for combo
            /// boxes is the one called.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(WidgetVisitor visitor)
            {
                visitor.Visit(this);
            }

            /// <summary>
            /// Hook for recursive traversal. The visitor's OnEnter overload for combo boxes decides
            /// the VisitorResult, which is handed back to the base traversal logic.
            /// </summary>
            protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            /// <summary>
            /// Exit half of the recursive traversal, matched with CallOnEnterOfVisitor above.
            /// </summary>
            protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
            {
                visitor.OnExit(this);
            }



            #endregion

            #region IWidgetWithVariables

            /// <summary>
            /// Explicit interface implementation. It exposes the Variable expression as a sequence,
            /// which lets OnStartingToDelete treat every widget with variables the same way.
            /// </summary>
            IEnumerable<ServiceStudio.Expressions.AbstractExpression> ServiceStudio.Model.Interfaces.IWidgetWithVariables.GetVariables()
            {
                return Variable.ToEnumerable();
            }

            /// <summary>
            /// Runs as the widget starts to be deleted, after the base handling. When this combo
            /// box has a variable bound, the variable expressions of other widgets may have been
            /// verified while it existed, so their cached verification is cleared.
            /// </summary>
            protected override void OnStartingToDelete()
            {
                base.OnStartingToDelete();

                // Nothing needs invalidating when no variable is bound, so the scan of the owner's
                // tree is skipped.
                if (Variable != null)
                {
                    // Collects the variable expressions of every other IWidgetWithVariables under
                    // Owner. This widget is excluded by the w != this filter. Owner must be set
                    // here, or dereferencing it throws.
                    foreach (var otherWidget in Owner.AsAbstractObject.GetAllChildrenOfType<ServiceStudio.Model.Interfaces.IWidgetWithVariables>().Where(w => w != this).Select(w => w.GetVariables()))
                    {
                        // Only ParsedExpression entries are invalidated. Other expression kinds in
                        // the same sequences are left as they are.
                        foreach (var variable in otherWidget.Where(v => v is ServiceStudio.Expressions.ParsedExpression))
                        {
                            variable.InvalidateSelfVerifyCache();
                        }
                    }
                }
            }


            #endregion

            #region Html Specifics

            /// <summary>
            /// The HTML element name this widget maps to in the HTML model. It is a constant, so it
            /// does not depend on any property.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public override string HtmlTag
            {
                [System.Diagnostics.DebuggerNonUserCode]
                get { return "select"; }
            }

            #endregion // Html Specifics

            #region Grid Interface Support

            /// <summary>
            /// The base class fills the dictionary first, then GridLayout adds the entries derived
            /// from grid placement, such as width and margins.
            /// </summary>
            public override void GetCssPropertiesFromWidgetProperties(ServiceStudio.Model.HtmlModel.CssPropertyDictionary dictionary)
            {
                base.GetCssPropertiesFromWidgetProperties(dictionary);

                GridLayout.GetCssPropertiesFromWidgetProperties(dictionary);
            }

            /// <summary>
            /// Recomputes the two cached layout values from the current grid placement and stores
            /// them through the property setters. The layout code must call this after anything
            /// that changes the grid, or EffectiveWidth and EffectiveMarginLeft keep their old
            /// values.
            /// </summary>
            public void InvalidateLayoutCacheProperties()
            {
                EffectiveWidth = GridLayout.ComputeEffectiveWidth();
                EffectiveMarginLeft = GridLayout.ComputeEffectiveMarginLeft();
            }

            /// <summary>
            /// After the base move handling, GridLayout is told the old and new index so it can
            /// adjust the layout for the new position. Skipping this leaves the grid state out of
            /// step with the widget order.
            /// </summary>
            protected override void OnAfterMovedInParent(int oldIndexInParent, int newIndexInParent)
            {
                base.OnAfterMovedInParent(oldIndexInParent, newIndexInParent);

                GridLayout.OnAfterWidgetMovedInParent(oldIndexInParent, newIndexInParent);
            }

            /// <summary>
            /// GridLayout receives only the old index because the widget no longer has a position
            /// in the parent.
            /// </summary>
            protected override void OnAfterRemovedFromParent(int oldIndexInParent)
            {
                base.OnAfterRemovedFromParent(oldIndexInParent);

                GridLayout.OnAfterWidgetRemovedFromParent(oldIndexInParent);
            }

            #endregion // Grid Interface Support

            #region MergeEvents

            /// <summary>
            /// Called after a merge with a predicate that tells which property metadata the merge
            /// actually set. For each such property, after the base events, OnPropertyUpdate is
            /// raised in a fixed order. Properties the merge skipped raise nothing. The
            /// previous-value properties are included, so a change in pending names is also
            /// announced.
            /// </summary>
            protected override
            void CallEventsForMergedProperties(Func<ServiceStudio.Model.PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);

                if (wasSet(NamePropertyMetadata))
                {
                    this.OnPropertyUpdate(NamePropertyMetadata);
                }

                if (wasSet(VariablePropertyMetadata))
                {
                    this.OnPropertyUpdate(VariablePropertyMetadata);
                }

                if (wasSet(MandatoryPropertyMetadata))
                {
                    this.OnPropertyUpdate(MandatoryPropertyMetadata);
                }

                if (wasSet(SourceRecordListPropertyMetadata))
                {
                    this.OnPropertyUpdate(SourceRecordListPropertyMetadata);
                }

                if (wasSet(SourceAttributeParentPropertyMetadata))
                {
                    this.OnPropertyUpdate(SourceAttributeParentPropertyMetadata);
                }

                if (wasSet(PreviousSourceAttributeParentValuePropertyMetadata))
                {
                    this.OnPropertyUpdate(PreviousSourceAttributeParentValuePropertyMetadata);
                }

                if (wasSet(SourceAttributePropertyMetadata))
                {
                    this.OnPropertyUpdate(SourceAttributePropertyMetadata);
                }

                if (wasSet(PreviousSourceAttributeValuePropertyMetadata))
                {
                    this.OnPropertyUpdate(PreviousSourceAttributeValuePropertyMetadata);
                }

                if (wasSet(SourceAttributeRecordPropertyMetadata))
                {
                    this.OnPropertyUpdate(SourceAttributeRecordPropertyMetadata);
                }

                if (wasSet(PreviousSourceAttributeRecordValuePropertyMetadata))
                {
                    this.OnPropertyUpdate(PreviousSourceAttributeRecordValuePropertyMetadata);
                }

                if (wasSet(SourceIdentifierAttributeRecordPropertyMetadata))
                {
                    this.OnPropertyUpdate(SourceIdentifierAttributeRecordPropertyMetadata);
                }

                if (wasSet(PreviousSourceIdentifierAttributeRecordValuePropertyMetadata))
                {
                    this.OnPropertyUpdate(PreviousSourceIdentifierAttributeRecordValuePropertyMetadata);
                }

                if (wasSet(SourceIdentifierAttributeParentPropertyMetadata))
                {
                    this.OnPropertyUpdate(SourceIdentifierAttributeParentPropertyMetadata);
                }

                if (wasSet(SourceIdentifierAttributePropertyMetadata))
                {
                    this.OnPropertyUpdate(SourceIdentifierAttributePropertyMetadata);
                }

                if (wasSet(PreviousSourceIdentifierAttributeValuePropertyMetadata))
                {
                    this.OnPropertyUpdate(PreviousSourceIdentifierAttributeValuePropertyMetadata);
                }

                if (wasSet(SpecialVariablePropertyMetadata))
                {
                    this.OnPropertyUpdate(SpecialVariablePropertyMetadata);
                }

                if (wasSet(WidthPropertyMetadata))
                {
                    this.OnPropertyUpdate(WidthPropertyMetadata);
                }

                if (wasSet(MarginLeftPropertyMetadata))
                {
                    this.OnPropertyUpdate(MarginLeftPropertyMetadata);
                }

                if (wasSet(MarginTopPropertyMetadata))
                {
                    this.OnPropertyUpdate(MarginTopPropertyMetadata);
                }

                if (wasSet(EffectiveWidthPropertyMetadata))
                {
                    this.OnPropertyUpdate(EffectiveWidthPropertyMetadata);
                }

                if (wasSet(EffectiveMarginLeftPropertyMetadata))
                {
                    this.OnPropertyUpdate(EffectiveMarginLeftPropertyMetadata);
                }
            }

            #endregion

            #region Merge Membe

            ///<summary>
            ///Merges the regular properties of the matching widget into the current widget.
            ///</summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                {
                    // The base properties are merged first. The block that follows assumes Match
                    // has already been established for this widget.
                    base.MergeRegularProperties(skippedProperties);

                    // The matching foreign object must be a ComboBox. Any other type makes this
                    // cast throw an InvalidCastException.
                    var forMatchingWidget = (ComboBox)Match.ForeignObject;

                    // The previous-value slots are merged before the references below. A reference
                    // that cannot be resolved locally later replaces the slot's value with a fresh
                    // PreviousValue. In the reverse order, the copied foreign slot would overwrite
                    // that fresh value. Each skipped property is added to skippedProperties so the
                    // caller knows it was not taken from the foreign side.
                    if (Match.SkipProperty(PreviousSourceAttributeParentValuePropertyMetadata))
                    {
                        skippedProperties.Add(PreviousSourceAttributeParentValuePropertyMetadata);
                    }
                    else
                    {
                        this.SetPreviousSourceAttributeParentValue(forMatchingWidget.PreviousSourceAttributeParentValue, SetReason.Merge);
                    }

                    if (Match.SkipProperty(PreviousSourceAttributeValuePropertyMetadata))
                    {
                        skippedProperties.Add(PreviousSourceAttributeValuePropertyMetadata);
                    }
                    else
                    {
                        this.SetPreviousSourceAttributeValue(forMatchingWidget.PreviousSourceAttributeValue, SetReason.Merge);
                    }

                    if (Match.SkipProperty(PreviousSourceAttributeRecordValuePropertyMetadata))
                    {
                        skippedProperties.Add(PreviousSourceAttributeRecordValuePropertyMetadata);
                    }
                    else
                    {
                        this.SetPreviousSourceAttributeRecordValue(forMatchingWidget.PreviousSourceAttributeRecordValue, SetReason.Merge);
                    }

                    if (Match.SkipProperty(PreviousSourceIdentifierAttributeRecordValuePropertyMetadata))
                    {
                        skippedProperties.Add(PreviousSourceIdentifierAttributeRecordValuePropertyMetadata);
                    }
                    else
                    {
                        this.SetPreviousSourceIdentifierAttributeRecordValue(forMatchingWidget.PreviousSourceIdentifierAttributeRecordValue, SetReason.Merge);
                    }

                    if (Match.SkipProperty(PreviousSourceIdentifierAttributeValuePropertyMetadata))
                    {
                        skippedProperties.Add(PreviousSourceIdentifierAttributeValuePropertyMetadata);
                    }
                    else
                    {
                        this.SetPreviousSourceIdentifierAttributeValue(forMatchingWidget.PreviousSourceIdentifierAttributeValue, SetReason.Merge);
                    }

                    // The name is taken from the matching widget unless the match says to skip it.
                    if (Match.SkipProperty(NamePropertyMetadata))
                    {
                        skippedProperties.Add(NamePropertyMetadata);
                    }
                    else
                    {
                        this.SetName(forMatchingWidget.Name, SetReason.Merge);
                    }

                    // SourceAttributeParent merge. If the foreign widget points at an attribute
                    // with no local equivalent, ForeignToLocal yields null. A PreviousValue is
                    // then built from the foreign attribute and the reference is set to null. The
                    // name appears in UnboundReferencesNames until Rebind finds a matching
                    // attribute.
                    if (Match.SkipProperty(SourceAttributeParentPropertyMetadata))
                    {
                        skippedProperties.Add(SourceAttributeParentPropertyMetadata);
                    }
                    else
                    {
                        AbstractAttribute value = forMatchingWidget.SourceAttributeParent;
                        // Foreign model objects are never stored directly. Each target is mapped
                        // to its counterpart in the local tree, and a null foreign value stays
                        // null without a lookup.
                        var valueOnMergeTree = value == null ? null : (AbstractAttribute)MatchTree.ForeignToLocal(value);

                        // A local counterpart that is a zombie is treated as missing, so the
                        // widget never binds to it.
                        if (valueOnMergeTree != null && valueOnMergeTree.IsZombie)
                        {
                            valueOnMergeTree = null;
                        }

                        // A previous value is recorded only when the foreign side actually had a
                        // target. A foreign null simply clears the reference, and the existing
                        // slot keeps whatever was merged above.
                        if (valueOnMergeTree == null && value != null)
                        {
                            this.PreviousSourceAttributeParentValue = new PreviousValue(this, value);
                        }

                        // The setter is called in every non-skipped case, including with null, so
                        // a local reference is cleared when the foreign reference could not be
                        // resolved.
                        this.SetSourceAttributeParent(valueOnMergeTree, SetReason.Merge);
                    }

                    // Same resolve, zombie and previous-value sequence as SourceAttributeParent,
                    // writing the SourceAttribute slot.
                    if (Match.SkipProperty(SourceAttributePropertyMetadata))
                    {
                        skippedProperties.Add(SourceAttributePropertyMetadata);
                    }
                    else
                    {
                        AbstractAttribute value = forMatchingWidget.SourceAttribute;
                        var valueOnMergeTree = value == null ? null : (AbstractAttribute)MatchTree.ForeignToLocal(value);

                        if (valueOnMergeTree != null && valueOnMergeTree.IsZombie)
                        {
                            valueOnMergeTree = null;
                        }

                        if (valueOnMergeTree == null && value != null)
                        {
                            this.PreviousSourceAttributeValue = new PreviousValue(this, value);
                        }

                        this.SetSourceAttribute(valueOnMergeTree, SetReason.Merge);
                    }

                    // Records are mapped the same way as attributes. An unresolved record is
                    // remembered in PreviousSourceAttributeRecordValue, so Rebind can restore it.
                    if (Match.SkipProperty(SourceAttributeRecordPropertyMetadata))
                    {
                        skippedProperties.Add(SourceAttributeRecordPropertyMetadata);
                    }
                    else
                    {
                        AbstractNamedRecord value = forMatchingWidget.SourceAttributeRecord;
                        var valueOnMergeTree = value == null ? null : (AbstractNamedRecord)MatchTree.ForeignToLocal(value);

                        if (valueOnMergeTree != null && valueOnMergeTree.IsZombie)
                        {
                            valueOnMergeTree = null;
                        }

                        if (valueOnMergeTree == null && value != null)
                        {
                            this.PreviousSourceAttributeRecordValue = new PreviousValue(this, value);
                        }

                        this.SetSourceAttributeRecord(valueOnMergeTree, SetReason.Merge);
                    }

                    // Identifier record: an unresolved target is recorded in its own slot,
                    // separate from the SourceAttributeRecord slot, so the two references are
                    // restored independently.
                    if (Match.SkipProperty(SourceIdentifierAttributeRecordPropertyMetadata))
                    {
                        skippedProperties.Add(SourceIdentifierAttributeRecordPropertyMetadata);
                    }
                    else
                    {
                        AbstractNamedRecord value = forMatchingWidget.SourceIdentifierAttributeRecord;
                        var valueOnMergeTree = value == null ? null : (AbstractNamedRecord)MatchTree.ForeignToLocal(value);

                        if (valueOnMergeTree != null && valueOnMergeTree.IsZombie)
                        {
                            valueOnMergeTree = null;
                        }

                        if (valueOnMergeTree == null && value != null)
                        {
                            this.PreviousSourceIdentifierAttributeRecordValue = new PreviousValue(this, value);
                        }

                        this.SetSourceIdentifierAttributeRecord(valueOnMergeTree, SetReason.Merge);
                    }

                    // Unlike the other five references, no PreviousValue is recorded here. An
                    // unresolved or zombie target just leaves SourceIdentifierAttributeParent
                    // null, and its name is not reported as unbound.
                    if (Match.SkipProperty(SourceIdentifierAttributeParentPropertyMetadata))
                    {
                        skippedProperties.Add(SourceIdentifierAttributeParentPropertyMetadata);
                    }
                    else
                    {
                        AbstractAttribute value = forMatchingWidget.SourceIdentifierAttributeParent;
                        var valueOnMergeTree = value == null ? null : (AbstractAttribute)MatchTree.ForeignToLocal(value);

                        if (valueOnMergeTree != null && valueOnMergeTree.IsZombie)
                        {
                            valueOnMergeTree = null;
                        }

                        this.SetSourceIdentifierAttributeParent(valueOnMergeTree, SetReason.Merge);
                    }

                    // Identifier attribute: uses the full sequence, including recording a
                    // PreviousValue that Rebind can later resolve.
                    if (Match.SkipProperty(SourceIdentifierAttributePropertyMetadata))
                    {
                        skippedProperties.Add(SourceIdentifierAttributePropertyMetadata);
                    }
                    else
                    {
                        AbstractAttribute value = forMatchingWidget.SourceIdentifierAttribute;
                        var valueOnMergeTree = value == null ? null : (AbstractAttribute)MatchTree.ForeignToLocal(value);

                        if (valueOnMergeTree != null && valueOnMergeTree.IsZombie)
                        {
                            valueOnMergeTree = null;
                        }

                        if (valueOnMergeTree == null && value != null)
                        {
                            this.PreviousSourceIdentifierAttributeValue = new PreviousValue(this, value);
                        }

                        this.SetSourceIdentifierAttribute(valueOnMergeTree, SetReason.Merge);
                    }

                    // Width and margins are plain values, so they are copied from the foreign
                    // widget without mapping into the local tree.
                    if (Match.SkipProperty(WidthPropertyMetadata))
                    {
                        skippedProperties.Add(WidthPropertyMetadata);
                    }
                    else
                    {
                        this.SetWidth(forMatchingWidget.Width, SetReason.Merge);
                    }

                    if (Match.SkipProperty(MarginLeftPropertyMetadata))
                    {
                        skippedProperties.Add(MarginLeftPropertyMetadata);
                    }
                    else
                    {
                        this.SetMarginLeft(forMatchingWidget.MarginLeft, SetReason.Merge);
                    }

                    if (Match.SkipProperty(MarginTopPropertyMetadata))
                    {
                        skippedProperties.Add(MarginTopPropertyMetadata);
                    }
                    else
                    {
                        this.SetMarginTop(forMatchingWidget.MarginTop, SetReason.Merge);
                    }

                    // The effective layout values are copied as stored. They are not recomputed
                    // here, so they match the foreign widget until InvalidateLayoutCacheProperties
                    // runs.
                    if (Match.SkipProperty(EffectiveWidthPropertyMetadata))
                    {
                        skippedProperties.Add(EffectiveWidthPropertyMetadata);
                    }
                    else
                    {
                        this.SetEffectiveWidth(forMatchingWidget.EffectiveWidth, SetReason.Merge);
                    }

                    if (Match.SkipProperty(EffectiveMarginLeftPropertyMetadata))
                    {
                        skippedProperties.Add(EffectiveMarginLeftPropertyMetadata);
                    }
                    else
                    {
                        this.SetEffectiveMarginLeft(forMatchingWidget.EffectiveMarginLeft, SetReason.Merge);
                    }

                }
            }

            ///<summary>
            ///Merges Expressions and SQLs of current widget with matching widget.
            ///</summary>
            internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties)
            {
                // Expression properties are merged after the base expressions, by the same
                // foreign-widget cast as in MergeRegularProperties.
                base.MergeExpressionsAndSQLExpressions(skippedProperties);
                var forMatchingWidget = (ComboBox)Match.ForeignObject;

                // Skipping also depends on the foreign expression itself, which is passed to
                // SkipProperty along with the metadata.
                if (Match.SkipProperty(VariablePropertyMetadata, forMatchingWidget?.Variable))
                {
                    skippedProperties.Add(VariablePropertyMetadata);
                }
                else
                {
                    // SetExpression installs the foreign expression on this widget. Object
                    // references inside it are translated with ForeignToLocal, so the resulting
                    // expression points at local model objects.
                    AbstractExpression.SetExpression(this, VariablePropertyDescriptor, forMatchingWidget.Variable, obj => MatchTree.ForeignToLocal(obj));
                    // When the foreign side had an expression, its Match is shared with the new
                    // local expression. LocalObject is then pointed at that expression, so later
                    // merge steps use the expression now attached to this widget. When the foreign
                    // expression is null, no match is linked.
                    if (forMatchingWidget.Variable != null)
                    {
                        this.Variable.Match = forMatchingWidget.Variable.Match;
                        this.Variable.Match.LocalObject = this.Variable;
                    }
                }

                // Mandatory expression: same procedure as Variable, with its own skip check and
                // match relinking.
                if (Match.SkipProperty(MandatoryPropertyMetadata, forMatchingWidget?.Mandatory))
                {
                    skippedProperties.Add(MandatoryPropertyMetadata);
                }
                else
                {
                    AbstractExpression.SetExpression(this, MandatoryPropertyDescriptor, forMatchingWidget.Mandatory, obj => MatchTree.ForeignToLocal(obj));
                    if (forMatchingWidget.Mandatory != null)
                    {
                        this.Mandatory.Match = forMatchingWidget.Mandatory.Match;
                        this.Mandatory.Match.LocalObject = this.Mandatory;
                    }
                }

                // SourceRecordList expression merged the same way, so references inside it are
                // translated to the local tree.
                if (Match.SkipProperty(SourceRecordListPropertyMetadata, forMatchingWidget?.SourceRecordList))
                {
                    skippedProperties.Add(SourceRecordListPropertyMetadata);
                }
                else
                {
                    AbstractExpression.SetExpression(this, SourceRecordListPropertyDescriptor, forMatchingWidget.SourceRecordList, obj => MatchTree.ForeignToLocal(obj));
                    if (forMatchingWidget.SourceRecordList != null)
                    {
                        this.SourceRecordList.Match = forMatchingWidget.SourceRecordList.Match;
                        this.SourceRecordList.Match.LocalObject = this.SourceRecordList;
                    }
                }

                // SpecialVariable expression: the last of the four expression properties. Its
                // match object is shared and relinked the same way.
                if (Match.SkipProperty(SpecialVariablePropertyMetadata, forMatchingWidget?.SpecialVariable))
                {
                    skippedProperties.Add(SpecialVariablePropertyMetadata);
                }
                else
                {
                    AbstractExpression.SetExpression(this, SpecialVariablePropertyDescriptor, forMatchingWidget.SpecialVariable, obj => MatchTree.ForeignToLocal(obj));
                    if (forMatchingWidget.SpecialVariable != null)
                    {
                        this.SpecialVariable.Match = forMatchingWidget.SpecialVariable.Match;
                        this.SpecialVariable.Match.LocalObject = this.SpecialVariable;
                    }
                }
            }

            ///<summary>
            ///Applies the given action to all translation resources contained in the model element tree.
            ///</summary>
            internal override void ApplyToTextResources(VisitTextResource action)
            {
                // The base resources are visited first. Then each of the four expression
                // properties is offered to the action when it is set and the object kind reports
                // translation resources for it.
                base.ApplyToTextResources(action);

                {
                    if (Variable != null)
                    {
                        // The property name string must match the property's own name for
                        // HasTranslationResources to recognize it. A renamed property that keeps
                        // the old string here would stop having its text resources visited.
                        if (this.AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "Variable", this.Variable))
                        {
                            this.Variable.ApplyToTextResources(action);
                        }
                    }
                }
                {
                    // A null Mandatory expression is skipped before HasTranslationResources is
                    // asked, so no null is passed to it.
                    if (Mandatory != null)
                    {
                        if (this.AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "Mandatory", this.Mandatory))
                        {
                            this.Mandatory.ApplyToTextResources(action);
                        }
                    }
                }
                {
                    if (SourceRecordList != null)
                    {
                        // SourceRecordList gets the same check: the action runs only when the
                        // object kind reports translation resources for it.
                        if (this.AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "SourceRecordList", this.SourceRecordList))
                        {
                            this.SourceRecordList.ApplyToTextResources(action);
                        }
                    }
                }
                {
                    if (SpecialVariable != null)
                    {
                        // Last of the four expressions. Only the expression's own
                        // ApplyToTextResources decides which text resources inside it the action
                        // reaches.
                        if (this.AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "SpecialVariable", this.SpecialVariable))
                        {
                            this.SpecialVariable.ApplyToTextResources(action);
                        }
                    }
                }
            }
            #endregion

        }
    }
}
