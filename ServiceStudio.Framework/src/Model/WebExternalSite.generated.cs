/*
 * Generated half of WebExternalSite, holding its scalar properties (name, description, fixed URL,
 * frequent-destination flag and created/modified/merged audit fields) and two child sequences. It
 * also holds the metadata the framework uses to enumerate, look up, validate, merge and traverse
 * them. Every scalar setter follows one pattern: normalize strings, return if unchanged, take the
 * write lock, record the change, assign, raise OnPropertyUpdate, then release the lock in a
 * finally block. Type and collection-index queries resolve to the InputParameters, Metadata, Links
 * or TextResources collections.
 */
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ServiceStudio.Merge;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
namespace ServiceStudio.Model
{
	public static partial class Nodes
	{
		public sealed partial class WebExternalSite : AbstractNode, BridaNia.Model.UI.Web.IExternalSite
		{
			/// <summary>
			/// Cache for Properties, filled on the first read and returned on every later read.
			/// </summary>
			private IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
			public sealed override AbstractNodeKind AbstractNodeKind { get { return AbstractNodeKind<Kind>.Instance; } }
			#region Properties
			#region Name
			/// <summary>
			/// Only a PropertyChanged reason runs name-clash resolution; any other reason stores
			/// the normalized value as given.
			/// </summary>
			private void SetName(string value, SetReason reason)
			{
				value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);

				if (reason == SetReason.PropertyChanged)
				{
					value = NameClash(this, value);
				}

