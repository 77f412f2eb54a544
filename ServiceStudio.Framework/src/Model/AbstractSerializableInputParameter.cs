/*
 * Holds the merge, import refresh, rename and property-list behaviour of a serializable input
 * parameter whose Description, Type and PreviousTypeValue are set from a matched foreign object
 * during merge. PreviousTypeValue remembers a type that could not be bound. InnerRefreshState
 * later uses it after import or merge to find a matching type, or registers it with the owning
 * eSpace as an unresolved named reference. Property descriptor lists are built once and cached in
 * static fields shared by every instance. Renaming may also change the data type, and
 * compilation-interface invalidation is passed on to the synthetic parameters that wrap this one.
 */
using System;
using System.Collections.Generic;
using BridaNia.Model;
using BridaNia.RuntimeCommon;
using ServiceStudio.CopyPaste;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.Hashes;
using ServiceStudio.Model;
using System.Linq;
using ServiceStudio.Common.FeatureManagement;

namespace ServiceStudio.Model
{
	public static partial class Variables
	{
		public abstract partial class AbstractSerializableInputParameter : AbstractInputParameter, IObjectWithDescription
		{
			/// <summary>
			/// Static caches, built lazily on first access and shared by all instances and
			/// subclasses that do not override the collection properties.
			/// </summary>
			private static List<IPropertyDescriptor> specificProperties;
			private static List<IPropertyDescriptor> inheritedProperties;
			private static List<IPropertyDescriptor> propertyCollection;
			/// <summary>
			/// Raises update events only for the properties the merge actually wrote, as reported
			/// by wasSet.
			/// </summary>
			protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
			{
				// Very important that the base is invoked first, as the base is the AbstractObject, which cannot have its property update event raised before the owner (AbstractContainer).
				base.CallEventsForMergedProperties(wasSet);
				if (wasSet(DescriptionPropertyMetadata))
				{
					OnPropertyUpdate(DescriptionPropertyMetadata);
				}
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
			/// PreviousTypeValue is merged before Type on purpose, because the Type step can
			/// overwrite it with a fresh PreviousValue when the foreign type has no usable local
			/// counterpart.
			/// </summary>
			internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
			{
				base.MergeRegularProperties(skippedProperties);
				var foreignObject = (AbstractSerializableInputParameter)Match.ForeignObject;
				// PreviousType
				if (Match.SkipProperty(PreviousTypeValuePropertyMetadata))
				{
					// Skipped properties are collected so the caller knows which values were left
					// untouched.
					skippedProperties.Add(PreviousTypeValuePropertyMetadata);
				}
				else
				{
					SetPreviousTypeValue(foreignObject.PreviousTypeValue, SetReason.Merge);
				}
				// Description
				if (Match.SkipProperty(DescriptionPropertyMetadata))
				{
					skippedProperties.Add(DescriptionPropertyMetadata);
				}
				else
				{
					SetDescription(foreignObject.Description, SetReason.Merge);
				}
				// Type
				if (Match.SkipProperty(TypePropertyMetadata))
				{
					skippedProperties.Add(TypePropertyMetadata);
				}
				else
				{
					// pattern copied from AbstractSerializableOutputParameter
					var foreignType = foreignObject.Type;
					// Maps the foreign type to its local match. A zombie match counts as no match.
					var newType = foreignType == null ? null : (AbstractSerializableType) MatchTree.ForeignToLocal(foreignType);
					if (newType != null && newType.IsZombie)
					{
						newType = null;
					}
					if (newType == null && foreignType != null)
					{
						// Keeps the foreign type's identity so it can be rebound by name later. It
						// is set before SetType so that a null type still leaves a previous value
						// behind.
						PreviousTypeValue = new PreviousValue(this, foreignType);
					}
					SetType(newType, SetReason.Merge);
				}
			}

			/// <summary>
			/// Runs after import or merge. A valid bound type makes the previous value obsolete.
			/// Otherwise the descriptor looks for a type by the previous value's name, and if none
			/// is found, the eSpace is told to track the unresolved name.
			/// </summary>
			protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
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
									// Registering the name lets a later rename or added type
									// rebind this parameter.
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
					// Runs after the resolution above, so coercion sees the final Type while still
					// keeping any previous value.
					TypePropertyDescriptor.CoerceValueAndKeepPrevious(this);
				}
			}

