/*
 * Defines the shared model behaviour of a typed attribute: a named member of a record-like parent
 * that has a data type, Length, Decimals, Is Mandatory, Description and Default Value. Length,
 * Decimals and Default Value are held as child expressions, each in its own collection slot, so
 * they load, save, merge, validate and take part in undo through the expression machinery.
 * Description and Is Mandatory are plain fields. Every setter records an undo change under the
 * write lock and then raises a property update. Type changes drive cleanup: properties the current
 * type cannot use are cleared or forced to fixed values, the default value is dropped when the
 * type cannot have one, and dependent referers are refreshed.
 */
namespace ServiceStudio.Model
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using ServiceStudio;
	using System.Runtime.CompilerServices;
	using ServiceStudio.Serialization;
	using ServiceStudio.Undo;
	using static ServiceStudio.Undo.Operations;
	using ServiceStudio.Import;
	using ServiceStudio.Expressions;
	using ServiceStudio.Merge;
	using ServiceStudio.Model.PropertyDescriptors;
	using ServiceStudio.Model.Interfaces;
	using BridaNia.RuntimeCommon;
	using ServiceStudio.Verify;
	using ServiceStudio.Scope;
	using static Links;
	using static Nodes;
	using static TestNodes;

	using BridaNia.ObjectKeys;
	public abstract partial class AbstractAttribute : AbstractObject, ServiceStudio.Model.Interfaces.IReferedInScope, ServiceStudio.Model.Interfaces.IAttribute , BridaNia.Model.Types.IAttributeSignature, IRecordField, ITreeElementWithTypeHierarchy, IObjectWithTypeProperty, IObjectWithDefaultValue, IObjectWithDescription
	{
        /// <summary>
        /// Metadata used by GetDescriptionPropertyMetadata unless a subclass returns another one;
        /// every Description load, save, merge and serialize step goes through that method rather
        /// than this field.
        /// </summary>
        public static readonly PropertyMetadata DescriptionPropertyMetadataDefault;
        /// <summary>
        /// Subclasses supply the type property's descriptor and metadata, so RefreshState and the
        /// IObjectWithTypeProperty members work with whatever type storage the subclass has.
        /// </summary>
        protected abstract global::ServiceStudio.Model.PropertyDescriptors.ITypePropertyDescriptor AttributeTypePropertyDescriptor { get; }
        protected abstract global::ServiceStudio.Model.PropertyMetadata AttributeTypePropertyMetadata { get; }
        public abstract global::ServiceStudio.Model.AbstractType AttributeType { get; set; }
        /// <summary>
        /// Holds the name of the type that was last referenced; GetMandatoryMessagesForReferer
        /// reports it when AttributeType has become null.
        /// </summary>
        public abstract global::ServiceStudio.Model.PreviousValue AttributePreviousType { get; }
		public static readonly PropertyMetadata LengthPropertyMetadata;
		public static readonly PropertyMetadata DecimalsPropertyMetadata;
		public static readonly PropertyMetadata IsMandatoryPropertyMetadata;
		public static readonly PropertyMetadata DefaultValuePropertyMetadata;
		public static readonly DescriptionPropertyDescriptor<AbstractAttribute> DescriptionPropertyDescriptor;
		public static readonly AttributeLengthPropertyDescriptor LengthPropertyDescriptor;
		public static readonly AttributeDecimalsPropertyDescriptor DecimalsPropertyDescriptor;
		public static readonly BooleanPropertyDescriptor<AbstractAttribute> IsMandatoryPropertyDescriptor;
		public static readonly DefaultValuePropertyDescriptor<AbstractAttribute> DefaultValuePropertyDescriptor;
		/// <summary>
		/// Per-instance cache of the Properties getter, filled on first read and then returned
		/// unchanged.
		/// </summary>
		private IEnumerable<PropertyDescriptor> properties;
		/// <summary>
		/// Static caches behind SpecificPropertyCollection and PropertyCollection, built once and
		/// then shared by every instance of this class and of any subclass that does not override
		/// those properties.
		/// </summary>
		private static List<IPropertyDescriptor> specificProperties;
		private static List<IPropertyDescriptor> inheritedProperties;
		private static List<IPropertyDescriptor> propertyCollection;
		#region IAttributeSignature

		/// <summary>
		/// Length is stored as an expression, so the signature exposes it only as an integer
		/// literal; an expression that yields no integer value comes out as null.
		/// </summary>
		System.Nullable<int> BridaNia.Model.Types.IAttributeSignature.Length
		{
			get
			{
				return Length.AsIntegerLiteral();
			}
		}

		System.Nullable<int> BridaNia.Model.Types.IAttributeSignature.Decimals
		{
			get
			{
				return Decimals.AsIntegerLiteral();
			}
		}

		BridaNia.Model.IExpression BridaNia.Model.Types.IAttributeSignature.DefaultValue
		{
			get
			{
				return this.DefaultValue;
			}
		}

		string BridaNia.Model.Types.IAttributeSignature.Description
		{
			get
			{
				return this.Description;
			}
		}

		bool BridaNia.Model.Types.IAttributeSignature.IsMandatory
		{
			get
			{
				return this.IsMandatory;
			}
		}

		/// <summary>
		/// The signature's data type is the attribute's own type, which is null while the type is
		/// unset.
		/// </summary>
		BridaNia.Model.Types.ITypeSignature BridaNia.Model.Types.IAttributeSignature.DataType
		{
			get
			{
				return this.AttributeType;
			}
		}
		#endregion


		/// <summary>
		/// Referers may keep top-level scope caches built from this attribute, so each referer is
		/// told to drop its cache.
		/// </summary>
		public virtual void InvalidateTopLevelScopeEntriesCachesOfPossibleReferers()
		{
			Referers.Apply(r => r.InvalidateTopLevelScopeEntriesCaches());
		}

		/// <summary>
		/// Yields at most one message, and only when the type is unset; the message names the
		/// referer, the property being checked and the type name that was last used, so the user
		/// sees what the reference used to point at.
		/// </summary>
		internal IEnumerable<VerifyMessage> GetMandatoryMessagesForReferer(IReferer referer, PropertyDescriptor property)
		{
			if (this.AttributeType == null)
			{
				yield return new VerifyMessage((IObject)referer, property, VerifyMessageId.RequiredPropertyValue_PropertyIn_WithPrevious, property.GetDisplayName(referer), ((IObject)referer).DisplayNameWithKind(), this.AttributePreviousType.PreviousNameUsedInReference);
			}
		}

		#region ITypeProvider implementation

		ServiceStudio.Model.AbstractType IObjectWithDefaultValue.Type
		{ get { return this.AttributeType; } }

		/// <summary>
		/// The interface setter writes straight through to the abstract AttributeType, so the
		/// subclass setter decides how the change is stored.
		/// </summary>
		AbstractType IObjectWithTypeProperty.Type
		{
			get { return AttributeType; }
			set { AttributeType = value; }
		}

		PropertyMetadata IObjectWithTypeProperty.TypePropertyMetadata
		{
			get { return this.AttributeTypePropertyMetadata;}
		}

		ITypePropertyDescriptor IObjectWithTypeProperty.TypePropertyDescriptor
		{
			get { return this.AttributeTypePropertyDescriptor;}
		}

		#endregion ITypeProvider implementation

		#region ITypeIdentifiable implementation

		/// <summary>
		/// Scope entries read their type from this property, so subclasses can override it to show
		/// the attribute with a type other than AttributeType.
		/// </summary>
		public virtual AbstractType TypeForScope
		{
			get { return AttributeType; }
		}

		#endregion ITypeIdentifiable implementation

		/// <summary>
		/// Returns the bare Name when the referer sits at or inside this attribute's parent, or is
		/// one of the listed kinds; otherwise it prefixes the parent's reference name. For an
		/// attribute Name in a record Customer, a referer inside Customer gets "Name", while a
		/// referer elsewhere or a null referer gets "Customer.Name", and the prefix comes from a
		/// recursive call on the parent.
		/// </summary>
		public override string GetNameUsedInReference(AbstractObject referer)
		{
			if (referer != null)
			{
				if (referer == this.GetParent() || referer.IsChildOf(this.GetParent()) ||
					referer is WebWidgets.ComboBox || referer is QueryOrderByAttribute ||
					referer is AttributeReference || referer is ServiceStudio.Model.Links.Relationship
					|| referer is RecordLiteralField)
				{
					return Name;
				}
			}
			return string.Concat(this.GetParent().GetNameUsedInReference(referer), ".", Name);
		}

		/// <summary>
		/// Same rule as GetNameUsedInReference, but AttributeReference and RecordLiteralField
		/// referers are not in the short-name list here, so for those the display name stays
		/// qualified with the parent, e.g. "Customer.Name".
		/// </summary>
		public override string GetDisplayNameUsedInReference(AbstractObject referer)
		{
			if (referer != null)
			{
				if (referer == this.GetParent() || referer.IsChildOf(this.GetParent()) ||
					referer is WebWidgets.ComboBox || referer is QueryOrderByAttribute ||
					referer is ServiceStudio.Model.Links.Relationship)
				{
					return Name;
				}
			}
			return string.Concat(this.GetParent().GetDisplayNameUsedInReference(referer), ".", Name);
		}

		public override void OnAfterInit()
		{
			base.OnAfterInit();
			// Passes ImportedObject, which OnTypeChanged below does not act on, so cleanup here
			// happens only through subclass overrides of OnTypeChanged.
			this.OnTypeChanged(RefreshReason.ImportedObject);
		}

		/// <summary>
		/// Clears or forces Length and Decimals to values the current type can use. Decimals is
		/// cleared for every type but Decimal. Length becomes "250" for an Email entity attribute
		/// and "20" for a PhoneNumber entity attribute, stays as it is for Text and Decimal, and is
		/// cleared otherwise; an Email attribute that is not an entity attribute therefore loses
		/// its Length. A null type counts as Undefined, so both values are cleared.
		/// </summary>
		internal virtual void RemoveInvalidProperties()
		{
			var baseType = AttributeType == null ? TypeKind.Undefined : AttributeType.UnderlyingType;
			if (baseType != TypeKind.Decimal) SetDecimals(string.Empty);
			if (baseType == TypeKind.Email && this is AbstractEntityAttribute) SetLength("250");
			else if (baseType == TypeKind.PhoneNumber && this is AbstractEntityAttribute) SetLength("20");
			else if (baseType != TypeKind.Decimal && baseType != TypeKind.Text) SetLength(string.Empty);
		}

		/// <summary>
		/// Without a type there is nothing to check against, so cleanup is skipped rather than
		/// clearing everything as if the type were Undefined.
		/// </summary>
		protected virtual void OnTypeChanged(RefreshReason reason)
		{
			if (AttributeType == null) return;
			var onTypeChanged = !IsReadOnly;

			// Cleanup runs only for a writable object refreshed as NewObject or MergedObject; any
			// other reason leaves Length and Decimals untouched.
			if (onTypeChanged)
				onTypeChanged = reason == RefreshReason.NewObject || reason == RefreshReason.MergedObject;

			if (onTypeChanged)
				RemoveInvalidProperties();
		}

		/// <summary>
		/// The base check wins first. After it, Length is editable only for Text and Decimal types,
		/// and Decimals only for Decimal; an Integer attribute thus has both read-only, and so does
		/// an attribute with no type.
		/// </summary>
		internal override bool PropertyIsReadOnly(PropertyDescriptor prop)
		{
			if (base.PropertyIsReadOnly(prop)) return true;
			var baseType = AttributeType == null ? TypeKind.Undefined : AttributeType.UnderlyingType;
			if (prop == LengthPropertyDescriptor) return baseType != TypeKind.Text && baseType != TypeKind.Decimal;
			if (prop == DecimalsPropertyDescriptor) return baseType != TypeKind.Decimal;
			// An unset type makes Default Value read-only, like the Length and Decimals
			// branches above.
			if (prop == DefaultValuePropertyDescriptor) return AttributeType == null || !AttributeType.CanHaveDefaultValue(this.AbstractObjectKind);
			return false;
		}

		/// <summary>
		/// Object has finished refreshing his state date, based on the property collection that was just updated
		/// Useful for performing actions that might be conditioned by the value of several properties at once
		/// </summary>
		/// <param name="reason">The reason why the object is being refreshed</param>
		internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
		{
			// The base refresh runs first so the type and other properties hold their refreshed
			// values before this class reacts to them.
			base.RefreshState(reason, wasSet, additionalDataGetter);

			// if type was set...
			if (AttributeTypePropertyMetadata != null && wasSet(AttributeTypePropertyMetadata))
			{
				// check if object can have default value according refreshed type (a type set to null — Undefined, or a
				// deleted structure whose references are replaced — leaves the default as it is)
				if (AttributeType != null && !AttributeType.CanHaveDefaultValue(this.AbstractObjectKind))
					SetDefaultValue((string)null); // remove default value
				// Anonymous structure attributes that refer to this attribute's parent may have
				// list types used by Excel-to-record-list objects; those objects verify against
				// the structure's shape, so their self-verify caches are invalidated. Distinct
				// keeps each one from being invalidated twice.
				this.GetParent().ReferersOfType<AnonymousStructureAttribute>().Select(attr => attr.Parent.ListType).Where(listType => listType != null).SelectMany(listType => listType.ReferersOfType<ExcelToRecordList>()).Distinct().Apply(excel => excel.InvalidateSelfVerifyCache());
				// Expected record attribute values and test attribute values depend on this
				// attribute's type, so their owners rebuild their value lists. The test parameters
				// are gathered into an array first, so the referer enumeration is complete before
				// any refresh runs.
				this.ReferersOfType<ExpectedRecordAttributeValue>().Select(av => av.Parent.Parent).Distinct().Apply(dataAssert => dataAssert.RefreshAttributeValues());
				this.ReferersOfType<TestAttributeValue>().Select(av => (IInputParameterWithTestValue)av.GetParent()).Distinct().ToArray().Apply(param => param.RefreshTestAttributeValues());

				//Refresh attributes if parent object is a record
				(this.GetParent() as AbstractRecord)
					?.RefreshTypeDependentReferers();
			}

			// A rename invalidates expression previews that show this name, but not while the
			// module is loading or is unregistered.
			if (!OwnerESpace.IsLoading && !ESpaceInstances.IsUnregisteredESpace(OwnerESpace) && this.GetNamePropertyMetadata() != null && wasSet(this.GetNamePropertyMetadata()))
				this.InvalidateDependentExpressionPreviews();

			// Keeps mappings in step: each attribute mapping target whose parsed expression refers
			// to this attribute copies the new IsMandatory value onto the mapping's parent.
			if (wasSet(IsMandatoryPropertyMetadata))
			{
				foreach (var mapping in this.ReferersOfType<ParsedExpression>().Select(exp => exp.GetParent()).OfType<AttributeMappingTarget>())
				{
					mapping.Parent.IsMandatory = IsMandatory;
				}
			}
		}

		/// <summary>
		/// After the base checks, Length and Decimals get their own mandatory checks, but only
		/// while the property is editable; a read-only Length, such as on an Integer attribute,
		/// never produces a missing-value message.
		/// </summary>
		public override void ValidateMandatoryOfExpression(IExpressionPropertyDescriptor exprProperty, Action<VerifyMessage> addMessage)
		{
			base.ValidateMandatoryOfExpression(exprProperty, addMessage);
			if (PropertyIsReadOnly(exprProperty.AsPropertyDescriptor)) return;
			if (exprProperty == LengthPropertyDescriptor)
				LengthPropertyDescriptor.ValidateMandatory(this, addMessage);
			else if (exprProperty == DecimalsPropertyDescriptor)
				DecimalsPropertyDescriptor.ValidateMandatory(this, addMessage);
		}

		/// <summary>
		/// The cast throws if the parent is not an AbstractNamedRecord.
		/// </summary>
		public AbstractNamedRecord ParentRecord
		{
			get { return (AbstractNamedRecord)GetParent(); }
		}

		/// <summary>
		/// No label by default; subclasses that have one override this.
		/// </summary>
		public virtual string GetLabel()
		{
			return default(string);
		}

		/// <summary>
		/// The physical name matches the model name unless a subclass overrides it.
		/// </summary>
		public virtual string GetPhysicalName()
		{
			return Name;
		}

		string IRecordField.AttributeName
		{
			get { return Name; }
		}

		/// <summary>
		/// Indicates that this element is not to be included in a given scope (in LHS of mappings, should be skipped)
		/// </summary>
		public override bool ExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
		{
			return false;
		}

		AbstractType ITreeElementWithTypeHierarchy.Type
		{
			get { return AttributeType; }
		}

		bool ITreeElementWithTypeHierarchy.IsAdhocChildrenReadOnly
		{
			get
			{
				return false;
			}
		}

		bool ITreeElementWithTypeHierarchy.IsAdhocChildrenDraggable
		{
			get
			{
				return this.IsAdhocChildrenDraggable;
			}
		}

		/// <summary>
		/// Defaults to true; subclasses can override it to stop dragging of ad hoc children in the
		/// type tree.
		/// </summary>
		protected virtual bool IsAdhocChildrenDraggable
		{
			get
			{
				return true;
			}
		}

		#region IImportTarget implementation

		/// <summary>
		/// After the base import fix, values the type cannot use are cleared and oversized decimal
		/// sizes are clamped, in that order, so the clamp only sees the values that remain.
		/// </summary>
		internal override void FixOnImport(Importer importer, IImportTarget target)
		{
			base.FixOnImport(importer, target);
			this.RemoveInvalidProperties();
			this.FixOversizedDecimals();
		}

		#endregion

		/// <summary>
		/// Sets length as an <see cref="int"/> (no quotes placed)
		/// </summary>
		/// <param name="value">Length</param>
		protected void SetLength(int value)
		{
			SetLength(value.ToString());
		}

		/// <summary>
		/// Sets decimals as an <see cref="int"/> (no quotes placed)
		/// </summary>
		/// <param name="value">Decimals</param>
		protected void SetDecimals(int value)
		{
			SetDecimals(value.ToString());
		}

		/// <summary>
		/// Sets Length and Decimals, if needed, to maximum allowed according to deployment policy
		/// </summary>
		internal void FixOversizedDecimals()
		{
			if (AttributeType == null || AttributeType.UnderlyingType != TypeKind.Decimal)
				return;

			int? length = Length.AsIntegerLiteral();
			if (length.HasValue && length > DefaultDecimalLength)
				SetLength(DefaultDecimalLength);

			int? decimals = Decimals.AsIntegerLiteral();
			if (decimals.HasValue && decimals > DefaultDecimalDecimals)
				SetDecimals(DefaultDecimalDecimals);
		}

		/// <summary>
		/// Upper limits that FixOversizedDecimals clamps to; subclasses may override them. The 8
		/// matches the Decimals descriptor's RequiredDefaultMaxValue set in the static constructor.
		/// </summary>
		internal virtual int DefaultDecimalDecimals
		{
			get { return 8; }
		}

		internal virtual int DefaultDecimalLength
		{
			get { return 37; }
		}

		/// <summary>
		/// Decimals is shown only for decimal types and Length for text or decimal types; every
		/// other property follows the base rule.
		/// </summary>
		internal override bool PropertyIsVisibleInProperties(PropertyDescriptor prop)
		{
			if (prop == DecimalsPropertyDescriptor)
				return this.AttributeType.IsDecimal();
			if (prop == LengthPropertyDescriptor)
				return this.AttributeType.IsText() || this.AttributeType.IsDecimal();

			return base.PropertyIsVisibleInProperties(prop);
		}

		/// <summary>
		/// Returns the Kind that represents this AbstractObject Type (Variable, LocalVariable or EntityAttribute)
		/// </summary>
		public abstract AbstractAttributeKind AbstractAttributeKind { get; }

		/// <summary>
		/// Sealed so the object kind always equals the attribute kind chosen by the subclass.
		/// </summary>
		public sealed override AbstractObjectKind AbstractObjectKind
		{
			get { return AbstractAttributeKind; }
		}


		#region Property Handling

		#region Description

		private string _description;
		/// <summary>
		/// The static getter and setter pair lets the undo machinery read and restore the private
		/// field without a closure per instance; the same pattern is repeated for each property
		/// below.
		/// </summary>
		private static readonly Func<AbstractAttribute, string> _descriptionGetter = (AbstractAttribute obj) => obj._description;
		private static readonly Action<AbstractAttribute, string> _descriptionSetter = (AbstractAttribute obj, string val) => obj._description = val;
		/// <summary>
		/// The value is normalized before the comparison, so text that normalizes to the current
		/// value records no undo change and raises no update; the reason argument is not used in
		/// this body.
		/// </summary>
		private void SetDescription(string value, SetReason reason)
		{
			value = value.FixEmptyStringAndNormalizeNewLines();
			if (_description != value)
			{
				EnterWriteLock();
				try
				{
					// Called before the assignment, while the field still holds the value that
					// undo will restore.
					Operations.CreateChangeField(this, _descriptionGetter, _descriptionSetter, DescriptionPropertyDescriptor.PropertyCSharpType);
					_description = value;
					OnPropertyUpdate(GetDescriptionPropertyMetadata());
				}
				finally
				{
					ExitWriteLock();
				}
			}
		}

		public virtual string Description
		{
			get { return _description; }
			set { SetDescription(value, SetReason.PropertyChanged); }
		}
		/// <summary>
		/// Virtual so subclasses can give Description different metadata; every Description code
		/// path in this class asks this method rather than the static field.
		/// </summary>
		public virtual PropertyMetadata GetDescriptionPropertyMetadata()
		{
			return DescriptionPropertyMetadataDefault;
		}
		#endregion

		#region IsMandatory

		private bool _isMandatory = false;
		private static readonly Func<AbstractAttribute, bool> _isMandatoryGetter = (AbstractAttribute obj) => obj._isMandatory;
		private static readonly Action<AbstractAttribute, bool> _isMandatorySetter = (AbstractAttribute obj, bool val) => obj._isMandatory = val;
		/// <summary>
		/// Same pattern as SetDescription without normalization: unchanged values are ignored,
		/// otherwise an undo change is recorded under the write lock and IsMandatory listeners are
		/// notified.
		/// </summary>
		private void SetIsMandatory(bool value, SetReason reason)
		{
			if (_isMandatory != value)
			{
				EnterWriteLock();
				try
				{
					Operations.CreateChangeField(this, _isMandatoryGetter, _isMandatorySetter, IsMandatoryPropertyDescriptor.PropertyCSharpType);
					_isMandatory = value;

					OnPropertyUpdate(IsMandatoryPropertyMetadata);
				}
				finally
				{
					ExitWriteLock();
				}
			}
		}

		public bool IsMandatory
		{
			get { return _isMandatory; }
			set { SetIsMandatory(value, SetReason.PropertyChanged); }
		}
		#endregion

		#region Length

		private ServiceStudio.Expressions.AbstractExpression _length = null;
		private static readonly Func<AbstractAttribute, ServiceStudio.Expressions.AbstractExpression> _lengthGetter = (AbstractAttribute obj) => obj._length;
		private static readonly Action<AbstractAttribute, ServiceStudio.Expressions.AbstractExpression> _lengthSetter = (AbstractAttribute obj, ServiceStudio.Expressions.AbstractExpression val) => obj._length = val;
		/// <summary>
		/// The assignment always happens, but the property update can be suppressed when
		/// SkipPropertyUpdate returns true for the new value. The lock is released in finally, even
		/// if notification throws.
		/// </summary>
		private void SetLength(ServiceStudio.Expressions.AbstractExpression value, SetReason reason)
		{
			if (_length != value)
			{
				EnterWriteLock();
				try
				{
					Operations.CreateChangeField(this, _lengthGetter, _lengthSetter, LengthPropertyDescriptor.PropertyCSharpType);
					_length = value;

					if (!this.SkipPropertyUpdate(value)) OnPropertyUpdate(LengthPropertyMetadata);
				}
				finally
				{
					ExitWriteLock();
				}
			}
		}
		#endregion

		#region Decimals

		private ServiceStudio.Expressions.AbstractExpression _decimals = null;
		private static readonly Func<AbstractAttribute, ServiceStudio.Expressions.AbstractExpression> _decimalsGetter = (AbstractAttribute obj) => obj._decimals;
		private static readonly Action<AbstractAttribute, ServiceStudio.Expressions.AbstractExpression> _decimalsSetter = (AbstractAttribute obj, ServiceStudio.Expressions.AbstractExpression val) => obj._decimals = val;
		/// <summary>
		/// Mirrors the Length setter for the Decimals slot.
		/// </summary>
		private void SetDecimals(ServiceStudio.Expressions.AbstractExpression value, SetReason reason)
		{
			if (_decimals != value)
			{
				EnterWriteLock();
				try
				{
					Operations.CreateChangeField(this, _decimalsGetter, _decimalsSetter, DecimalsPropertyDescriptor.PropertyCSharpType);
					_decimals = value;

					if (!this.SkipPropertyUpdate(value)) OnPropertyUpdate(DecimalsPropertyMetadata);
				}
				finally
				{
					ExitWriteLock();
				}
			}
		}
		#endregion

		#region DefaultValue

		private ServiceStudio.Expressions.AbstractExpression _defaultValue = null;
		private static readonly Func<AbstractAttribute, ServiceStudio.Expressions.AbstractExpression> _defaultValueGetter = (AbstractAttribute obj) => obj._defaultValue;
		private static readonly Action<AbstractAttribute, ServiceStudio.Expressions.AbstractExpression> _defaultValueSetter = (AbstractAttribute obj, ServiceStudio.Expressions.AbstractExpression val) => obj._defaultValue = val;
		/// <summary>
		/// Mirrors the Length setter for the Default Value slot; RemoveExpression passes null here
		/// to empty the slot.
		/// </summary>
		private void SetDefaultValue(ServiceStudio.Expressions.AbstractExpression value, SetReason reason)
		{
			if (_defaultValue != value)
			{
				EnterWriteLock();
				try
				{
					Operations.CreateChangeField(this, _defaultValueGetter, _defaultValueSetter, DefaultValuePropertyDescriptor.PropertyCSharpType);
					_defaultValue = value;

					if (!this.SkipPropertyUpdate(value)) OnPropertyUpdate(DefaultValuePropertyMetadata);
				}
				finally
				{
					ExitWriteLock();
				}
			}
		}
		#endregion


		#endregion

		#region Editing Properties

		/// <summary>
		/// Visibility follows the parent, so an attribute is user-visible exactly when its parent
		/// is.
		/// </summary>
		public override bool IsUserVisible
		{
			get
			{
				return GetParent().IsUserVisible;
			}
		}

		/// <summary>
		/// Each attribute is merged as a unit of its own.
		/// </summary>
		public override bool IsMergeUnit
		{
			get
			{
				return true;
			}
		}

		public override bool SupportsReplace
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Appends the five attribute properties after the base properties in a fixed order and
		/// keeps the result as an array, so later reads return the same sequence.
		/// </summary>
		public override IEnumerable<PropertyDescriptor> Properties
		{
			get
			{
				if (properties == null)
				{
					properties = CollectionsExtensions.Concat(base.Properties, new PropertyDescriptor[] { DescriptionPropertyDescriptor,
					   LengthPropertyDescriptor, DecimalsPropertyDescriptor, IsMandatoryPropertyDescriptor, DefaultValuePropertyDescriptor }).ToArray();
				}
				return properties;
			}
		}

		/// <summary>
		/// Names are matched exactly in this fixed order; an unknown name falls through to the base
		/// lookup.
		/// </summary>
		public override PropertyDescriptor GetPropertyByName(string name)
		{
			if (name == DescriptionPropertyDescriptor.Name)
				return DescriptionPropertyDescriptor;
			if (name == LengthPropertyDescriptor.Name)
				return LengthPropertyDescriptor;
			if (name == DecimalsPropertyDescriptor.Name)
				return DecimalsPropertyDescriptor;
			if (name == IsMandatoryPropertyDescriptor.Name)
				return IsMandatoryPropertyDescriptor;
			if (name == DefaultValuePropertyDescriptor.Name)
				return DefaultValuePropertyDescriptor;
			return base.GetPropertyByName(name);
		}

		/// <summary>
		/// Builds every metadata object before any descriptor, because the descriptors capture
		/// them. Among the flags, Length and IsMandatory are marked as affecting the signature
		/// while Decimals and DefaultValue are not; IsMandatory alone is versionable and destroys
		/// internal references; Description alone allows translation refactoring and is not free
		/// outside generics.
		/// </summary>
		static AbstractAttribute()
		{
			LengthPropertyMetadata = new PropertyMetadata("Length",
			 "Length",
			 true, /*translatable*/
			 string.Empty, /*format*/
			 true, /*raisesDependencies*/
			 true, /*affectsSignature*/
			 false, /*depGraphOnlyTypeChanging*/
			 false, /*canRefreshReferences*/
			 false, /*canTranslationRefactor*/
			 false, /*destroyIntRef*/
			 false, /*canHaveBindingTabs*/
			 false, /*versionableProperty*/
			 false, /*isTestingAttributeValue*/
			 false, /*resourceOnFormat*/
			 false,
			 true, /*freeOutsideToGeneric*/
			 false,
			 false,
			 null
			 );

			DecimalsPropertyMetadata = new PropertyMetadata("Decimals",
			 "Decimals",
			 true, /*translatable*/
			 string.Empty, /*format*/
			 true, /*raisesDependencies*/
			 false, /*affectsSignature*/
			 false, /*depGraphOnlyTypeChanging*/
			 false, /*canRefreshReferences*/
			 false, /*canTranslationRefactor*/
			 false, /*destroyIntRef*/
			 false, /*canHaveBindingTabs*/
			 false, /*versionableProperty*/
			 false, /*isTestingAttributeValue*/
			 false, /*resourceOnFormat*/
			 false,
			 true, /*freeOutsideToGeneric*/
			 false,
			 false,
			 null
			 );

			IsMandatoryPropertyMetadata = new PropertyMetadata("IsMandatory",
			 "IsMandatory",
			 true, /*translatable*/
			 string.Empty, /*format*/
			 true, /*raisesDependencies*/
			 true, /*affectsSignature*/
			 false, /*depGraphOnlyTypeChanging*/
			 false, /*canRefreshReferences*/
			 false, /*canTranslationRefactor*/
			 true, /*destroyIntRef*/
			 false, /*canHaveBindingTabs*/
			 true, /*versionableProperty*/
			 false, /*isTestingAttributeValue*/
			 false, /*resourceOnFormat*/
			 false,
			 true, /*freeOutsideToGeneric*/
			 false,
			 false,
			 null
			 );

			DefaultValuePropertyMetadata = new PropertyMetadata("DefaultValue",
			 "DefaultValue",
			 false, /*translatable*/
			 string.Empty, /*format*/
			 true, /*raisesDependencies*/
			 false, /*affectsSignature*/
			 false, /*depGraphOnlyTypeChanging*/
			 false, /*canRefreshReferences*/
			 false, /*canTranslationRefactor*/
			 false, /*destroyIntRef*/
			 false, /*canHaveBindingTabs*/
			 false, /*versionableProperty*/
			 false, /*isTestingAttributeValue*/
			 false, /*resourceOnFormat*/
			 false,
			 true, /*freeOutsideToGeneric*/
			 false,
			 false,
			 null
			 );

			DescriptionPropertyMetadataDefault = new PropertyMetadata("Description",
			 "Description",
			 true, /*translatable*/
			 string.Empty, /*format*/
			 true, /*raisesDependencies*/
			 false, /*affectsSignature*/
			 false, /*depGraphOnlyTypeChanging*/
			 false, /*canRefreshReferences*/
			 true, /*canTranslationRefactor*/
			 false, /*destroyIntRef*/
			 false, /*canHaveBindingTabs*/
			 false, /*versionableProperty*/
			 false, /*isTestingAttributeValue*/
			 false, /*resourceOnFormat*/
			 false,
			 false, /*freeOutsideToGeneric*/
			 false,
			 false,
			 null
			 );

			DescriptionPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.DescriptionPropertyDescriptor<AbstractAttribute>(
			  new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Description, "Description", "Description", null, null, false, false, false, true, true, true, false, (x) => null, null)
			, (o) => o.GetDescriptionPropertyMetadata()
			 , (obj) => { return obj.Description; }
			 , (obj, val) => { obj.Description = val; }
			);

			// Length has no setter delegate: it is written through SetLength and the expression
			// collection at CollectionIndex.Length rather than through a direct assignment.
			LengthPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.AttributeLengthPropertyDescriptor(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.AttributeLength, "Length", "Length", null, null, false, false, false, true, true, true, false, (x) => null, null)
				, (o) => LengthPropertyMetadata
				, (obj) => { return obj.Length; }
				, null
				, null
				, BridaNia.Model.Implementation.CollectionIndex.Length
				, LengthPropertyMetadata
				 );
			// Validation requires a Length of at least 0.
			LengthPropertyDescriptor.RequiredDefaultMinValue = 0;

			DecimalsPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.AttributeDecimalsPropertyDescriptor(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.AttributeDecimals, "Decimals", "Decimals", null, null, false, false, false, true, true, true, false, (x) => null, null)
				, (o) => DecimalsPropertyMetadata
				, (obj) => { return obj.Decimals; }
				, null
				, null
				, BridaNia.Model.Implementation.CollectionIndex.Decimals
				, DecimalsPropertyMetadata
				 );
			// Decimals must lie between 0 and 8 to pass validation, the same ceiling
			// FixOversizedDecimals clamps to.
			DecimalsPropertyDescriptor.RequiredDefaultMinValue = 0;
			DecimalsPropertyDescriptor.RequiredDefaultMaxValue = 8;

			// IsMandatory is a plain boolean property whose default callback gives false, matching
			// the field's initial value.
			IsMandatoryPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.BooleanPropertyDescriptor<AbstractAttribute>(
			  new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Boolean, "IsMandatory", "Is Mandatory", null, null, false, false, false, true, true, false, false, (x) => false, null)
			, (o) => IsMandatoryPropertyMetadata
			 , (obj) => { return obj.IsMandatory; }
			 , (obj, val) => { obj.IsMandatory = val; }
			);

			// Like Length and Decimals, Default Value has no setter delegate and lives in its own
			// expression collection.
			DefaultValuePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.DefaultValuePropertyDescriptor<AbstractAttribute>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.valueExtraNormal, "DefaultValue", "Default Value", null, null, false, false, false, true, true, true, false, (x) => null, null)
				, (o) => DefaultValuePropertyMetadata
				, (obj) => { return obj.DefaultValue; }
				, null
				, null
				, BridaNia.Model.Implementation.CollectionIndex.DefaultValue
				, DefaultValuePropertyMetadata
				 );


		}

		/// <summary>
		/// Description is capped at 2000 characters; the three expression properties use their
		/// descriptors' own rules, including the Decimals range set above.
		/// </summary>
		protected override void ValidateProperties(Action<VerifyMessage> addMessage)
		{
			base.ValidateProperties(addMessage);
			DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);
			LengthPropertyDescriptor.Validate(this, addMessage);
			DecimalsPropertyDescriptor.Validate(this, addMessage);
			DefaultValuePropertyDescriptor.Validate(this, addMessage);

		}

		#endregion

		#region IObjectWithBindingType Members
		/// <summary>
		/// Accepts every type unchanged.
		/// </summary>
		public AbstractType FilterValidType(AbstractType type)
		{
			return type;
		}
		#endregion

		#region Collections Handling

		/// <summary>
		/// Specifies that a given Kind if allowed in a given collection
		/// </summary>
		public override bool AcceptsKindInCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, AbstractObjectKind childKind)
		{
			if (collectionIndex == LengthPropertyDescriptor.CollectionIndex)
				return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);
			if (collectionIndex == DecimalsPropertyDescriptor.CollectionIndex)
				return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);
			if (collectionIndex == DefaultValuePropertyDescriptor.CollectionIndex)
				return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);
			return base.AcceptsKindInCollection(collectionIndex, childKind);
		}

		/// <summary>
		/// Each slot holds at most one expression, which is wrapped as a sequence so collection
		/// code can walk it like any other child collection.
		/// </summary>
		protected override ISSCollection TryGetChildCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, bool skipUnloadedObjects)
		{
			if (collectionIndex == LengthPropertyDescriptor.CollectionIndex)
				return Length.ToSSSequence();
			else if (collectionIndex == DecimalsPropertyDescriptor.CollectionIndex)
				return Decimals.ToSSSequence();
			else if (collectionIndex == DefaultValuePropertyDescriptor.CollectionIndex)
				return DefaultValue.ToSSSequence();
			else
				return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
		}

		/// <summary>
		/// A slot counts as empty exactly when its expression is null.
		/// </summary>
		public override bool ChildCollectionIsEmpty(BridaNia.Model.Implementation.CollectionIndex collectionIndex)
		{
			if (collectionIndex == LengthPropertyDescriptor.CollectionIndex)
				return Length == null;
			else if (collectionIndex == DecimalsPropertyDescriptor.CollectionIndex)
				return Decimals == null;
			else if (collectionIndex == DefaultValuePropertyDescriptor.CollectionIndex)
				return DefaultValue == null;
			else
				return base.ChildCollectionIsEmpty(collectionIndex);
		}

		#region Expression Handling

		/// <summary>
		/// Describes the Length slot as a non-reference collection of expression kinds that loads
		/// as an element; the Decimals and Default Value metadata below use the same settings.
		/// </summary>
		public static readonly CollectionMetadata LengthCollectionMetadata = new CollectionMetadata(
			 BridaNia.Model.Implementation.CollectionIndex.Length,
			 "Length",
			 false, /*skipOnExport*/
			 false, /*isReference*/
			 false,
			 true,
			 false,/*deprecated*/
			 false,/*hasModelTab*/
			 false,
			 null, /*expressionRules*/
			 null, /*matchRules*/
			 false,/*bindingReadOnly*/
			 typeof(AbstractExpressionKind), /*expectedElementKind*/
			 false, /*repeatedElementKind*/
			 false,/*mergeUnit*/
			 false,/*convertible*/
			 false, /*removesParent*/
			  false, /*canBeConstant*/
			   false, /*cantBeDeleted*/
			   false, /*skipLoadAsElemente*/
			   true, /*loadAsElemente*/
			   false, /*destroyIntRef*/
			   false);
		public ServiceStudio.Expressions.AbstractExpression Length
		{
			get { return _length; }
		}

		/// <summary>
		/// Sets Length to empty expression if value is null
		/// </summary>
		public void SetLength(string value)
		{
			AbstractExpression.SetExpression(this, LengthPropertyDescriptor, value);
		}

		public static readonly CollectionMetadata DecimalsCollectionMetadata = new CollectionMetadata(
			 BridaNia.Model.Implementation.CollectionIndex.Decimals,
			 "Decimals",
			 false, /*skipOnExport*/
			 false, /*isReference*/
			 false,
			 true,
			 false,/*deprecated*/
			 false,/*hasModelTab*/
			 false,
			 null, /*expressionRules*/
			 null, /*matchRules*/
			 false,/*bindingReadOnly*/
			 typeof(AbstractExpressionKind), /*expectedElementKind*/
			 false, /*repeatedElementKind*/
			 false,/*mergeUnit*/
			 false,/*convertible*/
			 false, /*removesParent*/
			  false, /*canBeConstant*/
			   false, /*cantBeDeleted*/
			   false, /*skipLoadAsElemente*/
			   true, /*loadAsElemente*/
			   false, /*destroyIntRef*/
			   false);
		public ServiceStudio.Expressions.AbstractExpression Decimals
		{
			get { return _decimals; }
		}

		/// <summary>
		/// Sets Decimals to empty expression if value is null
		/// </summary>
		public void SetDecimals(string value)
		{
			AbstractExpression.SetExpression(this, DecimalsPropertyDescriptor, value);
		}

		public static readonly CollectionMetadata DefaultValueCollectionMetadata = new CollectionMetadata(
			 BridaNia.Model.Implementation.CollectionIndex.DefaultValue,
			 "DefaultValue",
			 false, /*skipOnExport*/
			 false, /*isReference*/
			 false,
			 true,
			 false,/*deprecated*/
			 false,/*hasModelTab*/
			 false,
			 null, /*expressionRules*/
			 null, /*matchRules*/
			 false,/*bindingReadOnly*/
			 typeof(AbstractExpressionKind), /*expectedElementKind*/
			 false, /*repeatedElementKind*/
			 false,/*mergeUnit*/
			 false,/*convertible*/
			 false, /*removesParent*/
			  false, /*canBeConstant*/
			   false, /*cantBeDeleted*/
			   false, /*skipLoadAsElemente*/
			   true, /*loadAsElemente*/
			   false, /*destroyIntRef*/
			   false);
		public ServiceStudio.Expressions.AbstractExpression DefaultValue
		{
			get { return _defaultValue; }
		}

		/// <summary>
		/// Sets DefaultValue to empty expression if value is null
		/// </summary>
		public void SetDefaultValue(string value)
		{
			AbstractExpression.SetExpression(this, DefaultValuePropertyDescriptor, value);
		}

		/// <summary>
		/// Lists the three expression slots, always in the order Length, Decimals, Default Value.
		/// </summary>
		public override IEnumerable<CollectionMetadata> Expressions
		{
			get
			{
				yield return LengthCollectionMetadata;
				yield return DecimalsCollectionMetadata;
				yield return DefaultValueCollectionMetadata;
			}
		}

		public override AbstractExpression GetExpression(BridaNia.Model.Implementation.CollectionIndex expressionIndex)
		{
			if (expressionIndex == LengthPropertyDescriptor.CollectionIndex)
				return this.Length;
			if (expressionIndex == DecimalsPropertyDescriptor.CollectionIndex)
				return this.Decimals;
			if (expressionIndex == DefaultValuePropertyDescriptor.CollectionIndex)
				return this.DefaultValue;
			return base.GetExpression(expressionIndex);
		}

		/// <summary>
		/// Routes a new expression to its slot by the property it is tied to. The debug check
		/// requires the slot to be empty first, and OnAfterChildAdded runs only after the field is
		/// set. Expressions tied to other properties go to the base.
		/// </summary>
		protected override void AddExpression(AbstractExpression child)
		{
			var property = child.AssociatedProperty.AsPropertyDescriptor;
			if (property == LengthPropertyDescriptor)
			{
				DebugExtensions.MustNotBeSet(Length);
				this.SetLength(child, SetReason.PropertyChanged);
				OnAfterChildAdded(child);
				return;
			}
			if (property == DecimalsPropertyDescriptor)
			{
				DebugExtensions.MustNotBeSet(Decimals);
				this.SetDecimals(child, SetReason.PropertyChanged);
				OnAfterChildAdded(child);
				return;
			}
			if (property == DefaultValuePropertyDescriptor)
			{
				DebugExtensions.MustNotBeSet(DefaultValue);
				this.SetDefaultValue(child, SetReason.PropertyChanged);
				OnAfterChildAdded(child);
				return;
			}
			base.AddExpression(child);
		}

		/// <summary>
		/// The reverse of AddExpression: the slot must be filled, and it is emptied through the
		/// setter so undo and notifications still run.
		/// </summary>
		protected override void RemoveExpression(AbstractExpression child)
		{
			var property = child.AssociatedProperty.AsPropertyDescriptor;
			if (property == LengthPropertyDescriptor)
			{
				DebugExtensions.MustBeSet(Length);
				this.SetLength(null, SetReason.PropertyChanged);
				return;
			}
			if (property == DecimalsPropertyDescriptor)
			{
				DebugExtensions.MustBeSet(Decimals);
				this.SetDecimals(null, SetReason.PropertyChanged);
				return;
			}
			if (property == DefaultValuePropertyDescriptor)
			{
				DebugExtensions.MustBeSet(DefaultValue);
				this.SetDefaultValue(null, SetReason.PropertyChanged);
				return;
			}
			base.RemoveExpression(child);
		}

		/// <summary>
		/// Maps an expression to the collection metadata of its slot, using the same property match
		/// as AddExpression.
		/// </summary>
		protected override CollectionMetadata GetExpressionCollectionId(AbstractExpression child)
		{
			var property = child.AssociatedProperty.AsPropertyDescriptor;
			if (property == LengthPropertyDescriptor)
				return LengthCollectionMetadata;
			if (property == DecimalsPropertyDescriptor)
				return DecimalsCollectionMetadata;
			if (property == DefaultValuePropertyDescriptor)
				return DefaultValueCollectionMetadata;
			return base.GetExpressionCollectionId(child);
		}

		#endregion

		#endregion

		/// <summary>
		/// Runs after the main branch choice. For Default Value it replaces Any with the
		/// attribute's own type, so a Text attribute's default must be a Text expression; other
		/// properties keep the result chosen earlier.
		/// </summary>
		private void GetRequiredExpressionTypesOverride(IExpressionPropertyDescriptor exprProperty, ref RequiredTypes result)
		{
			if (exprProperty == DefaultValuePropertyDescriptor)
			{
				result = new RequiredTypes(this.AttributeType);
			}
		}

		/// <summary>
		/// Returns the types the Expression must have to be valid in the context of this object
		/// </summary>
		/// <param name="exprProperty">The text property being edited</param>
		public override RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty)
		{
			var property = exprProperty.AsPropertyDescriptor;

			RequiredTypes result;
			
			// Length and Decimals must both be Integer expressions, resolved against the owning
			// module.
			if (property == LengthPropertyDescriptor)
			{
				result = new RequiredTypes(OwnerESpace, TypeKind.Integer);
			}
			else if (property == DecimalsPropertyDescriptor)
			{
				result = new RequiredTypes(OwnerESpace, TypeKind.Integer);
			}
			else if (property == DefaultValuePropertyDescriptor)
			{
				result = RequiredTypes.Any;
			}
			else
			{
				result = base.GetRequiredExpressionTypes(exprProperty);
			}

			GetRequiredExpressionTypesOverride(exprProperty, ref result);

			return result;
		}

		protected AbstractAttribute(AbstractObject parent) : base(parent)
		{
			EnterWriteLock();
			try
			{
			}
			finally
			{
				ExitWriteLock();
			}
		}

		protected AbstractAttribute(ObjectKey key) : base(key)
		{
		}

		protected internal AbstractAttribute(AbstractObject parent, ObjectKey key) : base(parent, key)
		{
			EnterWriteLock();
			try
			{
			}
			finally
			{
				ExitWriteLock();
			}
		}

		#region Serialization and Deserialization

		/// <summary>
		/// Fields are read in the same order Serialize writes them (description, length, decimals,
		/// isMandatory, defaultValue); changing one order without the other misreads the stream.
		/// </summary>
		protected AbstractAttribute(IUndoDeserializer reader) : base(reader)
		{
			reader.Read(out _description);
			reader.Read(out _length);
			reader.Read(out _decimals);
			reader.Read(out _isMandatory);
			reader.Read(out _defaultValue);
		}

		/// <summary>
		/// Each field is written only if the writer wants that metadata, after the base fields, in
		/// the order the undo constructor reads them back.
		/// </summary>
		public override void Serialize(IBinarySerializer writer)
		{
			base.Serialize(writer);
			if (writer.ShouldSerialize(GetDescriptionPropertyMetadata()))
				writer.Write(_description);
			if (writer.ShouldSerialize(LengthPropertyMetadata))
				writer.Write(_length);
			if (writer.ShouldSerialize(DecimalsPropertyMetadata))
				writer.Write(_decimals);
			if (writer.ShouldSerialize(IsMandatoryPropertyMetadata))
				writer.Write(_isMandatory);
			if (writer.ShouldSerialize(DefaultValuePropertyMetadata))
				writer.Write(_defaultValue);
		}

		#region XML Deserialization

		/// <summary>
		/// Loads text properties
		/// </summary>
		public override void LoadPropertyAttributes(IObjectAttributeReader loader)
		{
			base.LoadPropertyAttributes(loader);
			_description = loader.GetString(GetDescriptionPropertyMetadata());
			_isMandatory = loader.GetBoolean(IsMandatoryPropertyMetadata);

			if (!loader.LoadExpressionOrSQLExpressionAsElement(LengthPropertyMetadata))
				this.ExecuteDuringLoadOrImport(() => SetLength(loader.GetString(LengthPropertyMetadata)));
			if (!loader.LoadExpressionOrSQLExpressionAsElement(DecimalsPropertyMetadata))
				this.ExecuteDuringLoadOrImport(() => SetDecimals(loader.GetString(DecimalsPropertyMetadata)));
			if (!loader.LoadExpressionOrSQLExpressionAsElement(DefaultValuePropertyMetadata))
				this.ExecuteDuringLoadOrImport(() => SetDefaultValue(loader.GetString(DefaultValuePropertyMetadata)));
		}

		/// <summary>
		/// Expressions are written as attributes only when the saver does not want them as
		/// elements, so each expression is saved by either this method or SaveChildren, never both.
		/// </summary>
		public override void SavePropertyAttributes(IXmlSerializer saver)
		{
			base.SavePropertyAttributes(saver);
			if (saver.ShouldSave(this, GetDescriptionPropertyMetadata()))
				saver.AddAttribute(GetDescriptionPropertyMetadata(), _description);
			if (saver.ShouldSave(this, IsMandatoryPropertyMetadata))
				saver.AddAttribute(IsMandatoryPropertyMetadata, _isMandatory);

			if (!saver.SaveExpressionOrSQLExpressionAsElement(LengthPropertyMetadata) && saver.ShouldSave(this, LengthPropertyMetadata))
				saver.AddAttribute(LengthPropertyMetadata, _length);
			if (!saver.SaveExpressionOrSQLExpressionAsElement(DecimalsPropertyMetadata) && saver.ShouldSave(this, DecimalsPropertyMetadata))
				saver.AddAttribute(DecimalsPropertyMetadata, _decimals);
			if (!saver.SaveExpressionOrSQLExpressionAsElement(DefaultValuePropertyMetadata) && saver.ShouldSave(this, DefaultValuePropertyMetadata))
				saver.AddAttribute(DefaultValuePropertyMetadata, _defaultValue);
		}

		/// <summary>
		/// Loads the element form of each expression into its collection, the other half of the
		/// choice made in LoadPropertyAttributes.
		/// </summary>
		protected override void InnerLoadChildren(IXmlDeserializer loader)
		{
			base.InnerLoadChildren(loader);
			if (loader.LoadExpressionOrSQLExpressionAsElement(LengthPropertyMetadata))
				loader.LoadChildren(this, LengthPropertyDescriptor.CollectionIndex);

			if (loader.LoadExpressionOrSQLExpressionAsElement(DecimalsPropertyMetadata))
				loader.LoadChildren(this, DecimalsPropertyDescriptor.CollectionIndex);

			if (loader.LoadExpressionOrSQLExpressionAsElement(DefaultValuePropertyMetadata))
				loader.LoadChildren(this, DefaultValuePropertyDescriptor.CollectionIndex);

		}

		/// <summary>
		/// Saves each expression as a child element when element form is wanted and the property
		/// should be saved, the other half of SavePropertyAttributes.
		/// </summary>
		public override void SaveChildren(IXmlSerializer saver)
		{
			base.SaveChildren(saver);
			if (saver.SaveExpressionOrSQLExpressionAsElement(LengthPropertyMetadata) && saver.ShouldSave(this, LengthPropertyMetadata))
				saver.SaveChild(LengthPropertyMetadata, LengthPropertyDescriptor.CollectionIndex, Length);
			if (saver.SaveExpressionOrSQLExpressionAsElement(DecimalsPropertyMetadata) && saver.ShouldSave(this, DecimalsPropertyMetadata))
				saver.SaveChild(DecimalsPropertyMetadata, DecimalsPropertyDescriptor.CollectionIndex, Decimals);
			if (saver.SaveExpressionOrSQLExpressionAsElement(DefaultValuePropertyMetadata) && saver.ShouldSave(this, DefaultValuePropertyMetadata))
				saver.SaveChild(DefaultValuePropertyMetadata, DefaultValuePropertyDescriptor.CollectionIndex, DefaultValue);
		}

		#endregion

		#endregion

		/// <summary>
		/// After a merge, each property of this class that was set raises its own update, since the
		/// merge wrote the fields through setters called with SetReason.Merge.
		/// </summary>
		protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
		{
			base.CallEventsForMergedProperties(wasSet);

			if (wasSet(GetDescriptionPropertyMetadata())) OnPropertyUpdate(GetDescriptionPropertyMetadata());
			if (wasSet(LengthPropertyMetadata)) OnPropertyUpdate(LengthPropertyMetadata);
			if (wasSet(DecimalsPropertyMetadata)) OnPropertyUpdate(DecimalsPropertyMetadata);
			if (wasSet(IsMandatoryPropertyMetadata)) OnPropertyUpdate(IsMandatoryPropertyMetadata);
			if (wasSet(DefaultValuePropertyMetadata)) OnPropertyUpdate(DefaultValuePropertyMetadata);
		}

		#region Merging

		#region Properties

		/// <summary>
		/// Copies Description and IsMandatory from the matched foreign object through their
		/// setters, so undo and updates still apply; a property the match skips is added to
		/// skippedProperties instead.
		/// </summary>
		internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
		{
			base.MergeRegularProperties(skippedProperties);

			AbstractAttribute fo = (AbstractAttribute)Match.ForeignObject;
			if (Match.SkipProperty(this.GetDescriptionPropertyMetadata()))
				skippedProperties.Add(this.GetDescriptionPropertyMetadata());
			else
				SetDescription(fo.Description, SetReason.Merge);
			if (Match.SkipProperty(IsMandatoryPropertyMetadata))
				skippedProperties.Add(IsMandatoryPropertyMetadata);
			else
				SetIsMandatory(fo.IsMandatory, SetReason.Merge);
		}
		#endregion

		#region Collections

		/// <summary>
		/// Copies each expression from the foreign object, mapping its references from foreign to
		/// local objects. When the foreign expression exists, its match record is moved to the new
		/// local expression and pointed back at it, so later merge steps can find that expression.
		/// </summary>
		internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties)
		{
			base.MergeExpressionsAndSQLExpressions(skippedProperties);

			AbstractAttribute fo = (AbstractAttribute)Match.ForeignObject;
			if (Match.SkipProperty(LengthPropertyMetadata, fo == null ? null : fo.Length))
				skippedProperties.Add(LengthPropertyMetadata);
			else
			{
				AbstractExpression.SetExpression(this, LengthPropertyDescriptor, fo.Length, obj => this.MatchTree.ForeignToLocal(obj));
				if (fo.Length != null)
				{
					this.Length.Match = fo.Length.Match;
					this.Length.Match.LocalObject = this.Length;
				}
			}
			if (Match.SkipProperty(DecimalsPropertyMetadata, fo == null ? null : fo.Decimals))
				skippedProperties.Add(DecimalsPropertyMetadata);
			else
			{
				AbstractExpression.SetExpression(this, DecimalsPropertyDescriptor, fo.Decimals, obj => this.MatchTree.ForeignToLocal(obj));
				if (fo.Decimals != null)
				{
					this.Decimals.Match = fo.Decimals.Match;
					this.Decimals.Match.LocalObject = this.Decimals;
				}
			}

			if (Match.SkipProperty(DefaultValuePropertyMetadata, fo == null ? null : fo.DefaultValue))
				skippedProperties.Add(DefaultValuePropertyMetadata);
			else
			{
				AbstractExpression.SetExpression(this, DefaultValuePropertyDescriptor, fo.DefaultValue, obj => this.MatchTree.ForeignToLocal(obj));
				if (fo.DefaultValue != null)
				{
					this.DefaultValue.Match = fo.DefaultValue.Match;
					this.DefaultValue.Match.LocalObject = this.DefaultValue;
				}
			}
		}
		#endregion

		#endregion

		#region ApplyToTextResources

		/// <summary>
		/// Only Length and Decimals are visited, and each only when it is set and the object kind
		/// reports translation resources for it; Default Value is not visited here.
		/// </summary>
		internal override void ApplyToTextResources(BridaNia.Model.Implementation.VisitTextResource action)
		{
			base.ApplyToTextResources(action);
			if (Length != null && AbstractObjectKind.HasTranslationResources(this, BridaNia.Model.Implementation.TextResourceType.Property, "Length", Length))
				Length.ApplyToTextResources(action);
			if (Decimals != null && AbstractObjectKind.HasTranslationResources(this, BridaNia.Model.Implementation.TextResourceType.Property, "Decimals", Decimals))
				Decimals.ApplyToTextResources(action);
		}
		#endregion



		#region IObjectWithDescription Members

		PropertyMetadata IObjectWithDescription.DescriptionPropertyMetadata
		{
			get { return GetDescriptionPropertyMetadata(); }
		}

		/// <summary>
		/// The complete description is the plain Description.
		/// </summary>
		string IObjectWithDescription.CompleteDescription
		{
			get { return this.Description; }
		}

		#endregion
		#region Properties Rendering

		/// <summary>
		/// Built once on first read and then shared by every instance, in the same order as the
		/// Properties getter.
		/// </summary>
		protected override List<IPropertyDescriptor> SpecificPropertyCollection
		{
			get
			{
				if (specificProperties == null)
				{
					specificProperties = new List<IPropertyDescriptor>() {DescriptionPropertyDescriptor,
					   LengthPropertyDescriptor,DecimalsPropertyDescriptor,IsMandatoryPropertyDescriptor, DefaultValuePropertyDescriptor, };
				}
				return specificProperties;
			}
		}

		/// <summary>
		/// The lock on the type object keeps two threads from building the shared list at once. The
		/// list is assembled once, from the inherited list (created empty here) followed by the
		/// specific properties, then reordered by CustomizePropertiesOrder.
		/// </summary>
		protected override List<IPropertyDescriptor> PropertyCollection
		{
			get
			{
				lock (typeof(AbstractAttribute))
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
						CustomizePropertiesOrder(propertyCollection);
					}
					return propertyCollection;
				}
			}
		}
		#endregion Properties Rendering

		#region Dependencies
		/// <summary>
		/// When IsMandatory changes, static record attribute values that point at this attribute
		/// have their self-verify caches invalidated, so their verification runs again against the
		/// new mandatory flag.
		/// </summary>
		protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata)
		{
			base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);
			if (metadata == IsMandatoryPropertyMetadata)
			{
				this.ReferersOfType<AbstractStaticRecordAttributeValue>().Where(e => e.GetAttribute() == this).Apply(o => o.InvalidateSelfVerifyCache());
			}
		}
		#endregion

		/// <summary>
		/// Scope entry that shows an attribute under an "Attributes" folder with the type from
		/// TypeForScope.
		/// </summary>
		protected class AbstractAttributeScopeEntry : AbstractObjectScopeEntry
		{
			public override AbstractType Type
			{
				get { return Owner.TypeForScope; }
			}

			/// <summary>
			/// An attribute of a MetaEntity is always read-only in scope; otherwise it inherits
			/// read-only from the parent scope entry.
			/// </summary>
			public override bool IsReadOnly
			{
				get { return Owner.GetParent() is MetaEntity || this.parent.IsReadOnly; }
			}

			private AbstractAttribute Owner
			{
				get { return (AbstractAttribute)OwnerObject; }
			}

			public AbstractAttributeScopeEntry(ScopeEntry parent, AbstractObject context, AbstractAttribute owner) : base(parent, context, owner) { }

			public override string ScopeTreeFolder
			{
				get
				{
					return "Attributes";
				}
			}
		}


		/// <summary>
		/// Scope cache for an attribute; it adds only the entries the base cache adds.
		/// </summary>
		protected class AbstractAttributeScopeCache : AbstractObjectScopeCache
		{
			private AbstractAttribute Owner
			{
				get { return (AbstractAttribute)owner; }
			}

			public AbstractAttributeScopeCache(AbstractAttribute owner) : base(owner)
			{
			}

			protected override void AddEntries()
			{
				base.AddEntries();
			}
		}

	}
}
