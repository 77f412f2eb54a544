/*
 * Defines two model element kinds inside the Variables container: a client variable whose data
 * type and folder are references to other model objects, and a parameter that carries author and
 * merge tracking fields. For the client variable, a static constructor wires field accessors,
 * metadata and property descriptors, and the binary, XML, merge, refresh and rebind paths all
 * share them. When a type reference cannot be resolved after a merge or import, its name is kept
 * in PreviousTypeValue. That name is then rebound when a matching type appears, and resolving Type
 * clears it. The parameter setters normalize strings, record an undo step and raise a property
 * update under the write lock, only when the value changes.
 */
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using System;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Merge;
using ServiceStudio.Serialization;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.RuntimeCommon;
using ServiceStudio.PluginAPI.Model;
using BasicTypes = ServiceStudio.Model.BasicTypes;

namespace ServiceStudio.Model
{
	public static partial class Variables
	{

		public sealed partial class ClientVariable : AbstractGlobalClientVariable, BridaNia.Model.Data.IClientVariable, IObjectWithPropertiesReferedByName, IObjectWithModelFolder, IWatchable, ServiceStudio.PluginAPI.IClientVariable
		{
			/// <summary>
			/// These accessors read and write the backing fields directly, not through the Type,
			/// PreviousTypeValue and Folder properties.
			/// </summary>
			private static readonly Func<ClientVariable, AbstractSerializableType> _typeGetter;
			private static readonly Func<ClientVariable, PreviousValue> _previousTypeValueGetter;
			private static readonly Func<ClientVariable, AbstractModelFolder> _folderGetter;
			private static readonly Action<ClientVariable, AbstractSerializableType> _typeSetter;
			private static readonly Action<ClientVariable, PreviousValue> _previousTypeValueSetter;
			private static readonly Action<ClientVariable, AbstractModelFolder> _folderSetter;
			/// <summary>
			/// Each metadata instance identifies its property to ShouldSerialize, ShouldSave,
			/// LoadReference, SkipProperty, wasSet and OnPropertyUpdate, so the same instance must
			/// be used on every path.
			/// </summary>
			public static readonly PropertyMetadata TypePropertyMetadata;
			public static readonly PropertyMetadata PreviousTypeValuePropertyMetadata;
			public static readonly PropertyMetadata FolderPropertyMetadata;
			public static readonly TypePropertyDescriptor<ClientVariable, AbstractSerializableType> TypePropertyDescriptor;
			public static readonly PreviousValuePropertyDescriptor<ClientVariable> PreviousTypeValuePropertyDescriptor;
			public static readonly ModelObjectPropertyDescriptor<ClientVariable, AbstractModelFolder> FolderPropertyDescriptor;
			/// <summary>
			/// These lists are static and built lazily, so all ClientVariable instances share them.
			/// </summary>
			private static System.Collections.Generic.List<IPropertyDescriptor> specificProperties;
			private static System.Collections.Generic.List<IPropertyDescriptor> inheritedProperties;
			private static System.Collections.Generic.List<IPropertyDescriptor> propertyCollection;
			/// <summary>
			/// Order matters here: PreviousTypeValuePropertyDescriptor is constructed with
			/// TypePropertyDescriptor, so the Type descriptor must exist first.
			/// </summary>
			static ClientVariable()
			 {
				_typeGetter = (AbstractObject) => AbstractObject._type;
				_typeSetter = (AbstractObject, val)  => AbstractObject._type = val;
				_previousTypeValueGetter = (AbstractObject) => AbstractObject._previousTypeValue;
				_previousTypeValueSetter = (AbstractObject, val)  => AbstractObject._previousTypeValue = val;
				_folderGetter = (AbstractObject) => AbstractObject._folder;
				_folderSetter = (AbstractObject, val)  => AbstractObject._folder = val;
				TypePropertyMetadata = new PropertyMetadata("Type", "DataType", true, "OwnerESpace.GetTextType()", true, true, true, true, false, true, false, false, false, false, false, false, false, false, null);
				PreviousTypeValuePropertyMetadata = new PropertyMetadata("PreviousTypeValue", "", false, string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);
				FolderPropertyMetadata = new PropertyMetadata("Folder", "Folder", true, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
				// The default value comes from each instance's TypeDefaultValue. The last two
				// delegates read and write PreviousTypeValue, which ties the resolved type to its
				// by-name fallback.
				TypePropertyDescriptor = new TypePropertyDescriptor<ClientVariable, AbstractSerializableType>(new PropertyDescriptorInfo(PropertyType.ModelObject, "Type", "Data Type", null, null, false, false, false, true, true, false, false, (obj) => ((ClientVariable)obj).TypeDefaultValue, null), (obj) => TypePropertyMetadata, (obj) => obj.Type, (obj, val) => obj.Type = val, (obj) => obj.PreviousTypeValue, (obj, val) => obj.PreviousTypeValue = val);
				// This descriptor has a getter but no setter, a null default, and is linked to the
				// Type descriptor it backs.
				PreviousTypeValuePropertyDescriptor = new PreviousValuePropertyDescriptor<ClientVariable>(new PropertyDescriptorInfo(PropertyType.PreviousValue, "PreviousTypeValue", "PreviousTypeValue", null, null, true, false, false, false, false, false, false, (obj) => null, null), (obj) => PreviousTypeValuePropertyMetadata, (obj) => obj.PreviousTypeValue, TypePropertyDescriptor);
				FolderPropertyDescriptor = new ModelObjectPropertyDescriptor<ClientVariable, AbstractModelFolder>(new PropertyDescriptorInfo(PropertyType.ModelObject, "Folder", "Folder", null, null, false, false, false, false, false, true, false, (obj) => null, null), (obj) => FolderPropertyMetadata, (obj) => obj.Folder, (obj, val) => obj.Folder = val);
			}

			/// <summary>
			/// This only fills a missing Type, so an already assigned type is never overwritten.
			/// </summary>
			private void InitializeDefaultValues()
			{
				if (Type == null)
				{
					Type = TypeDefaultValue;
				}
			}

			public ClientVariable(ESpace parent, string name) : this((IParent<ClientVariable>) parent, name)
			{
			}

			/// <summary>
			/// Defaults and OnAfterInit run while the write lock is held. The finally block
			/// releases the lock even if initialization throws.
			/// </summary>
			public ClientVariable(IParent<ClientVariable> parent, string name) : base(parent.AsAbstractObject, name)
			{
				EnterWriteLock();
				try
				{
					InitializeDefaultValues();
					OnAfterInit();
				}
				finally
				{
					ExitWriteLock();
				}
			}

			/// <summary>
			/// The key-only constructor applies no defaults and does not call OnAfterInit.
			/// </summary>
			private ClientVariable(BridaNia.ObjectKeys.ObjectKey key): base(key)	
			{}

			[ModelAPIConstructorAttribute]
			internal ClientVariable(IParent<ClientVariable> parent, BridaNia.ObjectKeys.ObjectKey key, string name) : base(parent.AsAbstractObject, key, name)
			{
				EnterWriteLock();
				try
				{
					InitializeDefaultValues();
					OnAfterInit();
				}
				finally
				{
					ExitWriteLock();
				}
			}

			/// <summary>
			/// Fields are read in the same order Serialize writes them: type, previous value,
			/// folder.
			/// </summary>
			public ClientVariable(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader)
			{
				reader.Read<AbstractSerializableType>(out _type);
				reader.Read(out _previousTypeValue);
				reader.Read<AbstractModelFolder>(out _folder);
			}

			/// <summary>
			/// Base fields are written first. Each field of this class is then written only when
			/// the writer accepts its metadata.
			/// </summary>
			public override void Serialize(IBinarySerializer writer)
			{
				base.Serialize(writer);
				if (writer.ShouldSerialize(TypePropertyMetadata))
				{
					writer.Write(_type);
				}
				if (writer.ShouldSerialize(PreviousTypeValuePropertyMetadata))
				{
					writer.Write(_previousTypeValue);
				}
				if (writer.ShouldSerialize(FolderPropertyMetadata))
				{
					writer.Write(_folder);
				}
			}

			/// <summary>
			/// Type and folder are loaded as references through their metadata. The previous value
			/// is read on its own, so an unresolved type name survives the load.
			/// </summary>
			public override void LoadPropertyAttributes(IObjectAttributeReader loader)
			{
				base.LoadPropertyAttributes(loader);
				_type = loader.LoadReference<AbstractSerializableType>(this, TypePropertyMetadata);
				_previousTypeValue = loader.GetPreviousValue(PreviousTypeValuePropertyMetadata);
				_folder = loader.LoadReference<AbstractModelFolder>(this, FolderPropertyMetadata);
			}

			public override void SavePropertyAttributes(IXmlSerializer saver)
			{
				base.SavePropertyAttributes(saver);
				if (saver.ShouldSave(this, TypePropertyMetadata))
				{
					// The PreviousTypeValue metadata is passed along with the Type reference, and
					// the saver receives both.
					saver.SaveReference(this, TypePropertyMetadata, PreviousTypeValuePropertyMetadata, _type == null ? null : _type);
				}
				if (saver.ShouldSave(this, PreviousTypeValuePropertyMetadata))
				{
					// The stored previous name is written only when no type is resolved, so a
					// resolved type always takes precedence over a stale name.
					if (_previousTypeValue != null && _type == null)
					{
						saver.AddAttribute(PreviousTypeValuePropertyMetadata, _previousTypeValue);
					}
				}
				if (saver.ShouldSave(this, FolderPropertyMetadata))
				{
					// Folder has no by-name fallback, so null is passed as its previous-value
					// metadata.
					saver.SaveReference(this, FolderPropertyMetadata, null, _folder == null ? null : _folder);
				}
			}

			/// <summary>
			/// Replacements go through SetType and SetFolder with ReferenceReplaced rather than raw
			/// field writes. If newObject is not of the expected kind, the as-cast yields null and
			/// the reference becomes null.
			/// </summary>
			public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
			{
				base.ReplaceReferences(previousObject, newObject);
				if (_type != null && previousObject == _type)
				{
					var value = newObject as AbstractSerializableType;
					SetType(value, SetReason.ReferenceReplaced);
				}
				if (_folder != null && previousObject == _folder)
				{
					var value = newObject as AbstractModelFolder;
					SetFolder(value, SetReason.ReferenceReplaced);
				}
			}

			/// <summary>
			/// Unlike ReplaceReferences, matching references are nulled directly on the fields,
			/// without going through SetType or SetFolder.
			/// </summary>
			public override void CleanupReferences(AbstractObject previousObject)
			{
				base.CleanupReferences(previousObject);
				OwnerESpace.TrackChanges.MustBeFalse();
				if (_type != null && previousObject == _type)
				{
					_type = null;
				}
				if (_folder != null && previousObject == _folder)
				{
					_folder = null;
				}
			}

			/// <summary>
			/// Yields the base references first, then the type, then the folder, skipping whichever
			/// is null.
			/// </summary>
			public override System.Collections.Generic.IEnumerable<AbstractObject> ReferedObjects
			{
				get
				{
					foreach (var item in base.ReferedObjects)
					{
						yield return item;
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

			#region IObjectWithPropertiesReferedByName member implementation
			/// <summary>
			/// Returns true when no pending type name matches the renamed object, or when the type
			/// was rebound. Example: PreviousName "Customer", the object is renamed to "customer",
			/// its old name equals PreviousNameUsedInReference and the descriptor accepts it; Type
			/// is then set and PreviousTypeValue cleared. A same-named non-type, an old-name
			/// mismatch or a rejected value returns false and keeps the pending name.
			/// </summary>
			bool ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName.Rebind(IReferedByName renamedObj)
			{
				var allHaveBeenResolved = true;
				var oldName = renamedObj.AsAbstractObject.GetNameUsedInReference(this);
				var newName = renamedObj.AsAbstractObject.Name;
				// Names are compared ignoring case. With no pending previous value, nothing
				// changes and the result stays true.
				if (PreviousTypeValue != null && StringUtils.EqualsIgnoreCase(newName, PreviousTypeValue.PreviousName))
				{
					var type = renamedObj as AbstractSerializableType;
					if (type != null)
					{
						if (StringUtils.EqualsIgnoreCase(oldName, PreviousTypeValue.PreviousNameUsedInReference) && TypePropertyDescriptor.IsValid(this, renamedObj) && IsValidValueForPropertyRebind(TypePropertyDescriptor, renamedObj))
						{
							Type = type;
							PreviousTypeValue = null;
						}
						else
						{
							allHaveBeenResolved = false;
						}
					}
					else
					{
						allHaveBeenResolved = false;
					}
				}
				return allHaveBeenResolved;
			}

			/// <summary>
			/// Yields at most one name: the remembered type name while Type is still unresolved.
			/// </summary>
			System.Collections.Generic.IEnumerable<string> ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName.UnboundReferencesNames
			{
				get
				{
					if (PreviousTypeValue != null)
					{
						yield return PreviousTypeValue.PreviousName;
					}
				}
			}
			#endregion

			#region Merge
			/// <summary>
			/// Raises an update only for each of the three properties that the merge actually set.
			/// </summary>
			protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
			{
				base.CallEventsForMergedProperties(wasSet);
				if (wasSet(TypePropertyMetadata))
				{
					OnPropertyUpdate(TypePropertyMetadata);
				}
				if (wasSet(PreviousTypeValuePropertyMetadata))
				{
					OnPropertyUpdate(PreviousTypeValuePropertyMetadata);
				}
				if (wasSet(FolderPropertyMetadata))
				{
					OnPropertyUpdate(FolderPropertyMetadata);
				}
			}

			/// <summary>
			/// Foreign values are mapped to local objects through MatchTree, and a zombie local
			/// counts as missing. PreviousTypeValue is merged before Type on purpose. If the
			/// foreign type has no live local counterpart, that merged value is replaced with the
			/// foreign type's name.
			/// </summary>
			internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties)
			{
				base.MergeRegularProperties(skippedProperties);
				ClientVariable foreign = (ClientVariable)Match.ForeignObject;
				if (Match.SkipProperty(PreviousTypeValuePropertyMetadata))
				{
					skippedProperties.Add(PreviousTypeValuePropertyMetadata);
				}
				else
				{
					SetPreviousTypeValue(foreign.PreviousTypeValue, SetReason.Merge);
				}
				if (Match.SkipProperty(TypePropertyMetadata))
				{
					skippedProperties.Add(TypePropertyMetadata);
				}
				else
				{
					var type = foreign.Type;
					// Example: the foreign type maps to a local type that IsZombie. localValue
					// becomes null while type is non-null, so the name is remembered and Type is
					// set to null for later resolution by name.
					var localValue = type == null ? null : (AbstractSerializableType) MatchTree.ForeignToLocal(type);
					if (localValue != null && localValue.IsZombie)
					{
						localValue = null;
					}
					if (localValue == null && type != null)
					{
						var prevReferedObj = type as IReferedByName;
						PreviousTypeValue = new PreviousValue(this, prevReferedObj);
					}
					SetType(localValue, SetReason.Merge);
				}
				if (Match.SkipProperty(FolderPropertyMetadata))
				{
					skippedProperties.Add(FolderPropertyMetadata);
				}
				else
				{
					// Folder uses the same mapping but has no by-name fallback, so an unmapped or
					// zombie folder simply becomes null.
					var folder = foreign.Folder;
					var localValue = folder == null ? null : (AbstractModelFolder) MatchTree.ForeignToLocal(folder);
					if (localValue != null && localValue.IsZombie)
					{
						localValue = null;
					}
					SetFolder(localValue, SetReason.Merge);
				}
			}
			#endregion

			/// <summary>
			/// These overrides expose Type and its metadata to the base variable code under generic
			/// names.
			/// </summary>
			public override sealed AbstractType VariableType { get { return Type; } }

			public override sealed PropertyMetadata VariableTypePropertyMetadata { get { return TypePropertyMetadata; } }

			/// <summary>
			/// Scope lookups use client-variable-specific entry and cache objects.
			/// </summary>
			public override sealed ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context)
			{
				return new ClientVariableScopeEntry(parent, context, this);
			}

			protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache()
			{
				return new ClientVariableScopeCache(this);
			}

			#region Refresh
			/// <summary>
			/// Resolution runs only after an import or merge, and only when a name is pending and
			/// the object is not a zombie. A valid Type is kept and the pending name dropped.
			/// Otherwise the type is looked up by the remembered name. On a hit the name is
			/// cleared; on a miss the name is registered with the owner eSpace as a named
			/// reference.
			/// </summary>
			protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, ServiceStudio.Import.IImportAdditionalData> additionalDataGetter)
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
								// An invalid Type is replaced by the lookup result, which may
								// itself be null.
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
				if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
				{
					// Coercion runs on every import or merge refresh, whether or not a name was
					// pending, and keeps previous values.
					TypePropertyDescriptor.CoerceValueAndKeepPrevious(this);
					FolderPropertyDescriptor.CoerceValueAndKeepPrevious(this);
				}
			}
			#endregion

