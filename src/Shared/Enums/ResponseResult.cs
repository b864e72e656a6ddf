namespace Bridario.MobileApp.Client.Shared.Enums
{
    /// <summary>
    /// Outcome field of the server envelope.
    /// </summary>
    public enum ResponseResult
    {
        Success
    }
}
