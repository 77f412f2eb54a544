/*
 * Holds one extension model in memory: its identity attributes, its actions, structures, entities,
 * resources and technologies, and a fixed set of basic types indexed both by CLR type and by xif
 * type name. An instance is either built fresh from a name, activation code and optional key, or
 * rebuilt from xif bytes by Load, which resolves type references after every structure and entity
 * exists. Save writes the same collections back through XifUtils. List types and anonymous
 * structures are shared per element type or attribute set through the GetOrCreate methods. Child
 * keys come from NewKey, which is random unless the extension was created with an explicit key.
 */
using BridaNia.Model.Enumerations;
using BridaNia.Model.Extensions;
using BridaNia.Model.ModelFeatures;
using BridaNia.Model.Implementation.Extensions.Xif;
using BridaNia.MetaModel;
using BridaNia.FrameworkExtensions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using BridaNia.RuntimeCommon;
using System.Diagnostics.CodeAnalysis;

namespace BridaNia.Model.Implementation.Extensions.ModelAPI.V1 {
    internal class Extension : IExtension, IExtensionObjectParent {

        public IKey Key { get; }
        IKey IExtensionObjectParent.ObjectKey { get { return Key; } }

        private string name;
        public string Name {
            get { return name; }
            // Every assigned name, including the one read in Load, goes through FixName before it
            // is stored.
            set { name = value.FixName(); }
        }

        public string Description { get; set; }

        public string ActivationCode { get; private set; }

        public CreatedByTool CreatedByTool { get; set; }

        public Version Version { get; private set; }

        public IEnumerable<IAction> Actions { get { return actions; } }
        public IEnumerable<IEntity> Entities { get { return entities; } }
        public IEnumerable<IStructure> Structures { get { return structures; } }
        public IEnumerable<IExtensionResource> Resources { get { return resources; } }

        public IBasicType TextType { get; private set; }
        public IBasicType IntegerType { get; private set; }
        public IBasicType LongIntegerType { get; private set; }
        public IBasicType DecimalType { get; private set; }
        public IBasicType BooleanType { get; private set; }
        public IBasicType DateTimeType { get; private set; }
        public IBasicType DateType { get; private set; }
        public IBasicType TimeType { get; private set; }
        public IBasicType PhoneNumberType { get; private set; }
        public IBasicType EmailType { get; private set; }
        public IBasicType BinaryDataType { get; private set; }
        public IBasicType CurrencyType { get; private set; }
        public IType ObjectType { get; private set; }
        public IBasicType TextIdentifierType { get; private set; }
        public IBasicType IntegerIdentifierType { get; private set; }
        public IBasicType LongIntegerIdentifierType { get; private set; }

        private readonly List<Action> actions = new List<Action>();
        private readonly List<Entity> entities = new List<Entity>();
        private readonly List<Structure> structures = new List<Structure>();
        private readonly List<Resource> resources = new List<Resource>();
        private readonly List<Technology> technologies = new List<Technology>();
        private readonly List<ListType> listTypes = new List<ListType>();
        private readonly List<AnonymousStructure> anonStructures = new List<AnonymousStructure>();
        private readonly Dictionary<System.Type, Type> cSharpToXifType = new Dictionary<System.Type, Type>();
        private readonly Dictionary<string, Type> stringToXifType = new Dictionary<string, Type>();

        private IModelFeaturesManager modelFeaturesManager = null;
        /// <summary>
        /// Created lazily on first access; Load and Save cast it to the concrete
        /// ModelFeaturesManager, so both rely on this getter rather than the field.
        /// </summary>
        public IModelFeaturesManager ModelFeaturesManager {
            get {
                if (modelFeaturesManager == null) {
                    modelFeaturesManager = new ModelFeaturesManager(this);
                }
                return modelFeaturesManager;
            }
        }

        private Version lastUpgradeVersion;

