/*
 * Holds the details of one XML schema type: a name, its qualified XML name, a path, a description,
 * its members keyed by string, and the source schema type, all set once by the constructor.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Security.Cryptography;

namespace ServiceStudio.WebReferences {
    internal class WebTypeInfo {
        /// <summary>
        /// Stores each argument by reference without copying or null checks, so callers share the
        /// passed array and dictionary.
        /// </summary>
        public WebTypeInfo(String name, XmlQualifiedName originalName, String[] path, String description, Dictionary<String, MemberInfo> attributes, XmlSchemaType schemaType) {
            this.Name = name;
            this.OriginalName = originalName;
            this.Attributes = attributes;
            this.Description = description;
            this.Path = path;
            this.SchemaType = schemaType;
        }

        public String Name {
            get;
            private set;
        }

        public XmlQualifiedName OriginalName {
            get;
            private set;
        }

        /// <summary>
        /// The private setter only blocks reassignment; the array's elements can still be changed.
        /// </summary>
        public String[] Path {
            get;
            private set;
        }

        /// <summary>
        /// The dictionary's contents can still be changed through this getter.
        /// </summary>
        public Dictionary<String, MemberInfo> Attributes {
            get;
            private set;
        }

        public String Description {
            get;
            private set;
        }

        public XmlSchemaType SchemaType {
            get;
            private set;
        }
    }
}
