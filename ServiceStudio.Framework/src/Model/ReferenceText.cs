/*
 * A text widget's model object: it stores a string value and a style expression. Each setter
 * normalizes or compares, records an undo step under the write lock and raises an update event.
 * The translation and mobile signature interfaces read that same state through thin adapters.
 * Property lookups combine the base descriptors with the Value and Style descriptors.
 * Child-collection queries name only the extended properties collection.
 */
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Verify;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Undo;
using ServiceStudio.UIProviders;
using ServiceStudio.Serialization;
using System.Diagnostics;


namespace ServiceStudio.Model
{
	public static partial class NRWebWidgets
	{
		public sealed partial class ReferenceText : AbstractReferenceTopLevelWidget, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.UI.Mobile.Widgets.ITextWidgetSignature, IText, IObjectWithExtendedProperties
		{
            /// <summary>
            /// Holds the normalized text. Value and both Text interface views read this field
            /// directly.
            /// </summary>
            private string _value;
            /// <summary>
            /// Null until Properties is first read, after which it holds the cached descriptor
            /// array.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            #region Interface Translation.IWidgetSignature implementation

            /// <summary>
            /// Null text resources are exposed as an empty sequence.
            /// </summary>
            IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources { get { return this.TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>(); } }
            /// <summary>
            /// The model culture is converted to a CultureInfo before being passed on, so callers
            /// of the signature interface never handle CultureInfo themselves.
            /// </summary>
            void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(Culture culture, string id, string value) { CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value); }
            void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, TranslationBehavior behavior) { CreateOrUpdateTranslationBehavior(id, behavior); }

            #endregion


            #region Interface Translation.Mobile.IWidgetSignature implementation
            /// <summary>
            /// The mobile signature reuses the web fields: the Style expression stands in as the
            /// style classes and Value as the text.
            /// </summary>
            BridaNia.Model.IExpression BridaNia.Model.UI.Mobile.Widgets.ITextWidgetSignature.StyleClasses => Style;
            string BridaNia.Model.UI.Mobile.Widgets.ITextWidgetSignature.Text => Value;
            /// <summary>
            /// OfType drops any extended property that does not implement the signature interface,
            /// so those are silently missing from this view.
            /// </summary>
            IEnumerable<BridaNia.Model.IExtendedPropertySignature> BridaNia.Model.UI.Mobile.Widgets.ITextWidgetSignature.ExtendedProperties => this.ExtendedProperties.OfType<BridaNia.Model.IExtendedPropertySignature>();

            #endregion



            /// <summary>
            /// Every instance reports the same Kind singleton, so kind comparisons elsewhere can
            /// use reference equality.
            /// </summary>
            public sealed override AbstractReferenceTopLevelWidgetKind AbstractReferenceTopLevelWidgetKind => AbstractReferenceTopLevelWidgetKind<ReferenceText.Kind>.Instance;

            /// <summary>
            /// The reason argument is not read here. Property edits, undo and any other caller all
            /// follow the same path.
            /// </summary>
            private void SetValue(string value, SetReason reason)
            {
                // The value is normalized before the comparison. Inputs that differ only in
                // empty-string form or newline style therefore create no undo entry or update
                // event.
                value = StringUtils.FixEmptyStringAndNormalizeNewLines(value);
                if (_value != value)
                {
                    // The write lock is released in finally, even if undo recording or an update
                    // handler throws.
                    EnterWriteLock();
                    try
                    {
                        // The undo entry is recorded before the field changes, so it captures the
                        // old value.
                        Undo.Operations.CreateChangeField(this, _valueGetter, _valueSetter, ValuePropertyDescriptor.PropertyCSharpType);
                        _value = value;
                        OnPropertyUpdate(ValuePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            /// <summary>
            /// As in SetValue, the reason argument is not used.
            /// </summary>
            private void SetStyle(AbstractExpression value, SetReason reason)
            {
                // Reference equality is used. A different expression instance with the same
                // content still counts as a change and is recorded for undo.
                if (!object.ReferenceEquals(_style, value))
                {
                    EnterWriteLock();
                    try
                    {
                        Undo.Operations.CreateChangeField(this, _styleGetter, _styleSetter, StylePropertyDescriptor.PropertyCSharpType);
                        _style = value;
                        // The undo entry is always recorded, but SkipPropertyUpdate can suppress
                        // the update notification for this value.
                        if (!SkipPropertyUpdate(value))
                        {
                            OnPropertyUpdate(StylePropertyMetadata);
                        }
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Writes through this interface go through Value, so they get the same normalization,
            /// undo entry and update event as direct edits.
            /// </summary>
            string ServiceStudio.Model.Interfaces.ITextWidget.Text { get { return Value; } set { Value = value; } }

            public string Value
            {
                get
                {
                    return _value;
                }

                set
                {
                    // Property assignments are always tagged PropertyChanged. Other reasons can
                    // only reach SetValue through a direct call.
                    SetValue(value, SetReason.PropertyChanged);
                }
            }

            [DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                // Double dispatch: the visitor's overload for ReferenceText is chosen here, not by
                // the caller.
                visitor.Visit(this);
            }


            [DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }
            [DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }

            public override IEnumerable<PropertyDescriptor> Properties
            {
                get
                {
                    // The descriptor array is built on first access and cached, so base properties
                    // added later are not picked up.
                    if (properties == null)
                    {
                        properties = base.Properties.Concat(new PropertyDescriptor[] { ValuePropertyDescriptor, StylePropertyDescriptor }).ToArray();
                    }
                    return properties;
                }
            }

            /// <summary>
            /// The two local names are checked before the base, so a base property with the same
            /// name would be hidden by these.
            /// </summary>
            public override PropertyDescriptor GetPropertyByName(string name)
            {
                if (name == ValuePropertyDescriptor.Name)
                {
                    return ValuePropertyDescriptor;
                }
                else if (name == StylePropertyDescriptor.Name)
                {
                    return StylePropertyDescriptor;
                }
                return base.GetPropertyByName(name);
            }

            /// <summary>
            /// Among this type's own properties, only Style gets validated. Value adds no verify
            /// messages, even when it is empty.
            /// </summary>
            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);
                StylePropertyDescriptor.Validate(this, addMessage);
            }


            /// <summary>
            /// No predefined values are offered, so callers get an empty sequence, never null.
            /// </summary>
            public IEnumerable<string> GetBasicExtendedPropertiesPredefinedValues()
            {
                return Enumerable.Empty<string>();
            }

            IEnumerable<AbstractExtendedProperty> IObjectWithExtendedProperties.ExtendedProperties
            {
                // Cast requires every element to be an AbstractExtendedProperty. One that is not
                // throws when the sequence is enumerated, not when the property is read.
                get { return this.ExtendedProperties.Cast<AbstractExtendedProperty>(); }
            }

            CollectionMetadata IObjectWithExtendedProperties.ExtendedPropertiesCollectionMetadata
            {
                get
                {
                    return ExtendedPropertiesCollectionMetadata;
                }
            }

            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // Only the extended properties collection can hold intermediate or
                // reference-element children. Any other requested type goes to the selector type
                // check.
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IReferenceElement))
                {
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                // This is an iterator, so the selector check runs only when the caller starts
                // enumerating. The sequence then ends empty, and any exception from the check
                // appears at that point.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
		}
	}
}
