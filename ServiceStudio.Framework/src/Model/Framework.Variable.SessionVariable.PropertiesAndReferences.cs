/*
 * Defines the session variable's own properties (read-only flag, data type, pending previous type
 * value and folder) and connects them to the shared model machinery: property lookup, validation,
 * undo serialization, XML load and save, reference replacement, merge and post-import refresh.
 * Writes go through the private Set methods of the companion partial, so referer lists and
 * named-reference registrations change together with the fields. When the type reference is lost,
 * a PreviousValue keeps its name, and Rebind and InnerRefreshState later try to bind a matching
 * type and clear it. A newly constructed variable with no type gets the owning eSpace's text type.
 */
namespace ServiceStudio.Model
{
	#pragma warning disable
	using System;
	using BridaNia.Internal.Db;
	#pragma warning restore

	using System.Collections.Generic;
	using BridaNia.ObjectKeys;
	using BridaNia.RuntimeCommon;
	using BridaNia.MetaModel.Enumerations;
	using BridaNia.MetaModel.ModelFeatures;
	using System.Linq;
	using ServiceStudio.Common.FeatureManagement;
	using ServiceStudio.Verify;
	using ServiceStudio.Model;
	using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Import;
    using ServiceStudio.Merge;
    using ServiceStudio.Undo;
	using ServiceStudio.Scope;
	using ServiceStudio.Telemetry;
    using ServiceStudio.Serialization;
    using ServiceStudio.Commands;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.DragDrop;
    using ServiceStudio.Model.PropertyDescriptors;
	
	public static partial class Variables
	{
		public sealed partial class SessionVariable : AbstractGlobalVariable, BridaNia.Model.Data.ISessionVariable, IObjectWithTypeProperty, IObjectWithPropertiesReferedByName, IObjectWithModelFolder
		{
			/// <summary>
			/// Per-instance cache of the combined property descriptor list, built on the first read
			/// of Properties and reused after that.
			/// </summary>
			private IEnumerable<PropertyDescriptor> properties;			
			#region PropertyMetadata fields

			/// <summary>
			/// Metadata for the read-only flag, which the serializers and merge use to decide
			/// whether to write, save or skip it; the boolean flags are passed through as given.
			/// </summary>
			internal static readonly PropertyMetadata IsReadOnlySessionVariablePropertyMetadata = new PropertyMetadata(
				"IsReadOnlySessionVariable",
				"IsSystem",
				true,
				string.Empty,
				true, false, false, false, false, false, true, false, false, false, false, false, false, true,
				null);
			/// <summary>
			/// Type metadata; its default is recorded as expression text, which matches what
			/// TypeDefaultValue computes at run time.
			/// </summary>
			internal static readonly PropertyMetadata TypePropertyMetadata = new PropertyMetadata(
				"Type",
				"DataType",
				true,
				"OwnerESpace.GetTextType()",
				true, true, true, true, false, true, false, false, false, false, false, false, false, false,
				null);
			/// <summary>
			/// Metadata for the previous type value, which is kept only while the type reference is
			/// unresolved.
			/// </summary>
			internal static readonly PropertyMetadata PreviousTypeValuePropertyMetadata = new PropertyMetadata(
				"PreviousTypeValue",
				"",
				false,
				string.Empty,
				true, false, false, false, true, false, true, false, false, false, false, false, false, true,
				null);
			/// <summary>
			/// Folder metadata, used by IObjectWithModelFolder and by the folder save and merge
			/// paths.
			/// </summary>
			internal static readonly PropertyMetadata FolderPropertyMetadata = new PropertyMetadata(
				"Folder",
				"Folder",
				true,
				string.Empty,
				true, false, false, false, false, false, false, false, false, false, false, false, false, true,
				null);
			#endregion

			#region PropertyDescriptor properties

			/// <summary>
			/// Raw field accessors that skip all setter side effects; the Set methods pass them to
			/// Operations.CreateChangeField.
			/// </summary>
			private static readonly Func<SessionVariable, bool> _isReadOnlySessionVariableGetter = obj => obj._isReadOnlySessionVariable;
			private static readonly Action<SessionVariable, bool> _isReadOnlySessionVariableSetter = (obj, val) => { obj._isReadOnlySessionVariable = val; };
			private static readonly Func<SessionVariable, AbstractSerializableType> _typeGetter = obj => obj._type;
			private static readonly Action<SessionVariable, AbstractSerializableType> _typeSetter = (obj, val) => { obj._type = val; };

