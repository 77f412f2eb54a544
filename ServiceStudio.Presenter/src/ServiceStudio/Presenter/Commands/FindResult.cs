using System;
using System.Linq;
using System.Text.RegularExpressions;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.Expressions;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors;
using ServiceStudio.View;

namespace ServiceStudio.Presenter.Commands
{
    /// <summary>
    /// Results found by a find.
    /// Sorting matters, so that events are processed from latest to earliest within a property,
    /// when doing a find and replace.
    /// </summary>
    public class FindResult : FindResultsPaneEntry, IComparable<FindResult>
    {
        private AbstractObject originalPropertyOwner;
        private readonly PropertyDescriptor originalPropertyDescriptor;
        private readonly AbstractObject originalPropertyValue;
        private Regex findTextRegex;
        private AbstractObject referedObjectForPropertyObject;
        public readonly int IndexInsideProperty;
        private readonly GetReplacementFunc replacementFunc;
        private readonly GetTextSelection textSelectionFunc;
        private long propertyOwnerLastKnownViewGeneration;
        public readonly bool SupportsReplace;
        private bool replaced = false;
        public readonly FindResult Parent;

        private long originalPropertyOwnerLastKnownViewGeneration;
        public bool Replaced { get { return replaced; } }

        /// <summary>
        /// The property owner may have been removed or refreshed before saving, so the OriginalPropertyOwner and
        /// original property descriptor should be used when performing a replace.
        /// For properties extenders, for example, the OriginalPropertyOwner is inside a wrapper object and
        /// the original property descriptor is the property from the wrapped object.
        /// The original property value is kept to detect later changes of the property.
        /// </summary>
        public FindResult(FindResult parent, AbstractObject referer, AbstractObject originalPropertyOwner,
            PropertyDescriptor originalProperty, AbstractObject propertyOwner, PropertyDescriptor property,
            TextSelection textSelection, Regex findTextRegex, AbstractObject referedObjectForPropertyObject,
            int indexInsideProperty, GetReplacementFunc getReplacement, GetTextSelection getTextSelection,
            bool supportsReplace)
            : base(referer, propertyOwner, property, textSelection)
        {
            Parent = parent;
            this.originalPropertyOwner = originalPropertyOwner;
            this.originalPropertyDescriptor = originalProperty;
            // Must run after the base constructor, which sets Property and PropertyOwner, and
            // before anything changes the property. It is the baseline for the change test in
            // UpdateIsValid.
            this.originalPropertyValue = GetCurrentPropertyValue();
            this.IndexInsideProperty = indexInsideProperty;
            this.replacementFunc = getReplacement;
            this.textSelectionFunc = getTextSelection;
            this.findTextRegex = findTextRegex;
            this.referedObjectForPropertyObject = referedObjectForPropertyObject;
            // The starting generation for UpdateIsValid's shortcut. It is taken from
            // PropertyOwner, while later comparisons use OriginalPropertyOwner.
            propertyOwnerLastKnownViewGeneration = base.PropertyOwner.ViewGeneration;
            this.SupportsReplace = supportsReplace;
            originalPropertyOwnerLastKnownViewGeneration = originalPropertyOwner.ViewGeneration;
        }

        new public AbstractObject OriginalPropertyOwner
        {
            get 
            {
                // Reloads the owner only when its view generation moved. It follows the
                // replacement chain until it reaches a loaded object or there are no more
                // replacements. If the chain ends early, the returned owner may still be unloaded,
                // and UpdateIsValid then reports the result invalid.
                if (originalPropertyOwnerLastKnownViewGeneration != originalPropertyOwner.ViewGeneration)
                {
                    while (!originalPropertyOwner.IsLoaded)
                    {
                        AbstractObject replacement = originalPropertyOwner.TryGetReplacement();
                        if (replacement == null)
                            break;
                        originalPropertyOwner = replacement;
                    }
                    // Caches the generation of the object that was finally reached, so the chain
                    // is walked again only after another change.
                    originalPropertyOwnerLastKnownViewGeneration = originalPropertyOwner.ViewGeneration;
                }
                return originalPropertyOwner;
            }
        }

        public Regex FindTextRegex
        {
            get { return findTextRegex; }
        }

        private bool isValid = true;
        public override bool IsValid
        {
            get
            {
                UpdateIsValid();
                return isValid;
            }
        }

