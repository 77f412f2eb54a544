/*
 * Defines how one attribute of an SAP structure is shown and checked in the editor. Static
 * property definitions hold the attribute's original ABAP metadata, every property is reported
 * read-only, and Validate warns when a Decimal-typed attribute is paired with a source type or
 * decimal count it flags. GetPropertyDefinitions appends the ABAP type enum after the seven
 * properties that GetBasePropertyDefinitions yields. Property updates and per-property validation
 * run through name-matching switches. The descriptor is bound to the ISapStructureAttribute
 * interface and the SapStructureAttribute class, and that class's kind singleton also supplies the
 * tree tab.
 */
using BridaNia.Model.Plugins;
using BridaNia.Internal.Db;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Plugin.SAP.Enumerations;
using ServiceStudio.Plugin.SAP.Utils;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;
using System;
using System.Collections.Generic;
using System.Linq;
using TextWriter = System.IO.TextWriter;

namespace ServiceStudio.Plugin.SAP
{
    [CustomObject("{DAF650E9-DAF3-437D-AED4-22A7C20CDAA3}")]
    [CustomServiceStudioObject(HasAddCommand = false,
        Description = "Attribute of structure used in input and output arguments of SAP remote functions.",
        CommandsInGroupOrder = 1)]
    public class SapStructureAttributeDescriptor : CustomStructureAttributeDescriptor<SapStructureAttributeDescriptor, SapStructureDescriptor>
    {
        /// <summary>
        /// Enum property for the attribute's ABAP type, defaulting to Unknown. The Values table
        /// pairs each of the seventeen listed ABAP types with its display message, and Unknown has
        /// no entry in it.
        /// </summary>
        public static readonly EnumProperty<OriginalABAPType> OriginalABAPTypeProperty =
            new EnumProperty<OriginalABAPType>(
                 Messages.SapStructureAttributeMetaInfoOriginalABAPTypeName,
                 Messages.SapStructureAttributeMetaInfoOriginalABAPTypeDescription,
                 OriginalABAPType.Unknown,
                 StringLookup.GetString(3367),
                 Constants.SAP_EMPTY_VALUE,
                 true,
                 false,
                 new EnumProperty<OriginalABAPType>.Values()
                 {
                    { OriginalABAPType.Integer, Messages.SapStructureAttributeMetaInfoOriginalABAPTypeInteger},
                    { OriginalABAPType.Int1, Messages.SapStructureAttributeMetaInfoOriginalABAPTypeInt1},
                    { OriginalABAPType.Int2, Messages.SapStructureAttributeMetaInfoOriginalABAPTypeInt2},
                    { OriginalABAPType.Float, Messages.SapStructureAttributeMetaInfoOriginalABAPTypeFloat},
                    { OriginalABAPType.DecFloat16, Messages.SapStructureAttributeMetaInfoOriginalABAPTypeDecFloat16},
                    { OriginalABAPType.DecFloat34, Messages.SapStructureAttributeMetaInfoOriginalABAPTypeDecFloat34},
                    { OriginalABAPType.BCD, Messages.SapStructureAttributeMetaInfoOriginalABAPTypeBCD},
                    { OriginalABAPType.Char, Messages.SapStructureAttributeMetaInfoOriginalABAPTypeChar},
                    { OriginalABAPType.Date, Messages.SapStructureAttributeMetaInfoOriginalABAPTypeDate},
                    { OriginalABAPType.Numeric, Messages.SapStructureAttributeMetaInfoOriginalABAPTypeNumeric},
                    { OriginalABAPType.Time, Messages.SapStructureAttributeMetaInfoOriginalABAPTypeTime},
                    { OriginalABAPType.String, Messages.SapStructureAttributeMetaInfoOriginalABAPTypeString},
                    { OriginalABAPType.XString, Messages.SapStructureAttributeMetaInfoOriginalABAPTypeXString},
                    { OriginalABAPType.Byte, Messages.SapStructureAttributeMetaInfoOriginalABAPTypeByte},
                    { OriginalABAPType.Table, Messages.SapStructureAttributeMetaInfoOriginalABAPTypeTable},
                    { OriginalABAPType.Structure, Messages.SapStructureAttributeMetaInfoOriginalABAPTypeStructure},
                    { OriginalABAPType.Class, Messages.SapStructureAttributeMetaInfoOriginalABAPTypeClass}
                 }
             );

        /// <summary>
        /// The two built-in properties are identified only by name. They come first in the base
        /// property list and get no special handling in the update or validation switches.
        /// </summary>
        public static readonly BuiltInProperty IsMandatoryProperty = new BuiltInProperty(
            name: Messages.SapStructureAttributeMetaInfoPropertyIsMandatoryName);