        /// <summary>
        /// True only when the extension was created with an explicit key; an extension rebuilt from
        /// xif always uses random keys for new children.
        /// </summary>
        private readonly bool useDeterministicKeys;

        /// <summary>
        /// Order matters for the CLR lookup: only the first type registered for each CLR type
        /// enters cSharpToXifType, so typeof(DateTime) maps to DateTimeType rather than TimeType,
        /// typeof(string) to TextType and typeof(int) to IntegerType.
        /// </summary>
        private void CreateTypes() {
            TextType = CreateType(typeof(string), "rtText");
            IntegerType = CreateType(typeof(int), "rtInteger");
            LongIntegerType = CreateType(typeof(long), "rtLongInteger");
            DecimalType = CreateType(typeof(decimal), "rtDecimal");
            BooleanType = CreateType(typeof(bool), "rtBoolean");
            DateTimeType = CreateType(typeof(DateTime), "rtDateTime");
            TimeType = CreateType(typeof(DateTime), "rtTime");
            DateType = CreateType(typeof(DateTime), "rtDate");
            PhoneNumberType = CreateType(typeof(string), "rtPhoneNumber");
            EmailType = CreateType(typeof(string), "rtEmail");
            BinaryDataType = CreateType(typeof(byte[]), "rtBinaryData");
            CurrencyType = CreateType(typeof(decimal), "rtCurrency");
            ObjectType = CreateType(typeof(object), "rtObject");
            TextIdentifierType = CreateType(typeof(string), "rtEntityReferenceText");
            IntegerIdentifierType = CreateType(typeof(int), "rtEntityReference");
            LongIntegerIdentifierType = CreateType(typeof(long), "rtEntityReferenceLongInteger");
        }

        private IBasicType CreateType(System.Type cSharpType, String xifType) {
            var type = new BasicType(this, cSharpType, xifType);
            // Later registrations of the same CLR type are skipped, but every xif name must be
            // unique because Dictionary.Add throws on a duplicate.
            if (!cSharpToXifType.ContainsKey(cSharpType)) {
                cSharpToXifType.Add(cSharpType, type);
            }
            stringToXifType.Add(xifType, type);
            return type;
        }

        /// <summary>
        /// Returns null for any CLR type not registered in CreateTypes, since TryGetValue leaves
        /// the out value at its default.
        /// </summary>
        public IType GetExtensionType(System.Type type) {
            Type result;
            cSharpToXifType.TryGetValue(type, out result);
            return result;
        }

        /// <summary>
        /// The basic types must exist before Load runs, because the type resolver used during
        /// loading looks names up in stringToXifType.
        /// </summary>
        private Extension() {
            CreateTypes();
            lastUpgradeVersion = MetaModel.LastUpgradeVersion.Value;
        }

        public Extension(string name, string activationCode, IKey key) : this() {
            KeyServices.CheckIsNotReservedKey(key);
            // Set before the technologies below are created, since NewKey reads this flag.
            this.useDeterministicKeys = key != null;
            Name = name;
            ActivationCode = activationCode;
            // Key is assigned before the default technologies are added, so any key derived from
            // the parent key sees the final value.
            Key = key ?? KeyServices.NewKey();

            technologies.Add(new Technology(this, "Technology1", "BridaNia.IntegrationStudio.Plugin.Net.Core"));
            technologies.Add(new Technology(this, "Technology2", "BridaNia.IntegrationStudio.Plugin.UserDefined.Core"));
        }

        public Extension(byte[] xif) : this() {
            this.useDeterministicKeys = false;
            // Only the root key is read here; every other attribute and collection is filled by
            // Load.
            var root = XifUtils.ReadXif(xif).Root;
            Key = KeyServices.ParseKey(root.GetAttribute("Key"));
            Load(root);
        }

        public void Save(String path, bool addEntryToVersionHistory) {
            // The file at path is overwritten with the full xif produced by the byte-array Save.
            File.WriteAllBytes(path, Save(addEntryToVersionHistory));
        }

