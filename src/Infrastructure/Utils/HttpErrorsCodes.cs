namespace Bridario.MobileApp.Client.Infrastructure.Utils
{
    /// <summary>
    /// HTTP-style codes of the envelope's Status.Code.
    /// </summary>
    public enum HttpErrorsCodes
    {
        Success = 200,
        Created = 201
    }
}
