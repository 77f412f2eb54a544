using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BridaNia.MetaModel.Components;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Applications;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.RuntimeCommon.Cryptography.Insecure;
using ServiceStudio.Commands;
using ServiceStudio.Common.Concurrency;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Expressions;
using ServiceStudio.Framework.Expressions.Visitors;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Verify;
using Action = System.Action;

namespace ServiceStudio.Model
{
    /// <summary>
    /// An eSpace is a collection of modules namespace to provide isolation.
    /// </summary>
    [DebuggerDisplay("\\{ESpace - {DisplayName,nq}\\}")]
    public sealed partial class ESpace : AbstractObject, IModule, IEspace, ICompoundDataTypeProvider
    {
        private bool needsDeterministicKeys;
        private void AddInformativeMessagesLDAPAuthProviderClone()
        {
            // Single throws when the screen or action is missing or appears more than once. The
            // null checks below only matter if Single were to return null.
            WebScreenAction configurationSave = this.GetAllChildrenOfType<WebScreen>().Single(screen => screen.DisplayName.EqualsIgnoreCase("Configuration")).ScreenActions.Single(action => action.Name.EqualsIgnoreCase("Save"));
            if (configurationSave != null)
            {
                // Only the first assignment of each Assign node is checked. The password assign
                // must be unique in the flow, or Single throws.
                Assign passwordAssignment = configurationSave.GetAllChildrenOfType<Assign>().Single(assign => assign.Assignments.First().Variable.GetText().EqualsIgnoreCase("Site.QueryPassword"));
                if (passwordAssignment != null)
                {
                    AddCommentToNode(configurationSave, passwordAssignment,
                        "To protect sensitive information encrypt the Password.\n Replace EncryptSetting with a method of a custom component.");
                }
            }

            UserAction validateCredentials = this.UserActions.Single(action => action.Name.EqualsIgnoreCase("ValidateCredentials"));
            if (validateCredentials != null)
            {
                Assign passwordAssignment = validateCredentials.GetAllChildrenOfType<Assign>().Single(assign => assign.Assignments.First().Variable.GetText().EqualsIgnoreCase("QueryPassword"));
                if (passwordAssignment != null)
                {
                    AddCommentToNode(validateCredentials, passwordAssignment,
                        "To protect sensitive information the Password should be encrypted and you'll need to decrypt it here.\n Replace DecryptSetting with a method of a custom component.");
                }
            }
        }

        private void AddInformativeMessagesUsersClone()
        {
            WebScreenAction configurationSave = this.GetAllChildrenOfType<WebScreen>().Single(screen => screen.DisplayName.EqualsIgnoreCase("ConfigureAuthentication")).ScreenActions.Single(action => action.Name.EqualsIgnoreCase("Save"));
            if (configurationSave != null)
            {
                // Either the plain or the NC password variable matches, but only one Assign in the
                // flow may match one of them.
                Assign passwordAssignment = configurationSave.GetAllChildrenOfType<Assign>().Single(assign => assign.Assignments.First().Variable.GetText().EqualsIgnoreCase("Site.QueryPassword") || assign.Assignments.First().Variable.GetText().EqualsIgnoreCase("Site.QueryPasswordNC"));
                if (passwordAssignment != null)
                {
                    AddCommentToNode(configurationSave, passwordAssignment,
                        "To protect sensitive information encrypt the Password.\n Replace EncryptSetting with a method of a custom component.");
                }
            }

            WebScreenAction configurationAuthenticationTestLDAP = this.GetAllChildrenOfType<WebScreen>().Single(screen => screen.DisplayName.EqualsIgnoreCase("ConfigureAuthentication")).ScreenActions.Single(action => action.Name.EqualsIgnoreCase("LDAPTester"));

            if (configurationAuthenticationTestLDAP != null)
            {
                Assign passwordAssignment = configurationAuthenticationTestLDAP.GetAllChildrenOfType<Assign>().Single(assign => assign.Assignments.First().Variable.GetText().EqualsIgnoreCase("TestManagerPassword"));
                if (passwordAssignment != null)
                {
                    AddCommentToNode(configurationAuthenticationTestLDAP, passwordAssignment,
                        "To protect sensitive information the Password should be encrypted and you'll need to decrypt it here.\n Replace DecryptSetting with a method of a custom component.");
                }
            }

            UserAction userActionLDAPLogin = this.UserActions.Single(action => action.Name.EqualsIgnoreCase("User_LoginLDAP"));

            if (userActionLDAPLogin != null)
            {
                Assign passwordAssignment = userActionLDAPLogin.GetAllChildrenOfType<Assign>().Single(assign => assign.Assignments.First().Variable.GetText().EqualsIgnoreCase("QueryPassword"));
                if (passwordAssignment != null)
                {
                    AddCommentToNode(userActionLDAPLogin, passwordAssignment,
                        "To protect sensitive information the Password should be encrypted and you'll need to decrypt it here.\n Replace DecryptSetting with a method of a custom component.");
                }
            }

        }