        /// <summary>
        /// Refreshes IsValid.
        /// </summary>
        private void UpdateIsValid()
        {
            // A child result is never valid once its parent result is invalid.
            if (Parent != null && !Parent.IsValid) { isValid = false; return; }
            if (!base.Object.IsLoaded || !base.PropertyOwner.IsLoaded || !OriginalPropertyOwner.IsLoaded) { isValid = false; return; }

            // The stored generation is compared with the original owner's generation, not the
            // property owner's. When they match, the cached isValid is returned without further
            // checks.
            if (propertyOwnerLastKnownViewGeneration == OriginalPropertyOwner.ViewGeneration)
                return;// Valid, since property owner has the same viewGeneration number and performing subsequent checks is not necessary

            // Records the generation before the checks below, so each owner change is checked only
            // once. Any later call returns the cached isValid, including false.
            propertyOwnerLastKnownViewGeneration = originalPropertyOwner.ViewGeneration;

            IWrapperPropertyDescriptor wrappedProperty = base.Property as IWrapperPropertyDescriptor;
            if (wrappedProperty != null && !wrappedProperty.WrappedObject.IsLoaded)
            {
                isValid = false;
                return;
            }

            // Text results are re-located through the selection callback instead of comparing
            // values. A null selection means the match is gone.
            if(base.TextSelection != null)
            {
                // The refreshed selection replaces the stored one, so Replace works on the current
                // offsets.
                TextSelection textSelection = textSelectionFunc(OriginalPropertyOwner, IndexInsideProperty, findTextRegex, referedObjectForPropertyObject);
                if (textSelection == null)
                {
                    isValid = false;
                    return;
                }
                base.TextSelection = textSelection;
                return;
            }

            // Once replaced, the value differs from originalPropertyValue on purpose, so the
            // comparison below is skipped.
            if (this.replaced)
                return;

            // If the property changed from when the result was created, it is no longer valid.
            if (GetCurrentPropertyValue() != originalPropertyValue)
               isValid = false;
        }

        /// <summary>
        /// (Re-)find the property value when not using a textSelection, textSelection functionality is treated independently
        /// </summary>
        /// <returns></returns>
        private AbstractObject GetCurrentPropertyValue()
        {
            PropertyDescriptor currentProperty = Property;
            if (currentProperty != null) // Re-evaluate the pattern to check that the value is the same as when the result was created
            {
                AbstractObject currentOwner;
                PropertyDescriptor curPropertyDescriptor;
                GetPropertyOwnerAndProperty(out currentOwner, out curPropertyDescriptor);
                return curPropertyDescriptor.GetValue(currentOwner) as AbstractObject;
            }

            return null;
        }

        public void ReplaceStyle(Regex fromStyleRegex, string toStyle)
        {
            AbstractObject propertyOwner;
            PropertyDescriptor property;
            GetPropertyOwnerAndProperty(out propertyOwner, out property);
            var styleOwner = propertyOwner as IWidgetWithFormatting;
            if (property.PropertyType == BridaNia.MetaModel.Enumerations.PropertyType.Style && styleOwner != null)
            {
                // A style property on a formatting widget holds a parsed expression. It is read as
                // text and written back through SetStyle, not through the descriptor.
                string curStyle = ((ParsedExpression)property.GetValue(propertyOwner)).TryGetText();
                styleOwner.SetStyle(fromStyleRegex.Replace(curStyle, toStyle));
            }
            else
            {
                property.SetValue(propertyOwner, fromStyleRegex.Replace((string)property.GetValue(propertyOwner), toStyle));
            }
            replaced = true;

            //make sure visible Style contains the toStyle on future enquiries
            findTextRegex = FindCommands.GetFindStyleUsageRegex(toStyle);
        }

        /// <summary>
        /// Replaces the content of the result (only one at a time, and caller must check if canReplace) with no questions asked
        /// </summary>
        public bool Replace(AbstractObject sourceOfFind, AbstractObject replacementObject, string replacementText)
        {
            // Each result may be replaced only once; callers check Replaced or CanReplace first.
            BridaNia.RuntimeCommon.DebugExtensions.MustBeFalse(Replaced);
            var newIsReadOnly = false;
            this.replaced = FindNextAndPotentialReplace(sourceOfFind, replacementObject, replacementText, false, null, out newIsReadOnly);
            if(replaced)//allow saving myself after replacing myself
            {
                if (!StringUtils.IsEmpty(replacementText))
                {// Find regex must now search for replacementText
                    // After a successful text replace the result now points at the replacement
                    // text. Updating the regex lets the text-selection refresh in UpdateIsValid
                    // find it again, so the result stays valid. An empty replacement leaves the
                    // old regex in place.
                    this.findTextRegex = FindCommands.GetFindTextRegex(replacementText, true, false);
                }
            }
            return this.replaced;
        }

