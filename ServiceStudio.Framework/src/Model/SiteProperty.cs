/*
 * Holds the model object for a site property: a global variable with a read-only flag, a constant
 * data type, a remembered unresolved type name, a secret flag, a multi-tenant setting and an
 * optional folder. The static constructor builds field accessors, per-property metadata and
 * property descriptors once, and every instance shares them for undo serialization, XML load and
 * save, merge and refresh. When a merge cannot map the type to a local object, the type's name is
 * kept in PreviousTypeValue. Rebind or InnerRefreshState later restores Type from that name and
 * then clears PreviousTypeValue. The undo reader must read fields in the same order Serialize
 * writes them.
 */
using System;
using System.Collections.Generic;
using BridaNia.Model.Implementation;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using ServiceStudio.Expressions;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Commands;
using ServiceStudio.Undo;
using ServiceStudio.Scope;
using System.Collections;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Concurrency;
using BridaNia.ObjectKeys;
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.ModelFeatures;
using ServiceStudio.PluginAPI;
using ServiceStudio.Properties;
using ServiceStudio.Merge;
using ServiceStudio.Common.FeatureManagement;

namespace ServiceStudio.Model
{
	public static partial class Variables
	{
		public sealed partial class SiteProperty: AbstractGlobalVariable, BridaNia.Model.Data.ISiteProperty, IObjectWithPropertiesReferedByName, IObjectWithModelFolder
		{
			/// <summary>
			/// These delegates read and write the backing fields directly and bypass the property
			/// setters, unlike the local accessors built in the static constructor.
			/// </summary>
			private static readonly Func<SiteProperty, bool> _isReadOnlySitePropertyGetter;
			private static readonly Func<SiteProperty, AbstractConstantDBType> _typeGetter;
			private static readonly Func<SiteProperty, PreviousValue> _previousTypeValueGetter;
			private static readonly Func<SiteProperty, bool> _isSecretGetter;
			private static readonly Func<SiteProperty, BooleanWithInheritance> _isMultitenantGetter;
			private static readonly Func<SiteProperty, AbstractModelFolder> _folderGetter;
			private static readonly Action<SiteProperty, bool> _isReadOnlySitePropertySetter;
			private static readonly Action<SiteProperty, AbstractConstantDBType> _typeSetter;
			private static readonly Action<SiteProperty, PreviousValue> _previousTypeValueSetter;
			private static readonly Action<SiteProperty, bool> _isSecretSetter;
			private static readonly Action<SiteProperty, BooleanWithInheritance> _isMultitenantSetter;
			private static readonly Action<SiteProperty, AbstractModelFolder> _folderSetter;
			/// <summary>
			/// Each property's metadata is the key that serializers, the XML loader and saver,
			/// merge skipping and update events use to name that property.
			/// </summary>
			public static readonly PropertyMetadata IsReadOnlySitePropertyPropertyMetadata;
			public static readonly PropertyMetadata TypePropertyMetadata;
			public static readonly PropertyMetadata PreviousTypeValuePropertyMetadata;
			public static readonly PropertyMetadata IsSecretPropertyMetadata;
			public static readonly PropertyMetadata IsMultitenantPropertyMetadata;
			public static readonly PropertyMetadata FolderPropertyMetadata;
			/// <summary>
			/// These are the descriptors this type offers for editing, and
			/// SpecificPropertyCollection lists them in display order.
			/// </summary>
			public static readonly BooleanPropertyDescriptor<SiteProperty> IsReadOnlySitePropertyPropertyDescriptor;
			public static readonly TypePropertyDescriptor<SiteProperty, AbstractConstantDBType> TypePropertyDescriptor;
			public static readonly PreviousValuePropertyDescriptor<SiteProperty> PreviousTypeValuePropertyDescriptor;
			public static readonly IsSecretPropertyDescriptor IsSecretPropertyDescriptor;
			public static readonly EnumPropertyDescriptor<SiteProperty, BooleanWithInheritance> IsMultitenantPropertyDescriptor;
			public static readonly ModelObjectPropertyDescriptor<SiteProperty, AbstractModelFolder> FolderPropertyDescriptor;
			/// <summary>
			/// These lists are built lazily and shared by all instances; PropertyCollection fills
			/// them under a lock on the type.
			/// </summary>
			private static List<IPropertyDescriptor> specificProperties;
			private static List<IPropertyDescriptor> inheritedProperties;
			private static List<IPropertyDescriptor> propertyCollection;
			/// <summary>
			/// The order here matters: PreviousTypeValuePropertyDescriptor receives
			/// TypePropertyDescriptor as an argument, so the Type descriptor must be created first
			/// or the field would still be null.
			/// </summary>
			static SiteProperty()
			{
				_isReadOnlySitePropertyGetter = obj => obj._isReadOnlySiteProperty;
				_isReadOnlySitePropertySetter = (obj, val) => obj._isReadOnlySiteProperty = val;
				_typeGetter = (obj) => obj._type;
				_typeSetter = (obj, val) => obj._type = val;
				_previousTypeValueGetter = (obj) => obj._previousTypeValue;
				_previousTypeValueSetter = (obj, val) => obj._previousTypeValue = val;
				_isSecretGetter = (obj) => obj._isSecret;
				_isSecretSetter = (obj, val) => obj._isSecret = val;
				_isMultitenantGetter = (obj) => obj._isMultitenant;
				_isMultitenantSetter = (obj, val) => obj._isMultitenant = val;
				_folderGetter = (obj) => obj._folder;
				_folderSetter = (obj, val) => obj._folder = val;

				// The arguments are positional flags, so each argument list must keep the
				// parameter order of the PropertyMetadata constructor.
				IsReadOnlySitePropertyPropertyMetadata = new PropertyMetadata( "IsReadOnlySiteProperty", "IsSystem" , true , string.Empty, true, false , false , false , false , false, true, false, false, false, false, false, false, true);
				TypePropertyMetadata = new PropertyMetadata( "Type", "DataType" , true , "OwnerESpace.GetTextType()", true, true , true , true , false , true, false, false, false, false, false, false, false, false);
				PreviousTypeValuePropertyMetadata = new PropertyMetadata( "PreviousTypeValue", "" , false , string.Empty, true, false , false , false , true , false, true, false, false, false, false, false, false, true);
				IsSecretPropertyMetadata = new PropertyMetadata( "IsSecret", "IsSecret" , true , string.Empty, true, false , false , false , false , false, false, false, false, false, false, false, false, false);
				IsMultitenantPropertyMetadata = new PropertyMetadata( "IsMultitenant", "IsMultitenant" , false , string.Empty, true, false , false , false , false , false, false, false, false, false, false, false, false, false);
				FolderPropertyMetadata = new PropertyMetadata( "Folder", "Folder" , true , string.Empty, true, false , false , false , false , false, false, false, false, false, false, false, false, true);

				// These local accessors go through the public properties, so a descriptor's read
				// or write runs the same logic as code that uses the property.
				Func<SiteProperty, bool> IsReadOnlySitePropertyGetter = obj => obj.IsReadOnlySiteProperty;
				Func<SiteProperty, AbstractConstantDBType> TypeGetter = (obj) => obj.Type;
				Action<SiteProperty, AbstractConstantDBType> TypeSetter = (obj, val) => obj.Type = val;
				Func<SiteProperty, PreviousValue> PreviousTypeValueGetter = (obj) => obj.PreviousTypeValue;
				Action<SiteProperty, PreviousValue> PreviousTypeValueSetter = (obj, val) => obj.PreviousTypeValue = val;
				Func<SiteProperty, bool> IsSecretGetter = (obj) => obj.IsSecret;
				Action<SiteProperty, bool> IsSecretSetter = (obj, val) => obj.IsSecret = val;
				Func<SiteProperty, BooleanWithInheritance> IsMultitenantGetter = (obj) => obj.IsMultitenant;
				Action<SiteProperty, BooleanWithInheritance> IsMultitenantSetter = (obj, val) => obj.IsMultitenant = val;
				Func<SiteProperty, AbstractModelFolder> FolderGetter = (obj) => obj.Folder;
				Action<SiteProperty, AbstractModelFolder> FolderSetter = (obj, val) => obj.Folder = val;

				// The setter is null, so this descriptor can read IsReadOnlySiteProperty but
				// cannot change it.
				IsReadOnlySitePropertyPropertyDescriptor = new BooleanPropertyDescriptor<SiteProperty>(
					new PropertyDescriptorInfo(PropertyType.Boolean, "IsReadOnlySiteProperty", "IsReadOnlySiteProperty", null, null, true, false, false, false, false, false, false, obj => false),
					o => IsReadOnlySitePropertyPropertyMetadata, IsReadOnlySitePropertyGetter, null);
				// The Type descriptor also gets the previous-value accessors, which let it store
				// an unresolved reference and resolve it again. Its default comes from each
				// instance's TypeDefaultValue.
				TypePropertyDescriptor = new TypePropertyDescriptor<SiteProperty, AbstractConstantDBType>(
					new PropertyDescriptorInfo(PropertyType.ModelObject, "Type", "Data Type", null, null, false, false, false, true, true, false, false, obj => ((SiteProperty)obj).TypeDefaultValue),
					o => TypePropertyMetadata, TypeGetter, TypeSetter, PreviousTypeValueGetter, PreviousTypeValueSetter);
				// The previous-value descriptor is tied to the Type descriptor, so the pending
				// name is handled as part of the Type property.
				PreviousTypeValuePropertyDescriptor = new PreviousValuePropertyDescriptor<SiteProperty>(
					new PropertyDescriptorInfo(PropertyType.PreviousValue, "PreviousTypeValue", "PreviousTypeValue", null, null, true, false, false, false, false, false, false, obj => null),
					o => PreviousTypeValuePropertyMetadata, PreviousTypeValueGetter, TypePropertyDescriptor);
				// Unlike the other descriptors, this one also receives a model feature argument.
				IsSecretPropertyDescriptor = new IsSecretPropertyDescriptor(
					new PropertyDescriptorInfo(PropertyType.Boolean, "IsSecret", "Is Secret", null, null, false, false, false, true, true, false, false, obj => false, ModelFeatures.ModelFeatures.SitePropertiesSupportsSecretsO11),
					o => IsSecretPropertyMetadata, IsSecretGetter, IsSecretSetter);
				IsMultitenantPropertyDescriptor = new EnumPropertyDescriptor<SiteProperty, BooleanWithInheritance>(
					new PropertyDescriptorInfo(PropertyType.Enum, "IsMultitenant", "Is Multi-tenant", null, "Advanced", false, false, false, true, true, false, false, obj => ((SiteProperty)obj).IsMultitenantDefaultValue),
					o => IsMultitenantPropertyMetadata, IsMultitenantGetter, IsMultitenantSetter);
				FolderPropertyDescriptor = new ModelObjectPropertyDescriptor<SiteProperty, AbstractModelFolder>(
					new PropertyDescriptorInfo(PropertyType.ModelObject, "Folder", "Folder", null, null, false, false, false, false, false, true, false, obj => null),
					o => FolderPropertyMetadata, FolderGetter, FolderSetter);
			}

