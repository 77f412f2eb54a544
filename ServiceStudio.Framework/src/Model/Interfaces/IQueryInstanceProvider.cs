/*
 * Query source giving its parameters, named and typed columns, a list type and an optional test
 * record limit.
 */
using System.Collections.Generic;

namespace ServiceStudio.Model.Interfaces
{
    public interface IQueryInstanceProvider: IObject
    {
        int? TestMaxRecords {get;set;}
        IEnumerable<IQueryParameter> Parameters {get;}
        System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<string, AbstractType>> Columns { get; }
        ListType Type { get; }
    }
}
