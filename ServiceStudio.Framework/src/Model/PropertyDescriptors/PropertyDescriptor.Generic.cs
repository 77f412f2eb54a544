using global::ServiceStudio.Commands;
using ServiceStudio.Common.Observability;
using ServiceStudio.Framework.DependencyInjection;
using ServiceStudio.Framework.DependencyInjection.KnownServices;
using ServiceStudio.Merge;
using ServiceStudio.Merge.LCS;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using global::ServiceStudio.Telemetry.Data;
using ServiceStudio.Verify;
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace ServiceStudio.Model.PropertyDescriptors
{
	/// <summary>
	/// Describes a property in a model object. The property is described by its type, C# type and a name. Using a string representation of these three items we should be able to retrieve
	/// the object from the reflection model.
	/// </summary>
	public class PropertyDescriptor<ObjectType, PropType> : PropertyDescriptor, ILoggable
		where ObjectType : IObject
	{
		protected Func<ObjectType, PropType> propertyGetter;
		protected bool canSetValue;
		private readonly Action<ObjectType, PropType> propertySetter;
		private static readonly Logger PropertyLogger;
		/// <summary>
		/// Typed adapter over the untyped base: each IObject overload casts to ObjectType and
		/// forwards to a virtual typed overload, so subclasses override only the typed form.
		/// </summary>
		public PropertyDescriptor(
			PropertyDescriptorInfo info,
			Func<ObjectType, PropertyMetadata> metadataGetter,
			Func<ObjectType, PropType> propertyGetter,
			Action<ObjectType, PropType> propertySetter
			) : base(info, o => metadataGetter?.Invoke((ObjectType) o))
		{
			// Rejects the bare IObject as ObjectType, since the typed overloads would then collide
			// with the untyped ones they are meant to forward from.
			typeof(ObjectType).MustNotBeEqualTo(typeof(IObject));

			// Read-only descriptors keep canSetValue false, which the typed SetValue asserts
			// before calling the setter.
			canSetValue = !info.IsReadOnly;
			this.propertyGetter = propertyGetter;
			this.propertySetter = propertySetter;
		}

		/// <inheritdoc />
		public override Type PropertyCSharpType => typeof(PropType);

		/// <summary>
		/// The default value when it does not depend on an object: the default-value function is called without one.
		/// </summary>
		public PropType DefaultValue => GetDefaultValue(null) is PropType value ? value : default(PropType);

		/// <inheritdoc />
		public override Object GetValue(IObject obj)
		{
			// A custom property can be unknown if its definitions was disabled because of a platform change
			// An unknown custom property is not published in the ssp since the platform which introduced them is not supported anymore
			// For the sake of robustness, we treated custom unknown properties as having no value, i.e. this method returns null
			if ((obj is CustomProperty { IsUnknown: true }) || (obj is ReferenceCustomProperty { IsUnknown: true }))
			{
				return null;
			}

			// The cast throws if obj is not an ObjectType; only unknown custom properties are let
			// through without it.
			return GetValue((ObjectType)obj);
		}

		/// <inheritdoc cref="GetValue(ServiceStudio.Model.Interfaces.IObject)" />
		public virtual PropType GetValue(ObjectType obj)
		{
			return propertyGetter(obj);
		}

		protected virtual bool AllowToSetValueWhenReadOnly => false;
		public override ILCSAtomSequence GetLCSAtomSequence(IObject obj, string value)
		{
			return GetLCSAtomSequence((ObjectType)obj, value);
		}

		protected virtual ILCSAtomSequence GetLCSAtomSequence(ObjectType obj, string propValue)
		{
			return propValue.AsLCSAtomSequence();
		}

		/// <inheritdoc />
		public override CommandResult SetValue(IObject obj, Object propValue)
		{
			// During the property merge steps a value may be written even on a read-only property,
			// so those steps are exempt from the check below.
			bool valueCanBeSetOnMergeStep = ((AbstractObject)obj).MatchTree?.MergeStep is MergeStep.MergeProperties or MergeStep.MergeMergeableProperties;
			bool propertyIsNotReadOnly = !IsReadOnly(obj) || AllowToSetValueWhenReadOnly;

			if (propertyIsNotReadOnly == false && valueCanBeSetOnMergeStep == false)
			{
				// The log is written before the debug assertion so the failure is recorded even in
				// builds where the assertion does nothing.
				PropertyLogger.Log(LogLevel.Error, "SetValue Crash",
								   () => new TelemetryParameters()
								   {
									   { "object", obj.AsAbstractObject.ToLogInfo() },
									   { "property", ToLogInfo() }
								   });

				DebugExtensions.MustBeTrue(propertyIsNotReadOnly);
			}

			// When a confirmation service is registered and refuses the change, nothing is set and
			// null is returned, the same result as a successful set.
			IInteractionConfirmationService interactionConfirmationService = AutoRegistryDependency.Get<IInteractionConfirmationService>()?.SingleOrDefault();
			if (interactionConfirmationService != null && !interactionConfirmationService.CanSetPropertyValue(obj, this, propValue))
			{
				return null;
			}

			return SetValue((ObjectType) obj, propValue);
		}

		/// <inheritdoc cref="SetValue(ServiceStudio.Model.Interfaces.IObject,System.Object)" />
		protected virtual CommandResult SetValue(ObjectType obj, Object propValue)
		{
			// Callers are expected to check CanConvertToModel first; by default only values that
			// are already PropType convert, and a null does not pass this check.
			DebugExtensions.MustBeTrue(CanConvertToModel(obj, propValue));
			return SetValue(obj, ConvertToModel(obj, propValue));
		}

		// Need to overload parameter type so that we can override it
		/// <inheritdoc/>
		public override Boolean CanConvertToModel(IObject obj, Object propValue) => CanConvertToModel((ObjectType)obj, propValue);

		/// <inheritdoc cref="PropertyDescriptor.CanConvertToModel" />
		protected virtual Boolean CanConvertToModel(ObjectType obj, Object propValue) => propValue is PropType;

		/// <inheritdoc />
		public sealed override Boolean IsCompatibleWithPropertyType(IObject obj, Object propValue) => propValue is PropType;

		/// <inheritdoc />
		public override IEnumerable<VerifyMessage> GetVisibleAssociatedVerifyMessages(IObject obj)
		{
			global::ServiceStudio.Presenter.IBaseAggregatorPresenter aggregator = Runtime.Instance.GetAggregator(((ICommandTarget)obj).OwnerESpace);
			return obj.AsAbstractObject.GetVisibleSelfVerifyMessages(aggregator).Where(msg => msg.PropertyNames.Contains(Name));
		}

		/// <inheritdoc cref="ConvertToModel(System.Object)" />
		protected virtual PropType ConvertToModel(ObjectType obj, Object propValue) => (PropType) propValue;

		/// <inheritdoc cref="SetValue(System.Object)" />
		protected virtual CommandResult SetValue(ObjectType obj, PropType propValue)
		{
			DebugExtensions.MustBeTrue(canSetValue);
			propertySetter(obj, propValue);
			return null;
		}

		protected override String GetStringRepresentation(IObject obj, Object propValue, global::ServiceStudio.PluginAPI.Model.IContext context, Boolean forPredefinedValue, Boolean withExtraInfo)
		{
			// A value of some other type, such as a PreviousValue handled by a subclass, is shown
			// through its own ToString instead of the typed cast below.
			if (propValue != null && (!(propValue is PropType)))
			{
				return propValue.ToString();
			}

			return InnerGetStringRepresentation((ObjectType)obj, (PropType)propValue, context, forPredefinedValue, withExtraInfo);
		}

		/// <inheritdoc cref="PropertyDescriptor.GetStringRepresentation" />
		protected virtual String InnerGetStringRepresentation(ObjectType obj, PropType propValue, global::ServiceStudio.PluginAPI.Model.IContext context, Boolean forPredefinedValue, Boolean withExtraInfo)
		{
			// A string override supplied by the object wins over the value; with a null obj or
			// value and no override the result is null.
			String value = obj?.AsAbstractObject.GetStringRepresentationOverrideForProperty(this);
			return value ?? propValue?.ToString();
		}

		/// <inheritdoc />
		public override Icon GetIconForValue(Object propValue)
		{
			// The cast throws when propValue is of another type; null converts only for reference
			// or nullable PropType.
			return GetIconForValue((PropType)propValue);
		}

		/// <inheritdoc cref="PropertyDescriptor.GetIconForValue" />
		protected virtual Icon GetIconForValue(PropType propValue)
			=> Icon.Empty;

		/// <inheritdoc />
		protected override Boolean HasPredefinedValuesIgnoringProviders(IObject obj) => HasPredefinedValuesIgnoringProviders((ObjectType)obj);

		/// <inheritdoc cref="PropertyDescriptor.HasPredefinedValuesIgnoringProviders(ServiceStudio.Model.Interfaces.IObject)" />
		protected virtual Boolean HasPredefinedValuesIgnoringProviders(ObjectType obj) => false;

		/// <inheritdoc />
		protected override IEnumerable<PredefinedValue> GetPredefinedValuesIgnoringProviders(IObject obj, global::ServiceStudio.PluginAPI.Model.IContext context) =>
			GetPredefinedValuesIgnoringProviders((ObjectType)obj, context);

		/// <inheritdoc cref="PropertyDescriptor.GetPredefinedValuesIgnoringProviders(ServiceStudio.Model.Interfaces.IObject,Composition.IContext)" />
		protected virtual IEnumerable<PredefinedValue> GetPredefinedValuesIgnoringProviders(ObjectType obj, global::ServiceStudio.PluginAPI.Model.IContext context)
		{
			return Enumerable.Empty<PredefinedValue>();
		}

		/// <inheritdoc />
		protected override IEnumerable<VerifyMessage> GetMandatoryVerifyMessages(IObject obj) => GetMandatoryVerifyMessages((ObjectType)obj);

		/// <inheritdoc cref="PropertyDescriptor.GetMandatoryVerifyMessage(IObject)" />
		protected virtual IEnumerable<VerifyMessage> GetMandatoryVerifyMessages(ObjectType obj)
		{
			// The message names the owning object only when the object is referred to by name and
			// its kind asks for the name in messages.
			if (obj is IReferedByName && obj.AsAbstractObject.AbstractObjectKind.IncludeNameInPropertyMessage)
			{
				return new VerifyMessage(
					obj, this, VerifyMessageId.RequiredPropertyValue_PropertyIn, GetDisplayName(obj), obj.DisplayNameWithKind()).ToEnumerable();
			}
			else
			{
				return new VerifyMessage(obj, this, VerifyMessageId.RequiredPropertyValue_Property, GetDisplayName(obj)).ToEnumerable();
			}
		}

		/// <inheritdoc />
		protected override Boolean SkipMandatoryValidation(IObject obj) => SkipMandatoryValidation((ObjectType)obj);

		/// <inheritdoc cref="PropertyDescriptor.SkipMandatoryValidation" />
		protected virtual Boolean SkipMandatoryValidation(ObjectType obj)
		{
			// Defer to the object instead of having tons of boilerplate overrides for each and every mandatory property
			return obj.AsAbstractObject.SkipMandatoryValidationOverride(this);
		}

		/// <inheritdoc />
		protected override Boolean IsEmpty(IObject obj, Object value) => IsEmpty((ObjectType)obj, (PropType)value);

		/// <inheritdoc cref="PropertyDescriptor.IsEmpty" />
		protected virtual Boolean IsEmpty(ObjectType obj, PropType value) => value == null;

		/// <inheritdoc />
		public override string ToString() => Name + "[" + PropertyCSharpType?.ToString() + "]";

		/// <inheritdoc />
		public override int GetHashCode()
		{
			// Hash uses the same four parts that Equals compares, so equal descriptors hash alike
			// regardless of their generic arguments.
			return ObjectUtils.GetHashCodeBasedOnParts(new object[] { Name, PropertyType, PropertyCSharpType, Indentation });
		}

		/// <inheritdoc />
		public override bool Equals(object obj)
		{
			// Equality ignores the concrete class and ObjectType: two descriptors with the same
			// name, property type, C# type and indentation are equal.
			if (!(obj is PropertyDescriptor other))
				return false;

			return Name == other.Name &&
				PropertyType == other.PropertyType &&
				PropertyCSharpType == other.PropertyCSharpType &&
				Indentation == other.Indentation;
		}

		public string ToLogInfo()
		{
			return GetType().FullName + " " + Name + ")";
		}

		static PropertyDescriptor()
		{
			// One logger per closed generic type, since static members are separate for each
			// ObjectType and PropType pair.
			PropertyLogger = new Logger("3e53875f-ae4a-5a4a-b77d-9d427d2b840e", Runtime.Instance);
		}
	}
}
