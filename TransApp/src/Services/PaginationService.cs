using System.Threading.Tasks;
using TransApp.Base.Enums;
using TransApp.DataManager.EmployeeDataAccess.Interface;
using TransApp.Model.Employee;
using TransApp.Services.Interfaces;

namespace TransApp.Services
{
    /// <summary>
    /// Pages of the employee home tabs: Execution pages the execution assignments, Planning the
    /// planned ones, App.PageSize assignments a page. Pages are numbered from 1, and each answer's
    /// PageIndex names the page to ask for next (-1 after the last).
    /// </summary>
    public class PaginationService : IPaginationService
    {
        private const int FirstPageIndex = 1;
        private readonly IEmployeeHomePageDataAccess _employeeHomePageDataAccess;

        public PaginationService(IEmployeeHomePageDataAccess employeeHomePageDataAccess)
        {
            _employeeHomePageDataAccess = employeeHomePageDataAccess;
        }

        public Task<T> GetFirstPage<T>(HomePageTabs currentPageName)
        {
            return GetPage<T>(FirstPageIndex, currentPageName);
        }

        /// <summary>
        /// currentPageIndex is the PageIndex of the tab's last answer.
        /// </summary>
        public Task<T> GetNextPage<T>(int currentPageIndex, HomePageTabs currentPageName)
        {
            return GetPage<T>(currentPageIndex, currentPageName);
        }

        private async Task<T> GetPage<T>(int pageIndex, HomePageTabs tab)
        {
            var employeeCode = App.UserPersonaData?.EntityCode;
            EmployeeLoadsModel page;
            switch (tab)
            {
                case HomePageTabs.Execution:
                    page = await _employeeHomePageDataAccess.GetExecutionAssignments(employeeCode, pageIndex);
                    break;

                case HomePageTabs.Planning:
                    page = await _employeeHomePageDataAccess.GetPlannedAssigments(employeeCode, pageIndex);
                    break;

                default:
                    return default;
            }
            return page is T result ? result : default;
        }
    }
}
