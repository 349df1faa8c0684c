/*
 * Account details: remaining credits, enterprise flag, identity fields, level, saved contacts and
 * the default distribution method. SigningDistributionConfigs.GetAccountDistribution reads that
 * last field.
 */
using ObdaNo.Models.WelralinEnums;
using System.Collections.Generic;

namespace ObdaNo.Models.WelralinModels
{
    public class GetAccountInfo
    {
        public decimal CreditsLeft { get; set; }
        public bool IsEnterprise { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public AccountLevel AccountLevel { get; set; }
        public int AccountId { get; set; }
        public string ExternalId { get; set; }
        public List<Contact> Contacts { get; set; }
        public DeliveryMethod AccountDistributionMethod { get; set; }
    }
}
