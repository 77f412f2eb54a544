/*
 * Defines the section-position and descriptor-type enums used for data grid rows. Both enums use
 * None as zero.
 */
using System.Runtime.CompilerServices;

namespace ServiceStudio.View
{
    public enum DataGridSectionPositionType
    {
        None,
        Start,
        Middle,
        End
    }

    /// <summary>
    /// Members count up from None at 0 in declaration order, so reordering them changes their
    /// integer values.
    /// </summary>
    public enum DescriptorType
    {
        None,
        AssignProperty,
        ExtendedPropertyValue,
        NewArgumentProperty,
        ObjectSummaryProperty,
        SelfProperty,
        InfoProperty,
        CustomActionProperty,
        // chosen: the tree holds no value for this
        Argument,
        Assignment,
        EditableExpression,
        ExecutionItem,
        ExtendedExpression,
        Generic,
        Info,
        Placeholder
    }
}
