/*
 * Describes one kind of model object for the code generator and derives, from its own settings
 * plus its base-type chain, the data and C# source fragments that generated code needs. Ancestors
 * are reached through GetBaseTypeObject and the shared ModelDefinition.Objects registry, and most
 * derived lists are computed on first read and cached in fields, so later registry changes are not
 * seen. PropagateDerivedObjects and PropagateImplementedTypes return true once a call adds
 * nothing, so a caller can repeat them over every definition until all report true.
 * PropagateImplementedTypes reads each child object's allDerivedObjects, so derived-object
 * propagation must already have seeded those sets. GetNameOverride does not compute names; it
 * assembles C# expression text that is emitted into generated code.
 */
#region Imports

using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Checker;
using BridaNia.RuntimeCommon;

#endregion


namespace CodeGeneration {
    public partial class ObjectDefinition {
        #region Public Properties
        /// <summary>
        /// Full name of the base type, used as a key into ModelDefinition.Objects; an empty value
        /// ends an ancestor walk such as IsBaseType.
        /// </summary>
        public readonly string BaseType;
        private readonly string displayName;
        private readonly bool needsSystemConstructor;
        private bool isSystemObject;
        private bool isReferenceElement;

        private Property descriptionProperty;
        private Property defaultProperty;
        private Property navigationProperty;
        private Property overridenDefaultProperty;
        private Property overridenNavigationProperty;
        /// <summary>
        /// Stays null until the first PropagateDerivedObjects call, which seeds it with the direct
        /// descendants; later calls merge in descendants of descendants.
        /// </summary>
        private HashSet<ObjectDefinition> allDerivedObjects;

        public RuntimeKind RuntimeKind {
            get {
                if(!_runtimeKind.HasValue) {
                    // GetKindPropertyValue yields text such as
                    // "RuntimeKind.UseApplicationSetting", which is also the default; the part
                    // after the first dot is parsed, so that example gives UseApplicationSetting.
                    // A value without a dot, or a name that is not in the enum, throws here on
                    // first read.
                    _runtimeKind = (RuntimeKind)Enum.Parse(typeof(RuntimeKind),GetKindPropertyValue("RuntimeKind", "RuntimeKind."+RuntimeKind.UseApplicationSetting).Split('.')[1]);
                }
                return _runtimeKind.Value;
            }
        }

        private bool? omitKeyFromCreateMethod;
        public readonly string Namespace;
        public readonly bool HasCustomNamespace;
        public readonly string Name;
        private string fullNameWithoutInvalidChars;
        public readonly string Icon;
        public readonly bool AdvancedKind;
        public readonly string ProviderPropertyOverride;
        public readonly string OuterType;
        public readonly string ESpaceTreeFolder;
        public readonly string ESpaceTreeTab, ScopeTreeFolder;
        public readonly bool CreateValueForDefaultPropertyOnDoubleClick;
        public readonly bool IsAbstract;
        private NameType nameType;
        private NameType initialNameType;
        public readonly string NameProvider;
        private Property nameProviderProp;
        private DescriptionType descriptionType;
        public readonly bool DefinesName;
        public readonly bool DefinesDescription;
        public readonly bool IsWriteableScopeEntry;
        public ScopeEntryType ScopeEntryType;
        private readonly string scopeEntryTypeName;
        private readonly string[] verifyDependencies;
        private readonly string[] compilationDependencies;
        private readonly string[] compilationInterfaceDependencies;
        public readonly ModelObjects ObjectId;
        public readonly bool ExcludeFromAutoDoc;
        private readonly string softwareUnitClass;
        private RuntimeKind? _runtimeKind;
        public bool ManualInputParametersProviderImplementation;
        public readonly bool ExcludeFromCompiler;
        private string referenceObject;
        private ObjectDefinition[] _referenceableObjects;
        private IEnumerable<Property> referedByNameProperties;
        public IEnumerable<Property> ReferedByNamePropertiesWithAutoRebind;
        public List<string> ImplementedInterfaces;
        public readonly string HtmlTag;
        public readonly XElement elem;
        public readonly bool DontObfuscate;
        public readonly string Factory;

