/*
 * Extends IResourceWriter with AddResource overloads that also take a comment, for string, byte
 * array and object values.
 */
using System;
using System.Resources;

namespace ServiceStudio.Commands.Localization
{
    internal interface IExtendedResourceWriter : IResourceWriter, IDisposable
    {
        void AddResource(string name, string value, string comment);

        void AddResource(string name, byte[] value, string comment);

        void AddResource(string name, object value, string comment);
    }
}
