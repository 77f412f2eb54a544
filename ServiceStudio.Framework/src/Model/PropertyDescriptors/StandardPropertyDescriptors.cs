/*
 * Property descriptors that adapt model properties of several object kinds (JavaScript text, join
 * conditions, lambda expressions, theme layout blocks, lightweight expressions, literal
 * expressions, long integers) to the generic descriptor machinery. The getter and setter delegates
 * passed to each constructor do the actual reading and writing. The classes then override base
 * hooks to shape behaviour: how a value is set, whether the property is visible, which predefined
 * values a picker offers, how a value is shown as text, how editor input is converted, and how
 * values are validated. Validation never throws; it reports problems by passing VerifyMessage
 * objects to an addMessage callback.
 */
namespace ServiceStudio.Model.PropertyDescriptors {

    using BridaNia.Internal.Db;
    using BridaNia.MetaModel.Enumerations;
    using BridaNia.Model.Implementation;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.Expressions;
    using ServiceStudio.Expressions.ExpressionElements;
    using ServiceStudio.LightweightExpressions;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.PluginAPI.Model;
    using ServiceStudio.Scope;
    using ServiceStudio.Verify;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    /// <summary>
    /// String descriptor for JavaScript objects; it changes how a value is set and hides itself
    /// inside new-runtime eSpaces.
    /// </summary>
    public class JavaScriptPropertyDescriptor : StringPropertyDescriptor<JavaScript> {
		public JavaScriptPropertyDescriptor(PropertyDescriptorInfo info, Func<JavaScript, PropertyMetadata> metadataGetter, Func<JavaScript, string> propertyGetter, Action<JavaScript, string> propertySetter, bool translateByDefault)
			: base(info, metadataGetter, propertyGetter, propertySetter, translateByDefault) {
		}

		/// <summary>
		/// The base setter runs inside the callback given to RebindLiteralTextResourcesIn. Its
		/// result is captured in a local because the callback returns nothing. The method returns
		/// null unless that callback actually runs.
		/// </summary>
		protected override ServiceStudio.Commands.CommandResult SetValue(JavaScript obj, string propValue) {
			ServiceStudio.Commands.CommandResult result = null;
			JavaScript.RebindLiteralTextResourcesIn(
				obj, 
				() => { result = BaseSetValue(obj, propValue); }
			);
			return result;
		}

		private ServiceStudio.Commands.CommandResult BaseSetValue(JavaScript obj, string propValue) {
			return base.SetValue(obj, propValue);
		}
        
        /// <summary>
        /// A hidden base result always wins. The cast requires obj to implement IModelObject. A
        /// parent that is not an ESpace, or no parent at all, leaves the property visible; only a
        /// parent ESpace with IsNewRuntime set hides it.
        /// </summary>
        public override bool IsVisibleInProperties(IObject obj)
        {
            if(!base.IsVisibleInProperties(obj))
                return false;
            ESpace space = ((IModelObject)obj).GetParent() as ESpace;
            return space==null || !space.IsNewRuntime;
        }
    }

	/// <summary>
	/// Picker candidates are collected under the join condition's parent object, and data sources
	/// whose IsAllowedInJoins is false are dropped.
	/// </summary>
	public class JoinConditionDataSourcePropertyDescriptor : ReferedByNamePropertyDescriptor<JoinCondition, DataSource> {
		public JoinConditionDataSourcePropertyDescriptor(PropertyDescriptorInfo info, Func<JoinCondition, PropertyMetadata> metadataGetter, Func<JoinCondition, DataSource> propertyGetter, Action<JoinCondition, DataSource> propertySetter, Func<JoinCondition, PreviousValue> previousValueGetter, Action<JoinCondition, PreviousValue> previousValueSetter)
			: base(info, metadataGetter, propertyGetter, propertySetter, previousValueGetter, previousValueSetter) {
		}

        public override AbstractObject GetPredefinedValuesRoot(JoinCondition obj) {
			return obj.Parent;
		}

		protected override bool ExcludeFromPredefinedValues(JoinCondition obj, DataSource value) {
			return !value.IsAllowedInJoins;
		}
	}