			#region IObjectWithModelFolder member implementation
			BridaNia.MetaModel.IPropertyMetadata IObjectWithModelFolder.FolderPropertyMetadata { get { return FolderPropertyMetadata; } }
			#endregion

			/// <summary>
			/// The folder acts as the parent in custom views, and is null when no folder is set.
			/// </summary>
			public override AbstractObject CustomViewParent { get { return Folder; } }

			/// <summary>
			/// Example: a folder displayed as "Settings" and a base display name "Theme" give
			/// "Settings\Theme".
			/// </summary>
			public override string GetDisplayNameUsedInReference(AbstractObject referer)
			{
				if (Folder != null)
				{
					return Folder.DisplayName + @"\" + base.GetDisplayNameUsedInReference(referer);
				}
				return base.GetDisplayNameUsedInReference(referer);
			}

			/// <summary>
			/// Renames coming from a merge skip type inference entirely. For a user rename, a type
			/// is inferred from the old and new names when the element and its Type property are
			/// editable and no load or import is running. With the feature flag on, an ongoing
			/// import also blocks this. If no valid type is inferred, the ?? operator keeps the
			/// current Type.
			/// </summary>
			protected override void InnerOnBeforeNameChange(string oldName, string newName, SetReason reason)
			{
				base.InnerOnBeforeNameChange(oldName, newName, reason);
				if (reason != SetReason.Merge)
				{
					var executeDuringLoadOrImport = FeaturesProvider.Values.UseExecuteDuringLoadOrImportForAcknowledgeNewChildOnImporter ? !IsLoadingOrImporting && !IsImporting : !IsLoadingOrImporting;
					if (reason == SetReason.PropertyChanged && !IsReadOnly && executeDuringLoadOrImport && !PropertyIsReadOnly(TypePropertyDescriptor))
					{
						Type = (AbstractSerializableType) FilterValidType(this.GetTypeBasedOnName<AbstractSerializableType>(oldName, newName)) ?? Type;
					}
				}
			}

