namespace ServiceStudio.Model
{
using ObjectKeys = BridaNia.ObjectKeys;
using System.Collections.Generic;

public static partial class SystemActions
{
	public sealed partial class OnSessionStart: Flows.AbstractSystemServerAction
	{
		/// <summary>
		///     Attributes of OnSessionStart.
		/// </summary>
		[BridaNia.Model.Implementation.Attributes.OriginalNameAttribute(@"ea45e2d453e840f3b52e6e66fc704778")]
		public new sealed partial class Kind: Flows.AbstractSystemServerActionKind<OnSessionStart.Kind>
		{
			/// <summary>
			///     Gets the name of the XML node used to identify this object.
			/// </summary>
			[BridaNia.Model.Implementation.Attributes.OriginalNameAttribute(@"2e9ff72ccb7e45da9ca10a1958a98bde")]
			public override string TagName
			{
				// The tag is the XML node name used to identify this object when it is loaded.
				// Changing it would stop existing stored objects from matching this kind.
				[BridaNia.Model.Implementation.Attributes.OriginalNameAttribute(@"c01208a2bd724514ac047709371fc883")]
				get => "SystemActions.OnSessionStart";
			}

			/// <summary>
			///     Gets a friendly name for the type of object.
			/// </summary>
			[BridaNia.Model.Implementation.Attributes.OriginalNameAttribute(@"0675ed016482451384aa040a24e0394c")]
			public override string DisplayName
			{
				// This is the user-facing name for the object type, kept apart from TagName and
				// DocName so that the display text can change without affecting serialization.
				[BridaNia.Model.Implementation.Attributes.OriginalNameAttribute(@"d46ed6edd33441198f5393dab386a000")]
				get => "On Session Start";
			}

			/// <summary>
			///     New instance creator for loading.
			/// </summary>
			/// <param name="key">Object key.</param>
			/// <returns>New instance from an OnSessionStart class.</returns>
			[BridaNia.Model.Implementation.Attributes.OriginalNameAttribute(@"b88a1b0960b546f4abf7a3bb7033ec73")]
			[BridaNia.ObjectKeys.RuntimeTag("43fda200-0028-4d02-9441-2f358f9bb6e7")]
			protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) => new OnSessionStart(key);

		/// <summary>
		///     New instance creator for merge.
		/// </summary>
		/// <param name="key">New object key.</param>
		/// <returns>New instance from an OnSessionStart class.</returns>
		[BridaNia.Model.Implementation.Attributes.OriginalNameAttribute(@"22e562ee24c34d7f97a17d375b0c7c70")]
		[ObjectKeys.RuntimeTag("15449457-a514-4cb7-8a69-40e6561dfaf5")]
		protected override AbstractObject CreateInstanceOnMerge(ObjectKeys.ObjectKey key) => new OnSessionStart(key);

		/// <summary>
		///     Gets the runtime kind of this object.
		/// </summary>
		[BridaNia.Model.Implementation.Attributes.OriginalNameAttribute(@"63050659230d4b68a02f2a4926f2865e")]
		[BridaNia.ObjectKeys.RuntimeTag("dcdd191a-ca94-46e5-98b3-985fd3e491bd")]
		[BridaNia.Model.Implementation.Attributes.AssetOrModuleRelatedRuntimeMember]
		public override BridaNia.MetaModel.Enumerations.RuntimeKind RuntimeKind
		{
			// The value is set once by the initializer and has no setter, so every instance of
			// this kind reports the same runtime kind.
			[BridaNia.Model.Implementation.Attributes.OriginalNameAttribute(@"fcbc92e70ae044cda2766f6f35cae4ae")]
			get;
		} =
		#nullable disable

			(BridaNia.MetaModel.Enumerations.RuntimeKind) 1;

		/// <summary>
		///     Gets the element index used to locate this object into the module signature.
		/// </summary>
		[BridaNia.Model.Implementation.Attributes.OriginalNameAttribute(@"8b5a2f83565c4527b74c72b309e8463e")]
		[BridaNia.ObjectKeys.RuntimeTag("cf171ce8-2f8f-4d63-8248-fe869aa1c0d4")]
		[BridaNia.Model.Implementation.Attributes.AssetOrModuleRelatedRuntimeMember]
		public override BridaNia.ObjectKeys.LocalKeyValue SignatureElementIndex
		{
			// The signature element index is fixed at 343 for this kind. Two kinds sharing one
			// index would locate to the same slot in the module signature.
			[BridaNia.Model.Implementation.Attributes.OriginalNameAttribute(@"b63aae49795b4776a6a3248c7b1d1ef3")]
			get;
		} =
		#nullable disable

