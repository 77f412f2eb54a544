/*
 * Describes an input parameter of an imported remote function for the plugin host. It declares the
 * parameter's properties: two inherited built-ins, five hidden read-only properties that record
 * the source parameter's name, description, type, length and decimals, and an enum holding the
 * source ABAP type. Every property is reported read-only, and copy/paste is refused. Validate
 * reads the recorded ABAP type, the parameter's data type and the recorded decimals together, and
 * emits warnings where the mapped type may not hold the source values. All of these property
 * objects are static and shared by every parameter instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;
using BridaNia.Model.Plugins;

namespace ServiceStudio.Plugin.SAP
{
    [CustomServiceStudioObject(HasDependentProperties = true, HasAddCommand = false, Description = "Input parameter of an imported SAP remote function.")]
    [CustomObject("{2576AA06-1379-4C36-BF86-86B73F103F91}")]
    public class SapActionInputDescriptor : CustomActionInputDescriptor<SapActionInputDescriptor, SapActionDescriptor>
    {
        /// <summary>
        /// Each enum member is paired with its display label, so DecFloat34 shows as "Decimal Float
        /// 34 digits". Integer is the default when nothing is recorded. Validate reads this value
        /// to pick its warning branch.
        /// </summary>
        public static readonly EnumProperty<OriginalABAPType> OriginalABAPTypeProperty = new EnumProperty<OriginalABAPType>(
            "OriginalABAPType",
            "Original SAP Type",
            OriginalABAPType.Integer,
            "",
            predefinedValues: new EnumProperty<OriginalABAPType>.Values
            {
                { OriginalABAPType.Integer, "Integer" },
                { OriginalABAPType.Int1,    "Int1" },
                { OriginalABAPType.Int2,    "Int2" },
                { OriginalABAPType.Float,   "Float" },
                { OriginalABAPType.DecFloat16, "Decimal Float 16 digits" },
                { OriginalABAPType.DecFloat34,   "Decimal Float 34 digits" },
                { OriginalABAPType.BCD, "BCD" },
                { OriginalABAPType.Char, "Char" },
                { OriginalABAPType.Date, "Date" },
                { OriginalABAPType.Numeric, "Numeric" },
                { OriginalABAPType.Time, "Time" },
                { OriginalABAPType.String, "String" },
                { OriginalABAPType.XString, "XString" },
                { OriginalABAPType.Byte, "Byte" },
                { OriginalABAPType.Table, "Table" },
                { OriginalABAPType.Structure, "Structure" },
                { OriginalABAPType.Class, "Class" }
            });

        /// <summary>
        /// Returns true whatever object or property is passed, so the inherited IsMandatory and
        /// DefaultValue are locked as well as the Original* ones.
        /// </summary>
        public override bool PropertyIsReadOnly(ICustomObject obj, Property property)
        {
            return true; // Prevent original name/description from being changed in the UI.
        }

        /// <summary>
        /// Refusing copy/paste keeps a parameter tied to the import it came from, since no copy can
        /// be made of it.
        /// </summary>
        public override bool AllowsCopyPaste()
        {
            return false;
        }

        /// <summary>
        /// Produces the seven base properties in their declared order, then
        /// OriginalABAPTypeProperty last, for eight in all.
        /// </summary>
        protected override IEnumerable<Property> GetPropertyDefinitions()
        {
            return GetBasePropertyDefinitions().Concat(new[] { OriginalABAPTypeProperty });
        }

        /// <summary>
        /// Checks run in a fixed order: base validation first, then the decimal-float case, which
        /// ends the method, and only then the decimal-digit limit.
        /// </summary>
        public override void Validate(ICustomObject obj, IValidationMessageCreator validationMessageCreator)
        {
            base.Validate(obj, validationMessageCreator);

            // The cast gives access to Type. Only its TypeKind is used, to decide whether the
            // parameter maps to a decimal.
            var thisObj = (ICustomActionInput)obj;

            // A decimal-float source returns here whatever its decimals are. For example,
            // DecFloat16 mapped to a Decimal with 20 recorded decimals gets the length warning
            // only, never the digit warning. A decimal-float mapped to a non-decimal type gets no
            // warning at all.
            if (OriginalABAPTypeProperty.GetValue(obj) is OriginalABAPType.DecFloat16 or OriginalABAPType.DecFloat34)
            {
                if (thisObj.Type.TypeKind == TypeKind.Decimal)
                    validationMessageCreator.CreateWarningMessage(SapPluginDescriptor.SapWarningMessageTitle,
                        "Parameter '" + obj.Name + "': BridaNia decimal types (Decimal, Currency) are equivalent to SAP Deciamal Float 16 and Decimal Float 34 only when their respective lengths are 16 and 34 bytes.",
                        FormatErrorHelpUrl);
                return;
            }
            // Any other source type mapped to a non-decimal kind gets no further checks.
            if (thisObj.Type.TypeKind != TypeKind.Decimal)
                return;
            // Defaults to 0 when no decimals were recorded, which stays under the threshold and
            // raises nothing.
            var decimals = OriginalTypeDecimalsProperty.GetValue(obj);
            // Eight is the largest number of decimal digits the warning text says an BridaNia
            // decimal holds. A value of exactly 8 passes; with decimals = 10 the warning reports
            // 10.
            const int DecimalThreshold = 8;
            if (decimals > DecimalThreshold)
                validationMessageCreator.CreateWarningMessage(SapPluginDescriptor.SapWarningMessageTitle,
                    "Parameter '" + obj.Name + "': an BridaNia decimal type only holds a maximum of 8 decimal digits while the parameter hold " + decimals.ToString() + " decimals.",
                    FormatErrorHelpUrl);
        }

        /// <summary>
        /// The same plugin description page is returned for every parameter, whatever its state.
        /// </summary>
        public override string GetHelpUrl(ICustomObject obj)
        {
            return SapPluginDescriptor.PluginDescriptionUrl;
        }

        /// <summary>
        /// Being sealed, this method fixes the base property list and its order for any subclass.
        /// GetPropertyDefinitions appends to exactly these seven.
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

        public sealed override void OnPropertyUpdate(ICustomObject obj, Property property, object value, UpdateReason reason)
        {
            if (!obj.IsInitialized)
                return;
            var thisObj = (ISapActionInput)obj;
            var propName = property.Name;
            switch (propName)
            {
                case PropertyNameHelpUrl:
                    break;
                case PropertyNameName:
                    break;
                case PropertyNameIsMandatory:
                    break;
                case PropertyNameDefaultValue:
                    break;
                case PropertyNameType:
                    break;
                case PropertyNameDescription:
                    break;
                case PropertyNameOriginalName:
                    break;
                case PropertyNameOriginalDescription:
                    break;
                case PropertyNameOriginalType:
                    break;
                case PropertyNameOriginalTypeLength:
                    break;
                case PropertyNameOriginalTypeDecimals:
                    break;
            }
        }

        public sealed override void ValidateProperty(ICustomObject obj, Property property, object value, IValidationMessageCreator validationMessageCreator)
        {
            var thisObj = (ISapActionInput)obj;
            var propName = property.Name;
            switch (propName)
            {
                case PropertyNameHelpUrl:
                    break;
                case PropertyNameName:
                    break;
                case PropertyNameIsMandatory:
                    break;
                case PropertyNameDefaultValue:
                    break;
                case PropertyNameType:
                    break;
                case PropertyNameDescription:
                    break;
                case PropertyNameOriginalName:
                    break;
                case PropertyNameOriginalDescription:
                    break;
                case PropertyNameOriginalType:
                    break;
                case PropertyNameOriginalTypeLength:
                    break;
                case PropertyNameOriginalTypeDecimals:
                    break;
            }
        }
        private string GetHelpUrl(ISapActionInput obj)
        {
            return GetHelpUrl((ICustomObject)obj);
        }
        private string GetHelpUrlForProperties(ISapActionInput obj, string property)
        {
            return GetHelpUrlForProperties((ICustomObject)obj, property);
        }

        /// <summary>
        /// The host's objects for this descriptor are expected to implement ISapActionInput. The
        /// casts in OnPropertyUpdate and ValidateProperty rely on that.
        /// </summary>
        public override Type ConcreteInterfaceType => typeof(ISapActionInput);
        public override Type ConcreteClassType => typeof(SapActionInput);

        /// <summary>
        /// The tab comes from the singleton Kind of SapActionInput, so the descriptor and the model
        /// class name the same tab.
        /// </summary>
        public override string GetESpaceTab()
        {
            return SapActionInput.Kind.Instance.ESpaceTreeTab;
        }

        private const string VersionInformation = "17254";

        // Names of the properties of a SAP action input, as OnPropertyUpdate and ValidateProperty
        // compare them; the Original* properties are declared under these names below.
        private const string PropertyNameHelpUrl = "HelpUrl"; // chosen: the tree holds no value for this
        private const string PropertyNameName = "Name"; // chosen: the tree holds no value for this
        private const string PropertyNameIsMandatory = "IsMandatory"; // chosen: the tree holds no value for this
        private const string PropertyNameDefaultValue = "DefaultValue"; // chosen: the tree holds no value for this
        private const string PropertyNameType = "Type"; // chosen: the tree holds no value for this
        private const string PropertyNameDescription = "Description"; // chosen: the tree holds no value for this
        private const string PropertyNameOriginalName = "OriginalName"; // chosen: the tree holds no value for this
        private const string PropertyNameOriginalDescription = "OriginalDescription"; // chosen: the tree holds no value for this
        private const string PropertyNameOriginalType = "OriginalType"; // chosen: the tree holds no value for this
        private const string PropertyNameOriginalTypeLength = "OriginalTypeLength"; // chosen: the tree holds no value for this
        private const string PropertyNameOriginalTypeDecimals = "OriginalTypeDecimals"; // chosen: the tree holds no value for this

        /// <summary>
        /// Help page of the type-mapping warnings of Validate.
        /// </summary>
        private const string FormatErrorHelpUrl = SapPluginDescriptor.PluginDescriptionUrl; // chosen: the tree holds no value for this

        /// <summary>
        /// The names are the shared constants, so property.Name comparisons in the switches match
        /// these built-ins. The true argument is the flag marked as inherited.
        /// </summary>
        public static readonly BuiltInProperty IsMandatoryProperty = new BuiltInProperty(
            PropertyNameIsMandatory,
            "",
            true	/* inherited */);

        public static readonly BuiltInProperty DefaultValueProperty = new BuiltInProperty(
            PropertyNameDefaultValue,
            "",
            true	/* inherited */);

        /// <summary>
        /// This property is hidden from the properties panel and read-only, with a null default, so
        /// it holds a value only once something writes the source name.
        /// </summary>
        public static readonly StringProperty OriginalNameProperty = new StringProperty(
            PropertyNameOriginalName,
            "Original Parameter Name",
            null,
            "Original name on the SAP side",
            shownInProperties: false,
            isReadOnly: true);

        /// <summary>
        /// This one has an empty label like the built-ins and stays hidden and read-only. It
        /// carries the source description beside the editable Description.
        /// </summary>
        public static readonly StringProperty OriginalDescriptionProperty = new StringProperty(
            PropertyNameOriginalDescription,
            "",
            null,
            "Original parameter description",
            shownInProperties: false,
            isReadOnly: true);

        /// <summary>
        /// This holds the source type as free text, separate from OriginalABAPTypeProperty.
        /// Validate reads the enum and never this string.
        /// </summary>
        public static readonly StringProperty OriginalTypeProperty = new StringProperty(
            PropertyNameOriginalType,
            "Original SAP Type",
            null,
            "",
            shownInProperties: false,
            isReadOnly: true);

        /// <summary>
        /// Lengths are limited to the range 0 to Int32.MaxValue, with 0 as the default, so a
        /// negative length is outside the allowed range.
        /// </summary>
        public static readonly IntegerProperty OriginalTypeLengthProperty = new IntegerProperty(
            PropertyNameOriginalTypeLength,
            "Original Type Length",
            "",
            shownInProperties: false,
            defaultValue: 0,
            minValue: 0,
            maxValue: Int32.MaxValue);

        /// <summary>
        /// Validate reads this value against its limit of 8 for decimal-kind parameters. With the
        /// default of 0, an unset value never warns.
        /// </summary>
        public static readonly IntegerProperty OriginalTypeDecimalsProperty = new IntegerProperty(
            PropertyNameOriginalTypeDecimals,
            "Original Type Decimals",
            "",
            shownInProperties: false,
            defaultValue: 0,
            minValue: 0,
            maxValue: Int32.MaxValue);
    }
}
