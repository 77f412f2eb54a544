/*
 * Defines two global-variable model types: SessionVariable and SiteProperty. SessionVariable
 * builds cached, shared property-descriptor lists on first use, clears its read-only flag on
 * import, and reports verification warnings for unused variables or unsuitable types. It is
 * referenced by the name "Session." plus its own name. SiteProperty exposes an explicit
 * ISiteProperty surface that forwards to its own members. Each of its settable fields changes only
 * through a private setter that compares values, takes the write lock, records the change through
 * Operations.CreateChangeField, stores the value and raises a property update. Changing Type or
 * Folder also moves referer registration from the old object to the new one, and Type keeps a
 * previous value registered as a named reference in the owning eSpace.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.Model.API;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using ServiceStudio.PluginAPI.DragDrop;
using BridaNia.Model.Data;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Expressions;
using BridaNia.Model.Types;
using IObject = ServiceStudio.Model.Interfaces.IObject;
using BooleanWithInheritance = BridaNia.Model.Implementation.Enumerations.BooleanWithInheritance;
namespace ServiceStudio.Model
{
	public static partial class Variables
	{
		public sealed partial class SessionVariable : AbstractGlobalVariable, IWatchable
		{
			/// <summary>
			/// Static caches shared by every SessionVariable and filled on first access: the type's
			/// own descriptors, the name and description descriptors, and the merged, reordered
			/// list.
			/// </summary>
			private static List<IPropertyDescriptor> specificProperties;
			private static List<IPropertyDescriptor> inheritedProperties;
			private static List<IPropertyDescriptor> propertyCollection;
			#region Specific properties
			/// <summary>
			/// Built once and reused; PropertyCollection appends this list after the inherited
			/// descriptors.
			/// </summary>
			protected sealed override List<IPropertyDescriptor> SpecificPropertyCollection
			{
				get
				{
					if(specificProperties == null)
						specificProperties = new List<IPropertyDescriptor> { IsReadOnlySessionVariablePropertyDescriptor, TypePropertyDescriptor, DefaultValuePropertyDescriptor, FolderPropertyDescriptor };
					return specificProperties;
				}
			}
			
			/// <summary>
			/// When an object arrives by import, a read-only session variable becomes editable and
			/// is removed from scope until the next RefreshState. The base refresh runs afterwards,
			/// so it already sees the cleared flag.
			/// </summary>
			internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
			{
				if(reason == RefreshReason.ImportedObject && IsReadOnlySessionVariable)
				{
					IsReadOnlySessionVariable = false;
					RemoveFromScopeUntilNextRefreshState();
				}
				base.RefreshState(reason, wasSet, additionalDataGetter);
			}
			#endregion
			
			#region Inherited properties
			/// <summary>
			/// The lock on the SessionVariable type lets only one caller at a time build the merged
			/// list. That list holds the inherited descriptors followed by the specific ones, then
			/// reordered by CustomizePropertiesOrder. Every later call returns that same cached
			/// instance.
			/// </summary>
			protected sealed override List<IPropertyDescriptor> PropertyCollection
			{
				get
				{
					lock(typeof(SessionVariable))
					{
						if(inheritedProperties == null)
							inheritedProperties = new List<IPropertyDescriptor> { NamePropertyDescriptor, DescriptionPropertyDescriptor};
						if(propertyCollection == null)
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
			#endregion
			
			#region Verify
			/// <summary>
			/// Read-only variables get no checks at all. Otherwise the base checks run first, then
			/// the type-based ones. Each condition adds its own message, so an unreferenced
			/// variable of RecordList type yields both UnusedElement and RecordListSessionVariable.
			/// </summary>
			internal sealed override void InnerVerify(Action<VerifyMessage> addMessage)
			{
				if(IsReadOnly)
					return;
				base.InnerVerify(addMessage);
				// Without a type, both the unused-element warning and the type-kind warnings are
				// skipped.
				if(Type == null)
					return;
				if(!HasReferers)
					addMessage(new VerifyMessage(this, VerifyMessageId.UnusedElement, AbstractObjectKind.DisplayName, DisplayName, Parent.AbstractObjectKind.DisplayName, Parent.DisplayName));
				if(Type.UnderlyingType == TypeKind.RecordList)
					addMessage(new VerifyMessage(this, TypePropertyDescriptor, VerifyMessageId.RecordListSessionVariable));
				if(Type.UnderlyingType == TypeKind.BinaryData)
					addMessage(new VerifyMessage(this, TypePropertyDescriptor, VerifyMessageId.BinaryDataSessionVariable));
				// The cast to IRecordType is reached only when the underlying kind is Record,
				// because && short-circuits.
				if(Type.UnderlyingType == TypeKind.Record && VerifyUtils.IsNonBasicRecord((ServiceStudio.Model.Interfaces.IRecordType)Type))
					addMessage(new VerifyMessage(this, TypePropertyDescriptor, VerifyMessageId.NonBasicRecordSessionVariable));
			}
			#endregion
			
			#region Watch expressions
			/// <summary>
			/// InnerVerify's unused-element warning depends on HasReferers, so gaining or losing a
			/// referer must also drop this object's cached self-verify result.
			/// </summary>
			protected override void InvalidateDependentsOnRefererAddedOrRemoved()
			{
				base.InvalidateDependentsOnRefererAddedOrRemoved();
				InvalidateSelfVerifyCache();			
			}
			
			/// <summary>
			/// The referer is ignored; a variable named UserId is always referenced as
			/// "Session.UserId".
			/// </summary>
			public override string GetNameUsedInReference(AbstractObject referer)
			{
				return "Session." + Name;
			}

			/// <summary>
			/// The watch name is the same reference string, obtained by passing a null referer.
			/// </summary>
			string IWatchable.Name => GetNameUsedInReference(null);
			#endregion
			
			#region API
			
			/// <summary>
			/// Chains to the three-argument constructor with false as its last argument.
			/// </summary>
			public SessionVariable(ESpace parent, string name)
				: this(parent, name, false)
			{
			}
			#endregion
		}

		public sealed partial class SiteProperty : AbstractGlobalVariable, IObjectWithTypeProperty, ISiteProperty
		{
			/// <summary>
			/// Backing fields, each written by its private Set method so every change goes through
			/// the write lock, change recording and the update notification.
			/// </summary>
			private bool _isReadOnlySiteProperty;
			private AbstractConstantDBType _type;
			private PreviousValue _previousTypeValue;
			private bool _isSecret;
			private BooleanWithInheritance _isMultitenant;
			private AbstractModelFolder _folder;
			/// <summary>
			/// Per-instance cache for Properties, filled on first read.
			/// </summary>
			private IEnumerable<PropertyDescriptor> properties;
			#region ISiteProperty implementation
			/// <summary>
			/// Each explicit ISiteProperty member forwards to the class's own members, converting
			/// types at this boundary.
			/// </summary>
			string ISiteProperty.CreatedBy { get => CreatedBy; set => CreatedBy = value; }
			IBasicType ISiteProperty.DataType {
				get => Type;
				// The incoming basic type goes through TryCast to AbstractConstantDBType, with
				// "DataType" as the name passed to that helper.
				set => Type = ServiceStudio.Model.API.V1.ModelExtensions.TryCast<AbstractConstantDBType>(this, value, "DataType");
			}
			BridaNia.Model.IExpression ISiteProperty.DefaultValue => DefaultValue;
			void ISiteProperty.SetDefaultValue(string value) => SetDefaultValue(value);
			string ISiteProperty.Description { get => Description; set => Description = value; }
			BridaNia.Model.IFolder ISiteProperty.Folder { get => (BridaNia.Model.IFolder)Folder; set => Folder = ServiceStudio.Model.API.V1.ModelExtensions.TryCast<AbstractModelFolder>(this, value, "Folder"); }
			/// <summary>
			/// Converts between the two BooleanWithInheritance enums by casting in both directions.
			/// </summary>
			BridaNia.Model.Enumerations.BooleanWithInheritance ISiteProperty.IsMultiTenant { get => (BridaNia.Model.Enumerations.BooleanWithInheritance)IsMultitenant; set => IsMultitenant = (BridaNia.Model.Implementation.Enumerations.BooleanWithInheritance)value; }
			/// <summary>
			/// Reports only the site-property flag, not the wider IsReadOnly override that also
			/// includes the base answer.
			/// </summary>
			bool ISiteProperty.IsReadOnly => IsReadOnlySiteProperty;
			bool ISiteProperty.IsSecret { get => IsSecret; set => IsSecret = value; }
			string ISiteProperty.LastMergedBy { get => LastMergedBy; set => LastMergedBy = value; }
			DateTime ISiteProperty.LastMergedDate { get => LastMergedDate; set => LastMergedDate = value; }
			string ISiteProperty.LastModifiedBy { get => LastModifiedBy; set => LastModifiedBy = value; }
			DateTime ISiteProperty.LastModifiedDate { get => LastModifiedDate; set => LastModifiedDate = value; }
			string ISiteProperty.Name { get => Name; set => SetName(value); }
			IEnumerable<string> ISiteProperty.TextResourcesIds => GetTextResourcesIds();
			/// <summary>
			/// Each access creates a new wrapper over a lambda returning Metadata; the second
			/// lambda passes each element through unchanged.
			/// </summary>
			BridaNia.Model.ISequence<BridaNia.Model.IMetadata> ISiteProperty.Metadata => new API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(
				() => Metadata,
				c => c);
			/// <summary>
			/// A null TextResources yields an empty sequence instead of null.
			/// </summary>
			IEnumerable<BridaNia.Model.ITextResource> ISiteProperty.TextResources => TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
			/// <summary>
			/// Creates metadata with this object as parent and null as the second argument.
			/// </summary>
			T ISiteProperty.CreateMetadata<T>(string name, string managedBy)
				=> ModelFactory.Create<T>(this, null, name, managedBy);
			void ISiteProperty.CreateOrUpdateTranslation(Culture culture, string id, string value)
				=> CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
			void ISiteProperty.SetTranslationBehavior(string id, TranslationBehavior behavior)
				=> CreateOrUpdateTranslationBehavior(id, behavior);
			public sealed override AbstractGlobalVariableKind AbstractGlobalVariableKind
			{
				get
				{
					return AbstractGlobalVariableKind<Kind>.Instance;
				}
			}

			#endregion

			#region IsReadOnlySiteProperty
			/// <summary>
			/// Equal values return at once: no lock, no change record, no update event. The finally
			/// block releases the write lock even when recording or notification throws.
			/// </summary>
			private void SetIsReadOnlySiteProperty(bool value, SetReason reason)
			{
				if(_isReadOnlySiteProperty != value)
				{
					EnterWriteLock();
					try
					{
						Operations.CreateChangeField<SiteProperty, bool>(this, _isReadOnlySitePropertyGetter, _isReadOnlySitePropertySetter, IsReadOnlySitePropertyPropertyDescriptor.PropertyCSharpType);
						_isReadOnlySiteProperty = value;
						OnPropertyUpdate(IsReadOnlySitePropertyPropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}

			public bool IsReadOnlySiteProperty
			{
				get
				{
					return _isReadOnlySiteProperty;
				}
				private set
				{
					SetIsReadOnlySiteProperty(value, SetReason.PropertyChanged);
				}
			}
			#endregion
			#region Type

			/// <summary>
			/// The type-change actions are computed from the old and new type before the field
			/// changes. Then the change is recorded and the field swapped. The new type gains this
			/// referer before the old one loses it. The update is raised, and only then do the
			/// collected actions run.
			/// </summary>
			private void SetType(AbstractConstantDBType value, SetReason reason)
			{
				if(_type != value)
				{
					EnterWriteLock();
					try
					{
						IEnumerable<Action> handleTypeChange = AbstractType.HandleTypeChange(this, _type, value);
						var oldReferedObject = _type;
						Operations.CreateChangeField<SiteProperty, AbstractConstantDBType>(this, _typeGetter, _typeSetter, TypePropertyDescriptor.PropertyCSharpType);
						_type = value;
						if(_type != null)
							_type.AddReferer(this);
						if(oldReferedObject != null)
							oldReferedObject.RemoveReferer(this);
						// A null value with reason ReferenceReplaced on a live object remembers
						// the old type; any non-null value clears it. A null value set via
						// PropertyChanged leaves the existing previous value as it was.
						if(value == null)
						{
							if((reason == SetReason.ReferenceReplaced) && !IsZombie)
								PreviousTypeValue = new PreviousValue(this, (IReferedByName)oldReferedObject);
						}
						else
							PreviousTypeValue = null;
						OnPropertyUpdate(TypePropertyMetadata);
						if(handleTypeChange != null)
							handleTypeChange.Apply(a =>
				{a();});
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}

			public AbstractConstantDBType Type
			{
				get
				{
					return _type;
				}
				set
				{
					SetType(value, SetReason.PropertyChanged);
				}
			}
			#endregion
			#region PreviousTypeValue
			/// <summary>
			/// The old previous value is unregistered from the eSpace before the swap and the new
			/// one registered after it, so the eSpace's registration follows the field.
			/// </summary>
			private void SetPreviousTypeValue(PreviousValue value, SetReason reason)
			{
				if(_previousTypeValue != value)
				{
					EnterWriteLock();
					try
					{
					if (_previousTypeValue != null)
					{
						OwnerESpace.UnregisterNamedReference(this, _previousTypeValue);
					}
						Operations.CreateChangeField<SiteProperty, PreviousValue>(this, _previousTypeValueGetter, _previousTypeValueSetter, PreviousTypeValuePropertyDescriptor.PropertyCSharpType);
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
				get
				{
					return _previousTypeValue;
				}
				private set
				{
					SetPreviousTypeValue(value, SetReason.PropertyChanged);
				}
			}
			#endregion
			#region IsSecret
			/// <summary>
			/// Same compare, lock, record, assign and notify sequence as the other setters.
			/// </summary>
			private void SetIsSecret(bool value, SetReason reason)
			{
				if(_isSecret != value)
				{
					EnterWriteLock();
					try
					{
						Operations.CreateChangeField<SiteProperty, bool>(this, _isSecretGetter, _isSecretSetter, IsSecretPropertyDescriptor.PropertyCSharpType);
						_isSecret = value;
						OnPropertyUpdate(IsSecretPropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}

			public bool IsSecret
			{
				get
				{
					return _isSecret;
				}
				set
				{
					SetIsSecret(value, SetReason.PropertyChanged);
				}
			}
			#endregion
			#region IsMultitenant
			/// <summary>
			/// A new site property's default is Inherited, per IsMultitenantDefaultValue.
			/// </summary>
			private void SetIsMultitenant(BooleanWithInheritance value, SetReason reason)
			{
				if(_isMultitenant != value)
				{
					EnterWriteLock();
					try
					{
						Operations.CreateChangeField<SiteProperty, BooleanWithInheritance>(this, _isMultitenantGetter, _isMultitenantSetter, IsMultitenantPropertyDescriptor.PropertyCSharpType);
						_isMultitenant = value;
						OnPropertyUpdate(IsMultitenantPropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}

			public BooleanWithInheritance IsMultitenant
			{
				get
				{
					return _isMultitenant;
				}
				set
				{
					SetIsMultitenant(value, SetReason.PropertyChanged);
				}
			}
			#endregion
			#region Folder

			/// <summary>
			/// Only PropertyChanged goes through ValidateFolderChange, which may replace the value
			/// by ref; other reasons store the folder as given. The equality check uses the value
			/// from before validation. Referers move from the old folder to the new one as in
			/// SetType.
			/// </summary>
			private void SetFolder(AbstractModelFolder value, SetReason reason)
			{
				if(_folder != value)
				{
					EnterWriteLock();
					try
					{
						if(reason == SetReason.PropertyChanged)
							ValidateFolderChange(ref value);
						var oldReferedObject = _folder;
						Operations.CreateChangeField<SiteProperty, AbstractModelFolder>(this, _folderGetter, _folderSetter, FolderPropertyDescriptor.PropertyCSharpType);
						_folder = value;
						if(_folder != null)
							_folder.AddReferer(this);
						if(oldReferedObject != null)
							oldReferedObject.RemoveReferer(this);
						OnPropertyUpdate(FolderPropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}

			public AbstractModelFolder Folder
			{
				get
				{
					return _folder;
				}
				set
				{
					SetFolder(value, SetReason.PropertyChanged);
				}
			}
			#endregion
			#region API
			/// <summary>
			/// True when the base reports read-only or the site-property flag is set.
			/// </summary>
			public override bool IsReadOnly
			{
				get
				{
					return base.IsReadOnly || IsReadOnlySiteProperty;
				}
			}

			/// <summary>
			/// Read-only site properties are exempt from name-clash checking.
			/// </summary>
			public override bool SkipNameClashing
			{
				get
				{
					return IsReadOnlySiteProperty;
				}
			}

			public override bool Requires1CP
			{
				get
				{
					return true;
				}
			}

			/// <summary>
			/// Places site properties under the "Site" scope entry.
			/// </summary>
			public override string ParentAggregatorScopeEntry => "Site";

			/// <summary>
			/// The explicit cast throws InvalidCastException if the parent is not an ESpace.
			/// </summary>
			public ESpace Parent
			{
				get{return (ESpace)GetParent();}
			}

			public sealed override void Execute(ParentDependentAction action)
			{
				action.Execute(Parent, this);
			}

			[System.Diagnostics.DebuggerNonUserCode]
			public sealed override void Accept(Visitor visitor)
			{visitor.Visit(this);}

			[System.Diagnostics.DebuggerNonUserCode]
			protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
			{return visitor.OnEnter(this);}

			[System.Diagnostics.DebuggerNonUserCode]
			protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
			{visitor.OnExit(this);}

			/// <summary>
			/// Base descriptors come first, then the six site-property descriptors in fixed order.
			/// The result is materialized with ToArray so later reads return the same array.
			/// </summary>
			public override IEnumerable<PropertyDescriptor> Properties
			{
				get
				{
					if(properties == null)
					{
						properties = base.Properties.Concat(new PropertyDescriptor[]{IsReadOnlySitePropertyPropertyDescriptor, TypePropertyDescriptor, PreviousTypeValuePropertyDescriptor, IsSecretPropertyDescriptor, IsMultitenantPropertyDescriptor, FolderPropertyDescriptor}).ToArray();
					}
					return properties;
				}
			}

			/// <summary>
			/// This class's six descriptors are matched first, so a name shared with a base
			/// descriptor resolves here; any other name falls through to the base.
			/// </summary>
			public override PropertyDescriptor GetPropertyByName(string name)
			{
				if(name == IsReadOnlySitePropertyPropertyDescriptor.Name)
					return IsReadOnlySitePropertyPropertyDescriptor;
				if(name == TypePropertyDescriptor.Name)
					return TypePropertyDescriptor;
				if(name == PreviousTypeValuePropertyDescriptor.Name)
					return PreviousTypeValuePropertyDescriptor;
				if(name == IsSecretPropertyDescriptor.Name)
					return IsSecretPropertyDescriptor;
				if(name == IsMultitenantPropertyDescriptor.Name)
					return IsMultitenantPropertyDescriptor;
				if(name == FolderPropertyDescriptor.Name)
					return FolderPropertyDescriptor;
				return base.GetPropertyByName(name);
			}
			/// <summary>
			/// Presence of a type is checked for every site property; the fuller type validation,
			/// with true as its flag, runs only for user-visible ones.
			/// </summary>
			protected override void ValidateProperties(Action<VerifyMessage> addMessage)
			{
				base.ValidateProperties(addMessage);
				TypePropertyDescriptor.ValidateMandatory(this, addMessage);
				if(IsUserVisible)
					TypePropertyDescriptor.Validate(this, addMessage, true);
			}

			#region ITypePropertyDescriptor Implementation
			ITypePropertyDescriptor IObjectWithTypeProperty.TypePropertyDescriptor
			{
				get
				{
					return TypePropertyDescriptor;
				}
			}

			PropertyMetadata IObjectWithTypeProperty.TypePropertyMetadata
			{
				get
				{
					return TypePropertyMetadata;
				}
			}

			/// <summary>
			/// The setter's explicit cast throws for a type that is not an AbstractConstantDBType,
			/// whereas FilterValidType returns null for one.
			/// </summary>
			AbstractType IObjectWithTypeProperty.Type
			{
				get
				{
					return Type;
				}
				set
				{
					Type = (AbstractConstantDBType)value;
				}
			}
			/// <summary>
			/// The as-cast returns null for any type that is not an AbstractConstantDBType.
			/// </summary>
			public AbstractType FilterValidType(AbstractType type)
			{
				return type as AbstractConstantDBType;
			}

			#endregion
			/// <summary>
			/// As an iterator, nothing runs until enumeration. For IIntermediateObject only the
			/// metadata collection is yielded; any other type runs the element-selector check and
			/// yields nothing.
			/// </summary>
			[System.Diagnostics.DebuggerNonUserCode]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
			{
				if(typeof(Type) == typeof(IIntermediateObject))
				{
					yield return MetadataCollectionMetadata;
					yield break;
				}
				CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}

			/// <summary>
			/// Same logic as above, for direct children.
			/// </summary>
			[System.Diagnostics.DebuggerNonUserCode]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
			{
				if(typeof(Type) == typeof(IIntermediateObject))
				{
					yield return MetadataCollectionMetadata;
					yield break;
				}
				CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}

			/// <summary>
			/// Yields the three child collections in this fixed order.
			/// </summary>
			public sealed override IEnumerable<CollectionMetadata> ChildCollections
			{
				get
				{
					yield return TextResourcesCollectionMetadata;
					yield return MetadataCollectionMetadata;
					yield return DefaultValueCollectionMetadata;
				}
			}

			/// <summary>
			/// A new site property's type defaults to the text basic type of its owning eSpace.
			/// </summary>
			public AbstractConstantDBType TypeDefaultValue
			{
				get{return BasicTypes.GetTextType(OwnerESpace);}
			}

			public BooleanWithInheritance IsMultitenantDefaultValue
			{
				get{return BooleanWithInheritance.Inherited;}
			}
			#endregion
		}
	}
}
