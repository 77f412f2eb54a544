/*
 * Resolves kind-property values for an object definition and runs a one-time minimal
 * initialization that adds previous-value properties and builds name and display-name override
 * expressions from the object's XML element. Kind-property lookups check this object's overrides
 * first, then recurse through GetBaseTypeObject until a value or the end of the chain is reached.
 * MinimalInit is guarded by minimalInitRun and reads elem, ModelDefinition.ForCompiler and
 * propertiesThatAffectDisplayName. It writes generated constant texts into ModelDefinition.Names
 * or DisplayNames. Compiler mode inlines quoted literals and returns early, while other modes
 * reference SpecificConstants members.
 */
using System.Linq;
using System.Text;
using System.Xml.Linq;
using BridaNia.RuntimeCommon;

namespace CodeGeneration
{
    public partial class ObjectDefinition
    {
        #region KindProperties and KindPropertiesOverrides

        /// <summary>
        /// True when an override for the named kind property has exactly this value. String == is
        /// ordinal and case-sensitive, so an override of "True" does not match "true".
        /// </summary>
        private bool HasBooleanKindPropertyOverride(string kindProperty, string value)
        {
            return KindPropertiesOverrides.Any(prop => (prop.KindProperty.Name == kindProperty && prop.Value == value));
        }

        /// <summary>
        /// Matches on the kind-property name alone, whatever value the override carries.
        /// </summary>
        private bool HasBooleanKindPropertyOverride(string kindProperty)
        {
            return KindPropertiesOverrides.Any(prop => (prop.KindProperty.Name == kindProperty));
        }

        private bool GetBooleanKindPropertyValue(string kindProperty, bool @default)
        {
            if (HasBooleanKindPropertyOverride(kindProperty, "true"))
                return true;

            if (HasBooleanKindPropertyOverride(kindProperty, "false"))
                return false;

            ObjectDefinition baseTypeObject = GetBaseTypeObject();
            if (baseTypeObject == null)
                return @default;

            return baseTypeObject.GetBooleanKindPropertyValue(kindProperty, @default);
        }

        /// <summary>
        /// Returns Default from the declared kind property found on this object or the nearest base
        /// type, or null when the whole chain has no match.
        /// </summary>
        private string GetKindPropertyDefaultValue(string kindProperty)
        {
            KindProperty property = KindProperties.FirstIfSingleOrDefault(p => p.Name == kindProperty);
            if (property != null)
                return property.Default;

            ObjectDefinition baseTypeObject = GetBaseTypeObject();
            if (baseTypeObject == null)
                return null;

            return baseTypeObject.GetKindPropertyDefaultValue(kindProperty);
        }

        private string GetKindPropertyValue(string kindProperty)
        {
            // The default is resolved first from declared kind properties along the chain. The
            // override search below can still replace it.
            return GetKindPropertyValue(kindProperty, GetKindPropertyDefaultValue(kindProperty));
        }

        private string GetKindPropertyValue(string kindProperty, string @default)
        {
            // An override on this object, or on the nearest base that has one, is returned in its
            // ValueToSourceCode form. With no override anywhere, @default comes back unchanged.
            KindPropertyOverride property = KindPropertiesOverrides.FirstIfSingleOrDefault(p => p.KindProperty.Name == kindProperty);
            if (property != null)
                return property.ValueToSourceCode;

            ObjectDefinition baseType = GetBaseTypeObject();
            if (baseType == null)
                return @default;

            return baseType.GetKindPropertyValue(kindProperty, @default);
        }

        #endregion

        #region MinimalInit

