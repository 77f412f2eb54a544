/*
 * Describes an SAP structure object owned by an SAP client. Two read-only properties record its
 * original name and its ABAP kind: table, structure or class. Every property reports as read-only,
 * copy and paste is refused, and the help link comes from message resources. The descriptor binds
 * to the ISapStructure interface and the SapStructure class, whose kind singleton provides the
 * tree tab. The update and validation hooks match property names against the same message strings
 * used when the properties are defined.
 */
using BridaNia.Model.Plugins;
using BridaNia.Internal.Db;
using BridaNia.RuntimeCommon;
using ServiceStudio.Plugin.SAP.Enumerations;
using ServiceStudio.Plugin.SAP.Utils;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model;
using System;
using System.Collections.Generic;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.ObjectKeys;
using TextWriter = System.IO.TextWriter;

namespace ServiceStudio.Plugin.SAP
{
    [CustomObject("{0F476CB9-A884-4C0C-AA59-EA68D2226CFF}")]
    [CustomServiceStudioObject(HasAddCommand = false,
        Description = "Structure used in input and output arguments of SAP remote functions.",
        CommandsInGroupOrder = 1)]
    public class SapStructureDescriptor : CustomStructureDescriptor<SapStructureDescriptor, SapClientDescriptor>
    {
        /// <summary>
        /// The original name is optional, read-only and defaults to the plugin's empty marker.
        /// </summary>
        public static readonly StringProperty OriginalNameProperty = new StringProperty(
            name: Messages.SapStructureMetaInfoPropertyName,
            displayName: Messages.SapStructureMetaInfoPropertyName,
            description: Messages.SapStructureMetaInfoPropertyDescription,
            mandatory: false,
            defaultValue: Constants.SAP_EMPTY_VALUE,
            isReadOnly: true);

        /// <summary>
        /// Defaults to Structure, and only Table, Structure and Class have display messages. The
        /// trailing lambda returns true for any object and value, and the last argument is null.
        /// </summary>
        public static readonly EnumProperty<OriginalABAPStructureType> OriginalABAPStructureTypeProperty = new EnumProperty<OriginalABAPStructureType>(
            Messages.SapStructureMetaInfoPropertyOriginalABAPStructureTypeName,
            Messages.SapStructureMetaInfoPropertyOriginalABAPStructureTypeDescription,
            OriginalABAPStructureType.Structure,
            StringLookup.GetString(3625),
            Constants.SAP_EMPTY_VALUE,
            true,
            false,
            new EnumProperty<OriginalABAPStructureType>.Values()
            {
                { OriginalABAPStructureType.Table, Messages.SapStructureMetaInfoPropertyOriginalABAPStructureTypeTable },
                { OriginalABAPStructureType.Structure, Messages.SapStructureMetaInfoPropertyOriginalABAPStructureTypeStructure },
                { OriginalABAPStructureType.Class, Messages.SapStructureMetaInfoPropertyOriginalABAPStructureTypeClass }
            },
            (icustomObject, type) => true,
            null
        );

        /// <summary>
        /// Every property reads as read-only, regardless of the object or property passed in.
        /// </summary>
        public override bool PropertyIsReadOnly(ICustomObject obj, Property property)
        {
            return true;
        }

        public override bool AllowsCopyPaste()
        {
            return false;
        }

        public override string GetHelpUrl(ICustomObject obj)
        {
            return Messages
                .UrlSapStructure;
        }

        /// <summary>
        /// Sealed; yields the name before the ABAP structure type, which fixes their order in the
        /// property list.
        /// </summary>
        protected sealed override IEnumerable<Property> GetBasePropertyDefinitions()
        {
            yield return OriginalNameProperty;
            yield return OriginalABAPStructureTypeProperty;
        }

        public sealed override void OnPropertyUpdate(ICustomObject obj, Property property, Object value, UpdateReason reason)
        {
            // Uninitialized objects return early. For the rest, the cast requires ISapStructure,
            // and both branches below are empty, so a matching name leads to no change.
            if (!obj.IsInitialized) return;
            var structure = (ISapStructure)obj;

#pragma warning disable S1066
            // Names are compared with the message strings used to define the properties, so the
            // branches stay matched if those messages change.
            if (property.Name == Messages.SapStructureMetaInfoPropertyName)
            {
            }
#pragma warning restore S1066
            else if (property.Name == Messages.SapStructureMetaInfoPropertyOriginalABAPStructureTypeName)
            {
            }
        }

        public sealed override void ValidateProperty(ICustomObject obj, Property property, Object value,
        IValidationMessageCreator validationMessageCreator)
        {
            // Same shape as OnPropertyUpdate but without the initialization guard; no branch
            // produces a validation message.
            var structure = (ISapStructure)obj;

#pragma warning disable S1066
            if (property.Name == Messages.SapStructureMetaInfoPropertyName)
            {
            }
#pragma warning restore S1066
            else if (property.Name == Messages.SapStructureMetaInfoPropertyOriginalABAPStructureTypeName)
            {
            }
        }

        /// <summary>
        /// The interface and class the framework uses for model objects described here.
        /// </summary>
        public override Type ConcreteInterfaceType => typeof(ISapStructure);

        public override Type ConcreteClassType => typeof(SapStructure);

        /// <summary>
        /// Takes the tree tab from the SapStructure kind singleton, keeping the descriptor and the
        /// model in agreement.
        /// </summary>
        public override String GetESpaceTab()
        {
            return SapStructure.Kind.Instance.ESpaceTreeTab;
        }
    }
}
