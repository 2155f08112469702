/*
 * Checks CaseStylelizeString: Upper capitalises only the first letter, UPPERCASE capitalises every
 * letter, and TITLECASE capitalises each word's first letter and lowers the rest.
 */
using Lean.Localization.Extension;
using Xunit;

namespace Tests
{
    public class LeanLocalizationExtensionTests
    {
        [Theory]
        [InlineData("km/h", CASE_TYPE.Upper, "Km/h")]
        [InlineData("km/h", CASE_TYPE.UPPERCASE, "KM/H")]
        [InlineData("YARDS per sec", CASE_TYPE.TITLECASE, "Yards Per Sec")]
        public void CaseStylelizeStringChangesLettersByCaseType(string text, CASE_TYPE caseType, string expected)
        {
            Assert.Equal(expected, text.CaseStylelizeString(caseType));
        }
    }
}