			/// <summary>
			/// Only unset values are filled in: a null Type becomes TypeDefaultValue, and an Unset
			/// IsMultitenant becomes IsMultitenantDefaultValue. The key-only and undo-reader
			/// constructors do not call this.
			/// </summary>
			private void InitializeDefaultValues()
			{
				if (Type == null)
				{
					Type =  TypeDefaultValue;
				}
				if (IsMultitenant == BooleanWithInheritance.Unset)
				{
					IsMultitenant = IsMultitenantDefaultValue;
				}
			}

            /// <summary>
            /// Casts the ESpace to its parent interface and forwards to the general constructor.
            /// </summary>
            public SiteProperty(ESpace parent, String name, bool isReadOnlySiteProperty) : this((IParent<SiteProperty>) parent, name, isReadOnlySiteProperty)
            { }

			/// <summary>
			/// The write lock covers setting the flag, the defaults and OnAfterInit, and the
			/// finally block releases it even if one of them throws.
			/// </summary>
			public SiteProperty(IParent<SiteProperty> parent, String name, bool isReadOnlySiteProperty): base(parent.AsAbstractObject, name)
			{
				EnterWriteLock();
				try
				{
					IsReadOnlySiteProperty = isReadOnlySiteProperty;
					InitializeDefaultValues();

					OnAfterInit();
				}
				finally
				{
					ExitWriteLock();
				}
			}

