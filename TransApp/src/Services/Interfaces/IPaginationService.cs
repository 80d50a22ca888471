/*
 * Generic paging by home tab: get the first page, or get the next page after a given index.
 */
using System.Threading.Tasks;
using TransApp.Base.Enums;

namespace TransApp.Services.Interfaces
{
    public interface IPaginationService
    {
        Task<T> GetFirstPage<T>(HomePageTabs currentPageName);

        Task<T> GetNextPage<T>(int currentPageIndex, HomePageTabs currentPageName);
    }
}