			private static readonly Func<SessionVariable, PreviousValue> _previousTypeValueGetter = obj => obj._previousTypeValue;
			private static readonly Action<SessionVariable, PreviousValue> _previousTypeValueSetter = (obj, val) => { obj._previousTypeValue = val; };
			private static readonly Func<SessionVariable, AbstractModelFolder> _folderGetter = obj => obj._folder;
			private static readonly Action<SessionVariable, AbstractModelFolder> _folderSetter = (obj, val) => { obj._folder = val; };

			/// <summary>
			/// The setter argument is null, so this descriptor exposes the read-only flag for
			/// reading only; the flag is set by the constructors and by merge.
			/// </summary>
			public static readonly BooleanPropertyDescriptor<SessionVariable> IsReadOnlySessionVariablePropertyDescriptor = new BooleanPropertyDescriptor<SessionVariable>(
				info: new PropertyDescriptorInfo(
					PropertyType.Boolean,
					"IsReadOnlySessionVariable",
					"IsReadOnlySessionVariable",
					null,
					null,
					true, false, false, false, false, false, false,
					obj => false,
					null
				),
				metadataGetter: o => IsReadOnlySessionVariablePropertyMetadata, 
				x => x.IsReadOnlySessionVariable,
				null
			);
			/// <summary>
			/// Type descriptor; its default comes from TypeDefaultValue, and its previous-value
			/// getter and setter let the descriptor fall back to, or resolve from,
			/// PreviousTypeValue.
			/// </summary>
			public static readonly TypePropertyDescriptor<SessionVariable, AbstractSerializableType> TypePropertyDescriptor = new TypePropertyDescriptor<SessionVariable, AbstractSerializableType>(
				info: new PropertyDescriptorInfo(
					PropertyType.ModelObject,
					"Type",
					"Data Type",
					null,
					null,
					false, false, false, true, true, false, false,
					obj => ((SessionVariable)obj).TypeDefaultValue,
					null
				),
				metadataGetter: o => TypePropertyMetadata, 
				x => x.Type,
				(x, val) => x.Type = val,
				previousValueGetter: x => x.PreviousTypeValue,
				previousValueSetter: (x, val) => x.PreviousTypeValue = val);
			/// <summary>
			/// The new modifier hides an inherited member of the same name; the last argument links
			/// this descriptor to the type descriptor it backs.
			/// </summary>
			public new static readonly PreviousValuePropertyDescriptor<SessionVariable> PreviousTypeValuePropertyDescriptor = new PreviousValuePropertyDescriptor<SessionVariable>(
				info: new PropertyDescriptorInfo(
					PropertyType.PreviousValue,
					"PreviousTypeValue",
					"PreviousTypeValue",
					null,
					null,
					true, false, false, false, false, false, false,
					obj => null,
					null
				),
				metadataGetter: o => PreviousTypeValuePropertyMetadata, 
				x => x.PreviousTypeValue,
				TypePropertyDescriptor);
			/// <summary>
			/// Folder descriptor, with a getter and setter that route through the Folder property
			/// and therefore through SetFolder.
			/// </summary>
			public static readonly ModelObjectPropertyDescriptor<SessionVariable, AbstractModelFolder> FolderPropertyDescriptor = new ModelObjectPropertyDescriptor<SessionVariable, AbstractModelFolder>(
				info: new PropertyDescriptorInfo(
					PropertyType.ModelObject,
					"Folder",
					"Folder",
					null,
					null,
					false, false, false, false, false, true, false,
					obj => null,
					null
				),
				metadataGetter: o => FolderPropertyMetadata, 
				x => x.Folder,
				(x, val) => x.Folder = val);
			#endregion

			#region ICopyable properties

			/// <summary>
			/// Base descriptors come first, followed by this class's four descriptors; ToArray
			/// fixes the result so later reads do not re-run Concat.
			/// </summary>
			public override IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> Properties
			{
				get
				{
					if (this.properties == null)
					{
						this.properties = base.Properties.Concat(
								new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor[]
								{ 
									IsReadOnlySessionVariablePropertyDescriptor,
									TypePropertyDescriptor,
									PreviousTypeValuePropertyDescriptor,
									FolderPropertyDescriptor }
							)
							.ToArray();
					}
					
					return this.properties;
				}
			}

