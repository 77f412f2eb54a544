using System;

namespace ServiceStudio.ServerCommunications.Attributes
{
    // Markers left on model classes (Model/Assign.cs) for the server communication layer. They only carry the values
    // written at the use site; nothing reads them at run time.

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class ActionKeyPrefixAttribute : Attribute
    {
        public ActionKeyPrefixAttribute(string prefix)
        {
            Prefix = prefix;
        }

        public string Prefix { get; }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class DownloadableObjectAttribute : Attribute
    {
    }
}