        public static readonly BuiltInProperty DefaultValueProperty = new BuiltInProperty(
            name: Messages.SapStructureAttributeMetaInfoPropertyDefaultValueName);

        /// <summary>
        /// The original name, description and type strings are optional, marked read-only and
        /// default to the plugin's empty marker, so the editor shows them without letting users
        /// change them.
        /// </summary>
        public static readonly StringProperty OriginalNameProperty = new StringProperty(
            name: Messages.SapStructureAttributeMetaInfoPropertyOriginalNameName,
            displayName: Messages.SapStructureAttributeMetaInfoPropertyOriginalNameName,
            description: Messages.SapStructureAttributeMetaInfoPropertyOriginalNameDescription,
            mandatory: false,
            defaultValue: Constants.SAP_EMPTY_VALUE,
            isReadOnly: true);

        public static readonly StringProperty OriginalDescriptionProperty = new StringProperty(
            name: Messages.SapStructureAttributeMetaInfoPropertyOriginalDescriptionName,
            displayName: Messages.SapStructureAttributeMetaInfoPropertyOriginalDescriptionName,
            description: Messages.SapStructureAttributeMetaInfoPropertyOriginalDescriptionDescription,
            mandatory: false,
            defaultValue: Constants.SAP_EMPTY_VALUE,
            isReadOnly: true);

        public static readonly StringProperty OriginalTypeProperty = new StringProperty(
            name: Messages.SapStructureAttributeMetaInfoPropertyOriginalTypeName,
            displayName: Messages.SapStructureAttributeMetaInfoPropertyOriginalTypeName,
            description: Messages.SapStructureAttributeMetaInfoPropertyOriginalTypeDescription,
            mandatory: false,
            defaultValue: Constants.SAP_EMPTY_VALUE,
            isReadOnly: true);

        /// <summary>
        /// Length and decimal count of the source type, held as integer properties. Validate reads
        /// OriginalTypeDecimalsProperty back to flag decimal counts of 8 or more.
        /// </summary>
        public static readonly IntegerProperty OriginalTypeLengthProperty = new IntegerProperty(
            Messages.SapStructureAttributeMetaInfoPropertyOriginalTypeLengthName,
            Messages.SapStructureAttributeMetaInfoPropertyOriginalTypeLengthDescription,
            "",
            false,
            Constants.SAP_EMPTY_VALUE,
            0,
            0,
            int.MaxValue,
            false,
            false
        );

        public static readonly IntegerProperty OriginalTypeDecimalsProperty = new IntegerProperty(
            Messages.SapStructureAttributeMetaInfoPropertyOriginalTypeDecimalsName,
            Messages.SapStructureAttributeMetaInfoPropertyOriginalTypeDecimalsDescription,
            "",
            false,
            Constants.SAP_EMPTY_VALUE,
            0,
            0,
            int.MaxValue,
            false,
            false
        );

        /// <summary>
        /// Answers true for every property, so none of this attribute's values can be changed in
        /// the editor, the two built-in ones included.
        /// </summary>
        public override bool PropertyIsReadOnly(ICustomObject obj, Property property)
        {
            return true;
        }

        /// <summary>
        /// Concatenates the seven base properties with the ABAP type enum. That gives eight
        /// properties in a fixed order, with OriginalABAPType last.
        /// </summary>
        protected override IEnumerable<Property> GetPropertyDefinitions()
        {
            return GetBasePropertyDefinitions().Concat(new Property[] { OriginalABAPTypeProperty });
        }
        /// <summary>
        /// Copy and paste of attributes is refused for every instance.
        /// </summary>
        public override bool AllowsCopyPaste()
        {
            return false;
        }