	public sealed partial class LambdaExpressionPropertyDescriptor<ObjectType> : ExpressionPropertyDescriptor<ObjectType>, ILambdaExpressionPropertyDescriptor, IPropertyModelObjectPropertyDescriptor where ObjectType : AbstractObject {
		/// <summary>
		/// Supplies the lambda's parameter type for a given owner; both GetParameterType and the
		/// suggestion list read it.
		/// </summary>
		private readonly Func<ObjectType, AbstractType> parameterTypeGetter;
		/// <summary>
		/// Fixed at construction; ShowEditors returns it unchanged, whatever object is passed.
		/// </summary>
		private bool allowToEditExpression;

		/// <summary>
		/// The base receives null for the type conversion getter, so lambda expressions get no type
		/// conversion from this descriptor.
		/// </summary>
		public LambdaExpressionPropertyDescriptor(
            PropertyDescriptorInfo info,
			Func<ObjectType, PropertyMetadata> metadataGetter,
			Func<ObjectType, AbstractExpression> propertyGetter,
			Action<ObjectType, AbstractExpression> propertySetter,
			CollectionIndex collectionIndex,
			PropertyMetadata propertyMetadata,
			Func<ObjectType, AbstractType> parameterTypeGetter,
			bool allowToEditExpression)
			: base(info, metadataGetter, propertyGetter, propertySetter, null, collectionIndex, propertyMetadata, false) {

			this.parameterTypeGetter = parameterTypeGetter;
			this.allowToEditExpression = allowToEditExpression;
		}

		/// <summary>
		/// Walks record attributes depth first and names each one by its dotted path. Only
		/// attributes whose type is not compound become entries, but every attribute is still
		/// recursed into. Example: a record with attribute Customer, whose record type has Name,
		/// adds "Customer.Name" but not "Customer". A type that is not an AbstractRecord adds
		/// nothing.
		/// </summary>
		private void AddRecordAttributes(List<PropertyDescriptor<ObjectType, AbstractExpression>.PredefinedValue> predefinedValues, AbstractType type, string prefix) {
			AbstractRecord record = type as AbstractRecord;
			if (record != null) {
				foreach (AbstractAttribute attr in record.GetAttributes()) {
					// A null or empty prefix marks the top level, so top-level names carry no
					// leading dot.
					string attrFullName = StringUtils.IsEmpty(prefix) ? attr.NameForScope : (prefix + "." + attr.NameForScope);

					if (!attr.AttributeType.IsCompoundType()) {
						// The dotted path serves both as the display text and as the value object
						// of the entry.
						PredefinedValue pv = new PredefinedValue(attrFullName, attr.Icon, attrFullName, true, false, null);
						predefinedValues.Add(pv);
					}

					AddRecordAttributes(predefinedValues, attr.AttributeType, attrFullName);
				}
			}
		}

		public AbstractType GetParameterType(ObjectType obj) {
			return parameterTypeGetter(obj);
		}

		/// <summary>
		/// Hides the base overload taking AbstractObject. The cast throws if obj is not an
		/// ObjectType.
		/// </summary>
		public new AbstractType GetParameterType(AbstractObject obj) {
			return GetParameterType((ObjectType)obj);
		}

		public override bool ShowEditors(IObject obj) {
			return allowToEditExpression;
		}

		/// <summary>
		/// Always true, so a picker is offered even when the parameter type yields no attributes.
		/// </summary>
		protected override bool HasPredefinedValuesIgnoringProviders(ObjectType obj) {
			return true;
		}

		/// <summary>
		/// Attributes come first, in record order, and NoValue is appended last only when the owner
		/// marks this property optional.
		/// </summary>
		protected override IEnumerable<PredefinedValue> GetPredefinedValuesIgnoringProviders(ObjectType obj, IContext context) {
			List<PredefinedValue> predefinedValues = new List<PredefinedValue>();
			
			AbstractType parameterType = parameterTypeGetter(obj);
			AddRecordAttributes(predefinedValues, parameterType, null);

			if (obj.PropertyIsOptional(this)) {
				predefinedValues.Add(NoValue);
			}

			return predefinedValues;
		}
	}

