/*
 * Pages through an employee's execution and planned assignments; each call takes the employee code
 * and a page index.
 */
using System.Threading.Tasks;
using TransApp.Model.Employee;

namespace TransApp.DataManager.EmployeeDataAccess.Interface
{
    public interface IEmployeeHomePageDataAccess
    {
        Task<EmployeeLoadsModel> GetExecutionAssignments(string EmployeeCode, int pageIndex);
        Task<EmployeeLoadsModel> GetPlannedAssigments(string EmployeeCode, int pageIndex);
    }
}
