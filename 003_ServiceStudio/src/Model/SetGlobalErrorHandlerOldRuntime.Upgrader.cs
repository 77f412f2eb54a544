using System.Diagnostics.Contracts;
using DataTypeElement = ServiceStudio.Model.Structures.DataTypeElement;
using StructureElement=ServiceStudio.Model.Structures.DataTypeElement;
using Model = BridaNia.Model.Implementation.Model;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Expressions;
using BridaNia.ObjectKeys;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.ExpressionElements;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Applications;
using ServiceStudio.Model.Signatures;
using EntityAttribute = ServiceStudio.Model.Entities.EntityPhysicalAttribute;
using Ste=BridaNia.MetaModel.Enumerations.SqlTypeEnum;
using Cp = BridaNia.Model.Implementation.CoreProperty;
using TypeKind = BridaNia.RuntimeCommon.TypeKind;
using FixedKeys = BridaNia.Model.Implementation.FixedKeys;

namespace ServiceStudio.Model
{
	public sealed partial class ESpace
	{

		private static partial class Upgrader
		{
			private static partial class SetGlobalErrorHandlerOldRuntime
			{
				/// <summary>
				/// Old-runtime modules only; new-runtime modules are returned unchanged, matching
				/// the guard in SessionVariableExceptionMessage.
				/// </summary>
				public static void Upgrade(ESpace eSpace)
				{
					if (eSpace.IsNewRuntime)
						return;

					InnerUpgrade(eSpace);
				}
			}
		}
	}
}
