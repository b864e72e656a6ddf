namespace Bridario.MobileApp.Client.Infrastructure.Cache.Models
{
    /// <summary>
    /// Kind of a cached collection.
    /// </summary>
    public enum CollectionType
    {
        ChatMessages
    }
}
