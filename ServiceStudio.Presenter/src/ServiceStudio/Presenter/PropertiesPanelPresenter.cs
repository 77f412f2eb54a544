/*
 * Drives a properties panel. It keeps the current selection of model objects, builds the list of
 * properties shown for them, and forwards list and view events to property services, help and
 * telemetry. Assigning SelectedObjects either clears the list or stores the new objects, then
 * notifies the aggregator and refreshes the view. InnerRefreshView rebuilds the properties through
 * GetAllPropertiesFor and GetCommonPropertiesInOrder and caches the header info that the view
 * reads back through GetObjectsInfo. With one object, the list adds merge, service, custom-group
 * and debug properties; with several, only properties shared by every compared object are kept.
 * DelayRefreshesIn defers selection changes made while an action runs, and the nested State class
 * saves and restores the selection, the selected property and the text selection.
 */
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.Model.Plugins;
using BridaNia.Model.Presenter;
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;
using BridaNia.Telemetry;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Common.WeakReferences;
using ServiceStudio.CrashAPI;
using ServiceStudio.Framework;
using ServiceStudio.Hashes;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.TestFlows;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.Presenter.PropertiesPanel;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.UserSettings;
using ServiceStudio.View;
using ServiceStudio.WeakReferences;
using System;
using System.Collections.Generic;
using System.Linq;
using PropertyType = BridaNia.MetaModel.Enumerations.PropertyType;

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Most list-related members here forward to the inner properties list presenter created in the
    /// constructor. This class adds selection handling, header info, companion editor visibility
    /// and telemetry on top of that list.
    /// </summary>
    public class PropertiesPanelPresenter : AbstractEditorPresenter, IPropertiesPresenter, IPendingStateProvider
    {
        /// <summary>
        /// Suffixes of the ids of this panel's child presenters (appended to the panel's own id).
        /// </summary>
        private enum PresentersIdentifiers
        {
            // chosen: the tree holds no value for this
            PropertiesPresenter = 1,
        }

        private const string ElementsSelected = "Elements Selected";
        private const string TabChanged = "Tab Changed";
        private const string PropertiesAndCompanionEditorTabs = "propertiesAndCompanionEditorTabs";
        private const string PropertySuggestionsList = "PropertySuggestionsList";
        private const string SuggestionsOpened = "SuggestionsOpened";
        private const string SuggestionPicked = "SuggestionPicked";
        private const string PropertiesHelpIcon = "PropertiesHelpIcon";

        /// <summary>
        /// Decides which descriptors of an object are listed. It is set once in the constructor, to
        /// the configuration's override or to PropertyVisible, and is passed to
        /// PropertiesExtensions.GetAllProperties for every object.
        /// </summary>
        private readonly PropertyFilter _propertyFilter;
        /// <summary>
        /// This is not null after construction, because a default instance replaces a null
        /// argument. It supplies the resize, header and filter settings, and GetPresenterContext
        /// registers it as the data-type edition configuration.
        /// </summary>
        private readonly PropertiesPanel.PropertiesConfigurations _propertiesConfigurations;
        /// <summary>
        /// The panel view passed to the constructor. It hosts the properties list and the companion
        /// views, and it pulls the header info through the GetObjectsInfo handler.
        /// </summary>
        private readonly IPropertiesPanelView _mobileView;
        /// <summary>
        /// Inner list presenter that holds the Property objects, the selected property, the scroll
        /// positions and the text selection. Many members of this class only read or write through
        /// it.
        /// </summary>
        private readonly IPropertyEditorPresenter _propertiesList;
        private readonly IPropertiesListView _propertiesListView;

        //object in edition ViewGeneration optimization
        private readonly List<AbstractObject> _selectedObjects = new List<AbstractObject>();
        /// <summary>
        /// A value of -1 means that no generation has been stored yet. InnerRefreshView compares it
        /// with each selected object's ViewGeneration to skip rebuilding a list that has not
        /// changed.
        /// </summary>
        private long _objectInEditionViewGeneration = -1;
        //this is true while refreshes are being delayed, the selection made meanwhile is applied afterwards
        private bool _isUserSelection;
        /// <summary>
        /// Holds the latest selection requested inside DelayRefreshesIn. It is null when no
        /// selection is waiting to be applied.
        /// </summary>
        private AbstractObject[] _selectedObjectsBeforeDelayedRefresh = null;

        /// <summary>
        /// This stays null until a visibility choice is first recorded. It is set by
        /// NotifyViewComponentsVisibility, and it is also set when a companion editor stops being
        /// available. IsCompanionEditorAvailable reads it when an editor becomes available again.
        /// </summary>
        private bool? _goToCompanionEditorWhenAvailable;
        /// <summary>
        /// Header info cached for the view. It is replaced by InnerRefreshView,
        /// UpdateViewAndGetObjectsInfo and ClearList, and OnGetObjectsInfo returns it as it is. It
        /// is null before the first of these runs.
        /// </summary>
        private ObjectsInfo _objectsInfo;

        /// <summary>
        /// Backing delegates for the events exposed below. Each is null while it has no subscriber,
        /// so every call site uses a null-conditional invoke.
        /// </summary>
        private Action _selectedPropertyChangedChangedByUser;
        private Action _companionEditorShown;
        private IsPropertyReadonlyRequestedHandler _isPropertyReadonlyRequested;
        private ChangePropertyRequestedHandler _changePropertyRequested;
        /// <summary>
        /// InnerRefreshView reads this on an empty selection, and ClearList reads its Description.
        /// It has to be set before either of these runs.
        /// </summary>
        private PropertiesObjectsInfo _defaultInfoForEmptySelection;
        /// <summary>
        /// Every ObjectsInfo built here passes this value through GetStatusForView, which reads its
        /// description, author, date, decoration and visibility.
        /// </summary>
        private PropertiesStatus _status;
        private bool _isCompanionEditorAvailable;
        private bool _isCompanionEditorVisible;

        /// <summary>
        /// Handlers are attached in order: first the aggregator and view handlers, then the
        /// property filter, then the inner list presenter and its events. Load on the view is
        /// called last, after every handler is in place.
        /// </summary>
        public PropertiesPanelPresenter(string id, IPresenter parentPresenter, MergeContext mergeContext, IPropertiesPanelView view, PropertiesPanel.PropertiesConfigurations propertiesConfigurations = null) : base(id, parentPresenter, mergeContext, view)
        {
            // The environment subscription is skipped when there is no aggregator, and Dispose
            // makes the same check before it unsubscribes.
            if (this.Aggregator != null)
            {
                this.Aggregator.EnvironmentChanged += RefreshEnvironment;
            }
            this._mobileView = view;
            this._propertiesConfigurations = propertiesConfigurations ?? new PropertiesPanel.PropertiesConfigurations();
            this._mobileView.GetObjectsInfo += OnGetObjectsInfo;
            this._mobileView.IsBackgroundFilledIn += IsBackgroundFilledIn;
            this._mobileView.CustomResourceRequested += OnResourceProvided;
            this._mobileView.CompanionEditorActivated += CompanionEditorActivated;
            this._mobileView.PropertiesListActivated += PropertiesListActivated;
            this._mobileView.HelpRequested += HelpRequested;
            // The help icon is shown only when the feature flag is on and the panel is not in
            // merge mode.
            this._mobileView.IsHelpVisible = FeaturesProvider.Values.HelpIconPropertiesPane && !this.MergeContext.IsMerge();
            this._mobileView.HelpKeyboardShortcut = ShortcutKeysMappings.Current.OpenDocumentationShortcutKey.ToString();

            _propertyFilter = _propertiesConfigurations.PropertyFilterOverride ?? PropertyVisible;

            this._propertiesListView = this._mobileView.PropertiesList.View;

            // The child id is this panel's id with the enum value appended as text. For example,
            // an id of "P" gives "P1".
            var propertiesList = PresenterFactory.Current.CreatePropertiesListPresenter(this.Id + ((int)PresentersIdentifiers.PropertiesPresenter), this, MergeContext, this._propertiesListView, _propertiesConfigurations.IsResizeEnabled);

            propertiesList.SelectedPropertyChanged += RefreshAggregatorOnPropertyChanged;
            propertiesList.SelectedPropertyChangedChangedByUser += SelectedPropertyChangedChangedByUserOnList;
            propertiesList.PredefinedValuesRequested += PropertiesList_PredefinedValuesRequested;
            propertiesList.PredefinedValuesShown += PropertiesList_PredefinedValuesShown;

            propertiesList.PredefinedValuePicked += PropertiesList_PredefinedValuePicked;
            propertiesList.PropertyDoubleClicked += PropertiesList_PropertyDoubleClicked;

            propertiesList.PropertiesWidthsChanged += PropertiesList_PropertiesWidthsChanged;
            propertiesList.PropertiesWidthsRequested += PropertiesList_PropertiesWidthsRequested;

            this._propertiesList = propertiesList;

            // Load runs only after the properties list field is assigned, so handlers that the
            // view fires during Load can already reach the list.
            this._mobileView.Load();
        }

        /// <summary>
        /// Handlers are attached to and removed from the inner list's event, and each one passes
        /// through Weak() first.
        /// </summary>
        public override event Action ScrollPositionChanged
        {
            add { _propertiesList.ScrollPositionChanged += value.Weak(); }
            remove { _propertiesList.ScrollPositionChanged -= value.Weak(); }
        }

        #region Events
        /// <summary>
        /// The view raises this when it switches to the companion editor itself. Passing true as
        /// activatedFromView keeps NotifyViewComponentsVisibility from telling the view to switch
        /// again.
        /// </summary>
        private void CompanionEditorActivated()
        {
            NotifyViewComponentsVisibility(true, true);
        }

        /// <summary>
        /// This is the view-initiated switch back to the properties list, and it is handled the
        /// same way as the companion editor case.
        /// </summary>
        private void PropertiesListActivated()
        {
            NotifyViewComponentsVisibility(false, true);
        }

        /// <summary>
        /// It first tries the help URL or id of the current object or property. When
        /// ShowHelpTopicOrUrl returns false, it falls back to a fixed help topic.
        /// </summary>
        private void HelpRequested()
        {
            if(!HelpCommands.ShowHelpTopicOrUrl(this.Aggregator, HelpUrl, HelpId, string.Empty))
                HelpCommands.ShowHelpTopic(this.Aggregator, 30175, string.Empty);
        }

        /// <summary>
        /// Unlike the view-raised handlers, this also tells the view which inner panel to show,
        /// because activatedFromView keeps its default of false.
        /// </summary>
        public void UpdateCompanionEditorVisibility(bool visibility)
        {
            NotifyViewComponentsVisibility(visibility);
        }

        public event Action SelectedPropertyChangedChangedByUser
        {
            add { _selectedPropertyChangedChangedByUser += value; }
            remove { _selectedPropertyChangedChangedByUser -= value; }
        }

        public event Action CompanionEditorShown
        {
            add { _companionEditorShown += value; }
            remove { _companionEditorShown -= value; }
        }

        public event IsPropertyReadonlyRequestedHandler IsPropertyReadonlyRequested
        {
            add { _isPropertyReadonlyRequested += value; }
            remove { _isPropertyReadonlyRequested -= value; }
        }

        /// <summary>
        /// Asks the IsPropertyReadonlyRequested subscribers and answers false when there are none.
        /// With several subscribers, the multicast invocation returns only the last one's result.
        /// </summary>
        public bool IsPropertyReadonly(AbstractObject obj, PropertyDescriptor prop)
        {
            return _isPropertyReadonlyRequested?.Invoke(obj, prop) ?? false;
        }

        public event ChangePropertyRequestedHandler ChangePropertyRequested
        {
            add { _changePropertyRequested += value; }
            remove { _changePropertyRequested -= value; }
        }

        /// <summary>
        /// Works like IsPropertyReadonly. It returns false when no handler is attached, and
        /// otherwise the result of the last subscriber.
        /// </summary>
        public bool ChangeProperty(AbstractObject obj, PropertyDescriptor prop, object value)
        {
            return _changePropertyRequested?.Invoke(obj, prop, value) ?? false;
        }

        /// <summary>
        /// These values live on the inner list. The SelectedObjects setter clears this property and
        /// its owner whenever the selection really changes.
        /// </summary>
        public PropertyDescriptor LastChangedRealProperty
        {
            get => _propertiesList.LastChangedRealProperty;
            set => _propertiesList.LastChangedRealProperty = value;
        }

        public AbstractObject LastChangedPropertyRealPropertyOwner
        {
            get => _propertiesList.LastChangedPropertyRealPropertyOwner;
            set => _propertiesList.LastChangedPropertyRealPropertyOwner = value;
        }

        /// <summary>
        /// Forwarded to the inner list, which keeps the id of the last property change command.
        /// </summary>
        public Guid LastPropertyChangeCommandRepeatId
        {
            get => _propertiesList.LastPropertyChangeCommandRepeatId;
            set => _propertiesList.LastPropertyChangeCommandRepeatId = value;
        }

        public bool SparseMode => _propertiesList.SparseMode;

        public AbstractEditorPresenter AsPresenter => this;

        public bool ForceReadOnlyMode
        {
            get => _propertiesList.ForceReadOnlyMode;
            set
            {
                // Assigning the current value does nothing. A real change forces a view refresh so
                // that the list is rebuilt in the new mode.
                if (_propertiesList.ForceReadOnlyMode != value)
                {
                    _propertiesList.ForceReadOnlyMode = value;
                    ForceRefreshView();
                }
            }
        }

        public IProperty SelectedProperty
        {
            get => _propertiesList.SelectedProperty;
            set => _propertiesList.SelectedProperty = value;
        }

        /// <summary>
        /// The getter returns the internal list itself, so callers see any later change made to the
        /// selection.
        /// </summary>
        public IEnumerable<AbstractObject> SelectedObjects
        {
            get
            {
                return _selectedObjects;
            }
            set
            {
                //When we delay refreshes going into a model refresh, indicated by the _isUserSelection flag,
                //we update the _selectedObjects with the new selection while the user is not able to make a
                //selection. This is to guarantee we have the most up to date object being show on the screen.
                if (_isUserSelection)
                {
                    // Inside DelayRefreshesIn, only the latest requested selection is kept; it is
                    // applied once the delayed action finishes. Each new assignment overwrites the
                    // previous one.
                    _selectedObjectsBeforeDelayedRefresh = value.ToArray();
                }
                else
                {
                    // The incoming sequence is enumerated once, into this array, and every later
                    // step works from the array.
                    var valueArray = value.ToArray();
                    // A selection with the same count and the same members as the current one is
                    // ignored, whatever the order. The intersection count matches only when there
                    // are no repeated items, as the trailing comment says.
                    if (_selectedObjects.Count == valueArray.Length && _selectedObjects.Intersect(valueArray).Count() == _selectedObjects.Count) // no repeated items
                    {
                        return;
                    }

                    // The last-changed property refers to the previous selection and is reset
                    // before the list is rebuilt.
                    LastChangedRealProperty = null;
                    LastChangedPropertyRealPropertyOwner = null;

                    // An empty selection clears the list and logs a telemetry event with no
                    // context. The aggregator notification and RefreshView below still run for it.
                    if (valueArray.IsEmpty())
                    {
                        ClearList();
                        SSTelemetry.SystemEvent.Select(TelemetryConstants.POPULATE_PROPERTIES_ACTION, null);
                    }
                    else
                    {
                        // Setting the generation to -1 forces InnerRefreshView to rebuild, since
                        // an object's ViewGeneration never equals -1 after a refresh stores a real
                        // value. The check is ViewGenerationIsUpToDate.
                        _objectInEditionViewGeneration = -1;
                        _selectedObjects.Clear();
                        _selectedObjects.AddRange(valueArray);
                        // This runs after the list holds the new objects, so ObjectInEdition
                        // already returns the new first object.
                        OnObjectInEditionChanged();
                        // The previously selected property belonged to the old objects, so it is
                        // cleared before the list is rebuilt.
                        _propertiesList.SelectedProperty = null;

                    }

                    if (!valueArray.IsEmpty())
                    {
                        var firstObject = valueArray.First();

                        // Only the first object becomes the eSpace's object in edition, even when
                        // several are selected.
                        firstObject.OwnerESpace.ObjectInEdition = firstObject;

                        // Records the newly focused object together with current memory
                        // information in the general log.
                        string logContent = $"{firstObject} got the focus from Properties Presenter{SystemInformation.GetMemoryInformation()}";
                        TopLevelPresenter.GetGeneralLogger().LogOperation("WorkingSet", logContent);
                    }

                    // The environment is notified before RefreshView, so listeners react to the
                    // selection before the properties list is rebuilt.
                    Aggregator.OnEnvironmentChanged(EnvironmentChangeType.SelectedObjectChanged);

                    this.RefreshView();


                    //Sets telemetry action context after refreshing the view with the new properties list so we don't show the properties of the previous selection.
                    if (!valueArray.IsEmpty())
                    {
                        var firstObject = valueArray.First();
                        // Only the parameter part of this tuple is used in the comparison branch.
                        // The single-object branch also sends the context and the result.
                        var (actionContext, actionParameter, actionResult) = SSTelemetryHelpers.PrettyNamesOfObject(firstObject);

                        // In comparison mode, the event describes the selection by kind and count
                        // instead of by one object's names.
                        if (IsComparisonActive)
                        {
                            // Objects are grouped by kind display name. For example, two objects
                            // of one kind and one of another give two groups, written as the kind,
                            // a looked-up separator and the count, joined into a bracketed, quoted
                            // list.
                            var groupedObjects = SelectedObjects.GroupBy(x => x.KindDisplayName()).ToList();
                            var groupedObjectsString = $"['{groupedObjects
                                .Select(x => x.First().KindDisplayName() + StringResources.LookupString(44771) + x.Count())
                                .StrCat("', '")}']";

                            // _allPropertiesNotFiltered is read here, after RefreshView, so it
                            // already holds the properties of the new selection.
                            var totalNumberOfProperties = _allPropertiesNotFiltered.Length;

                            // A property counts as a conflict when HasConflicts is set, which the
                            // multi-object Property reports when the compared values differ.
                            var propertiesWithConflicts = this._allPropertiesNotFiltered.Where(p => p.HasConflicts).ToList();

                            int numberOfPropertiesWithConflicts = propertiesWithConflicts.Count;

                            // The string stays empty when no property has conflicts. Otherwise it
                            // is a bracketed, quoted list of the conflicting properties' display
                            // names.
                            var propertiesWithConflictsString =
                              numberOfPropertiesWithConflicts > 0
                              ? $"['{propertiesWithConflicts.Select(x => x.DisplayName).StrCat("', '")}']"
                              : "";



                            SSTelemetry.SystemEvent.Select(TelemetryConstants.POPULATE_PROPERTIES_ACTION, null, null, actionParameter,
                                new TelemetryParameters() {
                                    {TelemetryConstants.ACTION_PARAMETERS_NUMBER_OF_OBJECTS, SelectedObjects.Count()},
                                    {TelemetryConstants.ACTION_PARAMETERS_NUMBER_OF_OBJECT_CATEGORIES, groupedObjects.Count},
                                    {TelemetryConstants.ACTION_PARAMETERS_NUMBER_OF_PROPERTIES_ALL, totalNumberOfProperties},
                                    {TelemetryConstants.ACTION_PARAMETERS_ALL_PROPERTIES, groupedObjectsString},
                                    {TelemetryConstants.ACTION_PARAMETERS_NUMBER_OF_PROPERTIES_WITH_VALUE_CHANGED, numberOfPropertiesWithConflicts},
                                    {TelemetryConstants.ACTION_PARAMETERS_PROPERTIES_WITH_VALUE_CHANGED, propertiesWithConflictsString }
                                });
                        }
                        else
                        {

                            // The single-object event adds the object's full path and the extra
                            // default-value info the object reports.
                            SSTelemetry.SystemEvent.Select(TelemetryConstants.POPULATE_PROPERTIES_ACTION, actionContext, actionResult, actionParameter,
                                new TelemetryParameters() { { TelemetryConstants.ACTION_PARAMETERS_OBJECT_PATH, firstObject.FullPath(false, true) }, { TelemetryConstants.ACTION_PARAMETERS_DEFAULT_VALUE_EXTRA_INFO, firstObject.GetDefaultPropertyValueExtraTelemetryInfo() } });
                        }
                    }
                }
            }
        }

        public override int RefreshPriority => 2;

        public override TextSelection TextSelection
        {
            get => _propertiesList.TextSelection;
            set => _propertiesList.TextSelection = value;
        }

        /// <summary>
        /// Uses the help id of the first element of the selected property's descriptor pair. It
        /// falls back to the base value when no property is selected, when the property has no
        /// pair, or when the id is 0, so 0 stands for no id.
        /// </summary>
        public override int HelpIdForSuggestions
        {
            get
            {

                var property = this.SelectedProperty;

                if (property is null)
                {
                    return base.HelpIdForSuggestions;
                }

                var propertyPair = property.GetPropertyPair();

                if (propertyPair == null)
                {
                    return base.HelpIdForSuggestions;
                }

                var helpId = propertyPair.First.GetHelpId();

                if (helpId != 0)
                {
                    return helpId;
                }

                return base.HelpIdForSuggestions;
            }
        }

        /// <summary>
        /// The lookup runs in order: the selected property's own property help id, then its general
        /// help id, then the same two ids on the object in edition, and finally the base value. At
        /// each step, 0 means that the next source is tried.
        /// </summary>
        public override int HelpId
        {
            get
            {
                var property = this.SelectedProperty;


                if (property != null)
                {
                    var propertyPair = property.GetPropertyPair();

                    if (propertyPair != null)
                    {

                        var helpId = propertyPair.First.GetPropertyHelpId();

                        if (helpId == 0)
                        {
                            helpId = propertyPair.First.GetHelpId();
                        }

                        if (helpId != 0)
                        {
                            return helpId;
                        }
                    }
                }

                // ObjectInEdition is read below only after this check, when the selection is known
                // to hold at least one object.
                if (_selectedObjects.IsEmpty())
                {
                    return base.HelpId;
                }

                var objectHelpId = ObjectInEdition.GetPropertyHelpId();
                if (objectHelpId == 0)
                {
                    objectHelpId = ObjectInEdition.GetHelpId();
                }

                if (objectHelpId != 0)
                {
                    return objectHelpId;
                }

                return base.HelpId;
            }
        }
        /// <summary>
        /// The first selected object, or null when nothing is selected. Only this object is treated
        /// as the one in edition, even when several are selected.
        /// </summary>
        public override AbstractObject ObjectInEdition => _selectedObjects.FirstOrDefault();

        /// <summary>
        /// Only custom objects supply a property-specific URL. The property name passed on is null
        /// when no property is selected, and the descriptor decides what to return in that case.
        /// </summary>
        public override string HelpUrl
        {
            get
            {
                if (_selectedObjects.IsEmpty())
                {
                    return base.HelpUrl;
                }

                if (!(ObjectInEdition is ICustomObject node))
                {
                    return base.HelpUrl;
                }

                var propertyName = SelectedProperty?.Name;

                return node.GetCustomObjectDescriptor().GetHelpUrlForProperties(node, propertyName);
            }
        }

        /// <summary>
        /// The scroll positions and scroll flags below are read from and written to the inner list
        /// only.
        /// </summary>
        public override double HorizontalScrollPosition
        {
            get { return _propertiesList.HorizontalScrollPosition; }
            set { _propertiesList.HorizontalScrollPosition = value; }
        }

        public override double VerticalScrollPosition
        {
            get { return _propertiesList.VerticalScrollPosition; }
            set { _propertiesList.VerticalScrollPosition = value; }
        }

        public override bool HasHorizontalScroll => _propertiesList.HasHorizontalScroll;

        public override bool HasVerticalScroll => _propertiesList.HasVerticalScroll;

        /// <summary>
        /// Falls back to the base value while the inner list is null, which is the case until the
        /// constructor assigns the field.
        /// </summary>
        public override bool ReadOnlyMode
        {
            get { return this._propertiesList?.ReadOnlyMode ?? base.ReadOnlyMode; }
        }

        public PropertiesObjectsInfo DefaultInfoForEmptySelection
        {
            get { return _defaultInfoForEmptySelection; }
            set { _defaultInfoForEmptySelection = value; }
        }

        public PropertiesStatus Status
        {
            get { return _status; }
            set { _status = value; }
        }

        /// <summary>
        /// These internal accessors expose the inner list presenter and its view to code in the
        /// same assembly.
        /// </summary>
        internal IPropertyEditorPresenter InnerPresenter => _propertiesList;

        internal IPropertiesListView PropertiesListView => _propertiesListView;

        /// <summary>
        /// The unfiltered properties are stored on the inner list, not here. InnerRefreshView
        /// writes them, and the comparison telemetry and RestoreState read them back.
        /// </summary>
        private Property[] _allPropertiesNotFiltered
        {
            get => _propertiesList.Properties;
            set => _propertiesList.Properties = value;
        }

        /// <summary>
        /// True for two or more selected objects. It counts the live selection on each call, so
        /// GetAllPropertiesFor uses the current selection whatever owners it receives.
        /// </summary>
        private bool IsComparisonActive => SelectedObjects.Count() > 1;

        /// <summary>
        /// Runs the action while selection changes are deferred. For example, if the action assigns
        /// selection A and then B, only B is applied, once the action ends. The flag is reset and
        /// the pending selection is applied in the finally block, so this happens whether or not
        /// the action throws.
        /// </summary>
        public void DelayRefreshesIn(Action action)
        {
            // Nested calls are not supported. The flag is a single bool, so an inner call would
            // clear it while the outer action is still running.
            DebugExtensions.MustBeFalse(_isUserSelection);
            _isUserSelection = true;

            try
            {
                action.Invoke();
            }
            finally
            {
                _isUserSelection = false;

                // Reassigning through the setter now that the flag is false applies the deferred
                // selection normally. The field is cleared afterwards so the next delayed block
                // starts empty.
                if (_selectedObjectsBeforeDelayedRefresh != null)
                {
                    // The flag is already false here, so this assignment goes through the normal
                    // path of the setter: the duplicate check, the list rebuild and telemetry.
                    SelectedObjects = _selectedObjectsBeforeDelayedRefresh;
                    _selectedObjectsBeforeDelayedRefresh = null;
                }
            }
        }
        #endregion

        #region Private
        /// <summary>
        /// This is the default filter, used when the configuration gives no override. The checks
        /// run from the widest to the narrowest. For example, outside merge mode, a descriptor that
        /// is not visible in properties is shown only when ShowHiddenProperties is on.
        /// </summary>
        private bool PropertyVisible(AbstractObject obj, PropertyDescriptor propDesc)
        {
            // With ShowHiddenProperties on, every descriptor passes the filter, in merge mode or
            // not.
            var forceProperty = UserSettings.Settings.Instance.ShowHiddenProperties;

            //display "hidden" properties if we're showing them, activated on 'Settings' -> 'Show Hidden Properties'
            if (forceProperty)
            {
                return true;
            }

            var visibleInProperties = propDesc.IsVisibleInProperties(obj);

            if (visibleInProperties)
            {
                return true;
            }

            // Properties that are not visible in properties are shown only in merge mode, and even
            // then only when they pass the exclusions below.
            var isMergeMode = this.MergeContext.IsMerge();

            // outside of the merge context only the properties visible in properties are shown
            if (!isMergeMode)
            {
                return false;
            }

            // Properties that users cannot see, and every property of widgets with editable text,
            // stay hidden even in merge mode.
            if (!propDesc.IsUserVisible(obj) || obj is IWidgetWithEditableText)
            {
                return false;
            }

            // hide actions on comment
            if (obj is Comment)
            {
                return false;
            }

            // hide "Actions Flow" property for all objects as it is treated in a special way
            if (propDesc.PropertyType == PropertyType.ActionFlowDefinition)
            {
                return false;
            }

            // Last exclusion: custom-typed descriptors are hidden, and every other type that
            // reaches this point is shown.
            return propDesc.PropertyType != PropertyType.Custom;
        }

        /// <summary>
        /// Logs the switch to telemetry, records the choice both as the remembered preference and
        /// as the current visibility, and then tells the view to change panels unless the view made
        /// the switch itself.
        /// </summary>
        private void NotifyViewComponentsVisibility(bool showCompanionEditor, bool activatedFromView = false)
        {
            var parameters = new TelemetryParameters
            {
                { StringResources.LookupString(44245), activatedFromView },
                { StringResources.LookupString(44268), showCompanionEditor }
            };

            SSTelemetry.SystemEvent.Select(StringResources.LookupString(44281), "", StringResources.LookupString(44277), Id, parameters);

            // The requested visibility is remembered so it can be restored when a companion editor
            // becomes available later.
            _goToCompanionEditorWhenAvailable = showCompanionEditor;
            // Going through the property setter raises CompanionEditorShown, but only when
            // visibility changes from false to true.
            IsCompanionEditorVisible = showCompanionEditor;

            // When the view itself switched panels it is already showing the right one, so it is
            // not told to switch again.
            if (activatedFromView)
            {
                return;
            }

            _mobileView.SetActiveInnerPanel(showCompanionEditor ? InnerPanel.Companion : InnerPanel.Properties);
        }

        /// <summary>
        /// Matches resourceId against the string form of each selected object's Id and returns that
        /// object's icon, or null when no selected object matches.
        /// </summary>
        private ViewResource OnResourceProvided(string resourceId, params string[] args)
        {
            // SingleOrDefault throws if two selected objects share the same Id string.
            var selectedObject = SelectedObjects.SingleOrDefault(x => x.Id.ToString() == resourceId);

            if (selectedObject == null)
            {
                return null;
            }

            return selectedObject.Icon.ToViewResource();
        }

        /// <summary>
        /// Each environment change from the aggregator is passed on so that predefined values can
        /// be prepared for this panel.
        /// </summary>
        private void RefreshEnvironment(EnvironmentChangeType type)
        {
            PropertiesService.PreparePredefinedValuesForProperty(type, this);
        }

        /// <summary>
        /// The suggestions for a property come from PropertiesService, through
        /// ComputePredefinedValues.
        /// </summary>
        private IEnumerable<PropertyDescriptor.PredefinedValue> PropertiesList_PredefinedValuesRequested(IProperty property)
        {
            return ComputePredefinedValues(property);
        }

        /// <summary>
        /// A static handler that uses only its arguments. Each shown suggestion is converted by
        /// GetExtraInfoForPredefinedValue, and a null suggestion becomes a null entry. The logging
        /// runs as a local function handed to ExecuteWithSilentErrorHandling.
        /// </summary>
        private static void PropertiesList_PredefinedValuesShown(IProperty property, IEnumerable<PropertyDescriptor.PredefinedValue> suggestions)
        {
            void InternalPredefinedValuesShownAction()
            {
                var value = suggestions.Select(GetExtraInfoForPredefinedValue).ToArray();

                // Telemetry is attributed to the parent of an intermediate owner, not to the
                // intermediate object itself.
                var obj = property.PropertyOwner is IIntermediateObject ? property.PropertyOwner.GetParent() : property.PropertyOwner;
                SSTelemetry.SystemEvent.Generic(TelemetryConstants.PROPERTIES_PREDEFINED_VALUES_MENU_OPEN_POPUP_ACTION, OldTelemetryEventConstants.SYSTEM_TELEMETRY_EVENT_TYPE,
                        null, null,
                        new TelemetryParameters() {
                            { TelemetryConstants.ACTION_PARAMETERS_SCREEN_NAME, TelemetryConstants.PROPERTIES_PREDEFINED_VALUES_MENU_OPEN_POPUP_SCREEN},
                            { TelemetryConstants.ACTION_PARAMETERS_ACTION_CONTEXT, obj.DisplayName },
                            { TelemetryConstants.ACTION_PARAMETERS_ACTION_RESULT, obj.Key.ToString() },
                            { TelemetryConstants.ACTION_PARAMETERS_OBJECT_TYPE, obj.KindDisplayName() },
                            { TelemetryConstants.ACTION_PARAMETERS_OBJECT_PATH, obj.FullPath(false, true) },
                            { TelemetryConstants.ACTION_PARAMETERS_PROPERTY_DISPLAY_NAME, property.DisplayName },
                            { TelemetryConstants.ACTION_PARAMETERS_PROPERTY_NAME, property.Name },
                            { TelemetryConstants.ACTION_PARAMETERS_MATCHING_PREDEFINED_VALUES, value }});
            }

            // A telemetry failure is swallowed here so it cannot interrupt showing the
            // suggestions.
            ExecutionExtensions.ExecuteWithSilentErrorHandling(ServiceStudio.CrashAPI.Safe.Action(InternalPredefinedValuesShownAction), TelemetryConstants.PROPERTIES_PREDEFINED_VALUES_MENU_TELEMETRY_LOG_ERROR_CONTEXT);
        }

        /// <summary>
        /// Logs a picked suggestion together with its position in the suggestions list and the
        /// caret offset at the moment it was picked. It uses the same intermediate-owner rule and
        /// the same silent error handling as the shown handler.
        /// </summary>
        private void PropertiesList_PredefinedValuePicked(IProperty property, PropertyDescriptor.PredefinedValue predefinedValue, int caretOffset, int suggestionsListIndex)
        {
            void InternalOnPredefinedValuePickedAction()
            {
                var value = GetExtraInfoForPredefinedValue(predefinedValue);

                var obj = property.PropertyOwner is IIntermediateObject ? property.PropertyOwner.GetParent() : property.PropertyOwner;
                SSTelemetry.SystemEvent.Generic(TelemetryConstants.PROPERTIES_PREDEFINED_VALUES_PICK_ACTION, OldTelemetryEventConstants.SYSTEM_TELEMETRY_EVENT_TYPE,
                        null, null,
                        new TelemetryParameters() {
                            { TelemetryConstants.ACTION_PARAMETERS_SCREEN_NAME, TelemetryConstants.PROPERTIES_PREDEFINED_VALUES_MENU_PICK_SCREEN},
                            { TelemetryConstants.ACTION_PARAMETERS_ACTION_CONTEXT, obj.DisplayName },
                            { TelemetryConstants.ACTION_PARAMETERS_ACTION_RESULT, obj.Key.ToString() },
                            { TelemetryConstants.ACTION_PARAMETERS_OBJECT_TYPE, obj.KindDisplayName() },
                            { TelemetryConstants.ACTION_PARAMETERS_OBJECT_PATH, obj.FullPath(false, true) },
                            { TelemetryConstants.ACTION_PARAMETERS_PROPERTY_DISPLAY_NAME, property.DisplayName },
                            { TelemetryConstants.ACTION_PARAMETERS_PROPERTY_NAME, property.Name },
                            { TelemetryConstants.ACTION_PARAMETERS_PREDEFINED_VALUE, value },
                            { TelemetryConstants.ACTION_PARAMETERS_PREDEFINED_VALUE_PICK_INDEX, suggestionsListIndex },
                            { TelemetryConstants.ACTION_PARAMETERS_PREDEFINED_VALUE_PICK_OFFSET, caretOffset }});
            }

            ExecutionExtensions.ExecuteWithSilentErrorHandling(ServiceStudio.CrashAPI.Safe.Action(InternalOnPredefinedValuePickedAction), TelemetryConstants.PROPERTIES_PREDEFINED_VALUES_MENU_TELEMETRY_LOG_ERROR_CONTEXT);
        }

        /// <summary>
        /// This is also the path that PropertiesList_PredefinedValuesRequested takes, so list
        /// requests and internal callers get the same values.
        /// </summary>
        internal IEnumerable<PropertyDescriptor.PredefinedValue> ComputePredefinedValues(IProperty property)
        {
            return PropertiesService.ComputePredefinedValuesForProperty(property, this);
        }

        // is not the same as double click ExpandBlockInterceptor
        private void PropertiesList_PropertyDoubleClicked(IProperty property)
        {
            // PropertiesService decides what a double click does, and it receives this presenter
            // as context.
            PropertiesService.DoubleClickProperty(property, this);
        }

        /// <summary>
        /// Both column widths are saved to user settings only when resizing is enabled. Otherwise
        /// the reported widths are ignored.
        /// </summary>
        private void PropertiesList_PropertiesWidthsChanged(PropertiesWidths widths)
        {
            var isResizable = _propertiesConfigurations.IsResizeEnabled;

            if (isResizable)
            {
                UserSettings.Settings.Instance.PropertiesLabelAreaWidth = widths.leftColumn;
            }

            if (isResizable)
            {
                UserSettings.Settings.Instance.PropertiesValueAreaWidth = widths.rightColumn;
            }
        }

        /// <summary>
        /// Returns the saved widths from user settings whether or not resizing is enabled for this
        /// panel.
        /// </summary>
        private static PropertiesWidths PropertiesList_PropertiesWidthsRequested()
        {
            return new PropertiesWidths { leftColumn = UserSettings.Settings.Instance.PropertiesLabelAreaWidth, rightColumn = UserSettings.Settings.Instance.PropertiesValueAreaWidth };
        }

        void SelectedPropertyChangedChangedByUserOnList()
        {
            // Relays the list's user-driven selection change to this panel's own subscribers, if
            // there are any.
            _selectedPropertyChangedChangedByUser?.Invoke();
        }

        /// <summary>
        /// The aggregator is notified first, even when the selected property was cleared. The
        /// selection telemetry event is sent only for a non-null property.
        /// </summary>
        void RefreshAggregatorOnPropertyChanged()
        {
            Aggregator.OnEnvironmentChanged(EnvironmentChangeType.SelectedPropertyChanged);

            var selectedProperty = SelectedProperty;

            if (selectedProperty is null)
            {
                return;
            }

            // Groups the current selection by kind display name, so the event can report how many
            // objects and how many kinds are selected.
            List<IGrouping<string, AbstractObject>> groupedObjects = SelectedObjects.GroupBy(x => x.KindDisplayName()).ToList();

            var listTitlesString = $"[{groupedObjects.Select(x => x.First().KindDisplayName() + StringResources.LookupString(44769) + x.Count()).StrCat("', '")}]";

            TelemetryParameters param = new TelemetryParameters
            {
                { TelemetryConstants.ACTION_PARAMETERS_IS_VALUE_MODIFIED, selectedProperty.Value != selectedProperty.DefaultValue},
                { TelemetryConstants.ACTION_PARAMETERS_HAS_CONFLICTS, selectedProperty.HasConflicts},
                { TelemetryConstants.ACTION_PARAMETERS_NUMBER_OF_OBJECTS, SelectedObjects.Count()},
                { TelemetryConstants.ACTION_PARAMETERS_NUMBER_OF_OBJECT_CATEGORIES, groupedObjects.Count()},
                { TelemetryConstants.ACTION_PARAMETERS_OBJECT_TYPES, listTitlesString},
                { TelemetryConstants.ACTION_PARAMETERS_PROPERTY_TYPE, selectedProperty.PropertyType.ToString()}
            };

            SSTelemetry.SystemEvent.Select(TelemetryConstants.SELECT_PROPERTY_EVENT, null, selectedProperty.DisplayName, null, param);

        }

        private ObjectsInfo OnGetObjectsInfo()
        {
            return _objectsInfo;
        }

        private bool IsBackgroundFilledIn()
        {
            // Answers the view's query with the constant true.
            return true;
        }

        /// <summary>
        /// Builds the header info, stores it in _objectsInfo and returns it. InnerRefreshView
        /// assigns the returned value again.
        /// </summary>
        private ObjectsInfo UpdateViewAndGetObjectsInfo()
        {

            // Despite its name, this is true when any selected node is disabled.
            var anySelected= _selectedObjects.OfType<AbstractNode>().Any(x => x.IsDisabled);

            if (IsComparisonActive)
            {
                // The header counts only objects that carry properties. If all are
                // IIgnoredInMultipleSelection, it falls back to the full count; for example, 3
                // selected with 1 ignored shows 2.
                var numberOfObjectsWithProperties = _selectedObjects.Count(x => !(x is IIgnoredInMultipleSelection));
                var numberOfSelectedObjects = numberOfObjectsWithProperties == 0 ? _selectedObjects.Count : numberOfObjectsWithProperties;
                // For example, three selected objects, none of them ignored, give a name of "3
                // elements selected" with the multi-selection icon and no companion editor.
                var objectsInfoName = $"{numberOfSelectedObjects}  elements selected";

                _objectsInfo = new ObjectsInfo
                {
                    name = objectsInfoName,
                    icon = StringResources.LookupString(44544).ToIcon().ConvertToViewIcon<object>(null, _mobileView),
                    status = GetStatusForView(Status),
                    isDisabled = anySelected,
                    showHeader = _propertiesConfigurations.ShowHeader,
                    hasCompanionEditor = false
                };
            }
            else
            {
                // This branch runs only when comparison is off, so there is at most one object and
                // SingleOrDefault does not throw. When nothing is selected, the name and
                // description stay empty and the icon stays empty.
                var selectedObject = SelectedObjects.SingleOrDefault();
                var name = string.Empty;
                var description = string.Empty;
                var icon = Icon.Empty;

                if (selectedObject != null)
                {
                    name = selectedObject.DisplayName;
                    description = GetModuleFullPathForName(selectedObject);
                    icon = selectedObject.Icon;
                }

                // The description is blanked when it would repeat the name.
                _objectsInfo = new ObjectsInfo
                {
                    name = name,
                    description = name == description ? string.Empty : description,
                    icon = icon.ConvertToViewIcon(selectedObject, _mobileView),
                    status = GetStatusForView(Status),
                    isDisabled = anySelected,
                    showHeader = _propertiesConfigurations.ShowHeader,
                    hasCompanionEditor = IsCompanionEditorAvailable
                };
            }

            return _objectsInfo;
        }

        /// <summary>
        /// Gives the header's second line. Web widgets get none, an eSpace gets its type and its
        /// kind name joined by a bullet, and any other object gets its kind name.
        /// </summary>
        private string GetModuleFullPathForName(AbstractObject obj)
        {
            if (obj is AbstractWebWidget)
            {
                return string.Empty;

            }

            if (obj is ESpace esp)
            {
                return $"{esp.ESpaceType.DisplayName()} \u2022 {obj.AbstractObjectKind.GetDisplayName(obj)}";
            }

            return obj.AbstractObjectKind.GetDisplayName(obj);
        }

        /// <summary>
        /// Copies the suggestion's ExtraInfo, or starts an empty dictionary, and adds three
        /// entries. These are added with Add, which throws if ExtraInfo already holds one of those
        /// keys. A null suggestion gives null.
        /// </summary>
        private static Dictionary<string, object> GetExtraInfoForPredefinedValue(PropertyDescriptor.PredefinedValue suggestion)
        {
            return suggestion is null ? null : new Dictionary<string, object>(suggestion.ExtraInfo ?? new Dictionary<string, object>())
            {
                {TelemetryConstants.ACTION_PARAMETERS_STRING_VALUE, suggestion.StringRepresentation},
                {TelemetryConstants.ACTION_PARAMETERS_IS_ACTION, suggestion.IsAction},
                {TelemetryConstants.ACTION_PARAMETERS_IS_REAL_VALUE, suggestion.IsRealValue}
            };
        }

        /// <summary>
        /// When the parent is an aggregator presenter, the panel reports its own location.
        /// Otherwise it reports the location its parent reports.
        /// </summary>
        public override string LocationNameForTelemetry
        {
            get
            {
                if (ParentPresenter is IAggregatorPresenter _)
                {
                    return TelemetryConstants.PROPERTIES_PANEL_LOCATION;
                }

                return ParentPresenter.LocationNameForTelemetry;
            }
        }

        /// <summary>
        /// Empties the list and the selection, raises the object-in-edition change, and pushes a
        /// blank header to the view. When InnerRefreshView calls this for unloaded objects, the
        /// selection is emptied too. Unlike the empty branch of InnerRefreshView, the header gets
        /// an empty name and an empty icon.
        /// </summary>
        private void ClearList()
        {
            _propertiesList.Clear();
            _selectedObjects.Clear();
            OnObjectInEditionChanged();

            // This assumes DefaultInfoForEmptySelection has been set; ClearList dereferences it.
            _objectsInfo = new ObjectsInfo
            {
                name = string.Empty,
                description = this.DefaultInfoForEmptySelection.Description,
                icon = Icon.Empty.ConvertToViewIcon(),
                status = GetStatusForView(Status),
                hasCompanionEditor = false,
                showHeader = _propertiesConfigurations.ShowHeader
            };

            _mobileView.RefreshObjectsInfo();
        }

        /// <summary>
        /// Handlers are detached so the view and list no longer call into a disposed presenter.
        /// </summary>
        public override void Dispose()
        {
            // Base disposal runs first, and the handlers added in the constructor are detached
            // afterwards.
            base.Dispose();

            this._mobileView.GetObjectsInfo -= OnGetObjectsInfo;
            this._mobileView.IsBackgroundFilledIn -= IsBackgroundFilledIn;
            this._mobileView.CustomResourceRequested -= OnResourceProvided;
            this._mobileView.PropertiesListActivated -= PropertiesListActivated;
            this._mobileView.CompanionEditorActivated -= CompanionEditorActivated;
            this._propertiesList.SelectedPropertyChanged -= RefreshAggregatorOnPropertyChanged;
            this._propertiesList.SelectedPropertyChangedChangedByUser -= SelectedPropertyChangedChangedByUserOnList;
            this._propertiesList.PredefinedValuesRequested -= PropertiesList_PredefinedValuesRequested;
            this._propertiesList.PredefinedValuesShown -= PropertiesList_PredefinedValuesShown;

            this._propertiesList.PredefinedValuePicked -= PropertiesList_PredefinedValuePicked;
            this._propertiesList.PropertyDoubleClicked -= PropertiesList_PropertyDoubleClicked;

            this._propertiesList.PropertiesWidthsChanged -= PropertiesList_PropertiesWidthsChanged;
            this._propertiesList.PropertiesWidthsRequested -= PropertiesList_PropertiesWidthsRequested;

            if (this.Aggregator != null)
            {
                this.Aggregator.EnvironmentChanged -= RefreshEnvironment;
            }
        }

        /// <summary>
        /// For example, if the companion editor was visible when it became unavailable, it is
        /// hidden and true is remembered. When it becomes available again, it is shown again.
        /// </summary>
        public bool IsCompanionEditorAvailable
        {
            get => _isCompanionEditorAvailable;
            set
            {
                if (_isCompanionEditorAvailable == value)
                {
                    return;
                }

                _isCompanionEditorAvailable = value;

                // When an editor becomes available, the remembered choice is applied. When it goes
                // away, the current visibility is saved first, then the editor is hidden.
                if (_isCompanionEditorAvailable)
                {
                    if (_goToCompanionEditorWhenAvailable.HasValue)
                    {
                        IsCompanionEditorVisible = _goToCompanionEditorWhenAvailable.Value;
                    }
                }
                else
                {
                    _goToCompanionEditorWhenAvailable = IsCompanionEditorVisible;
                    IsCompanionEditorVisible = false;
                }
            }
        }

        /// <summary>
        /// Assigning the current value does nothing, so CompanionEditorShown fires only once for
        /// each change from hidden to shown.
        /// </summary>
        public bool IsCompanionEditorVisible
        {
            get => _isCompanionEditorVisible;
            set
            {
                if (_isCompanionEditorVisible == value)
                {
                    return;
                }

                _isCompanionEditorVisible = value;

                // Listeners are notified only when the editor changes from hidden to shown.
                if (_isCompanionEditorVisible)
                {
                    _companionEditorShown?.Invoke();
                }
            }
        }

        /// <summary>
        /// The view creates the companion view. This presenter does not keep a reference to the
        /// result until AddCompanionView is called.
        /// </summary>
        T IPropertiesPresenter.CreateCompanionView<T>(string viewName)
        {
            return _mobileView.CreateCompanionView<T>(viewName);
        }

        void IPropertiesPresenter.AddCompanionView(IWebView companionView)
        {
            // The view is stored as CompanionEditorView before it is added to the panel view.
            CompanionEditorView = companionView;

            _mobileView.AddCompanionView(companionView);
        }

        /// <summary>
        /// Copies the status fields into the view-side structure and converts the decoration with
        /// ToView.
        /// </summary>
        private ObjectsStatus GetStatusForView(PropertiesStatus status)
        {
            return new ObjectsStatus
            {
                description = status.Description,
                author = status.Author,
                date = status.Date,
                decorations = status.Decoration.ToView(),
                isVisible= status.IsVisible
            };
        }

        /// <summary>
        /// A diagnostics snapshot of the companion editor flags, the comparison mode and the
        /// selected property's type. The type entry is null when there is no list or no selected
        /// property.
        /// </summary>
        DiagnosticsInfo IPendingStateProvider.CreatePendingState() => new DiagnosticsInfo
        {
            Name = StringResources.LookupString(44647),
            Properties = new Dictionary<string, string>()
            {
                {TelemetryConstants.ACTION_PARAMETERS_ACTIVE_COMPANION_EDITOR, _isCompanionEditorAvailable.ToString()},
                {TelemetryConstants.ACTION_PARAMETERS_ACTIVE_COMPANION_EDITOR_VISIBLE, _isCompanionEditorVisible.ToString()},
                {TelemetryConstants.ACTION_PARAMETERS_IS_COMPARISON_ACTIVE, IsComparisonActive.ToString()},
                {TelemetryConstants.ACTION_PARAMETERS_PROPERTY_TYPE, _propertiesList?.SelectedProperty?.PropertyType.ToString()},
            }
        };

        #endregion Private
        #region Queries

        /// <summary>
        /// Returns one entry for each property to show. Each entry pairs an owner with a descriptor
        /// for every compared object and carries a flag taken from the first such pair. A single
        /// object takes a shortcut with none of the exclusions below. An empty input skips the loop
        /// and yields an empty result.
        /// </summary>
        public IEnumerable<Pair<IEnumerable<Pair<AbstractObject, PropertyDescriptor>>, bool>> GetCommonPropertiesInOrder(IEnumerable<AbstractObject> objs)
        {
            List<AbstractObject> toGo = objs.ToList();
            if (toGo.IsSingle())
            {
                return PropertiesExtensions.GetAllProperties(toGo.First(), _propertyFilter, MergeContext)
                    .Select(entry => Pair.Create(Pair.Create(entry.Owner, entry.Descriptor).ToEnumerable(), entry.IsLastOfClientEvent));
            }

            AbstractObject[] objsAux = toGo.ToArray();

            // Keeps the objects that are not marked to be ignored in multiple selection. Whether
            // they replace the full set is decided just below.
            AbstractObject[] objsWithProperties = toGo.Where(x => !(x is IIgnoredInMultipleSelection)).ToArray();

            // Objects marked IIgnoredInMultipleSelection are dropped from the comparison only when
            // at least one other object remains; if every selected object is ignored, all of them
            // are compared as they are.
            if (objsWithProperties.Length > 0 && objsWithProperties.Length != objsAux.Length)
            {
                objsAux = objsWithProperties;
            }

            var unsorted = new Dictionary<string, List<PropertiesExtensions.PropertyEntry>>();
            List<string> unsortedOrder = new List<string>();

            for (int i = 0; i < objsAux.Length; i++)
            {
                foreach (var propOrderInfo in PropertiesExtensions.GetAllProperties(objsAux[i], _propertyFilter, MergeContext))
                {
                    // Action flow and configuration properties are never compared across objects.
                    if (propOrderInfo.Descriptor.PropertyType == PropertyType.ActionFlowDefinition || propOrderInfo.Descriptor.PropertyType == PropertyType.Configurations)
                    {
                        continue;
                    }

                    // Ghost wrapper descriptors are skipped in comparison mode.
                    if ((propOrderInfo.Descriptor as IWrapperPropertyDescriptor)?.IsGhostPropertyDescriptor ?? false)
                    {
                        continue;
                    }

                    // Only properties from the collection indexes in Orders take part in the
                    // comparison.
                    if (!Orders.Contains(propOrderInfo.Index))
                    {
                        continue;
                    }

                    var eventHandlerName = (propOrderInfo.Owner as CustomEventHandler)?.Event.Name;
                    var propDescriptorName = propOrderInfo.Descriptor.Name;

                    // The key joins display name, descriptor name and event name, so two
                    // properties line up across objects only when all three agree. The event name
                    // keeps handlers of different events apart even when their descriptors share a
                    // name.
                    var propInfoKey = string.Concat(propOrderInfo.Descriptor.GetDisplayName(propOrderInfo.Owner), propDescriptorName, eventHandlerName);

                    // The first time a key is seen, it is recorded in unsortedOrder, which later
                    // fixes the output order.
                    if (!unsorted.ContainsKey(propInfoKey))
                    {
                        unsorted.Add(propInfoKey, new List<PropertiesExtensions.PropertyEntry>());
                        unsortedOrder.Add(propInfoKey);
                    }
                    unsorted[propInfoKey].Add(propOrderInfo);

                }

                // After object i, a property common to all objects so far has exactly i + 1
                // entries. If no key has that count, the intersection is already empty, so the
                // loop stops early instead of reading the remaining objects. For example, after
                // the second object every key with only 1 entry has dropped out.
                var processedCount = i + 1;
                // If the first object contributes no properties, All over an empty collection is
                // true and the empty result is returned at once.
                if (unsorted.Values.All(x => x.Count != processedCount))
                {
                    return Enumerable.Empty<Pair<IEnumerable<Pair<AbstractObject, PropertyDescriptor>>, bool>>();
                }
            }

            // The result follows the first-seen order of the keys, which is the order of the first
            // object's properties. Only keys present once per compared object survive.
            return unsortedOrder
                .Select(x => unsorted[x])
                .Where(x => x.Count == objsAux.Length)
                .Select(x => Pair.Create(x.Select(y => Pair.Create(y.Owner, y.Descriptor)), x.First().IsLastOfClientEvent));
        }


        /// <summary>
        /// Shows the properties panel before the list is activated, so focus lands in the list and
        /// not in the companion editor.
        /// </summary>
        public override void Activate()
        {
            this._mobileView.SetActiveInnerPanel(InnerPanel.Properties);
            _propertiesList.Activate();
        }

        public override bool CanDisplayKind(AbstractObjectKind kind)
        {
            // This panel accepts objects of every kind.
            return true;
        }

        public override PresenterContext GetPresenterContext()
        {
            // The panel's configuration is registered on the base context, so code that reads
            // data-type edition settings finds it.
            var context = base.GetPresenterContext();

            context.RegisterConfiguration<IDataTypeEditionConfiguration>(_propertiesConfigurations);

            return context;
        }

        /// <summary>
        /// Every path except a run interaction ends in the built-in text handling followed by the
        /// base handler. Because of the &amp;&amp;, the base handler runs only when the built-in
        /// handler returns true.
        /// </summary>
        internal sealed override bool InnerOnKeyPressed(ShortcutKey key, bool checkParent)
        {
            // This cast assumes the list's selected property is always a Property.
            var selectedProperty = (Property)SelectedProperty;

            // With no object or with several objects selected, only the built-in and base handling
            // apply.
            if (!_selectedObjects.IsSingle())
            {
                return HandleBuiltinTextEditionShortcut(key) && base.InnerOnKeyPressed(key, checkParent);
            }

            var objectInEdition = _selectedObjects.First();

            // Keyboard commands are offered first for a selected property that does not belong to
            // the object's regular service properties.
            if (selectedProperty != null && !PropertiesService.GetPropertiesForObject(this, objectInEdition).Contains(selectedProperty))
            {
                // FirstIfSingleOrDefault yields at most one applicable interaction for this key,
                // and it runs only if it is non-null and enabled.
                var inter = CommandExtensions.ApplicableInteractions(this, selectedProperty, InteractionType.PropertySuggestions, key, false).FirstIfSingleOrDefault();
                if (inter != null && inter.IsEnabled)
                {
                    inter.Action.Invoke();
                    return true;
                }
            }


            // Copy handling needs both a selected property and a text selection. Without either
            // one, the key is passed on unchanged.
            if (SelectedProperty == null || TextSelection == null)
            {
                return HandleBuiltinTextEditionShortcut(key) && base.InnerOnKeyPressed(key, checkParent);
            }

            var mappings = ShortcutKeysMappings.Current;
            // Only copy and cut are intercepted, to copy the property's selected text. Every path
            // still falls through to the built-in and base handling.
            if (!key.IsOneOf(mappings.CopyShortcutKey, mappings.CopyAlternativeShortcutKey, mappings.CutShortcutKey, mappings.CutAlternativeShortcutKey))
            {
                return HandleBuiltinTextEditionShortcut(key) && base.InnerOnKeyPressed(key, checkParent);
            }

            // When the selected text is empty, the clipboard is left as it is.
            var text = PropertiesService.GetSelectedText(_propertiesList);
            if (!text.IsEmpty())
            {
                Runtime.Instance.CopyToClipboard(null, text, null);
            }

            return HandleBuiltinTextEditionShortcut(key) && base.InnerOnKeyPressed(key, checkParent);
        }

        /// <summary>
        /// Returns null for a state of another type without calling the base restore. Otherwise the
        /// selection, the property and the text selection are restored before the base state.
        /// </summary>
        protected override AbstractPresenter RestoreState(IPresenterState genericState)
        {
            if (!(genericState is State state))
            {
                return null;
            }

            // The objects are restored first, because the property lookups below read the list
            // rebuilt for them.
            SelectedObjects = state.SelectedObjects;

            if (state.SelectedSynthetizedProperty != null)
            {
                // Single throws unless exactly one synthesized property, one without a descriptor,
                // has the saved display name.
                SelectedProperty = _allPropertiesNotFiltered.Single(evs => evs.PropertyDescriptor == null && evs.DisplayName == state.SelectedSynthetizedProperty);
            }
            else
            {
                var selectedPropertyPair = state.SelectedPropertyPair;
                // A saved descriptor pair is looked up in the rebuilt list through the inner
                // presenter, and no saved pair clears the selection.
                SelectedProperty = selectedPropertyPair == null ? null : GetProperty(selectedPropertyPair.First, selectedPropertyPair.Second);
            }

            // A text selection is restored only when a property was found to hold it.
            if (SelectedProperty != null)
            {
                this.TextSelection = state.TextSelection;
            }

            // Base restoration runs last, after the panel-specific values are in place.
            return base.RestoreState(genericState);
        }
        /// <summary>
        /// Each state capture builds a new State from this presenter's current selection and
        /// selected property.
        /// </summary>
        protected override AbstractPresenter.State GetCurrentState(AbstractPresenter activeEditor) => new State(this, activeEditor);

        /// <summary>
        /// This panel always asks for its state to be stored.
        /// </summary>
        protected override bool InnerShouldStoreState => true;

        /// <summary>
        /// Set only through AddCompanionView, and null until a companion view has been added.
        /// </summary>
        public IView CompanionEditorView { get; private set; }

        IView IPropertiesPresenter.View { get { return _mobileView; } }
        #endregion

        #region InnerRefreshes
        /// <summary>
        /// There are four cases. An empty selection shows the default header. Any unloaded object
        /// clears the list. An unchanged generation with no forced refresh does nothing. Otherwise
        /// the list and header are rebuilt. The first three cases return without calling the base
        /// refresh.
        /// </summary>
        protected override void InnerRefreshView()
        {
            //if nothing is selected we set a blank state
            if (_selectedObjects.IsEmpty())
            {
                _objectsInfo = new ObjectsInfo
                {
                    name = DefaultInfoForEmptySelection.Name,
                    description = DefaultInfoForEmptySelection.Description,
                    icon = DefaultInfoForEmptySelection.Icon.ConvertToViewIcon(DefaultInfoForEmptySelection.OwnerObject, _mobileView),
                    hasCompanionEditor = false,
                    status = GetStatusForView(Status),
                    showHeader = _propertiesConfigurations.ShowHeader
                };
                _mobileView.RefreshObjectsInfo();
                return;
            }
            else if (_selectedObjects.Any(evt => !evt.IsLoaded))
            {
                // if one of the selected objects is still not loaded, the properties list stays blank until they are all loaded
                ClearList();
                return;
            }
            else if (!ForceRefresh && _selectedObjects.All(ViewGenerationIsUpToDate))
            {
                // Nothing has changed since the last build, so neither the list nor the header is
                // touched.
                return;
            }
            else
            {
                // Only the first object's generation is stored. Any other object whose generation
                // differs causes a rebuild on each refresh.
                _objectInEditionViewGeneration = ObjectInEdition?.ViewGeneration ?? 0;
                // ToArray runs the lazy property chain once, here, and stores the result on the
                // inner list.
                _allPropertiesNotFiltered = GetAllPropertiesFor(_selectedObjects).ToArray();
                _objectsInfo = UpdateViewAndGetObjectsInfo();
            }

            // The view re-reads the header through GetObjectsInfo, and the base refresh then runs.
            _mobileView.RefreshObjectsInfo();
            base.InnerRefreshView();
        }

        /// <summary>
        /// Used with All over the selection, so every selected object has to match the one stored
        /// generation.
        /// </summary>
        private bool ViewGenerationIsUpToDate(AbstractObject obj)
        {
            return obj.ViewGeneration == _objectInEditionViewGeneration;
        }

        #endregion

        #region Static

        /// <summary>
        /// Only properties from these collection indexes take part in multi-object comparison.
        /// </summary>
        private static readonly HashSet<CollectionIndex> Orders = new HashSet<CollectionIndex>
        {
            CollectionIndex.AbstractObject,
            CollectionIndex.AbstractExpression,
            CollectionIndex.AbstractNode,
            CollectionIndex.AbstractEvent,
            CollectionIndex.Widget,
            CollectionIndex.AbstractNodeWithFlowIntegration,
            CollectionIndex.ExternalLogicNode,
            CollectionIndex.BusinessProcessActionAutomatic,
            CollectionIndex.BusinessProcessActionWait,
            CollectionIndex.BusinessProcessActionSystemRule,
        };
        #endregion
        public IEnumerable<IProperty> GetPropertiesFor(AbstractObject owner)
        {
            // Wraps a single owner in a sequence and uses the shared path. Comparison mode still
            // depends on the current selection.
            return GetAllPropertiesFor(owner.ToEnumerable());
        }

        public IEnumerable<IProperty> GetPropertiesFor(IEnumerable<AbstractObject> owners)
        {
            return GetAllPropertiesFor(owners);
        }

        private IEnumerable<Property> GetAllPropertiesFor(IEnumerable<AbstractObject> owners)
        {
            // GetCommonPropertiesInOrder is lazy and returns a single object's properties
            // unfiltered. Merge, service, custom-group and debug properties are added only when no
            // comparison is active.
            var allProperties = GetCommonPropertiesInOrder(owners).Select(t => CreateCommonProperty(t.First, t.Second));

            // owners must be non-empty in this branch, because First throws on an empty sequence.
            if (!this.IsComparisonActive)
            {
                var objectInEdition = owners.First();

                // In single-object mode, the order is the object's own properties, then the merge
                // group, then the service-provided properties.
                allProperties = allProperties.Concat(CreateGroupedPropertiesOfMergeIfExists(objectInEdition))
                    .Concat(PropertiesService.GetPropertiesForObject(this, objectInEdition));

                if (objectInEdition is ICustomObject)
                {
                    // Custom objects get wrapped built-in properties merged into their plain
                    // counterparts.
                    allProperties = FilterPropertiesFromGroup(allProperties);
                }

                // In single-object mode, debug values are taken from the current first selected
                // object, not from the owners passed in.
                if (ObjectInEdition != null && UserSettings.Settings.Instance.ShowHiddenProperties)
                {
                    allProperties = allProperties.Concat(CreateGroupedPropertiesOfDebugObjectProperties(ObjectInEdition));
                }
            }

            return allProperties;
        }

        /// <summary>
        /// Wraps the owner and descriptor pairs in one Property. In merge mode, the merge data is
        /// applied before the property is returned.
        /// </summary>
        private Property CreateCommonProperty(IEnumerable<Pair<AbstractObject, PropertyDescriptor>> propertyPairs, bool isSeparatorProperty)
        {
            var property = new Property(this, propertyPairs)
            {
                IsSeparatorProperty = isSeparatorProperty
            };

            if (this.MergeContext.IsMerge())
            {
                property.ApplyMerge(this.MergeContext);
            }

            return property;
        }

        /// <summary>
        /// Adds the properties of the object's merge match that are not regular object properties,
        /// plus merge extra pairs, in the merge group.
        /// </summary>
        private IEnumerable<Property> CreateGroupedPropertiesOfMergeIfExists(AbstractObject mergeObject)
        {
            // Merge-only pairs are added as a separate group, and hidden ones appear only with
            // ShowHiddenProperties on.
            if (this.MergeContext.IsMerge() && mergeObject.ForcedMatchOrMatch != null)
            {
                return mergeObject.ForcedMatchOrMatch.Properties
                    .Where(pair => !pair.IsActualObjectProperty || pair is MergeExtraPropertyPair)
                    .Where(pair => pair.IsVisible || UserSettings.Settings.Instance.ShowHiddenProperties)
                    .Select(pair => new Property(this, mergeObject, pair, false) { Group = PresenterConstants.MergePropertiesGroup });
            }

            return Enumerable.Empty<Property>();
        }

        /// <summary>
        /// For example, with the list [W, X, P], where W wraps a built-in custom property named
        /// like the plain property P, the swap gives [P, X, null]. The clean-up then gives [P, X],
        /// with P taking W's group.
        /// </summary>
        private IEnumerable<Property> FilterPropertiesFromGroup(IEnumerable<Property> properties)
        {
            var originalProperties = properties.ToList();
            var filteredProperties = properties.ToList();
            var changed = false;

            for (int i = 0; i < originalProperties.Count; i++)
            {
                if (originalProperties[i].PropertyDescriptor is IWrapperPropertyDescriptor wrapper
                    && wrapper.WrappedObject is CustomProperty customProperty
                    && customProperty.IsBuiltInProperty)
                {
                    // This matches a wrapped built-in custom property to the plain property with
                    // the same name. The plain property takes the wrapper's slot and group, and
                    // its own slot is emptied, so it appears once, at the wrapper's position.
                    var builtInIndex = originalProperties.IndexOf(p => p.Name == customProperty.Name && !(p.PropertyDescriptor is IWrapperPropertyDescriptor));

                    if (builtInIndex != -1)
                    {
                        var builtInProperty = originalProperties[builtInIndex];
                        builtInProperty.Group = customProperty.Group;
                        filteredProperties[i] = builtInProperty;
                        filteredProperties[builtInIndex] = null;
                        changed = true;
                    }
                }
            }

            // When nothing was swapped, the original sequence is returned and the copied lists are
            // discarded.
            if (!changed)
            {
                return properties;
            }

            // Removes the slots emptied during the swaps, working in place on the filtered list.
            for (int i = 0; i < filteredProperties.Count; i++)
            {
                if (filteredProperties[i] == null)
                {
                    filteredProperties.RemoveAt(i);
                    // The index steps back after RemoveAt because the next element has shifted
                    // into the current slot.
                    i--;
                }
            }

            return filteredProperties;
        }

        /// <summary>
        /// An iterator that yields debug-only key, hash and generation values for one object, each
        /// as a read-only text property in one debug group.
        /// </summary>
        private IEnumerable<Property> CreateGroupedPropertiesOfDebugObjectProperties(AbstractObject obj)
        {
            Property DebugProperty(string name, string value)
            {
                return new Property(this, obj, name, name, value, false) { Group = StringResources.LookupString(43111) };
            }

            // This check repeats the caller's, so the method yields nothing when hidden properties
            // are off.
            if (!UserSettings.Settings.Instance.ShowHiddenProperties)
            {
                yield break;
            }

            yield return DebugProperty(StringResources.LookupString(43107), obj.Key.ToString());
            yield return DebugProperty(StringResources.LookupString(43125), obj.Key.DatabaseValue());
            yield return DebugProperty(StringResources.LookupString(43162), obj.GetReferenceKey(obj.OwnerESpace, null));
            yield return DebugProperty(StringResources.LookupString(43156), obj.GetAbsoluteKey().ToString());
            yield return DebugProperty(StringResources.LookupString(43175), obj.GetGlobalObjectKey().ToString());
            yield return DebugProperty(StringResources.LookupString(43189), obj.ViewGeneration.ToString());
            yield return DebugProperty(StringResources.LookupString(43205), obj.ChildCollectionsViewGeneration.ToString());
            yield return DebugProperty(StringResources.LookupString(43259), obj.GetHash(HashType.Definition).ToString());
            yield return DebugProperty(StringResources.LookupString(43254), obj.GetHash(HashType.Signature).ToString());
            yield return DebugProperty(StringResources.LookupString(43781), obj.GetHash(HashType.Compilation).ToString());
            yield return DebugProperty(StringResources.LookupString(43799), obj.GetHash(HashType.Behavior).ToString());

            // LastModifiedByCommand is shown only for merge units.
            if (obj.IsMergeUnit)
            {
                yield return DebugProperty(StringResources.LookupString(43836), obj.LastModifiedByCommand.ToString());
            }

            if (obj is AbstractUserAction userAction)
            {
                // For user actions, the dependency names are sorted before they are joined. For
                // test cases, below, they keep their original order.
                yield return DebugProperty(StringResources.LookupString(43845),
                    userAction.GetTestableActionDependencies().OrderBy(x => x).Select(x => x.AsAbstractObject.DisplayName).StrCat(StringResources.LookupString(43872)));
            }

            if (obj is AbstractTestCase testCase)
            {
                yield return DebugProperty(StringResources.LookupString(43845),
                    testCase.GetTestableActionDependencies().Select(x => x.AsAbstractObject.DisplayName).StrCat(StringResources.LookupString(43872)));
                // Test cases also show the transitive closure compilation hash, both current and
                // as of the last run.
                yield return DebugProperty(StringResources.LookupString(43877), testCase.TransitiveClosureCompilationHash.ToString());
                yield return DebugProperty(StringResources.LookupString(43905), testCase.GetTransitiveClosureCompilationHashOfLastRun().ToString());
            }
        }

        public IProperty GetProperty(AbstractObject obj, PropertyDescriptor propDesc)
        {
            // Looks the property up in the inner list's current properties, so it depends on the
            // list already being built.
            return _propertiesList.GetProperty(obj, propDesc);
        }

        public bool IsPropertyLoaded(IProperty property)
        {
            return _propertiesList.IsPropertyLoaded(property);
        }

        public void EnsurePropertyIsVisible(IProperty property)
        {
            // Switches to the properties panel before scrolling, because the property cannot be
            // seen while the companion editor is shown.
            _mobileView.SetActiveInnerPanel(InnerPanel.Properties);
            _propertiesList.EnsurePropertyIsVisible(property);
        }

        public IProperty CreateProperty(AbstractObject obj, PropertyDescriptor propDesc)
        {
            // Creates a standalone Property for the descriptor and object, and does not add it to
            // the list.
            return new Property(this, propDesc, obj);
        }

        #region State
        /// <summary>
        /// Saved with Newtonsoft.Json. Objects are stored as identifiers and properties as names,
        /// so that they can be resolved again against the loaded model.
        /// </summary>
        [System.Serializable]
        public class State : AbstractEditorPresenter.State
        {
            /// <summary>
            /// The identifier of the selected property's owner, paired with the property's
            /// descriptor name.
            /// </summary>
            [Newtonsoft.Json.JsonProperty]
            readonly Pair<AbstractObjectIdentifier, string> selectedPropertyPair;

            [Newtonsoft.Json.JsonProperty]
            public readonly string SelectedSynthetizedProperty;

            /// <summary>
            /// The identifiers of the selected objects, in their selection order.
            /// </summary>
            [Newtonsoft.Json.JsonProperty]
            readonly IList<AbstractObjectIdentifier> selectedObjectsIds;

            [Newtonsoft.Json.JsonIgnore]
            public Pair<AbstractObject, PropertyDescriptor> SelectedPropertyPair
            {
                get
                {
                    if (selectedPropertyPair == null)
                    {
                        return null;
                    }

                    // Resolving the pair looks up the object and property by name at read time, so
                    // it reflects the model as it is when restored.
                    var obj = this.selectedPropertyPair.First.GetAbstractObject();
                    var prop = obj.GetPropertyByName(this.selectedPropertyPair.Second);
                    return Pair.Create(obj, prop);
                }
            }

            [Newtonsoft.Json.JsonIgnore]
            public IEnumerable<AbstractObject> SelectedObjects
            {
                // This is lazy, so identifiers are resolved each time it is enumerated. The
                // SelectedObjects setter enumerates it once, into an array.
                get => selectedObjectsIds.Select(x => x.GetAbstractObject());
            }

            [Newtonsoft.Json.JsonProperty]
            public readonly TextSelection TextSelection;

            /// <summary>
            /// Applies the new eSpace instance id to the base state, to every stored object
            /// identifier and to the property owner's identifier.
            /// </summary>
            public override void OverrideESpaceInstanceId(Guid newESpaceInstanceId)
            {
                base.OverrideESpaceInstanceId(newESpaceInstanceId);

                // Restored identifiers must point to the new eSpace instance, or they resolve
                // against the old one.
                selectedObjectsIds.Apply(x => x.OverrideESpaceInstanceId(newESpaceInstanceId));

                //if one of the restored pairs is an EPropery the fake object will have the wrong eSpaceInstanceId
                if (this.selectedPropertyPair != null)
                {
                    this.selectedPropertyPair.First.OverrideESpaceInstanceId(newESpaceInstanceId);
                }
            }

            /// <summary>
            /// Used when deserializing. The fields are filled from the JSON and not from a
            /// presenter.
            /// </summary>
            [Newtonsoft.Json.JsonConstructor]
            internal State() { }

            /// <summary>
            /// The text selection is saved only together with a selected property, which matches
            /// the restore rule in RestoreState.
            /// </summary>
            public State(PropertiesPanelPresenter presenter, AbstractPresenter activeEditor) : base(presenter, activeEditor)
            {
                if (presenter.SelectedProperty != null)
                {
                    var tmpProp = presenter.SelectedProperty.GetPropertyPair();

                    // A property without a descriptor pair is saved by its display name and
                    // matched by that name on restore.
                    if (tmpProp == null)
                    {
                        SelectedSynthetizedProperty = presenter.SelectedProperty.DisplayName;
                    }
                    else
                    {
                        // Stores the owner's identifier and the descriptor's name, not the live
                        // objects.
                        selectedPropertyPair = Pair.Create(tmpProp.First.Id, tmpProp.Second.Name);
                    }

                    this.TextSelection = presenter.TextSelection;
                }

                // The selection is stored as identifiers, in the same order, so that RestoreState
                // rebuilds it with the same first object.
                selectedObjectsIds = presenter.SelectedObjects.Select(evt => evt.Id).ToList();
            }
        }
        #endregion
    }
}
