/*
 * Supplies the property list for the BinaryData kind. The getter pairs descriptors with their
 * metadata, both taken from static members shared on AbstractType, and yields the pairs one at a
 * time.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model.Interfaces;
using BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;
using BridaNia.ObjectKeys;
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
				/// Each entry pairs a descriptor with its metadata; only the unique id and the
				/// disabled flag are exposed as editable.
				/// </summary>
				public override IEnumerable< BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata> > Properties {
					// As an iterator, this body runs again on each enumeration, and nothing is
					// cached between calls.
					get {
						// The unique id comes first, so callers reading in order see it before the
						// disabled flag.
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractType.UniqueIdPropertyDescriptor, AbstractType.UniqueIdPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractType.IsDisabledPropertyDescriptor, AbstractType.IsDisabledPropertyMetadata);
					}
				}
			}
		}
	}
}
