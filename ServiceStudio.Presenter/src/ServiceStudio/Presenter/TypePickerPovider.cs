/*
 * Builds a type picker for an object's type property and applies quick list, record and basic-type
 * choices to the compound data type tree. GetPickerElements sorts the property's predefined values
 * into groups. CreateTypePickerPresenter wraps those groups in an element picker editor, and
 * PickType shows it and turns the chosen element back into an AbstractType. The
 * OnSelect…Suggestion handlers pass a factory for the new type to UpdateType, which runs the
 * change inside a Command and returns the selection that follows it. Except for the
 * JSONDeserialize path, the handlers read the aggregator's CompoundDataTypeTreeService and expect
 * it to hold exactly one root node.
 */
using ServiceStudio.BuiltInBehaviors;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter.CompoundDataTypes;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.View;
using System;
using System.Linq;
using System.Collections.Generic;
using ServiceStudio.Telemetry;
using static ServiceStudio.Telemetry.TelemetryConstants;
using BridaNia.RuntimeCommon;
using ServiceStudio.Properties;

namespace ServiceStudio.Presenter
{
    public class TypePickerPovider
    {
        private const string ListErrorMessage = "'{0}' Attribute Data Type";
        private const string ListElementErrorMessage = "'{0}' Attribute List Element Type";
        private const string DataErrorMessage = "'{0}' Data Type";
        private const string ListElementDataErrorMessage = "'{0}' List Element Type";
        private const string Placeholder = "Search types";
        private const string SearchType = "types";
        private const string ComponentContext = "TypePicker";

        public static (IDialogPresenter, IElementPickerPresenter) CreateTypePickerPresenter(
            IAggregatorPresenter aggregator,
            string title,
            AbstractObject obj,
            ITypePropertyDescriptor prop,
            AbstractType initialType,
            Action<PresenterContext, AbstractType> setTypeOnClose,
            bool showListType,
            bool showObjectType,
            bool showBasicTypes,
            bool anotherPickerWillBeShownNext,
            bool showRecordType) 
        {
            // A fresh identifier is made for each picker created and is handed to the element
            // picker editor.
            var sessionId = Guid.NewGuid().ToString();
            var pickerElements = GetPickerElements(obj, prop, showListType, showObjectType, showBasicTypes, anotherPickerWillBeShownNext, showRecordType);
            // The initial selection comes from matching initialType against the grouped elements
            // through ConvertToAbstractType.
            var selectedTypes = ElementPickerProvider.GetPickerElementsFromSelection(pickerElements, initialType.ToEnumerable(), ConvertToAbstractType);

            return ElementPickerProvider.CreateElementPickerEditor(
                aggregator,
                sessionId,
                title,
                true,
                Resources.TypesPickerPlaceholder,
                pickerElements,
                selectedTypes,
                new ElementPickerProvider.TelemetryData
                {
                    CommandTarget = title,
                    Label = Resources.TypePicker,
                    ObjectInEdition = obj,
                    PropertyInEdition = prop.AsPropertyDescriptor
                },
                Resources.TypesPickerSearchType,
                (TypesPresenter, items, sess) =>
                {
                    // Only the first picked item is used. When setTypeOnClose is null, closing the
                    // picker changes nothing here.
                    setTypeOnClose?.Invoke(TypesPresenter.GetPresenterContext(), ConvertToAbstractType(items.First()));
                },
                obj);
        }

        public static AbstractType PickType(IAggregatorPresenter aggregator, string title, AbstractObject obj, ITypePropertyDescriptor prop, AbstractType initialType, Action<PresenterContext, AbstractType> setTypeOnClose, bool showListType, bool showObjectType, bool showBasicTypes, bool anotherPickerWillBeShownNext, bool showRecordType)
        {
            var (picker, inner) = CreateTypePickerPresenter(aggregator, title, obj, prop, initialType, setTypeOnClose, showListType, showObjectType, showBasicTypes, anotherPickerWillBeShownNext, showRecordType);
            // The preselection handed to PickElement comes from a second element list built with
            // showObjectType set to false, whatever the caller passed.
            var pickerElements = GetPickerElements(obj, prop, showListType, showObjectType: false, showBasicTypes, anotherPickerWillBeShownNext, showRecordType);
            var selectedTypes = ElementPickerProvider.GetPickerElementsFromSelection(pickerElements, initialType.ToEnumerable(), ConvertToAbstractType);

            var selectedElement = ElementPickerProvider.PickElement(picker, inner, selectedTypes);
            // When PickElement returns no element, PickType returns null and callers treat that as
            // nothing chosen.
            return selectedElement == null ? null : ConvertToAbstractType(selectedElement);
        }

