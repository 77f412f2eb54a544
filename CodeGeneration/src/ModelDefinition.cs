/*
 * Loads the model definition from XML resources embedded in the executing assembly into static
 * lookup tables and object definitions that code generation reads. Load resets every table and
 * seeds fixed entries. It then parses enumerations, interfaces, object definitions and built-in
 * functions, and runs ordered initialisation passes over every object; a repeated call whose
 * arguments match the stored ones returns early. The Objects property refuses access until the
 * definitions are populated, and ModelFeatures throws until an optional feature status file has
 * been merged with the embedded list of known features. Callers can also propagate derived and
 * implemented types on demand, register child collections, and build a sorted Model snapshot.
 */
namespace CodeGeneration
{

    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Xml.Linq;
    using System.Xml.XPath;
    using BridaNia.Model.Checker;
    using BridaNia.RuntimeCommon;

    /// <summary>
    /// Useful definitions of the model.
    /// </summary>
    public static class ModelDefinition
    {

        /// <summary>
        /// Hash version of compilation unit hash algorithm. This value is appended to the
        /// the codegen type hash application to enforce C# recompilation whenever a new
        /// hash algorithm is used.
        /// </summary>
        public static readonly int CompilationUnitHashVersion = 0;

        /// <summary>
        /// Hook signature: receives each resource's manifest path and its parsed root element, so
        /// internal code can alter the XML before it is turned into definitions.
        /// </summary>
        internal delegate void TweakLoadedResourceDelegate(string resourcePath, XElement element);

        /// <summary>
        /// Replaced by every non-reused Load with the caller's set, or an empty one. When not
        /// loading for the compiler, each name must be an object or interface and must not be an
        /// expression.
        /// </summary>
        public static HashSet<string> TypesForESpaceElementSelector;

        private const string EnumerationsResourcePath = "CodeGeneration.Definitions.Enumerations.xml";
        private const string ObjectDefinitionsResourcePath = "CodeGeneration.Definitions.ObjectDefinitions.xml";
        private const string InterfaceDefinitionsResourcePath = "CodeGeneration.Definitions.InterfaceDefinitions.xml";
        private const string BuiltinFunctionsResourcePath = "CodeGeneration.Definitions.BuiltinFunctions.xml";
        private const string EspaceTreeFoldersWithSubfoldersResourcePath = "CodeGeneration.Definitions.EspaceTreeFoldersWithSubfolders.xml";
        private const string ModelFeaturesResourcePath = "CodeGeneration.Definitions.ModelFeatures.xml";

        /// <summary>
        /// Stored by Load and compared by LoadedModelCanBeReused; a null argument on a later Load
        /// keeps the stored value.
        /// </summary>
        public static Naming Naming;
        public static bool ForCompiler; // this must be public because at least one compiler extension uses it
        /// <summary>
        /// Remembered only so the reuse check can tell whether a later Load names the same status
        /// file.
        /// </summary>
        private static string featureStatusFilePath;

        /// <summary>
        /// Kept apart from the public field, so the reuse check compares against exactly what Load
        /// received even if the public set is reassigned.
        /// </summary>
        private static HashSet<string> initialTypesForESpaceElementSelector;

        private static bool forExtensions;

        /// <summary>
        /// Keyed by FullName and filled by PopulateObjects, which throws on a duplicate name; every
        /// initialisation pass in Load iterates its values.
        /// </summary>
        private static OrderRespectingDictionary<string, ObjectDefinition> objects;

        /// <summary>
        /// Filled alongside objects, keyed by ObjectId; GetObject(ModelObjects) reads it directly.
        /// </summary>
        private static Dictionary<ModelObjects, ObjectDefinition> objectsById;

        public static Dictionary<string, InterfaceDefinition> Interfaces;
        public static Dictionary<string, Enumeration> Enumerations;

        public static List<BuiltinFunctionGroup> BuiltinFunctionGroups;

        public static List<string> ESpaceTreeFoldersWithSubfolders;

        public static Dictionary<string, string> TagNames;
        public static Dictionary<string, string> DisplayNames;
        public static Dictionary<string, string> Names;
        public static Dictionary<string, string> Icons;
        public static Dictionary<string, string> RuntimePropertyNames;
        public static Dictionary<string, string> AttributeNames;
        public static Dictionary<string, string> PropertyNames;
        public static Dictionary<string, string> PropertyDisplayNames;
        public static Dictionary<string, string> PropertyIcons;
        public static Dictionary<string, string> PropertyGroups;
        public static Dictionary<string, string> CollectionNames;
        /// <summary>
        /// Keyed by collection name with invalid characters removed; each entry accumulates the
        /// element types of every child registered under that name.
        /// </summary>
        public static Dictionary<string, HashSet<ObjectDefinition>> CollectionElementTypes;
        public static Dictionary<string, string> ExpressionNames;
        public static Dictionary<string, string> SQLExpressionNames;
        public static Dictionary<string, string> JavascriptExpressionNames;
        public static Dictionary<string, string> LightweightExpressionNames;
        /// <summary>
        /// Load forces the "TextResources" entry to false after all objects are initialised.
        /// </summary>
        public static Dictionary<string, bool> CacheableCollectionIndices;
        public static HashSet<Pair<string, string>> SequenceCollectionIndices;
        public static Dictionary<string, bool> CollectionIndicesExcludedFromSignature;
        public static Dictionary<string, bool> CollectionIndicesIncludedInCompatibilitySignature;

