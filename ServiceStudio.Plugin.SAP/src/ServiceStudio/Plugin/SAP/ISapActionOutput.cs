/*
 * Output parameter that also records an original name, description and type. The type's length and
 * decimal count are both nullable.
 */
using BridaNia.Model;

namespace ServiceStudio.Plugin.SAP;

public interface ISapActionOutput : IOutputParameter
{
    string OriginalName
    {
        get;
        set;
    }
    string OriginalDescription
    {
        get;
        set;
    }
    string OriginalType
    {
        get;
        set;
    }
    int? OriginalTypeLength
    {
        get;
        set;
    }
    int? OriginalTypeDecimals
    {
        get;
        set;
    }
}