	/// <summary>
	/// Descriptor for theme properties that point to a layout web block by name. Its overloads
	/// accept delegates typed for ITheme, NewRuntime.AbstractTheme or AbstractTheme.
	/// </summary>
	public class LayoutWebBlockPropertyDescriptor<PropType>
		: ReferedByNamePropertyDescriptor<ITheme, PropType>
		where PropType : class, IWebBlock {

		public LayoutWebBlockPropertyDescriptor(PropertyDescriptorInfo info, Func<ITheme, PropertyMetadata> metadataGetter, Func<ITheme, PropType> propertyGetter, Action<ITheme, PropType> propertySetter, Func<ITheme, PreviousValue> previousValueGetter, Action<ITheme, PreviousValue> previousValueSetter)
			: base(info, metadataGetter, propertyGetter, propertySetter, previousValueGetter, previousValueSetter) {
		}

		/// <summary>
		/// Wraps delegates written for NewRuntime.AbstractTheme so the ITheme-based base can call
		/// them. Each call casts the theme, which fails at call time if the theme is not of that
		/// type.
		/// </summary>
		public LayoutWebBlockPropertyDescriptor(PropertyDescriptorInfo info, Func<NewRuntime.AbstractTheme, PropertyMetadata> metadataGetter, Func<NewRuntime.AbstractTheme, PropType> propertyGetter, Action<NewRuntime.AbstractTheme, PropType> propertySetter, Func<NewRuntime.AbstractTheme, PreviousValue> previousValueGetter, Action<NewRuntime.AbstractTheme, PreviousValue> previousValueSetter)
            : base(
			info,
			i => metadataGetter((NewRuntime.AbstractTheme)i),
			i => propertyGetter((NewRuntime.AbstractTheme)i),
			(i, w) => propertySetter((NewRuntime.AbstractTheme)i, w),
			i => previousValueGetter((NewRuntime.AbstractTheme)i),
			(i, pv) => previousValueSetter((NewRuntime.AbstractTheme)i, pv)
		) {
		}

		/// <summary>
		/// Same adaptation for delegates written against AbstractTheme.
		/// </summary>
		public LayoutWebBlockPropertyDescriptor(PropertyDescriptorInfo info, Func<AbstractTheme, PropertyMetadata> metadataGetter, Func<AbstractTheme, PropType> propertyGetter, Action<AbstractTheme, PropType> propertySetter, Func<AbstractTheme, PreviousValue> previousValueGetter, Action<AbstractTheme, PreviousValue> previousValueSetter)
            : base(
            info,
            i => metadataGetter((AbstractTheme)i),
            i => propertyGetter((AbstractTheme)i),
            (i, w) => propertySetter((AbstractTheme)i, w),
            i => previousValueGetter((AbstractTheme)i),
            (i, pv) => previousValueSetter((AbstractTheme)i, pv)
            ) {
        }

		/// <summary>
		/// Which blocks are excluded depends on which static descriptor instance this is, compared
		/// by reference. The normal page layout needs both Title and MainContent placeholders. The
		/// info balloon, popup editor and email layouts need only MainContent. Any other instance
		/// excludes nothing.
		/// </summary>
		protected override bool ExcludeFromPredefinedValues(ITheme obj, PropType value) {
			// The cast to object forces a reference comparison rather than any overloaded
			// equality.
			if ((object)this == AbstractTheme.NormalPageLayoutPropertyDescriptor) {
				return !value.HasPlaceholdersNamed("Title", "MainContent");
			}
			else if (
				(this as IReferedByNamePropertyDescriptor).IsOneOfReferentially(
					AbstractTheme.InfoBalloonPageLayoutPropertyDescriptor,
					AbstractTheme.PopupEditorPageLayoutPropertyDescriptor,
					AbstractTheme.EmailLayoutPropertyDescriptor
				)
			) {
				return !value.HasPlaceholdersNamed("MainContent");
			}
			else {
				return false;
			}
		}

		protected override string InnerGetStringRepresentation(ITheme obj, PropType propValue, IContext context, bool forPredefinedValue, bool withExtraInfo) {
			// An unset value is shown as the value it inherits from base themes, not as blank
			// text.
			if (propValue == NoValue.Object) {
				return GetEmptyValue(obj);
			}
			else {
				return base.InnerGetStringRepresentation(obj, propValue, context, forPredefinedValue, withExtraInfo);
			}
		}

		/// <summary>
		/// Follows the base-theme chain for an inherited value. Example: theme A is unset, and its
		/// base B has layout L1, giving "L1 (from B)". If B is also unset, the search recurses into
		/// B's base. A theme with a loop, or with no base, yields "(None)".
		/// </summary>
		private string GetEmptyValue(ITheme obj) {
			if (!obj.HasLoop && obj.BaseTheme != null) {
				// Reads this same property on the base theme through the descriptor itself.
				AbstractObject ap = AsPropertyDescriptor.GetValue(obj.BaseTheme) as AbstractObject;
				if (ap != null) {
					return ap.Name + " (from " + obj.BaseTheme.Name + ")";
				}
				else {
					return GetEmptyValue(obj.BaseTheme);
				}
			}
			else {
				return "(None)";
			}
		}

		protected override IEnumerable<PredefinedValue> GetPredefinedValuesIgnoringProviders(ITheme obj, IContext context) {
			// The base list's NoValue entry is removed so it can be replaced by one whose label
			// shows the inherited value.
			IEnumerable<PredefinedValue> ret = from p in base.GetPredefinedValuesIgnoringProviders(obj, context) where p != NoValue select p;
            if (obj.AsAbstractObject.PropertyIsOptional(this)) {
                // Don't cache this value, because it depends on the context
                var noValue = new PredefinedValue(GetEmptyValue(obj), Icon.Empty, null, true, false, null);
                ret = ret.Concat(noValue);
			}
			return ret;
		}
	}

