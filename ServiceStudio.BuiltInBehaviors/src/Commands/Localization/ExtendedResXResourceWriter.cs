/*
 * Collects named resources, each a string, byte array or other object with an optional comment, in
 * memory and later writes them all to a stream as a .resx XML document. Every AddResource overload
 * ends in the object overload, which stores a ResourceData under the name. The document is written
 * by Generate or, at the latest, by Dispose or Close, which then closes the stream. Resources
 * added after that first write never reach the output.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using System.IO;

namespace ServiceStudio.Commands.Localization
{
    // This class' interface is similar to .Net's ResXResourceWriter but it will keep the original comments for each translation
    public partial class ExtendedResXResourceWriter : IExtendedResourceWriter
    {
        /// <summary>
        /// Pairs a stored value with its comment; a null comment means no comment element is
        /// written for that resource.
        /// </summary>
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
        /// Keyed by resource name, so each name can be added only once; Dispose sets it to null.
        /// </summary>
        private IDictionary<string, ResourceData> _resources;
        /// <summary>
        /// Left open while the document is written and closed only by Dispose, so the writer owns
        /// the stream.
        /// </summary>
        Stream _stream;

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
            // The cast to object selects the general overload; without it this call would resolve
            // to itself and recurse.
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

        public void AddResource(string name, object value, string comment)
        {
            // Dictionary.Add throws ArgumentException when the name is already present.
            _resources.Add(name, new ResourceData(value, comment));
        }

        #region IResourceWriter

        public void Close()
        {
            Dispose();
        }

        #endregion

        #region IExtendedResourceWriter

        public void Generate()
        {
            // Writes the document now; a later Dispose finds the flag set and does not write a
            // second document.
            Generate(false);
        }

        #endregion

        private bool _generated;

        /// <summary>
        /// Writes the resources as a .resx document (the resheaders, then one data element per
        /// resource with its value and, when given, its comment). Output is written once: an
        /// explicit Generate() writes it, and the final call from Dispose (final = true) writes
        /// it only if that has not happened yet.
        /// </summary>
        private void Generate(bool final)
        {
            if (_generated)
            {
                return;
            }
            // The flag is set before any writing, so if writing throws, Dispose will not try
            // again.
            _generated = true;

            // No byte order mark is emitted. CloseOutput = false keeps _stream open when the
            // XmlWriter is disposed, so Dispose can still close it.
            var settings = new System.Xml.XmlWriterSettings { Indent = true, Encoding = new System.Text.UTF8Encoding(false), CloseOutput = false };
            using (var writer = System.Xml.XmlWriter.Create(_stream, settings))
            {
                writer.WriteStartDocument();
                writer.WriteStartElement("root");
                WriteHeader(writer, "resmimetype", "text/microsoft-resx");
                WriteHeader(writer, "version", "2.0");
                WriteHeader(writer, "reader", "System.Resources.ResXResourceReader, System.Windows.Forms, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089");
                WriteHeader(writer, "writer", "System.Resources.ResXResourceWriter, System.Windows.Forms, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089");
                foreach (var resource in _resources)
                {
                    writer.WriteStartElement("data");
                    writer.WriteAttributeString("name", resource.Key);
                    // Byte arrays are stored as base64 with type and mimetype attributes; for
                    // example, the bytes 1, 2, 3 become the value AQID.
                    if (resource.Value.Value is byte[] bytes)
                    {
                        writer.WriteAttributeString("type", "System.Byte[], mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089");
                        writer.WriteAttributeString("mimetype", "application/x-microsoft.net.object.bytearray.base64");
                        writer.WriteElementString("value", Convert.ToBase64String(bytes));
                    }
                    else
                    {
                        // Other values keep their whitespace and are formatted with the invariant
                        // culture, so 1.5 is written as 1.5 whatever the current culture; a null
                        // value becomes an empty value element.
                        writer.WriteAttributeString("xml", "space", null, "preserve");
                        writer.WriteElementString("value", Convert.ToString(resource.Value.Value, System.Globalization.CultureInfo.InvariantCulture) ?? string.Empty);
                    }
                    if (resource.Value.Comment != null)
                    {
                        writer.WriteElementString("comment", resource.Value.Comment);
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
                writer.WriteEndDocument();
            }
            _stream.Flush();
        }

        private static void WriteHeader(System.Xml.XmlWriter writer, string name, string value)
        {
            writer.WriteStartElement("resheader");
            writer.WriteAttributeString("name", name);
            writer.WriteElementString("value", value);
            writer.WriteEndElement();
        }

        public void Dispose()
        {
            // Generates first because the stream is closed right after; nulling the fields makes
            // later calls on this writer fail.
            Generate(true);
            _stream.Close();
            _resources = null;
            _stream = null;
        }
    }
}
