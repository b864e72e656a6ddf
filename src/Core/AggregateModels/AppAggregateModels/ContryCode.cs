namespace Bridario.MobileApp.Client.Core.AggregateModels.AppAggregateModels
{
    /// <summary>
    /// Country of an app document; no member is named by the client, the value travels as a number.
    /// </summary>
    public enum ContryCode
    {
    }
}
