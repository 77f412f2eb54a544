/*
 * Edits a schedule property through a view: it turns the stored text into structured view data
 * when the view asks, and turns the view's latest data back into text when a merge is requested.
 * The stored text is read as space-separated tokens, while the text written back joins its parts
 * with commas. HasPendingMerge and the weekday filter both read data captured by
 * OnViewChangedData. Incomplete weekly, monthly or week-of-month input shows a warning instead of
 * writing the property.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.View;
using TextSelection = ServiceStudio.Presenter.TextSelection;

internal sealed class SchedulePresenter : AbstractEditorPresenter, IEditorPresenterExtras {

    #region Private variables

    private readonly AbstractObject _objectInEdition;
    private readonly PropertyDescriptor _propertyInEdition;
    private readonly string _propertyKey;

    /// <summary>
    /// This is the property text as it stood when the editor opened; it is parsed to fill the view
    /// and compared with the new text so an unchanged value is not written back.
    /// </summary>
    private string _sourceValue;

    /// <summary>
    /// It stays false until the view reports its first change; until then _viewData is unset and
    /// HasPendingMerge skips all formatting.
    /// </summary>
    private bool _isModelValid = false;
    private ScheduleEditorViewData _viewData;
    #endregion

    public SchedulePresenter(string name, IPresenter parentPresenter, AbstractObject objectInEdition, PropertyDescriptor propertyDescription, string value, string propertyKey, IScheduleEditorView view):
        base(name, parentPresenter, MergeContext.None, view) {
        _sourceValue = value;
        _objectInEdition = objectInEdition;
        _propertyInEdition = propertyDescription;
        _propertyKey = propertyKey;


        // Handlers are attached before Load so any event the view raises while loading already
        // reaches this presenter.
        view.GetSchedule += OnViewRequestData;
        view.ScheduleChanged += OnViewChangedData;
        view.Load();
    }

    #region IEditorPresenterOverride
    public override int HelpId => 13002;

    /// <summary>
    /// Returns null because this editor doesnt have text
    /// </summary>
    public override TextSelection? TextSelection {
        get => null;
        set {}
    }


    public override AbstractObject ObjectInEdition => _objectInEdition;
    public override PropertyDescriptor PropertyInEdition => _propertyInEdition;
    #endregion

    #region ViewEvents
    private void OnViewChangedData(ScheduleEditorViewData data) {
        _viewData = data;
        _isModelValid = true;
    }
    #endregion

    #region ScheduleEditorViewOverride
    /// <summary>
    /// Returns false only after warning that times, weekdays or month days are missing; every other
    /// path returns true, and the property changes only when the new text differs from
    /// _sourceValue.
    /// </summary>
    public bool HasPendingMerge() {

        if (!_isModelValid)
            return true;

        string value = string.Empty;

        // When both parts of a weekly or monthly choice are empty, no branch matches and value
        // stays empty, so the property is cleared if it held anything.
        switch (_viewData.selectedOption) {
            case OccursOption.Daily: {
                if (!_viewData.times.IsNullOrEmpty())
                    value = string.Join(',', _viewData.times);
                break;
            }
            case OccursOption.Weekly: {
                if (!_viewData.weekly.IsNullOrEmpty() && !_viewData.times.IsNullOrEmpty()) {
                    // FindAll walks DaysOfWeek, so selected days come out in that list's order
                    // whatever order the view sent, each cut to three characters, the prefix form
                    // the parser reads.
                    var weekDays = ScheduleOptions.DaysOfWeek.FindAll(WeekDayFound).Select(weekDay => weekDay.Left(3));
                    value = string.Join(',', _viewData.times) + ',' + string.Join(',', weekDays);
                } else if (_viewData.times.IsNullOrEmpty() && !_viewData.weekly.IsNullOrEmpty()) {
                    DisplayMissingValuesMessage(_propertyKey, ScheduleOptions.NoTimesMessage);
                    return false;
                } else if (_viewData.weekly.IsNullOrEmpty() && !_viewData.times.IsNullOrEmpty()) {
                    DisplayMissingValuesMessage(_propertyKey, ScheduleOptions.NoWeekdaysMessage);
                    return false;
                }
                break;
            }
            case OccursOption.Monthly: {
                if (!_viewData.daysOfMonth.IsNullOrEmpty() && !_viewData.times.IsNullOrEmpty()) {
                    value = string.Join(',', _viewData.times) + ',' + string.Join(',', _viewData.daysOfMonth);
                } else if (_viewData.times.IsNullOrEmpty() && !_viewData.daysOfMonth.IsNullOrEmpty()) {
                    DisplayMissingValuesMessage(_propertyKey, ScheduleOptions.NoTimesMessage);
                    return false;
                } else if (_viewData.daysOfMonth.IsNullOrEmpty() && !_viewData.times.IsNullOrEmpty()) {
                    DisplayMissingValuesMessage(_propertyKey, ScheduleOptions.NoMonthDaysMessage);
                    return false;
                }
                break;
            }
            case OccursOption.MonthlyDayOfWeek: {
                if (!_viewData.times.IsNullOrEmpty()) {
                    var time = string.Join(',', _viewData.times);
                    // This is a reverse lookup from the shown label to its stored key; if no label
                    // matches, FirstOrDefault yields a default pair whose null Key concatenates as
                    // empty text.
                    var weekOfMonth = ScheduleOptions.WeekOfMonthLabels.FirstOrDefault(weekOfMonthLabel => weekOfMonthLabel.Value == _viewData.weekDayOfMonth).Key;
                    // Only the three-character prefix of the chosen DaysOfWeek entry is stored,
                    // the same form the parser matches.
                    var dayOfMonth = _viewData.dayOfMonth.Left(3);

                    value = time + ',' + weekOfMonth + ',' + dayOfMonth;
                } else {
                    DisplayMissingValuesMessage(_propertyKey, ScheduleOptions.NoTimesMessage);
                    return false;
                }
                break;
            }
            case OccursOption.OnIdle:
                value = StringResources.LookupString(37460);
                break;
        }

        if(value != _sourceValue)
            PropertiesCommands.ChangeProperty(_objectInEdition,
                _propertyInEdition,
                value,
                Guid.Empty,
                ParentPresenter);
        return true;
    }

    /// <summary>
    /// Writes empty text unless the original value was already empty, so clearing an empty schedule
    /// issues no change.
    /// </summary>
    public void Clear() {

        if (!_sourceValue.IsEmpty())
            PropertiesCommands.ChangeProperty(_objectInEdition,
                _propertyInEdition,
                string.Empty,
                Guid.Empty,
                ParentPresenter);
    }

    /// <returns>ScheduleEditorViewInfo,  which contains both the resources and the data to populate the webView</returns>
    private ScheduleEditorViewInfo OnViewRequestData() {
        var resources = GetSchedulerResources();

        // A source value equal to this looked-up text opens the on-idle option with every list
        // empty, skipping token parsing.
        if (_sourceValue == StringResources.LookupString(37478)) {
            return new ScheduleEditorViewInfo { resources = resources, data = GetLastMinuteDataToView() };
        }

        var selectedOption = OccursOption.Daily;
        var times = new List<string>();
        var daysOfMonth = new List<string>();
        var dayOfMonth = ScheduleOptions.DaysOfWeek.FirstOrDefault();
        var weekDayOfMonth = ScheduleOptions.WeeksOfMonth.FirstOrDefault();
        var weekly = new List<string>();

        // Tokens are classified in this order and later tokens can switch selectedOption; for
        // example "08:00 10 20" gives times [08:00], daysOfMonth [10, 20] and Monthly.
        var viewInformation = _sourceValue.Split(' ');
        foreach (var element in viewInformation) {
            if (element.Contains(':')) { //Every 00:00:00
                times.Add(element);
            } else if (Int32.TryParse(element, NumberStyles.Integer, Constants.IntegerFormatProvider, out var dayNumber)) { //10 of every month
                daysOfMonth.Add(dayNumber.ToString());
                selectedOption = OccursOption.Monthly;
            } else if (ScheduleOptions.WeeksOfMonth.Find(x => x == element) is var foundWeekOfDay && !foundWeekOfDay.IsNullOrEmpty()) { //Fourth Tuesday
                weekDayOfMonth = foundWeekOfDay; 
                selectedOption = OccursOption.MonthlyDayOfWeek;
            } else if (selectedOption == OccursOption.MonthlyDayOfWeek) {
                dayOfMonth = ScheduleOptions.DaysOfWeek.Find(dayOfW => dayOfW.Left(3) == element);
            } else {
                // Any other token equal to a day prefix is added to weekly; tokens matching
                // nothing are ignored.
                var foundWeekday = ScheduleOptions.DaysOfWeek.Find(dayOfW => dayOfW.Left(3) == element);
                if (!foundWeekday.IsNullOrEmpty()) {
                    weekly.Add(foundWeekday);
                    selectedOption = OccursOption.Weekly;
                }
            }
        }

        return new ScheduleEditorViewInfo {
            resources = resources,
            data = GetDataToView(selectedOption, times.ToArray(), weekly.ToArray(), daysOfMonth.ToArray(), dayOfMonth, weekDayOfMonth)
        };
    }

    /// <summary>
    /// Weeks of month are sent to the view as labels in WeeksOfMonth order, not as stored keys.
    /// </summary>
    private ScheduleEditorViewResources GetSchedulerResources() {
        var daysOfWeekList = ScheduleOptions.DaysOfWeek.ToArray();
        var timesList = ScheduleOptions.BuildTimeOptions();
        var daysList = ScheduleOptions.BuildDayNumbers();
        var weeksOfMonthList = ScheduleOptions.WeeksOfMonth.ConvertAll(new Converter<string, string>(x => ScheduleOptions.WeekOfMonthLabels[x])).ToArray();
        return new ScheduleEditorViewResources {
            daysOfWeek = daysOfWeekList,
            times = timesList.ToArray(),
            days = daysList.ToArray(),
            weeksOfMonthInWords = weeksOfMonthList
        };
    }

    /// <summary>
    /// Gives the on-idle option empty selections plus the first day entry and the first
    /// week-of-month label as defaults.
    /// </summary>
    private ScheduleEditorViewData GetLastMinuteDataToView() {
        return new ScheduleEditorViewData {
            selectedOption = OccursOption.OnIdle,
            times = Array.Empty<string>(),
            weekly = Array.Empty<string>(),
            daysOfMonth = Array.Empty<string>(),
            dayOfMonth = ScheduleOptions.DaysOfWeek.FirstOrDefault(),
            weekDayOfMonth = ScheduleOptions.WeekOfMonthLabels[ScheduleOptions.WeeksOfMonth.FirstOrDefault()]
        };
    }

    /// <summary>
    /// weekDayOfMonth arrives as a key and leaves as its label; the indexer throws for an unknown
    /// key, and the parser only supplies WeeksOfMonth entries.
    /// </summary>
    private ScheduleEditorViewData GetDataToView(OccursOption selectedOption, string[] times, string[] weekly, string[] daysOfMonth, string dayOfMonth, string weekDayOfMonth){
        return new ScheduleEditorViewData {
            selectedOption = selectedOption,
            times = times,
            weekly = weekly,
            daysOfMonth = daysOfMonth,
            dayOfMonth = dayOfMonth,
            weekDayOfMonth = ScheduleOptions.WeekOfMonthLabels[weekDayOfMonth]
        };
    }

    /// <summary>
    /// Builds a warning from a looked-up string, the property name and the given message, with one
    /// OK button, and shows it through the parent presenter's aggregator.
    /// </summary>
    private void DisplayMissingValuesMessage(string propertyName, string message) {
        var okButton = new MessageDefinition.Button(MessageDefinition.ButtonType.OK);
        MessageDefinition.Button[] buttons = { okButton };

        var propertyValuesMessage = new MessageDefinition(
            StringResources.LookupString(37494),
            MessageType.Warning,
            propertyName,
            message,
            string.Empty,
            string.Empty,
            string.Empty,
            string.Empty,
            0,
            false,
            buttons,
            MessageDefinition.ButtonType.OK,
            MessageDefinition.ButtonType.OK,
            false,
            null);

        AbstractMessagesProvider.Instance.ShowMessage(propertyValuesMessage, false, ParentPresenter.Aggregator);
    }

    /// <summary>
    /// This predicate reads _viewData, so it only works after the view has sent data.
    /// </summary>
    private bool WeekDayFound(string dayFound) => _viewData.weekly.Contains(dayFound);
    #endregion
}
