using System;
using System.Threading;
using ObdaNo.Models;
using ObdaNo.Models.WelralinModels;
using ObdaNo.Utility;
using ObdaNo.ViewModels;
using WelralinServiceStandIn;
using Xunit;

namespace WelralinPrint.Tests
{
    /// <summary>
    /// The signing-service stand-in, started in-process on the address of ObdaNo's App.config.
    /// </summary>
    public sealed class SigningServiceFixture : IDisposable
    {
        public const string EnterpriseEmail = "enterprise@example.com";
        public const string EnterprisePassword = "Enterprise1!";
        public const string LimitedEmail = "limited@example.com";
        public const string LimitedPassword = "Limited1!";

        private readonly StandInServer _server = new StandInServer("http://localhost:8088/");

        public SigningServiceFixture()
        {
            _server.Start();
        }

        /// <summary>
        /// Signs in through UserCredentialsModel, as LoginPage does.
        /// </summary>
        public static UserCredentialsModel SignIn(string email, string password)
        {
            var model = new UserCredentialsModel { LoginCredentials = new LoginData { Username = email, Password = password } };
            Assert.True(model.TryLogin());
            return model;
        }

        /// <summary>
        /// Polls until the condition holds, for code the program runs without a way to await it.
        /// </summary>
        public static bool WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 100 && !condition(); i++)
            {
                Thread.Sleep(100);
            }
            return condition();
        }

        public void Dispose()
        {
            _server.Stop();
            TokenManager.Token = Guid.Empty;
        }
    }

    [CollectionDefinition("SigningService")]
    public class SigningServiceCollection : ICollectionFixture<SigningServiceFixture>
    {
    }
}
