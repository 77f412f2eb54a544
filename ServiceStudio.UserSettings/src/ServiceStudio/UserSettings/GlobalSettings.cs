/*
 * Holds the global user settings, with SchemaVersion written as an XML attribute. Each setting's
 * setter stores the new value and then calls Notify. Notify raises the change notification and
 * saves the settings silently, but only when this instance is the one held by
 * Settings.Instance.Global. Any other GlobalSettings object changes without notifying or saving.
 * The constructor starts every setting at its default.
 */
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

        /// <summary>
        /// Writes the fields directly, so resetting to defaults neither notifies nor saves, even on
        /// the live instance.
        /// </summary>
        internal void InitializeDefaults()
        {
            autoUpdateEnabled = DefaultAutoUpdateEnabled;
            automaticMergeEnabled = DefaultAutomaticMergeEnabled;
        }


        /// <summary>
        /// The reference check ties notification and saving to the instance that
        /// Settings.Instance.Global returns. The save runs after the notification, once for each
        /// changed value.
        /// </summary>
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
                // Assigning the current value is a no-op, so it triggers no notification and no
                // save.
                if (autoUpdateEnabled != value)
                {
                    autoUpdateEnabled = value;
                    Notify(x => x.autoUpdateEnabled);
                }
            }
        }

        private bool automaticMergeEnabled;
        private const bool DefaultAutomaticMergeEnabled = false; // chosen: the tree holds no value for this

        /// <summary>
        /// The user's choice to merge automatically when publishing finds newer changes on the server.
        /// </summary>
        public bool AutomaticMergeEnabled
        {
            get { return automaticMergeEnabled; }
            set
            {
                if (automaticMergeEnabled != value)
                {
                    automaticMergeEnabled = value;
                    Notify(x => x.automaticMergeEnabled);
                }
            }
        }
    }
}
