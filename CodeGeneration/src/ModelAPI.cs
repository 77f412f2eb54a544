/*
 * Builds a generated C# API layer over a loaded model definition. It reads an XML tree of
 * namespaces, interfaces and enumerations, links each interface to the model object definitions
 * that implement it, and emits interface declarations, partial-class implementations, enum
 * declarations, extension methods and an XML coverage report. ModelAPI's constructor runs the
 * setup in a fixed order: description indexes, an interface-creation pass, well-known lookups, an
 * inheritance pass, upward propagation of implementations, an overrides pass, the
 * object-to-interface map, then member synthesis and de-duplication. Interface holds the base/sub
 * graph and a lazily created signature twin, and derives Property, RuntimeProperty, Child and
 * create-method members through handler classes. The Type hierarchy turns members into getter and
 * setter expressions, and several caches are shared state later calls rely on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text.RegularExpressions;
using BridaNia.RuntimeCommon;
using System.CodeDom.Compiler;
using System.Reflection;
using System.Xml.Linq;
using System.Xml;
using System.Diagnostics.CodeAnalysis;

namespace CodeGeneration
{
    public class ModelAPI
    {
        /// <summary>
        /// Short names of interfaces the generator treats specially; the constructor resolves each
        /// through Lookup relative to BaseNamespace once every interface exists, so a missing one
        /// throws there while BreakOnFailedLookup is true.
        /// </summary>
        private const string RootInterfaceName = "IObject";
        private const string ExpressionInterfaceName = "IExpression";
        private const string FlowInterfaceName = "IFlow";
        private const string FlowNodeInterfaceName = "IFlowNode";
        private const string RoleSignatureInterfaceName = "Logic.IRoleSignature";
        private const string ActionSignatureInterfaceName = "Logic.IActionSignature";
        private const string MetadataInterfaceName = "IMetadata";
        /// <summary>
        /// Signature interfaces are named by appending 'Signature', so IAction gets
        /// IActionSignature; GetOrCreateSignatureInterface formats names with this.
        /// </summary>
        private const string SignatureInterfaceNameFormat = "{0}Signature";
        private const string TextResourceInterfaceName = "ITextResource";
        private const string ConnectorInterfaceName = "IConnector";

        /// <summary>
        /// XML element names that Load dispatches on; any other element name at these levels is
        /// skipped without error.
        /// </summary>
        private const string EnumerationElementName = "Enumeration";
        private const string InterfaceElementName = "Interface";
        private const string NamespaceElementName = "Namespace";

        /// <summary>
        /// Attribute names read from Interface, Property and Child elements of the definition XML,
        /// by the constructor passes and by the customization classes.
        /// </summary>
        private const string InheritsAttrName = "inherits";
        private const string ImplementedByAttrName = "implementedBy";
        private const string SigImplementedByAttrName = "sigImplementedBy";
        private const string NodeTypeAttrName = "nodeType";
        private const string PropertyElementName = "Property";
        private const string ChildElementName = "Child";
        private const string NameAttrName = "name";
        private const string RenameToAttrName = "renameTo";
        private const string IgnoreAttrName = "ignore";
        private const string IsReadOnlyAttrName = "isReadOnly";
        private const string IsSequenceAttrName = "isSequence";
        private const string UseGenericCreateMethodAttrName = "useGenericCreateMethod";
        private const string ImplementedManuallyAttrName = "implementedManually";
        private const string DeclaredManuallyAttrName = "declaredManually";
        private const string CreateMethodNameAttrName = "createMethodName";
        private const string ExposeIndividualElementsAttrName = "exposeIndividualElements";
        private const string CreateMethodsAreDeclaredManuallyAttrName = "createMethodsAreDeclaredManually";
        private const string TypeAttrName = "type";
        private const string MustBeLocalObjectAttrName = "mustBeLocalObject";
        private const string AddAttrName = "add";

        /// <summary>
        /// Names used in the description XML: a description may be an attribute or a child element,
        /// and observations are a further child element appended to property summaries.
        /// </summary>
        private const string DescriptionAttr = "description";
        private const string DescriptionTag = "Description";
        private const string Observations = "Observations";

        /// <summary>
        /// Every Interface, concrete or signature, keyed by namespace plus name; signature
        /// interfaces register themselves here when created, so a duplicate full name throws on
        /// Add.
        /// </summary>
        private readonly Dictionary<string, Interface> interfacesByFullName = new Dictionary<string, Interface>();
        /// <summary>
        /// Maps each model object definition to the single API interface its generated class
        /// represents; filled in the constructor and may hold null for objects with no mapped
        /// interface anywhere on their base chain.
        /// </summary>
        private readonly Dictionary<ObjectDefinition, Interface> modelClassToAPI = new Dictionary<ObjectDefinition, Interface>();
        /// <summary>
        /// Maps implementedBy names that are not model objects, treated as model interface names,
        /// to an API interface; GetInterfaceFor(string) also caches computed common bases here,
        /// null results included.
        /// </summary>
        private readonly Dictionary<string, Interface> modelInterfaceToAPI = new Dictionary<string, Interface>();
        /// <summary>
        /// Memo of IsBaseTypeOf results keyed by (base, candidate); AddBaseInterface clears it
        /// because every new edge can change earlier answers.
        /// </summary>
        private Dictionary<Pair<Interface, Interface>, bool> isBaseTypeOfRelation = new Dictionary<Pair<Interface, Interface>, bool>();
        /// <summary>
        /// Property description elements keyed either by bare property name or by 'ownerName.name'
        /// when the element carries an ownerName attribute.
        /// </summary>
        private Dictionary<string, XElement> descriptionsByPropNameOrFullName = new Dictionary<string, XElement>();
        /// <summary>
        /// Kind description elements keyed by kind name, read when writing interface summaries.
        /// </summary>
        private Dictionary<string, XElement> descriptionsByKindName = new Dictionary<string, XElement>();
        /// <summary>
        /// Enumerations actually referenced by some property, each wrapped once; the Enumerations
        /// property exposes only these.
        /// </summary>
        private Dictionary<Enumeration, EnumType> requiredEnumerations = new Dictionary<Enumeration, EnumType>();

        /// <summary>
        /// Cache for GetImplementedInterfaces, so each object's interface set is computed once.
        /// </summary>
        private readonly Dictionary<ObjectDefinition, Interface[]> interfacesByModelObject = new Dictionary<ObjectDefinition, Interface[]>();

        private readonly InterfaceDefinition inputParameterInterface;
        /// <summary>
        /// Either empty or the alias plus a trailing dot, so it can be prefixed directly to full
        /// names in generated code.
        /// </summary>
        private readonly string dllAlias;

        /// <summary>
        /// Callbacks Load invokes per Interface element, with its enclosing namespace, and per
        /// Enumeration element.
        /// </summary>
        private delegate void HandleInterface(XElement element, string currentNamespace);
        private delegate void HandleEnumeration(XElement element);

        /// <summary>
        /// Well-known interfaces resolved after the first pass. Several of them are read with ?.
        /// further down, so a null result from Lookup is tolerated at those points.
        /// </summary>
        private Interface rootInterface;
        private Interface expressionInterface;
        private Interface flowInterface;
        private Interface flowNodeInterface;
        private Interface roleSignatureInterface;
        private Interface actionSignatureInterface;
        private Interface metadataInterface;
        private Interface textResourceInterface;
        private Interface connectorInterface;

        /// <summary>
        /// Namespace for top-level interfaces and the starting point of relative lookups;
        /// overridable together with BreakOnFailedLookup.
        /// </summary>
        protected virtual string BaseNamespace { get { return "BridaNia.Model"; } }
        /// <summary>
        /// When true, Lookup throws KeyNotFoundException instead of returning null.
        /// </summary>
        protected virtual bool BreakOnFailedLookup { get { return true; } }

        public IEnumerable<EnumType> Enumerations { get { return requiredEnumerations.Values; } }

        public IEnumerable<Interface> Interfaces { get { return interfacesByFullName.Values; } }

        /// <summary>
        /// Joins with a dot; e.g. ("A.B", "IX") gives "A.B.IX".
        /// </summary>
        private static string GetFullName(string @namespace, string name)
        { return @namespace + "." + name; }

        /// <summary>
        /// Entry point; the description elements and the alias are optional, and the whole API
        /// model is built eagerly in the constructor.
        /// </summary>
        public static ModelAPI Load(XElement rootElement, XElement propertyDescriptions = null, XElement kindsDescriptions = null, string dllAlias = null)
        { return new ModelAPI(rootElement, propertyDescriptions, kindsDescriptions, dllAlias); }

        /// <summary>
        /// Requires ModelDefinition to be loaded, because every later step reads its objects,
        /// interfaces and enumerations; otherwise it throws InvalidOperationException before
        /// touching any state.
        /// </summary>
        protected ModelAPI(XElement rootElement, XElement propertyDescriptions, XElement kindsDescriptions, string dllAlias)
        {
            if (!ModelDefinition.IsLoaded) throw new InvalidOperationException("ModelDefinition must be loaded");

            ModelDefinition.InitDerivedObjects();
            inputParameterInterface = ModelDefinition.Interfaces["IInputParameter"];

            // Normalises the alias: null gives an empty prefix, "X" gives "X.".
            this.dllAlias = dllAlias == null ? "" : dllAlias + ".";

            if (propertyDescriptions != null)
            {
                // Only entries with a description attribute or Description element are indexed; an
                // entry with ownerName is keyed as 'ownerName.name', otherwise by name alone, and
                // a repeated key throws from Dictionary.Add.
                foreach (var property in propertyDescriptions.Elements())
                {
                    var description = property.Attribute(DescriptionAttr);
                    var tagDescription = property.Element(XName.Get(DescriptionTag));
                    if (description != null || tagDescription != null)
                    {
                        var ownerName = property.Attribute("ownerName")?.Value;
                        var name = property.Attribute(NameAttrName).Value;
                        if (ownerName != null)
                            descriptionsByPropNameOrFullName.Add(ownerName + "." + name, property);
                        else
                            descriptionsByPropNameOrFullName.Add(name, property);
                    }
                }
            }

            if (kindsDescriptions != null)
            {
                // Kind descriptions sit one level deeper, as grandchildren of the root; entries
                // without a name are skipped and a repeated name throws from Dictionary.Add.
                foreach (var kind in kindsDescriptions.Elements().SelectMany(e => e.Elements()))
                {
                    var description = kind.Attribute(DescriptionAttr);
                    var tagDescription = kind.Element(XName.Get(DescriptionTag));
                    if (description != null || tagDescription != null)
                    {
                        var name = kind.Attribute(NameAttrName)?.Value;
                        if (name != null)
                            descriptionsByKindName.Add(name, kind);
                    }
                }
            }

            // First pass: create every Interface, plus signature interfaces requested through
            // sigImplementedBy, and record implementations, so later passes can resolve any name
            // regardless of declaration order.
            rootElement.Elements().Apply(e => Load(e, CreateInterface));

            // The well-known interfaces can only be looked up now that the first pass has
            // registered every name.
            this.rootInterface = Lookup(RootInterfaceName, this.BaseNamespace);
            this.expressionInterface = Lookup(ExpressionInterfaceName, this.BaseNamespace);
            this.flowInterface = Lookup(FlowInterfaceName, this.BaseNamespace);
            this.flowNodeInterface = Lookup(FlowNodeInterfaceName, this.BaseNamespace);
            this.roleSignatureInterface = Lookup(RoleSignatureInterfaceName, this.BaseNamespace);
            this.actionSignatureInterface = Lookup(ActionSignatureInterfaceName, this.BaseNamespace);
            this.metadataInterface = Lookup(MetadataInterfaceName, this.BaseNamespace);
            this.textResourceInterface = Lookup(TextResourceInterfaceName, this.BaseNamespace);
            this.connectorInterface = Lookup(ConnectorInterfaceName, this.BaseNamespace);

            // Second pass: link base interfaces and node types; it needs all interfaces to exist,
            // and every new edge clears the base-type cache.
            rootElement.Elements().Apply(e => Load(e, SetupInheritance));
            // Pushes each interface's implementing objects up to its ancestors until a full round
            // adds nothing.
            PropagateImplementedBy();

            // A leaf interface that has a base but no implementation after propagation is rejected
            // with the list of offenders; leaves without any base are allowed.
            var badInterfaces = interfacesByFullName.Values.Where(i => i.IsLeaf && !i.implementedBy.Any() && i.baseInterfaces.Any());
            if (badInterfaces.Any())
                throw new InvalidOperationException("There are leaf interfaces without any implementations: " + badInterfaces.StrCat(", "));

            // Third pass: read Property and Child customizations and enumeration renames; the
            // enumeration callback gets no namespace because EnumType.ProcessOverrides does not
            // use one. Load hands this callback only to top-level elements, so Enumeration
            // elements nested in a Namespace are not processed.
            rootElement.Elements().Apply(e => Load(e, ProcessOverrides, el => ProcessOverrides(el, null)));

            // Inverts implementedBy into object to all interfaces listing it, then keeps the most
            // specific interface per object.
            var modelClassToAPIInterfaces = new Dictionary<ObjectDefinition, List<Interface>>();

            interfacesByFullName.Values.Apply(i => i.SetSupportedTypes(modelClassToAPIInterfaces));
            modelClassToAPIInterfaces.Apply(kvp => modelClassToAPI[kvp.Key] = GetMostSpecificInterface(kvp.Value));

            // Objects no interface lists take the interface of their nearest mapped ancestor, or
            // null when none exists; ToArray materialises the set first because the loop adds to
            // modelClassToAPI.
            foreach (var m in ModelDefinition.Objects.Values.Except(modelClassToAPI.Keys).ToArray())
            {
                Interface iface = null;
                for (var p = m.GetBaseTypeObject(); p != null; p = p.GetBaseTypeObject())
                    if (modelClassToAPI.TryGetValue(p, out iface))
                        break;

                modelClassToAPI.Add(m, iface);
            }

            // Members are built for every interface before any de-duplication, since
            // RemoveDuplicateStuff compares against the members of base interfaces.
            interfacesByFullName.Values.Apply(i => i.SetupPropertiesAndChildren());
            interfacesByFullName.Values.Apply(i => i.RemoveDuplicateStuff());
        }

        private static bool ShouldIgnore(ObjectDefinition obj)
        { return obj.ExcludeFromModelAPI; }

        private static IEnumerable<ObjectDefinition> GetRelevantDirectDescendants(ObjectDefinition obj)
        { return obj.DirectDescendants.Where(o => !ShouldIgnore(o)); }

        /// <summary>
        /// Fixed-point loop: each round sums how many objects were newly added across all
        /// interfaces and stops at zero. The iteration order of interfaces changes only how many
        /// rounds are needed, because the result is the union of all subinterface implementations.
        /// </summary>
        private void PropagateImplementedBy()
        {
            var iterationCount = 0;
            while (true)
            {
                iterationCount++;
                var totalNewImplementations = interfacesByFullName.Values
                    .Sum(i => i.CollectSubInterfaceImplementations());
                if (totalNewImplementations == 0)
                    break;
            }
        }

        /// <summary>
        /// Recursive walk of the definition XML: Namespace elements extend the namespace by their
        /// name and recurse, Interface elements go to handleInterface, Enumeration elements to
        /// handleEnumeration when one is given; the recursion itself always passes a null
        /// enumeration handler.
        /// </summary>
        private void Load(XElement element, HandleInterface handleInterface, HandleEnumeration handleEnumeration = null, string currentNamespace = null)
        {
            if (currentNamespace == null)
                currentNamespace = this.BaseNamespace;

            switch (element.Name.LocalName)
            {
                case NamespaceElementName:
                    var namespaceName = element.GetAttribute(NameAttrName);
                    element.Elements().Apply(e => Load(e, handleInterface, null, GetFullName(currentNamespace, namespaceName)));
                    break;

                case InterfaceElementName:
                    handleInterface(element, currentNamespace);
                    break;

                case EnumerationElementName:
                    if (handleEnumeration != null)
                        handleEnumeration(element);
                    break;
            }
        }

        /// <summary>
        /// Exact full-name lookup that throws KeyNotFoundException when absent; used where the name
        /// was built from the same XML that created the interface.
        /// </summary>
        private Interface Get(string fullName)
        {
            var result = TryGet(fullName);
            if (result == null)
                throw new KeyNotFoundException("Couldn't find interface " + fullName);

            return result;
        }

        private Interface TryGet(string fullName)
        {
            Interface result;
            this.interfacesByFullName.TryGetValue(fullName, out result);
            return result;
        }

        /// <summary>
        /// Resolves a possibly partial name: first as a full name, then prefixed by each leading
        /// part of currentNamespace, shortest first. For name "IX" in namespace "A.B" it tries
        /// "IX", "A.IX" and "A.B.IX", so an outer match wins over an inner one.
        /// </summary>
        private Interface Lookup(string name, string currentNamespace)
        {
            var exactMatch = TryGet(name);
            if (exactMatch != null)
                return exactMatch;

            var namespaceComponents = currentNamespace.Split('.');
            for (var i = 1; i <= namespaceComponents.Length; ++i)
            {
                var fullName = namespaceComponents.Take(i).StrCat(".") + "." + name;
                var match = TryGet(fullName);
                if (match != null)
                    return match;
            }

            if (BreakOnFailedLookup)
                throw new KeyNotFoundException("Couldn't find interface " + name + " at namespace " + currentNamespace);

            return null;
        }

        /// <summary>
        /// Turns the throwing lookup into a null result; used when a customization type may be a
        /// plain C# type rather than an interface name.
        /// </summary>
        private Interface LookupOrNull(string name, string currentNamespace)
        {
            try { return Lookup(name, currentNamespace); }
            catch (KeyNotFoundException) { return null; }
        }

        /// <summary>
        /// Registers the interface under its full name, where a duplicate throws, and processes
        /// both implementedBy lists; the signature interface is created here only when
        /// sigImplementedBy is present.
        /// </summary>
        private void CreateInterface(XElement element, string currentNamespace)
        {
            var name = element.Attribute(NameAttrName).Value;
            var iface = new Interface(this, currentNamespace, name, false);
            interfacesByFullName.Add(iface.FullName, iface);

            ProcessImplementedBy(element, ImplementedByAttrName, () => iface);
            ProcessImplementedBy(element, SigImplementedByAttrName, () => iface.GetOrCreateSignatureInterface());
        }

        /// <summary>
        /// getInterface is a delegate so the signature interface is only created when the attribute
        /// actually exists.
        /// </summary>
        private void ProcessImplementedBy(XElement element, string attrName, Func<Interface> getInterface)
        {
            var implementedBy = element.Attribute(attrName)?.Value;
            if (implementedBy == null)
                return;

            var iface = getInterface();

            // Names are comma separated and trimmed; a name that is a model object becomes an
            // implementation unless excluded from the model API, and any other name is recorded as
            // a model interface mapped to this API interface, where a repeated name throws.
            var implementors = implementedBy.Split(',').Select(n => n.Trim());
            var concreteClasses = new List<ObjectDefinition>();
            foreach (var impl in implementors)
            {
                var obj = ModelDefinition.TryGetObject(impl);
                if (obj != null)
                {
                    if (!ShouldIgnore(obj))
                        concreteClasses.Add(obj);
                }
                else
                    this.modelInterfaceToAPI.Add(impl, iface);
            }

            // Reference objects are placed on signature interfaces by AddImplementation itself, so
            // naming one here directly is rejected.
            var wronglyUsedRefObjs = concreteClasses.Where(IsReferenceObject);
            if (wronglyUsedRefObjs.Any())
                throw new InvalidOperationException("Reference objects cannot be used "
                    + "in the 'implementedBy' attribute. "
                    + "Found these for the " + iface.FullName + " interface: "
                    + wronglyUsedRefObjs.StrCat(", "));

            // Implementations are added only after the reference-object check has passed.
            concreteClasses.Apply(o => iface.AddImplementation(o));
        }

        /// <summary>
        /// Parses the mandatory inherits attribute: "None" means no bases, otherwise a comma list
        /// resolved relative to the current namespace; a missing attribute throws.
        /// </summary>
        private void SetupInheritance(XElement element, string currentNamespace)
        {
            var fullName = GetFullName(currentNamespace, element.GetAttribute(NameAttrName));
            var iface = Get(fullName);

            var inherits = element.Attribute(InheritsAttrName)?.Value;

            IEnumerable<Interface> baseInterfaces;
            if (inherits != null)
            {
                if (inherits == "None")
                    baseInterfaces = Enumerable.Empty<Interface>();
                else
                    baseInterfaces = inherits.Split(',').Select(n =>
                    {
                        var b = Lookup(n.Trim(), currentNamespace);
                        if (b == null)
                            throw new InvalidOperationException("Processing " + fullName + " couldn't find base interface " + n);
                        return b;
                    });
            }
            else
                throw new InvalidOperationException("Interface " + fullName + " must specify a value for the inherits attribute.");

            // Bases added to the concrete interface are mirrored onto its signature interface when
            // one exists; a signature interface created later picks up the existing bases inside
            // GetOrCreateSignatureInterface instead. The lazy Select is enumerated by both
            // statements, so each name is looked up twice.
            baseInterfaces.Apply(i => iface.AddBaseInterface(i));
            if (iface.SignatureInterface != null)
                baseInterfaces.Select(i => i.GetOrCreateSignatureInterface())
                    .Apply(i => iface.SignatureInterface.AddBaseInterface(i));

            // nodeType names the interface of the nodes this interface holds; it drives the
            // synthesized Nodes child and the connector and link properties.
            var nodeType = element.Attribute(NodeTypeAttrName)?.Value;
            if (nodeType != null)
                iface.NodeType = Lookup(nodeType, currentNamespace);
        }

        /// <summary>
        /// Customizations are stored on the signature interface when one exists, otherwise on the
        /// concrete interface; a repeated Property or Child name throws from Dictionary.Add and any
        /// other element name is rejected.
        /// </summary>
        private void ProcessOverrides(XElement element, string currentNamespace)
        {
            if (element.Name.LocalName == EnumerationElementName)
                EnumType.ProcessOverrides(element);
            else
            {
                var fullName = GetFullName(currentNamespace, element.GetAttribute(NameAttrName));
                var iface = Get(fullName);
                foreach (var e in element.Elements())
                {
                    if (e.Name.LocalName == PropertyElementName)
                    {
                        var propCustomization = new PropertyCustomization(e);
                        // store in the API or signature interface, as relevant
                        (iface.SignatureInterface ?? iface).propertiesCustomizations.Add(propCustomization.Name, propCustomization);

                    }
                    else if (e.Name.LocalName == ChildElementName)
                    {
                        var childCustomization = new ChildCustomization(e);
                        (iface.SignatureInterface ?? iface).childrenCustomizations.Add(childCustomization.Name, childCustomization);
                    }
                    else
                        throw new InvalidOperationException("Unrecognized element " + e.Name.LocalName);
                }
            }
        }

        /// <summary>
        /// Interface-typed model properties map through the model interface name, others through
        /// the referenced object definition; either way the result may be null when no API
        /// interface exists.
        /// </summary>
        private Interface GetObjectPropertyType(Property prop)
        {
            DebugExtensions.MustBeTrue(prop.IsObjectReference);
            if (prop.IsInterface)
                return GetInterfaceFor(prop.ObjectReferenceType);

            var type = prop.GetObjectReference();
            return GetInterfaceFor(type);
        }

        private Interface GetElementType(Child child)
        {
            var type = child.GetElementObject();
            return GetInterfaceFor(type);
        }

        /// <summary>
        /// Maps scalar model properties: enumerations get a shared EnumType registered in
        /// requiredEnumerations, expressions become the expression interface, Object-typed ones
        /// return null, and anything else becomes a CSharpType built from the type name.
        /// </summary>
        private Type GetNonObjectPropertyType(Property prop)
        {
            DebugExtensions.MustBeFalse(prop.IsObjectReference);
            var typeName = prop.TypeName;
            if (prop.PropertyType == BridaNia.MetaModel.Enumerations.PropertyType.Enumeration)
            {
                var enumeration = ModelDefinition.Enumerations[typeName];
                EnumType enumType;
                if (!requiredEnumerations.TryGetValue(enumeration, out enumType))
                {
                    enumType = new EnumType(enumeration);
                    requiredEnumerations[enumeration] = enumType;
                }
                return enumType;
            }

            if (prop.IsExpression)
                return expressionInterface;

            // A null type here makes PropertyHandler.Create fall back to an unsupported property.
            if (prop.PropertyType == BridaNia.MetaModel.Enumerations.PropertyType.Object)
                return null;

            return new CSharpType(typeName);
        }

        /// <summary>
        /// Runtime properties also carry their compiler-side type name into the CSharpType.
        /// </summary>
        private Type GetRuntimePropertyType(RuntimeProperty runtimeProp)
        { return new CSharpType(runtimeProp.PropertyType, runtimeProp.CompilerPropertyType); }

        private Interface GetInterfaceFor(ObjectDefinition obj)
        {
            Interface result;
            modelClassToAPI.TryGetValue(obj, out result);
            return result;
        }

        /// <summary>
        /// For a model interface not mapped through implementedBy, finds the API interfaces of all
        /// objects that implement it directly and takes their common base; the result, null
        /// included, is cached so the scan runs once per name.
        /// </summary>
        private Interface GetInterfaceFor(string modelInterfaceName)
        {
            Interface result;
            if (!modelInterfaceToAPI.TryGetValue(modelInterfaceName, out result))
            {
                var implementingInterfaces = ModelDefinition.Objects.Values
                    .Where(o => o.ImplementsDirectly(modelInterfaceName))
                    .Select(o => GetInterfaceFor(o))
                    .Where(i => i != null)
                    .ToList();
                result = GetCommonBaseInterface(implementingInterfaces);
                modelInterfaceToAPI[modelInterfaceName] = result;
            }
            return result;
        }

        /// <summary>
        /// Keeps the interfaces that are not a strict base of another in the set; e.g. {A, B, C}
        /// with C deriving from B and B from A reduces to C. Several unrelated survivors fall back
        /// to their common base.
        /// </summary>
        private Interface GetMostSpecificInterface(IEnumerable<Interface> interfaces)
        {
            var mostSpecific = interfaces.Where(i => interfaces.All(ii => !i.IsBaseTypeOf(ii))).ToList();
            if (mostSpecific.IsSingle())
                return mostSpecific.First();

            return GetCommonBaseInterface(mostSpecific);
        }

        /// <summary>
        /// Empty input or any null yields null; one interface is returned as is; if one input is a
        /// base of all others it wins. Otherwise every known interface that is a strict base of all
        /// inputs is a candidate, and the one sorting last under CompareTo, where derived
        /// interfaces sort after their bases, is returned.
        /// </summary>
        private Interface GetCommonBaseInterface(IEnumerable<Interface> interfaces)
        {
            if (!interfaces.Any() || interfaces.Any(i => i == null))
                return null;

            if (interfaces.IsSingle())
                return interfaces.First();

            var baseOfAll = interfaces.Where(i => interfaces.All(ii => i == ii || i.IsBaseTypeOf(ii))).ToList();
            if (baseOfAll.IsSingle())
                return baseOfAll.First();

            return interfacesByFullName.Values
                .Where(i => interfaces.All(ii => i.IsBaseTypeOf(ii)))
                .ToList()
                .OrderByDescending(i => i)
                .FirstOrDefault();
        }

        /// <summary>
        /// Yields the base chain excluding obj itself, nearest first.
        /// </summary>
        private static IEnumerable<ObjectDefinition> GetBaseTypes(ObjectDefinition obj)
        {
            obj = obj.GetBaseTypeObject();
            while (obj != null)
            {
                yield return obj;
                obj = obj.GetBaseTypeObject();
            }
        }

        /// <summary>
        /// Yields obj and then its base chain, nearest first, stopping when BaseType is null.
        /// </summary>
        private static IEnumerable<ObjectDefinition> GetSelfAndBaseTypes(ObjectDefinition obj)
        {
            while (true)
            {
                yield return obj;
                if (obj.BaseType == null)
                    break;
                obj = obj.GetBaseTypeObject();
            }
        }

        /// <summary>
        /// Returns, cached per object, the interfaces whose implementedBy contains obj. Because
        /// implementations were propagated upward, this includes the ancestors of those interfaces,
        /// apart from the root and its signature, which never collect implementations.
        /// </summary>
        public IEnumerable<Interface> GetImplementedInterfaces(ObjectDefinition obj)
        {
            Interface[] interfaces;
            if (!interfacesByModelObject.TryGetValue(obj, out interfaces))
            {
                var implemented = interfacesByFullName.Values.Where(i => i.implementedBy.Contains(obj));
                var implementedByBaseTypes = GetBaseTypes(obj).SelectMany(o => GetFullyImplementedInterfaces(o));
                interfaces = implemented.Except(implementedByBaseTypes).ToArray();
                interfacesByModelObject[obj] = interfaces;
            }
            return interfaces;
        }

        private IEnumerable<Interface> GetFullyImplementedInterfaces(ObjectDefinition obj)
        {
            yield break;
        }

        public bool HasImplementation(ObjectDefinition obj)
        { return GetImplementedInterfaces(obj).Any(); }

        /// <summary>
        /// Returns null when the object implements no API interface; otherwise the partial class
        /// text, indented one level and starting with a blank line.
        /// </summary>
        public string GetImplementation(ObjectDefinition obj)
        {
            var interfaces = GetImplementedInterfaces(obj);
            if (!interfaces.Any())
                return null;

            var writer = new StringWriter();
            using (var iw = new IndentedTextWriter(writer, "    "))
            {
                iw.Indent = 1;
                iw.WriteLine();
                WriteImplementation(iw, obj, interfaces);
            }
            return writer.ToString();
        }

        /// <summary>
        /// Wraps the class in its static partial outer class when the object is nested, lists the
        /// interfaces prefixed with dllAlias on the header, and writes one #region per interface.
        /// </summary>
        private void WriteImplementation(IndentedTextWriter writer, ObjectDefinition obj, IEnumerable<Interface> interfaces)
        {
            if (obj.OuterType != null)
            {
                writer.WriteLine("static partial class " + obj.OuterType + " {");
                writer.Indent++;
            }

            writer.WriteLine("partial class " + obj.Name + " : " + interfaces.Select(i => dllAlias + i.FullName).StrCat(", ") + " {");
            writer.Indent++;

            // Breadth-first over the listed interfaces and their bases; visited starts with the
            // listed set, so ancestors shared through several paths are written once. E.g. listed
            // {B} with B : A and A : Root gives regions B, A, Root.
            var visited = new HashSet<Interface>(interfaces);
            var remainingInterfaces = new Queue<Interface>(interfaces);
            while (remainingInterfaces.Any())
            {
                var iface = remainingInterfaces.Dequeue();
                writer.WriteLine("#region " + iface.Name);
                iface.WriteImplementation(writer, obj);
                writer.WriteLine("#endregion " + iface.Name);
                writer.WriteLine();

                iface.baseInterfaces.Except(visited).Apply(i => remainingInterfaces.Enqueue(i));
                visited.AddRange(iface.baseInterfaces);
            }

            writer.Indent--;
            writer.WriteLine("}");

            if (obj.OuterType != null)
            {
                writer.Indent--;
                writer.WriteLine("}");
            }
        }

        /// <summary>
        /// Objects whose name starts with "Reference" count as reference objects, except the two
        /// base reference object ids checked here.
        /// </summary>
        private static bool IsReferenceObject(ObjectDefinition obj)
        {
            return obj.Name.StartsWith("Reference")
                && obj.ObjectId != ModelObjects.Reference
                && obj.ObjectId != ModelObjects.Expressions_ReferenceExpression;
        }

        /// <summary>
        /// Emits the enum inside BaseNamespace.Enumerations. Generated enumerations list their
        /// model values, with ESpaceTreeFolder taking its list from ModelDefinition; other
        /// enumerations copy member names from an existing CLR enum found by reflection.
        /// </summary>
        public string GetEnumerationDeclaration(EnumType enumType)
        {
            var writer = new StringWriter();
            using (var iw = new IndentedTextWriter(writer, "    "))
            {
                iw.WriteLine("namespace " + this.BaseNamespace + ".Enumerations {");
                iw.Indent++;
                iw.WriteLine("public enum " + enumType.TypeName + " {");
                iw.Indent++;

                if (enumType.NeedsGeneration)
                {
                    IEnumerable<string> values;
                    if (enumType.TypeName == "ESpaceTreeFolder")
                        values = ModelDefinition.ESpaceTreeFoldersWithSubfolders;
                    else
                        values = enumType.Values;

                    foreach (var value in values)
                        iw.WriteLine(value + ",");
                }
                else
                {
                    var typeName = enumType.FullTypeName;
                    // Picks the first loaded assembly whose simple name is a prefix of the full
                    // type name; if the type cannot be found, the enum is written with no members
                    // and a message goes to the console.
                    System.Type type = AppDomain.CurrentDomain.GetAssemblies()
                        .FirstOrDefault(a => typeName.StartsWith(a.GetName().Name))?.GetType(typeName);
                    if (type == null)
                        Console.WriteLine("Unable to find type " + typeName);
                    else
                        foreach (var valueName in Enum.GetNames(type))
                            iw.WriteLine(valueName + ",");
                }

                iw.Indent--;
                iw.WriteLine("}");
                iw.Indent--;
                iw.WriteLine("}");
            }
            return writer.ToString();
        }

        /// <summary>
        /// A plain C# type name; equality and hashing use only the type name, so two instances that
        /// differ only in compiler type name compare equal.
        /// </summary>
        public class CSharpType : Type
        {
            protected readonly string typeName;
            protected readonly string compilerTypeName;

            public CSharpType(string typeName)
                : this(typeName, null) { }
            public CSharpType(string typeName, string compilerTypeName)
            {
                this.typeName = typeName;
                this.compilerTypeName = compilerTypeName;
            }

            public override string TypeName { get { return this.typeName; } }

            public override string CompilerTypeName { get { return this.compilerTypeName; } }

            public override bool Equals(object obj)
            {
                var that = obj as CSharpType;
                return that != null && this.typeName == that.typeName;
            }

            public override int GetHashCode()
            { return this.typeName.GetHashCode(); }
        }

        /// <summary>
        /// API-facing type for a model enumeration, possibly renamed; getters cast the model value
        /// to the API enum and setters cast back to the model enum type.
        /// </summary>
        public class EnumType : CSharpType
        {
            protected readonly Enumeration enumeration;

            private class Customization
            {
                public string RenameTo { get; set; }
            }

            /// <summary>
            /// Static rename table shared by every ModelAPI instance. It must be filled by
            /// ProcessOverrides before an EnumType is constructed, because the type name is fixed
            /// in the constructor; the constructor's overrides pass runs before member synthesis
            /// creates EnumTypes.
            /// </summary>
            private static Dictionary<string, Customization> customizations = new Dictionary<string, Customization>();

            public EnumType(Enumeration enumeration)
                : base(GetTypeName(enumeration))
            {
                this.enumeration = enumeration;
            }

            private static string GetTypeName(Enumeration enumeration)
            {
                Customization cust;
                if (customizations.TryGetValue(enumeration.Name, out cust) && cust.RenameTo != null)
                    return cust.RenameTo;

                return enumeration.Name;
            }

            private string ConcreteNamespace { get { return enumeration.Namespace; } }

            /// <summary>
            /// Getter cast to the API enum name, e.g. "(MyEnum)".
            /// </summary>
            protected override string ValueGetterCast(ObjectDefinition obj, Interface.Property prop)
            {
                return "(" + this.typeName + ")";
            }

            /// <summary>
            /// Setter cast back to the model enumeration in its own namespace with its original,
            /// unrenamed name.
            /// </summary>
            protected override string ValueSetterCast(ObjectDefinition obj, Interface.Property prop)
            {
                return "(" + this.ConcreteNamespace + "." + enumeration.Name + ")";
            }

            public IEnumerable<string> Values
            { get { return enumeration.Values.Select(v => v.Name); } }

            /// <summary>
            /// Stores the renameTo value under the enumeration name; a later element with the same
            /// name replaces the earlier entry.
            /// </summary>
            internal static void ProcessOverrides(XElement element)
            {
                var name = element.GetAttribute(NameAttrName);
                var renameTo = element.GetAttribute(RenameToAttrName);

                customizations[name] = new Customization { RenameTo = renameTo };
            }

            public bool NeedsGeneration { get { return enumeration.NeedsGeneration; } }
            public string FullTypeName { get { return ConcreteNamespace + "." + this.TypeName; } }
        }

        /// <summary>
        /// One generated interface, either concrete or a signature interface. It keeps the two-way
        /// base/sub graph, the implementing model objects, customizations and the synthesized
        /// members, and is also a Type so members can be typed by it.
        /// </summary>
        public class Interface : Type, IComparable<Interface>
        {
            private readonly ModelAPI api;
            private readonly string name;
            private readonly string @namespace;
            private readonly bool isSignatureInterface;
            /// <summary>
            /// Model objects implementing this interface; after PropagateImplementedBy it also
            /// holds every implementation of each subinterface.
            /// </summary>
            internal readonly HashSet<ObjectDefinition> implementedBy = new HashSet<ObjectDefinition>();
            /// <summary>
            /// Kept in step with the subInterfaces of the other side by AddBaseInterface.
            /// </summary>
            internal readonly HashSet<Interface> baseInterfaces = new HashSet<Interface>();
            private readonly HashSet<Interface> subInterfaces = new HashSet<Interface>();
            /// <summary>
            /// A concrete interface points to its signature twin here; the twin points back through
            /// concreteInterface.
            /// </summary>
            private Interface sigInterface;
            private Interface concreteInterface;
            /// <summary>
            /// Per-member overrides keyed by model member name; lookups fall back to base
            /// interfaces.
            /// </summary>
            internal readonly Dictionary<string, PropertyCustomization> propertiesCustomizations = new Dictionary<string, PropertyCustomization>();
            internal readonly Dictionary<string, ChildCustomization> childrenCustomizations = new Dictionary<string, ChildCustomization>();

            private readonly List<Property> properties = new List<Property>();
            private readonly List<RuntimeProperty> runtimeProperties = new List<RuntimeProperty>();
            private readonly List<Child> children = new List<Child>();
            /// <summary>
            /// Create methods are added while Child objects are constructed, because the Child
            /// constructor calls AddCreateChildMethods.
            /// </summary>
            private readonly List<CreateChildMethod> createChildMethods = new List<CreateChildMethod>();

            public IEnumerable<Property> Properties { get { return this.properties; } }
            public IEnumerable<RuntimeProperty> RuntimeProperties { get { return this.runtimeProperties; } }
            public IEnumerable<Child> Children { get { return this.children; } }
            public IEnumerable<Interface> BaseInterfaces { get { return this.baseInterfaces; } }
            /// <summary>
            /// Returns a copy, so callers cannot alter the graph through it.
            /// </summary>
            public IEnumerable<Interface> SubInterfaces { get { return new HashSet<Interface>(this.subInterfaces); } }

            public string Name { get { return name; } }
            public string Namespace { get { return @namespace; } }
            public string FullName { get { return ModelAPI.GetFullName(@namespace, name); } }

            public bool IsLeaf { get { return !this.subInterfaces.Any(); } }
            /// <summary>
            /// IsLeaf counts any subinterface, signature or not; IsLeafSignatureInterface only
            /// looks for signature subinterfaces.
            /// </summary>
            public bool IsLeafSignatureInterface { get { return !this.subInterfaces.Any(itf => itf.isSignatureInterface); } }
            /// <summary>
            /// True for every interface below the root's signature interface other than the root
            /// itself; relies on the root interface having a signature interface. Only these
            /// interfaces get members in SetupPropertiesAndChildren.
            /// </summary>
            public bool RepresentsModelObject { get { return this != this.api.rootInterface && this.api.rootInterface.sigInterface.IsBaseTypeOf(this); } }

            public Interface SignatureInterface { get { return this.sigInterface; } }
            public Interface ConcreteInterface { get { return this.concreteInterface; } }
            public bool IsSignatureInterface { get { return this.isSignatureInterface; } }
            public Interface NodeType { get; set; }

            /// <summary>
            /// Full name prefixed with dllAlias, used wherever generated code names this interface.
            /// </summary>
            public override string TypeName { get { return this.api.dllAlias + this.FullName; } }


            /// <summary>
            /// Renders the declaration indented one level; ExtensionMethods renders any model
            /// extensions without indentation.
            /// </summary>
            public string Declaration { get { var writer = new StringWriter(); using (var iw = new IndentedTextWriter(writer, "    ")) { iw.Indent = 1; WriteDeclaration(iw); } return writer.ToString(); } }
            public string ExtensionMethods { get { var writer = new StringWriter(); using (var iw = new IndentedTextWriter(writer, "    ")) { WriteModelExtensions(iw); } return writer.ToString(); } }


            /// <summary>
            /// Collects the kind descriptions of all implementing objects, keyed by each object's
            /// FullNameWithoutInvalidChars; a summary is produced only when exactly one distinct
            /// non-empty description is found, otherwise the result is empty.
            /// </summary>
            private string GetDescription()
            {
                var hashDescriptions = new HashSet<string>();

                implementedBy.Select(o => o.FullNameWithoutInvalidChars).Apply((name) =>
                {
                    XElement element;
                    if (api.descriptionsByKindName.TryGetValue(name, out element))
                        hashDescriptions.Add(element.Attribute(DescriptionAttr)?.Value ?? element.Element(XName.Get(DescriptionTag))?.Value ?? string.Empty);
                });
                hashDescriptions.Remove(string.Empty);

                if (hashDescriptions.IsSingle()) return DocumentationHelper.HealLineBreaks(hashDescriptions.Single());
                else return string.Empty;
            }

            /// <summary>
            /// Writes a triple-slash summary with one line per description line, only when
            /// GetDescription returns text.
            /// </summary>
            private void WriteDescription(IndentedTextWriter writer)
            {
                string description = GetDescription();
                if (!description.IsEmpty())
                {
                    writer.WriteLine("/// <summary>");
                    description.Split('\n').Apply(line => writer.WriteLine("/// " + line));
                    writer.WriteLine("/// </summary>");
                }
            }

            /// <summary>
            /// Writes the interface with its base list, then properties, children and create
            /// methods, each group sorted by name so output order is stable between runs.
            /// </summary>
            public void WriteDeclaration(IndentedTextWriter writer)
            {
                WriteDescription(writer);
                writer.WriteLine("public partial interface " + this.name + " " + this.FormattedBaseInterfaces + "{");
                writer.Indent++;

                this.properties.OrderBy(p => p.Name).Apply(p => p.WriteDeclaration(writer));
                this.children.OrderBy(c => c.Name).Apply(c => c.WriteDeclaration(writer));
                this.createChildMethods.OrderBy(m => m.Name).Apply(m => m.WriteDeclaration(writer));

                writer.Indent--;
                writer.WriteLine("}");
            }

            /// <summary>
            /// Emits a SetArgumentValue extension only when some child's model element type is
            /// Argument; the extension forwards to the Arguments collection.
            /// </summary>
            public void WriteModelExtensions(IndentedTextWriter writer)
            {
                if (this.children.Any(c => c.ModelChildren.Any(o => o.GetElementObject().ObjectId == ModelObjects.Argument)))
                {
                    OpenModelExtensions(writer);
                    writer.WriteLine("public static void SetArgumentValue(this " + this.FullName + " obj, IInputParameterSignature parameter, string value) => obj.Arguments.SetArgumentValue(parameter, value);");
                    CloseModelExtensions(writer);
                }
            }

            /// <summary>
            /// Must be paired with CloseModelExtensions: this adds two indent levels and two open
            /// braces that the close method removes.
            /// </summary>
            private void OpenModelExtensions(IndentedTextWriter writer)
            {
                writer.WriteLine();
                writer.WriteLine();
                writer.WriteLine("namespace " + this.api.BaseNamespace + " {");
                writer.Indent++;
                writer.WriteLine("static partial class ModelExtensions {");
                writer.Indent++;
            }

            private void CloseModelExtensions(IndentedTextWriter writer)
            {
                writer.Indent--;
                writer.WriteLine("}");
                writer.Indent--;
                writer.WriteLine("}");
            }

            /// <summary>
            /// Base list sorted by full name, with a trailing space; an empty base set gives an
            /// empty string. Interfaces with a signature twin whose implementations all implement
            /// ITopLevelReferenceableElement also get IShareable&lt;Name, NameSignature&gt;.
            /// </summary>
            private string FormattedBaseInterfaces
            {
                get
                {
                    if (!this.baseInterfaces.Any())
                        return "";

                    var result = ": " + this.baseInterfaces.OrderBy(i => i.FullName).Select(i => i.FullName).StrCat(", ");
                    if (this.sigInterface != null && this.implementedBy.Any()
                        && this.implementedBy.All(o => o.Implements("ITopLevelReferenceableElement")))
                        return result + ", IShareable<" + this.Name + ", " + this.sigInterface.name + "> ";

                    return result + " ";
                }
            }

            internal Interface(ModelAPI api, string @namespace, string name, bool isSignatureInterface)
            {
                this.api = api;
                this.@namespace = @namespace;
                this.name = name;
                this.isSignatureInterface = isSignatureInterface;
            }

            /// <summary>
            /// True when obj or any non-excluded descendant, at any depth, is a reference object.
            /// </summary>
            private static bool MayBeReferenceObject(ObjectDefinition obj)
            { return IsReferenceObject(obj) || ModelAPI.GetRelevantDirectDescendants(obj).Any(MayBeReferenceObject); }

            /// <summary>
            /// Routes reference objects, and objects that may have reference descendants, to the
            /// signature interface; other objects go here and their reference object, if any, goes
            /// to the signature interface. Abstract objects also recurse into their non-excluded
            /// direct descendants, so every concrete descendant is registered.
            /// </summary>
            internal void AddImplementation(ObjectDefinition obj)
            {
                if (IsReferenceObject(obj) || MayBeReferenceObject(obj))
                    GetOrCreateSignatureInterface().implementedBy.Add(obj);
                else
                {
                    implementedBy.Add(obj);
                    var refObj = GetReferenceObject(obj);
                    if (refObj != null)
                    {
                        var sigInterface = GetOrCreateSignatureInterface();
                        // The Contains check stops a reference object shared by several objects
                        // from being processed again.
                        if (!sigInterface.implementedBy.Contains(refObj))
                            sigInterface.AddImplementation(refObj);
                    }
                }

                if (obj.IsAbstract)
                    ModelAPI.GetRelevantDirectDescendants(obj).Apply(o => AddImplementation(o));
            }

            /// <summary>
            /// List types, anonymous structures, their attributes and expressions never contribute
            /// a reference object here.
            /// </summary>
            private ObjectDefinition GetReferenceObject(ObjectDefinition obj)
            {
                if (obj.ObjectId.IsOneOf(ModelObjects.ListType, ModelObjects.AnonymousStructure, ModelObjects.AnonymousStructureAttribute) ||
                    obj.IsExpression)
                    return null;

                return obj.ReferenceObject;
            }

            /// <summary>
            /// Intersect keeps obj1's order, so the first hit is obj1's nearest ancestor that also
            /// lies on obj2's chain; a hit at the None object counts as no common base.
            /// </summary>
            private ObjectDefinition GetCommonBaseObj(ObjectDefinition obj1, ObjectDefinition obj2)
            {
                if (obj1 == obj2)
                    return obj1;

                var obj1Tree = ModelAPI.GetSelfAndBaseTypes(obj1);
                var obj2Tree = ModelAPI.GetSelfAndBaseTypes(obj2);

                var commonBase = obj1Tree.Intersect(obj2Tree).FirstOrDefault();

                if (commonBase == null || commonBase.ObjectId == ModelObjects.None)
                    return null;

                return commonBase;
            }

            /// <summary>
            /// Signature interfaces may only inherit signature interfaces, checked in debug. Both
            /// directions of the edge are recorded and the base-type cache is cleared.
            /// </summary>
            internal void AddBaseInterface(Interface baseInterface)
            {
                if (this.isSignatureInterface)
                    DebugExtensions.MustBeTrue(baseInterface.isSignatureInterface,
                        "Cannot add non-signature interface "
                        + baseInterface.FullName + " as a base interface to signature interface "
                        + this.FullName);

                this.baseInterfaces.Add(baseInterface);
                baseInterface.subInterfaces.Add(this);
                this.api.isBaseTypeOfRelation.Clear();
            }

            /// <summary>
            /// Signature interfaces return themselves. Otherwise the twin is created once:
            /// registered by full name, made a base of this interface, and given the signatures of
            /// the current non-signature bases as its own bases; bases added later are mirrored by
            /// SetupInheritance.
            /// </summary>
            internal Interface GetOrCreateSignatureInterface()
            {
                if (this.isSignatureInterface)
                    return this;

                if (this.sigInterface == null)
                {
                    this.sigInterface = new Interface(this.api, @namespace, string.Format(SignatureInterfaceNameFormat, name), true);
                    sigInterface.concreteInterface = this;
                    this.api.interfacesByFullName.Add(sigInterface.FullName, sigInterface);

                    AddBaseInterface(sigInterface);

                    // Creating base signatures here can recurse up the whole current base chain.
                    baseInterfaces.Where(i => !i.isSignatureInterface)
                        .Apply(i => sigInterface.AddBaseInterface(i.GetOrCreateSignatureInterface()));
                }

                return this.sigInterface;
            }

            /// <summary>
            /// Appends this interface to the list of every object it implements, creating a list on
            /// first use.
            /// </summary>
            internal void SetSupportedTypes(Dictionary<ObjectDefinition, List<Interface>> modelClassToAPIInterfaces)
            {
                foreach (var impl in this.implementedBy)
                {
                    List<Interface> implementingInterfaces;
                    if (!modelClassToAPIInterfaces.TryGetValue(impl, out implementingInterfaces))
                    {
                        implementingInterfaces = new List<Interface>();
                        modelClassToAPIInterfaces.Add(impl, implementingInterfaces);
                    }
                    implementingInterfaces.Add(this);
                }
            }

            internal bool IsSameOrBaseTypeOf(Interface other)
            { return this == other || this.IsBaseTypeOf(other); }

            /// <summary>
            /// Strict base test through subinterfaces, depth first, memoized in the API-wide cache;
            /// an interface is never its own base, so IsSameOrBaseTypeOf adds the equality case.
            /// </summary>
            internal bool IsBaseTypeOf(Interface other)
            {
                var key = Pair.Create(this, other);
                bool isBaseTypeOf;
                if (!this.api.isBaseTypeOfRelation.TryGetValue(key, out isBaseTypeOf))
                {
                    isBaseTypeOf = this.subInterfaces.Contains(other) || this.subInterfaces.Any(i => i.IsBaseTypeOf(other));
                    this.api.isBaseTypeOfRelation[key] = isBaseTypeOf;
                }

                return isBaseTypeOf;
            }

            /// <summary>
            /// Fills members only for interfaces below the root signature; shared members come
            /// before synthesized ones. The order matters because GetAdditionalChildren checks
            /// Children for an existing OutputParameters entry.
            /// </summary>
            internal void SetupPropertiesAndChildren()
            {
                if (!RepresentsModelObject)
                    return;

                this.properties.AddRange(GetSharedProperties());
                this.properties.AddRange(GetAdditionalProperties());
                this.runtimeProperties.AddRange(GetSharedRuntimeProperties());

                this.children.AddRange(GetSharedChildren());
                this.children.AddRange(GetAdditionalChildren());
            }

            /// <summary>
            /// IdRef properties are always ignored, and Folder is ignored unless the owner's tree
            /// folder has subfolders. Otherwise a customization decides: Ignore=false keeps the
            /// property, Ignore=true or DeclaredManually drops it, and with no decision the
            /// property is ignored if any base interface ignores it.
            /// </summary>
            internal bool ShouldIgnore(CodeGeneration.Property prop)
            {
                if (prop.PropertyType == BridaNia.MetaModel.Enumerations.PropertyType.IdRef)
                    return true;

                if (prop.Name == "Folder" && !ModelDefinition.ESpaceTreeFoldersWithSubfolders.Contains(prop.Owner.ESpaceTreeFolder))
                    return true;

                var custom = GetCustomization(prop);
                if (custom?.Ignore == false) return false; // force usage
                else if (custom?.Ignore == true || custom?.DeclaredManually == true) return true; // force ignore
                else return baseInterfaces.Any(i => i.ShouldIgnore(prop));
            }

            /// <summary>
            /// Links and Permissions are always ignored here and are exposed through synthesized
            /// properties instead; the NodesShown lists give way to the synthesized Nodes child
            /// when NodeType is set. Excluded element types and excluded children follow, then the
            /// same customization rules as for properties.
            /// </summary>
            internal bool ShouldIgnore(CodeGeneration.Child child)
            {
                if (child.PropertyName.IsOneOf("Links", "Permissions"))
                    return true;

                if (child.PropertyName.IsOneOf("NodesShownInESpaceTree", "NodesNotShownInESpaceTree") && this.NodeType != null)
                    return true;

                if (child.GetElementObject().ExcludeFromModelAPI)
                    return true;

                if (child.ExcludeFromServiceStudio || child.ExcludeFromModelAPI)
                    return true;

                var custom = GetCustomization(child);
                if (custom?.Ignore == false) return false; // force usage
                else if (custom?.Ignore == true || custom?.DeclaredManually == true) return true; // force ignore
                else return baseInterfaces.Any(i => i.ShouldIgnore(child));
            }

            /// <summary>
            /// Yields, in order, customization-added properties, link properties, Roles, Name and
            /// TextResourcesIds; each generator decides on its own whether it applies.
            /// </summary>
            private IEnumerable<Property> GetAdditionalProperties()
            {
                foreach (var pair in this.propertiesCustomizations.Where(c => c.Value.Add != null))
                {
                    var customization = pair.Value;
                    // The customization type is tried as an interface name first and otherwise
                    // used verbatim as a C# type.
                    var type = (Type)this.api.LookupOrNull(customization.Type, this.api.BaseNamespace) ?? new CSharpType(customization.Type);
                    yield return new Property(
                        owner: this,
                        name: pair.Value.Name,
                        modelProperties: Enumerable.Empty<CodeGeneration.Property>(),
                        type: type,
                        isReadOnly: customization.IsReadOnly == true,
                        isSupported: true,
                        valueOverride: customization.Add);
                }

                foreach (var linksProp in GetLinksProperties())
                    yield return linksProp;

                foreach (var permissionsProp in GetPermissionsProperties())
                    yield return permissionsProp;

                foreach (var nameProp in GetNameProperty())
                    yield return nameProp;

                foreach (var textResourceProp in GetTextResourcesProperties())
                    yield return textResourceProp;
            }

            /// <summary>
            /// All over an empty set is true, so an interface without implementations also gets
            /// TextResourcesIds.
            /// </summary>
            private IEnumerable<Property> GetTextResourcesProperties()
            {
                if (this.implementedBy.All(o => o.StoresTextResources))
                    yield return new Property(this, "TextResourcesIds", new CSharpType("IEnumerable<string>"), isReadOnly: true, valueGetter: "GetTextResourcesIds()");
            }

            /// <summary>
            /// Connectors with a NodeType get a typed Target and Source; Target is writable only on
            /// the concrete interface.
            /// </summary>
            private IEnumerable<Property> GetLinksProperties()
            {
                if (this.NodeType != null)
                {
                    if (this.api.connectorInterface?.IsSameOrBaseTypeOf(this) == true)
                    {
                        yield return new Property(this, "Target", this.NodeType, isReadOnly: this.isSignatureInterface,
                            valueGetter: "(" + this.NodeType.TypeName + ")TargetNode",
                            valueSetter: "TargetNode = this.TryCast<AbstractNode>(value, \"Target\")");
                        yield return new Property(this, "Source", this.NodeType, isReadOnly: true,
                            valueGetter: "(" + this.NodeType.TypeName + ")SourceNode");
                    }
                }
                // Flow nodes get connector and target properties unless some implementation has a
                // Links customization that declares it manually.
                if (this.api.flowNodeInterface?.IsSameOrBaseTypeOf(this) == true)
                {
                    if (!this.implementedBy.Any(o =>
                    {
                        var cust = GetCustomization(o.GetChild("Links"));
                        return cust?.DeclaredManually == true;
                    }))
                    {
                        // The connector type is the connector subinterface whose NodeType is this
                        // interface, if there is one.
                        var connectorType = this.api.connectorInterface?.subInterfaces.FirstOrDefault(i => i.NodeType == this);
                        if (connectorType != null)
                        {
                            yield return new Property(this, "IncomingConnectors", new CSharpType("IEnumerable<" + connectorType.TypeName + ">"), isReadOnly: true,
                                valueGetter: "InLinks.OfV1Type<" + connectorType.TypeName + ">()");
                            yield return new Property(this, "Connectors", new CSharpType("IEnumerable<" + connectorType.TypeName + ">"), isReadOnly: true,
                                valueGetter: "Links.OfV1Type<" + connectorType.TypeName + ">()");
                        }

                        // Targets are added only on implemented leaf interfaces. The node type is
                        // the single direct non-signature flow-node subinterface that is a base of
                        // this one, else the flow-node interface itself.
                        if (this.implementedBy.Any() && this.IsLeaf)
                        {
                            var nodeType = this.api.flowNodeInterface?.subInterfaces.FirstIfSingleOrDefault(itf => !itf.IsSignatureInterface && itf != this && itf.IsBaseTypeOf(this))
                                           ?? this.api.flowNodeInterface;

                            // AllowedOutLinks "1" on every implementation gives a single Target;
                            // otherwise a non-null value other than "0" on every implementation
                            // gives a Targets collection with its backing field; in any other case
                            // neither is added.
                            if (this.implementedBy.All(o => o.AllowedOutLinks == "1"))
                                yield return new Property(this, "Target", nodeType, isReadOnly: false,
                                    valueGetter: "(" + nodeType.TypeName + ")GetTarget<Links.Sequence>()",
                                    valueSetter: "SetTarget<Links.Sequence>(value, () => new Links.Sequence(this, (AbstractNode)value))");
                            else if (this.implementedBy.All(o => o.AllowedOutLinks != null && o.AllowedOutLinks != "0"))
                                yield return new Property(this, "Targets", new CSharpType("ICollection<" + nodeType.TypeName + ">"), isReadOnly: true,
                                    valueGetter: "GetTargets(ref targetsWrapper)",
                                    backingField: "ServiceStudio.Model.API.CollectionOfModelObjects<AbstractLink, " + nodeType.TypeName + "> targetsWrapper;");
                        }
                    }
                }
            }
            /// <summary>
            /// Roles requires every implementation to have a Permissions child and a resolved role
            /// signature interface.
            /// </summary>
            private IEnumerable<Property> GetPermissionsProperties()
            {
                if (this.implementedBy.All(o => o.GetChild("Permissions") != null)
                    && this.api.roleSignatureInterface != null)
                {
                    yield return new Property(this, "Roles", new CSharpType("ICollection<" + this.api.roleSignatureInterface.TypeName + ">"), isReadOnly: true,
                        valueGetter: "GetPermissions(ref permissionsWrapper)",
                        backingField: "ServiceStudio.Model.API.CollectionOfModelObjects<Permission, " + this.api.roleSignatureInterface.TypeName + "> permissionsWrapper;");
                }
            }
            /// <summary>
            /// Only the flow interface's signature twin gets a synthesized Name, backed by the Name
            /// model properties of its implementations.
            /// </summary>
            private IEnumerable<Property> GetNameProperty()
            {
                if (this == this.api.flowInterface?.SignatureInterface)
                {
                    var modelProps = this.implementedBy.Select(o => o.GetProperty("Name")).Where(c => c != null);
                    yield return new Property(this, "Name", new CSharpType("string"), isReadOnly: false, valueGetter: "Name", modelProperties: modelProps);
                }
            }

            /// <summary>
            /// Synthesizes children: Nodes for node containers, OutputParameters for IAction and
            /// IActionSignature, TextResources, and customization-added children.
            /// </summary>
            private IEnumerable<Child> GetAdditionalChildren()
            {
                // Nodes needs a NodeType and an owner that is not a connector; when
                // connectorInterface is null the comparison yields null rather than false, so no
                // Nodes child is added.
                if (this.NodeType != null)
                    if (this.api.connectorInterface?.IsSameOrBaseTypeOf(this) == false)
                        yield return new Child(this, "Nodes",
                            Enumerable.Empty<CodeGeneration.Child>(), this.NodeType,
                            isReadOnly: false,
                            isSupported: true,
                            exposeIndividualElements: false,
                            useGenericCreateMethod: true,
                            hasNameProperty: true,
                            hasKeyAsConstructorParameter: true,
                            valueOverride: "Nodes");

                // Skipped when shared children already produced an OutputParameters child; the
                // signature variant uses the signature twin of IOutputParameter and is read-only.
                if (!this.Children.Any(c => c.Name == "OutputParameters"))
                {
                    var outputParameterInterface = this.api.Lookup("IOutputParameter", this.api.BaseNamespace);
                    var modelChildren = this.implementedBy.Select(o => o.GetChild("OutputParameters")).Where(c => c != null);
                    if (this.Name == "IActionSignature" || this.Name == "IAction")
                        yield return new Child(this, "OutputParameters",
                            modelChildren, this.IsSignatureInterface ? outputParameterInterface.SignatureInterface : outputParameterInterface,
                            isReadOnly: this.IsSignatureInterface,
                            isSupported: true,
                            exposeIndividualElements: false,
                            useGenericCreateMethod: false,
                            hasNameProperty: true,
                            hasKeyAsConstructorParameter: null);
                }

                // As with TextResourcesIds, All is true for an interface with no implementations.
                if (this.implementedBy.All(o => o.StoresTextResources))
                    yield return new Child(this, "TextResources",
                        Enumerable.Empty<CodeGeneration.Child>(), this.api.textResourceInterface,
                        isReadOnly: false,
                        isSupported: true,
                        exposeIndividualElements: false);

                foreach (var pair in this.childrenCustomizations.Where(c => c.Value.Add != null))
                {
                    var customization = pair.Value;
                    var type = (Type)this.api.LookupOrNull(customization.Type, this.api.BaseNamespace) ?? new CSharpType(customization.Type);
                    yield return new Child(this, pair.Value.Name, Enumerable.Empty<CodeGeneration.Child>(), type,
                        isReadOnly: customization.IsReadOnly == true,
                        isSupported: true,
                        exposeIndividualElements: false,
                        useGenericCreateMethod: false,
                        hasNameProperty: true,
                        hasKeyAsConstructorParameter: null,
                        valueOverride: customization.Add);
                }
            }

            private IEnumerable<Property> GetSharedProperties()
            { return this.GetSharedElements<Property, CodeGeneration.Property>(new PropertyHandler(this)); }

            private IEnumerable<RuntimeProperty> GetSharedRuntimeProperties()
            { return this.GetSharedElements<RuntimeProperty, CodeGeneration.RuntimeProperty>(new RuntimePropertyHandler(this)); }

            private IEnumerable<Child> GetSharedChildren()
            { return this.GetSharedElements<Child, CodeGeneration.Child>(new ChildHandler(this)); }

            /// <summary>
            /// Derives the members all implementing objects share; abstract objects and names
            /// containing "Synthetic" are skipped. One object contributes all its members. With
            /// several, only API names common to all survive: objects with {Name, Kind} and {Name,
            /// Label} share only Name. Object references take the common base interface of their
            /// API types, values need one identical type, and mixed or unresolvable members are
            /// dropped.
            /// </summary>
            private IEnumerable<ModelAPIType> GetSharedElements<ModelAPIType, CodeGenerationType>(CodeGenerationElementHandler<ModelAPIType, CodeGenerationType> handler)
            {
                var applicableObjs = this.implementedBy.Where(o => !o.IsAbstract && !o.Name.Contains("Synthetic")).ToList();
                if (!applicableObjs.Any())
                    return Enumerable.Empty<ModelAPIType>();

                var elements = new List<ModelAPIType>();
                var singleObj = applicableObjs.FirstIfSingleOrDefault();
                if (singleObj != null)
                {
                    foreach (var kv in handler.GetElementsByModelAPIName(singleObj))
                    {
                        var name = kv.Key;
                        var element = kv.Value;
                        var type = handler.GetType(element);
                        // With a single object the type may be null; the handler then builds an
                        // unsupported member rather than dropping it.
                        elements.Add(handler.Create(singleObj.ToEnumerable().Select(o => Pair.Create(o, element)), name, type));
                    }
                }
                else
                {
                    var dataByObj = applicableObjs.ToDictionary(
                        obj => obj,
                        obj => handler.GetElementsByModelAPIName(obj));

                    var allCommonNames = dataByObj.Select(objElements => objElements.Value.Keys)
                        .Cast<IEnumerable<string>>() // make the aggregate below infer the right type for TAccumulate
                        .Aggregate((previousCommonNames, names) => previousCommonNames.Intersect(names))
                        .ToList();

                    foreach (var name in allCommonNames)
                    {
                        // Indexing by name is sound because every name in allCommonNames is
                        // present in every object's dictionary.
                        var allObjElements = dataByObj.Select(objElements => Pair.Create(objElements.Key, objElements.Value[name]))
                            .ToList();
                        Type commonType = null;
                        if (allObjElements.All(e => handler.TypeIsObjectReference(e.Second)))
                            commonType = this.api.GetCommonBaseInterface(allObjElements
                                .Select(e => handler.GetAPIType(e.Second))
                                .Distinct()
                                .ToList());
                        else if (allObjElements.All(e => !handler.TypeIsObjectReference(e.Second)))
                            commonType = allObjElements
                                .Select(e => handler.GetType(e.Second))
                                .Distinct()
                                .FirstIfSingleOrDefault();

                        // A null common type drops the member for this interface.
                        if (commonType != null)
                            elements.Add(handler.Create(allObjElements, name, commonType));
                    }
                }

                return elements;
            }

            /// <summary>
            /// Removes members equal to one in any ancestor (same name, type and read-only flag),
            /// so only the most basic interface declares and implements them; ToArray snapshots
            /// each list before removing from it.
            /// </summary>
            internal void RemoveDuplicateStuff()
            {
                this.properties.Where(p => this.IsAlsoDefinedInBaseInterface(p)).ToArray().Apply(p => this.properties.Remove(p));
                this.children.Where(c => this.IsAlsoDefinedInBaseInterface(c)).ToArray().Apply(c => this.children.Remove(c));
                this.createChildMethods.Where(m => this.IsAlsoDefinedInBaseInterface(m)).ToArray().Apply(m => this.createChildMethods.Remove(m));
            }

            private bool IsAlsoDefinedInBaseInterface(Property prop)
            { return this.baseInterfaces.Any(i => i.properties.Contains(prop) || i.IsAlsoDefinedInBaseInterface(prop)); }

            private bool IsAlsoDefinedInBaseInterface(Child child)
            { return this.baseInterfaces.Any(i => i.children.Contains(child) || i.IsAlsoDefinedInBaseInterface(child)); }

            private bool IsAlsoDefinedInBaseInterface(CreateChildMethod method)
            { return this.baseInterfaces.Any(i => i.createChildMethods.Contains(method) || i.IsAlsoDefinedInBaseInterface(method)); }

            /// <summary>
            /// Null-safe; property lookups key by the model property name, child lookups by the
            /// model child's property name.
            /// </summary>
            private PropertyCustomization GetCustomization(CodeGeneration.Property prop)
            {
                if (prop == null)
                    return null;

                return GetCustomization(prop.Name, i => i.propertiesCustomizations);
            }

            private ChildCustomization GetCustomization(CodeGeneration.Child child)
            {
                if (child == null)
                    return null;

                return GetCustomization(child.PropertyName, i => i.childrenCustomizations);
            }

            /// <summary>
            /// Own customization first, then each base interface recursively; the first non-null
            /// result wins, in base-set iteration order.
            /// </summary>
            private T GetCustomization<T>(string modelName, Func<Interface, Dictionary<string, T>> getCustomizations)
                where T : Customization
            {
                T result;
                if (getCustomizations(this).TryGetValue(modelName, out result))
                    return result;

                return this.baseInterfaces.Select(i => i.GetCustomization(modelName, getCustomizations))
                    .Where(n => n != null)
                    .FirstOrDefault();
            }

            /// <summary>
            /// Returns the renameTo override or null, in which case the handler derives the API
            /// name itself.
            /// </summary>
            public string GetActualName(CodeGeneration.Property prop)
            { return GetCustomization(prop)?.RenameTo; }
            public string GetActualName(CodeGeneration.Child child)
            { return GetCustomization(child)?.RenameTo; }

            /// <summary>
            /// Used to write 'new' when an ancestor already declares a member with the same name.
            /// </summary>
            private bool DefinesProperty(string propName)
            {
                return this.properties.Any(p => p.Name == propName)
                       || this.baseInterfaces.Any(i => i.DefinesProperty(propName));
            }

            private bool DefinesChild(string childName)
            {
                return this.children.Any(c => c.Name == childName)
                       || this.baseInterfaces.Any(i => i.DefinesChild(childName));
            }

            private bool DefinesCreateMethod(string methodName)
            {
                return this.createChildMethods.Any(m => m.Name == methodName)
                       || this.baseInterfaces.Any(i => i.DefinesCreateMethod(methodName));
            }

            /// <summary>
            /// Partial order: bases sort before derived interfaces and unrelated pairs compare
            /// equal; GetCommonBaseInterface sorts descending by it.
            /// </summary>
            public int CompareTo(Interface other)
            {
                if (this.IsBaseTypeOf(other))
                    return -1;

                if (other.IsBaseTypeOf(this))
                    return 1;

                return 0;
            }

            /// <summary>
            /// Emits explicit implementations for one object: supported, non-manual properties not
            /// already implemented by a base class of the object, supported non-manual children,
            /// and every create method, each group sorted by name.
            /// </summary>
            internal void WriteImplementation(IndentedTextWriter writer, ObjectDefinition obj)
            {
                this.properties
                    .Where(p => p.IsSupported && !p.IsAlreadyImplementedByBaseObjOf(obj) && !p.ImplementedManually)
                    .OrderBy(p => p.Name)
                    .Apply(p => p.WriteImplementation(writer, obj));

                this.children
                    .Where(c => c.IsSupported && !c.ImplementedManually)
                    .OrderBy(c => c.Name)
                    .Apply(c => c.WriteImplementation(writer, obj));

                this.createChildMethods
                    .OrderBy(m => m.Name)
                    .Apply(m => m.WriteImplementation(writer, obj));
            }

            public string GeneratedFolderBasedOnNamespace
            {
                get
                {
                    // This maps the namespace under BaseNamespace to a folder. For example,
                    // "BridaNia.Model.Logic" gives "Generated\Logic\".
                    if (@namespace == api.BaseNamespace)
                        return @"Generated\";
                    else
                        return @"Generated\" + @namespace.Substring(api.BaseNamespace.Length + 1).Replace(".", @"\") + @"\";
                }
            }

            /// <summary>
            /// No cast is needed when the model property already has a class type; interface-typed
            /// model properties and local-object properties cast to the API type.
            /// </summary>
            protected override string ValueGetterCast(ObjectDefinition obj, Property prop)
            {
                if (!prop.GetModelProperty(obj).IsInterface && !prop.RequiresCastInGetter)
                    return "";

                return "(" + prop.Type + ")";
            }

            /// <summary>
            /// Expression properties are set through a SetX method; other object properties convert
            /// the value with TryCast to the model type, passing the API name for its error
            /// message.
            /// </summary>
            public override string ValueSetter(ObjectDefinition obj, Property prop)
            {
                var modelProp = prop.GetModelProperty(obj);
                if (modelProp.IsExpression)
                    return "Set" + modelProp.Name + "(value)";

                return modelProp.Name + " = this.TryCast<" + modelProp.TypeName + ">(value, \"" + prop.Name + "\")";
            }

            public override bool IsExpression
            { get { return this == this.api.expressionInterface || this == this.api.expressionInterface?.SignatureInterface; } }

            /// <summary>
            /// Adds every direct subinterface's implementations to this one and returns how many
            /// were new; the root and its signature are skipped so they never gather every object.
            /// </summary>
            internal int CollectSubInterfaceImplementations()
            {
                if (this == this.api.rootInterface || this == this.api.rootInterface.sigInterface)
                    return 0;

                var implsBefore = this.implementedBy.Count;
                this.subInterfaces.Apply(i => this.implementedBy.AddRange(i.implementedBy));
                var implsAfter = this.implementedBy.Count;

                return implsAfter - implsBefore;
            }

            /// <summary>
            /// A supplied custom method is added as is. Otherwise, unless the child's customization
            /// declares create methods manually, the name comes from createMethodName on a sole
            /// model child, or from "Create" plus the child name without a trailing s, so Actions
            /// gives CreateAction. Additional methods such as CreateMetadata are added in every
            /// case.
            /// </summary>
            private void AddCreateChildMethods(Child child, ManualCreateChildMethod customCreationMethod = null)
            {
                if (customCreationMethod != null)
                    createChildMethods.Add(customCreationMethod);
                else
                {
                    string methodName = null;

                    var custom = child.GetCustomization();
                    if (custom?.CreateMethodsAreDeclaredManually != true)
                    {
                        if (child.ModelChildren.IsSingle())
                        {
                            var customForSingleChild = GetCustomization(child.ModelChildren.Single());
                            if (customForSingleChild != null && customForSingleChild.CreateMethodName != null)
                                methodName = customForSingleChild.CreateMethodName;
                        }

                        if (methodName == null)
                        {
                            var baseName = child.Name.EndsWith("s") ? child.Name.Substring(0, child.Name.Length - 1) : child.Name;
                            methodName = "Create" + baseName;
                        }

                        // Generic children get one generic method; children exposing individual
                        // elements get one method per concrete type, named "Create" plus its name.
                        if (child.UseGenericCreateMethod)
                            createChildMethods.Add(new GenericCreateChildMethod(child, methodName));
                        else if (child.ExposeIndividualElements)
                            foreach (var owner in child.ConcreteModelChildren)
                                createChildMethods.Add(new ConcreteCreateChildMethod(child, "Create" + owner.Name, (Interface)child.ElementType, owner.ToEnumerable()));
                        else if (child.ElementType is Interface)
                        {
                            // With no concrete model children a single method is still declared,
                            // and ConcreteCreateChildMethod resolves the class per object when
                            // writing it.
                            if (child.ConcreteModelChildren.Any())
                            {
                                // Concrete types are grouped by API interface; a single group
                                // keeps methodName, several groups are named after their interface
                                // without its first character, so IFoo gives CreateFoo. Groups
                                // without an interface, or with a type whose constructor needs
                                // more than a name, get no method.
                                var groups = child.ConcreteModelChildren.GroupBy(o => this.api.GetInterfaceFor(o)).ToList();
                                var isSingleGroup = groups.IsSingle();
                                foreach (var g in groups)
                                {
                                    var type = g.Key;
                                    if (type != null && g.All(ConstructorExpectsOnlyName))
                                        createChildMethods.Add(new ConcreteCreateChildMethod(child, isSingleGroup ? methodName : "Create" + type.Name.Substring(1), type, g));
                                }
                            }
                            else
                                createChildMethods.Add(new ConcreteCreateChildMethod(child, methodName, (Interface)child.ElementType, Enumerable.Empty<ObjectDefinition>()));
                        }
                    }
                }
                child.CreateAdditionalCreateMethods(createChildMethods);
            }

            /// <summary>
            /// True for custom objects and objects whose constructor sets no properties; otherwise
            /// true only for exactly one constructor property whose name ends in "Name".
            /// </summary>
            private static bool ConstructorExpectsOnlyName(ObjectDefinition obj)
            {
                if (!obj.IsCustomObject && !obj.PropertiesSetInConstructorAndBaseConstructor.IsEmpty())
                    return obj.PropertiesSetInConstructorAndBaseConstructor.FirstIfSingleOrDefault()?.Name.EndsWith("Name") == true;
                else
                    return true;
            }

            /// <summary>
            /// An abstract element type expands to its non-abstract derived objects allowed in this
            /// child; a concrete one stands for itself.
            /// </summary>
            private static IEnumerable<ObjectDefinition> GetConcreteClasses(CodeGeneration.Child child)
            {
                var decl = child.GetElementObject();
                if (decl.IsAbstract)
                    return decl.AllDerivedObjects.Where(o => !o.IsAbstract && child.Owner.IsAllowedIn(child, o));
                else
                    return decl.ToEnumerable();
            }

            /// <summary>
            /// Runtime counterpart of Property: a name, type and read-only flag backed by a set of
            /// model runtime properties.
            /// </summary>
            public class RuntimeProperty
            {
                private Interface owner;
                private readonly string name;
                private readonly HashSet<CodeGeneration.RuntimeProperty> modelRuntimeProperties;
                private readonly Type type;
                private readonly bool isReadOnly;

                public bool RequiresCastInGetter { get; }

                public string Name { get { return this.name; } }
                public Type Type { get { return this.type; } }
                public IEnumerable<CodeGeneration.RuntimeProperty> ModelRuntimeProperties { get { return this.modelRuntimeProperties; } }

                public RuntimeProperty(Interface owner, string name, IEnumerable<CodeGeneration.RuntimeProperty> modelRuntimeProperties, Type type, bool isReadOnly)
                {
                    this.owner = owner;
                    this.name = name;
                    this.modelRuntimeProperties = modelRuntimeProperties != null ? modelRuntimeProperties.LegacyToHashSet() : null;
                    this.type = type;
                    this.isReadOnly = isReadOnly;
                }

                /// <summary>
                /// Equality uses name, type and read-only flag, which stays consistent with the
                /// name-only hash code.
                /// </summary>
                public override bool Equals(object obj)
                {
                    var that = obj as RuntimeProperty;
                    return that != null && that.name == this.name && that.type == this.type && that.isReadOnly == this.isReadOnly;
                }

                public override int GetHashCode()
                { return this.name.GetHashCode(); }

                public override string ToString()
                { return this.name; }

                /// <summary>
                /// True when a base class of obj also implements the owner interface and can supply
                /// the member, so the base class's implementation already covers it.
                /// </summary>
                public bool IsAlreadyImplementedByBaseObjOf(ObjectDefinition obj)
                { return GetBaseTypes(obj).Any(o => this.owner.implementedBy.Contains(o) && this.CanBeImplementedBy(o)); }

                public bool CanBeImplementedBy(ObjectDefinition obj)
                { return GetModelRuntimeProperty(obj) != null; }

                /// <summary>
                /// Finds the first runtime property of obj that is one of this member's sources;
                /// null when there are no sources.
                /// </summary>
                public CodeGeneration.RuntimeProperty GetModelRuntimeProperty(ObjectDefinition obj)
                {
                    if (modelRuntimeProperties == null) return null;
                    return obj.AllRuntimeProperties.FirstOrDefault(p => this.modelRuntimeProperties.Contains(p));
                }
            }

            private class RuntimePropertyHandler : CodeGenerationElementHandler<RuntimeProperty, CodeGeneration.RuntimeProperty>
            {
                private readonly Interface @interface;

                public RuntimePropertyHandler(Interface @interface)
                { this.@interface = @interface; }

                /// <summary>
                /// The member is read-only if any source object has it read-only.
                /// </summary>
                public override RuntimeProperty Create(IEnumerable<Pair<ObjectDefinition, CodeGeneration.RuntimeProperty>> runtimeProperties,
                    string name, Type type)
                {
                    var runtimeProp = runtimeProperties.First().Second;
                    var isReadOnly = runtimeProperties.Any(p => IsReadOnly(p.First, p.Second));

                    return new RuntimeProperty(
                        owner: this.@interface,
                        name: name,
                        modelRuntimeProperties: runtimeProperties.Select(p => p.Second),
                        type: type,
                        isReadOnly: isReadOnly);
                }

                /// <summary>
                /// Duplicate API names are reported on standard error and the first one wins.
                /// </summary>
                public override Dictionary<string, CodeGeneration.RuntimeProperty> GetElementsByModelAPIName(ObjectDefinition obj)
                {
                    var runtimeProperties = obj.AllRuntimeProperties.Distinct().ToArray();
                    var result = new Dictionary<string, CodeGeneration.RuntimeProperty>();
                    foreach (var runtimeProp in runtimeProperties)
                    {
                        var name = GetModelAPIName(runtimeProp);
                        CodeGeneration.RuntimeProperty duplicate;
                        if (result.TryGetValue(name, out duplicate))
                            Console.Error.WriteLine("Duplicate property '" + name + "' found in " + obj.FullName + ": " + runtimeProp.Name + ", " + duplicate.Name);
                        else
                            result.Add(name, runtimeProp);
                    }
                    return result;
                }

                public override Type GetType(CodeGeneration.RuntimeProperty runtimeProperty)
                { return this.@interface.api.GetRuntimePropertyType(runtimeProperty); }

                public override string GetModelName(CodeGeneration.RuntimeProperty runtimeProp)
                { return runtimeProp.Name; }

                public override string GetModelAPIName(CodeGeneration.RuntimeProperty runtimeProp)
                { return runtimeProp.Name; }

                /// <summary>
                /// On reference objects a writable runtime property stays writable only for
                /// top-level referenceable or reference elements.
                /// </summary>
                private bool IsReadOnly(ObjectDefinition actualPropOwner, CodeGeneration.RuntimeProperty runtimeProp)
                {
                    var isReadOnly = runtimeProp.IsReadOnly;
                    if (!isReadOnly && ModelAPI.IsReferenceObject(actualPropOwner))
                        isReadOnly = (!(actualPropOwner.Implements("ITopLevelReferenceableElement") || actualPropOwner.Implements("ITopLevelReferenceElement")));

                    return isReadOnly;
                }

                /// <summary>
                /// Runtime properties never count as object references, so GetSharedElements always
                /// takes the value-type path for them.
                /// </summary>
                public override Interface GetAPIType(CodeGeneration.RuntimeProperty prop)
                { return null; }

                public override bool TypeIsObjectReference(CodeGeneration.RuntimeProperty prop)
                { return false; }
            }

            /// <summary>
            /// A shared or synthesized property of an API interface; it can carry explicit getter,
            /// setter and backing-field code, or derive them from its model properties through its
            /// Type.
            /// </summary>
            public class Property
            {
                private Interface owner;
                private readonly string name;
                private readonly IEnumerable<string> modelNames;
                private readonly HashSet<CodeGeneration.Property> modelProperties;
                private readonly Type type;
                private readonly bool isReadOnly;
                private readonly bool isSupported;
                private readonly string valueGetter;
                private readonly string valueSetter;
                private readonly string backingField;
                private readonly string valueOverride;

                public bool RequiresCastInGetter { get; }

                public string Name { get { return name; } }
                public Type Type { get { return type; } }
                public bool IsSupported { get { return this.isSupported; } }
                public IEnumerable<CodeGeneration.Property> ModelProperties { get { return this.modelProperties; } }
                public string ValueOverride { get { return this.valueOverride; } }

                /// <summary>
                /// Takes the distinct customizations of all model properties and returns one only
                /// when exactly one exists.
                /// </summary>
                private PropertyCustomization GetCustomization()
                {
                    var props = modelProperties;
                    if (props == null) return null;
                    return
                        props.Select(p => owner.GetCustomization(p))
                            .Where(c => c != null)
                            .Distinct()
                            .FirstIfSingleOrDefault() as PropertyCustomization;
                }

                /// <summary>
                /// True when any source model property is called Name; the base setter then routes
                /// through SetName.
                /// </summary>
                public bool IsNameProperty
                { get { return modelProperties?.Any(p => p.Name == "Name") == true; } }

                /// <summary>
                /// Constructor for synthesized properties with handwritten getter or setter code;
                /// these are always supported.
                /// </summary>
                public Property(Interface owner, string name, Type type, bool isReadOnly, string valueGetter,
                    string valueSetter = null, string backingField = null,
                    IEnumerable<CodeGeneration.Property> modelProperties = null, string valueOverride = null)
                    : this(owner, name, modelProperties, type, isReadOnly: isReadOnly, isSupported: true,
                           valueGetter: valueGetter, valueSetter: valueSetter, valueOverride: valueOverride)
                {
                    this.backingField = backingField;
                }

                public Property(Interface owner, string name, IEnumerable<CodeGeneration.Property> modelProperties,
                        Type type, bool isReadOnly, bool isSupported, string valueOverride = null)
                        : this(owner, name, modelProperties, type, isReadOnly, isSupported, null, null, valueOverride)
                { }

                /// <summary>
                /// Customization is applied last because GetCustomization reads owner and
                /// modelProperties. It can change read-only, replace the type, or with
                /// mustBeLocalObject swap a signature type for its concrete interface on concrete
                /// owners and force a getter cast.
                /// </summary>
                private Property(Interface owner, string name, IEnumerable<CodeGeneration.Property> modelProperties,
                    Type type, bool isReadOnly, bool isSupported,
                    string valueGetter, string valueSetter, string valueOverride = null)
                {
                    this.owner = owner;
                    this.valueOverride = valueOverride;
                    this.name = name;
                    this.modelProperties = modelProperties != null ? modelProperties.LegacyToHashSet() : null;
                    this.type = type;
                    this.isReadOnly = isReadOnly;
                    this.isSupported = isSupported;
                    this.valueGetter = valueGetter;
                    this.valueSetter = valueSetter;
                    // Distinct model names, used when looking up documentation.
                    this.modelNames = modelProperties != null ? modelProperties.Select(p => p.Name).Distinct().ToList() : null;

                    var custom = GetCustomization();
                    if (custom != null)
                    {
                        if (custom.IsReadOnly != null)
                            this.isReadOnly = custom.IsReadOnly == true;

                        // The replacement type is resolved as an exact full name here, unlike
                        // GetAdditionalProperties which resolves names relative to BaseNamespace.
                        if (custom.Type != null)
                            this.type = (Type)owner.api.TryGet(custom.Type) ?? new CSharpType(custom.Type);
                        else if (custom.MustBeLocalObject)
                        {
                            var t = (Interface)this.type;
                            if (!owner.IsSignatureInterface && t.IsSignatureInterface)
                            {
                                this.type = t.ConcreteInterface;
                                RequiresCastInGetter = true;
                            }
                        }
                    }
                }

                public override bool Equals(object obj)
                {
                    var that = obj as Property;
                    return that != null && that.name == this.name && that.type == this.type && that.isReadOnly == this.isReadOnly;
                }

                public override int GetHashCode()
                { return this.name.GetHashCode(); }

                public override string ToString()
                { return this.name; }

                /// <summary>
                /// Unsupported properties are written behind '// unsupported: ' so they stay
                /// commented out; 'new' hides an ancestor's member of the same name; setters are
                /// omitted for read-only and expression types. A writable expression property adds
                /// a method, e.g. Condition gives 'void SetCondition(string value);'.
                /// </summary>
                internal void WriteDeclaration(IndentedTextWriter writer)
                {
                    writer.WriteLine();
                    if (this.isSupported)
                        WriteDescription(writer);
                    if (!this.isSupported)
                        writer.Write("// unsupported: ");
                    if (owner.baseInterfaces.Any(i => i.DefinesProperty(name)))
                        writer.Write("new ");

                    writer.WriteLine(string.Format("{0} {1} {{ get; {2}}}",
                        this.type, this.name, (isReadOnly || type.IsExpression) ? "" : "set; "));
                    if (type.IsExpression && !isReadOnly)
                        writer.WriteLine("void Set" + name + "(string value);");
                }

                /// <summary>
                /// Writes an explicit implementation qualified with dllAlias and the interface full
                /// name. Objects that cannot supply the property get throwing stubs, and the
                /// backing field, when given, is written before the member.
                /// </summary>
                public void WriteImplementation(IndentedTextWriter writer, ObjectDefinition obj)
                {
                    string getter, setter;
                    if (CanBeImplementedBy(obj))
                    {
                        getter = ValueGetter(obj);
                        setter = ValueSetter(obj);
                    }
                    else
                    {
                        getter = "throw new NotImplementedException()";
                        setter = "throw new NotImplementedException()";
                    }

                    if (backingField != null)
                        writer.WriteLine(backingField);
                    writer.WriteLine();

                    if (type.IsExpression)
                    {
                        writer.WriteLine(string.Format("{0} {1}{2}.{3} => {4};",
                            type, owner.api.dllAlias, owner.FullName, name, getter));
                        if (!isReadOnly)
                        {
                            writer.WriteLine("void " + owner.api.dllAlias + owner.FullName + ".Set" + name + "(string value) => " + setter + ";");
                        }
                    }
                    else
                    {
                        if (isReadOnly)
                        {
                            writer.WriteLine(string.Format("{0} {1}{2}.{3} => {4};",
                                type, owner.api.dllAlias, owner.FullName, name, getter));
                        }
                        else
                        {
                            writer.WriteLine(string.Format("{0} {1}{2}.{3} {{", type, owner.api.dllAlias, owner.FullName, name));
                            writer.Indent++;
                            writer.WriteLine("get => " + getter + ";");
                            writer.WriteLine("set => " + setter + ";");
                            writer.Indent--;
                            writer.WriteLine("}");
                        }
                    }
                }

                /// <summary>
                /// Manual when declared manually, when the customization states ImplementedManually
                /// explicitly, or when the customization overrides the type.
                /// </summary>
                public bool ImplementedManually
                {
                    get
                    {
                        if (DeclaredManually)
                            return true;
                        var cust = GetCustomization();
                        if (cust != null)
                        {
                            if (cust.ImplementedManually != null)
                                return cust.ImplementedManually == true;
                            if (cust.Type != null)
                                return true;
                        }

                        return cust?.ImplementedManually == true;
                    }
                }
                public bool DeclaredManually => GetCustomization()?.DeclaredManually == true;

                public bool IsAlreadyImplementedByBaseObjOf(ObjectDefinition obj)
                { return GetBaseTypes(obj).Any(o => this.owner.implementedBy.Contains(o) && this.CanBeImplementedBy(o)); }

                /// <summary>
                /// Explicit getter or setter code, or a matching model property on obj, is enough.
                /// </summary>
                public bool CanBeImplementedBy(ObjectDefinition obj)
                { return this.valueGetter != null || this.valueSetter != null || GetModelProperty(obj) != null; }

                public string ValueGetter(ObjectDefinition obj)
                { return this.valueGetter ?? this.type.ValueGetter(obj, this); }

                /// <summary>
                /// Read-only properties have no setter; explicit code wins over what the type
                /// produces.
                /// </summary>
                public string ValueSetter(ObjectDefinition obj)
                {
                    if (isReadOnly)
                        return null;
                    return this.valueSetter ?? this.type.ValueSetter(obj, this);
                }

                /// <summary>
                /// Finds owner-specific description elements keyed
                /// 'ImplementingObjectFullName.modelName' for each implementation.
                /// </summary>
                private HashSet<XElement> GetRelevantXmlElements(string modelName)
                {
                    var xmlElements = new HashSet<XElement>();

                    var allDescriptions = owner.api.descriptionsByPropNameOrFullName;
                    foreach (string ownerName in owner.implementedBy.Select(o => o.FullName))
                    {
                        XElement xmlElement;
                        if (allDescriptions.TryGetValue(ownerName + "." + modelName, out xmlElement))
                            xmlElements.Add(xmlElement);
                    }

                    return xmlElements;
                }

                /// <summary>
                /// Succeeds only when the owner-specific elements agree on one non-empty
                /// description; observations come from the first element with that description.
                /// Line breaks are healed only when the text came from the Description element
                /// rather than the attribute.
                /// </summary>
                private bool TryGetSpecificDocumentation(HashSet<XElement> propElements, out string description, out string observations, out bool shouldHealLineBreaks)
                {
                    description = string.Empty;
                    observations = string.Empty;
                    shouldHealLineBreaks = false;

                    if (!propElements.IsEmpty())
                    {
                        var descriptionsByElement = propElements.ToDictionary
                        (
                            e => e,
                            e => e.Attribute(DescriptionAttr)?.Value ?? e.Element(XName.Get(DescriptionTag))?.Value ?? string.Empty
                        );

                        var hashDescriptions = descriptionsByElement.Values.LegacyToHashSet();
                        hashDescriptions.Remove(string.Empty);

                        if (hashDescriptions.IsSingle())
                        {
                            var propElemDescription = hashDescriptions.Single();
                            XElement propElemAttr = descriptionsByElement.First(p => p.Value == propElemDescription).Key;

                            description = propElemDescription;
                            observations = propElemAttr.Element(XName.Get(Observations))?.Value ?? string.Empty;
                            shouldHealLineBreaks = !propElemAttr.HasAttribute(DescriptionAttr);
                            return true;
                        }
                    }
                    return false;
                }
                /// <summary>
                /// Falls back to the entry keyed by the bare model name; the attribute is
                /// preferred, element text is marked for line-break healing, and an empty result
                /// fails.
                /// </summary>
                private bool TryGetGenericDocumentation(string modelName, out string description, out string observations, out bool shouldHealLineBreaks)
                {
                    description = string.Empty;
                    observations = string.Empty;
                    shouldHealLineBreaks = false;

                    XElement propElem;
                    if (owner.api.descriptionsByPropNameOrFullName.TryGetValue(modelName, out propElem))
                    {
                        description = propElem.Attribute(DescriptionAttr)?.Value ?? string.Empty;
                        if (description.IsEmpty())
                        {
                            description = propElem.Element(XName.Get(DescriptionTag))?.Value ?? string.Empty;
                            shouldHealLineBreaks = true;
                        }

                        observations = propElem.Element(XName.Get(Observations))?.Value ?? string.Empty;
                        return description != string.Empty;
                    }
                    return false;
                }
                /// <summary>
                /// Tries each model name in turn and returns at the first that yields
                /// documentation. Observations get whitespace and line-break healing, and for bool
                /// properties Yes and No become true and false.
                /// </summary>
                private string GetDescription(out string observations)
                {
                    if (modelNames == null)
                    {
                        observations = string.Empty;
                        return string.Empty;
                    }

                    string description = string.Empty;
                    observations = string.Empty;

                    foreach (string modelName in modelNames)
                    {
                        var xmlElements = GetRelevantXmlElements(modelName);

                        bool shouldHealLineBreaks;

                        if (TryGetSpecificDocumentation(xmlElements, out description, out observations, out shouldHealLineBreaks) ||
                            TryGetGenericDocumentation(modelName, out description, out observations, out shouldHealLineBreaks))
                        {
                            if (shouldHealLineBreaks)
                                description = DocumentationHelper.HealLineBreaks(description);
                            if (!observations.IsEmpty())
                            {
                                observations = DocumentationHelper.HealExtraWhiteSpaces(observations);
                                observations = DocumentationHelper.HealLineBreaks(observations);
                            }
                            if (type.TypeName == "bool")
                            {
                                description = DocumentationHelper.HealBools(description);
                                observations = DocumentationHelper.HealBools(observations);
                            }
                            return description;
                        }
                    }
                    return description;
                }

                private void WriteDescription(IndentedTextWriter writer)
                {
                    string description;
                    string observations;
                    description = GetDescription(out observations);
                    if (!description.IsEmpty())
                    {
                        writer.WriteLine("/// <summary>");
                        description.Split('\n').Apply(line => writer.WriteLine("/// " + line));
                        if (!observations.IsEmpty())
                            observations.Split('\n').Apply(line => writer.WriteLine("/// " + line));
                        writer.WriteLine("/// </summary>");
                    }
                }

                /// <summary>
                /// First property of obj, inherited ones included, that is among this member's
                /// sources; null when there are no sources.
                /// </summary>
                public CodeGeneration.Property GetModelProperty(ObjectDefinition obj)
                {
                    if (modelProperties == null) return null;
                    return obj.AllPropertiesIncludingBase.FirstOrDefault(p => this.modelProperties.Contains(p));
                }
            }

            /// <summary>
            /// A child collection or singleton of an API interface. Its flags are derived from the
            /// model children and their customizations, and constructing it registers the matching
            /// create methods on the owner.
            /// </summary>
            public class Child
            {
                private readonly Interface owner;
                private readonly string name;
                private readonly HashSet<CodeGeneration.Child> modelChildren;
                private readonly HashSet<ObjectDefinition> concreteModelChildren;
                private readonly List<string> modelNames;
                private readonly Type elementType;
                private readonly bool isSingleton;
                private readonly bool isReadOnly;
                private readonly bool isSequence;
                private readonly bool isSupported;
                private readonly bool useGenericCreateMethod;
                private readonly bool hasNameProperty;
                private readonly bool exposeIndividualElements;
                private readonly bool hasKeyAsConstructorParameter;

                private readonly string valueOverride;

                public Interface Owner { get { return this.owner; } }
                public IEnumerable<CodeGeneration.Child> ModelChildren { get { return this.modelChildren; } }
                /// <summary>
                /// Filters out excluded objects at read time.
                /// </summary>
                public IEnumerable<ObjectDefinition> ConcreteModelChildren { get { return this.concreteModelChildren.Where(c => !ModelAPI.ShouldIgnore(c)); } }
                public Type ElementType { get { return this.elementType; } }
                public bool UseGenericCreateMethod { get { return this.useGenericCreateMethod; } }
                public bool HasNameProperty { get { return this.hasNameProperty; } }
                public bool ExposeIndividualElements { get { return this.exposeIndividualElements; } }
                public bool HasKeyAsConstructorParameter { get { return this.hasKeyAsConstructorParameter; } }

                public bool IsSingleton { get { return this.isSingleton; } }
                /// <summary>
                /// Signature interfaces and the Nodes child never expose sequences.
                /// </summary>
                public bool IsSequence { get { return this.isSequence && !owner.IsSignatureInterface && this.Name != "Nodes"; } }

                public string ValueOverride { get { return this.valueOverride; } }

                /// <summary>
                /// Derived defaults: singleton if any model child is, sequence if there is at least
                /// one model child and all are ordered, a name parameter if any concrete type
                /// stores its name (always for Metadata), a key parameter if not singleton and
                /// every concrete type takes one. Customizations then override read-only, generic
                /// creation and sequence.
                /// </summary>
                public Child(Interface owner, string name, IEnumerable<CodeGeneration.Child> modelChildren, Type elementType,
                    bool isReadOnly, bool isSupported, bool exposeIndividualElements, bool? useGenericCreateMethod = null, bool? hasNameProperty = null,
                    bool? hasKeyAsConstructorParameter = null, string valueOverride = null)
                {
                    this.owner = owner;

                    this.valueOverride = valueOverride;
                    this.name = name;
                    this.modelChildren = modelChildren.LegacyToHashSet();
                    this.elementType = elementType;
                    this.isSingleton = modelChildren.Any(c => c.IsSingleton);
                    this.isSequence = modelChildren.Any() && modelChildren.All(c => c.IsOrdered);
                    this.isSupported = isSupported;
                    this.exposeIndividualElements = exposeIndividualElements;
                    this.concreteModelChildren = modelChildren.SelectMany(c => GetConcreteClasses(c))
                        .LegacyToHashSet();

                    if (hasNameProperty != null)
                        this.hasNameProperty = hasNameProperty.Value;
                    else
                    {
                        this.hasNameProperty = this.concreteModelChildren.Any(o => o.NameType != NameType.NameNotStored);
                        if (name == "Metadata")
                            this.hasNameProperty = true;
                    }

                    if (hasKeyAsConstructorParameter != null)
                        this.hasKeyAsConstructorParameter = hasKeyAsConstructorParameter.Value;
                    else
                        this.hasKeyAsConstructorParameter =
                            !isSingleton && this.concreteModelChildren.All(o => o.HasKeyAsConstructorParameter);

                    if (useGenericCreateMethod != null)
                        this.useGenericCreateMethod = useGenericCreateMethod.Value;

                    var custom = GetCustomization();
                    if (custom != null)
                    {
                        if (custom.IsReadOnly != null)
                            isReadOnly = custom.IsReadOnly == true;

                        if (custom.UseGenericCreateMethod != null)
                            this.useGenericCreateMethod = custom.UseGenericCreateMethod == true;

                        if (custom.IsSequence != null)
                            this.isSequence = custom.IsSequence == true;
                    }

                    this.modelNames = modelChildren.Select(c => c.PropertyName).Distinct().ToList();

                    // Create methods are registered only for writable children; text resources get
                    // two handwritten methods instead of generated ones. This runs before
                    // isReadOnly is stored, and the registration reads only values already set
                    // above.
                    if (!isReadOnly)
                    {
                        if (this.ElementType == owner.api.textResourceInterface)
                        {
                            // handle manually
                            owner.AddCreateChildMethods(this, GetCreateOrUpdateTranslationMethod());
                            owner.AddCreateChildMethods(this, GetCreateOrUpdateTranslationBehaviorMethod());
                        }
                        else
                        {
                            this.owner.AddCreateChildMethods(this);
                        }
                    }

                    this.isReadOnly = isReadOnly;
                }

                private ManualCreateChildMethod GetCreateOrUpdateTranslationMethod()
                {
                    var name = "CreateOrUpdateTranslation";
                    var paramsDecl = "(Culture culture, string id, string value)";
                    var paramsImpl = "(Culture culture, string id, string value)";
                    var declInterface = "void " + name + paramsDecl + ";";
                    var impl = "CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value)";
                    var declImpl = "void " + this.owner.api.dllAlias + this.owner.FullName + "." + name + paramsImpl + " => " + impl + ";";
                    return new ManualCreateChildMethod(this, name, this.owner.api.textResourceInterface, declInterface, declImpl);
                }

                private ManualCreateChildMethod GetCreateOrUpdateTranslationBehaviorMethod()
                {
                    var name = "SetTranslationBehavior";
                    var paramsDecl = "(string id, TranslationBehavior behavior)";
                    var paramsImpl = "(string id, TranslationBehavior behavior)";
                    var declInterface = "void " + name + paramsDecl + ";";
                    var impl = "CreateOrUpdateTranslationBehavior(id, (BridaNia.MetaModel.Enumerations.TranslationBehavior)behavior)";
                    var declImpl = "void " + this.owner.api.dllAlias + this.owner.FullName + "." + name + paramsImpl + " => " + impl + ";";
                    return new ManualCreateChildMethod(this, name, this.owner.api.textResourceInterface, declInterface, declImpl);
                }

                /// <summary>
                /// Returns a customization only when the model children agree on exactly one;
                /// otherwise null.
                /// </summary>
                internal ChildCustomization GetCustomization()
                {
                    return this.modelChildren
                        .Select(c => this.owner.GetCustomization(c))
                        .Where(c => c != null)
                        .Distinct()
                        .FirstIfSingleOrDefault();
                }

                public string Name { get { return name; } }

                public bool IsSupported
                {
                    get { return isSupported; }
                }

                public bool ImplementedManually
                {
                    get
                    {
                        if (DeclaredManually)
                            return true;
                        var cust = GetCustomization();
                        return cust != null && cust.ImplementedManually == true;
                    }
                }
                public bool DeclaredManually
                {
                    get
                    {
                        var cust = GetCustomization();
                        return cust != null && cust.DeclaredManually == true;
                    }
                }
                public override bool Equals(object obj)
                {
                    var that = obj as Child;
                    return that != null && that.name == this.name && that.elementType == this.elementType && that.isReadOnly == this.isReadOnly;
                }

                public override int GetHashCode()
                { return this.name.GetHashCode(); }

                public override string ToString()
                { return this.name; }

                /// <summary>
                /// Children exposing individual elements become one getter per concrete type, named
                /// after it with "Action" added when read-only; otherwise one getter typed by
                /// CSharpType.
                /// </summary>
                internal void WriteDeclaration(IndentedTextWriter writer)
                {
                    writer.WriteLine();
                    if (!this.isSupported)
                        writer.Write("// unsupported: ");
                    if (owner.baseInterfaces.Any(i => i.DefinesChild(this.name)))
                        writer.Write("new ");

                    if (exposeIndividualElements)
                        foreach (var o in this.ConcreteModelChildren.OrderBy(c => c.Name))
                            writer.WriteLine(this.elementType.TypeName + " " + o.Name + IndividualElementsGetterSuffix + " { get; }");
                    else
                        writer.WriteLine(this.CSharpType + " " + this.name + " { get; }");
                }

                private string IndividualElementsGetterSuffix
                { get { return this.isReadOnly ? "Action" : ""; } }

                /// <summary>
                /// Individual elements are fetched with OfType and FirstOrDefault over the object's
                /// model child collection.
                /// </summary>
                public void WriteImplementation(IndentedTextWriter writer, ObjectDefinition obj)
                {
                    writer.WriteLine();
                    if (exposeIndividualElements)
                    {
                        var modelChild = GetModelChild(obj);
                        foreach (var o in this.ConcreteModelChildren.OrderBy(c => c.Name))
                            writer.WriteLine(this.elementType.TypeName + " " + owner.api.dllAlias + owner.FullName + "." + o.Name + IndividualElementsGetterSuffix + " => this." + modelChild.PropertyName + ".OfType<" + o.FullName + ">().FirstOrDefault();");

                    }
                    else
                        writer.WriteLine(this.CSharpType + " " + owner.api.dllAlias + owner.FullName + "." + name + " => " + ValueGetter(obj) + ";");
                }

                /// <summary>
                /// Nodes and TextResources have fixed expressions; an object without a matching
                /// model child gets a throwing stub; singletons return the model property,
                /// sequences wrap it in SequenceOfModelObjects, and plain collections filter it
                /// with OfType.
                /// </summary>
                public string ValueGetter(ObjectDefinition obj)
                {
                    if (this.Name == "Nodes")
                        return "Nodes.OfType<" + this.elementType.TypeName + ">()";

                    if (this.Name == "TextResources")
                        return string.Format("TextResources?.Resources ?? Enumerable.Empty<{0}>()", owner.api.textResourceInterface);

                    var modelChild = GetModelChild(obj);
                    if (modelChild == null)
                        return "throw new NotImplementedException()";

                    if (isSingleton)
                        return modelChild.PropertyName ?? string.Empty;

                    else if (IsSequence)
                        return "new SequenceOfModelObjects<" + this.elementType.TypeName + ", " + modelChild.ElementTypeName + ">(() =>  " + modelChild.PropertyName + ", c => c)";

                    else
                        return modelChild.PropertyName + ".OfType<" + this.elementType.TypeName + ">()";
                }

                /// <summary>
                /// E.g. element type IX gives IX for a singleton, ISequence&lt;IX&gt; for a
                /// sequence and IEnumerable&lt;IX&gt; otherwise.
                /// </summary>
                private string CSharpType
                {
                    get
                    {
                        if (isSingleton)
                            return this.elementType.TypeName;

                        if (IsSequence)
                            return "ISequence<" + this.elementType.TypeName + ">";

                        return "IEnumerable<" + this.elementType.TypeName + ">";
                    }
                }

                public CodeGeneration.Child GetModelChild(ObjectDefinition obj)
                { return obj.AllChildrenIncludingBase.FirstOrDefault(c => this.modelChildren.Contains(c)); }

                /// <summary>
                /// Children of Metadata type also get a generic CreateMetadata&lt;T&gt;(name,
                /// managedBy) that calls the model factory.
                /// </summary>
                internal void CreateAdditionalCreateMethods(List<CreateChildMethod> createChildMethods)
                {
                    if (ElementType == this.owner.api.metadataInterface)
                    {
                        var name = "CreateMetadata<T>";
                        var paramsDecl = "(string name, string managedBy)";
                        var paramsImpl = "(string name, string managedBy)";
                        var declInterface = "T " + name + paramsDecl + " where T : IMetadata;";
                        var impl = "API.ModelFactory.Create<T>(this, null, name, managedBy)";
                        var declImpl = "T " + this.owner.api.dllAlias + this.owner.FullName + "." + name + paramsImpl + " => " + impl + ";";
                        createChildMethods.Add(new ManualCreateChildMethod(this, name, this.owner.api.metadataInterface, declInterface, declImpl));
                    }
                }
            }

            /// <summary>
            /// Base for the create methods of a writable child. A null name defaults to "Create"
            /// plus the return type name without its first character, and equality also compares
            /// the runtime class.
            /// </summary>
            internal abstract class CreateChildMethod
            {
                protected readonly Child child;
                protected readonly string name;
                protected readonly Interface returnType;

                public string Name { get { return name; } }

                protected CreateChildMethod(Child child, string name, Interface returnType)
                {
                    this.child = child;
                    this.name = name ?? "Create" + returnType.name.Substring(1);
                    this.returnType = returnType;
                }

                /// <summary>
                /// 'new' is written when a base interface of the child's owner declares a create
                /// method with the same name.
                /// </summary>
                public void WriteDeclaration(IndentedTextWriter writer)
                {
                    writer.WriteLine();
                    if (this.child.Owner.baseInterfaces.Any(i => i.DefinesCreateMethod(this.name)))
                        writer.Write("new ");
                    InnerWriteDeclaration(writer);
                }

                public override bool Equals(object obj)
                {
                    var that = obj as CreateChildMethod;
                    return that != null && that.name == this.name && that.returnType == this.returnType && obj.GetType() == this.GetType();
                }

                public override int GetHashCode()
                { return this.name.GetHashCode(); }

                protected abstract void InnerWriteDeclaration(IndentedTextWriter writer);

                /// <summary>
                /// Optional name and key parameters, present only when the child needs them; Concat
                /// drops empty parts, so a child with only a key gives "IKey key = null".
                /// </summary>
                protected string DeclarationParameters
                {
                    get
                    {
                        return Concat(
                            this.child.HasNameProperty ? "string name = null" : "",
                            this.child.HasKeyAsConstructorParameter ? "IKey key = null" : "");
                    }
                }

                protected string ImplementationParameters
                {
                    get
                    {
                        return Concat(
                            this.child.HasNameProperty ? "string name" : "",
                            this.child.HasKeyAsConstructorParameter ? "IKey key" : "");
                    }
                }

                /// <summary>
                /// Constructor arguments in a different order from the parameters: owner, converted
                /// key, then name; NameAttrName holds "name", which matches the parameter name.
                /// </summary>
                protected string ImplementationArguments
                {
                    get
                    {
                        return Concat(
                            "this",
                            this.child.HasKeyAsConstructorParameter ? "ToObjectKey(key)" : "",
                            this.child.HasNameProperty ? NameAttrName : ""
                        );
                    }
                }

                /// <summary>
                /// Arguments forwarded to the protected virtual method, in parameter order.
                /// </summary>
                protected string ImplementationArgumentsForVirtualMethod
                {
                    get
                    {
                        return Concat(
                            this.child.HasNameProperty ? NameAttrName : "",
                            this.child.HasKeyAsConstructorParameter ? "key" : ""
                        );
                    }
                }

                /// <summary>
                /// Joins non-empty parts with ", ", so all-empty input gives an empty string.
                /// </summary>
                private static string Concat(params string[] elems)
                {
                    return string.Join(", ", elems.Where(e => e != string.Empty));
                }

                internal abstract void WriteImplementation(IndentedTextWriter writer, ObjectDefinition obj);
            }

            /// <summary>
            /// Declares 'T CreateX&lt;T&gt;(...) where T : ElementType' and implements it through
            /// the generic model factory.
            /// </summary>
            private class GenericCreateChildMethod : CreateChildMethod
            {
                public GenericCreateChildMethod(Child child, string name)
                   : base(child, name, (Interface)child.ElementType)
                { }

                protected override void InnerWriteDeclaration(IndentedTextWriter writer)
                {
                    writer.WriteLine("T " + this.name + "<T>(" + DeclarationParameters + ") where T : " + this.returnType.TypeName + ";");
                }

                internal override void WriteImplementation(IndentedTextWriter writer, ObjectDefinition obj)
                {
                    var declaringType = this.child.Owner;
                    var impl = "API.ModelFactory.Create<T>(" + ImplementationArguments + ")";
                    // Results whose type strictly derives from the flow-node interface are also
                    // placed at a default position.
                    if (declaringType.api.flowNodeInterface?.IsBaseTypeOf(returnType) == true)
                        impl += ".AtDefaultPosition()";

                    writer.WriteLine("T " + declaringType.api.dllAlias + declaringType.FullName + "." + this.name + "<T>(" + ImplementationParameters + ") => " + impl + ";");
                }
            }

            /// <summary>
            /// Declares a create method with a fixed return type and implements it by constructing
            /// a concrete model class.
            /// </summary>
            private class ConcreteCreateChildMethod : CreateChildMethod
            {
                private readonly IEnumerable<ObjectDefinition> modelTypes;

                public ConcreteCreateChildMethod(Child child, string name, Interface returnType, IEnumerable<ObjectDefinition> modelTypes)
                    : base(child, name, returnType)
                {
                    this.modelTypes = modelTypes;
                }
                protected override void InnerWriteDeclaration(IndentedTextWriter writer)
                {
                    writer.WriteLine(this.returnType.TypeName + " " + this.name + "(" + DeclarationParameters + ");");
                }

                /// <summary>
                /// The class is the single listed model type, else the single concrete class of
                /// obj's own model child; with none a throwing stub is written. Custom objects get
                /// a protected virtual method that throws until overridden, and the interface
                /// method calls it; others call the class constructor directly.
                /// </summary>
                internal override void WriteImplementation(IndentedTextWriter writer, ObjectDefinition obj)
                {
                    var type = this.modelTypes.FirstIfSingleOrDefault();
                    if (type == null)
                    {
                        var modelChild = this.child.GetModelChild(obj);
                        if (modelChild != null)
                            type = GetConcreteClasses(modelChild).LegacyToHashSet().FirstIfSingleOrDefault();
                    }

                    var declaringType = this.child.Owner;
                    string impl;
                    if (type == null)
                        impl = "throw new NotImplementedException()";
                    else if (type.IsCustomObject)
                    {
                        writer.WriteLine("protected virtual " + this.returnType.TypeName + " " + this.name + "(" + ImplementationParameters + ") => throw new NotImplementedException(\"This method must be overriden\");");
                        impl = this.name + "(" + ImplementationArgumentsForVirtualMethod + ")";
                    }
                    else
                        impl = "new " + type.FullName + "(" + ImplementationArguments + ")";
                    if (declaringType.api.flowNodeInterface?.IsBaseTypeOf(returnType) == true)
                        impl += ".AtDefaultPosition()";

                    writer.WriteLine(this.returnType.TypeName + " " + declaringType.api.dllAlias + declaringType.FullName + "." + this.name + "(" + ImplementationParameters + ") => " + impl + ";");
                }
            }

            /// <summary>
            /// Create method whose declaration and implementation lines are supplied ready-made.
            /// </summary>
            private class ManualCreateChildMethod : CreateChildMethod
            {
                private readonly string declaration;
                private readonly string implementation;
                public ManualCreateChildMethod(Child child, string name, Interface returnType, string declaration, string implementation)
                    : base(child, name, returnType)
                {
                    this.declaration = declaration;
                    this.implementation = implementation;
                }
                protected override void InnerWriteDeclaration(IndentedTextWriter writer)
                {
                    writer.WriteLine(this.declaration);
                }

                internal override void WriteImplementation(IndentedTextWriter writer, ObjectDefinition obj)
                {
                    writer.WriteLine(this.implementation);
                }
            }

            /// <summary>
            /// Strategy GetSharedElements uses to read, name, type and build members of one kind,
            /// properties, runtime properties or children, from model objects.
            /// </summary>
            private abstract class CodeGenerationElementHandler<ModelAPIType, CodeGenerationType>
            {
                public abstract Dictionary<string, CodeGenerationType> GetElementsByModelAPIName(ObjectDefinition obj);

                public abstract Interface GetAPIType(CodeGenerationType element);

                public abstract Type GetType(CodeGenerationType element);

                public abstract ModelAPIType Create(IEnumerable<Pair<ObjectDefinition, CodeGenerationType>> elements, string name, Type type);

                public abstract string GetModelName(CodeGenerationType element);

                public abstract string GetModelAPIName(CodeGenerationType element);

                public abstract bool TypeIsObjectReference(CodeGenerationType element);
            }

            private class PropertyHandler : CodeGenerationElementHandler<Property, CodeGeneration.Property>
            {
                private readonly Interface @interface;

                public PropertyHandler(Interface @interface)
                { this.@interface = @interface; }

                /// <summary>
                /// Read-only if any source is. A null type means no API type was found, so the
                /// member falls back to the first source's type name and is marked unsupported.
                /// </summary>
                public override Property Create(IEnumerable<Pair<ObjectDefinition, CodeGeneration.Property>> properties,
                    string name, Type type)
                {
                    var prop = properties.First().Second;
                    var isReadOnly = properties.Any(p => IsReadOnly(p.First, p.Second));
                    var customType = type != null;
                    if (!customType)
                        type = new CSharpType(prop.TypeName);

                    return new Property(
                        owner: this.@interface,
                        name: name,
                        modelProperties: properties.Select(p => p.Second),
                        type: type,
                        isReadOnly: isReadOnly,
                        isSupported: customType);
                }

                public override Interface GetAPIType(CodeGeneration.Property prop)
                { return this.@interface.api.GetObjectPropertyType(prop); }

                /// <summary>
                /// Covers own, inherited and expression properties not ignored by this interface;
                /// duplicate API names are reported on standard error and the first wins.
                /// </summary>
                public override Dictionary<string, CodeGeneration.Property> GetElementsByModelAPIName(ObjectDefinition obj)
                {
                    var props = obj.AllPropertiesIncludingBase
                        .Concat(obj.SelfAndInheritedExpressions)
                        .Where(p => !@interface.ShouldIgnore(p))
                        .Distinct()
                        .ToArray();

                    var result = new Dictionary<string, CodeGeneration.Property>();
                    foreach (var prop in props)
                    {
                        var name = GetModelAPIName(prop);
                        CodeGeneration.Property duplicate;
                        if (result.TryGetValue(name, out duplicate))
                            Console.Error.WriteLine("Duplicate property '" + name + "' found in " + obj.FullName + ": " + prop.Name + ", " + duplicate.Name);
                        else
                            result.Add(name, prop);
                    }
                    return result;
                }

                /// <summary>
                /// Object references map to an API interface and other properties to a value type;
                /// either result may be null.
                /// </summary>
                public override Type GetType(CodeGeneration.Property prop)
                {
                    if (prop.IsObjectReference)
                        return @interface.api.GetObjectPropertyType(prop);
                    else
                        return @interface.api.GetNonObjectPropertyType(prop);
                }

                public override string GetModelName(CodeGeneration.Property prop)
                { return prop.Name; }

                /// <summary>
                /// Without a rename, the name comes from the display name: the possessive 's is
                /// dropped and hyphen, ampersand and space become underscores before the
                /// invalid-character and PascalCase helpers run.
                /// </summary>
                public override string GetModelAPIName(CodeGeneration.Property prop)
                {
                    var result = @interface.GetActualName(prop);
                    if (result == null)
                        result = prop.DisplayName
                            .Replace("'s", "")
                            .Replace("-", "_").Replace("&", "_").Replace(" ", "_")
                            .Replace("Espace", "ESpace") // must always match the capitalization of the ESpace enum.
                            .WithoutInvalidChars()
                            .ToPascalCase();
                    return result;
                }

                /// <summary>
                /// Read-only when flagged, managed by the model, or synthesized other than Name. On
                /// reference objects every property except Name is read-only, and Name too unless
                /// the object is a top-level referenceable or reference element.
                /// </summary>
                private bool IsReadOnly(ObjectDefinition actualPropOwner, CodeGeneration.Property prop)
                {
                    var isReadOnly = prop.IsReadOnly || prop.IsManagedByModel ||
                        (prop.IsSynthesized && prop.Name != "Name");
                    if (!isReadOnly && ModelAPI.IsReferenceObject(actualPropOwner))
                        isReadOnly = prop.Name != "Name"
                            || (!(actualPropOwner.Implements("ITopLevelReferenceableElement") || actualPropOwner.Implements("ITopLevelReferenceElement")));

                    return isReadOnly;
                }

                public override bool TypeIsObjectReference(CodeGeneration.Property prop)
                { return prop.IsObjectReference; }
            }

            private class ChildHandler : CodeGenerationElementHandler<Child, CodeGeneration.Child>
            {
                private readonly Interface @interface;

                public ChildHandler(Interface @interface)
                { this.@interface = @interface; }

                /// <summary>
                /// Children are read-only under the Reference object, when auto-created, when
                /// managed by the model, or on any reference object.
                /// </summary>
                private bool IsReadOnly(ObjectDefinition actualChildOwner, CodeGeneration.Child child)
                {
                    return child.Owner.ObjectId == ModelObjects.Reference ||
                        child.AutoCreate ||
                        child.IsManagedByModel ||
                        ModelAPI.IsReferenceObject(actualChildOwner);
                }

                /// <summary>
                /// Individual elements are exposed only when every source child's customization
                /// asks for it; a null type falls back to the first child's element type name and
                /// marks the child unsupported.
                /// </summary>
                public override Child Create(IEnumerable<Pair<ObjectDefinition, CodeGeneration.Child>> children,
                    string name, Type type)
                {
                    var isReadOnly = children.Any(p => IsReadOnly(p.First, p.Second));
                    var customType = type != null;
                    var exposeIndividualElements = children.All(c => this.@interface.GetCustomization(c.Second)?.ExposeIndividualElements == true);
                    if (!customType)
                        type = new CSharpType(children.First().Second.ElementTypeName);

                    return new Child(
                        owner: this.@interface,
                        name: name,
                        modelChildren: children.Select(c => c.Second),
                        elementType: type,
                        isReadOnly: isReadOnly,
                        isSupported: customType,
                        exposeIndividualElements: exposeIndividualElements);
                }

                /// <summary>
                /// When the element has no API interface but the child exposes individual elements,
                /// the action signature interface is used as the element type.
                /// </summary>
                public override Interface GetAPIType(CodeGeneration.Child child)
                {
                    var type = this.@interface.api.GetElementType(child);
                    if (type == null)
                        if (this.@interface.GetCustomization(child)?.ExposeIndividualElements == true)
                            type = this.@interface.api.actionSignatureInterface;

                    return type;
                }

                /// <summary>
                /// Unlike properties, a duplicate child API name throws ArgumentException.
                /// </summary>
                public override Dictionary<string, CodeGeneration.Child> GetElementsByModelAPIName(ObjectDefinition obj)
                {
                    var children = obj.AllChildrenIncludingBase.Where(c => !@interface.ShouldIgnore(c));

                    var result = new Dictionary<string, CodeGeneration.Child>();
                    foreach (var child in children)
                    {
                        var name = GetModelAPIName(child);
                        CodeGeneration.Child duplicate;
                        if (result.TryGetValue(name, out duplicate))
                            throw new ArgumentException("Duplicate child '" + name + "' found in " + obj.FullName + ": " + child.PropertyName + ", " + duplicate.PropertyName);
                        else
                            result.Add(name, child);
                    }
                    return result;
                }

                public override Type GetType(CodeGeneration.Child child)
                { return GetAPIType(child); }

                /// <summary>
                /// Children keep their model property name unless a customization renames them.
                /// </summary>
                public override string GetModelAPIName(CodeGeneration.Child child)
                { return @interface.GetActualName(child) ?? child.PropertyName; }

                public override string GetModelName(CodeGeneration.Child child)
                { return child.PropertyName; }

                public override bool TypeIsObjectReference(CodeGeneration.Child element)
                { return true; /* they must always be object references, otherwise how can they be children */ }
            }
        }

        /// <summary>
        /// Overrides read from one Property or Child element. Each bool? stays null when
        /// GetAttribute returns null, becomes true only for the exact text "true", and is false for
        /// any other value.
        /// </summary>
        internal abstract class Customization
        {
            public readonly string Name;
            public readonly bool? Ignore;
            public readonly bool? ImplementedManually;
            public readonly bool? DeclaredManually;
            public readonly bool? IsReadOnly;
            public readonly string RenameTo;
            public readonly string Type;
            public readonly string Add;

            public Customization(XElement element)
            {
                this.Name = element.Attribute(NameAttrName)?.Value;

                var ignore = element.GetAttribute(IgnoreAttrName);
                if (ignore != null)
                    Ignore = ignore == "true";

                var implementedManually = element.GetAttribute(ImplementedManuallyAttrName);
                if (implementedManually != null)
                    ImplementedManually = implementedManually == "true";

                var declaredManually = element.GetAttribute(DeclaredManuallyAttrName);
                if (declaredManually != null)
                    DeclaredManually = declaredManually == "true";

                var isReadOnly = element.GetAttribute(IsReadOnlyAttrName);
                if (isReadOnly != null)
                    IsReadOnly = isReadOnly == "true";

                this.RenameTo = element.GetAttribute(RenameToAttrName);
                this.Type = element.GetAttribute(TypeAttrName);
                this.Add = element.GetAttribute(AddAttrName);
            }
        }

        internal class PropertyCustomization : Customization
        {
            public readonly bool MustBeLocalObject;

            public PropertyCustomization(XElement element)
                : base(element)
            {
                MustBeLocalObject = element.GetBoolean(MustBeLocalObjectAttrName);
            }
        }

        /// <summary>
        /// Adds child-only options; IsSequence and UseGenericCreateMethod are nullable so an absent
        /// value keeps the default the Child constructor derives.
        /// </summary>
        internal class ChildCustomization : Customization
        {
            public readonly bool? IsSequence;
            public readonly bool? UseGenericCreateMethod;
            public readonly string CreateMethodName;
            public readonly bool ExposeIndividualElements;
            public readonly bool CreateMethodsAreDeclaredManually;

            public ChildCustomization(XElement element)
                : base(element)
            {
                var isSequence = element.GetAttribute(IsSequenceAttrName);
                if (isSequence != null)
                    this.IsSequence = isSequence == "true";

                this.UseGenericCreateMethod = element.GetNullableBoolean(UseGenericCreateMethodAttrName);
                this.CreateMethodName = element.GetAttribute(CreateMethodNameAttrName);
                this.ExposeIndividualElements = element.GetBoolean(ExposeIndividualElementsAttrName);
                this.CreateMethodsAreDeclaredManually = element.GetBoolean(CreateMethodsAreDeclaredManuallyAttrName);
            }
        }

        /// <summary>
        /// Base of every API member type: it supplies the type name and the getter and setter
        /// expressions, which subclasses refine through the cast hooks.
        /// </summary>
        public abstract class Type
        {
            public abstract string TypeName { get; }
            public virtual string CompilerTypeName { get { return null; } }

            public override string ToString()
            {
                return TypeName;
            }

            public virtual bool IsExpression { get { return false; } }

            /// <summary>
            /// Casting to object avoids calling this operator recursively; a null left side equals
            /// only null, otherwise virtual Equals decides, so CSharpType compares by name and
            /// Interface by reference.
            /// </summary>
            public static bool operator ==(Type a, Type b)
            {
                if ((object)a == null)
                    return (object)b == null;

                return a.Equals(b);
            }

            public static bool operator !=(Type a, Type b)
            { return !(a == b); }

            public override bool Equals(object obj)
            { return base.Equals(obj); }

            public override int GetHashCode()
            { return base.GetHashCode(); }

            /// <summary>
            /// Default getter is the cast prefix plus the model property name, e.g. "(MyEnum)Kind"
            /// for an enum property named Kind.
            /// </summary>
            public virtual string ValueGetter(ObjectDefinition obj, Interface.Property prop)
            { return ValueGetterCast(obj, prop) + prop.GetModelProperty(obj).Name; }

            protected virtual string ValueGetterCast(ObjectDefinition obj, Interface.Property prop)
            { return ""; }

            protected virtual string ValueSetterCast(ObjectDefinition obj, Interface.Property prop)
            { return ""; }

            /// <summary>
            /// A missing model property gives a throwing expression; Name properties go through
            /// SetName; other setters assign the cast value.
            /// </summary>
            public virtual string ValueSetter(ObjectDefinition obj, Interface.Property prop)
            {
                var modelProp = prop.GetModelProperty(obj);
                if (modelProp == null)
                    return "throw new InvalidOperationException(\"Property " + prop.Name + " is not writable\")";
                if (prop.IsNameProperty)
                    return "SetName(value)";

                return modelProp.Name + " = " + this.ValueSetterCast(obj, prop) + "value";
            }
        }

        /// <summary>
        /// Turns documentation text from the description XML into plain doc comment lines.
        /// </summary>
        internal class DocumentationHelper
        {
            /// <summary>
            /// A '&lt;br/&gt;' before a dash, optionally after spaces, becomes a newline, so
            /// "a&lt;br/&gt; - b" puts "- b" on its own line.
            /// </summary>
            private static readonly Regex breaksToNewline = new Regex(@"<br/>[^\S\n]*(?=-)");
            /// <summary>
            /// A '&lt;br/&gt;' directly before a non-space character becomes one space, e.g.
            /// "a&lt;br/&gt;b" gives "a b"; any '&lt;br&gt;' or '&lt;br/&gt;' still left afterwards
            /// is removed.
            /// </summary>
            private static readonly Regex breaksToWhiteSpace = new Regex(@"<br/>(?=\S)");
            /// <summary>
            /// Runs of two or more non-newline whitespace characters are removed entirely, not
            /// collapsed to one.
            /// </summary>
            private static readonly Regex extraWhiteSpaces = new Regex(@"[^\S\n]{2,}");
            /// <summary>
            /// Yes and No after to, is, as, if or If become true and false, e.g. "Set to Yes" gives
            /// "Set to true".
            /// </summary>
            private static readonly Regex noToBool = new Regex(@"(?<=(to|is|as|if|If)\s)No");
            private static readonly Regex yesToBool = new Regex(@"(?<=(to|is|as|if|If)\s)Yes");

            internal static string HealBools(string description)
            {
                var firstPass = yesToBool.Replace(description, "true");
                return noToBool.Replace(firstPass, "false");
            }

            internal static string HealLineBreaks(string description)
            {
                var firstPass = breaksToNewline.Replace(description, "\n");
                var secondPass = breaksToWhiteSpace.Replace(firstPass, " ");
                return secondPass.Replace("<br>", "").Replace("<br/>", "");
            }

            internal static string HealExtraWhiteSpaces(string description)
            { return extraWhiteSpaces.Replace(description, ""); }
        }

        /// <summary>
        /// Writes an indented XML report with one Class element per non-abstract, non-excluded
        /// model object in full-name order, leaving out fully supported ones when asked.
        /// </summary>
        public void WriteCoverageReport(string fileName, bool ignoreIfFullySupported)
        {
            var coverage = new XElement("Coverage");
            foreach (var obj in ModelDefinition.Objects.Values.Where(o => !o.IsAbstract && !ShouldIgnore(o)).OrderBy(o => o.FullName))
            {
                var classCoverage = GetCoverage(obj, ignoreIfFullySupported);
                if (classCoverage != null)
                    coverage.Add(classCoverage);
            }
            using (var writer = XmlWriter.Create(fileName, new XmlWriterSettings { Indent = true }))
                coverage.WriteTo(writer);
        }

        /// <summary>
        /// Only IBasicType is treated as a leaf here, whatever its subinterfaces.
        /// </summary>
        private bool TreatAsLeafInterface(Interface itf)
        {
            return "IBasicType".IsOneOf(itf.Name);
        }

        /// <summary>
        /// Reference objects need an implemented interface without signature subinterfaces; other
        /// objects need one without any subinterface.
        /// </summary>
        private bool HasConcreteInterfaceInModelAPI(ObjectDefinition obj, IEnumerable<Interface> implementedInterfaces)
        {
            if (obj.IsReferenceObject)
                return implementedInterfaces.Any(itf => itf.IsLeafSignatureInterface || TreatAsLeafInterface(itf));
            else
                return implementedInterfaces.Any(itf => itf.IsLeaf || TreatAsLeafInterface(itf));
        }

        /// <summary>
        /// A model property counts as covered when an implemented interface ignores it on purpose
        /// or exposes a supported property sourced from it.
        /// </summary>
        private bool IsSupported(Property prop, IEnumerable<Interface> implementedInterfaces)
        {
            foreach (var iface in implementedInterfaces)
            {
                if (iface.ShouldIgnore(prop))
                    return true;
                if (iface.Properties.Any(p => p.IsSupported && p.ModelProperties?.Contains(prop) == true))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Same rule for children: ignored on purpose or backing a supported child of an
        /// implemented interface.
        /// </summary>
        private bool IsSupported(Child child, IEnumerable<Interface> implementedInterfaces)
        {
            foreach (var iface in implementedInterfaces)
            {
                if (iface.ShouldIgnore(child))
                    return true;
                if (iface.Children.Any(c => c.IsSupported && c.ModelChildren.Contains(child)))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Lists MissingProperty and MissingChild entries when the object has a concrete interface,
        /// otherwise records a reason. fullySupported=false is written only when not filtering, and
        /// a fully supported object returns null when filtering.
        /// </summary>
        private XElement GetCoverage(ObjectDefinition obj, bool ignoreIfFullySupported)
        {
            var classCoverage = new XElement("Class");
            classCoverage.AddAttribute(NameAttrName, obj.FullName);

            var reasons = new List<string>();
            bool fullySupported = true;

            var implementedInterfaces = GetImplementedInterfaces(obj);

            if (this.HasConcreteInterfaceInModelAPI(obj, implementedInterfaces))
            {
                foreach (var prop in obj.AllPropertiesIncludingBase.OrderBy(p => p.Name))
                    if (!IsSupported(prop, implementedInterfaces))
                    {
                        var missingProp = classCoverage.AddElement("MissingProperty");
                        missingProp.AddAttribute(NameAttrName, prop.Name);
                        fullySupported = false;
                    }
                foreach (var child in obj.AllChildrenIncludingBase.OrderBy(c => c.PropertyName))
                    if (!IsSupported(child, implementedInterfaces))
                    {
                        var missingChild = classCoverage.AddElement("MissingChild");
                        missingChild.AddAttribute(NameAttrName, child.PropertyName);
                        fullySupported = false;
                    }
            }
            else
            {
                reasons.Add("has no concrete interface");
                fullySupported = false;
            }

            if (!fullySupported)
            {
                if (!ignoreIfFullySupported)
                    classCoverage.AddAttribute("fullySupported", false);
                if (reasons.Any())
                    classCoverage.AddAttribute("reasons", reasons.StrCat("; "));
            }
            else if (ignoreIfFullySupported)
                return null;

            return classCoverage;
        }
    }
}
