/*
 * Pairs each server-side built-in action key with its client-side counterpart in both directions,
 * and holds one constant hash for the system reference definition. The two maps are exact inverses
 * of each other, with twelve pairs in each.
 */
using System;
using System.Collections.Generic;
using BridaNia.FrameworkExtensions;
using BridaNia.Internal.Db;
using BridaNia.ObjectKeys;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using static ServiceStudio.Model.Variables;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model.Signatures
{
	public static partial class ReferencesV12
	{
		/// <summary>
		/// Server-to-client lookup; an action key that is not listed has no client counterpart
		/// here. A duplicate key in this initializer makes Add throw during static initialization,
		/// and then the whole class fails to load.
		/// </summary>
		private static Dictionary<ObjectKey, ObjectKey> BuiltinServerActionToBuiltinClientAction = new Dictionary<ObjectKey, ObjectKey>{
			{ FixedKeys.LogMessage, FixedKeys.ClientSide_LogMessage },
			{ FixedKeys.ListAppend, FixedKeys.ClientSide_ListAppend },
			{ FixedKeys.ListAppendAll, FixedKeys.ClientSide_ListAppendAll },
			{ FixedKeys.ListClear, FixedKeys.ClientSide_ListClear },
			{ FixedKeys.ListFilter, FixedKeys.ClientSide_ListFilter },
			{ FixedKeys.ListSort, FixedKeys.ClientSide_ListSort },
			{ FixedKeys.ListAll, FixedKeys.ClientSide_ListAll },
			{ FixedKeys.ListAny, FixedKeys.ClientSide_ListAny },
			{ FixedKeys.ListIndexOf, FixedKeys.ClientSide_ListIndexOf },
			{ FixedKeys.ListDuplicate, FixedKeys.ClientSide_ListDuplicate },
			{ FixedKeys.ListInsert, FixedKeys.ClientSide_ListInsert },
			{ FixedKeys.ListRemove, FixedKeys.ClientSide_ListRemove }
		};

		/// <summary>
		/// Mirror of the map above, with keys and values swapped. A pair added there needs its
		/// reversed pair here, or converting back would lose the action.
		/// </summary>
		private static Dictionary<ObjectKey, ObjectKey> BuiltinClientActionToBuiltinServerAction = new Dictionary<ObjectKey, ObjectKey>{
			{ FixedKeys.ClientSide_LogMessage, FixedKeys.LogMessage },
			{ FixedKeys.ClientSide_ListAppend, FixedKeys.ListAppend },
			{ FixedKeys.ClientSide_ListAppendAll, FixedKeys.ListAppendAll },
			{ FixedKeys.ClientSide_ListClear, FixedKeys.ListClear },
			{ FixedKeys.ClientSide_ListFilter, FixedKeys.ListFilter },
			{ FixedKeys.ClientSide_ListSort, FixedKeys.ListSort },
			{ FixedKeys.ClientSide_ListAll, FixedKeys.ListAll },
			{ FixedKeys.ClientSide_ListAny, FixedKeys.ListAny },
			{ FixedKeys.ClientSide_ListIndexOf, FixedKeys.ListIndexOf },
			{ FixedKeys.ClientSide_ListDuplicate, FixedKeys.ListDuplicate },
			{ FixedKeys.ClientSide_ListInsert, FixedKeys.ListInsert },
			{ FixedKeys.ClientSide_ListRemove, FixedKeys.ListRemove }
		};

		/// <summary>
		/// Built from a constant GUID, so this hash is the same on every run.
		/// </summary>
		public static readonly Hash SystemReferenceDefinitionHash = new Hash(new Guid("05e4ed78-e3e0-03e3-b17b-dad56140f083"));
	}
}