        public static HashSet<Pair<string, string>> SingletonChildCollections;

        // ESpace tree
        public static Dictionary<string, string> ESpaceTreeFolders;
        /// <summary>
        /// Load seeds a single "All" tab.
        /// </summary>
        public static Dictionary<string, string> ESpaceTreeTabs;

        // scope tree
        public static Dictionary<string, string> ScopeTreeFolders;

        public static HashSet<string> ExpressionsThatHaveDependentRuntimeProperties;
        /// <summary>
        /// Created empty by each Load and keyed by an object paired with a property name.
        /// </summary>
        public static Dictionary<Pair<ObjectDefinition, string>, string> OriginalPropertyNames;
        public static HashSet<Pair<ObjectDefinition, string>> ReferencePropertyNames;

        // when loaded this field will point to the list containing all the extra classes to be included with the models.
        public static IList<string> SoftwareUnitClasses;

        /// <summary>
        /// Copied into SoftwareUnitClasses at the start of every non-reused Load, in this order.
        /// </summary>
        public static IEnumerable<string> ExtraSoftwareUnitClasses = new List<string> {
            "None",
            "MTEntity",
            "StaticEntity",
            "StaticEntityAttribute",
            "ExtensionAction",
            "ExtensionAction",
            "UserFunctionCall",
            "ResourceUsage"};

        /// <summary>
        /// Holds the failure from TryLoadModelFeatures, so later reads of ModelFeatures rethrow it
        /// instead of the generic not-loaded message.
        /// </summary>
        private static Exception loadModelFeaturesException;
        private static List<ModelFeatureDefinition> modelFeatures;
        /// <summary>
        /// Returns the list only after a successful feature load. Otherwise it rethrows the stored
        /// load failure, or, when no status file path was given, throws an
        /// InvalidOperationException that points at the Load parameter.
        /// </summary>
        public static IEnumerable<ModelFeatureDefinition> ModelFeatures
        {
            get
            {
                if (modelFeatures == null)
                {
                    if (loadModelFeaturesException != null)
                    {
                        throw loadModelFeaturesException;
                    }
                    else
                    {
                        throw new InvalidOperationException("Model features have not been loaded.\nPlease make sure that you provided a non-null and valid value for the " +
                            "featureStatusFilePath parameter of the ModelDefinition.Load method.");
                    }
                }
                else
                {
                    return modelFeatures;
                }
            }
        }

        /// <summary>
        /// "NotNeeded" is accepted without consulting the features. Any other id must match exactly
        /// one loaded feature: none throws, and SingleOrDefault also throws on duplicates. The
        /// result is the negation of PredatesContinuousDelivery. Because ModelFeatures throws when
        /// nothing is loaded, this requires a status file to have been given to Load.
        /// </summary>
        public static bool IsNormalModelFeature(string modelFeature)
        {
            if (modelFeature == "NotNeeded")
                return true;

            ModelFeatureDefinition feature = ModelFeatures.SingleOrDefault(f => f.Id == modelFeature);
            if (feature == null)
                throw new Exception("The model feature " + modelFeature + " does not exist.");

            return !feature.PredatesContinuousDelivery;
        }

        /// <summary>
        /// Gets the ObjectDefinition of the AbstractObject
        /// </summary>
        public static ObjectDefinition AbstractObject => ModelObjects.AbstractObject.ObjectDefinition();

        /// <summary>
        /// Runs the callback on every object, pass after pass, until a whole pass returns true for
        /// all of them, reaching a fixed point. A single false anywhere forces another full pass,
        /// so a callback that never settles keeps the loop running.
        /// </summary>
        private static void Propagate(Func<ObjectDefinition, bool> objMethodToCall)
        {
            bool done;
            do
            {
                done = true;
                foreach (var obj in objects.Values)
                    if (!objMethodToCall(obj))
                        done = false;
            }
            while (!done);
        }

        /// <summary>
        /// Set on the first Load and never cleared; it only tells the reuse check that stored
        /// parameters exist.
        /// </summary>
        private static bool alreadyLoaded = false;
        /// <summary>
        /// Reports allObjectsLoaded, which becomes true once objects and built-in functions are
        /// populated, before kind properties, reference widgets and the two init passes run.
        /// </summary>
        public static bool IsLoaded => allObjectsLoaded;

        private static bool allObjectsLoaded = false;

