/*
 * Serializable description of one remote function: its name, description and group, plus separate
 * lists of import, export, changing and table parameters. Each list entry wraps a BapiParameter,
 * and each list stays null until it is assigned.
 */
using System;
using System.Collections.Generic;

namespace ServiceStudio.Plugin.SAP.Model
{
    [Serializable]
    public class BapiFunction
    {
        public string BapiName { get; set; }

        public string BapiDescription { get; set; }

        public string BapiGroupName { get; set; }

        public List<BapiParameterRecord> ImportParameters { get; set; }

        public List<BapiParameterRecord> ExportParameters { get; set; }

        public List<BapiParameterRecord> ChangingParameters { get; set; }

        public List<BapiParameterRecord> TableParameters { get; set; }
    }
}
