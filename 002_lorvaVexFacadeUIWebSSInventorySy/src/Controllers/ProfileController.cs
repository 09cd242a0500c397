/*
 * Lets a signed-in user view and edit their own employee profile and change their password. The
 * GET actions load an employee through Employee_Framework and turn it into an Employee_ViewModel
 * with viewModelEmployee. LeftNav and Edit find the employee by the current identity user id,
 * while Details uses an id from the route. The POST Edit copies form fields onto the loaded
 * employee with viewModelEmployeeCreateUpdate, saves any uploaded picture through SaveImages, then
 * persists the employee. ChangePassword goes through the Identity UserManager, copies the new hash
 * into the employee store and signs the user in again. Both POST actions answer with JSON holding
 * isValid and mensaje.
 */
using System;
using System.Drawing.Imaging;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using System.Web.Mvc;
using GS1Mx.Framework.Generic;
using GS1Mx.Framework.Generic.Attributes;
using lorvaVex.Facade.UI.Web.SS.Framework;
using lorvaVex.Facade.UI.Web.SS.Framework.Util;
using lorvaVex.Facade.UI.Web.SS.Models.ViewModels;
using lorvaVex.Models.Identity.Identity;
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using System.Web.Hosting;
using Microsoft.AspNet.Identity;
using Microsoft.AspNet.Identity.Owin;
using Microsoft.Owin.Security;

namespace lorvaVex.Facade.UI.Web.SS.InventorySystem.Controllers
{
    [ActionAuthorize]
    public class ProfileController : Controller
    {
        /// <summary>
        /// These helpers are built in the constructor, and MVC creates the controller per request,
        /// so every request gets its own instances.
        /// </summary>
        private readonly Employee_Framework _employeeFramework;
        private readonly SaveImages _saveImages;
        private readonly Logger _Logger;

        public ProfileController()
        {
            _employeeFramework = new Employee_Framework();
            _saveImages = new SaveImages();

            // MapPath turns the app-relative path into a physical file path. Both POST catch
            // blocks write their errors to this file.
            _Logger = new Logger(HostingEnvironment.MapPath("~/Logs/Log.txt"));
        }

        private ApplicationSignInManager _signInManager;
        private ApplicationUserManager _userManager;

        public ApplicationSignInManager SignInManager
        {
            get
            {
                // When no manager has been assigned, the one registered in the request's OWIN
                // context is used.
                return _signInManager ?? HttpContext.GetOwinContext().Get<ApplicationSignInManager>();
            }
            private set { _signInManager = value; }
        }

        public ApplicationUserManager UserManager
        {
            get
            {
                return _userManager ?? HttpContext.GetOwinContext().GetUserManager<ApplicationUserManager>();
            }
            private set { _userManager = value; }
        }

        // GET: Profile
        [ActionAuthorize]
        public ActionResult Index()
        {
            // Index just sends the user to the GET Edit action.
            return RedirectToAction("Edit");
        }

        // GET: Profile/LeftNav
        [ActionAuthorize]
        public async Task<ActionResult> LeftNav()
        {
            var employee = await _employeeFramework.FindEmployeeByAspNetUserId(User.Identity.GetUserId());

            return PartialView("_LeftNav", viewModelEmployee(employee));
        }
        //GET : Profile / Details / 5
        [ActionAuthorize]
        public async Task<ActionResult> Details(int id)
        {
            // The employee is looked up by the route id, not by the signed-in user.
            var employee = await _employeeFramework.Details(id);

            return PartialView("_Details", viewModelEmployee(employee));
        }

        // GET:  Profile / Edit
        [ActionAuthorize]
        public async Task<ActionResult> Edit()
        {
            var employee = await _employeeFramework.FindEmployeeByAspNetUserId(User.Identity.GetUserId());

            return View("Edit", viewModelEmployee(employee));
        }