        /// <summary>
        /// Throws while population is in progress, for example from code run inside an
        /// ObjectDefinition constructor; callers must wait until Load has set allObjectsLoaded.
        /// </summary>
        public static OrderRespectingDictionary<string, ObjectDefinition> Objects
        {
            get
            {
                if (!allObjectsLoaded)
                    throw new InvalidOperationException("This call must be made in the Init method instead of in the constructor");
                return objects;
            }
        }

        /// <summary>
        /// Lazy iterator yielding one triplet: the names "TagNameToLocalKey" and "LocalKeyValue"
        /// plus a list pairing each concrete object's FullName with its SignatureElementIndex
        /// override value. Example: a concrete object X whose base overrides that kind property
        /// with "7" contributes ("X", "7"). The list is complete before the yield because the loop
        /// runs first. Reading Objects makes it throw before the model is loaded.
        /// </summary>
        public static IEnumerable<Triplet<string, string, IEnumerable<Pair<string, string>>>> TagNamesExtraGetters
        {
            get
            {
                var objectFullNameToSignatureIndexValue = new List<Pair<string, string>>();
                var result = Triplet.Create<string, string, IEnumerable<Pair<string, string>>>(
                    "TagNameToLocalKey",
                    "LocalKeyValue",
                    objectFullNameToSignatureIndexValue);

                foreach (var obj in Objects.Values)
                {
                    if (obj.IsAbstract)
                        // only concrete objects can have a signature index value
                        continue;

                    // Recursively search for the kind property override in parent's kind properties too
                    // Kind properties can be defined in any parent class
                    ObjectDefinition current = obj;
                    KindPropertyOverride kpo = null;

                    // Walks from the object up its base chain, and the nearest override wins. If
                    // neither the object nor any base overrides the property, the loop ends at a
                    // null base and the object is left out. SingleOrDefault throws if one level
                    // declares two such overrides.
                    while (kpo == null && current != null)
                    {
                        kpo = current.KindPropertiesOverrides
                            .Where(kpo2 => kpo2.KindProperty.Name == "SignatureElementIndex")
                            .SingleOrDefault();

                        current = current.GetBaseTypeObject();
                    }

                    if (kpo != null)
                        objectFullNameToSignatureIndexValue.Add(Pair.Create(obj.FullName, kpo.Value));
                }

                yield return result;
            }
        }

        public static ObjectDefinition ESpace => ModelObjects.ESpace.ObjectDefinition();

        /// <summary>
        /// Reads an embedded resource by manifest name, parses it, then passes it through
        /// TweakLoadedResource when a hook is set. GetManifestResourceStream returns null for an
        /// unknown name, which makes XElement.Load throw.
        /// </summary>
        private static XElement LoadResource(string resourcePath)
        {
            var assembly = Assembly.GetExecutingAssembly();
            XElement result = null;
            using (var resource = assembly.GetManifestResourceStream(resourcePath))
            {
                result = XElement.Load(resource);
            }

            TweakLoadedResource?.Invoke(resourcePath, result);

            return result;
        }

        /// <summary>
        /// Null unless internal code installs a hook; it affects only resources read through
        /// LoadResource, not GetModelFeaturesXml.
        /// </summary>
        internal static TweakLoadedResourceDelegate TweakLoadedResource
        {
            get;
            set;
        }