			/// <summary>
			/// The name is matched exactly and case-sensitively against the four local descriptors;
			/// any other name is resolved by the base class.
			/// </summary>
			public override PropertyDescriptor GetPropertyByName(string name)
			{
				if (name == IsReadOnlySessionVariablePropertyDescriptor.Name)
				{
					return IsReadOnlySessionVariablePropertyDescriptor;
				}
				if (name == TypePropertyDescriptor.Name)
				{
						return TypePropertyDescriptor;
				}
				if (name == PreviousTypeValuePropertyDescriptor.Name)
				{
					return PreviousTypeValuePropertyDescriptor;
				}
				if (name == FolderPropertyDescriptor.Name)
				{
					return FolderPropertyDescriptor;
				}
				return base.GetPropertyByName(name);
			}

			/// <summary>
			/// The mandatory check on Type always runs, but the full type validation runs only for
			/// user-visible variables.
			/// </summary>
			protected override void ValidateProperties(System.Action<VerifyMessage> addMessage)
			{
				base.ValidateProperties(addMessage);
					TypePropertyDescriptor.ValidateMandatory(this, addMessage);
				if (IsUserVisible)
				{
					TypePropertyDescriptor.Validate(this, addMessage, true); // set the verify error or warning
				}
			}
			
			#endregion

		#region Simple Accessors

		ITypePropertyDescriptor IObjectWithTypeProperty.TypePropertyDescriptor {
			 get => TypePropertyDescriptor;
		}
		
		PropertyMetadata IObjectWithTypeProperty.TypePropertyMetadata {
			get => TypePropertyMetadata;
		}

		/// <summary>
		/// Any non-null AbstractType that is not an AbstractSerializableType makes this cast throw.
		/// </summary>
		AbstractType IObjectWithTypeProperty.Type {
			get => this.Type;
			set => this.Type = (AbstractSerializableType)value;
		}

		/// <summary>
		/// Narrows a candidate type to the kinds this variable accepts, returning null for anything
		/// else; InnerOnBeforeNameChange relies on that null.
		/// </summary>
		public AbstractType FilterValidType(AbstractType type)
		{
			return type as AbstractSerializableType;
		}

        #endregion
		#region Children

		/// <summary>
		/// For IIntermediateObject this yields only the metadata collection; for any other type it
		/// yields nothing. Because this is an iterator,
		/// CheckIfTypeIsInTypesForESpaceElementSelector runs only when the result is enumerated.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
		{
			if (typeof(Type) == typeof(IIntermediateObject))
			{
				yield return AbstractGlobalVariable.MetadataCollectionMetadata;
				yield break;
			}
			CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
		}

		[System.Diagnostics.DebuggerNonUserCode]
		public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
		{
			if (typeof(Type) == typeof(IIntermediateObject))
			{
				yield return AbstractGlobalVariable.MetadataCollectionMetadata;
				yield break;
			}
			CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
		}

		/// <summary>
		/// Yields text resources, metadata and the default value, in that fixed order.
		/// </summary>
		public sealed override IEnumerable<CollectionMetadata> ChildCollections
		{
			get
			{
				yield return AbstractObject.TextResourcesCollectionMetadata;
				yield return AbstractGlobalVariable.MetadataCollectionMetadata;
				yield return AbstractGlobalVariable.DefaultValueCollectionMetadata;
			}
		}
		#endregion

		#region Default Value Dependencies

		/// <summary>
		/// The owning eSpace's text type; it is used by InitializeDefaultValues and by the type
		/// descriptor's default value.
		/// </summary>
		public AbstractSerializableType TypeDefaultValue
		{
			get
			{
				return BasicTypes.GetTextType(this.OwnerESpace);
			}
		}

		#endregion

			/// <summary>
			/// Fills in Type only when it is null, so a type that is already set is kept.
			/// </summary>
			private void InitializeDefaultValues()
			{
				if (Type == null)
				{
					Type = TypeDefaultValue;
				}
			}

			/// <summary>
			/// Casts the eSpace to the parent interface and delegates to the general constructor.
			/// </summary>
			public SessionVariable(ESpace parent, string name, bool isReadOnlySessionVariable) : this((IParent<SessionVariable>)parent, name, isReadOnlySessionVariable)
			{
			}

			/// <summary>
			/// Initialization runs under the write lock, and the finally block releases the lock
			/// even if OnAfterInit throws. The read-only flag is set before the type default is
			/// applied.
			/// </summary>
			public SessionVariable (
					IParent<SessionVariable> parent, 
					string name, 
					bool isReadOnlySessionVariable
				) : 
				base(((IObject)parent).AsAbstractObject, name)
			{
				EnterWriteLock();
				try
				{
					IsReadOnlySessionVariable = isReadOnlySessionVariable;
					InitializeDefaultValues();
					OnAfterInit();
				}
				finally
				{
					ExitWriteLock();
				}
			}

