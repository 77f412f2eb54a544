/*
 * Serializable record of a content Guid string and a set of seen id strings. The set starts empty
 * rather than null, and duplicate ids collapse.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ServiceStudio.UserSettings
{
    [Serializable]
    public class WhatsNewSeenState
    {
        public string ContentGuid { get; set; }       
        public HashSet<string> SeenFTUuids { get; set; } = new HashSet<string>();
    }
}
