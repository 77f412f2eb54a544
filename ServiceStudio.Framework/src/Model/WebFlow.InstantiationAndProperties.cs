/*
 * Exposes a web flow through several model and plug-in interfaces and stores the flow's theme,
 * HTTP security, integrated authentication and internal access settings. Most explicit interface
 * members pass straight through to the class's own properties. Each setter takes the object's
 * write lock, records the field change through Operations.CreateChangeField, writes the field and
 * then calls OnPropertyUpdate. RefreshState later reacts to those changes by updating
 * licensed-feature registrations, invalidating theme-dependent caches and rebuilding the widget
 * toolbar. Verification checks that a flow with web screens has error handling, either from the
 * theme or from flow-level and global exception handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Import;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Implementation.Oml;
using ServiceStudio.Undo;
using System.Diagnostics;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Verify;
using BridaNia.Model.Enumerations;
using System.Linq;
using BridaNia.Model;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using WebFlowSignature = BridaNia.Model.UI.Web.IWebFlowSignature;
using ServiceStudio.Model.API;
using ServiceStudio.Model.API.V1;

namespace ServiceStudio.Model
{
    using static Nodes;

    public static partial class Flows
    {
        public sealed partial class WebFlow : AbstractServerScreenFlow, IFlow, IUIFlow, BridaNia.Model.UI.Web.IWebFlow, ServiceStudio.PluginAPI.Model.UI.IWebFlow, IDraggableType, ICustomCommandTarget, Interfaces.IObjectWithCustomToolOrder, ServiceStudio.Model.Interfaces.IWebFlow
        {
            /// <summary>
            /// Theme referenced by this flow. SetTheme registers this flow as a referer of the
            /// theme stored here and unregisters it from the theme it replaces.
            /// </summary>
            private AbstractTheme _theme;
            /// <summary>
            /// Remembers the old theme by name when the theme was cleared because its reference was
            /// replaced. While this field is non-null, SetPreviousThemeValue keeps it registered as
            /// a named reference with the owning eSpace.
            /// </summary>
            private PreviousValue _previousThemeValue;
            private bool _integratedAuthentication;
            private bool _internalAccess;
            /// <summary>
            /// Cache for the Properties getter: the base descriptors plus this class's five, built
            /// on the first read and reused afterwards.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            #region Instantiation

            /// <summary>
            /// Delegates to InstantiateScreens with this flow as the target and casts each result
            /// to the UI screen interface. Select is lazy, so the casts run only as the caller
            /// enumerates the result.
            /// </summary>
            IEnumerable<BridaNia.Model.UI.IScreen> IUIFlow.Instantiate(IEnumerable<BridaNia.Model.UI.IScreen> templateScreens, IEnumerable<IKey> newScreensKeys)
            {
                return ESpaceServicesImplementation.InstantiateScreens(templateScreens, this, newScreensKeys)
                    .Select(s => (BridaNia.Model.UI.IScreen)s);
            }

            /// <summary>
            /// Same delegation as the UI overload, except each result is cast to the web screen
            /// interface. A result that does not implement it throws InvalidCastException during
            /// enumeration, not at call time.
            /// </summary>
            IEnumerable<BridaNia.Model.UI.Web.IWebScreen> BridaNia.Model.UI.Web.IWebFlow.Instantiate(IEnumerable<BridaNia.Model.UI.Web.IWebScreen> templateScreen, IEnumerable<IKey> newScreensKeys)
            {
                return ESpaceServicesImplementation.InstantiateScreens(templateScreen, this, newScreensKeys)
                    .Select(s => (BridaNia.Model.UI.Web.IWebScreen)s);
            }

            /// <summary>
            /// This flow type has no email templates, so both email overloads throw on every call,
            /// whatever arguments they receive.
            /// </summary>
            IEmail IUIFlow.Instantiate(IEmail templateEmail, IKey newEmailKey)
            {
                throw new NotImplementedException("Templates are not available for Traditional Emails.");
            }

            IEnumerable<IEmail> IUIFlow.Instantiate(IEnumerable<IEmail> templateEmails, IEnumerable<IKey> newEmailsKeys)
            {
                throw new NotImplementedException("Templates are not available for Traditional Emails.");
            }

            #endregion Instantiation

            /// <summary>
            /// Name of the creator of the flow.
            /// </summary>
            string IFlow.CreatedBy
            {
                // These explicit IFlow members only forward to the class's own properties, so
                // reads and writes through the interface behave exactly like direct access.
                get { return CreatedBy; }
                set { CreatedBy = value; }
            }

            /// <summary>
            /// Date on which the flow was merged with the original version.
            /// </summary>
            System.DateTime IFlow.LastMergedDate
            {
                get { return LastMergedDate; }
                set { LastMergedDate = value; }
            }

            /// <summary>
            /// Name of the person who lastly merged the flow.
            /// </summary>
            string IFlow.LastMergedBy
            {
                get { return LastMergedBy; }
                set { LastMergedBy = value; }
            }

            /// <summary>
            /// Name of the person who lastly modified the flow.
            /// </summary>
            string IFlow.LastModifiedBy
            {
                get { return LastModifiedBy; }
                set { LastModifiedBy = value; }
            }

            System.DateTime IFlow.LastModifiedDate
            {
                get { return LastModifiedDate; }
                set { LastModifiedDate = value; }
            }

            /// <summary>
            /// Description of the flow.
            /// </summary>
            string IFlow.Description
            {
                get { return Description; }
                set { Description = value; }
            }

            /// <summary>
            /// List of text ids aggregated from all the elements that are part of the flow.
            /// </summary>
            IEnumerable<string> IFlow.TextResourcesIds
            {
                // Recomputed by GetTextResourcesIds on every read; nothing is cached here.
                get { return GetTextResourcesIds(); }
            }

            /// <summary>
            /// List of metadata of this flow.
            /// </summary>
            ISequence<IMetadata> IFlow.Metadata
            {
                // A new wrapper is built on every read. It is given a delegate to Metadata rather
                // than the collection itself, and the identity conversion c => c passes items
                // through unchanged.
                get { return new SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => Metadata, c => c); }
            }

            /// <summary>
            /// List of translated text resources contained in the Resources folder of this flow.
            /// </summary>
            IEnumerable<ITextResource> IFlow.TextResources
            {
                // When the flow has no TextResources folder, or that folder has no Resources, an
                // empty sequence is returned, so callers never receive null.
                get { return this.TextResources?.Resources ?? Enumerable.Empty<ITextResource>(); }
            }

            /// <summary>
            /// Creates a new metadata associated with this flow.
            /// </summary>
            /// <typeparam name="T">Type of the metadata to be created.</typeparam>
            /// <param name="name">Name of the new metadata.</param>
            /// <param name="managedBy">The actuator that uses the metadata.</param>
            /// <returns>The newly created metadata.</returns>
            T IFlow.CreateMetadata<T>(string name, string managedBy)
            {
                // The flow is passed to the factory as the first argument and the second argument
                // is always null; name and managedBy are forwarded unchanged.
                return ModelFactory.Create<T>(this, null, name, managedBy);
            }

            /// <summary>
            /// Create or update a translation entry
            /// </summary>
            /// <param name="culture">The culture</param>
            /// <param name="id">The text id</param>
            /// <param name="value">The new text value</param>
            void IFlow.CreateOrUpdateTranslation(Culture culture, string id, string value)
            {
                // Converts the interface's Culture value to a CultureInfo and calls the class's
                // overload that takes one.
                this.CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            /// <summary>
            /// Set or updates a translation behavior
            /// </summary>
            /// <param name="id">The text id</param>
            /// <param name="behavior">The translation behavior</param>
            void IFlow.SetTranslationBehavior(string id, TranslationBehavior behavior)
            {
                // Maps the interface's Set naming onto the class's
                // CreateOrUpdateTranslationBehavior method, passing the id and behavior unchanged.
                this.CreateOrUpdateTranslationBehavior(id, behavior);
            }

            /// <summary>
            /// Theme used by this flow
            /// </summary>
            IThemeSignature IUIFlow.Theme
            {
                get { return Theme; }
                // TryCast converts the incoming signature to AbstractTheme and receives the
                // property name for its failure handling. The result then goes through the Theme
                // setter and SetTheme, including the referer bookkeeping.
                set { Theme = this.TryCast<AbstractTheme>(value, nameof(Theme)); }
            }

            /// <summary>
            /// Return the flow OnException action handler, if it exists.
            /// </summary>
            BridaNia.Model.UI.IOnExceptionAction IUIFlow.OnExceptionHandler
            {
                // Returns whatever FlowExceptionHandler holds, including null when the flow has
                // none.
                get { return this.FlowExceptionHandler; }
            }

            /// <summary>
            /// Creates a new flow ExceptionHandler
            /// </summary>
            /// <param name="name">The name of the new flow ExceptionHandler</param>
            BridaNia.Model.UI.IOnExceptionAction IUIFlow.CreateOnExceptionHandler(string name)
            {
                // Constructs a ServerFlowExceptionHandlingFlow with this flow and the given name.
                // This method stores nothing itself; it only returns the new object.
                return new Flows.ServerFlowExceptionHandlingFlow(this, name);
            }

            /// <summary>
            /// Name of the creator of the flow.
            /// </summary>
            string IUIFlowSignature.CreatedBy
            {
                // Read-only signature view. These members return the same values as the matching
                // IFlow members above.
                get { return CreatedBy; }
            }

            /// <summary>
            /// Description of the flow.
            /// </summary>
            string IUIFlowSignature.Description
            {
                get { return this.Description; }
            }

            /// <summary>
            /// Date on which the flow was merged with the original version.
            /// </summary>
            DateTime IUIFlowSignature.LastMergedDate
            {
                get { return LastMergedDate; }
            }

            /// <summary>
            /// Name of the person who lastly merged the flow.
            /// </summary>
            string IUIFlowSignature.LastMergedBy
            {
                get { return this.LastMergedBy; }
            }

            /// <summary>
            /// Name of the person who lastly modified the flow.
            /// </summary>
            string IUIFlowSignature.LastModifiedBy
            {
                get { return this.LastModifiedBy; }
            }

            System.DateTime IUIFlowSignature.LastModifiedDate
            {
                get { return LastModifiedDate; }
            }

            IOnExceptionActionSignature IUIFlowSignature.OnExceptionHandler
            {
                get { return FlowExceptionHandler; }
            }

            /// <summary>
            /// Define the HTTP security of the flow.
            /// </summary>
            BridaNia.Model.Enumerations.HTTPSecurityWithCertificates BridaNia.Model.UI.Web.IWebFlow.HTTPSecurity
            {
                // The two HTTPSecurityWithCertificates enums are converted with plain casts, so
                // each member must have the same underlying value in both enums for the mapping to
                // hold.
                get { return (BridaNia.Model.Enumerations.HTTPSecurityWithCertificates)HTTPSecurity; }
                set { HTTPSecurity = (BridaNia.Model.Implementation.Enumerations.HTTPSecurityWithCertificates)value; }
            }

            /// <summary>
            /// Indicates whether to allow integrated authentication for requests done to the end points defined in this screen.
            /// </summary>
            bool BridaNia.Model.UI.Web.IWebFlow.IntegratedAuthentication
            {
                get { return IntegratedAuthentication; }
                // Goes through the IntegratedAuthentication setter, so the licensed-feature
                // bookkeeping in RefreshState applies to changes made here too.
                set { IntegratedAuthentication = value; }
            }

            /// <summary>
            /// Indicates whether calls to the web screen end points are restricted.
            /// </summary>
            bool BridaNia.Model.UI.Web.IWebFlow.InternalAccessOnly
            {
                // The interface's InternalAccessOnly name maps onto the InternalAccess property.
                get { return InternalAccess; }
                set { this.InternalAccess = value; }
            }

            /// <summary>
            /// Theme used by this web flow.
            /// </summary>
            BridaNia.Model.UI.Web.IWebThemeSignature BridaNia.Model.UI.Web.IWebFlow.Theme
            {
                get { return Theme; }
                // Same TryCast path as the IUIFlow Theme setter, here for the web theme signature.
                set { Theme = this.TryCast<AbstractTheme>(value, nameof(Theme)); }
            }

            BridaNia.Model.Enumerations.HTTPSecurityWithCertificates WebFlowSignature.HTTPSecurity
            {
                // Read-only variant of the cast used in the IWebFlow HTTPSecurity property.
                get { return (BridaNia.Model.Enumerations.HTTPSecurityWithCertificates)HTTPSecurity; }
            }

            bool WebFlowSignature.IntegratedAuthentication
            {
                get { return IntegratedAuthentication; }
            }

            bool WebFlowSignature.InternalAccessOnly
            {
                get { return InternalAccess; }
            }

            string IFlowSignature.Name
            {
                get { return Name; }
                // A rename goes through SetName rather than a direct assignment to Name.
                set { SetName(value); }
            }

            public override AbstractNodeKind GetStandardStartNodeKind()
            {
                // The standard entry node kind for a web flow is WebEntry.
                return WebEntry.Kind.Instance;
            }

            public override AbstractNodeKind GetStandardTerminalNodeKind()
            {
                // The standard terminal node kind is WebScreen.
                return WebScreen.Kind.Instance;
            }

            /// <summary>
            /// Left empty, so creating a web flow adds no standard nodes.
            /// </summary>
            public override void CreateStandardNodes()
            {
            }

            /// <summary>
            /// Indicates if the web flow is public i.e. has at least one public node shown in eSpace tree.
            /// </summary>
            public bool Public => this.GetDirectChildrenOfType<ITopLevelReferenceableElement>().Any(elem => elem.Public);

            /// <summary>
            /// Runs the base checks first, then returns without any further check when no web
            /// screen is shown in the eSpace tree. If the eSpace uses the theme's error handler,
            /// the theme is checked only when the flow has no handler of its own. Without theme
            /// error handling, at most one of three warnings is added, checked in order: no handler
            /// at flow or global level, no handler that handles all errors, or a flow handler that
            /// handles all errors alongside a different global handler.
            /// </summary>
            internal override void InnerVerify(Action<VerifyMessage> addMessage)
            {
                base.InnerVerify(addMessage);

                //if there aren't any WebScreens in the WebFlow, no validation is needed
                if (this.NodesShownInESpaceTree.OfType<Nodes.WebScreen>().IsNullOrEmpty())
                {
                    return;
                }

                // Read once here; both branches below depend on it.
                var useThemeErrorHandling = OwnerESpace.UseThemeErrorHandler;

                // This branch is reached only when web screens exist. The theme in use is
                // inspected only when the flow has no exception handler of its own.
                if (this.NodesShownInESpaceTree.OfType<Nodes.WebScreen>().Any() &&
                    this.FlowExceptionHandler == null &&
                    useThemeErrorHandling)
                {
                    var themeBeingUsed = WidgetExtensions.GetThemeBeingUsed(this);

                    // A flow with no resolvable theme gets the same warning as one whose theme
                    // defines no error handling.
                    if (themeBeingUsed == null || !themeBeingUsed.HasErrorHandlingDefined)
                    {
                        //Show a warning that the Theme doesn't have an error handler.
                        addMessage(new VerifyMessage(this, VerifyMessageId.NoErrorHandlingInTheme, this.Name));
                    }
                }

                // The three checks below apply only when the eSpace does not rely on the theme's
                // error handler.
                if (!useThemeErrorHandling)
                {
                    if (this.FlowExceptionHandler == null &&
                        OwnerESpace.GlobalErrorHandler == null)
                    {
                        //Show a warning that the flow doesn't have an error handler.
                        addMessage(new VerifyMessage(this, VerifyMessageId.NoErrorHandlingInFlow, this.Name));
                        // Each early return stops at the first warning found, so a flow receives
                        // at most one of these three messages per run.
                        return;
                    }

                    // Example: the flow has a handler that does not handle all errors and the
                    // global handler is null. Both helper calls return false, so this warning is
                    // added.
                    if (!HasAllExceptionsHandler(this.FlowExceptionHandler) && !HasAllExceptionsHandler(OwnerESpace.GlobalErrorHandler))
                    {
                        //Show a warning that there are no error handlers handling all exceptions
                        addMessage(new VerifyMessage(this, VerifyMessageId.NoErrorHandlingForAllExceptions, this.Name));
                        return;
                    }

                    // Example: the flow's own handler handles all errors and the eSpace also has a
                    // separate global handler, so this warning is added. When the flow's handler
                    // is the global handler itself, the inequality fails and no warning is added.
                    if (this.FlowExceptionHandler != OwnerESpace.GlobalErrorHandler &&
                        HasAllExceptionsHandler(this.FlowExceptionHandler) && OwnerESpace.GlobalErrorHandler != null)
                    {
                        //Show a warning that there are non-global "handles all" OnException in an existing global onexception flow
                        addMessage(new VerifyMessage(this, VerifyMessageId.AllExceptionsInNonGlobalFlow, this.Name));
                        return;
                    }
                }
            }

            private bool HasAllExceptionsHandler(ServiceStudio.Model.Interfaces.IExceptionHandler onExceptionFlow)
            {
                // Treats a null handler as one that does not handle all errors, so callers can
                // pass either handler without checking it first.
                return (onExceptionFlow != null && onExceptionFlow.HandlesAllErrors);
            }

            /// <summary>
            /// wasSet reports which properties were set in this refresh. License registrations are
            /// updated first, except for zombie flows and for imported objects. The base refresh
            /// then runs. Finally, a changed theme invalidates theme-dependent caches and a changed
            /// name rebuilds the toolbar objects.
            /// </summary>
            internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet,
                Func<string, IImportAdditionalData> additionalDataGetter)
            {
                // Register/Unregister licensed features, to keep License counts correct.
                if (!this.IsZombie && reason != RefreshReason.ImportedObject)
                {
                    // Registration follows the current value: turning integrated authentication on
                    // registers this flow for that licensed feature, and turning it off
                    // unregisters it.
                    if (wasSet(IntegratedAuthenticationPropertyMetadata))
                    {
                        if (IntegratedAuthentication)
                        {
                            OwnerESpace.RegisterLicensedFeature(LicensedFeatureClass.IntegratedAuthentication, this);
                        }
                        else
                        {
                            OwnerESpace.UnregisterLicensedFeature(LicensedFeatureClass.IntegratedAuthentication, this);
                        }
                    }

                    if (wasSet(HTTPSecurityPropertyMetadata))
                    {
                        // Encrypted needs plain HTTPS only, so any client-certificate registration
                        // is removed. AuthenticatedWithCertificates needs both features, and every
                        // other value removes both. Example: switching from
                        // AuthenticatedWithCertificates to Encrypted keeps HTTPS and drops
                        // HTTPSWithClientCertificates.
                        if (HTTPSecurity == BridaNia.Model.Implementation.Enumerations.HTTPSecurityWithCertificates.Encrypted)
                        {
                            OwnerESpace.RegisterLicensedFeature(LicensedFeatureClass.HTTPS, this);
                            OwnerESpace.UnregisterLicensedFeature(LicensedFeatureClass.HTTPSWithClientCertificates, this);
                        }
                        else if (HTTPSecurity == BridaNia.Model.Implementation.Enumerations.HTTPSecurityWithCertificates.AuthenticatedWithCertificates)
                        {
                            OwnerESpace.RegisterLicensedFeature(LicensedFeatureClass.HTTPS, this);
                            OwnerESpace.RegisterLicensedFeature(LicensedFeatureClass.HTTPSWithClientCertificates, this);
                        }
                        else
                        {
                            OwnerESpace.UnregisterLicensedFeature(LicensedFeatureClass.HTTPS, this);
                            OwnerESpace.UnregisterLicensedFeature(LicensedFeatureClass.HTTPSWithClientCertificates, this);
                        }
                    }
                }

                // The base refresh runs after the license bookkeeping and before the theme and
                // name reactions below.
                base.RefreshState(reason, wasSet, additionalDataGetter);

                //If the themes changes update the grid of each node
                if (wasSet(ThemePropertyMetadata))
                {
                    // Theme changes affect grid layouts, style sheets and verification, so
                    // OnThemeChanged invalidates all of them.
                    OnThemeChanged();
                }

                if (wasSet(NamePropertyMetadata))
                {
                    // The flow's name appears in the eSpace's widget toolbar cache, so a rename
                    // rebuilds its objects.
                    OwnerESpace.WidgetsToolbarCache.RebuildObjectsForToolbar();
                }
            }

            /// <summary>
            /// Registers a ThemeGrid cache operation with Operations whose callback calls
            /// OnThemeChanged on the object again. Then, for each direct child content node, it
            /// invalidates the applicable style sheet cache and the recursive verify cache, and it
            /// invalidates the layout of every grid child widget.
            /// </summary>
            internal void OnThemeChanged()
            {
                Operations.CreateInvalidateCache(this, Operations.CacheType.ThemeGrid, obj => obj.OnThemeChanged());

                this.GetDirectChildrenOfType<AbstractWebContentNode>().Apply(contentNode =>
                {
                    contentNode.InvalidateApplicableStyleSheetCache();
                    contentNode.RecursiveInvalidateVerifyCache();
                    contentNode.AllWidgets
                        .OfType<IGridChildWidget>()
                        .Apply(w => w.InvalidateGridLayout());
                });

            }

            protected override Icon InnerGetIcon()
            {
                // Uses the mobile flow icon when the theme in use is a mobile theme. Otherwise,
                // including when no theme is found, it falls back to the base icon.
                var theme = this.GetThemeBeingUsed();
                if (theme != null && theme.Mobile)
                {
                    return "ServiceStudio.Framework/Images/Flow_Mobile.ico".ToIcon();
                }
                return base.InnerGetIcon();
            }

            protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
            {
                // The base update runs first. The checks below react only when the count of error
                // handlers or web screens moves between zero and one.
                base.OnAfterCollectionUpdate(collection, reason);

                //When an Error Handler is created/deleted, we need to invalidate the verify cache of every screen in the flow and theme,
                //because we are not warning anymore about the absence of Error Handler on any screen(if a Error Handler was created)
                //or we need to create the warning again (if the Error Handler was deleted).
                if (collection == AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata &&
                    ((reason == UpdateReason.ChildCreated && this.NodesNotShownInESpaceTree.OfType<Nodes.ErrorHandler>().IsSingle()) ||
                    (reason == UpdateReason.ChildDeleted && this.NodesNotShownInESpaceTree.OfType<Nodes.ErrorHandler>().IsEmpty())))
                {
                    // IsSingle after a creation means the first error handler was just added, and
                    // IsEmpty after a deletion means the last one was removed. Any other creation
                    // or deletion skips this invalidation.
                    InvalidateSelfVerifyCache();
                    // Each theme that refers to this flow is re-verified, together with every web
                    // flow that depends on that theme.
                    foreach (var theme in this.ReferersOfType<Theme>())
                    {
                        theme.InvalidateSelfVerifyCache();
                        theme.GetDependantWebFlows().Apply(flow => flow.InvalidateSelfVerifyCache());
                    }
                }

                //When we create or delete a screen, we need to invalidate the verify cache to properly revalidate 
                //web flow when user control renders an action that needs exception handler
                if (collection == AbstractFlow.NodesShownInESpaceTreeCollectionMetadata &&
                    ((reason == UpdateReason.ChildCreated && this.NodesShownInESpaceTree.OfType<Nodes.WebScreen>().IsSingle()) ||
                    (reason == UpdateReason.ChildDeleted && this.NodesShownInESpaceTree.OfType<Nodes.WebScreen>().IsEmpty())))
                {
                    // Same first-or-last check for web screens. Adding the first screen makes
                    // InnerVerify run its checks, and removing the last screen makes it return
                    // early again.
                    InvalidateSelfVerifyCache();
                }
            }

            /// <summary>
            /// Sorts entries in place by their index in ToolsOrder. A kind missing from ToolsOrder
            /// gets index -1, so it sorts ahead of all listed kinds. Example: with ToolsOrder [A,
            /// B], entries [B, X, A] become [X, A, B]. List.Sort is not stable, so entries with
            /// equal indexes may change relative order.
            /// </summary>
            void Interfaces.IObjectWithCustomToolOrder.CustomizeToolsOrder(List<IDraggableKind> entries, Func<IDraggableKind, AbstractObjectKind> kindGetter)
            {
                entries.Sort((elem1, elem2) =>
                {
                    var draggableKind1Count = ToolsOrder.IndexOf(elem1);
                    var draggableKind2Count = ToolsOrder.IndexOf(elem2);
                    // Both indexes lie between -1 and the length of ToolsOrder, so the difference
                    // cannot overflow.
                    return draggableKind1Count - draggableKind2Count;
                });
            }

            #region PluginAPI IWebFlow

            ServiceStudio.Model.Interfaces.ITheme ServiceStudio.Model.Interfaces.IWebFlow.Theme
            {
                get { return Theme; }
                // Uses a direct cast instead of TryCast, so a value that is not an AbstractTheme
                // throws InvalidCastException. Null passes through and clears the theme.
                set { Theme = (AbstractTheme)value; }
            }

            IEnumerable<ServiceStudio.PluginAPI.Model.UI.IExternalURL> ServiceStudio.PluginAPI.Model.UI.IWebFlow.ExternalURLS
            {
                get
                {
                    // Filters all nodes of the flow by interface. The filter runs lazily on each
                    // enumeration.
                    return this.Nodes.OfType<ServiceStudio.PluginAPI.Model.UI.IExternalURL>();
                }
            }

            IEnumerable<ServiceStudio.PluginAPI.Model.UI.IWebScreen> ServiceStudio.PluginAPI.Model.UI.IWebFlow.WebScreens
            {
                get
                {
                    // Same lazy interface filter as ExternalURLS, here for web screens.
                    return this.Nodes.OfType<ServiceStudio.PluginAPI.Model.UI.IWebScreen>();
                }
            }

            ServiceStudio.PluginAPI.Model.UI.IWebScreen ServiceStudio.PluginAPI.Model.UI.IWebFlow.CreateWebScreen()
            {
                // Creates a web screen in this flow with an empty name.
                return new WebScreen(this, "");
            }

            #endregion

            #region Generated Methods

            public sealed override AbstractServerScreenFlowKind AbstractServerScreenFlowKind
            {
                // Returns the shared Kind instance for this flow type.
                get { return  AbstractServerScreenFlowKind<Kind>.Instance; }
            }

            /// <summary>
            /// Does nothing when the value is unchanged. Inside the write lock it records the
            /// change, assigns the field and moves referer registration from the old theme to the
            /// new one. Clearing the theme with ReferenceReplaced on a non-zombie flow stores the
            /// old theme as PreviousThemeValue. Setting a non-null theme clears PreviousThemeValue.
            /// Clearing the theme for any other reason leaves PreviousThemeValue unchanged.
            /// </summary>
            private void SetTheme(AbstractTheme value, SetReason reason)
            {
                if(_theme != value)
                {
                    EnterWriteLock();
                    try
                    {
                        AbstractTheme oldValue = _theme;
                        // Called while _theme still holds the old value, before the assignment
                        // below.
                        Operations.CreateChangeField<WebFlow, AbstractTheme>(this, _themeGetter, _themeSetter, ThemePropertyDescriptor.PropertyCSharpType);
                        _theme = value;
                        if(_theme != null)
                        {
                            // The new theme gains this flow as a referer before the old theme
                            // loses it.
                            _theme.AddReferer(this);
                        }
                        if(oldValue != null)
                        {
                            oldValue.RemoveReferer(this);
                        }
                        if(value == null)
                        {
                            if(reason == SetReason.ReferenceReplaced && !this.IsZombie)
                            {
                                ServiceStudio.Model.Interfaces.IReferedByName referenceToInvalidate = oldValue;
                                // Assigned through the private property so that
                                // SetPreviousThemeValue handles the eSpace named-reference
                                // registration.
                                PreviousThemeValue = new PreviousValue(this, referenceToInvalidate);
                            }
                        }
                        else
                        {
                            PreviousThemeValue = null;
                        }
                        // Called only after both the theme and PreviousThemeValue have been
                        // updated.
                        OnPropertyUpdate(ThemePropertyMetadata);
                    }
                    finally
                    {
                        // The finally block releases the write lock even when an earlier step
                        // throws.
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Does nothing when the value is unchanged. Otherwise it unregisters the current
            /// previous value from the eSpace's named references, records the field change, assigns
            /// the field and registers the new value if it is non-null.
            /// </summary>
            private void SetPreviousThemeValue(PreviousValue value, SetReason reason)
            {
                if(_previousThemeValue != value)
                {
                    EnterWriteLock();
                    try
                    {
                        if(_previousThemeValue != null)
                        {
                            OwnerESpace.UnregisterNamedReference((ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)this, _previousThemeValue);
                        }
                        Operations.CreateChangeField<WebFlow, PreviousValue>(this, _previousThemeValueGetter, _previousThemeValueSetter, PreviousThemeValuePropertyDescriptor.PropertyCSharpType);
                        _previousThemeValue = value;
                        if(_previousThemeValue != null)
                        {
                            OwnerESpace.RegisterNamedReference((ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)this, _previousThemeValue);
                        }
                        OnPropertyUpdate(PreviousThemeValuePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            private void SetHTTPSecurity(BridaNia.Model.Implementation.Enumerations.HTTPSecurityWithCertificates value, SetReason reason)
            {
                // Only stores the value and reports it. HTTPS license registration happens later,
                // in RefreshState, when it sees this property was set.
                if(_httpSecurity != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField<WebFlow, BridaNia.Model.Implementation.Enumerations.HTTPSecurityWithCertificates>(this, _httpSecurityGetter, _httpSecuritySetter, HTTPSecurityPropertyDescriptor.PropertyCSharpType);
                        _httpSecurity = value;
                        OnPropertyUpdate(HTTPSecurityPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            private void SetIntegratedAuthentication(bool value, SetReason reason)
            {
                // Same pattern, and the licensed-feature registration again waits for
                // RefreshState.
                if(_integratedAuthentication != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField<WebFlow, bool>(this, _integratedAuthenticationGetter, _integratedAuthenticationSetter, IntegratedAuthenticationPropertyDescriptor.PropertyCSharpType);
                        _integratedAuthentication = value;
                        OnPropertyUpdate(IntegratedAuthenticationPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            private void SetInternalAccess(bool value, SetReason reason)
            {
                // Same lock, record, assign and notify sequence as the other setters.
                if(_internalAccess != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField<WebFlow, bool>(this, _internalAccessGetter, _internalAccessSetter, InternalAccessPropertyDescriptor.PropertyCSharpType);
                        _internalAccess = value;
                        OnPropertyUpdate(InternalAccessPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            /// <summary>
            /// The public setter always passes SetReason.PropertyChanged, so clearing the theme
            /// through it never creates a PreviousThemeValue.
            /// </summary>
            public AbstractTheme Theme
            {
                get
                {
                    return _theme;
                }
                set
                {
                    SetTheme(value, SetReason.PropertyChanged);
                }
            }
            /// <summary>
            /// Only code inside this class can set it, mainly SetTheme.
            /// </summary>
            public PreviousValue PreviousThemeValue
            {
                get
                {
                    return _previousThemeValue;
                }
                private set
                {
                    SetPreviousThemeValue(value, SetReason.PropertyChanged);
                }
            }
            public BridaNia.Model.Implementation.Enumerations.HTTPSecurityWithCertificates HTTPSecurity
            {
                get
                {
                    return _httpSecurity;
                }
                set
                {
                    SetHTTPSecurity(value, SetReason.PropertyChanged);
                }
            }
            public bool IntegratedAuthentication
            {
                get
                {
                    return _integratedAuthentication;
                }
                set
                {
                    SetIntegratedAuthentication(value, SetReason.PropertyChanged);
                }
            }
            public bool InternalAccess
            {
                get
                {
                    return _internalAccess;
                }
                set
                {
                    SetInternalAccess(value, SetReason.PropertyChanged);
                }
            }
            /// <summary>
            /// Always true for web flows.
            /// </summary>
            public override bool SupportsFind
            {
                get
                {
                    return true;
                }
            }
            /// <summary>
            /// Casts the parent to ESpace. A parent of any other type throws InvalidCastException.
            /// </summary>
            public ESpace Parent
            {
                get
                {
                    return (ESpace)GetParent();
                }
            }
            public sealed override void Execute(ParentDependentAction action)
            {
                // Passes the parent eSpace and this flow to the action.
                action.Execute(Parent, this);
            }
            [DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                // Dispatches to the visitor's WebFlow-specific Visit overload.
                visitor.Visit(this);
            }
            [DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                // Dispatches to the visitor's WebFlow-specific OnEnter overload.
                return visitor.OnEnter(this);
            }
            [DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                // Dispatches to the visitor's WebFlow-specific OnExit overload.
                visitor.OnExit(this);
            }
            /// <summary>
            /// On the first read, the base descriptors plus this class's five are copied into an
            /// array. The same array is returned on every later read.
            /// </summary>
            public override IEnumerable<PropertyDescriptor> Properties
            {
                get
                {
                    if(properties == null)
                    {
                        properties = base.Properties.Concat(new PropertyDescriptor[] {ThemePropertyDescriptor, PreviousThemeValuePropertyDescriptor, HTTPSecurityPropertyDescriptor, IntegratedAuthenticationPropertyDescriptor, InternalAccessPropertyDescriptor}).ToArray();
                    }
                    return properties;
                }
            }
            /// <summary>
            /// Checks this class's five descriptor names in order, then falls back to the base
            /// lookup for any other name.
            /// </summary>
            public override PropertyDescriptor GetPropertyByName(string name)
            {
                if(name == ThemePropertyDescriptor.Name)
                {
                    return ThemePropertyDescriptor;
                }
                else if(name == PreviousThemeValuePropertyDescriptor.Name)
                {
                    return PreviousThemeValuePropertyDescriptor;
                }
                else if(name == HTTPSecurityPropertyDescriptor.Name)
                {
                    return HTTPSecurityPropertyDescriptor;
                }
                else if(name == IntegratedAuthenticationPropertyDescriptor.Name)
                {
                    return IntegratedAuthenticationPropertyDescriptor;
                }
                else if(name == InternalAccessPropertyDescriptor.Name)
                {
                    return InternalAccessPropertyDescriptor;
                }
                return base.GetPropertyByName(name);
            }
            /// <summary>
            /// When a previous theme reference is pending and the Theme property is visible to the
            /// user, adds an error on the Theme property that names the theme previously used in
            /// the reference.
            /// </summary>
            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);
                if(PreviousThemeValue != null && PropertyIsUserVisible(ThemePropertyDescriptor))
                {
                    Theme.MustNotBeSet();
                    addMessage(new VerifyMessage(this, ThemePropertyDescriptor, VerifyMessageId.InvalidOptionalPropertyValue_PropertyIn_WithPrevious, ThemePropertyDescriptor.GetDisplayName(this), PreviousThemeValue.PreviousNameUsedInReference));
                }
            }
            #endregion
        }
    }
}
