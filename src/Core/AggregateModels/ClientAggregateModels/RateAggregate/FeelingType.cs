namespace Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.RateAggregate
{
    /// <summary>
    /// Feeling attached to a comment; no member is named by the client, the value travels as a number.
    /// </summary>
    public enum FeelingType
    {
    }
}
