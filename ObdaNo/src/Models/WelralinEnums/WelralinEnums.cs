namespace ObdaNo.Models.WelralinEnums
{
    /// <summary>
    /// Enterprise and Internal accounts have no credit limit; Standard accounts pay per signing.
    /// </summary>
    public enum AccountLevel
    {
        Standard = 0,
        Enterprise = 1,
        Internal = 2
    }

    /// <summary>
    /// Each member's text is the resource AUTHENTICATIONMETHODENUM_ followed by its name in capitals.
    /// </summary>
    public enum AuthenticationMethodEnum
    {
        None = 0,
        NemIdPrivate = 1,
        NemIdEmployee = 2,
        NemIdPrivateNoSsn = 3,
        SwedishBankId = 4,
        NorwegianBankId = 5,
        NorwegianBankIdMobile = 6,
        FinnishTupas = 7,
        SecretCode = 8,
        TwoFactorVerification = 9,
        Siths = 10,
        Efos = 11,
        Eidas = 12,
        Freja = 13,
        Idin = 14,
        EHerkenning = 15,
        MitId = 16
    }

    /// <summary>
    /// Each member's text is the resource SIGNINGMETHODENUM_ followed by its name in capitals.
    /// </summary>
    public enum SigningMethodEnum
    {
        None = 0,
        NemId = 1,
        NemIdMoces = 2,
        NemIdPocesNoSsn = 3,
        Stylus = 4,
        Accept = 5,
        Approve = 6,
        BankID = 7,
        NoBankIDMobile = 8,
        SwedishBankID = 9,
        FinnishTupas = 10,
        Siths = 11,
        Efos = 12,
        Eidas = 13,
        Freja = 14,
        MitId = 15
    }

    public enum DistributionMethodEnum
    {
        Eboks = 0
    }

    public enum MessageTypeEnum
    {
        None = 0,
        Eboks = 1,
        Mail = 2,
        Sms = 3
    }

    public enum DocumentEncryptionEnum
    {
        None = 0,
        Encrypted = 1
    }

    /// <summary>
    /// Where a signed document is delivered; a template action's Method holds one as an int.
    /// </summary>
    public enum DeliveryMethod
    {
        None = 0,
        GalbemexHr = 1
    }

    public enum ActionTypeEnum
    {
        SenderDistribution = 0
    }

    public enum CallBackTypeEnum
    {
    }

    public enum NotificationIntervalEnum
    {
    }

    public enum LastReminderEnum
    {
    }

    public enum SigningStateEnum
    {
    }

    public enum DocumentFlowStateEnum
    {
    }
}
