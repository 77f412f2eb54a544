/*
 * A typed entity attribute that is also a structure field; its setters configure default value,
 * length, decimals, mandatory and auto-number flags, delete rule, and referenced entity.
 */
using BridaNia.Model;

namespace ServiceStudio.PluginAPI.Model.Integration
{
    public interface ICustomEntityAttribute : ICustomObjectWithType, IStructureField, IModelObjectWithDescription
    {
        void SetDefaultValue(string value);

        void SetLength(int value);

        void SetDecimals(int value);

        void SetMandatory(bool value);

        void SetAutoNumber(bool value);

        void SetDeleteRule(string value);

        void SetReferenceType(ICustomEntity referencedEntity);
    }
}
