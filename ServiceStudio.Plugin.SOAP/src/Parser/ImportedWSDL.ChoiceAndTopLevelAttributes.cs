/*
 * Turns XML Schema choice groups, xs:any wildcards and top-level attribute declarations into the
 * plugin's structure model. A choice is handled in one of three ways: its branches are flattened
 * into a structure that is already a choice structure; it is collapsed into a single parent
 * attribute when the new choice structure holds only two attributes; or it is linked from the
 * parent as a record or list attribute. IsChoiceAList and IsAnyChoiceItemAList choose list or
 * record by walking nested choices, sequences, xs:all and group references. A group reference is
 * resolved from its own Particle, then schemaGroupsDictionary, then FindSchemaGroup, which
 * searches the containing schema and its imports and caches hits in referencedGroupsDictionary.
 * CreateTopLevelAttribute records a type, list flag, description and default in
 * attributesDictionary for each new qualified name.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using ServiceStudio.Common;
using ServiceStudio.Plugin.SOAP.Enumerations;
using ServiceStudio.PluginAPI.Model.Integration;
using BridaNia.Model.Plugins;
using BridaNia.RuntimeCommon;
using FeatureType = ServiceStudio.Plugin.SOAP.Features.Feature.FeatureType;

namespace ServiceStudio.Plugin.SOAP.Parser
{
    public partial class ImportedWSDL
    {
        /// <summary>
        /// Decides whether a choice's items can yield more than one value, recursing through nested
        /// content. It returns true for a sequence with more than one item, an xs:all, a group
        /// whose particle is a sequence or whose items are list-like, a nested choice with
        /// list-like items, or an element whose maxOccurs (missing treated as "1") passes
        /// MaxOccursIsGreaterThanOne. Example: choice(a, sequence(b, c)) is true because of the
        /// two-item sequence, while choice(a, b) with default occurrences is false.
        /// </summary>
        private bool IsAnyChoiceItemAList(XmlSchemaObjectCollection items)
        {
            var lastStackFrame = TraceHelper.GetFrame(1);
            soapConsumerTraceSwitch.StartOperation(TraceHelper.GetBasicInfo(lastStackFrame, soapConsumerTraceSwitch) + " .");

            // This sequence check covers every item before the loop runs, so a multi-item sequence
            // returns true even when an earlier group reference in the loop would fail to resolve.
            if (items.Cast<XmlSchemaObject>().Any(item => item is XmlSchemaSequence sequence && sequence.Items.Count > 1))
            {
                return true;
            }

            foreach (var item in items)
            {
                if (item is XmlSchemaAll)
                {
                    return true;
                }
                else if (item is XmlSchemaGroupRef groupAttr)
                {
                    XmlQualifiedName refName = groupAttr.RefName;

                    // An inline Particle that is neither a sequence nor list-like does not end the
                    // check for this item; the same name is still looked up in
                    // schemaGroupsDictionary or through FindSchemaGroup.
                    if (groupAttr.Particle != null) {
                        if (groupAttr.Particle is XmlSchemaSequence || IsAnyChoiceItemAList(groupAttr.Particle.Items))
                        {
                            return true;
                        }
                    }

                    if (schemaGroupsDictionary.ContainsKey(refName))
                    {
                        if (schemaGroupsDictionary.TryGetValue(refName,
                            out XmlSchemaGroup refGroup) && (refGroup.Particle is XmlSchemaSequence || IsAnyChoiceItemAList(refGroup.Particle.Items)))
                        {
                            return true;
                        }
                    }
                    else
                    {
                        // If we don't have this schema group, look for it in the containing schema and its imports
                        try
                        {
                            // A lookup failure is logged and rethrown as a plain Exception whose
                            // message carries the group name and the inner message, so callers do
                            // not see the original exception type.
                            XmlSchemaGroup g = FindSchemaGroup(groupAttr);

                            if (g.Particle is XmlSchemaSequence || IsAnyChoiceItemAList(g.Particle.Items))
                            {
                                return true;
                            }
                        }
                        catch (Exception e)
                        {
                            string internalMessage = $"There was an error finding the schema group named {refName}. Error message: {e.Message}.";
                            string traceSuccess = TraceHelper.GetErrorInfo(lastStackFrame, soapConsumerTraceSwitch, internalMessage);
                            string traceError = "throw [Exception] 'Exception' " + TraceHelper.NoSuccess(lastStackFrame, soapConsumerTraceSwitch);
                            LogError(traceSuccess, traceError);
                            throw new Exception(internalMessage);
                        }
                    }
                }
                else if (item is XmlSchemaChoice choice)
                {
                    if (IsAnyChoiceItemAList(choice.Items))
                    {
                        return true;
                    }
                }
                else if (item is XmlSchemaElement element)
                {
                    if (MaxOccursIsGreaterThanOne(string.IsNullOrEmpty(element.MaxOccursString) ? "1" : element.MaxOccursString))
                    {
                        return true;
                    }
                }
            }

            soapConsumerTraceSwitch.EndOperation(TraceHelper.GetBasicInfo(lastStackFrame, soapConsumerTraceSwitch));
            return false;
        }

        /// <summary>
        /// A choice counts as a list when the choice itself may repeat (maxOccurs over one, missing
        /// treated as "1") or when any of its branches may yield several values.
        /// CreateAttributeOfTypeChoice uses this to pick TypeKind.List over TypeKind.Record for the
        /// parent's link attribute.
        /// </summary>
        private bool IsChoiceAList(XmlSchemaChoice choice)
        {
            return MaxOccursIsGreaterThanOne(string.IsNullOrEmpty(choice.MaxOccursString) ? "1" : choice.MaxOccursString) || IsAnyChoiceItemAList(choice.Items);
        }

        /// <summary>
        /// Adds one choice to a structure. Missing minOccurs and maxOccurs default to "1". The
        /// result depends on the target and on how many attributes the generated choice structure
        /// ends up with.
        /// </summary>
        private void CreateAttributeOfTypeChoice(ICustomClient client, ICustomStructure structure, XmlSchemaChoice choice)
        {
            var minOccurs = string.IsNullOrEmpty(choice.MinOccursString) ? "1" : choice.MinOccursString;
            var maxOccurs = string.IsNullOrEmpty(choice.MaxOccursString) ? "1" : choice.MaxOccursString;

            ICustomStructure choiceStructure = null;

            // Reuse the existing IsChoiceCompound because we already converted this case to two or more entries
            // See AreValidChoiceItems(XmlSchemaObjectCollection choiceAttributes) for more info
            if (IsAChoiceStructure(structure))
            {
                
                // When the target is already a choice structure, the branches go straight into it
                // with no nested choice structure, and no Choices feature usage is registered for
                // this inner choice.
                choiceStructure = structure;

                CreateChoiceAttributes(client, choiceStructure, choice.Items);

                return;
            }
            
            choiceStructure = CreateChoiceStructure(client, structure, choice);
            // The Choices feature is registered only for a newly created choice structure, before
            // the two-attribute case may delete it.
            structureFeaturesDictionary.AddToCollection(choiceStructure, FeatureType.Choices);

            // Example: if the choice structure holds Value plus one branch, the count is 2 and
            // index 1 is that branch. It is rebuilt on the parent, and the choice's maxOccurs is
            // passed to SetParameterTypeBasedOnAttribute.
            if (choiceStructure.Attributes.Count() == 2)
            {
                // When a choice structure only has 2 structures (including Value), we need to remove the value and convert it to an attribute
                var attribute = choiceStructure.Attributes.ElementAt(1);
            
                var newAttribute = structure.CreateStructureAttribute(attribute.Name, attribute.GetCustomObjectDescriptor());
            
                // Copy all of the older attribute properties to the new attribute
                CopyAttributeProperties(attribute, newAttribute);
                SetParameterTypeBasedOnAttribute(newAttribute, maxOccurs, attribute);

                // Deletion must come after the copy, because the attribute read by
                // CopyAttributeProperties and SetParameterTypeBasedOnAttribute belongs to
                // choiceStructure.
                DeleteChoiceStructureAndEntity(choiceStructure);
            }
            else
            {
                // With three or more attributes the choice structure is kept, and the parent gets
                // a link attribute named after that structure.
                var attributeName = choiceStructure.Name;
                var originalName = SOAPStructureDescriptor.OriginalNameProperty.GetValue(choiceStructure);

                var newAttribute = structure.CreateStructureAttribute(attributeName, SOAPStructureAttributeDescriptor.Instance);
                // SetBaseAttributeProperties stores the trimmed structure name as OriginalName and
                // element as XmlKind. The lines below overwrite both, so this call must stay
                // before them.
                SetBaseAttributeProperties(
                    newAttribute,
                    minOccurs,
                    maxOccurs,
                    attributeName,
                    GetElementDocumentation(choice),
                    false); // Not displaying 'nillable' properties in the UI
            
                SOAPStructureAttributeDescriptor.OriginalTypeProperty.SetValue(newAttribute, attributeName);
                SOAPStructureAttributeDescriptor.XmlKindProperty.SetValue(newAttribute, GetKindOfXmlTagString(KindOfXmlTag.choice));
                SOAPStructureAttributeDescriptor.OriginalNameProperty.SetValue(newAttribute, originalName);

                // The link points to choiceStructure as a list when the choice or any branch may
                // repeat, otherwise as a single record.
                newAttribute.SetType(IsChoiceAList(choice) ? TypeKind.List : TypeKind.Record, choiceStructure);
            }
        }

        /// <summary>
        /// Flattens choice branches into the given structure. Group references and nested choices
        /// are expanded recursively into that same structure, and every other item goes to
        /// CreateAttribute with inChoice true. A group reference uses only the first source that
        /// applies: its own Particle, then schemaGroupsDictionary, then FindSchemaGroup.
        /// </summary>
        private void CreateChoiceAttributes(ICustomClient client, ICustomStructure structure, XmlSchemaObjectCollection choiceAttributes)
        {
            var lastStackFrame = TraceHelper.GetFrame(1);
            soapConsumerTraceSwitch.StartOperation(TraceHelper.GetBasicInfo(lastStackFrame, soapConsumerTraceSwitch) + $" with uri LocalPath: '{structure?.Name}' and '{choiceAttributes.Count}' Attributes.");
            foreach(var item in choiceAttributes)
            {
                if (item is XmlSchemaGroupRef groupAttr)
                {
                    XmlQualifiedName refName = groupAttr.RefName;

                    if (groupAttr.Particle != null)
                    {
                        CreateChoiceAttributes(client, structure, groupAttr.Particle.Items);
                    }
                    else if (schemaGroupsDictionary.ContainsKey(refName))
                    {
                        if (schemaGroupsDictionary.TryGetValue(refName,
                            out XmlSchemaGroup refGroup))
                        {
                            CreateChoiceAttributes(client, structure, refGroup.Particle.Items);
                        }
                    }
                    else
                    {
                        // If we don't have this schema group, look for it in the containing schema and its imports
                        try
                        {
                            XmlSchemaGroup g = FindSchemaGroup(groupAttr);
                            CreateChoiceAttributes(client, structure, g.Particle.Items);
                        }
                        catch (Exception e)
                        {
                            // This error message uses structure.Name, which the trace at the start
                            // reads with a null-conditional.
                            string internalMessage = $"There was an error finding the schema group named {refName}. This occurred when trying to create the choice attribute in the structure {structure.Name}. Error message {e.Message}.";
                            string traceSuccess = TraceHelper.GetErrorInfo(lastStackFrame, soapConsumerTraceSwitch, internalMessage);
                            string traceError = "throw [Exception] 'Exception' " + TraceHelper.NoSuccess(lastStackFrame, soapConsumerTraceSwitch);
                            LogError(traceSuccess, traceError);
                            throw new Exception(internalMessage);
                        }
                    }
                }
                else if (item is XmlSchemaChoice choice)
                {
                    CreateChoiceAttributes(client, structure, choice.Items);
                }
                else
                {
                    try
                    {
                        // If the Attribute is a Property element, doesn't need to be within a choice structure,
                        // because it is not compound. 
                        // The element is a property of the current record, so we just need to appoint it
                        // as a property of the current (new) record.
                        CreateAttribute(client, structure, item, inChoice: true);
                    }
                    catch (Exception e)
                    {
                        // A failing branch is wrapped by MakeAttributeErrorMessage and thrown,
                        // which stops processing of the remaining branches.
                        throw MakeAttributeErrorMessage(item, e);
                    }
                }
            }

            soapConsumerTraceSwitch.EndOperation(TraceHelper.GetBasicInfo(lastStackFrame, soapConsumerTraceSwitch));
        }

        /// <summary>
        /// Finds a group that is not in schemaGroupsDictionary by searching the schema containing
        /// the reference plus the schemas it imports, matching on local name and target namespace.
        /// Hits are cached per reference object in referencedGroupsDictionary. A miss throws
        /// InvalidOperationException and is not cached, so a later call searches again.
        /// </summary>
        XmlSchemaGroup FindSchemaGroup(XmlSchemaGroupRef groupAttr)
        {
            string groupName = groupAttr.RefName.Name;
            string groupNamespace = groupAttr.RefName.Namespace;

            if (referencedGroupsDictionary.TryGetValue(groupAttr, out XmlSchemaGroup result))
            {
                return result;
            }

            // Climbs the Parent links until it reaches the XmlSchema root; a reference not
            // attached to any schema ends with null and throws.
            XmlSchemaObject containingSchema = groupAttr.Parent;
            while (containingSchema != null && containingSchema.GetType() != typeof(XmlSchema))
            {
                containingSchema = containingSchema.Parent;
            }

            if (containingSchema == null)
            {
                throw new InvalidOperationException(
                    "Failed to find the parent XmlSchema object that references XmlSchemaGroup named " + groupName + " from namespace " + groupNamespace);
            }

            var containingXmlSchema = (XmlSchema)containingSchema;

            var allSchemasThatMightContainSchemaGroup = new XmlSchemas { containingXmlSchema };

            // Only xs:import entries are followed; xs:include and xs:redefine entries in Includes
            // are skipped.
            foreach (XmlSchemaObject includeOrImport in containingXmlSchema.Includes)
            {
                if (includeOrImport is XmlSchemaImport import)
                {
                    var importedUri = import.SchemaLocation;

                    // Check if it is relative URI
                    if (!Uri.IsWellFormedUriString(importedUri, UriKind.Absolute))
                    {
                        // A relative location is reduced to its file name, so
                        // "../types/common.xsd" becomes "common.xsd" and matches any known schema
                        // whose URI ends with that name. An import with no schemaLocation gives a
                        // null or empty value and is skipped below.
                        importedUri = Path.GetFileName(importedUri);
                    }

                    // If the import statement contains schemaLocation, we can try to find it in the list of schemas.
                    // Namespace attribute is not required to find the schema: <xs:import namespace="URI" />
                    if (!string.IsNullOrEmpty(importedUri))
                    {
                        // Candidates come from both Schemas and Imports. Each match is parsed
                        // again from its Content text into a new XmlSchema, so every call that
                        // misses the cache repeats this parsing. XmlSchema.Read with a null
                        // handler throws on schema errors, and that exception leaves this method.
                        var correspondingSchemas = Enumerable
                            .Where(
                                Schemas.Concat(Imports),
                                i => i.URI.EndsWith(importedUri));

                        if (correspondingSchemas.Any())
                        {
                            foreach (var i in correspondingSchemas)
                            {
                                XmlReader reader = XmlReader.Create(new StringReader(i.Content));
                                var xmlSchema = System.Xml.Schema.XmlSchema.Read(reader, null);
                                reader.Close();
                                allSchemasThatMightContainSchemaGroup.Add(xmlSchema);
                            }
                        }
                    }
                }
            }

            if (allSchemasThatMightContainSchemaGroup.Any())
            {
                // A null TargetNamespace is treated as empty, so a group from a no-namespace
                // schema matches a reference with an empty namespace. The first match wins, in the
                // order schemas were added, starting with the containing schema.
                result = allSchemasThatMightContainSchemaGroup
                            .SelectMany(schema => schema.Items.OfType<XmlSchemaGroup>()
                                .Where(group => (group.Name == groupName) && ((schema.TargetNamespace ?? string.Empty) == groupNamespace)))
                            .FirstOrDefault();
            }

            if (result == null)
            {
                throw new InvalidOperationException(
                    "Failed to find XmlSchemaGroup named " + groupName + " from namespace " + groupNamespace);
            }

            // The entry is added only after a successful find. The TryGetValue check at the top
            // guarantees the key is not present yet.
            referencedGroupsDictionary.Add(groupAttr, result);
            return result;
        }
        /// <summary>
        /// Adds one attribute for an xs:any wildcard under the fixed name WildcardAnyAttributeName
        /// and registers the Any feature on the structure. Occurrence bounds default to "1" when
        /// missing. The namespace constraint, processContents and the owning structure's original
        /// namespace are stored on the attribute, which is typed as TypeKind.Object with no schema
        /// type.
        /// </summary>
        private void CreateAttributeOfTypeWildcard(ICustomClient client, ICustomStructure structure,
            XmlSchemaAny anyAttribute)
        {
            RegisterFeatureUsage(structure, FeatureType.Any);

            var minOccurs = string.IsNullOrEmpty(anyAttribute.MinOccursString) ? "1" : anyAttribute.MinOccursString;
            var maxOccurs = string.IsNullOrEmpty(anyAttribute.MaxOccursString) ? "1" : anyAttribute.MaxOccursString;
            var description = GetElementDocumentation(anyAttribute);

            // We need to encode this in the name and namespace because the name has to be unique inside
            // an entity and can't be empty
            var newAttribute =
                structure.CreateStructureAttribute(
                    WildcardAnyAttributeName,
                    SOAPStructureAttributeWildcardDescriptor.Instance);

            // false is passed as nillable because xs:any has no nillable setting in XML Schema.
            newAttribute.IsMandatory = IsMandatory(minOccurs, false);
            // The displayed description is cut to 1997 characters with an ellipsis, while
            // OriginalDescription keeps the full text.
            newAttribute.Description = StringUtils.TrimWithEllipsis(description, 1997);
            SOAPStructureAttributeWildcardDescriptor.OriginalDescriptionProperty.SetValue(newAttribute, description);
            SOAPStructureAttributeWildcardDescriptor.MinOccurrenciesProperty.SetValue(newAttribute, minOccurs);
            SOAPStructureAttributeWildcardDescriptor.MaxOccurrenciesProperty.SetValue(newAttribute, maxOccurs);
            SOAPStructureAttributeWildcardDescriptor.NamespaceProperty.SetValue(newAttribute, anyAttribute.Namespace);
            SOAPStructureAttributeWildcardDescriptor.ProcessContentsProperty.SetValue(
                newAttribute,
                GetProcessContents(anyAttribute.ProcessContents));
            SOAPStructureAttributeWildcardDescriptor.WildcardTypeProperty.SetValue(
                newAttribute,
                WildcardType.Any);
            SOAPStructureAttributeWildcardDescriptor.OriginalNamespaceProperty.SetValue(
                newAttribute,
                SOAPStructureDescriptor.OriginalNamespaceProperty.GetValue(structure));

            SetAttributeType(newAttribute, null, maxOccurs, TypeKind.Object);
        }

        /// <summary>
        /// Chooses how an unset value is serialized. Nillable with minOccurs "0" gives DontSend;
        /// nillable with "1" gives SendNil. Not nillable and mandatory gives Send; not nillable and
        /// optional gives DontSend.
        /// </summary>
        internal static DefaultValueBehavior GetDefaultValueBehavior(string minOccurs,
            bool isNillable, bool IsMandatory)
        {
            if (isNillable)
            {
                // A minOccurs that does not parse counts as 1, so a nillable attribute with an
                // unreadable minOccurs gets SendNil.
                var minOccursValue = int.TryParse(minOccurs, out var parsedMinOccurs) ? parsedMinOccurs : 1;

                if (minOccursValue == 0)
                {
                    return DefaultValueBehavior.DontSend;
                }

                return DefaultValueBehavior.SendNil;
            }

            if (IsMandatory)
            {
                return DefaultValueBehavior.Send;
            }

            return DefaultValueBehavior.DontSend;
        }

        /// <summary>
        /// Fills the common metadata of an element-backed attribute. The raw minOccurs and
        /// maxOccurs strings are stored unchanged, and XmlKind defaults to element, which callers
        /// may overwrite afterwards.
        /// </summary>
        private void SetBaseAttributeProperties(
            ICustomStructureAttribute attribute,
            string minOccurs,
            string maxOccurs,
            string name,
            string description,
            bool isNillable)
        {
            SOAPStructureAttributeDescriptor.MinOccurrenciesProperty.SetValue(attribute, minOccurs);
            SOAPStructureAttributeDescriptor.MaxOccurrenciesProperty.SetValue(attribute, maxOccurs);
            // The stored original name is trimmed, so surrounding whitespace in the source name is
            // dropped.
            SOAPStructureAttributeDescriptor.OriginalNameProperty.SetValue(attribute, name.Trim());

            attribute.Description = StringUtils.TrimWithEllipsis(description, 1997);
            SOAPStructureAttributeDescriptor.OriginalDescriptionProperty.SetValue(attribute, description);

            // IsMandatory must be set before DefaultValueBehavior, because GetDefaultValueBehavior
            // reads attribute.IsMandatory.
            attribute.IsMandatory = IsMandatory(minOccurs, isNillable);
            SOAPStructureAttributeDescriptor.NillableProperty.SetValue(attribute, isNillable ? Nillable.Yes : Nillable.No);

            SOAPStructureAttributeDescriptor.XmlKindProperty.SetValue(attribute, GetKindOfXmlTagString(KindOfXmlTag.element));

            SOAPStructureAttributeDescriptor.DefaultValueBehaviorProperty.SetValue(
                attribute,
                GetDefaultValueBehavior(minOccurs, isNillable, attribute.IsMandatory));
        }

        /// <summary>
        /// Polymorphic counterpart of SetBaseAttributeProperties. It stores the name untrimmed and
        /// always sets NillableProperty to Yes, whatever isNillable says. IsMandatory and
        /// DefaultValueBehavior still follow the isNillable argument. It also records originalType
        /// and sets no XmlKind.
        /// </summary>
        private void SetPolymorphicBaseAttributeProperties(
            ICustomStructureAttribute attribute,
            string minOccurs,
            string maxOccurs,
            string name,
            string description,
            bool isNillable,
            string originalType)
        {
            SOAPStructureAttributePolymorphicDescriptor.MinOccurrenciesProperty.SetValue(attribute, minOccurs);
            SOAPStructureAttributePolymorphicDescriptor.MaxOccurrenciesProperty.SetValue(attribute, maxOccurs);
            SOAPStructureAttributePolymorphicDescriptor.OriginalNameProperty.SetValue(attribute, name);
            attribute.Description = StringUtils.TrimWithEllipsis(description, 1997);
            SOAPStructureAttributePolymorphicDescriptor.OriginalDescriptionProperty.SetValue(attribute, description);
            attribute.IsMandatory = IsMandatory(minOccurs, isNillable);
            SOAPStructureAttributePolymorphicDescriptor.NillableProperty.SetValue(attribute, Nillable.Yes);
            SOAPStructureAttributePolymorphicDescriptor.DefaultValueBehaviorProperty.SetValue(
                attribute,
                GetDefaultValueBehavior(minOccurs, isNillable, attribute.IsMandatory));
            SOAPStructureAttributePolymorphicDescriptor.OriginalTypeProperty.SetValue(attribute, originalType);
        }

        /// <summary>
        /// Records a top-level xs:attribute under its name qualified with the given target
        /// namespace. A later declaration with the same qualified name is ignored, so the first one
        /// is kept. No structure attribute is created here.
        /// </summary>
        private void CreateTopLevelAttribute(ICustomClient client, XmlSchemaAttribute attribute, string targetNamespace)
        {
            var key = new XmlQualifiedName(attribute.Name, targetNamespace);
            XmlQualifiedName type = null;

            if (!attributesDictionary.ContainsKey(key))
            {
                if (attribute.SchemaType != null)
                {
                    // For an inline simple type, InspectSimpleTypeContent supplies the type name
                    // and restriction. Any restriction is passed to
                    // TryCreateStaticEntityIfEnumeration, using the attribute's name.
                    InspectSimpleTypeContent(attribute.SchemaType, out type, out var restriction, out _);
                    if (restriction != null)
                    {
                        TryCreateStaticEntityIfEnumeration(client, attribute.Name, targetNamespace, restriction, false, KindOfXmlTag.attribute, out _);
                    }
                }
                else
                {
                    // If SchemaType is null, it has a NSPrefix
                    type = attribute.SchemaTypeName;
                }

                // TypeIsList is true only when an inline SchemaType reports DerivedBy as List;
                // with no inline type the comparison is against null and gives false. Default
                // takes DefaultValue and falls back to FixedValue, so a fixed value is recorded
                // the same way as a default.
                var attributeInfo = new AttributeInfo
                {
                    Type = type,
                    // If it has a list schema, it is a list
                    TypeIsList = attribute.SchemaType?.DerivedBy == XmlSchemaDerivationMethod.List,
                    Description = GetElementDocumentation(attribute),
                    Default = attribute.DefaultValue != null ? attribute.DefaultValue : attribute.FixedValue
                };

                attributesDictionary.Add(key, attributeInfo);
            }
        }
    }
}
