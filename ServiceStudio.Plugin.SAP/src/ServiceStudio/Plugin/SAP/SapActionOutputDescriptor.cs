/*
 * Describes an output parameter of an imported SAP remote function to the plugin host: it declares
 * the parameter's properties, keeps them all read-only and blocks copy-paste, and issues warnings
 * when the parameter is validated. GetPropertyDefinitions takes the six properties from
 * GetBasePropertyDefinitions and adds the ABAP type enum after them. Validate runs the base checks
 * first, then compares the ABAP type and decimal count against the parameter's Text type kind. The
 * concrete-type overrides point the host to ISapActionOutput and SapActionOutput.
 */
using BridaNia.Model.Plugins;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;
using System;
using System.Collections.Generic;
using System.Linq;
using static StringLookup;

namespace ServiceStudio.Plugin.SAP
{
    [CustomServiceStudioObject(Description = "Output parameter of an imported SAP remote function.", HasAddCommand = false, HasDependentProperties = true)]
    [CustomObject("{68420E29-CEDD-41F3-AA3E-73EDBD9A937B}")]
    public class SapActionOutputDescriptor : CustomActionOutputDescriptor<SapActionOutputDescriptor, SapActionDescriptor>
    {
        /// <summary>
        /// The ABAP type enum defaults to Integer, and its value table maps each of the 17 listed
        /// ABAP kinds to a localized display string.
        /// </summary>
        public static readonly EnumProperty<OriginalABAPType> OriginalABAPTypeProperty = new EnumProperty<OriginalABAPType>(GetString(9940), GetString(9927), OriginalABAPType.Integer, GetString(9846), GetString(9964), true, false, new EnumProperty<OriginalABAPType>.Values
        {
            { OriginalABAPType.Integer, GetString(9959) },
            { OriginalABAPType.Int1, GetString(9759) },
            { OriginalABAPType.Int2, GetString(9746) },
            { OriginalABAPType.Float, GetString(9737) },
            { OriginalABAPType.DecFloat16, GetString(9743) },
            { OriginalABAPType.DecFloat34, GetString(9784) },
            { OriginalABAPType.BCD, GetString(9781) },
            { OriginalABAPType.Char, GetString(9769) },
            { OriginalABAPType.Date, GetString(9772) },
            { OriginalABAPType.Numeric, GetString(9763) },
            { OriginalABAPType.Time, GetString(9819) },
            { OriginalABAPType.String, GetString(9822) },
            { OriginalABAPType.XString, GetString(9815) },
            { OriginalABAPType.Byte, GetString(9807) },
            { OriginalABAPType.Table, GetString(9794) },
            { OriginalABAPType.Structure, GetString(9848) },
            { OriginalABAPType.Class, GetString(9842) }
        });

        public static readonly BuiltInProperty DefaultValueProperty = new BuiltInProperty(GetString(9832), GetString(9964));

        /// <summary>
        /// The string properties default to an empty string.
        /// </summary>
        public static readonly StringProperty OriginalNameProperty = new StringProperty(GetString(9831), GetString(10130), null, GetString(10112), false, GetString(9964), "", true, false, false);
        public static readonly StringProperty OriginalDescriptionProperty = new StringProperty(GetString(10144), GetString(9964), null, GetString(10196), false, GetString(9964), "", true, false, false);
        public static readonly StringProperty OriginalTypeProperty = new StringProperty(GetString(10221), GetString(10008), null, GetString(9964), false, GetString(9964), "", true, false, false);
        /// <summary>
        /// Length and decimals default to 0 and accept any value from 0 to int.MaxValue.
        /// </summary>
        public static readonly IntegerProperty OriginalTypeLengthProperty = new IntegerProperty(GetString(10006), GetString(10043), GetString(9964), false, GetString(9964), 0, 0, int.MaxValue, false, false);
        public static readonly IntegerProperty OriginalTypeDecimalsProperty = new IntegerProperty(GetString(10030), GetString(10069), GetString(9964), false, GetString(9964), 0, 0, int.MaxValue, false, false);

