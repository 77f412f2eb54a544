/*
 * Resolves, for one object type of the code-generation meta-model, the members and settings it has
 * together with everything it inherits through its base-type chain. Most lookups walk from this
 * type upward via GetBaseTypeObject, either yielding members nearest-first or stopping at the
 * nearest kind-property override. Many results are computed once and cached in fields, so they
 * reflect the model as it stood at first access. A few members walk downward instead, through
 * allDerivedObjects or DirectDescendants. The rest build the generated C# names and signatures
 * from these values.
 */
using System;
using System.Collections.Generic;
using System.Text;
using BridaNia.RuntimeCommon;
using System.Linq;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Checker;

namespace CodeGeneration
{
    public partial class ObjectDefinition
    {
        /// <summary>
        /// Finds the nearest type in the chain, starting with this one, that has direct parents.
        /// The result is cached after the first call. If no type in the chain qualifies, masterType
        /// is left unassigned and its current value is returned.
        /// </summary>
        public ObjectDefinition GetMasterType()
        {
            if (!masterTypeCalculated)
            {
                if (ExecutesParentDependentAction)
                {
                    masterType = this;
                }
                else
                {
                    // The loop starts at the base type because this type was already checked
                    // above. It stops at the first ancestor with direct parents, so a farther
                    // ancestor that also has parents is never chosen.
                    for (ObjectDefinition ancestor = GetBaseTypeObject(); ancestor != null; ancestor = ancestor.GetBaseTypeObject())
                    {
                        if (ancestor.ExecutesParentDependentAction)
                        {
                            masterType = ancestor;
                            break;
                        }
                    }
                }
                masterTypeCalculated = true;
            }
            return masterType;
        }

        /// <summary>
        /// A lazy iterator, so the chain is walked again on every enumeration. Own children come
        /// first, then the base type's, then the grandbase's. This is the opposite order from
        /// AllChildrenIncludingBase.
        /// </summary>
        public IEnumerable<Child> GetSelfAndInheritedCollections
        {
            get
            {
                ObjectDefinition currentObj = this;

                // A do-while is used so this type's own members are always yielded, even when it
                // has no base type.
                do
                {
                    foreach (Child child in currentObj.Children)
                    {
                        yield return child;
                    }

                    currentObj = currentObj.GetBaseTypeObject();
                } while (currentObj != null);
            }
        }

        /// <summary>
        /// Same nearest-first walk as the collections iterator, but over LightweightExpressions.
        /// </summary>
        public IEnumerable<Property> SelfAndInheritedLightweightExpressions
        {
            get
            {
                ObjectDefinition currentObj = this;

                do
                {
                    foreach (Property expression in currentObj.LightweightExpressions)
                    {
                        yield return expression;
                    }

                    currentObj = currentObj.GetBaseTypeObject();
                } while (currentObj != null);
            }
        }

        /// <summary>
        /// Filters the inherited walk by ExcludeChildFromCompiler; order and laziness are kept.
        /// </summary>
        public IEnumerable<Child> GetSelfAndInheritedCollectionsForCompiler
        {
            get { return GetSelfAndInheritedCollections.Where(c => !c.ExcludeChildFromCompiler); }
        }

        /// <summary>
        /// Same filter pattern, using the ExcludeFromServiceStudio flag instead.
        /// </summary>
        public IEnumerable<Child> GetSelfAndInheritedCollectionsForServiceStudio
        {
            get { return GetSelfAndInheritedCollections.Where(c => !c.ExcludeFromServiceStudio); }
        }

        public IEnumerable<Property> SelfAndInheritedExpressions
        {
            get
            {
                ObjectDefinition currentObj = this;

                do
                {
                    foreach (Property expression in currentObj.Expressions)
                    {
                        yield return expression;
                    }

                    currentObj = currentObj.GetBaseTypeObject();
                } while (currentObj != null);
            }
        }

        /// <summary>
        /// Walks ExpressionsForCompiler rather than Expressions on each level, so any filtering
        /// that list applies is repeated for every ancestor.
        /// </summary>
        public IEnumerable<Property> SelfAndInheritedExpressionsForCompiler
        {
            get
            {
                ObjectDefinition currentObj = this;

                do
                {
                    foreach (Property expression in currentObj.ExpressionsForCompiler)
                    {
                        yield return expression;
                    }

                    currentObj = currentObj.GetBaseTypeObject();
                } while (currentObj != null);
            }
        }