			#region Properties
			/// <summary>
			/// The order here (Type, DefaultValue, Folder) is the order appended after the
			/// inherited properties.
			/// </summary>
			protected override System.Collections.Generic.List<IPropertyDescriptor> SpecificPropertyCollection
			{
				get
				{
					if (specificProperties == null)
					{
						specificProperties = new System.Collections.Generic.List<IPropertyDescriptor>() { TypePropertyDescriptor, DefaultValuePropertyDescriptor, FolderPropertyDescriptor };
					}
					return specificProperties;
				}
			}

			/// <summary>
			/// Built once under a lock on the class type and then shared. Name and Description come
			/// first, then the specific properties, and finally CustomizePropertiesOrder may
			/// rearrange the combined list.
			/// </summary>
			protected override System.Collections.Generic.List<IPropertyDescriptor> PropertyCollection
			{
				get
				{
					lock (typeof(ClientVariable))
					{
						if (inheritedProperties == null)
						{
							inheritedProperties = new System.Collections.Generic.List<IPropertyDescriptor>() { NamePropertyDescriptor, DescriptionPropertyDescriptor };
						}
						if (propertyCollection == null)
						{
							propertyCollection = new System.Collections.Generic.List<IPropertyDescriptor>();
							propertyCollection.AddRange(inheritedProperties);
							propertyCollection.AddRange(SpecificPropertyCollection);
							CustomizePropertiesOrder(propertyCollection);
						}
						return propertyCollection;
					}
				}
			}
			#endregion

