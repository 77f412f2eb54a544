/*
 * Validates one object definition of the metamodel and fills in the members the compiler declares
 * for it automatically, as the first initialization step. It walks the base type chain again and
 * again through GetBaseTypeObject to inherit settings, or to reject them: system-object status,
 * reference-element status, description type, name type, children and allowed parents. It
 * synthesizes properties such as Name, Description, OriginalDescription, change tracking, grid
 * sizing and reference signature hashes by parsing XML fragments. It also registers the object in
 * the shared ModelDefinition registries: tag names, display names, icons, tree folders, software
 * unit classes and the ESpace element selector types. A reference element is checked property by
 * property and child by child against each referenceable object, so those objects must go through
 * this step first. Any broken rule throws InvalidOperationException, and changes made before the
 * throw stay in place.
 */
using BridaNia.MetaModel.Enumerations;
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace CodeGeneration {
    public partial class ObjectDefinition {
        /// <summary>
        /// Generates all properties of objects automatically declared by the compiler.
        /// Analyses the object children and parents.
        /// ESpace child selector has a dependency on this code.
        /// </summary>
        public void Init_Step1() {
            // The flag is set before any check runs. The reference-element check further down
            // reads it on each referenceable object to enforce that those objects were initialized
            // before the reference element that mirrors them.
            isInitialized = true;

            // An extended name and the SkipNameClashing kind property, which defaults to false
            // when unset, cannot be combined.
            if(this.HasExtendedName && GetBooleanKindPropertyValue("SkipNameClashing", false)) {
                throw new InvalidOperationException(Name + " can not have an extended name because it skips nameclashing");
            }

            //IIntermediateObject represents Widget Attributes and Component Parameters.
            //IPropertyObject represents Manager Properties and Screen Variables.
            if((ImplementsDirectly("IIntermediateObject") && !GenerateScriptingMetadata) || ImplementsDirectly("IPropertyObject")) {
                // The kind property definition is taken from AbstractObject's definition. Single
                // throws unless exactly one kind property is named GenerateScriptingMetadata.
                // Property objects always get the false override. Intermediate objects get it only
                // when GenerateScriptingMetadata is not already true.
                KindPropertyOverride kpo = new KindPropertyOverride(ModelObjects.AbstractObject.ObjectDefinition().KindProperties.Single(kp => kp.Name == "GenerateScriptingMetadata"), "false");
                KindPropertiesOverrides.Add(kpo);
            }

            // Outside compiler generation, only IHtmlElementWidget implementers may set HtmlTag.
            if(!ModelDefinition.ForCompiler && !Implements("IHtmlElementWidget") && !StringUtils.IsEmpty(HtmlTag)) {
                throw new InvalidOperationException(Name + " can not define the html tag because it does not implement IHtmlElementWidget");
            }

            if(Implements("INodeWithPermissions")) {
                // The permissions child is found either by its collection name or by its
                // collection index constant. SingleOrDefault throws if both forms match different
                // children. If no child matches, nothing is marked.
                Child child = Children.SingleOrDefault(c => c.CollectionName == "Permissions" || c.CollectionIndex == "CollectionIndex.Permissions");
                if(child != null) {
                    child.IgnoreForDiff = true;
                }
            }
            // Abstract objects must be named with the Abstract prefix, for example AbstractEntity.
            // A non-abstract name with that prefix is not rejected here.
            if(IsAbstract && !Name.StartsWith("Abstract")) {
                throw new InvalidOperationException(Name + " must have the Abstract prefix to comply with the naming conventions");
            }

            // Only the direct base's field is copied. That field may itself have been filled from
            // the base's own base when the base went through this step. A reference object defined
            // on this object is kept.
            var baseObject = GetBaseTypeObject();
            if(baseObject != null && this.referenceObject == null) {
                this.referenceObject = baseObject.referenceObject;
            }

            // Only one type in a base chain may execute the parent-dependent action. The whole
            // ancestor chain is walked, so a match two or more levels up also throws.
            if(ExecutesParentDependentAction) {
                while(baseObject != null) {
                    if(baseObject.ExecutesParentDependentAction) {
                        throw new InvalidOperationException(FullName + " can not be the type of any collection because its base type " + baseObject.FullName + " already is");
                    }
                    baseObject = baseObject.GetBaseTypeObject();
                }
            }

            // Complexity attributes whose value is calculated in a deep way do not make sense unless
            // the object is a compilation unit
            if(!DifferentialCompilationProperties.IsEmpty() && !IsCompilationUnit && !IsAbstractObject) {
                // The abstract-object exemption lets an abstract root declare such properties
                // without being a compilation unit.
                throw new InvalidOperationException(Name + " cannot have differential compilation properties because it is not a compilation unit");
            }
            // Objects that set Requires1CP must be compilation units, and their full name is
            // registered for the ESpace element selector.
            if(DefinesRequires1CP) {
                if(!IsCompilationUnit) {
                    throw new InvalidOperationException(Name + " cannot have Requires1CP set because it is not a compilation unit");
                }
                ModelDefinition.TypesForESpaceElementSelector.Add(this.FullName);
            }

            // System-object status comes from an explicit true override of IsSystemObject.
            // Otherwise it comes from the first ancestor whose isSystemObject field is already
            // set. The ancestor fields are read as they stand when this runs.
            if(HasBooleanKindPropertyOverride("IsSystemObject", "true")) {
                isSystemObject = true;
            }
            if(!isSystemObject) {
                baseObject = GetBaseTypeObject();
                while(baseObject != null) {
                    if(baseObject.isSystemObject) {
                        isSystemObject = true;
                        break;
                    }
                    baseObject = baseObject.GetBaseTypeObject();
                }
            }
            // A system object may not override IsReadOnly or SkipValidation to true. Either
            // override throws.
            if(isSystemObject && HasBooleanKindPropertyOverride("IsReadOnly", "true")) {
                throw new InvalidOperationException(Name + " doesn't need to set IsReadOnly to true because it's a system object");
            }
            if(isSystemObject && HasBooleanKindPropertyOverride("SkipValidation", "true")) {
                throw new InvalidOperationException(Name + " doesn't need to set SkipValidation to true because it's a system object");
            }

            // Reference-element status follows the same pattern: it is set by implementing
            // IReferenceElement directly, or taken from any ancestor whose isReferenceElement
            // field is set.
            if(ImplementsDirectly("IReferenceElement")) {
                isReferenceElement = true;
            }
            if(!isReferenceElement) {
                baseObject = GetBaseTypeObject();
                while(baseObject != null) {
                    if(baseObject.isReferenceElement) {
                        isReferenceElement = true;
                        break;
                    }
                    baseObject = baseObject.GetBaseTypeObject();
                }
            }
            
            // The loop finds the nearest ancestor with a description type other than None. When it
            // ends with null, no ancestor has a description, so this object defines Description
            // itself and adds OriginalDescription only for WithOriginal.
            if(DefinesDescription) {
                baseObject = GetBaseTypeObject();
                while(baseObject != null) {
                    if(baseObject.descriptionType != DescriptionType.None) {
                        break;
                    }
                    baseObject = baseObject.GetBaseTypeObject();
                }
                bool defineDescription, defineOriginalDescription;
                if(baseObject == null) {
                    defineDescription = true; defineOriginalDescription = descriptionType == DescriptionType.WithOriginal;
                }
                else {
                    // Reaching this branch means an ancestor already has a description type, so
                    // any Normal variant here always throws below. A description type cannot be
                    // redefined down the chain.
                    if(descriptionType.IsOneOf(DescriptionType.Normal, DescriptionType.NormalWithoutValidation, DescriptionType.NormalOverridable, DescriptionType.NormalAffectsCompilation)) {
                        defineDescription = true; defineOriginalDescription = false;
                        if(baseObject.descriptionType != DescriptionType.None) {
                            throw new InvalidOperationException("Object '" + this.FullName + "' can not redefine the description type defined by '" + baseObject.FullName + "' from " + baseObject.descriptionType.ToString() + " to " + descriptionType.ToString());
                        }
                    }
                    else if(descriptionType == DescriptionType.WithOriginal) {
                        //In the case of WithOriginalDescription we need to define the description property if it was not previously defined
                        defineDescription = baseObject.descriptionType == DescriptionType.None; defineOriginalDescription = true;
                        if(!baseObject.descriptionType.IsOneOf(DescriptionType.Normal, DescriptionType.NormalWithoutValidation, DescriptionType.NormalAffectsCompilation, DescriptionType.NormalOverridable)) {
                            throw new InvalidOperationException("Object '" + this.FullName + "' can not redefine the description type defined by '" + baseObject.FullName + "' from " + baseObject.descriptionType.ToString() + " to " + descriptionType.ToString());
                        }
                    }
                    else {
                        // Any other description type declared with a base that has one is rejected
                        // without a message.
                        throw new InvalidOperationException();
                    }
                }
                // WithOriginal objects get IObjectWithOriginalDescription. Every other declared
                // type gets IObjectWithDescription.
                if(descriptionType == DescriptionType.WithOriginal) {
                    ImplementedInterfaces.Add("IObjectWithOriginalDescription");
                }
                else {
                    ImplementedInterfaces.Add("IObjectWithDescription");
                }
                if(defineDescription) {
                    // The attributes are derived from the description type. Normal gives
                    // isInfoOnly true, isOverridable false and maxLength 2000.
                    // NormalAffectsCompilation gives isInfoOnly false. NormalOverridable gives
                    // isOverridable true. NormalWithoutValidation replaces maxLength with
                    // affectsValidation false.
                    descriptionProperty = new Property(XElement.Parse("<Property name='Description' docName='Description' docSummary='true' type='Description' isInfoOnly='" + (descriptionType != DescriptionType.NormalAffectsCompilation).ToSourceCode() + "' isOptional='true' isOverridable='" + (descriptionType == DescriptionType.NormalOverridable).ToSourceCode() + "' " + (descriptionType == DescriptionType.NormalWithoutValidation ? " affectsValidation='false'" : " maxLength='2000'") + " />"), this);
                    // The property is inserted at index 0 of all three lists so it leads the
                    // property order, and it is initialized only after insertion.
                    Properties.Insert(0, descriptionProperty);
                    AllProperties.Insert(0, descriptionProperty);
                    AllPropertiesAndPlaceholders.Insert(0, descriptionProperty);
                    descriptionProperty.Init();
                }
                if(defineOriginalDescription) {
                    // The property is read-only, info-only and outside the signature. It points
                    // back to Description through originalProperty only when the object implements
                    // IReferenceElement.
                    Property originalDescriptionProperty = new Property(XElement.Parse("<Property name='OriginalDescription' type='OriginalDescription' displayName='Original Description' isInfoOnly='true' isOptional='true'" + (Implements("IReferenceElement") ? " originalProperty='Description'" : string.Empty) + " isReadOnly='true' affectsValidation='false' excludeFromSignature='true' group='Advanced' />"), this);
                    // Inserting at index 0 after Description puts OriginalDescription first. When
                    // both are defined, each list starts with OriginalDescription and then
                    // Description.
                    Properties.Insert(0, originalDescriptionProperty);
                    AllProperties.Insert(0, originalDescriptionProperty);
                    AllPropertiesAndPlaceholders.Insert(0, originalDescriptionProperty);
                    originalDescriptionProperty.Init();
                }
            }
            else {
                // An object that does not declare a description inherits the type of the nearest
                // described ancestor, or keeps its current value if there is none.
                baseObject = GetBaseTypeObject();
                while(baseObject != null) {
                    if(baseObject.descriptionType != DescriptionType.None) {
                        descriptionType = baseObject.descriptionType;
                        break;
                    }
                    baseObject = baseObject.GetBaseTypeObject();
                }
            }


            // Every ancestor with a name type must have an overridable Name property, not just the
            // nearest one. Single throws unless the ancestor's PropertiesIncludingBase holds
            // exactly one Name-typed property.
            if(DefinesName) {
                baseObject = GetBaseTypeObject();
                while(baseObject != null) {
                    if(baseObject.NameType != NameType.None) {
                        if(!baseObject.PropertiesIncludingBase.Single(prop => prop.PropertyType == PropertyType.Name).IsOverridable) {
                            throw new InvalidOperationException("Object '" + this.FullName + "' can not redefine the name type defined by '" + baseObject.FullName + "'");
                        }
                    }
                    baseObject = baseObject.GetBaseTypeObject();
                }

                //If the name is calculated, a name provider must be defined
                if(NameType == NameType.Calculated || NameType == NameType.OptionalCalculated) {
                    if(StringUtils.IsEmpty(NameProvider)) {
                        throw new InvalidOperationException("Object '" + this.FullName + "' must define a name provider");
                    }
                    if((nameProviderProp = AllPropertiesIncludingBase.FirstOrDefault(prop => { return prop.Name == NameProvider; })) == null) {
                        throw new InvalidOperationException("Object '" + this.FullName + "' name provider can not be '" + NameProvider + "' because that property doesn't exist");
                    }
                }
                else if(!StringUtils.IsEmpty(NameProvider)) {
                    throw new InvalidOperationException("Object '" + this.FullName + "' can not define a name provider because its name type is not calculated");
                }

                ImplementedInterfaces.Add("IObjectWithWritableName");
                // The sub-variant flags are captured here, before the name type field is rewritten
                // to Normal below.
                bool isOverridable = NameType == NameType.NormalOverridable;
                bool isReferenceOnly = NameType == NameType.NormalReferenceOnly;
                excludeNameFromSignature = NameType == NameType.NormalExcludeFromSignature;
                bool includeInCompatibilitySignature = NameType == NameType.NormalIncludeInCompatibilitySignature;
                // The name is an override when the direct base already has a name type.
                bool isOverride = GetBaseTypeObject().NameType != NameType.None;
                bool ignoreForDiff = NameType == NameType.Synthesized;
                // An object is treated as anonymous if it or any of its parents implements
                // IAnonymousType. This decides the signature flags of CustomName and
                // CustomNameIsSuffix below.
                bool isAnonymousType = Implements("IAnonymousType") || parents.Any(p => p.Implements("IAnonymousType"));

                // The overridable, reference-only, exclude-from-signature and
                // compatibility-signature variants are all stored as Normal once their flags are
                // recorded.
                if(isOverridable || isReferenceOnly || excludeNameFromSignature || includeInCompatibilitySignature) {
                    nameType = NameType.Normal;
                }
                // The exclusion is widened beyond NormalExcludeFromSignature. For example,
                // Optional, Calculated and NormalReferenceOnly names are all kept out of the
                // signature, while a plain Normal name stays in it.
                excludeNameFromSignature = excludeNameFromSignature || isReferenceOnly || NameType == NameType.Optional || NameType == NameType.Calculated || NameType == NameType.OptionalCalculated;
                // Calculated names are synthesized, so they do not affect the compilation
                // interface, and they are emitted with isSynthesized true.
                bool affectsCompilationInterface = NameType != NameType.Calculated && NameType != NameType.OptionalCalculated;
                // AbstractStaticRecord alone gets the display name Identifier. ignoreForFP is
                // always true, and ignoreForDiff is true only for Synthesized names.
                Property nameProperty = new Property(XElement.Parse("<Property name='Name' docName='Name' docSummary='true' type='Name' " +
                    ((this.Name == "AbstractStaticRecord") ? "displayName='Identifier' " : string.Empty) +
                    "affectsCompilationInterface='" + affectsCompilationInterface.ToSourceCode() +
                    "' affectsValidation='false'" +
                    " isOverridable='" + isOverridable.ToSourceCode() +
                    "' excludeFromSignature='" + excludeNameFromSignature.ToSourceCode() +
                    "' isSynthesized='" + ((this.NameType == NameType.Calculated || this.NameType == NameType.OptionalCalculated).ToSourceCode()) +
                    "' isReferenceOnly='" + isReferenceOnly.ToSourceCode() +
                    "' isOverride='" + isOverride.ToSourceCode() +
                    "' ignoreForFP='" + true.ToSourceCode() +
                    "' ignoreForDiff='" + ignoreForDiff.ToSourceCode() +
                    "' includeInCompatibilitySignature='" + includeInCompatibilitySignature.ToString() +
                    "' />"
                ), this);
                // Inserted at index 0 after any description properties, Name ends up first. With
                // both descriptions the order becomes Name, OriginalDescription, Description.
                Properties.Insert(0, nameProperty);
                AllProperties.Insert(0, nameProperty);
                AllPropertiesAndPlaceholders.Insert(0, nameProperty);
                nameProperty.Init();

                // Calculated names also get the hidden CustomName and CustomNameIsSuffix
                // properties. These are excluded from the signature unless the object is
                // anonymous, whose implementation level creates them itself.
                if(this.NameType == NameType.Calculated || this.NameType == NameType.OptionalCalculated) {
                    //For Anonymous generated types the custom name and custom name is suffix are generically created at Implementation level.
                    bool excludeCustomNameFromSignature = !isAnonymousType;
                    AddProperty("<Property name='CustomName' docName='' type='Text' affectsValidation='false' isUserVisible='false' isOptional='true'" +
                        " excludeFromSignature='" + excludeCustomNameFromSignature.ToSourceCode() + "' affectsCompilationInterface='true' excludeFromAutoDoc='true'/>");
                    AddProperty("<Property name='CustomNameIsSuffix' docName='' type='Boolean' affectsValidation='false' isUserVisible='false'" +
                        " excludeFromSignature='" + excludeCustomNameFromSignature.ToSourceCode() + "' affectsCompilationInterface='true' excludeFromAutoDoc='true'/>");
                }
            }
            else {
                // An object that does not declare a name inherits the nearest ancestor's name
                // type.
                baseObject = GetBaseTypeObject();
                while(baseObject != null) {
                    if(baseObject.nameType != NameType.None) {
                        nameType = baseObject.NameType;
                        break;
                    }
                    baseObject = baseObject.GetBaseTypeObject();
                }
            }


            // This check runs after inheritance, so objects that inherit a calculated name also
            // get IObjectWithCalculatedName.
            if(NameType.IsOneOf(NameType.Calculated, NameType.OptionalCalculated)) {
                ImplementedInterfaces.Add("IObjectWithCalculatedName");
            }
            if(!ModelDefinition.ForCompiler && !StringUtils.IsEmpty(HtmlTag) && !Implements("IHtmlElementWidget")) {
                throw new InvalidOperationException(FullName + " can not define the html tag because it doesn't implement IHtmlElementWidget");
            }
            // The implementation key is reference-only and included in the signature on reference
            // elements, and excluded from the signature everywhere else.
            if(ImplementsDirectly("ICustomObject")) {
                AddProperty("<Property name='CustomObjectImplKey' docName='' type='Guid' affectsValidation='false' isReadOnly='true' isCritical='true' isUserVisible='false' " +
                    (isReferenceElement ? "isReferenceOnly='true'" : "") + " excludeFromSignature='" + (!isReferenceElement).ToString() + "' excludeFromAutoDoc='true'/>");

                // Directly implementing IInputParametersProvider here sets the manual flag. This
                // lets the input-parameter check further down accept an object with no
                // IInputParameter child.
                if(ImplementsDirectly("IInputParametersProvider")) {
                    ManualInputParametersProviderImplementation = true;
                }

                // Default IsReadOnly and CanBeUserDeleted overrides are expression strings that
                // consult the custom object descriptor. They are added only when the definition
                // has not already overridden those kind properties.
                if(!KindPropertiesOverrides.Any(kpo => kpo.KindProperty.Name == "IsReadOnly")) {
                    KindPropertiesOverrides.Add(new KindPropertyOverride(ModelObjects.AbstractObject.ObjectDefinition().KindProperties.Single(kp => kp.Name == "IsReadOnly"), "GetCustomObjectDescriptor() == null || GetCustomObjectDescriptor().IsReadOnly(this) || base.IsReadOnly"));
                }

                if(!KindPropertiesOverrides.Any(kpo => kpo.KindProperty.Name == "CanBeUserDeleted")) {
                    KindPropertiesOverrides.Add(new KindPropertyOverride(ModelObjects.AbstractObject.ObjectDefinition().KindProperties.Single(kp => kp.Name == "CanBeUserDeleted"), "GetCustomObjectDescriptor() == null || base.CanBeUserDeleted"));
                }

                // A custom object needs exactly one child of element type CustomProperty. A
                // reference element needs ReferenceCustomProperty instead.
                if(!Children.Where(c => c.ElementTypeName == (isReferenceElement ? "Reference" : "") + "CustomProperty").IsSingle()) {
                    throw new InvalidOperationException(FullName + " must have a single CustomProperty child because it implements ICustomObject");
                }
            }


            // Grid sizing properties are added one by one, only when no property of that name
            // already exists in AllProperties. An explicit declaration therefore takes precedence
            // over the default.
            if(ImplementsDirectly("IGridChildWidget")) {
                if(!AllProperties.Any(p => p.Name == "Width")) {
                    AddProperty("<Property name='Width' docName='Width' type='Width' minValue='0' isOptional='true' affectsPreview='true' affectsCss='true' isBuiltinProperty='true' isVisibleInProperties='false' />");
                }
                if(!AllProperties.Any(p => p.Name == "MarginLeft")) {
                    AddProperty("<Property name='MarginLeft' displayName='Margin Left' docName='MarginLeft' type='HorizontalMargin' isOptional='true' default='' affectsPreview='true' affectsCss='true' isBuiltinProperty='true' isVisibleInProperties='false' />");
                }
                if(!AllProperties.Any(p => p.Name == "MarginTop")) {
                    AddProperty("<Property name='MarginTop' displayName='Margin Top' docName='MarginTop' type='VerticalMargin' isOptional='true' default='' affectsPreview='true' affectsCss='true' isBuiltinProperty='true' isVisibleInProperties='false' />");
                }
                if(!AllProperties.Any(p => p.Name == "EffectiveWidth")) {
                    AddProperty("<Property name='EffectiveWidth' type='EffectiveWidthType' isUserVisible='false' affectsPreview='true' excludeFromAutoDoc='true'/>");
                }
                if(!AllProperties.Any(p => p.Name == "EffectiveMarginLeft")) {
                    AddProperty("<Property name='EffectiveMarginLeft' type='EffectiveMarginLeftType' isUserVisible='false' affectsPreview='true' excludeFromAutoDoc='true'/>");
                }
            }


            // Height is added unconditionally, unlike the grid width and margin properties above.
            if(ImplementsDirectly("IGridChildWidgetWithHeight")) {
                AddProperty("<Property name='Height' docName='Height' type='NonGridSize' isOptional='true' affectsPreview='true' affectsCss='true' cssProperty='Height' isBuiltinProperty='true' isVisibleInProperties='false' />"); 
            }

            // The five change-tracking properties are all info-only, optional, excluded from
            // signature and compiler, ignored for diff and hidden. On reference elements they are
            // also reference-only.
            if(ImplementsDirectly("IObjectWithChangeTracking")) {
                AddProperty("<Property name='CreatedBy' type='CreatedBy' docName='CreatedBy' displayName='Created By' isInfoOnly='true' isOptional='true' affectsValidation='false' " + (isReferenceElement ? "isReferenceOnly='true'" : "") + " excludeFromSignature='true' excludeFromCompiler='true' ignoreForDiff='true' isUserVisible='false' excludeFromAutoDoc='true'/>");
                AddProperty("<Property name='LastModifiedBy' docName='LastModifiedBy' docSummary='true' type='LastModifiedBy' displayName='Last Modified By' isInfoOnly='true' isOptional='true' affectsValidation='false' " + (isReferenceElement ? "isReferenceOnly='true'" : "") + " excludeFromSignature='true' excludeFromCompiler='true' ignoreForDiff='true' isUserVisible='false' excludeFromAutoDoc='true'/>");
                AddProperty("<Property name='LastModifiedDate' docName='LastModifiedDate' docSummary='true' type='LastModifiedDate' displayName='Last Modified Date' isInfoOnly='true' isOptional='true' affectsValidation='false' " + (isReferenceElement ? "isReferenceOnly='true'" : "") + " excludeFromSignature='true' excludeFromCompiler='true' ignoreForDiff='true' isUserVisible='false' excludeFromAutoDoc='true'/>");
                AddProperty("<Property name='LastMergedBy' docName='LastMergedBy' docSummary='true' type='LastMergedBy' displayName='Last Merged By' isInfoOnly='true' isOptional='true' affectsValidation='false' " + (isReferenceElement ? "isReferenceOnly='true'" : "") + " excludeFromSignature='true' excludeFromCompiler='true' ignoreForDiff='true' isUserVisible='false' excludeFromAutoDoc='true'/>");
                AddProperty("<Property name='LastMergedDate' docName='LastMergedDate' docSummary='true' type='LastMergedDate' displayName='Last Merged Date' isInfoOnly='true' isOptional='true' affectsValidation='false' " + (isReferenceElement ? "isReferenceOnly='true'" : "") + " excludeFromSignature='true' excludeFromCompiler='true' ignoreForDiff='true' isUserVisible='false' excludeFromAutoDoc='true'/>");
            }

            // Tag names are keyed by the full name without invalid characters and must be unique
            // among non-abstract objects. Abstract objects are neither checked nor registered.
            if(!IsAbstract) {
                if(ModelDefinition.TagNames.ContainsKey(FullNameWithoutInvalidChars)) {
                    throw new InvalidOperationException("Duplicate tag name: " + FullName);
                }
                ModelDefinition.TagNames.Add(FullNameWithoutInvalidChars, FullName);
            }
            // Display names are registered for every object, abstract ones included, under the
            // same key as tag names.
            ModelDefinition.DisplayNames.Add(FullNameWithoutInvalidChars, DisplayName);

            if(!StringUtils.IsEmpty(Icon)) {
                // The icon entry is the icon name prefixed with a fixed images folder path.
                ModelDefinition.Icons.Add(this.FullNameWithoutInvalidChars, "ServiceStudio.Framework/Images/" + Icon);
            }

            if(!StringUtils.IsEmpty(ESpaceTreeFolder)) {
                // Folders are assigned through the indexer, keyed by the name without invalid
                // characters, so several objects may name the same folder.
                ModelDefinition.ESpaceTreeFolders[StringUtils.WithoutInvalidChars(ESpaceTreeFolder)] = ESpaceTreeFolder;
            }

            if(!StringUtils.IsEmpty(ESpaceTreeTab)) {
                // Tabs are keyed by the Pascal-cased form of the name without invalid characters,
                // while the original text is kept as the value.
                ModelDefinition.ESpaceTreeTabs[StringUtils.ToPascalCase(StringUtils.WithoutInvalidChars(ESpaceTreeTab))] = ESpaceTreeTab;
            }
            if(!StringUtils.IsEmpty(ScopeTreeFolder)) {
                ModelDefinition.ScopeTreeFolders[StringUtils.WithoutInvalidChars(ScopeTreeFolder)] = ScopeTreeFolder;
            }

            ModelDefinition.SoftwareUnitClasses.Add(SoftwareUnitClass);


            // The local variable shadows the field and reads the ReferenceObject property, which
            // may already hold the value inherited from the base above.
            ObjectDefinition referenceObject = this.ReferenceObject;
            // Non-abstract referenceable elements must name a reference object that implements
            // IReferenceElement. The top-level and user-visible interfaces must also pair up
            // between the two sides, and the user-visible pairing is checked in both directions.
            if(Implements("IReferenceableElement")) {
                if(!IsAbstract) {
                    if(referenceObject == null) {
                        throw new InvalidOperationException(FullName + " must define its reference object because it implements IReferenceableElement");
                    }
                    if(!referenceObject.Implements("IReferenceElement")) {
                        throw new InvalidOperationException(referenceObject.FullName + " must implement IReferenceElement");
                    }
                    if(Implements("ITopLevelReferenceableElement") && !referenceObject.Implements("ITopLevelReferenceElement")) {
                        throw new InvalidOperationException(referenceObject.FullName + " must implement ITopLevelReferenceElement");
                    }
                    if(referenceObject.Implements("IUserVisibleReferenceElement") && !Implements("IUserVisibleReferenceableElement")) {
                        throw new InvalidOperationException(FullName + " must implement IUserVisibleReferenceableElement");
                    }
                    if(Implements("IUserVisibleReferenceableElement") && !referenceObject.Implements("IUserVisibleReferenceElement")) {
                        throw new InvalidOperationException(referenceObject.FullName + " must implement IUserVisibleReferenceElement");
                    }
                }
            }
            else {
                // Only referenceable elements may define a reference object.
                if(referenceObject != null) {
                    throw new InvalidOperationException(FullName + " must implement IReferenceableElement to be able to define its reference object");
                }
            }

            if(Implements("IReferenceableElement")) {
                // The element type of every child is looked up in ModelDefinition.Objects by its
                // element type name. A child of a referenceable element may not be a reference
                // element type.
                foreach(Child child in Children) {
                    if(ModelDefinition.Objects[child.ElementTypeName].Implements("IReferenceElement")) {
                        throw new InvalidOperationException("The children on referenceable elements must be referenceable elements");
                    }
                }
            }

            // Top-level referenceable elements that are not passive get a Public flag that affects
            // validation but is excluded from the signature.
            if(ImplementsDirectly("ITopLevelReferenceableElement") && !Implements("IPassiveTopLevelReferenceableElement")) {
                AddProperty("<Property name='Public' docName='Public' docSummary='true' type='Boolean' excludeFromSignature='true' affectsValidation='true' />");
            }

            // OriginalKey is reference-only, included in the compatibility signature and passed to
            // the constructor.
            if(ImplementsDirectly("IUserVisibleReferenceElement")) {
                AddProperty("<Property name='OriginalKey' docName='OriginalKey' docSummary='true' type='ObjectKey' isUserVisible='false' isReferenceOnly='true' includeInCompatibilitySignature='true' isCritical='true' isConstructorParameter='true' excludeFromAutoDoc='true'/>");
            }

            if(Implements("IReferenceElement") && !IsAbstract) {
                // These three objects may exist with no referenceable object behind them. Every
                // other non-abstract reference element must be the reference of at least one
                // element.
                List<ModelObjects> specialCaseObjects = new List<ModelObjects> { ModelObjects.ReferenceExtensionContent, ModelObjects.ReferenceStyleSheetImage, ModelObjects.ReferenceStyleSheetResource };

                if(ReferenceableObjects.IsEmpty() && !specialCaseObjects.Contains(this.ObjectId)) {
                    throw new InvalidOperationException(this.Name + " must be the reference element of at least one element");
                }
                if(TracksUsage) {
                    // The IsUnused property is created and stored in IsUnusedProperty only. It is
                    // not inserted into the property lists here.
                    IsUnusedProperty = new Property(XElement.Parse("<Property name='IsUnused' docName='IsUnused' type='Boolean' default='false' affectsValidation='false' excludeFromSignature='true' ignoreForDiff='true' ignoreForMerge='true' includeForDiff='false' excludeFromAutoDoc='true' />"), this);
                }
            }

            if(ImplementsDirectly("ITopLevelReferenceElement")) {
                // OriginalName mirrors Name. For example, if a referenceable object includes its
                // name in the compatibility signature and this object descends from AbstractType,
                // the extra attributes are includeInCompatibilitySignature true and
                // isConstructorParameter true.
                string includeNameInCompatibilitySignature = "";
                if(ReferenceableObjects.Any(obj => obj.IncludeNameInCompatibilitySignature)) {
                    includeNameInCompatibilitySignature = " includeInCompatibilitySignature='true'";
                }
                if(IsDescendantOf(ModelObjects.AbstractType)) {
                    includeNameInCompatibilitySignature += " isConstructorParameter='true'";
                }
                AddProperty("<Property name='OriginalName' docName='OriginalName' docSummary='true' type='ReferenceOriginalName' displayName='Original Name' originalProperty='Name' affectsValidation='false' isReferenceOnly='true' ignoreForFP='true' " + includeNameInCompatibilitySignature + "/>");
                // Top-level reference elements also override IsTopLevelReferenceElement to true
                // and carry full and compatibility signature hash Guids.
                KindPropertyOverride kpo = new KindPropertyOverride(ModelObjects.AbstractObject.ObjectDefinition().KindProperties.Single(kp => kp.Name == "IsTopLevelReferenceElement"), "true");
                KindPropertiesOverrides.Add(kpo);
                AddProperty("<Property name='FullSignatureHash' docName='' type='Guid' excludeFromSignature='true' affectsValidation='false' isUserVisible='false' isReferenceOnly='true' excludeFromAutoDoc='true'/>");
                AddProperty("<Property name='CompatibilitySignatureHash' docName='' type='Guid' excludeFromSignature='true' affectsValidation='false' isUserVisible='false' isReferenceOnly='true' excludeFromAutoDoc='true'/>");
            }
            // omitKeyFromCreateMethod is nullable. A value set explicitly is kept, and the default
            // of true is applied only when it is unset.
            if(!omitKeyFromCreateMethod.HasValue) {
                if(Implements("ITopLevelReferenceElement") || Implements("IUserVisibleReferenceElement") || Implements("IObjectWithOriginalName")) {
                    omitKeyFromCreateMethod = true;
                }
            }

            if(Implements("IReferenceElement") && !IsAbstract) {
                // Each referenceable object must already be initialized. Its signature is then
                // compared with this reference element in both directions: properties, children
                // and property flags.
                foreach(ObjectDefinition referenceableObject in this.ReferenceableObjects) {
                    if(!referenceableObject.isInitialized) {
                        throw new InvalidOperationException(this.Name + " must be defined after " + referenceableObject.Name);
                    }
                    foreach(Property prop in referenceableObject.AllPropertiesIncludingBase) {
                        // A referenceable property excluded from the signature may not reappear
                        // here under the same name. The exceptions are a Structure property, or
                        // one whose own OriginalProperty is not its name.
                        if(prop.ExcludeFromSignature) {
                            if(prop.PropertyType != PropertyType.Structure && this.AllPropertiesIncludingBase.FirstOrDefault(p => p.Name == prop.Name) != null && prop.OriginalProperty == prop.Name) {
                                throw new InvalidOperationException(FullName + " must not have the property " + prop.Name + " because it is excluded from the signature");
                            }
                        }
                        else {
                            // A signature property must be mirrored here, except the Name property
                            // when this object has its own name.
                            if(prop.PropertyType != PropertyType.Name || !HasName) {
                                // The exclusive or makes a match count only one way. A property
                                // either points at the original through OriginalProperty, or
                                // shares its name without being reference-only. For example, a
                                // non-reference-only Name whose OriginalProperty is also Name
                                // gives true xor true, which is no match.
                                if(this.AllPropertiesIncludingBase.FirstOrDefault(p => { return (p.OriginalProperty == prop.Name ^ (p.Name == prop.Name && !p.IsReferenceOnly)); }) == null) {
                                    throw new InvalidOperationException(FullName + " must have the property " + prop.Name + " because it isn't excluded from the signature");
                                }
                            }
                        }
                    }
                    foreach(Child child in referenceableObject.AllChildrenIncludingBase) {
                        if(child.ExcludeFromSignature) {
                            // An excluded child may not be mirrored by property name, with
                            // TestAttributeValues as the one allowed exception. Every non-excluded
                            // child must be mirrored.
                            if(child.PropertyName != "TestAttributeValues" && AllChildrenIncludingBase.FirstOrDefault(c => c.PropertyName == child.PropertyName) != null) {
                                throw new InvalidOperationException(FullName + " must not have the child " + child.PropertyName + " because it is excluded from the signature. Child is being declared in " + child.Owner.FullName);
                            }
                        }
                        else {
                            // This lookup searches this reference element's children for a child
                            // mirroring the one in the signature.
                            if(AllChildrenIncludingBase.FirstOrDefault(c => c.PropertyName == child.PropertyName) == null) {
                                throw new InvalidOperationException(FullName + " must have the child " + child.PropertyName + " because it isn't excluded from the signature");
                            }
                        }
                    }

                    // No property of a reference element may be an SQL expression.
                    foreach(Property prop in AllPropertiesIncludingBase) {
                        if(prop.PropertyType == PropertyType.SqlExpression) {
                            throw new InvalidOperationException(FullName + " can not implement IReferenceElement because the " + prop.Name + " property is an SQL expression");
                        }
                        // The original is resolved by the explicit OriginalProperty name when one
                        // is set. Otherwise it is resolved by the property's own name, unless the
                        // property is reference-only. The link is reassigned for each
                        // referenceable object, so after the loop it holds the match found in the
                        // last one.
                        if(!StringUtils.IsEmpty(prop.OriginalProperty)) {
                            prop.OriginalPropertyProperty = referenceableObject.AllPropertiesIncludingBase.FirstOrDefault(p => p.Name == prop.OriginalProperty);
                            if(prop.OriginalPropertyProperty == null) {
                                throw new InvalidOperationException("The original property of " + prop.Name + " can't be " + prop.OriginalProperty + " because that property doesn't exist in " + referenceableObject.FullName);
                            }
                            // An explicitly named original must be part of the signature.
                            if(prop.OriginalPropertyProperty.ExcludeFromSignature) {
                                throw new InvalidOperationException("The original property of " + prop.Name + " can't be " + prop.OriginalProperty + " because that property is excluded from signature");
                            }
                        }
                        else if(!prop.IsReferenceOnly) {
                            prop.OriginalPropertyProperty = referenceableObject.AllPropertiesIncludingBase.FirstOrDefault(p => p.Name == prop.Name);
                            if(prop.OriginalPropertyProperty == null) {
                                throw new InvalidOperationException(FullName + " can't have the property " + prop.Name + " because that property doesn't exist in " + referenceableObject.FullName);
                            }
                            // A same-name property excluded from the signature is allowed only if
                            // it is user state or a Structure, or if it is both excluded from the
                            // compiler and synthesized.
                            if(!prop.IsUserState && prop.ExcludeFromSignature && prop.PropertyType != PropertyType.Structure) {
                                if(!prop.ExcludeFromCompiler || !prop.IsSynthesized) {
                                    throw new InvalidOperationException("Property " + prop.Name + " of " + FullName + " can't be excluded from signature");
                                }
                            }
                        }
                        if(prop.OriginalPropertyProperty != null) {
                            //The type of "Locale" doesn't need to be consistent with the original Locale property
                            if(prop.PropertyType != prop.OriginalPropertyProperty.PropertyType) {
                                if(!(prop.Name == "Locale" && prop.PropertyType == PropertyType.ObjectReferenceKey && prop.OriginalPropertyProperty.IsObjectReference && prop.OriginalPropertyProperty.GetObjectReference().ObjectId == ModelObjects.Locale)) {
                                    if(!(prop.PropertyType == PropertyType.AbstractType && prop.OriginalPropertyProperty.PropertyType == PropertyType.Name) &&
                                        !(prop.PropertyType == PropertyType.BooleanAdvancedFormula && prop.OriginalPropertyProperty.PropertyType == PropertyType.BooleanAdvancedFormulaObjectReference) &&
                                        !(prop.PropertyType == PropertyType.Text && prop.OriginalPropertyProperty.PropertyType == PropertyType.Id) &&
                                        !(prop.PropertyType == PropertyType.UniqueIdentifier && prop.OriginalPropertyProperty.PropertyType == PropertyType.NumberInteger)) {
                                        throw new InvalidOperationException("Property " + prop.Name + " of " + FullName + " must be of type " + prop.OriginalPropertyProperty.PropertyType + " to match the original property in " + referenceableObject.FullName);
                                    }
                                }
                            }
                            // The compatibility-signature, referers-validation, info-only and
                            // validation flags must equal the original's. AbstractType is exempt
                            // from the referers-validation check, and
                            // BooleanAdvancedFormulaObjectReference from the last two checks.
                            if(prop.IncludeInCompatibilitySignature != prop.OriginalPropertyProperty.IncludeInCompatibilitySignature) {
                                throw new InvalidOperationException("Property " + prop.Name + " of " + FullName + " must " + (prop.OriginalPropertyProperty.IncludeInCompatibilitySignature ? string.Empty : "not ") + "be included in the compatibility signature to be consistent with the original property in " + referenceableObject.FullName);
                            }
                            if(prop.AffectsReferersValidation != prop.OriginalPropertyProperty.AffectsReferersValidation && prop.PropertyType != PropertyType.AbstractType) {
                                throw new InvalidOperationException("Property " + prop.Name + " of " + FullName + " must " + (prop.OriginalPropertyProperty.AffectsReferersValidation ? string.Empty : "not ") + "affect the referers validation to be consistent with the original property in " + referenceableObject.FullName);
                            }
                            if(prop.IsInfoOnly != prop.OriginalPropertyProperty.IsInfoOnly && prop.PropertyType != PropertyType.BooleanAdvancedFormulaObjectReference) {
                                throw new InvalidOperationException("Property " + prop.Name + " of " + FullName + " must " + (prop.OriginalPropertyProperty.IsInfoOnly ? string.Empty : "not ") + "be information only to be consistent with the original property in " + referenceableObject.FullName);
                            }
                            if(prop.AffectsValidation != prop.OriginalPropertyProperty.AffectsValidation && prop.PropertyType != PropertyType.BooleanAdvancedFormulaObjectReference) {
                                throw new InvalidOperationException("Property " + prop.Name + " of " + FullName + " must " + (prop.OriginalPropertyProperty.AffectsValidation ? string.Empty : "not ") + "affect validation to be consistent with the original property in " + referenceableObject.FullName);
                            }
                        }
                    }

                    // These reference collections may exist on the reference element without a
                    // matching child on the referenceable object.
                    List<String> acceptableMissingChildren = new List<String> { "ReferenceWebScreens", "ReferenceWebBlocks",
                        "ReferenceWidgets", "ReferenceActivities", "ReferenceStyleSheetImages",
                        "ReferenceStyleSheetResources", "ReferenceActions", "ReferenceClientActions"
                    };
                    // Each child here must exist on the original, unless it is listed above, and
                    // must match its compatibility-signature flag. No child here may be of a
                    // referenceable element type, because the reference side must hold reference
                    // elements.
                    foreach(Child child in AllChildrenIncludingBase) {
                        Child originalProp = referenceableObject.AllChildrenIncludingBase.FirstOrDefault(c => c.PropertyName == child.PropertyName);
                        if(originalProp == null) {
                            if(!acceptableMissingChildren.Contains(child.PropertyName)) {
                                throw new InvalidOperationException(FullName + " can't have the child " + child.PropertyName + " because that child doesn't exist in " + referenceableObject.FullName);
                            }
                        }
                        else if(child.IncludeInCompatibilitySignature != originalProp.IncludeInCompatibilitySignature) {
                            throw new InvalidOperationException("Child " + child.PropertyName + " of " + FullName + " must " + (originalProp.IncludeInCompatibilitySignature ? string.Empty : "not ") + "be included int the compatibility signature to be consistent with the original child in " + referenceableObject.FullName);
                        }
                        if(ModelDefinition.Objects[child.ElementTypeName].Implements("IReferenceableElement")) {
                            throw new InvalidOperationException("The child " + child.PropertyName + " must have a correspondant IReferenceElement child because it's original child is a IReferenceableElement");
                        }
                    }
                }
            }

            // Only properties declared on this object are scanned. A non-abstract object type is
            // registered for the ESpace element selector. An interface is registered too, except
            // IObject, which throws. A name that is neither an object nor an interface throws.
            foreach(Property prop in this.Properties.Where(prop => prop.PropertyType == PropertyType.ObjectReferenceTypeName)) {
                //At the source generation level an  object reference type name is always directed to an object not (generalization of an interface that does not have an object for example)
                ObjectDefinition obj;
                if(ModelDefinition.Objects.TryGetValue(prop.ObjectReferenceType, out obj)) {
                    if(!obj.IsAbstractObject) {
                        ModelDefinition.TypesForESpaceElementSelector.Add(prop.ObjectReferenceType);
                    }
                }
                else {
                    InterfaceDefinition iface;
                    if(ModelDefinition.Interfaces.TryGetValue(prop.ObjectReferenceType, out iface)) {
                        if(iface.Name == "IObject") {
                            throw new InvalidOperationException();
                        }
                        ModelDefinition.TypesForESpaceElementSelector.Add(prop.ObjectReferenceType);
                    }
                    else {
                        throw new InvalidOperationException("Invalid Property Type: " + prop.ObjectReferenceType);
                    }
                }
            }

            // NameDependsOnParent is inherited from the direct base, and every base type must be
            // abstract.
            baseObject = GetBaseTypeObject();
            if(baseObject != null) {
                if(baseObject.NameDependsOnParent) {
                    NameDependsOnParent = true;
                }
                if(!baseObject.IsAbstract) {
                    throw new InvalidOperationException(baseObject.FullName + " can not be the base type of " + FullName + " because it's not abstract");
                }
                // For each child type, every ancestor's child types are compared. A match throws
                // when the names are equal or either type descends from the other. baseObject is
                // reset after each child so that the next child walks the chain from the start.
                foreach(ObjectDefinition child in Children.Select(o => o.GetElementObject())) {
                    while(baseObject != null) {
                        foreach(ObjectDefinition cousin in baseObject.Children.Select(o => o.GetElementObject())) {
                            // leaves (A[:B]*:C:D and A[:B]*:E:D) may only be siblings if C and E are allowed.
                            // (NOTE: AbstractObject:MetaModel is allowed as a leaf for children elements.)
                            if(child.FullName == cousin.FullName || child.IsDescendantOf(cousin.FullName) || cousin.IsDescendantOf(child.FullName)) {
                                throw new InvalidOperationException("Object '" + this.FullName + "' can not define children of type '" + child.FullName + "' because its ancestors already do");
                            }
                        }
                        baseObject = baseObject.GetBaseTypeObject();
                    }
                    baseObject = GetBaseTypeObject();
                }
            }

            // At most one default property is allowed across AllProperties, and the property found
            // is kept in both default-property fields.
            foreach(Property prop in this.AllProperties) {
                if(prop.IsDefaultProperty) {
                    if(this.defaultProperty != null) {
                        throw new InvalidOperationException("Object '" + this.FullName + "' can not have more than one default property");
                    }
                    this.defaultProperty = prop;
                    if(this.AllProperties.Contains(defaultProperty)) {
                        overridenDefaultProperty = defaultProperty;
                    }
                }
            }

            // Navigation properties are searched only among the properties declared here, and at
            // most one is allowed.
            foreach(Property prop in this.Properties) {
                if(prop.IsNavigationProperty) {
                    if(this.navigationProperty != null) {
                        throw new InvalidOperationException("Object '" + this.FullName + "' can not have more than one navigation property");
                    }
                    this.navigationProperty = prop;
                    if(this.AllProperties.Contains(navigationProperty)) {
                        overridenNavigationProperty = navigationProperty;
                    }
                }
            }

            // KindIsShownInTools may be set to true only on an object that executes the
            // parent-dependent action.
            if(DefinesKindIsShownInToolsAsTrue && !ExecutesParentDependentAction) {
                throw new InvalidOperationException("Object '" + this.FullName + "' can not define KindIsShownInTools because it isn't a master type");
            }

            // An explicit allowed-parent list is refused when any ancestor declares not-allowed
            // parents. Each name must also resolve to an object that can be a direct or indirect
            // parent.
            if(!onlyAllowedIns.IsEmpty()) {
                baseObject = this.GetBaseTypeObject();
                List<string> notAllowed = new List<string>();
                while(baseObject != null) {
                    if(!baseObject.notAllowedIns.IsEmpty()) {
                        notAllowed.AddRange(baseObject.notAllowedIns);
                    }
                    baseObject = baseObject.GetBaseTypeObject();
                }
                if(!notAllowed.IsEmpty()) {
                    throw new InvalidOperationException("Can not override '" + this.FullName + "' to be only allowed in '" + onlyAllowedIns.StrCat(",") + "' because one of it's base types defines it as not allowed in '" + string.Join(",", notAllowed.ToArray()));
                }
                foreach(string str in onlyAllowedIns) {
                    ObjectDefinition parent;
                    if(!ModelDefinition.Objects.TryGetValue(str, out parent)) {
                        throw new InvalidOperationException("Invalid object: " + str);
                    }
                    if(!IsPossibleParent(parent)) {
                        throw new InvalidOperationException("Can not override '" + this.FullName + "' to be only allowed in '" + str + "' because it's not a direct or indirect parent");
                    }
                }
            }
            else {
                // With no explicit list, system objects are allowed only in ESpace, and other
                // objects in their direct parents, listed by full name.
                if(IsSystemObject) {
                    //we do not use the inferred parents. The system objects can always be inherited even if they are not direct parents
                    onlyAllowedIns = new string[] { ModelObjects.ESpace.Name() };
                }
                else {
                    onlyAllowedIns = GetDirectParents().Select(o => o.FullName).ToArray();
                }
            }
            baseObject = GetBaseTypeObject();
            // Input-parameter handling applies when the object directly implements
            // IInputParametersProvider, when its base is AbstractQuery and it is not
            // AbstractDataSet, or when its base is AbstractCustomEvent.
            if(ImplementsDirectly("IInputParametersProvider") || (baseObject != null && (baseObject.ObjectId == ModelObjects.Nodes_AbstractQuery && ObjectId != ModelObjects.Nodes_AbstractDataSet) || (baseObject != null && baseObject.ObjectId == ModelObjects.AbstractCustomEvent))) {
                // The first child whose element implements IInputParameter becomes the provider
                // child. It may be null.
                Child child = AllChildrenIncludingBase.FirstOrDefault(c => c.GetElementObject().Implements("IInputParameter"));
                parameterProviderChilds.Add("IInputParameter", child.ToEnumerable());
                // A missing parameter child is accepted only for manual implementations, when a
                // consumer already handles IInputParameter, or for AbstractQuery and
                // AbstractCustomEvent themselves.
                if(child == null && !ManualInputParametersProviderImplementation) {
                    if(!parametersConsumers.Any(p => p.ParameterInterfaceName == "IInputParameter") &&
                        !ObjectId.IsOneOf(ModelObjects.Nodes_AbstractQuery, ModelObjects.AbstractCustomEvent)) {
                        throw new InvalidOperationException("Object " + Name + " can not implement IInputParametersProvider because it doesn't have children that implement IInputParameter");
                    }
                }
                // An object that reaches this branch through its base type and has IInputParameter
                // children must implement IInputParametersProvider.
                if(!Implements("IInputParametersProvider")) {
                    if(AllChildrenIncludingBase.Any(c => c.GetElementObject().Implements("IInputParameter")))
                    {
                        throw new InvalidOperationException("Object " + Name + " should implement IInputParametersProvider because it has children that implement IInputParameter");
                    }
                }
            }
            else if(!Implements("IInputParametersProvider")) {
                // Outside those cases, any IInputParameter child also requires the provider
                // interface.
                if(AllChildrenIncludingBase.Any(child => child.GetElementObject().Implements("IInputParameter"))) {
                    throw new InvalidOperationException("Object " + Name + " should implement IInputParametersProvider because it has children that implement IInputParameter");
                }
            }
            InitializeProvider("IReferenceParametersProvider", "IReferenceParameter");
            InitializeProvider("ICustomEventsProvider", "ICustomEvent");
            if(IsEventFiltersConsumer) {
                ImplementedInterfaces.Add("IEventFiltersConsumer");
            }
            // An event consumer needs an EventProvider property of type AbstractEntity and an
            // EventTrigger property of type Trigger, inherited or declared here.
            if(IsEventConsumer) {
                Property eventProviderProperty = PropertiesIncludingBase.FirstOrDefault(prop => prop.Name == "EventProvider");
                if(eventProviderProperty == null || eventProviderProperty.TypeName != "AbstractEntity") {
                    throw new InvalidOperationException("Object " + Name + " must have one property \"EventProvider\" of a type AbstractEntity because it is an EventConsumer");
                }
                Property eventTriggerProperty = PropertiesIncludingBase.FirstOrDefault(prop => prop.Name == "EventTrigger");
                if(eventTriggerProperty == null || eventTriggerProperty.TypeName != "Trigger") {
                    throw new InvalidOperationException("Object " + Name + " must have one property \"EventTrigger\" of a type Trigger because it is an EventConsumer");
                }
            }

            bool scrShouldImplementIObjectWithMetadata = false;
            string module = null;

            // An object gets the Metadata child if it declares IObjectWithMetadata or if metadata
            // is declared automatically. Only the automatic case adds the interface itself.
            if(ImplementedInterfaces.Contains("IObjectWithMetadata")) {
                scrShouldImplementIObjectWithMetadata = true;
            }
            else if(ShouldDeclareMetadataCollectionAutomatically) {
                //instead of creating a new IObjectWithMetadata interface and change GA to support it, we will only imaginarly implement the interface by declaring a mandatory metadata collection
                ImplementedInterfaces.Add("IObjectWithMetadata");
                scrShouldImplementIObjectWithMetadata = true;
                // Automatically declared metadata is tagged with the ElementsMetadata model
                // feature unless the object's id is in ClassesWithMetadataOnGA.
                if(!ClassesWithMetadataOnGA.Contains(ObjectId)) {
                    module = "ElementsMetadata";
                }
            }
            if(scrShouldImplementIObjectWithMetadata) {
                // Metadata is an ordered AbstractMetadata collection that is info-only and
                // excluded from signature and compiler. The modelFeature attribute is written only
                // when a module was chosen.
                string metadataChild = "<Child type=\"AbstractMetadata\" isInfoOnly=\"true\" excludeFromSignature=\"true\" excludeFromCompiler=\"true\" property=\"Metadata\" isOrdered=\"true\" " +
                (module != null ? "modelFeature =\"" + module + "\"" : "") + "/>";
                Children.Add(new Child(XElement.Parse(metadataChild), false, this));
            }

            // Parameter consumers are handled before MinimalInit, and both run only after every
            // check above has passed.
            ParametersConsumerInfo.HandleConsumers(this, false);
            MinimalInit();
        }
    }
}
