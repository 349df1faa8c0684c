namespace ObdaNo.Models.WelralinModels
{
    /// <summary>
    /// The e-mail and password the user signs in with.
    /// </summary>
    public class LoginData
    {
        public string Username { get; set; }
        public string Password { get; set; }
    }
}
