/*
 * Orders model objects for sorted views by running a chain of tie-breaking rules. The first rule
 * that reports a difference decides. A custom view order shared by both objects comes first. Next
 * come owner-based rules: recursive parent comparison, indexes, diagram position, system exception
 * ranking, kind order and position inside a sequence collection. Then type-specific rules run,
 * followed by display name, match side, node position and finally key. Three shared instances
 * differ only in their context, which sets how parents matched across a merge count, which tree
 * flag applies to nodes, and how unmatched objects rank.
 */
namespace ServiceStudio.Model {
    public sealed partial class AbstractObjectComparer : System.Collections.Generic.IComparer<AbstractObject> {
        /// <summary>
        /// Default compares objects within one model. Merge and AddRemoveReferences let a parent
        /// count as equal to the object it is matched with, read sequence positions from the match,
        /// and rank local-only and foreign-only objects against each other.
        /// </summary>
        internal enum CompareContext { Default, Merge, AddRemoveReferences }
        public static readonly AbstractObjectComparer Default;
        public static readonly AbstractObjectComparer ForMerge;
        public static readonly AbstractObjectComparer ForAddRemoveReferences;
        /// <summary>
        /// Set once by the private constructor; most rules below branch only on whether it is
        /// Default.
        /// </summary>
        internal CompareContext context;
        private AbstractObjectComparer(CompareContext context) {
            this.context = context;
        }
        /// <summary>
        /// Most steps return only when they find a difference. The extension parameter,
        /// placeholder, attribute value, event filter, condition and system exception rules return
        /// their result directly, even on a tie, so later rules never see those pairs.
        /// </summary>
        public int Compare(AbstractObject objA, AbstractObject objB) {
            // Identical references are equal at once; this also ends the recursive parent
            // comparisons when both objects share an owner.
            if (ReferenceEquals(objA, objB)) {
                return 0;
            }
            var order = objA.CustomViewCollectionOrder;
            // A custom order is used only when both objects hold the very same order object; a tie
            // there falls through to the general rules.
            if (order != null && ReferenceEquals(order, objB.CustomViewCollectionOrder)) {
                var result = order.Compare(objA, objB);
                if (result != 0) {
                    return result;
                }
            }
            var parentA = objA.GetParent();
            var parentB = objB.GetParent();
            // Owner-based rules run only when at least one object has a parent; two parentless
            // objects go straight to the type-specific rules.
            if (parentA != null || parentB != null) {
                // Attributes of different owners are grouped by owner first. Outside Default the
                // parent step is skipped when parentA is matched with parentB, because across a
                // merge they stand for the same owner.
                if (objA is AbstractAttribute && objB is AbstractAttribute
                    && (context == AbstractObjectComparer.CompareContext.Default || !ReferenceEquals(parentA.MatchedWith, parentB))) {
                    var parentResult = Compare(parentA, parentB);
                    if (parentResult != 0) {
                        return parentResult;
                    }
                }

                // External attribute values sort by owner, then by Index; an equal index falls
                // through to later rules.
                if (objA is AbstractExternalAttributeValue externalA && objB is AbstractExternalAttributeValue externalB) {
                    if (context == AbstractObjectComparer.CompareContext.Default || !ReferenceEquals(parentA.MatchedWith, parentB)) {
                        // We can compare by owner and index
                        var parentResult = Compare(parentA, parentB);
                        if (parentResult != 0) {
                            return parentResult;
                        }
                    }
                    var indexResult = externalA.Index.CompareTo(externalB.Index);
                    if (indexResult != 0) {
                        return indexResult;
                    }
                }

                // Extension reference parameters sort by owner, then by Index, and the index
                // result is returned even when it is zero.
                if (objA is Interfaces.IExtensionReferenceParameter paramA &&
                    objB is Interfaces.IExtensionReferenceParameter paramB) {
                     if (context == AbstractObjectComparer.CompareContext.Default || !ReferenceEquals(parentA.MatchedWith, parentB)) {
                        // We can compare by owner and index
                        var parentResult = Compare(parentA, parentB);
                        if (parentResult != 0) {
                            return parentResult;
                        }
                    }
                    var indexResult = paramA.Index.CompareTo(paramB.Index);
                    return indexResult;
                }


                // Placeholder widgets are settled entirely by the hierarchical comparison, with no
                // later tie-break.
                if (objA is Interfaces.IPlaceholderWidget placeholderA
                    && objB is Interfaces.IPlaceholderWidget placeholderB) {
                    // We can compare by owner and Y-X
                    return ModelExtensions.HierarchicalCompare(objA, objB);
                }

                if (objA is AbstractNode nodeA && objB is AbstractNode nodeB) {
                    // Nodes are ordered by position here only when neither node's kind appears in
                    // the relevant tree: the diff tree under Merge, the model tree otherwise.
                    // Position means top to bottom, then left to right; e.g. Y=10 sorts before
                    // Y=20 whatever X is. Visible nodes fall through to kind order and name.
                    if (!(context == AbstractObjectComparer.CompareContext.Merge ? nodeA.AbstractObjectKind.IsShownInESpaceDiffTree : nodeA.AbstractObjectKind.IsShownInESpaceTree)
                        && !(context == AbstractObjectComparer.CompareContext.Merge ? nodeB.AbstractObjectKind.IsShownInESpaceDiffTree : nodeB.AbstractObjectKind.IsShownInESpaceTree)) {
                        // We can compare by Y-X
                        var yResult = nodeA.Y.CompareTo(nodeB.Y);
                        if (yResult != 0) {
                            return yResult;
                        }
                        var xResult = nodeA.X.CompareTo(nodeB.X);
                        if (xResult != 0) {
                            return xResult;
                        }
                    }
                }

                // An exception resolves to itself or its nearest ancestor listed in
                // SystemExceptionsOrder. An exception with no such key goes after one that has it.
                // Keys are ranked by list position. When both resolve to the same key, the
                // exception that is itself that key sorts first.
                if (objA is AbstractException exceptionA && objB is AbstractException exceptionB) {
                    var exceptionA_Key = GetKnownExceptionKeyInHierarchy(exceptionA);
                    var exceptionB_Key = GetKnownExceptionKeyInHierarchy(exceptionB);
                    if (exceptionA_Key != null || exceptionB_Key != null) {
                        if (exceptionA_Key == null) {
                            return 1;
                        }

                        if (exceptionB_Key == null) {
                            return -1;
                        }

                        int indexA = ModelFrameworkConstants.SystemExceptionsOrder.IndexOf(exceptionA_Key);
                        int indexB = ModelFrameworkConstants.SystemExceptionsOrder.IndexOf(exceptionB_Key);

                        if (indexA < indexB) {
                            return -1;
                        }

                        if (indexA > indexB) {
                            return 1;
                        }

                        if (exceptionA.Key == exceptionA_Key) {
                            return -1;
                        }

                        if (exceptionB.Key == exceptionB_Key) {
                            return 1;
                        }
                    }
                }

                // Kind order separates objects of different kinds, except when both are widgets.
                if (!(objA is AbstractWidget) || !(objB is AbstractWidget)) {
                    // Do not use AbstractObjectKind.Order for widgets.
                    var kindResult = objA.AbstractObjectKind.Order.CompareTo(objB.AbstractObjectKind.Order);
                    if (kindResult != 0) {
                        return kindResult;
                    }
                }

                if (parentA is not null && parentB is not null) {
                    var collectionMetadata = objA.CollectionMetadata;
                    // Objects in the same sequence collection keep their collection order when
                    // they share that sequence. Outside Default this also applies when parentA is
                    // matched with parentB.
                    if (ReferenceEquals(collectionMetadata, objB.CollectionMetadata) && collectionMetadata.IsSequence) {
                        var sequenceA = collectionMetadata.GetSequence(parentA);
                        if ((context != AbstractObjectComparer.CompareContext.Default && ReferenceEquals(parentA.MatchedWith, parentB))
                            || ReferenceEquals(sequenceA, collectionMetadata.GetSequence(parentB))) {
                            // We can compare by owner and order within their collection
                            int sequenceIndexA, sequenceIndexB;
                            // Outside Default the index is looked up first in the sequence of the
                            // match's local object, falling back to foreign and then base. An
                            // object not found there (index -1) is looked up again in the sequence
                            // that prefers the foreign object. Both context branches fill each
                            // missing index independently.
                            if (context != AbstractObjectComparer.CompareContext.Default) {
                                var sequenceFromMerged = collectionMetadata.GetSequence(parentA.Match.LocalObject ?? parentA.Match.ForeignObject ?? parentA.Match.BaseObject);
                                var sequenceFromMatch = collectionMetadata.GetSequence(parentA.Match.ForeignObject ?? parentA.Match.LocalObject ?? parentA.Match.BaseObject);
                                sequenceIndexA = Collections.IndexOf(sequenceFromMerged, objA);
                                sequenceIndexB = Collections.IndexOf(sequenceFromMerged, objB);
                                if (context == AbstractObjectComparer.CompareContext.Merge) {
                                    if (sequenceIndexA < 0) {
                                        sequenceIndexA = Collections.IndexOf(sequenceFromMatch, objA);
                                    }
                                    if (sequenceIndexB < 0) {
                                        sequenceIndexB = Collections.IndexOf(sequenceFromMatch, objB);
                                    }
                                } else {
                                    if (sequenceIndexB < 0) {
                                        sequenceIndexB = Collections.IndexOf(sequenceFromMatch, objB);
                                    }
                                    if (sequenceIndexA < 0) {
                                        sequenceIndexA = Collections.IndexOf(sequenceFromMatch, objA);
                                    }
                                }
                            }
                            else {
                                sequenceIndexA = Collections.IndexOf(sequenceA, objA);
                                sequenceIndexB = Collections.IndexOf(sequenceA, objB);
                            }
                            // An object found in neither sequence keeps index -1, so it sorts
                            // before every object that was found.
                            var sequenceResult = sequenceIndexA.CompareTo(sequenceIndexB);
                            if (sequenceResult != 0) {
                                return sequenceResult;
                            }
                        }
                    }
                }
            }

            // Attribute values take the order of their attributes.
            if (objA is AbstractAttributeValue valueA) {
                if (objB is AbstractAttributeValue valueB) {
                    return Compare(valueA.GetAttribute(), valueB.GetAttribute());
                }
            }

            // Event filters take the order of their attributes.
            if (objA is EventFilter eventFilterA) {
                if (objB is EventFilter eventFilterB) {
                    return Compare(eventFilterA.Attribute, eventFilterB.Attribute);
                }
            }

            // Each ArgumentUtils helper returns a value only when it can decide for the pair it is
            // given; null means continue to the next rule.
            var possibleResult = ArgumentUtils.CompareArguments(this, objA as Argument, objB as Argument);
            if (possibleResult.HasValue) {
                return possibleResult.Value;
            }

            // Maps a placeholder argument widget to its placeholder parameter and anything else to
            // null, so those parameters compare like arguments.
            System.Func<AbstractObject, Interfaces.IPlaceholderWidget> getPlaceholderArgumentParameter = (AbstractObject obj) => {
                if (obj is not Interfaces.IPlaceholderArgumentWidget ph) {
                    return null;
                }
                return ph.GetPlaceholderParameter();
            };

            possibleResult = ArgumentUtils.CompareArgumentParameters(this, getPlaceholderArgumentParameter(objA), getPlaceholderArgumentParameter(objB));
            if (possibleResult.HasValue) {
                return possibleResult.Value;
            }
            
            possibleResult = ArgumentUtils.CompareArguments(this, objA as CustomEventHandler, objB as CustomEventHandler);
            if (possibleResult.HasValue) {
                return possibleResult.Value;
            }

            possibleResult = ArgumentUtils.CompareArguments(this, objA as ReferenceParameterArgument, objB as ReferenceParameterArgument);
            if (possibleResult.HasValue) {
                return possibleResult.Value;
            }

            // A switch condition with a link sorts before one without. When both have links, the
            // links' order decides. Two unlinked conditions fall through.
            if (objA is SwitchCondition switchConditionA && objB is SwitchCondition switchConditionB) {
                if (switchConditionA.Link == null && switchConditionB.Link != null) {
                    return 1;
                } else if (switchConditionA.Link != null && switchConditionB.Link == null) {
                    return -1;
                }
                if (switchConditionA.Link != null) {
                    return Compare(switchConditionA.Link, switchConditionB.Link);
                }
            }

            // Conditions are ordered by Index alone.
            if (objA is Links.Condition conditionA && objB is Links.Condition conditionB) {
                return conditionA.Index.CompareTo(conditionB.Index);
            }

            // Two system exceptions rank by their position in SystemExceptionsOrder. An object
            // whose CustomViewParent is a system exception sorts after its own exception, whether
            // that is its parent or grandparent, and before any other system exception.
            if (objA is AbstractSystemException s1) {
                if (objB is AbstractSystemException s2) {
                    int s1POS = ModelFrameworkConstants.SystemExceptionsOrder.IndexOf(s1.Key);
                    int s2POS = ModelFrameworkConstants.SystemExceptionsOrder.IndexOf(s2.Key);
                    return s1POS.CompareTo(s2POS);
                }
                if (objB.CustomViewParent is AbstractSystemException) {
                    if (ReferenceEquals(objB.CustomViewParent, s1) || ReferenceEquals(objB.CustomViewParent.CustomViewParent, s1)) { // Special try in case the event is matched
                        return -1;
                    } else {
                        return 1;
                    }
                }
            } else if (objA.CustomViewParent is AbstractSystemException && objB is AbstractSystemException) {
                if (ReferenceEquals(objA.CustomViewParent, objB) || ReferenceEquals(objA.CustomViewParent.CustomViewParent, objB)) { // Special try in case the event is matched
                    return 1;
                } else {
                    return -1;
                }
            }
            // Task nodes order by their index inside their parent; an equal index continues to
            // later rules.
            if (objA is Interfaces.ITaskNode nodeA2 && objB is Interfaces.ITaskNode nodeB2) {
                var orderA = nodeA2.GetIndexInsideParent();
                var orderB = nodeB2.GetIndexInsideParent();
                var orderResult = orderA.CompareTo(orderB);
                if (orderResult != 0) {
                    return orderResult;
                }
            }
            if (objA is Flows.AbstractUserAction action1 && objB is Flows.AbstractUserAction action2) {
                // Put built-in actions before custom ones
                int diff = ((action1.IsBuiltinAction) ? 0 : 1).CompareTo((action2.IsBuiltinAction) ? 0 : 1);
                if (diff != 0) {
                    return diff;
                }
            }

            var displayNameA = objA.DisplayName;
            var displayNameB = objB.DisplayName;
            // Under Merge, an object present only on the local side is named by its local object's
            // display name.
            if (this.context == AbstractObjectComparer.CompareContext.Merge) {
                if (objA.Match.MatchType == ServiceStudio.Merge.MatchType.InLocalESpaceOnly) {
                    displayNameA = objA.Match.LocalObject.DisplayName;
                }

                if (objB.Match.MatchType == ServiceStudio.Merge.MatchType.InLocalESpaceOnly) {
                    displayNameB = objB.Match.LocalObject.DisplayName;
                }
            }

            // Skipped when either name is empty, so such pairs are decided by match side, node
            // position or key.
            if (!BridaNia.RuntimeCommon.StringUtils.IsEmpty(displayNameA) && !BridaNia.RuntimeCommon.StringUtils.IsEmpty(displayNameB)) {
                var nameResult = NaturalStringComparer.Instance.Compare(displayNameA, displayNameB);
                if (nameResult != 0) {
                    return nameResult;
                }
            }

            // For names that tie with differing match types, Merge returns 1 when objA is
            // foreign-only and -1 otherwise. AddRemoveReferences returns 1 when objA is local-only
            // and -1 otherwise.
            if (this.context == AbstractObjectComparer.CompareContext.Merge
                && objA.Match.MatchType != objB.Match.MatchType) {
                return objA.Match.MatchType == ServiceStudio.Merge.MatchType.InForeignESpaceOnly ? 1 : -1;
            } else if (this.context == AbstractObjectComparer.CompareContext.AddRemoveReferences
                       && objA.Match.MatchType != objB.Match.MatchType) {
                return (objA.Match.MatchType == ServiceStudio.Merge.MatchType.InLocalESpaceOnly) ? 1 : -1;
            }

            // Nodes still tied after the name step fall back to position, top to bottom and then
            // left to right.
            if (objA is AbstractNode nodeA3 && objB is AbstractNode nodeB3) {
                // Nodes need to be sorted spatially
                var yResult = nodeA3.Y.CompareTo(nodeB3.Y);
                if (yResult != 0) {
                    return yResult;
                }
                var xResult = nodeA3.X.CompareTo(nodeB3.X);
                if (xResult != 0) {
                    return xResult;
                }
            }

            // The key is the last tie-break, so objects with different keys never compare equal at
            // this point.
            return objA.Key.CompareTo(objB.Key);
        }

        /// <summary>
        /// Walks up CustomViewParent starting at the exception itself. Returns the first key found
        /// in SystemExceptionsOrder, or null when none is listed.
        /// </summary>
        private BridaNia.ObjectKeys.ObjectKey GetKnownExceptionKeyInHierarchy(AbstractException exception) {
            for (AbstractObject current = exception; current != null; current = current.CustomViewParent) {
                if (ModelFrameworkConstants.SystemExceptionsOrder.Contains(current.Key)) {
                    return current.Key;
                }
            }

            return null;
        }

        /// <summary>
        /// Builds the three shared instances, one per context; with a private constructor these are
        /// the only ones.
        /// </summary>
        static AbstractObjectComparer() {
            Default = new AbstractObjectComparer(AbstractObjectComparer.CompareContext.Default);
            ForMerge = new AbstractObjectComparer(AbstractObjectComparer.CompareContext.Merge);
            ForAddRemoveReferences = new AbstractObjectComparer(AbstractObjectComparer.CompareContext.AddRemoveReferences);
        }
    }
}