        public static IEnumerable<IPickerElement> GetPickerElements(AbstractObject obj, ITypePropertyDescriptor prop, bool showListType, bool showObjectType, bool showBasicTypes, bool anotherPickerWillBeShownNext, bool showRecordType)
        {
            var pickerElements = new List<IPickerElement>();
            var ownerESpace = obj.OwnerESpace;

            // Builds the label for each value. When no further picker follows, dots are trimmed
            // from both ends, so ".Foo..." becomes "Foo". Otherwise the dots are kept as a cue
            // that another choice comes next.
            string GetCookieItems(PropertyDescriptor.PredefinedValue value)
            {
                if (!anotherPickerWillBeShownNext)
                {
                    return value.StringRepresentation.Trim('.');
                }
                
                return value.StringRepresentation;
            }

            // Category entries are dropped. ToArray evaluates the descriptor once, so every
            // grouping query below filters the same snapshot.
            var types = prop.GetPredefinedValuesIgnoringProviders(obj, showListType, showObjectType, true, showRecordType).Where(value => !value.IsCategory).ToArray();
            var identifiers = types.Where(x => x.Object is EntityIdentifierType);
            var entities = types.Where(x => x.Object is AbstractEntity).OrderBy(x => x.StringRepresentation);
            var structures = types.Where(x => x.Object is AbstractStructure).OrderBy(x => x.StringRepresentation);
            // These are the values whose object is this eSpace's unknown record or unknown list
            // type. They are shown under the error group.
            var hiddenTypes = types.Where(x => x.Object.IsOneOf<object>(BasicTypes.GetUnknownRecordType(ownerESpace), BasicTypes.GetUnknownListType(ownerESpace)));
            var compounds = types.Where(x => x.Object is AnonymousStructure || x.Object is ListType);
            // Values that hold a Func<AbstractObject> factory are only subtracted from the basic
            // group and are never added to any group.
            var externalTypes = types.Where(x => x.Object is Func<AbstractObject>);
            // Basic types are whatever no other group claimed. Except also collapses duplicate
            // values.
            var basicTypes = types.Except(compounds.Concat(identifiers).Concat(entities).Concat(structures).Concat(hiddenTypes).Concat(externalTypes));

            // The anonymous record and list group is added before every other group.
            pickerElements.Add(ElementPickerProvider.CreatePickerElement(Resources.AnonymousRecordItemName, compounds, GetCookieItems));
            // Without basic types, the basic and identifier groups are left out, but the error
            // group is still added so unknown types stay visible.
            if (showBasicTypes)
            {
                pickerElements.Add(ElementPickerProvider.CreatePickerElement(Resources.BasicTypesItemName, basicTypes, GetCookieItems));
                pickerElements.Add(ElementPickerProvider.CreatePickerElement(Resources.Entry_ErrorGroup, hiddenTypes, GetCookieItems));
                pickerElements.Add(ElementPickerProvider.CreatePickerElement(Resources.TypePicker_EntityIdentifierGroupName, identifiers, GetCookieItems));
            }
            else
            {
                pickerElements.Add(ElementPickerProvider.CreatePickerElement(Resources.Entry_ErrorGroup, hiddenTypes, GetCookieItems));
            }

            pickerElements.Add(ElementPickerProvider.CreatePickerElement(Resources.TypePicker_EntityGroupName, entities, GetCookieItems));
            pickerElements.Add(ElementPickerProvider.CreatePickerElement(Resources.TypePicker_StructureGroupName, structures, GetCookieItems));
            // Null results from CreatePickerElement are filtered lazily, each time the sequence is
            // enumerated.
            return pickerElements.Where(element => element != null);
        }