			(BridaNia.ObjectKeys.LocalKeyValue) 343;

		/// <summary>
		///     Gets the help ID of this instance.
		/// </summary>
		[BridaNia.Model.Implementation.Attributes.OriginalNameAttribute(@"07b47dd1a7444ea3806da418ab884bff")]
		[BridaNia.Model.Implementation.Attributes.AssetOrModuleRelatedRuntimeMember]
		public override int HelpId { [BridaNia.Model.Implementation.Attributes.OriginalNameAttribute(@"dcab3a9cb1ab469fa9613abb6c866e82")] get; } = 17166;

		/// <summary>
		///     Gets the name of the XML node used to identify this object on documentation generation.
		/// </summary>
		[BridaNia.Model.Implementation.Attributes.OriginalNameAttribute(@"c1d23ea91ee5481f91f1c7790ef79e56")]
		[BridaNia.Model.Implementation.Attributes.AssetOrModuleRelatedRuntimeMember]
		public override string DocName { [BridaNia.Model.Implementation.Attributes.OriginalNameAttribute(@"aa5b18e31897488598c6a3bd6a66e3c6")] get; } =
		#nullable disable
			@"OnSessionStart";

		/// <summary>
		///     Gets a boolean value indicating if this objects has a summary on documentation.
		/// </summary>
		[BridaNia.Model.Implementation.Attributes.OriginalNameAttribute(@"011f4ef44e1a4450987be6ce0e4aa624")]
		[BridaNia.Model.Implementation.Attributes.AssetOrModuleRelatedRuntimeMember]
		public override bool DocSummary { [BridaNia.Model.Implementation.Attributes.OriginalNameAttribute(@"4e9ccdf4696e421ebd97b3a74769ed06")] get; } = true;

		/// <summary>
		///     Gets the ALM software unit class.
		/// </summary>
		[BridaNia.Model.Implementation.Attributes.OriginalNameAttribute(@"b01270d8b1d648c8bc639c9a6e3971f8")]
		[BridaNia.Model.Implementation.Attributes.AssetOrModuleRelatedRuntimeMember]
		public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
		{
			// This is a get-only cast constant like RuntimeKind, so the software unit class cannot
			// vary per instance.
			[BridaNia.Model.Implementation.Attributes.OriginalNameAttribute(@"fab7e6fea67d48ceb28370f15f9ac16e")]
			get;
		} =
		#nullable disable

			(BridaNia.Model.Implementation.SoftwareUnitClass) 282;

		/// <summary>
		///     Gets a collection of properties and their equivalent metadata
		///     that should be serialized by this instance.
		/// </summary>
		[BridaNia.Model.Implementation.Attributes.OriginalNameAttribute(@"236a63e47c5341e8966480091a132aee")]
		[BridaNia.Model.Implementation.Attributes.AssetOrModuleRelatedRuntimeMember]
		public override global::System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor,
			PropertyMetadata>>
			Properties
		{
			[BridaNia.Model.Implementation.Attributes.OriginalNameAttribute(@"4b33d586dd304e53956a70d55e777cd8")]
			get
			{
				// Properties is a lazy iterator, so every enumeration yields these eight pairs
				// afresh, in this order, and no pair is held between calls. Serialization follows
				// this order, so moving an entry changes the order in which properties are
				// written.
				yield return BridaNia.RuntimeCommon.Pair.Create(
					(ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor) AbstractFlow.UserReadOnlySessionsInScreensPropertyDescriptor,
					AbstractFlow.UserReadOnlySessionsInScreensPropertyMetadata);

				yield return BridaNia.RuntimeCommon.Pair.Create(
					(ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor) Flows.AbstractActionFlow.CreatedByPropertyDescriptor,
					Flows.AbstractActionFlow.CreatedByPropertyMetadata);

				yield return BridaNia.RuntimeCommon.Pair.Create(
					(ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor) Flows.AbstractActionFlow.LastModifiedByPropertyDescriptor,
					Flows.AbstractActionFlow.LastModifiedByPropertyMetadata);

				yield return BridaNia.RuntimeCommon.Pair.Create(
					(ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)
					Flows.AbstractActionFlow.LastModifiedDatePropertyDescriptor,
					Flows.AbstractActionFlow.LastModifiedDatePropertyMetadata);

				yield return BridaNia.RuntimeCommon.Pair.Create(
					(ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor) Flows.AbstractActionFlow.LastMergedByPropertyDescriptor,
					Flows.AbstractActionFlow.LastMergedByPropertyMetadata);

				yield return BridaNia.RuntimeCommon.Pair.Create(
					(ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor) Flows.AbstractActionFlow.LastMergedDatePropertyDescriptor,
					Flows.AbstractActionFlow.LastMergedDatePropertyMetadata);

				yield return BridaNia.RuntimeCommon.Pair.Create(
					(ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)
					Flows.AbstractSystemAction.DescriptionPropertyDescriptor,
					Flows.AbstractSystemAction.DescriptionPropertyMetadata);

				yield return BridaNia.RuntimeCommon.Pair.Create(
					(ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor) Flows.AbstractSystemServerAction.FolderPropertyDescriptor,
					Flows.AbstractSystemServerAction.FolderPropertyMetadata);

				yield break;
			}
		}