			/// <summary>
			/// Only the key is set here; no defaults or OnAfterInit run.
			/// </summary>
			private SiteProperty(ObjectKey key): base(key)
			{ }
			
			/// <summary>
			/// Does the same as the public constructor, but the caller supplies the object key
			/// instead of the base class assigning one.
			/// </summary>
			[ModelAPIConstructor]
			internal SiteProperty( IParent<SiteProperty> parent, ObjectKey key, String name, bool isReadOnlySiteProperty) : base(parent.AsAbstractObject, key, name)
			{
				EnterWriteLock();
				try
				{
					IsReadOnlySiteProperty = isReadOnlySiteProperty;
					InitializeDefaultValues();

					OnAfterInit();
				}
				finally
				{
					ExitWriteLock();
				}
			}

			/// <summary>
			/// The fields are read in the same sequence Serialize writes them; reordering either
			/// method shifts every later field.
			/// </summary>
			public SiteProperty(IUndoDeserializer reader): base(reader)
			{
				reader.Read(out _isReadOnlySiteProperty);
				reader.Read(out _type);
				reader.Read(out _previousTypeValue);
				reader.Read(out _isSecret);
				reader.Read(out _isMultitenant);
				reader.Read(out _folder);
			}

            /// <summary>
            /// Each field is written only when ShouldSerialize accepts its metadata.
            /// </summary>
            public override void Serialize(IBinarySerializer writer)
			{
				base.Serialize(writer);
				if(writer.ShouldSerialize(IsReadOnlySitePropertyPropertyMetadata)) writer.Write(_isReadOnlySiteProperty);
				if(writer.ShouldSerialize(TypePropertyMetadata)) writer.Write(_type);
				if(writer.ShouldSerialize(PreviousTypeValuePropertyMetadata)) writer.Write(_previousTypeValue);
				if(writer.ShouldSerialize(IsSecretPropertyMetadata)) writer.Write(_isSecret);
				if(writer.ShouldSerialize(IsMultitenantPropertyMetadata)) writer.Write(_isMultitenant);
				if(writer.ShouldSerialize(FolderPropertyMetadata)) writer.Write(_folder);
			}

