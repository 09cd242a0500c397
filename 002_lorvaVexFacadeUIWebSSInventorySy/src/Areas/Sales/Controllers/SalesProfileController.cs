/*
 * Serves the signed-in sales user's own employee profile: a side-navigation partial, a details
 * partial, an edit form and a password-change form. Read actions load the employee record through
 * Employee_Framework and map it to Employee_ViewModel with viewModelEmployee. The edit POST maps
 * the form back onto the loaded entity with viewModelEmployeeCreateUpdate before saving it. Both
 * POST actions answer with JSON objects carrying a success flag and either a message or a list of
 * errors, and they log any exception and return its message. A password change goes through the
 * Identity user manager first, then copies the new hash into the employee store and signs the user
 * in again.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;
using System.Web.Hosting;

using Microsoft.AspNet.Identity;
using Microsoft.AspNet.Identity.Owin;

using GS1Mx.Framework.Generic;
using GS1Mx.Framework.Generic.Attributes;

using lorvaVex.Models.Identity.Identity;

using lorvaVex.Facade.UI.Web.SS.Models.Models;
using lorvaVex.Facade.UI.Web.SS.Models.ViewModels;
using lorvaVex.Facade.UI.Web.SS.Framework;
using lorvaVex.Facade.UI.Web.SS.Framework.Util;

namespace lorvaVex.Facade.UI.Web.SS.InventorySystem.Areas.Sales.Controllers
{
    [ActionAuthorizeAttribute]
    public class SalesProfileController : Controller
    {
        /// <summary>
        /// Created in the constructor, so each controller instance has its own framework, image
        /// saver and logger.
        /// </summary>
        private Employee_Framework _employeeFramework;
        private SaveImages _saveImages;
        private readonly Logger _Logger;

        /// <summary>
        /// Backing fields are set only through the private setters; while they are null, the
        /// properties fall back to the OWIN context.
        /// </summary>
        private ApplicationSignInManager _signInManager;
        private ApplicationUserManager _userManager;

        public SalesProfileController()
        {
            _employeeFramework = new Employee_Framework();
            _saveImages = new SaveImages();

            // Log entries go to Logs/Log.txt under the application's root, resolved from the
            // virtual path when the controller is built.
            _Logger = new Logger(HostingEnvironment.MapPath("~/Logs/Log.txt"));
        }
        public ApplicationSignInManager SignInManager
        {
            get
            {
                // With no instance set, the manager registered in the current request's OWIN
                // context is fetched on every get rather than stored.
                return _signInManager ?? HttpContext.GetOwinContext().Get<ApplicationSignInManager>();
            }
            private set
            {
                _signInManager = value;
            }
        }

        public ApplicationUserManager UserManager
        {
            get
            {
                return _userManager ?? HttpContext.GetOwinContext().GetUserManager<ApplicationUserManager>();
            }
            private set
            {
                _userManager = value;
            }
        }

        [ActionAuthorizeAttribute]
        public ActionResult Index()
        {
            // Index has no page of its own and sends the user to the edit form.
            return RedirectToAction("Edit");
        }

        [ActionAuthorizeAttribute]
        public async Task<ActionResult> LeftNav()
        {
            // The record is found from the logged-in identity's user id rather than from a route
            // value, so this partial always shows the caller's own profile.
            Employee employee = await this._employeeFramework.FindEmployeeByAspNetUserId(User.Identity.GetUserId());

            return PartialView("_LeftNav", this.viewModelEmployee(employee));
        }

        [ActionAuthorizeAttribute]
        public async Task<ActionResult> Details(int id)
        {
            // Unlike the other read actions, Details loads the employee by the id parameter.
            Employee employee = await _employeeFramework.Details(id);

            return PartialView("_Details", this.viewModelEmployee(employee));
        }

        [ActionAuthorizeAttribute]
        public async Task<ActionResult> Edit()
        {
            Employee employee = await _employeeFramework.FindEmployeeByAspNetUserId(User.Identity.GetUserId());

            return View("Edit", this.viewModelEmployee(employee));
        }


        [HttpPost]
        [ActionAuthorizeAttribute]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> Edit(Employee_ViewModel viewModel)
        {
            try
            {
                // Allowed MIME types for the uploaded profile picture, compared with the content
                // type sent with the file.
                string[] validImageTypes = new string[]
                {
                    "image/gif",
                    "image/jpeg",
                    "image/pjpeg",
                    "image/png"
                };

                // Validation errors for Roles_Id are dropped before the IsValid check, so that
                // field alone cannot make the profile form fail.
                ModelState["Roles_Id"].Errors.Clear();

                if (ModelState.IsValid)
                {
                    if (viewModel.ProfilePic != null)
                    {
                        // A picture with any other content type stops the save; posting no picture
                        // skips this check.
                        if (!validImageTypes.Contains(viewModel.ProfilePic.ContentType))
                            return Json(new { success = false, message = "Por favor, seleccione un formato de imagen válido.", JsonRequestBehavior = JsonRequestBehavior.DenyGet });
                    }

                    var employee = await _employeeFramework.FindEmployeeByAspNetUserId(User.Identity.GetUserId());

                    // Without a new upload, the stored picture URL is kept; otherwise the file is
                    // saved and the URL it returns replaces the old one.
                    viewModel.ProfilePicUrl = viewModel.ProfilePic == null ? employee.ProfilePicUrl : await _saveImages.SaveProfilePic(viewModel.ProfilePic);
                    // The identity link and Enable flag are taken from the stored record, so the
                    // mapping at the next step writes back the existing AspNetUserId rather than a
                    // posted one.
                    viewModel.AspNetUser_Id = employee.AspNetUserId;
                    viewModel.Enable = employee.Enable;

                    // Copies the edited fields onto the loaded entity in place; Email, Enable and
                    // the system dates are not copied, so they keep their stored values when Edit
                    // saves it.
                    this.viewModelEmployeeCreateUpdate(employee, viewModel);
                    await _employeeFramework.Edit(employee);

                    return Json(new { success = true, message = "¡Tu perfil ha sido actualizado correctamente!", JsonRequestBehavior.AllowGet });
                }
                else
                {
                    return Json(new { success = false, message = "Asegúrese de completar los datos.", JsonRequestBehavior.DenyGet });
                }
            }
            catch (Exception e)
            {
                // Only the exception message is logged, prefixed with a fixed controller and
                // action label.
                this._Logger.LogTexto("ProfileController - Sales : Edit" + " => " + e.Message);
                return Json(new { success = false, message = e.Message, JsonRequestBehavior.DenyGet });
            }
        }

        [ActionAuthorizeAttribute]
        public async Task<ActionResult> ChangePassword()
        {
            Employee employee = await _employeeFramework.FindEmployeeByAspNetUserId(User.Identity.GetUserId());
            // The employee id reaches the view through ViewBag, since the view is returned without
            // a model.
            ViewBag.Employee_Id = employee.Id;

            return View();
        }

        [HttpPost]
        [ActionAuthorizeAttribute]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> ChangePassword(ChangePassword_ViewModel viewModel)
        {
            try
            {
                if (ModelState.IsValid)
                {
                    // Identity checks the old password before setting the new one; on failure,
                    // result.Errors holds the reasons.
                    var result = await UserManager.ChangePasswordAsync(User.Identity.GetUserId(), viewModel.OldPassword, viewModel.NewPassword);

                    if (result.Succeeded)
                    {
                        // The user is read again after the change so that PasswordHash holds the
                        // new hash copied into the employee record.
                        var user = await UserManager.FindByIdAsync(User.Identity.GetUserId());
                        if (user != null)
                        {
                            await this._employeeFramework.ChangePassword(user.Id, user.PasswordHash);
                            // Signing in again issues a new non-persistent cookie for the updated
                            // user, so the session continues after the change.
                            await SignInManager.SignInAsync(user, isPersistent: false, rememberBrowser: false);
                        }

                        return Json(new { success = true, message = "¡Tu contraseña ha sido cambiada correctamente!", JsonRequestBehavior.AllowGet });
                    }
                    else
                    {
                        // Failures return Identity's error strings under errors instead of a
                        // single message.
                        return Json(new { success = false, errors = result.Errors, JsonRequestBehavior.AllowGet });
                    }
                }
                else
                {
                    return Json(new { success = false, message = "Asegúrese de completar los datos.", JsonRequestBehavior.DenyGet });
                }
            }
            catch (Exception e)
            {
                this._Logger.LogTexto("ChangePasswordController - Sales : Edit" + " => " + e.Message);
                return Json(new { success = false, message = e.Message, JsonRequestBehavior.DenyGet });
            }
        }

        #region Service Layer Methods
        /// <summary>
        /// Flattens the entity into the view model, including creation and modification dates from
        /// SystemFields; a null employee or SystemFields throws NullReferenceException here.
        /// </summary>
        private Employee_ViewModel viewModelEmployee(Employee employee)
        {
            Employee_ViewModel viewModel = new Employee_ViewModel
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

            return viewModel;
        }

        /// <summary>
        /// Writes the posted values onto the given entity without saving; the caller persists it
        /// afterwards.
        /// </summary>
        private void viewModelEmployeeCreateUpdate(Employee employee, Employee_ViewModel viewModel)
        {
            employee.Name           = viewModel.Name;
            employee.LastName       = viewModel.LastName;
            employee.BirthDay       = viewModel.BirthDay;
            employee.Phone          = viewModel.Phone;
            employee.MobilePhone    = viewModel.MobilePhone;
            employee.Address        = viewModel.Address;
            employee.City           = viewModel.City;
            employee.State_Province = viewModel.State_Province;
            employee.PostalCode     = viewModel.PostalCode;
            employee.Country_Region = viewModel.Country_Region;
            employee.AspNetUserId   = viewModel.AspNetUser_Id;
            employee.ProfilePicUrl  = viewModel.ProfilePicUrl;
        }
        #endregion
    }
}