        private void Load(XElement root) {
            var typeSetters = new List<System.Action>();
            // Called by children as they load. An element with no Type attribute is left
            // untouched; a basic type name is resolved at once; anything else is queued, because
            // it may refer to an entity or structure that has not been read yet.
            TypeResolver setType = (element, setter) => {
                var xifTypeName = element.GetAttribute("Type");
                if (xifTypeName == null) return;
                Type extensionType;
                if (stringToXifType.TryGetValue(xifTypeName, out extensionType)) {
                    setter(extensionType);
                }
                else {
                    // Type is probably a table, structure or listType; we need everything loaded to check that
                    var xifRecordType = element.GetAttribute("RecordType");
                    // The record type is captured now so the deferred call can resolve list and
                    // anonymous structure types later.
                    typeSetters.Add(() => setter(InnerResolveType(xifTypeName, xifRecordType)));
                }
            };
            Name = root.GetAttribute("Name");
            Description = root.GetAttribute("Description");
            ActivationCode = root.GetAttribute("ActivationCode");
            root.GetAttribute<CreatedByTool>("CreatedByTool", (v) => CreatedByTool = v);
            // Version and LastUpgradeVersion are set through callbacks, so lastUpgradeVersion
            // keeps the value from the constructor unless the callback assigns it.
            root.GetAttribute("Version", (fileVersion) => Version = fileVersion);
            root.GetAttribute("LastUpgradeVersion", (fileLUV) => lastUpgradeVersion = fileLUV);
            root.LoadChildren(resources, "Resources",
                element => new Resource(this, element)
            );
            root.LoadChildren(actions, "Actions",
                element => new Action(this, element, setType)
            );
            root.LoadChildren(structures, "Structures",
                element => new Structure(this, element, setType)
            );
            // Entities load after structures, but neither can be referenced until both lists are
            // complete, which is why non-basic types wait for the deferred setters.
            root.LoadChildren(entities, "Entities",
                element => new Entity(this, element, setType)
            );
            root.LoadChildren(technologies, "Technologies",
                element => new Technology(this, element)
            );

            ((ModelFeaturesManager)ModelFeaturesManager).Load(root);

            // Runs last, once every named record type is present; an unresolvable type throws
            // InvalidOperationException from InnerResolveType here.
            typeSetters.Apply(s => s());
        }