        public override void Validate(ICustomObject obj, IValidationMessageCreator validationMessageCreator)
        {
            // Base validation runs first, so its messages come before the SAP-specific warnings
            // below.
            base.Validate(obj, validationMessageCreator);
            var sapStructureAttribute = (ICustomStructureAttribute)obj;
            var originalABAPType = OriginalABAPTypeProperty.GetValue(obj);
            // A DecFloat16 or DecFloat34 source type on a Decimal attribute gets one warning and
            // then returns, so the decimals check below never fires for it as well. On any other
            // type kind these source types fall through, and the next check adds nothing because
            // it also requires Decimal.
            if (originalABAPType == OriginalABAPType.DecFloat16 || originalABAPType == OriginalABAPType.DecFloat34)
            {
                if (sapStructureAttribute.Type.TypeKind == BridaNia.Model.Plugins.TypeKind.Decimal)
                {
                    validationMessageCreator.CreateWarningMessage(StringLookup.GetString(3682), $"{Messages.SapStructureAttributeMetaInfoBadTypeRegex}: {obj.Name} -> {OriginalABAPTypeProperty.GetValue(obj)}{StringLookup.GetString(4000)}", Messages.SapStructureAttributeMetaInfoBadTypeRegexShort);
                    return;
                }
            }
            // Any other Decimal attribute warns when its decimal count is 8 or more. For example,
            // 10 decimals yields a warning naming the attribute and the count, while 7 yields
            // none.
            if (sapStructureAttribute.Type.TypeKind == BridaNia.Model.Plugins.TypeKind.Decimal &&
                OriginalTypeDecimalsProperty.GetValue(obj) >= 8)
            {
                validationMessageCreator.CreateWarningMessage(StringLookup.GetString(3682), $"{Messages.SapStructureAttributeMetaInfoBadTypeRegex}: {obj.Name} Dec = {OriginalTypeDecimalsProperty.GetValue(obj)}{StringLookup.GetString(3910)}", Messages.SapStructureAttributeMetaInfoBadTypeRegexShort);
            }
        }
        public override string GetHelpUrl(ICustomObject obj)
        {
            return Messages.UrlSapStructureAttribute;
        }
        
        /// <summary>
        /// Sealed, so subclasses cannot change the base set. Yields the two built-in properties and
        /// then the five original-metadata properties, lazily, each time the sequence is
        /// enumerated.
        /// </summary>
        protected sealed override IEnumerable<Property> GetBasePropertyDefinitions()
        {
            yield return IsMandatoryProperty;
            yield return DefaultValueProperty;
            yield return OriginalNameProperty;
            yield return OriginalDescriptionProperty;
            yield return OriginalTypeProperty;
            yield return OriginalTypeLengthProperty;
            yield return OriginalTypeDecimalsProperty;
        }

        public sealed override void OnPropertyUpdate(ICustomObject obj, Property property, Object value, UpdateReason reason)
        {
            // Objects still being initialized return before the cast. For any other object, the
            // cast requires ISapStructureAttribute and throws InvalidCastException if the object
            // is not one.
            if (!obj.IsInitialized) return;
            var sapStructureAttribute = (ISapStructureAttribute)obj;

            // Every case breaks without acting, so a property change has no side effect here
            // beyond the guard and cast above.
            switch (property.Name)
            {
#pragma warning disable S108
                case "IsMandatory":
                    {
                        break;
                    }
                case "DefaultValue":
                    {
                        break;
                    }
                case "OriginalName":
                    {
                        // Read only property
                        break;
                    }
                case "OriginalDescription":
                    {
                        // Read only property
                        break;
                    }
                case "OriginalType":
                    {
                        // Read only property
                        break;
                    }
                case "OriginalTypeLength":
                    {
                        // Read only property
                        break;
                    }
                case "OriginalTypeDecimals":
                    {
                        // Read only property
                        break;
                    }
#pragma warning restore S108
            }
        }

        public sealed override void ValidateProperty(ICustomObject obj, Property property, Object value,
        IValidationMessageCreator validationMessageCreator)
        {
            // Follows the same switch as OnPropertyUpdate but without the initialization guard.
            // Every case breaks, so no message is ever created for a single property;
            // attribute-level checks happen in Validate.
            var sapStructureAttribute = (ISapStructureAttribute)obj;

            switch (property.Name)
            {
                case "IsMandatory":
                    {
                        break;
                    }
                case "DefaultValue":
                    {
                        break;
                    }
                case "OriginalName":
                    {
                        // Read only property
                        break;
                    }
                case "OriginalDescription":
                    {
                        // Read only property
                        break;
                    }
                case "OriginalType":
                    {
                        // Read only property
                        break;
                    }
                case "OriginalTypeLength":
                    {
                        // Read only property
                        break;
                    }
                case "OriginalTypeDecimals":
                    {
                        // Read only property
                        break;
                    }
            }
        }

        /// <summary>
        /// These two types tell the plugin framework which interface and which concrete model class
        /// back objects of this descriptor.
        /// </summary>
        public override Type ConcreteInterfaceType => typeof(ISapStructureAttribute);

        public override Type ConcreteClassType => typeof(SapStructureAttribute);

        /// <summary>
        /// Reads the tree tab from the SapStructureAttribute kind singleton, so the descriptor and
        /// the model report the same placement.
        /// </summary>
        public override String GetESpaceTab()
        {
            return SapStructureAttribute.Kind.Instance.ESpaceTreeTab;
        }
    }
}
