namespace Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate
{
    /// <summary>
    /// Attribute a sign-in per attribute is made with.
    /// </summary>
    public enum AuthType
    {
        Email,
        AppleId
    }
}
