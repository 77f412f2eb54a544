/*
 * Pairs each built-in server action with its client-side counterpart through two dictionaries
 * whose entries mirror each other. GetBuiltinActionKeys takes a referenced action and returns both
 * keys of its pair, or two nulls when the action is not one of the mapped built-ins. The ESpace
 * extensions find referenced actions by original key in the eSpace's ServiceCenterReference, and
 * GetBuiltinActionPairs uses them to yield the pairs that are present on both sides.
 */
using System.Linq;

using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using BridaNia.ObjectKeys;
using ServiceStudio.Model.Interfaces;
using BridaNia.FrameworkExtensions;
using BridaNia.Model.Implementation;
using __Debug = System.Diagnostics.Debug;
using BridaNia.RuntimeCommon;
using BridaNia.RuntimeCommon.ObfuscationProperties;

namespace ServiceStudio.Model.Signatures {
	public static partial class References {
		
// Built-in Actions mapping
		
		private static Dictionary<ObjectKey, ObjectKey> BuiltinServerActionToBuiltinClientAction = new Dictionary<ObjectKey, ObjectKey> {
			{ FixedKeys.LogMessage       , FixedKeys.ClientSide_LogMessage},
			{ FixedKeys.ListAppend       , FixedKeys.ClientSide_ListAppend},
			{ FixedKeys.ListAppendAll    , FixedKeys.ClientSide_ListAppendAll},
			{ FixedKeys.ListClear        , FixedKeys.ClientSide_ListClear},
			{ FixedKeys.ListFilter       , FixedKeys.ClientSide_ListFilter},
			{ FixedKeys.ListSort         , FixedKeys.ClientSide_ListSort},
			{ FixedKeys.ListAll          , FixedKeys.ClientSide_ListAll},
			{ FixedKeys.ListAny          , FixedKeys.ClientSide_ListAny},
			{ FixedKeys.ListIndexOf      , FixedKeys.ClientSide_ListIndexOf},
			{ FixedKeys.ListDuplicate    , FixedKeys.ClientSide_ListDuplicate},
			{ FixedKeys.ListInsert       , FixedKeys.ClientSide_ListInsert},
			{ FixedKeys.ListRemove       , FixedKeys.ClientSide_ListRemove},
		};

		/// <summary>
		/// This is the reverse of the server-to-client map. Entries must be kept in step by hand,
		/// or a key found in one direction will not map back.
		/// </summary>
		private static Dictionary<ObjectKey, ObjectKey> BuiltinClientActionToBuiltinServerAction = new Dictionary<ObjectKey, ObjectKey>
		{
			{ FixedKeys.ClientSide_LogMessage       , FixedKeys.LogMessage},
			{ FixedKeys.ClientSide_ListAppend       , FixedKeys.ListAppend},
			{ FixedKeys.ClientSide_ListAppendAll    , FixedKeys.ListAppendAll},
			{ FixedKeys.ClientSide_ListClear        , FixedKeys.ListClear},
			{ FixedKeys.ClientSide_ListFilter       , FixedKeys.ListFilter},
			{ FixedKeys.ClientSide_ListSort         , FixedKeys.ListSort},
			{ FixedKeys.ClientSide_ListAll          , FixedKeys.ListAll},
			{ FixedKeys.ClientSide_ListAny          , FixedKeys.ListAny},
			{ FixedKeys.ClientSide_ListIndexOf      , FixedKeys.ListIndexOf},
			{ FixedKeys.ClientSide_ListDuplicate    , FixedKeys.ListDuplicate},
			{ FixedKeys.ClientSide_ListInsert       , FixedKeys.ListInsert},
			{ FixedKeys.ClientSide_ListRemove       , FixedKeys.ListRemove},
		};

		internal static void GetBuiltinActionKeys(IExecuteActionTarget action, out ObjectKey clientBuiltinActionKey, out ObjectKey serverBuiltinActionKey)
		{
			// The client case is tested first, so an action that would pass both checks is treated
			// as client-side.
			if (action is ReferenceClientAction && BuiltinClientActionToBuiltinServerAction.ContainsKey(((ReferenceClientAction)action).OriginalKey))
			{
				// For example, ClientSide_ListSort yields the client key ClientSide_ListSort and
				// the server key ListSort.
				clientBuiltinActionKey = ((ReferenceClientAction)action).OriginalKey;
				serverBuiltinActionKey = BuiltinClientActionToBuiltinServerAction[((ReferenceClientAction)action).OriginalKey];
			}
			else if (action is ReferenceAction && BuiltinServerActionToBuiltinClientAction.ContainsKey(((ReferenceAction)action).OriginalKey))
			{
				// For example, LogMessage yields the server key LogMessage and the client key
				// ClientSide_LogMessage.
				serverBuiltinActionKey = ((ReferenceAction)action).OriginalKey;
				clientBuiltinActionKey = BuiltinServerActionToBuiltinClientAction[((ReferenceAction)action).OriginalKey];
			}
			else
			{
				// Any other action, including a null one, makes both `is` tests fail, so callers
				// get two nulls.
				clientBuiltinActionKey = null;
				serverBuiltinActionKey = null;
			}
		}
		
		#region IESpaceLegacy extensions.

		public static ReferenceAction GetServerBuiltinAction(this ESpace eSpace, ObjectKey actionOriginalKey)
		{
			// SingleOrDefault returns null when no referenced action has the key, and throws if
			// more than one does.
			return eSpace.ServiceCenterReference.ReferenceActions.SingleOrDefault(a => a.OriginalKey == actionOriginalKey);
		}
		
		public static ReferenceClientAction GetClientBuiltinAction(this ESpace eSpace, ObjectKey actionOriginalKey)
		{
			// Same lookup as the server version, but over the client actions.
			return eSpace.ServiceCenterReference.ReferenceClientActions.SingleOrDefault(a => a.OriginalKey == actionOriginalKey);
		}

		/// <summary>
		/// Only the server-to-client map drives the loop. Each server key is looked up in the
		/// eSpace together with its mapped client key, in the dictionary's enumeration order.
		/// </summary>
		[DoNotObfuscate]
		internal static IEnumerable<Pair<ReferenceAction, ReferenceClientAction>> GetBuiltinActionPairs(this ESpace eSpace)
		{
			foreach (KeyValuePair<ObjectKey, ObjectKey> keyValue in BuiltinServerActionToBuiltinClientAction)
			{
				ReferenceAction serverSideAction = eSpace.GetServerBuiltinAction(keyValue.Key);
				ReferenceClientAction clientSideAction = eSpace.GetClientBuiltinAction(keyValue.Value);
				// A key whose action is missing on either side is skipped, so the sequence can be
				// empty.
				if (serverSideAction != null && clientSideAction != null)
				{
					yield return Pair.Create(serverSideAction, clientSideAction);
				}
			}
		}
		
		#endregion
        

		// This definition hash is the hash of the reference
		public static readonly Hash SystemReferenceDefinitionHash = new Hash(new System.Guid("05e4ed78-e3e0-03e3-b17b-dad56140f083"));
	}

}
