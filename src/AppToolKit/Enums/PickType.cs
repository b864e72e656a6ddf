namespace Bridario.MobileApp.Client.AppToolKit.Enums
{
    /// <summary>
    /// How an image is picked; no member is named by the code.
    /// </summary>
    public enum PickType
    {
    }
}
