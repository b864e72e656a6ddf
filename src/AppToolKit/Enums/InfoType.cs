namespace Bridario.MobileApp.Client.AppToolKit.Enums
{
    /// <summary>
    /// Kind of a toast; picks its colour.
    /// </summary>
    public enum InfoType
    {
        Error,
        Warrning,
        Sucess,
        Information
    }
}
