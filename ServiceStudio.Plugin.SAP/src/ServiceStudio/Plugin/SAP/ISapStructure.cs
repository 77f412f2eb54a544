/*
 * Structure that records an original name and whether it came from an ABAP table, structure or
 * class. It exposes attributes made through CreateAttribute.
 */
using System.Collections.Generic;
using BridaNia.Model.Data;
using BridaNia.Model;

namespace ServiceStudio.Plugin.SAP;

public interface ISapStructure : IStructure
{
    string OriginalName
    {
        get;
        set;
    }
    /// <summary>
    /// When this is never set, it reads as Table, the zero member.
    /// </summary>
    global::ServiceStudio.Plugin.SAP.Enumerations.OriginalABAPStructureType OriginalABAPStructureType
    {
        get;
        set;
    }
    IEnumerable<ISapStructureAttribute> Attributes
    {
        get;
    }
    ISapStructureAttribute CreateAttribute(string name = null, IKey key = null);
}
