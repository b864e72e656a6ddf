namespace Bridario.MobileApp.Client.ClientApp.Enums
{
    /// <summary>
    /// Profile menu entries. The name is passed to ProfileMenuPage, which switches on it.
    /// </summary>
    public enum MenuName
    {
        EditeProfile
    }
}