        /// <summary>
        /// Returns true for every object and every property, so no imported value can be edited in
        /// the IDE.
        /// </summary>
        public override bool PropertyIsReadOnly(ICustomObject obj, Property property)
        {
            return true;
        }

        public override bool AllowsCopyPaste()
        {
            return false;
        }

        protected override IEnumerable<Property> GetPropertyDefinitions()
        {
            // Enumerable.Repeat with a count of 1 appends OriginalABAPTypeProperty exactly once,
            // after the six base properties, so the ABAP type is listed last.
            return GetBasePropertyDefinitions()
                .Concat(Enumerable.Repeat<Property>(OriginalABAPTypeProperty, 1));
        }
        public override void Validate(ICustomObject obj, IValidationMessageCreator validationMessageCreator)
        {
            base.Validate(obj, validationMessageCreator);
            ICustomActionOutput outputParameter = (ICustomActionOutput)obj;
            // Only the two DecFloat kinds need special handling here; every other kind falls
            // through to the decimals check below.
            switch (OriginalABAPTypeProperty.GetValue(obj))
            {
                // OS DecFloat is not really equivalent to ABAP DecFloat
                case OriginalABAPType.DecFloat16:
                case OriginalABAPType.DecFloat34:
                    {
                        // For a DecFloat parameter typed as Text, the method warns and returns at
                        // once. The decimals check is then skipped, so such a parameter gets at
                        // most one warning.
                        if (outputParameter.Type.TypeKind == TypeKind.Text)
                        {
                            validationMessageCreator.CreateWarningMessage(
                                GetString(11085),
                                GetString(11134)+((IModelObjectWithName)obj).Name+GetString(11124)+ OriginalABAPTypeProperty.GetValue(obj) + GetString(10385),
                                GetString(10249));
                            return;
                        }
                        break;
                    }
            }
            // The threshold is inclusive. A Text parameter with 8 decimals gets a warning and one
            // with 7 does not, and parameters of any non-Text type are never warned here.
            if (outputParameter.Type.TypeKind == TypeKind.Text && OriginalTypeDecimalsProperty.GetValue(obj) >= 8)
            {
                validationMessageCreator.CreateWarningMessage(
                                GetString(11085),
                                GetString(11134) + ((IModelObjectWithName)obj).Name + GetString(10255) + OriginalTypeDecimalsProperty.GetValue(obj) + GetString(10295),
                                GetString(10249));
            }
        }

        public override string GetHelpUrl(ICustomObject obj)
        {
            return GetString(10520);
        }

        /// <summary>
        /// The method is sealed, so subclasses cannot change these six properties or their order,
        /// and GetPropertyDefinitions relies on that order.
        /// </summary>
        protected sealed override IEnumerable<Property> GetBasePropertyDefinitions()
        {
            yield return DefaultValueProperty;
            yield return OriginalNameProperty;
            yield return OriginalDescriptionProperty;
            yield return OriginalTypeProperty;
            yield return OriginalTypeLengthProperty;
            yield return OriginalTypeDecimalsProperty;
        }

        public sealed override void OnPropertyUpdate(ICustomObject obj,
                                              Property property,
                                              object value,
                                              UpdateReason reason)
        {
            // Updates that arrive before the object is initialized are ignored.
            if (!obj.IsInitialized)
                return;
            ISapActionOutput element = (ISapActionOutput)obj;
        }

        public sealed override void ValidateProperty(ICustomObject obj,
                                              Property property,
                                              object value,
                                              IValidationMessageCreator validationMessageCreator)
        {
            ISapActionOutput element = (ISapActionOutput)obj;
        }

        public override Type ConcreteInterfaceType
        {
            get { return typeof(ISapActionOutput); }
        }

        public override Type ConcreteClassType
        {
            get { return typeof(SapActionOutput); }
        }

        /// <summary>
        /// The eSpace tree tab comes from the shared SapActionOutput kind instance, not from this
        /// descriptor.
        /// </summary>
        public override string GetESpaceTab()
        {
            return SapActionOutput.Kind.Instance.ESpaceTreeTab;
        }
    }
}