        public static string GetTitleForTypePicker(string varName, bool isAttribute)
        {
            if (isAttribute)
            {
                // A null name is replaced by the short not-available text. The non-attribute title
                // below passes the name as is, and string.Format renders null as empty.
                return string.Format(Resources.ParameterAndVariableAttributeDataTypePickerTitle, varName ?? Resources.ErrorNotAvailableShort);
            }

            return string.Format(Resources.ParameterAndVariableDataTypePickerTitle, varName);
        }

        public static string GetTitleForListElementTypePicker(string varName, bool isAttribute)
        {
            if (isAttribute)
            {
                return string.Format(Resources.ParameterAndVariableAttributeListElementTypePickerTitle, varName ?? Resources.ErrorNotAvailableShort);
            }
            return string.Format(Resources.ParameterAndVariableListElementTypePickerTitle, varName);
        }

        /// <summary>
        /// A null Value yields a null type instead of throwing, through the null-conditional
        /// access.
        /// </summary>
        public static AbstractType ConvertToAbstractType(IPickerElement element) 
            => (AbstractType)((PropertyDescriptor.PredefinedValue)element.Value)?.Object;

        public static void OnSelectListSuggestion(AbstractObject obj, PropertyDescriptor prop, PresenterContext presenterContext)
        {
            var aggregator = (IAggregatorPresenter)presenterContext.SourceAggregator().Concrete();
            var ownerESpace = obj.OwnerESpace;

            var dataType = prop.GetValue(obj) as AbstractType;
            // First is the element type to preselect and Second is the previous element value. A
            // null current type preselects Text.
            var selectedType = GetListElementType(ownerESpace, dataType);

            // JSONDeserialize hides object and record types from the element picker.
            var isJsonDeserialize = obj is JSONDeserialize;
            var type = PickType(
                aggregator,
                GetTitleForListElementTypePicker(obj.DisplayName, false),
                obj,
                (ITypePropertyDescriptor)prop,
                selectedType.First,
                setTypeOnClose: null,
                showListType: false,
                showObjectType: !isJsonDeserialize,
                showBasicTypes: true,
                anotherPickerWillBeShownNext: true,
                showRecordType: !isJsonDeserialize);

            // A null pick ends the handler without running any command.
            if (type == null) return;


            // The list type is built inside the command. A non-record pick is wrapped directly. If
            // the pick is a record and the old element type was already an anonymous record, that
            // record is kept with its attributes. Otherwise a new record gets one attribute named
            // after the old element type, e.g. old Text becomes a list of a record with a Text
            // attribute.
            AbstractType GetListType()
            {
                if (!DataTypeHelper.IsAnonymousRecord(type))
                {
                    return ownerESpace.GetListType(type);
                }

                if (DataTypeHelper.IsAnonymousRecord(selectedType.First))
                {
                    return ownerESpace.GetListType(selectedType.First);
                }

                var nameAndType = Triplet.Create(((AbstractObject)selectedType.First).DisplayName, selectedType.First, selectedType.Second).ToEnumerable();
                return ownerESpace.GetListType((AbstractType)ownerESpace.GetAnonymousStructure(nameAndType));
            }

            if (obj is JSONDeserialize json)
            {
                // For JSONDeserialize the Type property is set directly in a command, and the
                // compound type tree is not used.
                Command.Execute(presenterContext, prop.GetChangeCommandDisplayName(obj, null), () => json.Type = GetListType());
                return;
            }

            var userTreeService = aggregator.CompoundDataTypeTreeService;
            var rootViewNode = userTreeService.Nodes.Single();

            // The factory is wrapped in a lambda so GetListType runs inside the command UpdateType
            // executes.
            UpdateType(rootViewNode, obj, prop, presenterContext, () => GetListType());

            if (DataTypeHelper.IsAnonymousRecord(type))
            {
                // The tree is read again after the update, and its single node is expanded so the
                // new record's attributes are visible.
                var anonymousStructureViewNode = userTreeService.Nodes.Single();
                anonymousStructureViewNode.IsExpanded = true;
            }


        }

