namespace Bridario.MobileApp.Client.Core.DTOs.ClientDemandDTO
{
    /// <summary>
    /// Moderation state of a client demand.
    /// </summary>
    public enum Demandtatus
    {
        None,
        Pending,
        Accepted,
        Refused,
        Banned
    }
}