        /// <summary>
        /// Builds the whole model in a fixed order: reset tables and seed fixed entries, read the
        /// four resources, optionally load features, parse enumerations and interfaces, initialise
        /// interfaces, populate objects and built-ins, then run kind properties, reference widgets,
        /// init pass 1, init pass 2 and dependencies. Each stage relies on every object having
        /// finished the previous one.
        /// </summary>
        public static void Load(Naming naming, bool forCompiler, string featureStatusFilePath = null, Func<HashSet<string>> getTypesForESpaceElementSelector = null, bool forExtensions = false)
        {
            if (LoadedModelCanBeReused(naming, forCompiler, featureStatusFilePath, getTypesForESpaceElementSelector, forExtensions))
            {
                // Do not recreated the model if the one in memory is the same,
                // as this is an expensive operation.
                return;
            }

            // Marks that stored parameters now exist; the values assigned just below are what the
            // next call's reuse check compares against.
            alreadyLoaded = true;

            ModelDefinition.Naming = naming;
            ModelDefinition.ForCompiler = forCompiler;
            ModelDefinition.featureStatusFilePath = featureStatusFilePath;
            ModelDefinition.forExtensions = forExtensions;
            // Cleared so Objects throws during population, and so InitTypesImplementedByChildren
            // runs again for the newly built model.
            ModelDefinition.allObjectsLoaded = false;
            typesImplementedByChildrenInitialized = false;

            objects = new OrderRespectingDictionary<string, ObjectDefinition>();
            objectsById = new Dictionary<ModelObjects, ObjectDefinition>();

            Interfaces = new Dictionary<string, InterfaceDefinition>();
            Enumerations = new Dictionary<string, Enumeration>();
            BuiltinFunctionGroups = new List<BuiltinFunctionGroup>();

            TagNames = new Dictionary<string, string>();
            DisplayNames = new Dictionary<string, string>();
            Names = new Dictionary<string, string>();
            Icons = new Dictionary<string, string>();
            RuntimePropertyNames = new Dictionary<string, string>();
            AttributeNames = new Dictionary<string, string>();
            ExpressionNames = new Dictionary<string, string>();
            SQLExpressionNames = new Dictionary<string, string>();
            JavascriptExpressionNames = new Dictionary<string, string>();
            LightweightExpressionNames = new Dictionary<string, string>();
            SoftwareUnitClasses = new List<string>();
            // A fresh list each Load, so classes added to it later do not carry over to the next
            // model.
            SoftwareUnitClasses.AddRange(ExtraSoftwareUnitClasses);

            // Dictionary.Add throws on an existing key; these seeds go into dictionaries created
            // just above, so they cannot collide.
            AttributeNames.Add("Key", "Key");
            TagNames.Add("Key", "Key");
            AttributeNames.Add("HasChildren", "HasChildren");
            AttributeNames.Add("Count", "Count");
            AttributeNames.Add("GeneralHash", "GeneralHash");
            AttributeNames.Add("CompilationHash", "CompilationHash");
            AttributeNames.Add("CompilationInterfaceHash", "CompilationInterfaceHash");
            AttributeNames.Add("DebuggerHash", "DebuggerHash");
            AttributeNames.Add("IsUnused", "IsUnused");

            PropertyNames = new Dictionary<string, string>();
            PropertyDisplayNames = new Dictionary<string, string>();
            PropertyIcons = new Dictionary<string, string>();
            PropertyGroups = new Dictionary<string, string>();

            // Maps a group key to its display label; these fixed groups exist before any object
            // definition is read.
            PropertyGroups.Add("OnClick", "On Click");
            PropertyGroups.Add("OnChange", "On Change");
            PropertyGroups.Add("Events", "Events");
            PropertyGroups.Add("OnNotify", "On Notify");
            PropertyGroups.Add("HiddenProperties", "Hidden Properties");
            PropertyGroups.Add("Assignments", "Assignments");
            PropertyGroups.Add("SpecialList", "Special List");
            PropertyGroups.Add("AttributeValues", "Attribute Values");
            PropertyGroups.Add("Conditions", "Conditions");
            PropertyGroups.Add("Roles", "Roles");
            PropertyGroups.Add("AttributeSelection", "Attribute Selection");
            PropertyGroups.Add("ExtendedProperties", "Extended Properties");
            PropertyGroups.Add("Scripts", "Required Scripts");
            PropertyGroups.Add("SMSCommands", "SMS Commands");
            PropertyGroups.Add("Attributes", "Attributes");
            PropertyGroups.Add("TextResources", "Text Resources");
            PropertyGroups.Add("CSSProperties", "CSS from ");
            PropertyGroups.Add("ExampleRecord", "Example Record");
            PropertyGroups.Add("IntellectualProperty", "Intellectual Property");

            CollectionNames = new Dictionary<string, string>();
            CollectionElementTypes = new Dictionary<string, HashSet<ObjectDefinition>>();
            CacheableCollectionIndices = new Dictionary<string, bool>();
            SequenceCollectionIndices = new HashSet<Pair<string, string>>();
            CollectionIndicesExcludedFromSignature = new Dictionary<string, bool>();
            CollectionIndicesIncludedInCompatibilitySignature = new Dictionary<string, bool>();
            SingletonChildCollections = new HashSet<Pair<string, string>>();

            ESpaceTreeFolders = new Dictionary<string, string>();
            ESpaceTreeTabs = new Dictionary<string, string>();
            ScopeTreeFolders = new Dictionary<string, string>();
            // BEGIN of static folders
            ScopeTreeFolders.Add("Event", "Event");
            ScopeTreeFolders.Add("Preparation", "Preparation");
            ScopeTreeFolders.Add("Entities", "Entities");
            ScopeTreeFolders.Add("MetaEntities", "MetaEntities");
            ScopeTreeFolders.Add("Site", "Site");
            ScopeTreeFolders.Add("Session", "Session");
            ScopeTreeFolders.Add("Client", "Client");
            ScopeTreeFolders.Add("Timers", "Timers");
            ScopeTreeFolders.Add("Roles", "Roles");
            ScopeTreeFolders.Add("SMS", "SMS");
            ScopeTreeFolders.Add("Resources", "Resources");
            ScopeTreeFolders.Add("Scripts", "Scripts");
            ScopeTreeFolders.Add("Validations", "Validations");
            ScopeTreeFolders.Add("Images", "Images");
            // ESpaceTreeTabs starts with only the "All" tab; folders and tabs from definitions are
            // added later.
            ESpaceTreeTabs.Add("All", "All");

            ExpressionsThatHaveDependentRuntimeProperties = new HashSet<string>();

            OriginalPropertyNames = new Dictionary<Pair<ObjectDefinition, string>, string>();
            ReferencePropertyNames = new HashSet<Pair<ObjectDefinition, string>>();

            // All four resources are parsed, and passed through the tweak hook, before any
            // definition is built from them.
            XElement enumerationsXml = LoadResource(EnumerationsResourcePath);
            XElement objectsXml = LoadResource(ObjectDefinitionsResourcePath);
            XElement itfsXml = LoadResource(InterfaceDefinitionsResourcePath);
            XElement builtinFuncsXml = LoadResource(BuiltinFunctionsResourcePath);

            // Without a path, features stay unloaded and ModelFeatures throws on read. With a
            // path, any load failure is stored and propagates out of Load, ending it at this
            // point.
            if (featureStatusFilePath != null)
            {
                TryLoadModelFeatures(forCompiler, featureStatusFilePath, forExtensions);
            }

            // Dictionary.Add throws on a repeated enumeration name; interfaces below follow the
            // same rule.
            foreach (XElement secn in enumerationsXml.Elements())
            {
                var e = new Enumeration(secn);
                Enumerations.Add(e.Name, e);
            }

            foreach (XElement secn in itfsXml.Elements())
            {
                var o = new InterfaceDefinition(secn);
                Interfaces.Add(o.Name, o);
            }

            // Keeps only the "name" attribute of each direct child of that resource, in document
            // order.
            ESpaceTreeFoldersWithSubfolders = LoadResource(EspaceTreeFoldersWithSubfoldersResourcePath).Elements()
                .Select(e => e.GetAttribute("name")).ToList();

            // Interfaces are initialised before any object definition is constructed;
            // PopulateObjects then builds objects while Objects still throws.
            Interfaces.Values.Apply(itf => itf.Init());
            PopulateObjects(objectsXml);
            PopulateBuiltinFunctions(builtinFuncsXml);

            // From here, Objects, TryGetObject and GetObject(string) work, although the
            // initialisation passes below have not yet run.
            allObjectsLoaded = true;

            // Both a null factory and a factory returning null give an empty set, which makes the
            // validation below a no-op.
            var typesForESpaceElementSelector = getTypesForESpaceElementSelector?.Invoke();
            if (typesForESpaceElementSelector == null)
            {
                typesForESpaceElementSelector = new HashSet<string>();
            }

            ModelDefinition.initialTypesForESpaceElementSelector = typesForESpaceElementSelector;

            TypesForESpaceElementSelector = initialTypesForESpaceElementSelector;

            // Kind properties are initialised for every loaded object first; each reference widget
            // created below gets its own InitKindProperties call.
            foreach (var obj in objects.Values)
                obj.InitKindProperties();

            //voodoo that creates reference objects. Rely on the order these loops are made
            foreach (var obj in objects.Values.Where(obj => obj.IsDescendantOf(ModelObjects.AbstractReferenceableWidget)).ToArray())
            {
                // Objects implementing ICommentWidget get no reference widget, but may still get a
                // widget interface below.
                if (!obj.Implements("ICommentWidget"))
                    obj.CreateReferenceWidget().InitKindProperties();

                if (!StringUtils.IsEmpty(obj.WidgetInterface))
                {
                    var baseObj = obj.GetBaseTypeObject();
                    // The new interface inherits the object's implemented widget interfaces plus
                    // one base interface: the base's WidgetInterface when the base is itself a
                    // referenceable widget, otherwise "IWidget". Interfaces.Add throws if that
                    // name already exists.
                    string baseWidgetInterface = baseObj.IsDescendantOf(ModelObjects.AbstractReferenceableWidget) ?
                        baseObj.WidgetInterface :
                        "IWidget";
                    var itf = new InterfaceDefinition(obj.WidgetInterface, obj.ImplementedWidgetInterfaces.Concat(new[] { baseWidgetInterface }));
                    Interfaces.Add(itf.Name, itf);
                }
            }

            // init types (pass 1)
            foreach (ObjectDefinition obj in objects.Values)
                Init_Step1(obj);

            // init types (pass 2)
            foreach (ObjectDefinition obj in objects.Values)
                Init_Step2(obj);

            // Dependencies are set up only after both init passes have finished for every object.
            foreach (ObjectDefinition obj in objects.Values)
                obj.InitDependencies();

            // Checks the requested selector types only outside compiler mode; there, an unknown
            // name or an expression type aborts Load.
            if (!forCompiler)
            {
                foreach (var type in TypesForESpaceElementSelector)
                {
                    if (!objects.ContainsKey(type) && !Interfaces.ContainsKey(type))
                    {
                        throw new InvalidOperationException($"The type {type} doesn't exist in the model.");
                    }

                    ObjectDefinition typeObj;
                    // A name found only in Interfaces skips this check; only object definitions
                    // are tested against the expression hierarchy.
                    if (objects.TryGetValue(type, out typeObj) && typeObj.IsOrIsDescendantOf(ModelObjects.Expressions_AbstractExpression))
                    {
                        throw new InvalidOperationException(
                            $"Type {type} cannot be used in TypesForESpaceElementSelector because it is an expression");
                    }
                }
            }

            //entities textresources index is not cacheable because of usertextresources and we wanted to keep the compatibility signature
            CacheableCollectionIndices["TextResources"] = false;
            // Indexer assignment, unlike Add, overwrites any value stored for these keys during
            // object initialisation.
            CollectionIndicesIncludedInCompatibilitySignature["TextResources"] = false;

            // BEGIN of dynamic (built-in functions) folders
            var patternVariablesFolder = "Pattern Variables";
            // The key has invalid characters removed while the label keeps the original text; the
            // indexer overwrites a folder with the same key registered from the built-in
            // functions.
            ScopeTreeFolders[StringUtils.WithoutInvalidChars(patternVariablesFolder)] = patternVariablesFolder;
            // END of dynamic (built-in functions) folders
        }

