/*
 * Stores, loads, merges and refreshes a radio button widget of the web widget model. An undo
 * stream is read by the constructor and written by Serialize, and both follow the same fixed field
 * order. XML load and save split each field between attributes and child elements. Variable and
 * SelectedValue go into one or the other, chosen by the loader or saver. Merging copies plain
 * properties first, then expressions, and CallEventsForMergedProperties raises update events
 * afterwards. Refresh, move and removal hooks keep the cached effective layout values in step with
 * GridLayout. Each override calls its base before doing its own work, except InnerRefreshState,
 * which runs its own refresh first.
 */
using ServiceStudio.Commands;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class RadioButton : AbstractTopLevelWidgetWithParentEditRecord, IRadioButton, IWidgetWithVariables, IWidgetThatCanSubmit, IObjectWithWritableName
        {
            /// <summary>
            /// Lazily built list of the descriptors this class adds. It is static, so every
            /// RadioButton shares it once built.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            /// <summary>
            /// Created empty on the first PropertyCollection access if still null, then copied to
            /// the front of propertyCollection.
            /// </summary>
            private static List<IPropertyDescriptor> inheritedProperties;
            /// <summary>
            /// Combined, ordered descriptor list, built once under the type lock in
            /// PropertyCollection and then returned to every caller.
            /// </summary>
            private static List<IPropertyDescriptor> propertyCollection;
            /// <summary>
            /// Rebuilds a button from an undo stream. The base reads its part first, then each
            /// field is read in exactly the order Serialize writes it. Reordering either side
            /// shifts every later read onto the wrong value.
            /// </summary>
            public RadioButton
            (
                IUndoDeserializer reader
            ) : base(reader)
            {
                reader.Read(out _name);
                reader.Read<ServiceStudio.Expressions.AbstractExpression>(out _variable);
                reader.Read<ServiceStudio.Expressions.AbstractExpression>(out _selectedValue);
                reader.Read(out _width);
                reader.Read(out _marginLeft);
                reader.Read(out _marginTop);
                // The enum fields are read with explicit type arguments so the reader decodes the
                // right enumeration type.
                reader.Read<BridaNia.Model.Implementation.Enumerations.EffectiveWidthType>(out _effectiveWidth);
                reader.Read<BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType>(out _effectiveMarginLeft);
                // The OnChange event is restored straight into its backing field, without going
                // through the OnChange property.
                reader.Read<WebWidgetEvents.OnChange>(out _onChange);
            }

            /// <summary>
            /// Writes the undo image after the base part. Each field is written only when the
            /// writer's ShouldSerialize accepts its metadata, and the order must match the
            /// constructor's reads.
            /// </summary>
            public override void Serialize
            (
                IBinarySerializer writer
            )
            {
                base.Serialize(writer);
                if (writer.ShouldSerialize(NamePropertyMetadata))
                {
                    writer.Write(_name);
                }
                if (writer.ShouldSerialize(VariablePropertyMetadata))
                {
                    writer.Write(_variable);
                }
                if (writer.ShouldSerialize(SelectedValuePropertyMetadata))
                {
                    writer.Write(_selectedValue);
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
                if (writer.ShouldSerialize(OnChangeCollectionMetadata))
                {
                    // Unlike the other fields, this goes through the OnChange property rather than
                    // _onChange.
                    writer.Write(OnChange);
                }
            }

            /// <summary>
            /// Reads the XML attribute form. Strings and enums are assigned straight to fields,
            /// bypassing setters. For Variable and SelectedValue, a true result from
            /// LoadExpressionOrSQLExpressionAsElement means InnerLoadChildren loads the expression
            /// as a child element, so nothing is read here. A false result means the attribute text
            /// is handed to the setter.
            /// </summary>
            public override void LoadPropertyAttributes
            (
                IObjectAttributeReader loader
            )
            {
                base.LoadPropertyAttributes(loader);
                _name = loader.GetString(NamePropertyMetadata);
                _width = loader.GetString(WidthPropertyMetadata);
                _marginLeft = loader.GetString(MarginLeftPropertyMetadata);
                _marginTop = loader.GetString(MarginTopPropertyMetadata);
                _effectiveWidth = loader.GetEnum<BridaNia.Model.Implementation.Enumerations.EffectiveWidthType>(EffectiveWidthPropertyMetadata);
                _effectiveMarginLeft = loader.GetEnum<BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType>(EffectiveMarginLeftPropertyMetadata);
                if (!loader.LoadExpressionOrSQLExpressionAsElement(VariablePropertyMetadata))
                {
                    // The setter is not called now but queued through ExecuteDuringLoadOrImport.
                    // The lambda captures loader and reads the attribute only when that queued
                    // action runs.
                    ExecuteDuringLoadOrImport(() => SetVariable(loader.GetString(VariablePropertyMetadata)));
                }
                if (!loader.LoadExpressionOrSQLExpressionAsElement(SelectedValuePropertyMetadata))
                {
                    ExecuteDuringLoadOrImport(() => SetSelectedValue(loader.GetString(SelectedValuePropertyMetadata)));
                }
            }

            /// <summary>
            /// Writes the attribute form, each plain field gated by ShouldSave. An expression is
            /// written as an attribute only when SaveExpressionOrSQLExpressionAsElement is false.
            /// SaveChildren takes the opposite branch, so a given expression lands in an attribute
            /// or a child element, never both.
            /// </summary>
            public override void SavePropertyAttributes
            (
                IXmlSerializer saver
            )
            {
                base.SavePropertyAttributes(saver);
                if (saver.ShouldSave(this, NamePropertyMetadata))
                {
                    saver.AddAttribute(NamePropertyMetadata, _name);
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
                bool savedExpressionOrSQLExpressionAsElement6 = saver.SaveExpressionOrSQLExpressionAsElement(VariablePropertyMetadata);
                if (!savedExpressionOrSQLExpressionAsElement6)
                {
                    if (saver.ShouldSave(this, VariablePropertyMetadata))
                    {
                        saver.AddAttribute(VariablePropertyMetadata, _variable);
                    }
                }
                bool savedExpressionOrSQLExpressionAsElement7 = saver.SaveExpressionOrSQLExpressionAsElement(SelectedValuePropertyMetadata);
                if (!savedExpressionOrSQLExpressionAsElement7)
                {
                    if (saver.ShouldSave(this, SelectedValuePropertyMetadata))
                    {
                        saver.AddAttribute(SelectedValuePropertyMetadata, _selectedValue);
                    }
                }
            }

            /// <summary>
            /// Loads the element form after the base children. Each expression is loaded into its
            /// descriptor's collection index only when the loader chose element form, the same test
            /// LoadPropertyAttributes makes in reverse. OnChange is loaded under its own collection
            /// index when ShouldLoad accepts its collection metadata.
            /// </summary>
            protected override void InnerLoadChildren
            (
                IXmlDeserializer loader
            )
            {
                base.InnerLoadChildren(loader);
                if (loader.LoadExpressionOrSQLExpressionAsElement(VariablePropertyMetadata))
                {
                    loader.LoadChildren(this, VariablePropertyDescriptor.CollectionIndex);
                }
                if (loader.LoadExpressionOrSQLExpressionAsElement(SelectedValuePropertyMetadata))
                {
                    loader.LoadChildren(this, SelectedValuePropertyDescriptor.CollectionIndex);
                }
                if (loader.ShouldLoad(OnChangeCollectionMetadata))
                {
                    loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.OnChange);
                }
            }

            /// <summary>
            /// Counterpart of InnerLoadChildren. Expressions are saved as child elements only in
            /// the element-form case and when ShouldSave agrees, and OnChange is saved through the
            /// overload that takes this widget.
            /// </summary>
            public override void SaveChildren
            (
                IXmlSerializer saver
            )
            {
                base.SaveChildren(saver);
                bool savedExpressionOrSQLExpressionAsElement11 = saver.SaveExpressionOrSQLExpressionAsElement(VariablePropertyMetadata);
                if (savedExpressionOrSQLExpressionAsElement11)
                {
                    if (saver.ShouldSave(this, VariablePropertyMetadata))
                    {
                        saver.SaveChild(VariablePropertyMetadata, VariablePropertyDescriptor.CollectionIndex, Variable);
                    }
                }
                bool savedExpressionOrSQLExpressionAsElement12 = saver.SaveExpressionOrSQLExpressionAsElement(SelectedValuePropertyMetadata);
                if (savedExpressionOrSQLExpressionAsElement12)
                {
                    if (saver.ShouldSave(this, SelectedValuePropertyMetadata))
                    {
                        saver.SaveChild(SelectedValuePropertyMetadata, SelectedValuePropertyDescriptor.CollectionIndex, SelectedValue);
                    }
                }
                if (saver.ShouldSave(this, OnChangeCollectionMetadata))
                {
                    saver.SaveChild(this, OnChangeCollectionMetadata, OnChange);
                }
            }

            /// <summary>
            /// Double dispatch: calls the visitor overload typed for RadioButton.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public override sealed void Accept
            (
                WidgetVisitor visitor
            )
            {
                visitor.Visit(this);
            }

            /// <summary>
            /// Hands the visitor's VisitorResult back unchanged to the base traversal.
            /// </summary>
            protected override VisitorResult CallOnEnterOfVisitor
            (
                RecursiveWidgetVisitor visitor
            )
            {
                return visitor.OnEnter(this);
            }

            protected override void CallOnExitOfVisitor
            (
                RecursiveWidgetVisitor visitor
            )
            {
                visitor.OnExit(this);
            }

            /// <summary>
            /// Yields this button's Variable expression. Other widgets reach it through
            /// IWidgetWithVariables during their own deletion and refresh.
            /// </summary>
            IEnumerable<AbstractExpression> IWidgetWithVariables.GetVariables()
            {
                return Variable.ToEnumerable();
            }

            /// <summary>
            /// When this button has a Variable, every other IWidgetWithVariables under the same
            /// Owner has the self-verify cache of its parsed variables cleared, so their next
            /// verification runs afresh without this button.
            /// </summary>
            protected override void OnStartingToDelete()
            {
                base.OnStartingToDelete();
                if (Variable != null)
                {
                    // Owner is cast to IObject to reach the abstract object, and this widget is
                    // filtered out of its descendants.
                    var widgetsWithVariables = ((IObject)Owner).AsAbstractObject.GetAllChildrenOfType<IWidgetWithVariables>().Where(w => w != this);
                    foreach (var v in widgetsWithVariables.Select(w => w.GetVariables()))
                    {
                        // Only ParsedExpression instances have their cache invalidated; other
                        // expression kinds are left as they are.
                        v.Where(v => v is ParsedExpression).Apply(v => v.InvalidateSelfVerifyCache());
                    }
                }
            }

            /// <summary>
            /// The widget renders as an HTML input element.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public override string HtmlTag
            {
                [System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return "input";
                }
            }

            /// <summary>
            /// Base CSS entries go in first, then GridLayout adds its layout-derived entries to the
            /// same dictionary.
            /// </summary>
            public override void GetCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary)
            {
                base.GetCssPropertiesFromWidgetProperties(dictionary);
                GridLayout.GetCssPropertiesFromWidgetProperties(dictionary);
            }

            /// <summary>
            /// Recomputes both cached layout values from GridLayout through their property setters.
            /// InnerRefreshState calls this after import or merge and when Width changes.
            /// </summary>
            public void InvalidateLayoutCacheProperties()
            {
                EffectiveWidth = GridLayout.ComputeEffectiveWidth();
                EffectiveMarginLeft = GridLayout.ComputeEffectiveMarginLeft();
            }

            /// <summary>
            /// After the base handling, GridLayout is told the old and new positions, for example 2
            /// and 0 when the button moves to the front of its parent.
            /// </summary>
            protected override void OnAfterMovedInParent
            (
                int oldIndexInParent
                , int newIndexInParent
            )
            {
                base.OnAfterMovedInParent(oldIndexInParent, newIndexInParent);
                GridLayout.OnAfterWidgetMovedInParent(oldIndexInParent, newIndexInParent);
            }

            /// <summary>
            /// Tells GridLayout which index was vacated so it can adjust the layout around that
            /// index.
            /// </summary>
            protected override void OnAfterRemovedFromParent
            (
                int oldIndexInParent
            )
            {
                base.OnAfterRemovedFromParent(oldIndexInParent);
                GridLayout.OnAfterWidgetRemovedFromParent(oldIndexInParent);
            }

            /// <summary>
            /// After a merge, raises OnPropertyUpdate for each property that wasSet reports as
            /// changed. The expressions are included even though MergeExpressionsAndSQLExpressions
            /// sets them; the OnChange collection is not.
            /// </summary>
            protected override void CallEventsForMergedProperties
            (
                Func<PropertyMetadata, bool> wasSet
            )
            {
                base.CallEventsForMergedProperties(wasSet);
                if (wasSet(NamePropertyMetadata))
                {
                    OnPropertyUpdate(NamePropertyMetadata);
                }
                if (wasSet(VariablePropertyMetadata))
                {
                    OnPropertyUpdate(VariablePropertyMetadata);
                }
                if (wasSet(SelectedValuePropertyMetadata))
                {
                    OnPropertyUpdate(SelectedValuePropertyMetadata);
                }
                if (wasSet(WidthPropertyMetadata))
                {
                    OnPropertyUpdate(WidthPropertyMetadata);
                }
                if (wasSet(MarginLeftPropertyMetadata))
                {
                    OnPropertyUpdate(MarginLeftPropertyMetadata);
                }
                if (wasSet(MarginTopPropertyMetadata))
                {
                    OnPropertyUpdate(MarginTopPropertyMetadata);
                }
                if (wasSet(EffectiveWidthPropertyMetadata))
                {
                    OnPropertyUpdate(EffectiveWidthPropertyMetadata);
                }
                if (wasSet(EffectiveMarginLeftPropertyMetadata))
                {
                    OnPropertyUpdate(EffectiveMarginLeftPropertyMetadata);
                }
            }

            /// <summary>
            /// Copies each plain property from the foreign object through its setter, tagged
            /// SetReason.Merge. A property that Match.SkipProperty rejects is not copied; its
            /// metadata is added to skippedProperties so the caller knows it was left alone.
            /// </summary>
            internal override void MergeRegularProperties
            (
                HashSet<PropertyMetadata> skippedProperties
            )
            {
                base.MergeRegularProperties(skippedProperties);
                // The explicit cast throws InvalidCastException if the foreign object is not a
                // RadioButton.
                var match = (RadioButton)Match.ForeignObject;
                #region Property Merge: Merging each property

                if (Match.SkipProperty(NamePropertyMetadata))
                {
                    skippedProperties.Add(NamePropertyMetadata);
                }
                else
                {
                    SetName(match.Name, SetReason.Merge);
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

                #endregion
            }

            /// <summary>
            /// Merges the two expressions after the base. SkipProperty here also receives the
            /// foreign expression. When the expression is not skipped, SetExpression copies it,
            /// mapping each referenced foreign object to its local match through
            /// MatchTree.ForeignToLocal.
            /// </summary>
            internal override void MergeExpressionsAndSQLExpressions
            (
                HashSet<PropertyMetadata> skippedProperties
            )
            {
                base.MergeExpressionsAndSQLExpressions(skippedProperties);
                var match = (RadioButton)Match.ForeignObject;
                #region Property Merge: Merging each property

                if (Match.SkipProperty(VariablePropertyMetadata, match?.Variable))
                {
                    skippedProperties.Add(VariablePropertyMetadata);
                }
                else
                {
                    AbstractExpression.SetExpression(this, VariablePropertyDescriptor, match.Variable, obj => MatchTree.ForeignToLocal(obj));
                    if (match.Variable != null)
                    {
                        // This must follow SetExpression, because Variable is now the new local
                        // copy. The foreign expression's Match object is reused and pointed back
                        // at that copy, pairing the two expressions.
                        Variable.Match = match.Variable.Match;
                        Variable.Match.LocalObject = Variable;
                    }
                }
                if (Match.SkipProperty(SelectedValuePropertyMetadata, match?.SelectedValue))
                {
                    skippedProperties.Add(SelectedValuePropertyMetadata);
                }
                else
                {
                    AbstractExpression.SetExpression(this, SelectedValuePropertyDescriptor, match.SelectedValue, obj => MatchTree.ForeignToLocal(obj));
                    if (match.SelectedValue != null)
                    {
                        // Same pairing as for Variable: the reused Match's LocalObject is the
                        // newly set SelectedValue.
                        SelectedValue.Match = match.SelectedValue.Match;
                        SelectedValue.Match.LocalObject = SelectedValue;
                    }
                }

                #endregion
            }

            /// <summary>
            /// Visits translatable text in each expression only when the expression is present and
            /// AbstractObjectKind reports translation resources for it. The string names passed
            /// must match the property names.
            /// </summary>
            internal override void ApplyToTextResources
            (
                BridaNia.Model.Implementation.VisitTextResource action
            )
            {
                base.ApplyToTextResources(action);
                if (Variable != null)
                {
                    if (this.AbstractObjectKind.HasTranslationResources(this, BridaNia.Model.Implementation.TextResourceType.Property, "Variable", Variable))
                    {
                        Variable.ApplyToTextResources(action);
                    }
                }
                if (SelectedValue != null)
                {
                    if (this.AbstractObjectKind.HasTranslationResources(this, BridaNia.Model.Implementation.TextResourceType.Property, "SelectedValue", SelectedValue))
                    {
                        SelectedValue.ApplyToTextResources(action);
                    }
                }
            }

            /// <summary>
            /// Both parameters are ignored: an unnamed button is always kept out of scope, whatever
            /// the context.
            /// </summary>
            protected sealed override bool InnerExcludeFromScope
            (
                AbstractObject context
                , PropertyDescriptor propertyInEdition
            )
            {
                return Name.IsEmpty();
            }

            /// <summary>
            /// Wraps this button in a RadioButtonScopeEntry under the given parent and context.
            /// </summary>
            public sealed override ScopeEntry AsScopeEntry
            (
                ScopeEntry parent
                , AbstractObject context
            )
            {
                return new RadioButtonScopeEntry(parent, context, this);
            }

            /// <summary>
            /// The top-level scope cache is a RadioButtonScopeCache bound to this button.
            /// </summary>
            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new RadioButtonScopeCache(this);
            }

            /// <summary>
            /// Runs its own refresh before the base, then bumps preview generations. Example: a
            /// SelfChange where only Width was set recomputes both effective values, invalidates
            /// sibling layout, and then, because Width is in the layout list, bumps preview
            /// generation for this button and its referers. A change to MarginLeft alone recomputes
            /// only EffectiveMarginLeft.
            /// </summary>
            protected override void InnerRefreshState
            (
                RefreshReason reason
                , Func<PropertyMetadata, bool> wasSet
                , Func<string, IImportAdditionalData> additionalDataGetter
            )
            {
                #region Refresh Regular Properties

                // A changed Variable clears the self-verify caches of the other widgets' parsed
                // variables, as OnStartingToDelete does.
                if (wasSet(VariablePropertyMetadata))
                {
                    {
                        var widgetsWithVariables = ((IObject)Owner).AsAbstractObject.GetAllChildrenOfType<IWidgetWithVariables>().Where(w => w != this);
                        foreach (var v in widgetsWithVariables.Select(w => w.GetVariables()))
                        {
                            v.Where(v => v is ParsedExpression).Apply(v => v.InvalidateSelfVerifyCache());
                        }
                    }
                }
                // Imported or merged buttons get their cached layout values recomputed from
                // GridLayout instead of keeping the stored ones.
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    InvalidateLayoutCacheProperties();
                }
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    // An imported or merged button without an OnChange gets a new event,
                    // constructed with this widget as its argument and not assigned here.
                    if (OnChange == null)
                    {
                        new WebWidgetEvents.OnChange(this);
                    }
                }
                if (reason == RefreshReason.SelfChange)
                {
                    if (wasSet(WidthPropertyMetadata))
                    {
                        InvalidateLayoutCacheProperties();
                        // A width change can move siblings, so their layout is invalidated too.
                        GridLayout.InvalidateSiblingsLayout();
                    }
                    if (wasSet(MarginLeftPropertyMetadata))
                    {
                        // A margin change affects only this button's own effective left margin.
                        EffectiveMarginLeft = GridLayout.ComputeEffectiveMarginLeft();
                    }
                }
                #endregion

                base.InnerRefreshState(reason, wasSet, additionalDataGetter);

                #region Compute Property State

                // A change to any of the five layout properties bumps this button's preview
                // generation and that of its referers.
                if (
                    wasSet(WidthPropertyMetadata)
                    || wasSet(MarginLeftPropertyMetadata)
                    || wasSet(MarginTopPropertyMetadata)
                    || wasSet(EffectiveWidthPropertyMetadata)
                    || wasSet(EffectiveMarginLeftPropertyMetadata)
                )
                {
                    IncreasePreviewGeneration(ContentObjectChangeType.Self);
                    IncreaseReferersPreviewGeneration();
                }

                #endregion
            }

            /// <summary>
            /// The name may be empty, and InnerExcludeFromScope then keeps the button out of scope.
            /// </summary>
            bool IObjectWithWritableName.NameIsOptional => true;

            PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor => NamePropertyDescriptor;

            /// <summary>
            /// Built on first access without a lock; PropertyCollection reads it inside its lock.
            /// The listed order is the starting order before CustomizePropertiesOrder. OnChange
            /// appears through a ChildrenWrapperPropertyDescriptor over its collection index.
            /// </summary>
            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if (specificProperties == null)
                    {
                        specificProperties = new List<IPropertyDescriptor>
                        {
                            NamePropertyDescriptor,
                            VariablePropertyDescriptor,
                            ParentEditRecordPropertyDescriptor,
                            SelectedValuePropertyDescriptor,
                            MarginLeftPropertyDescriptor,
                            StylePropertyDescriptor,
                            VisiblePropertyDescriptor,
                            EnabledPropertyDescriptor,
                            new ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.OnChange, "OnChange"),
                            WidthPropertyDescriptor,
                            MarginTopPropertyDescriptor,
                            EffectiveWidthPropertyDescriptor,
                            EffectiveMarginLeftPropertyDescriptor
                        };
                    }
                    return specificProperties;
                }
            }

            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // The lock on the type object makes the one-time build atomic across threads.
                    // All callers then get the same list instance, so changing it affects every
                    // RadioButton.
                    lock (typeof(RadioButton))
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
                            // Reorders the combined list in place, once, before it is first
                            // returned.
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }

            /// <summary>
            /// The Style descriptor serves as the widget's style property.
            /// </summary>
            public override PropertyDescriptor GetStyleProperty()
            {
                return StylePropertyDescriptor;
            }

            /// <summary>
            /// When Name changes, AjaxRefresh nodes that refer to this button as their
            /// WidgetOrWebBlock have their self-verify cache invalidated.
            /// </summary>
            protected override void InvalidateDependentsOnPropertyOrCollectionChange
            (
                Metadata metadata
            )
            {
                base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);
                if (metadata == NamePropertyMetadata)
                {
                    this.ReferersOfType<Nodes.AjaxRefresh>().Where((e) => e.WidgetOrWebBlock == this).Apply(((Nodes.AjaxRefresh o) => o.InvalidateSelfVerifyCache()));
                }
            }

            /// <summary>
            /// The button can submit only when it has an OnChange event whose Destination is set.
            /// </summary>
            bool IWidgetThatCanSubmit.CanSubmit => OnChange != null && OnChange.Destination != null;

            public override string GetHtmlAttributeValue
            (
                string attribute
            )
            {
                // The cast to IRadioButton selects the IRadioButton overload of the extension
                // method.
                return WidgetExtensions.GetHtmlAttributeValue((IRadioButton)this, attribute);
            }

            /// <summary>
            /// Width and MarginTop are hidden from the user, though they are still serialized,
            /// saved and merged.
            /// </summary>
            internal override bool PropertyIsUserVisible
            (
                PropertyDescriptor prop
            )
            {
                if (prop == WidthPropertyDescriptor || prop == MarginTopPropertyDescriptor)
                {
                    return false;
                }
                return base.PropertyIsUserVisible(prop);
            }

            private IEnumerable<AbstractMetadata> GetMetadata()
            {
                return this.Metadata;
            }

            private IEnumerable<ExtendedProperty> GetExtendedProperties()
            {
                return this.ExtendedProperties;
            }

            /// <summary>
            /// Checks through DebugExtensions.MustBeSet that an OnChange is present, then clears
            /// it.
            /// </summary>
            private void ClearOnChange()
            {
                DebugExtensions.MustBeSet(OnChange);
                OnChange = null;
            }
        }
    }
}