        /// <summary>
        /// Collects own members whose names clash with a shared property or expression of some
        /// ancestor. The list is built once and cached. For each ancestor, own non-override
        /// Properties are appended before own Expressions. A name already collected for a nearer
        /// ancestor is skipped. Example: own property Title, with SharedProperties on both the base
        /// and the grandbase also holding Title, yields Title once, from the base pass.
        /// </summary>
        public IEnumerable<Property> SharedPropertiesToDefine
        {
            get
            {
                if (sharedPropertiesToDefine == null)
                {
                    sharedPropertiesToDefine = new List<Property>();
                    // Members are matched by Name only; type and kind are ignored.
                    Func<Property, Property, bool> sameName = (p1, p2) => p1.Name == p2.Name;
                    
                    Func<ObjectDefinition, Property, bool> mayBeDefined = (baseObj, p) =>
                        baseObj.SharedProperties.Any(prop => sameName(p, prop)) ||
                        baseObj.Expressions.Any(prop => sameName(p, prop));
                    
                    Func<Property, bool> alreadyDefined = p => sharedPropertiesToDefine.Any(prop => sameName(p, prop));

                    ObjectDefinition ancestor = GetBaseTypeObject();
                    while (ancestor != null)
                    {
                        // Override properties are excluded here, but Expressions get no such
                        // filter.
                        sharedPropertiesToDefine.AddRange(Properties.Where(p => !p.IsOverride && mayBeDefined(ancestor, p) && !alreadyDefined(p))
                            .Concat(Expressions.Where(p => mayBeDefined(ancestor, p) && !alreadyDefined(p))));

                        ancestor = ancestor.GetBaseTypeObject();
                    }
                }
                return sharedPropertiesToDefine;
            }

        }

        /// <summary>
        /// Same scheme as SharedPropertiesToDefine for children, matching on PropertyName. Only
        /// ancestors' SharedChildren are checked, not their expressions or properties.
        /// </summary>
        public IEnumerable<Child> SharedChildrenToDefine
        {
            get
            {
                if (sharedChildrenToDefine == null)
                {
                    sharedChildrenToDefine = new List<Child>();
                    Func<Child, Child, bool> sameName = (c1, c2) => c1.PropertyName == c2.PropertyName;
                    Func<ObjectDefinition, Child, bool> mayBeDefined = (baseObj, c) => baseObj.SharedChildren.Any(child => sameName(c, child));
                    Func<Child, bool> alreadyDefined = c => sharedChildrenToDefine.Any(child => sameName(c, child));

                    ObjectDefinition ancestor = GetBaseTypeObject();
                    while (ancestor != null)
                    {
                        sharedChildrenToDefine.AddRange(Children.Where(c => mayBeDefined(ancestor, c) && !alreadyDefined(c)));

                        ancestor = ancestor.GetBaseTypeObject();
                    }
                }
                return sharedChildrenToDefine;
            }

        }

        /// <summary>
        /// Nearest-first walk like the collections iterator, but it yields only children flagged
        /// IsSequence.
        /// </summary>
        public IEnumerable<Child> GetSelfAndInheritedSequences
        {
            get
            {
                ObjectDefinition currentObj = this;

                do
                {
                    foreach (Child child in currentObj.Children)
                    {
                        if (child.IsSequence)
                        {
                            yield return child;
                        }
                    }

                    currentObj = currentObj.GetBaseTypeObject();
                } while (currentObj != null);
            }
        }

        /// <summary>
        /// These two look only at this type's own Children, unlike the walk above.
        /// </summary>
        public IEnumerable<Child> Sequences => Children.Where(c => c.IsSequence);

        public IEnumerable<Child> Singletons => Children.Where(c => c.IsSingleton);

        /// <summary>
        /// Returns the C# type used for the parent property, or null when none is declared here.
        /// AbstractLink always gets null. If a parent is found and the base type has none, the
        /// parent's FullName is returned, so the typed parent appears at the first level that gains
        /// one. Otherwise, a type with direct parents gets a generic interface name, for example
        /// "IParent&lt;Widget&gt;" for a type named Widget.
        /// </summary>
        public string ParentPropertyType
        {
            get
            {
                if (ObjectId == ModelObjects.AbstractLink)
                {
                    return null;
                }

                ObjectDefinition parent = GetAllParents().FirstIfSingleOrDefault();
                ObjectDefinition baseObj = GetBaseTypeObject();

                if (parent != null)
                {
                    if (baseObj == null || baseObj.GetAllParents().FirstIfSingleOrDefault() == null)
                    {
                        return parent.FullName;
                    }
                }

                if (ExecutesParentDependentAction)
                {
                    return "IParent<" + Name + ">";
                }

                return null;
            }
        }