        /// <summary>
        /// True only after an earlier Load when every argument matches the stored one. A null
        /// naming, status path or selector factory counts as a match, so Load(n, true) after
        /// Load(n, true, "f.xml") reuses the model. The factory is invoked here and, if reuse
        /// fails, invoked again inside Load.
        /// </summary>
        private static bool LoadedModelCanBeReused(Naming naming, bool forCompiler, string featureStatusFilePath = null, Func<HashSet<string>> getTypesForESpaceElementSelector = null, bool forExtensions = false)
        {
            if (alreadyLoaded)
            {
                // A non-null naming is accepted only when it is the naming already stored.
                if (naming == null || naming == ModelDefinition.Naming)
                {
                    if (forCompiler == ModelDefinition.ForCompiler)
                    {
                        if (featureStatusFilePath == null || featureStatusFilePath == ModelDefinition.featureStatusFilePath)
                        {
                            if (getTypesForESpaceElementSelector == null
                                || getTypesForESpaceElementSelector().SetEquals(initialTypesForESpaceElementSelector))
                            {
                                return forExtensions == ModelDefinition.forExtensions;
                            }
                        }
                    }
                }

                return false;
            }

            return false;
        }

        /// <summary>
        /// Runs PropagateDerivedObjects to a fixed point; it is not guarded, so each call repeats
        /// the full propagation.
        /// </summary>
        public static void InitDerivedObjects()
        {
            Propagate(delegate (ObjectDefinition obj) { return obj.PropagateDerivedObjects(); });
        }

