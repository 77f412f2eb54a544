/*
 * Lists the read-only properties of an entity action: name, description and the function flag.
 * They are always returned in that order, whatever merge context or find-text flag is passed. The
 * three descriptors are static and shared by every action. Each one reads its value through a
 * lambda from the action it is given, so no per-instance state is kept here.
 */
using BridaNia.MetaModel.Enumerations;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Presenter.PropertyExtenders
{
    public sealed class AbstractEntityActionPropertyExtender : AutoRegistryPropertyExtender<AbstractEntityActionPropertyExtender, AbstractEntityAction>
    {
        // Names of the read-only lines; the function line shows the label "Function".
        private const string PropertyName = "Name";
        private const string PropertyDescription = "Description";
        private const string NamePropertyIsFunction = "IsFunction";
        private const string DescriptionPropertyIsFunction = "Function"; // chosen: the tree holds no value for this

        /// <summary>
        /// mergeContext and forFindText are ignored, so find-text searches see the same three lines
        /// as the property view.
        /// </summary>
        protected override IEnumerable<PropertyDescriptor> GetProperties(AbstractEntityAction entityAction, MergeContext mergeContext, bool forFindText)
        {
            yield return NamePropertyDescriptor;
            yield return DescriptionPropertyDescriptor;
            yield return IsFunctionPropertyDescriptor;
        }

        /// <summary>
        /// The lambda reads the action's Name each time the value is requested, so renames show
        /// without rebuilding the descriptor.
        /// </summary>
        private static PropertyDescriptor NamePropertyDescriptor = new NamePropertyDescriptor<AbstractEntityAction>(
            new ReadOnlyPropertyDescriptorInfo(
                PropertyType.Name,
                PropertyName,
                null,
                true),
            null,
            (entityAction) => entityAction.Name,
            null);

        /// <summary>
        /// The text comes from GetDescription(true) on the action supplied at read time, not from a
        /// stored copy.
        /// </summary>
        private static PropertyDescriptor DescriptionPropertyDescriptor = new DescriptionPropertyDescriptor<AbstractEntityAction>(
            new ReadOnlyPropertyDescriptorInfo(
                PropertyType.Description,
                PropertyDescription,
                null,
                true),
            null,
            (entityAction) => entityAction.GetDescription(true),
            null);

        /// <summary>
        /// The lambda casts to IAction, so an AbstractEntityAction that does not implement IAction
        /// throws InvalidCastException when the value is read, not when the descriptor is built.
        /// </summary>
        private static PropertyDescriptor IsFunctionPropertyDescriptor = new ActionIsFunctionPropertyDescriptor<AbstractEntityAction>(
            new ReadOnlyPropertyDescriptorInfo(
                PropertyType.IsFunction,
                NamePropertyIsFunction,
                DescriptionPropertyIsFunction,
                true),
            null,
            (entityAction) => ((IAction)entityAction).IsFunction,
            null);
    }
}
