using System;
using System.Collections.Generic;
using System.Text;
using ServiceStudio.Clone;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.Reference;
using static ServiceStudio.Model.Variables;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Presenter;
using ServiceStudio.UserSettings;
using ServiceStudio.Verify;
using System.Collections.Concurrent;
using System.Linq;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model {
    public static partial class ModelExtensions {

        /// <summary>
        /// Gathers the verify messages of the object itself and its Verifiable children, including intermediate objects
        /// that might have wrapped verifiable children.
        /// 
        /// IMPORTANT: This function does not recursively iterate over all object children, only the ones that will
        /// have a message to show. The ObjectVerifiedEvent from the ModelVerifier will only only trigger once per
        /// object. However, the children of the object verifier may output more verify messages to be shown, these
        /// messages are for other objects, which means the ObjectVerifiedEvent from the ModelVerifier will
        /// **never trigger** for them, because they're not accessible by any of the object parents (intermediate
        /// or otherwise).
        /// 
        /// This means that only the **visible children** should refresh their verify messages, as any non-visible
        /// children will already output theirs on their own ObjectVerifiedEvents.
        /// </summary>
        /// <param name="obj">The object</param>
        public static IEnumerable<VerifyMessage> GetVisibleSelfAndIntermediateObjectChildrenVerifyMessages(this AbstractObject obj, IBaseAggregatorPresenter aggregator) {
            // Zombie objects contribute nothing, and their intermediate children are not searched
            // either.
            if (obj.IsZombie) {
                return Enumerable.Empty<VerifyMessage>();
            }

            // The result is built lazily with Concat and SelectMany. No child is queried until the
            // caller enumerates, and each new enumeration queries again.
            IEnumerable<VerifyMessage> verifyMessages = obj.GetVisibleSelfVerifyMessages(aggregator);

            // Aggregate messages from children that might be intermediate objects.
            // This is a performance optimization that tries to avoid an exponential args rerender the first time a target opens
            // Suppose we have this type of chain: A -> B -> C, where C throws a verify message of 'Empty name', but A throws a message of
            // 'Non existing variable' when certain parameters are in place. With this optimization, we can avoid A -> B telling A to refresh,
            // as B is not visible to A.
            verifyMessages = Enumerable.Concat(verifyMessages, obj.GetDirectChildrenOfType<IIntermediateObject>().SelectMany(intermediateObj => {
                // Recursion only follows intermediate children, so their messages are reported
                // under this visible object. Ordinary children report their own messages on their
                // own verify events.
                return intermediateObj.AsAbstractObject.GetVisibleSelfAndIntermediateObjectChildrenVerifyMessages(aggregator);
            }));

            //This is weird but there may be some types that directly inherit AbstractObject but contain objects that inherit IIntermediateObject
            //and don't have the Intermediate attribute
            if (obj is SimpleQuery simpleQuery) {
                // Query parameters, records, conditions and order items are gathered explicitly
                // because they can hold intermediate content that the direct-children search above
                // does not find.
                verifyMessages = Enumerable.Concat(verifyMessages, simpleQuery.QueryParameters.SelectMany(param => param.GetVisibleSelfAndIntermediateObjectChildrenVerifyMessages(aggregator)));
                verifyMessages = Enumerable.Concat(verifyMessages, simpleQuery.QueryRecords.SelectMany(queryRecord => queryRecord.GetVisibleSelfAndIntermediateObjectChildrenVerifyMessages(aggregator)));
                verifyMessages = Enumerable.Concat(verifyMessages, simpleQuery.QueryConditions.SelectMany(queryCond => queryCond.GetVisibleSelfAndIntermediateObjectChildrenVerifyMessages(aggregator)));
                verifyMessages = Enumerable.Concat(verifyMessages, simpleQuery.QueryOrderItems.SelectMany(queryOrderItem => queryOrderItem.GetVisibleSelfAndIntermediateObjectChildrenVerifyMessages(aggregator)));
            }

            if (obj is AdvancedQuery advancedQuery) {
                verifyMessages = Enumerable.Concat(verifyMessages, advancedQuery.QueryParameters.SelectMany(param => param.GetVisibleSelfAndIntermediateObjectChildrenVerifyMessages(aggregator)));
                verifyMessages = Enumerable.Concat(verifyMessages, advancedQuery.OutputStructure.SelectMany(queryRecord => queryRecord.GetVisibleSelfAndIntermediateObjectChildrenVerifyMessages(aggregator)));
            }

            // SourceOperation is checked for null. Its Object is then used without a further
            // check.
            if (obj is DataSource datasource && datasource.SourceOperation != null) {
                verifyMessages = Enumerable.Concat(verifyMessages, datasource.SourceOperation.Object.GetVisibleSelfAndIntermediateObjectChildrenVerifyMessages(aggregator));
            }

            // With no Table, there are no table operations to add.
            if (obj is DataSet dataSet && dataSet.Table != null) {
                verifyMessages = Enumerable.Concat(verifyMessages, dataSet.Table.TableOperations.SelectMany(op => op.GetVisibleSelfAndIntermediateObjectChildrenVerifyMessages(aggregator)));
            }

            if (obj is AbstractTableOperation tableOperation) {
                verifyMessages = Enumerable.Concat(verifyMessages, tableOperation.DirectChildren.SelectMany(child => child.GetVisibleSelfAndIntermediateObjectChildrenVerifyMessages(aggregator)));
            }

            return verifyMessages;
        }

        public static bool ShouldBeDisregarded(this VerifyMessage msg, IBaseAggregatorPresenter aggregator) {
            // Information messages are always kept. Only the entity-action-in-loop case below can
            // be disregarded.
            if (msg.Type == MessageType.Information) return false; //aways show information messages

            // Such a message is hidden only when it targets an execute action of a non-client
            // entity and the bulk entity actions feature is not available for this aggregator's
            // server. A null aggregator passes null on to that check.
            if (msg.MessageId == VerifyMessageId.EntityActionInsideLoop && msg.ObjectIdentifier.GetAbstractObject() is AbstractExecuteAction action) {
                if (action.Action is AbstractEntityAction entityAction && !entityAction.Parent.IsClientEntity) {
                    if (!ModelFeatures.ModelFeatures.CanBeUsedInServerAndServiceStudio(ModelFeatures.ModelFeatures.BulkEntityActions, aggregator?.ServerCommunicationsProvider)) {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>Recursively iterates over the hierarchy of objects starting at the specified root.</summary>
        /// <typeparam name="Type">Type of the root and elements of its hierarchy.</typeparam>
        /// <param name="obj">Root object.</param>
        /// <param name="onEnter">Action to execute when entering each object in the hierarchy.</param>
        /// <param name="onExit">Function to execute when leaving an object in the hierarchy.</param>
        /// <param name="getChildren">Function to get the children of each object in the hierarchy.</param>
        /// <returns>Result of the visit.</returns>
        /// <exception cref="System.InvalidOperationException">The visit action returned an unexpected result.</exception>
        [System.Diagnostics.DebuggerNonUserCode]
        public static VisitorResult RecursivelyAccept<Type>(this Type obj, Func<Type, VisitorResult> onEnter, Action<Type> onExit, Func<Type, IEnumerable<Type>> getChildren) {
            // Returns true only when a child returned Abort. SkipSiblings from a child stops the
            // remaining siblings, but the parent still runs its own exit and returns its own
            // result.
            bool childVisitorResultIndicatesAbort() {
                bool aborted = false;
                // getChildren is evaluated once per visited object, and the recursion depth equals
                // the tree depth.
                foreach (Type child in getChildren(obj)) {
                    VisitorResult childResult = child.RecursivelyAccept(onEnter, onExit, getChildren);
                    switch (childResult) {
                        case VisitorResult.Abort: aborted = true; return aborted;
                        case VisitorResult.Continue: break;
                        case VisitorResult.SkipSiblings: return false;
                        default: throw new InvalidOperationException("There's a case missing in this switch: " + childResult);
                    }
                }
                return aborted;
            }
            
            // Whether to execute onExit on the object after looping through all children.
            bool executeExit = true;

            VisitorResult visitResults = onEnter(obj);
            switch (visitResults) {
                case VisitorResult.Abort: return VisitorResult.Abort;

                case VisitorResult.SkipChildren:
                    // This code is repeated in this and the next if to allow the compiler to detect missing code paths.
                    onExit(obj);
                    return VisitorResult.Continue;

                // Neither the children nor onExit run. Only the plain SkipChildren case above
                // calls onExit.
                case VisitorResult.SkipChildrenAndSelf: return VisitorResult.Continue;

                case VisitorResult.SkipChildrenAndSiblings:
                    onExit(obj);
                    return VisitorResult.SkipSiblings;

                case VisitorResult.SkipChildrenAndSiblingsAndSelf: return VisitorResult.SkipSiblings;

                // SkipSelf still visits the children but suppresses onExit for this object. The
                // redirect below reuses the child loop, and visitResults is rewritten so the
                // caller sees Continue.
                case VisitorResult.SkipSelf:
                    executeExit = false;
                    visitResults = VisitorResult.Continue;
                    goto case VisitorResult.Continue;

                // This works like SkipSelf, but the caller receives SkipSiblings once the children
                // have been visited.
                case VisitorResult.SkipSiblingsAndSelf:
                    executeExit = false;
                    visitResults = VisitorResult.SkipSiblings;
                    goto case VisitorResult.Continue;

                case VisitorResult.Continue:
                case VisitorResult.SkipSiblings:
                    // An Abort anywhere below is passed straight up, so onExit is never called for
                    // this object or for any ancestor.
                    if (childVisitorResultIndicatesAbort()) {
                        return VisitorResult.Abort;
                    }
                    if (executeExit) {
                        onExit(obj);
                    }
                    break;

                default: throw new InvalidOperationException("There's a case missing in this switch: " + visitResults);
            }
            // For Continue and SkipSiblings (including the two rewritten Skip*Self cases), the
            // result of onEnter is returned unchanged, so the parent's loop decides whether to
            // visit later siblings.
            return visitResults;
        }

        private static IKindConversion GetRootConversionTo(this AbstractObject source, AbstractObject parent, AbstractObjectKind targetKind) {
            // First throws if no allowed conversion targets the requested kind. Callers must only
            // ask for conversions that KindConversion allows.
            return KindConversion.GetAllowedConversions(parent, source.AbstractObjectKind, source.AbstractObjectKind.GetImportAdditionalData(source, false, true)).First(conversion => conversion.TargetKind == targetKind);
        }

        private static IKindConversion GetRootConversionTo(this AbstractObject source, AbstractObjectKind targetKind) {
            return source.GetRootConversionTo(source.GetParent(), targetKind);
        }

        public static AbstractObject ConvertToKindAndMoveToParent(this AbstractObject source, AbstractObjectKind targetKind, AbstractObject parent) {
            // The position is captured before the move because the moved object may land elsewhere
            // in the new parent's sequence.
            int? indexInSequence = null;
            if (source.IsOrderable) {
                indexInSequence = source.GetIndexInParentSequence();
            }

            var ret = ObjectCloner.MoveObject(source, parent, source.GetRootConversionTo(parent, targetKind), false);
            // The old index is restored only when the result is still orderable and not a
            // singleton. For example, an object at index 2 is put back at index 2 in the new
            // parent.
            if (indexInSequence.HasValue && ret.IsOrderable && !ret.IsSingleton) {
                ret.MoveToNewAbsoluteIndex(indexInSequence.Value);
            }
            return ret;
        }

        public static AbstractObject ConvertTo(this AbstractObject source, AbstractObjectKind targetKind) {
            return source.ConvertToKindAndMoveToParent(targetKind, parent: source.GetParent());
        }

        #region Text resource related
        public static void ApplyToTextResources(this AbstractObject root, Action<AbstractObject, string, TextResourceType, string> action) {
            // NOTE: We need to use two different for statements because a TextResource may not actually 
            //   reference the object that owns it. Therefore we need to iterate both objects and 
            //   TextResources. And when there are two TextResources using 
            //   the same object we can not know which one to use.
            root.DoForSelfAndAllChildrenInOrder(obj => {
                // Read-only objects and kinds that do not store text resources are skipped
                // entirely.
                if (!obj.AbstractObjectKind.StoresTextResources || obj.IsReadOnly) return;
                obj.ApplyToTextResources((name, type, defaultLangValue) => {
                    // A resource is passed on when its default value is not blank after trimming,
                    // or when it already has a translation. This way, blank texts that still have
                    // translations are exported too.
                    if ((defaultLangValue != null && !StringUtils.IsEmpty(defaultLangValue.Trim())) || obj.HasAnyTranslation(name))
                        action(obj, name, type, defaultLangValue);
                });
            });
        }


        /// <summary>
        /// This function generates a string of text resources in our custom format and some statistics about it (i.e. triple of TranslationBehaviors).
        /// </summary>
        /// <returns>Pair<Generated String, Triplet<# of Objs to Translate, # of Objs to Don't Translate, # of Objs not defined>></returns>
        public static Pair<string, Triplet<int, int, int>> GetTextResourcesString(this AbstractObject root, bool onlyNonEmpty) {
            StringBuilder Result = new StringBuilder();

            int objectsToTranslate = 0, objectsToDontTranslate = 0, objectsNotDefined = 0;

            //Save text resources for each object until the end (for alphabetic ordering purposes)
            Dictionary<string, string> bundle = new Dictionary<string, string>();

            root.ApplyToTextResources((obj, name, type, defaultLangValue) => {
                TextResource tr = obj.GetTextResource(name);

                //Add to stats
                TranslationBehavior trans = GetTranslationBehavior(obj, tr, name);
                // Each resource counts toward exactly one of the three totals, whether or not it
                // is written to the output.
                objectsToTranslate += trans == TranslationBehavior.Translate ? 1 : 0;
                objectsNotDefined += trans == TranslationBehavior.Undefined ? 1 : 0;
                objectsToDontTranslate += trans == TranslationBehavior.DontTranslate ? 1 : 0;

                // Resources without a TextResource, or without translations when onlyNonEmpty is
                // set, are counted but not exported.
                if (obj.AbstractObjectKind.StoresTextResources && obj.TextResources?.Resources != null && tr != null &&
                    (!onlyNonEmpty || !tr.Translations.IsEmpty())) {
                    string resourceName = obj.GetFullResourceName(tr.Name);
                    Result.AppendLine(resourceName);
                    Result.AppendLine(" - Default = " + defaultLangValue);

                    // Cultures are sorted by name so that each block comes out the same way every
                    // time.
                    foreach (Translation translation in tr.Translations.OrderBy(trans => trans.Culture.Name)) {
                        Result.AppendLine(" - " + translation.Culture.Name + " = " + translation.Value);
                    }

                    // The key is the full resource name. A repeated name makes Add throw.
                    bundle.Add(resourceName, Result.ToString());
                    // The builder is reused for every resource, so it must be emptied after each
                    // block is stored.
                    Result.Clear();
                }
            });

            Triplet<int, int, int> behaviorsStats = new Triplet<int, int, int>(objectsToTranslate, objectsToDontTranslate, objectsNotDefined);

            // Order lines alphabetically and append them to result
            Result.Clear();

            // Blocks are sorted by full resource name, and each one ends with an extra blank line.
            foreach (var tr in bundle.OrderBy(r => r.Key))
            {
                Result.AppendLine(tr.Value);
            }
            return new Pair<string, Triplet<int, int, int>>(Result.ToString(), behaviorsStats);
            }



        /// <summary>
        /// This function generates 4 strings (catagorized in a Triple of "Triplet<string, string, string>"):
        /// something that needs translation but has no translations (not catagorized), all stuff that needs translation, doesnt need, and is undefined.
        /// </summary>
        /// <returns>Triplet<Triplet<SttilNeedsTranslatingAndHasTranslations, StillNeedsTranslatingButMissingTranslations, DontNeedToTranslate>, Undefined, Triplet<people that need to transltae, dont need, not sure></returns>

        public static Triplet<Triplet<string, string, string>, string, Triplet<int, int, int>> GetResourcesByBehaviour(this AbstractObject root, List<string> specificComponents = null) {
            int transBehav = 0;
            int dtransBehav = 0;
            int undefBehav = 0;

            StringBuilder stillNeedsTranslateWithTrans = new StringBuilder();
            stillNeedsTranslateWithTrans.AppendLine("######## Marked to translate and has translations: ########");
            Dictionary<string, string> bundleTranslations = new Dictionary<string, string>();

            StringBuilder stillNeedsTranslatingButMissingTranslations = new StringBuilder();
            stillNeedsTranslatingButMissingTranslations.AppendLine("######## Marked to translate but has no translations: ########");
            Dictionary<string, string> bundleMissingTranslation = new Dictionary<string, string>();

            StringBuilder dontNeedToTranslate = new StringBuilder();
            dontNeedToTranslate.AppendLine("######## Marked not to translate but has translations: ########");
            Dictionary<string, string> bundleNotTranslate = new Dictionary<string, string>();

            StringBuilder undefined = new StringBuilder();
            undefined.AppendLine("######## Marked Undefined: ########");
            Dictionary<string, string> bundleUndefined = new Dictionary<string, string>();


            long counter = 0;
            root.ApplyToTextResources((obj, name, type, defaultLangValue) => {
                // Resources outside the listed components are neither counted nor exported. A null
                // list means every component is included.
                if(specificComponents != null && !specificComponents.Contains(obj.OwnerCompilationUnit.DisplayName)) return;

                TextResource tr = obj.GetTextResource(name);

                //Add to stats
                TranslationBehavior trans = GetTranslationBehavior(obj, tr, name);
                transBehav += trans == TranslationBehavior.Translate ? 1 : 0;
                dtransBehav += trans == TranslationBehavior.DontTranslate ? 1 : 0;
                undefBehav += trans == TranslationBehavior.Undefined ? 1 : 0;

                // Save text resources for each object until the end (alphabetic ordering purposes) | STORE ON THE DICT DEPENDING ON THE BEHAVIOUR
                Dictionary<string, string> dictToAdd = null;

                // If tr is null, only the first branch applies. Each later branch dereferences tr,
                // so a null tr with a DontTranslate or Translate result never reaches them. A
                // Translate resource with an empty translation list goes to the missing
                // translations bucket.
                if (trans == TranslationBehavior.Translate && (tr == null || tr.Translations.IsEmpty())) {
                    dictToAdd = bundleMissingTranslation;
                }
                else if (trans == TranslationBehavior.Translate && !tr.Translations.IsEmpty()) {
                    dictToAdd = bundleTranslations;
                }
                else if (trans == TranslationBehavior.DontTranslate && !tr.Translations.IsEmpty()) {
                    dictToAdd = bundleNotTranslate;
                }
                else if (trans == TranslationBehavior.Undefined) {
                    dictToAdd = bundleUndefined;
                }

                if (dictToAdd == null) 
                    return;

                StringBuilder sb = new StringBuilder();
                // The name is built from root, not from obj, unlike in GetTextResourcesString.
                string resourceName = root.GetFullResourceName(name);
                sb.AppendLine(resourceName);
                

                if(trans == TranslationBehavior.Undefined)
                {
                    AbstractObject parentIT = obj;
                    // This walks up to the nearest ancestor that tracks changes, so an undefined
                    // entry can show who last modified it. If no such ancestor exists, the line is
                    // left out.
                    while (!(parentIT is IObjectWithChangeTracking) && parentIT != null)
                        parentIT = parentIT.GetParent();

                    if(parentIT != null)
                    {
                        IObjectWithChangeTracking pcct = parentIT as IObjectWithChangeTracking;
                        sb.AppendLine(StringUtils.F(@"Last modified by {0} on {1}", pcct.LastModifiedBy, pcct.LastModifiedDate));
                    }
                }

                sb.AppendLine(StringUtils.F(" - Default = {0}", defaultLangValue));

                if (tr != null)
                    foreach (Translation translation in tr.Translations) {
                        sb.AppendLine(StringUtils.F(" - {0} = {1}", translation.Culture.Name, translation.Value));
                    }

                // The counter suffix keeps keys unique even when two resources share a full name.
                // For example, "X0" and "X1" can both come from "X".
                dictToAdd.Add(root.GetFullResourceName(name) + counter.ToString(), sb.ToString());
                counter++;
            });

            Triplet<int, int, int> behaviorsStats = new Triplet<int, int, int>(transBehav, dtransBehav, undefBehav);

            // Order lines alphabetically and append them to stringsBuilders
            foreach (var tr in bundleTranslations.OrderBy(r => r.Value))
            {
                stillNeedsTranslateWithTrans.AppendLine(tr.Value);
            }
            foreach (var tr in bundleMissingTranslation.OrderBy(r => r.Value))
            {
                stillNeedsTranslatingButMissingTranslations.AppendLine(tr.Value);
            }
            foreach (var tr in bundleNotTranslate.OrderBy(r => r.Value))
            {
                dontNeedToTranslate.AppendLine(tr.Value);
            }
            foreach (var tr in bundleUndefined.OrderBy(r => r.Value))
            {
                undefined.AppendLine(tr.Value);
            }

            return new Triplet<Triplet<string, string, string>, string, Triplet<int, int, int>>(
                new Triplet<string, string, string>(stillNeedsTranslateWithTrans.ToString(),
                                                        stillNeedsTranslatingButMissingTranslations.ToString(),
                                                       dontNeedToTranslate.ToString()), undefined.ToString(), behaviorsStats);
        }
        #endregion

        /// <summary>
        /// Returns the Help ID of the object. If a given object is an intermediate object, the object´s parent chain is 
        /// evaluated until a concrete object is found. Its Help ID is then returned.
        /// </summary>
        public static int GetHelpId(this AbstractObject obj) {
            // A null obj yields 0.
            int helpId = obj?.HelpId ?? 0;
            // An intermediate object with no help id of its own takes its parent's id, repeating
            // up the chain. Zero is returned if the chain runs out.
            if (helpId == 0 && obj is IIntermediateObject) {
                return obj?.GetParent()?.GetHelpId() ?? 0;
            } else {
                return helpId;
            }
        }

        /// <summary>
        /// Returns the Help URL of the object.
        /// </summary>
        public static string GetHelpUrl(this AbstractObject obj) {
            if (obj is Interfaces.ICustomObject customObject) {
                // Only custom objects have a help URL. Every other kind returns null.
                return customObject.GetCustomObjectDescriptor().GetHelpUrl(customObject);
            }
            else {
                return null;
            }
        }

        /// <summary>
        /// Returns the Property Help ID of the object. If a given object is an intermediate object, the object´s parent chain is 
        /// evaluated until a concrete object is found. Its Property Help ID is then returned.
        /// </summary>
        public static int GetPropertyHelpId(this AbstractObject obj) {
            int propertyHelpId = obj.PropertyHelpId;
            if (propertyHelpId == 0 && obj is IIntermediateObject) {
                // Unlike GetHelpId, this version does not check for null. An intermediate object
                // without a parent ends in a null dereference.
                return obj.GetParent().GetPropertyHelpId();
            } else {
                return propertyHelpId;
            }
        }

        public static int GetObjectDepth(this AbstractObject obj) {
            int depth = 0;

            // The object itself counts, so a root object has depth 1 and null has depth 0.
            while (obj != null) {
                ++depth;
                obj = obj.GetParent();
            }

            return depth;
        }

        /// <summary>
        /// Iterates over an object FQN
        /// </summary>
        public static IEnumerable<string> GetPath(this AbstractObject obj) {
            // Unnamed objects show the display name of their kind, so no path segment is left
            // empty.
            return obj.GetObjectsInPath().Select(o => StringUtils.IsEmpty(o.Name) ? o.AbstractObjectKind.GetDisplayName(o) : o.Name);
        }
    }
}