        /// <summary>
        /// This flag is reset by Load, so the propagation runs at most once per loaded model.
        /// </summary>
        private static bool typesImplementedByChildrenInitialized = false;

        /// <summary>
        /// Guarded by a flag that is set before the work starts and cleared only by Load, so it
        /// runs once per built model. Derived objects are propagated first, then implemented types.
        /// </summary>
        public static void InitTypesImplementedByChildren()
        {
            if (typesImplementedByChildrenInitialized)
                return;
            typesImplementedByChildrenInitialized = true;

            InitDerivedObjects();
            Propagate(delegate (ObjectDefinition obj) { return obj.PropagateImplementedTypes(); });
        }

        /// <summary>
        /// Initialises, in order, every property, every runtime property, then normal, system and
        /// shared children with this object as owner, and finally the object's own first step.
        /// </summary>
        private static void Init_Step1(ObjectDefinition obj)
        {
            foreach (Property p in obj.AllProperties)
                p.Init();

            // init runtime props
            foreach (RuntimeProperty prop in obj.RuntimeProperties)
                prop.Init();

            // init children
            foreach (Child child in obj.Children)
                child.Init(obj);
            foreach (Child sysChild in obj.SystemChildren)
                sysChild.Init(obj);
            foreach (Child sharedChild in obj.SharedChildren)
                sharedChild.Init(obj);

            obj.Init_Step1();
        }

        private static void Init_Step2(ObjectDefinition obj)
        {
            obj.Init_Step2();
        }

        private static void SplitObject(ObjectDefinition obj)
        {
            new ObjectDefinition(obj.elem);
            new ObjectDefinition(obj.elem);
        }

        /// <summary>
        /// Elements without attributes are treated as grouping containers and recursed into; any
        /// element with attributes becomes a definition. A repeated FullName throws with the name,
        /// and objectsById.Add throws on a repeated ObjectId.
        /// </summary>
        private static void PopulateObjects(XElement parent)
        {
            foreach (XElement elem in parent.Elements())
            {
                if (!elem.HasAttributes)
                {
                    PopulateObjects(elem);
                    continue;
                }

                ObjectDefinition obj = new ObjectDefinition(elem);
                if (!objects.ContainsKey(obj.FullName))
                {
                    objects.Add(obj.FullName, obj);
                    objectsById.Add(obj.ObjectId, obj);
                }
                else
                    throw new InvalidOperationException("Model already contains the definition of " + obj.FullName);
            }
        }

