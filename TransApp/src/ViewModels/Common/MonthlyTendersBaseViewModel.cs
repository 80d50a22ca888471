/*
 * Holds the month and year pickers and the list of tendered assignments. GetBasePageData fills the
 * months and starts on today's month, and GetYears builds a year range that a derived class can
 * place in YearsList. Pull-to-refresh and leaving either picker all run RefreshTenders, which
 * passes the picked month number and year as text to the overridable GetMonthlyTenders. The
 * override fills MonthlyTenderedAssignments and can then call SetAutomationIdsAndFields.
 * NavigatedTo defaults the year to the current one and starts a refresh.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using TransApp.Base;
using TransApp.Localization;
using TransApp.Model;
using TransApp.Utility;

namespace TransApp.ViewModels.Common
{
    /// <summary>
    /// Shared part of the carrier and employee monthly tender pages: a month and a year picker and
    /// the tenders of the picked month. Each persona fetches the list in GetMonthlyTenders.
    /// </summary>
    public class MonthlyTendersBaseViewModel : BaseViewModel
    {
        /// <summary>
        /// The order matters: the key at index i becomes month number i + 1, and each key plus
        /// "_Month" is the resource key of its localized name.
        /// </summary>
        private static readonly string[] MonthKeys = { "Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec" };

        private List<Month> _monthsList;
        private List<Year> _yearsList;
        private Month _selectedMonth;
        private Year _selectedYear;
        private string _currentMonth;
        private string _currentYear;
        private ObservableCollection<Assignment> _monthlyTenderedAssignments;
        private bool _noMonthlyOffersVisible;
        private string _tenderedOffersCount;
        private bool _isListRefreshing;

        public MonthlyTendersBaseViewModel()
        {
            PageRefreshed = new TrackCommand(this, RefreshTenders);
            MonthPickerUnfocused = new TrackCommand(this, RefreshTenders);
            YearPickerUnfocused = new TrackCommand(this, RefreshTenders);
        }

        public TrackCommand PageRefreshed { get; }
        public TrackCommand MonthPickerUnfocused { get; }
        public TrackCommand YearPickerUnfocused { get; }
        public TrackCommand<Assignment> LoadTapped { get; protected set; }

        public List<Month> MonthsList { get => _monthsList; set => SetProperty(ref _monthsList, value); }
        public List<Year> YearsList { get => _yearsList; set => SetProperty(ref _yearsList, value); }
        public Month SelectedMonth { get => _selectedMonth; set => SetProperty(ref _selectedMonth, value); }
        public Year SelectedYear { get => _selectedYear; set => SetProperty(ref _selectedYear, value); }
        public string CurrentMonth { get => _currentMonth; set => SetProperty(ref _currentMonth, value); }
        public string CurrentYear { get => _currentYear; set => SetProperty(ref _currentYear, value); }
        public ObservableCollection<Assignment> MonthlyTenderedAssignments { get => _monthlyTenderedAssignments; set => SetProperty(ref _monthlyTenderedAssignments, value); }
        public bool NoMonthlyOffersVisible { get => _noMonthlyOffersVisible; set => SetProperty(ref _noMonthlyOffersVisible, value); }
        public string TenderedOffersCount { get => _tenderedOffersCount; set => SetProperty(ref _tenderedOffersCount, value); }
        public bool IsListRefreshing { get => _isListRefreshing; set => SetProperty(ref _isListRefreshing, value); }

        /// <summary>
        /// Fills the month picker and starts on the current month and year.
        /// </summary>
        protected void GetBasePageData()
        {
            // For example, "Mar" at index 2 becomes Key 3 with the localized "Mar_Month" text.
            MonthsList = MonthKeys.Select((key, i) => new Month { Key = i + 1, Value = TransportResource.Rx(key + "_Month") }).ToList();
            var today = DateTime.Now;
            // DateTime months run from 1 to 12, so subtracting 1 gives index 0 to 11 in the
            // twelve-entry list.
            SelectedMonth = MonthsList[today.Month - 1];
            CurrentMonth = Utils.GetCurrentMonth_BasedOnLocale(today, MonthsList);
            // SelectedYear is not set here; NavigatedTo looks up CurrentYear in YearsList.
            CurrentYear = today.Year.ToString();
        }

        /// <summary>
        /// Years from yearDifference years back to this year; after the month juneMonthIndex the
        /// next year is offered too, since its tenders arrive in the second half of the year.
        /// </summary>
        protected List<Year> GetYears(int juneMonthIndex, int yearDifference)
        {
            var today = DateTime.Now;
            // With juneMonthIndex 6 and yearDifference 2, in month 7 of year Y the list runs from
            // Y-2 to Y+1, four entries. In month 6 it stops at Y, three entries.
            var lastYear = today.Month > juneMonthIndex ? today.Year + 1 : today.Year;
            var years = new List<Year>();
            for (int year = today.Year - yearDifference; year <= lastYear; year++)
            {
                years.Add(new Year { Value = year.ToString() });
            }
            return years;
        }

        /// <summary>
        /// This base version does nothing. Overrides receive the month number as text ("1" to "12")
        /// and the year text.
        /// </summary>
        public virtual Task GetMonthlyTenders(string _monthKey, string _yearValue)
        {
            return Task.CompletedTask;
        }

        private async Task RefreshTenders()
        {
            IsListRefreshing = true;
            // Without a picked month, the current month number is used. Without a picked year,
            // CurrentYear is used, which is null until GetBasePageData has run.
            var month = SelectedMonth?.Key ?? DateTime.Now.Month;
            var year = SelectedYear?.Value ?? CurrentYear;
            await GetMonthlyTenders(month.ToString(), year);
            IsListRefreshing = false;
        }

        /// <summary>
        /// Numbers the cards from 1 for the UI tests and sets the count and the empty-list text.
        /// </summary>
        protected void SetAutomationIdsAndFields()
        {
            int i = 1;
            // Assignments that are null, or that have a null Entity, are skipped and use no
            // number, so the numbers stay consecutive among the cards that are shown.
            foreach (var entity in (MonthlyTenderedAssignments ?? new ObservableCollection<Assignment>()).Select(t => t?.Entity).Where(e => e != null))
            {
                entity.CardAutomationId = string.Format("AID_MonthlyTender_Card{0}", i);
                entity.AID_AssignmentID = string.Format("AID_MonthlyTender{0}", i);
                entity.AID_OriginCity = string.Format("AID_MonthlyTender_Origin{0}", i);
                entity.AID_DestinationCity = string.Format("AID_MonthlyTender_Destination{0}", i);
                i++;
            }
            // The count comes from the whole collection, including any assignment skipped above;
            // an empty or null list shows "0" along with the empty-list text.
            var count = MonthlyTenderedAssignments?.Count ?? 0;
            TenderedOffersCount = count.ToString();
            NoMonthlyOffersVisible = count == 0;
        }

        public override void NavigatedTo(object parameter = null)
        {
            base.NavigatedTo(parameter);
            // A year the user already picked is kept across visits. If YearsList is null or lacks
            // CurrentYear, the year stays null, and RefreshTenders falls back to CurrentYear.
            SelectedYear = SelectedYear ?? YearsList?.FirstOrDefault(y => y.Value == CurrentYear);
            // Execute runs whether or not the page is busy, and it returns before the tenders are
            // loaded.
            PageRefreshed.Execute(null);
        }
    }
}
