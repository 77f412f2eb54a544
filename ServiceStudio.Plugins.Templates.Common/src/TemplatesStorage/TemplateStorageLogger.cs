/*
 * Wraps a fixed component name so every log call, with or without an exception, is forwarded to
 * TemplatesHelper.Log tagged with that name.
 */
#pragma warning disable

namespace ServiceStudio.Plugins.Templates.Common.TemplatesStorage
{
    using System;

    internal class TemplateStorageLogger
    {
        private readonly string ComponentName;

        public TemplateStorageLogger(string ComponentName)
        {
            this.ComponentName = ComponentName;
        }

        public void Log(string message)
        {
            TemplatesHelper.Log(ComponentName, message);
        }

        public void Log(Exception exception, string message)
        {
            TemplatesHelper.Log(exception, ComponentName, message);
        }
    }
}