			#region Verify
			/// <summary>
			/// A missing type produces no messages here. Otherwise an unused-element warning is
			/// added when nothing refers to the variable, and an error naming the underlying type
			/// is added when TypeIsAllowedInProperty rejects the type.
			/// </summary>
			internal override void InnerVerify(Action<ServiceStudio.Verify.VerifyMessage> addMessage)
			{
				base.InnerVerify(addMessage);
				if (Type == null)
				{
					return;
				}
				if (!HasReferers)
				{
					addMessage(new ServiceStudio.Verify.VerifyMessage(this, ServiceStudio.Verify.VerifyMessageId.UnusedElement, AbstractObjectKind.DisplayName, DisplayName, Parent.AbstractObjectKind.DisplayName, Parent.DisplayName));
				}
				if (!TypeIsAllowedInProperty(Type))
				{
					addMessage(new ServiceStudio.Verify.VerifyMessage(this, TypePropertyDescriptor, ServiceStudio.Verify.VerifyMessageId.UnallowedTypeForClientVariable, Type.UnderlyingType.ToString()));
				}
			}

			/// <summary>
			/// The unused-element check depends on HasReferers, so adding or removing a referer
			/// must invalidate the cached self-verification.
			/// </summary>
			protected override void InvalidateDependentsOnRefererAddedOrRemoved()
			{
				base.InvalidateDependentsOnRefererAddedOrRemoved();
				InvalidateSelfVerifyCache();
			}
			#endregion