	public partial class LightweightExpressionPropertyDescriptor<ObjectType>
        : PropertyDescriptor<ObjectType, AbstractLightweightExpression>, ILightweightExpressionPropertyDescriptor, IPropertyModelObjectPropertyDescriptor
        where ObjectType : IObjectWithLightweightExpressions {
		/// <summary>
		/// PropertyType.None means "defer to the base", so PropertyTypeForSyntax returns this value
		/// only when it is set.
		/// </summary>
		private PropertyType propertyTypeForSyntax;
		private PropertyMetadata propertyMetadata;
		private CollectionIndex collectionIndex;
		public LightweightExpressionPropertyDescriptor(PropertyDescriptorInfo info, Func<ObjectType, PropertyMetadata> metadataGetter, Func<ObjectType, AbstractLightweightExpression> propertyGetter, Action<ObjectType, AbstractLightweightExpression> propertySetter, Func<ObjectType, TypeConversion> typeConversionGetter, CollectionIndex collectionIndex, PropertyMetadata propertyMetadata, PropertyType PropertyTypeForSyntax = PropertyType.None)
			: base(info, metadataGetter, propertyGetter, propertySetter) {
            // Checks that the descriptor's name equals the collection slot it serves, keeping the
            // two tied to each other.
            info.Name.MustBeEqualTo(collectionIndex.ToString());
			this.collectionIndex = collectionIndex;
			this.propertyMetadata = propertyMetadata;
            this.propertyTypeForSyntax = PropertyTypeForSyntax;
		}

		public CollectionIndex CollectionIndex {
			get {
				return collectionIndex;
			}
		}

		public PropertyMetadata PropertyMetadata {
			get {
				return propertyMetadata;
			}
		}

		/// <summary>
		/// Accepts any input, because SetValue can handle null, parsed expressions and any other
		/// object through ToString.
		/// </summary>
		protected override bool CanConvertToModel(ObjectType obj, object propValue) {
			return true;
		}

        public override PropertyType PropertyTypeForSyntax {
            get {
                if (propertyTypeForSyntax != PropertyType.None)
                    return propertyTypeForSyntax;
                return base.PropertyTypeForSyntax;
            }
        }

		protected override ILCSAtomSequence GetLCSAtomSequence(ObjectType obj, string value) {
			IList<LightweightElement> elements;
			// Empty text gives an empty element sequence without calling the parser.
			if (StringUtils.IsEmpty(value)) {
				elements = EmptyArray<LightweightElement>.Instance;
			}
			else {
				elements = AbstractLightweightExpressionParser.ParseElements(obj, this, value);
			}
			return new LightweightExpressionLCSAtomSequence(elements);
		}

		/// <summary>
		/// Null clears the expression to empty text. A parsed LightweightExpression is stored with
		/// referred objects mapped to themselves. Anything else is stored as its ToString text. The
		/// result is always null.
		/// </summary>
		protected override ServiceStudio.Commands.CommandResult SetValue(ObjectType obj, object value) {
			if (value == null) {
                AbstractLightweightExpression.SetLightweightExpression(obj, this, string.Empty);
			}
			else if (value is LightweightExpression) {
                AbstractLightweightExpression.SetLightweightExpression(obj, this, (LightweightExpression)value, referedObj => referedObj);
			}
			else {
				AbstractLightweightExpression.SetLightweightExpression(obj, this, value.ToString());
			}
			return null;
		}

		/// <summary>
		/// Null stays null, an expression shows its own text, and any other value shows its
		/// ToString.
		/// </summary>
		protected override string GetStringRepresentation(IObject obj, object propValue, IContext context, bool forPredefinedValue, bool withExtraInfo) {
			if (propValue == null) {
				return null;
			}
            if(propValue is LightweightExpression) {
                return ((LightweightExpression)propValue).GetText();
			}
			return propValue.ToString();
		}

		/// <summary>
		/// Only a stored LightweightExpression is validated; any other value adds no messages.
		/// </summary>
		public void Validate(ObjectType owner, Action<VerifyMessage> addMessage) {
            LightweightExpression expr = GetValue(owner) as LightweightExpression;
            if(expr != null) {
                expr.Validate(addMessage);
            }
		}

		public override bool HasInlineEditing {
			get {
				return false;
			}
		}

        /// <summary>
        /// Lets interface-typed callers get the descriptor as a plain PropertyDescriptor.
        /// </summary>
        public PropertyDescriptor AsPropertyDescriptor {
            get {
                return this;
            }
        }
    }