				// The comparison comes after normalization, so a value that normalizes to the
				// current name causes no lock, no change record and no event.
				if (_name != value)
				{
					EnterWriteLock();
					try
					{
						// The callback gets the old Name and the new value because _name has not
						// been assigned yet; the owner eSpace flag can suppress it.
						if (!OwnerESpace.SkipOnBeforeNameChange)
						{
							CallOnBeforeNameChange(Name, value, reason);
						}

						// The change is recorded through the field's getter and setter before the
						// assignment, while the getter still returns the old value.
						this.CreateChangeField(_nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
						_name = value;
						OnPropertyUpdate(NamePropertyMetadata);
					}
					finally
					{
						// Releasing in finally keeps the lock from staying held if the callback or
						// the update notification throws.
						ExitWriteLock();
					}
				}
			}
			/// <summary>
			/// Name has no setter here; all writes go through SetName so that clash handling and
			/// the name-change callback cannot be bypassed.
			/// </summary>
			public sealed override string Name { get { return _name; } }
			public void SetName(string value){SetName(value, SetReason.PropertyChanged); }
			#endregion Name
			#region Description
			private void SetDescription(string value, SetReason reason)
			{
				// Unlike the other strings, Description normalizes newlines instead of removing
				// them, so multi-line text is kept.
				value = StringUtils.FixEmptyStringAndNormalizeNewLines(value);

				if (_description != value)
				{
					EnterWriteLock();
					try
					{
						this.CreateChangeField(_descriptionGetter, _descriptionSetter, DescriptionPropertyDescriptor.PropertyCSharpType);
						_description = value;
						OnPropertyUpdate(DescriptionPropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}
			public string Description
			{
				get { return _description; }
				set { SetDescription(value, SetReason.PropertyChanged); }
			}
			#endregion Description
			#region FixedURL
			private void SetFixedURL(string value, SetReason reason)
			{
				// The URL is always stored on a single line because newlines are removed before
				// the comparison.
				value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

				if (_fixedURL != value)
				{
					EnterWriteLock();
					try
					{
						this.CreateChangeField(_fixedURLGetter, _fixedURLSetter, FixedURLPropertyDescriptor.PropertyCSharpType);
						_fixedURL = value;
						OnPropertyUpdate(FixedURLPropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}
			public string FixedURL
			{
				get { return _fixedURL; }
				set { SetFixedURL(value, SetReason.PropertyChanged); }
			}
			#endregion FixedURL
			#region IsFrequentDestination
			private void SetIsFrequentDestination(bool value, SetReason reason)
			{
				// Booleans need no normalization, so the change check runs on the raw value.
				if (_isFrequentDestination != value)
				{
					EnterWriteLock();
					try
					{
						this.CreateChangeField(_isFrequentDestinationGetter, _isFrequentDestinationSetter, IsFrequentDestinationPropertyDescriptor.PropertyCSharpType);
						_isFrequentDestination = value;
						OnPropertyUpdate(IsFrequentDestinationPropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}
			public bool IsFrequentDestination
			{
				get { return _isFrequentDestination; }
				set { SetIsFrequentDestination(value, SetReason.PropertyChanged); }
			}
			#endregion IsFrequentDestination
			#region CreatedBy
			private void SetCreatedBy(string value, SetReason reason)
			{
				value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

				if (_createdBy != value)
				{
					EnterWriteLock();
					try
					{
						this.CreateChangeField(_createdByGetter, _createdBySetter, CreatedByPropertyDescriptor.PropertyCSharpType);
						_createdBy = value;
						OnPropertyUpdate(CreatedByPropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}
			public string CreatedBy
			{
				get { return _createdBy; }
				set { SetCreatedBy(value, SetReason.PropertyChanged); }
			}
			#endregion CreatedBy
			#region LastModifiedBy
			private void SetLastModifiedBy(string value, SetReason reason)
			{
				value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

				if (_lastModifiedBy != value)
				{
					EnterWriteLock();
					try
					{
						this.CreateChangeField(_lastModifiedByGetter, _lastModifiedBySetter, LastModifiedByPropertyDescriptor.PropertyCSharpType);
						_lastModifiedBy = value;
						OnPropertyUpdate(LastModifiedByPropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}
			public string LastModifiedBy
			{
				get { return _lastModifiedBy; }
				set { SetLastModifiedBy(value, SetReason.PropertyChanged); }
			}
			#endregion LastModifiedBy
			#region LastModifiedDate
			private void SetLastModifiedDate(DateTime value, SetReason reason)
			{
				// DateTime equality compares ticks only, so a value that differs just in its
				// DateTimeKind counts as unchanged and is not stored.
				if (_lastModifiedDate != value)
				{
					EnterWriteLock();
					try
					{
						this.CreateChangeField(_lastModifiedDateGetter, _lastModifiedDateSetter, LastModifiedDatePropertyDescriptor.PropertyCSharpType);
						_lastModifiedDate = value;
						OnPropertyUpdate(LastModifiedDatePropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}
			public DateTime LastModifiedDate
			{
				get { return _lastModifiedDate; }
				set { SetLastModifiedDate(value, SetReason.PropertyChanged); }
			}
			#endregion LastModifiedDate
			#region LastMergedBy
			private void SetLastMergedBy(string value, SetReason reason)
			{
				value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

				if (_lastMergedBy != value)
				{
					EnterWriteLock();
					try
					{
						this.CreateChangeField(_lastMergedByGetter, _lastMergedBySetter, LastMergedByPropertyDescriptor.PropertyCSharpType);
						_lastMergedBy = value;
						OnPropertyUpdate(LastMergedByPropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}
			public string LastMergedBy
			{
				get { return _lastMergedBy; }
				set { SetLastMergedBy(value, SetReason.PropertyChanged); }
			}
			#endregion LastMergedBy
			#region LastMergedDate
			/// <summary>
			/// Same pattern as LastModifiedDate: an unchanged tick value skips the lock, the change
			/// record and the event.
			/// </summary>
			private void SetLastMergedDate(DateTime value, SetReason reason)
			{
				if (_lastMergedDate != value)
				{
					EnterWriteLock();
					try
					{
						this.CreateChangeField(_lastMergedDateGetter, _lastMergedDateSetter, LastMergedDatePropertyDescriptor.PropertyCSharpType);
						_lastMergedDate = value;
						OnPropertyUpdate(LastMergedDatePropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}
			public DateTime LastMergedDate
			{
				get { return _lastMergedDate; }
				set { SetLastMergedDate(value, SetReason.PropertyChanged); }
			}
			#endregion LastMergedDate
			#endregion Properties
			#region Accept and CallOnXXX
			[DebuggerNonUserCode]
			public sealed override void Accept(Visitor visitor) { visitor.Visit(this); }
			[DebuggerNonUserCode]
			protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) { return visitor.OnEnter(this); }
			[DebuggerNonUserCode]
			protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) { visitor.OnExit(this); }
			#endregion Accept and CallOnXXX
			#region Static and Instance Properties
			/// <summary>
			/// The list is the base descriptors followed by this type's nine in a fixed order;
			/// ToArray materializes it so later reads do not rerun Concat.
			/// </summary>
			public override IEnumerable<PropertyDescriptors.PropertyDescriptor> Properties { get {
				if(properties == null) {
					properties = base.Properties.Concat(new PropertyDescriptors.PropertyDescriptor[]{ NamePropertyDescriptor , DescriptionPropertyDescriptor , FixedURLPropertyDescriptor , IsFrequentDestinationPropertyDescriptor , CreatedByPropertyDescriptor , LastModifiedByPropertyDescriptor , LastModifiedDatePropertyDescriptor , LastMergedByPropertyDescriptor , LastMergedDatePropertyDescriptor }).ToArray();
				}
				return properties;
			} }
			/// <summary>
			/// This type's nine names are checked before the base, so a matching name here takes
			/// precedence over any base descriptor with the same name.
			/// </summary>
			public override PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name) {
				if (name == NamePropertyDescriptor.Name) { return NamePropertyDescriptor; }
				if (name == DescriptionPropertyDescriptor.Name) { return DescriptionPropertyDescriptor; }
				if (name == FixedURLPropertyDescriptor.Name) { return FixedURLPropertyDescriptor; }
				if (name == IsFrequentDestinationPropertyDescriptor.Name) { return IsFrequentDestinationPropertyDescriptor; }
				if (name == CreatedByPropertyDescriptor.Name) { return CreatedByPropertyDescriptor; }
				if (name == LastModifiedByPropertyDescriptor.Name) { return LastModifiedByPropertyDescriptor; }
				if (name == LastModifiedDatePropertyDescriptor.Name) { return LastModifiedDatePropertyDescriptor; }
				if (name == LastMergedByPropertyDescriptor.Name) { return LastMergedByPropertyDescriptor; }
				if (name == LastMergedDatePropertyDescriptor.Name) { return LastMergedDatePropertyDescriptor; }
				return base.GetPropertyByName(name);
			}
			#endregion Static and Instance Properties
			#region Validations
			protected override void ValidateProperties(Action<VerifyMessage> addMessage)
			{
				base.ValidateProperties(addMessage);
				// The 2000-character limit on Description is checked after the base validations,
				// and any message goes through the same addMessage callback.
				DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);
			}
			#endregion Validations
			#region GetCollectionsThatMayHaveChildrenOfType
			/// <summary>
			/// Matching uses exact type equality, not assignability. IIntermediateObject yields
			/// Metadata, Links and InputParameters, IObjectWithMetadata yields Links and
			/// InputParameters, and every other listed type yields only InputParameters.
			/// </summary>
			[DebuggerNonUserCode]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
			{
				if (typeof(Type) == typeof(AbstractVariable))
				{
					yield return InputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Interfaces.IInputOrOutputParameter))
				{
					yield return InputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Interfaces.IInputParameter))
				{
					yield return InputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Interfaces.IIntermediateObject))
				{
					yield return MetadataCollectionMetadata;
					yield return LinksCollectionMetadata;
					yield return InputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Interfaces.IObjectWithChangeTracking))
				{
					yield return InputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Interfaces.IObjectWithDefaultValue))
				{
					yield return InputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Interfaces.IObjectWithMetadata))
				{
					yield return LinksCollectionMetadata;
					yield return InputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Interfaces.IObjectWithPropertiesReferedByName))
				{
					yield return InputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Interfaces.IObjectWithTypeProperty))
				{
					yield return InputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Interfaces.IObjectWithWritableName))
				{
					yield return InputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Interfaces.IParameter))
				{
					yield return InputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Interfaces.IReferedByName))
				{
					yield return InputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Interfaces.ITreeElementWithTypeHierarchyRoot))
				{
					yield return InputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Interfaces.IWatchable))
				{
					yield return InputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Variables.AbstractInputParameter))
				{
					yield return InputParametersCollectionMetadata;
				}
				else
				{
					// Because this is an iterator, the check runs only when the result is
					// enumerated, and afterwards nothing is yielded for an unlisted type.
					CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
				}
			}
			/// <summary>
			/// The mapping is the same as the indirect variant except that IIntermediateObject
			/// yields only Metadata here, while IObjectWithMetadata still yields Links and
			/// InputParameters.
			/// </summary>
			[DebuggerNonUserCode]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
			{
				if (typeof(Type) == typeof(AbstractVariable))
				{
					yield return InputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Interfaces.IInputOrOutputParameter))
				{
					yield return InputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Interfaces.IInputParameter))
				{
					yield return InputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Interfaces.IIntermediateObject))
				{
					yield return MetadataCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Interfaces.IObjectWithChangeTracking))
				{
					yield return InputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Interfaces.IObjectWithDefaultValue))
				{
					yield return InputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Interfaces.IObjectWithMetadata))
				{
					yield return LinksCollectionMetadata;
					yield return InputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Interfaces.IObjectWithPropertiesReferedByName))
				{
					yield return InputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Interfaces.IObjectWithTypeProperty))
				{
					yield return InputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Interfaces.IObjectWithWritableName))
				{
					yield return InputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Interfaces.IParameter))
				{
					yield return InputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Interfaces.IReferedByName))
				{
					yield return InputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Interfaces.ITreeElementWithTypeHierarchyRoot))
				{
					yield return InputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Interfaces.IWatchable))
				{
					yield return InputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Variables.AbstractInputParameter))
				{
					yield return InputParametersCollectionMetadata;
				}
				else
				{
					CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
				}
			}
			#endregion GetCollectionsThatMayHaveChildrenOfType
			#region Sequences and otherChildren
			/// <summary>
			/// Unlike the scalar setters, replacing a sequence records the change without the write
			/// lock and raises no property-update event.
			/// </summary>
			public ISSSequence<Variables.ConstantDBInputParameter> InputParameters
			{
				get
				{
					return _inputParameters;
				}
				private set
				{
					if (_inputParameters != value)
					{
						this.CreateChangeField(_inputParametersGetter, _inputParametersSetter);
						_inputParameters = value;
					}
				}
			}
			public ISSSequence<AbstractMetadata> Metadata
			{
				get
				{
					return _metadata;
				}
				private set
				{
					if (_metadata != value)
					{
						this.CreateChangeField(_metadataGetter, _metadataSetter);
						_metadata = value;
					}
				}
			}
			#endregion Sequences and otherChildren
			#region Merge
			/// <summary>
			/// The foreign object of the merge match is cast to WebExternalSite, so the cast throws
			/// if it is another type. Each sequence is skipped if the match excludes it or the
			/// local sequence is null. A true result from MergeOrderWith raises a ChildMoved update
			/// for that collection.
			/// </summary>
			internal override void MergeSequencesOrder()
			{
				base.MergeSequencesOrder();
				
				var foreignNode = (WebExternalSite)Match.ForeignObject;

				if (!Match.SkipProperty(BridaNia.Model.Implementation.CollectionIndex.InputParameters) && 
				    InputParameters != null &&
				    InputParameters.MergeOrderWith(foreignNode.InputParameters))
				{
					OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildMoved);
				}

				if (!Match.SkipProperty(BridaNia.Model.Implementation.CollectionIndex.Metadata) && 
				    Metadata != null &&
				    Metadata.MergeOrderWith(foreignNode.Metadata))
				{
					OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
				}
			}
			#endregion Merge
			/// <summary>
			/// TextResources and Links are listed alongside this part's two sequences, in this
			/// fixed order.
			/// </summary>
			public sealed override IEnumerable<CollectionMetadata> ChildCollections { get {
				yield return TextResourcesCollectionMetadata;
				yield return InputParametersCollectionMetadata;
				yield return MetadataCollectionMetadata;
				yield return LinksCollectionMetadata;
			}}

			public override bool AcceptsKindInCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, AbstractObjectKind childKind)
			{
				switch (collectionIndex)
				{
					// InputParameters accepts only the exact ConstantDBInputParameter kind; any
					// other kind, including other input-parameter kinds, is rejected.
					case BridaNia.Model.Implementation.CollectionIndex.InputParameters: return childKind == Variables.AbstractConstantDBInputParameterKind<Variables.ConstantDBInputParameter.Kind>.Instance && childKind.IsAllowedIn(this);
					// Metadata accepts any AbstractMetadataKind; in both cases the child kind must
					// also allow itself in this node.
					case BridaNia.Model.Implementation.CollectionIndex.Metadata: return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
					default: return base.AcceptsKindInCollection(collectionIndex, childKind);
				}
			}

			/// <summary>
			/// Both local sequences are returned straight from their fields, even when null, and
			/// skipUnloadedObjects is used only for collections resolved by the base.
			/// </summary>
			protected override ISSCollection TryGetChildCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, bool skipUnloadedObjects)
			{
				switch (collectionIndex)
				{
					case BridaNia.Model.Implementation.CollectionIndex.InputParameters: return _inputParameters;
					case BridaNia.Model.Implementation.CollectionIndex.Metadata: return _metadata;
					default: return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
				}
			}
		}
	}
}