			/// <summary>
			/// Example: a variable named "Theme" is referenced as "Client.Theme" regardless of the
			/// referer. IWatchable.Name uses the same text.
			/// </summary>
			public override string GetNameUsedInReference(AbstractObject referer)
			{
				return string.Concat("Client.", Name);
			}

			/// <summary>
			/// The checks run in order and the first match wins. A null context keeps the variable
			/// in scope. A context inside a view data source keeps it in scope, even inside an
			/// email screen, because that check comes first. Email screens exclude it. Client
			/// actions, custom events and top-level web widgets include it, and any other context
			/// excludes it.
			/// </summary>
			public override bool ExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
			{
				if (context == null)
				{
					return false;
				}
				if (context.FindParentOrSelf<IViewDataSource>() != null)
				{
					return false;
				}
				// NOTE: Client variables cannot be referenced from an email screen.
				if (context.IsOrIsInside<NRNodes.EmailScreen>())
				{
					return true;
				}
				// NOTE: Client variables cannot be referenced outside client actions and custom events, except in Web Widgets properties.
				if (context.IsOrIsInside<IClientAction>() || context.IsOrIsInside<ICustomEvent>() || context.IsOrIsInside<NRWebWidgets.AbstractTopLevelWidget>())
				{
					return false;
				}
				return true;
			}

