/*
 * Extension methods for the model that answer questions on behalf of the editor. They find the
 * named records a type uses and shorten long path strings shown as predefined values. They derive
 * a base name for a calculated name from an object or a parsed expression, and locate a
 * scaffolding search filter. They build dropdown values and type suggestions, decide whether an
 * object sits in a client-side context, and run extra checks on HTML attributes and events. They
 * also adjust and vet drag-and-drop operations. Most methods are independent. They share only the
 * static staticEntityRegex, used by SimplifyLongPathNames, and the private helpers behind the
 * calculated-name, type-suggestion and drop-target paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;

using BridaNia.Model.Implementation;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Model;
using ServiceStudio.Model.HtmlModel;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.Variables;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Presenter;
using ServiceStudio.Verify;

using PlgModelExtensions = ServiceStudio.PluginAPI.Model.UI.ModelExtensions;

namespace ServiceStudio.Model {
    public static partial class ModelExtensions {
		#region {...}.Record...

        /// <summary>
        /// Flattens the named records found in each attribute's type, in attribute order. A record
        /// used by two attributes appears twice, since SelectMany does not remove duplicates. A
        /// structure with no attributes yields an empty sequence.
        /// </summary>
        public static IEnumerable<AbstractNamedRecord> GetNamedRecordsInUse(this AnonymousStructure anonStruct) {
            return anonStruct.Attributes.SelectMany(attr => attr.Type.GetNamedRecordsInUse());
        }

        /// <summary>
        /// Delegates to the element type, so a list of lists of a record still yields that record.
        /// </summary>
        public static IEnumerable<AbstractNamedRecord> GetNamedRecordsInUse(this ListType listType) {
            return listType.ElementType.GetNamedRecordsInUse();
        }

        /// <summary>
        /// A named record yields only itself. Its own attributes are not visited, so the recursion
        /// stops at the first named record reached.
        /// </summary>
        public static IEnumerable<AbstractNamedRecord> GetNamedRecordsInUse(this AbstractNamedRecord namedRec) {
            yield return namedRec;
        }
		#endregion

        #region Simplifying Predefined Values

        /// <summary>
        /// Shortens paths for display, without the prefix stripping that suggestions use.
        /// </summary>
        public static string SimplifyLongPathNames(this string predefinedValue) {
            return SimplifyLongPathNames(predefinedValue, false);
        }

        public static string SimplifyLongPathNames(this string predefinedValue, bool forSuggestions) {
            // Input that StringUtils.IsEmpty reports as empty is returned as it came in.
            if (StringUtils.IsEmpty(predefinedValue)) return predefinedValue;
            // The order of replacements matters. "Customers.List.Current.Name" becomes
            // "Customers...Name". If ".List." were replaced first, the result would be
            // "Customers..Current.Name". Matching is ordinal and case-sensitive.
            string result = predefinedValue.Replace(".List.Current.", "...").Replace(".List.", "..").Replace(".Record.", "..");
            if (forSuggestions) {
                // The regex runs on the already shortened text, so the length of its "prefix"
                // group is measured against the shortened string before it is passed to
                // StringUtils.LeftCut.
                var staticEntityMatch = staticEntityRegex.Match(result);
                if (staticEntityMatch.Success) {
                    string prefix = staticEntityMatch.Groups["prefix"].Value;
                    result = StringUtils.LeftCut(result, prefix.Length);
                }
            }
            return result;
        }
		#endregion

        /// <summary>
        /// Walks the parent chain starting at obj itself, so every object counts as its own
        /// ancestor. A null obj returns false straight away.
        /// </summary>
        public static bool IsAncestorOf(this AbstractObject ancestor, AbstractObject obj) {
            for (; obj != null; obj = obj.GetParent())
                if (obj == ancestor)
                    return true;
            return false;
        }

        #region Calculated Name

        /// <summary>
        /// True only when the custom name acts as a suffix and no custom name has been typed, so
        /// the calculated name is entirely the base name.
        /// </summary>
        public static bool HasDefaultCalculatedName(this IObjectWithCalculatedName obj) {
            return obj.CustomNameIsSuffix && StringUtils.IsEmpty(obj.CustomName);
        }

        /// <summary>
        /// Parsed expressions derive their name from their expression tree. Any other object uses
        /// its Name, falling back to its kind's DefaultName. The chosen text is then passed through
        /// FixName with the target's limits and trimmed.
        /// </summary>
        public static string GetBaseNameForCalculatedName(this IObject nameProvider, bool hasExtendedName, int nameLimit) {
            string baseName;
            if (nameProvider is ParsedExpression)
                baseName = GetBaseNameForCalculatedName((ParsedExpression)nameProvider, hasExtendedName, nameLimit);
            else
                baseName = nameProvider.AsAbstractObject.Name ?? nameProvider.AsAbstractObject.AbstractObjectKind.DefaultName;

            return StringUtils.FixName(baseName, hasExtendedName, nameLimit).Trim();
        }

        /// <summary>
        /// Starts the tree walk at the root element of the expression.
        /// </summary>
        private static string GetBaseNameForCalculatedName(ParsedExpression expr, bool hasExtendedName, int nameLimit) {
            return GetBaseNameForCalculatedName(expr.RootExpressionElement, hasExtendedName, nameLimit);
        }

        /// <summary>
        /// Unwraps the expression until it reaches a name. A call with exactly one argument
        /// descends into that argument, and an argument with one child descends into that child. A
        /// compound identifier follows its Rest, and an identifier supplies the name.
        /// Multi-argument calls and every other element kind return null.
        /// </summary>
        private static string GetBaseNameForCalculatedName(ExpressionElement elem, bool hasExtendedName, int nameLimit) {

            if (elem is CallFunction && ((CallFunction)elem).Arguments.IsSingle()) {
                return GetBaseNameForCalculatedName((ExpressionElement)((CallFunction)elem).Arguments.Single(), hasExtendedName, nameLimit);
            }

            if (elem is ArgumentExpression && ((ArgumentExpression)elem).ChildElements.IsSingle()) {
                return GetBaseNameForCalculatedName(((ArgumentExpression)elem).ChildElements.Single(), hasExtendedName, nameLimit);
            }

            if (elem is CompoundIdentifier)
                return GetBaseNameForCalculatedName((ExpressionElement)((CompoundIdentifier)elem).Rest, hasExtendedName, nameLimit);

            if (elem is Identifier) {
                // A resolved identifier takes its name from the referenced object through the
                // public overload. That overload can recurse again if the referenced object is
                // itself a parsed expression. An unresolved identifier falls back to the
                // reference's display text.
                if (((Identifier)elem).ReferedObject != null)
                    return ((IObject)((Identifier)elem).ReferedObject).GetBaseNameForCalculatedName(hasExtendedName, nameLimit);
                return StringUtils.FixName(((Identifier)elem).Reference.DisplayValue, hasExtendedName, nameLimit).Trim();
            }

            return null;
        }


        /// <summary>
        /// The limits come from the kind of the object that will carry the name, not from the
        /// object providing it.
        /// </summary>
        public static string GetBaseNameForCalculatedName(this IObject nameProvider, AbstractObject targetObj) {
            return nameProvider.GetBaseNameForCalculatedName(targetObj.AbstractObjectKind);
        }

        /// <summary>
        /// HasExtendedName and NameLimit of the target kind decide how FixName shapes and truncates
        /// the base name.
        /// </summary>
        public static string GetBaseNameForCalculatedName(this IObject nameProvider, AbstractObjectKind targetObjKind) {
            return nameProvider.GetBaseNameForCalculatedName(targetObjKind.HasExtendedName, targetObjKind.NameLimit);
        }
        #endregion

        #region Scaffolding Search
        /// <summary>
        /// Returns the first filter of the data set's table whose condition matches the keyword
        /// search pattern, and reports the session variable it uses. The cheap text check runs
        /// first. After it, the first SessionVariable referenced must be the one named in the full
        /// pattern. For example, the text `X like "%" + Session.Kw + "%"` that references Kw
        /// qualifies. All text checks are case-sensitive.
        /// </summary>
        public static Filter GetScaffoldingSearchCondition(this AbstractDataSet dataSet, out SessionVariable searchKeywordVariable) {
            foreach (var filter in dataSet.Table.GetAllChildrenOfType<Filter>()) {
                if (filter.Condition is ParsedExpression && filter.Condition.GetText().Contains(" like \"%\" + Session.")) { // get filter with RHS like Session.AdvancedQuery_Keyword
                    searchKeywordVariable = ((ParsedExpression)filter.Condition).ReferedObjects.OfType<SessionVariable>().FirstOrDefault();
                    // If the condition references a different session variable first, this filter
                    // is rejected even when the pattern is present.
                    if (searchKeywordVariable != null && filter.Condition.GetText().Contains(" like \"%\" + Session." + searchKeywordVariable.Name + " + \"%\"")) {
                        return filter;
                    }
                }
            }
            // Both outputs are null when no filter qualifies, so callers must check the returned
            // filter before using the variable.
            searchKeywordVariable = null;
            return null;
        }
        #endregion
		#region Extensions for ITH Based Dropdowns

        /// <summary>
        /// Lazy projection: each object is converted only when the result is enumerated.
        /// </summary>
        public static IEnumerable<PropertyDescriptor.PredefinedValue> ToPredefinedValues<T>(this IEnumerable<T> list)
            where T : IObject {
            return list.Select(obj => obj.ToPredefinedValue());
        }

        /// <summary>
        /// Uses the object's display name and icon and passes the object itself with the flag true.
        /// No CSS properties are attached.
        /// </summary>
        public static PropertyDescriptor.PredefinedValue ToPredefinedValue(this IObject obj) {
            return new PropertyDescriptor.PredefinedValue(obj.AsAbstractObject.DisplayName, obj.AsAbstractObject.Icon, obj, true,
                                                          Enumerable.Empty<Pair<CssProperty, string>>());
        }

        /// <summary>
        /// For example, ("Customer", "List") gives "Customer List Type", and a null kind gives
        /// "Customer Type".
        /// </summary>
        private static string TypeSuggestionStringRepresentation(string name, string kind) {
            return StringUtils.F("{0}{1} Type", name, kind == null ? string.Empty : " " + kind);
        }

        private static PropertyDescriptor.PredefinedValue TypeSuggestionToPredefinedValue(AbstractType type, string name, string kind, Icon icon) {
            return new PropertyDescriptor.PredefinedValue(TypeSuggestionStringRepresentation(name, kind), icon, type, true, Enumerable.Empty<Pair<CssProperty, string>>());
        }

        /// <summary>
        /// Hands over the getter delegate with the flag false instead of a resolved type, so the
        /// actual type is worked out by whoever invokes it.
        /// </summary>
        private static PropertyDescriptor.PredefinedValue TypeSuggestionToPredefinedValue(Func<AbstractType> typeGetter, string name, string kind, Icon icon) {
            return new PropertyDescriptor.PredefinedValue(TypeSuggestionStringRepresentation(name, kind), icon, typeGetter, false, Enumerable.Empty<Pair<CssProperty, string>>());
        }

        /// <summary>
        /// Maps a type to the one to offer. An entity becomes its linked client entity when that is
        /// preferred and the link exists. A list is rebuilt around its mapped element. A root
        /// anonymous structure that is the singleton of a record becomes that record. Any other
        /// anonymous structure is rebuilt with the same attribute names and mapped attribute types.
        /// Other types are returned unchanged.
        /// </summary>
        private static AbstractType GetActualTypeToSuggest(AbstractType type, bool useClientEntitiesPreferably, bool isRoot) {
            if (type is AbstractEntity) {
                var entity = (AbstractEntity)type;
                return useClientEntitiesPreferably ? (entity.LinkedClientEntity ?? entity) : entity;
            }

            if (type is ListType) {
                // isRoot is passed through for list elements. A root list of a singleton structure
                // therefore resolves to a list of the record itself.
                return type.OwnerESpace.GetListType(GetActualTypeToSuggest(((ListType)type).ElementType, useClientEntitiesPreferably, isRoot));
            }

            if (type is AnonymousStructure) {
                if (isRoot) {
                    var record = ((AnonymousStructure)type).RecordForWhichThisIsTheSingletonAnonymousStructure;
                    // The record is mapped with isRoot false, so an entity record can still be
                    // swapped for its client entity.
                    if (record != null) return GetActualTypeToSuggest(record, useClientEntitiesPreferably, false);
                }
                // Nested attribute types are mapped with isRoot false, so singleton structures
                // inside attributes are kept as structures.
                return type.OwnerESpace.GetAnonymousStructure(((AnonymousStructure)type).Attributes.Select(attr => Pair.Create(attr.Name, GetActualTypeToSuggest(attr.Type, useClientEntitiesPreferably, false))));
            }

            return type;
        }

        // The type suggestions are specific about the kind of the type and the name of the type provider.
        public static IEnumerable<PropertyDescriptor.PredefinedValue> ToTypeSuggestions<TargetType>(this AbstractType type,
                                                                                                          string typeProviderName,
                                                                                                          Icon icon,
                                                                                                          bool showListType,
                                                                                                          bool useClientEntitiesPreferably)
            where TargetType : AbstractType {
            // A null type yields an empty sequence rather than failing.
            if (type == null) yield break; // if type is null, no suggestions are provided

            // Every suggestion maps its type as a root, so singleton structures resolve to their
            // record.
            Func<AbstractType, AbstractType> getActualType = t => GetActualTypeToSuggest(t, useClientEntitiesPreferably, true);

            // For a list, suggestions come only when its element is an anonymous structure that is
            // also a TargetType. The "Record" suggestion comes first. The "List" suggestion is
            // added only when showListType is set and the list itself is a TargetType. For
            // example, with TargetType AbstractType, name "Orders" and showListType true, this
            // yields "Orders Record Type" and then "Orders List Type".
            if (type is ListType) {
                var listType = (ListType)type;

                //AnonymousStructure could be an entity (suggestions are based on the entity filter attribute -> WebService.Schemas.TableDef)
                if (listType.ElementType is AnonymousStructure) {
                    var anonStruct = (AnonymousStructure)listType.ElementType;
                    // The element type can be a Structure (recordtype/entity)
                    if (anonStruct is TargetType) {
                        yield return TypeSuggestionToPredefinedValue(() => getActualType(anonStruct), typeProviderName, "Record", icon);
                        if (showListType && listType is TargetType)
                            yield return TypeSuggestionToPredefinedValue(() => getActualType(listType), typeProviderName, "List", icon);
                    }
                }
            }
            else if (type is AnonymousStructure) {
                // A standalone structure of the target type yields a single suggestion with no
                // kind word, such as "Orders Type".
                var anonStruct = type as AnonymousStructure;

                //AnonymousStructure could be an entity (suggestions are based on the entity filter attribute -> WebService.Schemas.TableDef)
                if (anonStruct is TargetType) {
                    //We don't show the List type because this is not a list type
                    yield return TypeSuggestionToPredefinedValue(() => getActualType(anonStruct), typeProviderName, null, icon);
                }
            }

            // Types that are neither lists nor anonymous structures produce no suggestions.
            yield break; // No suggestions
        }
		#endregion

        #region Client Side Detection
        /// <summary>
        /// The checks run in priority order, and the first match decides. An enclosing or own
        /// entity decides through IsClientEntity. Anything in an email screen is server side, even
        /// inside client-side events. Client-side events are client side. An enclosing data set
        /// decides through IsClientSide. Only then does the eSpace-wide rule apply.
        /// </summary>
        public static bool IsInsideScreenOrClientSideContext(this AbstractObject obj) {
            if(obj == null)
                return false;
            
            var entity = obj.FindParentOrSelf<AbstractEntity>();
            if(entity != null)
                return entity.IsClientEntity;

            // we need to check if its inside of an email screen because they will be handled as server side screens
            if(obj.IsOrIsInside<NRNodes.EmailScreen>())
                return false;
            
            if(obj.IsOrIsInside<NREvents.AbstractClientSideEvent>())
                return true;
            
            var dataSet = obj.FindParentOrSelf<AbstractDataSet>();
            if(dataSet != null)
                return dataSet.IsClientSide;
            
            // This fallback applies only to eSpaces that are IsNewRuntime or IsServiceCenter.
            // There, client actions, custom events and top-level widgets count as client side, as
            // does an object that is itself an interactive content node.
            return (obj.OwnerESpace.IsNewRuntime || obj.OwnerESpace.IsServiceCenter) &&
                  (obj.IsOrIsInside<IClientAction>() ||
                   obj.IsOrIsInside<ICustomEvent>() ||
                   obj.IsOrIsInside<NRWebWidgets.AbstractTopLevelWidget>() ||
                   obj is NRNodes.AbstractWebInteractiveContentNode);
        }

        /// <summary>
        /// Returns true for every collection index except the two listed, and false for those two.
        /// </summary>
        public static bool IsExcludedFromClientSideScope(this CollectionIndex collectionIndex) {
            return ! collectionIndex.IsOneOf(CollectionIndex.SYSTEM_ONLINE_USERS, 
                                             CollectionIndex.SYSTEM_INSTALLED_PLUGINS);
        }

        /// <summary>
        /// True only for the four listed collections. Every other index returns false.
        /// </summary>
        public static bool MayContainSystemObjects(this CollectionIndex collectionIndex) {
            return collectionIndex.IsOneOf(CollectionIndex.LIST_DATA_ENTITIES,
                                             CollectionIndex.SYSTEM_ENTITIES,
                                             CollectionIndex.ACTION_FLOW_PARAMETERS,
                                             CollectionIndex.SCREEN_FLOW_PARAMETERS);
        }
        #endregion

        #region List Actions
        /// <summary>
        /// True when the argument feeds the record list parameter of a list Append, AppendAll,
        /// Clear, Insert or Remove. Under ExecuteClientAction the client-side keys are compared,
        /// and elsewhere the server keys. A client-side key under any other parent returns false.
        /// Parameters that are not reference-generic, or that have no OriginalKey, return false.
        /// </summary>
        public static bool IsBeingSetByAListAction(this Argument argument) {
            if (argument.Parameter is ReferenceGenericInputParameter && ((ReferenceGenericInputParameter)argument.Parameter).OriginalKey != null) {
                if (argument.Parent is NRNodes.ExecuteClientAction) {
                    if (((ReferenceGenericInputParameter)argument.Parameter).OriginalKey.IsOneOf(FixedKeys.ClientSide_ListAppend_RecordList,
                                                                                                            FixedKeys.ClientSide_ListAppendAll_RecordList,
                                                                                                            FixedKeys.ClientSide_ListClear_RecordList,
                                                                                                            FixedKeys.ClientSide_ListInsert_RecordList,
                                                                                                            FixedKeys.ClientSide_ListRemove_RecordList))
                        return true;
                } else {
                    if (((ReferenceGenericInputParameter)argument.Parameter).OriginalKey.IsOneOf(FixedKeys.ListAppend_RecordList,
                                                                                                            FixedKeys.ListAppendAll_RecordList,
                                                                                                            FixedKeys.ListClear_RecordList,
                                                                                                            FixedKeys.ListInsert_RecordList,
                                                                                                            FixedKeys.ListRemove_RecordList))
                        return true;
                }
            }

            return false;
        }
        #endregion

        /// <summary>
        /// Top-level widgets label the group "Attributes"; all other owners use "Extended
        /// Properties".
        /// </summary>
        public static string GetExtendedPropertiesGroupName(this IParent<ExtendedProperty> obj) {
            return obj is NRWebWidgets.AbstractTopLevelWidget ? "Attributes" : "Extended Properties";
        }

        // For suggestions
        public static IEnumerable<string> InnerGetBasicExtendedPropertiesPredefinedValues(this IObjectWithExtendedProperties obj) {
            // Common suggestions come first, followed by those registered for the object's kind.
            // Kinds with no entry fall back to an empty array, so they get only the common list.
            // Overlaps between the two lists are not removed.
            return PropertyDescriptor.WidgetCommonExtendedPropertiesSuggestions.Concat(PropertyDescriptor.WidgetExtendedPropertiesSuggestionsByKind.GetValueOrDefault(obj.AsAbstractObject.AbstractObjectKind, EmptyArray<string>.Instance));
        }

        /// <summary>
        /// Only objects implementing IAbstractNRWebWidget are checked; any other object produces no
        /// messages.
        /// </summary>
        public static void ExtraVerify(this IObjectWithExtendedProperties obj, ExtendedProperty extendedProp, Action<VerifyMessage> addMessage) {
            // it's only supposed to run in IAbstractNRWebWidget, but a virtual function overload could improve performance and reduce indentation even more
            if (obj is IAbstractNRWebWidget) {
                // An "id" attribute in any letter case is reported, because the widget itself
                // governs that attribute.
                if (extendedProp.AttributeName.EqualsIgnoreCase("id")) {
                    addMessage(new VerifyMessage(extendedProp, AbstractExtendedProperty.AttributeNamePropertyDescriptor, VerifyMessageId.InvalidHTMLAttribute_Id));
                }

                var objEvents = obj as IObjectWithExtendedEvents;
                if (objEvents != null) {
                    // Runs Verify on every extended event of the owner each time one of its
                    // properties is checked.
                    objEvents.ExtendedEvents.Apply(e => e.Verify());
                    
                    // Must avoid sprinkling IgnoreCase and/or ToLower in order to be compatible with the case-insensitive replacement engine
                    if (
                      objEvents.GetExtendedEventNameSuggestions(true).Any((e => e.Name.EqualsIgnoreCase(extendedProp.AttributeName)))) {
                        addMessage(new VerifyMessage(extendedProp, AbstractExtendedProperty.AttributeNamePropertyDescriptor, VerifyMessageId.InvalidHTMLAttribute_MustBeAnEvent, extendedProp.AttributeName));
                    }
                }
            }
        }

        public static void ExtraVerify(this IObjectWithExtendedEvents obj, ExtendedEvent extendedEvent, Action<VerifyMessage> addMessage) {
            // it's only supposed to run in IAbstractNRWebWidget, but a virtual function overload could improve performance and reduce indentation even more
            if (obj is IAbstractNRWebWidget) {
                // Event names equal to "id" in any letter case get the same report as attributes.
                if (extendedEvent.EventName.EqualsIgnoreCase("id")) {
                    addMessage(new VerifyMessage(extendedEvent, ExtendedEvent.EventNamePropertyDescriptor, VerifyMessageId.InvalidHTMLAttribute_Id));
                }

                // MowerWidgets used to search for already replicated events only in the set of the previous events -
                // Although the correct behaviour would have been to check all the events,
                // we continue to only check previous events to avoid changing the widget library behaviour
                if (obj.ExtendedEvents.TakeWhile(e => (!(e == extendedEvent))).Any((e => e.EventName.EqualsIgnoreCase(extendedEvent.EventName))))
                    addMessage(new VerifyMessage(extendedEvent, ExtendedEvent.EventNamePropertyDescriptor, VerifyMessageId.InvalidHTMLEvent_Replicated, extendedEvent.EventName));

                var objProps = obj as IObjectWithExtendedProperties;
                // Also reports an event whose name matches an extended property on the same owner,
                // compared case-insensitively.
                if (objProps != null && objProps.ExtendedProperties.Any((p => p.AttributeName.EqualsIgnoreCase(extendedEvent.EventName))))
                    addMessage(new VerifyMessage(extendedEvent, ExtendedEvent.EventNamePropertyDescriptor, VerifyMessageId.InvalidHTMLEvent_MatchingAttribute));
            }
        }

		#region  DragDrop Extensions

        public static IEnumerable<AbstractAttribute> GetElementAttributes(this ITreeElementWithTypeHierarchy obj) {
            // A null element yields no attributes instead of failing.
            if (obj != null)
                return obj.Type.GetElementAttributes();
            return Enumerable.Empty<AbstractAttribute>();
        }

        public static IEnumerable<AbstractAttribute> GetElementAttributes(this AbstractType type) {
            // Lists are unwrapped recursively, so a list of lists of a record still yields the
            // record's attributes.
            if (type is ListType) {
                return ((ListType)type).ElementType.GetElementAttributes();
            }

            if (type is AbstractRecord) {
                // Records return the Field of every entry from GetAllAttributes(true). Any type
                // that is neither a list nor a record yields nothing.
                return ((AbstractRecord)type).GetAllAttributes(true)
                    .Select(attrRef => attrRef.Field);
            }

            return Enumerable.Empty<AbstractAttribute>();
        }

        public static bool IsCompoundType(this AbstractType type) {
            return type is AbstractRecord || type is ListType;
        }

        
        /// <summary>
        /// Previous to drop a dragged object into a drop target, it is necessary to make adjust for the drop be processed in a desired way,
        /// WebEditor drops of UIFlows for instance
        /// </summary>
        public static IDraggableObject ToBeDroppedInto(this IDraggableObject objectBeingDragged, IDropTarget dropTarget, IPresenter dropTargetPresenter) {

            //Multiple Selection
            var multipleSelectionDrag = objectBeingDragged as MultipleSelectionDrag;
            // When any selected object is a type-hierarchy root, every selected object is
            // converted through this same method and wrapped in a new selection, including objects
            // that are not roots. Otherwise the selection continues through the steps below
            // unchanged.
            if (multipleSelectionDrag != null) {
                //MULTIPLE SELECTION OF VARIABLES
                if (multipleSelectionDrag.Objects.Any(obj => obj is ITreeElementWithTypeHierarchyRoot) ){
                    //returns a multiselection of draggedScreenDataElements
                    return new MultipleSelectionDrag(multipleSelectionDrag.Objects.Select(obj => ToBeDroppedInto(obj, dropTarget, dropTargetPresenter)));
                }
            }

            // The flow is replaced by its single output parameter before the next step runs, so
            // that parameter can then be wrapped as screen data. Flows with zero or several
            // outputs are left as they are.
            if (IsWebEditorTheDropTarget(dropTarget, dropTargetPresenter) && objectBeingDragged is NRFlows.DataScreenActionFlow) {
                NRFlows.DataScreenActionFlow assignFlow = objectBeingDragged as NRFlows.DataScreenActionFlow;
                if (assignFlow.OutputParameters.IsSingle())
                    objectBeingDragged = assignFlow.OutputParameters.Single();
            }

            //if its and ITH based
            var variable = objectBeingDragged as ITreeElementWithTypeHierarchyRoot;
            // Only screen-data roots dropped on the web editor are wrapped, as a single-element
            // DraggedScreenDataElement.
            if (IsWebEditorTheDropTarget(dropTarget, dropTargetPresenter) &&
                variable != null && variable.IsScreenData) {

                //transform the omitted variable into a draggedScreenDataElement
                objectBeingDragged = new DraggedScreenDataElement(variable.ToEnumerable());
            }

            // Objects matching none of the cases above are returned unchanged.
            return objectBeingDragged;
        }

        /// <summary>
        /// The target counts as the web editor when it is a content node or a web widget and its
        /// presenter can display the CustomWidget kind.
        /// </summary>
        private static bool IsWebEditorTheDropTarget(IDropTarget dropTarget, IPresenter dropTargetPresenter) {
            return (dropTarget is NRNodes.AbstractContentNode || dropTarget is AbstractNRWebWidget) &&
                   dropTargetPresenter.CanDisplayKind(NRWebWidgets.AbstractTopLevelWidgetKind<NRWebWidgets.CustomWidget.Kind>.Instance);
        }

        /// <summary>
        /// Fields are hidden when their type is unsuitable or their name contains "password" or
        /// "pwd" in any case, such as "UserPwdHash". A WebReference field with an owner is shown
        /// only if it is the picture field. A WebReference with a null owner falls through to the
        /// identifier check. Otherwise, only the parent's identifier field is hidden.
        /// </summary>
        public static bool IsAppropriateToBeDisplayed(this ServiceStudio.PluginAPI.Model.IStructureField field, global::ServiceStudio.PluginAPI.Model.UI.IContentNode owner) {
            if (!field.Type.IsAppropriateTypeToBeDisplayed())
                return false;

            //check if its password or any variation of the word PASSWORD
            if (StringUtils.ContainsIgnoreCase(field.Name, "password") || StringUtils.ContainsIgnoreCase(field.Name, "pwd"))
                return false;

            // Special case(s)
            if (field.Type.TypeKind == BridaNia.Model.Plugins.TypeKind.WebReference
                && owner != null)
            {
                return field.IsPictureField(owner);
            }

            //ignore identifier fields and check if its the picture attribute which have been selected.
            var parent = field.ParentStructure.AndCheckNotNull("Was not expecting a field without a parent structure.");
            if (parent.Identifier != null && parent.Identifier == field)
                return false;
            return true;
        }

        public static bool IsAppropriateTypeToBeDisplayed(this ServiceStudio.PluginAPI.Model.IType fieldType) {
            // Null, Password, Void and NullType are rejected; every other type kind is accepted.
            if (fieldType == null || fieldType.TypeKind == BridaNia.Model.Plugins.TypeKind.Password || fieldType.TypeKind == BridaNia.Model.Plugins.TypeKind.Void || fieldType.TypeKind == BridaNia.Model.Plugins.TypeKind.NullType)
                return false;

            return true;
        }

        public static bool IsPictureField(this ServiceStudio.PluginAPI.Model.IStructureField field, global::ServiceStudio.PluginAPI.Model.UI.IContentNode owner) {
            if ( field == null ) return false;

            // In IsNewRuntime eSpaces, a picture is a WebReference field with an image attribute
            // name. Otherwise it must be the exact attribute that PictureCommands reports as the
            // picture for this structure and owner.
            if (field.AsAbstractObject().OwnerESpace.IsNewRuntime)
                return field.Type.TypeKind == BridaNia.Model.Plugins.TypeKind.WebReference && PlgModelExtensions.IsImageAttributeName( field.Name );
            else
                return field == ServiceStudio.PluginAPI.Model.UI.UIProviders.PictureCommands.TryGetPictureAttribute( field.ParentStructure, owner );
        }

        /// <summary>
        /// This Extension Method is used in the DraggableTreeView in order for the ScreenDataElementDropHandler to only accept
        /// draggedObjects that are ScreenDataElement or belong to the same {ModelObject}Esp as the dropTarget.
        /// </summary>
        public static bool IsBeingDraggedForProperScreen(this IDraggableObject objectBeingDragged, IDropTarget dropTarget) {

            var dropTargetObj = dropTarget as AbstractObject;
            var draggedObjRootParent = GetRootObject(objectBeingDragged);

            // When either side cannot be resolved to an object, the drag is accepted.
            if (draggedObjRootParent == null || dropTargetObj == null)
                return true;


            // A drag across eSpaces is accepted only when the dragged object is itself a WebScreen
            // marked Public.
            if (dropTargetObj.OwnerESpace != draggedObjRootParent.OwnerESpace) {
                var isPublicScreen = objectBeingDragged as NRNodes.WebScreen;

                //Dragged Object belongs to a diferent EspaceObject and its not public: INVALID DRAG
                if ( isPublicScreen == null || ! isPublicScreen.Public )
                    return false;
            }

            // The content node enclosing the drop target, or the target itself, is needed both for
            // the screen-data check and for the final comparison.
            var dropTargetParent = dropTargetObj.FindParentOrSelf<NRNodes.AbstractContentNode>();

            if (dropTargetParent != null) {
                var screenElementDragged = objectBeingDragged as DraggedScreenDataElement;
                //Dragged Object belongs to a different ScreenData
                if (screenElementDragged != null && ! screenElementDragged.Root.IsScreenData)
                    return false;
            }

            // FindParent is used here instead of FindParentOrSelf. A dragged root outside any
            // content node is accepted; otherwise it must share the drop target's content node.
            var draggedObjParent = draggedObjRootParent.FindParent<NRNodes.AbstractContentNode>();
            if (draggedObjParent == null)
                return true;

            return draggedObjParent == dropTargetParent;
        }

        public static DropParameters GetDropParametersWithReferenceObject(this AbstractObject contentNode, DropParameters dropParameters) {
            AbstractObject draggedObj = dropParameters.ObjectBeingDragged as AbstractObject;
            // if we are trying to drag an object from another esp into the UI Flows or Interface esp
            // we need to create a reference to the object in the current esp so that verification is
            // not broken in the original esp.
            if (draggedObj != null && draggedObj.OwnerESpace != contentNode.OwnerESpace) {
                IDraggableObject dragObjReference = null;
                // The created reference arrives only through the callback, and TestOnly is passed
                // along. If no reference is produced, the original parameters are returned
                // unchanged.
                TryCreateReference(contentNode.OwnerESpace, newObj => dragObjReference = newObj, draggedObj, dropParameters.TestOnly);
                if (dragObjReference != null)
                    return dropParameters.ForDifferentObject(dragObjReference);
            }
            return dropParameters;
        }
        #endregion

    }
}