		/// <summary>
		///     Gets a collection of all runtime specific properties and their values.
		///     Note: The first item represents the property name, the second if this property
		///     should be serialized and the third contains the property value for serialization.
		/// </summary>
		[BridaNia.Model.Implementation.Attributes.OriginalNameAttribute(@"70f03226851c4a6a8c35bae2a73dfa2f")]
		[BridaNia.Model.Implementation.Attributes.AssetOrModuleRelatedRuntimeMember]
		public override global::System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties
		{
			// No runtime-specific properties are declared for this kind. Callers get an empty
			// sequence rather than null, so they can enumerate it without a null check.
			[BridaNia.Model.Implementation.Attributes.OriginalNameAttribute(@"b757c4c8edd64a48a1535a2116418278")]
			// ReSharper disable once BadControlBracesIndent
			get => global::System.Linq.Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>();
		}

		/// <summary>
		///     Gets all child elements of this object in a serializable list form.
		/// </summary>
		[BridaNia.Model.Implementation.Attributes.OriginalNameAttribute(@"c8de0660a9344dffad4a88f2f8072d92")]
		[BridaNia.Model.Implementation.Attributes.AssetOrModuleRelatedRuntimeMember]
		public override global::System.Collections.Generic.IEnumerable<CollectionMetadata>
			Children {
			[BridaNia.Model.Implementation.Attributes.OriginalNameAttribute(@"92c4f3ab9bcb40bf90c2a563eef104fb")]
			get
			{
				// Children is also a lazy iterator that yields seven collection metadata entries
				// in a fixed order. The node, metadata, local variable, parameter and structure
				// collections of this action are serialized in that order.
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.MetadataCollectionMetadata;
				yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
				yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
				yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
				yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
				yield break;
			}
		}
	}

	/// <summary>
	/// This shares its OriginalName value with the Kind class above and with the scope entry below.
	/// </summary>
	[BridaNia.Model.Implementation.Attributes.OriginalNameAttribute(@"ea45e2d453e840f3b52e6e66fc704778")]
	private class OnSessionStartScopeCache : Flows.AbstractSystemServerAction.AbstractSystemServerActionScopeCache
	{
		/// <summary>
		/// The cast assumes the cache was built through the constructor below, which takes only an
		/// OnSessionStart. Any other owner would make this getter throw InvalidCastException.
		/// </summary>
		private OnSessionStart Owner => (OnSessionStart) owner;

		public OnSessionStartScopeCache(OnSessionStart owner): base(owner)
		{
		}


		[BridaNia.Model.Implementation.Attributes.OriginalNameAttribute(@"8a99b5a82dee4388a99ed56d3e286011")]
		protected override void AddEntries()
		{
		    // No entries specific to this action are added. The name scope is exactly what the
		    // base system server action cache provides.
		    base.AddEntries();
		}
	}

	[BridaNia.Model.Implementation.Attributes.OriginalNameAttribute(@"ea45e2d453e840f3b52e6e66fc704778")]
	private class OnSessionStartScopeEntry : Flows.AbstractSystemServerAction.AbstractSystemServerActionScopeEntry
	{
		/// <summary>
		/// The same cast applies here. The constructor accepts only an OnSessionStart as owner, so
		/// OwnerObject is expected to be one.
		/// </summary>
		private OnSessionStart Owner => (OnSessionStart) OwnerObject;

		public OnSessionStartScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, OnSessionStart owner): base(parent, context, owner)
		{
		}
	}

	#nullable restore
	}
}
}
