/*
 * Searches the public elements that other modules expose on the server, narrows them to those the
 * active module may consume, and runs a modal dialog where the user can open one or add it as a
 * dependency. Show creates an instance. OpenDialog first records which reference elements the
 * active module already uses, then fetches and filters inside a very slow operation, and only then
 * creates the view and wires its events. The view's callbacks read the publicElements and
 * inUseItems fields at call time, so both must be filled before view.Load. Adding a dependency
 * goes through AddDependencies, which checks the chosen elements in a references presenter,
 * commits, and then navigates to the added element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Communication.Identity.Exceptions;
using ServiceStudio;
using ServiceStudio.View;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.AddRemoveReferences;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using TelemetryEvents = BridaNia.Telemetry.TelemetryEvents;

internal class SearchInOtherModulesDialog
{
    /// <summary>
    /// Keyed by (element original key, producer reference key) over the active module's visible
    /// leaf reference elements. It is null until OpenDialog runs, and GetPublicElements uses it to
    /// set each row's inUse flag.
    /// </summary>
    private IDictionary<Pair<ObjectKey, ObjectKey>, ITopLevelReferenceElement> inUseItems;
    /// <summary>
    /// Set in OpenDialog once the dialog exists, so that AddDependency can close it afterwards.
    /// </summary>
    private IDialogPresenter dialogPresenter;

    private const string TelemetrySearchInOtherModules = "SearchInOtherModules";

    private const string SearchingInOtherModulesVerySlowOperationTitle = "Searching {0} in other Modules";
    private const string SearchingInOtherModulesSelectTitle = "Search in other Modules";

    /// <summary>
    /// Replaced in OpenDialog by the deferred query from FilterAndSortElements, so every
    /// enumeration (Count, foreach, GroupBy) runs the filter and sort again.
    /// </summary>
    protected IEnumerable<PublicElement> publicElements = new List<PublicElement>();

    protected SearchInOtherModulesDialog() { }

    /// <summary>
    /// Only CommunicationException is caught here and shown as a server message; any other
    /// exception propagates to the caller.
    /// </summary>
    internal static void Show(IAggregatorPresenter aggregatorPresenter, string searchText = "", AbstractObjectKind kindFilter = null)
    {
        var logic = new SearchInOtherModulesDialog();
        try
        {
            logic.OpenDialog(aggregatorPresenter, searchText, kindFilter);
        }
        catch (CommunicationException e)
        {
            Runtime.Instance.ShowPlatformServerMessage(aggregatorPresenter, e.ToMessageDefinition(aggregatorPresenter.ServerCommunicationsProvider.LoginInfo.HostInfo), aggregatorPresenter.ActiveESpace);
        }
    }

    protected void OpenDialog(IAggregatorPresenter aggregatorPresenter, string searchText, AbstractObjectKind kindFilter)
    {
        inUseItems = FindReferenceTreeElementsInESpace(aggregatorPresenter.ActiveESpace);

        // Captured by the slow-operation lambda and by the LogNumberOfResults handler; it holds
        // the count returned by the server before filtering.
        var currentCount = 0;

        // Text wins over kind: with empty searchText and a kind filter, the term is the pluralized
        // kind display name; with neither, it is empty.
        var searchedTerm = !searchText.IsNullOrEmpty() ? searchText : kindFilter?.DisplayName?.ToPlural() ?? string.Empty;
        // An empty term leaves the title placeholder blank; otherwise the term is quoted with a
        // leading space and followed by a looked-up resource suffix.
        var kindText = searchedTerm.IsNullOrEmpty() ? "" : " '" + searchedTerm + StringResources.LookupString(36728);
        var searchingInOtherModulesVerySlowOperationMessage = string.Format(SearchingInOtherModulesVerySlowOperationTitle, kindText);

        Runtime.Instance.DoVerySlowOperation(aggregatorPresenter, searchingInOtherModulesVerySlowOperationMessage, () =>
        {
            // The raw search text and the singular kind display name go to the server; the
            // pluralized form is only used in the title.
            var publicElementsForLaterFiltering = FetchPublicElements(aggregatorPresenter, searchText, kindFilter?.DisplayName);
            currentCount = publicElementsForLaterFiltering.Count();

            // Assigned inside the slow operation and before the dialog is created, so the view's
            // data callbacks already see the filtered set.
            publicElements = FilterAndSortElements(publicElementsForLaterFiltering, aggregatorPresenter);
        }, VerySlowOperationId.SearchInOtherModule);

        (IDialogPresenter dialogPresenterInstance, IDialogView dialogView, ISearchInOtherModulesView view) = aggregatorPresenter.CreateDialog<ISearchInOtherModulesView>(StringResources.LookupString(36766), StringResources.LookupString(36769));

        dialogPresenter = dialogPresenterInstance;

        dialogView.Type = DialogType.SearchReferences;

        // The view pulls its rows and kinds through these delegates instead of receiving them
        // once, so they reflect publicElements as it is when called.
        view.GetPublicElements += () => GetPublicElements();
        view.GetKinds += () => GetKinds();

        view.GetTextFilter += () => searchText;
        view.GetKindFilter += () => kindFilter?.DisplayName;

        // The single selection is wrapped into a one-item sequence, which AddDependency relies on
        // when it calls Single().
        view.AddDependencyClick += (selectedElement) => AddDependency(aggregatorPresenter, selectedElement.ToEnumerable(), view);
        view.OpenClick += (selectedElement) => OpenPublicElement(aggregatorPresenter, selectedElement);
        view.CancelClick += dialogPresenter.Close;
        view.GiveUsFeedbackClick += () => GiveUsFeedback(aggregatorPresenter);
        // The view reports time as a number that is truncated by the int cast; the count logged is
        // the unfiltered server count.
        view.LogNumberOfResults += (totalTime) => LogStatistics(currentCount, (int)totalTime);

        view.IsFeedbackDisabled = ServiceStudio.UserSettings.Settings.Instance.IsFeedbackDisabled;
        view.IsRenderDataGridFeatureEnabled = FeaturesProvider.Values.RenderDataGridInSearchInOtherModules;

        view.Load();
        this.dialogPresenter.DisplayModal();
    }

    /// <summary>
    /// Times the server call with wall-clock DateTime.Now and logs the duration even when the call
    /// fails. On CommunicationException it shows the message and returns the empty list, so callers
    /// never receive null from here.
    /// </summary>
    internal static IEnumerable<PublicElement> FetchPublicElements(IAggregatorPresenter aggregatorPresenter, string text = "", string searchedKind = "")
    {
        var startSearchingTime = DateTime.Now;
        IEnumerable<PublicElement> publicElementsForFiltering = new List<PublicElement>();
        try
        {
            // The active module's type narrows the server search; if there is no active module,
            // null is passed.
            publicElementsForFiltering = aggregatorPresenter.ServerCommunicationsProvider.ApplicationManagementService.GetPublicElements(text, searchedKind, aggregatorPresenter.ActiveESpace?.ESpaceType);
        }
        catch (CommunicationException e)
        {
            Runtime.Instance.ShowPlatformServerMessage(aggregatorPresenter, e.ToMessageDefinition(aggregatorPresenter.ServerCommunicationsProvider.LoginInfo.HostInfo), aggregatorPresenter.ActiveESpace);
        }
        var callDuration = DateTime.Now - startSearchingTime;

        LogStatistics(callDuration.TotalMilliseconds);
        return publicElementsForFiltering;
    }

    /// <summary>
    /// Returns null when aggregatorPresenter is null. Otherwise it keeps an element only if the
    /// consumption validator accepts its producer, the producer is not the active module itself,
    /// its type is neither a hidden entity nor extension content, and IsElementAllowed accepts it
    /// for the active runtime kind. The result is ordered by Name and stays lazy.
    /// </summary>
    protected static IEnumerable<PublicElement> FilterAndSortElements(IEnumerable<PublicElement> publicElementsForFiltering, IAggregatorPresenter aggregatorPresenter)
    {
        if (aggregatorPresenter == null)
        {
            return null;
        }

        var activeESpace = aggregatorPresenter.ActiveESpace;

        return publicElementsForFiltering
            .Where(publicElement => new ReferenceConsumptionValidator().CanConsumeReference(publicElement.ApplicationKey, ((IPresenter)aggregatorPresenter).TopLevelPresenter.ServerCommunicationsProvider.ServerApplicationsInfo, Runtime.Instance.DebugMode) &&
                          publicElement.ApplicationKey != activeESpace.Key &&
                          !publicElement.Type.IsOneOf(ReferenceElementKind.ReferenceHiddenEntity, ReferenceElementKind.ReferenceExtensionContent) &&
                          IsElementAllowed(activeESpace.RuntimeKind, publicElement.Type, publicElement.ApplicationType, publicElement.Key, publicElement.IsExtension))
            .OrderBy(publicElement => publicElement.Name);
    }

    /// <summary>
    /// The array is sized from Count(), so the deferred publicElements query is enumerated once for
    /// the size and again for the rows.
    /// </summary>
    private ElementProperties[] GetPublicElements()
    {
        ElementProperties[] elements = new ElementProperties[publicElements.Count()];
        int i = 0;
        foreach (var publicElement in publicElements)
        {
            // The Service Center module is shown under a fixed name rather than the application
            // name reported by the server.
            string producerName = publicElement.ApplicationKey == Constants.ServiceCenterESpaceKey ? "Service Center" : publicElement.ApplicationName;

            string elementKey = publicElement.Key.ToString();
            string producerKey = publicElement.ApplicationKey.ToString();

            // A row is in use when the same element key under the same producer is among the
            // active module's visible leaf reference elements.
            bool inUse = inUseItems.TryGetValue(new Pair<ObjectKey, ObjectKey>(publicElement.Key, publicElement.ApplicationKey), out _);


            // The row key joins element key and producer key strings with no separator, so one
            // element key under two producers yields two distinct row keys.
            elements[i++] = new ElementProperties
            {
                name = publicElement.Name,
                key = elementKey + producerKey,
                elementKey = elementKey,
                kind = ReferenceKindExtensions.ToKindProperties(publicElement.Type, publicElement.ApplicationType),
                producerName = producerName,
                producerKey = producerKey,
                isExtension = publicElement.IsExtension,
                description = publicElement.Description,
                inUse = inUse,
                canOpen = CanOpenElement(publicElement.ApplicationKey, publicElement.IsExtension)
            };
        }
        return elements;
    }

    /// <summary>
    /// Groups by (Type, ApplicationType), maps each group to view kind properties, sorts by name,
    /// and then keeps the first entry per name. Different type combinations that map to the same
    /// display name therefore appear once.
    /// </summary>
    private KindProperties[] GetKinds()
    {
        var publicElementsKinds = publicElements.GroupBy(e => new
        {
            e.Type,
            e.ApplicationType
        }).ToArray();

        var kinds = new List<KindProperties>();
        kinds.AddRange(publicElementsKinds.Select(e => ReferenceKindExtensions.ToKindProperties(e.Key.Type, e.Key.ApplicationType)));

        return CollectionsExtensions.DistinctBy(kinds.OrderBy(e => e.name), e => e.name).ToArray();
    }

    /// <summary>
    /// Parses the producer key from the string written by GetPublicElements and checks
    /// CanOpenElement again before opening. Extensions open through the external tool path with a
    /// resource prefix plus the producer key. Modules open in the aggregator, positioned on the
    /// element key.
    /// </summary>
    private void OpenPublicElement(IAggregatorPresenter aggregatorPresenter, ElementProperties selectedElement)
    {
        var producerKey = BridaNia.ObjectKeys.ObjectKey.Parse(selectedElement.producerKey);

        if (!CanOpenElement(producerKey, selectedElement.isExtension))
        {
            return;
        }

        if (selectedElement.isExtension)
        {
            Runtime.Instance.OpenExtension(aggregatorPresenter, aggregatorPresenter.ServerCommunicationsProvider.LoginInfo, StringResources.LookupString(36802) + selectedElement.producerKey, BridaNiaInstallation.GetIntegrationStudioPath());
        }
        else
        {
            var elementKey = BridaNia.ObjectKeys.ObjectKey.Parse(selectedElement.elementKey);
            AcrossTabCommands.OpenModuleInAggregator(aggregatorPresenter, producerKey, selectedElement.producerName, elementKey, true, null);
        }
    }

    /// <summary>
    /// The result starts as Success and is overwritten inside the slow operation; Success and any
    /// unlisted value show no message. The dialog is closed in the finally block on every outcome,
    /// including exceptions.
    /// </summary>
    private void AddDependency(IAggregatorPresenter aggregatorPresenter, IEnumerable<ElementProperties> depsToAdd, ISearchInOtherModulesView view)
    {
        try
        {
            AddDependencyResult result = AddDependencyResult.Success;
            RuntimeImplementation.DoVerySlowOperation(aggregatorPresenter, StringResources.LookupString(36830), () =>
            {
                result = AddDependencies(aggregatorPresenter, aggregatorPresenter.OwnerESpace, depsToAdd);
            }, default(VerySlowOperationId));

            // Single() requires exactly one element, which holds for the view's click path because
            // it wraps a single selection.
            var selectedElement = depsToAdd.Single();

            switch (result)
            {
                case AddDependencyResult.ElementNotFound:
                    Runtime.Instance.ShowMessage(aggregatorPresenter, PresenterMessageId.ARR_AddDependencyElementNotFound, selectedElement.name);
                    break;
                case AddDependencyResult.BrokenDependencies:
                    Runtime.Instance.ShowMessage(aggregatorPresenter, PresenterMessageId.ARR_AddDependencyBrokenDependencies, selectedElement.name, selectedElement.producerName);
                    break;
                case AddDependencyResult.NotPublicElement:
                    Runtime.Instance.ShowMessage(aggregatorPresenter, PresenterMessageId.ARR_AddDependencyNotPublicElement, selectedElement.name);
                    break;
            }
        }
        finally
        {
            dialogPresenter.Close();
        }
    }

    private static void GiveUsFeedback(IAggregatorPresenter aggregatorPresenter)
    {
        SingletonBase.Instance.ShowFeedbackDialog(aggregatorPresenter, CSATSource.SearchInOtherModules);
    }

    /// <summary>
    /// Logs the server call duration in milliseconds under the SearchInOtherModules event.
    /// </summary>
    private static void LogStatistics(double totalTime)
    {
        var parameters = new TelemetryParameters
        {
            { TelemetryEvents.TotalTime, totalTime }
        };

        SSTelemetry.Statistics.Generic(TelemetrySearchInOtherModules, parameters);
    }

    /// <summary>
    /// Logs the unfiltered result count and the view-reported time under a separate event from the
    /// one used for the server call duration.
    /// </summary>
    private static void LogStatistics(int resultsCount, int totalTime)
    {
        var parameters = new TelemetryParameters
        {
            { TelemetryEvents.ResultsCount, resultsCount },
            { TelemetryEvents.TotalTime, totalTime }
        };

        SSTelemetry.Statistics.Generic(TelemetryEvents.LogCurrentESpaceDependencyGid, parameters);
    }

    public enum AddDependencyResult
    {
        Success,
        ElementNotFound,
        BrokenDependencies,
        NotPublicElement
    }

    /// <summary>
    /// Maps each view row to a DependencyElement, carrying the element key in Version and the
    /// producer key in Name; the overload below reads them back the same way.
    /// </summary>
    protected static AddDependencyResult AddDependencies(IAggregatorPresenter aggregatorPresenter, ESpace currentESpace, IEnumerable<ElementProperties> depsToAdd)
    {
        var depsToAddList = new List<DependencyElement>(depsToAdd.Select(e => new DependencyElement
        {
            Version = e.elementKey,
            Name = e.producerKey
        }));
        return AddDependencies(aggregatorPresenter, currentESpace, depsToAddList);
    }

    /// <summary>
    /// Groups the requested elements by parsed producer key. The result starts as
    /// BrokenDependencies, becomes ElementNotFound if any producer or element is missing, and is
    /// finally overwritten by Success or NotPublicElement only if the first requested element is
    /// found under the added reference. For example, if a producer is missing and the first element
    /// is later found as user-visible, the result is Success.
    /// </summary>
    internal static AddDependencyResult AddDependencies(IAggregatorPresenter aggregatorPresenter, ESpace currentESpace, IEnumerable<DependencyElement> depsToAdd)
    {
        var depsToAddByProducer = depsToAdd.GroupBy(d => BridaNia.ObjectKeys.ObjectKey.Parse(d.Name));

        var result = AddDependencyResult.BrokenDependencies;

        using (var addReferenceLogic = new ReferencesManager(aggregatorPresenter, currentESpace, null))
        {
            // Existing references are initialized first; then the producers to add are loaded as
            // candidates for the references presenter.
            addReferenceLogic.InitializeReferences(true, default(CancellationToken), out _, null, null, null, null);
            addReferenceLogic.InitializeAddReferences(new CancellationToken(), depsToAddByProducer.Select(d => d.Key));

            var referencesPresenter = AddRemoveReferencesFlow.CreateReferencesPresenter(addReferenceLogic, aggregatorPresenter, null, true);
            try
            {
                var allFound = false;

                // Stops at the first missing producer or element and leaves allFound false;
                // elements checked before that point stay checked.
                Command.ExecuteReadOnly(aggregatorPresenter.GetPresenterContext(), StringResources.LookupString(36434), () =>
                {
                    foreach (var depsFromSameProducer in depsToAddByProducer)
                    {
                        var match = referencesPresenter.FindProducerMatch(depsFromSameProducer.Key);

                        if (match == null)
                        {
                            allFound = false;
                            return;
                        }

                        // The producer must be added as a root of the reference tree before its
                        // elements can be marked as checked.
                        referencesPresenter.ReferenceTreePresenter.AddRoots(match.ToEnumerable());

                        foreach (var depToAdd in depsFromSameProducer)
                        {
                            var matchingElement = referencesPresenter.FindMatchElementByKey(match, BridaNia.ObjectKeys.ObjectKey.Parse(depToAdd.Version));
                            if (matchingElement == null)
                            {
                                allFound = false;
                                return;
                            }
                            referencesPresenter.SetIsChecked(matchingElement, true);
                        }
                    }
                    allFound = true;
                });

                if (!allFound)
                {
                    result = AddDependencyResult.ElementNotFound;
                }

                // The commit runs whether or not all elements were found, so the subset that was
                // checked is committed.
                addReferenceLogic.CommitRefreshReferences(StringResources.LookupString(36434));

                var producerKey = BridaNia.ObjectKeys.ObjectKey.Parse(depsToAdd.First().Name);

                // SingleOrDefault throws if more than one reference has this producer key, and
                // yields null if the reference was not added.
                var addedReference = currentESpace.References.SingleOrDefault(r => r.ReferenceKey == producerKey);
                // Every node whose global key equals the first requested element key sets the
                // result, so the last matching node decides it.
                addedReference?.DoForSelfAndAllChildren(model =>
                {
                    var objectToOpenKey = BridaNia.ObjectKeys.ObjectKey.Parse(depsToAdd.First().Version);

                    if (model.GetGlobalObjectKey().Key == objectToOpenKey)
                    {
                        if (model.IsUserVisible)
                        {
                            NavigationCommands.Select(aggregatorPresenter, model, null);
                            result = AddDependencyResult.Success;
                        }
                        else
                        {
                            result = AddDependencyResult.NotPublicElement;
                        }
                    }
                });
            }
            finally
            {
                // The references presenter is disposed here, while the using block disposes the
                // ReferencesManager after it.
                if (referencesPresenter != null)
                {
                    ((IDisposable)referencesPresenter).Dispose();
                }
            }
            return result;
        }
    }

    /// <summary>
    /// Extensions are blocked when GetIntegrationStudioPath is empty, or when they are protected
    /// and the user settings do not allow them. Modules are blocked when they are platform built-in
    /// or read-only, or when they are protected and not allowed.
    /// </summary>
    protected static bool CanOpenElement(ObjectKey producerKey, bool isExtension = false)
    {
        bool isBlocked;
        if (isExtension)
        {
            isBlocked = StringUtils.IsEmpty(BridaNiaInstallation.GetIntegrationStudioPath()) ||
                        ((Constants.IsProtectedModule(producerKey) || Constants.IsProtectedExtension(producerKey)) && !ServiceStudio.UserSettings.Settings.Instance.AllowProtectedESpacesAndExtensions(producerKey));
        }
        else
        {
            isBlocked = SegmentationHelper.IsPlatformBuiltInESpace(producerKey, null) || Constants.IsReadonlyESpace(producerKey) ||
                        ((Constants.IsProtectedModule(producerKey) || Constants.IsProtectedESpace(producerKey)) && !ServiceStudio.UserSettings.Settings.Instance.AllowProtectedESpacesAndExtensions(producerKey));
        }

        return !isBlocked;
    }

    /// <summary>
    /// HasFlag on the left-hand constant is true when every bit of the current kind is also set in
    /// that constant. Client entities are allowed only for such Mobile kinds. Library kinds reject
    /// references that fall outside library scope. Entities defer to their own runtime check,
    /// passing whether they are static. Any other kind uses its generic check, and an unmapped kind
    /// (null) is rejected.
    /// </summary>
    protected static bool IsElementAllowed(RuntimeKind currentESpaceKind, ReferenceElementKind elementKind, SegmentationKind applicationType, ObjectKey key, bool isExtension)
    {
        var kind = ReferenceKindExtensions.ToAbstractObjectKind(elementKind, applicationType);

        if (elementKind == ReferenceElementKind.ReferenceClientEntity)
        {
            return (RuntimeKind.Mobile).HasFlag(currentESpaceKind);
        }

        if ((RuntimeKind.AnyLibrary).HasFlag(currentESpaceKind) && ReferenceCompatibility.IsReferenceOutsideLibraryScope((SegmentationKind)6, applicationType, key, isExtension))
        {
            return false;
        }

        if (kind is ReferenceEntity.Kind entityKind)
        {
            return entityKind.IsAllowedInRuntimeKind(currentESpaceKind, key, elementKind == ReferenceElementKind.ReferenceStaticEntity, elementKind == ReferenceElementKind.ReferenceClientEntity, key);
        }

        return kind?.IsAllowedInRuntimeKind(currentESpaceKind) ?? false;
    }

    /// <summary>
    /// For each reference, collects top-level reference elements that are not hidden and contain no
    /// further top-level elements, keying each by its original key and its owning Reference's key.
    /// Dictionary.Add throws if the same pair occurs twice.
    /// </summary>
    private static IDictionary<Pair<ObjectKey, ObjectKey>, ITopLevelReferenceElement> FindReferenceTreeElementsInESpace(ESpace eSpace)
    {
        var elements = new Dictionary<Pair<ObjectKey, ObjectKey>, ITopLevelReferenceElement>();
        foreach (var reference in eSpace.References)
        {
            var visibleLeaves = reference.GetAllChildrenOfType<ITopLevelReferenceElement>()
                .Where(element => !element.Hidden && element.AsAbstractObject.GetAllChildrenOfType<ITopLevelReferenceElement>().IsEmpty());

            foreach (var element in visibleLeaves)
            {
                var elementKey = new Pair<ObjectKey, ObjectKey>(element.OriginalKey, element.AsAbstractObject.FindParent<Reference>().ReferenceKey);
                elements.Add(elementKey, element);
            }
        }
        return elements;
    }
}