        /// <summary>
        /// Null means this object sets nothing; only an explicit true has an effect, as
        /// ExcludeFromModelAPI shows.
        /// </summary>
        private readonly bool? excludeFromModelAPI;

        /// <summary>
        /// Walks this object and then each ancestor, so an explicit true anywhere in the chain
        /// excludes the object; a false on a derived object cannot cancel a true set on a base.
        /// </summary>
        public bool ExcludeFromModelAPI {
            get {
                ObjectDefinition currentObject = this;

                do {
                    bool? excludeFromModelAPI = currentObject.excludeFromModelAPI;

                    if((excludeFromModelAPI == true) && (excludeFromModelAPI != null)) {
                        return true;
                    }
                } while((currentObject = currentObject.GetBaseTypeObject()) != null);

                return false;
            }
        }

        private IList<string> allowedInList;

        private bool excludeNameFromSignature;

        /// <summary>
        /// Registers the child under each type key, creating the set the first time a type is seen,
        /// and counts only new pairs. For example, with types [T1, T2] and the child already under
        /// T1, the result is 1; the propagation loop uses this count to detect change.
        /// </summary>
        private int AddToTypesImplementedByChildren(Child child, IEnumerable<string> types) {
            int count = 0;
            foreach(string type in types) {
                HashSet<Child> children;
                if(!TypesImplementedByChildren.TryGetValue(type, out children)) {
                    children = new HashSet<Child>();
                    TypesImplementedByChildren.Add(type, children);
                }
                count += (children.Add(child) ? 1 : 0);
            }
            return count;
        }
        /// <summary>
        /// Same registration into the direct map, but with no count, so this map never affects when
        /// propagation stops.
        /// </summary>
        private void AddToTypesImplementedByChildrenDirectly(Child child, IEnumerable<string> types) {
            foreach(string type in types) {
                HashSet<Child> children;
                if(!TypesImplementedByChildrenDirectly.TryGetValue(type, out children)) {
                    children = new HashSet<Child>();
                    TypesImplementedByChildrenDirectly.Add(type, children);
                }
                children.Add(child);
            }
        }
        /// <summary>
        /// Built once: it starts from onlyAllowedIns when that is non-empty and otherwise copies
        /// the base type's list. The notAllowedIns entries are then removed and alsoAllowedIns
        /// appended. Example: base [A, B], notAllowedIns [B], alsoAllowedIns [C] gives [A, C].
        /// List.Remove drops only the first match of a repeated entry.
        /// </summary>
        private IEnumerable<string> AllowedInList {
            get {
                if(allowedInList == null) {
                    allowedInList = new List<string>();
                    if(!onlyAllowedIns.IsEmpty()) {
                        allowedInList.AddRange(onlyAllowedIns);
                    } else {
                        ObjectDefinition baseType = GetBaseTypeObject();
                        if(baseType != null) {
                            allowedInList.AddRange(baseType.AllowedInList);
                        }
                    }
                    notAllowedIns.Apply(type => allowedInList.Remove(type));

                    allowedInList.AddRange(alsoAllowedIns);
                }
                return allowedInList;
            }
        }
        /// <summary>
        /// The two tree-placement collections are rejected outright when the container object
        /// forbids them. Otherwise the check passes if the container allows this type or any of its
        /// ancestors, so allowing a base type admits all of its descendants.
        /// </summary>
        internal bool IsAllowedIn(Child child, ObjectDefinition obj) {
            if(child.PropertyName == "NodesShownInESpaceTree" && !obj.DerivedObjectsMayShowInESpaceTree) {
                return false;
            }
            if(child.PropertyName == "NodesNotShownInESpaceTree" && !obj.DerivedObjectsMayNotShowInESpaceTree) {
                return false;
            }
            for(ObjectDefinition current = this; current != null; current = current.GetBaseTypeObject()) {
                if(obj.DerivedObjectsAllowedIns.Contains(current.FullName)) {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// A type name that is not in the registry counts as allowed.
        /// </summary>
        private bool IsAllowedIn(Child child, string type) {
            ObjectDefinition obj;
            ModelDefinition.Objects.TryGetValue(type, out obj);
            return obj == null || IsAllowedIn(child, obj);
        }

        public bool IsBlockReferencedByWeb;

        public bool NameDependsOnParent {
            get;
            private set;
        }
        public string DisplayNameOverride {
            get;
            private set;
        }

        public string NameOverride {
            get;
            private set;
        }
        public string CompilerNameOverride {
            get;
            private set;
        }
        public string CompilerParentNameOverride {
            get;
            private set;
        }

        /// <summary>
        /// Returns C# source text of the form "emptyTest ? default : value", where the value is
        /// wrapped by prefixGetter and/or suffixGetter. The prefix and suffix are only tested for
        /// emptiness; their getters are what gets emitted. Example: property "Name", default
        /// "\"X\"", no prefix or suffix, not for display, gives Name.IsEmpty() ? "X" : Name.
        /// </summary>
        private string GetNameOverride(string property, string @default, string prefix, string prefixGetter, string suffix, string suffixGetter, bool forCompiler, bool forDisplayName, bool addToPropertiesThatAffectDisplayName, bool forParentNameOverride, bool useOriginalName, bool usePluralForm) {
            string pattern = (prefix.IsEmpty() ? string.Empty : (prefixGetter + " + ")) + "{0}" + (suffix.IsEmpty() ? string.Empty : (" + " + suffixGetter));
            string parentExtendedNameKeyword = string.Empty, compilerOffset, comparerOffset, condition;
            bool isReference;
            // The plural form is added only for plain names, never for compiler or display-name
            // output.
            if(property == "Name") {
                isReference = false;
                comparerOffset = ".IsEmpty()";
                compilerOffset = string.Empty;

                if(usePluralForm && !forCompiler && !forDisplayName) {
                    property += ".ToPlural()";
                }
            } else if(property == "Parent") {
                isReference = true;
                string parentNameTemplate;
                if(forDisplayName || HasExtendedName) {
                    parentNameTemplate = "{0}{1}";
                } else {
                    parentNameTemplate = "(GetParent()" + (forCompiler ? "" : ".AbstractObjectKind") + ".HasExtendedName ? {0}{1}.FixName(/*extended*/false) : {0}{1})";
                }
                if(forParentNameOverride) {
                    // The generated code must have a local named parentNameOverride in scope for
                    // this text to compile.
                    property = parentNameTemplate.F("parentNameOverride", "");
                } else {
                    property = parentNameTemplate.F("GetParent()", forCompiler ? ".GetName()" : forDisplayName ? ".DisplayName" : usePluralForm ? ".Name.ToPlural()" : ".Name");
                }
                compilerOffset = string.Empty;
                comparerOffset = ".IsEmpty()";
                // Puts a null-parent guard first in the emitted condition, so a missing parent
                // yields "Unknown" instead of a null dereference.
                parentExtendedNameKeyword = "GetParent() == null ? \"Unknown\" : ";
            } else {
                // SingleOrDefault throws when two properties in the hierarchy share this name, so
                // overriding a property name in a derived type makes this call fail.
                Property obj = AllPropertiesIncludingBase.SingleOrDefault(p => p.Name == property);

                if(obj == null) {
                    throw new InvalidOperationException("Couldn't find property '" + property + "' in '" + FullName + "' or one of its ancestors.");
                }

                if(addToPropertiesThatAffectDisplayName) {
                    propertiesThatAffectDisplayName.Add(obj).AndCheckResult();
                }

                // The emitted emptiness test depends on the property kind: references, lists and
                // expressions are compared with null, integers with 0, and everything else uses
                // IsEmpty.
                if(obj.IsObjectReference || (obj.PropertyType == PropertyType.List) || obj.IsExpression) {
                    comparerOffset = " == null";
                } else {
                    if(obj.PropertyType == PropertyType.Integer) {
                        comparerOffset = " == 0";
                    } else {
                        comparerOffset = ".IsEmpty()";
                    }
                }

                // Chooses how the value is turned into text. Expressions are allowed only for the
                // compiler or for display names; any other combination throws.
                if(forCompiler && (obj.IsObjectReference || obj.IsExpression)) {
                    compilerOffset = useOriginalName ? ".GetBaseNameForCalculatedName(this)" : ".GetName()";
                } else if(obj.IsObjectReference) {
                    compilerOffset = (obj.IsInterface ? ".AsAbstractObject" : String.Empty) + (useOriginalName ? ".GetBaseNameForCalculatedName(this)" : forDisplayName ? ".GetDisplayNameUsedInReference(this)" : ".GetNameUsedInReference(this)");
                } else if(obj.IsExpression) {
                    if(!forDisplayName) {
                        throw new InvalidOperationException();
                    }
                    compilerOffset = ".GetText()";
                } else if(obj.TypeName == "string") {
                    compilerOffset = string.Empty;
                } else {
                    compilerOffset = ".ToString()";
                }

                // Outside the compiler, a property referenced by name falls back to the name that
                // its previous value used in the reference, wrapped in the same prefix and suffix,
                // before the plain default applies.
                if(obj.IsReferedByName && !forCompiler) {
                    @default = "(Previous" + property + "Value == null ? " + @default + " : " + pattern.F("Previous" + property + "Value.PreviousNameUsedInReference") + ")";
                }

                isReference = obj.IsObjectReference;
            }

            string computation = property + compilerOffset;
            // For display output of non-reference values, an empty text becomes null and any other
            // text has its newlines removed.
            if(!isReference && forDisplayName) {
                computation = "(" + computation + ".IsEmpty() ? null : " + computation + ".RemoveNewLines())";
            }

            // Every branch above sets comparerOffset, so the emptiness condition is always emitted
            // ahead of the formatted value.
            condition = String.IsNullOrEmpty(comparerOffset) ? string.Empty : (parentExtendedNameKeyword + property + comparerOffset + " ? " + @default + " : ");
            return condition + pattern.F(computation);
        }

        #endregion //Public Properties

        private void InitializeProvider(string providerType, string providedType) {
            // This is a deferred LINQ query, so it is evaluated again on each enumeration, both in
            // the emptiness check and wherever the stored sequence is read later.
            var childsForProvidedType = AllChildrenIncludingBase.Where(c => c.GetElementObject().Implements(providedType));
            // An object that directly implements the provider type must contain at least one child
            // that implements the provided type, or generation stops here.
            if(ImplementsDirectly(providerType) && childsForProvidedType.IsEmpty()) {
                throw new InvalidOperationException("Object " + Name + " can not implement " + providerType + " because it doesn't have children that implement " + providedType);
            }
            parameterProviderChilds.Add(providedType, childsForProvidedType);
        }

        public string GetProviderPropertyOverride() {
            // The literal text "null" is returned so it can be placed directly into generated
            // code.
            if(ProviderPropertyOverride.IsNullOrEmpty())
                return "null";

            var propertyOverride = GetProperty(ProviderPropertyOverride);
            if(propertyOverride == null) {
                throw new InvalidOperationException("Object " + Name + " does not have a property called " + ProviderPropertyOverride + "!");
            }
            return propertyOverride.PropertyDescriptor;
        }

        /// <summary>
        /// The first call only seeds the set and returns true only when there are no descendants.
        /// Later calls merge each direct descendant's set and return true when nothing new arrives.
        /// Example: for A&lt;-B&lt;-C, pass one gives A={B} and B={C}; pass two adds C to A and
        /// returns false; pass three adds nothing and returns true.
        /// </summary>
        public bool PropagateDerivedObjects() {
            int count = 0;
            if(allDerivedObjects == null) {
                allDerivedObjects = new HashSet<ObjectDefinition>(DirectDescendants);
                return allDerivedObjects.Count == 0;
            } else {
                foreach(ObjectDefinition obj in DirectDescendants) {
                    // Relies on each descendant's set having been seeded by an earlier call; the
                    // extension returns how many entries were new.
                    count += allDerivedObjects.AddRange(obj.allDerivedObjects);
                }
            }

            return count == 0;
        }

        public bool PropagateImplementedTypes() {
            // Abstract objects collect no types and always report that they are settled.
            if(IsAbstract) {
                return true;
            }

            int count = 0;
            ObjectDefinition baseType = GetBaseTypeObject();

            if(baseType != null && baseType.IsAbstractObject) {
                baseType = null;
            }

            // On the first call only, each child is seeded with the selector-relevant types
            // implemented by its element object, filtered by IsAllowedIn. Types of the derived
            // objects permitted in that child are added without that per-type filter. These seeded
            // pairs also count as change, so the first call usually returns false.
            if(firstTimeInPropagateImplementedTypes) {
                foreach(var child in this.AllChildrenIncludingBase.Concat(SystemChildren)) {
                    ObjectDefinition childObj = child.GetElementObject();
                    var types = childObj.AllImplementedTypes.Intersect(ModelDefinition.TypesForESpaceElementSelector).Where(type => IsAllowedIn(child, type)).ToList();
                    count += AddToTypesImplementedByChildren(child, types);
                    AddToTypesImplementedByChildrenDirectly(child, types);
                    foreach(ObjectDefinition derivedObj in childObj.allDerivedObjects.Where(o => IsAllowedIn(child, o))) {
                        types = derivedObj.AllImplementedTypes.Intersect(ModelDefinition.TypesForESpaceElementSelector).ToList();
                        count += AddToTypesImplementedByChildren(child, types);
                        AddToTypesImplementedByChildrenDirectly(child, types);
                    }
                }

                firstTimeInPropagateImplementedTypes = false;

            }

            // Every call then pulls up the keys that each child object, and its permitted derived
            // objects, have gathered so far, so types spread upward through containment across
            // repeated calls.
            foreach(var child in this.AllChildrenIncludingBase.Concat(SystemChildren)) {
                ObjectDefinition childObj = child.GetElementObject();
                count += AddToTypesImplementedByChildren(child, childObj.TypesImplementedByChildren.Keys);
                foreach(ObjectDefinition derivedObj in childObj.allDerivedObjects.Where(o => IsAllowedIn(child, o))) {
                    count += AddToTypesImplementedByChildren(child, derivedObj.TypesImplementedByChildren.Keys);
                }
            }

            return count == 0;

        }

        #region Type Definition & Naming
        public NameType NameType { get { return nameType; } }
        public bool ExcludeNameFromSignature { get { return excludeNameFromSignature; } }
        public NameType InitialNameType { get { return initialNameType; } }
        public DescriptionType DescriptionType { get { return descriptionType; } }
        #endregion //Type Definition

        #region Validation
        /// <summary>
        /// Checks AllProperties rather than AllPropertiesIncludingBase.
        /// </summary>
        public bool HasPropertiesToValidate() {
            return AllProperties.Exists(p => p.AffectsValidation);
        }
        #endregion //Validation

        #region Bases, Interfaces and Scopes

        /// <summary>
        /// Follows BaseType names through the registry and compares ancestors only, never
        /// typeToCheck itself; an ancestor name missing from the registry ends the walk with false.
        /// </summary>
        private static bool IsBaseType(ObjectDefinition typeToCheck, string againstType) {
            var nextType = typeToCheck.BaseType;
            while(!nextType.IsEmpty()) {
                if(nextType == againstType) {
                    return true;
                }
                ObjectDefinition nextTypeObj;
                if(ModelDefinition.Objects.TryGetValue(nextType, out nextTypeObj)) {
                    nextType = nextTypeObj.BaseType;
                } else {
                    return false;
                }
            }
            return false;
        }

        public ObjectDefinition[] DirectDescendants {
            get {
                if(directDescendants == null) {
                    // Scanned and cached on first read, so objects registered later never appear
                    // in this array.
                    directDescendants = ModelDefinition.Objects.Values.Where(obj => obj.BaseType == FullName).ToArray();
                }
                return directDescendants;
            }
        }

        private ObjectDefinition[] directDescendants;
        #endregion //Bases, Interfaces and Scopes

        #region Properties, Child Properties and References

        private ObjectDefinition[] ReferenceableObjects {
            get {
                if(_referenceableObjects == null) {
                    // Same caching as DirectDescendants, keyed on objects whose ReferenceObject is
                    // this definition.
                    _referenceableObjects = ModelDefinition.Objects.Values.Where(obj => obj.ReferenceObject == this).ToArray();
                }
                return _referenceableObjects;
            }
        }

        /// <summary>
        /// Rebuilt on every read by recursing base-first through the whole chain. Only the first
        /// PropertyType.Properties entry, the base-most one, is kept. A Property whose descriptor
        /// matches a non-Property entry is then dropped, so the placeholder wins.
        /// </summary>
        public IEnumerable<IProperty> AllPropertiesAndPlaceholdersIncludingBase {
            get {
                var allPropsAndPlaceholders = new List<IProperty>();
                var baseType = this.GetBaseTypeObject();
                if(baseType != null) {
                    allPropsAndPlaceholders.AddRange(baseType.AllPropertiesAndPlaceholdersIncludingBase);
                }

                allPropsAndPlaceholders.AddRange(this.AllPropertiesAndPlaceholders);

                var properties = allPropsAndPlaceholders.OfType<Property>().Where(prop => prop.PropertyType == PropertyType.Properties);

                if(!properties.IsEmptyOrSingle()) {
                    properties = properties.Skip(1);
                    foreach(var prop in properties.ToArray()) {
                        allPropsAndPlaceholders.Remove(prop);
                    }
                }

                return allPropsAndPlaceholders.Where(p => !(p is Property) || !allPropsAndPlaceholders.Any(prop => !(prop is Property) && (prop.PropertyDescriptor == p.PropertyDescriptor)));
            }
        }

        /// <summary>
        /// Same base-first merge and Properties-entry pruning as above, without placeholders and
        /// without caching.
        /// </summary>
        public IEnumerable<Property> AllPropertiesIncludingBase {
            get {
                var allProps = new List<Property>();
                var baseType = this.GetBaseTypeObject();
                if(baseType != null)
                    allProps.AddRange(baseType.AllPropertiesIncludingBase);

                allProps.AddRange(AllProperties);

                var properties = allProps.Where(prop => prop.PropertyType == PropertyType.Properties);
                if(!properties.IsEmptyOrSingle()) {
                    properties = properties.Skip(1);
                    foreach(var prop in properties.ToArray())
                        allProps.Remove(prop);
                }

                return allProps;
            }
        }

        public IEnumerable<string> AllVisiblePropertyDescriptorsExcludingBase {
            get {
                // For objects that directly implement ICustomObject, built-in properties are left
                // out.
                IEnumerable<IProperty> allVisiblePropertyDescriptors = this.AllPropertiesAndPlaceholders.Where(p => (!this.ImplementsDirectly("ICustomObject")) || (!p.IsBuiltinProperty));

                var allVisiblePropertyDescriptorsAsStrings = allVisiblePropertyDescriptors.Where(p => (!(p is Property) || !allVisiblePropertyDescriptors.Any(prop => !(prop is Property) && (prop.PropertyDescriptor == p.PropertyDescriptor)))).Select(p => p.PropertyDescriptor).ToList();

                // Adds a generated descriptor for each service-studio child that has no
                // placeholder named after its collection anywhere in the hierarchy; the hierarchy
                // list is rebuilt once per child.
                foreach(Child child in ChildrenForServiceStudio) {
                    if(!AllPropertiesAndPlaceholdersIncludingBase.OfType<ChildPlaceholder>().Any(cp => cp.Name == child.CollectionName)) {
                        allVisiblePropertyDescriptorsAsStrings.Add(ChildPlaceholder.GeneratePropertyDescriptor(child));
                    }
                }
                return allVisiblePropertyDescriptorsAsStrings;
            }
        }

        public IEnumerable<Property> AllSharedPropertiesIncludingBase {
            get {
                // Cached base-first concatenation; a shared property and the ancestor property it
                // overrides both appear, and GetSharedProperty returns the base-most match.
                if(allSharedPropertiesIncludingBase == null) {
                    allSharedPropertiesIncludingBase = new List<Property>();
                    ObjectDefinition parent = GetBaseTypeObject();
                    if(parent != null) {
                        allSharedPropertiesIncludingBase.AddRange(parent.AllSharedPropertiesIncludingBase);
                    }
                    allSharedPropertiesIncludingBase.AddRange(SharedProperties);
                }
                return allSharedPropertiesIncludingBase;
            }
        }
        private IList<Property> allSharedPropertiesIncludingBase;

        public Pair<ObjectDefinition, Property> GetOverridenSharedProperty(Property property) {
            ObjectDefinition current = this;

            // Starts at the base type, so this object's own shared properties are never matched;
            // the nearest ancestor with a same-named shared property wins.
            while((current = current.GetBaseTypeObject()) != null) {
                Property overridenProp = current.SharedProperties.FirstOrDefault(p => property.Name == p.Name);
                if(overridenProp != null) {
                    return Pair.Create(current, overridenProp);
                }
            }

            return null;
        }

        /// <summary>
        /// Climbs override links to the topmost definition. Example: A defines S and B and C
        /// override it; from C the chain goes (B,S) then (A,S), and A has no override, so (A,S) is
        /// returned. Without any override, (this, property) is returned.
        /// </summary>
        public Pair<ObjectDefinition, Property> GetOriginalSharedPropertyInHierarchy(Property property) {
            Pair<ObjectDefinition, Property> overriden;
            Pair<ObjectDefinition, Property> current = GetOverridenSharedProperty(property);

            while(current != null) {
                overriden = current.First.GetOverridenSharedProperty(current.Second);
                if(overriden == null) {
                    return current;
                }
                current = overriden;
            }

            return Pair.Create(this, property);
        }

        /// <summary>
        /// Cached base-first concatenation of Properties, with no pruning of duplicate entries.
        /// </summary>
        public IEnumerable<Property> PropertiesIncludingBase {
            get {
                if(propertiesIncludingBase == null) {
                    propertiesIncludingBase = new List<Property>();
                    ObjectDefinition parent = GetBaseTypeObject();
                    if(parent != null) {
                        propertiesIncludingBase.AddRange(parent.PropertiesIncludingBase);
                    }
                    propertiesIncludingBase.AddRange(Properties);
                }
                return propertiesIncludingBase;
            }
        }
        private IList<Property> propertiesIncludingBase;

        public IEnumerable<Property> AllPropertiesWithOriginalPropertyExceptForOriginalNameAndOriginalDescription
        {
            get
            {
                return AllPropertiesIncludingBase.Where(prop => !prop.OriginalProperty.IsEmpty() && (prop.PropertyType != PropertyType.Name) && (prop.PropertyType != PropertyType.Description));
            }
        }

        public Property GetSharedProperty(string name) {
            return AllSharedPropertiesIncludingBase.FirstOrDefault(p => p.Name == name);
        }
        public Property GetProperty(string name) {
            // The list is base-first, so when a name repeats, the ancestor's property is returned.
            return AllPropertiesIncludingBase.FirstOrDefault(p => p.Name == name);
        }
        public Property GetDefinedProperty(string name) {
            // Searches only this object's own properties, unlike GetProperty.
            return AllProperties.FirstOrDefault(p => p.Name == name);
        }
        public Child GetChild(string name) {
            return AllChildrenIncludingBase.FirstOrDefault(c => c.PropertyName == name);
        }
        public Child GetDefinedChild(string name) {
            return Children.FirstOrDefault(c => c.PropertyName == name);
        }
        public Child GetDefinedSharedChild(string name) {
            return SharedChildren.FirstOrDefault(c => c.PropertyName == name);
        }

        IList<Property> referenceProperties;
        IList<Property> referencePropertiesIncludingBase;
        #endregion //Properties, Child Properties and References

        #region Compiler Opperations

        /// <summary>
        /// Overriding properties are left out, along with those excluded from the compiler.
        /// </summary>
        public IEnumerable<Property> PropertiesForCompiler {
            get {
                return Properties.Where(prop => !prop.ExcludeFromCompiler && !prop.IsOverride);
            }
        }

        // Only includes children definied in this object, not in the base ones
        public IEnumerable<Child> ChildrenForCompiler {
            get {
                return Children.Where(child => !child.ExcludeChildFromCompiler);
            }
        }

        /// <summary>
        /// These compiler views only drop entries marked ExcludeFromCompiler from the matching
        /// expression list.
        /// </summary>
        public IEnumerable<Property> ExpressionsForCompiler {
            get {
                return Expressions.Where(prop => !prop.ExcludeFromCompiler);
            }
        }

        public IEnumerable<Property> SQLExpressionsForCompiler {
            get {
                return SQLExpressions.Where(prop => !prop.ExcludeFromCompiler);
            }
        }

        public IEnumerable<Property> JavascriptExpressionsForCompiler {
            get {
                return JavascriptExpressions.Where(prop => !prop.ExcludeFromCompiler);
            }
        }

        public IEnumerable<Property> SelfAndInheritedLightweightExpressionsForCompiler {
            get {
                return SelfAndInheritedLightweightExpressions.Where(prop => !prop.ExcludeFromCompiler);
            }
        }

        public IEnumerable<Property> LightweightExpressionsForCompiler {
            get {
                return LightweightExpressions.Where(prop => !prop.ExcludeFromCompiler);
            }
        }

        ObjectDefinition[] parents;
        HashSet<ObjectDefinition> allParents;
        HashSet<ObjectDefinition> allParentsIncludingForSubclasses;

        string parentType;
        private ObjectDefinition masterType;
        private bool masterTypeCalculated;

        List<Property> sharedPropertiesToDefine;
        List<Child> sharedChildrenToDefine;

        /// <summary>
        /// Flags that record which initialization steps have already run for this definition.
        /// </summary>
        private bool isInitialized = false, minimalInitRun = false;

        private bool? shouldDeclareMetadataCollectionAutomatically;

        #endregion // Compiler Opperations

        #region Flags

        /// <summary>
        /// Nullable flags cache derived answers, where null means not yet computed.
        /// </summary>
        bool? hasKeyAsConstructorParameter;
        bool? kindIsShownInTools;
        bool? isShownInESpaceTree;
        bool docNameInitialized;
        string docName;
        bool? isShownInEspaceDiffTree;
        bool? isESpaceTreeGroupOwner;
        bool? storesTextResources;
        bool? generateScriptingMetadata;
        private IList<string> derivedObjectsAllowedIns;
        private bool? derivedObjectsMayShowInESpaceTree;
        private bool? derivedObjectsMayNotShowInESpaceTree;

        #endregion

        private ModelObjects? baseTypeId;
    }
}
