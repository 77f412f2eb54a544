/*
 * Defines two abstract widget bases. AbstractInput is an "input" widget that binds a Variable
 * expression and a Mandatory expression and keeps grid-layout values (Width, MarginLeft, MarginTop
 * and the cached EffectiveWidth and EffectiveMarginLeft) in step with GridLayout. Its merge
 * methods copy values from Match.ForeignObject. InnerRefreshState reacts to which properties were
 * set, and verification and OnPropertyChanged compare the input with the attribute its Variable is
 * bound to. AbstractReferenceCell holds Height, VerticalAlignment and Style. Each of these goes
 * through a setter that writes only when the value differs, takes the write lock, records the
 * change through Operations.CreateChangeField and then raises a property update.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using ServiceStudio.CopyPaste;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Telemetry;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.Verify.Extensions;
using ServiceStudio.WeakReferences;
using BridaNia.Internal.Db;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Implementation.Keys;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public abstract partial class AbstractInput : AbstractTopLevelWidgetWithParentEditRecordAndValidation, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, IAbstractInput, IWidgetWithParentEditRecordAndValidation, ISubmittableWidget, IWidgetWithMandatory, ILegacyWidgetWithFormatting, IObjectWithWritableName
        {
        /// <summary>
        /// Subclasses supply the max length and its descriptor. A null max length means none is
        /// set, and both InnerVerify and OnPropertyChanged then skip their length comparison.
        /// </summary>
        public abstract global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetMaxLengthPropertyDescriptor();
        public abstract int? GetMaxLength();
        public abstract void SetMaxLength(int? value);
            /// <summary>
            /// These are static fields of the abstract class, so they are built once and shared by
            /// every instance of every subclass.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            /// <summary>
            /// When an input with a Variable is deleted, the cached verification of parsed variable
            /// expressions in every other widget with variables under the same owner is
            /// invalidated. Those widgets are then verified again without this input.
            /// </summary>
            protected override void OnStartingToDelete()
            {
                base.OnStartingToDelete();
                if (Variable != null)
                    foreach (var expressions in ((Interfaces.IObject)Owner).AsAbstractObject.GetAllChildrenOfType<IWidgetWithVariables>().Where(w => w != this).Select(w => w.GetVariables()))
                        expressions.Where(v => v is ParsedExpression).Apply(v => v.InvalidateSelfVerifyCache());
            }

            public override string HtmlTag
            {
                [DebuggerNonUserCode]
                get { return "input"; }
            }

            /// <summary>
            /// Base CSS entries are added first, then the grid layout adds its own entries to the
            /// same dictionary.
            /// </summary>
            public override void GetCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary)
            {
                base.GetCssPropertiesFromWidgetProperties(dictionary);
                GridLayout.GetCssPropertiesFromWidgetProperties(dictionary);
            }

            /// <summary>
            /// Recomputes both cached layout values from GridLayout. It is called after import or
            /// merge and when Width changes.
            /// </summary>
            public void InvalidateLayoutCacheProperties()
            {
                EffectiveWidth = GridLayout.ComputeEffectiveWidth();
                EffectiveMarginLeft = GridLayout.ComputeEffectiveMarginLeft();
            }

            /// <summary>
            /// The base move handling runs first, then GridLayout is told the old and new index so
            /// it can adjust for the new position.
            /// </summary>
            protected override void OnAfterMovedInParent(int oldIndexInParent, int newIndexInParent)
            {
                base.OnAfterMovedInParent(oldIndexInParent, newIndexInParent);
                GridLayout.OnAfterWidgetMovedInParent(oldIndexInParent, newIndexInParent);
            }

            /// <summary>
            /// After the base removal handling runs, GridLayout is given the index the widget had
            /// before it was removed.
            /// </summary>
            protected override void OnAfterRemovedFromParent(int oldIndexInParent)
            {
                base.OnAfterRemovedFromParent(oldIndexInParent);
                GridLayout.OnAfterWidgetRemovedFromParent(oldIndexInParent);
            }

            /// <summary>
            /// After a merge, raises a property update for each of this class's own properties that
            /// wasSet reports as changed. Properties the merge did not set raise no update.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);
                if (wasSet(NamePropertyMetadata))
                    OnPropertyUpdate(NamePropertyMetadata);
                if (wasSet(VariablePropertyMetadata))
                    OnPropertyUpdate(VariablePropertyMetadata);
                if (wasSet(MandatoryPropertyMetadata))
                    OnPropertyUpdate(MandatoryPropertyMetadata);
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
            }

            /// <summary>
            /// Each name and layout value is copied from the matched foreign input with
            /// SetReason.Merge, unless Match says to skip it. A skipped property is added to
            /// skippedProperties instead. Match.ForeignObject is cast directly to AbstractInput.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);
                var foreignObject = (AbstractInput)Match.ForeignObject;
                if (Match.SkipProperty(NamePropertyMetadata))
                    skippedProperties.Add(NamePropertyMetadata);
                else
                    this.SetName(foreignObject.Name, SetReason.Merge);
                if (Match.SkipProperty(WidthPropertyMetadata))
                    skippedProperties.Add(WidthPropertyMetadata);
                else
                    this.SetWidth(foreignObject.Width, SetReason.Merge);
                if (Match.SkipProperty(MarginLeftPropertyMetadata))
                    skippedProperties.Add(MarginLeftPropertyMetadata);
                else
                    this.SetMarginLeft(foreignObject.MarginLeft, SetReason.Merge);
                if (Match.SkipProperty(MarginTopPropertyMetadata))
                    skippedProperties.Add(MarginTopPropertyMetadata);
                else
                    this.SetMarginTop(foreignObject.MarginTop, SetReason.Merge);
                if (Match.SkipProperty(EffectiveWidthPropertyMetadata))
                    skippedProperties.Add(EffectiveWidthPropertyMetadata);
                else
                    this.SetEffectiveWidth(foreignObject.EffectiveWidth, SetReason.Merge);
                if (Match.SkipProperty(EffectiveMarginLeftPropertyMetadata))
                {
                    skippedProperties.Add(EffectiveMarginLeftPropertyMetadata);
                }
                else
                {
                    this.SetEffectiveMarginLeft(foreignObject.EffectiveMarginLeft, SetReason.Merge);
                }
            }

            /// <summary>
            /// Copies the Variable and Mandatory expressions from the foreign side using the
            /// ForeignToLocal match tree. When the foreign expression exists, its Match is reused
            /// on the local copy and pointed back at it, so the match links to the local expression
            /// rather than the foreign one.
            /// </summary>
            internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeExpressionsAndSQLExpressions(skippedProperties);
                var foreignObject = (AbstractInput)Match.ForeignObject;
                if (Match.SkipProperty(VariablePropertyMetadata, foreignObject?.Variable))
                    skippedProperties.Add(VariablePropertyMetadata);
                else
                {
                    AbstractExpression.SetExpression(this, VariablePropertyDescriptor, foreignObject.Variable, MatchTree.ForeignToLocal);
                    if (foreignObject.Variable != null)
                    {
                        Variable.Match = foreignObject.Variable.Match;
                        Variable.Match.LocalObject = Variable;
                    }
                }
                if (Match.SkipProperty(MandatoryPropertyMetadata, foreignObject?.Mandatory))
                {
                    skippedProperties.Add(MandatoryPropertyMetadata);
                }
                else
                {
                    AbstractExpression.SetExpression(this, MandatoryPropertyDescriptor, foreignObject.Mandatory, MatchTree.ForeignToLocal);
                    if (foreignObject.Mandatory != null)
                    {
                        Mandatory.Match = foreignObject.Mandatory.Match;
                        Mandatory.Match.LocalObject = Mandatory;
                    }
                }
            }

            /// <summary>
            /// Only expressions that AbstractObjectKind reports as having translation resources are
            /// visited. A null expression is skipped.
            /// </summary>
            internal override void ApplyToTextResources(VisitTextResource action)
            {
                base.ApplyToTextResources(action);
                if (Variable != null && AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "Variable", Variable))
                    Variable.ApplyToTextResources(action);
                if (Mandatory != null && AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "Mandatory", Mandatory))
                    Mandatory.ApplyToTextResources(action);
            }

            /// <summary>
            /// Order matters here. Layout caches are recomputed before the base refresh runs, and
            /// preview generations are bumped after it. For example, if only MarginLeft changes,
            /// the reason is ChangedProperty and Width is not set, so only EffectiveMarginLeft is
            /// recomputed. MarginLeft is in the final list, so this widget's and its referers'
            /// preview generations then increase.
            /// </summary>
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                // A changed Variable invalidates the cached verification of parsed variable
                // expressions in the other widgets under the same owner.
                if (wasSet(VariablePropertyMetadata))
                    foreach (var expressions in ((Interfaces.IObject)Owner).AsAbstractObject.GetAllChildrenOfType<IWidgetWithVariables>().Where(w => w != this).Select(w => w.GetVariables()))
                        expressions.Where(v => v is ParsedExpression).Apply(v => v.InvalidateSelfVerifyCache());
                if (reason == RefreshReason.ImportedObject ||
                    reason == RefreshReason.MergedObject)
                    InvalidateLayoutCacheProperties();
                // A Width change recomputes both cached values and also invalidates the siblings'
                // layout. A MarginLeft change only recomputes EffectiveMarginLeft.
                if (reason == RefreshReason.ChangedProperty)
                {
                    if (wasSet(WidthPropertyMetadata))
                    {
                        InvalidateLayoutCacheProperties();
                        GridLayout.InvalidateSiblingsLayout();
                    }
                    if (wasSet(MarginLeftPropertyMetadata))
                    {
                        EffectiveMarginLeft = GridLayout.ComputeEffectiveMarginLeft();
                    }
                }
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);
                // Name and Variable are not in this list, so changing only those does not bump the
                // preview generation.
                if (wasSet(MandatoryPropertyMetadata) || wasSet(WidthPropertyMetadata) || wasSet(MarginLeftPropertyMetadata) || wasSet(MarginTopPropertyMetadata) || wasSet(EffectiveWidthPropertyMetadata) || wasSet(EffectiveMarginLeftPropertyMetadata))
                {
                    IncreasePreviewGeneration(ContentObjectChangeType.Self);
                    IncreaseReferersPreviewGeneration();
                }
            }

            /// <summary>
            /// The name may be left empty for this widget.
            /// </summary>
            bool IObjectWithWritableName.NameIsOptional => true;

            ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor => NamePropertyDescriptor;

            /// <summary>
            /// The eight own descriptors are built lazily in this order. In PropertyCollection they
            /// follow the inherited descriptors until CustomizePropertiesOrder moves Name to the
            /// front.
            /// </summary>
            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if (specificProperties == null)
                        specificProperties = new List<IPropertyDescriptor>
                        {
                            NamePropertyDescriptor,
                            VariablePropertyDescriptor,
                            MandatoryPropertyDescriptor,
                            WidthPropertyDescriptor,
                            MarginLeftPropertyDescriptor,
                            MarginTopPropertyDescriptor,
                            EffectiveWidthPropertyDescriptor,
                            EffectiveMarginLeftPropertyDescriptor,
                        };
                    return specificProperties;
                }
            }

            /// <summary>
            /// Runs under a lock on the type object. It builds the six inherited descriptors,
            /// appends the specific ones and applies CustomizePropertiesOrder. The result is cached
            /// in the static field, so whichever instance reads it first builds the list and all
            /// later reads return that same list.
            /// </summary>
            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    lock (typeof(AbstractInput))
                    {
                        if (inheritedProperties == null)
                            inheritedProperties = new List<IPropertyDescriptor>
                            {
                                AbstractTopLevelWidgetWithParentEditRecord.ParentEditRecordPropertyDescriptor,
                                AbstractTopLevelWidgetWithParentEditRecord.StylePropertyDescriptor,
                                AbstractTopLevelWidgetWithParentEditRecord.VisiblePropertyDescriptor,
                                AbstractTopLevelWidgetWithParentEditRecord.EnabledPropertyDescriptor,
                                new ChildrenWrapperPropertyDescriptor(CollectionIndex.OnChange, nameof(OnChange)),
                                new ChildrenWrapperPropertyDescriptor(CollectionIndex.ExtendedProperties, nameof(ExtendedProperties))
                            };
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
            /// On a rename, every AjaxRefresh that refers to this widget through WidgetOrWebBlock
            /// has its verification cache invalidated.
            /// </summary>
            protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata)
            {
                    base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);
                if (metadata == NamePropertyMetadata)
                    BridaNia.RuntimeCommon.CollectionsExtensions.Apply(ReferersOfType<AjaxRefresh>().Where(e => e.WidgetOrWebBlock == this), o => o.InvalidateSelfVerifyCache());
            }

            /// <summary>
            /// After the base checks and the iterated-variable check, a parsed Variable is used to
            /// validate Mandatory. If the Variable is bound to a non-structure attribute and both
            /// lengths are integer literals that differ, a mismatch is reported. For example, a max
            /// length of 50 against an attribute length of 100 gives a message with "50", the
            /// attribute's parent and name, and "100". A null max length or a non-literal attribute
            /// length reports nothing.
            /// </summary>
            internal override void InnerVerify(Action<VerifyMessage> addMessage)
            {
                base.InnerVerify(addMessage);

                this.VerifyInputIteratedWrongVariable(addMessage);

                if (Variable != null)
                    if (Variable is ParsedExpression variableAsExpression)
                    {
                        VerifyUtils.ValidateMandatory(this, this, Mandatory, MandatoryPropertyDescriptor, variableAsExpression, addMessage);
                        if (variableAsExpression.AssociatedObject is AbstractAttribute attribute)
                            if (!(attribute is AbstractStructureAttribute) && GetMaxLength() is int maxLength)
                                if (attribute.Length.AsIntegerLiteral() is int attributeMaxLength && maxLength != attributeMaxLength)
                                {
                                    // The password variant of the message leaves out the widget's
                                    // display name, while the plain input variant includes it.
                                    if (this is InputPassword)
                                        addMessage(new VerifyMessage(this, GetMaxLengthPropertyDescriptor(), VerifyMessageId.InputMaxLengthMismatch_InputPass, maxLength.ToString(), attribute.GetParent().DisplayName, attribute.DisplayName, attributeMaxLength.ToString()));
                                    else
                                        addMessage(new VerifyMessage(this, GetMaxLengthPropertyDescriptor(), VerifyMessageId.InputMaxLengthMismatch_Input, DisplayName, maxLength.ToString(), attribute.GetParent().DisplayName, attribute.DisplayName, attributeMaxLength.ToString()));
                                }
                    }
            }

            /// <summary>
            /// Keeps the base ordering, then places Name first.
            /// </summary>
            protected override void CustomizePropertiesOrder(List<IPropertyDescriptor> properties)
            {
                base.CustomizePropertiesOrder(properties);
                properties.MoveToBeginning(NamePropertyDescriptor);
            }

            /// <summary>
            /// When the Variable changes to a valid expression bound to an entity attribute, the
            /// input is aligned with that attribute. Mandatory is overwritten only if it is a
            /// boolean literal that differs, so a non-literal Mandatory expression is left as it
            /// is. The new value is written with bool.ToString, giving "True" or "False".
            /// </summary>
            public override void OnPropertyChanged(BridaNia.Model.IProperty changedProperty)
            {
                base.OnPropertyChanged(changedProperty);
                if (changedProperty == VariablePropertyDescriptor)
                    if (Variable is ParsedExpression variableAsExpression && variableAsExpression.IsValid)
                        if (variableAsExpression.AssociatedObject is AbstractEntityAttribute entityAttribute)
                        {
                            if (Mandatory.AsBooleanLiteral() is bool mandatory && mandatory != entityAttribute.IsMandatory)
                                SetMandatory(entityAttribute.IsMandatory.ToString());
                            // Max length is replaced only when both values are known and differ.
                            // For example, 50 against an attribute length of 100 becomes 100. A
                            // null max length stays null.
                            var entityAttributeLengthInteger = entityAttribute.Length.AsIntegerLiteral();
                            var maxLength = GetMaxLength();
                            if (maxLength != null && entityAttributeLengthInteger != null && maxLength != entityAttributeLengthInteger)
                            {
                                SetMaxLength(entityAttributeLengthInteger);
                            }
                        }
            }
        }

        public abstract partial class AbstractReferenceCell : AbstractReferenceServerWebWidget, IAbstractCell
        {
            private string _height;
            private BridaNia.Model.Implementation.Enumerations.VerticalAlignment _verticalAlignment;
            private string _style;
            /// <summary>
            /// Per-instance cache for Properties, filled on first read.
            /// </summary>
            private IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
            /// <summary>
            /// A null TextResources yields an empty sequence instead of null.
            /// </summary>
            IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources => TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
            /// <summary>
            /// Converts the interface's Culture to a CultureInfo before delegating.
            /// </summary>
            void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(Culture culture, string id, string value)
            {
                CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, TranslationBehavior behavior)
            {
                CreateOrUpdateTranslationBehavior(id, behavior);
            }

            public abstract AbstractReferenceCellKind AbstractReferenceCellKind { get; }

            /// <summary>
            /// Sealed so that the base kind always equals the cell kind supplied by the subclass.
            /// </summary>
            public sealed override AbstractReferenceServerWebWidgetKind AbstractReferenceServerWebWidgetKind => AbstractReferenceCellKind;

            /// <summary>
            /// The value is first normalized with FixEmptyStringAndRemoveNewLines, so the
            /// comparison uses the normalized form. An equal value does nothing: no lock, no change
            /// record and no update. Otherwise, under the write lock, the change is recorded while
            /// the old value is still in the field, then the field is assigned and
            /// HeightPropertyMetadata is raised.
            /// </summary>
            private void SetHeight(string value, SetReason reason)
            {
                value = value.FixEmptyStringAndRemoveNewLines();

                if (_height != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField<AbstractReferenceCell, string>(this, _heightGetter, _heightSetter, HeightPropertyDescriptor.PropertyCSharpType);
                        _height = value;
                        OnPropertyUpdate(HeightPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Works like SetHeight, except that the enum value is compared as given without
            /// normalization.
            /// </summary>
            private void SetVerticalAlignment(global::BridaNia.Model.Implementation.Enumerations.VerticalAlignment value, SetReason reason)
            {
                if (_verticalAlignment != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField<AbstractReferenceCell, global::BridaNia.Model.Implementation.Enumerations.VerticalAlignment>(this, _verticalAlignmentGetter, _verticalAlignmentSetter, VerticalAlignmentPropertyDescriptor.PropertyCSharpType);
                        _verticalAlignment = value;
                        OnPropertyUpdate(VerticalAlignmentPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Works like SetHeight, with the same normalization and order of steps, for the Style
            /// field.
            /// </summary>
            private void SetStyle(string value, SetReason reason)
            {
                value = value.FixEmptyStringAndRemoveNewLines();

                if (_style != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField<AbstractReferenceCell, string>(this, _styleGetter, _styleSetter, StylePropertyDescriptor.PropertyCSharpType);
                        _style = value;
                        OnPropertyUpdate(StylePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// The public setters route through the private setters with SetReason.PropertyChanged,
            /// so direct assignment also records the change and notifies.
            /// </summary>
            public string Height
            {
                get { return _height; }
                set { SetHeight(value, SetReason.PropertyChanged); }
            }

            public global::BridaNia.Model.Implementation.Enumerations.VerticalAlignment VerticalAlignment
            {
                get { return _verticalAlignment; }
                set { SetVerticalAlignment(value, SetReason.PropertyChanged); }
            }

            public string Style
            {
                get { return _style; }
                set { SetStyle(value, SetReason.PropertyChanged); }
            }

            /// <summary>
            /// The base descriptors come first, followed by Height, VerticalAlignment and Style.
            /// The sequence is turned into an array once per instance, so later reads do not
            /// re-enumerate base.Properties.
            /// </summary>
            public override IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> Properties
            {
                get
                {
                    if (properties == null)
                        properties = base.Properties.Concat(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor[] { HeightPropertyDescriptor, VerticalAlignmentPropertyDescriptor, StylePropertyDescriptor }).ToArray();
                    return properties;
                }
            }

            /// <summary>
            /// This class's three names are matched first. Any other name falls through to the base
            /// lookup.
            /// </summary>
            public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
            {
                if (name == HeightPropertyDescriptor.Name)
                    return HeightPropertyDescriptor;
                if (name == VerticalAlignmentPropertyDescriptor.Name)
                    return VerticalAlignmentPropertyDescriptor;
                if (name == StylePropertyDescriptor.Name)
                    return StylePropertyDescriptor;
                return base.GetPropertyByName(name);
            }

            /// <summary>
            /// After the base validation, Height is checked with ValidateValue and Style with
            /// Validate. VerticalAlignment has no check here.
            /// </summary>
            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);
                HeightPropertyDescriptor.ValidateValue(this, addMessage);
                StylePropertyDescriptor.Validate(this, addMessage);
            }

            /// <summary>
            /// This cell offers no predefined values for basic extended properties.
            /// </summary>
            public IEnumerable<string> GetBasicExtendedPropertiesPredefinedValues() => Enumerable.Empty<string>();

            /// <summary>
            /// Exposes the ExtendedProperties collection to the interface, cast element by element
            /// to AbstractExtendedProperty.
            /// </summary>
            IEnumerable<AbstractExtendedProperty> IObjectWithExtendedProperties.ExtendedProperties => ExtendedProperties.Cast<AbstractExtendedProperty>();

            CollectionMetadata IObjectWithExtendedProperties.ExtendedPropertiesCollectionMetadata => ExtendedPropertiesCollectionMetadata;
        }
    }
}