        public void MinimalInit()
        {
            //guard so that it doesn't execute itself twice
            if (minimalInitRun)
                return;
            minimalInitRun = true;

            // ToList materializes the snapshot, so the insertions into Properties below do not
            // change this list.
            referedByNameProperties = Properties.Where(p => p.IsReferedByName).ToList();

            #region Previous value properties
            //the new value properties must be addded before ALL the properties of the object are initialized,
            //but after the referedByNameProperties are put in a list, so that they are not referred by name due to
            //the new property.
            if (!ModelDefinition.ForCompiler)
            {
                foreach (Property p in referedByNameProperties)
                {
                    // Each previous-value property is hidden, read-only and info-only, and is
                    // named by p.PreviousValuePropertyName. excludeFromSignature comes from the
                    // inequality test, so it is false only for the two placeholder-argument object
                    // ids.
                    Property oldNameProperty = new Property(System.Xml.Linq.XElement.Parse("<Property name='" + p.PreviousValuePropertyName + "' docName='' type='PreviousValue' isInfoOnly='true' isReadOnly='true' isUserVisible='false' excludeFromSignature='" + (ObjectId != ModelObjects.WebWidgets_PlaceholderArgument && ObjectId != ModelObjects.NRWebWidgets_PlaceholderArgument).ToSourceCode() + "' />"), p, this);
                    oldNameProperty.Init();
                    // Inserted right after its source property in Properties and AllProperties,
                    // keeping the pair adjacent. Unlike AddProperty, this does not touch
                    // AllPropertiesAndPlaceholders.
                    Properties.InsertAfter(oldNameProperty, p);
                    AllProperties.InsertAfter(oldNameProperty, p);
                    // Links the source property to its previous-value companion.
                    p.PreviousValueProperty = oldNameProperty;
                }
            }
            #endregion

            // Without an XML element there are no override sections to read, but the
            // previous-value properties above have already been added.
            if (elem == null)
                return;

            #region Name and Display name overrides
            // Display-name overrides are produced only outside compiler mode.
            if (!ModelDefinition.ForCompiler)
            {
                XElement xdisplayNameOverride = elem.Element("DisplayNameOverride");
                if (xdisplayNameOverride != null)
                {
                    // Non-empty element text is used verbatim as the override expression.
                    // Otherwise the attributes describe a composed expression.
                    if (!xdisplayNameOverride.Value.IsEmpty())
                        DisplayNameOverride = xdisplayNameOverride.Value;
                    else
                    {
                        string property = xdisplayNameOverride.GetString("property");
                        string prefix = xdisplayNameOverride.GetString("prefix");
                        string suffix = xdisplayNameOverride.GetString("suffix");
                        string defaultValue = xdisplayNameOverride.GetString("defaultValue");
                        string alternateProperty = xdisplayNameOverride.GetString("alternateProperty");
                        string alternatePrefix = xdisplayNameOverride.GetString("alternatePrefix");
                        string alternateSuffix = xdisplayNameOverride.GetString("alternateSuffix");
                        bool usePluralForm = xdisplayNameOverride.GetBoolean("usePluralForm");

                        // Constant names are FullNameWithoutInvalidChars plus a fixed suffix. For
                        // example, "Foo_Bar" yields "Foo_Bar_prefix", which is referenced as
                        // SpecificConstants.DisplayNames.Foo_Bar_prefix.
                        string prefixConstName = FullNameWithoutInvalidChars + "_prefix";
                        string prefixConstRef = "SpecificConstants.DisplayNames." + prefixConstName;

                        string suffixConstName = FullNameWithoutInvalidChars + "_suffix";
                        string suffixConstRef = "SpecificConstants.DisplayNames." + suffixConstName;

                        string alternatePrefixConstName = FullNameWithoutInvalidChars + "_alternatePrefix";
                        string alternatePrefixConstRef = "SpecificConstants.DisplayNames." + alternatePrefixConstName;

                        string alternateSuffixConstName = FullNameWithoutInvalidChars + "_alternateSuffix";
                        string alternateSuffixConstRef = "SpecificConstants.DisplayNames." + alternateSuffixConstName;

                        // Only non-empty texts are registered, so a reference is paired with a
                        // stored constant only when that text was given.
                        if (!prefix.IsEmpty())
                            ModelDefinition.DisplayNames.Add(prefixConstName, prefix);
                        if (!suffix.IsEmpty())
                            ModelDefinition.DisplayNames.Add(suffixConstName, suffix);
                        if (!alternatePrefix.IsEmpty())
                            ModelDefinition.DisplayNames.Add(alternatePrefixConstName, alternatePrefix);
                        if (!alternateSuffix.IsEmpty())
                            ModelDefinition.DisplayNames.Add(alternateSuffixConstName, alternateSuffix);

                        // Builds the fallback chain from the inside out. The quoted defaultValue,
                        // or base.DisplayName when it is empty, is wrapped by the
                        // alternateProperty expression, and that result is wrapped by the primary
                        // property's expression.
                        string displayNameOverrideString = defaultValue.IsEmpty() ? "base.DisplayName" : "\"" + defaultValue + "\"";
                        if (!alternateProperty.IsEmpty())
                            displayNameOverrideString = GetNameOverride(alternateProperty, displayNameOverrideString, alternatePrefix, alternatePrefixConstRef, alternateSuffix, alternateSuffixConstRef,
                                false, true, true, false, false, usePluralForm);

                        DisplayNameOverride = GetNameOverride(property, displayNameOverrideString, prefix, prefixConstRef, suffix, suffixConstRef,
                            false, true, true, false, false, usePluralForm);
                    }
                }
            }

            // Unlike display names, name overrides are processed in compiler mode too.
            XElement xnameOverride = elem.Element("NameOverride");
            if (xnameOverride != null)
            {
                // Literal text sets both name forms to the same value and clears the parent form
                // to an empty string.
                if (!xnameOverride.Value.IsEmpty())
                {
                    NameOverride = xnameOverride.Value;
                    CompilerNameOverride = NameOverride;
                    CompilerParentNameOverride = string.Empty;
                }
                else
                {
                    string property = xnameOverride.GetString("property");
                    bool useOriginalName = xnameOverride.GetBoolean("useOriginalName", false);
                    string prefix = xnameOverride.GetString("prefix");
                    string suffix = xnameOverride.GetString("suffix");
                    string defaultValue = xnameOverride.GetString("defaultValue");
                    string alternateProperty = xnameOverride.GetString("alternateProperty");
                    string alternatePrefix = xnameOverride.GetString("alternatePrefix");
                    string alternateSuffix = xnameOverride.GetString("alternateSuffix");
                    bool usePluralForm = xnameOverride.GetBoolean("usePluralForm");

                    string prefixConstName = FullNameWithoutInvalidChars + "_prefix";
                    string prefixConstRef = "SpecificConstants.Names." + prefixConstName;

                    string suffixConstName = FullNameWithoutInvalidChars + "_suffix";
                    string suffixConstRef = "SpecificConstants.Names." + suffixConstName;

                    string alternatePrefixConstName = FullNameWithoutInvalidChars + "_alternatePrefix";
                    string alternatePrefixConstRef = "SpecificConstants.Names." + alternatePrefixConstName;

                    string alternateSuffixConstName = FullNameWithoutInvalidChars + "_alternateSuffix";
                    string alternateSuffixConstRef = "SpecificConstants.Names." + alternateSuffixConstName;

                    if (!prefix.IsEmpty())
                        ModelDefinition.Names.Add(prefixConstName, prefix);
                    if (!suffix.IsEmpty())
                        ModelDefinition.Names.Add(suffixConstName, suffix);
                    if (!alternatePrefix.IsEmpty())
                        ModelDefinition.Names.Add(alternatePrefixConstName, alternatePrefix);
                    if (!alternateSuffix.IsEmpty())
                        ModelDefinition.Names.Add(alternateSuffixConstName, alternateSuffix);

                    // Set to true only when no properties affect the display name. In non-compiler
                    // mode it is passed to both the alternate and primary calls, but in compiler
                    // mode only to the alternate call.
                    var compilerUsePreviousValueConstant = this.propertiesThatAffectDisplayName.IsEmpty();
                    // For example, defaultValue "Item" gives the expression "\"Item\"", while an
                    // empty value gives base.Name.
                    string nameOverrideString = defaultValue.IsEmpty() ? "base.Name" : "\"" + defaultValue + "\"";
                    // Compiler mode inlines prefix and suffix as quoted literals instead of
                    // SpecificConstants references, and uses "null" in place of base.Name. The
                    // Names entries registered above are still added in this mode.
                    if (ModelDefinition.ForCompiler)
                    {
                        if (defaultValue.IsEmpty())
                            nameOverrideString = "null";
                        if (!alternateProperty.IsEmpty())
                            nameOverrideString = GetNameOverride(alternateProperty, nameOverrideString, alternatePrefix, "\"" + alternatePrefix + "\"", alternateSuffix, "\"" + alternateSuffix + "\"",
                                                                 true, false, compilerUsePreviousValueConstant, false, useOriginalName, usePluralForm);
                        // The primary property wraps the alternate-or-default fallback built just
                        // above, and the result becomes the compiler name.
                        CompilerNameOverride = GetNameOverride(property, nameOverrideString, prefix, "\"" + prefix + "\"", suffix, "\"" + suffix + "\"",
                                                                true, false, false, false, useOriginalName, usePluralForm);
                        // This call differs from the one above in the flag that selects the
                        // parent form, and it keeps null as its fallback.
                        CompilerParentNameOverride = GetNameOverride(property, "null", prefix, "\"" + prefix + "\"", suffix, "\"" + suffix + "\"",
                                                                        true, false, false, true, useOriginalName, usePluralForm);
                        // Returning here leaves NameOverride untouched in compiler mode.
                        return;
                    }
                    // Mirrors the display-name chain but references SpecificConstants.Names
                    // members and passes false for the third flag.
                    if (!alternateProperty.IsEmpty())
                        nameOverrideString = GetNameOverride(alternateProperty, nameOverrideString, alternatePrefix, alternatePrefixConstRef, alternateSuffix, alternateSuffixConstRef,
                                                             false, false, compilerUsePreviousValueConstant, false, useOriginalName, usePluralForm);
                    NameOverride = GetNameOverride(property, nameOverrideString, prefix, prefixConstRef, suffix, suffixConstRef,
                                                   false, false, compilerUsePreviousValueConstant, false, useOriginalName, usePluralForm);
                }
            }
            #endregion
        }

        #endregion

        void AddProperty(string xmlDefinition)
        {
            // XElement.Parse throws on malformed XML, so a bad definition fails before any list is
            // changed.
            Property property = new Property(XElement.Parse(xmlDefinition), this);
            property.Init();
            // Appended at the end of all three lists, unlike the positional insert used for
            // previous-value properties.
            Properties.Add(property);
            AllProperties.Add(property);
            AllPropertiesAndPlaceholders.Add(property);
        }
    }
}