        public byte[] Save(bool addEntryToVersionHistory) {
            var element = new XElement("Extension");
            element.CreateAttribute("Key", Key.SerializeToString(false));
            element.CreateAttribute("Name", this.Name);
            element.CreateAttribute("ApplicationServerType", "NET");
            element.CreateAttribute("Database", "All");
            element.CreateAttribute("System", false);
            element.CreateAttribute("Valid", true);
            element.CreateAttribute("Description", this.Description);
            // The stored upgrade version is combined with the model features currently in use, so
            // the written value depends on feature usage as well as on lastUpgradeVersion.
            element.CreateAttribute("LastUpgradeVersion",
                lastUpgradeVersion.ToEffectiveLUV(this.ModelFeaturesManager.GetAllModelFeaturesUsages().Select(m => ModelFeatureConversions.ToMetaModelFeature(m))));
            // The written Version is the assembly version of this class, not the Version property
            // read in Load.
            element.CreateAttribute("Version", typeof(Extension).GetTypeAssemblyVersion());
            element.CreateAttribute("ActivationCode", ActivationCode);
            // Stamped with the current UTC time on every save, so two saves of an unchanged model
            // give different bytes.
            element.CreateAttribute("LastModifiedUTC", DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss",Constants.DateTimeFormatProvider));
            element.CreateAttribute("CreatedByTool", CreatedByTool);
            // Children are written in the same order Load reads them, each list in its insertion
            // order.
            element.SaveChildren(resources, "Resources");
            element.SaveChildren(actions, "Actions");
            element.SaveChildren(structures, "Structures");
            element.SaveChildren(entities, "Entities");
            element.SaveChildren(technologies, "Technologies");

            ((ModelFeaturesManager)ModelFeaturesManager).Save(element);

            return XifUtils.SaveXif(new XDocument(element));
        }

        internal void CheckNonRepeatedKey(IKey key) {
        }

        /// <summary>
        /// The new object is appended, so creation order is the order in which it is saved.
        /// </summary>
        public IAction CreateAction(string name, IKey key) {
            this.CheckNonRepeatedKey(key);
            var action = new Action(this, name, key);
            actions.Add(action);
            return action;
        }

        public IStructure CreateStructure(string name, IKey key) {
            this.CheckNonRepeatedKey(key);
            var structure = new Structure(this, name, key);
            structures.Add(structure);
            return structure;
        }

        public IEntity CreateEntity(string name, IKey key) {
            this.CheckNonRepeatedKey(key);
            var entity = new Entity(this, name, key);
            entities.Add(entity);
            return entity;
        }

        public IExtensionResource CreateResource(string filename, byte[] content, IKey key) {
            this.CheckNonRepeatedKey(key);
            var resource = new Resource(this, filename, content, key);
            resources.Add(resource);
            return resource;
        }

        #region IDisposable Support
        public void Dispose() {
            // Nothing to dispose, but needed for API compatibility
        }
        #endregion

        /// <summary>
        /// Resolved from the service provider on each access rather than cached.
        /// </summary>
        private static IKeyServices KeyServices {
            get {
                return ServicesProvider.Instance.GetService<IKeyServices>();
            }
        }

        /// <summary>
        /// Returns null instead of throwing when nothing matches. Checks run in order: basic type
        /// name; a name starting with "bt" as an entity identifier type; a serialized structure or
        /// entity key; "rtRecordList" whose record type is itself resolvable; and finally an
        /// anonymous structure. For example, "rtRecordList" with a structure's key as record type
        /// resolves the key recursively and returns the shared list type of that structure.
        /// </summary>
        private Type InnerTryResolveType(String xifType, String xifRecordType) {
            Type result;
            // Primitive type
            if (stringToXifType.TryGetValue(xifType, out result)) return result;
            // Table
            if (xifType.StartsWith("bt")) {
                result = (Type)entities.FirstOrDefault(e => e.IdentifierTypeXifName == xifType)?.IdentifierType;
                // A "bt" name is treated as definitive, so a missing entity throws here instead of
                // falling through to the later checks.
                if (result == null) throw new InvalidOperationException("Couldn't find entity with key " + xifType);
                return result;
            }
            // Structure or Entity
            var namedType = AllNamedRecordTypes.FirstOrDefault(t => t.ObjectKey.SerializeToString(false) == xifType);
            if (namedType != null) return namedType;
            // List of structure/table
            if (xifType == "rtRecordList") {
                var innerType = InnerTryResolveType(xifRecordType, null);
                if (innerType != null) {
                    return (Type)GetOrCreateListType(innerType);
                }
            }
            // Otherwise it will only be anonymous structure (rtRecord)
            if (xifRecordType == null) return null;
            var anonStruct = ResolveAnonymousStructure(xifRecordType);
            if (anonStruct != null) {
                if (xifType == "rtRecord") return (Type)anonStruct;
                if (xifType == "rtRecordList") return (Type)GetOrCreateListType(anonStruct);
            }
            return null;
        }
        private Type InnerResolveType(String xifType, String xifRecordType) {
            var result = InnerTryResolveType(xifType, xifRecordType);
            if (result != null) return result;
            throw new InvalidOperationException("Unable to resolve type " + xifType + " " + xifRecordType);
        }
        private IAnonymousStructure ResolveAnonymousStructure(String xifRecordType) {
            // Each space-separated part becomes one attribute with an empty name and the named
            // record type its key refers to. For example, two parts give a two-attribute anonymous
            // structure, shared with any existing one that matches.
            var attributes = xifRecordType.Split(' ').Select(p => Tuple.Create(string.Empty, (IType)ResolveNamedRecordType(p))).ToList();
            return GetOrCreateAnonymousStructure(attributes);
        }
        private NamedRecordType ResolveNamedRecordType(String recordTypePart) {
            // The key is the text before the first comma, so each part must contain a comma; a key
            // that matches nothing yields a null attribute type.
            var key = recordTypePart.Substring(0, recordTypePart.IndexOf(','));
            return AllNamedRecordTypes.FirstOrDefault(r => r.ObjectKey.SerializeToString(false) == key);
        }
        private IEnumerable<NamedRecordType> AllNamedRecordTypes {
            // Structures come before entities, so on a key clash FirstOrDefault returns the
            // structure.
            get { return structures.Cast<NamedRecordType>().Concat(entities); }
        }

        /// <summary>
        /// Lists are shared by element type, compared by reference, so repeated calls with the same
        /// element return the same ListType.
        /// </summary>
        public IListType GetOrCreateListType(IType elementType) {
            var result = listTypes.FirstOrDefault(t => t.ElementType == elementType);
            if (result == null) {
                result = new ListType(this, (Type)elementType);
                listTypes.Add(result);
            }
            return result;
        }
        public IAnonymousStructure GetOrCreateAnonymousStructure(IEnumerable<Tuple<string, IType>> attributes) {
            // Matching is delegated to AnonymousStructure.Matches; a new structure is created and
            // kept only when none matches.
            var result = anonStructures.FirstOrDefault(t => t.Matches(attributes));
            if (result == null) {
                result = new AnonymousStructure(this, attributes);
                anonStructures.Add(result);
            }
            return result;
        }
        public IAnonymousStructure GetOrCreateAnonymousStructure(params Tuple<string, IType>[] attributes) {
            return GetOrCreateAnonymousStructure(attributes.AsEnumerable());
        }

        /// <summary>
        /// A random key is used when keys are not deterministic or the parent has no collection for
        /// this kind of child. Otherwise the key is built from the parent key, the child's class
        /// name, and either its name or the sorted keys of the existing siblings. For example, a
        /// named Action "Foo" under an extension keyed K uses the values K, "Action", "Foo".
        /// </summary>
        public IKey NewKey(IExtensionObjectParent parent, ExtensionObject newElement, string newElementName) {
            if (!useDeterministicKeys) return KeyServices.NewKey();
            var children = parent.GetChildCollection(newElement);
            if (children == null) return KeyServices.NewKey();
            var identifier = new List<object>() { parent.ObjectKey, newElement.GetType().Name };
            if (newElementName == null) {
                var keys = new List<IKey>();
                foreach (IExtensionObject o in children) {
                    keys.Add(o.ObjectKey);
                }
                // Sorting makes the unnamed case independent of list order; the new element is not
                // yet in the collection when its key is built.
                identifier.AddRange(keys.OrderBy(k => k));
            }
            else { identifier.Add(newElementName); }
            return KeyServices.NewKeyBasedOn(identifier.ToArray());
        }

        Extension IExtensionObjectParent.Extension { get { return this; } }

        /// <summary>
        /// Only these five kinds have a collection here; any other child gets null, which makes
        /// NewKey fall back to a random key and makes Delete throw.
        /// </summary>
        public IList GetChildCollection(ExtensionObject child) {
            if (child is Action) return actions;
            if (child is Structure) return structures;
            if (child is Entity) return entities;
            if (child is Resource) return resources;
            if (child is Technology) return technologies;
            return null;
        }

        /// <summary>
        /// Reads only the root attribute, without building an Extension or loading any children.
        /// </summary>
        public static String GetActivationCode(byte[] xif) {
            return XifUtils.ReadXif(xif).Root.GetAttribute("ActivationCode");
        }
    }
}
