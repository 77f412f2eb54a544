/*
 * Holds a template module's file and name for JSON mapping with Newtonsoft; File carries an
 * explicit JSON name, while Name uses its property name.
 */
using Newtonsoft.Json;

namespace BridaNia.Communication.TemplateManager
{
    public class AppTemplateESpace
    {
        
        private string theFile;
        [JsonProperty("File")]
        public string File
        {
            get { return this.theFile; }
            set { this.theFile = value; }
        }

        private string theName;
        public string Name
        {
            get { return this.theName; }
            set { this.theName = value; }
        }
    }
}