	/// <summary>
	/// Base class for expressions that must be constants. It rejects non-constant roots, offers
	/// only constant suggestions, and applies optional length and integer-range limits supplied by
	/// subclasses.
	/// </summary>
	public abstract class LiteralExpressionPropertyDescriptor<ObjectType> : ExpressionPropertyDescriptor<ObjectType> where ObjectType : IObject {
		public LiteralExpressionPropertyDescriptor(PropertyDescriptorInfo info, Func<ObjectType, PropertyMetadata> metadataGetter, Func<ObjectType, AbstractExpression> propertyGetter, Action<ObjectType, AbstractExpression> propertySetter, Func<ObjectType, TypeConversion> typeConversionGetter, CollectionIndex collectionIndex, PropertyMetadata propertyMetadata)
			: base(info, metadataGetter, propertyGetter, propertySetter, typeConversionGetter, collectionIndex, propertyMetadata, false) {
		}

		/// <summary>
		/// Only quoted text is measured, with the two quotes left out of the count. Example: "abcd"
		/// in quotes has length 6, 6 − 2 = 4, and 4 &gt; 3 reports the limit. It returns true even
		/// after reporting, so Validate still runs the min and max checks.
		/// </summary>
		private bool ValidateMaxLength(ObjectType obj, int requiredMaxLength, string literalValue, Action<VerifyMessage> addMessage) {
            if(literalValue.StartsWith("\"") && literalValue.EndsWith("\"")) {
                if(literalValue.Length - 2 > requiredMaxLength) { // The two counts the ""
                    AddInvalidMaxLengthMsg(obj, requiredMaxLength, addMessage);
                    // Continue checking other things
                }
            }
			
			return true;
		}

