/*
 * Builds a code-generation model object from one XML definition element, and can derive a mirrored
 * "reference" object from a referenceable widget. The public constructor reads each known
 * attribute into a field and then removes it, parses comma-separated list elements, and sorts the
 * property elements into per-kind lists while recording their names in ModelDefinition's shared
 * registries. CreateReferenceWidget runs the private copy constructor, which rewrites names,
 * interfaces and allowed-in lists and mirrors preview-affecting properties, kind properties and
 * children. It then registers the result in ModelDefinition.Objects and links the source to it.
 * InitKindProperties walks the base-type chain, so it needs the base objects to be resolvable; it
 * treats attributes still left on the element as kind property overrides.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.RuntimeCommon;

namespace CodeGeneration
{
    public partial class ObjectDefinition
    {
        #region Initialization Methods
        /// <summary>
        /// Each attribute is read and then removed, so when the constructor finishes, elem holds
        /// only attributes it does not recognise. InitKindProperties later matches those leftovers
        /// against the base types' kind properties. The order of steps matters in places: Name is
        /// set before the folder and tab checks use it in their messages, and Expressions is filled
        /// before the runtime properties are resolved against it.
        /// </summary>
        public ObjectDefinition(XElement elem)
        {
            // The element is kept so that InitKindProperties can read the remaining attributes
            // later; the copy constructor leaves this field unset, so reference objects skip that
            // step.
            this.elem = elem;
            // The ModelObjects member name is assembled from the namespace attribute, the parent
            // element name and the name attribute, each passed through SuffixIfNotEmpty with "_".
            // Enum.Parse throws if the assembled text is not a member name.
            string namespace_ = StringUtils.SuffixIfNotEmpty(elem.GetAttribute(CodeGeneration.Constants.XmlAttributes.Namespace), "_");
            // When the parent's parent is null, the parent is the document root, so the root's
            // name is left out of the id.
            if (elem.Parent.Parent != null)
                namespace_ += StringUtils.SuffixIfNotEmpty(elem.Parent.Name.ToString(), "_");

            // Reading .Value directly means a missing name attribute fails here with a
            // NullReferenceException; this happens before the attribute is removed further down.
            string escapedObjectFullName = namespace_ + elem.Attribute(CodeGeneration.Constants.XmlAttributes.Name).Value;
            ObjectId = (ModelObjects)Enum.Parse(typeof(ModelObjects), escapedObjectFullName);
            // The element's tag name is taken as the base type. For example, an element
            // <AbstractWidget name="X"> gets "AbstractWidget" as its BaseType, unless the
            // IsAbstractObject check below clears it.
            BaseType = elem.Name.LocalName;
            // OuterType is set only when the element is nested under a grouping element instead of
            // directly under the object definitions container; WidgetInterface uses it as a
            // prefix.
            if (elem.Parent.Name.LocalName != CodeGeneration.Constants.XmlElements.ObjectDefinitions)
                OuterType = elem.Parent.Name.LocalName;

            displayName = elem.GetString(CodeGeneration.Constants.XmlAttributes.DisplayName);
            elem.RemoveAttribute(CodeGeneration.Constants.XmlAttributes.DisplayName);

            CreateValueForDefaultPropertyOnDoubleClick = elem.GetBoolean(CodeGeneration.Constants.XmlAttributes.CreateValueForDefaultPropertyOnDoubleClick);
            elem.RemoveAttribute(CodeGeneration.Constants.XmlAttributes.CreateValueForDefaultPropertyOnDoubleClick);

            Namespace = elem.GetString(CodeGeneration.Constants.XmlAttributes.Namespace);
            // The namespace was already read above to build the id; here the flag records whether
            // a non-empty namespace was given at all.
            HasCustomNamespace = !Namespace.IsNullOrEmpty();
            elem.RemoveAttribute(CodeGeneration.Constants.XmlAttributes.Namespace);

            Name = elem.GetString(CodeGeneration.Constants.XmlAttributes.Name);
            elem.RemoveAttribute(CodeGeneration.Constants.XmlAttributes.Name);

            Icon = elem.GetString(CodeGeneration.Constants.XmlAttributes.Icon);
            elem.RemoveAttribute(CodeGeneration.Constants.XmlAttributes.Icon);

            AdvancedKind = elem.GetBoolean(CodeGeneration.Constants.XmlAttributes.AdvancedKind);
            elem.RemoveAttribute(CodeGeneration.Constants.XmlAttributes.AdvancedKind);

            ProviderPropertyOverride = elem.GetString(CodeGeneration.Constants.XmlAttributes.ProviderPropertyOverride);
            elem.RemoveAttribute(CodeGeneration.Constants.XmlAttributes.ProviderPropertyOverride);

            ESpaceTreeFolder = elem.GetString(CodeGeneration.Constants.XmlAttributes.ESpaceTreeFolder);
            // A non-empty folder must be a value name of the ESpaceTreeFolder enumeration in
            // ModelDefinition. An empty attribute skips the check and means no folder. The message
            // can include Name because Name was set earlier.
            if (!StringUtils.IsEmpty(ESpaceTreeFolder) && !ModelDefinition.Enumerations[CodeGeneration.Constants.Enumerations.ESpaceTreeFolder].ValuesByName.ContainsKey(ESpaceTreeFolder))
                throw new InvalidOperationException("Unknown folder '" + ESpaceTreeFolder + "' declared in object '" + Name + "'. Did you forget to add it to the " + CodeGeneration.Constants.Enumerations.ESpaceTreeFolder + " enumeration in Enumerations.xml?");
            elem.RemoveAttribute(CodeGeneration.Constants.XmlAttributes.ESpaceTreeFolder);

            ESpaceTreeTab = elem.GetString(CodeGeneration.Constants.XmlAttributes.ESpaceTreeTab);
            // Same rule for the tab, checked against the ESpaceTreeTab enumeration.
            if (!StringUtils.IsEmpty(ESpaceTreeTab) && !ModelDefinition.Enumerations[CodeGeneration.Constants.Enumerations.ESpaceTreeTab].ValuesByName.ContainsKey(ESpaceTreeTab))
                throw new InvalidOperationException("Unknown tab '" + ESpaceTreeTab + "' declared in object '" + Name + "'. Did you forget to add it to the " + CodeGeneration.Constants.Enumerations.ESpaceTreeTab + " enumeration in Enumerations.xml?");
            elem.RemoveAttribute(CodeGeneration.Constants.XmlAttributes.ESpaceTreeTab);

            ScopeTreeFolder = elem.GetString(CodeGeneration.Constants.XmlAttributes.ScopeTreeFolder);
            elem.RemoveAttribute(CodeGeneration.Constants.XmlAttributes.ScopeTreeFolder);

            // When IsAbstractObject holds, the tag-derived base type is discarded, so this object
            // records no base type.
            if (this.IsAbstractObject)
                BaseType = null;

            ExcludeFromCompiler = elem.GetBoolean(CodeGeneration.Constants.XmlAttributes.ExcludeFromCompiler);
            elem.RemoveAttribute(CodeGeneration.Constants.XmlAttributes.ExcludeFromCompiler);

            // IsAbstract must be read before the KindProperties section below, which rejects kind
            // properties on objects that are not abstract.
            IsAbstract = elem.GetBoolean(CodeGeneration.Constants.XmlAttributes.IsAbstract);
            elem.RemoveAttribute(CodeGeneration.Constants.XmlAttributes.IsAbstract);

            ExcludeFromAutoDoc = elem.GetBoolean(CodeGeneration.Constants.XmlAttributes.ExcludeFromAutoDoc);
            elem.RemoveAttribute(CodeGeneration.Constants.XmlAttributes.ExcludeFromAutoDoc);

            string value = elem.GetString(CodeGeneration.Constants.XmlAttributes.NameType);
            // Only a present, non-empty nameType marks the object as defining its own name.
            // Otherwise nameType keeps its default and DefinesName stays false.
            if (!StringUtils.IsEmpty(value))
            {
                DefinesName = true;
                // Enum.Parse throws on text that is not a NameType member. None is parsed
                // successfully but is then rejected, because an explicit redefinition to None is
                // not allowed.
                nameType = (NameType)Enum.Parse(typeof(NameType), value);
                if (nameType == NameType.None)
                {
                    throw new InvalidOperationException("Object '" + FullName + "' cannot redefine " + CodeGeneration.Constants.XmlAttributes.NameType + " to " + NameType.None);
                }
                // initialNameType keeps the value parsed from XML, separate from nameType.
                initialNameType = nameType;
            }
            elem.RemoveAttribute(CodeGeneration.Constants.XmlAttributes.NameType);

            NameProvider = elem.GetString(CodeGeneration.Constants.XmlAttributes.NameProvider);
            elem.RemoveAttribute(CodeGeneration.Constants.XmlAttributes.NameProvider);

            string descriptionTypeAttributeValue = elem.GetString(CodeGeneration.Constants.XmlAttributes.DescriptionType);
            // Follows the same rule as nameType: presence sets DefinesDescription, unknown text
            // throws in Enum.Parse, and an explicit None is rejected. No separate initial copy is
            // kept.
            if (!StringUtils.IsEmpty(descriptionTypeAttributeValue))
            {
                DefinesDescription = true;
                descriptionType = (DescriptionType)Enum.Parse(typeof(DescriptionType), descriptionTypeAttributeValue);
                if (descriptionType == DescriptionType.None)
                {
                    throw new InvalidOperationException("Object '" + FullName + "' cannot redefine " + CodeGeneration.Constants.XmlAttributes.DescriptionType + " to " + DescriptionType.None);
                }
            }
            elem.RemoveAttribute(CodeGeneration.Constants.XmlAttributes.DescriptionType);

            // The raw text is kept unparsed here. InitKindProperties parses it, or inherits the
            // value from the nearest base when it is empty.
            scopeEntryTypeName = elem.GetString(CodeGeneration.Constants.XmlAttributes.ScopeEntryType);
            elem.RemoveAttribute(CodeGeneration.Constants.XmlAttributes.ScopeEntryType);

            IsWriteableScopeEntry = elem.GetBoolean(CodeGeneration.Constants.XmlAttributes.IsWriteableScopeEntry);
            elem.RemoveAttribute(CodeGeneration.Constants.XmlAttributes.IsWriteableScopeEntry);

            needsSystemConstructor = elem.GetBoolean(CodeGeneration.Constants.XmlAttributes.NeedsSystemConstructor);
            elem.RemoveAttribute(CodeGeneration.Constants.XmlAttributes.NeedsSystemConstructor);

            // A nullable read keeps "attribute absent" (null) apart from an explicit false.
            omitKeyFromCreateMethod = elem.GetNullableBoolean(CodeGeneration.Constants.XmlAttributes.OmitKeyFromCreateMethod);
            elem.RemoveAttribute(CodeGeneration.Constants.XmlAttributes.OmitKeyFromCreateMethod);

            referenceObject = elem.GetString(CodeGeneration.Constants.XmlAttributes.ReferenceObject);
            elem.RemoveAttribute(CodeGeneration.Constants.XmlAttributes.ReferenceObject);

            ManualInputParametersProviderImplementation = elem.GetBoolean(CodeGeneration.Constants.XmlAttributes.ManualInputParametersProviderImplementation);
            elem.RemoveAttribute(CodeGeneration.Constants.XmlAttributes.ManualInputParametersProviderImplementation);

            HtmlTag = elem.GetString(CodeGeneration.Constants.XmlAttributes.HtmlTag);
            elem.RemoveAttribute(CodeGeneration.Constants.XmlAttributes.HtmlTag);

            softwareUnitClass = elem.GetString(CodeGeneration.Constants.XmlAttributes.SoftwareUnitClass);
            elem.RemoveAttribute(CodeGeneration.Constants.XmlAttributes.SoftwareUnitClass);

            DontObfuscate = elem.GetBoolean(CodeGeneration.Constants.XmlAttributes.DontObfuscate);
            elem.RemoveAttribute(CodeGeneration.Constants.XmlAttributes.DontObfuscate);

            Factory = elem.GetString(CodeGeneration.Constants.XmlAttributes.Factory);
            elem.RemoveAttribute(CodeGeneration.Constants.XmlAttributes.Factory);

            // Nullable for the same reason: absence stays distinguishable from an explicit false.
            excludeFromModelAPI = elem.GetNullableBoolean(CodeGeneration.Constants.XmlAttributes.ExcludeFromModelAPI);
            elem.RemoveAttribute(CodeGeneration.Constants.XmlAttributes.ExcludeFromModelAPI);


            // The Implements child element holds a comma-separated list. For example, "IA, IB"
            // becomes ["IA", "IB"] after trimming. A missing element gives an empty list, so later
            // Add calls on ImplementedInterfaces always have a list to work on.
            var implements = elem.Element(CodeGeneration.Constants.XmlNames.Implements);
            var implementStr = implements != null ? implements.Value : null;
            if (implementStr != null)
            {
                ImplementedInterfaces = new List<string>(implementStr.Split(',').Select(itf => itf.Trim()));
            }
            else
            {
                ImplementedInterfaces = new List<string>();
            }

            var onlyAllowedIn = elem.Element(CodeGeneration.Constants.XmlNames.OnlyAllowedIn);
            var alsoAllowedIn = elem.Element(CodeGeneration.Constants.XmlNames.AlsoAllowedIn);
            var notAllowedIn = elem.Element(CodeGeneration.Constants.XmlNames.NotAllowedIn);
            var disallowImportOfElement = elem.Element(CodeGeneration.Constants.XmlNames.DisallowImportOf);
            var verifyDependenciesElement = elem.Element(CodeGeneration.Constants.XmlNames.VerifyDependencies);
            var compilationDependenciesElement = elem.Element(CodeGeneration.Constants.XmlNames.CompilationDependencies);
            var compilationInterfaceDependenciesElement = elem.Element(CodeGeneration.Constants.XmlNames.CompilationInterfaceDependencies);

            // These lists are split on commas as they stand, without trimming. When an element is
            // absent, the field keeps its empty-array default, so readers never see null.
            if (onlyAllowedIn != null)
            {
                this.onlyAllowedIns = onlyAllowedIn.Value.Split(',');
            }
            if (alsoAllowedIn != null)
            {
                this.alsoAllowedIns = alsoAllowedIn.Value.Split(',');
            }
            if (notAllowedIn != null)
            {
                this.notAllowedIns = notAllowedIn.Value.Split(',');
            }
            if (disallowImportOfElement != null)
            {
                this.disallowImportOf = disallowImportOfElement.Value.Split(',');
            }
            if (verifyDependenciesElement != null)
            {
                this.verifyDependencies = verifyDependenciesElement.Value.Split(',');
            }
            if (compilationDependenciesElement != null)
            {
                this.compilationDependencies = compilationDependenciesElement.Value.Split(',');
            }
            if (compilationInterfaceDependenciesElement != null)
            {
                this.compilationInterfaceDependencies = compilationInterfaceDependenciesElement.Value.Split(',');
            }

            // Each child of the properties section becomes a placeholder or a Property. A Property
            // goes into exactly one of the per-kind lists, tested in order: SQL, Javascript,
            // lightweight, plain (non-expression), then other expressions. Because SQL, Javascript
            // and lightweight are tested first, they are never also counted in Expressions.
            var propertiesElem = elem.Element(CodeGeneration.Constants.XmlNames.Properties);
            if (propertiesElem != null)
                foreach (var pelem in propertiesElem.Elements())
                {
                    IProperty prop;
                    // Placeholders are added only to AllPropertiesAndPlaceholders; they never
                    // enter AllProperties or the name registries.
                    if (pelem.Name == CodeGeneration.Constants.XmlNames.ChildPlaceholder)
                        prop = new ChildPlaceholder(pelem, this);
                    else if (pelem.Name == CodeGeneration.Constants.XmlNames.PropertyPlaceholder)
                        prop = new PropertyPlaceholder(pelem, this);
                    else
                    {
                        Property localProp = new Property(pelem, this);
                        if (localProp.PropertyType == PropertyType.SQLExpression)
                        {
                            SQLExpressions.Add(localProp);
                            // The shared registries map a name to itself. The same property name
                            // on several objects therefore overwrites one entry instead of adding
                            // duplicates.
                            ModelDefinition.SQLExpressionNames[localProp.Name] = localProp.Name;
                        }
                        else if (localProp.PropertyType == PropertyType.JavascriptExpression)
                        {
                            JavascriptExpressions.Add(localProp);
                            ModelDefinition.JavascriptExpressionNames[localProp.Name] = localProp.Name;
                        }
                        else if (localProp.PropertyType.IsLightweightExpression())
                        {
                            LightweightExpressions.Add(localProp);
                            ModelDefinition.LightweightExpressionNames[localProp.Name] = localProp.Name;
                        }
                        else if (!localProp.IsExpression)
                        {
                            Properties.Add(localProp);
                        }
                        else
                        {
                            Expressions.Add(localProp);
                            ModelDefinition.ExpressionNames[localProp.Name] = localProp.Name;
                        }
                        // Custom-scope membership is independent of the kind classification above,
                        // so a property can be in both lists.
                        if (localProp.NeedsCustomScope)
                        {
                            PropertiesNeedingCustomScope.Add(localProp);
                        }
                        // Every parsed Property, whatever its kind, is collected here.
                        AllProperties.Add(localProp);

                        // If the property offers an alternate display descriptor for this object's
                        // name, that descriptor takes the property's place in
                        // AllPropertiesAndPlaceholders. SingleOrDefault throws if more than one is
                        // returned.
                        var alternatePropertyDescriptorsForDisplayList = localProp.GetAlternatePropertyDescriptorsForDisplay(Name);
                        if (alternatePropertyDescriptorsForDisplayList != null)
                        {
                            var alternatePropertyDescriptorsForDisplay = alternatePropertyDescriptorsForDisplayList.SingleOrDefault();
                            if (alternatePropertyDescriptorsForDisplay != null)
                            {
                                AllPropertiesAndPlaceholders.Add(alternatePropertyDescriptorsForDisplay);
                                // Skipping to the next element stops the property itself from also
                                // being added at the end of the loop; it stays in AllProperties
                                // all the same.
                                continue;
                            }
                        }

                        prop = localProp;
                    }
                    AllPropertiesAndPlaceholders.Add(prop);
                }

            // Differential compilation properties are registered in AttributeNames only; they are
            // not added to AllProperties or to the per-kind lists.
            var differentialCompilationProperties = elem.Element(CodeGeneration.Constants.XmlNames.DifferentialCompilationProperties);
            if (differentialCompilationProperties != null)
                foreach (var pelem in differentialCompilationProperties.Elements())
                {
                    Property prop = new Property(pelem, this);
                    DifferentialCompilationProperties.Add(prop);
                    ModelDefinition.AttributeNames[prop.Name] = prop.Name;
                }

            var sharedProperties = elem.Element(CodeGeneration.Constants.XmlNames.SharedProperties);
            if (sharedProperties != null)
                foreach (var pelem in sharedProperties.Elements())
                {
                    Property prop = new Property(pelem, this);
                    SharedProperties.Add(prop);
                }

            var runtimePropertiesElem = elem.Element(CodeGeneration.Constants.XmlNames.RuntimeProperties);
            if (runtimePropertiesElem != null)
                foreach (var runtimePropertyElem in runtimePropertiesElem.Elements())
                {
                    // A runtime property whose type depends on an expression must name an
                    // expression of this object that was already parsed into Expressions. SQL,
                    // Javascript and lightweight expressions are not searched.
                    var runtimeProperty = new RuntimeProperty(runtimePropertyElem, this);
                    RuntimeProperties.Add(runtimeProperty);

                    var runtimePropertyTypeDependsOnExpression = runtimeProperty.TypeDependsOnExpression;

                    if (!StringUtils.IsEmpty(runtimePropertyTypeDependsOnExpression))
                    {
                        var expression = Expressions.FirstOrDefault(p => p.Name == runtimePropertyTypeDependsOnExpression);
                        if (expression == null)
                        {
                            throw new InvalidOperationException("Cannot find property named " + runtimePropertyTypeDependsOnExpression + "!");
                        }
                        // The referenced expression must be flagged as affecting referer
                        // expression types; otherwise construction fails.
                        if (!expression.AffectsRefererExpressionsTypes)
                        {
                            throw new InvalidOperationException("Property " + expression.Name + " of " + Name + " must affect the referer expression types because it has dependent runtime properties");
                        }

                        // The expression is recorded globally as FullName + "." + its property
                        // descriptor.
                        ModelDefinition.ExpressionsThatHaveDependentRuntimeProperties.Add(FullName + "." + expression.PropertyDescriptor);
                    }
                }

            var childrenElem = elem.Element(CodeGeneration.Constants.XmlNames.Children);
            if (childrenElem != null)
                foreach (var chelem in childrenElem.Elements())
                    Children.Add(new Child(chelem, false, this));

            var systemChildrenElem = elem.Element(CodeGeneration.Constants.XmlNames.SystemChildren);
            if (systemChildrenElem != null)
                foreach (var chelem in systemChildrenElem.Elements())
                    SystemChildren.Add(new Child(chelem, false, this));

            var sharedChildrenElem = elem.Element(CodeGeneration.Constants.XmlNames.SharedChildren);
            if (sharedChildrenElem != null)
                foreach (var ch in sharedChildrenElem.Elements())
                    SharedChildren.Add(new Child(ch, true, this));

            var kindPropertiesElem = elem.Element(CodeGeneration.Constants.XmlNames.KindProperties);
            if (kindPropertiesElem != null)
            {
                // Kind properties may only be declared on abstract objects, using the IsAbstract
                // value read from XML above.
                if (!IsAbstract)
                {
                    throw new InvalidOperationException("Object '" + FullName + "' can not define kind properties because it isn't abstract");
                }
                foreach (var kp in kindPropertiesElem.Elements())
                    KindProperties.Add(new KindProperty(kp));
            }

            //handle dynamic type conversions
            IEnumerable<Property> properties = this.Expressions.Where(e => e.SupportsTypeConversion);
            // The query is lazy and is enumerated twice, by IsEmpty and by the loop. That is
            // consistent because the loop changes Children, not Expressions.
            if (!properties.IsEmpty())
            {
                //add IObjectWithTypeConversions interface
                this.ImplementedInterfaces.Add(CodeGeneration.Constants.Name.IObjectWithTypeConversions);

                //add children for type conversions
                foreach (var property in properties)
                {
                    // A synthetic singleton child, excluded from the signature, is added for each
                    // convertible expression. Its property name is the expression name plus the
                    // TypeConversion suffix; an expression "Value" yields a child property "Value"
                    // followed by that suffix.
                    string xml = "<Child type=\"" + Constants.Name.TypeConversion + "\" property=\"" + property.Name + Constants.Name.TypeConversion + "\" isSingleton=\"true\" excludeFromSignature=\"true\" />";
                    this.Children.Add(new Child(XElement.Parse(xml), false, this));
                }
            }
        }
        #endregion Initialization Methods

        #region Conditional Properties
        /// <summary>
        /// Keeps the interfaces that are not this object's own widget interface and are not marked
        /// ExcludeFromReferenceWidgets. Of those, it keeps IObjectWithExtendedProperties and any
        /// interface whose base chain includes IWidget or ITopLevelWidgetParent.
        /// </summary>
        public IEnumerable<string> ImplementedWidgetInterfaces
        {
            get
            {
                var baseWidgetInterface = ModelDefinition.Interfaces[CodeGeneration.Constants.Name.IWidget];
                var topLevelWidgetParentInterface = ModelDefinition.Interfaces[CodeGeneration.Constants.Name.ITopLevelWidgetParent];
                return ImplementedInterfaces.Where(intf => intf != WidgetInterface
                    && !ModelDefinition.Interfaces[intf].ExcludeFromReferenceWidgets
                    && (intf == CodeGeneration.Constants.Name.IObjectWithExtendedProperties || ModelDefinition.Interfaces[intf].AllBaseInterfaces.Contains(baseWidgetInterface) || ModelDefinition.Interfaces[intf].AllBaseInterfaces.Contains(topLevelWidgetParentInterface)));
            }
        }

        /// <summary>
        /// There are three cases. Descendants of the two listed abstract widgets use their own
        /// FullName. In compiler mode there is no widget interface (null). Otherwise the result is
        /// "I" + Name, with the rewritten OuterType in front: a null OuterType and Name "Button"
        /// give "IButton".
        /// </summary>
        public string WidgetInterface
        {
            get
            {
                if (this.IsDescendantOf(ModelObjects.AbstractSMSWidget) || this.IsDescendantOf(ModelObjects.AbstractTutorialWidget))
                    return this.FullName;
                else if (ModelDefinition.ForCompiler)
                    return null;
                else
                    return (OuterType == null ? string.Empty : OuterType.Replace(CodeGeneration.Constants.Name.Widgets, CodeGeneration.Constants.Name.WidgetInterfaces + ".")) + "I" + Name;
            }
        }
        #endregion Conditional Properties

        #region References Handling
        /// <summary>
        /// Builds the reference counterpart of a referenceable widget. The source must implement
        /// IReferenceableElement, or construction throws. Since elem stays unset,
        /// InitKindProperties will not read attributes for this object.
        /// </summary>
        private ObjectDefinition(ObjectDefinition referenceableWidget)
        {
            if (!referenceableWidget.Implements(CodeGeneration.Constants.Name.IReferenceableElement))
            {
                throw new InvalidOperationException("" + this.FullName + " must implement " + CodeGeneration.Constants.Name.IReferenceableElement + "");
            }

            // The generic referenceable base maps directly to the reference base. Any other base
            // name has its Abstract prefix replaced with the AbstractReference prefix.
            if (referenceableWidget.BaseTypeId == ModelObjects.AbstractReferenceableWidget)
            {
                this.BaseType = ModelObjects.AbstractReferenceWidget.Name();
            }
            else
            {
                this.BaseType = referenceableWidget.BaseType.Replace(
                    CodeGeneration.Constants.Prefix.Abstract,
                    CodeGeneration.Constants.Prefix.AbstractReference);
            }

            this.OuterType = referenceableWidget.OuterType;
            this.Namespace = referenceableWidget.Namespace;
            this.HasCustomNamespace = referenceableWidget.HasCustomNamespace;

            this.IsAbstract = referenceableWidget.IsAbstract;
            this.ExcludeFromAutoDoc = referenceableWidget.ExcludeFromAutoDoc;
            this.ExcludeFromCompiler = referenceableWidget.ExcludeFromCompiler;

            // Abstract sources get the same prefix swap as the base type. Concrete ones get the
            // Reference prefix prepended, so "Button" becomes the Reference prefix followed by
            // "Button".
            if (this.IsAbstract)
            {
                this.Name = referenceableWidget.Name.Replace(
                    CodeGeneration.Constants.Prefix.Abstract,
                    CodeGeneration.Constants.Prefix.AbstractReference);
            }
            else
            {
                this.Name = CodeGeneration.Constants.Prefix.Reference + referenceableWidget.Name;
            }

            this.HtmlTag = referenceableWidget.HtmlTag;
            this.Icon = referenceableWidget.Icon;
            this.displayName = referenceableWidget.DisplayName;
            // The reference shares the source's ObjectId instead of getting its own.
            this.ObjectId = referenceableWidget.ObjectId;
            this.Factory = referenceableWidget.Factory;

            // Name and description typing are mirrored only for user-visible referenceable
            // elements; otherwise the reference keeps the defaults.
            if (referenceableWidget.ImplementedInterfaces.Contains(CodeGeneration.Constants.Name.IUserVisibleReferenceableElement))
            {
                this.DefinesName = referenceableWidget.DefinesName;
                this.nameType = referenceableWidget.NameType;

                this.DefinesDescription = referenceableWidget.DefinesDescription;
                this.descriptionType = referenceableWidget.DescriptionType;
            }

            // The reference itself links to nothing; CreateReferenceWidget sets the link on the
            // source instead.
            this.referenceObject = null;

            // The interface list starts from the source's widget interface, then takes the source
            // interfaces with "Referenceable" rewritten to "Reference".
            this.ImplementedInterfaces = referenceableWidget.WidgetInterface.ToEnumerable().ToList();

            // In compiler mode every source interface is copied, rewritten where it contains the
            // prefix. Otherwise only interfaces containing the Referenceable prefix are carried
            // over.
            if (ModelDefinition.ForCompiler)
            {
                foreach (var interfaceDefinition in referenceableWidget.ImplementedInterfaces)
                {
                    this.ImplementedInterfaces.Add(interfaceDefinition.Replace(CodeGeneration.Constants.Prefix.Referenceable,
                        CodeGeneration.Constants.Prefix.Reference));
                }
            }
            else
            {
                foreach (var interfaceDefinition in
                    referenceableWidget.ImplementedInterfaces.Where(
                        i => i.Contains(CodeGeneration.Constants.Prefix.Referenceable)))
                {
                    this.ImplementedInterfaces.Add(interfaceDefinition.Replace(
                        CodeGeneration.Constants.Prefix.Referenceable,
                        CodeGeneration.Constants.Prefix.Reference));
                }
            }

            // Each allowed-in kind is redirected to its reference form. With W as the Widgets
            // constant, "W.Button" becomes "W.ReferenceButton". A resulting Reference+Abstract
            // prefix pair is then collapsed into the AbstractReference prefix. This needs the
            // source's arrays to be non-null, which their empty-array defaults provide.
            this.onlyAllowedIns =
                referenceableWidget.onlyAllowedIns.Select(
                    kind => kind.Replace(CodeGeneration.Constants.Name.Widgets + ".", CodeGeneration.Constants.Name.Widgets + ".Reference")
                        .Replace(CodeGeneration.Constants.Prefix.Reference + CodeGeneration.Constants.Prefix.Abstract, CodeGeneration.Constants.Prefix.AbstractReference))
                    .ToArray();
            this.alsoAllowedIns =
                referenceableWidget.alsoAllowedIns.Select(
                    kind => kind.Replace(CodeGeneration.Constants.Name.Widgets + ".", CodeGeneration.Constants.Name.Widgets + ".Reference")
                        .Replace(CodeGeneration.Constants.Prefix.Reference + CodeGeneration.Constants.Prefix.Abstract, CodeGeneration.Constants.Prefix.AbstractReference))
                    .ToArray();
            this.notAllowedIns =
                referenceableWidget.notAllowedIns.Select(
                    kind => kind.Replace(CodeGeneration.Constants.Name.Widgets + ".", CodeGeneration.Constants.Name.Widgets + ".Reference")
                        .Replace(CodeGeneration.Constants.Prefix.Reference + CodeGeneration.Constants.Prefix.Abstract, CodeGeneration.Constants.Prefix.AbstractReference))
                    .ToArray();


            // Only properties that affect the preview, plus the ThisOrAncestorIsAjaxRefreshed
            // property, are mirrored. The copies go into Expressions or Properties and into
            // AllProperties, but never into the SQL, Javascript or lightweight lists.
            foreach (var prop in referenceableWidget.AllProperties)
            {
                if (!(prop.AffectsPreview || prop.Name == CodeGeneration.Constants.Name.ThisOrAncestorIsAjaxRefreshed))
                    continue;

                var newProperty = prop.CreateReferenceWidgetProperty(this);
                // A mirrored SQL expression is rejected outright.
                if (newProperty.PropertyType == PropertyType.SQLExpression)
                    throw new InvalidOperationException();
                
                if (newProperty.IsExpression)
                    Expressions.Add(newProperty);
                else
                    Properties.Add(newProperty);

                AllProperties.Add(newProperty);
            }

            // The source's KindProperty instances are added to this list as they are, so both
            // objects share the same objects.
            KindProperties.AddRange(referenceableWidget.KindProperties);
            foreach (var kindPropOverride in referenceableWidget.KindPropertiesOverrides)
            {
                // Overrides of IsUserVisible and CanBeUserDeleted are deliberately not carried
                // over to the reference.
                if ((kindPropOverride.KindProperty.Name == CodeGeneration.Constants.Name.IsUserVisible)|| (kindPropOverride.KindProperty.Name == CodeGeneration.Constants.Name.CanBeUserDeleted))
                    continue;// don't mirror these

                KindProperty originalProperty = null;
                // The overridden kind property is looked up by name, starting with this object
                // (which now holds the source's kind properties) and then up the reference's own
                // base chain. If no level has it, the override is built with a null property.
                for(var tmp = this; tmp != null; tmp = tmp.GetBaseTypeObject())
                {
                    originalProperty = tmp.KindProperties.SingleOrDefault(k => k.Name == kindPropOverride.KindProperty.Name);
                    if (originalProperty != null)
                        break;
                }
                KindPropertiesOverrides.Add(new KindPropertyOverride(originalProperty, kindPropOverride.Value));
            }

            // Only children that are part of the signature are mirrored. In compiler mode,
            // children whose reference element type is ReferenceExtendedProperty or
            // ReferenceSpecialListEntry are dropped.
            foreach (var child in referenceableWidget.Children.Where(child => !child.ExcludeFromSignature))
            {
                var childRef = child.CreateReferenceWidgetChild();
                if (!ModelDefinition.ForCompiler || 
                    !childRef.ElementTypeName.IsOneOf(CodeGeneration.Constants.TypeElement.ReferenceExtendedProperty, CodeGeneration.Constants.TypeElement.ReferenceSpecialListEntry))
                    this.Children.Add(child.CreateReferenceWidgetChild());
            }

            this.descriptionProperty = referenceableWidget.descriptionProperty;

            referenceableWidget.MinimalInit();

            // Compiler mode copies the compiler name overrides; otherwise the display and name
            // overrides are copied.
            if (ModelDefinition.ForCompiler)
            {
                this.CompilerNameOverride = referenceableWidget.CompilerNameOverride;
                this.CompilerParentNameOverride = referenceableWidget.CompilerParentNameOverride;
            }
            else
            {
                this.DisplayNameOverride = referenceableWidget.DisplayNameOverride;
                this.NameOverride = referenceableWidget.NameOverride;
            }
        }

        /// <summary>
        /// Creates, registers and links the reference object for this widget. A second call throws,
        /// because the reference's FullName would already be in ModelDefinition.Objects.
        /// </summary>
        public ObjectDefinition CreateReferenceWidget()
        {
            ObjectDefinition result = new ObjectDefinition(this);

            // Parameter consumers are handled before registration, so a later duplicate-name
            // failure still leaves that work done.
            ParametersConsumerInfo.HandleConsumers(result, true);

            if (ModelDefinition.Objects.ContainsKey(result.FullName))
            {
                throw new InvalidOperationException("Object already added: " + result.FullName);
            }

            ModelDefinition.Objects.Add(result.FullName, result);

            // After registration the source records the reference's full name, which the copy
            // constructor cleared on the new object.
            referenceObject = result.FullName;

            // Outside compiler mode, the source gains its own widget interface only after the copy
            // was made, so the reference did not inherit it through the interface rewrite.
            if (!ModelDefinition.ForCompiler)
                ImplementedInterfaces.Add(WidgetInterface);

            return result;
        }
        #endregion References Handling

        /// <summary>
        /// Needs GetBaseTypeObject to resolve every base, so all objects must exist before this
        /// runs. The nearest base is visited first. Once an attribute is matched it is removed, so
        /// a kind property with the same name on a more distant base finds nothing.
        /// </summary>
        public void InitKindProperties()
        {
            if (elem != null)
            {
                for (var baseObject = GetBaseTypeObject(); baseObject != null; baseObject = baseObject.GetBaseTypeObject())
                {
                    foreach (var p in baseObject.KindProperties)
                    {
                        // The attribute is looked up under the field-case form of the kind
                        // property's name; its text becomes the override value unchanged.
                        var elemProp = elem.Attribute(p.Name.ToFieldCase());
                        if (elemProp != null)
                        {
                            KindPropertiesOverrides.Add(new KindPropertyOverride(p, elemProp.Value));
                            if (p.Name == "NameDependsOnParent")
                            {
                                // NameDependsOnParent is also stored as a flag. bool.Parse accepts
                                // only "true" or "false" (any case) and throws a FormatException
                                // on other text.
                                NameDependsOnParent = bool.Parse(elemProp.Value);
                            }
                            elemProp.Remove();
                        }
                    }
                }
            }

            // With no scope entry type of its own, the object copies ScopeEntryType from the
            // nearest base whose raw name is non-empty; this is the value that base's own call to
            // this method sets. If no base has one, the property keeps its default.
            if (StringUtils.IsEmpty(scopeEntryTypeName))
            {
                for (var baseObject = GetBaseTypeObject(); baseObject != null; baseObject = baseObject.GetBaseTypeObject())
                {
                    if (!StringUtils.IsEmpty(baseObject.scopeEntryTypeName))
                    {
                        ScopeEntryType = baseObject.ScopeEntryType;
                        break;
                    }
                }
            }
            else
            {
                // Enum.Parse throws if the raw text from XML is not a ScopeEntryType member.
                ScopeEntryType = (ScopeEntryType)Enum.Parse(typeof(ScopeEntryType), scopeEntryTypeName);
            }

            // Top-level scope entries get an IsTopLevelScopeEntry = "true" override, taken from
            // AbstractObject's kind properties. Single throws unless exactly one kind property has
            // that name.
            if (DefinesScopeEntryType && ScopeEntryType == ScopeEntryType.TopLevel)
            {
                KindPropertiesOverrides.Add(new KindPropertyOverride(ModelObjects.AbstractObject.ObjectDefinition().KindProperties.Single(kp => kp.Name == "IsTopLevelScopeEntry"), "true"));
            }
        }

        #region Parameter Providers

        private IDictionary<string, IEnumerable<Child>> parameterProviderChilds = new Dictionary<string, IEnumerable<Child>>();
        #endregion Parameter Providers

        #region Extended Properties Cache

        private HashSet<Property> propertiesThatAffectDisplayName = new HashSet<Property>();
        #endregion Extended Properties Cache

        #region CodeGenFactory Code

        /// <summary>
        /// Children flagged ExcludeFromServiceStudio are filtered out lazily each time this is
        /// read, so later changes to Children show up.
        /// </summary>
        public IEnumerable<Child> ChildrenForServiceStudio
        {
            get { return Children.Where(c => !c.ExcludeFromServiceStudio); }
        }
        #endregion CodeGenFactory Code

        public HashSet<string> CompilationHashExtraSerializeCode = new HashSet<string>();
        public HashSet<string> CompilationInterfaceHashExtraSerializeCode = new HashSet<string>();

        /// <summary>
        /// Field initializers run for both constructors, so every instance, reference objects
        /// included, takes the next value of the static counter in creation order.
        /// </summary>
        public readonly int Order = NextOrder++;
        public readonly List<Dependency> Dependencies = new List<Dependency>();
        private ICollection<ParametersConsumerInfo> parametersConsumers = new List<ParametersConsumerInfo>();

        #region Implemented interface types

        public Dictionary<string, HashSet<Child>> TypesImplementedByChildren = new Dictionary<string, HashSet<Child>>();
        public Dictionary<string, HashSet<Child>> TypesImplementedByChildrenDirectly = new Dictionary<string, HashSet<Child>>();

        #endregion

        /// <summary>
        /// Empty-array defaults keep these fields non-null when the XML has no matching element.
        /// The copy constructor's Select calls on a source's arrays rely on that.
        /// </summary>
        private string[] onlyAllowedIns = EmptyArray<string>.Instance;
        private string[] alsoAllowedIns = EmptyArray<string>.Instance;
        private string[] notAllowedIns = EmptyArray<string>.Instance;
        private string[] disallowImportOf = EmptyArray<string>.Instance;

        #region Properties

        /// <summary>
        /// The list fields are readonly, but their contents are not. Both constructors fill these
        /// lists, and InitKindProperties and CreateReferenceWidget add to KindPropertiesOverrides
        /// and ImplementedInterfaces later.
        /// </summary>
        public readonly List<Property> Properties = new List<Property>();
        public readonly List<Property> DifferentialCompilationProperties = new List<Property>();
        public readonly List<Property> SharedProperties = new List<Property>();
        public readonly List<RuntimeProperty> RuntimeProperties = new List<RuntimeProperty>();
        public readonly List<Child> Children = new List<Child>();
        public readonly List<Child> SystemChildren = new List<Child>();
        public readonly List<Child> SharedChildren = new List<Child>();
        public readonly List<KindProperty> KindProperties = new List<KindProperty>();
        public readonly List<KindPropertyOverride> KindPropertiesOverrides = new List<KindPropertyOverride>();
        public readonly List<Property> Expressions = new List<Property>();
        public readonly List<Property> SQLExpressions = new List<Property>();
        public readonly List<Property> JavascriptExpressions = new List<Property>();
        public readonly List<Property> LightweightExpressions = new List<Property>();
        public readonly List<Property> AllProperties = new List<Property>();
        public readonly List<IProperty> AllPropertiesAndPlaceholders = new List<IProperty>();
        public readonly List<Property> PropertiesNeedingCustomScope = new List<Property>();
        #endregion

        #region Caching the interface's object definition reference
        private bool firstTimeInPropagateImplementedTypes = true;
        #endregion
    }
}
