// Plain stand-in for ASP.NET Identity and OWIN (not served here), the sign-in service: the members the
// controllers call. Users and roles are kept in the database (AspNetUsers, AspNetRoles,
// AspNetUserRoles); a signed cookie carries the signed-in user and roles to User on each request.
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using Microsoft.AspNet.Identity.EntityFramework;
using Microsoft.Owin;
using Microsoft.Owin.Security;

namespace Microsoft.AspNet.Identity
{
    public class IdentityResult
    {
        /// <summary>
        /// Failed() with no errors counts as success in this stub, and a null array throws; in
        /// Identity this constructor always means failure.
        /// </summary>
        public IdentityResult(params string[] errors)
        {
            Errors = errors;
            Succeeded = errors.Length == 0;
        }

        public bool Succeeded { get; }
        public IEnumerable<string> Errors { get; }
        public static IdentityResult Success => new IdentityResult();
        public static IdentityResult Failed(params string[] errors) => new IdentityResult(errors);
    }

    public static class IdentityExtensions
    {
        public static string GetUserId(this IIdentity identity)
        {
            return (identity as ClaimsIdentity)?.FindFirst(ClaimTypes.NameIdentifier)?.Value;
        }
    }

    /// <summary>
    /// PBKDF2 (HMAC-SHA1, 1000 rounds): Base64 of a 16-byte salt followed by the 32-byte key.
    /// </summary>
    public class PasswordHasher
    {
        public string HashPassword(string password)
        {
            using (var derive = new Rfc2898DeriveBytes(password, 16, 1000))
                return Convert.ToBase64String(derive.Salt.Concat(derive.GetBytes(32)).ToArray());
        }

        public bool VerifyHashedPassword(string hashedPassword, string password)
        {
            if (string.IsNullOrEmpty(hashedPassword) || password == null) return false;
            var bytes = Convert.FromBase64String(hashedPassword);
            // Identity's hashes carry a leading format byte (49 bytes) and fail this 48-byte
            // check; Identity also returns PasswordVerificationResult, not bool.
            if (bytes.Length != 48) return false;
            using (var derive = new Rfc2898DeriveBytes(password, bytes.Take(16).ToArray(), 1000))
                return derive.GetBytes(32).SequenceEqual(bytes.Skip(16));
        }
    }

    public interface IUserStore<TUser> : IDisposable where TUser : IdentityUser
    {
        Task<TUser> FindByIdAsync(string userId);
        Task<TUser> FindByNameAsync(string userName);
        Task UpdateAsync(TUser user);
        Task<IList<string>> GetRolesAsync(TUser user);
    }

    public class UserManager<TUser> : IDisposable where TUser : IdentityUser
    {
        public UserManager(IUserStore<TUser> store)
        {
            Store = store;
        }

        public IUserStore<TUser> Store { get; }
        public PasswordHasher PasswordHasher { get; set; } = new PasswordHasher();

        public Task<TUser> FindByIdAsync(string userId) => Store.FindByIdAsync(userId);

        public Task<TUser> FindByNameAsync(string userName) => Store.FindByNameAsync(userName);

        public async Task<IList<string>> GetRolesAsync(string userId)
        {
            var user = await FindByIdAsync(userId);
            return user == null ? new List<string>() : await Store.GetRolesAsync(user);
        }

        public Task<bool> CheckPasswordAsync(TUser user, string password)
        {
            return Task.FromResult(user != null && PasswordHasher.VerifyHashedPassword(user.PasswordHash, password));
        }

        public async Task<IdentityResult> ChangePasswordAsync(string userId, string currentPassword, string newPassword)
        {
            var user = await FindByIdAsync(userId);
            if (user == null) return IdentityResult.Failed("User not found.");
            if (!await CheckPasswordAsync(user, currentPassword)) return IdentityResult.Failed("Incorrect password.");
            if (string.IsNullOrEmpty(newPassword) || newPassword.Length < 6) return IdentityResult.Failed("Passwords must be at least 6 characters.");
            user.PasswordHash = PasswordHasher.HashPassword(newPassword);
            user.SecurityStamp = Guid.NewGuid().ToString();
            await Store.UpdateAsync(user);
            return IdentityResult.Success;
        }

        /// <summary>
        /// The claims the cookie carries: id, name and roles.
        /// </summary>
        public async Task<ClaimsIdentity> CreateIdentityAsync(TUser user, string authenticationType)
        {
            var identity = new ClaimsIdentity(authenticationType);
            identity.AddClaim(new Claim(ClaimTypes.NameIdentifier, user.Id));
            identity.AddClaim(new Claim(ClaimTypes.Name, user.UserName));
            foreach (var role in await Store.GetRolesAsync(user))
                identity.AddClaim(new Claim(ClaimTypes.Role, role));
            return identity;
        }