        /// <summary>
        /// Reads an optional scopeTreeFolder from the root and stores it under its key with invalid
        /// characters removed. Each direct child becomes one function group; nested elements are
        /// left to BuiltinFunctionGroup.
        /// </summary>
        private static void PopulateBuiltinFunctions(XElement parent)
        {
            // start at the root
            // set the default folder from the root definition
            var scopeTreeFolder = parent.GetString("scopeTreeFolder");
            if (!StringUtils.IsEmpty(scopeTreeFolder))
                ScopeTreeFolders[StringUtils.WithoutInvalidChars(scopeTreeFolder)] = scopeTreeFolder;

            foreach (XElement elem in parent.Elements())
            {
                var g = new BuiltinFunctionGroup(elem);
                // all functions are now inside functionGroups
                BuiltinFunctionGroups.Add(g);
            }
        }

        /// <summary>
        /// Goes through TryGetObject and so through Objects: it throws before population finishes,
        /// and throws for an unknown name.
        /// </summary>
        public static ObjectDefinition GetObject(string name)
        {
            ObjectDefinition result = TryGetObject(name);
            if (result == null)
                throw new InvalidOperationException("Invalid object: " + name);
            return result;
        }

        /// <summary>
        /// Reads objectsById directly, so unlike the name lookup it also works during population,
        /// for ids already added.
        /// </summary>
        public static ObjectDefinition GetObject(ModelObjects id)
        {
            ObjectDefinition result = objectsById.GetValueOrDefault(id);
            if (result == null)
                throw new InvalidOperationException("Invalid object: " + id);
            return result;
        }

        /// <summary>
        /// Returns null for an unknown name, but still throws while objects are being populated.
        /// </summary>
        public static ObjectDefinition TryGetObject(string name)
        {
            Objects.TryGetValue(name, out ObjectDefinition result);
            return result;
        }

        /// <summary>
        /// Both tables use the name with invalid characters removed as key. CollectionNames keeps
        /// the last raw name registered. Element types accumulate: two children named "Items"
        /// holding types A and B give {A, B}.
        /// </summary>
        public static void RegisterChild(Child child)
        {
            string collectionName = StringUtils.WithoutInvalidChars(child.CollectionName);
            CollectionNames[collectionName] = child.CollectionName;
            HashSet<ObjectDefinition> existingTypes;
            if (!CollectionElementTypes.TryGetValue(collectionName, out existingTypes))
            {
                existingTypes = new HashSet<ObjectDefinition>();
                CollectionElementTypes.Add(collectionName, existingTypes);
            }
            existingTypes.Add(child.GetElementObject());
        }

        /// <summary>
        /// A missing file is reported as an exception. Any failure, including a parse error or an
        /// unknown feature, is stored for ModelFeatures and then rethrown.
        /// </summary>
        private static void TryLoadModelFeatures(bool forCompiler, string featureStatusFilePath, bool forExtensions)
        {
            try
            {
                if (!File.Exists(featureStatusFilePath))
                {
                    throw new Exception("File " + featureStatusFilePath + " not found");
                }

                modelFeatures = LoadModelFeatures(forCompiler, featureStatusFilePath, forExtensions).ToList();
            }
            catch (Exception e)
            {
                loadModelFeaturesException = e;
                throw;
            }
        }

        /// <summary>
        /// Merges a status file into a fresh copy of the embedded known features and returns one
        /// definition per known feature, in document order. It is public and does not set the list
        /// returned by ModelFeatures.
        /// </summary>
        public static IEnumerable<ModelFeatureDefinition> LoadModelFeatures(bool forCompiler, string featureStatusFilePath, bool forExtensions = false)
        {
            const string idAttribute = "id";
            const string statusAttribute = "status";
            const string uuidAttribute = "uuid";

            // Parsed anew on each call, so the attributes added below never reach a shared copy.
            var knownModelFeatures = GetModelFeaturesXml();

            var featureStatus = XDocument.Load(featureStatusFilePath);

            IEnumerable<string> unknownModelFeatures;
            // Rejects the file if it names any feature id absent from the embedded list.
            if (featureStatus != null && HasUnkownModelFeatures(knownModelFeatures, featureStatus.Root, out unknownModelFeatures))
            {
                throw new InvalidOperationException("Invalid data found in file " + featureStatusFilePath +
                    ": The following model features are not known by the Model version in use: " + String.Join(", ", unknownModelFeatures));
            }

            foreach (var modelFeature in knownModelFeatures.Elements())
            {
                var modelFeatureId = modelFeature.Attribute(idAttribute).Value;
                // Matches the first element at any depth in the status file whose id equals this
                // feature's id.
                var residentElementInModelStatusFile = featureStatus.XPathSelectElement($"//*[@{idAttribute}='{modelFeatureId}']");
                if (residentElementInModelStatusFile != null)
                {
                    // The content of the file prevails over our content if different
                    var residentElementInModelStatusFileStatus = residentElementInModelStatusFile.Attribute(statusAttribute).Value;
                    // XElement.Add throws when the attribute already exists, so an embedded
                    // feature must not carry its own status attribute.
                    modelFeature.Add(new XAttribute(statusAttribute, residentElementInModelStatusFileStatus));
                    if (residentElementInModelStatusFile.Attribute(uuidAttribute) != null)
                    {
                        // GUIDs in files may arrive in different formats: 8E73A4696C0F40038DF40B9C3A15F353 or 8e73a469-6c0f-4003-8df4-0b9c3a15f353
                        Guid guidInFileFormatedUuid;
                        // Guid.TryParse accepts both the 32-digit form and the hyphenated form,
                        // and ToString writes lowercase hyphenated text, so either input is stored
                        // in one format.
                        Guid.TryParse(residentElementInModelStatusFile.Attribute(uuidAttribute).Value, out guidInFileFormatedUuid);
                        if (modelFeature.Attribute(uuidAttribute) != null)
                            modelFeature.Attribute(uuidAttribute).Value = guidInFileFormatedUuid.ToString();
                        else
                            modelFeature.Add(new XAttribute(uuidAttribute, guidInFileFormatedUuid.ToString()));
                    }
                }
            }

            // Each definition is built from the element after status and uuid have been merged;
            // ToList evaluates them immediately.
            return knownModelFeatures.Elements().Select(elem => new ModelFeatureDefinition(elem, forCompiler, featureStatusFilePath, forExtensions)).ToList();
        }

