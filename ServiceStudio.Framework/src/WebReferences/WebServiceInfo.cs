/*
 * Builds, from a service description and its generated proxy class, a model of the service's SOAP
 * operations and of the XML Schema types they use. Results are exposed as an array of method infos
 * and a dictionary of type infos. The constructor does all the work: it gathers every reachable
 * schema, finds the binding named by the proxy's binding attribute, and turns each port-type
 * operation into a method with input and output members. It then registers schema types through a
 * worklist: reading element particles queues their types, and queues the members whose MaxOccurs
 * must be fixed later, and both lists are drained until they stop growing. Clashing operation,
 * member and anonymous type names are made unique with numeric suffixes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Schema;
using BridaNia.RuntimeCommon;
using BridaNia.SOAP.Introspection.CodeDom;
using BridaNia.SOAP.Introspection.WebServices;

namespace ServiceStudio.WebReferences {
    /// <summary>
    /// Instances are fully built by the constructor; afterwards only the two properties and
    /// FindWebType read the results.
    /// </summary>
    internal class WebServiceInfo {

        /// <summary>
        /// Kept in lower case because GetMembersFromType lowercases a base type's namespace before
        /// comparing, so members of base types from these two namespaces are not inherited.
        /// </summary>
        public static readonly string[] XmlBaseTypesNamespaces = {
            "http://www.w3.org/2001/xmlschema",
            "http://schemas.xmlsoap.org/soap/encoding/"
        };

        /// <summary>
        /// Empty when the binding, port type or binding attribute is not found, and in that case no
        /// types are registered either.
        /// </summary>
        readonly WebMethodInfo[] webMethodInfos;

        /// <summary>
        /// Keyed by the generated name, which for anonymous types is built from enclosing element
        /// names plus any numeric suffix, not by the schema's own name.
        /// </summary>
        readonly Dictionary<XmlQualifiedName, WebTypeInfo> webTypeInfos = new Dictionary<XmlQualifiedName, WebTypeInfo>();

        /// <summary>
        /// Keyed by type instance; it avoids rebuilding members and makes every reader of a complex
        /// type share the same member objects.
        /// </summary>
        readonly Dictionary<XmlSchemaComplexType, MemberInfo[]> typesCache = new Dictionary<XmlSchemaComplexType, MemberInfo[]>();

        /// <summary>
        /// Every schema reachable from the description's types through external references; the set
        /// also stops the recursion in CollectSchemas when references form a cycle.
        /// </summary>
        readonly HashSet<XmlSchema> schemas = new HashSet<XmlSchema>();

        /// <summary>
        /// One message collection per service description; GetMembersFromMessage searches all of
        /// them by local name.
        /// </summary>
        readonly IEnumerable<MessageCollection> messages;

        /// <summary>
        /// Worklist of top-level elements, choice alternatives and schema types; it grows while the
        /// constructor walks it, so it is walked by index.
        /// </summary>
        readonly List<XmlSchemaObject> pendingObjects = new List<XmlSchemaObject>();

        /// <summary>
        /// Member and element pairs whose element has a complex type; after the worklist is done, a
        /// member whose type wraps one repeated member takes that inner MaxOccurs.
        /// </summary>
        readonly List<Pair<MemberInfo, XmlSchemaElement>> pendingMembersToSetMaxOccurs = new List<Pair<MemberInfo, XmlSchemaElement>>();

        /// <summary>
        /// Lets AddType register each schema type instance at most once, even when it is queued
        /// several times.
        /// </summary>
        readonly HashSet<XmlSchemaType> addedTypes = new HashSet<XmlSchemaType>();

        /// <summary>
        /// Operations are paired with the proxy's web methods by position, not by name, so both
        /// must come in the same order for wrapped parameter style to be detected.
        /// </summary>
        public WebServiceInfo(CodeTypeDeclaration serviceClass, ServiceDescription serviceDescription) {
            var methods = new List<WebMethodInfo>();

            var descriptions = serviceDescription.ServiceDescriptions;
            var bindings = descriptions.SelectMany(s => s.Bindings);
            var portTypes = descriptions.SelectMany(s => s.PortTypes);
            // Materialized so the Select is not rerun each time GetMembersFromMessage walks the
            // messages.
            this.messages = descriptions.Select(s => s.Messages).ToArray();
            var types     = descriptions.SelectMany(sd => sd.Types.Schemas);
            // Must run before any member reading, since element and attribute-group lookups search
            // this.schemas.
            this.CollectSchemas(types);
            var  attributeDeclaration = serviceClass.CustomAttributes.WebServiceBindingAttribute;
            if (attributeDeclaration != null) {
                string bindingName = attributeDeclaration.GetArgumentValue("Name");
                if (bindingName != null) {
                    // Binding names are compared after XmlConvert.DecodeName, so an escaped name
                    // such as "My_x0020_Binding" matches "My Binding"; only bindings that have a
                    // SOAP binding qualify.
                    var binding = bindings.FirstOrDefault(b => XmlConvert.DecodeName(b.Name) == bindingName && b.HasSoapBinding);
                    if (binding != null) {
                        // Matched on the local name only; the binding type's namespace is not
                        // compared.
                        var portType = portTypes.FirstOrDefault(p => p.Name == binding.Type.Name);
                        if (portType != null) {
                            var operationNames = new Dictionary<string, int>();
                            var wsMethods = serviceClass.WebMethods.ToArray();
                            int currentWsMethodIndex = 0;
                            foreach (var operation in portType.Operations) {
                                string name = operation.Name.WithoutInvalidChars();
                                // An operation named like the proxy class gets the prefix "Call",
                                // so an operation "Svc" on class "Svc" becomes "CallSvc".
                                if (name == serviceClass.Name) {
                                    name = "Call" + name;
                                }
                                // A name not seen yet gives 0, so three operations "Get" become
                                // "Get", "Get1" and "Get2", while originalName stays "Get" for all
                                // three.
                                var currentOverload = operationNames.GetValueOrDefault(name);
                                operationNames[name] = currentOverload + 1;
                                var originalName = name;

                                name += currentOverload > 0 ? currentOverload.ToString() : "";
                                bool wrapped = false;
                                // The proxy method index advances for every operation even when
                                // names differ; a name mismatch, or running out of proxy methods,
                                // leaves wrapped false.
                                if (currentWsMethodIndex < wsMethods.Length) {
                                    var wsMethod = wsMethods[currentWsMethodIndex++];
                                    if (XmlConvert.DecodeName(originalName).WithoutInvalidChars() == wsMethod.Name) {
                                        if (wsMethod.ParameterStyle == ParameterStyle.Wrapped) {
                                            wrapped = true;
                                        }
                                    }
                                }

                                var inputMembers  = Enumerable.Empty<MemberInfo>();
                                var outputMembers = Enumerable.Empty<MemberInfo>();

                                // An operation without an input or output message keeps an empty
                                // member list for that side.
                                if (operation.Messages.Input != null) {
                                    inputMembers  = this.GetMembersFromMessage(operation.Messages.Input.Message, wrapped);
                                }

                                if (operation.Messages.Output != null) {
                                    outputMembers = this.GetMembersFromMessage(operation.Messages.Output.Message, wrapped);
                                }

                                // Member lists are handed over keyed by unique names, as built by
                                // ClashMemberNames.
                                methods.Add(new WebMethodInfo(name, originalName, operation.Name,
                                                              operation.Documentation,
                                                              ClashMemberNames(inputMembers), ClashMemberNames(outputMembers)));
                            }
                        }                        
                    }
                }
            }
            // Types are registered only when at least one operation was found.
            if(methods.Count > 0) {
                
                // Top-level types are registered before any queued anonymous type, so named types
                // get their names without a suffix; top-level elements are only queued here.
                foreach (var schema in this.schemas) {
                    foreach (var obj in schema.Items.OfType<XmlSchemaObject>()) {
                        var element = obj as XmlSchemaElement;

                        if (element != null) {
                            this.pendingObjects.Add(element);
                        }
                        else if (obj is XmlSchemaType) {
                            this.AddType((XmlSchemaType)obj);
                        }
                    }
                }

                // The count is re-read on every pass, so objects queued while processing earlier
                // ones are handled in the same loop.
                for (int index = 0; index < this.pendingObjects.Count; index++) {
                    object obj = this.pendingObjects[index];

                    if (obj is XmlSchemaParticle) {
                        // GetMembersFromParticle is a lazy iterator; ToArray forces it so its side
                        // effects of queuing types and MaxOccurs pairs actually happen.
                        this.GetMembersFromParticle((XmlSchemaParticle)obj).ToArray();
                    }
                    else {
                        // Anything queued that is not a particle is a schema type queued by
                        // GetMembersFromParticle.
                        this.AddType((XmlSchemaType) this.pendingObjects[index]);
                    }
                }

                // Drained from the front until empty; IsArrayType may read a type not cached yet
                // and queue further pairs, which this loop also handles.
                while (this.pendingMembersToSetMaxOccurs.Count > 0) {
                    var memberElementPair = this.pendingMembersToSetMaxOccurs.RemoveFirst();
                    MemberInfo member = memberElementPair.First;
                    XmlSchemaElement element = memberElementPair.Second;
                    if (this.IsArrayType(element)) {
                        // For an element "Names" whose type holds one element with
                        // maxOccurs="unbounded", the member for Names gets MaxOccurs "unbounded";
                        // IsArrayType has just checked that there is one member.
                        member.MaxOccurs = this.GetMembersFromType((XmlSchemaComplexType) element.ElementSchemaType).Single().MaxOccurs;
                    }
                }
            }
            this.webMethodInfos = methods.ToArray();
        }

        public WebMethodInfo[] WebMethods {
            get { return this.webMethodInfos; }
        }

        /// <summary>
        /// Returns the live dictionary, not a copy; FindWebType reads the same instance.
        /// </summary>
        public Dictionary<XmlQualifiedName, WebTypeInfo> WebTypes {
            get {
                return this.webTypeInfos;
            }
        }

        /// <summary>
        /// A named type returns its own qualified name and a one-item path. An anonymous type walks
        /// up its Parent chain and prepends each named element or complex type, so an anonymous
        /// type under element "line" inside top-level element "order" gets path [order, line] and
        /// the name "order" followed by Capitalize("line").
        /// </summary>
        XmlQualifiedName GetQualifiedName(XmlSchemaType obj, out string[] path, out string originalWSDLName) {
            if (!obj.QualifiedName.IsEmpty) {
                path             = new[] {obj.QualifiedName.Name};
                originalWSDLName = obj.QualifiedName.Name;
                return obj.QualifiedName;
            }

            List<string> list   = new List<string>();

            string qualifiedName      = string.Empty, originalName = string.Empty, ns;
            ns = string.Empty;

            XmlSchemaObject item = obj;
            do {
                var type = item as XmlSchemaComplexType;
                if (type != null)
                {
                    if (!type.Name.IsEmpty()) {

                        // The namespace comes from the innermost named item, the first one added
                        // to the list.
                        if (list.IsEmpty() && !type.QualifiedName.Namespace.IsEmpty()) {
                            ns = type.QualifiedName.Namespace;
                        }

                        string name = type.Name.WithoutInvalidChars();
                        // originalName keeps the raw schema names while qualifiedName and the path
                        // use names passed through WithoutInvalidChars.
                        originalName  =  type.Name  + JavaCapitalize(originalName);
                        list.Insert(0, name);
                        qualifiedName = name + qualifiedName.Capitalize();
                    }
                }
                else {
                    var element = item as XmlSchemaElement;
                    if (element != null && !element.Name.IsEmpty()) {
                        if (list.IsEmpty() && !element.QualifiedName.Namespace.IsEmpty()) {
                            ns = element.QualifiedName.Namespace;
                        }

                        string name         = element.Name.WithoutInvalidChars();
                        // An element whose type is an array-item wrapper still adds to the path
                        // and original name but not to qualifiedName, unless it is a top-level
                        // element.
                        if (!IsArrayItemType(element.ElementSchemaType) || item.Parent is XmlSchema) {
                            qualifiedName = name + qualifiedName.Capitalize();
                        }

                        list.Insert(0, name);
                        originalName = element.Name + JavaCapitalize(originalName);
                    }
                }

                item = item.Parent;
            } while (item != null);
            

            path             = list.ToArray();
            originalWSDLName = originalName;
            return new XmlQualifiedName(qualifiedName, ns);

        }

        /// <summary>
        /// Names longer than two characters whose second character is upper case or not a letter or
        /// digit are returned unchanged, so "URLList" and "a_b" stay as they are, while "line" and
        /// "ab" go through Capitalize.
        /// </summary>
        private static String JavaCapitalize(String originalName) {
            //If accronym, leave original name
            if (originalName.Length > 2)
            {
                if (Char.IsUpper(originalName[1]) || !Char.IsLetterOrDigit(originalName[1]))
                {
                    return originalName;
                }
            }
            return originalName.Capitalize();
        }

        void AddType(XmlSchemaType schemaType) {
            // Array-item wrapper types are not registered as types of their own.
            if (IsArrayItemType(schemaType)) {
                //If it is an array item it was already added when the array element was verified.
                return;
            }
            // HashSet.Add returns false for a type instance already seen.
            if (!this.addedTypes.Add(schemaType)) {
                return;
            }
            string[] path;
            string originalWSDLName;
            XmlQualifiedName qualifiedName = this.GetQualifiedName(schemaType, out path, out originalWSDLName);

            int uniqueNameSuffix = 0;
            XmlQualifiedName newTypeQualifiedName = qualifiedName;

            // Check the registry that contains the associations for ServiceStudio name ---> .Net name
            if (webTypeInfos.ContainsKey(qualifiedName)) {
                // A type not nested in an element keeps the first registration under its name; a
                // later one with the same qualified name is dropped.
                if (!(schemaType.Parent is XmlSchemaElement)) {
                    return;
                }
                else {
                    // A nested anonymous type gets the first free suffix, so a second "orderLine"
                    // becomes "orderLine1" and a third "orderLine2".
                    while (true) {
                        uniqueNameSuffix++;
                        newTypeQualifiedName = new XmlQualifiedName(qualifiedName.Name + uniqueNameSuffix, qualifiedName.Namespace);

                        if (!this.webTypeInfos.ContainsKey(newTypeQualifiedName)) break;
                    }
                }
            }

            // A nested anonymous type may not share a local name with any key, even in another
            // namespace; the suffix continues from the first loop, so "orderLine" already
            // registered under another namespace makes the new one "orderLine1".
            if (schemaType.Parent is XmlSchemaElement) {
                while (this.webTypeInfos.Keys.Any(key => key.Name.Equals(newTypeQualifiedName.Name))) {
                    uniqueNameSuffix++;
                    newTypeQualifiedName = new XmlQualifiedName(qualifiedName.Name + uniqueNameSuffix, qualifiedName.Namespace);
                }
            }

            qualifiedName = newTypeQualifiedName;
            Dictionary<string, MemberInfo> members;
            // Simple types are registered with an empty member dictionary.
            var cType = schemaType as XmlSchemaComplexType;
            if (cType != null)
            {
                members = ClashMemberNames(GetMembersFromType(cType));
            }
            else
            {
                members = new Dictionary<string, MemberInfo>();
            }
            // The original WSDL name is placed in the same namespace as the generated name.
            this.webTypeInfos.Add(qualifiedName, new WebTypeInfo(qualifiedName.Name,
                                                                 new XmlQualifiedName(originalWSDLName, qualifiedName.Namespace),
                                                                 path, GetDescription(schemaType),
                                                                 members,
                                                                 schemaType));
        }


        /// <summary>
        /// Each schema contributes itself and the schemas of its external references; references
        /// whose Schema is null are skipped, and recursion happens only for newly added schemas, so
        /// cycles end.
        /// </summary>
        void CollectSchemas(IEnumerable<XmlSchema> baseSchemas) {

            var children = baseSchemas.SelectMany(
                s => s.ToEnumerable().Concat(
                    s.Includes.Cast<XmlSchemaExternal>().Select(es => es.Schema).Where(es => es != null)
                )
            );

            foreach (var schema in children) {
                if (this.schemas.Add(schema)) {
                    this.CollectSchemas(schema.ToEnumerable());
                }
            }

        }

        /// <summary>
        /// Only the dictionary keys are made unique; the member's own Name is not changed. Three
        /// members "Id" get the keys "Id", "Id1" and "Id2".
        /// </summary>
        static Dictionary<string, MemberInfo> ClashMemberNames(IEnumerable<MemberInfo> members) {
            var dict = new Dictionary<string, MemberInfo>();

            foreach (var member in members) {
                int currItem = 0;
                string initialName = member.Name;
                while(dict.ContainsKey(initialName)) {
                    currItem++;
                    initialName = member.Name + currItem;
                }
                dict.Add(initialName, member);
            }
            return dict;
        }

        /// <summary>
        /// Lazy iterator. The message is looked up by local name in every description, so a name
        /// found in several descriptions contributes parts from each.
        /// </summary>
        IEnumerable<MemberInfo> GetMembersFromMessage(XmlQualifiedName messageName, bool wrapped) {
            foreach (var messageCollection in this.messages){
                var message = messageCollection[messageName.Name];
                if (message != null){
                    foreach (var part in message.Parts){
                        // A part given by type yields a plain member with the part name, occurs
                        // "1" and no namespace; a part with neither element nor type yields
                        // nothing.
                        if (part.Element.IsEmpty) {
                            if (!part.Type.IsEmpty) {
                                yield return new MemberInfo(part.Name, part.Name, part.Documentation, null, false, "1", "1", null, string.Empty);
                            }
                        }
                        else {
                            // The first schema that declares the element wins.
                            foreach (var schema in this.schemas){
                                if (schema.Elements.Contains(part.Element)){
                                    var element = (XmlSchemaElement)schema.Elements[part.Element];
                                    
                                    // Wrapped style flattens the element's type into its members;
                                    // unwrapped style, or an element without a type, yields the
                                    // element as one member.
                                    if (wrapped && element.ElementSchemaType != null) {
                                        foreach (var member in this.GetMembersFromType(element.ElementSchemaType)){
                                            yield return member;
                                        }
                                    } else {
                                        yield return new MemberInfo(element.Name, element.Name, GetDescription(element), null, element.IsNillable, element.MinOccursString, element.MaxOccursString, element.DefaultValue, element.QualifiedName.Namespace);
                                    }
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Any type that is not complex is cast to a simple type.
        /// </summary>
        IEnumerable<MemberInfo> GetMembersFromType(XmlSchemaType type) {
            var complex = type as XmlSchemaComplexType;
            if (complex != null){
                foreach (var member in this.GetMembersFromType(complex)){
                    yield return member;
                }
            }
            else {
                foreach (var member in this.GetMembersFromType((XmlSchemaSimpleType)type)){
                    yield return member;
                }
            }
        }

        /// <summary>
        /// A simple type yields a single member with an empty name and occurs "1".
        /// </summary>
        IEnumerable<MemberInfo> GetMembersFromType(XmlSchemaSimpleType simpleType) {
            yield return new MemberInfo("", "", GetDescription(simpleType), null, false, "1", "1", null, simpleType.QualifiedName.Namespace);
        }

        /// <summary>
        /// Members come in this order: base type members, a text member, particle members,
        /// attributes, then the any-attribute; the result is cached per type instance.
        /// </summary>
        MemberInfo[] GetMembersFromType(XmlSchemaComplexType complexType) {

            var members = typesCache.GetValueOrDefault(complexType);
            if(members != null) {
                // it is cached, return it.
                return members;
            }


            var memberList = new List<MemberInfo>();

            var complexBaseType = complexType.BaseXmlSchemaType as XmlSchemaComplexType;
            // Inherited members come first, except from base types in the two namespaces of
            // XmlBaseTypesNamespaces.
            if (complexBaseType != null && !complexBaseType.QualifiedName.Namespace.ToLower().IsOneOf(XmlBaseTypesNamespaces)) {
                memberList.AddRange(this.GetMembersFromType(complexBaseType));
            }

            if (complexType.ContentType.IsOneOf(XmlSchemaContentType.TextOnly, XmlSchemaContentType.Mixed)) {
                // TextOnly content yields a member "Value", Mixed content a member "Text".
                string name  = complexType.ContentType == XmlSchemaContentType.TextOnly ? "Value" : "Text";
                memberList.Add(new MemberInfo(name, name, string.Empty, null, false, "1", "1", null, complexType.QualifiedName.Namespace));
            }

            if (complexType.ContentModel != null) {
                XmlSchemaContent content = complexType.ContentModel.Content;

                if (content is XmlSchemaComplexContentExtension) {
                    var complexExtension = (XmlSchemaComplexContentExtension) content;
                    if (complexExtension.Particle != null) {
                        memberList.AddRange(this.GetMembersFromParticle(complexExtension.Particle));
                    }
                    memberList.AddRange(this.GetMemberFromAttributes(complexExtension.Attributes));

                    if (complexExtension.AnyAttribute != null) {
                        memberList.Add(GetMemberFromAnyAttribute(complexExtension.AnyAttribute));
                    }
                }
                else if (content is XmlSchemaComplexContentRestriction) {
                    var restriction = content as XmlSchemaComplexContentRestriction;
                    if (restriction != null) {
                        memberList.AddRange(this.GetMemberFromAttributes(restriction.Attributes));

                        if (restriction.AnyAttribute != null) {
                            memberList.Add(GetMemberFromAnyAttribute(restriction.AnyAttribute));
                        }
                    }
                }
                else if (content is XmlSchemaSimpleContentExtension) {
                    var simpleExtension = content as XmlSchemaSimpleContentExtension;
                    if (simpleExtension != null) {
                        memberList.AddRange(this.GetMemberFromAttributes(simpleExtension.Attributes));

                        if (simpleExtension.AnyAttribute != null) {
                            memberList.Add(GetMemberFromAnyAttribute(simpleExtension.AnyAttribute));
                        }
                    }
                }
                else if (content is XmlSchemaSimpleContentRestriction) {
                    var simpleRestriction = content as XmlSchemaSimpleContentRestriction;
                    if (simpleRestriction != null) {
                        memberList.AddRange(this.GetMemberFromAttributes(simpleRestriction.Attributes));

                        if (simpleRestriction.AnyAttribute != null) {
                            memberList.Add(GetMemberFromAnyAttribute(simpleRestriction.AnyAttribute));
                        }
                    }
                }
            }
            else if (complexType.Particle != null) {
                memberList.AddRange(this.GetMembersFromParticle(complexType.Particle));
            }

            // The type's own attributes are read in both cases, after the content model's members.
            memberList.AddRange(this.GetMemberFromAttributes(complexType.Attributes));

            if (complexType.AnyAttribute != null) {
                memberList.Add(GetMemberFromAnyAttribute(complexType.AnyAttribute));
            }

            members = memberList.ToArray();
            typesCache.Add(complexType, members);
            return members;
        }

        /// <summary>
        /// Lazy iterator over attribute declarations and attribute group references.
        /// </summary>
        IEnumerable<MemberInfo> GetMemberFromAttributes(XmlSchemaObjectCollection attributes) {

            foreach (XmlSchemaObject attribute in attributes){

                var attrGroupRef = attribute as XmlSchemaAttributeGroupRef;
                // A group reference is expanded from the first schema that declares the group,
                // including its any-attribute; a group found in no schema yields nothing.
                if (attrGroupRef != null) {
                    foreach (XmlSchema schema in this.schemas) {
                        if (schema.AttributeGroups.Contains(attrGroupRef.RefName)) {
                            var attrGroup = (XmlSchemaAttributeGroup) schema.AttributeGroups[attrGroupRef.RefName];
                            foreach (var member in this.GetMemberFromAttributes(attrGroup.Attributes)) {
                                yield return member;
                            }
                            if (attrGroup.AnyAttribute != null) {
                                yield return GetMemberFromAnyAttribute(attrGroup.AnyAttribute);
                            }
                            break;
                        }
                    }
                    continue;
                }

                // Anything that is not a group reference is taken to be an attribute declaration.
                var xmlAttribute = (XmlSchemaAttribute) attribute;
                // A referenced attribute has a null Name, so the local part of RefName is used
                // instead.
                var name = (xmlAttribute.Name ?? xmlAttribute.RefName.Name).AndCheckNotEmpty();
                // Any use other than Optional or None gives MinOccurs "1"; an optional attribute,
                // or one with no use given, gives "0". MaxOccurs is always "1".
                yield return new MemberInfo(name, name, GetDescription(xmlAttribute), null, false, xmlAttribute.Use != XmlSchemaUse.Optional && xmlAttribute.Use != XmlSchemaUse.None ? "1" : "0", "1", null, xmlAttribute.QualifiedName.Namespace);
            }
        }

        /// <summary>
        /// The fixed name "AnyAttr" is used, with occurs "1" and the wildcard's namespace
        /// constraint as namespace.
        /// </summary>
        static MemberInfo GetMemberFromAnyAttribute(XmlSchemaAnyAttribute attribute) {
            return new MemberInfo("AnyAttr", "AnyAttr", GetDescription(attribute), null, false, "1", "1", null, attribute.Namespace);
        }

        /// <summary>
        /// Lazy iterator with side effects: enumerating it both yields members and queues types and
        /// MaxOccurs pairs, and enumerating it again queues them again, which addedTypes absorbs.
        /// </summary>
        IEnumerable<MemberInfo> GetMembersFromParticle(XmlSchemaParticle particle) {

            if (particle is XmlSchemaElement) {

                var element = (XmlSchemaElement)particle;

                var type = element.ElementSchemaType as XmlSchemaComplexType;

                string name = element.Name;
                // A referenced element has no Name; an abstract complex type then gives "Item", or
                // "Items" when MaxOccurs is above 1, and otherwise the local name of RefName is
                // used.
                if (name == null){
                    if (type != null && type.IsAbstract){
                        name = "Item" + (element.MaxOccurs > 1 ? "s" : "");
                    }
                    else {
                        name = element.RefName.Name;
                    }
                }
                name.MustNotBeEmpty("name is empty");

                var memberInfo = new MemberInfo(name, name, GetDescription(element), null, element.IsNillable, particle.MinOccursString, particle.MaxOccursString, null, element.QualifiedName.Namespace);

                // Complex types are queued for registration along with the MaxOccurs pair; simple
                // types are queued only when they are enumerations.
                if (type != null){
                    this.pendingObjects.Add(type);
                    this.pendingMembersToSetMaxOccurs.Add(Pair.Create(memberInfo, element));
                }else if (element.ElementSchemaType.IsEnumerateType()){
                    this.pendingObjects.Add(element.ElementSchemaType);
                }

               yield return memberInfo;
            }
            else if (particle is XmlSchemaAny){
                var any = particle as XmlSchemaAny;
                string name = "Any";
                var member = new MemberInfo(name, name, GetDescription(any), null, false, particle.MinOccursString, particle.MaxOccursString, null, any.Namespace);
                member.IsAny = true;
                yield return member;
            }
            else{

                var group = particle as XmlSchemaGroupRef;
                if (group != null){
                    // A group reference is replaced by the referenced group's particle, so occurs
                    // used below come from that particle.
                    particle = group.Particle;
                }

                var groupBase = particle as XmlSchemaGroupBase;
                if (groupBase != null){

                    var choice = groupBase as XmlSchemaChoice;
                    if (choice != null) {
                        // A choice with one alternative is treated as that alternative alone.
                        if (choice.Items.Count == 1) {
                            foreach (var alternativeMember in this.GetMembersFromParticle((XmlSchemaParticle)choice.Items[0])) {
                                yield return alternativeMember;
                            }
                        }
                        else {
                            // Every alternative is queued so the constructor reads it again and
                            // registers the types it uses.
                            this.pendingObjects.AddRange(choice.Items.Cast<XmlSchemaObject>());

                            var childMembers = choice.Items.Cast<XmlSchemaParticle>();

                            string name = "Item";
                            // The choice member is named "Items" when the choice repeats or any
                            // alternative repeats, for example an alternative with maxOccurs="5".
                            if (groupBase.MaxOccurs > 1 || childMembers.Any(this.IsArray)) {
                                name += "s";
                            }

                            // ChoiceFields gets the alternatives flattened by GetChoiceChildren.
                            var members = this.GetChoiceChildren(choice);
                            var member = new MemberInfo(name, name, GetDescription(groupBase), null, false, particle.MinOccursString, particle.MaxOccursString, null, string.Empty);
                            { member.IsChoice = true; member.ChoiceFields = members; }
                            yield return member;
                        }
                    }
                    else{

                        // Sequence and all groups yield their children's members in order.
                        var cItems = groupBase.Items.OfType<XmlSchemaParticle>();
                        foreach (var childParticle in cItems){
                            foreach (var currMember in this.GetMembersFromParticle(childParticle)){
                                yield return currMember;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Collects element members from nested groups at any depth inside a choice. Wildcards
        /// yield their own member, group references are expanded, and other particles are groups.
        /// </summary>
        IEnumerable<MemberInfo> GetChoiceChildren(XmlSchemaParticle particle) {
            // A choice of A and a sequence of B and C gives the members A, B and C; a nested
            // choice is flattened the same way instead of becoming one choice member.
            if (particle is XmlSchemaElement || particle is XmlSchemaAny) {
                foreach (var member in this.GetMembersFromParticle(particle)){
                    yield return member;
                }
            }
            else{
                var groupRef = particle as XmlSchemaGroupRef;
                // Any particle that is not an element, wildcard or group reference is cast to a
                // group.
                var groupBase = groupRef != null ? groupRef.Particle : (XmlSchemaGroupBase) particle;
                foreach (var childParticle in groupBase.Items.OfType<XmlSchemaParticle>()){
                    foreach (var member in this.GetChoiceChildren(childParticle)){
                        yield return member;
                    }
                }
            }
        }

        /// <summary>
        /// The Value of each markup node in every documentation item is joined with new lines; a
        /// node without annotation gives an empty string.
        /// </summary>
        static String GetDescription(XmlSchemaAnnotated annotatedNode) {
            if (annotatedNode.Annotation != null) {

                return annotatedNode.Annotation.Items
                                    .OfType<XmlSchemaDocumentation>()
                                    .Where(doc => doc.Markup != null)
                                    .SelectMany(doc => doc.Markup.Select(node => node.Value))
                                    .StrCat(Environment.NewLine);
            }
            else {
                return string.Empty;
            }
        }

        /// <summary>
        /// Compared without regard to case, so "Unbounded" also counts.
        /// </summary>
        static bool IsUnbounded(string maxOccursString) {
            return maxOccursString.EqualsIgnoreCase("unbounded");
        }

        /// <summary>
        /// True only for the anonymous type of an element that has one member with MaxOccurs
        /// neither empty nor "1" and that is not a wildcard or choice, such as a type wrapping a
        /// single element with maxOccurs="unbounded".
        /// </summary>
        bool IsArrayItemType(XmlSchemaType schemaType) {
            if (schemaType.Parent is XmlSchemaElement) {
                var complexType = schemaType as XmlSchemaComplexType;
                if (complexType != null) {
                    var member = this.GetMembersFromType(complexType).FirstIfSingleOrDefault();
                    if (member != null && !member.MaxOccurs.IsEmpty() && member.MaxOccurs != "1" && !member.IsAny && !member.IsChoice) {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Same test as IsArrayItemType, but on an element's type whether named or anonymous.
        /// </summary>
        bool IsArrayType(XmlSchemaElement schemaElement) {
            var complexType = schemaElement.ElementSchemaType as XmlSchemaComplexType;
            if (complexType != null) {
                var member = this.GetMembersFromType(complexType).FirstIfSingleOrDefault();
                if (member != null && !member.MaxOccurs.IsEmpty() && member.MaxOccurs != "1" && !member.IsAny && !member.IsChoice) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True when any member read from the particle has MaxOccurs neither empty nor "1"; reading
        /// the particle also queues types as GetMembersFromParticle does.
        /// </summary>
        bool IsArray(XmlSchemaParticle particle) {
            return this.GetMembersFromParticle(particle).Any(m => !m.MaxOccurs.IsEmpty() && m.MaxOccurs != "1");
        }

        #region Public Methods

        /// <summary>
        /// Overload that discards the structure name.
        /// </summary>
        public WebTypeInfo FindWebType(string originalName, string originalNamespace, CodeTypeDeclaration typeDeclaration) {
            XmlQualifiedName structureName;
            return this.FindWebType(originalName, originalNamespace, typeDeclaration, out structureName);
        }

        public WebTypeInfo FindWebType(string originalName, string originalNamespace, CodeTypeDeclaration typeDeclaration, out XmlQualifiedName structureName) {
            // The name is escaped with XmlConvert.EncodeName, so "My Type" is looked up as
            // "My_x0020_Type".
            structureName = new XmlQualifiedName(XmlConvert.EncodeName(originalName), originalNamespace);

            WebTypeInfo typeInfo = this.WebTypes.GetValueOrDefault(structureName);

            // For an anonymous type the lookup is retried with an empty namespace.
            if (typeInfo == null && typeDeclaration.IsAnonymousType) {
                structureName = new XmlQualifiedName(structureName.Name);
                typeInfo      = this.WebTypes.GetValueOrDefault(structureName);
            }

            return typeInfo;
        }
        #endregion
    }
}