		/// <summary>
		/// Text that is not an integer (for example a quoted string) passes. Example: "5" with a
		/// minimum of 10 reports a message and returns false. A value equal to the limit passes.
		/// </summary>
		private bool ValidateMinValue(ObjectType obj, int requiredMinValue, string literalValue, Action<VerifyMessage> addMessage) {
			int value;
			if (int.TryParse(literalValue, NumberStyles.Integer, BridaNia.RuntimeCommon.Constants.IntegerFormatProvider, out value)
                && value < requiredMinValue) {
                AddInvalidMinValueMsg(obj, requiredMinValue, addMessage);
                return false;
			}
			else {
				return true;
			}
		}

		/// <summary>
		/// Mirrors ValidateMinValue: "12" with a maximum of 10 fails, while non-integer text
		/// passes.
		/// </summary>
		private bool ValidateMaxValue(ObjectType obj, int requiredMaxValue, string literalValue, Action<VerifyMessage> addMessage) {
			int value;
			if (int.TryParse(literalValue, NumberStyles.Integer, BridaNia.RuntimeCommon.Constants.IntegerFormatProvider, out value)
                && value > requiredMaxValue) {
                AddInvalidMaxValueMsg(obj, requiredMaxValue, addMessage);
                return false;
			}
			else {
				return true;
			}
		}

		/// <summary>
		/// Returns null when any type is allowed. In that case Validate still fails an invalid
		/// constant but adds no message.
		/// </summary>
		protected virtual VerifyMessage GetInvalidLiteralMsg(ObjectType obj) {
			RequiredTypes requiredRootExprType = obj.AsAbstractObject.GetRequiredExpressionTypes(this);
			if (!requiredRootExprType.AllowsAnyType) {
				return new VerifyMessage(obj, this, VerifyMessageId.InvalidPropertyValue_DefaultValue, GetDisplayName(obj), requiredRootExprType.GetDisplayName());
			}
			else {
				return null;
			}
		}

		/// <summary>
		/// These hooks are empty by default, so unless a subclass overrides them, range failures
		/// stop validation silently and length overruns pass silently.
		/// </summary>
		protected virtual void AddInvalidMaxLengthMsg(ObjectType obj, int requiredMaxLength, Action<VerifyMessage> addMessage) { }
		protected virtual void AddInvalidMinValueMsg(ObjectType obj, int requiredMinValue, Action<VerifyMessage> addMessage) { }
		protected virtual void AddInvalidMaxValueMsg(ObjectType obj, int requiredMaxValue, Action<VerifyMessage> addMessage) { }

		public sealed override bool IsVariableExpression {
			get {
				return false;
			}
		}

		protected override bool ShowSuggestions(ObjectType obj) {
			return false;
		}

		/// <summary>
		/// Suggestions are limited to the required types. Scope entries are kept only when they are
		/// constants; entries of other kinds are always kept.
		/// </summary>
		protected sealed override IEnumerable<PredefinedValue> GetPredefinedValuesIgnoringProviders(ObjectType obj, IContext context) {
			return GetExpressionSuggestions(obj.AsAbstractObject, obj.AsAbstractObject.GetRequiredExpressionTypes(this)).Where((val) => {
				var entry = val.Object as ScopeEntry;
				return entry == null || entry.IsConstant;
			});
		}

		/// <summary>
		/// Limits default to the base's defaults; a null limit skips that check.
		/// </summary>
		protected virtual int? GetRequiredMaxLength(ObjectType obj) {
			return base.RequiredDefaultMaxLength;
		}

		protected virtual int? GetRequiredMinValue(ObjectType obj) {
			return base.RequiredDefaultMinValue;
		}

		protected virtual int? GetRequiredMaxValue(ObjectType obj) {
			return base.RequiredDefaultMaxValue;
		}