            /// <summary>
            /// Fields are assigned directly rather than through setters, so loading raises no
            /// property updates. Type and Folder are loaded as references through the loader.
            /// </summary>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
			{
				base.LoadPropertyAttributes(loader);

				_isReadOnlySiteProperty = loader.GetBoolean(IsReadOnlySitePropertyPropertyMetadata);
				_type = loader.LoadReference<AbstractConstantDBType>(this, TypePropertyMetadata);
				_previousTypeValue = loader.GetPreviousValue(PreviousTypeValuePropertyMetadata);
				_isSecret = loader.GetBoolean(IsSecretPropertyMetadata);
				_isMultitenant = loader.GetEnum<BooleanWithInheritance>(IsMultitenantPropertyMetadata);
				_folder = loader.LoadReference<AbstractModelFolder>(this, FolderPropertyMetadata);
			}

            public override void SavePropertyAttributes(IXmlSerializer saver)
			{
				base.SavePropertyAttributes(saver);

				if (saver.ShouldSave(this, IsReadOnlySitePropertyPropertyMetadata)) saver.AddAttribute(IsReadOnlySitePropertyPropertyMetadata, _isReadOnlySiteProperty);
				// Type is saved as a reference, with the previous-value metadata passed along. The
				// conditional expression yields _type either way.
				if (saver.ShouldSave(this, TypePropertyMetadata)) saver.SaveReference(this, TypePropertyMetadata, PreviousTypeValuePropertyMetadata, _type == null?null:_type);
				// The previous value gets its own attribute only while it is pending, meaning it
				// exists and Type is null. For example, a merge that could not map the type leaves
				// _type null and _previousTypeValue set, so the attribute is written.
				if (saver.ShouldSave(this, PreviousTypeValuePropertyMetadata) && _previousTypeValue != null && _type == null) saver.AddAttribute(PreviousTypeValuePropertyMetadata, _previousTypeValue);
				if (saver.ShouldSave(this, IsSecretPropertyMetadata)) saver.AddAttribute(IsSecretPropertyMetadata, _isSecret);
				if (saver.ShouldSave(this, IsMultitenantPropertyMetadata)) saver.AddAttribute(IsMultitenantPropertyMetadata, _isMultitenant);
				if (saver.ShouldSave(this, FolderPropertyMetadata)) saver.SaveReference(this, FolderPropertyMetadata, null, _folder == null?null:_folder);
			}

