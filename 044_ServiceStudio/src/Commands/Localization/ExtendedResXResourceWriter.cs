using System;
using System.Collections.Generic;
using System.Resources;
using System.IO;

namespace ServiceStudio.Commands.Localization
{
    // This class' interface is similar to .Net's ResXResourceWriter but it will keep the original comments for each translation
    public partial class ExtendedResXResourceWriter : IExtendedResourceWriter
    {
        private class ResourceData
        {
            public object Value;
            public String Comment;

            public ResourceData(object value, string comment)
            {
                Value = value;
                Comment = comment;
            }
        }

        /// <summary>
        /// Entries are keyed by resource name; adding the same name twice throws from
        /// Dictionary.Add.
        /// </summary>
        private IDictionary<string, ResourceData> _resources;
        Stream _stream;

        /// <summary>
        /// FileMode.Create truncates any existing file at that path.
        /// </summary>
        public ExtendedResXResourceWriter(string path) : this(new FileStream(path, FileMode.Create, FileAccess.Write))
        { }

        public ExtendedResXResourceWriter(Stream output)
        {
            _resources = new Dictionary<string, ResourceData>();
            _stream = output;
        }

        public void AddResource(string name, string value)
        {
            AddResource(name, value, null);
        }

        public void AddResource(string name, string value, string comment)
        {
            AddResource(name, (object)value, comment);
        }

        public void AddResource(string name, byte[] value)
        {
            AddResource(name, value, null);
        }

        public void AddResource(string name, byte[] value, string comment)
        {
            AddResource(name, (object)value, comment);
        }

        public void AddResource(string name, object value)
        {
            AddResource(name, value, null);
        }

        /// <summary>
        /// Every overload ends here, and the value is stored as an object together with its
        /// optional comment.
        /// </summary>
        public void AddResource(string name, object value, string comment)
        {
            _resources.Add(name, new ResourceData(value, comment));
        }

        #region IResourceWriter

        /// <summary>
        /// Close and Dispose behave the same: both generate output and then close the stream.
        /// </summary>
        public void Close()
        {
            Dispose();
        }

        #endregion

        #region IExtendedResourceWriter

        public void Generate()
        {
            Generate(false);
        }

        #endregion

        /// <summary>
        /// Generates output before closing the stream. After this the fields are null, so any
        /// further Add, Generate or Dispose call throws a NullReferenceException.
        /// </summary>
        public void Dispose()
        {
            Generate(true);
            _stream.Close();
            _resources = null;
            _stream = null;
        }
    }
}