		/// <summary>
		/// Checks run in this order: base validation, then the constant check, then max length, min
		/// value and max value. The first check that returns false stops the rest. Example: the
		/// literal 0 with a minimum of 1 fails at the min check, and the max check never runs.
		/// </summary>
		protected override bool Validate(ObjectType obj, ExpressionTypeReference expressionType, ExpressionElement rootExpressionElement, Action<VerifyMessage> addMessage) {
			if (!base.Validate(obj, expressionType, rootExpressionElement, addMessage)) {
				return false;
			}

            if(!rootExpressionElement.IsValidConstant(obj.AsAbstractObject.Scope)) {
				VerifyMessage invalidLiteralMsg = GetInvalidLiteralMsg(obj);
				if (invalidLiteralMsg != null) {
					addMessage(invalidLiteralMsg);
				}
				return false;
			}
            // All limit checks use the element's text form, quotes included.
            string literalValue = AbstractExpression.GetExpressionElementText(obj.AsAbstractObject.Scope, rootExpressionElement);

			int? requiredMaxLength = GetRequiredMaxLength(obj);
			if (requiredMaxLength.HasValue) {
				if (!ValidateMaxLength(obj, requiredMaxLength.Value, literalValue, addMessage)) {
					return false;
				}
			}

			int? requiredMinValue = GetRequiredMinValue(obj);
			if (requiredMinValue.HasValue) {
				if (!ValidateMinValue(obj, requiredMinValue.Value, literalValue, addMessage)) {
					return false;
				}
			}

			int? requiredMaxValue = GetRequiredMaxValue(obj);
			if (requiredMaxValue.HasValue) {
				if (!ValidateMaxValue(obj, requiredMaxValue.Value, literalValue, addMessage)) {
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// A type mismatch is reported with the same message as an invalid literal.
		/// </summary>
		protected override VerifyMessage GetInvalidTypeMessage(ObjectType obj, RequiredTypes requiredTypes, ExpressionTypeReference sourceType) {
			return GetInvalidLiteralMsg(obj);
		}


		public override bool IsLiteralExpression {
			get {
				return true;
			}
		}
	}

	/// <summary>
	/// Descriptor for 64-bit integer properties. It accepts editor input given as a long or as
	/// integer text.
	/// </summary>
	public class LongIntegerPropertyDescriptor<ObjectType> : PropertyDescriptor<ObjectType, long> where ObjectType : AbstractObject {
		public LongIntegerPropertyDescriptor(PropertyDescriptorInfo info, Func<ObjectType, PropertyMetadata> metadataGetter, Func<ObjectType, long> propertyGetter, Action<ObjectType, long> propertySetter)
			: base(info, metadataGetter, propertyGetter, propertySetter) {
		}

		/// <summary>
		/// A boxed long, or text that parses as an integer with the runtime's integer format
		/// provider, is accepted. Example: "42" passes, "4.2" fails, and a boxed int fails because
		/// it is not a long. Null and other types fail as well.
		/// </summary>
		protected override bool CanConvertToModel(ObjectType obj, object propValue) {
			if (propValue is long) {
				return true;
			}
			else {
				string strPropValue = propValue as string;
				if (strPropValue != null) {
                    long l;
                    return long.TryParse(strPropValue, NumberStyles.Integer, BridaNia.RuntimeCommon.Constants.IntegerFormatProvider, out l);
				}
				else {
					return false;
				}
			}
		}

		/// <summary>
		/// Expects CanConvertToModel to have passed first. long.Parse with only a format provider
		/// uses integer number style, matching the TryParse check.
		/// </summary>
		protected override long ConvertToModel(ObjectType obj, object propValue) {
			if (propValue is long) {
				return base.ConvertToModel(obj, propValue);
			}
			else {
                return long.Parse((string)propValue, BridaNia.RuntimeCommon.Constants.IntegerFormatProvider);
			}
		}

        /// <summary>
        /// Only a value strictly below the minimum reports; a value equal to minValue passes.
        /// </summary>
        public void ValidateMinValue(ObjectType obj, long minValue, Action<VerifyMessage> addMessage) {
			if (GetValue(obj) < minValue) {
                addMessage(new VerifyMessage(obj, this, VerifyMessageId.InvalidPropertyValue_PropBigger, GetDisplayName(obj), minValue.ToString()));
			}
		}

        /// <summary>
        /// Only a value strictly above the maximum reports; a value equal to maxValue passes.
        /// </summary>
        public void ValidateMaxValue(ObjectType obj, long maxValue, Action<VerifyMessage> addMessage) {
			if (GetValue(obj) > maxValue) {
                addMessage(new VerifyMessage(obj, this, VerifyMessageId.InvalidPropertyValue_PropSmaller, GetDisplayName(obj), maxValue.ToString()));
			}
		}
	}
}
