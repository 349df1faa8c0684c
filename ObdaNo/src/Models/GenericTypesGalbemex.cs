namespace GenericTypesGalbemex
{
    /// <summary>
    /// What a custom message template is used for.
    /// </summary>
    public enum TemplateUsageType
    {
    }

    /// <summary>
    /// The kind of a custom message template.
    /// </summary>
    public enum MessageTemplateType
    {
    }
}