        // POST: Profile/Edit
        [HttpPost]
        [ActionAuthorize]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> Edit(Employee_ViewModel viewModel)
        {
            try
            {
                string[] validImageTypes = new string[] { "image/gif", "image/jpeg", "image/pjpeg", "image/png" };
                // Errors on Roles_Id are cleared before the validity check, so that field alone
                // cannot block a profile save.
                ModelState["Roles_Id"].Errors.Clear();

                if (ModelState.IsValid)
                {
                    if (viewModel.ProfilePic != null)
                    {
                        // Only the client-declared MIME type is checked: "image/png" passes, while
                        // "image/bmp" returns an error before anything is saved.
                        if (!validImageTypes.Contains(viewModel.ProfilePic.ContentType))
                            return Json(new { isValid = false, mensaje = "Por favor, seleccione un formato de imagen válido." }, JsonRequestBehavior.AllowGet);                        
                    }


                    var employee = await _employeeFramework.FindEmployeeByAspNetUserId(User.Identity.GetUserId());

                    // With no upload the stored URL is kept. With an upload, the URL returned by
                    // SaveProfilePic replaces it.
                    viewModel.ProfilePicUrl = viewModel.ProfilePic == null ? employee.ProfilePicUrl : await _saveImages.SaveProfilePic(viewModel.ProfilePic);

                    // Taking the identity id from the stored employee means
                    // viewModelEmployeeCreateUpdate writes back the same value, whatever the form
                    // posted.
                    viewModel.AspNetUser_Id = employee.AspNetUserId;
                    viewModel.Enable = employee.Enable;
                    // This changes the loaded employee in place, and the Edit call below saves
                    // that same object. Email is not among the copied fields, so it stays as
                    // stored.
                    viewModelEmployeeCreateUpdate(employee, viewModel);

                    await _employeeFramework.Edit(employee);

                    return Json(new { isValid = true, mensaje = "¡Tu perfil ha sido actualizado correctamente!" }, JsonRequestBehavior.DenyGet);
                }

                return Json(new { isValid = false, mensaje = "Asegúrese de completar los datos." }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                // The full message, source and stack trace go to the log file, while the client
                // receives only ex.Message.
                _Logger.LogTexto($"ProfileController : Edit => {ex.Message } : {ex.Source} : { ex.StackTrace}");
                return Json(new { isValid = false, mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        //GET  /Profile/ChangePassword
        [ActionAuthorize]
        public async Task<ActionResult> ChangePassword()
        {
            var employee = await _employeeFramework.FindEmployeeByAspNetUserId(User.Identity.GetUserId());
            ViewBag.Employee_Id = employee.Id;
            return View();
        }

        //
        // POST: /Profile/ChangePassword
        [HttpPost]
        [ActionAuthorize]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> ChangePassword(ChangePassword_ViewModel viewModel)
        {
            try
            {
                if (ModelState.IsValid)
                {
                    // Identity checks OldPassword before setting NewPassword. If the check fails,
                    // result.Errors is sent back as the message.
                    var result = await UserManager.ChangePasswordAsync(User.Identity.GetUserId(), viewModel.OldPassword, viewModel.NewPassword);
                    if (result.Succeeded)
                    {
                        // The user is reloaded so that PasswordHash holds the hash just written by
                        // ChangePasswordAsync.
                        var user = await UserManager.FindByIdAsync(User.Identity.GetUserId());
                        if (user != null)
                        {
                            // The hash is mirrored into the employee record so both stores agree.
                            // Signing in again issues a fresh cookie for the updated user.
                            await _employeeFramework.ChangePassword(user.Id, user.PasswordHash);
                            await SignInManager.SignInAsync(user, isPersistent: false, rememberBrowser: false);
                        }
                        // Success is reported even if the reload found no user, because the
                        // password change itself has already succeeded.
                        return Json(new { isValid = true, mensaje = "¡Tu contraseña ha sido cambiada correctamente!" }, JsonRequestBehavior.DenyGet);
                    }
                    else
                    {
                        return Json(new { isValid = false, mensaje = result.Errors}, JsonRequestBehavior.DenyGet);
                    }
                    
                }

                return Json(new { isValid = false, mensaje = "Asegúrese de completar los datos." }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                // Password-change failures are logged under a different prefix from Edit failures,
                // which helps tell them apart in Log.txt.
                _Logger.LogTexto($"ChangePasswordController : Edit => {ex.Message } : {ex.Source} : { ex.StackTrace}");
                return Json(new { isValid = false, mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        #region Private

        /// <summary>
        /// This reads employee.SystemFields without a null check. A null employee or null
        /// SystemFields throws, and the GET actions have no catch around this call.
        /// </summary>
        private Employee_ViewModel viewModelEmployee(Employee employee)
        {
            return new Employee_ViewModel
            {
                Employee_Id = employee.Id,
                Name = employee.Name,
                LastName = employee.LastName,
                Email = employee.Email,
                BirthDay = employee.BirthDay,
                Phone = employee.Phone,
                MobilePhone = employee.MobilePhone,
                Address = employee.Address,
                City = employee.City,
                State_Province = employee.State_Province,
                PostalCode = employee.PostalCode,
                Country_Region = employee.Country_Region,
                AspNetUser_Id = employee.AspNetUserId,
                Register = employee.SystemFields.CreationDate,
                LastUpdate = employee.SystemFields.ModificationDate,
                Enable = employee.Enable,
                ProfilePicUrl = employee.ProfilePicUrl
            };
        }

        /// <summary>
        /// Only the editable profile fields, the identity id and the picture URL are copied. Id,
        /// Email, Enable and SystemFields keep their stored values.
        /// </summary>
        private void viewModelEmployeeCreateUpdate(Employee employee, Employee_ViewModel viewModel)
        {
            employee.Name = viewModel.Name;
            employee.LastName = viewModel.LastName;
            employee.BirthDay = viewModel.BirthDay;
            employee.Phone = viewModel.Phone;
            employee.MobilePhone = viewModel.MobilePhone;
            employee.Address = viewModel.Address;
            employee.City = viewModel.City;
            employee.State_Province = viewModel.State_Province;
            employee.PostalCode = viewModel.PostalCode;
            employee.Country_Region = viewModel.Country_Region;
            employee.AspNetUserId = viewModel.AspNetUser_Id;
            employee.ProfilePicUrl = viewModel.ProfilePicUrl;
        }

        #endregion
    }
}
