/*
 * Copies or moves model objects under a new parent, possibly in another eSpace, by driving the
 * import pipeline with live objects instead of serialized text. TryCloneObject and MoveObject both
 * call InnerCloneObject. It wires one Importer to a FirstPassDeserializer, which creates the new
 * object tree and records which original each new key came from, and to a SecondPassDeserializer,
 * which answers every property read from the matching original object. A per-eSpace State records
 * whether a clone is running and stacks the deferred finalize actions, which run only when the
 * outermost clone ends. MoveObject then points the originals' referers at the copies, deletes the
 * source and restores the original names and types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Links;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Presenter;
using ServiceStudio.Serialization;
using CollectionIndex = BridaNia.Model.Implementation.CollectionIndex;

namespace ServiceStudio.Clone {

    public static class ObjectCloner {

        /// <summary>
        /// Bookkeeping for one eSpace. InsideClone is saved and restored around each nested clone,
        /// so only the outermost call sees it false on entry. Each clone pushes one Part1 action
        /// and one Part2 action onto the paired stacks, so the two stacks grow together.
        /// </summary>
        private class State {
            public bool InsideClone = false;
            public readonly Stack<Action> PendingFinalizeImportsPart1 = new Stack<Action>();
            public readonly Stack<Action> PendingFinalizeImportsPart2 = new Stack<Action>();
            /// <summary>
            /// These two stacks are filled only for clones made while a signature is being
            /// generated into the unregistered, fixed-name eSpace. They are run or discarded only
            /// through the dedicated methods below, never by RunPendingFinalizesAfterImport.
            /// </summary>
            public readonly Stack<Action> PendingFinalizeImportsForSignatureGenerationPart1 = new Stack<Action>();
            public readonly Stack<Action> PendingFinalizeImportsForSignatureGenerationPart2 = new Stack<Action>();
        }

        /// <summary>
        /// Entries are created lazily by GetState and removed by the unload handler that the static
        /// constructor registers.
        /// </summary>
        private static readonly Dictionary<ESpace, State> internalState = new Dictionary<ESpace, State>();

        /// <summary>
        /// Reading the flag also creates a State entry for an eSpace that has none yet.
        /// </summary>
        public static bool InsideClone(ESpace eSpace) => GetState(eSpace).InsideClone;

        static ObjectCloner() {
            // Dropping the entry on unload discards any finalize actions still stacked for that
            // eSpace. A later GetState call for the same instance starts over with a fresh State.
            ESpaceInstances.ESpaceUnload += (ESpace e) => internalState.Remove(e);
        }

        /// <summary>
        /// Returns the existing State, or adds and returns a new empty one, so callers never
        /// receive null.
        /// </summary>
        private static State GetState(ESpace eSpace) {
            State state = null;
            if (!internalState.TryGetValue(eSpace, out state)) {
                state = new State();
                internalState.Add(eSpace, state);
            }
            return state;
        }

        /// <summary>
        /// When conversionToUse is null, the target picks a conversion and writes it back through
        /// the ref parameter. Otherwise the given conversion must be one of the allowed ones.
        /// </summary>
        public static bool CloneAllowed(AbstractObject source, IImportTarget newParent, ref IKindConversion conversionToUse)
            => CloneAllowed(source, newParent, ref conversionToUse, null);

        /// <summary>
        /// Placing an object under itself as parent is always rejected. For example, with
        /// conversionToUse null, CanImportKind both decides and fills in the conversion. With a
        /// conversion given, the answer is whether GetAllowedConversions for the source kind and
        /// its additional data contains it.
        /// </summary>
        private static bool CloneAllowed(AbstractObject source, IImportTarget newParent, ref IKindConversion conversionToUse,
            IDictionary<ObjectKey, Func<string, IImportAdditionalData>> extraAdditionalDatas) => source != newParent.Object
            && (conversionToUse == null
                ? newParent.CanImportKind(source.AbstractObjectKind, source.AbstractObjectKind.GetImportAdditionalData(source, extraAdditionalDatas, true),
                    out conversionToUse)
                : KindConversion.GetAllowedConversions(newParent, source.AbstractObjectKind, source.AbstractObjectKind.GetImportAdditionalData(source, extraAdditionalDatas, true)).Contains(conversionToUse));

        /// <summary>
        /// Uses no forced conversion, no extra additional data and no presenter. It throws
        /// InvalidOperationException when the clone is not allowed.
        /// </summary>
        public static AbstractObject CloneObject(AbstractObject source, IImportTarget newParent)
            => CloneObject(source, newParent, null, Enumerable.Empty<Pair<ObjectKey, IImportAdditionalData>>(), null);

        /// <summary>
        /// Runs the action with InsideClone set and restores the previous value in finally, even
        /// when the action throws. Nested callers therefore keep the flag true. This method runs no
        /// pending finalizes itself.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        internal static void MarkAsInsideCloneIn(this ESpace eSpace, Action action) {
            var state = GetState(eSpace);
            var flag_backup = state.InsideClone;
            state.InsideClone = true;
            try {
                action();
            } finally {
                state.InsideClone = flag_backup;
            }
        }

        /// <summary>
        /// Pushes both halves together so the Part1 and Part2 stacks stay aligned.
        /// </summary>
        internal static void AddPendingFinalizesAfterImport(ESpace eSpace, Action finalizeImportPart1, Action finalizeImportPart2) {
            var state = GetState(eSpace);
            state.PendingFinalizeImportsPart1.Push(finalizeImportPart1);
            state.PendingFinalizeImportsPart2.Push(finalizeImportPart2);
        }

        /// <summary>
        /// For each Part2 action, every Part1 action still stacked runs first, most recent first.
        /// For example, after pushes A1/A2 and then B1/B2, the order is B1, A1, B2, A2. Part1
        /// actions pushed by a Part2 action are drained before the next Part2 action runs.
        /// </summary>
        internal static void RunPendingFinalizesAfterImport(ESpace eSpace) {
            var state = GetState(eSpace);
            while (!state.PendingFinalizeImportsPart2.IsEmpty()) {
                while (!state.PendingFinalizeImportsPart1.IsEmpty()) {
                    state.PendingFinalizeImportsPart1.Pop()();
                }
                state.PendingFinalizeImportsPart2.Pop()();
            }
        }
        /// <summary>
        /// Uses the same interleaving as RunPendingFinalizesAfterImport, applied to the
        /// signature-generation stacks.
        /// </summary>
        internal static void RunPendingFinalizesAfterImportForSignatureGeneration(ESpace eSpace) {
            var state = GetState(eSpace);
            while (!state.PendingFinalizeImportsForSignatureGenerationPart2.IsEmpty()) {
                while (!state.PendingFinalizeImportsForSignatureGenerationPart1.IsEmpty()) {
                    state.PendingFinalizeImportsForSignatureGenerationPart1.Pop()();
                }
                state.PendingFinalizeImportsForSignatureGenerationPart2.Pop()();
            }
        }

        /// <summary>
        /// Discards the deferred signature-generation finalizes without running them.
        /// </summary>
        internal static void RemovePendingFinalizesAfterImportForSignatureGeneration(ESpace eSpace) {
            var state = GetState(eSpace);
            state.PendingFinalizeImportsForSignatureGenerationPart1.Clear();
            state.PendingFinalizeImportsForSignatureGenerationPart2.Clear();
        }

        /// <summary>
        /// A null result from TryCloneObject means CloneAllowed refused. This method turns that
        /// into an exception that names the source kind.
        /// </summary>
        public static AbstractObject CloneObject(AbstractObject source, IImportTarget newParent, IKindConversion conversionToUse,
            IEnumerable<Pair<ObjectKey, IImportAdditionalData>> extraAdditionalDatas, IPresenter targetPresenter) {
            var cloneResult = TryCloneObject(source, newParent, conversionToUse, extraAdditionalDatas, targetPresenter);

            if (cloneResult == null)
                throw new InvalidOperationException("Clone of " + source.AbstractObjectKind.DisplayName + " not allowed");

            return cloneResult;
        }

        /// <summary>
        /// Indexes the extra data by key, checks that the clone is allowed, then clones from a work
        /// stack. Clones queued while converting are handled in the same loop.
        /// </summary>
        public static AbstractObject TryCloneObject(AbstractObject source, IImportTarget newParent, IKindConversion conversionToUse,
            IEnumerable<Pair<ObjectKey, IImportAdditionalData>> extraAdditionalDatas, IPresenter targetPresenter) {
            // Stays null when no extra data is given, and null is what the additional-data lookups
            // then receive.
            Dictionary<ObjectKey, Func<string, IImportAdditionalData>> indexedExtraAdditionalDatas = null;
            if (!extraAdditionalDatas.IsEmpty()) {
                indexedExtraAdditionalDatas = new Dictionary<ObjectKey, Func<string, IImportAdditionalData>>();
                foreach (var extraAdditionalData in extraAdditionalDatas) {
                    var key = extraAdditionalData.First;
                    // Each key gets a lookup keyed by tag name. The first entry for a key returns
                    // its data on a matching tag and null otherwise. Later entries wrap the
                    // earlier function, so the last entry with a matching tag wins. Example:
                    // entries for tag "a" and then tag "b" give "b" → second, "a" → first, "c" →
                    // null.
                    if (!indexedExtraAdditionalDatas.TryGetValue(key, out Func<string, IImportAdditionalData> current)) {
                        indexedExtraAdditionalDatas.Add(key, tagName => tagName == extraAdditionalData.Second.Configuration.TagName ? extraAdditionalData.Second : null);
                    } else {
                        indexedExtraAdditionalDatas[key] = tagName => tagName == extraAdditionalData.Second.Configuration.TagName ? extraAdditionalData.Second : current(tagName);
                    }
                }
            }

            // May fill in conversionToUse through the ref parameter before any object is created.
            if (!CloneAllowed(source, newParent,ref conversionToUse, indexedExtraAdditionalDatas))
                return null;

            // recursively clone all children
            Stack<Pair<AbstractObject, IImportTarget>> pendingClones = new Stack<Pair<AbstractObject, IImportTarget>>();
            // The root is the first entry. SecondPassDeserializer.ConvertAgainToNewParent can push
            // more entries while InnerCloneObject runs.
            pendingClones.Push(Pair.Create(source, newParent));
            AbstractObject clonedObject = null;

            var importers = new List<Importer>();
            while (!pendingClones.IsEmpty()) {

                var pendingClone = pendingClones.Pop();
                // Only the first clone uses the chosen conversion. Because it is reset to null
                // below, later queued clones get their conversion from the CloneAllowed check
                // inside InnerCloneObject.
                var clonedResult = InnerCloneObject(pendingClone.First, pendingClone.Second, conversionToUse, pendingClones,
                    indexedExtraAdditionalDatas, targetPresenter);
                // Overwritten on every iteration, so the method returns the object from the last
                // entry popped, not necessarily the root's copy when more clones were queued.
                clonedObject = clonedResult.First;
                importers.Add(clonedResult.Second);
                conversionToUse = null;
            }

            // Runs once per importer, and only after every queued clone has been created.
            importers.Apply(i => i.UpgradeHiddenReferences());
            return clonedObject;
        }

        /// <summary>
        /// Clones the object into its own parent with the given conversion. It redirects all
        /// references to the copy, deletes the original, and gives the copy the original's name.
        /// The copy is cast to AbstractVariable.
        /// </summary>
        public static AbstractObject ConvertObject(AbstractObject obj, IKindConversion conversion, IPresenter targetPresenter) {
            string name = obj.Name;
            var convertedObj = CloneObject(obj, (IImportTarget)obj.GetParent(), conversion, Enumerable.Empty<Pair<ObjectKey, IImportAdditionalData>>(), targetPresenter) as AbstractVariable;
            // References are redirected before Delete so referers end up pointing at the copy
            // rather than at a deleted object.
            obj.ReplaceAllReferences(convertedObj);
            obj.Delete();
            // The name is set only after the original is deleted, because the original still held
            // that name when the copy was created. The rename runs inside
            // ExecuteDuringLoadOrImport.
            convertedObj.ExecuteDuringLoadOrImport(() => convertedObj.SetName(name));
            return convertedObj;
        }

        // this does not check for CloneAllowed, it must be checked before this
        private static Triplet<AbstractObject, Importer, FirstPassDeserializer> InnerCloneObject(AbstractObject source, IImportTarget newParent,
            IKindConversion conversionToUse, Stack<Pair<AbstractObject, IImportTarget>> pendingClones,
            IDictionary<ObjectKey, Func<string, IImportAdditionalData>> extraAdditionalDatas, IPresenter targetPresenter) {
            // State is keyed by the target eSpace, not the source's.
            var eSpace = newParent.Object.OwnerESpace;

            var state = GetState(eSpace);
            var flag_backup = state.InsideClone;
            state.InsideClone = true;
            try {
                // Besides asserting, this call fills in conversionToUse through the ref parameter
                // when the caller passed null.
                DebugExtensions.MustBeTrue(CloneAllowed(source, newParent, ref conversionToUse, extraAdditionalDatas), "Clone not allowed");
                // All three helpers share one importer. The first pass needs the second to load
                // critical properties as each object is created, and the second needs the first's
                // new-key-to-original mapping.
                var importer = new Importer(false) { TargetPresenter = targetPresenter };
                var firstPassDeserializer = new FirstPassDeserializer(importer, extraAdditionalDatas);
                var importAdditionalDataGetter = new ImportAdditionalDataGetter(importer, firstPassDeserializer, extraAdditionalDatas);
                var secondPassDeserializer = new SecondPassDeserializer(importer, firstPassDeserializer, importAdditionalDataGetter, pendingClones, extraAdditionalDatas);
                // Creates the new objects, including children and referenced anonymous types, and
                // sets their critical properties.
                firstPassDeserializer.Execute(conversionToUse, source, newParent, secondPassDeserializer);
                Action finalizeImportPart1, finalizeImportPart2;
                // Loads the remaining properties. The two finalize steps come back as closures
                // instead of being run here.
                var clonedObj = secondPassDeserializer.Execute(newParent, newParent, out finalizeImportPart1, out finalizeImportPart2);
                // Signature-generation clones put their finalizes on separate stacks, so the
                // normal run below never executes them.
                if (source.OwnerESpace.GeneratingSignature
                    && ESpaceInstances.IsUnregisteredESpace(newParent.Object.OwnerESpace)
                    && newParent.Object.OwnerESpace.Name == "Dummy_SignatureGen"
                    ) {
                    state.PendingFinalizeImportsForSignatureGenerationPart1.Push(finalizeImportPart1);
                    state.PendingFinalizeImportsForSignatureGenerationPart2.Push(finalizeImportPart2);
                } else {
                    state.PendingFinalizeImportsPart1.Push(finalizeImportPart1);
                    state.PendingFinalizeImportsPart2.Push(finalizeImportPart2);
                }
                // Only the outermost call, where the flag was false on entry, runs finalizes.
                // Inside TryCloneObject they run only when no queued clone remains, so the
                // finalizes of every queued clone run together. MoveObject passes a null stack and
                // so runs them immediately.
                if (!flag_backup) {
                    // in order to only run the FinalizeImport at the lvl 0

                    // if there are pendingClones, it will still get to level 0, so we only check if there aren't any pendingClones
                    if (pendingClones == null || pendingClones.IsEmpty()) {
                        RunPendingFinalizesAfterImport(eSpace);
                    }
                }
                // The importer and the first pass are returned so MoveObject can list the imported
                // objects and look up their originals.
                return Triplet.Create(clonedObj, importer, firstPassDeserializer);
            } finally {
                // Restores the caller's flag so nesting unwinds correctly, including on
                // exceptions.
                state.InsideClone = flag_backup;
            }
        }

        /// <summary>
        /// True only when prop is the object's destination property and the object reports
        /// newValue, cast to IDestination, as disconnected.
        /// </summary>
        private static bool IsDisconnectedDestination(IObject obj, PropertyDescriptor prop, AbstractObject newValue)
            => obj is IObjectWithDestinationProperty go && go.DestinationProperty.AsPropertyDescriptor == prop && go.IsDisconnected((IDestination)newValue);

        /// <summary>
        /// Moves with the best conversion and without merging text.
        /// </summary>
        public static AbstractObject MoveObject(AbstractObject source, IImportTarget newParent)
            => MoveObject(source, newParent, null, false);

        /// <summary>
        /// Move object. Properly deals with cutting out dead branches and decreasing reference counts.
        /// </summary>
        /// <param name="source">Object to move.</param>
        /// <param name="newParent">Parent object (can be a different ESpace).</param>
        /// <param name="conversionToUse">
        /// Conversion to apply (pass null to calculate the best one).
        /// Used when moving across server/client.
        /// </param>
        /// <returns>New object that was cloned. Source object is 'deleted'.</returns>
        public static AbstractObject MoveObject(AbstractObject source, IImportTarget newParent, IKindConversion conversionToUse, bool allowToMergeText) {

            // Passes no pending-clone stack, so ConvertAgainToNewParent throws during moves. It
            // also passes no extra data and no presenter. Apart from the debug assertion, no
            // CloneAllowed check is made here.
            var cloneObjAndStuff = InnerCloneObject(source, newParent, conversionToUse, null, null, null);
            var clonedObj = cloneObjAndStuff.First;
            var importer = cloneObjAndStuff.Second;
            var importedAuxiliares = cloneObjAndStuff.Third;
            // Both dictionaries capture data from the originals before the source is deleted, so
            // names and types can be reapplied afterwards.
            Dictionary<ObjectKey, AbstractType> types = new Dictionary<ObjectKey, AbstractType>();
            Dictionary<IObjectWithWritableName, string> names = new Dictionary<IObjectWithWritableName, string>();

            // Zombie objects are skipped. Each live copy with an original has its type, creator
            // and differing name recorded, and the original's referers are moved to it.
            foreach (var obj in importer.ImportedObjects.Where(obj => !obj.IsZombie)) {
                obj.RemoveFromScopeUntilNextRefreshState();
                var originalObject = importedAuxiliares.TryGetOriginalObject(obj.Key);
                if (originalObject != null) {
                    // Keyed by the copy's key. The value is null when the original has no type
                    // property.
                    types.Add(obj.Key, (originalObject as IObjectWithTypeProperty)?.Type);
                    if (obj is IObjectWithChangeTracking goInner && originalObject is IObjectWithChangeTracking goInner2) {
                        goInner.CreatedBy = goInner2.CreatedBy;
                    }
                    // Recorded only when the copy's name differs from the original's, typically
                    // because the original still held the name.
                    if (obj is IObjectWithWritableName wName && obj.Name != originalObject.Name) {
                        names.Add(wName, originalObject.Name);
                    }
                    // Referers are ordered anonymous structure attributes (0), then others (1),
                    // navigations (2), reference elements (3) and expressions (4). OrderBy keeps
                    // the original order within each rank.
                    foreach (IReferer referer in originalObject.Referers.OrderBy(((Func<AbstractObject, int>)delegate (AbstractObject obj) {
                        if (obj is AbstractExpression) {
                            return 4;
                        }
                        if (obj is IReferenceElement) {
                            return 3;
                        }
                        if (obj is Navigation) {
                            return 2;
                        }
                        return (obj as AnonymousStructureAttribute != null) ? 0 : 1;
                    }))) {
                        // Only referers the original agrees to move, that still refer to it, and
                        // that are not inside it are rewired. Referers inside the original were
                        // cloned along with it.
                        if (originalObject.ShouldMoveReference(referer, newParent) && referer.ReferedObjects.Contains(originalObject) &&
                            !referer.AsAbstractObject.IsChildOf(originalObject)) {
                            // Referers that share the original's parent are left unchanged.
                            if (referer.GetParent() != null && referer.GetParent().Equals(originalObject?.GetParent())) continue;

                            // Gives obj when every property of the referer that holds the original
                            // accepts the copy and is not a disconnected destination. An empty
                            // property set also gives obj. Otherwise it gives null.
                            var propAlreadyMovedToNewValue = referer.AsAbstractObject.Properties.Where(p => p.GetValue(referer) == originalObject)
                                .All(p => p.CanConvertToModel(referer, obj) && !IsDisconnectedDestination(referer, p, obj)) ? obj : null;

                            // Otherwise the importer creates a reference to the copy's id. For a
                            // Navigation this happens only when something under its source node
                            // points at the copy, or at a go-to node that refers to the copy.
                            if (propAlreadyMovedToNewValue == null && (!(referer is Navigation navigationLink) ||
                                obj.ToEnumerable().Concat(obj.ReferersOfType<AbstractGoToDestinationNode>().Cast<AbstractObject>())
                                    .SelectMany(obj => obj.ReferersOfType<IObjectWithDestinationProperty>())
                                    .Where(obj => obj.AsAbstractObject.IsChildOf(navigationLink.SourceNode)).Any()))
                                propAlreadyMovedToNewValue = importer.CreateReference(referer, originalObject.AbstractObjectKind, obj.Id,
                                    originalObject.AbstractObjectKind.GetImportAdditionalData(originalObject, true));
                            if (propAlreadyMovedToNewValue != null) {
                                // A value in a different eSpace from the original is replaced by
                                // null, so the referer's reference to the original is replaced
                                // with null.
                                if (originalObject.OwnerESpace != propAlreadyMovedToNewValue.OwnerESpace) {
                                    propAlreadyMovedToNewValue = null;
                                }
                            }
                            // Referers that implement IObjectWithCustomRebind are not rewired
                            // here.
                            if (!(referer is IObjectWithCustomRebind)) {
                                referer.ReplaceReferences(originalObject, propAlreadyMovedToNewValue);
                            }
                        }
                    }
                }
            }
            // Stays null unless merging is allowed. The merge check below tests allowToMergeText
            // first.
            IEnumerable<ITextWidget> textWidgets = null;

            if (allowToMergeText) {
                // Get nearby textWidgets (they might be the widgets being moved)
                var widgetBeingMoved = source as ServiceStudio.Model.AbstractWidget;
                // Siblings are taken before the source is deleted. A source that is not a widget
                // gives two nulls and so an empty set.
                var siblingBeforeTextWidget = widgetBeingMoved?.TryGetSiblingWidget(true) as ITextWidget;
                var siblingAfterTextWidget = widgetBeingMoved?.TryGetSiblingWidget(false) as ITextWidget;
                textWidgets = new[] { siblingBeforeTextWidget, siblingAfterTextWidget }.Where(w => w != null);
            }

            // Note: this assumes that, for AbstractNodes, Links is one-way (in order to not use ForEachLink, as it does the same)
            var node = source as AbstractNode;
            // Collected before Delete because the links disappear with the node. Go-to nodes left
            // with no referers are deleted afterwards.
            var targetNodes = node?.Links.Select(link => link.TargetNode).OfType<AbstractGoToDestinationNode>().ToArray();
            source.Delete();
            targetNodes?.Where(goToDestination => !goToDestination.HasReferers).Apply(goToDestination => goToDestination.Delete());

            // Each original is expected to be a zombie by now. Originals in the same eSpace as
            // their copy point at it through SetReplacement.
            foreach (var importedObject in importer.ImportedObjects) {
                var originalObject = importedAuxiliares.TryGetOriginalObject(importedObject.Key);
                if (originalObject != null) {
                    DebugExtensions.MustBeTrue(originalObject.IsZombie);
                    if (originalObject.OwnerESpace == importedObject.OwnerESpace) {
                        originalObject.SetReplacement(importedObject);
                    }
                    // For URL destinations, go-to nodes in the parent screen flow that lead to the
                    // destination are replaced by it and deleted. ToArray is needed because
                    // deleting changes the children being enumerated.
                    if (importedObject is IDestinationWithUrl destinationWithUrl) {
                        if (destinationWithUrl.AsAbstractObject.GetParent() is AbstractScreenFlow parentScreenFlow) {
                            parentScreenFlow.GetDirectChildrenOfType<AbstractGoToDestinationNode>()
                                .Where(goToDestination => goToDestination.GetDestination() == destinationWithUrl)
                                .ToArray()
                                .Apply((goToDestination) => {
                                    goToDestination.ReplaceAllReferences(destinationWithUrl.AsAbstractObject);
                                    goToDestination.Delete();
                                });
                        }
                    }
                }
            }

            // Merge only if all involved widgets allow it
            if (allowToMergeText && textWidgets.CanMergeText()) {
                textWidgets.MergeText();
            }


            // Restores the original names now that the originals are gone. For typed objects the
            // recorded type is applied again through FilterValidType.
            foreach (var name in names) {
                name.Key.SetName(name.Value);
                if (name.Key is IObjectWithTypeProperty goInner) {
                    var clonedtype = types.GetValueOrDefault(goInner.AsAbstractObject.Key);
                    goInner.Type = goInner.FilterValidType(clonedtype);
                }
            }

            // Copies still flagged with a name clash refresh their name-related state. Those
            // created from an original get their recorded type applied again.
            foreach (var node2 in importer.ImportedObjects.Where(obj => !obj.IsZombie && obj.NameClashPending)) {
                node2.RefreshState(RefreshReason.ChangedProperty, (PropertyMetadata metadata) => metadata.IsNameProperty, _ => null);
                if (importedAuxiliares.TryGetOriginalObject(node2.Key) != null) {
                    if (node2 is IObjectWithTypeProperty goInner) {
                        var clonedtype = types.GetValueOrDefault(node2.Key);
                        goInner.Type = goInner.FilterValidType(clonedtype);
                    }
                }
            }

            importer.UpgradeHiddenReferences();
            return clonedObj;
        }

        /// <summary>
        /// Builds the new object tree through importer callbacks. objBeingCloned is a cursor to the
        /// original that matches the object now being created. It is switched to each child or
        /// anonymous type during its import and restored in finally, because LoadCriticalData reads
        /// it.
        /// </summary>
        private sealed class FirstPassDeserializer {
            /// <summary>
            /// Maps each created object's key to its original. The second pass and MoveObject read
            /// it, and Add throws if a key is recorded twice.
            /// </summary>
            private readonly Dictionary<ObjectKey, AbstractObject> newKeyToOriginalObjectMapping = new Dictionary<ObjectKey, AbstractObject>();
            private readonly Importer importer;
            private readonly IDictionary<ObjectKey, Func<string, IImportAdditionalData>> extraAdditionalDatas;
            private SecondPassDeserializer secondPassDeserializer;
            private AbstractObject objBeingCloned;

            public FirstPassDeserializer(Importer importer, IDictionary<ObjectKey, Func<string, IImportAdditionalData>> extraAdditionalDatas) {
                this.importer = importer;
                this.extraAdditionalDatas = extraAdditionalDatas;
            }

            /// <summary>
            /// The importer calls the three callbacks for each created object: critical data first,
            /// then referenced anonymous types and children.
            /// </summary>
            public void Execute(IKindConversion conversionToUse, AbstractObject objBeingCloned, IImportTarget targetParent, SecondPassDeserializer secondPassDeserializer) {
                this.objBeingCloned = objBeingCloned;
                this.secondPassDeserializer = secondPassDeserializer;
                importer.ImportInitialObject(objBeingCloned.Key, objBeingCloned.AbstractObjectKind.GetImportAdditionalData(objBeingCloned,
                    extraAdditionalDatas, true), objBeingCloned.AbstractObjectKind, targetParent, conversionToUse, this.LoadCriticalData, this.LoadReferencedAnonymousTypes, LoadChildren);
            }

            /// <summary>
            /// The parent is loaded first. Critical properties are then copied from the current
            /// original, and the new key is mapped to that original.
            /// </summary>
            private void LoadCriticalData
                (AbstractObject obj, AbstractObject parent, Func<string, IImportAdditionalData> sourceAdditionalData, IKindConversion conversionUsed) {
                obj.LoadParent(parent, true);
                this.secondPassDeserializer.LoadCriticalPropertyAttributes(objBeingCloned, obj, sourceAdditionalData, conversionUsed);
                this.newKeyToOriginalObjectMapping.Add(obj.Key, objBeingCloned);
            }

            /// <summary>
            /// Imports with no key and no additional data into the given collection of parent, so
            /// the new object maps to the given original.
            /// </summary>
            public AbstractObject CreateChildAndConvert(AbstractObject objBeingCloned, AbstractObject parent, CollectionIndex collectionIndex) {
                this.objBeingCloned = objBeingCloned;
                return importer.SafeExecuteInOtherTargetCollection(collectionIndex, () =>
                   importer.ImportObject(null, _ => null, objBeingCloned.AbstractObjectKind, (IImportTarget)parent, this.LoadCriticalData, this.LoadReferencedAnonymousTypes, LoadChildren)
                );
            }

            /// <summary>
            /// A conversion may move children between collections. Example: with the mapping {A→B},
            /// a child in collection A goes into B and a child in C stays in C. Each child is
            /// imported with itself as the cursor.
            /// </summary>
            private void LoadChildren(IKindConversion conversionToUse, AbstractObject obj) {
                var collectionIndexMappings = conversionToUse == null
                    ? Enumerable.Empty<Pair<CollectionIndex, CollectionIndex>>()
                    : conversionToUse.GetCollectionIndexMappings();
                var collectionIndexMappingsDict = collectionIndexMappings.ToDictionary(pair => pair.First, pair => pair.Second);
                foreach (var childObj in objBeingCloned.DirectChildren.Where(c => this.ShouldImportChild(c, obj, collectionIndexMappingsDict))) {
                    var backupParent = objBeingCloned;
                    objBeingCloned = childObj;
                    try {
                        importer.SafeExecuteInOtherTargetCollection(collectionIndexMappingsDict.GetValueOrDefault(childObj.CollectionMetadata.Index, childObj.CollectionMetadata.Index),
                            () => importer.ImportObject(childObj.Key, childObj.AbstractObjectKind.GetImportAdditionalData(childObj, this.extraAdditionalDatas), childObj.AbstractObjectKind, (IImportTarget)obj, this.LoadCriticalData, this.LoadReferencedAnonymousTypes, this.LoadChildren));
                    } finally {
                        objBeingCloned = backupParent;
                    }
                }
            }

            /// <summary>
            /// Collects non-system anonymous types from property values and from the Type property.
            /// When forSignature is true, properties excluded from the signature are skipped.
            /// </summary>
            private static HashSet<IAnonymousType> GetReferedAnonymousTypes(AbstractObject obj, bool forSignature) {
                IEnumerable<PropertyDescriptor> props = obj.Properties;
                if (forSignature) {
                    props = props.Where(prop => !prop.GetMetadata(obj).ExcludeFromSignature);
                }
                var referedAnonymousTypes = props.Select(prop => prop.GetValue(obj)).OfType<IAnonymousType>().Where(anonType => !anonType.Object.AbstractObjectKind.IsSystemObject && !anonType.Object.FromSystemStructure).LegacyToHashSet();
                if (obj is IObjectWithTypeProperty typeProp) {
                    if (typeProp.Type is IAnonymousType anonType && !anonType.Object.AbstractObjectKind.IsSystemObject && !anonType.Object.FromSystemStructure) {
                        referedAnonymousTypes.Add(anonType);
                    }
                }
                return referedAnonymousTypes;
            }

            private void LoadReferencedAnonymousTypes(AbstractObject obj) {
                // only import the anonymous structures when the new object is outside of the old structure
                if (objBeingCloned.OwnerESpace == obj.OwnerESpace && !objBeingCloned.IsInside<Reference>()) return;
                // Signature rules apply when a non-reference element is cloned into a reference
                // element.
                bool forSignature = objBeingCloned is not IReferenceElement && obj is IReferenceElement;
                var referedAnonymousTypes = GetReferedAnonymousTypes(objBeingCloned, forSignature);

                // List types of the anonymous structures found are added so they are imported too.
                var referedInsideListType = referedAnonymousTypes.OfType<AnonymousStructure>()
                    .Select(anonStruct => anonStruct.ListType).Where(listT => listT != null).ToArray();
                referedAnonymousTypes.AddRange(referedInsideListType);

                foreach (var referedAnonymousType in referedAnonymousTypes) {
                    // Types the importer already has a new key for are skipped, so a shared type
                    // is imported once. New ones go directly under the copy's eSpace.
                    if (this.importer.TryGetNewKey(referedAnonymousType.Object.Key) == null) {
                        var backupParent = objBeingCloned;
                        try {
                            objBeingCloned = referedAnonymousType.AsAbstractObject;
                            importer.ImportObject(objBeingCloned.Key, objBeingCloned.AbstractObjectKind.GetImportAdditionalData(objBeingCloned,
                                this.extraAdditionalDatas, false), objBeingCloned.AbstractObjectKind, (IImportTarget)obj.OwnerESpace, this.LoadCriticalData, this.LoadReferencedAnonymousTypes, LoadChildren);
                        } finally {
                            objBeingCloned = backupParent;
                        }
                    }
                }
            }

            /// <summary>
            /// Decides which children of the current original are copied under newParent. Children
            /// already imported are always skipped.
            /// </summary>
            private bool ShouldImportChild(AbstractObject child, AbstractObject newParent, IDictionary<CollectionIndex, CollectionIndex> collectionIndexMappingsDict) {
                // An expression whose property collection, after index mapping, does not exist on
                // the new parent has nowhere to go.
                if (child is AbstractExpression propExpr) {
                    var originalCollectionIndex = propExpr.AssociatedProperty.CollectionIndex;
                    var targetCollectionIndex = CollectionsExtensions.GetValueOrDefault(collectionIndexMappingsDict, originalCollectionIndex, originalCollectionIndex);
                    if (!newParent.ChildCollections.Any(col => col.Index == targetCollectionIndex)) return false;
                }
                // Built-in custom properties are never copied. Signature-excluded ones are also
                // dropped when the target is a reference custom object.
                if (child is CustomProperty cp) {
                    if (cp.IsBuiltInProperty || (newParent is IReferenceCustomObject && cp.ExcludeFromSignature)) {
                        return false;
                    }
                }
                // When a non-public element is copied into a top-level reference element, its
                // variables are dropped and JavaScript children are kept only when they are
                // included in the signature.
                if (newParent is ITopLevelReferenceElement && child.GetParent() is ITopLevelReferenceableElement parentReferenceableElement && !parentReferenceableElement.Public) {
                    if (child is AbstractVariable) {
                        return false;
                    } else if (child is JavaScript js) {
                        return js.IncludeInSignature;
                    }
                }

                return !importer.ImportedObjects.Contains(child);
            }

            /// <summary>
            /// Returns null for objects that were not created from an original, such as references
            /// the importer created.
            /// </summary>
            public AbstractObject TryGetOriginalObject(ObjectKey clonedObjectKey) => this.newKeyToOriginalObjectMapping.GetValueOrDefault(clonedObjectKey);
        }

        /// <summary>
        /// Maps an original key to its new key, then to the original object, then to its additional
        /// data. The flag passed along is true when the new object is a root import.
        /// </summary>
        private sealed class ImportAdditionalDataGetter : IImportAdditionalDataGetter {
            private readonly FirstPassDeserializer firstPassDeserializer;
            private readonly Importer importer;
            private readonly IDictionary<ObjectKey, Func<string, IImportAdditionalData>> extraAdditionalDatas;

            public ImportAdditionalDataGetter(Importer importer, FirstPassDeserializer firstPassDeserializer, IDictionary<ObjectKey, Func<string, IImportAdditionalData>> extraAdditionalDatas) {
                this.firstPassDeserializer = firstPassDeserializer;
                this.importer = importer;
                this.extraAdditionalDatas = extraAdditionalDatas;
            }

            public Func<string, IImportAdditionalData> this[ObjectKey originalObjectKey] {
                get {
                    if (originalObjectKey == null) return null;
                    var newKey = importer.TryGetNewKey(originalObjectKey).AndCheckNotNull();
                    var originalClonedObject = firstPassDeserializer.TryGetOriginalObject(newKey).AndCheckNotNull();
                    return originalClonedObject.AbstractObjectKind.GetImportAdditionalData(originalClonedObject, this.extraAdditionalDatas,
                        importer.RootImportedObjects.Any(obj => obj.Key == newKey));
                }
            }
        }

        /// <summary>
        /// Acts as the attribute reader during import. Each typed getter returns the matching
        /// property of originalObjectBeingReaded, filtered by the ignore, force and map tables that
        /// conversions fill in. It also serves as the converter callback for conversions.
        /// </summary>
        private sealed class SecondPassDeserializer : BaseObjectAttributeReader, IObjectConverter, IObjectCriticalPropertiesConverter {
            /// <summary>
            /// The original whose values are being read. It is saved and restored around nested
            /// loads.
            /// </summary>
            internal AbstractObject originalObjectBeingReaded;
            private AbstractObject newClonedObjectBeingCreated;
            private readonly Importer importer;
            private readonly FirstPassDeserializer firstPassDeserializer;
            private readonly ImportAdditionalDataGetter importAdditionalDataGetter;
            private readonly IDictionary<ObjectKey, Func<string, IImportAdditionalData>> extraAdditionalDatas;
            private readonly Stack<Pair<AbstractObject, IImportTarget>> pendingClones;
            /// <summary>
            /// Per-object rules, cleared before each object loads and filled by ForceDefaultFor,
            /// ForcePropertyValue and MapProperty.
            /// </summary>
            private readonly HashSet<string> propertiesToIgnore = new HashSet<string>();
            private readonly Dictionary<string, object> propertiesForcedValues = new Dictionary<string, object>();
            private readonly Dictionary<string, string> mappedProperties = new Dictionary<string, string>();
            private readonly IList<string> conversionWarnings = new List<string>();
            public IImporter Importer => this.importer;

            public SecondPassDeserializer(Importer importer, FirstPassDeserializer firstPassDeserializer, ImportAdditionalDataGetter importAdditionalDataGetter, Stack<Pair<AbstractObject, IImportTarget>> pendingClones, IDictionary<ObjectKey, Func<string, IImportAdditionalData>> extraAdditionalDatas) {
                this.importer = importer;
                this.firstPassDeserializer = firstPassDeserializer;
                this.importAdditionalDataGetter = importAdditionalDataGetter;
                this.pendingClones = pendingClones;
                this.extraAdditionalDatas = extraAdditionalDatas;
            }

            /// <summary>
            /// Called from the first pass as each object is created. It uses the conversion's
            /// critical-property step when there is a conversion, and the object's own loader
            /// otherwise.
            /// </summary>
            public void LoadCriticalPropertyAttributes(AbstractObject objectBeingCloned, AbstractObject createdObject, Func<string, IImportAdditionalData> additionalData, IKindConversion conversion) {
                var original_pre = originalObjectBeingReaded;
                try {
                    originalObjectBeingReaded = objectBeingCloned;

                    // Clearing the tables keeps one object's conversion rules from affecting
                    // another object.
                    propertiesToIgnore.Clear();
                    propertiesForcedValues.Clear();
                    mappedProperties.Clear();

                    if (conversion == null) {
                        createdObject.LoadCriticalPropertyAttributes(this);
                    } else {
                        conversion.ConvertCriticalPropertyAttributes(createdObject, this, additionalData);
                    }
                } finally {
                    originalObjectBeingReaded = original_pre;
                }
            }

            /// <summary>
            /// ToArray takes a snapshot, so objects the importer adds while properties load are not
            /// visited by this loop.
            /// </summary>
            public AbstractObject Execute(IImportTarget realTarget, IImportTarget targetParent, out Action finalizeImportPart1, out Action finalizeImportPart2) {
                var objectsToConvert = importer.ImportedObjects.ToArray();

                foreach (var obj in objectsToConvert) {
                    this.InnerLoad(obj, this.conversionWarnings);
                }

                // The closures are only built here. InnerCloneObject stacks them and runs them at
                // the outermost level.
                finalizeImportPart1 = () => importer.FinalizeImportPart1();

                finalizeImportPart2 = () => importer.FinalizeImportPart2(realTarget, importAdditionalDataGetter);

                // Picks the last root import whose parent is the target, or null when there is
                // none.
                return importer.RootImportedObjects.LastOrDefault(obj => obj.GetParent() == targetParent.Object);
            }

            /// <summary>
            /// Objects with no original, such as created references, are left as they are. Others
            /// are loaded through their conversion or through LoadDefaultData.
            /// </summary>
            private void InnerLoad(AbstractObject obj, ICollection<string> conversionWarnings) {
                var backupOriginalObject = originalObjectBeingReaded;
                originalObjectBeingReaded = firstPassDeserializer.TryGetOriginalObject(obj.Key);
                try {
                    if (originalObjectBeingReaded != null) {
                        newClonedObjectBeingCreated = obj;

                        propertiesToIgnore.Clear();
                        propertiesForcedValues.Clear();
                        mappedProperties.Clear();

                        var conversion = importer.GetConversionUsed(obj);
                        if (conversion != null) {
                            // The conversion gets additional data looked up by the original's key
                            // and runs inside ExecuteDuringLoadOrImport.
                            obj.ExecuteDuringLoadOrImport(() => conversion.Convert(obj, this, originalObjectBeingReaded == null ? null : this.importAdditionalDataGetter[originalObjectBeingReaded.Key], conversionWarnings));
                        } else {
                            this.LoadDefaultData(obj);
                        }

                        // Text resource entries are copied by cloning each entry into the copy.
                        if (originalObjectBeingReaded is TextResources originaltr) {
                            if (obj is TextResources clonedtr) {
                                originaltr.Resources.Apply((tr) => clonedtr.AddTextResource(tr.Clone()));
                            }
                        }

                    }
                } finally {
                    originalObjectBeingReaded = backupOriginalObject;
                }
            }

            /// <summary>
            /// The standard reader path also registers the reference with the importer.
            /// </summary>
            public override Type LoadReference<Type>(IReferer referer, BridaNia.MetaModel.IPropertyMetadata referenceProperty) => this.LoadReference<Type>(referer, referenceProperty, import: true);

            public Type LoadReferenceWithoutImport<Type>(IReferer referer, BridaNia.MetaModel.IPropertyMetadata referenceProperty) where Type : class, IObject => this.LoadReference<Type>(referer, referenceProperty, import: false);

            /// <summary>
            /// Reads the original's reference, maps it to its counterpart in the new context, and
            /// registers it when import is true. A type mismatch gives null.
            /// </summary>
            private Type LoadReference<Type>(IReferer referer, BridaNia.MetaModel.IPropertyMetadata referenceProperty, bool import) where Type : class, IObject {
                AbstractObject originallyReferedObj = this.GetPropertyValue(referenceProperty.Name) as AbstractObject;
                var newReferedObj = this.GetNewReferedObject(referer, originallyReferedObj) as Type;
                if (newReferedObj != null && import) {
                    this.importer.AddReference(referer, newReferedObj.AsAbstractObject);
                }
                return newReferedObj;
            }

            /// <summary>
            /// Null maps to null. In a new-runtime eSpace, signature references whose original key
            /// is listed as unavailable also give null. Otherwise the result is the imported copy
            /// when the object was imported, or a new reference to it.
            /// </summary>
            private AbstractObject GetNewReferedObject(IReferer referer, AbstractObject originallyReferedObj) {
                if (originallyReferedObj == null) return null;
                var importedKey = importer.TryGetNewKey(originallyReferedObj.Key);
                AbstractObject refObj = null;
                if (!(referer.OwnerESpace.IsNewRuntime && originallyReferedObj is ISignatureVisibleReferenceElement signatureElementReference
                    && BridaNia.Model.Implementation.FixedKeys.ObjectsNonAvailableInNewRuntime.Contains(signatureElementReference.OriginalKey))) {
                    // if object is already in the clipboard/module, get it from Key, otherwise create a new reference
                    if (importedKey != null) {
                        refObj = importer.TryGetImportedObject(importedKey);
                    } else {
                        refObj = importer.CreateReference(referer, originallyReferedObj.AbstractObjectKind, originallyReferedObj.Id, originallyReferedObj.AbstractObjectKind.GetImportAdditionalData(originallyReferedObj, true));
                    }
                }
                return refObj;
            }

            /// <summary>
            /// Uses the original's previous value if it has one. Otherwise, when the copy's
            /// referred-by-name property is still empty and the original has one, a PreviousValue
            /// is built from it. Otherwise the result is the default read.
            /// </summary>
            public override PreviousValue GetPreviousValue(BridaNia.MetaModel.IPropertyMetadata property) {
                var prevValue = (IPreviousValuePropertyDescriptor)newClonedObjectBeingCreated.GetPropertyByName(property.Name).AndCheckNotNull();
                PreviousValue previousValue = (PreviousValue)GetPropertyValue(prevValue.AsPropertyDescriptor.Name);
                if (previousValue != null) {
                    return previousValue;
                }
                var referedByNameProperty = prevValue.ReferedByNameProperty;
                if (referedByNameProperty.AsPropertyDescriptor.GetValue(newClonedObjectBeingCreated) == null) {
                    var referedByName = (IReferedByName)GetPropertyValue(referedByNameProperty.AsPropertyDescriptor.Name);
                    if (referedByName != null) {
                        return new PreviousValue((IReferer)newClonedObjectBeingCreated, referedByName);
                    }
                }

                return this.GetTypeWithDefaultValue<PreviousValue>(property, null);
            }

            /// <summary>
            /// Values come from objects rather than text, so raw string reads are unsupported.
            /// </summary>
            protected override string InnerGetAttributeString(BridaNia.MetaModel.IPropertyMetadata property) => throw new InvalidOperationException();

            protected override string InnerGetElementString(BridaNia.MetaModel.IPropertyMetadata property) => throw new InvalidOperationException();

            /// <summary>
            /// Order of checks: ignored names give null; forced values are found by the unmapped
            /// name; names are then mapped; some special names are computed; and finally the
            /// original's property of that name is read, or null if none exists. Example: after
            /// MapProperty(T, S), reading "T" returns the original's "S".
            /// </summary>
            private object GetPropertyValue(string propertyName) {
                if (this.propertiesToIgnore.Contains(propertyName)) return null;
                if (this.propertiesForcedValues.TryGetValue(propertyName, out object value)) return value;

                propertyName = this.mappedProperties.GetValueOrDefault(propertyName, propertyName);

                switch (propertyName) {
                    case "Key": return originalObjectBeingReaded.Key;
                    // When the original inline expression widget has an empty example and the copy
                    // is a reference inline expression widget, the example comes from the value's
                    // preview text. For a Button copied into a ReferenceButton, it comes from the
                    // label's preview text. Other cases fall through to the plain property read.
                    case "Example": {
                            var nonReferenceInlineSource = originalObjectBeingReaded as INonReferenceInlineExpressionWidget;
                            if (nonReferenceInlineSource != null && StringUtils.IsEmpty(nonReferenceInlineSource.Example)) {
                                if (newClonedObjectBeingCreated is IInlineExpressionWidget && newClonedObjectBeingCreated is IReferenceElement) {
                                    return nonReferenceInlineSource.Value.TryGetPreviewText(true).FixEmptyStringAndRemoveNewLines();
                                }
                            } else {
                                var button = originalObjectBeingReaded as Button;
                                if (button != null && StringUtils.IsEmpty(button.Example) && newClonedObjectBeingCreated is ReferenceButton) {
                                    return button.Label.TryGetPreviewText(true);
                                }
                            }
                            break;
                        }
                    // For a ReferenceInput, the original's prompt preview text is turned into an
                    // expression.
                    case "Prompt": {
                            var input = originalObjectBeingReaded as Input;
                            if (input != null && newClonedObjectBeingCreated is ReferenceInput) {
                                return input.Prompt.TryGetPreviewText(true).ToExpression();
                            }
                            break;
                        }
                    // A ReferenceTheme records whether the original theme has an exception
                    // handler.
                    case "HasErrorHandling": {
                            var theme = originalObjectBeingReaded as Theme;
                            if (theme != null && newClonedObjectBeingCreated is ReferenceTheme) {
                                return theme.OnExceptionHandler != null;
                            }
                            break;
                        }
                    case "ResultingType": {
                            if (originalObjectBeingReaded is AbstractTableOperation) {
                                // if we didn't reload the ResultingType, we have NoType present, so we pass null in order for it to be calculated afterwards
                                return null;
                            }
                            break;
                        }
                    // Reference exception flows copy HandlesAllErrors from the original flow.
                    case "HandlesAllErrors": {
                            var flow = originalObjectBeingReaded as AbstractExceptionHandlingFlow;
                            if (flow != null && newClonedObjectBeingCreated is AbstractReferenceFlowExceptionHandlingFlow) {
                                return flow.HandlesAllErrors;
                            }
                            break;
                        }
                }
                var property = this.originalObjectBeingReaded.GetPropertyByName(propertyName);
                if (property != null) {
                    var obj = property.GetValue(this.originalObjectBeingReaded);
                    return obj;
                }
                return null;
            }

            /// <summary>
            /// A null value gives the default, so GetInteger on a missing property gives 0. The
            /// locale property is turned into a culture name string. Other values are cast directly
            /// to the requested type.
            /// </summary>
            private Type GetTypeWithDefaultValue<Type>(BridaNia.MetaModel.IPropertyMetadata property, Type defaultValue) {
                var propertyObj = this.GetPropertyValue(property.Name);
                if (property == ReferenceLocalizedImage.LocalePropertyMetadata) {
                    if (propertyObj is Locale locale) {
                        return (Type)(object)locale.Culture.Name;
                    } else if (propertyObj is System.Globalization.CultureInfo culture) {
                        return (Type)(object)culture.Name;
                    }
                }
                return propertyObj != null ? (Type)propertyObj : defaultValue;
            }

            public override string GetElementString(BridaNia.MetaModel.IPropertyMetadata property) => GetTypeWithDefaultValue<string>(property, null);

            public override byte[] GetElementBinary(BridaNia.MetaModel.IPropertyMetadata property) => GetTypeWithDefaultValue<byte[]>(property, null);

            public override string GetString(BridaNia.MetaModel.IPropertyMetadata property) => GetTypeWithDefaultValue<string>(property, null);

            public override int GetInteger(BridaNia.MetaModel.IPropertyMetadata property) => GetTypeWithDefaultValue<int>(property, 0);

            public override int? GetNullableInteger(BridaNia.MetaModel.IPropertyMetadata property) => GetTypeWithDefaultValue<int?>(property, null);

            public override long GetLongInteger(BridaNia.MetaModel.IPropertyMetadata property) => GetTypeWithDefaultValue<long>(property, 0);

            public override long? GetNullableLongInteger(BridaNia.MetaModel.IPropertyMetadata property) => GetTypeWithDefaultValue<long?>(property, null);

            public override bool GetBoolean(BridaNia.MetaModel.IPropertyMetadata property) => GetTypeWithDefaultValue<bool>(property, false);

            public override ObjectKey GetKey(BridaNia.MetaModel.IPropertyMetadata property) => GetTypeWithDefaultValue<ObjectKey>(property, null);

            /// <summary>
            /// TryConvertEnum lets the original's enum be read as a different enum type. A null
            /// value gives the type's default.
            /// </summary>
            public override Type GetEnum<Type>(BridaNia.MetaModel.IPropertyMetadata property) {
                var value = this.GetPropertyValue(property.Name);
                if (value != null) {
                    return ((Enum)value).TryConvertEnum<Type>();
                }
                return default(Type);
            }

            /// <summary>
            /// Same as GetEnum, except a null value gives fallbackValue.
            /// </summary>
            public override Type GetEnumWithFallback<Type>(BridaNia.MetaModel.IPropertyMetadata property, Type fallbackValue) {
                var value = this.GetPropertyValue(property.Name);
                if (value != null) {
                    return ((Enum)value).TryConvertEnum<Type>();
                } else {
                    return fallbackValue;
                }
            }

            public override Guid GetGuid(BridaNia.MetaModel.IPropertyMetadata property) => GetTypeWithDefaultValue<Guid>(property, Guid.Empty);

            public override DateTime GetDateTime(BridaNia.MetaModel.IPropertyMetadata property) => GetTypeWithDefaultValue<DateTime>(property, default(DateTime));

            /// <summary>
            /// Always returns the invalid hash, whatever the original holds.
            /// </summary>
            public override BridaNia.FrameworkExtensions.Hash GetHash(BridaNia.MetaModel.IPropertyMetadata property) => BridaNia.FrameworkExtensions.Hash.InvalidHash;

            /// <summary>
            /// Objects that are not property objects, and object expressions, read attributes and
            /// elements through this reader. Property objects are merged from the original inside
            /// the parent's ExecuteDuringLoadOrImport, with references remapped through
            /// GetNewReferedObject.
            /// </summary>
            public void LoadDefaultData(AbstractObject obj) {
                var propertyObject = obj as IPropertyObject;
                if (propertyObject == null || obj is AbstractObjectExpression) {
                    // AbstractObjectExpression are always ABS so, the reference is already added and does
                    // not need to be assigned inside the batch execute.
                    obj.LoadPropertyAttributes(this);
                    obj.LoadPropertyElements(this);
                } else {
                    obj.GetParent().ExecuteDuringLoadOrImport(() =>
                        propertyObject.MergeWith((IPropertyObject)this.originalObjectBeingReaded,
                            (referer, originallyReferedObject) => this.GetNewReferedObject(referer, originallyReferedObject))
                    );
                }
            }

            /// <summary>
            /// The critical-properties converter path loads only critical attributes.
            /// </summary>
            void IObjectCriticalPropertiesConverter.LoadDefaultData(AbstractObject obj) => obj.LoadCriticalPropertyAttributes(this);

            /// <summary>
            /// Temporarily reads from another source. With the same kind, critical properties and
            /// attributes are loaded, but not elements. With a different kind, exactly one
            /// conversion to obj's kind must exist, since Single throws otherwise, and it is found
            /// relative to the current copy's parent.
            /// </summary>
            public void LoadDefaultDataFromDifferentSource(IKindConversion currentConversion, AbstractObject obj, AbstractObject source) {
                DebugExtensions.MustBeTrue(currentConversion.SkipChildren);

                var original_pre = originalObjectBeingReaded;
                originalObjectBeingReaded = source;
                try {
                    if (obj.AbstractObjectKind == source.AbstractObjectKind) {
                        obj.LoadCriticalPropertyAttributes(this);
                        obj.LoadPropertyAttributes(this);
                    } else {
                        var extraAdditionalData = source.AbstractObjectKind.GetImportAdditionalData(source, this.extraAdditionalDatas);
                        var conversion = KindConversion.GetAllowedConversions(newClonedObjectBeingCreated.GetParent(), source.AbstractObjectKind, extraAdditionalData).
                            Where(conv => conv.TargetKind == obj.AbstractObjectKind).Single();
                        conversion.ConvertCriticalPropertyAttributes(obj, this, extraAdditionalData);
                        conversion.Convert(obj, this, extraAdditionalData, conversionWarnings);
                    }
                } finally {
                    originalObjectBeingReaded = original_pre;
                }
            }

            // this method is only (and must be) called when we are converting children from a converter when
            // IImportConversion.SkipChildren is true
            public void ConvertAgainToNewParent(IKindConversion currentConversion, IImportTarget newParent) {
                // Moves pass a null stack, so this throws during MoveObject. For clones it queues
                // the current original to be cloned under newParent by TryCloneObject's loop.
                DebugExtensions.MustBeTrue(currentConversion.SkipChildren);
                if (this.pendingClones == null) {
                    throw new InvalidOperationException("Not supported in moves");
                }
                this.pendingClones.Push(Pair.Create(originalObjectBeingReaded, newParent));
            }

            // this method is only (and must be) called when we are converting children from a converter when
            // IImportConversion.SkipChildren is true
            public void ConvertAgainToNewChild(AbstractObject obj, CollectionIndex childCollectionIndex, ICollection<string> warnings) {
                // The first pass creates the child in the given collection, mapped to the current
                // original. It is then loaded together with its imported descendants.
                var newObj = firstPassDeserializer.CreateChildAndConvert(this.originalObjectBeingReaded, obj, childCollectionIndex).AndCheckNotNull();
                this.RecursiveInnerLoad(newObj, warnings);
            }

            /// <summary>
            /// Loads the object, then recurses into children this importer created, unless its
            /// conversion skips children.
            /// </summary>
            private void RecursiveInnerLoad(AbstractObject obj, ICollection<string> warnings) {
                InnerLoad(obj, warnings);

                var conversionUsed = importer.GetConversionUsed(obj);
                if (conversionUsed == null || !conversionUsed.SkipChildren) {
                    foreach (var child in obj.DirectChildren.Where(importer.ImportedObjects.Contains)) {
                        RecursiveInnerLoad(child, warnings);
                    }
                }
            }

            public void AcknowledgeImportedExpression(AbstractExpression expr)
                => this.importer.AcknowledgeImportedExpression(expr.AndCheckNotNull());

            /// <summary>
            /// Ignores the property and its two companion previous-value names, so reads return
            /// null and the getters' defaults apply. Example: "Type" also ignores
            /// "PreviousTypeValue.Name" and "PreviousTypeValue.NameUsedInReference".
            /// </summary>
            public void ForceDefaultFor(BridaNia.MetaModel.IPropertyMetadata property) {
                this.propertiesToIgnore.Add(property.Name);
                this.propertiesToIgnore.Add("Previous" + property.Name + "Value.Name");
                this.propertiesToIgnore.Add("Previous" + property.Name + "Value.NameUsedInReference");
            }

            /// <summary>
            /// Add throws if the same property is forced twice before the tables are cleared.
            /// </summary>
            public void ForcePropertyValue(BridaNia.MetaModel.IPropertyMetadata property, object value) {
                this.propertiesForcedValues.Add(property.Name, value);
            }

            /// <summary>
            /// Maps the property and its two previous-value companion names from target to source.
            /// Add throws on a repeated target.
            /// </summary>
            public void MapProperty(BridaNia.MetaModel.IPropertyMetadata targetProperty, BridaNia.MetaModel.IPropertyMetadata sourceProperty) {
                this.mappedProperties.Add(targetProperty.Name, sourceProperty.Name);
                this.mappedProperties.Add("Previous" + targetProperty.Name + "Value.Name", "Previous" + sourceProperty.Name + "Value.Name");
                this.mappedProperties.Add("Previous" + targetProperty.Name + "Value.NameUsedInReference", "Previous" + sourceProperty.Name + "Value.NameUsedInReference");
            }

            /// <summary>
            /// Nothing comes from raw attributes, since every value is read from the original
            /// object.
            /// </summary>
            public override IEnumerable<KeyValuePair<string, string>> GetAttributes() => Enumerable.Empty<KeyValuePair<string, string>>();
        }
    }
}
