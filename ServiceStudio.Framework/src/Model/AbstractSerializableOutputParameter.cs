/*
 * Implements the data-type property of serializable output parameters: setting, undo capture,
 * referer tracking, serialization, merge, import refresh and rebinding by name. Type holds the
 * bound type. PreviousTypeValue remembers a type that was lost or could not be resolved, and while
 * set it is registered with the owning eSpace as a named reference. SetType and
 * SetPreviousTypeValue keep that registry, the type's referer list and property events in step
 * under the write lock. Load, undo-deserialize and cleanup paths write the fields directly, which
 * skips that bookkeeping. When a type with a matching name appears later, Rebind or
 * InnerRefreshState resolves the stored previous value and clears it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model;
using BridaNia.Model.Types;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.Hashes;
using ServiceStudio.Common.FeatureManagement;
using BridaNia.ObjectKeys;
using ServiceStudio.Merge;
using IObject = ServiceStudio.Model.Interfaces.IObject;

namespace ServiceStudio.Model
{
	public static partial class Variables
	{
		public abstract partial class AbstractSerializableOutputParameter: AbstractOutputParameter, IOutputParameterSignature, IObjectWithTypeProperty, IObjectWithPropertiesReferedByName, IParameterSignature
		{
			/// <summary>
			/// Raw field accessors, given to CreateChangeField so it can read and write the backing
			/// fields directly without going through SetType's side effects.
			/// </summary>
			private static readonly Func<AbstractSerializableOutputParameter, AbstractSerializableType> _typeGetter;
			private static readonly Func<AbstractSerializableOutputParameter, PreviousValue> _previousTypeValueGetter;
			private static readonly Action<AbstractSerializableOutputParameter, AbstractSerializableType> _typeSetter;
			private static readonly Action<AbstractSerializableOutputParameter, PreviousValue> _previousTypeValueSetter;
			/// <summary>
			/// Per-instance cache of the full descriptor list, filled on first access.
			/// </summary>
			private IEnumerable<PropertyDescriptor> properties;
			private static List<IPropertyDescriptor> specificProperties;
			ITypeSignature IParameterSignature.DataType
			{
				get { return Type; }
			}

			public abstract AbstractSerializableOutputParameterKind AbstractSerializableOutputParameterKind { get; }

			/// <summary>
			/// Sealed so every subclass reports its kind only through
			/// AbstractSerializableOutputParameterKind.
			/// </summary>
			public sealed override AbstractOutputParameterKind AbstractOutputParameterKind
			{
				get { return AbstractSerializableOutputParameterKind; }
			}

			/// <summary>
			/// No-op when the value is unchanged. HandleTypeChange is computed from the old and new
			/// types before the field changes, and its actions run only after the update event.
			/// </summary>
			private void SetType(AbstractSerializableType value, SetReason reason)
			{
				if (_type != value)
				{
					EnterWriteLock();
					try
					{
						var typeChangedActions = AbstractType.HandleTypeChange(this, _type, value);
						var prevType = _type;
						// Records the field's state before it is overwritten.
						this.CreateChangeField(_typeGetter, _typeSetter, TypePropertyDescriptor.PropertyCSharpType);
						_type = value;
						if (_type != null)
						{
							// The new type gains this parameter as a referer and the old type
							// loses it.
							_type.AddReferer(this);
						}
						if (prevType != null)
						{
							prevType.RemoveReferer(this);
						}
						if (value == null)
						{
							// Only a replaced reference turns a null type into a remembered
							// PreviousValue, and zombies are excluded. Other reasons with a null
							// value leave PreviousTypeValue as it was. Any non-null type clears
							// it.
							if (reason == SetReason.ReferenceReplaced)
							{
								if (!IsZombie)
								{
									PreviousTypeValue = new PreviousValue(this, prevType);
								}
							}
						}
						else
						{
							PreviousTypeValue = null;
						}
						OnPropertyUpdate(TypePropertyMetadata);
						if(typeChangedActions != null)
						{
							typeChangedActions.Apply(a => a());
						}
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}

			/// <summary>
			/// Keeps the eSpace's named-reference registry matching the field: the old value is
			/// unregistered and the new one registered.
			/// </summary>
			private void SetPreviousTypeValue(PreviousValue value, SetReason reason)
			{
				if (_previousTypeValue != value)
				{
					EnterWriteLock();
					try
					{
						if (_previousTypeValue != null)
						{
							OwnerESpace.UnregisterNamedReference(this, _previousTypeValue);
						}
						this.CreateChangeField(_previousTypeValueGetter, _previousTypeValueSetter, PreviousTypeValuePropertyDescriptor.PropertyCSharpType);
						_previousTypeValue = value;
						if (_previousTypeValue != null)
						{
							OwnerESpace.RegisterNamedReference(this, _previousTypeValue);
						}
						OnPropertyUpdate(PreviousTypeValuePropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}

			public PreviousValue PreviousTypeValue
			{
				get { return _previousTypeValue; }
				protected set { SetPreviousTypeValue(value, SetReason.PropertyChanged); }
			}

			public AbstractSerializableType Type
			{
				get { return _type; }
				set { SetType(value, SetReason.PropertyChanged); }
			}

			/// <summary>
			/// Appends Type and PreviousTypeValue to the base descriptors once, then returns the
			/// same array.
			/// </summary>
			public override IEnumerable<PropertyDescriptor> Properties
			{
				get
				{
					if (properties == null)
					{
						properties = base.Properties.Concat(new PropertyDescriptor[]
							{
								TypePropertyDescriptor,
								PreviousTypeValuePropertyDescriptor
							}).ToArray();
					}
					return properties;
				}
			}

			public override PropertyDescriptor GetPropertyByName(string name)
			{
				if (name == TypePropertyDescriptor.Name)
				{
					return TypePropertyDescriptor;
				}
				else if (name == PreviousTypeValuePropertyDescriptor.Name)
				{
					return PreviousTypeValuePropertyDescriptor;
				}
				else
				{
					return base.GetPropertyByName(name);
				}
			}

			/// <summary>
			/// Mandatory-type checks always run. Full type validation only runs for user-visible
			/// parameters.
			/// </summary>
			protected override void ValidateProperties(Action<VerifyMessage> addMessage)
			{
				base.ValidateProperties(addMessage);
				TypePropertyDescriptor.ValidateMandatory(this, addMessage);
				if (IsUserVisible)
				{
					TypePropertyDescriptor.Validate(this, addMessage, true);
				}
			}
			#region IObjectWithTypeProperty

			ITypePropertyDescriptor IObjectWithTypeProperty.TypePropertyDescriptor
			{
				get { return TypePropertyDescriptor; }
			}

			PropertyMetadata IObjectWithTypeProperty.TypePropertyMetadata
			{
				get { return TypePropertyMetadata; }
			}

			AbstractType IObjectWithTypeProperty.Type
			{
				get { return Type; }
				set { Type = (AbstractSerializableType)value; }
			}

			/// <summary>
			/// Returns null for any type that is not serializable. Callers use that null to reject
			/// candidates.
			/// </summary>
			public AbstractType FilterValidType(AbstractType type)
			{
				return type as AbstractSerializableType;
			}
			#endregion //IObjectWithTypeProperty

			/// <summary>
			/// New parameters default to the eSpace's Text type.
			/// </summary>
			public AbstractSerializableType TypeDefaultValue
			{
				get { return BasicTypes.GetTextType(OwnerESpace); }
			}

			static AbstractSerializableOutputParameter()
			{
				_typeGetter = obj => obj._type;
				_typeSetter = (obj, val) => obj._type = val;
				_previousTypeValueGetter = obj => obj._previousTypeValue;
				_previousTypeValueSetter = (obj, val) => obj._previousTypeValue = val;

				// Metadata is built once per process, and the descriptors below take it through
				// lambdas.
				TypePropertyMetadata = new PropertyMetadata("Type", "DataType", true, "OwnerESpace.GetTextType()", true, true, true, true, false, true, false, true, false, false, false, false, false, false, null);
				PreviousTypeValuePropertyMetadata = new PropertyMetadata("PreviousTypeValue", "", false, string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);

				var nameDefault = AbstractVariable.NamePropertyMetadataDefault;
				// Exact copy of the default name metadata except for two flags, which are replaced
				// with fixed values. GetNamePropertyMetadata returns it for signature-style
				// owners.
				NamePropertyMetadataOverrideForServiceAPIMethod = new PropertyMetadata(nameDefault.Name, nameDefault.DocName, nameDefault.DocSummary, nameDefault.DefaultValue,
					nameDefault.AffectsValidation, nameDefault.AffectsReferersValidation, nameDefault.AffectsRefererExpressionsTypes, nameDefault.AffectsScopeChildren,
					nameDefault.IsInfoOnly, nameDefault.AffectsCompilationInterface, false, true, nameDefault.IgnoreForDiff, nameDefault.IgnoreForMerge,
					nameDefault.IsUserState, nameDefault.IgnoreForFP, nameDefault.IncludeForDiff, nameDefault.ExcludeFromAutoDoc, nameDefault.KindToCreateForEmptyProperty);

				// Unlike the raw field delegates, these go through the public properties, so
				// descriptor writes trigger SetType and SetPreviousTypeValue bookkeeping.
				Func<AbstractSerializableOutputParameter, AbstractSerializableType> typeGetter = obj => obj.Type;
				Action<AbstractSerializableOutputParameter, AbstractSerializableType> typeSetter = (obj, val) => obj.Type = val;
				Func<AbstractSerializableOutputParameter, PreviousValue> previousTypeValueGetter = obj => obj.PreviousTypeValue;
				Action<AbstractSerializableOutputParameter, PreviousValue> previousTypeValueSetter = (obj, val) => obj.PreviousTypeValue = val;

				TypePropertyDescriptor = new TypePropertyDescriptor<AbstractSerializableOutputParameter, AbstractSerializableType>(
					new PropertyDescriptorInfo(PropertyType.DataType, "Type", "Data Type", null, null, false, false, false, true, true, false, false,
						(IObject obj) => ((AbstractSerializableOutputParameter)obj).TypeDefaultValue, null),
					o => TypePropertyMetadata,
					typeGetter, typeSetter, previousTypeValueGetter, previousTypeValueSetter);

				PreviousTypeValuePropertyDescriptor = new PreviousValuePropertyDescriptor<AbstractSerializableOutputParameter>(
					new PropertyDescriptorInfo(PropertyType.PreviousValue, "PreviousTypeValue", "PreviousTypeValue", null, null, true, false, false, false, false, false, false,
						(IObject obj) => null, null),
					o => PreviousTypeValuePropertyMetadata,
					previousTypeValueGetter, TypePropertyDescriptor);
			}

			#region Serialization/Deserialization support

			/// <summary>
			/// Constructors that take a parent assign the default Text type under the write lock.
			/// The key-only constructor leaves Type null.
			/// </summary>
			protected AbstractSerializableOutputParameter(AbstractObject parent, string name)
				: base(parent, name)
			{
				EnterWriteLock();
				try
				{
					InitializeDefaultValues();
				}
				finally
				{
					ExitWriteLock();
				}
			}

			protected AbstractSerializableOutputParameter(ObjectKey key)
				: base(key)
			{ }

			protected internal AbstractSerializableOutputParameter(AbstractObject parent, ObjectKey key, string name)
				: base(parent, key, name)
			{
				EnterWriteLock();
				try
				{
					InitializeDefaultValues();
				}
				finally
				{
					ExitWriteLock();
				}
			}

			private void InitializeDefaultValues()
			{
				if (Type == null)
				{
					Type = TypeDefaultValue;
				}
			}


			/// <summary>
			/// Undo restore reads both fields straight from the stream, with no referer or
			/// named-reference bookkeeping.
			/// </summary>
			protected AbstractSerializableOutputParameter(IUndoDeserializer reader)
				: base(reader)
			{
				reader.Read(out this._type);
				reader.Read(out this._previousTypeValue);
			}

			public override void Serialize(IBinarySerializer writer)
			{
				base.Serialize(writer);
				if (writer.ShouldSerialize(TypePropertyMetadata)) {
					writer.Write (_type);
				}

				if (writer.ShouldSerialize(PreviousTypeValuePropertyMetadata)) {
					writer.Write (_previousTypeValue);
				}

				// For interface hashing, the type's own compilation-interface hash is mixed in, or
				// Guid.Empty when there is no type. Changing the type's interface therefore
				// changes this parameter's hash.
				if (writer.ForCompilationInterfaceHash)
					writer.Write(Type == null ? Guid.Empty : Type.GetHash(HashType.CompilationInterface).Value);
			}

			public override void LoadPropertyAttributes(IObjectAttributeReader loader)
			{
				base.LoadPropertyAttributes(loader);
				// Load assigns fields directly, so no events or referer updates happen during
				// load.
				this._type = loader.LoadReference<AbstractSerializableType>(this, TypePropertyMetadata);
				this._previousTypeValue = loader.GetPreviousValue(PreviousTypeValuePropertyMetadata);
			}

			public override void SavePropertyAttributes(IXmlSerializer saver)
			{
				base.SavePropertyAttributes(saver);
				if (saver.ShouldSave(this, TypePropertyMetadata))
				{
					saver.SaveReference(this, TypePropertyMetadata, PreviousTypeValuePropertyMetadata, _type == null ? null : _type);
				}
				// The previous value is saved only when no type is bound, because a bound type
				// makes the remembered name redundant.
				if (saver.ShouldSave(this, PreviousTypeValuePropertyMetadata) && _previousTypeValue != null && _type == null)
				{
					saver.AddAttribute(PreviousTypeValuePropertyMetadata, _previousTypeValue);
				}
			}

			public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
			{
				base.ReplaceReferences(previousObject, newObject);
				// Acts only when the replaced object is the current type. A replacement that is
				// not a serializable type becomes null, and SetType then records the old type as
				// PreviousTypeValue.
				if ((_type != null) && (previousObject == _type))
				{
					var newType = newObject as AbstractSerializableType;
					SetType(newType, SetReason.ReferenceReplaced);
				}
			}

			public override void CleanupReferences(AbstractObject previousObject)
			{
				base.CleanupReferences(previousObject);
				// Requires change tracking to be off, and clears the field without touching
				// referers.
				OwnerESpace.TrackChanges.MustBeFalse();
				if ((_type != null) && (previousObject == _type))
				{
					_type = null;
				}
			}

			public override IEnumerable<AbstractObject> ReferedObjects
			{
				get
				{
					foreach (AbstractObject obj in base.ReferedObjects)
					{
						yield return obj;
					}
					if (_type != null)
					{
						yield return _type;
					}
				}
			}

			bool IObjectWithPropertiesReferedByName.Rebind(IReferedByName renamedObj)
			{
				return Rebind (renamedObj);
			}

			/// <summary>
			/// Returns true when there is nothing to rebind, meaning no previous value or no
			/// case-insensitive name match. For example, previous name "Customer" and renamed
			/// object "customer" match. A match that is not a serializable type, or that fails the
			/// reference-name or validity checks, returns false.
			/// </summary>
			protected virtual bool Rebind(IReferedByName renamedObj)
			{
				bool result = true;
				string nameUsedInReference = renamedObj.AsAbstractObject.GetNameUsedInReference(this);
				string name = renamedObj.AsAbstractObject.Name;
				if (PreviousTypeValue != null && StringUtils.EqualsIgnoreCase(name, PreviousTypeValue.PreviousName))
				{
					var rebindObj = renamedObj as AbstractSerializableType;
					if (rebindObj == null)
					{
						result = false;
					}
					else if (StringUtils.EqualsIgnoreCase(nameUsedInReference, PreviousTypeValue.PreviousNameUsedInReference) && TypePropertyDescriptor.IsValid (this, renamedObj) && IsValidValueForPropertyRebind(TypePropertyDescriptor, renamedObj))
					{
						Type = rebindObj;
						// Setting Type already clears the previous value in SetType. This
						// assignment repeats that explicitly.
						PreviousTypeValue = null;
					}
					else
					{
						result = false;
					}
				}
				return result;
			}

			IEnumerable<string> IObjectWithPropertiesReferedByName.UnboundReferencesNames
			{
				get
				{
					return UnboundReferencesNames;
				}
			}

			/// <summary>
			/// Yields at most one name: the unresolved previous type name.
			/// </summary>
			protected virtual IEnumerable<string> UnboundReferencesNames
			{
				get
				{
					if (PreviousTypeValue != null)
						yield return PreviousTypeValue.PreviousName;
				}
			}

			/// <summary>
			/// Raises update events only for properties the merge wrote.
			/// </summary>
			protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
			{
				// Very important that the base is invoked first, as the base is the AbstractObject, which cannot have its property update event raised before the owner (AbstractContainer).
				base.CallEventsForMergedProperties(wasSet);
				if (wasSet(TypePropertyMetadata))
				{
					OnPropertyUpdate(TypePropertyMetadata);
				}
				if (wasSet(PreviousTypeValuePropertyMetadata))
				{
					OnPropertyUpdate(PreviousTypeValuePropertyMetadata);
				}
			}

			/// <summary>
			/// PreviousTypeValue is merged first, because the Type step below may replace it with
			/// the foreign type's identity.
			/// </summary>
			internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
			{
				base.MergeRegularProperties(skippedProperties);
				var foreignObject = (AbstractSerializableOutputParameter)Match.ForeignObject;
				// PreviousTypeValue
				if (Match.SkipProperty(PreviousTypeValuePropertyMetadata))
				{
					skippedProperties.Add(PreviousTypeValuePropertyMetadata);
				}
				else
				{
					SetPreviousTypeValue(foreignObject.PreviousTypeValue, SetReason.Merge);
				}
				// Type
				if (Match.SkipProperty(TypePropertyMetadata))
				{
					skippedProperties.Add(TypePropertyMetadata);
				}
				else
				{
					var foreignType = foreignObject.Type;
					// A zombie local match is treated as unmatched.
					var newType = foreignType == null ? null : (AbstractSerializableType)MatchTree.ForeignToLocal(foreignType);
					if (newType != null && newType.IsZombie)
					{
						newType = null;
					}
					if (newType == null && foreignType != null)
					{
						// Set before SetType. SetType with a null value and the Merge reason
						// leaves it in place, while a non-null value clears it.
						PreviousTypeValue = new PreviousValue(this, foreignType);
					}
					SetType(newType, SetReason.Merge);
				}
			}
			/// <summary>
			/// Same resolution as in the input parameter: keep a valid type, otherwise look up by
			/// previous value, and if nothing is found, register the name with the eSpace.
			/// </summary>
			protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, global::ServiceStudio.Import.IImportAdditionalData> additionalDataGetter)
			{
				base.InnerRefreshState(reason, wasSet, additionalDataGetter);
				if ((reason == RefreshReason.ImportedObject) || (reason == RefreshReason.MergedObject))
				{
					if ((PreviousTypeValue != null) && !IsZombie)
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
								{
									OwnerESpace.RegisterNamedReference(this, PreviousTypeValue);
								}
								else
								{
									PreviousTypeValue = null;
								}
							}
						}
						else
						{
							Type = TypePropertyDescriptor.GetValueByPreviousValue(this, PreviousTypeValue);
							if (Type == null)
							{
								OwnerESpace.RegisterNamedReference(this, PreviousTypeValue);
							}
							else
							{
								PreviousTypeValue = null;
							}
						}
					}
				}
				if ((reason == RefreshReason.ImportedObject) || (reason == RefreshReason.MergedObject))
				{
					// Runs after resolution so coercion works on the final Type while keeping any
					// previous value.
					TypePropertyDescriptor.CoerceValueAndKeepPrevious(this);
				}
			}

			#endregion //Serialization/Deserialization support

			protected override void InnerOnBeforeNameChange(string oldName, string newName, SetReason reason)
			{
				base.InnerOnBeforeNameChange(oldName, newName, reason);
				if (reason != SetReason.Merge)
				{
					bool innerChangeAllowed = FeaturesProvider.Values.UseExecuteDuringLoadOrImportForAcknowledgeNewChildOnImporter ? (!IsLoadingOrImporting && !IsImporting) : !IsLoadingOrImporting;
					// Only user-driven renames of editable parameters, with an editable Type,
					// outside loading or importing, may change the type. The feature flag decides
					// whether plain imports also block it.
					if (reason == SetReason.PropertyChanged && !IsReadOnly && innerChangeAllowed && !PropertyIsReadOnly(TypePropertyDescriptor))
					{
						// A type guessed from the new name replaces Type only if FilterValidType
						// accepts it. Otherwise the current Type stays.
						Type = (AbstractSerializableType)FilterValidType(this.GetTypeBasedOnName<AbstractSerializableType>(oldName, newName))?? Type;
					}
				}
			}

			/// <summary>
			/// Lazily cached and shared by all instances. It holds only the Type descriptor.
			/// </summary>
			protected override List<IPropertyDescriptor> SpecificPropertyCollection
			{
				get
				{
					if (specificProperties == null)
					{
						specificProperties = new List<IPropertyDescriptor>()
						{
							TypePropertyDescriptor
						};
					}
					return specificProperties;
				}
			}
		}
	}
}