        /// <summary>
        /// Except yields distinct status-file ids missing from the known set. Example: known {A, B}
        /// and status {B, C, C} give {C}. In compiler mode, known features whose
        /// isExcludedFromCompiler parses as true are dropped first, so a status file naming one of
        /// them counts as unknown. Any then evaluates the lazy query.
        /// </summary>
        internal static bool HasUnkownModelFeatures(XElement rootNodeOfKnownModelFeaturesXml, XElement rootNodeOfModelFeaturesStatusXml, out IEnumerable<string> unkownModelFeatures, bool forCompiler = false)
        {
            unkownModelFeatures = new List<string>();
            var knownElements = rootNodeOfKnownModelFeaturesXml.Elements().Select(e => e.Attribute("id").Value);

            if (forCompiler)
            {
                knownElements = rootNodeOfKnownModelFeaturesXml.Elements().Where(e =>
                {
                    var isExcludedFromCompilerBool = false;
                    if (e.HasAttribute("isExcludedFromCompiler"))
                    {
                        bool.TryParse(e.Attribute("isExcludedFromCompiler").Value, out isExcludedFromCompilerBool);
                    }
                    return !isExcludedFromCompilerBool;
                }).Select(e => e.Attribute("id").Value);
            }

            var modelStatusElements = rootNodeOfModelFeaturesStatusXml.Elements().Select(e => e.Attribute("id").Value);

            unkownModelFeatures = modelStatusElements.Except(knownElements);

            return unkownModelFeatures.Any();
        }

        /// <summary>
        /// Returns a new parse of the embedded feature list on each call, without passing through
        /// TweakLoadedResource.
        /// </summary>
        internal static XElement GetModelFeaturesXml()
        {
            using (var featureStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(ModelFeaturesResourcePath))
                return XElement.Load(featureStream);
        }

        /// <summary>
        /// Builds a flat snapshot of the concrete objects, sorted by FullName, each listing its
        /// properties and collections including inherited ones, plus its runtime properties, every
        /// list sorted by name. It throws before the model is loaded.
        /// </summary>
        public static Model GetCurrentModel()
        {
            Model result = new Model();

            foreach (var obj in Objects.Values.Where(o => !o.IsAbstract).OrderBy(o => o.FullName))
            {
                var newObject = new ModelClass() { Name = obj.FullName, ModelFeature = obj.ModelFeature };
                result.Add(newObject);

                foreach (Property p in obj.AllPropertiesIncludingBase.OrderBy(p => p.Name))
                {
                    var newProperty = new ModelProperty() { Name = p.Name, Type = p.TypeName, ModelFeature = p.EffectiveModelFeature };
                    newObject.Add(newProperty);
                }

                foreach (Child c in obj.AllChildrenIncludingBase.OrderBy(c => c.PropertyName))
                {
                    var newCollection = new ModelCollection() { Name = c.PropertyName, ElementType = c.ElementTypeName, ModelFeature = c.EffectiveModelFeature };
                    newObject.Add(newCollection);
                }

                foreach (RuntimeProperty r in obj.AllRuntimeProperties.OrderBy(p => p.Name))
                {
                    var newProperty = new ModelRuntimeProperty() { Name = r.Name, Type = r.PropertyType };
                    newObject.Add(newProperty);
                }
            }

            return result;
        }

        /// <summary>
        /// Null and "NotNeeded" give null; any other id gives a fixed namespace-qualified name
        /// ending in that id.
        /// </summary>
        internal static string GetModelFeatureObject(string modelFeature)
        {
            if (modelFeature == null || modelFeature == "NotNeeded") return null;
            return "ServiceStudio.ModelFeatures.ModelFeatures." + modelFeature;
        }
    }
}
