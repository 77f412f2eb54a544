/*
 * Serializable wrapper holding one BapiParameter, used as the element type of BapiFunction's
 * parameter lists.
 */
using System;

namespace ServiceStudio.Plugin.SAP.Model
{
    [Serializable]
    public class BapiParameterRecord
    {
        public BapiParameter BapiParameter { get; set; }
    }
}
