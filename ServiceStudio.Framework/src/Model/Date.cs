/*
 * Declares the Date basic type as a constant database type whose kind gives the display name and
 * the Date software unit class. The private scope cache and scope entry classes extend the
 * constant-DB-type bases and declare no members of their own here.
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
		public sealed partial class Date : AbstractConstantDBType, BridaNia.Model.Types.IBasicType
		{
			public sealed partial class Kind : AbstractConstantDBTypeKind< BasicTypes.Date.Kind >
			{
				public override string DisplayName { get { return "Date"; } }


				/// <summary>
				/// Each basic type's kind returns its own SoftwareUnitClass value, here the Date
				/// one.
				/// </summary>
				public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass { get { return BridaNia.Model.Implementation.SoftwareUnitClass.CSpace_DateBasicType; } }
			}

			private partial class DateScopeCache : AbstractConstantDBType.AbstractConstantDBTypeScopeCache
			{
			}

			private partial class DateScopeEntry : AbstractConstantDBType.AbstractConstantDBTypeScopeEntry
			{
			}
		}
	}
}
