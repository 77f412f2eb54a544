/*
 * Record-level insert, read, update and delete calls against one entity of a module. Each call
 * takes login info, an HTTPS flag, module and entity keys, and an optional tenant id. Write calls
 * return per-operation reports, reads return record infos, and a separate call attaches binary
 * data to one attribute of one record.
 */
namespace BridaNia.Communication;
using System.Collections.Generic;
using BridaNia.Communication.Identity.Login;
using BridaNia.Communication.RESTServices.DTO;

internal interface IEntityRecordsAPI
{
    IEnumerable<EditDataOperationReport> InsertRecords(ILoginInfoBase loginInfo, bool useHttps, string moduleKey,
        string entityKey, EntityRecordInfo[] entityRecordsInfo, int? tenantId);

    /// <summary>
    /// recordIds, the two flags and offset default to null, false, false and 0, so a caller may
    /// pass only the login, keys and tenant.
    /// </summary>
    IEnumerable<EntityRecordInfo> GetRecords(ILoginInfoBase loginInfo, bool useHttps, string moduleKey, string entityKey,
        int? tenantId, string[] recordIds = null, bool forLabelAttribute = false, bool includeBinary = false,
        int offset = 0);

    IEnumerable<EditDataOperationReport> UpdateRecords(ILoginInfoBase loginInfo, bool useHttps, string moduleKey,
        string entityKey, EntityRecordInfo[] records, int? tenantId);

    IEnumerable<EditDataOperationReport> DeleteRecords(ILoginInfoBase loginInfo, bool useHttps, string moduleKey,
        string entityKey, string[] recordIds, int? tenantId);

    bool InsertBinaryToRecord(ILoginInfoBase loginInfo, bool useHttps, string moduleKey, string entityKey,
        string recordId, string attributeId, byte[] binary, int? tenantId);
}
