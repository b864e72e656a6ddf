// Stand-in for the ProfanityFilter package (not served here): the interface namespace the app
// imports.
namespace ProfanityFilter.Interfaces
{
    public interface IProfanityFilter
    {
        void AddProfanity(string[] profanities);

        string CensorString(string sentence);
    }
}