			/// <summary>
			/// Both description members simply expose the local Description property and its
			/// metadata.
			/// </summary>
			PropertyMetadata IObjectWithDescription.DescriptionPropertyMetadata
			{
				get { return DescriptionPropertyMetadata; }
			}

			string IObjectWithDescription.CompleteDescription
			{
				get { return Description; }
			}

			protected override void InnerOnBeforeNameChange(string oldName, string newName, SetReason reason)
			{
				base.InnerOnBeforeNameChange(oldName, newName, reason);
				if (reason != SetReason.Merge)
				{
					// When the feature flag is on, an import that is not a load also blocks the
					// automatic type change.
					bool innerChangeAllowed = FeaturesProvider.Values.UseExecuteDuringLoadOrImportForAcknowledgeNewChildOnImporter ? (!IsLoadingOrImporting && !IsImporting) : !IsLoadingOrImporting;
					if (reason == SetReason.PropertyChanged && !IsReadOnly && innerChangeAllowed && !PropertyIsReadOnly(TypePropertyDescriptor))
					{
						// Guesses a type from the new name. If the guess is rejected or null, the
						// current Type is kept.
						Type = (AbstractSerializableType)FilterValidType(this.GetTypeBasedOnName<AbstractSerializableType>(oldName, newName))?? Type;
					}
				}
			}

			protected override List<IPropertyDescriptor> SpecificPropertyCollection
			{
				get
				{
					if (specificProperties == null)
					{
						specificProperties = new List<IPropertyDescriptor>()
						{
							DescriptionPropertyDescriptor,
							TypePropertyDescriptor,
							IsMandatoryPropertyDescriptor
						};
					}
					return specificProperties;
				}
			}

			protected override List<IPropertyDescriptor> PropertyCollection
			{
				get
				{
					// Locks on the type object so only one thread builds the shared combined list.
					lock (typeof(AbstractSerializableInputParameter))
					{
						if (inheritedProperties == null)
						{
							inheritedProperties = new List<IPropertyDescriptor>()
							{
								NamePropertyDescriptor,
								DefaultValuePropertyDescriptor
							};
						}
						if (propertyCollection == null)
						{
							propertyCollection = new List<IPropertyDescriptor>();
							propertyCollection.AddRange(inheritedProperties);
							propertyCollection.AddRange(SpecificPropertyCollection);

							// The combined list is inherited descriptors followed by specific
							// ones, then reordered once. Later calls return the same cached
							// instance.
							CustomizePropertiesOrder(propertyCollection);
						}
						return propertyCollection;
					}
				}
			}

			protected override void InvalidateDependentsOnCompilationInterfaceHashInvalidated()
			{
				base.InvalidateDependentsOnCompilationInterfaceHashInvalidated();
				// Synthetic input parameters that wrap this parameter embed its interface, so
				// their compilation-interface hashes are invalidated too.
				ReferersOfType<SyntheticInputParameter>().Where (e => e.ConcreteInputParameter == this).Apply (o => o.InvalidateHashes(HashType.CompilationInterface));
			}

			public override PropertyMetadata GetNamePropertyMetadata()
			{
				// Parameters owned by a service API method or a reference web screen use the
				// signature-specific name metadata.
				if (GetParent() is IServiceAPIMethod || GetParent() is ReferenceWebScreen)
				{
					return NamePropertyMetadataOverrideForSignature;
				}
				else
				{
					return base.GetNamePropertyMetadata();
				}
			}
		}
	}
}