         /// <summary>
        /// Adds a simple Comment node, attached to the supplied node
        /// </summary>
        /// <param name="action">The flow to which the node must be added</param>
        /// <param name="node">The node to which add the Comment to</param>
        /// <param name="comment">The comment to add to the node</param>
        private void AddCommentToNode(AbstractActionFlow action, AbstractNode node, string comment)
        {
            // The comment starts at the node's own position and is a reminder. The flow
            // arrangement below moves it away so it does not cover the node.
            Comment commentNode = new Comment(action)
            {
                X = node.X, 
                Y = node.Y,
                Text = comment,
                IsReminder = true
            };

            commentNode.LinkTo(node);

            FlowArrange.ArrangeNodesInFlowAroundSource(node, commentNode.ToEnumerable());
        }

        public override bool CanBeCopied()
        {
            return false; // ESpace can't be copied.
        }

        /// <summary>
        /// Gets a string presentation of a given property using a custom process.
        /// If the custom process doesn't return a value, delegates to the property's standard presentation.
        /// </summary>
        /// <param name="property">The property to string present.</param>
        /// <returns>The presentation of the given property.</returns>
        public override string GetStringRepresentationOverrideForProperty(PropertyDescriptor property)
        {
            if (property == TimeoutPropertyDescriptor)
            {
                // An unset timeout is shown as 10 rather than left empty.
                if (Timeout == null)
                {
                    return 10.ToString();
                }
            }

            return base.GetStringRepresentationOverrideForProperty(property);
        }

        public IEnumerable<AbstractRole> AllRolesExcludingSystem
        {
            get
            {
                // Only the module's own roles and the roles of its references are listed. No
                // system roles are added here.
                foreach (Role role in Roles)
                {
                    yield return role;
                }
                foreach (Reference reference in References)
                {
                    foreach (ReferenceRole role in reference.ReferenceRoles)
                    {
                        yield return role;
                    }
                }
            }
        }

        /// <summary>
        /// Executes the supplied action without rebinding parsed expressions whenever the ESpace's
        /// object model is changed.
        /// </summary>
        public void ExecuteWithDelayedRebinds(Action action) => ExecuteWithPausedRebinds(() => { action.Invoke(); return 0; }, runRebindAfterAction: true);
        /// <summary>
        /// Executes the supplied action without rebinding parsed expressions during its execution and at the end of it (until this method is called again).
        /// </summary>
        public void ExecuteWithoutRebinds(Action action) => ExecuteWithPausedRebinds(() => { action.Invoke(); return 0; }, runRebindAfterAction: false);

        /// <summary>
        /// Executes the supplied function without rebinding parsed expressions during its execution, and runs the pending rebinds at the end of it.
        /// </summary>
        /// <typeparam name="T">The result type of the operation</typeparam>
        /// <param name="func">The function to execute with delayed rebinds</param>
        /// <returns>The function result</returns>
        public T ExecuteWithDelayedRebinds<T>(Func<T> func) => ExecuteWithPausedRebinds(func, runRebindAfterAction: true);
        /// <summary>
        /// Executes the supplied function without rebinding parsed expressions during its execution and at the end of it.
        /// </summary>
        /// <typeparam name="T">The result type of the operation</typeparam>
        /// <param name="func">The function to execute without rebinds</param>
        /// <returns>The function result</returns>
        public T ExecuteWithoutRebinds<T>(Func<T> func) => ExecuteWithPausedRebinds(func, runRebindAfterAction: false);

