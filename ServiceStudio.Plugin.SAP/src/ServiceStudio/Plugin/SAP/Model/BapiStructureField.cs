/*
 * Serializable description of one structure field: the same name, type, length, decimals and
 * description data as BapiParameter, without the default, mandatory, structure and table members.
 * Refresh caches lists of these by string key.
 */
using System;

namespace ServiceStudio.Plugin.SAP.Model
{
    [Serializable]
    public class BapiStructureField
    {
        public string Name { get; set; }

        public string Type { get; set; }

        public string AbapType { get; set; }

        public string OriginalDataType { get; set; }

        public int Length { get; set; }

        public int ByteLength { get; set; }

        public int UnicodeByteLength { get; set; }

        public int Decimals { get; set; }

        public string Description { get; set; }
    }
}