			string IWatchable.Name { get { return GetNameUsedInReference(null); } }

			/// <summary>
			/// Rejects entities, structures, Object, BinaryData, the unknown list and record types,
			/// every ListType, and the eSpace's generic record list type. Any other type is
			/// allowed.
			/// </summary>
			public override bool TypeIsAllowedInProperty(AbstractType type)
			{
				return !(type is AbstractEntity)
					&& !(type is AbstractStructure)
					&& !(type is BasicTypes.Object)
					&& !(type is BasicTypes.BinaryData)
					&& !(type is BasicTypes.UnknownList)
					&& !(type is BasicTypes.UnknownRecord)
					&& !(type is BasicTypes.UnknownRecordList)
					&& !(type is ListType)
					&& type != BasicTypes.GetRecordListGenericType(OwnerESpace);
			}
			#region CIPHER
            /// <summary>
            /// Client variables always report themselves as screen data.
            /// </summary>
            public override bool IsScreenData
            {
                get { return true; }
            }
            #endregion
		}

		#region ConstantDBInputParameter Kind
		public sealed partial class ConstantDBInputParameter : AbstractConstantDBInputParameter, BridaNia.Model.IParameter
		{
			/// <summary>
			/// Author and timestamp tracking fields. Each is changed only through its private
			/// setter below.
			/// </summary>
			private string _createdBy;
			private string _lastModifiedBy;
			private DateTime _lastModifiedDate;
			private string _lastMergedBy;
			private DateTime _lastMergedDate;
			/// <summary>
			/// Every instance returns the same shared kind instance.
			/// </summary>
			public override sealed Variables.AbstractConstantDBInputParameterKind AbstractConstantDBInputParameterKind
			{
				get { return Variables.AbstractConstantDBInputParameterKind<Kind>.Instance; }
			}