        /// <summary>
        /// Rebinds are paused under the write lock so the model cannot change between the pause and
        /// the restore. The previous flag is saved, not forced to false, so a nested call inside an
        /// outer paused call leaves rebinds paused when it returns.
        /// </summary>
        private T ExecuteWithPausedRebinds<T>(Func<T> func, bool runRebindAfterAction = true) => EndCommandCleanupReaderWriterLock.DoWriteOperation(() =>
        {
            var wasPaused = PauseRebinds;

            try
            {
                PauseRebinds = true;
                return func();
            }
            finally
            {
                // The flag is restored before the pending rebinds run, so they run with the
                // caller's pause state even when func throws. In a nested call that is still
                // paused, the run happens while the outer call keeps rebinds paused.
                PauseRebinds = wasPaused;
                if (runRebindAfterAction) { RunPendingRebinds(); }
            }
        });

        /// <summary>
        /// Repeatedly runs through the elements of <see cref="expressionsPendingRebind"/> and attempts to rebind them.
        /// Iterations stop when <see cref="expressionsPendingRebind"/> is empty, or after 20 passes.
        /// </summary>
        /// <param name="objectsBlockingRebind">Objects passed on to the rebind of each expression.</param>
        public void RunPendingRebinds(HashSet<AbstractObject> objectsBlockingRebind = null)
        {
            EndCommandCleanupReaderWriterLock.DoWriteOperation(() =>
            {
                var maximumRebindPasses = 20;
                var currentRebindPass = 0;

                // This must be set to false for this process.
                var oldDoRecursiveRebindsValue = this.DoRecursiveRebinds;
                // Recursive rebinds are turned off here because this loop itself drives repeated
                // passes over the pending set.
                DoRecursiveRebinds = false;

                try
                {
                    // The number of passes is capped because a rebind can queue further
                    // expressions again. With the cap at 20, an expression that never settles is
                    // retried 20 times and then left in the set instead of looping forever.
                    while (expressionsPendingRebind.Any() && currentRebindPass < maximumRebindPasses)
                    {
                        // The set is copied to an array because Rebind and the zombie removal
                        // change expressionsPendingRebind while it is being walked.
                        foreach (ParsedExpression expression in expressionsPendingRebind.ToArray())
                        {
                            if (expression.IsZombie) // This could happen if another expression "cleaned" this expression after a successful rebind - we check before rebind so we don't attempt to rebind it unnecessarily!
                            {
                                expressionsPendingRebind.Remove(expression);
                            }
                            else
                            {
                                expression.Rebind(objectsBlockingRebind);
                            }
                        }
                        currentRebindPass++;
                    }

                    // Only expressions with no blocking objects must be gone after the passes.
                    // Expressions still blocked by other objects may legitimately remain pending.
                    expressionsPendingRebind.Where(e => e.GetObjectsBlockingRebind().IsEmpty()).MustBeEmpty("After running RunPendingRebinds, the expressionsPendingRebind collection should be empty.");
                }
                finally
                {
                    // The depth is reset and the recursion flag restored in finally, so a failing
                    // rebind does not leave later rebinds starting at a stale depth or with
                    // recursion switched off.
                    CurrentRebindDepth = 0;
                    DoRecursiveRebinds = oldDoRecursiveRebindsValue;
                }
            });
        }

        internal void VerifyCacheWasInvalidated(VerifyCache cache) => invalidVerifyCaches[cache.ObjectKey] = cache;
        internal void VerifyCacheWasValidated(VerifyCache cache) => invalidVerifyCaches.Remove(cache.ObjectKey);

        public void RebindAllExpressions()
        {
            this.Accept(ExpressionRebinderVisitor.Instance);
        }

