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
using ServiceStudio.Model.Native;
using ServiceStudio.Model.Queries;
using ServiceStudio.Model.Queries.Search;
using ServiceStudio.Model.Entities;
using ServiceStudio.Model.Processes;
using ServiceStudio.Model.Entities.Traits;
using ServiceStudio.Model.Entities.States.StatesManager;
using ServiceStudio.Model.Structures;
using ServiceStudio.Model.AuxClasses;
using ServiceStudio.Model.Variables;
using ServiceStudio.Model.Traits;
using ServiceStudio.Model.Forms;
using ServiceStudio.Model.Authorization;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Abstractions;
using BridaNia.Model.Applications;
using ServiceStudio.Model.Entities.Dependency.EntityDependencies;
using ServiceStudio.Model.Expressions.OrderElements;
using ServiceStudio.Model.Expressions.BlockStatements;
using ServiceStudio.Model.Expressions.Statements;
using ServiceStudio.Model.Entities.Relationships;
using ServiceStudio.Model.Signatures;
using ServiceStudio.Model.Processes.LoopControlFlows;
using ServiceStudio.Model.Processes.Nodes;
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
