/*
 * Event arguments that carry one SigningDistributionConfigs instance, set in the constructor, to
 * event handlers.
 */
using System;

namespace ObdaNo.Models.SigningDistributions
{
    public class SigningDistributionConfigsEventArgs : EventArgs
    {
        public SigningDistributionConfigs SigningDistributionConfigs { get; set; }

        public SigningDistributionConfigsEventArgs(SigningDistributionConfigs signingDistributionConfigs)
        {
            SigningDistributionConfigs = signingDistributionConfigs;
        }
    }
}
