/*
 * Reasons a user can give when reporting abuse. With no explicit values, None is 0 and Others is
 * 11.
 */
namespace Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.Provider
{
    /// <summary>
    /// Reason of an abuse report.
    /// </summary>
    public enum ProblemType
    {
        None,
        Spam,
        HateSpeech,
        FakeAccount,
        FakeContent,
        ViolenceContent,
        NudityOrsexuallyContent,
        Incidents_litigation,
        Lack_seriousness,
        Languages_politeness,
        Pretend_someone_else,
        Others
    }
}
