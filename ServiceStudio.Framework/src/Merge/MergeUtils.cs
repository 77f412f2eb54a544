/*
 * Decides which properties and objects a reference or web reference refresh must leave alone, and
 * spreads a user's check choice (Local, Foreign or Both) across a tree of matches by giving each
 * match and property pair a MergeAction. The recursive SetIsChecked overload is the core: it sets
 * the element's own action through CheckMergeElement and then visits children, differing
 * properties, parents, referring attribute values, extra dependencies and referred hidden merge
 * units. One visited set travels through the whole recursion. Each match is removed from it when
 * its call returns, so the set only guards the current call path against cycles. CheckMergeElement
 * picks the Both, Foreign or Local rules, which map MatchType and difference flags to an action.
 */
using ServiceStudio.Expressions;
using ServiceStudio.Framework.Merge;
using ServiceStudio.Framework.Merge.Metrics;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.NRWebWidgets;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.Variables;
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation.Enumerations;
using MergeAction = ServiceStudio.Merge.MergeAction;
using MergeActionExtension = ServiceStudio.Merge.MergeActionExtension;
using BridaNia.MetaModel.Enumerations;

namespace ServiceStudio.Merge
{
    /// <summary>
    /// Holds no state of its own; all state lives in the matches, the property pairs and the
    /// visited set passed between calls.
    /// </summary>
    public static class MergeUtils
    {
        /// <summary>
        /// Plain reference refresh: only name properties can be skipped here, and with
        /// isWebReferenceRefresh false any name that differs from its original counts as
        /// customized.
        /// </summary>
        public static bool SkipPropertyOnReferenceRefresh(PropertyPair property)
        {
            return SkipPropertyOnReferenceOrWebReferenceRefresh(property, false);
        }

        /// <summary>
        /// Web reference refresh: names use the lenient comparison, and default values, default
        /// value behaviours and a fixed set of descriptive properties can also be skipped.
        /// </summary>
        public static bool SkipPropertyOnWebReferenceRefresh(PropertyPair property)
        {
            return SkipPropertyOnReferenceOrWebReferenceRefresh(property, true);
        }

        /// <summary>
        /// Only a match whose local object is an expression used as the default value of a scoped
        /// variable or an attribute can be skipped. It is skipped when the parent's local object
        /// holds a default value whose text differs from the original. Every other match returns
        /// false.
        /// </summary>
        public static bool SkipObjectOnWebReferenceRefresh(Match match)
        {
            bool isDefaultValueMatch = false;
            AbstractExpression defaultValue = match.LocalObject as AbstractExpression;
            if (defaultValue != null)
            {
                isDefaultValueMatch = defaultValue.AssociatedProperty.IsOneOfReferentially(AbstractScopedVariableWithDefaultValue.DefaultValuePropertyDescriptor, AbstractAttribute.DefaultValuePropertyDescriptor);
            }

            if (isDefaultValueMatch)
            {
                // The match itself is only the expression, so the current and original default
                // values are read from the parent's local object.
                IWebReferenceObjectWithSerializationAttributes localObject = match.Parent.LocalObject as IWebReferenceObjectWithSerializationAttributes;
                if (localObject != null)
                {
                    return IsCustomizedDefaultValue(localObject.DefaultValue, localObject.OriginalDefaultValue);
                }
            }

            return false;
        }

        /// <summary>
        /// Compares texts, with null counting as empty. A null default against an original whose
        /// text is "10" gives true (customized). Two expressions that both have the text "10" give
        /// false.
        /// </summary>
        private static bool IsCustomizedDefaultValue(AbstractExpression defaultValue, AbstractExpression originalDefaultValue)
        {
            string defaultValueText = defaultValue == null ? string.Empty : defaultValue.GetText();
            string originalDefaultValueText = originalDefaultValue == null ? string.Empty : originalDefaultValue.GetText();
            return defaultValueText != originalDefaultValueText;
        }