        /// <summary>
        /// Checks whether the result can be replaced, without replacing it.
        /// </summary>
        public void CheckIfCanFullyReplace(IAggregatorPresenter aggregator, AbstractObject sourceOfFind, AbstractObject replacementObject, string replacementText, Action<MessageDefinition> addMessage, out bool isReadOnly)
        {
            FindNextAndPotentialReplace(sourceOfFind, replacementObject, replacementText, true, addMessage, out isReadOnly);
        }

        private void GetPropertyOwnerAndProperty(out AbstractObject propertyOwner, out PropertyDescriptor property)
        {
            propertyOwner = PropertyOwner;
            property = Property;
            // For this descriptor, the value lives on the original owner and descriptor, not on
            // the displayed pair.
            if (property is RecordListToExcelAttributePropertyDescriptor)
            {
                propertyOwner = originalPropertyOwner;
                property = originalPropertyDescriptor;
            }
        }

        /// <summary>
        /// Called between replace methods and sets property ao and pd accordingly
        /// </summary>
        private bool FindNextAndPotentialReplace(AbstractObject sourceOfFind, AbstractObject replacementObject, string replacementText, bool isMerelyCheck, Action<MessageDefinition> addMessage, out bool isReadOnly)
        {//isMerelyCheck means that we only inspect to see if replacement is safe, so we reject readonlys 
            AbstractObject ao;
            PropertyDescriptor pd;
            GetPropertyOwnerAndProperty(out ao, out pd);
            if (replacementObject != null)
            {
                // Object replacements are refused on read-only owners. Text replacements are
                // refused only when the property itself is read-only.
                if (ao.IsReadOnly)
                {
                    isReadOnly = true;
                    return false;
                }
                if (findTextRegex != null)
                {
                    string replacementUrl = ((AbstractImage)replacementObject).GetUrlForFind();
                    // Image replacement becomes a text replace of the image URL. The recursive
                    // call passes a null replacement object, so it takes the text branch. During a
                    // check the outcome is forced to false, so a check never marks this result as
                    // replaced.
                    replaced = FindNextAndPotentialReplace(null, null, replacementUrl, isMerelyCheck, addMessage, out isReadOnly) && !isMerelyCheck;
                    if (replaced)
                        findTextRegex = FindCommands.GetFindTextRegex(replacementUrl, false, false);
                    return replaced;
                }
            }
            else if (pd.IsReadOnly(ao))//a new replacement is deemed impossible
            {
                isReadOnly = true;
                return false;
            }

            object curPropertyValue = pd.GetValue(ao);
            // An empty property has nothing to replace. It is reported as not read-only but not
            // replaceable.
            if (curPropertyValue == null)
            {
                isReadOnly = false;
                return false;
            }
            AbstractObject replacement = ReplaceReferedObject(sourceOfFind, replacementObject, curPropertyValue);
            
            if(replacementObject != null)
            {
                // Handle replacement of types that implement IPropertyObject
                IPropertyObject propertyObject = curPropertyValue as IPropertyObject;
                if (propertyObject != null)
                {
                    if (!isMerelyCheck)
                    {
                        propertyObject.ReplaceReferencesForFindAndReplace(referedObjectForPropertyObject, replacement);
                        // Tracks the new referenced object, so a later check or replace on the
                        // same property object targets it.
                        referedObjectForPropertyObject = replacement;
                    }
                    isReadOnly = false;
                    return true;
                }

                // Handle replacement of permissions
                if (pd is PermissionPropertyDescriptor)
                {                        
                    if (!isMerelyCheck)
                    {
                        ReplacePermissions((INodeWithPermissions)ao, (AbstractRole)sourceOfFind, (AbstractRole)replacementObject);
                    }
                    isReadOnly = false;
                    return true;
                }

                // Handle replacements of RecordListAttributes of properties extended from a structure
                if (pd is ISourceAttributePropertyDescriptor attributePropertyDescriptor && !attributePropertyDescriptor.SourceAttributeParentPropertyDescriptor.IsUserVisible(ao))
                { // Extends from an attribute of an anonymous structure -> Replacing needs to be done on the attribute
                    PropertyDescriptor structAttributePropertyDescriptor = attributePropertyDescriptor.SourceAttributeParentPropertyDescriptor;
                    AbstractAttribute attribute = replacement as AbstractAttribute;
                    AnonymousStructureAttribute structureAttribute = structAttributePropertyDescriptor.GetValue(ao) as AnonymousStructureAttribute;
                    if (attribute != null && structureAttribute != null)
                    {
                        AbstractAttribute parentWithReplacedRecord = structureAttribute.GetAttributeInParentWithRecordReplaced((AbstractNamedRecord)sourceOfFind, (AbstractNamedRecord)replacementObject);
                        if (!isMerelyCheck)
                        {
                            structAttributePropertyDescriptor.SetValue(ao, parentWithReplacedRecord);
                            pd.SetValue(ao, attribute);
                        }
                        isReadOnly = false;
                        return true;
                    }
                }
            }

            // A check stops here, before any model change. Every remaining case counts as
            // replaceable.
            if (isMerelyCheck)
            {
                isReadOnly = false;
                return true;
            }

            if (replacementObject != null)
            {
                // Set null instead of replacement when PropertyDescriptor is not applicable.
                if (replacementObject != null && replacement != null && !pd.CanConvertToModel(ao, replacement))
                    replacement = null;

                SkipAutoJoinsIfNeeded(ao, pd, replacement);

                // If no replacement was found and we're not doing a simple text replace, trigger a message on find panel.
                if (replacement == null && replacementObject != null && addMessage != null && curPropertyValue is AbstractObject)
                {
                    AbstractObject curPropertyValueObject = (AbstractObject)curPropertyValue;
                    addMessage(MessageDefinition.GetMessage((MessageId)PresenterMessageId.Replace_ThereIsNoReplacementFor, new string[] { curPropertyValueObject.AbstractObjectKind.GetDisplayName(curPropertyValueObject), curPropertyValueObject.DisplayName }));
                }
            }
            else
            {
                string rawValue = pd.GetStringRepresentation(ao, pd.GetValue(ao), false);
                // Guards the Substring calls below. A value that has become shorter than the
                // stored selection end is left untouched.
                if (rawValue.Length >= TextSelection.SelectionStart + TextSelection.SelectionLength)
                {
                    // If no replacementObject is present, it's a text replacement, and we must check if this find result still exists before replacing.
                    MatchCollection matchesAtSelection = findTextRegex.Matches(rawValue, TextSelection.SelectionStart);
                    // Replaces only when the first match at or after the selection starts exactly
                    // at the stored start and has the stored length. If the text moved or changed,
                    // nothing is written, yet the method still returns true.
                    if (matchesAtSelection.Count >= 1 && matchesAtSelection[0].Index == TextSelection.SelectionStart && matchesAtSelection[0].Length == TextSelection.SelectionLength)
                    {
                        // Rebuilds the string around the matched span, so text outside it is kept.
                        // Example: "abcdef" with a selection starting at 2 of length 2 and
                        // replacement "X" gives "abXef".
                        string newRawValue = rawValue.Substring(0, TextSelection.SelectionStart) + replacementText + rawValue.Substring(TextSelection.SelectionStart + TextSelection.SelectionLength);
                        pd.SetValue(ao, newRawValue);
                    }
                }
            }
            isReadOnly = false;
            return true;
        }