			/// <summary>
			/// The replacement goes through SetType and SetFolder with ReferenceReplaced. If
			/// newObject is not of the field's type, the as cast yields null and the reference is
			/// cleared.
			/// </summary>
			public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
			{
				base.ReplaceReferences(previousObject, newObject);

				if (_type != null && previousObject == _type) { var typed = newObject as AbstractConstantDBType; SetType(typed, SetReason.ReferenceReplaced); }
				if (_folder != null && previousObject == _folder) { var typed = newObject as AbstractModelFolder; SetFolder(typed, SetReason.ReferenceReplaced); }
			}

			/// <summary>
			/// The fields are cleared without setters, so no update or undo record is produced.
			/// MustBeFalse is called on TrackChanges before anything is cleared.
			/// </summary>
			public override void CleanupReferences(AbstractObject previousObject)
			{
				base.CleanupReferences(previousObject);
				OwnerESpace.TrackChanges.MustBeFalse();
				if (_type != null && previousObject == _type) _type = null;
				if (_folder != null && previousObject == _folder) _folder = null;
			}

			/// <summary>
			/// Yields the base references, then Type, then Folder, and skips the ones that are
			/// null.
			/// </summary>
			public override IEnumerable<AbstractObject> ReferedObjects
			{
				get
				{
					foreach (AbstractObject o in base.ReferedObjects)
					{
						yield return o;
					}

					if (_type != null)
					{
						yield return _type;
					}

					if (_folder != null)
					{
						yield return _folder;
					}
				}
			}

            /// <summary>
            /// An update is raised only for the properties that wasSet reports the merge changed.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
			{
				base.CallEventsForMergedProperties(wasSet);

				if (wasSet(IsReadOnlySitePropertyPropertyMetadata)) OnPropertyUpdate(IsReadOnlySitePropertyPropertyMetadata);
				if (wasSet(TypePropertyMetadata)) OnPropertyUpdate(TypePropertyMetadata);
				if (wasSet(PreviousTypeValuePropertyMetadata)) OnPropertyUpdate(PreviousTypeValuePropertyMetadata);
				if (wasSet(IsSecretPropertyMetadata)) OnPropertyUpdate(IsSecretPropertyMetadata);
				if (wasSet(IsMultitenantPropertyMetadata)) OnPropertyUpdate(IsMultitenantPropertyMetadata);
				if (wasSet(FolderPropertyMetadata)) OnPropertyUpdate(FolderPropertyMetadata);
			}

			/// <summary>
			/// This only acts while a previous type name is pending and matches the renamed
			/// object's new name, ignoring case. It returns false when the match is not an
			/// AbstractConstantDBType, or when the name used in the reference or a validity check
			/// fails. For example, a pending name "Text" and a constant type renamed to "text" that
			/// passes the checks sets Type and clears PreviousTypeValue, then returns true. When
			/// nothing is pending or the names differ, it returns true and changes nothing.
			/// </summary>
			bool IObjectWithPropertiesReferedByName.Rebind(IReferedByName renamedObj)
			{
				var result = true;
				// This is the name by which this object refers to the renamed object, and it is
				// compared with the name stored when the reference became unbound.
				var previousNameUsedInReference = renamedObj.AsAbstractObject.GetNameUsedInReference(this);
				var newName = renamedObj.AsAbstractObject.Name;
				if (PreviousTypeValue != null && PreviousTypeValue.PreviousName.EqualsIgnoreCase(newName))
				{
					if (!(renamedObj is AbstractConstantDBType typed))
					{
						result = false;
					}
					else
					{
						if (PreviousTypeValue.PreviousNameUsedInReference.EqualsIgnoreCase(previousNameUsedInReference) &&
							TypePropertyDescriptor.IsValid(this, renamedObj) &&
							this.IsValidValueForPropertyRebind(TypePropertyDescriptor, renamedObj))
						{
							Type = typed;
							PreviousTypeValue = null;
						}
						else
						{
							result = false;
						}
					}
				}
				return result;
			}
            /// <summary>
            /// Yields at most one name: the pending previous type name, if there is one.
            /// </summary>
            IEnumerable<string> IObjectWithPropertiesReferedByName.UnboundReferencesNames
            {
                get
                {
                    if (PreviousTypeValue != null)
                    {
                        yield return PreviousTypeValue.PreviousName;
                    }
                }
            }