        public void Dispose() => Store.Dispose();
    }
}

namespace Microsoft.AspNet.Identity.EntityFramework
{
    public class IdentityUser
    {
        public string Id { get; set; } = Guid.NewGuid().ToString();
        public string UserName { get; set; }
        public string Email { get; set; }
        public string PasswordHash { get; set; }
        public string SecurityStamp { get; set; }
    }

    public class IdentityRole
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }

    public class IdentityUserRole
    {
        public string UserId { get; set; }
        public string RoleId { get; set; }
    }

    public class IdentityDbContext<TUser> : DbContext where TUser : IdentityUser
    {
        public IdentityDbContext(string nameOrConnectionString) : base(nameOrConnectionString)
        {
        }

        public DbSet<TUser> Users { get; set; }
        public DbSet<IdentityRole> Roles { get; set; }
        public DbSet<IdentityUserRole> UserRoles { get; set; }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            modelBuilder.Entity<TUser>().ToTable("AspNetUsers");
            modelBuilder.Entity<IdentityRole>().ToTable("AspNetRoles");
            modelBuilder.Entity<IdentityUserRole>().ToTable("AspNetUserRoles").HasKey(x => new { x.UserId, x.RoleId });
        }
    }

    public class UserStore<TUser> : IUserStore<TUser> where TUser : IdentityUser
    {
        private readonly DbContext _context;

        public UserStore(DbContext context)
        {
            _context = context;
        }

        public Task<TUser> FindByIdAsync(string userId) => _context.Set<TUser>().FirstOrDefaultAsync(x => x.Id == userId);

        public Task<TUser> FindByNameAsync(string userName) => _context.Set<TUser>().FirstOrDefaultAsync(x => x.UserName == userName);

        public Task UpdateAsync(TUser user) => _context.SaveChangesAsync();

        public async Task<IList<string>> GetRolesAsync(TUser user)
        {
            return await (from userRole in _context.Set<IdentityUserRole>()
                          join role in _context.Set<IdentityRole>() on userRole.RoleId equals role.Id
                          where userRole.UserId == user.Id
                          select role.Name).ToListAsync();
        }

        public void Dispose()
        {
        }
    }
}

namespace Microsoft.AspNet.Identity.Owin
{
    public enum SignInStatus { Success, LockedOut, RequiresVerification, Failure }

    public class SignInManager<TUser, TKey> : IDisposable where TUser : IdentityUser
    {
        public SignInManager(UserManager<TUser> userManager, IAuthenticationManager authenticationManager)
        {
            UserManager = userManager;
            AuthenticationManager = authenticationManager;
        }

        public UserManager<TUser> UserManager { get; }
        public IAuthenticationManager AuthenticationManager { get; }

        public async Task SignInAsync(TUser user, bool isPersistent, bool rememberBrowser)
        {
            AuthenticationManager.SignIn(isPersistent, await UserManager.CreateIdentityAsync(user, CookieAuthentication.AuthenticationType));
        }

        /// <summary>
        /// shouldLockout and rememberBrowser are ignored and only Success or Failure come back;
        /// Identity also checks lockout and two-factor sign-in.
        /// </summary>
        public async Task<SignInStatus> PasswordSignInAsync(string userName, string password, bool isPersistent, bool shouldLockout)
        {
            var user = await UserManager.FindByNameAsync(userName);
            if (!await UserManager.CheckPasswordAsync(user, password)) return SignInStatus.Failure;
            await SignInAsync(user, isPersistent, false);
            return SignInStatus.Success;
        }

        public void Dispose()
        {
        }
    }

    public static class OwinContextExtensions
    {
        public static T Get<T>(this IOwinContext context) => context.Get<T>(typeof(T).FullName);

        public static TManager GetUserManager<TManager>(this IOwinContext context) => context.Get<TManager>();
    }

    public static class HttpContextBaseExtensions
    {
        public static IOwinContext GetOwinContext(this HttpContextBase context)
        {
            return context.Items["owin.context"] as IOwinContext ?? (IOwinContext)(context.Items["owin.context"] = new OwinContext(context));
        }
    }
}

namespace Microsoft.Owin
{
    public interface IOwinContext
    {
        T Get<T>(string key);
        IAuthenticationManager Authentication { get; }
    }

