/*
 * Edits a compound data type through a path of attribute names starting at its root type. It can
 * add, delete, retype or rename the attribute at that path, and each call returns an AbstractType.
 */
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.View;

namespace ServiceStudio.Presenter.CompoundDataTypes
{
    public interface ICompoundDataTypeService
    {
        AbstractType AddAttribute(AbstractType rootType, string[] pathToTargetType);

        AbstractType DeleteAttribute(AbstractType rootType, string[] pathToTargetType);

        AbstractType UpdateAttribute(AbstractType rootType, string[] pathToTargetType, AbstractType newAttributeType);

        /// <summary>
        /// Overload that renames rather than retypes.
        /// </summary>
        AbstractType UpdateAttribute(AbstractType rootType, string[] pathToTargetType, string newAttributeName);
    }
}