			#region Getters & Setters
			#region CreatedBy
			/// <summary>
			/// The value is normalized before the comparison, so input that normalizes to the
			/// current text creates no undo step and no event. The undo change is created before
			/// the field is assigned, while the getter still returns the old value.
			/// </summary>
			private void SetCreatedBy(string value, SetReason reason)
			{
				value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
				if (_createdBy != value)
				{
					EnterWriteLock();
					try
					{
						Undo.Operations.CreateChangeField<ConstantDBInputParameter, string>(this, _createdByGetter, _createdBySetter, CreatedByPropertyDescriptor.PropertyCSharpType);
						_createdBy = value;
						OnPropertyUpdate(CreatedByPropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}
			#endregion
			#region LastModifiedBy
			/// <summary>
			/// Same pattern as CreatedBy: normalize, compare, record undo, assign, then notify, all
			/// under the write lock.
			/// </summary>
			private void SetLastModifiedBy(string value, SetReason reason)
			{
				value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
				if (_lastModifiedBy != value)
				{
					EnterWriteLock();
					try
					{
						Undo.Operations.CreateChangeField<ConstantDBInputParameter, string>(this, _lastModifiedByGetter, _lastModifiedBySetter, LastModifiedByPropertyDescriptor.PropertyCSharpType);
						_lastModifiedBy = value;
						OnPropertyUpdate(LastModifiedByPropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}
			#endregion
			#region LastModifiedDate
			/// <summary>
			/// Dates are compared as they are, with no normalization, so any difference in the
			/// DateTime value counts as a change.
			/// </summary>
			private void SetLastModifiedDate(System.DateTime value, SetReason reason)
			{
				if (_lastModifiedDate != value)
				{
					EnterWriteLock();
					try
					{
						Undo.Operations.CreateChangeField<ConstantDBInputParameter, System.DateTime>(this, _lastModifiedDateGetter, _lastModifiedDateSetter, LastModifiedDatePropertyDescriptor.PropertyCSharpType);
						_lastModifiedDate = value;
						OnPropertyUpdate(LastModifiedDatePropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}
			#endregion
			#region LastMergedBy
			/// <summary>
			/// Same normalize-compare-undo-notify sequence as the other string setters.
			/// </summary>
			private void SetLastMergedBy(string value, SetReason reason)
			{
				value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
				if (_lastMergedBy != value)
				{
					EnterWriteLock();
					try
					{
						Undo.Operations.CreateChangeField<ConstantDBInputParameter, string>(this, _lastMergedByGetter, _lastMergedBySetter, LastMergedByPropertyDescriptor.PropertyCSharpType);
						_lastMergedBy = value;
						OnPropertyUpdate(LastMergedByPropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}
			#endregion
			#region LastMergedDate
			/// <summary>
			/// Same as LastModifiedDate: an unchanged date leaves no undo step and raises no event.
			/// </summary>
			private void SetLastMergedDate(System.DateTime value, SetReason reason)
			{
				if (_lastMergedDate != value)
				{
					EnterWriteLock();
					try
					{
						Undo.Operations.CreateChangeField<ConstantDBInputParameter, System.DateTime>(this, _lastMergedDateGetter, _lastMergedDateSetter, LastMergedDatePropertyDescriptor.PropertyCSharpType);
						_lastMergedDate = value;
						OnPropertyUpdate(LastMergedDatePropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}
			#endregion

			/// <summary>
			/// Public setters always route through the private setters with PropertyChanged, so
			/// every change is undoable and raises a notification.
			/// </summary>
			public string CreatedBy
			{
				get
				{
					return _createdBy;
				}
				set
				{
					SetCreatedBy(value, SetReason.PropertyChanged);
				}
			}

			public string LastModifiedBy
			{
				get
				{
					return _lastModifiedBy;
				}
				set
				{
					SetLastModifiedBy(value, SetReason.PropertyChanged);
				}
			}

			public System.DateTime LastModifiedDate
			{
				get
				{
					return _lastModifiedDate;
				}
				set
				{
					SetLastModifiedDate(value, SetReason.PropertyChanged);
				}
			}

			public string LastMergedBy
			{
				get
				{
					return _lastMergedBy;
				}
				set
				{
					SetLastMergedBy(value, SetReason.PropertyChanged);
				}
			}

			public System.DateTime LastMergedDate
			{
				get
				{
					return _lastMergedDate;
				}
				set
				{
					SetLastMergedDate(value, SetReason.PropertyChanged);
				}
			}
			#endregion

			/// <summary>
			/// This hides the base Parent with a typed view; the cast depends on GetParent
			/// returning an IParent of this class.
			/// </summary>
			public new IParent<ConstantDBInputParameter> Parent
			{
				get { return (IParent<ConstantDBInputParameter>)GetParent(); }
			}

			/// <summary>
			/// Dispatches the action with this element and its typed parent.
			/// </summary>
			public override sealed void Execute(ParentDependentAction action)
			{
				action.Execute(Parent, this);
			}

			/// <summary>
			/// Double dispatch selects the visitor overload for this concrete class.
			/// </summary>
			[System.Diagnostics.DebuggerNonUserCode]
			public override sealed void Accept(Visitor visitor) { visitor.Visit(this); }

			[System.Diagnostics.DebuggerNonUserCode]
			protected override sealed VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) { return visitor.OnEnter(this); }
		}
		#endregion

		#region Parameter Implementation
		public sealed partial class ConstantDBInputParameter
		{
			/// <summary>
			/// Reading returns Type. Writing casts the incoming signature to AbstractConstantDBType
			/// through TryCast, with "DataType" as the property name.
			/// </summary>
			BridaNia.Model.Types.ITypeSignature BridaNia.Model.IParameter.DataType { get { return Type; } set { Type = ServiceStudio.Model.API.V1.ModelExtensions.TryCast<AbstractConstantDBType>(this, value, "DataType"); } }
			/// <summary>
			/// The interface name setter goes through SetName rather than assigning a field.
			/// </summary>
			string BridaNia.Model.IParameter.Name { get { return Name; } set { SetName(value); } }

			BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.IParameter.Metadata
			{
				// A new wrapper is created on each read. It pulls this.Metadata through a delegate
				// and maps each item to itself.
				get { return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => this.Metadata, c => c); }
			}
			/// <summary>
			/// Creation is delegated to ModelFactory with this element as owner and null as its
			/// second argument.
			/// </summary>
			T BridaNia.Model.IParameter.CreateMetadata<T>(string name, string managedBy) { return ServiceStudio.Model.API.ModelFactory.Create<T>(this, null, name, managedBy); }
		}
		#endregion
	}
}