        /// <summary>
        /// Only ObjectPropertyPair instances can be skipped; any other property pair returns false
        /// and so takes part in the refresh.
        /// </summary>
        private static bool SkipPropertyOnReferenceOrWebReferenceRefresh(PropertyPair property, bool isWebReferenceRefresh)
        {
            ObjectPropertyPair objPair = property as ObjectPropertyPair;
            if (objPair == null)
            {
                return false;
            }

            if (objPair.Property.PropertyType == PropertyType.Name)
            {
                IObjectWithOriginalName objWithOriginalName = objPair.Match.LocalObject as IObjectWithOriginalName;
                // An object that does not track an original name is treated as customized, so its
                // name is kept.
                return objWithOriginalName == null || IsCustomizedName(isWebReferenceRefresh, objWithOriginalName.OriginalName, objPair.Match.LocalObject.Name);
            }

            if (isWebReferenceRefresh)
            {
                // For a default value that still matches its original, the method returns false so
                // the refresh may update it. A customized default is kept only when the foreign
                // object exists and its type is not compound. If the local object lacks
                // serialization attributes, the checks below run instead.
                if (objPair.Property.IsOneOf(AbstractAttribute.DefaultValuePropertyDescriptor, AbstractScopedVariableWithDefaultValue.DefaultValuePropertyDescriptor))
                {
                    IWebReferenceObjectWithSerializationAttributes localObject = objPair.Match.LocalObject as IWebReferenceObjectWithSerializationAttributes;
                    if (localObject != null)
                    {
                        if (!IsCustomizedDefaultValue(localObject.DefaultValue, localObject.OriginalDefaultValue))
                        {
                            return false;
                        }

                        IWebReferenceObjectWithSerializationAttributes foreignObject = objPair.Match.ForeignObject as IWebReferenceObjectWithSerializationAttributes;
                        return foreignObject != null && !(foreignObject.Type is ICompoundType);
                    }
                }
                // Skips the behaviour property when the local behaviour applies to the foreign
                // object's shape. Example: local SendIfMandatory with foreign MinOccurs "0" gives
                // true. With MinOccurs "1", control falls to the list below, which does not
                // contain this descriptor, so the result is false.
                if (objPair.Property.IsOneOfReferentially(WebReferenceStructureAttribute.DefaultValueBehaviorPropertyDescriptor, WebReferenceGenericInputParameter.DefaultValueBehaviorPropertyDescriptor))
                {
                    IWebReferenceObjectWithSerializationAttributes localObject = objPair.Match.LocalObject as IWebReferenceObjectWithSerializationAttributes;
                    if (localObject != null)
                    {
                        IWebReferenceObjectWithSerializationAttributes foreignObject = objPair.Match.ForeignObject as IWebReferenceObjectWithSerializationAttributes;
                        if (foreignObject != null)
                        {
                            if (((localObject.DefaultValueBehavior == DefaultValueBehavior.AlwaysSend) || ((localObject.DefaultValueBehavior == DefaultValueBehavior.SendIfMandatory) && (foreignObject.MinOccurs == "0"))) ||
                             ((localObject.DefaultValueBehavior == DefaultValueBehavior.SendIfMandatoryOrNillable) && foreignObject.Nillable))
                            {
                                return true;
                            }
                        }
                    }
                }
                // These properties are kept as the user left them on every web reference refresh,
                // whatever their values.
                if (objPair.Property.IsOneOfReferentially(AbstractReferenceableStructure.PublicPropertyDescriptor,
                                                          WebReferenceMethod.TimeoutPropertyDescriptor,
                                                          WebReference.DescriptionPropertyDescriptor,
                                                          WebReference.IntegratedAuthenticationPropertyDescriptor,
                                                          WebReferenceMethod.DescriptionPropertyDescriptor,
                                                          WebReferenceMethod.CachePropertyDescriptor,
                                                          AbstractGenericInputParameter.DescriptionPropertyDescriptor,
                                                          AbstractOutputParameter.DescriptionPropertyDescriptor,
                                                          AbstractNamedRecord.DescriptionPropertyDescriptor,
                                                          AbstractAttribute.DescriptionPropertyDescriptor,
                                                          WebReferenceMethod.IsFunctionPropertyDescriptor))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Example for a web refresh: original "GetPersonOut" with name "PersonOut" passes the
        /// suffix test. Original "personOut" with name "personOut2" passes the prefix test after
        /// trailing digits are removed. Both return false. For a plain refresh, any difference
        /// counts as customized.
        /// </summary>
        private static bool IsCustomizedName(bool isWebReferenceRefresh, string originalName, string name)
        {
            // With no recorded original name, nothing can be compared, so the name is treated as
            // customized.
            if (originalName.IsEmpty())
            {
                return true;
            }

            if (originalName == name)
            {
                return false;
            }

            if (isWebReferenceRefresh)
            {
                if (originalName.EndsWith(name, StringComparison.Ordinal))
                {
                    return false;
                }
                // Name may have been incremented due to a name conflict (personOut2 or personOut3)
                if (originalName.StartsWith(name.WithoutTrailingDigits(), StringComparison.Ordinal))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Nullable bool convenience; the value is converted through ToMergeUnitCheck before the
        /// same propagation runs.
        /// </summary>
        public static void SetIsChecked(this Match match, bool? value, bool checkDependencies, bool checkAllChildren)
        {
            SetIsChecked(match, value.ToMergeUnitCheck(), checkDependencies, checkAllChildren);
        }

        /// <summary>
        /// Public entry that always propagates to children whose objects are missing on one side
        /// (checkMissingChildren true).
        /// </summary>
        public static void SetIsChecked(Match match, MergeUnitCheck check, bool checkDependencies, bool checkAllChildren)
        {
            SetIsChecked(match, check, checkDependencies, checkAllChildren, true);
        }

        /// <summary>
        /// Each top-level call starts with a fresh visited set and no referer, so the root is never
        /// treated as reached from its parent.
        /// </summary>
        internal static void SetIsChecked(Match match, MergeUnitCheck check, bool checkDependencies, bool checkAllChildren, bool checkMissingChildren)
        {
            var visitedMatches = new HashSet<Match>();
            SetIsChecked(match, check, null, visitedMatches, checkDependencies, checkMissingChildren, checkAllChildren);
        }

        /// <summary>
        /// The referer is the element that triggered this call. It decides whether the
        /// ancestor-reference test runs, and whether the parent counts as a dependency. Flags are
        /// passed down unchanged unless a branch below states otherwise.
        /// </summary>
        internal static void SetIsChecked(Match match, MergeUnitCheck check, Match referer, HashSet<Match> visitedMatches, bool checkDependencies, bool checkMissingChildren = true, bool checkAllChildren = false, bool isDependencyFromProperty = false)
        {
            // The match is already on the current call path, for example a parent reached back
            // from its own child, so stopping here prevents endless recursion.
            if (visitedMatches.Contains(match))
            {
                return;
            }

            visitedMatches.Add(match);

            if (match.IsMergeUnit)
            {
                // Merging of merge units is enabled only for Both with a mergeable visible
                // difference; any other check turns it off again.
                match.IsMergeOfMergeUnitsEnabled = match.VisibleDifference.HasMergeableDifference() && check == MergeUnitCheck.Both;
            }

            // The finally block must run on every exit, including the early return below, or the
            // match would stay marked and be skipped on later paths.
            try
            {
                //This fails if we try to merge a sys module overload
                //E.g. Local: Common.TodayIs ; Foreign: Common.TodayIs2
                if (match.ForeignObject is Reference referenceForeignObject && referenceForeignObject.ReferenceKey == match.Tree.LocalESpace.Key ||
                    !ReferenceEquals(referer, match.Parent) && match.Ancestors.Select(m => m.ForeignObject).OfType<Reference>().Any(r => r.ReferenceKey == match.Tree.LocalESpace.Key))
                {
                    // Stops when the foreign object is a reference to the local ESpace itself. It
                    // also stops, unless the match was reached from its own parent, when any
                    // ancestor's foreign object is such a reference. In both cases nothing beneath
                    // is touched.
                    return;
                }

                // The action is assigned first, because the branches below test this match's
                // MergeAction against Unknown.
                CheckMergeElement(match, check);

                if (checkAllChildren || ShouldCheckChildren(match, check, isDependencyFromProperty))
                {
                    var queue = new HashSet<Match>();
                    // Children without any difference have nothing to merge and are left out.
                    queue.AddRange(match.Children.Where(c => c.Difference != DifferenceType.None));
                    if(!queue.IsEmpty())
                    {
                        // When a Merge Unit is created or deleted, we require to select all children that refer to it, even when
                        // they are marked as 'Show Only Conflict'
                        if (!(match.Difference.HasMissingDifferences() && checkMissingChildren || checkAllChildren))
                        {
                            // Unless missing children must be brought or all children were
                            // requested, visible merge units keep their own check. Only
                            // non-merge-units and hidden reference merge units inherit this one.
                            queue = queue.Where(c => !c.IsMergeUnit || c.IsReferenceMergeUnit && c.IsHiddenMergeUnit).ToHashSet();
                        }

                        queue.Apply((child) =>
                        {
                            // This match is passed as the referer, so the children skip the
                            // ancestor-reference test.
                            SetIsChecked(child, check, match, visitedMatches, checkDependencies, checkMissingChildren, checkAllChildren, isDependencyFromProperty);
                        });
                    }
                }

                if (match.Properties != null)
                {
                    // Only differing properties are visited. They go through the property
                    // overload, which applies its own Local and Foreign gate before changing
                    // anything.
                    match.Properties.Where(prop => prop.Difference != DifferenceType.None).Apply((prop) =>
                    {
                        SetIsChecked(prop, check, match, visitedMatches, checkDependencies);
                    });
                }

                // Parents, order changes and attribute referers are only pulled in once this match
                // has a real action.
                if (match.MergeAction != MergeAction.Unknown)
                {
                    // A surviving match needs its parent when the parent would not survive. It
                    // also needs it when the match is not a merge unit, was reached from somewhere
                    // other than its parent, and is flagged to treat the parent as a dependency.
                    // The parent's check comes from whether it is treated as local only. If the
                    // walk came down from that parent, the parent is still in the visited set and
                    // the call returns at once.
                    if (match.IsSurvivor && match.Parent != null && (!match.Parent.IsSurvivor || (!match.IsMergeUnit && !ReferenceEquals(match.Parent, referer) && match.TreatParentAsDependency)))
                    {
                        bool needsCheckAllChildren = !match.Parent.AnyObject.AbstractObjectKind.MergeNotRequiredToBringAllChildren;
                        // The value named needsCheckAllChildren is passed by position into
                        // checkMissingChildren, not into checkAllChildren.
                        SetIsChecked(match.Parent,
                            MergeUnitCheckHelper.ToMergeUnitCheck(!match.Parent.TreatAsLocalOnly), match, visitedMatches, checkDependencies,
                            needsCheckAllChildren);
                    }
                    else if (((match.IsSurvivor && match.MatchType == MatchType.InForeignESpaceOnly) ||
                        (!match.IsSurvivor && match.MatchType == MatchType.InLocalESpaceOnly)) && match.Parent != null && match.Parent.IsSurvivor)
                    {
                        // Ensure that the collections order changes are merged when a child object is deleted from foreign
                        match.Parent.Properties.OfType<CollectionOrderPropertyPair>().Where(p => p.CollectionIndex == match.AnyObject.CollectionMetadata.Index).
                            Apply((p) =>
                            {
                                // Only the parent's order pairs at this object's collection index
                                // are set to Foreign, and the original referer is kept.
                                SetIsChecked(p, MergeUnitCheck.Foreign, referer, visitedMatches, checkDependencies);
                            });
                    }
                    else
                    {
                        //Entity attributes may be referenced in the DbQuery and DbCommand nodes. So, if the attribute is checked
                        //any reference present to the attribute should be also checked.
                        AbstractObject obj = match.AnyObject;
                        // Every AbstractAttributeValue that refers to this entity attribute gets
                        // the same check. As with the parent above, the computed flag lands in
                        // checkMissingChildren.
                        if (obj is AbstractEntityAttribute localAttribute && obj.HasReferers)
                        {
                            AbstractObject parent = match.Parent.AnyObject;
                            bool needsCheckAllChildren = !parent.AbstractObjectKind.MergeNotRequiredToBringAllChildren;

                            localAttribute.ReferersOfType<AbstractAttributeValue>().Apply(attributeValue =>
                            {
                                SetIsChecked(attributeValue.Match, check, match, visitedMatches, checkDependencies, needsCheckAllChildren);
                            });
                        }
                    }
                }

                if (check == MergeUnitCheck.Foreign)
                {
                    // Extra dependencies exist only for the Foreign direction.
                    CheckExtraDependencies(match, referer, visitedMatches, checkDependencies);
                }

                // Hidden objects referred to from this match are routed back into this method with
                // the same flags and this match as referer.
                CheckReferredHiddenObjects(match, check, (referredMatch) => {

                    SetIsChecked(referredMatch, check, match, visitedMatches, checkDependencies, checkMissingChildren,
                        checkAllChildren, isDependencyFromProperty);
                }
                );

                // Programmatic merges have no view, so the nearest visible local and foreign
                // objects are refreshed only for interactive merges.
                if (!match.Tree.IsProgrammaticMerge)
                {
                    ForceViewRefresh(match, false);
                    ForceViewRefresh(match, true);
                }
            }
            finally
            {
                // Removing the match lets another branch reach and re-evaluate it later, so a
                // match can be processed more than once per top-level call.
                visitedMatches.Remove(match);
            }

        }

        /// <summary>
        /// Children are brought when the object kind requires all of them. They are also brought
        /// when the element is inside a Reference and is in both ESpaces or was not reached as a
        /// property dependency, or when the check goes in the direction that would remove or add
        /// this element. Example: a Local check with RemovedFromLocal gives true.
        /// </summary>
        private static bool ShouldCheckChildren(Match match, MergeUnitCheck check, bool isDependencyFromProperty )
        {
            //E.g TextsLibrary.ModifiedText is a child element that only appears in conflicts
            bool needsCheckAllChildren = !match.AnyObject.AbstractObjectKind.MergeNotRequiredToBringAllChildren;

            //E.g Automation screens (NR Web Screens) can reference NR Web blocks and NR web widgets in universe data even if they are hidden.
            //Therefore, if one of these children is used by a screen, we need to propagate the check to the hidden children.
            if (match.AnyObject.IsOrIsInside<Reference>())
            {
                if (match.MatchType == MatchType.InBothESpaces || !isDependencyFromProperty)
                {
                    needsCheckAllChildren = true;
                }
            }

            return needsCheckAllChildren || (check == MergeUnitCheck.Local && (match.VisibleDifference.HasFlag(DifferenceType.RemovedFromLocal) ||
                match.VisibleDifference.HasFlag(DifferenceType.AddedToForeign))) ||
                (check == MergeUnitCheck.Foreign && (match.VisibleDifference.HasFlag(DifferenceType.RemovedFromForeign) ||
                match.VisibleDifference.HasFlag(DifferenceType.AddedToLocal)));
        }

        /// <summary>
        /// Runs only for surviving matches that have a foreign object, and always checks the extra
        /// elements to Foreign.
        /// </summary>
        private static void CheckExtraDependencies(Match match, Match referer, HashSet<Match> visitedMatches, bool checkDependencies)
        {
            //When a new tenant id attribute is inserted, force show tenant id identifier to be checked
            if (match.IsSurvivor && match.ForeignObject != null)
            {
                AbstractEntityAttribute attr = match.ForeignObject as AbstractEntityAttribute;
                EntityAttribute attribute = match.ForeignObject as EntityAttribute;

                if (attr != null && attr.IsTenantIdAttribute)
                {
                    // Only the parent entity's ShowTenantIdentifier property pair is affected; it
                    // goes through the property overload's gate.
                    match.Parent.Properties.Where(p => p.Property == AbstractEntity.ShowTenantIdentifierPropertyDescriptor).Apply((p) =>
                    {
                        SetIsChecked(p, MergeUnitCheck.Foreign, referer, visitedMatches, checkDependencies);
                    });
                }

                //EntityList ListStructure type needs also bringing the respective EntityIdentifier
                if (attribute != null && attribute.Type != null &&
                    attribute.Type is EntityIdentifierType identifierType && attribute.DeleteRule != DeleteRule.SetNull)
                {
                    //Bring hidden identifiers until we enable showing other identifier attributes in the entities tables
                    ReferenceEntity entity = identifierType.Parent.Match.LocalObject as ReferenceEntity;
                    // The check is forwarded only when the identifier's entity is a hidden
                    // ReferenceEntity on the local side, and it also brings its missing children.
                    if (entity != null && entity.Hidden)
                    {
                        SetIsChecked(identifierType.Parent.Match,
                        MergeUnitCheck.Foreign, referer, visitedMatches, checkDependencies, true);
                    }
                }

                //If a node is only in foreign, force its incoming links to also be checked (since they will always end up entering the local space)
                AbstractNode foreignNode = match.ForeignObject as AbstractNode;
                if(foreignNode != null)
                {
                    // Only links whose source node survives and whose own match does not are
                    // selected. The link's own match is the referer, so the ancestor-reference
                    // test still runs for it.
                    foreignNode.InLinks.Where(link => link.SourceNode.Match.IsSurvivor && !link.Match.IsSurvivor).Apply((link) =>
                    {
                        SetIsChecked(link.Match,
                        MergeUnitCheck.Foreign, link.Match, visitedMatches, checkDependencies, true);
                    });
                }
            }
        }

        /// <summary>
        /// Climbs the parent chain until it finds a user-visible object on the chosen side, then
        /// refreshes only that one. A match with nothing on that side also passes the request up to
        /// its parent.
        /// </summary>
        private static void ForceViewRefresh(Match match, bool localObject)
        {
            if (localObject)
            {
                if (match.LocalObject != null && match.LocalObject.IsUserVisibleInMerge)
                {
                    match.LocalObject.ForceViewRefresh();
                    return;
                }
            }
            else if (match.ForeignObject != null && match.ForeignObject.IsUserVisibleInMerge)
            {
                match.ForeignObject.ForceViewRefresh();
                return;
            }
            ForceViewRefresh(match.Parent, localObject);
        }

        /// <summary>
        /// Gate: when the pair needs a merge action, a Foreign check proceeds only if the action is
        /// Merge. When it does not, a Local check stops at once. Property pairs are never added to
        /// the visited set.
        /// </summary>
        private static void SetIsChecked(PropertyPair property, MergeUnitCheck check, Match referer, HashSet<Match> visitedMatches, bool checkDependencies)
        {
            if (MergeActionExtension.NeedMergeAction(property.MergeAction))
            {
                if ((check == MergeUnitCheck.Foreign) && (property.MergeAction != MergeAction.Merge))
                {
                    return;
                }
            }
            else if (check == MergeUnitCheck.Local)
            {
                return;
            }

            CheckMergeElement(property, check);

            // Each property selection that passes the gate is recorded in the metrics context when
            // the tree has one.
            IMergeMetricsContext mergeMetricsContext = property.MatchTree.MergeMetricsContext;
            if (mergeMetricsContext != null)
            {
                mergeMetricsContext.RegisterSelectedMergeAction(property);
            }

            if (check == MergeUnitCheck.Foreign)
            {
                //Recall this method when the dependencies are changed due to the fact they were referencing 
                //the foreign FormsLib module
                //E.g. LoginFZ System Action => ModifiedText => Leading Zeros text
                //Leading zeroes was referencing the FormsLib module because it was
                //only in foreign; when we merged we selected the module but not the dependencies (check reverted to local: grayed checkbox)
                //If we are merging all in foreign direction, we also need to check the dependencies if its necessary
                property.GetDependencies().Where(d => d != null && (d.AlwaysCheckDependency || checkDependencies)).Apply(dep =>
                {
                    //Normally dependencies are not hidden in the merge view. An exception to this rule are changes on hidden texts.
                    //Hidden text changes creates a dependency of the text's parent element which leads to a weird user scenario
                    //that we're solving below. When mergin all in foreign direction and a local hidden text text exists that is not
                    //present in foreign, the current behaviour is:
                    //  1. The check state of the main element (e.g. Entity) is changed to foreign
                    //  2. Every children of main element that has a difference is checked to foreign. (including hidden text)
                    //This means that assigning a check state to the hidden text also assigns it to the dependency since setting
                    //its check state to foreign will imply that it's always present in merge view. This means that the dependency (i.e. text's
                    //the parent element change) would always be reverted to local.
                    //To work-around this we must ensure that a dependency affection by a hidden text (i.e. the hidden text)
                    //remains in the local space so the dependency keeps being merged.
                    if (!dep.IsSurvivor || (dep.MatchType == MatchType.InBothESpaces &&
                        dep.LocalObject is ITopLevelReferenceElement topLevelReferenceElementLocal && topLevelReferenceElementLocal.Hidden))
                    {
                        // Dependency calls bring missing children, never force all children, and
                        // mark the call as coming from a property, which limits the Reference rule
                        // in ShouldCheckChildren.
                        SetIsChecked(dep, check, referer, visitedMatches, checkDependencies, true, false,true);
                    }
                });
            }
        }

        /// <summary>
        /// Single place where a check becomes an action; any check value other than the three known
        /// ones sets Unknown.
        /// </summary>
        private static void CheckMergeElement(MergeElement mergeElement, MergeUnitCheck check)
        {
            switch (check)
            {
                case MergeUnitCheck.Both:
                    CheckMergeElementToBoth(mergeElement);
                    return;
                case MergeUnitCheck.Foreign:
                    CheckMergeElementToForeign(mergeElement);
                    return;
                case MergeUnitCheck.Local:
                    CheckMergeElementToLocal(mergeElement);
                    return;
                default:
                    mergeElement.MergeAction = MergeAction.Unknown;
                    return;
            }
        }

        /// <summary>
        /// Searches depth first and stops at the first hit. A child counts when it has a visible
        /// difference, needs no merge action and has a kind the caller cannot display. It must also
        /// have no child differences of its own, or contain such a child further down.
        /// </summary>
        public static bool HasDifferencesInNonDisplayableChildren(this Match match, Func<AbstractObjectKind, bool> canDisplayKind)
        {
            foreach (Match child in match.Children)
            {
                if (child.VisibleDifference != DifferenceType.None
                    && !child.MergeAction.NeedMergeAction()
                    && !canDisplayKind(child.AnyObject.AbstractObjectKind)
                    && (!child.VisibleDifference.HasChildDifferences() || child.HasDifferencesInNonDisplayableChildren(canDisplayKind)))
                {
                    return true;
                }
            }

            return false;
        }

        #region Merge Element Check

        /// <summary>
        /// Both: a local-only element with a base version becomes Delete, and without one None. A
        /// foreign-only element with a base version becomes None, and without one Create. Elements
        /// in both ESpaces merge ready merged text, otherwise take foreign-side changes that have
        /// no conflict. Any other MatchType throws.
        /// </summary>
        private static void CheckMergeElementToBoth(MergeElement mergeElement)
        {
            Match match = mergeElement.GetMatch();
            switch (match.MatchType)
            {
                case MatchType.InLocalESpaceOnly:
                    mergeElement.MergeAction = (match.BaseObject != null) ? MergeAction.Delete : MergeAction.None;
                    return;
                case MatchType.InBaseESpaceOnly:
                    mergeElement.MergeAction = MergeAction.None;
                    return;
                case MatchType.InForeignESpaceOnly:
                    mergeElement.MergeAction = (match.BaseObject != null) ? MergeAction.None : MergeAction.Create;
                    return;
                case MatchType.InBothESpaces:
                    {
                        PropertyPair objPropertyPair = mergeElement as PropertyPair;
                        if (objPropertyPair != null)
                        {
                            if (objPropertyPair.HasMergedText && objPropertyPair.IsReadyToMerge)
                            {
                                objPropertyPair.MergeAction = MergeAction.Merge;
                            }
                            else if (objPropertyPair.Difference.HasForeignDifferencesInSelf() && !objPropertyPair.Difference.HasConflict())
                            {
                                // A foreign-side change without conflict becomes Delete when the
                                // value was removed from foreign, otherwise Update.
                                objPropertyPair.MergeAction = (objPropertyPair.Difference.HasFlag(DifferenceType.RemovedFromForeign)) ?
                                MergeAction.Delete : MergeAction.Update;
                            }
                            else
                            {
                                objPropertyPair.MergeAction = MergeAction.None;
                            }
                        }
                        else
                        {
                            // Matches, as opposed to property pairs, only look at their visible
                            // difference: foreign differences in self give Update, otherwise None.
                            mergeElement.MergeAction = match.VisibleDifference.HasForeignDifferencesInSelf() ? MergeAction.Update : MergeAction.None;
                        }
                    }
                    return;
                default:
                    throw new InvalidOperationException(string.Concat("Missing case in switch for MatchType: ", mergeElement.GetMatch().MatchType.ToString()));
            }
        }

        /// <summary>
        /// Foreign: local-only elements become Delete, foreign-only elements become Create and
        /// base-only elements become None. Elements in both ESpaces default to Update. Only
        /// non-conflicting property pairs get finer handling, and only when the tree tries
        /// automatic merges of non-merge-unit objects.
        /// </summary>
        private static void CheckMergeElementToForeign(MergeElement mergeElement)
        {
            switch (mergeElement.GetMatch().MatchType)
            {
                case MatchType.InLocalESpaceOnly:
                    mergeElement.MergeAction = MergeAction.Delete;
                    return;
                case MatchType.InForeignESpaceOnly:
                    mergeElement.MergeAction = MergeAction.Create;
                    return;
                case MatchType.InBothESpaces:
                    if (mergeElement.GetMatch().Tree.TryAutomaticMergeNonMergeUnitObjects)
                    {
                        PropertyPair objPropertyPair = mergeElement as PropertyPair;
                        if (objPropertyPair != null && !objPropertyPair.Difference.HasConflict())
                        {
                            if (objPropertyPair.Difference.HasMissingDifferences())
                            {
                                // Example: a pair flagged RemovedFromLocal gives Create, so the
                                // foreign value comes back; any other missing difference gives
                                // Delete.
                                objPropertyPair.MergeAction =
                                    (objPropertyPair.Difference.HasFlag(DifferenceType.RemovedFromLocal) || objPropertyPair.Difference.HasFlag(DifferenceType.AddedToForeign)) ?
                                    MergeAction.Create : MergeAction.Delete;
                            }
                            else if (objPropertyPair.Difference.HasForeignDifferencesInSelf())
                            {
                                objPropertyPair.MergeAction = (objPropertyPair.Difference.HasFlag(DifferenceType.RemovedFromForeign)) ?
                                    MergeAction.Delete : MergeAction.Update;
                            }
                            else
                            {
                                mergeElement.MergeAction = MergeAction.Update;
                            }
                        }
                        else
                        {
                            mergeElement.MergeAction = MergeAction.Update;
                        }
                    }
                    else
                    {
                        mergeElement.MergeAction = MergeAction.Update;
                    }
                    return;
                case MatchType.InBaseESpaceOnly:
                    mergeElement.MergeAction = MergeAction.None;
                    return;
                default:
                    throw new InvalidOperationException("Missing case in switch for MatchType: " + mergeElement.GetMatch().MatchType.ToString());
            }
        }

        /// <summary>
        /// Local ignores MatchType: ready merged text gives Merge, merged text still being resolved
        /// gives Unknown, and everything else gives None.
        /// </summary>
        private static void CheckMergeElementToLocal(MergeElement mergeElement)
        {
            // If the property have an unresolved conflict, we leave it as it is.
            if (mergeElement.HasMergedText && !mergeElement.IsReadyToMerge)
            {
                mergeElement.MergeAction = MergeAction.Unknown;
            }
            else
            {
                mergeElement.MergeAction = mergeElement.IsReadyToMerge ? MergeAction.Merge : MergeAction.None;
            }
        }
        #endregion

        #region Referenced Hidden Objects
        /// <summary>
        /// Runs only on a ready tree, for Local or Foreign checks, and only for
        /// ReferenceWebBlockInstance and ReferenceEntityAttribute objects. The side read follows
        /// the check, so the hidden objects are the ones that side actually refers to.
        /// </summary>
        private static void CheckReferredHiddenObjects(Match match, MergeUnitCheck check, Action<Match> setIsChecked)
        {

            if (match.Tree.IsReady && check != MergeUnitCheck.Both 
                && (match.AnyObject is ReferenceWebBlockInstance || match.AnyObject is ReferenceEntityAttribute))
            {
                //Define local space or foreign space (depending on the check). This is needed to determine the correct check state of the hidden match
                var space = check == MergeUnitCheck.Local ? match.LocalObject : match.ForeignObject;
                if (space != null)
                {
                    //Get the matches of hidden objects referenced by the current match
                    var referedHiddenMatches = space.ReferedObjects.Where(o => o.Match.MergeUnit.IsHiddenMergeUnit).Select(o => o.Match.MergeUnit).ToArray();
                    foreach (Match referedHiddenMatch in referedHiddenMatches)
                    {
                        //check if the referenced hidden object is different before calling SetIsChecked function
                        if (referedHiddenMatch.Difference != DifferenceType.None)
                        {
                            setIsChecked(referedHiddenMatch);
                        }
                    }
                }
            }
        }
        #endregion
    }
}
