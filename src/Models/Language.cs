/*
 * Lists the languages offered as pairs of culture code and display name.
 */
using System.Collections.Generic;

namespace ObroTra.Models
{
    public class Language
    {
        public string Code { get; set; }
        public string Description { get; set; }

        /// <summary>
        /// Builds a new list on each call, so callers may change it freely. The order is English
        /// then French, and each code is a culture name such as en-US.
        /// </summary>
        public static List<Language> GetList()
        {
            var list = new List<Language>();

            list.Add(new Language
            {
                Code = "en-US",
                Description = "English"
            });

            list.Add(new Language
            {
                Code = "fr-FR",
                Description = "French"
            });

            return list;
        }
    }
}
