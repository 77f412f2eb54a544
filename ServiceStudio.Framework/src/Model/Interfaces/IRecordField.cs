/*
 * Record field exposing the attribute's name, its type and its previous type.
 */
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model.Interfaces
{
    public interface IRecordField : IObject
    {
        PreviousValue AttributePreviousType { get; }
        string AttributeName { get; }
        AbstractType AttributeType { get; }
    }
}
