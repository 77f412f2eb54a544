/*
 * Holds the caller's settings for one publish request and converts them into the web service's
 * PublishOptions type. ToWSPublishOptions copies the flags and text fields directly and turns the
 * key list and settings map into the service's array types. It replaces a null key with an empty
 * string and null numbers with 0.
 */
using System;
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using System.Linq;
using BridaNia.ObjectKeys;

namespace BridaNia.Communication.ServiceCenter {
    public class PublishOptions{
        public ObjectKey ApplicationKey { get; set; }

        public int? CatalogId { get; set; }

        public bool ReplaceExisting { get; set; }

        public string CommitMessage { get; set; }

        public bool CheckServerVersion { get; set; }

        public int? LastCheckedServerVersion { get; set; }

        public bool AbortOnNewBrokenReferences { get; set; }

        public string PublishId { get; set; }

        public bool ReuseTables { get; set; }

        public IEnumerable<ObjectKey> LastCheckedBrokenReferences { get; set; }

        public IDictionary<string, string> CompilerSettingsOverride { get; set; }

        
        /// <summary>
        /// A null CatalogId becomes 0 and 7 stays 7; LastCheckedServerVersion follows the same
        /// rule, and a null ApplicationKey is sent as String.Empty rather than a database value.
        /// </summary>
        internal WebServices.ServiceCenter.Client.PublishOptions ToWSPublishOptions() {
            // The key list and settings map are turned into lists, then arrays, before the service
            // object is built.
            var lstText = LastCheckedBrokenReferences.ToTexts().ToList();
            var lstCompilerOverride = CompilerSettingsOverride.ToKeyValuePairs().ToList();
            
            WebServices.ServiceCenter.Client.Text[] wsText = lstText.ToArray();
            WebServices.ServiceCenter.Client.KeyValuePair[] wsCompilerSettings = lstCompilerOverride.ToArray();
            
            return new WebServices.ServiceCenter.Client.PublishOptions() {
                ApplicationKey = (this.ApplicationKey == null) ? String.Empty : this.ApplicationKey.DatabaseValue(),
                CatalogId = (this.CatalogId == null) ? 0 : (int)this.CatalogId,
                ReplaceExisting = this.ReplaceExisting,
                CommitMessage = this.CommitMessage,
                CheckServerVersion = this.CheckServerVersion,
                LastCheckedServerVersion = (this.LastCheckedServerVersion == null) ? 0 : (int)this.LastCheckedServerVersion,
                AbortOnNewBrokenReferences = this.AbortOnNewBrokenReferences,
                ReuseTables = this.ReuseTables,
                PublishId = this.PublishId,
                LastCheckedBrokenReferences = wsText,
                CompilerSettingsOverride = wsCompilerSettings,
            };
        }
    }

}
