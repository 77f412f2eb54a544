/*
 * Collects nested helper types of the partial ImportedWSDL class. These are an equality comparer
 * for XML Schema enumeration facets, a holder for SOAP array type details, and the numeric error
 * and warning codes. It also holds private enums for XML tag kinds and for the input or output
 * descriptor kind.
 */
using BridaNia.ObjectKeys;
using ServiceStudio.Plugin.SOAP.Exceptions;
using ServiceStudio.Plugin.SOAP.Features;
using ServiceStudio.Plugin.SOAP.Model;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using XmlSchema = System.Xml.Schema.XmlSchema;

namespace ServiceStudio.Plugin.SOAP.Parser {
    public partial class ImportedWSDL
    {
        /// <summary>
        /// Two facets are equal when their Value strings are equal, wherever they were declared, so
        /// two facets with value "A" from different restrictions count as one; the hash uses the
        /// same string to stay consistent with Equals.
        /// </summary>
        private sealed class StaticRecordComparer : IEqualityComparer<XmlSchemaEnumerationFacet>
        {
            public bool Equals(XmlSchemaEnumerationFacet b1, XmlSchemaEnumerationFacet b2)
            {
                return b1.Value == b2.Value;
            }

            public int GetHashCode(XmlSchemaEnumerationFacet obj)
            {
                return obj.Value.GetHashCode();
            }
        }

        internal partial class SoapArrayDefinition
        {
            /// <summary>
            /// Qualified XML name of the array's type, paired with whether the array has more than
            /// one dimension.
            /// </summary>
            public XmlQualifiedName TypeQualifiedName { get; set; }

            public bool IsMultidimensional { get; set; }
        }

        /// <summary>
        /// Codes run on from 2000 and 3000, while warnings start at 2500; Err_2501 and War_2501, Err_2503 and War_2503
        /// share a value (2501, 2503), so converting such a number back to the enum cannot tell them apart.
        /// </summary>
        internal enum ErrorCode
        {
            Err_2000 = 2000,
            /// <summary>
            /// Members without an explicit value count up from the previous one, so Err_2001 is
            /// 2001 and Err_2026 is 2026.
            /// </summary>
            Err_2001,
            Err_2002,
            Err_2003,
            Err_2004,
            Err_2005,
            Err_2006,
            Err_2007,
            Err_2008,
            Err_2009,
            Err_2010,
            Err_2011,
            Err_2012,
            Err_2013,
            Err_2014,
            Err_2015,
            Err_2016,
            Err_2017,
            Err_2018,
            Err_2019,
            Err_2020,
            Err_2021,
            Err_2022,
            Err_2023,
            Err_2024,
            Err_2025,
            Err_2026,
            Err_2501 = 2501,
            Err_2503 = 2503,
        
            Err_3000 = 3000,
            Err_3001,
            Err_3002,
            Err_3003,
            Err_3004,

            War_2500 = 2500,
            /// <summary>
            /// Continues from War_2500, giving War_2501 = 2501 through War_2503 = 2503.
            /// </summary>
            War_2501,
            War_2502,
            War_2503
        }

        private enum KindOfXmlTag
        {
            none,
            element,
            attribute,
            group,
            attributeGroup,
            complexType,
            choice,
            simpleType
        }

        private enum DescriptorKind
        {
            Input,
            Output
        }
    }
}