    /// <summary>
    /// The per-request context: objects made once per request by the factories that the start
    /// registers, kept in the request's items.
    /// </summary>
    public class OwinContext : IOwinContext
    {
        private static readonly Dictionary<string, Func<IOwinContext, object>> Factories = new Dictionary<string, Func<IOwinContext, object>>();
        private readonly HttpContextBase _http;

        public OwinContext(HttpContextBase http)
        {
            _http = http;
            Authentication = new CookieAuthentication(http);
        }

        public IAuthenticationManager Authentication { get; }

        public static void CreatePerOwinContext<T>(Func<IOwinContext, T> factory) where T : class
        {
            Factories[typeof(T).FullName] = context => factory(context);
        }

        public T Get<T>(string key)
        {
            var itemKey = "owin." + key;
            if (_http.Items[itemKey] == null && Factories.TryGetValue(key, out var factory))
                _http.Items[itemKey] = factory(this);
            return (T)_http.Items[itemKey];
        }
    }
}

namespace Microsoft.Owin.Security
{
    public interface IAuthenticationManager
    {
        void SignIn(bool isPersistent, ClaimsIdentity identity);
        void SignOut();
    }

    /// <summary>
    /// Keeps the signed-in identity in a cookie signed with a key made when the application starts
    /// (so a restart signs everyone out), and turns it back into the request's User.
    /// </summary>
    public class CookieAuthentication : IAuthenticationManager
    {
        public const string AuthenticationType = "ApplicationCookie";
        public const string CookieName = ".Inventory.Auth";
        /// <summary>
        /// Each process makes its own key, so a cookie signed by one server is rejected by another;
        /// OWIN protects cookies with the machine key instead.
        /// </summary>
        private static readonly byte[] Key = Guid.NewGuid().ToByteArray().Concat(Guid.NewGuid().ToByteArray()).ToArray();
        private readonly HttpContextBase _http;

        public CookieAuthentication(HttpContextBase http)
        {
            _http = http;
        }

        public void SignIn(bool isPersistent, ClaimsIdentity identity)
        {
            // Persistent and session cookies alike stop being accepted after 12 hours, with no
            // sliding renewal; OWIN's cookie middleware defaults to 14 days, sliding.
            var expires = DateTime.UtcNow.AddHours(12);
            var payload = string.Join("\n", expires.Ticks.ToString(), identity.FindFirst(ClaimTypes.NameIdentifier).Value, identity.Name,
                string.Join(",", identity.FindAll(ClaimTypes.Role).Select(c => c.Value)));
            var data = Encoding.UTF8.GetBytes(payload);
            var cookie = new HttpCookie(CookieName, Convert.ToBase64String(data) + "." + Convert.ToBase64String(Sign(data))) { HttpOnly = true };
            if (isPersistent) cookie.Expires = expires;
            _http.Response.Cookies.Set(cookie);
            _http.User = new ClaimsPrincipal(identity);
        }

        public void SignOut()
        {
            _http.Response.Cookies.Set(new HttpCookie(CookieName, "") { Expires = DateTime.Now.AddDays(-1), HttpOnly = true });
            _http.User = new GenericPrincipal(new GenericIdentity(""), new string[0]);
        }

        /// <summary>
        /// Called at the start of each request: a cookie with a valid signature that has not expired
        /// becomes the User.
        /// </summary>
        public static void Authenticate(HttpContextBase http)
        {
            var parts = http.Request.Cookies[CookieName]?.Value?.Split('.');
            if (parts == null || parts.Length != 2) return;
            byte[] data, signature;
            try
            {
                data = Convert.FromBase64String(parts[0]);
                signature = Convert.FromBase64String(parts[1]);
            }
            catch (FormatException)
            {
                return;
            }
            if (!Sign(data).SequenceEqual(signature)) return;
            var fields = Encoding.UTF8.GetString(data).Split('\n');
            if (new DateTime(long.Parse(fields[0]), DateTimeKind.Utc) < DateTime.UtcNow) return;
            var identity = new ClaimsIdentity(AuthenticationType);
            identity.AddClaim(new Claim(ClaimTypes.NameIdentifier, fields[1]));
            identity.AddClaim(new Claim(ClaimTypes.Name, fields[2]));
            foreach (var role in fields[3].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                identity.AddClaim(new Claim(ClaimTypes.Role, role));
            http.User = new ClaimsPrincipal(identity);
            Thread.CurrentPrincipal = http.User;
        }

        private static byte[] Sign(byte[] data)
        {
            using (var hmac = new HMACSHA256(Key))
                return hmac.ComputeHash(data);
        }
    }
}