        public static void OnSelectRecordSuggestion(AbstractObject obj, PropertyDescriptor prop, PresenterContext presenterContext)
        {
            var aggregator = (IAggregatorPresenter)presenterContext.SourceAggregator().Concrete();

            var dataType = prop.GetValue(obj) as AbstractType;

            //Don't do anything else if the anonymous structure is already selected.
            if (DataTypeHelper.IsAnonymousRecord(dataType)) return;

            // Turns the current type into an anonymous record with one attribute. The attribute
            // takes the list element type for lists, the unknown record type for structures and
            // entities, and otherwise the type itself. It is named after the current type, or
            // after Text when there is none.
            AbstractType TypeFactory()
            {
                var ownerESpace = obj.OwnerESpace;
                var previousTypeName = GetListElementType(ownerESpace, dataType);

                var nameAndType = Triplet.Create(((AbstractObject) dataType)?.DisplayName ?? ((AbstractObject) previousTypeName.First).Name, previousTypeName.First, previousTypeName.Second).ToEnumerable();

                return ownerESpace.GetAnonymousStructure(nameAndType);
            }

            var userTreeService = aggregator.CompoundDataTypeTreeService;
            var rootViewNode = userTreeService.Nodes.Single();

            UpdateType(rootViewNode, obj, prop, presenterContext, TypeFactory);

            // The record is always expanded after the update, since this handler only continues
            // when it creates a new record.
            var anonymousStructureViewNode = userTreeService.Nodes.Single();
            anonymousStructureViewNode.IsExpanded = true;
        }

        public static void OnSelectBasicTypeSuggestion(AbstractObject obj, PropertyDescriptor prop, AbstractType type, PresenterContext presenterContext)
        {
            //Don't do anything else if the type is already selected.
            if (prop.GetValue(obj) as AbstractType == type) return;

            var userTreeService = ((IAggregatorPresenter)presenterContext.SourceAggregator().Concrete()).CompoundDataTypeTreeService;
            var rootViewNode = userTreeService.Nodes.Single();

            UpdateType(rootViewNode, obj, prop, presenterContext, () => type);
        }

        /// <summary>
        /// Replaces the type at the editable node's position inside the owning compound type and
        /// selects the result. With no editable node it does nothing.
        /// </summary>
        private static void UpdateType(TreeViewNode<AbstractObject> rootViewNode, AbstractObject obj, PropertyDescriptor prop, PresenterContext presenterContext, Func<AbstractType> typeFactory)
        {
            var editableNode = rootViewNode.GetEditableNode();
            if (editableNode == null) return;

            var compoundDataTypeService = ServicesFactory.Instance.CreateCompoundDataTypeService(obj.OwnerESpace);
            var objectWithTypeProperty = editableNode.GetObjectWithTypeProperty();
            // The path runs from the root to the edited node. UpdateAttribute uses it to rebuild
            // the owner's type with only that attribute replaced.
            var path = editableNode.GetPathToChild(rootViewNode);

            Command.Execute(
                presenterContext,
                prop.GetChangeCommandDisplayName(obj, null),
                () =>
                {
                    // typeFactory is invoked here, inside the command, so the new type is created
                    // as part of the recorded change.
                    objectWithTypeProperty.Type = compoundDataTypeService.UpdateAttribute(objectWithTypeProperty.Type, path, typeFactory());

                    // The command result selects the object that now sits at the path, so the
                    // edited attribute stays selected.
                    return CommandResult.Select(CompoundDataTypeHelper.GetTargetObject(editableNode.Object, path), editableNode.Object, prop, path);
                });
        }

        /// <summary>
        /// Returns the type to offer as an element or attribute type, with the previous element
        /// value when there is one. Lists give their element type, null gives Text, and types with
        /// a structure or entity underlying type give the unknown record type.
        /// </summary>
        private static Pair<AbstractType, PreviousValue> GetListElementType(ESpace ownerESpace, AbstractType dataType)
        {
            switch (dataType)
            {
                case ListType listType:
                    return Pair.Create(listType.ElementType, listType.PreviousElementTypeValue);
                case null:
                    return Pair.Create((AbstractType)BasicTypes.GetTextType(ownerESpace), null as PreviousValue);
            }

            var type = dataType.UnderlyingType.IsOneOf(TypeKind.Structure, TypeKind.Entity)
                ? BasicTypes.GetUnknownRecordType(ownerESpace)
                : dataType;

            return Pair.Create(type, null as PreviousValue);
        }
    }
}