			/// <summary>
			/// Only creates the instance from its key; all fields keep their defaults, and nothing
			/// here sets Type.
			/// </summary>
			private SessionVariable(ObjectKey key) : base(key)
			{
			}

			/// <summary>
			/// Same initialization order as the public constructor, but keeps the caller-supplied
			/// key.
			/// </summary>
			[ModelAPIConstructor]
			internal SessionVariable(
					IParent<SessionVariable> parent, 
					ObjectKey key, 
					string name, 
					bool isReadOnlySessionVariable
				) : 
				base(((IObject)parent).AsAbstractObject, key, name)
			{
				EnterWriteLock();
				try
				{
					IsReadOnlySessionVariable = isReadOnlySessionVariable;
					InitializeDefaultValues();
					OnAfterInit();
				}
				finally
				{
					ExitWriteLock();
				}
			}

			/// <summary>
			/// The fields are read back in the same order that Serialize writes them after the base
			/// data.
			/// </summary>
			public SessionVariable(IUndoDeserializer reader) : base(reader)
			{
				reader.Read(out _isReadOnlySessionVariable);
				reader.Read(out _type);
				reader.Read(out _previousTypeValue);
				reader.Read(out _folder);
			}

			/// <summary>
			/// Each field is written only when the writer accepts its metadata. The order is fixed:
			/// read-only flag, type, previous type value, folder.
			/// </summary>
			public override void Serialize(IBinarySerializer writer)
			{
				base.Serialize(writer);

				if (writer.ShouldSerialize(IsReadOnlySessionVariablePropertyMetadata))
				{
					writer.Write(_isReadOnlySessionVariable);
				}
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
			/// The reader's field assignments bypass the setters, so no referer bookkeeping or
			/// change events happen here.
			/// </summary>
			public override void LoadPropertyAttributes(IObjectAttributeReader loader)
			{
				base.LoadPropertyAttributes(loader);

				_isReadOnlySessionVariable = loader.GetBoolean(IsReadOnlySessionVariablePropertyMetadata); 
				_type = loader.LoadReference<AbstractSerializableType>(this, TypePropertyMetadata); 
				_previousTypeValue = loader.GetPreviousValue(PreviousTypeValuePropertyMetadata);
				_folder = loader.LoadReference<AbstractModelFolder>(this, FolderPropertyMetadata); 
			}

			/// <summary>
			/// The type is saved as a reference together with the previous-value metadata. The
			/// previous value is written as its own attribute only when there is no type, for
			/// example a previous value of "Customer" with a null type.
			/// </summary>
			public override void SavePropertyAttributes(IXmlSerializer saver)
			{
				base.SavePropertyAttributes(saver);

				if (saver.ShouldSave(this, IsReadOnlySessionVariablePropertyMetadata))
				{
					saver.AddAttribute(IsReadOnlySessionVariablePropertyMetadata, _isReadOnlySessionVariable);
				}
				if (saver.ShouldSave(this, TypePropertyMetadata))
				{
					saver.SaveReference(this, TypePropertyMetadata, PreviousTypeValuePropertyMetadata, _type == null ? null : _type);
				}
				if (saver.ShouldSave(this, PreviousTypeValuePropertyMetadata) && _previousTypeValue != null && _type == null)
				{
					saver.AddAttribute(PreviousTypeValuePropertyMetadata, _previousTypeValue);
				}
				if (saver.ShouldSave(this, FolderPropertyMetadata))
				{
					saver.SaveReference(this, FolderPropertyMetadata, null, _folder == null ? null : _folder);
				}
			}

			#region References and CleanupReferences

			/// <summary>
			/// Routes through the setters with ReplaceReferences, so a replacement that is not an
			/// AbstractSerializableType becomes null. In that case SetType records the old type's
			/// name as PreviousTypeValue, unless this object is a zombie.
			/// </summary>
			public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
			{
				base.ReplaceReferences(previousObject, newObject);

				if (_type != null && ReferenceEquals(previousObject, _type))
				{
					AbstractSerializableType newType = newObject as AbstractSerializableType;
					SetType(newType, SetReason.ReferenceReplaced);
				}
				if (_folder != null && ReferenceEquals(previousObject, _folder))
				{
					AbstractModelFolder newFolder = newObject as AbstractModelFolder;
					SetFolder(newFolder, SetReason.ReferenceReplaced);
				}
			}

			/// <summary>
			/// Clears matching fields directly, without referer updates or recording a previous
			/// value; the assertion requires change tracking to be off.
			/// </summary>
			public override void CleanupReferences(AbstractObject previousObject)
			{
				base.CleanupReferences(previousObject);

				DebugExtensions.MustBeFalse(this.OwnerESpace.TrackChanges);
				if (_type != null && ReferenceEquals(previousObject, _type))
				{
					_type = null;
				}
				if (_folder != null && ReferenceEquals(previousObject, _folder))
				{
					_folder = null;
				}
			}

			/// <summary>
			/// Yields the base references, then the type, then the folder, skipping any that are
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
			#endregion

			/// <summary>  
			/// PreviousValue Rebind Method.  
			/// Remove implicit dependency and introduce the explicit dependency.  
			/// </summary>  
			/// <param name="renamedObj">The renamed object</param>
			/// <returns> <c> true </c> if PreviousValue was removed </returns>
			bool IObjectWithPropertiesReferedByName.Rebind(IReferedByName renamedObj)
			{
				// Starts at true: when there is no pending previous value, or the new name does
				// not match it, there is nothing to rebind.
				bool returnValue = true;
				string referenceName = (renamedObj.AsAbstractObject).GetNameUsedInReference(this);
				string newName = renamedObj.AsAbstractObject.Name;
			 
				// The name is compared case-insensitively, so a previous name "Customer" matches
				// an object renamed to "customer".
				if (PreviousTypeValue != null && newName.EqualsIgnoreCase(PreviousTypeValue.PreviousName))
				{
					if (renamedObj is AbstractSerializableType newType)
					{
						// Binding requires the reference name to match as well, the type
						// descriptor to accept the object, and no clash after the rebind;
						// otherwise the result is false and the previous value stays.
						if (referenceName.EqualsIgnoreCase(PreviousTypeValue.PreviousNameUsedInReference) 
							// check also if after link it will break because of clash
							&& TypePropertyDescriptor.IsValid(this, renamedObj)
							&& IsValidValueForPropertyRebind(TypePropertyDescriptor, renamedObj))
						{
						  // Setting a non-null Type already clears the previous value through
						  // SetType; the explicit assignment afterwards has no further effect.
						  Type = newType;
						  PreviousTypeValue = null;
						}
						else
						{
							returnValue = false;
						}
					}
					else
					{
						returnValue = false;
					}

				}
				return returnValue;
			}

			/// <summary>
			/// Yields the pending previous name when there is one, and nothing otherwise.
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
			/// Raises OnPropertyUpdate for each of the four properties that the merge reports as
			/// set.
			/// </summary>
			protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
				base.CallEventsForMergedProperties(wasSet);
				if (wasSet(IsReadOnlySessionVariablePropertyMetadata))
				{
					OnPropertyUpdate(IsReadOnlySessionVariablePropertyMetadata);
				}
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
			/// Each property is either added to skippedProperties or copied from the matched
			/// foreign object. The previous value is merged before the type, so an unmapped type
			/// can overwrite it afterwards.
			/// </summary>
			internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
			{
				base.MergeRegularProperties(skippedProperties);
				SessionVariable match = (SessionVariable)Match.ForeignObject;

				if (Match.SkipProperty(PreviousTypeValuePropertyMetadata))
				{
					skippedProperties.Add(PreviousTypeValuePropertyMetadata);
				}
				else
				{
					// Called also from Merging precondition, so don't optimize by using _field
					SetPreviousTypeValue(match.PreviousTypeValue, SetReason.Merge);
				}
				
				if (Match.SkipProperty(IsReadOnlySessionVariablePropertyMetadata))
				{
					skippedProperties.Add(IsReadOnlySessionVariablePropertyMetadata);
				}
				else
				{
					// Called also from Merging precondition, so don't optimize by using _field
					SetIsReadOnlySessionVariable(match.IsReadOnlySessionVariable, SetReason.Merge);
				}
				if (Match.SkipProperty(TypePropertyMetadata))
				{
					skippedProperties.Add(TypePropertyMetadata);
				}
				else
				{
					var value1 = match.Type;
					// Maps the foreign type to its local counterpart; a zombie counterpart is
					// treated as missing.
					var value = value1 == null? null : (AbstractSerializableType)MatchTree.ForeignToLocal(value1);
					if (value != null && value.IsZombie)
					{
						value = null;
					}
					// The foreign object had a type with no usable local counterpart, so its name
					// is kept as PreviousTypeValue. SetType with a null value and the Merge reason
					// leaves that previous value in place.
					if (value == null && value1 != null)
					{
						IReferedByName referedByName = value1;
						PreviousTypeValue = new PreviousValue(this, referedByName);
					}
					// Called also from Merging precondition, so don't optimize by using _field
					SetType(value, SetReason.Merge);
				}
				if (Match.SkipProperty(FolderPropertyMetadata))
				{
					skippedProperties.Add(FolderPropertyMetadata);
				}
				else
				{
					var value1 = match.Folder;
					// Maps the folder the same way as the type, but no previous value is kept for
					// a folder that cannot be found.
					var value = value1 == null? null : (AbstractModelFolder)MatchTree.ForeignToLocal(value1);
					if (value != null && value.IsZombie)
					{
						value = null;
					}
					// Called also from Merging precondition, so don't optimize by using _field
					SetFolder(value, SetReason.Merge);
				}
			}

			/// <summary>
			/// The generic variable type is exposed through the session variable's Type property
			/// and its metadata.
			/// </summary>
			public sealed override AbstractType VariableType {
				get => Type;
			}

			public sealed override PropertyMetadata VariableTypePropertyMetadata {
				get => TypePropertyMetadata;
			}

			public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
			{
				return new SessionVariableScopeEntry(parent, context, this);
			}

			protected override ScopeCache CreateTopLevelScopeEntriesCache()
			{
				return new SessionVariableScopeCache(this);
			}

			/// <summary>
			/// Runs only after an import or a merge, and only for non-zombie objects with a pending
			/// previous type value.
			/// </summary>
			protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
			{
				base.InnerRefreshState(reason, wasSet, additionalDataGetter);
		
				if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
				{
					if (PreviousTypeValue != null && !IsZombie)
					{
						if (Type != null)
						{
							// The current type is valid, so the pending name is no longer needed.
							if (TypePropertyDescriptor.IsValid(this, Type))
							{
								PreviousTypeValue = null;
							}
							else
							{
								// Tries to resolve a type from the previous value. If nothing is
								// found, the previous value is registered with the eSpace as a
								// named reference so that a later rename can bind it.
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
				// After import or merge, type and folder values are coerced through their
				// descriptors, keeping previous values where the descriptors require them.
				if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
				{
					TypePropertyDescriptor.CoerceValueAndKeepPrevious(this);
					FolderPropertyDescriptor.CoerceValueAndKeepPrevious(this);
				}
			}

			BridaNia.MetaModel.IPropertyMetadata IObjectWithModelFolder.FolderPropertyMetadata
			{
				get { return FolderPropertyMetadata; }
			}

			/// <summary>
			/// A variable shown in a custom view is placed under its folder, or under no parent
			/// when there is no folder.
			/// </summary>
			public override AbstractObject CustomViewParent
			{
				get { return Folder; }
			}

			/// <summary>
			/// Prefixes the folder's display name with a backslash: folder "Auth" and base name
			/// "UserId" give "Auth\UserId".
			/// </summary>
			public override string GetDisplayNameUsedInReference(AbstractObject referer)
			{
				if (Folder != null)
				{
					return Folder.DisplayName + "\\" + base.GetDisplayNameUsedInReference(referer);
				} 
				else {
					return base.GetDisplayNameUsedInReference(referer);
				}
			}

			protected override void InnerOnBeforeNameChange(string oldName, string newName, SetReason reason)
			{
				base.InnerOnBeforeNameChange(oldName, newName, reason);

			  // Merges never infer a type from the name. The feature flag decides whether
			  // importing blocks the inference in addition to loading or importing.
			  if(reason != SetReason.Merge) {
				var calculationPossible = 
					FeaturesProvider.Values.UseExecuteDuringLoadOrImportForAcknowledgeNewChildOnImporter ?
						!IsLoadingOrImporting && !IsImporting :
						!IsLoadingOrImporting;

				// Guesses a type from the old and new names. A guess that is null or not
				// serializable leaves the current Type unchanged.
				if(reason == SetReason.PropertyChanged && !IsReadOnly && calculationPossible
					 && !PropertyIsReadOnly(TypePropertyDescriptor)) {
						Type = (AbstractSerializableType)FilterValidType(
							this.GetTypeBasedOnName<AbstractSerializableType>(oldName, newName)
						) ?? Type;
					}
			  }
			}

		}
	}
}