            /// <summary>
            /// Copies each property from the foreign match unless Match skips it, in which case the
            /// property goes into skippedProperties. PreviousTypeValue is merged before Type, so a
            /// previous value created for an unmapped type at 318 replaces the merged one.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
			{
				base.MergeRegularProperties(skippedProperties);

				var foreignVar = (Variables.SiteProperty)Match.ForeignObject;
				
				if (Match.SkipProperty(PreviousTypeValuePropertyMetadata)) { skippedProperties.Add(PreviousTypeValuePropertyMetadata); }
				else SetPreviousTypeValue(foreignVar.PreviousTypeValue, SetReason.Merge);
				if (Match.SkipProperty(IsReadOnlySitePropertyPropertyMetadata)) { skippedProperties.Add(IsReadOnlySitePropertyPropertyMetadata); }
				else SetIsReadOnlySiteProperty(foreignVar.IsReadOnlySiteProperty, SetReason.Merge);
				if (Match.SkipProperty(TypePropertyMetadata)) { skippedProperties.Add(TypePropertyMetadata); }
				else {
					var foreignVarType = foreignVar.Type;
					AbstractConstantDBType localVarType;
					if (foreignVarType == null) 
						localVarType = null;
					else {
						// Maps the foreign type to its local counterpart. A zombie local match is
						// treated the same as no match.
						localVarType = (AbstractConstantDBType)MatchTree.ForeignToLocal(foreignVarType);
						if (localVarType != null && localVarType.IsZombie) localVarType = null;
						// If there is no usable local type, the foreign type's name is kept as a
						// previous value, and Type is then set to null so a later refresh or
						// rebind can resolve it.
						if (localVarType == null && foreignVarType != null)
						{
							var modelRefName = (IReferedByName)foreignVarType;
							PreviousTypeValue = new PreviousValue(this, modelRefName);
						}
					}
					SetType(localVarType, SetReason.Merge);
				}
				if (Match.SkipProperty(IsSecretPropertyMetadata)) { skippedProperties.Add(IsSecretPropertyMetadata); }
				else SetIsSecret(foreignVar.IsSecret, SetReason.Merge);
				if (Match.SkipProperty(IsMultitenantPropertyMetadata)) { skippedProperties.Add(IsMultitenantPropertyMetadata); }
				else SetIsMultitenant(foreignVar.IsMultitenant, SetReason.Merge);
				if (Match.SkipProperty(FolderPropertyMetadata)) { skippedProperties.Add(FolderPropertyMetadata); }
				else {
					var foreignVarFolder = foreignVar.Folder;
					// Folder has no previous-value fallback: an unmapped or zombie folder becomes
					// null.
					AbstractModelFolder localVarFolder = foreignVarFolder == null ? null : (AbstractModelFolder)MatchTree.ForeignToLocal(foreignVarFolder);
					if (localVarFolder != null && localVarFolder.IsZombie) localVarFolder = null;

					SetFolder(localVarFolder, SetReason.Merge);
				}
			}

