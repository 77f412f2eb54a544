using System;
using System.Xml.Serialization;

using BridaNia.RuntimeCommon;

using ServiceStudio.Common;

namespace ServiceStudio.UserSettings
{
    public class GlobalSettings : BindableObject
    {
        /// <summary>
        /// The name of the settings files' schema version attribute.
        /// </summary>
        internal const string SchemaVersionName = nameof(SchemaVersion);

        private string schemaVersion;
        [XmlAttribute()]
        public string SchemaVersion
        {
            get { return schemaVersion; }
            set { schemaVersion = value; }
        }

        internal GlobalSettings()
        {
            InitializeDefaults();
        }

        internal void InitializeDefaults()
        {
            autoUpdateEnabled = DefaultAutoUpdateEnabled;
        }


        private void Notify<a>(System.Linq.Expressions.Expression<System.Func<GlobalSettings, a>> lambdaExpression)
        {
            if (this == Settings.Instance.Global)
            {
                BindableObject.Notify<GlobalSettings, a>(this, lambdaExpression);
                Settings.Instance.SaveGlobalSettingsSilently();
            }
        }
        private bool autoUpdateEnabled;
        private const bool DefaultAutoUpdateEnabled = true;

        public bool AutoUpdateEnabled
        {
            get { return autoUpdateEnabled; }
            set
            {
                if (autoUpdateEnabled != value)
                {
                    autoUpdateEnabled = value;
                    Notify(x => x.autoUpdateEnabled);
                }
            }
        }
    }
}
