/*
 * Calls the signing service at the SigningServiceUrl app setting through HttpService and turns its
 * JSON replies into models with Newtonsoft. Reads put the Guid token in the query string, while
 * login, initiate-signing and save-recipient POST a JSON object. Several methods block on
 * HttpService with .Result, so they run synchronously, and HTTP failures then arrive wrapped in
 * AggregateException.
 */
using ObdaNo.Models;
using ObdaNo.Models.WelralinEnums;
using ObdaNo.Models.WelralinModels;
using ObdaNo.Properties;
using ObdaNo.Utility;
using ObdaNo.Utility.Logging;
using ObdaNo.ViewModels;
using GenericTypesGalbemex;
using Newtonsoft.Json;
using System;
using System.Configuration;
using System.Threading.Tasks;

namespace ObdaNo.Services
{
    /// <summary>
    /// A subject and body with two enum tags; TemplateOverride carries an array of these.
    /// </summary>
    public class MessageTemplate
    {
        public string Subject { get; set; }
        public string Body { get; set; }
        public TemplateUsageType UsageType { get; set; }
        public MessageTemplateType MessageTemplateType { get; set; }
    }

    public class WelralinService : IWelralinService
    {
        private readonly HttpService _httpService;

        /// <summary>
        /// Read once per instance; a missing setting gives null, so each URL is just the path.
        /// </summary>
        private readonly string BaseUrl = ConfigurationManager.AppSettings["SigningServiceUrl"];

        public WelralinService()
        {
            _httpService = new HttpService();
        }

        public async Task<GetAccountInfo> GetAccountInfo(Guid token)
        {
            var path = "/GetAccountInfo";

            // The token Guid appears in the query in its default hyphenated form.
            var result = await _httpService.Get($"{BaseUrl}{path}?token={token}");

            return JsonConvert.DeserializeObject<GetAccountInfo>(System.Text.Encoding.UTF8.GetString(result));
        }

        public async Task<GetSigningStatus> GetSigningStatus(Guid token, string signingToken)
        {
            var path = "/GetSigningStatus";

            var result = await _httpService.Get($"{BaseUrl}{path}?token={token}&signingToken={signingToken}");

            return JsonConvert.DeserializeObject<GetSigningStatus>(System.Text.Encoding.UTF8.GetString(result));
        }

        public GetSigningTemplatesResponse GetSigningTemplates(Guid token)
        {
            var path = "/GetSigningTemplates";

            var result = _httpService.Get($"{BaseUrl}{path}?token={token}").Result;

            // HandleDesirializationError marks each deserialization error as handled, so a member
            // that fails to convert stays at its default and the rest of the response still loads.
            return JsonConvert.DeserializeObject<GetSigningTemplatesResponse>(System.Text.Encoding.UTF8.GetString(result), new JsonSerializerSettings { Error = HandleDesirializationError });
        }

        public void HandleDesirializationError(object sender, Newtonsoft.Json.Serialization.ErrorEventArgs errorArgs)
        {
            errorArgs.ErrorContext.Handled = true;
        }

        /// <summary>
        /// The templateOverride goes in the request body beside the token and request; null keeps
        /// the template's own settings.
        /// </summary>
        public Task<InitiateSigningResponse> InitiateSigning(Guid token, InitiateSigningRequest request, TemplateOverride templateOverride)
        {
            // Becomes the body {Token, InitiateSigningRequest, TemplateOverride}; a null override
            // is written as a JSON null.
            var content = JsonConvert.SerializeObject(new
            {
                Token = token,
                InitiateSigningRequest = request,
                TemplateOverride = templateOverride
            });

            var InitiateSigningPath = "/InitiateSigning";
            var result = _httpService.Post(BaseUrl + InitiateSigningPath, content).Result;

            var response = JsonConvert.DeserializeObject<InitiateSigningResponse>(System.Text.Encoding.UTF8.GetString(result));
            // The HTTP call has already finished synchronously above, so the returned task is
            // complete.
            return Task.FromResult(response);

        }

        public Guid LogIn(string email, string password)
        {
            var content = JsonConvert.SerializeObject(new
            {
                Email = email,
                Password = password
            });

            var LoginPath = "/Login";
            // Only the URL is logged; the credentials travel only in the serialized body.
            Logger.Info("Attempting Login with URL: " + BaseUrl + LoginPath);
            var result = _httpService.Post(BaseUrl + LoginPath, content).Result;

            // The reply must be a JSON string holding a Guid, or deserialization throws.
            return JsonConvert.DeserializeObject<Guid>(System.Text.Encoding.UTF8.GetString(result));
        }

        public void SaveRecipient(Guid token, Contact request)
        {
            // The contact goes under the InitiateSigningRequest key, next to the token.
            var content = JsonConvert.SerializeObject(new
            {
                Token = token,
                InitiateSigningRequest = request
            });

            var result = _httpService.Post(BaseUrl + "/SaveRecipient", content).Result;      

        }               
    }
}
