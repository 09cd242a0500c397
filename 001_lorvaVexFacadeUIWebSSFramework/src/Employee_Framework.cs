/*
 * Gives access to Employee records in a ServerDbContext. It provides filtered lists and searches,
 * lookups by identity user id or email, create, edit and delete, and the name and picture shown
 * for a signed-in user. The list and search methods return deferred queries over the one context
 * held by the instance, so they must be enumerated before Dispose. Image settings are read from
 * appSettings when the instance is created and combined into a default picture URL. Edit,
 * ChangePassword and ResetPassword all save by marking the entity Modified.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using lorvaVex.Facade.UI.Web.SS.Models.DataTables_ViewModels;
using lorvaVex.Facade.UI.Web.SS.Models.DBContext;
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using lorvaVex.Facade.UI.Web.SS.Models.ViewModels;
using System.Configuration;
using System.Web.Hosting;
using System.Data.Entity;

namespace lorvaVex.Facade.UI.Web.SS.Framework
{
    public class Employee_Framework : IDisposable
    {
        #region Attributes
        private readonly ServerDbContext _context;
        /// <summary>
        /// Read once per instance from appSettings; these four values are concatenated in this
        /// order to form the default profile picture URL.
        /// </summary>
        private readonly string ApiUrl = ConfigurationManager.AppSettings["ApiUrl"];
        private readonly string PathImages = ConfigurationManager.AppSettings["PathImages"];
        private readonly string ProfileImageName = ConfigurationManager.AppSettings["DefaultProfileImage"];
        private readonly string DirectoryProfileImages = ConfigurationManager.AppSettings["DirectoryNameFromProfileImages"];

        private bool dispose = false;
        #endregion
        public Employee_Framework()
        {
            _context = new ServerDbContext();
        }      

        public async Task<IQueryable<Employee>> ListEmployees()
        {
            return await Task.Run(() => from employee in _context.Employee where employee.Enable == true select employee);
        }

        public async Task<IQueryable<Employee>> SearchEmployee(string search) 
        {
            // Excludes the entry named exactly "Soporte - " but, unlike GetList, keeps disabled
            // employees. The search text is compared as given against the lowercased Name and
            // LastName, so a lowercased search term matches regardless of stored case.
            return await Task.Run(() => from employee in _context.Employee where employee.Name != "Soporte - " where employee.Name.ToLower().Contains(search) || employee.LastName.ToLower().Contains(search) select employee);
        }

        public async Task<IQueryable<Employee>> GetList()
        {
            // Same support-entry exclusion as SearchEmployee, plus only rows whose Enable is not
            // false; ListEmployees keeps the support entry but filters on Enable == true.
            return await Task.Run(() => from employee in _context.Employee where employee.Name != "Soporte - " where employee.Enable != false select employee);
        }

        public async Task<DataUser_ViewModel> GetDataUser(string userId)
        {
            var employee = await FindEmployeeByAspNetUserId(userId);

            // Falls back to the default URL when ProfilePicUrl is null, or when that path, mapped
            // to a physical file through HostingEnvironment.MapPath, is not on disk. For example,
            // a stored URL whose file was removed shows the default image.
            var dataUser = new DataUser_ViewModel()
            {
                NameUser = employee.FullName,
                ProfilePic = employee.ProfilePicUrl == null 
                    ? ApiUrl + PathImages + DirectoryProfileImages + ProfileImageName 
                    : System.IO.File.Exists(HostingEnvironment.MapPath(employee.ProfilePicUrl)) 
                        ? employee.ProfilePicUrl 
                        : ApiUrl + PathImages + DirectoryProfileImages + ProfileImageName, 
            };
            return dataUser;
        }

        public async Task ChangePassword(string userId, string password) 
        {
            var employee = await FindEmployeeByAspNetUserId(userId);
            // Marking the loaded entity Modified makes SaveChangesAsync write all of its columns.
            _context.Entry(employee).State = EntityState.Modified;

            await _context.SaveChangesAsync();
        }

        public async Task<Employee> FindEmployeeByAspNetUserId(string Id)
        {
            // FirstOrDefaultAsync yields null when no employee has this identity id.
            return await _context.Employee.Where(employee => employee.AspNetUserId == Id).FirstOrDefaultAsync();
        }

        public async Task<Employee> FindEmployeeByEmail(string email)
        {
            return await _context.Employee.Where(employee => employee.Email == email).FirstOrDefaultAsync();
        }

        public async Task Create(Employee employee)
        {
            _context.Employee.Add(employee);
            await _context.SaveChangesAsync();

        }

        public async Task<Employee> Details(int id)
        {
            // Task.Run unwraps the inner task, so awaiting it returns the employee or null.
            return await Task.Run(() => _context.Employee.Where(employee => employee.Id == id).FirstOrDefaultAsync());
        }

        public async Task Edit(Employee employee)
        {
            // Attaches the passed entity and overwrites every column with its values.
            _context.Entry(employee).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        public async Task ResetPassword(string aspNetUserId, string password)
        {
            var employee = await FindEmployeeByAspNetUserId(aspNetUserId);
            _context.Entry(employee).State = EntityState.Modified;

            await _context.SaveChangesAsync();
        }

        public async Task Delete(int id)
        {
            // Loaded through Details so it is tracked before Remove.
            var employee = await Details(id);
            _context.Employee.Remove(employee);
            await _context.SaveChangesAsync();
        }

        protected virtual void Dispose(bool disposed)
        {
            // Repeated calls do nothing; the context is released only when called from Dispose(),
            // not from the finalizer.
            if (!this.dispose)
            {
                if (disposed)
                {
                    _context.Dispose();
                }
            }

            this.dispose = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The finalizer path only sets the flag and leaves the context alone.
        /// </summary>
        ~Employee_Framework() => Dispose(false);
    }
}
