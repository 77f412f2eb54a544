/*
 * Builds a type-selection picker for a type-bearing property of a model object and turns the
 * chosen picker element back into an AbstractType. GetPickerElements sorts the property's
 * predefined values into categories. CreateTypePickerPresenter wraps those categories in an
 * element picker, and PickType shows it modally and converts the result through
 * ConvertToAbstractType. ChangeToListType, ChangeToRecordType and ChangeToBasicType build the new
 * type and apply it inside a Command. They either rewrite a node of the compound data type tree,
 * when the presenter context's configuration allows that, or set the property directly.
 */
#nullable disable
using BridaNia.RuntimeCommon;
using ServiceStudio.BuiltInBehaviors;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter.CompoundDataTypes;
using ServiceStudio.View;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Stateless helper: every member is static, and the fields are constant strings used for
    /// titles, search text and the picker label.
    /// </summary>
    public class TypePickerProvider
    {
        const string TYPE = "types";
        const string ATTRIBUTE_DATATYPE_PICKER_TITLE = "'{0}' Attribute Data Type";
        const string ATTRIBUTE_ELEMENT_TYPE_PICKER_TITLE = "'{0}' Attribute List Element Type";
        const string DATATYPE_PICKER_TITLE = "'{0}' Data Type";
        const string ELEMENT_TYPE_PICKER_TITLE = "'{0}' List Element Type";
        const string SEARCH_TYPES = "Search types";
        const string TYPEPICKER = "TypePicker";

        /// <summary>
        /// Returns the dialog and the picker without showing them. The elements come from
        /// GetPickerElements, and the initial selection is found by matching initialType against
        /// each element's converted type. A fresh Guid string gives each call its own picker id. On
        /// close, only the first selected element is converted and passed to setTypeOnClose, and a
        /// null callback makes closing do nothing.
        /// </summary>
        public static (ServiceStudio.Presenter.DialogWindows.IDialogPresenter dialog, IElementPickerPresenter picker) CreateTypePickerPresenter(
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
            var typesPickerId = Guid.NewGuid().ToString();
            var elements = GetPickerElements(obj, prop, showListType, showObjectType, showBasicTypes, anotherPickerWillBeShownNext, showRecordType);
            var selections = ElementPickerProvider.GetPickerElementsFromSelection(elements, initialType.ToEnumerable(), ConvertToAbstractType);
            return ElementPickerProvider.CreateElementPickerEditor(
                aggregator,
                typesPickerId,
                title,
                true,
                TYPE,
                elements,
                selections,
                new ElementPickerProvider.TelemetryData { 
                    CommandTarget =title,
                    Label=TYPE,
                    ObjectInEdition=obj,
                    PropertyInEdition=prop.AsPropertyDescriptor
                },
                SEARCH_TYPES,
                (IElementPickerPresenter picker, IEnumerable<IPickerElement> selection, Guid pickerID) =>
                {
                    if (setTypeOnClose != null)
                    {
                        var abstractType = ConvertToAbstractType(selection.First());
                        setTypeOnClose(picker.GetPresenterContext(), abstractType);
                    }
                },
                obj, helpId: 17250);
        }

        /// <summary>
        /// Shows the picker and returns the chosen type, or null when PickElement returns no
        /// element. The initial selection is recomputed from a second GetPickerElements call with
        /// showObjectType forced to false. It is therefore drawn from a list without object types
        /// even when the picker shows them.
        /// </summary>
        public static AbstractType PickType(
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
            var (presenter, picker) = CreateTypePickerPresenter(aggregator, title, obj, prop, initialType, setTypeOnClose, showListType, showObjectType, showBasicTypes, anotherPickerWillBeShownNext, showRecordType);
            var initialSelection = ElementPickerProvider.GetPickerElementsFromSelection(
                GetPickerElements(obj, prop, showListType, showObjectType: false, showBasicTypes, anotherPickerWillBeShownNext, showRecordType),
                initialType.ToEnumerable(), ConvertToAbstractType);
            var selectedElement = ElementPickerProvider.PickElement(presenter, picker, initialSelection);
            return selectedElement == null ? null : ConvertToAbstractType(selectedElement);
        }

        /// <summary>
        /// Predefined values come from prop with providers ignored and category entries dropped.
        /// Each value is grouped by the runtime type of its Object, and category elements are built
        /// from those groups. Null category elements are filtered out before returning.
        /// </summary>
        public static IEnumerable<IPickerElement> GetPickerElements(AbstractObject obj, ITypePropertyDescriptor prop, bool showListType, bool showObjectType, bool showBasicTypes, bool anotherPickerWillBeShownNext, bool showRecordType)
        {
            var categoryElements = new List<IPickerElement>();

            Func<PropertyDescriptor.PredefinedValue, string> strRepresentation = (wv) => wv.StringRepresentation;
            // With another picker following, the text is shown unchanged. Otherwise Trim strips
            // dots from both ends, so ".X." is shown as "X".
            if (!anotherPickerWillBeShownNext)
            {
                strRepresentation = (wv) => wv.StringRepresentation.Trim('.');
            }
            var esp = obj.OwnerESpace;
            // ToArray materializes the values once, so each deferred Where below enumerates the
            // same array instead of querying prop again.
            var predefinedValues = prop.GetPredefinedValuesIgnoringProviders(obj, showListType, showObjectType, true, showRecordType).Where(wv => !wv.IsCategory).ToArray();
            var entities = predefinedValues.Where(wv => wv.Object is EntityIdentifierType);
            // Records and structures are sorted by their display text, while the other groups keep
            // the order the property returned.
            var records = predefinedValues.Where(wv => wv.Object is AbstractEntity).OrderBy(wv => wv.StringRepresentation);
            var structures = predefinedValues.Where(wv => wv.Object is AbstractStructure).OrderBy(wv => wv.StringRepresentation);
            // The unknown record and list types are fetched from the object's eSpace, and a value
            // joins this group when its Object is either of them.
            var unknownTypes = predefinedValues.Where(wv => BridaNia.RuntimeCommon.CollectionsExtensions.IsOneOf<object>(wv.Object, BasicTypes.GetUnknownRecordType(esp), BasicTypes.GetUnknownListType(esp)));
            var recordtypes = predefinedValues.Where(wv => wv.Object is AnonymousStructure || wv.Object is ListType);
            var expressions = predefinedValues.Where(wv => wv.Object is Func<AbstractObject>);
            // Whatever falls in none of the groups above counts as a basic type. Except also drops
            // duplicates, so a value listed twice appears once.
            var basicProperties = predefinedValues.Except(entities.Concat(records).Concat(structures).Concat(recordtypes).Concat(unknownTypes).Concat(expressions));

            // Category keys differ from the group variable names. Anonymous structures and list
            // types go under DEVUX_TP_Entity, entity identifier types under DEVUX_TP_RecordTypes,
            // unknown types under DEVUX_TP_Structure, entities under DEVUX_TP_Record and
            // structures under DEVUX_TP_Expressions.
            categoryElements.Add(ElementPickerProvider.CreatePickerElement("DEVUX_TP_Entity", recordtypes, strRepresentation));
            // Without basic types, the basic and entity identifier groups are left out, but the
            // unknown types get their category in both branches.
            if (showBasicTypes)
            {
                categoryElements.Add(ElementPickerProvider.CreatePickerElement("DEVUX_TP_BasicTypes", basicProperties, strRepresentation));
                categoryElements.Add(ElementPickerProvider.CreatePickerElement("DEVUX_TP_Structure", unknownTypes, strRepresentation));
                categoryElements.Add(ElementPickerProvider.CreatePickerElement("DEVUX_TP_RecordTypes", entities, strRepresentation));
            }
            else
            {
                categoryElements.Add(ElementPickerProvider.CreatePickerElement("DEVUX_TP_Structure", unknownTypes, strRepresentation));
            }

            categoryElements.Add(ElementPickerProvider.CreatePickerElement("DEVUX_TP_Record", records, strRepresentation));
            categoryElements.Add(ElementPickerProvider.CreatePickerElement("DEVUX_TP_Expressions", structures, strRepresentation));
            return categoryElements.Where(e => e != null);
        }

        /// <summary>
        /// For example, "Amount" gives "'Amount' Data Type", or "'Amount' Attribute Data Type" when
        /// isAttribute is true.
        /// </summary>
        public static string GetTitleForTypePicker(string varName, bool isAttribute)
        {
            if (isAttribute)
            {
                // Attributes without a name fall back to the parameter label.
                // Non-attribute titles format a null name as empty.
                return string.Format(ATTRIBUTE_DATATYPE_PICKER_TITLE, varName ?? UnnamedAttributeLabel);
            }
            return string.Format(DATATYPE_PICKER_TITLE, varName);
        }

        /// <summary>
        /// The name shown in an attribute picker title when the attribute has no name.
        /// </summary>
        // chosen: the tree holds no value for this
        private const string UnnamedAttributeLabel = "Parameter";

        /// <summary>
        /// For example, a null name with isAttribute true gives "'Parameter' Attribute List Element
        /// Type", while isAttribute false formats null as "'' List Element Type".
        /// </summary>
        public static string GetTitleForListElementTypePicker(string varName, bool isAttribute)
        {
            if (isAttribute)
            {
                return string.Format(ATTRIBUTE_ELEMENT_TYPE_PICKER_TITLE, varName ?? UnnamedAttributeLabel);
            }
            return string.Format(ELEMENT_TYPE_PICKER_TITLE, varName);
        }

        /// <summary>
        /// Precondition: the element's Value must be a PredefinedValue whose Object is an
        /// AbstractType. The null-conditional only covers a null Value, which yields null.
        /// </summary>
        public static AbstractType ConvertToAbstractType(IPickerElement element)
        {
            return (AbstractType)((PropertyDescriptor.PredefinedValue)(element.Value))?.Object;
        }

        /// <summary>
        /// Turns the property's type into a list type. GetListType maps the current type to a
        /// starting element type, the user picks the element type, and BuildListType makes the list
        /// from the pick. A cancelled picker returns null and leaves the model untouched.
        /// </summary>
        public static void ChangeToListType(AbstractObject obj, PropertyDescriptor prop, PresenterContext presenterContext)
        {
            var aggregatorPresenter = presenterContext.SourceAggregator().Concrete();
            var esp = obj.OwnerESpace;
            var value = prop.GetValue(obj) as AbstractType;

            Pair<AbstractType, PreviousValue> newValue = GetListType(esp, value);
            // No list types are offered. Object and record types are offered only when obj is not
            // a JSONDeserialize, and basic types are shown. Dots are kept because
            // anotherPickerWillBeShownNext is true, and no close callback is given because the
            // return value carries the choice.
            AbstractType returnType = TypePickerProvider.PickType(
                aggregatorPresenter,
                TypePickerProvider.GetTitleForListElementTypePicker(obj.DisplayName, false),
                obj as AbstractObject,
                prop as ITypePropertyDescriptor,
                newValue.First,
                null,
                false,
                obj is not JSONDeserialize,
                true,
                true,
                obj is not JSONDeserialize);

            if (returnType == null)
            {
                return;
            }

            // A JSONDeserialize node writes its Type property directly in one Command and skips
            // the tree path, for which SupportsEditingCompoundDataTypes would return false anyway.
            if (obj is JSONDeserialize jsonDeserializeNode)
            {
                Command.Execute(
                    presenterContext,
                    prop.GetChangeCommandDisplayName((AbstractObject)jsonDeserializeNode, null),
                    () => jsonDeserializeNode.Type = BuildListType(esp, returnType, newValue));
                return;
            }

            // The tree path edits the single root node of CompoundDataTypeTreeService, and Single
            // throws unless exactly one root exists. An anonymous record pick then expands that
            // root so its attributes are visible.
            if (SupportsEditingCompoundDataTypes(obj, presenterContext))
            {
                EditListTypeElement(aggregatorPresenter.CompoundDataTypeTreeService.Nodes.Single(), obj, prop, presenterContext, () => BuildListType(esp, returnType, newValue));

                if (DataTypeHelper.IsAnonymousRecord(returnType))
                {
                    aggregatorPresenter.CompoundDataTypeTreeService.Nodes.Single().IsExpanded = true;
                }
            }
            else
            {
                SetPropertyValue(obj, prop, presenterContext, () => BuildListType(esp, returnType, newValue));
            }
        }

        /// <summary>
        /// Wraps the current type as the sole attribute of a new anonymous record, and does nothing
        /// when the value already is an anonymous record. Unlike the list path, no picker is shown,
        /// and on the tree path the root is always expanded afterwards.
        /// </summary>
        public static void ChangeToRecordType(AbstractObject obj, PropertyDescriptor prop, PresenterContext presenterContext)
        {
            var aggregatorPresenter = presenterContext.SourceAggregator().Concrete();
            var value = prop.GetValue(obj) as AbstractType;
            if (DataTypeHelper.IsAnonymousRecord(value))
            {
                return;
            }

            if (SupportsEditingCompoundDataTypes(obj, presenterContext))
            {
                EditListTypeElement(aggregatorPresenter.CompoundDataTypeTreeService.Nodes.Single(), obj, prop, presenterContext, () => BuildRecordType(obj.OwnerESpace, value));
                aggregatorPresenter.CompoundDataTypeTreeService.Nodes.Single().IsExpanded = true;
            }
            else
            {
                SetPropertyValue(obj, prop, presenterContext, () => BuildRecordType(obj.OwnerESpace, value));
            }
        }

        public static void ChangeToBasicType(AbstractObject obj, PropertyDescriptor prop, AbstractType type, PresenterContext presenterContext)
        {
            // Reference equality means that picking the very same type instance runs no Command at
            // all.
            if (ReferenceEquals(prop.GetValue(obj) as AbstractType, type))
            {
                return;
            }

            if (SupportsEditingCompoundDataTypes(obj, presenterContext))
            {
                EditListTypeElement(presenterContext.SourceAggregator().Concrete().CompoundDataTypeTreeService.Nodes.Single(), obj, prop, presenterContext, () => type);
            }
            else
            {
                SetPropertyValue(obj, prop, presenterContext, () => type);
            }
        }

        /// <summary>
        /// True only when target is not a JSONDeserialize and the context supplies an
        /// IDataTypeEditionConfiguration that allows compound edition. A missing configuration
        /// gives false.
        /// </summary>
        private static bool SupportsEditingCompoundDataTypes(AbstractObject target, PresenterContext presenterContext)
        {
            if (target is not JSONDeserialize && presenterContext.TryGetConfiguration(out IDataTypeEditionConfiguration config))
            {
                return config.SupportsCompoundDataTypeEdition;
            }
            return false;
        }

        /// <summary>
        /// The new value is handed to SetValue as a delegate inside the Command rather than as an
        /// already built type.
        /// </summary>
        private static void SetPropertyValue(AbstractObject obj, PropertyDescriptor prop, PresenterContext presenterContext, Func<AbstractType> newValue)
        {
            Command.Execute(
                    presenterContext,
                    prop.GetChangeCommandDisplayName(obj, null),
                    () => prop.SetValue(obj, newValue));
        }

        /// <summary>
        /// Uses the node that GetEditableNode returns for typeNode, and does nothing when there is
        /// none. The path from that node down to typeNode tells UpdateAttribute which nested
        /// attribute receives newValue, and the rebuilt type replaces the editable object's whole
        /// Type. The path is computed before the Command, while newValue runs inside it. The result
        /// selects the object at that path.
        /// </summary>
        private static void EditListTypeElement(TreeViewNode<AbstractObject> typeNode, AbstractObject target, PropertyDescriptor prop, PresenterContext presenterContext, Func<AbstractType> newValue)
        {
            if (CompoundDataTypeHelper.GetEditableNode(typeNode) is not TreeViewNode<AbstractObject> editableNode)
            {
                return;
            }

            ICompoundDataTypeService service = ServicesFactory.Instance.CreateCompoundDataTypeService(target.OwnerESpace);
            var editableObj = CompoundDataTypeHelper.GetObjectWithTypeProperty(editableNode);
            var path = editableNode.GetPathToChild(typeNode);

            Command.Execute(presenterContext, prop.GetChangeCommandDisplayName(target, null), () =>
            {
                editableObj.Type = service.UpdateAttribute(editableObj.Type, path, newValue());
                return CommandResult.Select(CompoundDataTypeHelper.GetTargetObject(editableNode.Object, path), editableNode.Object, prop, path);
            });
        }

        /// <summary>
        /// True when obj has no type property or none of its verify errors names that property's
        /// descriptor name. Any error naming it gives false.
        /// </summary>
        internal static bool HasNoTypeVerifyErrors(AbstractObject obj)
        {
            if (obj is not ServiceStudio.Model.Interfaces.IObjectWithTypeProperty objWithTypeProperty)
            {
                return true;
            }
            var propertyName = objWithTypeProperty.TypePropertyDescriptor.AsPropertyDescriptor.Name;
            return !obj.GetVerifyErrors().Any(msg => msg.PropertyNames.Contains(propertyName));
        }

        /// <summary>
        /// Maps a type to the element type a list should start from, paired with a previous value
        /// to carry along. Null gives the Text type, and a list gives its element type with its
        /// stored previous element value. A structure or table kind gives the unknown record type,
        /// and any other type is kept as is. For example, a list of Integer yields Integer and that
        /// list's previous element value.
        /// </summary>
        private static Pair<ServiceStudio.Model.AbstractType, ServiceStudio.Model.PreviousValue> GetListType(ESpace esp, AbstractType value)
        {
            switch (value)
            {
                case null:
                    return Pair.Create<AbstractType, PreviousValue>((AbstractType)BasicTypes.GetTextType(esp), null);
                case ListType elementType:
                    return Pair.Create<AbstractType, PreviousValue>(elementType.ElementType, elementType.PreviousElementTypeValue);
                case var t when value.UnderlyingType.IsOneOf<TypeKind>(TypeKind.Structure, TypeKind.Table):
                    return Pair.Create<AbstractType, PreviousValue>(BasicTypes.GetUnknownRecordType(esp), null);
                default:
                    return Pair.Create<AbstractType, PreviousValue>(value, null);
            }
        }

        /// <summary>
        /// A non-anonymous pick becomes a list of that pick. For an anonymous record pick, an
        /// anonymous starting type is reused as the element. Otherwise the starting type is wrapped
        /// as one attribute named by its DisplayName, carrying its previous value. For example,
        /// starting from Integer and picking a record gives a list of a record with one Integer
        /// attribute.
        /// </summary>
        private static AbstractType BuildListType(ESpace esp, AbstractType returnType, Pair<AbstractType, PreviousValue> listType)
        {
            if (!DataTypeHelper.IsAnonymousRecord(returnType))
            {
                return esp.GetListType(returnType);
            }
            if (DataTypeHelper.IsAnonymousRecord(listType.First))
            {
                return esp.GetListType(listType.First);
            }
            return esp.GetListType(esp.GetAnonymousStructure(
                Triplet.Create(listType.First.DisplayName, listType.First, listType.Second)
                .ToEnumerable()));
        }

        /// <summary>
        /// The attribute is named by the current type's DisplayName, or, for a null value, by the
        /// Name of the Text type that GetListType substitutes. A list value contributes its element
        /// type as the attribute type.
        /// </summary>
        private static AbstractType BuildRecordType(ESpace esp, AbstractType value)
        {
            var listType = GetListType(esp, value);
            return esp.GetAnonymousStructure(
                Triplet.Create(value?.DisplayName ?? listType.First.Name, listType.First, listType.Second)
                .ToEnumerable());
        }
    }
}
