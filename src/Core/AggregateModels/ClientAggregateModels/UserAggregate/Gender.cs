namespace Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate
{
    /// <summary>
    /// Gender of the user; no member is named by the client, the value travels as a number.
    /// </summary>
    public enum Gender
    {
    }
}