			/// <summary>
			/// After an import or merge, a pending previous value is resolved here. A valid Type
			/// simply drops it. Otherwise Type is looked up by the previous value, and a failed
			/// lookup registers a named reference with the ESpace so that a later Rebind can bind
			/// it.
			/// </summary>
			protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, global::ServiceStudio.Import.IImportAdditionalData> additionalDataGetter)
			{
				base.InnerRefreshState(reason, wasSet, additionalDataGetter);

				if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
				{
					if (PreviousTypeValue != null && !IsZombie)
					{
						if (Type != null)
						{
							if (TypePropertyDescriptor.IsValid(this, Type))
							{
								PreviousTypeValue = null;
							}
							else
							{
								// The lookup result replaces Type even when it is null, so a
								// failed lookup leaves an invalid Type cleared rather than kept.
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

				// Coercion runs after the resolution above, so it works on the resolved Type and
				// Folder.
				if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
					TypePropertyDescriptor.CoerceValueAndKeepPrevious(this);
					FolderPropertyDescriptor.CoerceValueAndKeepPrevious(this);
				}
			}

			/// <summary>
			/// Exposes the folder metadata through the folder interface under the same name.
			/// </summary>
			IPropertyMetadata IObjectWithModelFolder.FolderPropertyMetadata => FolderPropertyMetadata;

			/// <summary>
			/// The folder serves as the custom view parent; with no folder this is null.
			/// </summary>
			public override AbstractObject CustomViewParent
			{
				get
				{
					return Folder;
				}
			}

            /// <summary>Folder display name + separator + name used in reference
            /// </summary>
            /// <param name="referer">The object that refers the object</param>
            /// <returns>A string with the folder display name, when there is a folder, followed by the name used in reference</returns>
            public override string GetDisplayNameUsedInReference(AbstractObject referer)
              {
                  // For example, a folder with the display name "Config" and a base name "Url"
                  // gives "Config\Url".
                  if (Folder != null)
                  {
                      return Folder.DisplayName + "\\" + base.GetDisplayNameUsedInReference(referer);
                  }
                  else
                  {
                      return base.GetDisplayNameUsedInReference(referer);
                  }
              }

			/// <summary>
			/// A rename not caused by a merge may infer a new type from the new name. This happens
			/// only on a direct assignment, on an object that is not read-only, outside loading or
			/// importing, and when Type is editable.
			/// </summary>
			protected override void InnerOnBeforeNameChange(string oldName, string newName, SetReason reason)
			{
				base.InnerOnBeforeNameChange(oldName, newName, reason);
				if (reason != SetReason.Merge)
				{
					// With the feature flag on, importing also blocks the sync, in addition to
					// loading or importing.
					bool synchronizeType = FeaturesProvider.Values.UseExecuteDuringLoadOrImportForAcknowledgeNewChildOnImporter ? !IsLoadingOrImporting && !IsImporting : !IsLoadingOrImporting;
					if ((reason == SetReason.Assign) && !IsReadOnly && synchronizeType && !PropertyIsReadOnly(TypePropertyDescriptor))
						Type = (AbstractConstantDBType)FilterValidType(this.GetTypeBasedOnName<AbstractConstantDBType>(oldName, newName)) ?? Type;
				}
			}

			/// <summary>
			/// The list is built once and shared. It includes the base
			/// DefaultValuePropertyDescriptor but not PreviousTypeValuePropertyDescriptor.
			/// </summary>
			protected override List<IPropertyDescriptor> SpecificPropertyCollection
			{
				get
				{
					if (specificProperties == null)
					{
						specificProperties = new List<IPropertyDescriptor>
						{
							IsReadOnlySitePropertyPropertyDescriptor,
							TypePropertyDescriptor,
							IsSecretPropertyDescriptor,
							DefaultValuePropertyDescriptor,
							IsMultitenantPropertyDescriptor,
							FolderPropertyDescriptor,
						};
					}

					return specificProperties;
				}
			}
		
			/// <summary>
			/// The lock on the type object lets only one thread build the shared lists. The
			/// inherited Name and Description come first, then the specific ones, before
			/// CustomizePropertiesOrder reorders them.
			/// </summary>
			protected override List<IPropertyDescriptor> PropertyCollection
			{
 				get
 				{
					lock(typeof(SiteProperty))
					{
						if (inheritedProperties == null)
						{
							inheritedProperties = new List<IPropertyDescriptor>
							{
								NamePropertyDescriptor,
								DescriptionPropertyDescriptor,
							};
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
			
			/// <summary>
			/// The variable's type for the base class is Type, and its metadata is the Type
			/// metadata.
			/// </summary>
			public sealed override AbstractType VariableType => Type;
			public sealed override PropertyMetadata VariableTypePropertyMetadata => TypePropertyMetadata;

			/// <summary>
			/// Scope lookups wrap this object in a site property scope entry.
			/// </summary>
			public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
			{
				return new SitePropertyScopeEntry(parent, context, this);
			}

			/// <summary>
			/// The top-level scope cache for this variable is a site property cache built for this
			/// instance.
			/// </summary>
			protected override ScopeCache CreateTopLevelScopeEntriesCache()
			{
				return new SitePropertyScopeCache(this);
			}
		}
	}
}
