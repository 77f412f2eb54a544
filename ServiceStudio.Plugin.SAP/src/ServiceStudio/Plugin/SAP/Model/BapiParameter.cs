/*
 * Serializable description of one function parameter. It holds the name, three type names, three
 * length figures, decimals, default value, mandatory flag and description, plus lowercase
 * structure and table flags. It has no logic of its own.
 */
using System;

namespace ServiceStudio.Plugin.SAP.Model
{
    [Serializable]
    public class BapiParameter
    {
        public string Name { get; set; }

        public string Type { get; set; }

        public string AbapType { get; set; }

        public string OriginalDataType { get; set; }

        public int Length { get; set; }

        public int ByteLength { get; set; }

        public int UnicodeByteLength { get; set; }

        public int Decimals { get; set; }

        public string DefaultValue { get; set; }

        public bool Mandatory { get; set; }

        public string Description { get; set; }

        public bool structure { get; set; }

        public bool table { get; set; }
    }
}
