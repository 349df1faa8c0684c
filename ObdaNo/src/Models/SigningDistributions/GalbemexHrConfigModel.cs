/*
 * Holds the HR employee number that RequestModel sends as a string.
 */
namespace ObdaNo.Models.SigningDistributions
{
    public class GalbemexHrConfigModel
    {
        public int EmployeeNumber { get; set; }
    }
}
