using System;
using System.Threading.Tasks;
using ObdaNo.ViewModels;

namespace ObdaNo.Utility
{
    /// <summary>
    /// The session token of the signed-in user; Guid.Empty means none.
    /// </summary>
    public static class TokenManager
    {
        public static Guid Token { get; set; }

        public static bool HasValidToken => Token != Guid.Empty;
    }

    public static class TokenProvider
    {
        /// <summary>
        /// Signs in again with the current credentials on a worker thread, since LogIn blocks.
        /// </summary>
        public static Task<Guid> Renew()
        {
            return Task.Run(() => CurrentFlow.getWelralinService().LogIn(CurrentFlow.LoginCredentials.Username, CurrentFlow.LoginCredentials.Password));
        }
    }
}
