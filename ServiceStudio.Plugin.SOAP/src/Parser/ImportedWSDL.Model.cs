/*
 * Looks up structures and static entities that were recorded in a client's model when a WSDL was
 * imported. The lookups match on the original qualified name and namespace, and also on the parent
 * element, anonymity or XML kind stored on each item. Each lookup builds a lazy filter over the
 * client's collections and takes its single match with SingleOrDefault. No match yields null,
 * while several matches become a sequence error carrying a table of the ambiguous candidates. When
 * nothing matches, the three structure lookups retry with the type name that
 * elementTypesDictionary maps the queried name to. GetStructureForPartElement chains the two
 * top-level structure searches, trying the element kind first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Net.Http;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using ServiceStudio.Common;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;

using ServiceStudio.PluginAPI.Descriptors;
using System.Collections;
using BridaNia.SOAP.Introspection;


namespace ServiceStudio.Plugin.SOAP.Parser {
    /// <summary>
    /// Proxy object who translates the logic without knowing the details of the importer plugin
    /// </summary>
    public partial class ImportedWSDL{

        /// <summary>
        /// Finds the structure generated for an anonymous type nested under parentName. A match
        /// needs an equal original name, an equal namespace (null and empty count as the same) and
        /// an equal parent element. For complexType the stored XML kind is ignored; for any other
        /// tag it must also equal the tag's string form. If nothing matches and the name is a key
        /// of elementTypesDictionary, the same filter is rerun with the mapped type name. Returns
        /// null when neither pass matches; more than one match is logged and thrown as a sequence
        /// error.
        /// </summary>
        private ICustomStructure GetAnonymousStructure(ICustomClient client, XmlQualifiedName qualifiedName, String parentName, KindOfXmlTag XmlTag) {
            StackFrame frame = TraceHelper.GetFrame(1);

            ImportedWSDL.soapConsumerTraceSwitch.StartOperation(TraceHelper.GetBasicInfo(frame, ImportedWSDL.soapConsumerTraceSwitch) + " with the " + GetKindOfXmlTagString(XmlTag) + " named '" + qualifiedName?.Name + "' in the namespace '" + qualifiedName?.Namespace + "'.");
            ICustomStructure structure = null;
            // OfType keeps only SOAPStructure instances, so other structure kinds held by the
            // client are never returned.
            IEnumerable<SOAPStructure> enumerable = client.Structures.OfType<SOAPStructure>();
            IEnumerable<SOAPStructure> structs;

            // For complexType the XML kind is not compared, so a structure with the same name,
            // namespace and parent is accepted whatever kind was recorded on it.
            if (XmlTag == KindOfXmlTag.complexType) {
                structs = enumerable.Where(str =>
                {
                    // The nested ifs have no braces, so each one guards the next and any failed
                    // comparison drops through to return false. Example: looking up Order with a
                    // null namespace under parent GetOrderResponse matches a structure whose
                    // namespace was stored as empty, because both sides coalesce to the empty
                    // string.
                    if (SOAPStructureDescriptor.OriginalNameProperty.GetValue(str) == qualifiedName.Name)
                    if ((SOAPStructureDescriptor.OriginalNamespaceProperty.GetValue(str) ?? String.Empty) == (qualifiedName.Namespace ?? String.Empty))
                    return (SOAPStructureDescriptor.ParentElementProperty.GetValue(str) == parentName);
                    return false;
                });

                // The Where is lazy, so the filter runs here inside the try. SingleOrDefault gives
                // null for no match and the structure for one match, and it throws when two or
                // more match.
                try {
                    structure = structs.SingleOrDefault();
                // for some situations is imposseble to know the structure from which one was it that the type belongs so
                // if exception occurs, tries again, will two attempts
                } catch (Exception e) {
                    // The first row holds column headings, and each following row describes one
                    // conflicting candidate; building it enumerates the filter a second time.
                    List<string[]> data = new List<string[]>
                    {
                        new string[] { "Original Name", "Namespace", "Parent", "XML Kind" }
                    };
                    data.AddRange(structs.Select(str => new string[] { SOAPStructureDescriptor.OriginalNameProperty.GetValue(str), SOAPStructureDescriptor.OriginalNamespaceProperty.GetValue(str), SOAPStructureDescriptor.ParentElementProperty.GetValue(str), SOAPStructureDescriptor.XmlKindProperty.GetValue(str) }));

                    String error = TraceHelper.GetExceptionInfo(e) + " with the error: '" + "2016" + "' parsing WSDL Import exception detail: '" + SOAPHelper.GetExceptionMessage(e) + "'.";
                    String result = TraceHelper.GetExceptionInfo(e) + " finished without success.";
                    // The failure is written through LogError before the sequence error is thrown,
                    // and this path leaves without an end trace entry.
                    this.LogError(error, result);
                    // The thrown exception wraps the original one and carries the queried name,
                    // namespace and candidate table.
                    throw this.MakeSequenceErrorMessage(e, qualifiedName.Name, qualifiedName.Namespace, data, "");
                }

                // Fallback: the queried name may be mapped in elementTypesDictionary to the name
                // of its type. In that case the search is repeated with that type's name and
                // namespace but the same parentName.
                if (structure == null) {
                    if (elementTypesDictionary.ContainsKey(qualifiedName)) {
                        // The dictionary value is cast to XmlQualifiedName, so any value stored
                        // under this key must be one.
                        XmlQualifiedName correspondingType = (XmlQualifiedName)elementTypesDictionary[qualifiedName];

                        structs = enumerable.Where(str =>
                        {
                            if (SOAPStructureDescriptor.OriginalNameProperty.GetValue(str) == correspondingType.Name)
                            if ((SOAPStructureDescriptor.OriginalNamespaceProperty.GetValue(str) ?? String.Empty) == (correspondingType.Namespace ?? String.Empty))
                            return (SOAPStructureDescriptor.ParentElementProperty.GetValue(str) == parentName);
                            return false;
                        });

                        try {
                            structure = structs.SingleOrDefault();
                            // for some situations is imposseble to know the structure from which one was it that the type belongs so
                            // if exception occurs, tries again, will two attempts
                        } catch (Exception e) {

                            List<string[]> data = new List<string[]>
                            {
                                new string[] { "Original Name", "Namespace", "Parent", "XML Kind" }
                            };
                            data.AddRange(structs.Select(str => new string[] { SOAPStructureDescriptor.OriginalNameProperty.GetValue(str), SOAPStructureDescriptor.OriginalNamespaceProperty.GetValue(str), SOAPStructureDescriptor.ParentElementProperty.GetValue(str), SOAPStructureDescriptor.XmlKindProperty.GetValue(str) }));

                            string error = TraceHelper.GetExceptionInfo(e) + " got error structure, exception detail: '" + SOAPHelper.GetExceptionMessage(e) + "'.";
                            String result = TraceHelper.GetExceptionInfo(e) + " finished without success.";
                            this.LogError(error, result);
                            // This error reports the mapped type's name and namespace, not the
                            // ones the caller asked for.
                            throw this.MakeSequenceErrorMessage(e, correspondingType.Name, correspondingType.Namespace, data, "");
                        }
                    }
                }
            } else {
                // The tag is converted to its string form once, outside the filter, and compared
                // with the XML kind stored on each structure.
                String xmlTag = GetKindOfXmlTagString(XmlTag);

                structs = enumerable.Where(str =>
                {
                    // All four comparisons must hold: name, namespace, parent element and XML
                    // kind. Example: a simpleType lookup skips a complexType structure that has
                    // the same name and parent.
                    if (SOAPStructureDescriptor.OriginalNameProperty.GetValue(str) == qualifiedName.Name)
                    if ((SOAPStructureDescriptor.OriginalNamespaceProperty.GetValue(str) ?? String.Empty) == (qualifiedName.Namespace ?? String.Empty))
                    if (SOAPStructureDescriptor.ParentElementProperty.GetValue(str) == parentName)
                        return (SOAPStructureDescriptor.XmlKindProperty.GetValue(str) == xmlTag);
                    return false;
                });
                try {
                    structure = structs.SingleOrDefault();
                // for some situations is imposseble to know the structure from which one was it that the type belongs so
                // if exception occurs, tries again, will two attempts
                } catch (Exception e) {

                    List<string[]> data = new List<string[]>
                    {
                        new string[] { "Original Name", "Namespace", "Parent", "XML Kind" }
                    };
                    data.AddRange(structs.Select(str => new string[] { SOAPStructureDescriptor.OriginalNameProperty.GetValue(str), SOAPStructureDescriptor.OriginalNamespaceProperty.GetValue(str), SOAPStructureDescriptor.ParentElementProperty.GetValue(str), SOAPStructureDescriptor.XmlKindProperty.GetValue(str) }));

                    string error = TraceHelper.GetExceptionInfo(e) + " got error structure, exception detail: '" + SOAPHelper.GetExceptionMessage(e) + "'.";
                    String result = TraceHelper.GetExceptionInfo(e) + " finished without success.";
                    this.LogError(error, result);
                    throw this.MakeSequenceErrorMessage(e, qualifiedName.Name, qualifiedName.Namespace, data, "");
                }
                // This is the same fallback as in the complexType branch, but the mapped type must
                // also pass the XML kind check.
                if (structure == null) {
                    if (elementTypesDictionary.ContainsKey(qualifiedName)) {
                        XmlQualifiedName correspondingType = (XmlQualifiedName)elementTypesDictionary[qualifiedName];
                        structs = enumerable.Where(str =>
                        {
                            if (SOAPStructureDescriptor.OriginalNameProperty.GetValue(str) == correspondingType.Name)
                            if ((SOAPStructureDescriptor.OriginalNamespaceProperty.GetValue(str) ?? String.Empty) == (correspondingType.Namespace ?? String.Empty))
                            if (SOAPStructureDescriptor.ParentElementProperty.GetValue(str) == parentName)
                                return (SOAPStructureDescriptor.XmlKindProperty.GetValue(str) == xmlTag);
                            return false;
                        });
                        try {
                            structure = structs.SingleOrDefault();
                            // for some situations is imposseble to know the structure from which one was it that the type belongs so
                            // if exception occurs, tries again, will two attempts
                        } catch (Exception e) {
                            List<string[]> data = new List<string[]>
                            {
                                new string[] { "Original Name", "Namespace", "Parent", "XML Kind" }
                            };
                            data.AddRange(structs.Select(str => new string[] { SOAPStructureDescriptor.OriginalNameProperty.GetValue(str), SOAPStructureDescriptor.OriginalNamespaceProperty.GetValue(str), SOAPStructureDescriptor.ParentElementProperty.GetValue(str), SOAPStructureDescriptor.XmlKindProperty.GetValue(str) }));

                            string error = TraceHelper.GetExceptionInfo(e) + " got error structure, exception detail: '" + SOAPHelper.GetExceptionMessage(e) + "'.";
                            String result = TraceHelper.GetExceptionInfo(e);
                            this.LogError(error, result);
                            throw this.MakeSequenceErrorMessage(e, correspondingType.Name, correspondingType.Namespace, data, "");
                        }
                    }
                }
            }

            // This is reached only when no exception was thrown.
            ImportedWSDL.soapConsumerTraceSwitch.EndOperation(TraceHelper.GetBasicInfo(frame, ImportedWSDL.soapConsumerTraceSwitch));
            // Null here means that neither the queried name nor its mapped type had a match.
            return structure;
        }

        /// <summary>
        /// Finds the static entity created for an enumeration. An entity matches only if its
        /// original name, namespace (null equals empty), anonymity flag, XML kind and parent
        /// element all agree with the arguments. Unlike the structure lookups, there is no fallback
        /// through elementTypesDictionary and no trace or LogError call. No match returns null, and
        /// several matches throw a sequence error with a table of the candidates.
        /// </summary>
        private ICustomEntity GetStaticEntityForEnumeration(ICustomClient client, XmlQualifiedName qualifiedName, Boolean isAnonymous, KindOfXmlTag kindOfXmlTag, String parentElement) {
            
            ICustomEntity entity = null;
            // client.Entities is not narrowed by type, so every entity is tested. The tag is
            // converted to its string form for each entity that reaches that check.
            IEnumerable<ICustomEntity> entities = client.Entities.Where(ent =>
            {
                if (SOAPStaticEntityDescriptor.OriginalNameProperty.GetValue(ent) == qualifiedName.Name)
                if ((SOAPStaticEntityDescriptor.OriginalNamespaceProperty.GetValue(ent) ?? String.Empty) == (qualifiedName.Namespace ?? String.Empty))
                if (SOAPStaticEntityDescriptor.IsAnonymousProperty.GetValue(ent) == isAnonymous)
                if (SOAPStaticEntityDescriptor.XmlKindProperty.GetValue(ent) == GetKindOfXmlTagString(kindOfXmlTag))
                return (SOAPStaticEntityDescriptor.ParentElementProperty.GetValue(ent) == parentElement);
                return false;
            });

            try {
                entity = entities.SingleOrDefault();
            } catch (Exception e) {

                // The header row comes first, followed by one row per conflicting entity.
                List<string[]> data = new List<string[]>
                {
                    new string[] { "OriginalName", "Is Anonymous?", "Namespace", "XML Kind", "Parent" }
                };
                data.AddRange(entities.Select(ent => new string[] { SOAPStaticEntityDescriptor.OriginalNameProperty.GetValue(ent), SOAPStaticEntityDescriptor.OriginalNamespaceProperty.GetValue(ent), SOAPStaticEntityDescriptor.IsAnonymousProperty.GetValue(ent).ToString(), SOAPStaticEntityDescriptor.XmlKindProperty.GetValue(ent), SOAPStaticEntityDescriptor.ParentElementProperty.GetValue(ent) }));

                throw this.MakeSequenceErrorMessage(e, qualifiedName.Name, qualifiedName.Namespace, data, "");
            }
            return entity;
        }

        /// <summary>
        /// Finds a top-level structure whose recorded XML kind equals kindOfXmlTag. A candidate
        /// must match name, namespace (null equals empty) and kind. It must also be either
        /// non-anonymous or anonymous with no parent element, which keeps out anonymous types
        /// nested inside another element. If nothing matches and the name is mapped in
        /// elementTypesDictionary, the mapped type is searched by name, namespace and kind alone.
        /// </summary>
        private ICustomStructure GetStructureWithXMLKind(IEnumerable<SOAPStructure> clientStructures, XmlQualifiedName qualifiedName, KindOfXmlTag kindOfXmlTag) {
            ICustomStructure structure = null;
            String xmlTag = GetKindOfXmlTagString(kindOfXmlTag);

            IEnumerable<SOAPStructure> structs = clientStructures.Where(str =>
            {
                if (SOAPStructureDescriptor.OriginalNameProperty.GetValue(str) == qualifiedName.Name)
                if ((SOAPStructureDescriptor.OriginalNamespaceProperty.GetValue(str) ?? String.Empty) == (qualifiedName.Namespace ?? String.Empty))
                if (SOAPStructureDescriptor.XmlKindProperty.GetValue(str) == xmlTag)
                    return (!(SOAPStructureDescriptor.IsAnonymousProperty.GetValue(str)) ||
                           (string.IsNullOrEmpty(SOAPStructureDescriptor.ParentElementProperty.GetValue(str)) && SOAPStructureDescriptor.IsAnonymousProperty.GetValue(str)));
                return false;
            });
            try {
                // Zero matches gives null and leads to the fallback below; two or more matches
                // throw and are reported in the catch.
                structure = structs.SingleOrDefault();
            } catch (Exception e) {
                List<string[]> data = new List<string[]>
                {
                    new string[] { "OriginalName", "Namespace", "XML Kind", "Is Anonymous?" }
                };
                data.AddRange(structs.Select(ent => new string[] { SOAPStaticEntityDescriptor.OriginalNameProperty.GetValue(ent), SOAPStaticEntityDescriptor.OriginalNamespaceProperty.GetValue(ent), SOAPStaticEntityDescriptor.XmlKindProperty.GetValue(ent), SOAPStaticEntityDescriptor.ParentElementProperty.GetValue(ent), SOAPStaticEntityDescriptor.IsAnonymousProperty.GetValue(ent).ToString() }));
                throw this.MakeSequenceErrorMessage(e, qualifiedName.Name, qualifiedName.Namespace, data, "");
            }
            if (structure == null) {
                if (elementTypesDictionary.ContainsKey(qualifiedName)) {
                    XmlQualifiedName correspondingType = (XmlQualifiedName)elementTypesDictionary[qualifiedName];

                    // The fallback drops the anonymity and parent test, so any structure with the
                    // mapped type's name, namespace and kind qualifies. If that type was recorded
                    // under more than one parent with the same kind, SingleOrDefault throws.
                    structs = clientStructures.Where(str =>
                    {
                        if (SOAPStructureDescriptor.OriginalNameProperty.GetValue(str) == correspondingType.Name)
                        if ((SOAPStructureDescriptor.OriginalNamespaceProperty.GetValue(str) ?? String.Empty) == (correspondingType.Namespace ?? String.Empty))
                            return (SOAPStructureDescriptor.XmlKindProperty.GetValue(str) == xmlTag);
                        return false;
                    });

                    try {
                        structure = structs.SingleOrDefault();
                    } catch (Exception e) {
                        List<string[]> data = new List<string[]>
                        {
                            new string[] { "OriginalName", "Namespace", "XML Kind" }
                        };
                        data.AddRange(structs.Select(ent => new string[] { SOAPStaticEntityDescriptor.OriginalNameProperty.GetValue(ent), SOAPStaticEntityDescriptor.OriginalNamespaceProperty.GetValue(ent), SOAPStaticEntityDescriptor.XmlKindProperty.GetValue(ent) }));

                        throw this.MakeSequenceErrorMessage(e, correspondingType.Name, correspondingType.Namespace, data, "");

                    }
                }
            }
            return structure;
        }

        /// <summary>
        /// Finds a structure by name and namespace alone, whatever XML kind was recorded. The first
        /// pass accepts only non-anonymous structures. The fallback switches to the type mapped
        /// from the name in elementTypesDictionary. It accepts a structure of that type whose
        /// parent is empty or equals the original element name, provided its kind is not element.
        /// </summary>
        private ICustomStructure GetStructureWithoutXMLKind(IEnumerable<SOAPStructure> clientStructures, XmlQualifiedName qualifiedName) {
            ICustomStructure structure = null;
            IEnumerable<SOAPStructure> structs = clientStructures.Where(str =>
            {
                if (SOAPStructureDescriptor.OriginalNameProperty.GetValue(str) == qualifiedName.Name)
                if ((SOAPStructureDescriptor.OriginalNamespaceProperty.GetValue(str) ?? String.Empty) == (qualifiedName.Namespace ?? String.Empty))
                    return !(SOAPStructureDescriptor.IsAnonymousProperty.GetValue(str));
                return false;
            });
            try {
                structure = structs.SingleOrDefault();
            } catch (Exception e) {
                List<string[]> data = new List<string[]>
                    {
                        new string[] { "Original Name", "Namespace", "Is Anonymous?", "XML Kind" }
                    };
                data.AddRange(structs.Select(str => new string[] { SOAPStructureDescriptor.OriginalNameProperty.GetValue(str), SOAPStructureDescriptor.OriginalNamespaceProperty.GetValue(str), SOAPStructureDescriptor.IsAnonymousProperty.GetValue(str).ToString(), SOAPStructureDescriptor.XmlKindProperty.GetValue(str).ToString() }));

                throw this.MakeSequenceErrorMessage(e, qualifiedName.Name, qualifiedName.Namespace, data, "");
            }

            // The fallback runs only when the first pass found no match at all, because several
            // matches have already thrown.
            if (structure == null) {
                if (elementTypesDictionary.ContainsKey(qualifiedName)) {
                    XmlQualifiedName correspondingType = (XmlQualifiedName)elementTypesDictionary[qualifiedName];

                    structs = clientStructures.Where(str =>
                    {
                        if (SOAPStructureDescriptor.OriginalNameProperty.GetValue(str) == correspondingType.Name)
                        if ((SOAPStructureDescriptor.OriginalNamespaceProperty.GetValue(str) ?? String.Empty) == (correspondingType.Namespace ?? String.Empty))
                            if ((SOAPStructureDescriptor.ParentElementProperty.GetValue(str) == qualifiedName.Name) || string.IsNullOrEmpty(SOAPStructureDescriptor.ParentElementProperty.GetValue(str)))
                                return (SOAPStructureDescriptor.XmlKindProperty.GetValue(str) != GetKindOfXmlTagString(KindOfXmlTag.element));
                        return false;
                    });
                    try {
                        structure = structs.SingleOrDefault();
                    } catch (Exception e) {
                        List<string[]> data = new List<string[]>
                        {
                            new string[] { "Original Name", "Namespace", "Parent", "XML Kind" }
                        };
                        data.AddRange(structs.Select(str => new string[] { SOAPStructureDescriptor.OriginalNameProperty.GetValue(str), SOAPStructureDescriptor.OriginalNamespaceProperty.GetValue(str), SOAPStructureDescriptor.ParentElementProperty.GetValue(str), SOAPStructureDescriptor.XmlKindProperty.GetValue(str).ToString() }));

                        throw this.MakeSequenceErrorMessage(e, correspondingType.Name, correspondingType.Namespace, data, "");
                    }
                }
            }
            return structure;
        }

        /// <summary>
        /// Resolves a structure for a qualified name by first calling GetStructureWithXMLKind with
        /// the element kind. Only if that returns null does it call GetStructureWithoutXMLKind.
        /// Both helpers receive the same SOAPStructure-only sequence, and either may throw on an
        /// ambiguous match. A null return means neither search found a structure.
        /// </summary>
        private ICustomStructure GetStructureForPartElement(ICustomClient client, XmlQualifiedName qualifiedName) {
            ICustomStructure structure = null;
            IEnumerable<SOAPStructure> structs = client.Structures.OfType<SOAPStructure>();
            structure = GetStructureWithXMLKind(structs, qualifiedName, KindOfXmlTag.element);
            // Any exception from the first search propagates to the caller, so the second search
            // runs only when the first found no match, directly or through its fallback.
            if (structure == null) {
                structure = GetStructureWithoutXMLKind(structs, qualifiedName);
            }
            return structure;
        }
    }
}
