using System.Collections.Generic;
using System.Globalization;

namespace LocalizationEditor
{
    public static class LECultureFactory
    {
        /// <summary>
        /// Returns null instead of throwing when construction fails. A null code also yields null,
        /// because code.Equals throws inside the try.
        /// </summary>
        public static LECulture Get(string code)
        {
            LECulture culture = null;
            try
            {
                if (code.Equals("ur"))
                {
                    culture = new LECultureUrdu();
                }
                else
                {
                    culture = new LEBuiltInCulture(code);
                }
            }
            catch
            {
                culture = null;
            }
            return culture;
        }

        private static List<LECulture> GetAll(CultureTypes type)
        {
            List<LECulture> result = new List<LECulture>();
            CultureInfo[] cultureInfo = CultureInfo.GetCultures(type);
            foreach (CultureInfo info in cultureInfo)
            {
                // One entry per culture the runtime reports, in the order CultureInfo.GetCultures
                // returns them.
                result.Add(new LEBuiltInCulture(info));
            }
            return result;
        }

        // Specific cultures define language plus country/region
        // as follows: <languagecode2>-<country/regioncode2>.
        // For example, the specific culture for English in
        // the United States is “en-US.”
        public static List<LECulture> GetAllSpecific()
        {
            return GetAll(CultureTypes.SpecificCultures);
        }

        // Neutral cultures define language; they don't specify
        // a country/region. "en" is an example of neutral culture.
        public static List<LECulture> GetAllNeutral()
        {
            List<LECulture> result = GetAll(CultureTypes.NeutralCultures);
            // Urdu is inserted at the front with its own culture type, ahead of the platform's
            // neutral cultures.
            result.Insert(0, new LECultureUrdu());
            return result;
        }
    }

    public class LEKeys
    {
        public LEKeys()
        {
        }
    }

    public class LEMConstants
    {
        public const string ErrorKeyNotFound = "Could not find localized string for key: ";
    }
}
