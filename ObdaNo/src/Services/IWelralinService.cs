/*
 * Contract for the signing service calls. LogIn returns the Guid token that every other call
 * takes. LogIn, templates and saving a recipient are synchronous; account info, signing status and
 * starting a signing return tasks. The deserialization handler has Json.NET's error event
 * signature.
 */
using System;
using System.Threading.Tasks;
using ObdaNo.Models;
using ObdaNo.Models.WelralinModels;

namespace ObdaNo.Services
{
    public interface IWelralinService
    {
        Task<GetAccountInfo> GetAccountInfo(Guid token);
        Task<GetSigningStatus> GetSigningStatus(Guid token, string signingToken);
        GetSigningTemplatesResponse GetSigningTemplates(Guid token);
        void HandleDesirializationError(object sender, Newtonsoft.Json.Serialization.ErrorEventArgs errorArgs);
        Task<InitiateSigningResponse> InitiateSigning(Guid token, InitiateSigningRequest request, TemplateOverride templateOverride);
        Guid LogIn(string email, string password);
        void SaveRecipient(Guid token, Contact request);
    }
}
