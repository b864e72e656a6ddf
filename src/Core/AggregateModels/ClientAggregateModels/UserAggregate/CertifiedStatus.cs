namespace Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate
{
    /// <summary>
    /// Certification state of a provider; no member is named by the client, the value travels as a number.
    /// </summary>
    public enum CertifiedStatus
    {
    }
}
