/*
 * Lists databases, optionally with application info, and reads or sets the database of an
 * application, keyed by application key and database id.
 */
namespace BridaNia.Communication.RESTServices;
using BridaNia.Communication.Identity.Login;
using BridaNia.Communication.RESTServices.DTO;
using System.Collections.Generic;

public interface IDatabaseAPI
{
    IEnumerable<DatabaseInfo> GetDatabases(ILoginInfoBase loginInfo, bool withAppsInfo);

    bool SetApplicationDatabase(ILoginInfoBase loginInfo, string applicationKey, string databaseId);

    DatabaseInfo GetDatabaseByApplicationKey(ILoginInfoBase loginInfo, string applicationKey);
}