        public override IEnumerable<VerifyMessage> Verify()
        {
            // The mechanism before it was not an actual ReaderWriterLock, but rather an exclusive lock, so it had thread affinity.
            // concurrency mechanism is shared so the new way doesn't need to "acquire the lock" explicitly here, since the lock
            // will already be acquired by the caller or by an acquire on a new execution thread belonging to its caller chain.
            if (!FeaturesProvider.Values.NewModelConcurrencyMechanism)
            {
                VerifyCachesReaderWriterLock.EnterWriteLock();
            }
            try
            {
                var verifyMessages = base.Verify();

                if (CanRefreshVerifyCacheNow && invalidVerifyCaches.Any())
                {
                    var iterations = 0;
                    var maxIterations = 10;

                    do
                    {
                        // We do a first pass to refresh all caches, some of these caches will "regenerate" new verify caches as a normal verify operation
                        // So we do a second pass to dispose those
                        this.DoForSelfAndAllChildren(obj => {
                            // Refreshing one cache can invalidate or create other caches, so the
                            // whole tree is walked again until none are left invalid, up to 10
                            // passes.
                            if (invalidVerifyCaches.TryGetValue(obj.Key, out var cache))
                            {
                                cache.Refresh(obj);
                            }
                        });
                        iterations++;
                    } while (invalidVerifyCaches.Any() && iterations < maxIterations);

                    // Caches still invalid after 10 passes are reported as an error listing their
                    // keys, rather than returning messages built from stale caches.
                    if (invalidVerifyCaches.Any())
                    {
                        string remainingKeys = invalidVerifyCaches.Select(c => c.Key.ToString()).StrCat(", ");
                        throw new InvalidOperationException($"There are still {invalidVerifyCaches.Count} invalid verify caches for the objects with the following keys: {remainingKeys}");
                    }
                    // Verify runs again because the first result was computed before the caches
                    // were refreshed.
                    verifyMessages = base.Verify();
                }

                return verifyMessages;
            }
            finally
            {
                if (!FeaturesProvider.Values.NewModelConcurrencyMechanism)
                {
                    VerifyCachesReaderWriterLock.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Returns the messages in the ESpace's verify cache, if it exists.
        /// </summary>
        public IEnumerable<VerifyMessage> GetOwnMessagesInVerifyCache() => TryGetVerifyCache(Key)?.Messages ?? Enumerable.Empty<VerifyMessage>();

        public IEnumerable<VerifyMessage> Verify(Presenter.IBaseAggregatorPresenter aggregator) => Verify().Concat(ModelFeaturesManager.GetModelFeaturesVerifyMessages(aggregator?.ServerCommunicationsProvider));

        /// <summary>
        /// Checks whether the module can be published.
        /// </summary>
        /// <param name="aggregator">The presenter providing the server communications.</param>
        /// <returns>True if the module is loaded and valid and has no model feature errors, otherwise False</returns>
        public bool CanBePublished(Presenter.IBaseAggregatorPresenter aggregator)
        {
            // A module that is not loaded or not valid can never be published, and its features
            // are not checked.
            if (IsLoaded && IsValid)
            {
                // Only error messages from the model features block publishing. Warnings are
                // ignored, and a null aggregator passes a null communications provider.
                return ModelFeaturesManager.GetModelFeaturesVerifyMessages(aggregator?.ServerCommunicationsProvider).Where(m => m.IsError).IsEmpty();
            }

            return false;
        }

        public SegmentationKind ESpaceType
        {
            get { return Oml.Header.ESpaceType; }
            set {
                Oml.Header.ESpaceType = value;
                // Changing the module type changes which features apply, so usages are
                // recalculated right after the header is updated.
                ModelFeaturesManager.RecalculateUsages(this);
            }
        }

        public bool IsNewRuntime => ESpaceType.IsNewRuntime();
        public bool IsMobileEspace => ESpaceType.IsMobile();
        public bool IsWebEspace => ESpaceType.IsWeb();
        public bool IsReactiveEspace => ESpaceType.IsReactive();
        public bool IsServiceEspace => ESpaceType.IsService();
        public bool IsLibraryEspace => ESpaceType.IsLibrary();

        public RuntimeKind RuntimeKind => ESpaceType.ToRuntimeKind();

        BridaNia.Model.Plugins.SegmentationKind IEspace.ESpaceType => ESpaceType.AsPluginSegmentationKind();



        public bool IsTemplateBundle => oml.Header.IsTemplatesBundle;

        internal IEnumerable<BridaNia.MetaModel.CompoundKeys.CompoundKey> NotNeededSignaturesCompoundKeys => signatureManager.NotNeededSignaturesCompoundKeys;

        internal override void AddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, PropertyDescriptor> addUsage)
        {
            base.AddModelFeaturesUsages(addUsage);

            // UI and charts components of reactive type report their own feature, and library ones
            // also report non-queryable static entities. The generic cross-device and library
            // features are only reported for other modules.
            if ((BridaNia.RuntimeCommon.Constants.SilkUIComponentsKeys.Contains(Key) || BridaNia.RuntimeCommon.Constants.ChartsComponentsKeys.Contains(Key)) && ESpaceType.IsReactive()) 
            {
                addUsage(ModelFeatures.ModelFeatures.BridaNiaUIForReactive, null);

                if (ESpaceType.IsLibrary())
                {
                    addUsage(ModelFeatures.ModelFeatures.NonQueryableStaticEntities, null);
                }
            }
            else
            {
                if (ESpaceType.IsReactive())
                {
                    addUsage(ModelFeatures.ModelFeatures.CrossDeviceKind, null);
                }

                if (ESpaceType.IsLibrary())
                {
                    addUsage(ModelFeatures.ModelFeatures.LibraryModules, null);
                }
            }

            if (oml.Header.NeedsProtectedModuleModelFeature)
            {
                addUsage(ModelFeatures.ModelFeatures.ProtectedModule, null);
            }

            // System modules that must be publishable on O12 skip the Traditional Web and mobile
            // app features, so those features do not block their publishing.
            if (!MustBePublishedOnO12EvenWithPreCDModelFeatures())
            {
                if (IsWebEspace) // MF should not be added for eSpaces must be published on O12 even with CDModelFeatures disabled
                {
                    addUsage(ModelFeatures.ModelFeatures.TraditionalWeb, null);
                }

                if (IsMobileEspace)
                {
                    addUsage(ModelFeatures.ModelFeatures.PhoenixMobileApp, null);
                }
            }
        }

        internal bool MustBePublishedOnO12EvenWithPreCDModelFeatures() => SystemComponentKeyCollection.IsSystemESpace(Key) && SystemComponentKeyCollection.IsPublishable(Key, PlatformServerVersion.O12);

        internal ObjectKey NewKey(AbstractObject parent, CollectionIndex index)
        {
            // Deterministic keys are derived from the parent key, so the same parent and position
            // produce the same key each time. For a specific collection index, the index and the
            // sorted keys of the current siblings are appended, so each new child added there gets
            // a different key.
            if (needsDeterministicKeys)
            {
                var parentKeyString = parent.Key.ToString();

                // For AnyFirstIndex only the parent key is hashed, so repeated calls for the same
                // parent return the same key.
                if (index != CollectionIndex.AnyFirstIndex)
                {
                    ISSCollection subcollection = parent.TryGetChildCollection(index);
                    if (subcollection == null)
                    {
                        // If the parent has no collection for this index, a random key is returned
                        // even in deterministic mode.
                        return ObjectKey.NewKey();
                    }

                    var subcollectionKeysFilenamesString = subcollection.Cast<AbstractObject>().OrderBy(o => o.Key).Select(o => o.Key).StrCat(";");                    
                    parentKeyString = $"{parentKeyString};{index};{subcollectionKeysFilenamesString}";
                }

                return ObjectKey.NewKey(parentKeyString.ToGuidUsingDefaultEncoding());
            }
            else
            {
                return ObjectKey.NewKey();
            }
        }

        internal IEnumerable<AbstractMetadata> GetInitialMetadataFor<T>() => InitialMetadata.Where(m => m.AppliesTo<T>()).SelectMany(m => m.Metadata);
        internal IEnumerable<AbstractMetadata> GetInitialMetadataFor(Type type) => InitialMetadata.Where(m => m.AppliesTo(type)).SelectMany(m => m.Metadata);
        
        private InitialMetadata GetOrCreateInitialMetadata<T>()
        {
            // The new InitialMetadata is only created when none exists for exactly this type.
            // Matching uses equality with typeof(T), not AppliesTo.
            return InitialMetadata.FirstOrDefault(m => m.ForType == typeof(T)) ?? new InitialMetadata(this, typeof(T));
        }

        /// <summary>
        /// This is true when any reference element still carries the dummy original key.
        /// </summary>
        private bool HasReferenceElementsWithDummyKey => this.GetAllChildrenOfType<ISignatureVisibleReferenceElement>().Any(e => e.OriginalKey == ObjectKey.Dummy);
        internal void RecalculateModelFeaturesUsages() => this.DoForSelfAndAllChildren(obj => modelFeaturesManager?.RecalculateUsages(obj));
    }
}
