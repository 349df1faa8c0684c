namespace ObdaNo.Models.WelralinModels
{
    /// <summary>
    /// HR integration settings as sent to the service; the employee number travels as text.
    /// </summary>
    public class GalbemexHrConfigModel
    {
        public string EmployeeNumber { get; set; }
    }

    public class GalbemexHrmConfigModel
    {
    }

    public class Transaction
    {
    }

    public class TemplateDataContainer
    {
    }
}
