/*
 * Builds the Identity managers from objects held in the OWIN context. The user manager sits on an
 * Entity Framework user store over IdentityAppDbContext, and the sign-in manager combines that
 * user manager with the context's authentication manager.
 */
using lorvaVex.Models.Identity.DBContext;
using Microsoft.AspNet.Identity;
using Microsoft.AspNet.Identity.EntityFramework;
using Microsoft.AspNet.Identity.Owin;
using Microsoft.Owin;
using Microsoft.Owin.Security;

namespace lorvaVex.Models.Identity.Identity
{
    public class ApplicationUserManager : UserManager<ApplicationUser>
    {
        public ApplicationUserManager(IUserStore<ApplicationUser> store) : base(store)
        {
        }

        public static ApplicationUserManager Create(IOwinContext context)
        {
            // Reads the IdentityAppDbContext registered earlier for the same OWIN context, so that
            // registration must come first.
            return new ApplicationUserManager(new UserStore<ApplicationUser>(context.Get<IdentityAppDbContext>()));
        }
    }

    public class ApplicationSignInManager : SignInManager<ApplicationUser, string>
    {
        public ApplicationSignInManager(ApplicationUserManager userManager, IAuthenticationManager authenticationManager)
            : base(userManager, authenticationManager)
        {
        }

        public static ApplicationSignInManager Create(IOwinContext context)
        {
            return new ApplicationSignInManager(context.GetUserManager<ApplicationUserManager>(), context.Authentication);
        }
    }
}
