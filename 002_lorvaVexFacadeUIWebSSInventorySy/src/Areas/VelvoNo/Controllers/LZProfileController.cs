/*
 * Lets the signed-in user view and edit their own employee profile and change their password. Most
 * actions resolve the employee from the Identity user id through Employee_Framework and map it to
 * an Employee_ViewModel with viewModelEmployee. The POST Edit maps the edited fields back with
 * viewModelEmployeeCreateUpdate and may store a new picture through SaveImages. ChangePassword
 * goes through the ASP.NET Identity UserManager, copies the resulting hash to the employee record
 * and signs the user in again. Both POST actions answer with JSON carrying a success flag and a
 * message, and log any exception to a text file.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Threading.Tasks;
using Microsoft.AspNet.Identity;
using Microsoft.AspNet.Identity.Owin;
using GS1Mx.Framework.Generic;
using GS1Mx.Framework.Generic.Attributes;
using lorvaVex.Models.Identity;
using lorvaVex.Models.Identity.DBContext;
using lorvaVex.Models.Identity.Identity;
using lorvaVex.Facade.UI.Web.SS.Framework;
using lorvaVex.Facade.UI.Web.SS.Framework.Util;
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using lorvaVex.Facade.UI.Web.SS.Models.ViewModels;
using System.Web.Hosting;

namespace lorvaVex.Facade.UI.Web.SS.InventorySystem.Areas.VelvoNo.Controllers
{
    /// <summary>
    /// Authorization is applied both to the whole controller and again on each action.
    /// </summary>
    [ActionAuthorize]
    public class LZProfileController : Controller
    {
        /// <summary>
        /// The framework helpers and the logger are created fresh in the constructor, so each
        /// controller instance has its own copies.
        /// </summary>
        private Employee_Framework _employeeFramework;
        private SaveImages _saveImages;
        private Logger _Logger;

        /// <summary>
        /// Both manager fields stay null unless assigned, so the properties below fall back to the
        /// OWIN context.
        /// </summary>
        private ApplicationSignInManager _signInManager;
        private ApplicationUserManager _userManager;

        public LZProfileController()
        {
            _employeeFramework = new Employee_Framework();
            _saveImages = new SaveImages();
            // MapPath turns the app-relative log path into a physical path under the application
            // root.
            _Logger = new Logger(HostingEnvironment.MapPath("~/Logs/Log.txt"));
        }

        public ApplicationSignInManager SignInManager
        {
            // When the field is null, each read fetches the sign-in manager from the current
            // request's OWIN context.
            get { return _signInManager ?? HttpContext.GetOwinContext().Get<ApplicationSignInManager>(); }
            private set { _signInManager = value; }
        }

        public ApplicationUserManager UserManager
        {
            // Like SignInManager, this uses the OWIN context's user manager whenever no instance
            // has been assigned.
            get { return _userManager ?? HttpContext.GetOwinContext().GetUserManager<ApplicationUserManager>(); }
            private set { _userManager = value; }
        }

        [ActionAuthorize]
        public ActionResult Index()
        {
            // Index has no view of its own and sends the browser to the GET Edit action.
            return RedirectToAction("Edit");
        }

        [ActionAuthorize]
        public async Task<ActionResult> LeftNav()
        {
            // The navigation partial is built for the signed-in user, found by their Identity user
            // id.
            Employee employee = await _employeeFramework.FindEmployeeByAspNetUserId(User.Identity.GetUserId());

            return PartialView("_LeftNav", viewModelEmployee(employee));
        }

        [ActionAuthorize]
        public async Task<ActionResult> Details(int id)
        {
            // Unlike the other actions, Details looks the employee up by the id passed to the
            // action rather than by the signed-in user.
            Employee employee = await _employeeFramework.Details(id);

            return PartialView("_Details", viewModelEmployee(employee));
        }

        [ActionAuthorize]
        public async Task<ActionResult> Edit()
        {
            // The edit form is filled from the signed-in user's stored employee record.
            Employee employee = await _employeeFramework.FindEmployeeByAspNetUserId(User.Identity.GetUserId());

            return View("Edit", viewModelEmployee(employee));
        }

        [ActionAuthorize]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> Edit(Employee_ViewModel viewModel)
        {
            // Any exception below, including from the image save or the database update, is turned
            // into a JSON reply whose message is the exception text.
            try
            {
                // Formatos válidos de imágenes.
                string[] validImageTypes = new string[] {
                    "image/gif",
                    "image/jpeg",
                    "image/pjpeg",
                    "image/png"
                };

                // Se remueve la validación del campo Roles_Id.
                ModelState["Roles_Id"].Errors.Clear();

                // Si el modelo es válido.
                if (ModelState.IsValid)
                {
                    // Si se ingresó una imágen de perfil.
                    if (viewModel.ProfilePic != null)
                    {
                        // Si el formato de la imagen no es válido.
                        if (!validImageTypes.Contains(viewModel.ProfilePic.ContentType))
                            return Json(new { success = false, message = "Por favor, seleccione un formato de imagen válido.", JsonRequestBehavior.DenyGet });
                    }

                    // Se busca el usuario.
                    Employee employee = await _employeeFramework.FindEmployeeByAspNetUserId(User.Identity.GetUserId());

                    // Se almacena la URL de la imagen de perfil.
                    viewModel.ProfilePicUrl = viewModel.ProfilePic == null ? employee.ProfilePicUrl : await _saveImages.SaveProfilePic(viewModel.ProfilePic);

                    // Se establecen el Id de ASP Net User y Enable.
                    viewModel.AspNetUser_Id = employee.AspNetUserId;
                    // Because AspNetUser_Id is taken from the stored record, the mapping below
                    // writes back the same value rather than anything posted by the client.
                    viewModel.Enable = employee.Enable;

                    // Se actualizan los datos del empleado con los del modelo.
                    viewModelEmployeeCreateUpdate(employee, viewModel);

                    // Se edita el usuario.
                    await _employeeFramework.Edit(employee);

                    // Se retorna la respuesta.
                    return Json(new { success = true, message = "¡Tu perfil ha sido actualizado correctamente!", JsonRequestBehavior.AllowGet });
                }

                // Se retornan los errores.
                return Json(new { success = false, message = "Asegúrese de completar los datos.", JsonRequestBehavior.DenyGet });
            }
            catch (Exception e)
            {
                // Se escribe en el log de errores.
                _Logger.LogTexto("ProfileController : Edit => " + e.Message + " : " + e.Source + " : " + e.StackTrace);

                // Se retornan los errores.
                return Json(new { success = false, message = e.Message, JsonRequestBehavior.DenyGet });
            }
        }

        /// <summary>
        /// The GET form needs the signed-in user's employee record only to read its id.
        /// </summary>
        [ActionAuthorize]
        public async Task<ActionResult> ChangePassword()
        {
            Employee employee = await _employeeFramework.FindEmployeeByAspNetUserId(User.Identity.GetUserId());
            // The employee id reaches the view through ViewBag, since the view is returned without
            // a model.
            ViewBag.Employee_Id = employee.Id;

            return View();
        }

        [ActionAuthorize]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> ChangePassword(ChangePassword_ViewModel viewModel)
        {
            // Failures from Identity come back as result.Errors, while thrown exceptions are
            // reduced to their message in the catch below.
            try
            {
                // Si el modelo es válido.
                if (ModelState.IsValid)
                {
                    // Se cambia la contraseña.
                    IdentityResult result = await UserManager.ChangePasswordAsync(User.Identity.GetUserId(), viewModel.OldPassword, viewModel.NewPassword);

                    // Si el cambio de contraseña fue exitoso.
                    if (result.Succeeded)
                    {
                        // Se busca el usuario.
                        ApplicationUser user = await UserManager.FindByIdAsync(User.Identity.GetUserId());
                        // If the user can no longer be found, the employee sync and re-sign-in are
                        // skipped, but the reply still reports success.
                        if (user != null)
                        {
                            // Se actualiza la contraseña del empleado.
                            await _employeeFramework.ChangePassword(user.Id, user.PasswordHash);

                            // Inicia la sesión.
                            await SignInManager.SignInAsync(user, isPersistent: false, rememberBrowser: false);
                        }

                        // Se retorna la respuesta.
                        return Json(new { success = true, message = "¡Tu contraseña ha sido cambiada correctamente!", JsonRequestBehavior.AllowGet });
                    }

                    // Se retornan los errores.
                    return Json(new { success = false, errors = result.Errors, JsonRequestBehavior.AllowGet });
                }

                // Se retornan los errores.
                return Json(new { success = false, message = "Asegúrese de completar los datos.", JsonRequestBehavior.DenyGet });
            }
            catch (Exception e)
            {
                // Se escribe en el log de errores.
                _Logger.LogTexto("ChangePasswordController : Edit => " + e.Message + " : " + e.Source + " : " + e.StackTrace);

                // Se retornan los errores.
                return Json(new { success = false, message = e.Message, JsonRequestBehavior.DenyGet });
            }
        }

        /// <summary>
        /// Reads employee.SystemFields for the register and update dates, so both the employee and
        /// its SystemFields must be non-null or this throws.
        /// </summary>
        private Employee_ViewModel viewModelEmployee(Employee employee)
        {
            // Every field is copied one to one. Register and LastUpdate come from the system
            // creation and modification dates.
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

            // A new view model is built on every call, so callers never share an instance.
            return viewModel;
        }

        /// <summary>
        /// Only the editable fields are copied onto the tracked employee. Id, Email, Enable and
        /// SystemFields are left untouched, so the email cannot be changed through this form.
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
            // The value written here is the one Edit copied from the stored record just before
            // this call.
            employee.AspNetUserId = viewModel.AspNetUser_Id;
            // This is either the URL returned by SaveProfilePic for a new upload or the employee's
            // existing URL when no file was sent.
            employee.ProfilePicUrl = viewModel.ProfilePicUrl;
        }
    }
}
