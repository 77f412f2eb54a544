/*
 * Second initialization pass of the code generator's object definitions. It checks each definition
 * against model rules, adding interface names to ImplementedInterfaces and throwing
 * InvalidOperationException at the first broken rule. It also provides the navigation used by
 * those checks and by the generated code. Inheritance is walked through GetBaseTypeObject lookups
 * in ModelDefinition.Objects, and containment is found by scanning every object's Children.
 * Several results are cached in fields on first read, so the whole model must be loaded before
 * they are touched. Init_Step2 also writes into the shared static registries
 * SingletonChildCollections and SequenceCollectionIndices.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.RuntimeCommon;

namespace CodeGeneration {
    public partial class ObjectDefinition {
        
        /// <summary>
        /// Computed once and kept in the nullable field. The calculation reads this same property
        /// on base types, so asking for it on a subclass also fills the cache of every ancestor it
        /// visits.
        /// </summary>
        private bool ShouldDeclareMetadataCollectionAutomatically {
            get {
                if ((this.shouldDeclareMetadataCollectionAutomatically.HasValue == false)) {
                    this.shouldDeclareMetadataCollectionAutomatically = new Nullable<bool>(this.CalculateShouldDeclareMetadataCollectionAutomatically());
                }
                return this.shouldDeclareMetadataCollectionAutomatically.Value;
            }
        }
        
        /// <summary>
        /// True when this name starts with "Reference" or when any descendant, at any depth,
        /// qualifies, because the check recurses through DirectDescendants.
        /// </summary>
        private bool MayBeReferenceElement {
            get {
                if ((this.Name.StartsWith("Reference") == false)) {
                    return this.DirectDescendants.Any(o => o.MayBeReferenceElement);
                }
                else {
                    return true;
                }
            }
        }
        
        /// <summary>
        /// Looks only at descendants at any depth, never at this object itself. A class listed in
        /// ClassesWithMetadataOnGA with no listed subclasses returns false here.
        /// </summary>
        private bool MayHaveSubclassWithMetadataOnGA {
            get {
                return this.DirectDescendants.Any(o => (ClassesWithMetadataOnGA.Contains(o.ObjectId) || o.MayHaveSubclassWithMetadataOnGA));
            }
        }
        
        /// <summary>
        /// Unlike MayHaveSubclassWithMetadataOnGA, this object itself counts: a listed class
        /// returns true before its descendants are visited.
        /// </summary>
        private bool IsOrMayHaveSubclassThatCannotHaveMetadata {
            get {
                if ((ClassesThatCannotHaveMetadata.Contains(this.ObjectId) == false)) {
                    return this.DirectDescendants.Any(o => o.IsOrMayHaveSubclassThatCannotHaveMetadata);
                }
                else {
                    return true;
                }
            }
        }
        
        /// <summary>
        /// The order of the checks sets priority. Being listed in ClassesWithMetadataOnGA wins over
        /// every other rule. For example, an unlisted class C deriving from listed A skips the
        /// first check and has no listed subclass, so it reaches the ancestor check, finds A, and
        /// returns false. This keeps the collection declared only once in the chain.
        /// </summary>
        private bool CalculateShouldDeclareMetadataCollectionAutomatically() {
            if (ClassesWithMetadataOnGA.Contains(this.ObjectId)) {
                return true;
            }
            if (this.MayHaveSubclassWithMetadataOnGA) {
                return false;
            }
            // GetAncestor starts at the base type, so this object's own listing in
            // ClassesThatCannotHaveMetadata is caught later by
            // IsOrMayHaveSubclassThatCannotHaveMetadata, not here.
            if ((this.GetAncestor(o => (o.ShouldDeclareMetadataCollectionAutomatically || ClassesThatCannotHaveMetadata.Contains(o.ObjectId))) != null)) {
                return false;
            }
            if (this.MayBeReferenceElement) {
                return false;
            }
            if (this.IsOrMayHaveSubclassThatCannotHaveMetadata) {
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// Must run after Children, Properties, RuntimeProperties and the refered-by-name lists are
        /// filled. The interface names added near the top are already in ImplementedInterfaces when
        /// the later Implements checks of this method run.
        /// </summary>
        public void Init_Step2() {
            // Only properties that do not override rebind take part in automatic rebinding.
            this.ReferedByNamePropertiesWithAutoRebind = new List<CodeGeneration.Property>(this.referedByNameProperties.Where(p => !p.OverridesRebind));
            // Stops at the first child whose element type derives from AbstractEntity, so this
            // loop adds the interface at most once. IsDescendantOf(ModelObjects) checks strict
            // ancestors, so an element type that is AbstractEntity itself does not match.
            foreach (Child childObj in this.Children) {
                ObjectDefinition child = childObj.GetElementObject();
                if (((child != null) 
                            && child.IsDescendantOf(ModelObjects.AbstractEntity))) {
                    this.ImplementedInterfaces.Add("IObjectWithEntities");
                    break;
                }
            }
            // Only the topmost class in a base chain that has refered-by-name properties gets one
            // of these interfaces; subclasses inherit it. The custom-rebind choice looks at
            // this.Properties, not inherited ones.
            if ((this.HasReferedByNameProperties 
                        && (this.AncestorsHaveReferedByNameProperties == false))) {
                if (this.Properties.Any(prop => prop.OverridesRebind)) {
                    this.ImplementedInterfaces.Add("IObjectWithCustomRebind");
                }
                else {
                    this.ImplementedInterfaces.Add("IObjectWithPropertiesReferedByName");
                }
            }
            // Matched by the plain element type name string.
            if (this.Children.Any(child => (child.ElementTypeName == "SyntheticEntity"))) {
                this.ImplementedInterfaces.Add("IParentOfSyntheticEntity");
            }
            // Implements also follows base classes and interface inheritance. A type without
            // IReferedInScope may have no runtime properties and may not be a top-level scope
            // entry.
            if ((this.Implements("IReferedInScope") == false)) {
                if (this.RuntimeProperties.IsEmpty<CodeGeneration.RuntimeProperty>() == false) {
                    throw new System.InvalidOperationException(string.Concat(this.FullName, " must implement IReferedInScope because it has runtime properties"));
                }
                if (this.ScopeEntryType == ScopeEntryType.TopLevel) {
                    throw new System.InvalidOperationException(string.Concat(this.FullName, " must implement IReferedInScope because it is a top level scope entry"));
                }
            }
            // A property named OriginalName is only allowed together with the matching interface.
            if ((this.Properties.Any(p => (p.Name == "OriginalName")) && (this.Implements("IObjectWithOriginalName") == false))) {
                throw new System.InvalidOperationException(string.Concat("Object \'",this.FullName ,"\' should implement IObjectWithOriginalName"));
            }
            // For reference elements, every property, inherited ones included, is checked for a
            // manually defined default.
            if (this.isReferenceElement
                        && (null != this.AllProperties.FirstOrDefault(p => p.DefinesDefaultManually))) {
                throw new System.InvalidOperationException(string.Concat("Object \'", this.FullName, "\' can not define default values for properties, as they will be ignored"));
            }
            // Override compatibility is checked only for objects that are not excluded from the
            // compiler.
            if ((this.ExcludeFromCompiler == false)) {
                // Non-override properties plus shared ones are each matched against a shared
                // property found elsewhere. The returned pair holds the owner in First and the
                // property in Second. When the overriding property is itself shared, the
                // overridden one is flagged.
                foreach (Property prop in this.AllProperties.Where(p => p.IsOverride==false).Concat(this.SharedProperties)) {
                    Pair<ObjectDefinition, Property> overriden = this.GetOverridenSharedProperty(prop);
                    if (overriden != null) {
                        this.CheckCanOverride(prop, overriden.Second);
                        if (this.SharedProperties.Contains(prop)) {
                            overriden.Second.IsOverridenBySharedProperty = true;
                        }
                    }
                }
                // Children get the same treatment. Compatibility means the overriding element type
                // is the overridden one or derives from it, as tested by
                // CanOverrideObjectReference.
                foreach (Child child in this.Children.Concat(this.SharedChildren)) {
                    Pair<ObjectDefinition, Child> overriden = this.GetOverridenSharedChildren(child);
                    if (overriden != null) {
                        if ((this.CanOverrideObjectReference(child.GetElementObject(), overriden.Second.GetElementObject()) == false)) {
                            throw new System.InvalidOperationException(string.Concat("Children ", this.Name, ".", child.PropertyName, " cannot override shared children ", overriden.First.Name, ".", overriden.Second.PropertyName, ": type ", child.ElementTypeName, " is incompatible with ", overriden.Second.ElementTypeName));
                        }
                        if (this.SharedChildren.Contains(child)) {
                            overriden.Second.IsOverridenBySharedChild = true;
                        }
                    }
                }
            }
            // A label derived from the name needs a writable name.
            if (this.LabelBasedOnName!=null && !Implements("IObjectWithWritableName") ) {
                throw new System.InvalidOperationException(string.Concat("Property '", LabelBasedOnName, "' of '", Name, "' can not be based in the Name because '", Name, "' does not implement IObjectWithWritableName") );
            }
            // Any attribute still present on elem at this point is reported as unknown. Only the
            // first one is named in the error.
            if ((this.elem != null)) {
                XAttribute unknownAttribute = this.elem.Attributes().FirstOrDefault();
                if ((unknownAttribute != null)) {
                    throw new System.InvalidOperationException(string.Concat("Unknown attribute for Object ", this.Name, ": ", unknownAttribute.Name));
                }
            }
            // Raised for concrete objects that no other object lists as a child, unless one of the
            // exemptions in CheckIfObjectNeedsToBeChildOfAnotherObject applies.
            if (this.CheckIfObjectNeedsToBeChildOfAnotherObject()) {
                throw new System.InvalidOperationException(string.Concat(this.Name, " must be the child of at least one element"));
            }
            // Only concrete objects register their collections. The key is the pair of
            // FullNameWithoutInvalidChars and CollectionName. A pair is added only when it is
            // first seen as a singleton. Meeting an already registered pair on a non-singleton
            // child throws.
            if ((this.IsAbstract == false)) {
                foreach (Child child in this.GetSelfAndInheritedCollections) {
                    Pair<string, string> pairToRegister = new Pair<string, string>(this.FullNameWithoutInvalidChars, child.CollectionName);
                    if ((CodeGeneration.ModelDefinition.SingletonChildCollections.Contains(pairToRegister) == false)) {
                        if (child.IsSingleton) {
                            CodeGeneration.ModelDefinition.SingletonChildCollections.Add(pairToRegister);
                        }
                    }
                    else {
                        if ((child.IsSingleton == false)) {
                            throw new System.InvalidOperationException(string.Concat(child.CollectionName, " is set both as a singleton and not a singleton at the same time for ", this.FullName));
                        }
                    }
                }
                // Every sequence collection of a concrete object, inherited ones included, is
                // added once under the same pair key; repeats are skipped.
                foreach (Child child in this.GetSelfAndInheritedSequences) {
                    Pair<string,string> pairToOrder = Pair.Create(FullNameWithoutInvalidChars, child.CollectionName);
                    if (!CodeGeneration.ModelDefinition.SequenceCollectionIndices.Contains(pairToOrder))
                        CodeGeneration.ModelDefinition.SequenceCollectionIndices.Add(pairToOrder);
                }
            }
            // The element type is compared with the full name of the OnAfterFetch event object.
            if (this.Children.Any(c => c.ElementTypeName == ModelObjects.NREvents_OnAfterFetch.FullName())) {
                this.ImplementedInterfaces.Add("IObjectWithOnAfterFetch");
            }
            // The Folder property is added from an XML fragment, only on the topmost class that
            // qualifies, as decided by ShouldDeclareFolderProperty.
            if (this.ShouldDeclareFolderProperty) {
                this.ImplementedInterfaces.Add("IObjectWithModelFolder");
                this.AddProperty("<Property name='Folder' docName='Folder' docSummary='true' type='AbstractModelFolder' isOptional='true' isUserVisible='false' />");
            }
        }
        
        /// <summary>
        /// True when the object is shown in the tree, when a non-empty ESpaceTreeFolder is set on
        /// this object or on any base type, and when no ancestor already declares the property. The
        /// last check reads the same property on ancestors recursively, so only the highest
        /// qualifying class says true.
        /// </summary>
        private bool ShouldDeclareFolderProperty {
            get {
                if ((this.IsShownInESpaceTree == false)) {
                    return false;
                }
                if (StringUtils.IsEmpty(this.GetAncestorOrThis(a => StringUtils.IsEmpty(a.ESpaceTreeFolder) == false)?.ESpaceTreeFolder)) {
                    return false;
                }
                return (this.GetAncestor(a => a.ShouldDeclareFolderProperty) == null);
            }
        }
        
        /// <summary>
        /// The check is skipped only when generating for the compiler and this object is excluded
        /// from the compiler. Abstract objects, the ESpace, TextResources, JavascriptExpression,
        /// system objects and subclasses of the listed abstract expression bases are exempt.
        /// </summary>
        private bool CheckIfObjectNeedsToBeChildOfAnotherObject() {
            if (((CodeGeneration.ModelDefinition.ForCompiler == false) 
                        || (this.ExcludeFromCompiler == false))) {
                if (((this.IsAbstract == false) 
                            && (this.IsESpace == false) 
                            && this.Name != ModelObjects.TextResources.Name()
                            && this.BaseType != ModelObjects.Expressions_AbstractExpression.Name()
                            && this.BaseType != ModelObjects.Expressions_AbstractObjectExpression.Name()
                            && this.BaseType != ModelObjects.SQLExpressions_AbstractSQLExpression.Name()
                            && ModelObjects.JavascriptExpressions_JavascriptExpression.Name() != this.Name
                            && this.BaseType != ModelObjects.LightweightExpressions_AbstractLightweightExpression.Name()
                            && this.IsSystemObject == false)) {
                    // GetAllParents includes parents declared for any base type, so a type
                    // contained through its base class counts as having a parent.
                    return this.GetAllParents().IsEmpty();
                }
            }
            return false;
        }
        
        /// <summary>
        /// Each of the three name lists may be null and is then skipped. Entries are trimmed before
        /// being parsed with the dependency type of their list.
        /// </summary>
        public void InitDependencies() {
            if ((this.verifyDependencies != null)) {
                foreach (string depFullName in this.verifyDependencies) {
                    Dependency.Parse(this, DependencyType.Verify, depFullName.Trim());
                }
            }
            if ((this.compilationDependencies != null)) {
                foreach (string depFullName in this.compilationDependencies) {
                    Dependency.Parse(this, DependencyType.Compilation, depFullName.Trim());
                }
            }
            if ((this.compilationInterfaceDependencies != null)) {
                foreach (string depFullName in this.compilationInterfaceDependencies) {
                    Dependency.Parse(this, DependencyType.CompilationInterface, depFullName.Trim());
                }
            }
        }
        
        /// <summary>
        /// First the property types must be compatible by IsSubTypeOf. Enumeration properties must
        /// then use the very same enumeration. Object references, unless either side is an
        /// interface, must point to the overridden type or a subclass of it.
        /// </summary>
        private void CheckCanOverride(Property prop, Property overridenProp) {
            if ((prop.PropertyType.IsSubTypeOf(overridenProp.PropertyType) == false)) {
                throw new System.InvalidOperationException(string.Concat("Property ", prop.Owner.Name, ".", prop.Name, " cannot override shared property ", overridenProp.Owner.Name, ".", overridenProp.Name, ": property type ", prop.PropertyType, " is incompatible with ", overridenProp.PropertyType));
            }
            switch (prop.PropertyType) {
                case BridaNia.MetaModel.Enumerations.PropertyType.EnumerationValue: {
                    if ((overridenProp.EnumerationType != prop.EnumerationType)) {
                        throw new System.InvalidOperationException(string.Concat("Property ", prop.Owner.Name, ".", prop.Name, " cannot override shared property ", overridenProp.Owner.Name, ".", overridenProp.Name, ": enumeration ", prop.EnumerationType, " is incompatible with ", overridenProp.EnumerationType));
                    }
                    break;
                }
                case BridaNia.MetaModel.Enumerations.PropertyType.ObjectReference: {
                    if (((prop.IsInterface == false) 
                                && (overridenProp.IsInterface == false))) {
                        if ((this.CanOverrideObjectReference(prop.GetObjectReference(), overridenProp.GetObjectReference()) == false)) {
                            throw new System.InvalidOperationException(string.Concat("Property ", prop.Owner.Name, ".", prop.Name, " cannot override shared property ", overridenProp.Owner.Name, ".", overridenProp.Name, ": type ", prop.ObjectReferenceType, " is incompatible with ", overridenProp.ObjectReferenceType));
                        }
                    }
                    break;
                }
            }
        }
        
        /// <summary>
        /// Walks the base chain of obj, starting with obj itself, and compares by reference. For
        /// example, if obj is C with base B and B has base A, then overridenObj A is found on the
        /// third step and true is returned. An unrelated type is never met, so the walk reaches the
        /// root, where GetBaseTypeObject gives null, and false is returned. obj must not be null.
        /// </summary>
        private bool CanOverrideObjectReference(ObjectDefinition obj, ObjectDefinition overridenObj) {
            do {
                if (object.ReferenceEquals(obj, overridenObj)) {
                    return true;
                }
                obj = obj.GetBaseTypeObject();
            }
            while ((obj != null));
            return false;
        }
        
        /// <summary>
        /// True when obj is one of this object's parents, base types' parents included, or when the
        /// parent's full name appears as the base type of obj or of one of its ancestors.
        /// </summary>
        public bool IsPossibleParent(ObjectDefinition obj) {
            return this.GetAllParents().Any(parent => ((object.ReferenceEquals(obj, parent) == true) 
                            || obj.IsDescendantOf(parent.FullName))
                        );
        }
        
        /// <summary>
        /// Builds C# condition text for the generated code. Abstract or unsealed types need an "is"
        /// test so that subclasses match too. For example, var "x" with positive false gives "!(x
        /// is T)", where T is the object or kind class name. A sealed concrete type can be compared
        /// to its single kind instance instead: "x.AbstractObjectKind != K.Instance" when forObject
        /// is true, or "x != K.Instance" when it is false.
        /// </summary>
        public static string GetKindCondition(string var, string type, bool positive, bool forObject) {
            ObjectDefinition obj = CodeGeneration.ModelDefinition.Objects[type];
            if ((obj.IsAbstract || (obj.IsSealed == false))) {
                string result = string.Concat(var, " is ", (forObject ? obj.FullyQualifiedName : obj.KindClassFullyQualifiedName));
                if ((positive == false)) {
                    return ("!(" 
                                + (result + ")"));
                }
                return result;
            }
            return string.Concat(var, (forObject ? ".AbstractObjectKind " : " "), (positive ? "==" : "!="), " ", obj.KindClassFullyQualifiedName, ".Instance");
        }
        
        /// <summary>
        /// Each disallowed type becomes a positive kind test, and the tests are joined with " || ".
        /// </summary>
        public string GetDisallowImportOf(string var) {
            return this.disallowImportOf.Select(type => GetKindCondition(var, type, true, false)).StrCat(" || ");
        }
        
        /// <summary>
        /// Combines three lists into one expression. Only-allowed kinds are ORed and ANDed with
        /// BaseIsAllowedInKind. Not-allowed kinds are negated and ANDed on. Also-allowed kinds are
        /// ORed over everything else. For example, onlyAllowedIns [A], notAllowedIns [B] and
        /// alsoAllowedIns [C] give "(BaseIsAllowedInKind(v) &amp;&amp; (tA) &amp;&amp; !tB) || tC",
        /// where t stands for each kind test.
        /// </summary>
        public string GetAllowedInKind(string var) {
            string result = onlyAllowedIns.Select(type => GetKindCondition(var, type, true, false)).StrCat(" || ");
            if (result.IsEmpty() == false) {
                result = string.Concat("BaseIsAllowedInKind(", var, ") && (", result, ")");
            }
            if (notAllowedIns.IsEmpty() == false) {
                string temp = notAllowedIns.Select(type => GetKindCondition(var, type, false, false)).StrCat(" && ");
                // Without an only-allowed list, the negated tests are joined to
                // base.IsAllowedInKind rather than BaseIsAllowedInKind.
                if (result.IsEmpty()) {
                    result = ("base.IsAllowedInKind(" 
                                + (var + (") && " + temp)));
                }
                else {
                    // With more than one only-allowed kind, the earlier result is wrapped in
                    // parentheses before the negated tests are appended.
                    if ((this.onlyAllowedIns.Length == 1)) {
                        result = string.Concat(result, " && ", temp);
                    }
                    else {
                        result = ("(" 
                                    + (result + (") && " + temp)));
                    }
                }
            }
            // Because these tests are ORed onto the whole earlier result, an also-allowed kind
            // passes whatever the other lists say.
            if (alsoAllowedIns.IsEmpty() == false) {
                string temp = alsoAllowedIns.Select(type => GetKindCondition(var, type, true, false)).StrCat(" || ");
                if (result.IsEmpty()) {
                    result = ("base.IsAllowedInKind(" 
                                + (var + (") || " + temp)));
                }
                else {
                    result = string.Concat("(", result, ") || ", temp);
                }
            }
            return result;
        }
        
        public bool IsESpace {
            get {
                return (this.ObjectId == ModelObjects.ESpace);
            }
        }
        
        /// <summary>
        /// Any name containing "Expression" counts, except when the outer type contains "Widgets".
        /// </summary>
        public bool IsExpression {
            get {
                return (this.Name.Contains("Expression") 
                            && (StringUtils.IsEmpty(this.OuterType) || (this.OuterType.Contains("Widgets") == false)));
            }
        }
        
        /// <summary>
        /// Falls back to Name when no display name is set.
        /// </summary>
        public string DisplayName {
            get {
                if ((StringUtils.IsEmpty(this.displayName) == false)) {
                    return this.displayName;
                }
                return this.Name;
            }
        }
        
        /// <summary>
        /// Falls back to the name without invalid characters when no class is set.
        /// </summary>
        public string SoftwareUnitClass {
            get {
                if ((StringUtils.IsEmpty(this.softwareUnitClass) == false)) {
                    return this.softwareUnitClass;
                }
                return this.FullNameWithoutInvalidChars;
            }
        }
        
        /// <summary>
        /// Filled on first read and then kept, so properties added to Properties later are not
        /// reflected here.
        /// </summary>
        public IList<Property> ReferenceProperties {
            get {
                if ((this.referenceProperties == null)) {
                    this.referenceProperties = this.Properties.Where(p => p.IsObjectReference).ToList();
                }
                return this.referenceProperties;
            }
        }
        
        /// <summary>
        /// Cached like ReferenceProperties, but built from PropertiesIncludingBase.
        /// </summary>
        public IList<Property> ReferencePropertiesIncludingBase {
            get {
                if ((this.referencePropertiesIncludingBase == null)) {
                    this.referencePropertiesIncludingBase = this.PropertiesIncludingBase.Where(p => p.IsObjectReference).ToList();
                }
                return this.referencePropertiesIncludingBase;
            }
        }
        
        public IEnumerable<Property> PropertiesWithCascadeDelete {
            get {
                return this.Properties.Where(p => p.HasCascadeDelete);
            }
        }
        
        public IEnumerable<Property> PropertiesSetInConstructor {
            get {
                return this.Properties.Where(p => p.NeedsToBeSetInConstructor);
            }
        }
        
        /// <summary>
        /// This type's properties come first, then each base type's properties in turn, up to the
        /// root.
        /// </summary>
        public IEnumerable<Property> PropertiesSetInConstructorAndBaseConstructor {
            get {
                List<Property> list = new List<Property>();
                for (ObjectDefinition currentType = this; currentType != null; currentType = currentType.GetBaseTypeObject()) {
                    list.AddRange(currentType.PropertiesSetInConstructor);
                }
                return list;
            }
        }
        
        public IEnumerable<Property> ObjectReferenceProperties {
            get {
                return this.Properties.Where(p => p.IsObjectReference);
            }
        }
        
        /// <summary>
        /// Reads only this object's own list; AncestorsHaveReferedByNameProperties covers the base
        /// types.
        /// </summary>
        public bool HasReferedByNameProperties {
            get {
                return referedByNameProperties.IsEmpty() == false;
            }
        }
        
        /// <summary>
        /// Starts at the base type, so this object's own list does not count.
        /// </summary>
        public bool AncestorsHaveReferedByNameProperties {
            get {
                for (ObjectDefinition obj = this.GetBaseTypeObject(); obj != null; obj = obj.GetBaseTypeObject()) {
                    if (obj.HasReferedByNameProperties) {
                        return true;
                    }
                }
                return false;
            }
        }
        
        public bool IsReferedByName {
            get {
                return this.Implements("IReferedByName");
            }
        }
        
        public bool HasReferenceProperties {
            get {
                return (this.ReferenceProperties.Count != 0);
            }
        }
        
        public bool HasChildCollections {
            get {
                return (this.Children.Count != 0);
            }
        }
        
        public bool HasChildSequences {
            get {
                return this.Children.Any(child => child.IsSequence);
            }
        }
        
        /// <summary>
        /// True when IEventConsumer is implemented here and not inherited, or when the object is an
        /// event filters consumer.
        /// </summary>
        public bool IsEventConsumer {
            get {
                return (this.ImplementsDirectly("IEventConsumer") || this.IsEventFiltersConsumer);
            }
        }
        
        /// <summary>
        /// Directly implementing the interface is enough; otherwise any child with element type
        /// EventFilter makes the object a consumer.
        /// </summary>
        public bool IsEventFiltersConsumer {
            get {
                if ((this.ImplementsDirectly("IEventFiltersConsumer") == false)) {
                    return this.Children.Any(child => (child.ElementTypeName == "EventFilter"));
                }
                return true;
            }
        }
        
        /// <summary>
        /// Only strict ancestors are compared, so an object is not a descendant of itself;
        /// IsOrIsDescendantOf adds that case.
        /// </summary>
        public bool IsDescendantOf(ModelObjects @object) {
            return this.GetAscendants().Any(a => (a.ObjectId == @object));
        }
        
        /// <summary>
        /// Compares names rather than objects. this.BaseType names the parent, and each ascendant's
        /// BaseType names the next one up, so every ancestor's name is checked but not this
        /// object's own.
        /// </summary>
        public bool IsDescendantOf(string baseType) {
            return ((this.BaseType == baseType) || this.GetAscendants().Any(a => (a.BaseType == baseType)));
        }
        
        /// <summary>
        /// Yields base types lazily, from the nearest one up. It ends when GetBaseTypeObject
        /// returns null at the root, and never yields this object itself.
        /// </summary>
        private IEnumerable<ObjectDefinition> GetAscendants() {
            ObjectDefinition baseType = this;
            while (true) {
                baseType = baseType.GetBaseTypeObject();
                if (baseType == null) {
                    break;
                }
                yield return baseType;
            }
        }
        
        public bool Is(string type) {
            return (this.FullName == type);
        }
        
        public bool IsOrIsDescendantOf(ModelObjects objId) {
            return ((this.ObjectId == objId) || this.IsDescendantOf(objId));
        }
        
        public bool IsOrIsDescendantOf(string type) {
            return ((this.FullName == type) || this.IsDescendantOf(type));
        }
        
        public bool Implements(string interfaceType) {
            return this.InnerImplements(interfaceType, true);
        }
        
        /// <summary>
        /// True only when this type implements the interface and its base does not. For example, if
        /// base B implements IX and subclass C adds nothing, C.ImplementsDirectly("IX") is false.
        /// </summary>
        public bool ImplementsDirectly(string interfaceType) {
            if ((this.InnerImplements(interfaceType, false) == false)) {
                return false;
            }
            ObjectDefinition baseType = this.GetBaseTypeObject();
            return ((baseType == null) || (baseType.Implements(interfaceType) == false));
        }
        
        /// <summary>
        /// The object's own interface list is checked first, and a name found there returns true
        /// before the name is validated. Otherwise the name must be a known interface, or an error
        /// is thrown. Next, each listed interface that is itself a known interface is checked for
        /// the target among its AllBaseInterfaces. When includeBaseClasses is true, the same search
        /// repeats on the base type.
        /// </summary>
        private bool InnerImplements(string interfaceType, bool includeBaseClasses) {
            if (this.ImplementedInterfaces.Contains(interfaceType)) {
                return true;
            }
            if ((CodeGeneration.ModelDefinition.Interfaces.ContainsKey(interfaceType) == false)) {
                throw new System.InvalidOperationException(string.Concat("Unknown interface ", interfaceType));
            }
            foreach (string currentImplementedInterface in this.ImplementedInterfaces) {
                if ((CodeGeneration.ModelDefinition.Interfaces.ContainsKey(currentImplementedInterface) 
                            && CodeGeneration.ModelDefinition.Interfaces[currentImplementedInterface].AllBaseInterfaces.Contains(CodeGeneration.ModelDefinition.Interfaces[interfaceType]))) {
                    return true;
                }
            }
            if (includeBaseClasses) {
                ObjectDefinition baseType = this.GetBaseTypeObject();
                if ((baseType != null)) {
                    return baseType.InnerImplements(interfaceType, true);
                }
            }
            return false;
        }
        
        /// <summary>
        /// Uses the resolved base object's name, so the object must not be the root, where
        /// GetBaseTypeObject returns null. BaseKindFullName uses the BaseType text with no lookup.
        /// </summary>
        public string BaseKindName {
            get {
                return (this.GetBaseTypeObject().Name + "Kind");
            }
        }
        
        public string BaseKindFullName {
            get {
                return (this.BaseType + "Kind");
            }
        }
        
        /// <summary>
        /// Scans every object's children, keeping one child per distinct element type for each
        /// object, and collects those whose element type is exactly this full name. It then adds
        /// the collections that accept each base type. The result is rebuilt on every call.
        /// </summary>
        public IEnumerable<Child> GetParentCollections() {
            List<Child> children = CodeGeneration.ModelDefinition.Objects.Values.SelectMany(o => (
                        from child in o.Children.Distinct(c => c.ElementTypeName)
                        select new {
                            o,
                            c = child
                        })).Where(a => (a.c.ElementTypeName == this.FullName)).Select(a => a.c).ToList();
            if ((this.GetBaseTypeObject() != null)) {
                children.AddRange(this.GetBaseTypeObject().GetParentCollections());
            }
            return children;
        }
        
        /// <summary>
        /// Cached on first call. Only exact element type matches count, so an object listed as a
        /// child under a base type name is not found here; GetAllParents adds those.
        /// </summary>
        public ObjectDefinition[] GetDirectParents() {
            if ((this.parents == null)) {
                this.parents = (
                    from a in CodeGeneration.ModelDefinition.Objects.Values.SelectMany(o => (
                                from child in o.Children.Distinct(c => c.ElementTypeName)
                                select new {
                                    o,
                                    c = child
                                }))
                    where (a.c.ElementTypeName == this.FullName)
                    select a.o).ToArray();
            }
            return this.parents;
        }
        
        /// <summary>
        /// Unions the direct parents of this object and of every base type up to the root, without
        /// duplicates. It throws if the base chain leads back to this object's own name. The cached
        /// set itself is returned.
        /// </summary>
        public IEnumerable<ObjectDefinition> GetAllParents() {
            if ((this.allParents == null)) {
                this.allParents = new HashSet<ObjectDefinition>();
                ObjectDefinition obj = this;
                this.allParents.AddRange(obj.GetDirectParents());
                while ((obj.IsAbstractObject == false)) {
                    obj = CodeGeneration.ModelDefinition.Objects[obj.BaseType];
                    if ((this.Name == obj.Name)) {
                        throw new System.InvalidOperationException(string.Concat("Object \'", this.Name, "\' can not have itself as its base type"));
                    }
                    this.allParents.AddRange(obj.GetDirectParents());
                }
            }
            return this.allParents;
        }
        
        /// <summary>
        /// Breadth-first walk over this object and all its descendants. It unions the parents of
        /// each concrete one, so an abstract type learns every container any of its concrete
        /// subclasses can live in. Cached after the first read.
        /// </summary>
        public HashSet<ObjectDefinition> AllParentsIncludingForSubclasses {
            get {
                if ((this.allParentsIncludingForSubclasses == null)) {
                    this.allParentsIncludingForSubclasses = new HashSet<ObjectDefinition>();
                    Queue<ObjectDefinition> objectsToVisit = new Queue<ObjectDefinition>();
                    objectsToVisit.Enqueue(this);
                    while (objectsToVisit.IsEmpty<ObjectDefinition>() == false) {
                        ObjectDefinition objectToVisit = objectsToVisit.Dequeue();
                        objectToVisit.DirectDescendants.Apply(obj => objectsToVisit.Enqueue(obj));
                        if ((objectToVisit.IsAbstract == false)) {
                            this.allParentsIncludingForSubclasses.AddRange(objectToVisit.GetAllParents());
                        }
                    }
                }
                return this.allParentsIncludingForSubclasses;
            }
        }
        
        /// <summary>
        /// System objects get the ESpace as parent type. Otherwise a master type gives
        /// "IParent&lt;Master&gt;", and no master gives AbstractObject. For an abstract type,
        /// descendants are checked one level at a time, and any descendant with a different parent
        /// type forces the general "AbstractObject". For example, abstract A resolves to
        /// IParent&lt;X&gt; but subclass B resolves to IParent&lt;Y&gt;, so A falls back. Cached
        /// after the first call.
        /// </summary>
        public string GetParentType() {
            if ((this.parentType == null)) {
                if (this.IsSystemObject) {
                    this.parentType = ModelObjects.ESpace.Name();
                }
                else {
                    ObjectDefinition mainArtefact = this.GetMasterType();
                    if ((mainArtefact == null)) {
                        this.parentType = ModelObjects.AbstractObject.Name();
                    }
                    else {
                        this.parentType = string.Concat("IParent<", mainArtefact.FullName, ">");
                    }
                }
                if ((this.IsAbstract && (this.parentType != "AbstractObject"))) {
                    IEnumerable<ObjectDefinition> descendantsAtDepth = this.DirectDescendants;
                    while (descendantsAtDepth.IsEmpty<ObjectDefinition>() == false) {
                        if (descendantsAtDepth.Any(obj => (obj.GetParentType() != this.parentType))) {
                            this.parentType = "AbstractObject";
                            break;
                        }
                        descendantsAtDepth = descendantsAtDepth.SelectMany(type => type.DirectDescendants);
                    }
                }
            }
            return this.parentType;
        }
        
        /// <summary>
        /// Every base-chain walk in this class ends here: the root, where IsAbstractObject is true,
        /// returns null. A BaseType missing from ModelDefinition.Objects throws.
        /// </summary>
        public ObjectDefinition GetBaseTypeObject() {
            ObjectDefinition obj;
            if (this.IsAbstractObject) {
                return null;
            }
            if ((CodeGeneration.ModelDefinition.Objects.TryGetValue(this.BaseType, out obj) == false)) {
                throw new System.InvalidOperationException(string.Concat("Invalid object: ", this.BaseType));
            }
            return obj;
        }
        
        /// <summary>
        /// Starts at the base type and excludes this object; GetAncestorOrThis below tests this
        /// object first.
        /// </summary>
        public ObjectDefinition GetAncestor(Predicate<ObjectDefinition> condition) {
            for (ObjectDefinition obj = this.GetBaseTypeObject(); obj != null; obj = obj.GetBaseTypeObject()) {
                if (condition.Invoke(obj)) {
                    return obj;
                }
            }
            return null;
        }
        
        public ObjectDefinition GetAncestorOrThis(Predicate<ObjectDefinition> condition) {
            for (ObjectDefinition obj = this; obj != null; obj = obj.GetBaseTypeObject()) {
                if (condition.Invoke(obj)) {
                    return obj;
                }
            }
            return null;
        }
        
        /// <summary>
        /// Yields lazily. IsDescendantOf compares only ancestor names, so a child whose element
        /// type is exactly the given type is not yielded. Every child's element type must be
        /// present in ModelDefinition.Objects.
        /// </summary>
        public IEnumerable<Child> GetChildrenOfType(string type) {
            foreach (Child child in this.Children) {
                if (CodeGeneration.ModelDefinition.Objects[child.ElementTypeName].IsDescendantOf(type)) {
                    yield return child;
                }
            }
        }
    }
}
