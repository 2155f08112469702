using System.Globalization;

namespace Lean.Localization.Extension
{
    /// <summary>
    /// Case styles for translated texts, so one phrase serves labels written in different cases.
    /// </summary>
    public static class LeanLocalizationExtension
    {
        /// <summary>
        /// Letters without case (Japanese, Korean, Chinese) come out unchanged; words are separated
        /// by white space.
        /// </summary>
        public static string CaseStylelizeString(this string str, CASE_TYPE caseType)
        {
            if (string.IsNullOrEmpty(str))
            {
                return str;
            }
            switch (caseType)
            {
                case CASE_TYPE.UPPERCASE:
                    return str.ToUpper(CultureInfo.InvariantCulture);
                case CASE_TYPE.TITLECASE:
                    char[] letters = str.ToLower(CultureInfo.InvariantCulture).ToCharArray();
                    for (int i = 0; i < letters.Length; i++)
                    {
                        if (i == 0 || char.IsWhiteSpace(letters[i - 1]))
                        {
                            letters[i] = char.ToUpper(letters[i], CultureInfo.InvariantCulture);
                        }
                    }
                    return new string(letters);
                default:
                    return char.ToUpper(str[0], CultureInfo.InvariantCulture) + str.Substring(1);
            }
        }
    }
}
