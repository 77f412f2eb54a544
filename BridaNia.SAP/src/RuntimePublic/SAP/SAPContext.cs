using System.Collections.Generic;
using System;
using System.Web;
using SAP.Middleware.Connector;

namespace BridaNia.RuntimePublic.SAP
{
    public class SAPContext
    {
        /// <summary>
        /// Returns null when no manual context was begun in this request; callers treat that as "no
        /// manual context".
        /// </summary>
        private static Dictionary<string, RfcDestination> GetSapManualContexts()
        {
            if (HttpContext.Current.Items.Contains("SapManualContexts"))
            {
                return (Dictionary<string, RfcDestination>)HttpContext.Current.Items["SapManualContexts"];
            }

            return null;
        }

        /// <summary>
		/// used to start a execution context that will allow calls to made from the Runtime to SAP to be made within the containing action call context. When commit or rollback are issued on the SAP side they won't affect any appliction code. This method will just start the context, the developer should still call Commit and/or EndContext in a finally block as usual while working with SAP.
		/// </summary>
        public static void BeginContext(string connectionName)
        {
            // The per-request map from connection name to destination is created lazily; its
            // values start null until a destination is stored for the name.
            if (!HttpContext.Current.Items.Contains("SapManualContexts"))
            {
                HttpContext.Current.Items.Add("SapManualContexts", new Dictionary<string, RfcDestination>());
            }

            // Adding a name that already has a manual context throws, since Dictionary.Add rejects
            // duplicate keys.
            if (connectionName != null)
            {
                ((Dictionary<string, RfcDestination>)HttpContext.Current.Items["SapManualContexts"]).Add(connectionName, null);
            }
        }

        /// <summary>
		/// used to start a execution context that will allow calls to made from the Runtime to SAP to be made within the containing action call context. When commit or rollback are issued on the SAP side they won't affect any appliction code. This method will just start the context, the developer should still call Commit and/or EndContext in a finally block as usual while working with SAP. SAP Context will work with all existing connection that aren't started manually yet.
        /// </summary>
        public static void BeginContext()
        {
            // A null name only ensures the map exists, so the global form begins no context for
            // any specific connection.
            SAPContext.BeginContext(null);

            if (!HttpContext.Current.Items.Contains("SapGlobalManualContext"))
            {
                HttpContext.Current.Items.Add("SapGlobalManualContext", true);
            }
        }

        /// <summary>
		/// used to finalize a manually controlled context for a given connection.
		/// </summary>
		public static void EndContext(string connectionName)
        {
            var manualContexts = SAPContext.GetSapManualContexts();
            if (manualContexts != null)
            {
                // The indexer throws KeyNotFoundException for a name never begun, rather than
                // reaching the messages below.
                var ocituser = manualContexts[connectionName];

                if(ocituser != null)
                {
                    RfcSessionManager.EndContext(ocituser);
                }
                else
                {
                    // A name begun but with no destination stored yet reaches this throw, and its
                    // entry is not removed.
                    throw new Exception(string.Concat("Unable to access the remote destination on connection: ", connectionName));
                }

                // Removed only after the session manager has ended the context, so a failure there
                // leaves the entry in place.
                manualContexts.Remove(connectionName);
            }
            else
            {
                throw new Exception(string.Concat("No manually controlled context found for the connection: ", connectionName));
            }	
        }

        /// <summary>
		/// used to finalize a manually controlled context for a given connection.
		/// </summary>
		public static void EndContext()
        {
            var manualContexts = SAPContext.GetSapManualContexts();
            if (manualContexts != null)
            {
                // Iterates over a copy of the keys because EndContext(string) removes entries,
                // which would invalidate a live enumeration of the dictionary.
                foreach (string key in new List<string>(manualContexts.Keys))
                {
                    SAPContext.EndContext(key);
                }

                // Clear and the flag removal run only if every per-connection end succeeded; any
                // throw leaves the remaining entries and the global flag set.
                manualContexts.Clear();
                HttpContext.Current.Items.Remove("SapGlobalManualContext");
            }
            else
            {
                throw new Exception("No manually controlled context found.");
            }
        }

        /// <summary>
		/// used to send a commit function to SAP for a specific manually controlled context.
		/// </summary>
		public static void Commit(string connectionName)
        {
            var manualContexts = SAPContext.GetSapManualContexts();
            if (manualContexts != null)
            {
                var ocituser = manualContexts[connectionName];
                if (ocituser != null)
                {
                    // The BAPI runs on the destination stored for this connection, so it commits
                    // only work done within that connection's context.
                    IRfcFunction commitFunction = ocituser.Repository.CreateFunction("BAPI_TRANSACTION_COMMIT");
                    if (commitFunction != null)
                    {
                        commitFunction.Invoke(ocituser);
                    }
                    else
                    {
                        throw new Exception(string.Concat("Unable execute the commit function on connection: ", connectionName));
                    }
                }
                else
                {
                    throw new Exception(string.Concat("Unable to access the remote destination on connection: ", connectionName));
                }
            }
            else
            {
                throw new Exception(string.Concat("No manually controlled context found for the connection: ", connectionName));
            }	
        }

        /// <summary>
		/// used to send a commit function to SAP for a manual context.
		/// </summary>
		public static void Commit()
        {
            var manualContexts = SAPContext.GetSapManualContexts();
            if (manualContexts != null)
            {
                // Stops at the first connection that throws; later connections are not committed
                // while earlier ones already are.
                foreach (string key in manualContexts.Keys)
                {
                    SAPContext.Commit(key);
                }
            }	
        }

        /// <summary>
		/// used to send a rollback function to SAP for a specific manually controlled context.
		/// </summary>
		public static void Rollback(string connectionName)
        {
            var manualContexts = SAPContext.GetSapManualContexts();
            if (manualContexts != null)
            {
                var ocituser = manualContexts[connectionName];
                if (ocituser != null)
                {
                    IRfcFunction rollbackFunction = ocituser.Repository.CreateFunction("BAPI_TRANSACTION_ROLLBACK");
                    if (rollbackFunction != null)
                    {
                        rollbackFunction.Invoke(ocituser);
                    }
                    else
                    {
                        throw new Exception(string.Concat("Unable execute the rollback function on connection: ", connectionName));
                    }
                }
                else
                {
                    throw new Exception(string.Concat("Unable to access the remote destination on connection: ", connectionName));
                }
            }
            else
            {
                throw new Exception(string.Concat("No manually controlled context found for the connection: ", connectionName));
            }	
        }

        /// <summary>
		/// used to send a rollback function to SAP for the manual context.
		/// </summary>
		public static void Rollback()
        {
            var manualContexts = SAPContext.GetSapManualContexts();
            if (manualContexts != null)
            {
                // As with Commit, a failure stops the loop and leaves earlier connections already
                // rolled back.
                foreach (string key in manualContexts.Keys)
                {
                    SAPContext.Rollback(key);
                }
            }
        }
    }
}
