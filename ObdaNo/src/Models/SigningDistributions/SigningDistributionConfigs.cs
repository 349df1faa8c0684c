/*
 * Keeps the distribution settings for a signing template, using BeginEdit, EndEdit and CancelEdit
 * snapshots like the recipient model. It also reads the account's default distribution method from
 * the signing service with a renewed token. It lists the template's sender-distribution actions as
 * delivery methods.
 */
using ObdaNo.Models.WelralinModels;
using ObdaNo.Utility;
using ObdaNo.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ObdaNo.Models.WelralinEnums;

namespace ObdaNo.Models.SigningDistributions
{
    /// <summary>
    /// Distribution settings with the same snapshot pattern as recipients; the data is a class, so
    /// BeginEdit stores a copy of it.
    /// </summary>
    public class SigningDistributionConfigs
    {
        public SigningTemplate SigningTemplate { get; set; }
        private SigningDistributionConfigsData _currentData = new SigningDistributionConfigsData();
        private SigningDistributionConfigsData _backupData = new SigningDistributionConfigsData();
        public GalbemexHrConfigModel GalbemexHrConfigModel
        {
            get { return _currentData.GalbemexHrConfigModel; }
            set { _currentData.GalbemexHrConfigModel = value; }
        }

        public void BeginEdit()
        {
            // The HR model is a class, so copying only the reference would let edits to
            // EmployeeNumber reach the snapshot too; a null model stays null.
            _backupData = new SigningDistributionConfigsData
            {
                GalbemexHrConfigModel = GalbemexHrConfigModel == null ? null : new GalbemexHrConfigModel { EmployeeNumber = GalbemexHrConfigModel.EmployeeNumber }
            };
        }

        public void EndEdit()
        {
            // After this, backup and current are the same instance, so changes made without a new
            // BeginEdit cannot be cancelled.
            _backupData = _currentData;
        }

        public void CancelEdit()
        {
            _currentData = _backupData;
        }

        /// <summary>
        /// Renews the shared token first; .Result then blocks until the account info arrives.
        /// </summary>
        public async Task<DeliveryMethod> GetAccountDistribution()
        {
            TokenManager.Token = await TokenProvider.Renew();
            var signingService = CurrentFlow.getWelralinService();
            return signingService.GetAccountInfo(TokenManager.Token).Result.AccountDistributionMethod;
        }

        /// <summary>
        /// SigningTemplate must be set; keeps only SenderDistribution actions and casts each Method
        /// to DeliveryMethod.
        /// </summary>
        public IList<DeliveryMethod> GetAccountDistributionMethods()
        {  
            return SigningTemplate.SigningTemplateActions
                .Where(sta => sta.MethodType == ActionTypeEnum.SenderDistribution)
                .Select(sta => (DeliveryMethod)sta.Method)
                .ToList();
        }

        public class SigningDistributionConfigsData
        {
            public GalbemexHrConfigModel GalbemexHrConfigModel { get; set; }
        }
    }
}
