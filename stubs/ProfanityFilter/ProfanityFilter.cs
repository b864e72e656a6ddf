// Stand-in for the ProfanityFilter package (not served here): a small working word filter. It
// starts with a short English list; AddProfanity adds more (words or phrases, any script, digits
// kept). CensorString replaces each listed word or phrase found in the text, matched without
// regard to case and only as a whole word, by '*' of the same length (spaces inside a phrase stay).
using System;
using System.Collections.Generic;
using System.Linq;
using ProfanityFilter.Interfaces;

namespace ProfanityFilter
{
    public class ProfanityFilter : IProfanityFilter
    {
        static readonly string[] defaultList =
        {
            "arse", "arsehole", "ass", "asshole", "bastard", "bitch", "bitches", "bollocks", "bullshit",
            "cock", "crap", "cunt", "damn", "dick", "dickhead", "fuck", "fucked", "fucker", "fucking",
            "motherfucker", "piss", "pissed", "prick", "pussy", "shit", "shitty", "slut", "twat",
            "wanker", "whore"
        };

        readonly HashSet<string> profanities = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public ProfanityFilter()
        {
            AddProfanity(defaultList);
        }

        public void AddProfanity(string[] profanities)
        {
            if (profanities == null)
                throw new ArgumentNullException(nameof(profanities));

            foreach (var word in profanities)
            {
                if (!string.IsNullOrWhiteSpace(word))
                    this.profanities.Add(word.Trim());
            }
        }

        public string CensorString(string sentence)
        {
            if (string.IsNullOrEmpty(sentence))
                return sentence;

            var censored = new bool[sentence.Length];
            foreach (var word in profanities)
            {
                var start = 0;
                while (start <= sentence.Length - word.Length)
                {
                    var at = sentence.IndexOf(word, start, StringComparison.OrdinalIgnoreCase);
                    if (at < 0)
                        break;

                    var end = at + word.Length;
                    if ((at == 0 || !IsWordChar(sentence[at - 1])) && (end == sentence.Length || !IsWordChar(sentence[end])))
                    {
                        for (var i = at; i < end; i++)
                            censored[i] = true;
                    }
                    start = at + 1;
                }
            }

            if (!censored.Contains(true))
                return sentence;

            var chars = sentence.ToCharArray();
            for (var i = 0; i < chars.Length; i++)
            {
                if (censored[i] && !char.IsWhiteSpace(chars[i]))
                    chars[i] = '*';
            }
            return new string(chars);
        }

        // Letters, digits and combining marks (e.g. Arabic diacritics) belong to a word.
        static bool IsWordChar(char c)
        {
            if (char.IsLetterOrDigit(c))
                return true;

            var category = char.GetUnicodeCategory(c);
            return category == System.Globalization.UnicodeCategory.NonSpacingMark
                || category == System.Globalization.UnicodeCategory.SpacingCombiningMark;
        }
    }
}
