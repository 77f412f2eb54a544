/*
 * Describes one child slot of a model object: a singleton, an ordered sequence or an unordered
 * collection. It reads the slot from an XML element and turns it into the C# text the generator
 * emits for it. The public constructor reads each known attribute and removes it from the element,
 * so any attribute left over is reported as unknown. Init then checks flag combinations and
 * registers the child with ModelDefinition, including tables keyed by collection name that all
 * non-shared children must agree on. Many properties resolve lazily against
 * ModelDefinition.Objects and the owner's base-type chain and cache the answer, so they should be
 * read only after the model's objects are loaded. CreateReferenceWidgetChild derives a reference
 * variant of an existing child through the private constructor.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Xml.Linq;
using BridaNia.RuntimeCommon;
using BridaNia.MetaModel.Enumerations;

namespace CodeGeneration
{
    public class Child
    {
        // 'isSharedChild' is true when this is a child inherited from a parent element.
        // In ServiceStudio (or compiler), when we save the children of an element, we are actually saving its initial children+shared children,
        // which means that the children of the parent element are saved as shared children of the new element, which we call 'overridenSharedChild'.

        public readonly ObjectDefinition Owner;
        /// <summary>
        /// Collection name of another child, which TwinChild looks up across every object; null
        /// means this child has no twin.
        /// </summary>
        private readonly string twinCollectionName;
        public readonly string ElementTypeName;
        public readonly string PropertyName;
        public readonly bool IsCacheable;
        public readonly bool HasCustomViewParent;
        /// <summary>
        /// Null when the attribute is absent; IsShownInESpaceTree then falls back to the element
        /// object's own setting.
        /// </summary>
        public readonly bool? IsShownInESpaceTreeOverride;
        public readonly bool IsInfoOnly;
        public readonly bool AffectsCompilationInterface;
        public readonly bool ExcludeFromSignature;
        public readonly bool ExcludeFromCompiler;
        public readonly bool ExcludeFromServiceStudio;
        public readonly bool IncludeInCompatibilitySignature;

        public bool IgnoreForDiff;
        public readonly bool IgnoreForFP;
        public readonly bool SkipValidation;
        public readonly bool ExcludeFromModelAPI;

        private readonly bool isSharedChild;
        /// <summary>
        /// The getter fixes an unset flag at false on first read. The setter accepts only true and
        /// asserts the flag is unset or already true. So the flag must be set, if at all, before
        /// anything reads it.
        /// </summary>
        public bool IsOverridenBySharedChild
        {
            get
            {
                if (!isOverridenBySharedChild.HasValue)
                {
                    isOverridenBySharedChild = false;
                }
                return isOverridenBySharedChild.Value;
            }
            set
            {
                #pragma warning disable S2589
                DebugExtensions.MustBeTrue(value);
                #pragma warning disable S2589
                DebugExtensions.MustBeTrue(!isOverridenBySharedChild.HasValue || isOverridenBySharedChild.Value);
                isOverridenBySharedChild = value;
            }
        }
        public readonly bool AutoCreate;
        public readonly bool IsManagedByModel;
        public readonly bool DontObfuscate;
        public readonly bool IsSingleton; // Singleton children are not like any other child
        public readonly bool IsIncludedInParentScopeEntryChildren;
        /// <summary>
        /// Set only by the private constructor. It makes Loader and Saver use the plain load and
        /// save calls even though IsCacheable is copied from the source child.
        /// </summary>
        private readonly bool IsReference;
        public readonly bool IsOrdered;
        /// <summary>
        /// Property the saver sorts an unordered collection by. Init rejects it on ordered
        /// children, and PropertyNameForSaver picks a default key when it is empty.
        /// </summary>
        public readonly string OrderByForSave;

        private bool? isOverridenBySharedChild;
        private bool docNameInitialized;
        private string docName;
        public string DocName
        {
            get
            {
                // When no docName attribute was given, the first read walks from Owner up the
                // base-type chain. It takes the DocName of the first shared child with the same
                // PropertyName. docNameInitialized keeps this search to one run, even when it
                // finds nothing.
                if (docName.IsEmpty() && !docNameInitialized)
                {
                    // Doc name override
                    docNameInitialized = true;
                    for (var obj = Owner; obj != null; obj = obj.GetBaseTypeObject())
                    {
                        var originalChild = obj.SharedChildren.FirstOrDefault(c => c.PropertyName == PropertyName);
                        if (originalChild != null)
                        {
                            docName = originalChild.DocName;
                            break;
                        }
                    }
                }
                return docName;
            }
        }
        private bool? docSummary;
        public bool DocSummary
        {
            get
            {
                // An explicit docSummary attribute sets the field in the constructor and skips
                // this search. Otherwise the first read defaults to false and then takes the value
                // of the first matching shared child up the base chain.
                if (!docSummary.HasValue)
                {
                    // Doc summary override
                    docSummary = false;
                    for (var obj = Owner; obj != null; obj = obj.GetBaseTypeObject())
                    {
                        var originalChild = obj.SharedChildren.FirstOrDefault(c => c.PropertyName == PropertyName);
                        if (originalChild != null)
                        {
                            docSummary = originalChild.DocSummary;
                            break;
                        }
                    }
                }
                return docSummary == true;
            }
        }
        public readonly bool ExcludeFromAutoDoc;
        public RuntimeKind RuntimeKind { get; private set; }

        private readonly string modelFeature;

        private string ModelFeatureFromPlaceholder
        {
            // Finds the owner's ChildPlaceholder with this child's name. SingleOrDefault yields
            // null when none matches and throws when more than one does.
            get { return Owner.AllPropertiesAndPlaceholders.OfType<ChildPlaceholder>().SingleOrDefault(p => p.Name == PropertyName)?.ModelFeature; }
        }

        public string ModelFeature
        {
            // The modelFeature attribute wins over the placeholder's value; whichever string is
            // chosen goes to ModelDefinition.GetModelFeatureObject.
            get { return ModelDefinition.GetModelFeatureObject(modelFeature ?? ModelFeatureFromPlaceholder); }
        }

        internal string EffectiveModelFeature
        {
            // Resolves in three steps: the attribute, then the owner's placeholder, then the
            // element object's own ModelFeature, which may itself be null.
            get
            {
                var result = modelFeature;
                if (result != null)
                {
                    return result;
                }

                result = ModelFeatureFromPlaceholder;
                if (result != null)
                {
                    return result;
                }

                var elementObj = GetElementObject();
                return elementObj.ModelFeature ?? null;
            }
        }

        /// <summary>
        /// Turns each RuntimeKind flag set on this child into the text of a SegmentationKind member
        /// for generated code, always in this fixed order. For example, WebResponsive combined with
        /// Mobile yields "SegmentationKind.WebResponsive" and then "SegmentationKind.Mobile".
        /// </summary>
        public IEnumerable<string> RuntimeKindToSegmentationKindArray()
        {
            if (RuntimeKind.HasFlag(RuntimeKind.WebResponsive))
            {
                yield return "SegmentationKind.WebResponsive";
            }
            if (RuntimeKind.HasFlag(RuntimeKind.Mobile))
            {
                yield return "SegmentationKind.Mobile";
            }
            if (RuntimeKind.HasFlag(RuntimeKind.Service))
            {
                yield return "SegmentationKind.Service";
            }
            if (RuntimeKind.HasFlag(RuntimeKind.CrossDevice))
            {
                yield return "SegmentationKind.CrossDevice";
            }
            if (RuntimeKind.HasFlag(RuntimeKind.MobileLibrary))
            {
                yield return "SegmentationKind.MobileLibrary";
            }
            if (RuntimeKind.HasFlag(RuntimeKind.ReactiveLibrary))
            {
                yield return "SegmentationKind.ReactiveLibrary";
            }
            if (RuntimeKind.HasFlag(RuntimeKind.WebResponsiveLibrary))
            {
                yield return "SegmentationKind.WebResponsiveLibrary";
            }
        }

        /// <summary>
        /// Each recognised attribute is read and then removed, so elem is changed in place. The
        /// unknown-attribute check at the end depends on every known attribute having been removed.
        /// </summary>
        public Child(XElement elem, bool isSharedChild, ObjectDefinition ownerObj)
        {
            this.isSharedChild = isSharedChild;
            Owner = ownerObj;

            // An absent docName leaves the field empty, and the DocName property later fills it
            // from an inherited shared child.
            docName = elem.GetString("docName");
            elem.RemoveAttribute("docName");
            docName.MustBeAValidXmlName();
            // docSummary stays null when the attribute is absent, so DocSummary can tell a missing
            // attribute from an explicit false.
            if (elem.GetAttribute("docSummary") != null)
            {
                docSummary = elem.GetBoolean("docSummary");
                elem.RemoveAttribute("docSummary");
            }

            twinCollectionName = elem.GetString("twinCollectionName");
            elem.RemoveAttribute("twinCollectionName");

            ElementTypeName = elem.GetString("type").AndCheckNotEmpty();
            elem.RemoveAttribute("type");

            PropertyName = elem.GetString("property").AndCheckNotEmpty();
            elem.RemoveAttribute("property");

            IsCacheable = elem.GetBoolean("isCacheable");
            elem.RemoveAttribute("isCacheable");

            HasCustomViewParent = elem.GetBoolean("hasCustomViewParent");
            elem.RemoveAttribute("hasCustomViewParent");

            IsShownInESpaceTreeOverride = elem.GetNullableBoolean("isShownInESpaceTree");
            elem.RemoveAttribute("isShownInESpaceTree");

            IsInfoOnly = elem.GetBoolean("isInfoOnly");
            elem.RemoveAttribute("isInfoOnly");

            IgnoreForDiff = elem.GetBoolean("ignoreForDiff");
            elem.RemoveAttribute("ignoreForDiff");

            IgnoreForFP = elem.GetBoolean("ignoreForFP");
            elem.RemoveAttribute("ignoreForFP");

            SkipValidation = elem.GetBoolean("skipValidation");
            elem.RemoveAttribute("skipValidation");

            AffectsCompilationInterface = elem.GetBoolean("affectsCompilationInterface");
            elem.RemoveAttribute("affectsCompilationInterface");

            IncludeInCompatibilitySignature = elem.GetBoolean("includeInCompatibilitySignature");
            elem.RemoveAttribute("includeInCompatibilitySignature");

            ExcludeFromSignature = elem.GetBoolean("excludeFromSignature");
            elem.RemoveAttribute("excludeFromSignature");

            ExcludeFromCompiler = elem.GetBoolean("excludeFromCompiler");
            elem.RemoveAttribute("excludeFromCompiler");

            ExcludeFromServiceStudio = elem.GetBoolean("excludeFromServiceStudio");
            elem.RemoveAttribute("excludeFromServiceStudio");

            ExcludeFromModelAPI = elem.GetBoolean("excludeFromModelAPI");
            elem.RemoveAttribute("excludeFromModelAPI");

            AutoCreate = elem.GetBoolean("autoCreate");
            elem.RemoveAttribute("autoCreate");

            IsManagedByModel = elem.GetBoolean("isManagedByModel");
            elem.RemoveAttribute("isManagedByModel");

            DontObfuscate = elem.GetBoolean("dontObfuscate");
            elem.RemoveAttribute("dontObfuscate");

            IsIncludedInParentScopeEntryChildren = elem.GetBoolean("isIncludedInParentScopeEntryChildren");
            elem.RemoveAttribute("isIncludedInParentScopeEntryChildren");

            IsSingleton = elem.GetBoolean("isSingleton");
            elem.RemoveAttribute("isSingleton");

            IsOrdered = elem.GetBoolean("isOrdered", false);
            elem.RemoveAttribute("isOrdered");

            OrderByForSave = elem.GetString("orderByForSave");
            elem.RemoveAttribute("orderByForSave");

            ExcludeFromAutoDoc = elem.GetBoolean("excludeFromAutoDoc");
            elem.RemoveAttribute("excludeFromAutoDoc");

            // An absent or empty runtimeKind means RuntimeKind.All. Otherwise only the text after
            // the first dot is parsed as a member name, so "RuntimeKind.Mobile" becomes
            // RuntimeKind.Mobile. A value with no dot makes the [1] index throw, and an unknown
            // name makes Enum.Parse throw.
            string runtimeKind = elem.GetString("runtimeKind");
            if (string.IsNullOrEmpty(runtimeKind))
            {
                RuntimeKind = RuntimeKind.All;
            }
            else
            {
                RuntimeKind = (RuntimeKind)Enum.Parse(typeof(RuntimeKind), runtimeKind.Split('.')[1]);
            }
            elem.RemoveAttribute("runtimeKind");

            modelFeature = elem.GetString("modelFeature");
            elem.RemoveAttribute("modelFeature");

            // Cacheable singleton children are not supported
            // There is no reason for that but it makes code reading easier. If somebody needs it, we add the support for that
            if (IsSingleton && IsCacheable && ownerObj.Name != "ESpace")
            {
                throw new InvalidOperationException("Cacheable singleton children are not supported yet. Object: " + ownerObj.Name + " PropertyName: " + PropertyName);
            }

            // Add new attributes to this if and to ModelChecker as well!
            var unknownAttribute = elem.Attributes().FirstOrDefault();
            // Every known attribute was removed above, so anything still present is unrecognised;
            // the message names only the first such attribute.
            if (unknownAttribute != null)
            {
                throw new InvalidOperationException("Unknown attribute for Child '" + PropertyName + "': " + unknownAttribute.Name);
            }
        }

        /// <summary>
        /// Builds the reference variant of an existing child for the same owner and copies only
        /// some of its flags. The others keep their defaults: AutoCreate, IgnoreForDiff and the
        /// exclusion flags other than ExcludeFromCompiler are false, docName is unset and
        /// RuntimeKind is left at the enum's default rather than All.
        /// </summary>
        private Child(Child referenceableWidgetChild, ObjectDefinition ownerObj)
        {
            Owner = ownerObj;
            // The reference type name is derived as text. An abstract element type has every
            // "Abstract" replaced by "AbstractReference", and a dotted extended name gets
            // "Reference" after each dot. Any other name gets a "Reference" prefix, so Argument
            // becomes ReferenceArgument.
            if (ModelDefinition.Objects[referenceableWidgetChild.ElementTypeName].IsAbstract)
            {
                ElementTypeName = referenceableWidgetChild.ElementTypeName.Replace("Abstract", "AbstractReference");
            }
            else if (referenceableWidgetChild.ElementTypeName.IndexOf('.') > 0)
            {
                // It's an extended object
                ElementTypeName = referenceableWidgetChild.ElementTypeName.Replace(".", ".Reference");
            }
            else
            {
                ElementTypeName = "Reference" + referenceableWidgetChild.ElementTypeName;

                // ReferenceArgument collections are saved sorted by ParameterName instead of the
                // default key chosen in PropertyNameForSaver.
                if (ElementTypeName == "ReferenceArgument")
                {
                    OrderByForSave = "ParameterName";
                }
            }

            PropertyName = referenceableWidgetChild.PropertyName;

            IncludeInCompatibilitySignature = referenceableWidgetChild.IncludeInCompatibilitySignature;
            IsSingleton = referenceableWidgetChild.IsSingleton;
            IsOrdered = referenceableWidgetChild.IsOrdered;
            IsCacheable = referenceableWidgetChild.IsCacheable;
            IsReference = true;
            ExcludeFromCompiler = referenceableWidgetChild.ExcludeFromCompiler;
            IsInfoOnly = referenceableWidgetChild.IsInfoOnly;
            modelFeature = referenceableWidgetChild.modelFeature;
        }

        /// <summary>
        /// Checks flag combinations that the constructor cannot judge alone and throws
        /// InvalidOperationException naming parent.Name and PropertyName. All checks run before
        /// RegisterChild, so a rejected child is never registered.
        /// </summary>
        public void Init(ObjectDefinition parent)
        {
            var modelElementName = parent.Name + "." + PropertyName;

            // AutoCreate constraints and checks

            if (AutoCreate)
            {
                if (!IsSingleton)
                {
                    throw new InvalidOperationException("Child " + modelElementName + " can not be auto created because it's not a singleton");
                }
                if (IsCacheable)
                {
                    throw new InvalidOperationException("Child " + modelElementName + " can not be auto created because it's cacheable");
                }
            }

            // The rules kept here: excluded from the compiler implies info only, and excluded from
            // the signature forbids compatibility-signature inclusion. Compatibility-signature
            // inclusion also forbids info only, and an ordered child cannot carry OrderByForSave,
            // since its stored order is its sequence.
            if (ExcludeFromCompiler && !IsInfoOnly)
            {
                throw new InvalidOperationException("Child " + modelElementName + " must be info only because it's excluded from the compiler");
            }

            if (ExcludeFromSignature && IncludeInCompatibilitySignature)
            {
                throw new InvalidOperationException("Child " + modelElementName + " can not be included in the compatibility signature because it is excluded from the signature");
            }

            if (IncludeInCompatibilitySignature && IsInfoOnly)
            {
                throw new InvalidOperationException("Child " + modelElementName + " can not be info only because it is included in the compatibility signature");
            }

            if (IsOrdered && !OrderByForSave.IsEmpty())
            {
                throw new InvalidOperationException("Child " + modelElementName + " can not be specify a order by for save because the collection is a sequence");
            }

            ModelDefinition.RegisterChild(this);

            // Non-shared children must agree, per collection name, on cacheability and on
            // compatibility-signature inclusion. The first child seen for a name fixes both values
            // in ModelDefinition's tables, and a later child with a different value throws. Shared
            // children, which are inherited from a parent element, are not checked.
            if (!isSharedChild)
            {
                // Cacheable consistency check
                if (!ModelDefinition.CacheableCollectionIndices.ContainsKey(CollectionName))
                {
                    ModelDefinition.CacheableCollectionIndices.Add(CollectionName, IsCacheable);
                }
                else if (ModelDefinition.CacheableCollectionIndices[CollectionName] != IsCacheable)
                {
                    throw new InvalidOperationException(CollectionName + " is defined as cacheable and as not cacheable at the same time");
                }

                // Included in compatibility signature consistency check
                if (!ModelDefinition.CollectionIndicesIncludedInCompatibilitySignature.ContainsKey(CollectionName))
                {
                    ModelDefinition.CollectionIndicesIncludedInCompatibilitySignature.Add(CollectionName, IncludeInCompatibilitySignature);
                }
                else if (ModelDefinition.CollectionIndicesIncludedInCompatibilitySignature[CollectionName] != IncludeInCompatibilitySignature)
                {
                    throw new InvalidOperationException(CollectionName + " is set to be included and not included in the compatibility signature at the same time");
                }
            }
        }

        /// <summary>
        /// Returns a new reference child with the same owner and leaves this child unchanged.
        /// </summary>
        public Child CreateReferenceWidgetChild()
        {
            return new Child(this, Owner);
        }

        public string CollectionName
        {
            // Serves as the key in ModelDefinition's per-collection tables and in generated
            // CollectionIndex names, so children with the same PropertyName share one entry.
            get { return PropertyName; }
        }

        public string RealFieldName
        {
            // Name of the backing field in generated code: an underscore followed by the
            // field-case form of PropertyName. The Getter, Setter and IsLoaded names are built
            // from it.
            get { return '_' + PropertyName.ToFieldCase(); }
        }

        public string RealFieldGetter
        {
            get { return RealFieldName + "Getter"; }
        }

        public string RealFieldSetter
        {
            get { return RealFieldName + "Setter"; }
        }

        public string CollectionMetadata
        {
            get { return PropertyName + "CollectionMetadata"; }
        }

        public string RealFieldIsLoadedName
        {
            get { return RealFieldName + "IsLoaded"; }
        }

        public bool IsSequence
        {
            // Singletons count as sequences too, which is why FieldTypeName, TypeName,
            // PropertyNameForSaver and EmptyCollection test IsSingleton before IsSequence.
            get { return IsOrdered || IsSingleton; }
        }

        public bool IsCompilerOnly
        {
            // True only for a child hidden from ServiceStudio but still given to the compiler.
            get { return ExcludeFromServiceStudio && !ExcludeFromCompiler; }
        }

        public bool IsShownInESpaceTree
        {
            get { return IsShownInESpaceTreeOverride ?? GetElementObject().IsShownInESpaceTree; }
        }

        private bool? mayContainObjectsShownInESpaceDiffTree;
        public bool MayContainObjectsShownInESpaceDiffTree
        {
            get
            {
                // Computed once and cached. It is true when the child itself is shown in the tree
                // or when any possible element type is shown in the diff tree.
                if (!mayContainObjectsShownInESpaceDiffTree.HasValue)
                {
                    mayContainObjectsShownInESpaceDiffTree = IsShownInESpaceTree || GetAllPossibleElementObjects().Distinct().Any(obj => obj.IsShownInESpaceDiffTree);
                }
                return mayContainObjectsShownInESpaceDiffTree.Value;
            }
        }

        private bool? isESpaceTreeGroupOwner;
        public bool IsESpaceTreeGroupOwner
        {
            get
            {
                if (!isESpaceTreeGroupOwner.HasValue)
                {
                    isESpaceTreeGroupOwner = GetAllPossibleElementObjects().Distinct().Any(obj => obj.IsESpaceTreeGroupOwner);
                }
                return isESpaceTreeGroupOwner.Value;
            }
        }

        /// <summary>
        /// Starts from the element object, or from its derived objects when it has any; in that
        /// case the element object itself is not added. It then adds one level: the element object
        /// of every child listed in each start object's TypesImplementedByChildren. Looping over a
        /// ToArray snapshot lets the list grow without breaking the enumeration. Added objects are
        /// not expanded further, and duplicates are left for callers to remove with Distinct.
        /// </summary>
        private IEnumerable<ObjectDefinition> GetAllPossibleElementObjects()
        {
            var elementObj = GetElementObject();
            var objsToCheck = new List<ObjectDefinition>();
            if (elementObj.AllDerivedObjects == null || elementObj.AllDerivedObjects.IsEmpty())
            {
                objsToCheck.Add(elementObj);
            }
            else
            {
                objsToCheck.AddRange(elementObj.AllDerivedObjects);
            }

            foreach (var obj in objsToCheck.ToArray())
            {
                objsToCheck.AddRange(obj.TypesImplementedByChildren.Values.SelectMany(children => children).Select(child => child.GetElementObject()));
            }

            return objsToCheck;
        }

        [SuppressMessage("ReSharper", "ImplicitlyCapturedClosure")]
        public string ESpaceTreeFolder
        {
            get
            {
                // Walks from the element object up its base types and uses the first folder that
                // is not null. An empty folder stops the walk and yields the literal text "null",
                // the same result as when no type sets a folder.
                var obj = GetElementObject();
                while (obj != null)
                {
                    if (obj.ESpaceTreeFolder != null)
                    {
                        return obj.ESpaceTreeFolder.IsEmpty()
                                   ? "null"
                                   : "SpecificConstants.ESpaceTreeFolders." + obj.ESpaceTreeFolder.WithoutInvalidChars();
                    }
                    obj = obj.GetBaseTypeObject();
                }
                return "null";
            }
        }

        public string ESpaceTreeTab
        {
            get
            {
                // Same walk as ESpaceTreeFolder, but any non-null tab is used, even an empty one,
                // and the fallback is the All tab constant.
                var obj = GetElementObject();
                while (obj != null)
                {
                    if (obj.ESpaceTreeTab != null)
                    {
                        return "SpecificConstants.ESpaceTreeTabs." + obj.ESpaceTreeTab.WithoutInvalidChars();
                    }
                    obj = obj.GetBaseTypeObject();
                }
                return "SpecificConstants.ESpaceTreeTabs.All";
            }
        }

        public string FieldTypeName
        {
            get
            {
                // Picks the field type by shape, checking singleton first because a singleton is
                // also a sequence; unordered collections get the collection interface type.
                if (IsSingleton)
                {
                    return ModelDefinition.Naming.FieldSingletonType(ElementTypeName);
                }
                if (IsSequence)
                {
                    return ModelDefinition.Naming.FieldSequenceInterfaceType(ElementTypeName);
                }
                return ModelDefinition.Naming.FieldCollectionInterfaceType(ElementTypeName);
            }
        }

        public string TypeName
        {
            get
            {
                if (IsSingleton)
                {
                    return ModelDefinition.Naming.SingletonType(ElementTypeName);
                }
                if (IsSequence)
                {
                    return ModelDefinition.Naming.SequenceInterfaceType(ElementTypeName);
                }
                return ModelDefinition.Naming.CollectionInterfaceType(ElementTypeName);
            }
        }

        private ObjectDefinition elementObject;
        public ObjectDefinition GetElementObject()
        {
            // Resolves ElementTypeName in ModelDefinition.Objects on the first call and caches the
            // result. An unknown name throws, and because nothing is cached it throws again on
            // every call.
            if (elementObject == null)
            {
                ModelDefinition.Objects.TryGetValue(ElementTypeName, out elementObject);
                if (elementObject == null)
                {
                    throw new InvalidOperationException("Invalid object: " + ElementTypeName);
                }
            }
            return elementObject;
        }

        public string ElementKindName
        {
            get
            {
                var obj = GetElementObject();
                // Abstract types get "Kind" appended directly to the full name and concrete types
                // get a nested ".Kind"; a full name X yields XKind or X.Kind.
                return obj.IsAbstract ? obj.FullName + "Kind" : obj.FullName + ".Kind";
            }
        }

        public bool HasTopLevelScopeEntries
        {
            get { return GetElementObject().ScopeEntryType == ScopeEntryType.TopLevel; }
        }

        public bool HasChildScopeEntries
        {
            get { return GetElementObject().ScopeEntryType == ScopeEntryType.Child; }
        }

        public override bool Equals(object obj)
        {
            // Two children are equal when their element type names match, whatever their property
            // names or owners.
            var child = obj as Child;
            return child != null && child.ElementTypeName == ElementTypeName;
        }

        public override int GetHashCode()
        {
            // Hashes PropertyName, the same value used as the collection name and by ToString.
            return PropertyName.GetHashCode();
        }

        private Child twinChild;
        private bool twinChildCalculated;
        public Child TwinChild
        {
            get
            {
                // The lookup runs once and is cached through twinChildCalculated. With a twin
                // name, it searches every object's children for that collection name, and
                // SingleOrDefault throws if more than one matches. A twin is allowed only on a
                // cacheable, unordered, non-singleton child; otherwise NotImplementedException is
                // thrown before the cache flag is set, so every later read throws again.
                if (!twinChildCalculated)
                {
                    if (twinCollectionName == null)
                    {
                        twinChild = null;
                    }
                    else
                    {
                        twinChild = ModelDefinition.Objects.Values.SelectMany(o => o.Children, (o, c) => new { o, c }).Where(a => a.c.CollectionName == twinCollectionName).Select(a => a.c).SingleOrDefault();
                        if (IsSequence || IsSingleton || !IsCacheable)
                        {
                            throw new NotImplementedException();
                        }
                    }

                    twinChildCalculated = true;
                }
                return twinChild;
            }
        }

        private string PropertyNameForSaver
        {
            get
            {
                // Singletons and sequences are saved in their stored order, so the plain property
                // name is returned.
                if (IsSingleton)
                    return PropertyName;

                if (IsSequence)
                    return PropertyName;

                // Other collections are sorted before saving. The key is OrderByForSave if set,
                // else ReferenceKey for elements of type Reference, else OriginalKey for
                // implementers of IUserVisibleReferenceElement, else Key. For example, property
                // Actions with no override gives "Actions.OrderBy(o => o.Key)".
                var orderBy = OrderByForSave;
                if (orderBy.IsEmpty())
                {
                    if (GetElementObject().Name == "Reference")
                    {
                        orderBy = "ReferenceKey";
                    }
                    else if (GetElementObject().Implements("IUserVisibleReferenceElement"))
                    {
                        orderBy = "OriginalKey";
                    }
                    else
                    {
                        orderBy = "Key";
                    }
                }

                return PropertyName + ".OrderBy(o => o." + orderBy + ")";
            }
        }

        public string TwinCollectionSaverArgument()
        {
            // Asserts that a twin exists, which also runs the TwinChild checks. It then returns
            // the collection metadata name and the sorted property text as one argument fragment.
            DebugExtensions.MustBeSet(TwinChild);
            var twinName = CollectionName.WithoutInvalidChars();
            return CollectionMetadata + ", " + PropertyNameForSaver;
        }

        public string Loader(string loader)
        {
            // Builds a load statement for the given loader variable. Cacheable children use the
            // cacheable call, except reference children from CreateReferenceWidgetChild, which use
            // LoadChildren.
            if (IsCacheable && !IsReference)
            {
                return loader + ".LoadCacheableChildren(this, " + CollectionIndex + ");";
            }
            return loader + ".LoadChildren(this, " + CollectionIndex + ");";
        }

        public string Saver(string saver)
        {
            // Chooses among four save calls by cacheability, which is ignored for reference
            // children, and by whether the child is a singleton. The collection forms also pass
            // PropertyName.Count, the count of the unsorted property.
            if (IsCacheable && !IsReference)
            {
                if (IsSingleton)
                {
                    return saver + ".SaveCacheableChild(this, " + CollectionMetadata + ", " + PropertyNameForSaver + ");";
                }
                return saver + ".SaveCacheableChildren(this, " + CollectionMetadata + ", " + PropertyNameForSaver + ", " + PropertyName + ".Count);";
            }

            if (IsSingleton)
            {
                return saver + ".SaveChild(this, " + CollectionMetadata + ", " + PropertyNameForSaver + ");";
            }
            return saver + ".SaveChildren(this, " + CollectionMetadata + ", " + PropertyNameForSaver + ", " + PropertyName + ".Count);";
        }

        public string EnsureLoaded
        {
            get
            {
                // Generated call that loads a cacheable child on demand. Compiler builds pass the
                // field itself, by ref for collections. Other builds pass a lambda that reads the
                // field and, for collections, also a ref to the IsLoaded flag.
                if (IsSingleton)
                {
                    if (ModelDefinition.ForCompiler)
                        return "EnsureCacheableChildIsLoaded(" + RealFieldName + ", CollectionIndex." + CollectionName.WithoutInvalidChars() + ");";
                    return "EnsureCacheableChildIsLoaded(() => " + RealFieldName + ", CollectionIndex." + CollectionName.WithoutInvalidChars() + ");";
                }

                if (ModelDefinition.ForCompiler)
                    return "EnsureCacheableCollectionIsLoaded(ref " + RealFieldName + ", CollectionIndex." + CollectionName.WithoutInvalidChars() + ");";

                return "EnsureCacheableCollectionIsLoaded(() => " + RealFieldName + ", CollectionIndex." + CollectionName.WithoutInvalidChars() + ", ref " + RealFieldIsLoadedName + ");";
            }
        }

        public string IsEmpty
        {
            get
            {
                // Cacheable children are tested through generated existence calls that take a
                // lambda over the backing field, so the result is negated to mean empty.
                if (IsCacheable)
                {
                    if (IsSingleton)
                    {
                        return "!CacheableChildExists(() => " + RealFieldName + ", CollectionIndex." + CollectionName.WithoutInvalidChars() + ")";
                    }
                    return "!CacheableCollectionHasChildren(() => " + RealFieldName + ", CollectionIndex." + CollectionName.WithoutInvalidChars() + ")";
                }

                // Non-cacheable children are tested directly: a singleton against null, and a
                // collection through IsEmpty.
                if (IsSingleton)
                    return PropertyName + " == null";

                return PropertyName + ".IsEmpty()";
            }
        }

        public override string ToString()
        {
            return PropertyName;
        }

        public string CollectionIndex
        {
            get { return "CollectionIndex." + CollectionName.WithoutInvalidChars(); }
        }

        public string EmptyCollection
        {
            get
            {
                // Generated value for an absent child: the null literal for a singleton, otherwise
                // an empty sequence or collection of the element type.
                if (IsSingleton)
                {
                    return "null";
                }
                if (IsSequence)
                {
                    return "Collections.EmptySequence<" + ElementTypeName + ">()";
                }
                return "Collections.EmptyCollection<" + ElementTypeName + ">()";
            }
        }

        public bool ExcludeChildFromCompiler
        {
            // True when either this child or its element type is excluded from the compiler.
            get { return ExcludeFromCompiler || GetElementObject().ExcludeFromCompiler; }
        }
    }
}
