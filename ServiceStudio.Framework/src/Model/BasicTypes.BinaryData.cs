/*
 * Describes the Binary Data basic type to the model: its kind reports it as a system basic type
 * and a type definition, supplies fixed tag and display names, limits where it may be placed, and
 * builds instances from a key alone during load or merge. A scope cache and a scope entry derive
 * from the database-type scope classes and add nothing of their own. As a result, scope lookups
 * for this type behave just as they do for the inherited database type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Linq.Expressions;
using BridaNia.RuntimeCommon;
using C5;
using ServiceStudio;
using ServiceStudio.Common;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.DragDrop;
using ServiceStudio.CopyPaste;
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using ServiceStudio.Commands;
using ServiceStudio.Verify;

namespace ServiceStudio.Model
{
	public static partial class BasicTypes
	{
		public sealed partial class BinaryData : AbstractDatabaseType, BridaNia.Model.Types.IBasicType
		{
			public sealed partial class Kind : AbstractDatabaseTypeKind<Kind>
			{
				public override string TagName { get { return "BasicTypes.BinaryData"; } }
				public override string DisplayName { get { return "Binary Data"; } }
				/// <summary>
				/// All kind flags below are constant getters, so every instance of this kind
				/// reports the same values.
				/// </summary>
				public override bool ExcludeFromAutoDoc { get { return true; } }
				/// <summary>
				/// Loading and merge both create instances with the key alone; no parent is
				/// attached here.
				/// </summary>
				protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
				{ return new BinaryData(key); }
				protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
				{ return new BinaryData(key); }

				/// <summary>
				/// Allowed only directly under an ESpace, and only once the base kind checks also
				/// pass.
				/// </summary>
				public override bool IsAllowedInKind(AbstractObjectKind parentKind)
				{ return BaseIsAllowedInKind(parentKind) && parentKind == AbstractObjectKind<ESpace.Kind>.Instance; }

				public override string BoxingStructureName { get { return "BinaryData"; } }
				public override bool IsBasicType { get { return true; } }
				public override bool IsSystemObject { get { return true; } }
				public override bool DocSummary { get { return true; } }
				public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass { get { return BridaNia.Model.Implementation.SoftwareUnitClass.TypeDefinition; } }
				/// <summary>
				/// No runtime properties are exposed; callers enumerating them get an empty
				/// sequence rather than null.
				/// </summary>
				public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
				{
					get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
				}

				/// <summary>
				/// The metadata collection is the only child collection, so no other child kinds
				/// are declared here.
				/// </summary>
				public override IEnumerable<CollectionMetadata> Children
				{
					get
					{
						yield return MetadataCollectionMetadata;
					}
				}
			}

			/// <summary>
			/// Adds no entries beyond the base database type, so its scope is exactly the inherited
			/// one.
			/// </summary>
			private class BinaryDataScopeCache : AbstractDatabaseTypeScopeCache
			{
				/// <summary>
				/// This cast always holds, because the only constructor requires a BinaryData
				/// owner.
				/// </summary>
				private BinaryData Owner { get { return (BinaryData)owner; } }
				public BinaryDataScopeCache(BinaryData owner) : base(owner) { }
				protected override void AddEntries()
				{
					base.AddEntries();
				}
			}
			private class BinaryDataScopeEntry : AbstractDatabaseTypeScopeEntry
			{
				/// <summary>
				/// This cast holds for entries built through this constructor, which requires a
				/// BinaryData owner.
				/// </summary>
				private BinaryData Owner { get { return (BinaryData)OwnerObject; } }
				public BinaryDataScopeEntry(ScopeEntry parent, AbstractObject context, BinaryData owner) : base(parent, context, owner) { }

			}
		}
	}
} // End Of Namespace ServiceStudio.Model