        /// <summary>
        /// True as soon as GetDirectParents yields any element. GetMasterType and
        /// ParentPropertyType both rely on it.
        /// </summary>
        public bool ExecutesParentDependentAction => GetDirectParents().Any();
        
        public bool NeedsSystemConstructor => needsSystemConstructor;

        /// <summary>
        /// Cached, so the recursion through descendants runs once per type.
        /// </summary>
        public bool HasKeyAsConstructorParameter
        {
            get
            {
                if (!hasKeyAsConstructorParameter.HasValue)
                {
                    hasKeyAsConstructorParameter = CalculateHasKeyAsConstructorParameter();
                }
                return hasKeyAsConstructorParameter.Value;
            }
        }

        /// <summary>
        /// Abstract types, and types where this type or any ancestor omits the key from create
        /// methods, never take the key. System types and types without a fixed key always take it.
        /// A non-system type with a fixed key takes it only if some direct descendant does. That
        /// check recurses downward, and a leaf with a fixed key yields false.
        /// </summary>
        private bool CalculateHasKeyAsConstructorParameter()
        {
            if (!IsAbstractObject && !OmitKeyFromCreateMethod)
            {
                if (!isSystemObject && HasFixedKey)
                {
                    return DirectDescendants.Any(type => type.HasKeyAsConstructorParameter);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// The flag is inherited: one true anywhere up the chain omits the key. Comparing with ==
        /// true treats an unset value as false.
        /// </summary>
        private bool OmitKeyFromCreateMethod =>  omitKeyFromCreateMethod == true || (GetBaseTypeObject()?.OmitKeyFromCreateMethod ?? false);

        /// <summary>
        /// A key counts as fixed when UsesCollectionIndexAsKey is true, or when
        /// SignatureElementIndex holds a value other than its declared default.
        /// </summary>
        private bool HasFixedKey
        {
            get
            {
                if (GetBooleanKindPropertyValue("UsesCollectionIndexAsKey", false) || GetKindPropertyValue("SignatureElementIndex") != GetKindPropertyDefaultValue("SignatureElementIndex"))
                {
                    return true;
                }

                return false;
            }
        }

        public bool DefinesKindIsShownInToolsAsTrue
        {
            get { return HasBooleanKindPropertyOverride("KindIsShownInTools", "true"); }
        }

        public bool DefinesKindIsShownInToolsAsFalse
        {
            get { return HasBooleanKindPropertyOverride("KindIsShownInTools", "false"); }
        }

        /// <summary>
        /// The nearest level that states either value decides the result. At one level, an explicit
        /// true is checked before an explicit false. If no level states a value, the cached default
        /// is false.
        /// </summary>
        public bool KindIsShownInTools
        {
            get
            {
                if (!kindIsShownInTools.HasValue)
                {
                    kindIsShownInTools = false;
                    ObjectDefinition currentObj = this;

                    do
                    {
                        if (currentObj.DefinesKindIsShownInToolsAsTrue)
                        {
                            kindIsShownInTools = true;
                            break;
                        }
                        if (currentObj.DefinesKindIsShownInToolsAsFalse)
                        {
                            break;
                        }
                        currentObj = currentObj.GetBaseTypeObject();
                    } while (currentObj != null);
                }
                return kindIsShownInTools.Value;
            }
        }

        /// <summary>
        /// The nearest KindPropertiesOverrides entry named IsShownInESpaceTree wins, and the
        /// default is false. bool.Parse accepts only "true" or "false", ignoring case and
        /// surrounding spaces; any other stored text throws FormatException.
        /// </summary>
        public bool IsShownInESpaceTree
        {
            get
            {
                if (!isShownInESpaceTree.HasValue)
                {
                    isShownInESpaceTree = false;
                    ObjectDefinition currentObj = this;

                    do
                    {
                        KindPropertyOverride valueOverride = currentObj.KindPropertiesOverrides.FirstOrDefault(prop => prop.KindProperty.Name == "IsShownInESpaceTree");

                        if (valueOverride != null)
                        {
                            isShownInESpaceTree = bool.Parse(valueOverride.Value);
                            break;
                        }
                        currentObj = currentObj.GetBaseTypeObject();
                    } while (currentObj != null);
                }
                return isShownInESpaceTree.Value;
            }
        }

        public string DocName
        {
            get
            {
                // The flag is set before the search, so a type with no DocName override anywhere
                // is not searched again and returns docName unchanged.
                if (!docNameInitialized)
                {
                    docNameInitialized = true;
                    ObjectDefinition currentObj = this;

                    do
                    {
                        KindPropertyOverride valueOverride = currentObj.KindPropertiesOverrides.FirstOrDefault(prop => prop.KindProperty.Name == "DocName");

                        if (valueOverride != null)
                        {
                            docName = valueOverride.Value;
                            break;
                        }
                        currentObj = currentObj.GetBaseTypeObject();
                    } while (currentObj != null);
                }
                return docName;
            }
        }

        public bool IsShownInESpaceDiffTree
        {
            get
            {
                if (!isShownInEspaceDiffTree.HasValue)
                {
                    // The default is this type's own eSpace-tree visibility, so diff-tree
                    // visibility follows it unless some level overrides IsShownInESpaceDiffTree.
                    isShownInEspaceDiffTree = IsShownInESpaceTree;
                    ObjectDefinition currentObj = this;

                    do
                    {
                        KindPropertyOverride valueOverride = currentObj.KindPropertiesOverrides.FirstOrDefault(prop => prop.KindProperty.Name == "IsShownInESpaceDiffTree");

                        if (valueOverride != null)
                        {
                            isShownInEspaceDiffTree = bool.Parse(valueOverride.Value);
                            break;
                        }
                        currentObj = currentObj.GetBaseTypeObject();
                    } while (currentObj != null);
                }
                return isShownInEspaceDiffTree.Value;
            }
        }

        /// <summary>
        /// Same nearest-override lookup, with a default of false.
        /// </summary>
        public bool IsESpaceTreeGroupOwner
        {
            get
            {
                if (!isESpaceTreeGroupOwner.HasValue)
                {
                    isESpaceTreeGroupOwner = false;
                    ObjectDefinition currentObj = this;

                    do
                    {
                        KindPropertyOverride valueOverride = currentObj.KindPropertiesOverrides.FirstOrDefault(prop => prop.KindProperty.Name == "IsESpaceTreeGroupOwner");

                        if (valueOverride != null)
                        {
                            isESpaceTreeGroupOwner = bool.Parse(valueOverride.Value);
                            break;
                        }
                        currentObj = currentObj.GetBaseTypeObject();
                    } while (currentObj != null);
                }
                return isESpaceTreeGroupOwner.Value;
            }
        }

        public bool StoresTextResources
        {
            get
            {
                if (!storesTextResources.HasValue)
                {
                    // Unlike the other flags, this one defaults to true when no level overrides
                    // it.
                    storesTextResources = true;
                    ObjectDefinition currentObj = this;

                    do
                    {
                        KindPropertyOverride valueOverride = currentObj.KindPropertiesOverrides.FirstOrDefault(prop => prop.KindProperty.Name == "StoresTextResources");

                        if (valueOverride != null)
                        {
                            storesTextResources = bool.Parse(valueOverride.Value);
                            break;
                        }
                        currentObj = currentObj.GetBaseTypeObject();
                    } while (currentObj != null);
                }
                return storesTextResources.Value;
            }
        }

        /// <summary>
        /// Checks for an override of StoresTextResources without regard to its value.
        /// </summary>
        public bool OverridesStoreTextResources
        {
            get { return HasBooleanKindPropertyOverride("StoresTextResources"); }
        }

        public bool GenerateScriptingMetadata
        {
            get
            {
                if (!generateScriptingMetadata.HasValue)
                {
                    // Abstract types skip the override lookup entirely, so an override of true on
                    // an abstract type is not consulted.
                    if (IsAbstract)
                    {
                        generateScriptingMetadata = false;
                    }
                    else
                    {
                        generateScriptingMetadata = true;
                        ObjectDefinition currentObj = this;

                        do
                        {
                            KindPropertyOverride valueOverride = currentObj.KindPropertiesOverrides.FirstOrDefault(prop => prop.KindProperty.Name == "GenerateScriptingMetadata");

                            if (valueOverride != null)
                            {
                                generateScriptingMetadata = bool.Parse(valueOverride.Value);
                                break;
                            }
                            currentObj = currentObj.GetBaseTypeObject();
                        } while (currentObj != null);
                    }
                }
                return generateScriptingMetadata.Value;
            }
        }

        /// <summary>
        /// Not cached, so the chain is walked on every call. The nearest override decides, and any
        /// text other than the exact lowercase "false" counts as true, for example "False" or "1".
        /// A type with no override anywhere gives false.
        /// </summary>
        public bool DefinesRequires1CP
        {
            get
            {
                ObjectDefinition currentObj = this;

                do
                {
                    KindPropertyOverride valueOverride = currentObj.KindPropertiesOverrides.FirstOrDefault(prop => prop.KindProperty.Name == "Requires1CP");

                    if (valueOverride != null)
                    {
                        return valueOverride.Value != "false";
                    }
                    currentObj = currentObj.GetBaseTypeObject();
                } while (currentObj != null);

                return false;
            }
        }

        public bool DefinesHasExtendedName
        {
            get { return HasBooleanKindPropertyOverride("HasExtendedName", "true"); }
        }

        public bool HasExtendedName
        {
            get { return GetBooleanKindPropertyValue("HasExtendedName", false); }
        }

        /// <summary>
        /// Produces the argument expression passed to the base constructor. It is "parent" unless
        /// this type's parent type is an IParent form that the base type does not share, or there
        /// is no base type. In those cases it becomes "parent.AsAbstractObject". Example: own
        /// "IParent&lt;Widget&gt;" with base "IParent&lt;Control&gt;" gives
        /// "parent.AsAbstractObject".
        /// </summary>
        public string ParentTypeToPassToBaseConstructor
        {
            get
            {
                string result = "parent";
                // GetParentType must not return null here, or StartsWith throws.
                string parentType = GetParentType();
                ObjectDefinition baseObj = GetBaseTypeObject();

                if (parentType.StartsWith("IParent"))
                {
                    if (baseObj == null || baseObj.GetParentType() != parentType)
                    {
                        result = result + ".AsAbstractObject";
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Builds the constructor header of the generated signature class. Example: Foo with
        /// signature field Name of type string and a non-abstract base Bar whose only signature
        /// field is Name gives "public FooSignature(ObjectKey key, string name): base(key, name)".
        /// The exact parameter spelling depends on ToFieldCase.
        /// </summary>
        public string SignatureClassConstructorSignature
        {
            get
            {
                StringBuilder signature = new StringBuilder();              

                signature.Append("public " + Name + "Signature" + "(ObjectKey key");

                // Includes inherited signature fields, so the base fields also appear among this
                // constructor's own parameters and can be forwarded by name.
                foreach (Property property in AllPropertiesIncludingBase.Where(property => property.IsSignatureField))
                {
                    signature.Append(", " + property.SignatureTypeName + " " + property.PropertyName.ToFieldCase());
                }

                signature.Append(")");

                ObjectDefinition baseObj = GetBaseTypeObject();
                // Without a base, or with the root abstract object as base, no base call is
                // emitted and the colon is left out.
                if (baseObj != null && !baseObj.IsAbstractObject)
                {
                    signature.Append(": base(key");

                    foreach (Property property in baseObj.AllPropertiesIncludingBase.Where(property => property.IsSignatureField))
                    {
                        signature.Append(", " + property.PropertyName.ToFieldCase());
                    }

                    signature.Append(")");
                }

                return signature.ToString();
            }
        }

        /// <summary>
        /// Gives OuterType.Name when an outer type is set, otherwise just Name. A custom namespace
        /// is prepended only for non-expression types.
        /// </summary>
        public string FullName
        {
            get
            {
                String fullName = StringUtils.IsEmpty(OuterType) ? Name : OuterType + "." + Name; 

                if (HasCustomNamespace && !IsExpression)
                {
                    fullName = Namespace + "." + fullName;
                }
                return fullName;
            }
        }

        /// <summary>
        /// Model types are prefixed "Model."; expression types get one of two expressions prefixes,
        /// chosen by ModelDefinition.ForCompiler.
        /// </summary>
        public string FullyQualifiedName
        {
            get { return (IsExpression ? ModelDefinition.ForCompiler ? "Expressions" : "ServiceStudio.Expressions" : "Model") + "." + FullName; }
        }

        /// <summary>
        /// Abstract types use a sibling class (Model.FooKind), while concrete types use a nested
        /// class (Model.Foo.Kind).
        /// </summary>
        public string KindClassFullyQualifiedName
        {
            get 
            {
                return FullyQualifiedName + (IsAbstract ? "Kind" : ".Kind"); 
            }
        }

        public string FullNameWithoutInvalidChars
        {
            get
            {
                // Cached on first use, so later changes to FullName are not reflected.
                if (fullNameWithoutInvalidChars == null)
                {
                    fullNameWithoutInvalidChars = StringUtils.WithoutInvalidChars(FullName);
                }
                return fullNameWithoutInvalidChars;
            }
        }

        /// <summary>
        /// Own runtime properties come first, then each ancestor's, concatenated lazily and
        /// recursively.
        /// </summary>
        public IEnumerable<RuntimeProperty> AllRuntimeProperties
        {
            get
            {
                ObjectDefinition baseObj = GetBaseTypeObject();
                if (baseObj == null)
                {
                    return RuntimeProperties;
                }

                return RuntimeProperties.Concat(baseObj.AllRuntimeProperties);
            }
        }

        /// <summary>
        /// Lists declared interfaces first, then the base interfaces of each, then this type's
        /// FullName. It then recurses into the base type; the root type ends the list with the
        /// abstract object's name. Duplicates are not removed. Each call rebuilds the whole list.
        /// </summary>
        public IEnumerable<string> AllImplementedTypes
        {
            get
            {
                List<string> result = new List<string>(ImplementedInterfaces);

                foreach (string implInterface in ImplementedInterfaces)
                {
                    // Every declared interface must be registered in ModelDefinition.Interfaces,
                    // or this throws before any result is returned.
                    if (!ModelDefinition.Interfaces.ContainsKey(implInterface))
                    {
                        throw new InvalidOperationException("Unknown interface: " + implInterface);
                    }

                    result.AddRange(ModelDefinition.Interfaces[implInterface].AllBaseInterfaces.Select(baseIntf => baseIntf.Name));
                }

                result.Add(FullName);

                ObjectDefinition baseObj = GetBaseTypeObject();

                if (baseObj == null)
                {
                    result.Add(ModelObjects.AbstractObject.Name());
                    return result;
                }

                result.AddRange(baseObj.AllImplementedTypes);

                return result;
            }
        }

        /// <summary>
        /// Base children come first and own children last, the reverse of the nearest-first
        /// iterators above.
        /// </summary>
        public IEnumerable<Child> AllChildrenIncludingBase
        {
            get
            {
                ObjectDefinition baseObj = GetBaseTypeObject();

                if (baseObj == null)
                {
                    return Children;
                }

                return baseObj.AllChildrenIncludingBase.Concat(Children);
            }
        }

        /// <summary>
        /// Returns the Child object and its ObjectDefinition owner that is overriden by the received Child object
        /// </summary>
        public Pair<ObjectDefinition, Child> GetOverridenSharedChildren(Child children)
        {
            // The search starts at the base type, so this type's own SharedChildren are never
            // matched. A null result means no ancestor shares a child with that PropertyName.
            ObjectDefinition ancestor = this;
            while ((ancestor = ancestor.GetBaseTypeObject()) != null)
            {
                Child child = ancestor.SharedChildren.FirstOrDefault(c => children.PropertyName == c.PropertyName);
                if (child != null)
                {
                    return Pair.Create(ancestor, child);
                }
            }

            return null;
        }

        /// <summary>
        ///  Returns recursively the Child object and ObjectDefinition from the first object, in ancestors, that defines the children object 
        /// </summary>        
        public Pair<ObjectDefinition,Child> GetOriginalSharedChildrenInHierarchy(Child children)
        {
            // Each step jumps to the nearest ancestor that the previous match overrides. When that
            // ancestor overrides nothing further, its pair is returned. Example: C's X overrides
            // B's X, which overrides A's X; the result is (A, A's X). If nothing is overridden at
            // all, the result is (this, children).
            for (Pair<ObjectDefinition, Child> nextPair = GetOverridenSharedChildren(children); nextPair != null; nextPair = nextPair.First.GetOverridenSharedChildren(nextPair.Second))
            {
                Pair<ObjectDefinition, Child> pair = nextPair.First.GetOverridenSharedChildren(nextPair.Second);
                if(pair == null)
                {
                    return nextPair;
                }
            }

            return Pair.Create(this, children);
        }

        public IEnumerable<Property> ExpressionsThatHaveDependentRuntimeProperties
        {
            get
            {
               // Only this type's own runtime properties and expressions are joined. An expression
               // is repeated once for each runtime property whose TypeDependsOnExpression names
               // it, and properties with an empty dependency are dropped.
               return from rt in RuntimeProperties
                    where !StringUtils.IsEmpty(rt.TypeDependsOnExpression)
                    join expr in Expressions on rt.TypeDependsOnExpression equals expr.Name
                    select expr;
            }
        }

        public bool IsSystemObject
        {
            get { return isSystemObject; }
        }

        /// <summary>
        /// The kind property value is returned as text, with "50" when it is not set.
        /// </summary>
        public string NameLimit => GetKindPropertyValue("NameLimit", "50");

        internal string AllowedOutLinks => GetKindPropertyValue("AllowedOutLinks");

        public bool IsReadOnly => GetBooleanKindPropertyValue("IsReadOnly", false);

        public bool IsCompilationUnit => GetBooleanKindPropertyValue("IsCompilationUnit", false);

        /// <summary>
        /// An explicit IsMergeUnit value wins. Without one, the type is a merge unit when
        /// IsUserVisible is true (default true) or it implements ITopLevelReferenceElement.
        /// </summary>
        public bool IsMergeUnit => GetBooleanKindPropertyValue("IsMergeUnit", GetBooleanKindPropertyValue("IsUserVisible", true) || Implements("ITopLevelReferenceElement"));

        public Property DescriptionProperty => descriptionProperty;

        public Property DefaultProperty => overridenDefaultProperty;

        public Property NavigationProperty => overridenNavigationProperty;

        public Property IsUnusedProperty { get; private set; }

        public IEnumerable<ObjectDefinition> AllDerivedObjects => allDerivedObjects;

        /// <summary>
        /// Combines the own AllowedInList with each derived type's combined list, recursively, and
        /// caches the result. Entries reached through several paths are kept more than once.
        /// </summary>
        public IEnumerable<string> DerivedObjectsAllowedIns
        {
            get
            {
                if (derivedObjectsAllowedIns == null)
                {
                    derivedObjectsAllowedIns = new List<string>();
                    derivedObjectsAllowedIns.AddRange(AllowedInList);
                    allDerivedObjects.Apply(obj => {
                        derivedObjectsAllowedIns.AddRange(obj.DerivedObjectsAllowedIns);
                    });
                }
                return derivedObjectsAllowedIns;
            }
        }
        /// <summary>
        /// True when this type is shown in the eSpace tree, or when the same holds recursively for
        /// any type in allDerivedObjects. The result is cached for each type.
        /// </summary>
        public bool DerivedObjectsMayShowInESpaceTree
        {
            get
            {
                if (!derivedObjectsMayShowInESpaceTree.HasValue)
                {
                    if (IsShownInESpaceTree)
                    {
                        derivedObjectsMayShowInESpaceTree = true;
                        return true;
                    }

                    derivedObjectsMayShowInESpaceTree = false;
                    foreach (ObjectDefinition obj in allDerivedObjects)
                    {
                        if (obj.DerivedObjectsMayShowInESpaceTree)
                        {
                            derivedObjectsMayShowInESpaceTree = true;
                            break;
                        }
                    }
                }
                return derivedObjectsMayShowInESpaceTree.Value;
            }
        }

        /// <summary>
        /// Mirror image of the above: true when this type, or any derived type recursively, is not
        /// shown in the tree. A type can be true for both.
        /// </summary>
        public bool DerivedObjectsMayNotShowInESpaceTree
        {
            get
            {
                if (!derivedObjectsMayNotShowInESpaceTree.HasValue)
                {
                    if (!IsShownInESpaceTree)
                    {
                        derivedObjectsMayNotShowInESpaceTree = true;
                        return true;
                    }

                    derivedObjectsMayNotShowInESpaceTree = false;
                    foreach (ObjectDefinition obj in allDerivedObjects)
                    {
                        if (obj.DerivedObjectsMayNotShowInESpaceTree)
                        {
                            derivedObjectsMayNotShowInESpaceTree = true;
                            break;
                        }
                    }
                }
                return derivedObjectsMayNotShowInESpaceTree.Value;
            }
        }

        public bool ContainsDefaultValuesForProperties
        {
            get { return AllProperties.Any(p => p.DefinesDefault); }
        }

        public override string ToString()
        {
            return FullName;
        }

        public bool IsAbstractObject => ObjectId == ModelObjects.AbstractObject;

        /// <summary>
        /// An empty referenceObject name gives null. A non-empty name must be a key in
        /// ModelDefinition.Objects, or the indexer lookup fails.
        /// </summary>
        public ObjectDefinition ReferenceObject => StringUtils.IsEmpty(referenceObject) ? null : ModelDefinition.Objects[referenceObject];
        /// <summary>
        /// Types that are system types, eSpaces, the root abstract object or IPropertyObject
        /// implementers get no normal constructor.
        /// </summary>
        public bool NeedsNormalConstructor
        {
            get
            {
                return !IsSystemObject && !IsESpace && !IsAbstractObject && !Implements("IPropertyObject");
            }
        }

        public bool DefinesScopeEntryType => !StringUtils.IsEmpty(scopeEntryTypeName);

        public IEnumerable<Property> PropertiesThatAffectPreview
        {
            get
            {
                return AllProperties.Where(prop => prop.AffectsPreview);
            }
        }

        public IEnumerable<Property> PropertiesThatAffectDisplayName => propertiesThatAffectDisplayName;

        public IEnumerable<Property> NonOverrideProperties
        {
            get { return Properties.Where(p => !p.IsOverride); }
        }

        /// <summary>
        /// Example for Name Foo: with the outer type Bar included, the result is
        /// "Bar.Foo.CompiledFoo"; without an outer type it is "Foo.CompiledFoo". For the abstract
        /// object, or when includeOuterType is false, it is "CompiledFoo".
        /// </summary>
        public string GetCompiledObjectClassName(bool includeOuterType)
        {
            return (IsAbstractObject || !includeOuterType ? "" : StringUtils.IsEmpty(OuterType) ? Name + "." : OuterType + "." + Name + ".") + "Compiled" + Name;
        }

        /// <summary>
        /// Only own Properties are searched. SingleOrDefault throws InvalidOperationException if
        /// two properties have the Name property type.
        /// </summary>
        public Property LabelBasedOnName => Properties.SingleOrDefault(prop => prop.PropertyType == PropertyType.Name);

        public Property NameProviderProp => nameProviderProp;
       
        /// <summary>
        /// Returns the nearest type in the chain, this one included, that has a non-empty Icon.
        /// Null means no type in the chain has an icon.
        /// </summary>
        public ObjectDefinition GetIconOwner()
        {
            for (ObjectDefinition parent = this; parent != null; parent = parent.GetBaseTypeObject())
            {
                if (!StringUtils.IsEmpty(parent.Icon))
                {
                    return parent;
                }
            }

            return null;
        }

        public IEnumerable<ParametersConsumerInfo> ParametersConsumers => parametersConsumers;
        
        public IEnumerable<Child> GetParameterProviderChilds(string parameterInterfaceName)
        {
            IEnumerable<Child> result;
            // A missing interface name gives an empty sequence instead of null, so callers can
            // enumerate the result directly.
            if (!parameterProviderChilds.TryGetValue(parameterInterfaceName, out result))
            {
                result = Enumerable.Empty<Child>();
            }

            return result;
        }

        public bool OnlyAllowedInEmail => GetBooleanKindPropertyValue("OnlyAllowedInEmail", false);

        public bool OnlyAllowedInBlocks => GetBooleanKindPropertyValue("OnlyAllowedInBlocks", false);

        /// <summary>
        /// Whether this type corresponds to a name that is automatically calculated, not requiring the definition of a "Label based on Name" property.
        /// Eg: Local variables
        /// </summary>
        public bool HasCalculatedName
        {
            get
            {
                // The base type's NameType is read directly, so this requires the type to have a
                // base type. The name counts as calculated only when this type introduces it over
                // a base that has no name.
                return (NameType == NameType.Calculated || NameType == NameType.OptionalCalculated) && GetBaseTypeObject().NameType == NameType.None;
            }
        }

        /// <summary>
        /// Whether this type or one of its base types defines a name type
        /// </summary>
        public bool HasName
        {
            get
            {
                // Recurses upward until some level declares a NameType other than None. A type
                // whose whole chain is None gives false.
                if (NameType != NameType.None)
                {
                    return true;
                }

                ObjectDefinition baseType = GetBaseTypeObject();
                return baseType != null && baseType.HasName;
            }
        }        
    }
}
