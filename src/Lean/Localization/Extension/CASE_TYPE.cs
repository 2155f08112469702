namespace Lean.Localization.Extension
{
    /// <summary>
    /// How CaseStylelizeString changes the letters of a translated text.
    /// </summary>
    public enum CASE_TYPE
    {
        /// <summary>First letter upper case, the rest as it is: "km/h" becomes "Km/h".</summary>
        Upper,
        /// <summary>Every letter upper case: "km/h" becomes "KM/H".</summary>
        UPPERCASE,
        /// <summary>Each word's first letter upper case and the rest lower case: "YARDS PER SEC" becomes "Yards Per Sec".</summary>
        TITLECASE,
    }
}
