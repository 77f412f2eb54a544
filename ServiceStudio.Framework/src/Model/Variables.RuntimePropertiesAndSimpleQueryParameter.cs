/*
 * Defines model classes nested in Variables: the property list of a reference parameter, a runtime
 * property of a referenced web block, a query parameter with a search flag and auto joins, and a
 * runtime property that owns a metadata child collection. Editor property lists are built lazily
 * and cached, partly in static fields. The search flag changes only through SetIsSearchParam,
 * which records an undo change and then raises an update. The flag is also carried through undo
 * serialization, XML attributes and merge. Auto joins are requested from the parent SimpleQuery
 * after init, after a type change or on import, unless they are suppressed.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.ComponentModel;

using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using static ServiceStudio.Undo.Operations;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using ServiceStudio.Import;
using ServiceStudio.CopyPaste;
using ServiceStudio.WeakReferences;
using ServiceStudio.Verify;
using BridaNia.Model;
using BridaNia.ObjectKeys;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.RuntimeCommon;
using BridaNia.MetaModel.ModelFeatures;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Hashes;
using System.Runtime.CompilerServices;
using static ServiceStudio.Model.TextResources;
using static ServiceStudio.Model.TextResources;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Commands;
using PropertyDescriptor = global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor;

namespace ServiceStudio.Model {
	public static partial class Variables
	{
		public sealed partial class ReferenceReferenceParameter : AbstractReferenceParameter, IUserVisibleReferenceElement
		{
			/// <summary>
			/// Per-instance list of base descriptors, filled on the first read of
			/// PropertyCollection.
			/// </summary>
			private List<IPropertyDescriptor> inheritedProperties;
			/// <summary>
			/// Shared by every instance of this class, so it is built only once.
			/// </summary>
			private static List<IPropertyDescriptor> propertyCollection;
			#region PropertyCollection

			/// <summary>
			/// Combines the name, description and type descriptors with SpecificPropertyCollection,
			/// then lets CustomizePropertiesOrder reorder the result. After the first build, every
			/// call returns the same list object.
			/// </summary>
			protected override System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor> PropertyCollection
			{
				get
				{
					// Locking on the class's Type object means that concurrent first reads build
					// the static list only once.
					lock (this.GetType())
					{
						if (inheritedProperties == null)
						{
							inheritedProperties = new System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor>() { AbstractVariable.NamePropertyDescriptor, AbstractVariableWithoutStorage.DescriptionPropertyDescriptor, AbstractReferenceParameter.TypePropertyDescriptor };
						}
						// Only the first caller to get here fills the static list. Later instances
						// reuse it, although each still creates its own inheritedProperties.
						if (propertyCollection == null)
						{
							propertyCollection = new System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor>();
							propertyCollection.AddRange(this.inheritedProperties);
							propertyCollection.AddRange(this.SpecificPropertyCollection);
							this.CustomizePropertiesOrder(propertyCollection);
						}
						return propertyCollection;
					}
				}
			}
			#endregion
		}


		public sealed partial class ReferenceValidRuntimeProperty : AbstractValidRuntimeProperty, IReferenceElement
		{
			public sealed override AbstractValidRuntimePropertyKind AbstractValidRuntimePropertyKind
			{
				get { return AbstractValidRuntimePropertyKind<Kind>.Instance; }
			}

			/// <summary>
			/// Throws InvalidCastException if the object's parent is not a ReferenceWebBlock.
			/// </summary>
			public new ReferenceWebBlock Parent
			{
				get
				{
					return (ReferenceWebBlock)this.GetParent();
				}
			}

			/// <summary>
			/// Passes the typed parent and this element, so the action runs its overload for this
			/// concrete class.
			/// </summary>
			public sealed override void Execute(ParentDependentAction action)
			{
				action.Execute<ReferenceValidRuntimeProperty>(this.Parent, this);
			}

			[DebuggerNonUserCode()]
			public sealed override void Accept(Visitor visitor)
			{
				visitor.Visit(this);
			}

			[DebuggerNonUserCode()]
			protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
			{
				return visitor.OnEnter(this);
			}

			[DebuggerNonUserCode()]
			protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
			{
				visitor.OnExit(this);
			}

			/// <summary>
			/// Hides the base member rather than overriding it, so callers holding a base-typed
			/// reference get the base behaviour. This version returns the type unchanged.
			/// </summary>
			public new AbstractType FilterValidType(AbstractType type)
			{
                return type;
			}
			/// <summary>
			/// Casts to IParent so that construction goes through the single constructor that runs
			/// OnAfterInit.
			/// </summary>
			public ReferenceValidRuntimeProperty(ReferenceWebBlock parent, string name, AbstractConstantDBType type) : this((IParent<ReferenceValidRuntimeProperty>)parent, name, type)
			{
			}

			/// <summary>
			/// OnAfterInit runs under the write lock. The finally block releases the lock even if
			/// initialization throws.
			/// </summary>
			public ReferenceValidRuntimeProperty(IParent<ReferenceValidRuntimeProperty> parent, string name, AbstractConstantDBType type) : base(parent.AsAbstractObject, name, type)
			{
				this.EnterWriteLock();
				try {
					this.OnAfterInit();
				} finally {
					this.ExitWriteLock();
				}
			}

			/// <summary>
			/// Key-only construction; unlike the public constructors it does not call OnAfterInit.
			/// </summary>
			private ReferenceValidRuntimeProperty(ObjectKey key) : base(key)
			{
			}

			/// <summary>
			/// Same as the public constructor, but uses a key supplied by the caller instead of a
			/// new one.
			/// </summary>
			[ModelAPIConstructor()]
			internal ReferenceValidRuntimeProperty(IParent<ReferenceValidRuntimeProperty> parent, ObjectKey key, string name, AbstractConstantDBType type) : base(parent.AsAbstractObject, key, name, type)
			{
				this.EnterWriteLock();
				try {
					this.OnAfterInit();
				} finally {
					this.ExitWriteLock();
				}
			}

			/// <summary>
			/// Restores the element from an undo stream; this class reads no fields of its own.
			/// </summary>
			public ReferenceValidRuntimeProperty(IUndoDeserializer reader) : base(reader)
			{
			}


			public sealed override AbstractType VariableType
			{
				get
				{
					return this.Type;
				}
			}

			/// <summary>
			/// The type's metadata comes from AbstractNonBuiltinRuntimeProperty, not from a field
			/// of this class.
			/// </summary>
			public sealed override PropertyMetadata VariableTypePropertyMetadata
			{
				get
				{
					return AbstractNonBuiltinRuntimeProperty.TypePropertyMetadata;
				}
			}

			/// <summary>
			/// Never excluded from scope, whatever the context or the property being edited.
			/// </summary>
			protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
			{
				return false;
			}

			public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
			{
				return new ReferenceValidRuntimePropertyScopeEntry(parent, context, this);
			}

			protected override ScopeCache CreateTopLevelScopeEntriesCache()
			{
				return new ReferenceValidRuntimePropertyScopeCache(this);
			}
		}

		public sealed partial class SimpleQueryParameter : AbstractQueryParameter
		{
			/// <summary>
			/// While true, OnAfterInit and RefreshState do not ask the parent query for auto joins.
			/// SkipAutoJoinsIn and Rebind set it.
			/// </summary>
			private bool skipAutoJoins;
			private bool _isSearchParam;
			/// <summary>
			/// Per-instance cache of the descriptor sequence, filled on the first read of
			/// Properties.
			/// </summary>
			private IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
			/// <summary>
			/// Static list holding only the search-flag descriptor, shared by all instances.
			/// </summary>
			private static List<IPropertyDescriptor> specificProperties;
			private List<IPropertyDescriptor> inheritedProperties;
			private static List<IPropertyDescriptor> propertyCollection;
			public sealed override AbstractQueryParameterKind AbstractQueryParameterKind
			{
				get { return AbstractQueryParameterKind<Kind>.Instance; }
			}

			#region IsSearchParam

			#region Properties
			/// <summary>
			/// Getter and setter delegates let the undo change read and restore the field directly.
			/// </summary>
			static readonly System.Func<SimpleQueryParameter, System.Boolean> _isSearchParamGetter = (obj => obj._isSearchParam);

			static readonly Action<SimpleQueryParameter, System.Boolean> _isSearchParamSetter = (obj, val) => obj._isSearchParam = val;

			/// <summary>
			/// Key under which the flag is matched for update events, undo writes, XML attributes,
			/// merge skipping and wasSet checks.
			/// </summary>
			public static readonly PropertyMetadata IsSearchParamPropertyMetadata = new PropertyMetadata("IsSearchParam", "IsSearchParameter", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

			/// <summary>
			/// The editor descriptor reads and writes through IsSearchParam, so edits made in the
			/// property grid are recorded for undo and raise notifications.
			/// </summary>
			public static readonly PropertyDescriptors.PropertyDescriptor<SimpleQueryParameter, System.Boolean> IsSearchParamPropertyDescriptor = new PropertyDescriptors.BooleanPropertyDescriptor<SimpleQueryParameter>(
			info: new PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Boolean, "IsSearchParam", "Is Search Parameter", null, null, false, false, false, true, true, false, false, obj => false, null),
			(SimpleQueryParameter o) => IsSearchParamPropertyMetadata,
			obj => obj.IsSearchParam,
			(obj, val) => obj.IsSearchParam = val);


			/// <summary>
			/// Does nothing when the value is unchanged, so no undo entry or event is produced. The
			/// change is recorded before the assignment so that the old value is kept. For example,
			/// going from false to true records false, stores true, then raises an update.
			/// </summary>
			void SetIsSearchParam(System.Boolean value, SetReason reason)
			{
				if (_isSearchParam != value)
				{
					EnterWriteLock();
					try
					{
						Operations.CreateChangeField<SimpleQueryParameter, System.Boolean>(this, _isSearchParamGetter, _isSearchParamSetter, IsSearchParamPropertyDescriptor.PropertyCSharpType);
						this._isSearchParam = value;
						this.OnPropertyUpdate(IsSearchParamPropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}
			#endregion
			#region Getter / Setter

			public System.Boolean IsSearchParam
			{
				get
				{
					return this._isSearchParam;
				}
				set
				{
					// Ordinary assignments are tagged with the PropertyChanged reason.
					SetIsSearchParam(value, SetReason.PropertyChanged);
				}
			}
			#endregion
			#endregion
			/// <summary>
			/// Throws InvalidCastException if the parent is not a Nodes.SimpleQuery; the auto-join
			/// and verify code depends on this cast.
			/// </summary>
			public new Nodes.SimpleQuery Parent
			{
				get
				{
					return (Nodes.SimpleQuery)this.GetParent();
				}
			}

			public sealed override void Execute(ParentDependentAction action)
			{
				action.Execute<SimpleQueryParameter>(this.Parent, this);
			}

			[DebuggerNonUserCode()]
			public sealed override void Accept(Visitor visitor)
			{
				visitor.Visit(this);
			}

			[DebuggerNonUserCode()]
			protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
			{
				return visitor.OnEnter(this);
			}

			[DebuggerNonUserCode()]
			protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
			{
				visitor.OnExit(this);
			}

			#region Properties
			/// <summary>
			/// Appends the search-flag descriptor to the base descriptors and stores them as an
			/// array on the first read. Later reads return that same array.
			/// </summary>
			public override System.Collections.Generic.IEnumerable<PropertyDescriptors.PropertyDescriptor> Properties
			{
				get {
					if (properties == null)
					{
						properties = base.Properties.Concat(IsSearchParamPropertyDescriptor).ToArray();
					}
					return properties;
				}
			}

			#endregion
			#region GetPropertyByName
			/// <summary>
			/// The search-flag name is matched first; any other name goes to the base lookup.
			/// </summary>
			public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
			{
				if (name == IsSearchParamPropertyDescriptor.Name)
				{
					return IsSearchParamPropertyDescriptor;
				}
				else
				{
					return base.GetPropertyByName(name);
				}
			}

			#endregion
			#region ValidateProperties
			protected override void ValidateProperties(Action<VerifyMessage> addMessage)
			{
				base.ValidateProperties(addMessage);
			}

			#endregion
			#region FilterValidType
			public new AbstractType FilterValidType(AbstractType type)
			{
                return type;
			}

			#endregion
			#region GetCollectionsThatMayHaveChildrenOfType
			[DebuggerNonUserCode()]
			public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
			{
				if (typeof(Type) == typeof(IIntermediateObject))
				{
					yield return MetadataCollectionMetadata;
					yield break;
				}

				AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}

			#endregion
			#region GetCollectionsThatMayHaveChildrenOfTypeDirectly
			[DebuggerNonUserCode()]
			public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
			{
				if (typeof(Type) == typeof(IIntermediateObject))
				{
					yield return MetadataCollectionMetadata;
					yield break;
				}

				AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}

			#endregion
			#region ChildCollections
			/// <summary>
			/// Yields the text resources, metadata and test value collections, in that order.
			/// </summary>
			public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections
			{
				get
				{
					yield return AbstractObject.TextResourcesCollectionMetadata;
					yield return MetadataCollectionMetadata;
					yield return TestValueCollectionMetadata;
					yield break;
				}
			}

			#endregion

			public SimpleQueryParameter(Nodes.SimpleQuery parent, string name) : this((IParent<SimpleQueryParameter>)parent, name)
			{
			}

			/// <summary>
			/// Runs OnAfterInit under the write lock, which may add an auto join to the parent
			/// query.
			/// </summary>
			public SimpleQueryParameter(IParent<SimpleQueryParameter> parent, string name) : base(parent.AsAbstractObject, name)
			{
				this.EnterWriteLock();
				try {
					this.OnAfterInit();
				} finally {
					this.ExitWriteLock();
				}
			}

			private SimpleQueryParameter(ObjectKey key) : base(key)
			{
			}

			[ModelAPIConstructor()]
			internal SimpleQueryParameter(IParent<SimpleQueryParameter> parent, ObjectKey key, string name) : base(parent.AsAbstractObject, key, name)
			{
				this.EnterWriteLock();
				try {
					this.OnAfterInit();
				} finally {
					this.ExitWriteLock();
				}
			}

			#region Undo/Redo
			/// <summary>
			/// Reads the flag after the base fields, matching the order in which Serialize writes
			/// them.
			/// </summary>
			public SimpleQueryParameter(IUndoDeserializer reader) : base(reader)
			{
				reader.Read(out _isSearchParam);
			}

			/// <summary>
			/// The flag is written after the base fields, and only when the writer asks for this
			/// property.
			/// </summary>
			public override void Serialize(IBinarySerializer writer)
			{
				base.Serialize(writer);
				if (writer.ShouldSerialize(IsSearchParamPropertyMetadata))
				{
					writer.Write(_isSearchParam);
				}
			}
			#endregion

			#region Loading and Saving Attributes
			/// <summary>
			/// Assigns the field directly, so loading records no undo change and raises no update
			/// event.
			/// </summary>
			public override void LoadPropertyAttributes(IObjectAttributeReader loader)
			{
				base.LoadPropertyAttributes(loader);
				_isSearchParam = loader.GetBoolean(IsSearchParamPropertyMetadata);
			}


			/// <summary>
			/// Adds the attribute only when the saver decides the value must be saved.
			/// </summary>
			public override void SavePropertyAttributes(IXmlSerializer saver)
			{
				base.SavePropertyAttributes(saver);
				if (saver.ShouldSave(this, IsSearchParamPropertyMetadata))
				{
					saver.AddAttribute(IsSearchParamPropertyMetadata, _isSearchParam);
				}
			}
			#endregion

			#region Merge

			/// <summary>
			/// Raises the update only if the merge set the flag.
			/// </summary>
			protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
			{
				base.CallEventsForMergedProperties(wasSet);
				if (wasSet(IsSearchParamPropertyMetadata))
				{
					this.OnPropertyUpdate(IsSearchParamPropertyMetadata);
				}
			}

			/// <summary>
			/// A property that Match skips goes into skippedProperties. Otherwise the foreign value
			/// is copied through SetIsSearchParam, so a real change gets an undo entry and an
			/// event.
			/// </summary>
			internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
			{
				base.MergeRegularProperties(skippedProperties);
				SimpleQueryParameter foreignObj = (SimpleQueryParameter)this.Match.ForeignObject;
				if (Match.SkipProperty(IsSearchParamPropertyMetadata))
				{
					skippedProperties.Add(IsSearchParamPropertyMetadata);
				}
				else
				{
					this.SetIsSearchParam(foreignObj.IsSearchParam, SetReason.Merge);
				}
			}

			#endregion

			public sealed override AbstractType VariableType
			{
				get
				{
					return this.Type;
				}
			}

			/// <summary>
			/// The type's metadata is taken from AbstractQueryParameter.
			/// </summary>
			public sealed override PropertyMetadata VariableTypePropertyMetadata
			{
				get
				{
					return AbstractQueryParameter.TypePropertyMetadata;
				}
			}

			public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
			{
				return new SimpleQueryParameterScopeEntry(parent, context, this);
			}

			protected override ScopeCache CreateTopLevelScopeEntriesCache()
			{
				return new SimpleQueryParameterScopeCache(this);
			}

			/// <summary>
			/// Built on the first read, without a lock, and shared by all instances.
			/// </summary>
			protected override System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
			{
				get
				{
					if (specificProperties == null)
					{
						specificProperties = new System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor>() { IsSearchParamPropertyDescriptor };
					}
					return specificProperties;
				}
			}

			/// <summary>
			/// Name, description, type and test value come first, then the search flag, then
			/// CustomizePropertiesOrder reorders the list. The list is built once and shared like
			/// the other static list.
			/// </summary>
			protected override System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor> PropertyCollection
			{
				get
				{
					lock (this.GetType())
					{
						if (inheritedProperties == null)
						{
							inheritedProperties = new System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor>() { AbstractVariable.NamePropertyDescriptor, AbstractQueryParameter.DescriptionPropertyDescriptor, AbstractQueryParameter.TypePropertyDescriptor, AbstractQueryParameter.TestValuePropertyDescriptor };
						}
						if (propertyCollection == null)
						{
							propertyCollection = new System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor>();
							propertyCollection.AddRange(this.inheritedProperties);
							propertyCollection.AddRange(this.SpecificPropertyCollection);
							this.CustomizePropertiesOrder(propertyCollection);
						}
						return propertyCollection;
					}
				}
			}

			/// <summary>
			/// Besides the base work, clears the compilation-interface hash of
			/// SyntheticInputParameter referers whose ConcreteInputParameter is this object. Other
			/// referers are left alone.
			/// </summary>
			protected override void InvalidateDependentsOnCompilationInterfaceHashInvalidated()
			{
				base.InvalidateDependentsOnCompilationInterfaceHashInvalidated();
				ReferersOfType<SyntheticInputParameter>().Where(e => e.ConcreteInputParameter == this).Apply(o => o.InvalidateHashes(HashType.CompilationInterface));
			}

			/// <summary>
			/// The unused-element warning depends on referers, so adding or removing one
			/// invalidates the cached verify result.
			/// </summary>
			protected override void InvalidateDependentsOnRefererAddedOrRemoved()
			{
				base.InvalidateDependentsOnRefererAddedOrRemoved();
				this.InvalidateSelfVerifyCache();
			}

            #region Auto Joins
            /// <summary>
            /// After base init, a parameter that has a type and is not inside SkipAutoJoinsIn asks
            /// its parent query to add an auto join. An untyped parameter adds none.
            /// </summary>
            public override void OnAfterInit()
			{
				base.OnAfterInit();
				if (this.Type != null && !skipAutoJoins)
				{
					this.Parent.AddAutoJoin(this);
				}
			}

			/// <summary>
			/// Unused when no enabled referer either has a QueryCondition parent or is a
			/// QueryOrderByParameter. For example, a parameter referenced only from elsewhere
			/// counts as unused.
			/// </summary>
			internal bool IsUnused()
			{
				return !this.ReferersNotDisabled().Any(referer => referer.GetParent() is QueryCondition || referer is QueryOrderByParameter);
			}

			/// <summary>
			/// Adds an UnusedElement message naming this parameter's kind and name and the parent
			/// query's kind and name.
			/// </summary>
			internal override void InnerVerify(Action<VerifyMessage> addMessage)
			{
				base.InnerVerify(addMessage);
				if (this.IsUnused())
				{
					addMessage(new VerifyMessage(this, VerifyMessageId.UnusedElement, this.AbstractObjectKind.DisplayName, this.DisplayName, this.Parent.AbstractObjectKind.GetDisplayName(this.Parent), this.Parent.DisplayName));
				}
			}

			/// <summary>
			/// Nested calls fail the MustBeFalse check. The flag returns to false in finally, even
			/// when the action throws.
			/// </summary>
			public void SkipAutoJoinsIn(Action action)
			{
				skipAutoJoins.MustBeFalse();
				skipAutoJoins = true;
				try
				{
					action();
				}
				finally
				{
					skipAutoJoins = false;
				}
			}

			/// <summary>
			/// An auto join is requested only when Type has just been set, or when an import adds
			/// IsRootOfImport data. Because &amp;&amp; binds tighter than ||, each condition goes
			/// with its own reason.
			/// </summary>
			internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
			{
				base.RefreshState(reason, wasSet, additionalDataGetter);
				if (this.Type != null && !skipAutoJoins)
				{
					if (reason == RefreshReason.ChangedProperty && wasSet(TypePropertyMetadata) ||
						reason == RefreshReason.ImportedObject && additionalDataGetter("IsRootOfImport") != null)
					{
						this.Parent.AddAutoJoin(this);
					}
				}
			}

			/// <summary>
			/// Saves and restores the previous flag value instead of resetting it to false, so a
			/// rebind inside SkipAutoJoinsIn keeps auto joins suppressed.
			/// </summary>
			protected override bool Rebind(IReferedByName renamedObj)
			{
				bool savedSkipAutoJoins = skipAutoJoins;
				skipAutoJoins = true;
				try { return base.Rebind(renamedObj); }
				finally { skipAutoJoins = savedSkipAutoJoins; }
			}
			#endregion

			#region AbstractObjectKindVisual
			/// <summary>
			/// Search parameters show the SearchParameter icon; all others use the base icon.
			/// </summary>
			public override Icon Icon
			{
				get
				{
					return this.IsSearchParam ? "ServiceStudio.Framework/Images/SearchParameter.ico".ToIcon() : base.Icon;
				}
			}
			#endregion
		}

		public sealed partial class ValidRuntimeProperty : AbstractValidRuntimeProperty, IReferenceableElement
		{
			/// <summary>
			/// Starts as an empty sequence. It is replaced by InitializeCollectionDuringLoad or by
			/// the first AddChild.
			/// </summary>
			private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
			public sealed override AbstractValidRuntimePropertyKind AbstractValidRuntimePropertyKind
			{
				get { return AbstractValidRuntimePropertyKind<Kind>.Instance; }
			}

			public new Nodes.WebBlock Parent
			{
				get
				{
					return (Nodes.WebBlock)this.GetParent();
				}
			}

			public sealed override void Execute(ParentDependentAction action)
			{
				action.Execute<ValidRuntimeProperty>(this.Parent, this);
			}

			[DebuggerNonUserCode()]
			public sealed override void Accept(Visitor visitor)
			{
				visitor.Visit(this);
			}

			[DebuggerNonUserCode()]
			protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
			{
				return visitor.OnEnter(this);
			}

			[DebuggerNonUserCode()]
			protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
			{
				visitor.OnExit(this);
			}

			public new AbstractType FilterValidType(AbstractType type)
			{
                return type;
			}
			#region GetCollectionsThatMayHaveChildrenOfType
			[DebuggerNonUserCode()]
			public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
			{
				if (typeof(Type) == typeof(IIntermediateObject))
				{
					yield return MetadataCollectionMetadata;
					yield break;
				}

				AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}

			#endregion
			#region GetCollectionsThatMayHaveChildrenOfTypeDirectly
			[DebuggerNonUserCode()]
			public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
			{
				if (typeof(Type) == typeof(IIntermediateObject))
				{
					yield return MetadataCollectionMetadata;
					yield break;
				}

				AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}

			#endregion
			#region Metadata
			public ISSSequence<AbstractMetadata> Metadata
			{
				get { return _metadata; }
				// A change is recorded only when a different sequence object is assigned. Undo can
				// then restore the earlier reference.
				private set
				{
					if (object.ReferenceEquals(_metadata, value) == false)
					{
						Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
						_metadata = value;
					}
				}
			}

			/// <summary>
			/// Skipped when Match skips the metadata collection or when Metadata is null.
			/// ChildMoved is raised only if MergeOrderWith reports that the order changed.
			/// </summary>
			internal override void MergeSequencesOrder()
			{
				base.MergeSequencesOrder();
				ValidRuntimeProperty foreignObj = (ValidRuntimeProperty)this.Match.ForeignObject;
				if (!Match.SkipProperty(CollectionIndex.Metadata) && this.Metadata != null)
				{
					if (this.Metadata.MergeOrderWith(foreignObj.Metadata))
					{
						this.OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
					}
				}
			}
			#endregion

			#region ISSParent<T>

			public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections
			{
				get
				{
					yield return TextResourcesCollectionMetadata;
					yield return MetadataCollectionMetadata;
					yield break;
				}
			}

			/// <summary>
			/// The metadata collection accepts only metadata kinds that report they are allowed in
			/// this object.
			/// </summary>
			public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
			{
				if (collectionIndex == CollectionIndex.Metadata)
				{
					return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
				}
				else
				{
					return base.AcceptsKindInCollection(collectionIndex, childKind);
				}
			}

			/// <summary>
			/// Returns the field itself, which may still be the initial empty sequence.
			/// </summary>
			protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
			{
				if (collectionIndex == CollectionIndex.Metadata)
				{
					return _metadata;
				}
				else
				{
					return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
				}
			}

			/// <summary>
			/// Before loading, the current sequence must be read-only, unless a feature flag allows
			/// collections that may hold system objects. An empty sequence is replaced by one of
			/// the given capacity. Existing items must all come from the system structure; they are
			/// copied into a larger sequence. For example, capacity 3 with 2 existing items gives
			/// capacity 5.
			/// </summary>
			internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
			{
				if (collectionIndex == CollectionIndex.Metadata)
				{
					if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
					{
						_metadata.IsReadOnly.MustBeTrue();
					}
					else
					{
						(_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
					}
					if (_metadata.IsEmpty())
					{
						_metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
					}
					else
					{
						_metadata.All(x => x.FromSystemStructure).MustBeTrue();
						var old = _metadata;
						_metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, (capacity + old.Count));
						_metadata.AddAll(old);
					}
				}
				else
				{
					base.InitializeCollectionDuringLoad(collectionIndex, capacity);
				}
			}

			public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
			{
				if (collectionIndex == CollectionIndex.Metadata)
				{
					return this.Metadata.IsEmpty();
				}
				else
				{
					return base.ChildCollectionIsEmpty(collectionIndex);
				}
			}

			/// <summary>
			/// Inside the scope-cache change block, the sequence is replaced with an initialized
			/// one through the private setter, then the child is added. The child-added and
			/// collection events fire after that block.
			/// </summary>
			void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
			{
				this.OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate()
				{
					this.Metadata = this.Metadata.Initialize(this, MetadataCollectionMetadata);
					this.Metadata.Add(child).AndCheckResult();
				});
				OnAfterChildAdded(child);
				OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
			}

			void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
			{
				// The index is looked up before removal because OnAfterChildRemoved needs it, and
				// the child cannot be found afterwards. Here the collection event comes before the
				// after-child callback, the reverse of AddChild.
				int indexInParent = this.Metadata.IndexOf(child).AndCheckResult();
				this.OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, action: delegate()
				{
					this.Metadata.RemoveAt(indexInParent);
				});
				OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
				OnAfterChildRemoved(child, indexInParent);
			}

			/// <summary>
			/// Passes a child's change up as a ChildUpdated event on the metadata collection, then
			/// runs the after-child hook.
			/// </summary>
			void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
			{
				OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
				OnAfterChildUpdated(child);
			}
			#endregion
		}
	}
}