        /// <summary>
        /// Sets a property of an object to a new value, skipping automatic joins for query records and query parameters.
        /// Clearing the attribute of an order by attribute deletes it instead.
        /// </summary>
        /// <param name="ao">The object where the property value will be set</param>
        /// <param name="pd">The descriptor of the property to set</param>
        /// <param name="cpo">The object to set as property value</param>
        private void SkipAutoJoinsIfNeeded(AbstractObject ao, PropertyDescriptor pd, object cpo)
        {
            // An order-by entry without an attribute has no meaning, so it is deleted instead of
            // being cleared.
            if (cpo == null && ao is QueryOrderByAttribute && pd == QueryOrderByAttribute.AttributePropertyDescriptor)
            {
                ao.Delete();
                return;
            }

            Action skipAction = delegate ()
            {
                pd.SetValue(ao, cpo);
            };

            // Descriptor restrictions are lifted while writing, so the replace is not rejected by
            // them.
            pd.DisableRestrictionsIn(delegate ()
            {
                if (pd == AbstractQueryRecord.RecordPropertyDescriptor)
                {
                    if (ao is SimpleQueryRecord simpleRecord)
                        simpleRecord.SkipAutoJoinsIn(skipAction);
                    else
                        skipAction();
                }
                else if (pd == AbstractQueryParameter.TypePropertyDescriptor)
                {
                    if (ao is SimpleQueryParameter simpleParameter)
                        simpleParameter.SkipAutoJoinsIn(skipAction);
                    else
                        skipAction();
                }
                else
                {
                    skipAction();
                }
            });
        }

