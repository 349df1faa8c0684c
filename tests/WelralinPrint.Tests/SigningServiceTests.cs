/*
 * Exercises the signing client end to end: login and saved credentials, template and account
 * lookups, saving contacts, starting and reading back signings, choosing distribution, and
 * downloading update packages. Every test works through state shared across tests, namely the
 * static TokenManager.Token and the fixture's CurrentFlow, so each one signs in or resets the
 * token before relying on it. Service calls are asynchronous and are forced to finish with
 * Task.Run(...).Result. That wraps failures in an AggregateException, which is why the assertions
 * read GetBaseException().Message. The expected names, numbers and credit counts come from the
 * accounts and templates the fixture serves.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ObdaNo.Models;
using ObdaNo.Models.SigningDistributions;
using ObdaNo.Models.WelralinEnums;
using ObdaNo.Models.WelralinModels;
using ObdaNo.Services;
using ObdaNo.Utility;
using ObdaNo.ViewModels;
using Xunit;
using static WelralinPrint.Tests.SigningServiceFixture;

namespace WelralinPrint.Tests
{
    /// <summary>
    /// Tests in one xUnit collection never run in parallel, which they must not do here because
    /// they all read and overwrite the same static token and CurrentFlow.
    /// </summary>
    [Collection("SigningService")]
    public class SigningServiceTests
    {
        [Fact]
        public void TryLogin_GivesATokenOnlyForTheRightPassword()
        {
            // An earlier test may have left a valid token behind, so it is cleared first;
            // otherwise HasValidToken could pass without this login.
            TokenManager.Token = Guid.Empty;
            var model = new UserCredentialsModel { LoginCredentials = new LoginData { Username = EnterpriseEmail, Password = "wrong" } };
            Assert.False(model.TryLogin());
            // A refused login must not create a token, so the check still sees the cleared
            // Guid.Empty.
            Assert.False(TokenManager.HasValidToken);

            model.LoginCredentials.Password = EnterprisePassword;
            Assert.True(model.TryLogin());
            Assert.True(TokenManager.HasValidToken);
        }

        [Fact]
        public void SavedCredentials_AreLoadedByANewModel_AndALoginWithoutPasswordIsNotSaved()
        {
            var model = new UserCredentialsModel { LoginCredentials = new LoginData { Username = EnterpriseEmail, Password = EnterprisePassword } };
            Assert.True(model.SaveCredentials());

            // A username with no password is refused by SaveCredentials. The reload below still
            // returning the enterprise pair shows that the refused save left the stored
            // credentials untouched.
            model.LoginCredentials = new LoginData { Username = "someone@example.com" };
            Assert.False(model.SaveCredentials());

            var loaded = new UserCredentialsModel();
            Assert.True(loaded.LoadCredentials());
            Assert.Equal(EnterpriseEmail, loaded.LoginCredentials.Username);
            Assert.Equal(EnterprisePassword, loaded.LoginCredentials.Password);
        }

        [Fact]
        public void TryGetSigningTemplates_FillsTheTemplates_OnlyWithAValidToken()
        {
            TokenManager.Token = Guid.Empty;
            var model = new UserCredentialsModel();
            // With the token cleared, the template request fails before any templates are filled
            // in.
            Assert.False(model.TryGetSigningTemplates());

            model = SignIn(EnterpriseEmail, EnterprisePassword);
            Assert.True(model.TryGetSigningTemplates());
            Assert.Equal(new[] { "Standard agreement", "Employment contract" }, CurrentFlow.SigningTemplates.Select(t => t.FriendlyName));
            SigningTemplate template = CurrentFlow.SigningTemplates[0];
            Assert.Equal("archive@example.com", template.BccRecipients.Single().Email);
            Assert.Equal(MessageTypeEnum.Mail, template.MessageType);
            // CompanyPresets is keyed by template Id and maps to the friendly name, so the second
            // template's Id yields "Employment contract".
            Assert.Equal("Employment contract", new PrintModel().CompanyPresets[CurrentFlow.SigningTemplates[1].Id]);
        }

        [Fact]
        public void RefreshAccountInfo_SetsTheAccountAndTheLocalizedMethods()
        {
            SignIn(EnterpriseEmail, EnterprisePassword);
            CurrentFlow.RefreshAccountInfo();

            Assert.Equal(AccountLevel.Enterprise, CurrentFlow.AccountLevel);
            Assert.Equal(0, CurrentFlow.CreditCount);
            Assert.Equal("Erin Enterprise", CurrentFlow.Name);
            Assert.Equal(EnterpriseEmail, CurrentFlow.Email);
            Assert.Equal("+4512345678", CurrentFlow.Phone);
            Assert.Contains(CurrentFlow.Contacts, c => c.Email == "carl@example.com" && c.Cvr == "12345678");
            Assert.Equal("Swedish BankID", CurrentFlow.AuthenticationMethods[(int)AuthenticationMethodEnum.SwedishBankId]);
            Assert.Equal("Norwegian BankID on mobile", CurrentFlow.SigningMethods[(int)SigningMethodEnum.NoBankIDMobile]);
            Assert.Equal("Eboks", CurrentFlow.DistributionMethods[(int)DistributionMethodEnum.Eboks]);
            // SortedSigningMethods must already be in ascending Value order; comparing it with its
            // own sorted copy checks this without listing the values.
            Assert.Equal(CurrentFlow.SortedSigningMethods.Select(m => m.Value).OrderBy(v => v), CurrentFlow.SortedSigningMethods.Select(m => m.Value));

            SignIn(LimitedEmail, LimitedPassword);
            CurrentFlow.RefreshAccountInfo();
            // A second RefreshAccountInfo after signing in as the limited account replaces the
            // earlier values, so the phone number and account level change.
            Assert.Equal("+4798765432", CurrentFlow.Phone);
            Assert.NotEqual(AccountLevel.Enterprise, CurrentFlow.AccountLevel);
        }

        [Fact]
        public void CallSaveRecipient_PutsTheContactInTheAccount()
        {
            UserCredentialsModel model = SignIn(EnterpriseEmail, EnterprisePassword);
            var service = CurrentFlow.getWelralinService();

            new RecipientInfoModel { Name = "Rita Recipient", Title = "CEO", Email = "rita@example.com", Phone = "+45", CVR = "87654321" }.CallSaveRecipient();
            new BccRecipientInfoModel { Name = "Bob Bcc", Email = "bob@example.com" }.CallSaveRecipient();

            // The account's contacts are fetched again on every call, so each check sees what the
            // service holds right now. The saves finish only later, which is why the checks below
            // poll through WaitFor.
            Contact Saved(string email) => Task.Run(() => service.GetAccountInfo(TokenManager.Token)).Result.Contacts.FirstOrDefault(c => c.Email == email);
            Assert.True(WaitFor(() => Saved("rita@example.com") != null && Saved("bob@example.com") != null));
            Contact rita = Saved("rita@example.com");
            Assert.Equal("Rita Recipient", rita.Name);
            Assert.Equal("CEO", rita.Title);
            Assert.Equal("87654321", rita.Cvr);
            // Rita was saved with only the prefix "+45" as her phone and is expected to come back
            // with no phone, while the full number saved later does come back.
            Assert.Null(rita.Phone);
            Assert.Equal("Bob Bcc", Saved("bob@example.com").Name);

            new RecipientInfoModel { Name = "Rita Renamed", Email = "rita@example.com", Phone = "+4511223344" }.CallSaveRecipient();
            Assert.True(WaitFor(() => Saved("rita@example.com")?.Name == "Rita Renamed"));
            Assert.Equal("+4511223344", Saved("rita@example.com").Phone);

            // Once the model's password no longer matches, neither kind of recipient is expected
            // to reach the account.
            model.LoginCredentials.Password = "changed elsewhere";
            new RecipientInfoModel { Name = "Lost", Email = "lost@example.com" }.CallSaveRecipient();
            new BccRecipientInfoModel { Name = "Lost", Email = "lost@example.com" }.CallSaveRecipient();
            // An absence cannot be waited for, so a fixed pause gives the saves time to complete
            // before checking that nothing arrived.
            Thread.Sleep(1000);
            Assert.Null(Saved("lost@example.com"));
        }

        /// <summary>
        /// Shaped as RequestModel.InitiateSigning builds it.
        /// </summary>
        private static InitiateSigningRequest Request(string reference, int documents = 1, int recipients = 1)
        {
            // Defaults of one document and one recipient give a valid request. Passing 0 makes
            // Enumerable.Range produce an empty array, the case the refusal tests need. Recipients
            // are named "Signer 0", "Signer 1" and so on in order.
            return new InitiateSigningRequest
            {
                StartDate = DateTimeConverter.convertDateTime(DateTime.Now),
                Name = CurrentFlow.SigningTemplates[0].FriendlyName,
                SigningTemplateId = CurrentFlow.SigningTemplates[0].Id,
                SigningData = new Signing
                {
                    Documents = Enumerable.Range(0, documents).Select(i => new Document { Id = Guid.NewGuid(), Name = "Contract", MimeType = "application/pdf", Data = Convert.ToBase64String(new byte[] { 37, 80, 68, 70 }) }).ToArray(),
                    EnclosureDocuments = new Document[0],
                    Recipients = Enumerable.Range(0, recipients).Select(i => new RecipientData { Id = Guid.NewGuid(), Name = "Signer " + i, Email = "signer" + i + "@example.com", Cpr = "0101801234" }).ToArray(),
                    BccRecipients = new BccRecipientData[0],
                    ReferenceNumber = reference,
                    SigningDistribution = new SigningDistributionModel { GalbemexHrConfig = new ObdaNo.Models.WelralinModels.GalbemexHrConfigModel { EmployeeNumber = "42" } }
                }
            };
        }

        private static InitiateSigningResponse Send(InitiateSigningRequest request, TemplateOverride templateOverride = null)
        {
            // Blocking on .Result keeps the tests synchronous, and any service error surfaces
            // wrapped in an AggregateException.
            return Task.Run(() => CurrentFlow.getWelralinService().InitiateSigning(TokenManager.Token, request, templateOverride)).Result;
        }

        [Fact]
        public void InitiateSigning_IsKeptAndReadBackByGetSigningStatus()
        {
            SignIn(EnterpriseEmail, EnterprisePassword).TryGetSigningTemplates();

            InitiateSigningResponse response = Send(Request("REF-7", recipients: 2));
            Assert.NotEqual(Guid.Empty, response.SigningToken);

            var service = CurrentFlow.getWelralinService();
            GetSigningStatus status = Task.Run(() => service.GetSigningStatus(TokenManager.Token, response.SigningToken.ToString())).Result;
            Assert.Equal("REF-7", status.ReferenceNumber);
            Assert.Equal(new[] { "Signer 0", "Signer 1" }, status.Recipients.Select(r => r.Name));
            Assert.Equal("0101801234", status.Recipients[0].Cpr);
            // With no override the expiry still has to fall after the creation time.
            Assert.True(status.ExpiresOn > status.CreatedOn);

            response = Send(Request("REF-8"), new TemplateOverride { Duration = TimeSpan.FromDays(5) });
            status = Task.Run(() => service.GetSigningStatus(TokenManager.Token, response.SigningToken.ToString())).Result;
            // A TemplateOverride Duration of 5 days must make the gap between ExpiresOn and
            // CreatedOn exactly 5 days.
            Assert.Equal(TimeSpan.FromDays(5), status.ExpiresOn - status.CreatedOn);

            SignIn(LimitedEmail, LimitedPassword);
            // The signing belongs to the enterprise account, so the limited account's token must
            // get a NotFound error rather than the status.
            var otherAccount = Assert.ThrowsAny<Exception>(() => Task.Run(() => service.GetSigningStatus(TokenManager.Token, response.SigningToken.ToString())).Result);
            Assert.Contains("NotFound", otherAccount.GetBaseException().Message);
        }

        [Fact]
        public void InitiateSigning_RefusesMissingPartsAndSpendsTheLastCredit()
        {
            SignIn(LimitedEmail, LimitedPassword).TryGetSigningTemplates();

            Assert.Contains("no documents", Assert.ThrowsAny<Exception>(() => Send(Request("R", documents: 0))).GetBaseException().Message);
            Assert.Contains("no recipients", Assert.ThrowsAny<Exception>(() => Send(Request("R", recipients: 0))).GetBaseException().Message);

            CurrentFlow.RefreshAccountInfo();
            // The two refused requests above left the limited account at 1 credit. A successful
            // send takes it to 0, and the next send is refused for lack of credits.
            Assert.Equal(1, CurrentFlow.CreditCount);
            Assert.NotEqual(Guid.Empty, Send(Request("R")).SigningToken);
            CurrentFlow.RefreshAccountInfo();
            Assert.Equal(0, CurrentFlow.CreditCount);

            Assert.Contains("no credits", Assert.ThrowsAny<Exception>(() => Send(Request("R"))).GetBaseException().Message);
        }

        [Fact]
        public void Distribution_ComesFromTheAccountAndTheTemplate()
        {
            SignIn(EnterpriseEmail, EnterprisePassword).TryGetSigningTemplates();
            var configs = new SigningDistributionConfigs { SigningTemplate = CurrentFlow.SigningTemplates[1] };

            // The second template is set up for GalbemexHr, so both the account distribution and
            // the method list resolve to it. The first template resolves to no methods.
            Assert.Equal(DeliveryMethod.GalbemexHr, Task.Run(() => configs.GetAccountDistribution()).Result);
            Assert.Equal(new[] { DeliveryMethod.GalbemexHr }, configs.GetAccountDistributionMethods());

            configs.SigningTemplate = CurrentFlow.SigningTemplates[0];
            Assert.Empty(configs.GetAccountDistributionMethods());

            configs.GalbemexHrConfigModel = new ObdaNo.Models.SigningDistributions.GalbemexHrConfigModel { EmployeeNumber = 7 };
            // BeginEdit captures the current values, so CancelEdit turns the employee number 8
            // back into 7.
            configs.BeginEdit();
            configs.GalbemexHrConfigModel.EmployeeNumber = 8;
            configs.CancelEdit();
            Assert.Equal(7, configs.GalbemexHrConfigModel.EmployeeNumber);
        }

        [Fact]
        public void Update_PackageIsReadAndItsFilesSavedUnderFullBinaries()
        {
            // Everything in the block runs inside a TempFolder that is disposed when the block
            // ends. The relative "FullBinaries" path below resolves against the current directory.
            using (new TempFolder())
            {
                const string url = "http://localhost:8088/updates/BinaryPackageData.xml";
                // The test needs an update service answering at this URL. The package's BaseUrl is
                // expected to be the URL's folder, without the trailing file name.
                WelnoNix.BinaryPackageData served = new WelnoNix.VersionControl().DownloadPackage(new GarmeNo.VersionData { PackageDataUrl = url }).Result;
                Assert.Equal("1.0.0.0", served.Version.ToString());
                Assert.Equal("http://localhost:8088/updates", served.BaseUrl);

                WelnoNix.BinaryPackageData package = BinaryVersionHelper.DownloadPackage(url);
                Assert.True(BinaryVersionHelper.DownloadNewVersion(package));
                // The file names are sorted before comparing, so the order the file system lists
                // them in does not matter. Exactly these two files must be written.
                Assert.Equal(new[] { "BinaryVersionData.xml", "VersionData.xml" }, Directory.GetFiles("FullBinaries").Select(Path.GetFileName).OrderBy(f => f));
                // The saved VersionData.xml must record the URL the package came from.
                Assert.Contains("<PackageDataUrl>" + url, File.ReadAllText(Path.Combine("FullBinaries", "VersionData.xml")));
            }
        }
    }
}
