using Microsoft.AspNet.Identity.EntityFramework;

namespace lorvaVex.Models.Identity.DBContext
{
    /// <summary>
    /// A user who signs in; the Employee row with the same AspNetUserId holds the rest of their data.
    /// </summary>
    public class ApplicationUser : IdentityUser
    {
    }

    /// <summary>
    /// Users and roles, kept in the inventory database.
    /// </summary>
    public class IdentityAppDbContext : IdentityDbContext<ApplicationUser>
    {
        public IdentityAppDbContext() : base("SPInventorySystemConnection")
        {
        }

        public static IdentityAppDbContext Create()
        {
            return new IdentityAppDbContext();
        }
    }
}
