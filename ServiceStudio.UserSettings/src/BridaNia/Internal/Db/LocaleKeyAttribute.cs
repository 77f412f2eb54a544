using System;

namespace BridaNia.Internal.Db
{
    /// <summary>
    /// Names the localized text of an enum member: its key and the resource file that holds it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class LocaleKeyAttribute : Attribute
    {
        public LocaleKeyAttribute(string key, string resourceFile)
        {
            Key = key;
            ResourceFile = resourceFile;
        }

        public string Key { get; }

        public string ResourceFile { get; }
    }
}
