/*
 * Wraps the array of signing templates in one response.
 */
namespace ObdaNo.Models.WelralinModels
{
    public class GetSigningTemplatesResponse
    {
        public SigningTemplate[] SigningTemplateItems { get; set; }
    }
}
