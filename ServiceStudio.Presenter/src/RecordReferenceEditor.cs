/*
 * Offers a modal picker for setting an expression property to a static record of a static,
 * user-visible entity. GetRelatedEntity finds that entity from the property's required expression
 * type, unwrapping wrapper descriptors first. CanEditReference and IsPickerVisible gate the
 * editor, and both return false whenever a merge context is present. CreateEditor shows the
 * entity's records with the current one preselected, and it applies a new choice through an
 * undoable Command rather than by returning an editor.
 */
using ServiceStudio.Commands;
using ServiceStudio.Expressions;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter;
using ServiceStudio.View;
using System.Collections.Generic;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;


class RecordReferenceEditor : EditorPresenterBase<RecordReferenceEditor>
{
    private const string SELECT_RECORD_TITLE = "Select {0}";
    private const string SELECT_RECORD_DESCRIPTION = "Select {0}...";
    private const string SEARCH_RECORD_PLACEHOLDER = "Search record";
    private const string RECORDS_LABEL = "records";
    private const string SEARCH_BOX_WATERMARK = "Select record...";
    /// <summary>
    /// Visible when the value resolves to a static record key or is null, so a property holding any
    /// other expression hides the picker.
    /// </summary>
    public static bool IsPickerVisible(AbstractObject selectedObject, PropertyDescriptor propertyDescriptor, MergeContext mergeContext)
    {
        if (mergeContext.IsNone())
        {
            if (selectedObject.PropertyIsValid(propertyDescriptor))
            {
                return TryToGetCurrentValue(selectedObject, propertyDescriptor) != null || propertyDescriptor.GetValue(selectedObject) == null;
            }
            return false;
        }
        return false;
    }

    public override bool IsMergeAllowed(AbstractObject selectedObject, PropertyDescriptor propertyDescriptor, MergeContext mergeContext)
    {
        return IsPickerVisible(selectedObject, propertyDescriptor, mergeContext);
    }

    public override EditorType EditorKind => EditorType.StandaloneModal;

    /// <summary>
    /// A null descriptor, a read-only property, a meta object or an unresolvable entity each give
    /// false.
    /// </summary>
    public static bool CanEditReference(AbstractObject selectedObject, PropertyDescriptor propertyDescriptor, MergeContext mergeContext)
    {
        if (mergeContext.IsNone())
        {
            if (propertyDescriptor == null || propertyDescriptor.IsReadOnly(selectedObject))
            {
                return false;
            }
            if (selectedObject.IsMetaObject)
            {
                return false;
            }
            return GetRelatedEntity(selectedObject, propertyDescriptor) != null;
        }
        return false;
    }

    public override bool CanMerge(AbstractObject selectedObject, PropertyDescriptor propertyDescriptor, MergeContext mergeContext)
    {
        return CanEditReference(selectedObject, propertyDescriptor, mergeContext);
    }

    /// <summary>
    /// Yields a key only when the value is an expression whose identifier refers to a static
    /// record; a non-expression value and other expressions give null.
    /// </summary>
    private static ObjectKey TryToGetCurrentValue(AbstractObject selectedObject, PropertyDescriptor propertyDescriptor)
    {
        if (propertyDescriptor.GetValue(selectedObject) is AbstractExpression abstractExpression)
        {
            if (abstractExpression.TryGetIdentifierReferredObject() is AbstractStaticRecord { Key: var key })
            {
                return key;
            }
        }
        return null;
    }

    internal override Pair<AbstractEditorPresenter, IEditorView> CreateEditor(string sourceControl, AbstractPresenter parentPresenter, MergeContext mergeContext, AbstractObject selectedObject, PropertyDescriptor propertyDescriptor, PresenterContext context, AbstractObject mergeTarget = null)
    {
        PropertyDescriptor property = propertyDescriptor;
        AbstractObject cachedSelectedObj = selectedObject;
        var relatedEntity = GetRelatedEntity(cachedSelectedObj, property);
        if (relatedEntity is not null)
        {
            IEnumerable<AbstractStaticRecord> staticRecords = relatedEntity.GetStaticRecords();
            string currentValueId = TryToGetCurrentValue(cachedSelectedObj, property)?.ToString();
            // Each element's value is the record key as a string, and the current-value comparison
            // and the record lookups below depend on it. The sequence is lazy, so every
            // enumeration re-projects and re-sorts the records.
            IOrderedEnumerable<PickerElement> orderedElements = staticRecords.Select(sr => new PickerElement(sr.DisplayName, sr.Key.ToString(), null, true, false, false, sr.Icon)).OrderBy(elem => elem.DisplayName);
            var holder = ItemsPickerProvider.PickElement(parentPresenter.Aggregator, sourceControl, string.Format(StringResources.LookupString(251133), relatedEntity.DisplayName), orderedElements, orderedElements.Where(elem => (string)elem.Value == currentValueId), StringResources.LookupString(251658), TreeType.LinearFilter, false, false, false, null, null, StringResources.LookupString(251652));
            // Nothing runs when the picker returns null or the same key string, e.g. current "K1"
            // and pick "K1". Both the command name and the setter look the record up by key
            // string, and SingleOrDefault throws if two records share that string.
            if (holder != null && (string)holder.Value != currentValueId) Command.Execute(parentPresenter.GetPresenterContext(), property.GetChangeCommandDisplayName(cachedSelectedObj, staticRecords.Where(sr => sr.Key.ToString() == (string)holder.Value).SingleOrDefault()), () => property.SetValue(cachedSelectedObj, staticRecords.Where(sr => sr.Key.ToString() == (string)holder.Value).SingleOrDefault()));
        }
        // Returns null on every path; any change has already gone through the command.
        return null;
    }

    /// <summary>
    /// When the descriptor is not an expression descriptor but a wrapper, the wrapped object and
    /// wrapped property are examined instead.
    /// </summary>
    private static AbstractEntity GetRelatedEntity(AbstractObject selectedObject, PropertyDescriptor propertyDescriptor)
    {
        AbstractObject mySelectedObject = selectedObject;
        var propertyWithExpression = propertyDescriptor as IExpressionPropertyDescriptor;
        if (propertyWithExpression == null && propertyDescriptor is IWrapperPropertyDescriptor wrapper)
        {
            mySelectedObject = wrapper.WrappedObject;
            propertyWithExpression = wrapper.WrappedProperty as IExpressionPropertyDescriptor;
        }

        // Test-value properties and a missing object give no entity.
        if (propertyWithExpression is not { IsTestValueProperty: false } expressionProperty
            || mySelectedObject is null)
            return null;

        // Only a single required type that is an identifier of a static, user-visible entity
        // qualifies; several types or any other type give null.
        if (mySelectedObject.GetRequiredExpressionTypes(expressionProperty).SingleType?.Type is not EntityIdentifierType { Parent: { IsStaticEntity: true, IsUserVisible: true } entity })
            return null;
        return entity;
    }

    /// <summary>
    /// Uses the entity's display name in the label when one resolves, otherwise a generic label.
    /// </summary>
    public override string GetMergeLabel(AbstractObject selectedObject, PropertyDescriptor propertyDescriptor, MergeContext mergeContext)
    {
        var relatedEntity = GetRelatedEntity(selectedObject, propertyDescriptor);
        if (relatedEntity is not null)
            return string.Format(StringResources.LookupString(251676), relatedEntity.DisplayName);
        return StringResources.LookupString(251694);
    }
}
