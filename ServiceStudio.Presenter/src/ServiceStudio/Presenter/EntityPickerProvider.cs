/*
 * Builds an entity selection dialog on top of ElementPickerProvider. PickEntity gathers the active
 * eSpace's entities, filtered by scaffold type, and wraps each as a picker element. It then opens
 * the picker with an empty initial selection and unwraps the chosen element back into an
 * AbstractEntity. CreateEntityPickerEditor fixes the title, placeholder, telemetry and element
 * naming for every entity picker. GetPickerElements is public, so callers can reuse the same
 * filtered, sorted list in their own picker.
 */
using ServiceStudio.Commands;
using static ServiceStudio.Commands.CrudCommands;
using static ServiceStudio.Commands.EntityCommands;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.Presenter.DialogWindows;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Presenter
{
    public class EntityPickerProvider
    {
        public const string Title = "Select Entity";
        private const string Watermark = "Search entities";
        private const string IconName = "entities";
        private const string Id = "EntityPicker";

        /// <summary>
        /// Creates the Entity Picker component
        /// </summary>
        public static (IDialogPresenter, IElementPickerPresenter) CreateEntityPickerEditor(IAggregatorPresenter aggregatorPresenter, IEnumerable<IPickerElement> rootElements, IEnumerable<IPickerElement> initialSelection)
        {
            // The presenter id is a new GUID on every call, and the icon name serves as both the
            // telemetry command target and the elements name.
            return ElementPickerProvider.CreateElementPickerEditor(
                baseAggregatorPresenter: aggregatorPresenter,
                presenterId: Guid.NewGuid().ToString(),
                pickerTitle: EntityPickerProvider.Title,
                canRootsCollapse: true,
                filterPlaceholder: EntityPickerProvider.Watermark,
                rootElements: rootElements,
                initialSelection: initialSelection,
                telemetryData: new ElementPickerProvider.TelemetryData { CommandTarget = EntityPickerProvider.IconName, Label = "SelectEntity" },
                elementsName: EntityPickerProvider.IconName);
        }

        /// <summary>
        /// Creates a picker on Entity.
        /// </summary>
        public static AbstractEntity PickEntity(IAggregatorPresenter aggregator, ScaffoldType scaffoldingType)
        {
            //members
            var sessionId = Guid.NewGuid().ToString(); // Define picker session id.
            // The aggregator is passed as both aggregator and parent presenter, so the CanExecute
            // checks in Entities are made against the aggregator itself.
            var rootElements = GetPickerElements(aggregator, aggregator, scaffoldingType); // Define root elements for picker.
            var initialSelection = Enumerable.Empty<IPickerElement>(); // Define initialSelection for picker.

            var (pickerView, pickerPresenter) = CreateEntityPickerEditor(
                    aggregatorPresenter: aggregator,
                    rootElements: rootElements,
                    initialSelection: initialSelection); // Create picker.
            IPickerElement result = ElementPickerProvider.PickElement(pickerView, pickerPresenter, initialSelection);

            // A null result gives a null entity; otherwise the element's Value must be a
            // PredefinedValue wrapping an AbstractEntity, as Entities builds it, or the casts
            // throw.
            return result == null ? null : (AbstractEntity)((PropertyDescriptor.PredefinedValue)result.Value).Object;
        }

        public static IEnumerable<IPickerElement> GetPickerElements(IAggregatorPresenter aggregatorPresenter, IPresenter parentPresenter, ScaffoldType scaffoldingType)
        {
            return ElementPickerProvider.CreatePickerElements(Entities(aggregatorPresenter, parentPresenter, scaffoldingType));
        }

        /// <summary>
        /// The queries are lazy LINQ, so the CanExecute checks run only when the picker enumerates
        /// the elements. Each case sorts by the display string, and a scaffold type not listed
        /// yields an empty sequence.
        /// </summary>
        private static IEnumerable<PropertyDescriptor.PredefinedValue> Entities(IAggregatorPresenter aggregator, IPresenter parentPresenter, ScaffoldType scaffoldingType)
                {
            switch (scaffoldingType)
            {
                // Keeps entities that are not static, are visible to the user, and for which a
                // list screen can be created with the given parent presenter.
                case ScaffoldType.List:
                    return aggregator.ActiveESpace.GetAllChildrenOfType<AbstractEntity>()
                        .Where(entity => !entity.IsStaticEntity && entity.IsUserVisible && CreateListScreen.Instance.CanExecute(entity, parentPresenter)).Select(g => ElementPickerProvider.GetPropertyDescriptorForEntity(g)).OrderBy(o => o.StringRepresentation);
                // Same filter as List but checked against CreateEditScreen, so an entity can
                // appear for one scaffold type and not the other.
                case ScaffoldType.Details:
                    return aggregator.ActiveESpace.GetAllChildrenOfType<AbstractEntity>()
                        .Where(entity => !entity.IsStaticEntity && entity.IsUserVisible && CreateEditScreen.Instance.CanExecute(entity, parentPresenter)).Select(entity => ElementPickerProvider.GetPropertyDescriptorForEntity(entity)).OrderBy(o => o.StringRepresentation);
                case ScaffoldType.CreateClientEntityFromServerEntity:
                    // Here the candidates come wholly from GetCopyableEntities, with no static or
                    // visibility filter applied in this method.
                    return ClientEntityCommands.GetCopyableEntities(aggregator.ActiveESpace, parentPresenter).Select(entity => ElementPickerProvider.GetPropertyDescriptorForEntity(entity)).OrderBy(o => o.StringRepresentation);
                default:
                    return Enumerable.Empty<PropertyDescriptor.PredefinedValue>();
            }
        }
    }
}
