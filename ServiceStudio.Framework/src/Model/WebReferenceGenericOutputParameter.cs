/*
 * Exposes a web-reference output parameter through the public API's IParameter and
 * IOutputParameter interfaces, with each member forwarding to the model's own Type, Name,
 * Metadata, DefaultValue and Description. It also holds the guarded setter for the original
 * description, which works under the write lock and records an undo step before changing the
 * field.
 */
using BridaNia.Internal.Db;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.Expressions;
using ServiceStudio.Hashes;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using ServiceStudio.Scope;
using ServiceStudio.ModelFeatures;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using System;

namespace ServiceStudio.Model
{
	public static partial class Variables
	{
		public sealed partial class WebReferenceGenericOutputParameter : AbstractGenericOutputParameter
		{
			#region ApiTypes
			#region IParameter
			BridaNia.Model.Types.ITypeSignature BridaNia.Model.IParameter.DataType
			{
				get
				{
					return this.Type;
				}

				set
				{
					// The incoming type signature is converted to the model's AbstractType with
					// TryCast before being assigned.
					this.Type = API.V1.ModelExtensions.TryCast<AbstractType>(this, value, "DataType");
				}
			}

			string BridaNia.Model.IParameter.Name
			{
				get
				{
					return this.Name;
				}

				set
				{
					// Goes through SetName rather than assigning a field, so the model's own name
					// handling applies.
					this.SetName(value);
				}
			}

			BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.IParameter.Metadata
			{
				get
				{
					// Wraps the Metadata collection in an API sequence, passing a delegate that
					// returns it plus an identity mapping for its items.
					return new API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c);
				}
			}

			T BridaNia.Model.IParameter.CreateMetadata<T>(string name, string managedBy)
			{
				// Creates the metadata object through the model factory with this parameter as
				// owner and the given name and managedBy.
				return API.ModelFactory.Create<T>(this, null, name, managedBy);
			}
			#endregion

			#region IOutputParameter
			BridaNia.Model.IExpression BridaNia.Model.IOutputParameter.DefaultValue
			{
				get
				{
					return this.DefaultValue;
				}
			}

			void BridaNia.Model.IOutputParameter.SetDefaultValue(string value)
			{
				this.SetDefaultValue(value);
			}

			string BridaNia.Model.IOutputParameter.Description
			{
				get
				{
					return this.Description;
				}

				set
				{
					this.Description = value;
				}
			}
			#endregion

			#endregion
			public sealed override AbstractGenericOutputParameterKind AbstractGenericOutputParameterKind
			{
				get
				{
					return Variables.AbstractGenericOutputParameterKind<Kind>.Instance;
				}
			}

			/// <summary>
			/// The value is normalized before the comparison, so input that differs only by
			/// empty-string or newline form counts as unchanged and produces no undo step or update
			/// event.
			/// </summary>
			private void SetOriginalDescription(string value, SetReason reason)
			{
				value = value.FixEmptyStringAndNormalizeNewLines();
				if(_originalDescription != value)
				{
					EnterWriteLock();
					try
					{
						// The undo change is registered inside the write lock before the field is
						// assigned, and the lock is released in finally even if the update throws.
						Undo.Operations.CreateChangeField(this, _originalDescriptionGetter, _originalDescriptionSetter, OriginalDescriptionPropertyDescriptor.PropertyCSharpType);
						_originalDescription = value;
						OnPropertyUpdate(OriginalDescriptionPropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}
		}
	}
}
