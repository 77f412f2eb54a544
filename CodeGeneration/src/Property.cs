/*
 * Builds a code-generation description of one model property from an XML element. The constructor
 * reads each known attribute, removes it, checks rules that depend on the type, and rejects any
 * attribute left over. Init runs later, against the owner and the shared ModelDefinition tables.
 * It checks combinations of flags and registers names, display names, groups, icons, collection
 * indices and owner interfaces. The remaining members turn the property into identifiers and C#
 * source fragments for generated code: fields, getters, descriptor classes, loader and saver
 * statements. Type names, object or interface references and inherited documentation values are
 * worked out on demand and cached in private fields.
 */
using BridaNia.MetaModel.Enumerations;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Checker;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace CodeGeneration
{
    public class Property : IProperty
    {
        /// <summary>
        /// Null means the XML had no docSummary attribute, so DocSummary inherits the value from a
        /// same-named shared property higher in the owner chain.
        /// </summary>
        bool? docSummary;
        public bool DocSummary
        {
            get
            {
                // The walk starts at Owner and follows GetBaseTypeObject until it returns null.
                // The first object whose SharedProperties holds a property with this Name supplies
                // the value, even when that property's own field is still null.
                if (!docSummary.HasValue)
                {
                    for (ObjectDefinition parentObject = Owner; parentObject != null; parentObject = parentObject.GetBaseTypeObject())
                    {
                        Property parentProperty = parentObject.SharedProperties.FirstOrDefault(p => p.Name == Name);

                        if (parentProperty != null)
                        {
                            docSummary = parentProperty.docSummary;
                            break;
                        }
                    }
                }
                // Anything but an explicit or inherited true reads as false. If no value is found,
                // the field stays null and the walk runs again on the next read.
                return docSummary == true;
            }
        }

        /// <summary>
        /// Set before the lookup runs, so the inheritance walk for DocName happens at most once,
        /// even when it finds nothing.
        /// </summary>
        bool docNameInitialized = false;
        string docName;        
        public string DocName
        {
            get
            {
                // The lookup only runs when the XML gave no docName.
                if (StringUtils.IsEmpty(docName) && !docNameInitialized)
                {
                    docNameInitialized = true;

                    for (ObjectDefinition parentObject = Owner; parentObject != null; parentObject = parentObject.GetBaseTypeObject())
                    {
                        Property parentProperty = parentObject.SharedProperties.FirstOrDefault(p => p.Name == Name);

                        if (parentProperty != null)
                        {
                            // This reads the parent's DocName property rather than its field, so a
                            // parent that inherits its own doc name passes the resolved value
                            // down.
                            docName = parentProperty.DocName;
                            break;
                        }
                    }
                }
                return docName;
            }
        }
        public string Name { get; private set; }
        public bool IsUserVisible { get; private set; }
        public bool IsVisibleInProperties { get; private set; }
        public readonly bool AffectsCss; 
        public readonly string Icon;
        public readonly bool IsReadOnly;
        public readonly bool IsManagedByModel;
        public readonly bool IsSynthesized;      
        public readonly bool IsConstructorParameter;
        public readonly bool IsCritical;
        public readonly bool HasCascadeDelete;
        public readonly int? MaxLength;
        public readonly int? MinValue;
        public readonly int? MaxValue;
        public readonly bool AffectsValidation;
        public readonly bool AffectsReferersValidation;
        public readonly bool AffectsRefererExpressionsTypes;
        public readonly bool AffectsScopeChildren;
        public readonly bool IsOptional;
        public readonly bool IsDefaultProperty;
        public readonly string KindToCreateForEmptyProperty;
        /// <summary>
        /// Turns the raw kindToCreateForEmptyProperty text into an argument for generated code: an
        /// attribute value X becomes the lambda text "obj =&gt; X", and an absent or empty value
        /// becomes the literal "null".
        /// </summary>
        public string KindToCreateForEmptyPropertyArgument
        {
            get
            {
                if (StringUtils.IsEmpty(KindToCreateForEmptyProperty))
                {
                    return "null";
                }
                return @"obj => " + KindToCreateForEmptyProperty;
            }
        }
        public readonly bool IsNavigationProperty;
        public readonly bool IsReferenceOnly;
        public readonly string Group;
        /// <summary>
        /// Raw default text from the XML. Init rewrites it in place, adding quotes for string
        /// types, so Default and the load/save code should only be generated after Init.
        /// </summary>
        private string @default;
        public readonly LocalizationScope LocalizationScope;
        public readonly bool Requires1CP;
        public readonly string Requires1CPDisplayPropertyName;
        private string displayName;

        /// <summary>
        /// When true, Init leaves a string default exactly as written instead of wrapping it in
        /// double quotes, so the XML can give a C# expression rather than a literal.
        /// </summary>
        private readonly bool dontEscapeDefault;
        public readonly bool DontObfuscate;
        public readonly bool TranslateByDefault;

        public bool IsOverridable { get; private set; }
        public bool IsAnyExpression { get; private set; }
        /// <summary>
        /// Comma-separated runtimeType attribute split without trimming: "a, b" gives "a" and " b".
        /// Null when the attribute is absent or empty.
        /// </summary>
        private readonly string[] runtimeType;

        /// <summary>
        /// Not assigned in this class. Saver reads its PropertyMetadata for refered-by-name
        /// references and Object-typed properties, and ExtraPropertyDescriptorParameters reads it
        /// from a sibling parent property after a null check.
        /// </summary>
        public Property PreviousValueProperty;
        public readonly PropertyType PropertyType;
        /// <summary>
        /// Descriptor class name from the descriptor attribute. When present, it bypasses the whole
        /// type-based choice in PropertyDescriptorClass.
        /// </summary>
        readonly string PropertyDescriptorClassOverride;
        public readonly string EnumerationType;
        public readonly string ObjectReferenceType;
        public readonly bool AffectsCompilationInterface;
        public readonly bool IsInfoOnly;
        public readonly bool IsUserState;
        /// <summary>
        /// Not readonly because Init forces it to true for most properties of referenceable widgets
        /// after construction.
        /// </summary>
        public bool ExcludeFromSignature;
        public readonly bool IncludeInCompatibilitySignature;
        public readonly bool IsOverride;
        public readonly string OriginalProperty;
        public Property OriginalPropertyProperty;
        public readonly bool AffectsPreview;

        public readonly string CssProperty;
        public readonly string CssLengthUnits;
        public readonly string InheritedCssProperties;
        public readonly bool NeedsCustomScope;
        public readonly bool IgnoreForDiff;
        public readonly bool IgnoreForMerge;
        public readonly bool IncludeForDiff;
        /// <summary>
        /// Records whether includeForDiff was written explicitly, so Init can reject an explicit
        /// true on a user-visible property while leaving the default alone.
        /// </summary>
        private readonly bool includeForDiffWasSet;
        public readonly bool IgnoreForFP;
        public readonly bool SkipValidation;
        public readonly bool IsInputParametersProvider;
        public readonly bool OmitDataTypeProperty;
        public readonly bool AffectsObjectType;
        public readonly bool SupportsTypeConversion;

        public readonly bool ExcludeFromAutoDoc;

        public ObjectDefinition Owner { get; private set; }
        /// <summary>
        /// Null when the XML had no modelFeature attribute; EffectiveModelFeature then falls back
        /// to the matching placeholder.
        /// </summary>
        private readonly string modelFeature;
        private readonly bool skipModelFeatureTracking;
        private readonly bool fallbackToDefaultOnUnknownValue;

        public string ModelFeature
        {
            get
            {
                // The Value and ValueExpression properties of a custom-property owner always
                // report the fixed feature name. Every other property maps its effective feature
                // through ModelDefinition.GetModelFeatureObject.
                if (Owner.IsCustomProperty && Name.IsOneOf("Value", "ValueExpression"))
                {
                    return "ModelFeature";
                }

                return ModelDefinition.GetModelFeatureObject(EffectiveModelFeature);
            }
        }

        /// <summary>
        /// Returns this property's effective model feature, after looking up the potential placeholder's model feature;
        /// </summary>
        internal string EffectiveModelFeature
        {
            get
            {
                // SingleOrDefault throws if the owner lists more than one placeholder with this
                // Name. The null-conditional yields null when there is none and no own value
                // exists.
                return modelFeature ?? Owner.AllPropertiesAndPlaceholders.OfType<PropertyPlaceholder>().SingleOrDefault(p => p.Name == Name)?.ModelFeature;
            }
        }

        public bool SkipModelFeatureTracking
        {
            get
            {
                // True when either this property or its same-named placeholder asks to skip
                // tracking; false when neither does or no placeholder exists.
                return skipModelFeatureTracking || (Owner.AllPropertiesAndPlaceholders.OfType<PropertyPlaceholder>().SingleOrDefault(p => p.Name == Name)?.SkipModelFeatureTracking ?? false);
            }
        }

        /// <summary>
        /// Three states: unset, false (fixed by the first read) or true (set by a shared property).
        /// </summary>
        bool? isOverridenBySharedProperty;

        public bool IsBuiltinProperty { get; private set; }

        readonly bool allowRebind;
        public readonly bool OverridesRebind;
        public readonly bool ExcludeFromCompiler;
        readonly bool excludeFromCompilerWasSet;
        public readonly bool IsCacheProperty;
        public readonly bool UsedGlobally;
        public readonly bool IsSequence;

        public readonly PropertyType? PropertyTypeForSyntax;

        public readonly bool IsNotFinal;

        public bool IsOverridenBySharedProperty
        {
            get
            {
                // The first read stores false. After that, the setter's second check fails, so a
                // property that should be marked overridden must be marked before anyone reads
                // this flag.
                if (!isOverridenBySharedProperty.HasValue)
                {
                    isOverridenBySharedProperty = false;
                }
                return isOverridenBySharedProperty.Value;
            }
            set
            {
                // Only true is accepted, and only while the flag is unset or already true, so it
                // moves from unset to true once and never back.
                value.MustBeTrue();
                (!isOverridenBySharedProperty.HasValue || isOverridenBySharedProperty.Value).MustBeTrue();
                isOverridenBySharedProperty = value;
            }
        }

        /// <summary>
        /// Attributes are read in a fixed order because later defaults and checks use earlier
        /// results. IsVisibleInProperties and ExcludeFromAutoDoc default from IsUserVisible. The
        /// Requires1CP display name falls back to Name. LocalizationScope's default and the
        /// localization checks need PropertyType. The passed element is changed by this constructor
        /// and cannot be read again.
        /// </summary>
        public Property(XElement elem, ObjectDefinition owner)
        {
            Owner = owner;

            // Name is read first because it is used in error messages and as the Requires1CP
            // display fallback.
            Name = elem.GetString("name");
            elem.RemoveAttribute("name");

            Icon = elem.GetString("icon");
            elem.RemoveAttribute("icon");

            docName = elem.GetString("docName");
            elem.RemoveAttribute("docName");
            // docName must pass MustBeAValidXmlName right after it is read.
            docName.MustBeAValidXmlName();

            // docSummary is assigned only when the attribute exists, leaving null so the
            // DocSummary getter can inherit.
            if (elem.GetAttribute("docSummary") != null)
            {
                docSummary = elem.GetBoolean("docSummary");
                elem.RemoveAttribute("docSummary");
            }

            displayName = elem.GetString("displayName");
            elem.RemoveAttribute("displayName");

            @default = elem.GetString("default");
            elem.RemoveAttribute("default");

            dontEscapeDefault = elem.GetBoolean("dontEscapeDefault");
            elem.RemoveAttribute("dontEscapeDefault");

            IsReadOnly = elem.GetBoolean("isReadOnly");
            elem.RemoveAttribute("isReadOnly");

            IsManagedByModel = elem.GetBoolean("isManagedByModel");
            elem.RemoveAttribute("isManagedByModel");

            // isUserVisible defaults to true when the attribute is absent.
            IsUserVisible = elem.GetBoolean("isUserVisible", true);
            elem.RemoveAttribute("isUserVisible");

            // isVisibleInProperties defaults to whatever IsUserVisible resolved to, so hiding a
            // property from users also hides it from properties unless this is stated otherwise.
            IsVisibleInProperties = elem.GetBoolean("isVisibleInProperties", IsUserVisible);
            elem.RemoveAttribute("isVisibleInProperties");

            IsSynthesized = elem.GetBoolean("isSynthesized");
            elem.RemoveAttribute("isSynthesized");

            IsConstructorParameter = elem.GetBoolean("isConstructorParameter");
            elem.RemoveAttribute("isConstructorParameter");

            IsCritical = elem.GetBoolean("isCritical");
            elem.RemoveAttribute("isCritical");

            HasCascadeDelete = elem.GetBoolean("hasCascadeDelete");
            elem.RemoveAttribute("hasCascadeDelete");

            MaxLength = elem.GetNullableInteger("maxLength");
            elem.RemoveAttribute("maxLength");

            MinValue = elem.GetNullableInteger("minValue");
            elem.RemoveAttribute("minValue");

            MaxValue = elem.GetNullableInteger("maxValue");
            elem.RemoveAttribute("maxValue");

            IsOptional = elem.GetBoolean("isOptional");
            elem.RemoveAttribute("isOptional");

            IsDefaultProperty = elem.GetBoolean("isDefaultProperty");
            elem.RemoveAttribute("isDefaultProperty");

            IsNavigationProperty = elem.GetBoolean("isNavigationProperty");
            elem.RemoveAttribute("isNavigationProperty");

            KindToCreateForEmptyProperty = elem.GetString("kindToCreateForEmptyProperty");
            elem.RemoveAttribute("kindToCreateForEmptyProperty");

            Requires1CP = elem.GetBoolean("requires1CP");
            elem.RemoveAttribute("requires1CP");

            Requires1CPDisplayPropertyName = elem.GetString("requires1CPDisplayProperty");
            elem.RemoveAttribute("requires1CPDisplayProperty");
            // PropertyName is just Name, so without requires1CPDisplayProperty the display
            // property is the property itself.
            if (Requires1CPDisplayPropertyName == null)
            {
                Requires1CPDisplayPropertyName = PropertyName;
            }

            var runtimeTypeAtt = elem.GetString("runtimeType");
            elem.RemoveAttribute("runtimeType");
            if (StringUtils.IsEmpty(runtimeTypeAtt))
            {
                runtimeType = null;
            }
            else
            {
                runtimeType = runtimeTypeAtt.Split(',');
            }

            Group = elem.GetString("group");
            elem.RemoveAttribute("group");

            IsReferenceOnly = elem.GetBoolean("isReferenceOnly");
            elem.RemoveAttribute("isReferenceOnly");

            // allowRebind defaults to true. It decides IsReferedByName and
            // IsAttributeParentProperty and is copied to reference widget properties.
            allowRebind = elem.GetBoolean("allowRebind", true);
            elem.RemoveAttribute("allowRebind");

            OverridesRebind = elem.GetBoolean("overridesRebind");
            elem.RemoveAttribute("overridesRebind");

            OriginalProperty = elem.GetString("originalProperty");
            elem.RemoveAttribute("originalProperty");

            AffectsPreview = elem.GetBoolean("affectsPreview");
            elem.RemoveAttribute("affectsPreview");

            AffectsCss = elem.GetBoolean("affectsCss");
            elem.RemoveAttribute("affectsCss");

            CssProperty = elem.GetString("cssProperty");
            elem.RemoveAttribute("cssProperty");

            CssLengthUnits = elem.GetString("cssLengthUnits");
            elem.RemoveAttribute("cssLengthUnits");

            InheritedCssProperties = elem.GetString("inheritedCssProperties");
            elem.RemoveAttribute("inheritedCssProperties");

            // Presence is checked before reading the value, so the copy constructor can tell an
            // explicit excludeFromCompiler="false" from the default false.
            excludeFromCompilerWasSet = elem.HasAttribute("excludeFromCompiler");
            ExcludeFromCompiler = elem.GetBoolean("excludeFromCompiler");
            elem.RemoveAttribute("excludeFromCompiler");

            IsCacheProperty = elem.GetBoolean("isCacheProperty");
            elem.RemoveAttribute("isCacheProperty");

            UsedGlobally = elem.GetBoolean("usedGlobally");
            elem.RemoveAttribute("usedGlobally");

            IgnoreForDiff = elem.GetBoolean("ignoreForDiff");
            elem.RemoveAttribute("ignoreForDiff");

            IgnoreForMerge = elem.GetBoolean("ignoreForMerge");
            elem.RemoveAttribute("ignoreForMerge");

            includeForDiffWasSet = elem.HasAttribute("includeForDiff");
            IncludeForDiff = elem.GetBoolean("includeForDiff");
            elem.RemoveAttribute("includeForDiff");

            IgnoreForFP = elem.GetBoolean("ignoreForFP");
            elem.RemoveAttribute("ignoreForFP");

            SkipValidation = elem.GetBoolean("skipValidation");
            elem.RemoveAttribute("skipValidation");

            // IsSequence comes from the isOrdered attribute.
            IsSequence = elem.GetBoolean("isOrdered");
            elem.RemoveAttribute("isOrdered");

            IsNotFinal = elem.GetBoolean("isNotFinal");
            elem.RemoveAttribute("isNotFinal");

            IsBuiltinProperty = elem.GetBoolean("isBuiltinProperty");
            elem.RemoveAttribute("isBuiltinProperty");

            // ExcludeFromAutoDoc defaults to the opposite of IsUserVisible: hidden properties stay
            // out of auto documentation unless the XML says otherwise.
            ExcludeFromAutoDoc = elem.GetBoolean("excludeFromAutoDoc", !IsUserVisible);
            elem.RemoveAttribute("excludeFromAutoDoc");

            // Enum.Parse here is case-sensitive and throws on an unknown name. The parsed value
            // must then be StyleSheet, the only type accepted for syntax.
            var propTypeForSyntax = elem.GetString("propTypeForSyntax");
            if (propTypeForSyntax != null)
            {
                PropertyTypeForSyntax = (PropertyType)Enum.Parse(typeof(PropertyType), propTypeForSyntax);
                (PropertyTypeForSyntax.IsOneOf(PropertyType.StyleSheet)).MustBeTrue("Lightweight expressions do not support syntax for " + propTypeForSyntax.ToString());
            }
            // The attribute is removed whether or not it was present, so the unknown-attribute
            // check never sees it.
            elem.RemoveAttribute("propTypeForSyntax");

            // The type attribute is mandatory; without it the property cannot be classified and
            // construction stops.
            if (elem.GetString("type") == null)
            {
                throw new InvalidOperationException("Property '" + Name + "' does not have the type defined");
            }

            var refTypeName = elem.GetString("type");

            // The type name is resolved in this order. A name in ModelDefinition.Enumerations
            // becomes Enumeration with EnumerationType set. Any other name that is not a
            // PropertyType member becomes ObjectReference, checked later by GetObjectReference. A
            // PropertyType member name such as "Bool" is parsed directly.
            if (ModelDefinition.Enumerations.ContainsKey(refTypeName))
            {
                PropertyType = PropertyType.Enumeration;
                EnumerationType = refTypeName;
            }
            else if (!Enum.IsDefined(typeof(PropertyType), refTypeName))
            {
                PropertyType = PropertyType.ObjectReference;
                ObjectReferenceType = refTypeName;
            }
            else
            {
                // The literal names Enumeration and ObjectReference are rejected, so those two
                // kinds only arise from the lookups above and always carry their target type name.
                if (refTypeName == PropertyType.Enumeration.ToString() ||
                    refTypeName == PropertyType.ObjectReference.ToString())
                {
                    throw new InvalidOperationException("Invalid Property Type: " + refTypeName);
                }

                PropertyType = (PropertyType)Enum.Parse(typeof(PropertyType), refTypeName);
            }
            elem.RemoveAttribute("type");

            PropertyDescriptorClassOverride = elem.GetString("descriptor");
            elem.RemoveAttribute("descriptor");

            NeedsCustomScope = elem.GetBoolean("needsCustomScope");
            elem.RemoveAttribute("needsCustomScope");

            // needsCustomScope is only valid on plain Expression properties; MustBeEqualTo stops
            // construction for any other type.
            if (NeedsCustomScope)
            {
                PropertyType.MustBeEqualTo(PropertyType.Expression, "Custom scope is only supported for expressions!");
            }

            // Expressions default to String localization scope and everything else to None.
            // PropertyType must already be set for IsExpression to answer.
            LocalizationScope = elem.GetEnum("localizationScope", this.IsExpression ? LocalizationScope.String : LocalizationScope.None);
            elem.RemoveAttribute("localizationScope");

            AffectsCompilationInterface = elem.GetBoolean("affectsCompilationInterface");
            elem.RemoveAttribute("affectsCompilationInterface");

            AffectsValidation = elem.GetBoolean("affectsValidation", true);
            elem.RemoveAttribute("affectsValidation");

            AffectsReferersValidation = elem.GetBoolean("affectsReferersValidation");
            elem.RemoveAttribute("affectsReferersValidation");

            AffectsRefererExpressionsTypes = elem.GetBoolean("affectsRefererExpressionsTypes");
            elem.RemoveAttribute("affectsRefererExpressionsTypes");

            AffectsScopeChildren = elem.GetBoolean("affectsScopeChildren");
            elem.RemoveAttribute("affectsScopeChildren");

            IsInfoOnly = elem.GetBoolean("isInfoOnly");
            elem.RemoveAttribute("isInfoOnly");

            IsUserState = elem.GetBoolean("isUserState");
            elem.RemoveAttribute("isUserState");

            ExcludeFromSignature = elem.GetBoolean("excludeFromSignature");
            elem.RemoveAttribute("excludeFromSignature");

            IncludeInCompatibilitySignature = elem.GetBoolean("includeInCompatibilitySignature");
            elem.RemoveAttribute("includeInCompatibilitySignature");

            IsOverridable = elem.GetBoolean("isOverridable");
            elem.RemoveAttribute("isOverridable");

            IsOverride = elem.GetBoolean("isOverride");
            elem.RemoveAttribute("isOverride");

            IsAnyExpression = elem.GetBoolean("isAnyExpression");
            elem.RemoveAttribute("isAnyExpression");

            // Localization of a non-expression is limited to properties whose TypeName is
            // "string". Javascript properties are refused even then. TypeName is worked out and
            // cached here.
            if (LocalizationScope != LocalizationScope.None && IsExpression == false)
            {
                if (TypeName != "string")
                {
                    throw new InvalidOperationException("Property " + owner.Name + "." + Name + " cannot be localizable because it is not of a string or expression type.");
                }
                if (PropertyType == PropertyType.Javascript)
                {
                    throw new InvalidOperationException("Javascript properties cannot be localizable (but note that their text literals are localizable)");
                }
            }

            DontObfuscate = elem.GetBoolean("dontObfuscate");
            elem.RemoveAttribute("dontObfuscate");

            TranslateByDefault = elem.GetBoolean("translateByDefault");
            elem.RemoveAttribute("translateByDefault");

            IsInputParametersProvider = elem.GetBoolean("isInputParametersProvider");
            elem.RemoveAttribute("isInputParametersProvider");

            // TranslateByDefault needs a localizable property: with scope None, including the None
            // default for non-expressions, the combination throws.
            if (LocalizationScope == LocalizationScope.None && TranslateByDefault)
            {
                throw new InvalidOperationException("Property " + owner.Name + "." + Name + " cannot be translated by default because it is not localizable.");
            }

            OmitDataTypeProperty = elem.GetBoolean("omitDataTypeProperty");
            elem.RemoveAttribute("omitDataTypeProperty");

            // affectsObjectType defaults to true, which turns on Init's checks and the
            // IObjectWithTypeProperty registration for references to AbstractType.
            AffectsObjectType = elem.GetBoolean("affectsObjectType", true);
            elem.RemoveAttribute("affectsObjectType");

            SupportsTypeConversion = elem.GetBoolean("supportsTypeConversion", false);
            elem.RemoveAttribute("supportsTypeConversion");

            modelFeature = elem.GetString("modelFeature");
            elem.RemoveAttribute("modelFeature");

            skipModelFeatureTracking = elem.GetBoolean("skipModelFeatureTracking");
            elem.RemoveAttribute("skipModelFeatureTracking");

            fallbackToDefaultOnUnknownValue = elem.GetBoolean("fallbackToDefaultOnUnknownValue");
            elem.RemoveAttribute("fallbackToDefaultOnUnknownValue");

            // fallbackToDefaultOnUnknownValue is only accepted for enumerations. Loader then emits
            // GetEnumWithFallback with Default as the fallback.
            if (PropertyType != PropertyType.Enumeration && fallbackToDefaultOnUnknownValue)
            {
                throw new InvalidOperationException("Property 'fallbackToDefaultOnUnknownValue' is only accepted for Enumerations.");
            }

            // Every recognised attribute has been removed by now, so anything left is unknown.
            // Only the first leftover is named in the message.
            var attribute = elem.Attributes().FirstOrDefault();
            if (attribute != null)
            {
                throw new InvalidOperationException("Unknown attribute for Property " + owner.Name + "." + Name +
                    ": " + attribute.Name);
            }
        }

        /// <summary>
        /// Builds a property for another owner from a subset of the source's settings; every field
        /// not assigned here keeps its type default. DocName, DisplayName and
        /// SkipModelFeatureTracking are copied as resolved values. modelFeature is copied raw, so
        /// EffectiveModelFeature is resolved against the new owner's placeholders. docSummary is
        /// not copied and stays null, so it is inherited through the new owner's chain.
        /// </summary>
        private Property(Property referenceableWidgetProperty, ObjectDefinition ownerObj)
        {
            this.Owner = ownerObj;
            this.Name = referenceableWidgetProperty.Name;
            this.docName = referenceableWidgetProperty.DocName;
            this.IsReadOnly = referenceableWidgetProperty.IsReadOnly;
            this.IsUserVisible = referenceableWidgetProperty.IsUserVisible;
            this.IsConstructorParameter = referenceableWidgetProperty.IsConstructorParameter;
            this.IsOptional = referenceableWidgetProperty.IsOptional;
            this.Group = referenceableWidgetProperty.Group;
            this.PropertyType = referenceableWidgetProperty.PropertyType;
            this.EnumerationType = referenceableWidgetProperty.EnumerationType;
            this.ObjectReferenceType = referenceableWidgetProperty.ObjectReferenceType;
            this.AffectsPreview = referenceableWidgetProperty.AffectsPreview;
            this.AffectsCss = referenceableWidgetProperty.AffectsCss;
            this.CssProperty = referenceableWidgetProperty.CssProperty;
            this.CssLengthUnits = referenceableWidgetProperty.CssLengthUnits;
            this.InheritedCssProperties = referenceableWidgetProperty.InheritedCssProperties;
            this.AffectsValidation = referenceableWidgetProperty.AffectsValidation;
            this.IsInfoOnly = referenceableWidgetProperty.IsInfoOnly;
            this.IsUserState = referenceableWidgetProperty.IsUserState;
            this.ExcludeFromCompiler = referenceableWidgetProperty.ExcludeFromCompiler;
            this.ExcludeFromSignature = referenceableWidgetProperty.ExcludeFromSignature;
            this.DontObfuscate = referenceableWidgetProperty.DontObfuscate;
            this.IgnoreForDiff = referenceableWidgetProperty.IgnoreForDiff;
            this.TranslateByDefault = referenceableWidgetProperty.TranslateByDefault;
            this.IncludeInCompatibilitySignature = referenceableWidgetProperty.IncludeInCompatibilitySignature;
            this.displayName = referenceableWidgetProperty.DisplayName;
            this.AffectsScopeChildren = referenceableWidgetProperty.AffectsScopeChildren;
            this.AffectsReferersValidation = referenceableWidgetProperty.AffectsReferersValidation;
            this.allowRebind = referenceableWidgetProperty.allowRebind;
            this.modelFeature = referenceableWidgetProperty.modelFeature;
            this.skipModelFeatureTracking = referenceableWidgetProperty.SkipModelFeatureTracking;

            // A copy that affects the preview is excluded from the compiler unless the source
            // wrote excludeFromCompiler explicitly. The copy's own excludeFromCompilerWasSet stays
            // false.
            if (this.AffectsPreview == true && !referenceableWidgetProperty.excludeFromCompilerWasSet)
            {
                this.ExcludeFromCompiler = true;
            }
        }

        /// <summary>
        /// Public entry point to the private copy constructor; ownerObj becomes the copy's Owner.
        /// </summary>
        public Property CreateReferenceWidgetProperty(ObjectDefinition ownerObj)
        {
            return new Property(this, ownerObj);
        }

        /// <summary>
        /// Checks the property against rules that need its owner and the model, throwing
        /// InvalidOperationException at the first broken rule. It also has side effects: it quotes
        /// string defaults, may force ExcludeFromSignature, fills ModelDefinition tables and adds
        /// owner interfaces. A second call would quote a string default again.
        /// </summary>
        public void Init()
        {
            // Compiler exclusion and user state depend on each other: excluded properties must be
            // info only except on reference widgets, user state must be excluded, and Runtime
            // localization forbids both exclusion and info-only.
            if (ExcludeFromCompiler && !IsInfoOnly && !Owner.IsDescendantOf(ModelObjects.AbstractReferenceWidget))
            {
                throw new InvalidOperationException("Property '" + Name + "' of '" + Owner.Name +
                    "' must be info only because it's excluded from the compiler");
            }

            if (!ExcludeFromCompiler && IsUserState)
            {
                throw new InvalidOperationException("Property '" + Name + "' of '" + Owner.Name + "' must be excluded from compiler because it's user state");
            }

            if (LocalizationScope == LocalizationScope.Runtime && ExcludeFromCompiler)
            {
                throw new InvalidOperationException("Property '" + Name + "' of '" + Owner.Name + "' can not be excluded from compiler because it's localization scope is run time");
            }

            if (LocalizationScope == LocalizationScope.Runtime && IsInfoOnly)
            {
                throw new InvalidOperationException("Property '" + Name + "' of '" + Owner.Name + "' must not be info only because it's localization scope is run time");
            }

            // IsPreviousValueProperty is true only for properties built by the three-argument
            // constructor, and it must match a PreviousValue PropertyType exactly, in either
            // direction.
            IsPreviousValueProperty.MustBeEqualTo(PropertyType == PropertyType.PreviousValue);

            // Cascade delete is refused for refered-by-name and optional references.
            if (IsReferedByName && HasCascadeDelete)
            {
                throw new InvalidOperationException("Property '" + Name + "' of '" + Owner.Name + "' can not have cascade delete because it's refered by name");
            }

            if (IsOptional && HasCascadeDelete)
            {
                throw new InvalidOperationException("Property '" + Name + "' of '" + Owner.Name + "' can not have cascade delete because it's optional");
            }

            // Cache properties must also be synthesized, and synthesized ones must pass the checks
            // below.
            if (IsCacheProperty && !IsSynthesized)
            {
                throw new InvalidOperationException("Property '" + Name + "' of '" + Owner.Name + "' must be declared as synthesized because it is a cache property");
            }

            // Synthesized properties must be read-only. The exceptions are calculated or
            // optionally calculated Name properties and the properties named RecordDefinition,
            // Type and MasterEntity. Reference elements may not have synthesized properties at
            // all.
            if (IsSynthesized)
            {
                if (IsReadOnly == false)
                {
                    if (PropertyType != PropertyType.Name ||
                        (Owner.NameType != NameType.Calculated && Owner.NameType != NameType.OptionalCalculated))
                    {
                        if (Name != "RecordDefinition" && Name != "Type" && Name != "MasterEntity")
                        {
                            throw new InvalidOperationException("Property '" + Name + "' of '" + Owner.Name + "' must be readonly because it is synthesized");
                        }
                    }
                }

                if (Owner.Implements("IReferenceElement"))
                {
                    throw new InvalidOperationException("Reference elements can not have synthesized properties");
                }
            }

            // Critical is refused for properties saved as elements, object references and user
            // state.
            if (IsCritical)
            {
                if (IsSavedAsElement)
                {
                    throw new InvalidOperationException("Property '" + Name + "' of '" + Owner.Name + "' can not be critical because it's saved as an element");
                }

                if (IsObjectReference)
                {
                    throw new InvalidOperationException("Property '" + Name + "' of '" + Owner.Name + "' can not be critical because it's an object reference");
                }

                if (IsUserState)
                {
                    throw new InvalidOperationException("Property '" + Name + "' of '" + Owner.Name + "' can not be critical because it's user state");
                }
            }

            // For a string property, a default of abc becomes "abc" with quotes, so Default yields
            // a valid C# string literal. A read-only property may not have a default at all.
            if (!StringUtils.IsEmpty(@default))
            {
                if (IsReadOnly)
                {
                    throw new InvalidOperationException("Property '" + Name + "' of '" + Owner.Name + "' can not have a default value because it is read only");
                }

                if (TypeName == "string" && !dontEscapeDefault)
                {
                    @default = "\"" + @default + "\"";
                }
            }

            // Reference-only properties and original-property links are only allowed on owners
            // that implement IReferenceElement.
            if (IsReferenceOnly && !Owner.Implements("IReferenceElement"))
            {
                throw new InvalidOperationException("Property '" + Name + "' of '" + Owner.Name +
                    "' can not be marked as a reference only property because " + Owner.FullName +
                    " is not a reference element");
            }

            // Preview-affecting properties must stay in the signature, unless they are user state,
            // and may not join the compatibility signature. Other properties of referenceable
            // widgets are excluded: non-Name ones are forced out except on WebWidgets_Placeholder.
            // Name ones must already be excluded unless the owner implements
            // IUserVisibleReferenceableElement. This runs before the conflict check below, so a
            // forced exclusion still counts there.
            if (AffectsPreview)
            {
                if (ExcludeFromSignature && !IsUserState)
                {
                    throw new InvalidOperationException("Property '" + Name + "' of '" + Owner.Name + "' can not be excluded from the signature because it affects the preview");
                }

                if (IncludeInCompatibilitySignature == true)
                {
                    throw new InvalidOperationException("Property '" + Name + "' of '" + Owner.Name + "' can not be included in the compatibility the signature because it affects the preview");
                }
            }
            else if (Owner.IsDescendantOf(ModelObjects.AbstractReferenceableWidget))
            {
                if (PropertyType != PropertyType.Name)
                {
                    if (Owner.ObjectId != ModelObjects.WebWidgets_Placeholder)
                    {
                        ExcludeFromSignature = true;
                    }
                }
                else if (!Owner.ImplementedInterfaces.Contains("IUserVisibleReferenceableElement"))
                {
                    ExcludeFromSignature.MustBeTrue();
                }
            }

            // The signature and user-state rules that follow depend on the possibly forced
            // ExcludeFromSignature above.
            if (ExcludeFromSignature == true && IncludeInCompatibilitySignature == true)
            {
                throw new InvalidOperationException("Property '" + Name + "' of '" + Owner.Name + "' can not be included in the compatibility signature because it is excluded from the signature");
            }

            if (ExcludeFromSignature == false && IsUserState)
            {
                throw new InvalidOperationException("Property '" + Name + "' of '" + Owner.Name + "' must be excluded from signature because it's user state");
            }

            if (IncludeInCompatibilitySignature == true && IsInfoOnly)
            {
                throw new InvalidOperationException("Property '" + Name + "' of '" + Owner.Name + "' can not be info only because it is included in the compatibility signature");
            }

            // User state must be info only and ignored for diff, and may not have a doc name,
            // because it is not saved. The doc name is checked through the getter, so an inherited
            // doc name fails too.
            if (IsUserState && !IsInfoOnly)
            {
                throw new InvalidOperationException("Property '" + Name + "' of '" + Owner.Name + "' must be info only because it's user state");
            }

            if (IsUserState && !IgnoreForDiff)
            {
                throw new InvalidOperationException("Property '" + Name + "' of '" + Owner.Name + "' must be ignored for diff because it's user state");
            }

            if (IsUserState && !StringUtils.IsEmpty(DocName))
            {
                throw new InvalidOperationException("Property '" + Name + "' of '" + Owner.Name + "' can't have a docname because it won't be saved");
            }

            if (!StringUtils.IsEmpty(OriginalProperty) && !Owner.Implements("IReferenceElement"))
            {
                throw new InvalidOperationException("Property '" + Name + "' of '" + Owner.Name +
                    "' can not define an original property because " + Owner.FullName +
                    " is not a reference element");
            }

            // CSS consistency is only enforced when not generating for the compiler.
            if (!ModelDefinition.ForCompiler)
            {
                if (AffectsCss)
                {
                    if (AffectsPreview == false)
                    {
                        throw new InvalidOperationException("Property '" + Name + "' of '" + Owner.Name + "' must affect the preview");
                    }

                    if (!Owner.Implements("IHtmlElementWidget"))
                    {
                        throw new InvalidOperationException(Owner.FullName + " can not define properties to affect css because it does not implement IHtmlElementWidget");
                    }
                }
                else
                {
                    // A Style property other than EmptyMessageStyle, or any property naming a css
                    // or inherited css property, must set affectsCss. affectsCss in turn needs the
                    // preview flag and an IHtmlElementWidget owner.
                    if ((PropertyType == PropertyType.Style && PropertyName != "EmptyMessageStyle") || !StringUtils.IsEmpty(CssProperty) || !StringUtils.IsEmpty(InheritedCssProperties))
                    {
                        throw new InvalidOperationException("Property '" + Name + "' of '" + Owner.Name + "' must affect css");
                    }
                }

                if (!StringUtils.IsEmpty(CssProperty) && !StringUtils.IsEmpty(InheritedCssProperties))
                {
                    throw new InvalidOperationException("Property '" + Name + "' of '" + Owner.Name + "' can not define both an inherited css property and a regular css property");
                }

                // Style properties carry their CSS through their own type, so they may not also
                // name a css or inherited css property.
                if (PropertyType == PropertyType.Style)
                {
                    if (!StringUtils.IsEmpty(CssProperty))
                    {
                        throw new InvalidOperationException("Property '" + Name + "' of '" + Owner.Name + "' can not define a correspondant css property");
                    }

                    if (!StringUtils.IsEmpty(InheritedCssProperties))
                    {
                        throw new InvalidOperationException("Property '" + Name + "' of '" + Owner.Name + "' can not define a correspondant inherited css property");
                    }
                }
            }

            // Navigation properties must be user-visible object references, default properties
            // must be user-visible, and Requires1CP is only allowed on the eSpace owner.
            if (IsNavigationProperty)
            {
                if (!IsObjectReference)
                {
                    throw new InvalidOperationException("Property '" + Name + "' of '" + Owner.Name +
                        "' can not be the navigation property");
                }

                if (!IsUserVisible)
                {
                    throw new InvalidOperationException("Property '" + Name + "' of '" + Owner.Name +
                        "' can not be the navigation property because it's not user visible");
                }
            }

            if (IsDefaultProperty)
            {
                if (!IsUserVisible)
                {
                    throw new InvalidOperationException("Property '" + Name + "' of '" + Owner.Name +
                        "' can not be the default property because it's not user visible");
                }
            }

            if (Requires1CP)
            {
                if (!Owner.IsESpace)
                {
                    throw new InvalidOperationException("Property '" + Name + "' of '" + Owner.Name +
                        "' cannot have Requires1CP set to true because its owner is not the eSpace");
                }
            }

            // AttributeNames and PropertyNames are keyed by the bare Name, so same-named
            // properties of different objects share one entry. Display names are keyed by the
            // owner-qualified constant name from GetConstantName.
            ModelDefinition.AttributeNames[Name] = Name;

            string propertyDisplayName = GetConstantName(Owner);

            ModelDefinition.PropertyNames[Name] = Name;
            ModelDefinition.PropertyDisplayNames[propertyDisplayName] = DisplayName;

            // Type properties also register companion DataType and RecordDefinition names. The
            // first shows this property's DisplayName and the second the fixed text "Record
            // Definition".
            if (IsTypeProperty)
            {
                ModelDefinition.PropertyNames[Name + "DataType"] = Name + "DataType";
                ModelDefinition.PropertyDisplayNames[propertyDisplayName + "DataType"] = DisplayName;

                ModelDefinition.PropertyNames[Name + "RecordDefinition"] = Name + "RecordDefinition";
                ModelDefinition.PropertyDisplayNames[propertyDisplayName + "RecordDefinition"] = "Record Definition";
            }
            else
            {
                ModelDefinition.PropertyNames[Name] = Name;
                ModelDefinition.PropertyDisplayNames[propertyDisplayName] = DisplayName;
            }

            if (!StringUtils.IsEmpty(Group))
            {
                // Groups are keyed by the group text with invalid characters removed, and map back
                // to the original text.
                ModelDefinition.PropertyGroups[Group.WithoutInvalidChars()] = Group;
            }

            if (!StringUtils.IsEmpty(Icon))
            {
                // The icon attribute is a file name that gets the fixed images folder prefix and
                // is keyed by the owner-qualified constant name.
                ModelDefinition.PropertyIcons[propertyDisplayName] = "ServiceStudio.Framework/Images/" + Icon;
            }

            // Expression-like properties share collection index tables keyed by Name. Each is
            // recorded as not cacheable, and a Name already marked cacheable throws.
            if (IsExpression
                || PropertyType == PropertyType.SQLExpression
                || PropertyType == PropertyType.Javascript2Expression
                || PropertyType.IsLightweightExpression())
            {
                if (!ModelDefinition.CacheableCollectionIndices.ContainsKey(Name))
                {
                    ModelDefinition.CacheableCollectionIndices.Add(Name, false);
                }
                else if (ModelDefinition.CacheableCollectionIndices[Name])
                {
                    throw new InvalidOperationException(Name + " is defined as cacheable and as not cacheable at the same time");
                }

                // Abstract owners are skipped. Each concrete owner and property pair is added
                // once, guarded by Contains.
                if (!Owner.IsAbstract)
                {
                    Pair<string, string> ownerPropPair = Pair.Create(Owner.FullNameWithoutInvalidChars, Name);
                    if (!ModelDefinition.SequenceCollectionIndices.Contains(ownerPropPair))
                    {
                        ModelDefinition.SequenceCollectionIndices.Add(ownerPropPair);
                    }
                }

                // Every expression property with a given Name must agree on
                // IncludeInCompatibilitySignature. The first one registered fixes the value and a
                // later mismatch throws.
                if (!ModelDefinition.CollectionIndicesIncludedInCompatibilitySignature.ContainsKey(Name))
                {
                    ModelDefinition.CollectionIndicesIncludedInCompatibilitySignature.Add(Name, IncludeInCompatibilitySignature);
                }
                else if (ModelDefinition.CollectionIndicesIncludedInCompatibilitySignature[Name] != IncludeInCompatibilitySignature)
                {
                    throw new InvalidOperationException(Name + " is set to be included and not included in the compatibility signature at the same time");
                }

                if (IsOverridable)
                {
                    throw new InvalidOperationException("Property '" + Name + "' of '" + Owner.Name + "' can not be overridable because it is an expression");
                }
            }

            // Only types listed in MightNeedMandatoryValidation can be empty, so only they may be
            // marked optional.
            if (IsOptional && !MightNeedMandatoryValidation)
            {
                throw new InvalidOperationException("Property '" + Name + "' of '" + Owner.Name + "' can't be optional because it's type is " + PropertyType.ToString());
            }

            // Non-synthesized properties that opt out of validation must have nothing to validate:
            // no length or value bounds, no mandatory check, not refered by name when optional, no
            // referer validation, and no expression or Identifier type.
            if (!AffectsValidation)
            {
                if (!IsSynthesized)
                {
                    if (MaxLength != null)
                    {
                        throw new InvalidOperationException("Property '" + Name + "' of '" + Owner.Name + "' must affect validation because it has a max length defined");
                    }

                    if (MinValue != null)
                    {
                        throw new InvalidOperationException("Property '" + Name + "' of '" + Owner.Name + "' must affect validation because it has a min value defined");
                    }

                    if (MaxValue != null)
                    {
                        throw new InvalidOperationException("Property '" + Name + "' of '" + Owner.Name + "' must affect validation because it has a max value defined");
                    }

                    // A mandatory property whose type can be empty needs validation unless it has
                    // cascade delete.
                    if (!IsOptional && !HasCascadeDelete && MightNeedMandatoryValidation)
                    {
                        throw new InvalidOperationException("Property '" + Name + "' of '" + Owner.Name + "' must affect validation because it needs the mandatory validation");
                    }

                    if (IsOptional && IsReferedByName)
                    {
                        throw new InvalidOperationException("Property '" + Name + "' of '" + Owner.Name + "' must affect validation even being optional because it's refered by name");
                    }

                    if (AffectsReferersValidation)
                    {
                        throw new InvalidOperationException("Property '" + Name + "' of '" + Owner.Name + "' must affect validation because it affects the referers validation");
                    }

                    if (IsExpression)
                    {
                        throw new InvalidOperationException("Property '" + Name + "' of '" + Owner.Name + "' must affect validation because it's an expression");
                    }

                    if (PropertyType == PropertyType.SQLExpression)
                    {
                        throw new InvalidOperationException("Property '" + Name + "' of '" + Owner.Name + "' must affect validation because it's an sql expression");
                    }

                    if (PropertyType == PropertyType.Javascript2Expression)
                    {
                        throw new InvalidOperationException("Property '" + Name + "' of '" + Owner.Name + "' must affect validation because it's a js expression");
                    }

                    if (PropertyType.IsLightweightExpression())
                    {
                        throw new InvalidOperationException("Property '" + Name + "' of '" + Owner.Name + "' must affect validation because it's a lightweight expression");
                    }

                    if (PropertyType == PropertyType.Identifier)
                    {
                        throw new InvalidOperationException("Property '" + Name + "' of '" + Owner.Name + "' must affect validation because it's of Identifier type");
                    }
                }
            }
            else if (PropertyType == PropertyType.Name)
            {
                throw new InvalidOperationException("Property '" + Name + "' of '" + Owner.Name + "' can not be declared to affect validation, as that is special handled");
            }

            // Affecting referer expression types or scope children needs
            // AffectsReferersValidation. A non-interface reference to an AbstractType descendant
            // that affects its object type must set both flags.
            if (AffectsRefererExpressionsTypes)
            {
                if (!AffectsReferersValidation)
                {
                    throw new InvalidOperationException("Property '" + Name + "' of '" + Owner.Name + "' must affect referers validation because it affects referer expression types");
                }
            }
            else if (IsObjectReference && !IsInterface && GetObjectReference().IsDescendantOf(ModelObjects.AbstractType) && AffectsObjectType)
            {
                throw new InvalidOperationException("Property '" + Name + "' of '" + Owner.Name + "' must affect the referer expression types, or declare that it doesn't affect its object's type");
            }

            if (AffectsScopeChildren)
            {
                if (!AffectsReferersValidation)
                {
                    throw new InvalidOperationException("Property '" + Name + "' of '" + Owner.Name + "' must affect referers validation because it affects scope children");
                }
            }
            else
            {
                if (IsObjectReference && !IsInterface && GetObjectReference().IsDescendantOf(ModelObjects.AbstractType) && AffectsObjectType)
                {
                    throw new InvalidOperationException("Property '" + Name + "' of '" + Owner.Name + "' must affect the scope children");
                }

                // A property on which a runtime property's type depends must affect scope
                // children. For expressions the TypeDependsOnExpression link counts too.
                if (Owner.RuntimeProperties.Any(rp => rp.TypeDependsOnProperty == Name) ||
                    (IsExpression &&
                     Owner.RuntimeProperties.Any(rp => rp.TypeDependsOnExpression == Name)))
                {
                    throw new InvalidOperationException("Property '" + Name + "' of '" + Owner.Name + "' must affect the scope children because the type of a runtime property depends on it");
                }

                if (Owner.RuntimeProperties.Any(rp => rp.TypeDependsOnProperty == Name) && !GetObjectReference().IsDescendantOf(ModelObjects.AbstractType))
                {
                    throw new InvalidOperationException("Property '" + Name + "' of '" + Owner.Name + "' must be of type AbstractType (or one of its descendants) because the type of a runtime property is defined by it");
                }
            }

            // Each owner and original-property pair maps to one property Name. A second property
            // naming the same original with a different Name throws, while the same Name again is
            // accepted.
            if (!StringUtils.IsEmpty(OriginalProperty))
            {
                Pair<ObjectDefinition, string> name = Pair.Create(Owner, OriginalProperty);

                if (!ModelDefinition.OriginalPropertyNames.ContainsKey(name) || ModelDefinition.OriginalPropertyNames[name] == Name)
                {
                    ModelDefinition.OriginalPropertyNames[name] = Name;
                }
                else
                {
                    throw new InvalidOperationException("Property '" + Name + "' of '" + Owner.Name +
                        "' can not define a diferent original property (" + OriginalProperty +
                        ") than previously defined (" +
                        ModelDefinition.OriginalPropertyNames[name] + ")");
                }

                ModelDefinition.OriginalPropertyNames[name] = Name;
            }

            // Every object reference is listed in ReferencePropertyNames. A non-synthesized,
            // non-interface reference to AbstractType or a descendant that affects the object type
            // makes the owner implement IObjectWithTypeProperty.
            if (IsObjectReference)
            {
                ModelDefinition.ReferencePropertyNames.Add(Pair.Create(Owner, Name));

                if (!IsInterface && GetObjectReference().IsOrIsDescendantOf(ModelObjects.AbstractType) &&
                    !IsSynthesized && AffectsObjectType)
                {
                    Owner.ImplementedInterfaces.Add("IObjectWithTypeProperty");
                }
            }

            // Only a property named DefaultValue whose type is Data or SiteProperty marks its
            // owner as IObjectWithDefaultValue.
            if (Name == "DefaultValue")
            {
                if (PropertyType == PropertyType.Data || PropertyType == PropertyType.SiteProperty)
                {
                    Owner.ImplementedInterfaces.Add("IObjectWithDefaultValue");
                }
            }

            if (Requires1CP)
            {
                Owner.DifferentialCompilationProperties.Add(this);
            }

            // IgnoreForDiff and IncludeForDiff exclude each other. An explicit
            // includeForDiff="true" is refused on user-visible properties.
            if (IgnoreForDiff && IncludeForDiff)
            {
                throw new InvalidOperationException("Property '" + Name + "' of '" + Owner.Name + "' can not have a IgnoreForDiff and a IncludeForDiff at the same time");
            }

            if (IncludeForDiff && includeForDiffWasSet && IsUserVisible)
            {
                throw new InvalidOperationException("Property '" + Name + "' of '" + Owner.Name + "' cannot set IncludeForDiff to true because it is user visible");
            }
        }

        /// <summary>
        /// Non-null only for previous-value properties; it points at the refered-by-name property
        /// whose earlier value this one keeps.
        /// </summary>
        private readonly Property referedByNamePropertyOfPreviousValueProperty;

        /// <summary>
        /// Runs the XML constructor first, then ties the previous-value property to its source.
        /// AndCheckNotNull rejects a null source, so IsPreviousValueProperty is true for every
        /// instance built this way.
        /// </summary>
        public Property(XElement elem, Property referedByNamePropertyOfPreviousValueProperty, ObjectDefinition ownerObj)
            : this(elem, ownerObj)
        {
            this.referedByNamePropertyOfPreviousValueProperty = referedByNamePropertyOfPreviousValueProperty.AndCheckNotNull();
        }

        /// <summary>
        /// Enumerations always count as defining a default because Default can fall back to the
        /// enumeration's own default. DefinesDefaultManually only reports an explicit XML default.
        /// </summary>
        public bool DefinesDefault => PropertyType == PropertyType.Enumeration || !StringUtils.IsEmpty(@default);
        public bool DefinesDefaultManually => !StringUtils.IsEmpty(@default);

        public string Default
        {
            get
            {
                // The explicit default wins; otherwise the enumeration's declared default is used.
                // A value naming one of the enumeration's values, such as Left, is qualified as
                // TypeName.Left. Anything else is returned as written.
                if (PropertyType == PropertyType.Enumeration)
                {
                    string defaultValue = @default ?? ModelDefinition.Enumerations[EnumerationType].Default;

                    var hasEnumValue = ModelDefinition.Enumerations[EnumerationType].Values.Any(enumValue => enumValue.Name == defaultValue);
                    if (hasEnumValue)
                    {
                        return $"{ TypeName }.{ defaultValue }";
                    }

                    return defaultValue;
                }

                // Without an explicit default the C# default text follows TypeName: bool gives
                // false, int and int? both give 0, ObjectKey gives ObjectKey.None, DateTime gives
                // default(DateTime), and every other type gives null.
                if (StringUtils.IsEmpty(@default))
                {
                    switch (TypeName)
                    {
                        case "bool":
                            return "false";
                        case "int?":
                        case "int":
                            return "0";
                        case "ObjectKey":
                            return "ObjectKey.None";
                        case "DateTime":
                            return "default(DateTime)";
                        default:
                            return "null";
                    }
                }

                return @default;
            }
        }

        public string DisplayName
        {
            get
            {
                // Falls back to Name when displayName is absent or empty.
                if (!StringUtils.IsEmpty(displayName)) { return displayName; }
                return Name;
            }
        }

        /// <summary>
        /// Lookups cached after the first successful resolution; each stays null until then.
        /// </summary>
        ObjectDefinition objectReference;
        InterfaceDefinition interfaceReference;

        public ObjectDefinition GetObjectReference()
        {
            // Only non-interface object references can be resolved here. Interface references go
            // through GetInterfaceReference, and other types throw with the type and reference
            // name in the message.
            if (!IsObjectReference || IsInterface)
            {
                throw new InvalidOperationException("Trying to read an object reference in a property of type " + PropertyType.ToString() + (ObjectReferenceType ?? String.Empty).SuffixIfNotEmpty("/"));
            }

            // Misses are not cached, so an unknown ObjectReferenceType throws on every call.
            if (objectReference == null)
            {
                ModelDefinition.Objects.TryGetValue(ObjectReferenceType, out objectReference);

                if (objectReference == null)
                {
                    throw new InvalidOperationException("Invalid object: " + ObjectReferenceType);
                }
            }

            return objectReference;
        }

        public InterfaceDefinition GetInterfaceReference()
        {
            // Only references whose name is a registered interface pass; the lookup is cached like
            // GetObjectReference and an unknown name throws.
            if (!IsInterface)
            {
                throw new InvalidOperationException("Trying to read an interface reference in a property of type " + PropertyType.ToString() + (ObjectReferenceType ?? String.Empty).SuffixIfNotEmpty("/"));
            }

            if (interfaceReference == null)
            {
                ModelDefinition.Interfaces.TryGetValue(ObjectReferenceType, out interfaceReference);

                if (interfaceReference == null)
                {
                    throw new InvalidOperationException("Invalid interface: " + ObjectReferenceType);
                }
            }

            return interfaceReference;
        }

        /// <summary>
        /// Identifier names derived from Name for generated code; for Name "Label" this gives
        /// "PreviousLabelValue".
        /// </summary>
        public string PreviousValuePropertyName => "Previous" + Name + "Value";

        private string AttributeName => Name;

        /// <summary>
        /// Backing field names in generated code are an underscore, the field-cased Name, and a
        /// suffix such as Cache or Key. CompoundKeyFieldName is the field Loader fills with
        /// reference keys in compiler mode.
        /// </summary>
        public string RealFieldName
        {
            get { return "_" + Name.ToFieldCase(); }
        }

        public string CacheFieldName
        {
            get { return "_" + Name.ToFieldCase() + "Cache"; }
        }

        public string CompoundKeyFieldName
        {
            get { return "_" + Name.ToFieldCase() + "Key"; }
        }

        public string PropertyName
        {
            get { return Name; }
        }

        public string SetPropertyMethodName
        {
            get { return "Set" + PropertyName; }
        }

        public string DefaultValuePropertyName
        {
            get
            {
                return PropertyName + "DefaultValue";
            }
        }

        public string PropertyGetter
        {
            get { return Name.ToFieldCase() + "Getter"; }
        }

        public string PropertySetter
        {
            get
            {
                // Read-only properties get no setter name, except previous-value properties and
                // object references, which still get one.
                if (IsReadOnly && !IsPreviousValueProperty && !IsObjectReference)
                {
                    throw new InvalidOperationException("Property '" + PropertyName + "' can't have a setter because it's readonly");
                }
                return Name.ToFieldCase() + "Setter";
            }
        }

        public string RealFieldGetter
        {
            get { return RealFieldName + "Getter"; }
        }

        public string RealFieldSetter
        {
            get { return RealFieldName + "Setter"; }
        }

        public string PropertyDescriptor
        {
            get { return Name + "PropertyDescriptor"; }
        }

        public string CustomScopeName
        {
            get { return Name.ToFieldCase() + "Scope"; }
        }

        public string PropertyMetadata => Name + "PropertyMetadata";

        public string CachePropertyWasSkippedMetadata => Name + "WasSkippedPropertyMetadata";

        /// <summary>
        /// An overridable property of an abstract owner reads its metadata through a generated
        /// method. For Name "Label" that is "GetLabelPropertyMetadata()"; otherwise it is the plain
        /// member "LabelPropertyMetadata".
        /// </summary>
        public string PropertyMetadataUsage => Owner.IsAbstract && IsOverridable ? "Get" + PropertyMetadata + "()" : PropertyMetadata;

        public string PropertyMetadataGetter
        {
            get
            {
                string PropertyMetadataGetter = PropertyMetadataUsage;
                // The plain member is referenced directly ("o => LabelPropertyMetadata"), while
                // the method form is called on the instance ("o => o.GetLabelPropertyMetadata()").
                if (PropertyMetadataGetter == PropertyMetadata)
                {
                    return "o => " + PropertyMetadataGetter;
                }
                return "o => o." + PropertyMetadataGetter;
            }
        }

        /// <summary>
        /// Emits a lambda to a generated "{Name}TypeConversion" member only when
        /// supportsTypeConversion is set, and the literal null otherwise.
        /// </summary>
        public string TypeConversionGetter => SupportsTypeConversion ? $"o => o.{ Name }TypeConversion" : "null";

        public string ValidatePropertyChange => "Validate" + Name + "Change";

        public bool NeedsValidatePropertyChangePartialMethod => Name != "Folder";

        /// <summary>
        /// True only for Name-typed properties whose owner's name is calculated or optionally
        /// calculated, the same case that lets a synthesized Name property stay writable in Init.
        /// </summary>
        public bool IsCalculatedNameProperty =>
            PropertyType == PropertyType.Name &&
            (Owner.NameType == NameType.Calculated || Owner.NameType == NameType.OptionalCalculated);

        /// <summary>
        /// GetInterfaceReference is only called after IsInterface succeeds, so this never throws
        /// for non-interface properties.
        /// </summary>
        public bool MayBeUnnamedWidget => IsInterface && GetInterfaceReference().Name == "IAjaxRefreshTarget";

        public string CachePropertyIsValidProperty => PropertyName + "ValueIsValid";

        public string CachePropertyIsValidField => "_" + PropertyName.ToFieldCase() + "ValueIsValid";

        public string CachePropertyIsValidGetter => CachePropertyIsValidField + "Getter";

        public string CachePropertyIsValidSetter => CachePropertyIsValidField + "Setter";

        /// <summary>
        /// Constructor parameters, cascade-delete properties and non-synthesized read-only
        /// properties must be set in the generated constructor. Previous-value properties and
        /// ThisOrAncestorIsAjaxRefreshed never are.
        /// </summary>
        public bool NeedsToBeSetInConstructor
        {
            get
            {
                if (Name == "ThisOrAncestorIsAjaxRefreshed")
                {
                    return false;
                }
                return !IsPreviousValueProperty && (IsConstructorParameter || HasCascadeDelete || (IsReadOnly && !IsSynthesized));
            }
        }

        /// <summary>
        /// The &amp;&amp; short-circuit means the source property is only touched when it exists.
        /// </summary>
        public bool IsAnyObjectPreviousValue => IsPreviousValueProperty && referedByNamePropertyOfPreviousValueProperty.IsAnyObject;

        public bool IsAnyObject => PropertyType == PropertyType.Object;

        /// <summary>
        /// Null means not yet computed; TypeName and TypeNameAsCompilerExpression are cached
        /// separately because GetTypeName varies with its flag.
        /// </summary>
        string typeName = null;
        string typeNameAsCompilerExpression = null;
        string safeTypeName = null;

        public string TypeName
        {
            get
            {
                if (typeName == null)
                {
                    typeName = GetTypeName(false);
                }

                return typeName;
            }
        }

        public string TypeNameAsCompilerExpression
        {
            get
            {
                if (typeNameAsCompilerExpression == null)
                {
                    typeNameAsCompilerExpression = GetTypeName(true);
                }

                return typeNameAsCompilerExpression;
            }
        }

        public string SafeTypeName
        {
            get
            {
                if (safeTypeName == null)
                {
                    safeTypeName = String.Empty;

                    // Non-interface references to objects without a custom namespace get the
                    // "Model." prefix. This calls GetObjectReference, so an unknown object name
                    // throws on first use.
                    if (!IsInterface &&
                        IsObjectReference && !GetObjectReference().HasCustomNamespace)
                    {
                        safeTypeName = "Model.";
                    }

                    safeTypeName += TypeName;
                }

                return safeTypeName;
            }
        }

        /// <summary>
        /// Enumerations and object references pass their target type name to
        /// PropertyType.GetTypeName; every other type is named from PropertyType alone.
        /// </summary>
        private string GetTypeName(bool asCompilerExpression)
        {
            switch (PropertyType)
            {
                case PropertyType.Enumeration:
                    return PropertyType.GetTypeName(asCompilerExpression, EnumerationType);

                case PropertyType.ObjectReference:
                    return PropertyType.GetTypeName(asCompilerExpression, ObjectReferenceType);

                default:
                    return PropertyType.GetTypeName(asCompilerExpression);
            }
        }

        /// <summary>
        /// Picks the descriptor class text for generated code. An explicit descriptor override
        /// comes first, then a fixed class per PropertyType, most of them generic over
        /// obj.FullName. obj supplies the generic argument while several checks below look at
        /// Owner, so the two may differ. Anything unmatched throws.
        /// </summary>
        public string PropertyDescriptorClass(ObjectDefinition obj)
        {
            if (PropertyDescriptorClassOverride != null)
            {
                return PropertyDescriptorClassOverride;
            }

            switch (PropertyType)
            {
                case PropertyType.Name:
                    return ("NamePropertyDescriptor<" + obj.FullName + ">");
                case PropertyType.Width:
                    return ("WidthPropertyDescriptor<" + obj.FullName + ">");
                case PropertyType.NonGridColumns:
                    return ("NonGridSizePropertyDescriptor<" + obj.FullName + ">");
                case PropertyType.WebBlockDefaultWidth:
                    return ("WebBlockDefaultWidthPropertyDescriptor<" + obj.FullName + ">");
                case PropertyType.HorizontalMargin:
                    return ("HorizontalMarginPropertyDescriptor<" + obj.FullName + ">");
                case PropertyType.VerticalMargin:
                    return ("VerticalMarginPropertyDescriptor<" + obj.FullName + ">");
                case PropertyType.PreviousValue:
                    return ("PreviousValuePropertyDescriptor<" + obj.FullName + ">");
                case PropertyType.TimerSchedule:
                    return ("TimerSchedulePropertyDescriptor");

                case PropertyType.String:
                case PropertyType.DescriptionLong:
                case PropertyType.DescriptionMedium:
                case PropertyType.DescriptionShort:
                case PropertyType.DescriptionSuperLong:
                case PropertyType.Password:
                case PropertyType.StringUri:
                case PropertyType.StringE16:
                case PropertyType.StringE30:
                case PropertyType.StringE50:
                case PropertyType.StringClientVariable:
                    return ("StringPropertyDescriptor<" + obj.FullName + ">");

                case PropertyType.Date:
                case PropertyType.Time:
                case PropertyType.DateTime:
                    return ("DateTimePropertyDescriptor<" + obj.FullName + ">");

                case PropertyType.Javascript:
                    return ("JavaScriptPropertyDescriptor");

                case PropertyType.UserProviderESpaceName:
                    // This descriptor is only valid on the property named UserProviderESpaceName;
                    // any other name fails the check.
                    Name.MustBeEqualTo("UserProviderESpaceName");
                    return ("UserProviderESpaceNamePropertyDescriptor");

                case PropertyType.Style:
                    return ("StylePropertyDescriptor<" + obj.FullName + ">");

                case PropertyType.ExpressionStyle:
                    return ("ExpressionStylePropertyDescriptor<" + obj.FullName + ">");

                case PropertyType.Identifier:
                    return ("IdentifierPropertyDescriptor<" + obj.FullName + ">");

                case PropertyType.Bool:
                    return ("BooleanPropertyDescriptor<" + obj.FullName + ">");

                case PropertyType.Action:
                    return ("ActionIsFunctionPropertyDescriptor<" + obj.FullName + ">");

                case PropertyType.StyleSheet:
                    return ("StyleSheetPropertyDescriptor<" + obj.FullName + ">");

                case PropertyType.Description:
                    return ("DescriptionPropertyDescriptor<" + obj.FullName + ">");

                case PropertyType.OriginalDescription:
                    return ("OriginalDescriptionPropertyDescriptor<" + obj.FullName + ">");

                case PropertyType.NullableInteger:
                    return ("NullableIntegerPropertyDescriptor<" + obj.FullName + ">");

                case PropertyType.Integer:
                    return ("IntegerPropertyDescriptor<" + obj.FullName + ">");

                case PropertyType.LongInteger:
                    return ("LongIntegerPropertyDescriptor<" + obj.FullName + ">");

                case PropertyType.Enumeration:
                    // Three enumeration types have their own descriptors; every other enumeration
                    // uses the generic EnumPropertyDescriptor with SafeTypeName.
                    switch (EnumerationType)
                    {
                        case "TransitionTypeWithInheritance":
                            return "TransitionPropertyDescriptor<" + obj.FullName + ">";
                        case "AutoNumber":
                            return "AutoNumberPropertyDescriptor<" + obj.FullName + ">";
                        case "DBMSType":
                            return "DBMSPropertyDescriptor<" + obj.FullName + ">";
                        default:
                            return "EnumPropertyDescriptor<" + obj.FullName + ", " + this.SafeTypeName + ">";
                    }
                case PropertyType.Expression:
                    return ("ExpressionPropertyDescriptor<" + obj.FullName + ">");
                case PropertyType.SQLExpression:
                    return ("SQLExpressionPropertyDescriptor");
                case PropertyType.Javascript2Expression:
                    return ("JavascriptExpressionPropertyDescriptor");
                case PropertyType.Data:
                    return ("DefaultValuePropertyDescriptor<" + obj.FullName + ">");
                case PropertyType.TestValue:
                    return ("TestValuePropertyDescriptor<" + obj.FullName + ">");
                case PropertyType.SiteProperty:
                    return ("SiteOrSessionDefaultValuePropertyDescriptor<" + obj.FullName + ">");
                case PropertyType.VariableExpression:
                    return ("VariableExpressionPropertyDescriptor<" + obj.FullName + ">");

                case PropertyType.WidgetSourceRecord:
                    return ("WidgetSourceRecordPropertyDescriptor<" + obj.FullName + ">");
                case PropertyType.WidgetSourceRecordList:
                    return ("WidgetSourceRecordListPropertyDescriptor<" + obj.FullName + ">");
                case PropertyType.WidgetNullValue:
                    return ("WidgetNullValuePropertyDescriptor<" + obj.FullName + ">");

                case PropertyType.AttributeLength:
                    return ("AttributeLengthPropertyDescriptor");
                case PropertyType.AttributeDecimals:
                    return ("AttributeDecimalsPropertyDescriptor");

                case PropertyType.Binary:
                    return ("BinaryPropertyDescriptor<" + obj.FullName + ">");

                case PropertyType.Icon:
                    return ("IconPropertyDescriptor<" + obj.FullName + ">");

                case PropertyType.PlainReference:
                case PropertyType.Doc:
                case PropertyType.Widget:
                case PropertyType.Snippet:
                    return ("PropertyDescriptor<" + obj.FullName + ", " + this.SafeTypeName + ">");

                case PropertyType.Object:
                    return ("PropertyDescriptor");
                default:
                    // Lightweight expression types are checked before object references because
                    // they are not listed as cases.
                    if (PropertyType.IsLightweightExpression())
                    {
                        return ("LightweightExpressionPropertyDescriptor<" + obj.FullName + ">");
                    }

                    if (IsObjectReference)
                    {
                        // AbstractObject stands in when TryGetObject finds no object for the
                        // reference name, for example an interface, so the id checks below simply
                        // do not match.
                        ModelObjects propertyTypeModelObjectId = ModelObjects.AbstractObject;

                        ObjectDefinition objectDefinition = ModelDefinition.TryGetObject(ObjectReferenceType);
                        if (objectDefinition != null) { propertyTypeModelObjectId = objectDefinition.ObjectId; }

                        // Entity attribute references on AbstractReferenceableEntity or
                        // ReferenceEntity owners get entity descriptors. A property named
                        // Identifier gets the identifier variant.
                        if ((propertyTypeModelObjectId == ModelObjects.AbstractEntityAttribute &&
                             Owner.ObjectId == ModelObjects.AbstractReferenceableEntity) ||
                            (propertyTypeModelObjectId == ModelObjects.ReferenceEntityAttribute &&
                             Owner.ObjectId == ModelObjects.ReferenceEntity))
                        {
                            string propertyDescriptorClass =
                                Name == "Identifier" ?
                                "EntityIdentifierPropertyDescriptor<" + obj.FullName + ", " + TypeName + ">"
                                : "EntityAttributePropertyDescriptor<" + obj.FullName + ", " + TypeName + ">";

                            return propertyDescriptorClass;
                        }

                        if (obj.IsOrIsDescendantOf(ModelObjects.AbstractAttributeValue) &&
                            !obj.IsOrIsDescendantOf(ModelObjects.AbstractExternalAttributeValue) &&
                            Name == "Attribute")
                        {
                            return "AbstractAttributeValueAttributePropertyDescriptor<" + obj.FullName + ", " + TypeName + ">";
                        }
                        if (Name == "Attribute" && Owner.IsDescendantOf(ModelObjects.AbstractEntityIndexAttribute))
                        {
                            return "AbstractEntityIndexAttributePropertyDescriptor<" + obj.FullName + ", " + this.SafeTypeName + ">";
                        }

                        if (propertyTypeModelObjectId == ModelObjects.AbstractException)
                        {
                            return "ErrorHandlerExceptionPropertyDescriptor";
                        }

                        // Refered-by-name references go through a cascade where the first match
                        // wins. For example, a property named Type referencing AbstractTheme gets
                        // TypePropertyDescriptor, not ThemePropertyDescriptor, because the Name
                        // check comes first.
                        if (IsReferedByName)
                        {
                            if (Owner.ObjectId == ModelObjects.WebWidgets_ComboBox && Name == "SourceAttributeParent")
                            {
                                return "ComboBoxAttributeParentPropertyDescriptor";
                            }

                            if (Name == "SourceAttribute" || Name == "SelectionAttribute" ||
                                Name == "SourceIdentifierAttribute" || Name == "MSISDNAttribute")
                            {
                                return "SourceAttributePropertyDescriptor<" + obj.FullName + ">";
                            }

                            if (propertyTypeModelObjectId == ModelObjects.AbstractNamedRecord)
                            {
                                return $"AbstractRecordPropertyDescriptor<{ obj.FullName }, { SafeTypeName }>";
                            }

                            if (propertyTypeModelObjectId == ModelObjects.WebWidgets_EditRecord || ObjectReferenceType == "IValidationWidget")
                            {
                                return "ParentEditRecordPropertyDescriptor<" + obj.FullName + ">";
                            }

                            if (ObjectReferenceType == "IAjaxRefreshTarget")
                            {
                                return "AjaxRefreshTargetPropertyDescriptor";
                            }

                            if (ObjectReferenceType == "IRefreshQueryTarget")
                            {
                                return "RefreshQueryTargetPropertyDescriptor";
                            }

                            if (ObjectReferenceType == "IExecuteActionTarget" ||
                                ObjectReferenceType == "IGlobalExecuteActionTarget")
                            {
                                return "ExecuteActionTargetPropertyDescriptor<" + obj.FullName + ", " + ObjectReferenceType + ">";
                            }

                            if (ObjectReferenceType == "IExecuteScriptActionTarget")
                            {
                                return "ExecuteScriptActionTargetPropertyDescriptor<" + obj.FullName + ">";
                            }

                            if (Name == "DefaultScreen" && Owner.ObjectId == ModelObjects.ESpace)
                            {
                                return "DefaultScreenPropertyDescriptor<" + obj.FullName + ", " + this.SafeTypeName + ">";
                            }

                            if (Name == "SplashScreen" && Owner.ObjectId == ModelObjects.ESpace)
                            {
                                return "SplashScreenPropertyDescriptor<" + obj.FullName + ", " + this.SafeTypeName + ">";
                            }

                            if (ObjectReferenceType.EndsWith("Destination") ||
                                ObjectReferenceType.EndsWith("DestinationWithUrl") ||
                                ObjectReferenceType.EndsWith("DestinationWithNoOutputs") ||
                                propertyTypeModelObjectId.IsOneOf(new[] { ModelObjects.Flows_WebScreenAction, ModelObjects.NRFlows_ClientScreenActionFlow }))
                            {
                                return "DestinationPropertyDescriptor<" + obj.FullName + ", " + this.SafeTypeName + ">";
                            }

                            if (Name == "EventProvider" && Owner.Implements("IEventConsumer"))
                            {
                                return "EventProviderPropertyDescriptor<" + obj.FullName + ">";
                            }

                            if (Name == "Type")
                            {
                                return "TypePropertyDescriptor<" + obj.FullName + ", " + this.SafeTypeName + ">";
                            }

                            if (propertyTypeModelObjectId == ModelObjects.AbstractTheme)
                            {
                                return "ThemePropertyDescriptor<" + obj.FullName + ">";
                            }

                            if (propertyTypeModelObjectId == ModelObjects.NewRuntime_AbstractTheme)
                            {
                                return "ThemeNewRuntimePropertyDescriptor<" + obj.FullName + ">";
                            }

                            // Layout and menu descriptors apply only to references to the three
                            // web block interfaces, and are chosen by the property's name.
                            bool isGenericInterfaceOrDerivedInterfaceWebBlock = ObjectReferenceType.IsOneOf(
                                new[] { "IWebBlock", "IServerWebBlock", "IClientWebBlock" });

                            if (isGenericInterfaceOrDerivedInterfaceWebBlock && Name.EndsWith("Layout"))
                            {
                                return "LayoutWebBlockPropertyDescriptor<" + ObjectReferenceType + ">";
                            }

                            if (isGenericInterfaceOrDerivedInterfaceWebBlock && Name == "MenuWebBlock")
                            {
                                return "MenuWebBlockPropertyDescriptor<" + ObjectReferenceType + ">";
                            }

                            if (ObjectReferenceType.IsOneOf("IExceptionHandler"))
                            {
                                return "GlobalErrorHandlerPropertyDescriptor";
                            }

                            if (propertyTypeModelObjectId == ModelObjects.WebBlockCustomEvent)
                            {
                                return "EventPropertyDescriptor";
                            }

                            // Refered-by-name references that match no special case use the
                            // generic descriptor.
                            return "ReferedByNamePropertyDescriptor<" + obj.FullName + ", " + this.SafeTypeName + ">";
                        }
                        else if (IsAttributeParentProperty)
                        {
                            return "AttributeParentPropertyDescriptor<" + obj.FullName + ">";
                        }
                        else if (ObjectReferenceType == "ITableOperation")
                        {
                            return "SourceOperationPropertyDescriptor<" + obj.FullName + ">";
                        }
                        else
                        {
                            return "ModelObjectPropertyDescriptor<" + obj.FullName + ", " + this.SafeTypeName + ">";
                        }
                    }

                    throw new InvalidOperationException("Unknown Property Type: " + PropertyType.ToString());
            }
        }

        /// <summary>
        /// Extra constructor arguments for the descriptor, always starting with ", " or empty, so
        /// callers can append them right after the fixed arguments.
        /// </summary>
        public string ExtraPropertyDescriptorParameters
        {
            get
            {
                switch (PropertyType)
                {
                    case PropertyType.String:
                    case PropertyType.DescriptionShort:
                    case PropertyType.DescriptionMedium:
                    case PropertyType.DescriptionLong:
                    case PropertyType.Javascript:
                    case PropertyType.StyleSheet:
                    case PropertyType.StringE16:
                    case PropertyType.StringE30:
                    case PropertyType.StringUri:
                    case PropertyType.StringClientVariable:
                    case PropertyType.Password:
                    case PropertyType.Expression:
                    {
                        // String-like and Expression types pass TranslateByDefault as C# source
                        // text.
                        return ", " + TranslateByDefault.ToSourceCode();
                    }
                    case PropertyType.RuntimeType:
                        // A RuntimeType property with a syntax type emits ",
                        // PropertyType.StyleSheet", the only value the constructor accepts.
                        // Without one it falls through to the default checks.
                        if (PropertyTypeForSyntax != null)
                        {
                            return ", PropertyType." + PropertyTypeForSyntax.Value;
                        }
                        goto default;
                    default:
                    {
                        if (Owner.ObjectId == ModelObjects.WebWidgets_ComboBox && Name == "SourceAttributeParent")
                        {
                            return ", SourceRecordListPropertyDescriptor";
                        }

                        // For Name "SourceAttribute" this looks up the sibling
                        // "SourceAttributeParent". It emits the record list descriptor,
                        // "SourceAttributeParentPropertyDescriptor" and the sibling's
                        // previous-value getter, or null when there is none. A missing sibling
                        // throws.
                        if (Name == "SourceAttribute" || Name == "SelectionAttribute" ||
                            Name == "SourceIdentifierAttribute" || Name == "MSISDNAttribute")
                        {
                            string sourceRecordListPropertyDescriptorTypeName;
                            if (Owner.ObjectId == ModelObjects.Nodes_QueueBulkSMS)
                            {
                                sourceRecordListPropertyDescriptorTypeName = "MSISDNListPropertyDescriptor";
                            }
                            else
                            {
                                sourceRecordListPropertyDescriptorTypeName = "SourceRecordListPropertyDescriptor";
                            }

                            Property parentAttributeProperty = Owner.GetProperty(Name + "Parent");
                            if (parentAttributeProperty == null)
                            {
                                throw new InvalidOperationException("Cannot find parent attribute property for "
                                                                    + Owner.FullName + "." + Name);
                            }

                            return ", " + sourceRecordListPropertyDescriptorTypeName + ", " + Name +
                                   "ParentPropertyDescriptor, " +
                                   (parentAttributeProperty.PreviousValueProperty == null
                                       ? "null"
                                       : parentAttributeProperty.PreviousValueProperty.PropertyGetter);
                        }

                        // Attribute parent properties get a lambda to the node holding their
                        // records; the path depends on the owner, with SourceRecordList as the
                        // general case.
                        if (IsAttributeParentProperty)
                        {
                            string targetNodeName;

                            if (Owner.ObjectId == ModelObjects.RecordListToExcelAttribute)
                            {
                                targetNodeName = "Parent.RecordList";
                            }
                            else if (Owner.ObjectId == ModelObjects.Nodes_QueueBulkSMS)
                            {
                                targetNodeName = "MSISDNList";
                            }
                            else
                            {
                                targetNodeName = "SourceRecordList";
                            }

                            return StringUtils.F(", (obj) => obj.{0}", targetNodeName);
                        }

                        if (Name == "EventProvider" && Owner.Implements("IEventConsumer"))
                        {
                            return ", EventTriggerPropertyDescriptor";
                        }

                        return String.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Attribute parent properties are recognised by the "AttributeParent" name suffix together
        /// with being hidden and not rebindable.
        /// </summary>
        private bool IsAttributeParentProperty => Name.EndsWith("AttributeParent") && !IsUserVisible && !allowRebind;

        public bool IsObjectReference => PropertyType == PropertyType.ObjectReference;

        /// <summary>
        /// A reference counts as an interface when its name is a key in ModelDefinition.Interfaces;
        /// the check runs on every access.
        /// </summary>
        public bool IsInterface => IsObjectReference && ModelDefinition.Interfaces.ContainsKey(ObjectReferenceType);

        public bool IsReferedByName
        {
            get
            {
                // The checks run in order: Object type is always refered by name. Reference
                // elements never are, except the four placeholder-argument and web block instance
                // objects. Non-rebindable and non-reference properties never are. Otherwise the
                // referenced interface must inherit IReferedByName, or the referenced object must
                // implement it. A name found in neither table throws.
                if (PropertyType == PropertyType.Object)
                {
                    return true;
                }

                if (Owner.Implements("IReferenceElement")
                    && !Owner.ObjectId.IsOneOf(ModelObjects.WebWidgets_PlaceholderArgument, ModelObjects.NRWebWidgets_PlaceholderArgument, ModelObjects.WebWidgets_AbstractWebBlockInstance, ModelObjects.NRWebWidgets_WebBlockInstance))
                {
                    return false;
                }

                if (!allowRebind)
                {
                    return false;
                }

                if (!IsObjectReference)
                {
                    return false;
                }

                // The lookup uses TypeName, so it relies on GetTypeName returning a name that
                // matches the Interfaces and Objects keys.
                if (ModelDefinition.Interfaces.TryGetValue(TypeName, out var interfaceDef))
                {
                    return interfaceDef.AllBaseInterfaces.Contains(ModelDefinition.Interfaces["IReferedByName"]);
                }

                if (ModelDefinition.Objects.ContainsKey(TypeName))
                {
                    return ModelDefinition.Objects[TypeName].Implements("IReferedByName");
                }

                throw new InvalidOperationException("Unknown object definition:" + TypeName);
            }
        }

        public bool MightNeedMandatoryValidation
        {
            get
            {
                // Types whose value can be empty and so may need a mandatory check: references,
                // the expression kinds, strings other than Name and DescriptionLong, int?, Object,
                // PlainReference and the date and time types.
                return IsObjectReference || IsExpression || PropertyType == PropertyType.SQLExpression
                    || PropertyType == PropertyType.Javascript2Expression || PropertyType.IsLightweightExpression()
                    || (TypeName == "string" && PropertyType != PropertyType.Name && PropertyType != PropertyType.DescriptionLong)
                    || TypeName == "int?" || PropertyType == PropertyType.Object || PropertyType == PropertyType.PlainReference
                    || PropertyType == PropertyType.Date || PropertyType == PropertyType.Time || PropertyType == PropertyType.DateTime;
            }
        }

        public string ExpressionSetterForMerge
        {
            get
            {
                // Each expression kind maps to its static setter text; calling this on a
                // non-expression throws.
                if (IsExpression) { return @"AbstractExpression.SetExpression"; }
                if (PropertyType == PropertyType.SQLExpression) { return @"AbstractSQLExpression.SetSQLExpression"; }
                if (PropertyType == PropertyType.Javascript2Expression) { return @"JavascriptExpression.SetJavascriptExpression"; }
                if (PropertyType.IsLightweightExpression()) { return @"LightweightExpression.SetLightweightExpression"; }

                throw new InvalidOperationException("Don't know what to do with this expression! " + this);
            }
        }

        /// <summary>
        /// Types stored as child elements rather than attributes. This decides the loader mapping
        /// and Saver's AddElement branch, and Init refuses them as critical.
        /// </summary>
        public bool IsSavedAsElement =>
            PropertyType == PropertyType.Binary || PropertyType == PropertyType.Icon
            || PropertyType == PropertyType.StyleSheet || PropertyType == PropertyType.Javascript
            || PropertyType == PropertyType.StringUri || PropertyType == PropertyType.StringClientVariable
            || PropertyType == PropertyType.Password || IsExpression || PropertyType == PropertyType.SQLExpression
            || PropertyType == PropertyType.Javascript2Expression || PropertyType.IsLightweightExpression();

        public string GetLoaderMethodName()
        {
            // The deserializer method name comes from StaticDeserializationPropertyMapper, keyed
            // by TypeName and whether the value is stored as an element.
            return StaticDeserializationPropertyMapper.Instance.Map(TypeName, IsSavedAsElement);
        }

        public string Loader(string loader)
        {
            return Loader(loader, false);
        }

        /// <summary>
        /// Returns one C# statement that loads this property through the object named by loader.
        /// The text depends on ModelDefinition.ForCompiler, the type and asAttribute; Saver mirrors
        /// the choices.
        /// </summary>
        public string Loader(string loader, bool asAttribute)
        {
            if (IsExpression
                || PropertyType == PropertyType.SQLExpression
                || PropertyType == PropertyType.Javascript2Expression
                || PropertyType.IsLightweightExpression())
            {
                // In compiler mode the expression kinds load straight into the backing field by
                // collection index, for example "_field = reader.LoadSQLExpression(this,
                // CollectionIndex.X);".
                if (ModelDefinition.ForCompiler)
                {
                    string loadMethod = "";
                    switch (PropertyType)
                    {
                        case PropertyType.SQLExpression:
                            loadMethod = "LoadSQLExpression";
                            break;
                        case PropertyType.Javascript2Expression:
                            loadMethod = "LoadJavascriptExpression";
                            break;
                        default:
                            if (PropertyType.IsLightweightExpression())
                            {
                                loadMethod = "LoadLightweightExpression";
                            }
                            else
                            {
                                loadMethod = "LoadExpression";
                            }
                            break;
                    }
                    return RealFieldName + " = " + loader + "." + loadMethod + "(this, " + CollectionIndex + ");";
                }

                // Outside compiler mode an expression stored as an attribute is read as a string
                // and passed to the Set method inside ExecuteDuringLoadOrImport. Otherwise it
                // loads as child elements by the descriptor's collection index.
                if (asAttribute)
                {
                    return "ExecuteDuringLoadOrImport(() => " + SetPropertyMethodName + "(" + loader + ".GetString(" + PropertyMetadataUsage + ")));";
                }

                return loader + ".LoadChildren(this, " + PropertyDescriptor + ".CollectionIndex);";
            }

            // The attribute key is ModelAttributeNames.{PropertyName} in compiler mode and the
            // property metadata otherwise; Saver builds the same key.
            string loadedFrom = (ModelDefinition.ForCompiler ? "ModelAttributeNames." + PropertyName : PropertyMetadataUsage);

            string value;

            string field = RealFieldName;

            if (IsObjectReference)
            {
                // Compiler mode keeps only the reference key, in the CompoundKeyFieldName field
                // instead of the usual backing field. Otherwise the reference is resolved with
                // LoadReference typed by SafeTypeName.
                if (ModelDefinition.ForCompiler)
                {
                    field = CompoundKeyFieldName;
                    value = loader + ".GetReferenceKey(" + loadedFrom + ")";
                }
                else
                {
                    value = loader + ".LoadReference<" + SafeTypeName + ">(this, " + loadedFrom + ")";
                }
            }
            else if (PropertyType == PropertyType.Enumeration)
            {
                // With fallback enabled, an unknown stored value becomes the Default text, such as
                // TypeName.Left, instead of failing the enum read.
                if (fallbackToDefaultOnUnknownValue)
                {
                    value = loader + ".GetEnumWithFallback<" + EnumerationType + ">(" + loadedFrom + ", " + Default + ")";
                }
                else
                {
                    value = loader + ".GetEnum<" + EnumerationType + ">(" + loadedFrom + ")";
                }
            }
            else if (PropertyType == PropertyType.Object)
            {
                // Object-typed values need the owner and their runtime type. Compiler mode adds an
                // out parameter for the value key, and the other mode passes IsMandatory.
                if (ModelDefinition.ForCompiler)
                {
                    value = loader + "." + GetLoaderMethodName() + "(this, " + loadedFrom + ", GetPropertyType(" + loadedFrom + ")" + (ModelDefinition.ForCompiler ? ", out _valueKey" : "") + ")";
                }
                else
                {
                    value = loader + "." + GetLoaderMethodName() + "(this, " + loadedFrom + ", GetPropertyType(" + loadedFrom + ")" + (ModelDefinition.ForCompiler ? ", out _valueKey" : "") + ", IsMandatory)";
                }
            }
            else
            {
                value = loader + "." + GetLoaderMethodName() + "(" + loadedFrom + ")";
            }

            return field + " = " + value + ";";
        }

        public string CachePropertyIsValidFieldLoader(string loader)
        {
            // The stored flag records that the cache was skipped, so the field is its negation: a
            // stored true loads as an invalid cache.
            return CachePropertyIsValidField + " = !" + loader + ".GetBoolean(" + CachePropertyWasSkippedMetadata + ");";
        }

        public string Saver(string saver)
        {
            return Saver(saver, false);
        }

        public string CachePropertyIsValidFieldSaver(string saver)
        {
            // Only cache properties may emit this. It always writes true, so callers emit it only
            // when the cache should be recorded as skipped.
            IsCacheProperty.MustBeTrue();

            string value;
            value = saver + ".AddAttribute(" + CachePropertyWasSkippedMetadata + ", true);";

            return value;
        }

        public string Saver(string saver, bool asAttribute)
        {
            string field = RealFieldName;

            string value;

            string savedAs = (ModelDefinition.ForCompiler ? "ModelAttributeNames." + PropertyName : PropertyMetadataUsage);

            // Compiler mode writes every property as a plain attribute before any type-specific
            // branch is reached.
            if (ModelDefinition.ForCompiler)
            {
                return saver + ".AddAttribute(" + savedAs + ", " + field + ");";
            }

            if (IsObjectReference)
            {
                // Null references save as null, and interface-typed fields are saved through
                // AsAbstractObject.
                string abstractObject = field + " == null ? null : " + field + (IsInterface ? ".AsAbstractObject" : string.Empty);

                if (IsReferedByName)
                {
                    // Refered-by-name references also pass the previous-value property's metadata,
                    // so PreviousValueProperty must be set for them.
                    return saver + ".SaveReference(this, " + savedAs + ", " + PreviousValueProperty.PropertyMetadata + ", " + abstractObject + ");";
                }

                return saver + ".SaveReference(this, " + savedAs + ", null, " + abstractObject + ");";
            }

            if (IsExpression
                || PropertyType == PropertyType.SQLExpression
                || PropertyType == PropertyType.Javascript2Expression
                || PropertyType.IsLightweightExpression())
            {
                if (asAttribute)
                {
                    return saver + ".AddAttribute(" + savedAs + ", " + field + ");";
                }

                // Expressions not saved as attributes are written as children under their metadata
                // and collection index.
                return saver + ".SaveChild(" + PropertyMetadata + ", " + PropertyDescriptor + ".CollectionIndex, " + Name + ");";
            }

            if (IsSavedAsElement)
            {
                return saver + ".AddElement(" + savedAs + ", " + field + ");";
            }

            if (PropertyType == PropertyType.PlainReference)
            {
                return saver + ".AddAttribute(" + savedAs + ", " + field + ", /*fullFormat*/true);";
            }

            if (PropertyType == PropertyType.Object)
            {
                if (ModelDefinition.ForCompiler)
                {
                    return saver + ".AddAttribute(this, " + savedAs + ", " + field + ", GetPropertyType(" + savedAs + "));";
                }

                return saver + ".AddAttribute(this, " + savedAs + ", " + field + ", GetPropertyType(" + savedAs + "), IsMandatory, " + PreviousValueProperty.PropertyMetadata + ");";
            }

            // When the owner or any derived object tracks an original name, signature serializers
            // save the original name instead of the current one. The direct case reads the sibling
            // OriginalName field and the derived case calls GetOriginalNameOrName.
            if (PropertyType == PropertyType.Name && !Owner.ExcludeNameFromSignature)
            {
                if (Owner.Implements("IObjectWithOriginalName"))
                {
                    Property originalName = Owner.GetProperty("OriginalName");
                    return saver + ".AddAttribute(" + savedAs + ", " + saver + ".IsSignatureSerializer ? " + originalName.RealFieldName + " : " + field + ");";
                }
                else if (Owner.AllDerivedObjects.Any(Obj => Obj.Implements("IObjectWithOriginalName")))
                {
                    return saver + ".AddAttribute(" + savedAs + ", " + saver + ".IsSignatureSerializer ? this.GetOriginalNameOrName() : " + field + ");";
                }
            }

            value = saver + ".AddAttribute(" + savedAs + ", " + field + ");";
            if (PropertyType == PropertyType.PreviousValue)
            {
                // Single requires exactly one sibling whose PreviousValueProperty is this one. The
                // saved value is written only while the previous value is set and the sibling's
                // current field is null.
                var matchingNameProp = Owner.AllProperties.Single(p => p.PreviousValueProperty == this);
                var appendedCheck = (matchingNameProp != null) ? " && " + matchingNameProp.RealFieldName + " == null" : "";
                // The generated block embeds CRLF line breaks and fixed indentation.
                value = "if (" + field + " != null" + appendedCheck + ") {\r\n                " + value + "\r\n            }";
            }

            return value;
        }

        public IEnumerable<AlternatePropertyDescriptorsForDisplay> GetAlternatePropertyDescriptorsForDisplay(string objType)
        {
            // Only a Type property with omitDataTypeProperty gets an alternate record-definition
            // descriptor. Every other property returns null rather than an empty sequence, so
            // callers must handle null.
            if (Name == "Type" && OmitDataTypeProperty)
            {
                AlternatePropertyDescriptorsForDisplay properties =
                    new AlternatePropertyDescriptorsForDisplay(this)
                    {
                        ClassName = "TypeRecordDefinitionPropertyDescriptor<" + objType + ", " + this.TypeName + ">",
                        FieldName = Name + "RecordDefinitionPropertyDescriptor",
                        PropertyName = Name + "RecordDefinition",
                        ExtraParamsForConstructor =
                        "/*dataTypePropertyIsOmmitted*/" + (OmitDataTypeProperty.ToSourceCode())
                    };

                return new[] { properties };
            }
            return null;
        }

        /// <summary>
        /// Type properties are non-interface references to objects implementing IType. The Objects
        /// lookup is indexed directly, so the reference name must be registered.
        /// </summary>
        public bool IsTypeProperty => PropertyType == PropertyType.ObjectReference && !IsInterface && ModelDefinition.Objects[ObjectReferenceType].Implements("IType");

        /// <summary>
        /// Plain values, type properties and expressions go into signatures, while other object
        /// references do not. Type properties use ConstantTypeSignature and expressions are carried
        /// as strings.
        /// </summary>
        public bool IsSignatureField => !IsObjectReference || IsTypeProperty || IsExpression;

        public string SignatureTypeName
        {
            get
            {
                if (IsTypeProperty)
                {
                    return "ConstantTypeSignature";
                }
                else if (IsExpression)
                {
                    return "string";
                }

                return TypeName;
            }
        }

        public bool IsExpression => PropertyType.IsExpression();
        /// <summary>
        /// The same four-way test that Init, Loader and Saver spell out inline.
        /// </summary>
        public bool IsTreatedAsExpression
            => IsExpression
            || PropertyType == PropertyType.SQLExpression
            || PropertyType == PropertyType.Javascript2Expression
            || PropertyType.IsLightweightExpression();

        /// <summary>
        /// All four collection metadata names produce the same text,
        /// "{PropertyName}CollectionMetadata".
        /// </summary>
        public string JavascriptExpressionCollectionMetadata => PropertyName + "CollectionMetadata";

        public string LightweightExpressionCollectionMetadata => PropertyName + "CollectionMetadata";

        public string SQLExpressionCollectionMetadata => PropertyName + "CollectionMetadata";

        public string ExpressionCollectionMetadata => PropertyName + "CollectionMetadata";

        public string[] RuntimeType => runtimeType;

        /// <summary>
        /// Owner-qualified constant name: the owner's FullName and this Name, each with invalid
        /// characters removed, joined by an underscore.
        /// </summary>
        public string GetConstantName(ObjectDefinition ownerObj)
        {
            return ownerObj.FullName.WithoutInvalidChars() + "_" + Name.WithoutInvalidChars();
        }

        public bool IsPreviousValueProperty => referedByNamePropertyOfPreviousValueProperty != null;

        public Property ReferedByNamePropertyOfPreviousValueProperty => referedByNamePropertyOfPreviousValueProperty;

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Prefix for generated setter code. For expressions it opens an if on
        /// SkipPropertyUpdate(value) and ends with a space so the following statement reads as its
        /// body. It is empty for other types.
        /// </summary>
        public string SkipPropertyUpdateCode => IsExpression ? "if (!SkipPropertyUpdate(value)) " : "";

        /// <summary>
        /// Member of the generated CollectionIndex class, named after the property with invalid
        /// characters removed, used by Loader in compiler mode.
        /// </summary>
        public string CollectionIndex => $"CollectionIndex.{ Name.WithoutInvalidChars() }";
    }
}
