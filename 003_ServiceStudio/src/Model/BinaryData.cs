using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model.Interfaces;
using BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;
using BridaNia.ObjectKeys;
using BridaNia.HubEdition.RuntimeCommon;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model
{
    public static partial class  BasicTypes
	{
		public sealed partial class BinaryData : AbstractDatabaseType, BridaNia.Model.Types.IBasicType
		{
			public sealed partial class Kind : AbstractDatabaseTypeKind< BasicTypes.BinaryData.Kind >
			{
				/// <summary>
				/// The tag name is the persisted identity of this kind, so changing it would leave
				/// stored models unable to find it.
				/// </summary>
				public override string TagName { get { return "BasicTypes.BinaryData"; } }
				public override string DisplayName { get { return "BinaryData"; } }
				public override bool ExcludeFromAutoDoc { get { return true; } }

				/// <summary>
				/// Loading and merging build the same bare instance from the key; whatever
				/// per-instance state exists is filled in afterwards by the base machinery.
				/// </summary>
				protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
				{
					return new BasicTypes.BinaryData( key );
				}

				protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
				{
					return new BasicTypes.BinaryData( key );
				}

				/// <summary>
				/// Both the base rule and an ESpace parent are required, so a BinaryData type can
				/// sit only directly under an ESpace.
				/// </summary>
				public override bool IsAllowedInKind(AbstractObjectKind parentKind)
				{
					return base.BaseIsAllowedInKind(parentKind)
					&& parentKind == ServiceStudio.Model.ESpace.Kind.Instance;
				}
				public override string BoxingStructureName
				{
					get
					{
						return "BinaryData";
					}
				}
				public override bool IsBasicType { get { return true; } }

				public override bool IsSystemObject { get { return true; } }

				public override bool DocSummary { get { return true; } }


				public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass { get { return BridaNia.Model.Implementation.SoftwareUnitClass.CSpace_BinaryDataBasicType; } }
				/// <summary>
				/// Each entry pairs a descriptor with its metadata; only the unique id and the
				/// disabled flag are exposed as editable.
				/// </summary>
				public override IEnumerable< BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata> > Properties {
					get {
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractType.UniqueIdPropertyDescriptor, AbstractType.UniqueIdPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractType.IsDisabledPropertyDescriptor, AbstractType.IsDisabledPropertyMetadata);
					}
				}

				/// <summary>
				/// An empty sequence means this type contributes no runtime properties.
				/// </summary>
				public override IEnumerable< BridaNia.RuntimeCommon.Triplet<string,bool,string> > RuntimeProperties {
					get {
						return Enumerable.Empty < BridaNia.RuntimeCommon.Triplet<string,bool,string> >();
					}
				}


				/// <summary>
				/// The single child collection is the shared metadata collection from
				/// AbstractDatabaseType.
				/// </summary>
				public override IEnumerable<CollectionMetadata> Children
				{
					get
					{
						yield return AbstractDatabaseType.MetadataCollectionMetadata;
					}
				}
			}
		}
	}
}
