namespace Bridario.MobileApp.Client.Core.AggregateModels.AppAggregateModels
{
    /// <summary>
    /// Kind of an app document. Parsed by name from command parameters such as "Terms" and "Privacy".
    /// </summary>
    public enum DocumentType
    {
        None,
        Terms,
        Privacy,
        About,
        Help_FAQ
    }
}