        /// <summary>
        /// Gets the value that should replace the current property value, replacing records within structures and types.
        /// </summary>
        /// <param name="sourceOfFind">The object that was searched for</param>
        /// <param name="replacementObject">The object that replaces the searched object</param>
        /// <param name="cpo">The current property value</param>
        private AbstractObject ReplaceReferedObject(AbstractObject sourceOfFind, AbstractObject replacementObject, object cpo)
        {
            // An exact match, or a value that already holds the replacement, maps straight to the
            // replacement.
            if (cpo == sourceOfFind)
                return replacementObject;
            if (cpo == replacementObject)
                return replacementObject;

            switch (cpo)
            {
                case AnonymousStructure structure:
                    switch (sourceOfFind, replacementObject)
                    {
                        case (AbstractNamedRecord sourceOfFindNamedRecord, AbstractNamedRecord replacementObjectNamedRecord):
                            return structure.GetRecordWithRecordReplaced(sourceOfFindNamedRecord, replacementObjectNamedRecord);
                        default:
                            return null;
                    }

                case AnonymousStructureAttribute structureAttribute:
                    switch (sourceOfFind, replacementObject)
                    {
                        case (AbstractNamedRecord sourceOfFindNamedRecord, AbstractNamedRecord replacementObjectNamedRecord):
                            return structureAttribute.GetAttributeInParentWithRecordReplaced(sourceOfFindNamedRecord, replacementObjectNamedRecord);
                        default:
                            return null;
                    }

                case ListType listType:
                    switch (sourceOfFind, replacementObject)
                    {
                        case (AbstractNamedRecord sourceOfFindNamedRecord, AbstractNamedRecord replacementObjectNamedRecord):
                            return listType.GetTypeWithRecordReplaced(sourceOfFindNamedRecord, replacementObjectNamedRecord);
                        default:
                            return null;
                    }

                // Entity actions are left unchanged when the replacement sits on the other
                // client/server side from the action's entity.
                case AbstractEntityAction eaae when replacementObject != null && eaae.Parent.IsClientEntity != replacementObject.IsInsideClientSide:
                    return eaae;

                default:
                    if (referedObjectForPropertyObject != null)
                    {
                        return replacementFunc != null ? replacementFunc(replacementObject, referedObjectForPropertyObject) : replacementObject;
                    }
                    // Without a referenced object, only an AbstractObject value combined with a
                    // replacement function produces a result. Any other value gets null.
                    switch (cpo, replacementFunc)
                    {
                        case (AbstractObject abstractObject, GetReplacementFunc replacementFunction):
                            return replacementFunction(replacementObject, abstractObject);
                    }
                    return null;
            }
       }

        private void ReplacePermissions(INodeWithPermissions aiwp, AbstractRole sourceOfFind, AbstractRole replacementObject)
        {
            // If any permission is for the anonymous or registered role, permissions are left
            // untouched.
            if (aiwp.Permissions.Any(p => p.Role.IsAnonymous || p.Role.IsRegistered))//if we're working on anonymous, we don't need to worry
                return;
            // Single throws unless exactly one permission has the searched role.
            aiwp.Permissions.Single(p => p.Role == sourceOfFind).Delete();
            // Avoids a duplicate permission when the replacement role is already granted.
            if(!aiwp.Permissions.Any(p => p.Role == replacementObject))
                new Permission(aiwp, replacementObject);
        }       

        /// <summary>
        /// Order: expression properties first, then non-composite owners, then higher index within
        /// the property, then later text selections, then by object. Later matches sort first, so
        /// replacing them does not shift the offsets of earlier ones.
        /// </summary>
        public int CompareTo(FindResult other)
        {
            if (base.Property.IsExpressionDescriptor != other.Property.IsExpressionDescriptor)
                return base.Property.IsExpressionDescriptor ? -1 : 1;

            var thisRoleHasOverridablePermissions = base.PropertyOwner is ICompositeWidget ? 0 : 1;
            var otherRoleHasOverridablePermissions = other.PropertyOwner is ICompositeWidget ? 0 : 1;
            if (thisRoleHasOverridablePermissions != otherRoleHasOverridablePermissions) 
                return -thisRoleHasOverridablePermissions.CompareTo(otherRoleHasOverridablePermissions);

            if (this.IndexInsideProperty != other.IndexInsideProperty)
                return -(this.IndexInsideProperty.CompareTo(other.IndexInsideProperty));

            if (base.Property.IsExpressionDescriptor && base.TextSelection != null && other.TextSelection != null)
            {
                int resultOrdering = -base.TextSelection.CompareTo(other.TextSelection);
                if (resultOrdering != 0) 
                    return resultOrdering;
            }

            return base.Object.CompareTo(other.Object);
        }

        public override string ToString()
        {
            return base.PropertyOwner.DisplayName + ": " + base.PropertyDisplayName;
        }
    }
}
