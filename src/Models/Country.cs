/*
 * Supplies a hard-coded list of 80 countries, each a two-letter code with an English description,
 * for pickers or lookups that need a country code. GetList builds a new list on every call, so
 * nothing is shared between callers and edits to one result never reach another. The class raises
 * no change notification, unlike the bindable models beside it.
 */
using System.Collections.Generic;

namespace ObroTra.Models
{
    /// <summary>
    /// Plain data pair in which Code is the value to store or send, while Description is only the
    /// text a person sees.
    /// </summary>
    public class Country
    {
        public string Code { get; set; }
        public string Description { get; set; }

        /// <summary>
        /// Allocates 80 fresh objects per call, so a caller that needs the list repeatedly can keep
        /// its own copy instead of calling again each time. Nothing here checks the values: codes
        /// and descriptions are returned exactly as written.
        /// </summary>
        public static List<Country> GetList()
        {
            var list = new List<Country>();

            // Entries follow ascending Code order, from AE to ZA, and not the alphabetical order
            // of Description; for example CH with China comes before CS with Serbia & Montenegro,
            // and NE comes before NL. A view bound straight to this list therefore shows names
            // sorted by code, and a caller wanting them sorted by name must sort the result
            // itself.
            list.Add(new Country() { Code = "AE", Description = "United Arab Emirates" });
            list.Add(new Country() { Code = "AT", Description = "Austria" });
            list.Add(new Country() { Code = "AU", Description = "Australia" });
            list.Add(new Country() { Code = "BE", Description = "Belgium" });
            list.Add(new Country() { Code = "BG", Description = "Bulgaria" });
            list.Add(new Country() { Code = "BN", Description = "Brunei Darussalam" });
            list.Add(new Country() { Code = "BR", Description = "Brazil" });
            list.Add(new Country() { Code = "CA", Description = "Canada" });
            list.Add(new Country() { Code = "CH", Description = "China" });
            list.Add(new Country() { Code = "CS", Description = "Serbia & Montenegro" });
            list.Add(new Country() { Code = "CY", Description = "Cyprus" });
            list.Add(new Country() { Code = "CZ", Description = "Czech Republic" });
            list.Add(new Country() { Code = "DE", Description = "Germany" });
            list.Add(new Country() { Code = "DK", Description = "Denmark" });
            list.Add(new Country() { Code = "DZ", Description = "Algeria" });
            list.Add(new Country() { Code = "EE", Description = "Estonia" });
            list.Add(new Country() { Code = "EG", Description = "Egypt" });
            list.Add(new Country() { Code = "ES", Description = "Spain" });
            list.Add(new Country() { Code = "FI", Description = "Finland" });
            list.Add(new Country() { Code = "FJ", Description = "Fiji Islands" });
            list.Add(new Country() { Code = "FR", Description = "France" });
            list.Add(new Country() { Code = "GB", Description = "Great Britain" });
            list.Add(new Country() { Code = "GR", Description = "Greece" });
            list.Add(new Country() { Code = "HK", Description = "Hong Kong" });
            list.Add(new Country() { Code = "HR", Description = "Croatia" });
            list.Add(new Country() { Code = "HU", Description = "Hungary" });
            list.Add(new Country() { Code = "ID", Description = "Indonesia" });
            list.Add(new Country() { Code = "IE", Description = "Ireland" });
            list.Add(new Country() { Code = "IN", Description = "India" });
            list.Add(new Country() { Code = "IR", Description = "Israel" });
            list.Add(new Country() { Code = "IS", Description = "Iceland" });
            list.Add(new Country() { Code = "IT", Description = "Italy" });
            list.Add(new Country() { Code = "JP", Description = "Japan" });
            list.Add(new Country() { Code = "KE", Description = "Kenya" });
            list.Add(new Country() { Code = "LE", Description = "Lestho" });
            list.Add(new Country() { Code = "LT", Description = "Lithuania" });
            list.Add(new Country() { Code = "LU", Description = "Luxembourg" });
            list.Add(new Country() { Code = "LV", Description = "Latvia" });
            list.Add(new Country() { Code = "MC", Description = "Monaco" });
            list.Add(new Country() { Code = "MD", Description = "Madagascar" });
            list.Add(new Country() { Code = "MO", Description = "Morocco" });
            list.Add(new Country() { Code = "MT", Description = "Malta" });
            list.Add(new Country() { Code = "MU", Description = "Mauritius" });
            list.Add(new Country() { Code = "MX", Description = "Mexico" });
            list.Add(new Country() { Code = "MY", Description = "Malaysia" });
            list.Add(new Country() { Code = "MZ", Description = "Mozambique" });
            list.Add(new Country() { Code = "NE", Description = "Netherlands" });
            list.Add(new Country() { Code = "NG", Description = "Nigeria" });
            // Every Code in the list is distinct, so a lookup by Code finds at most one entry,
            // whereas a lookup by Description has to match the text exactly, spelling included.
            list.Add(new Country() { Code = "NL", Description = "Holland" });
            list.Add(new Country() { Code = "NO", Description = "Norway" });
            list.Add(new Country() { Code = "NZ", Description = "New Zealand" });
            list.Add(new Country() { Code = "PH", Description = "Philippines" });
            list.Add(new Country() { Code = "PL", Description = "Poland" });
            list.Add(new Country() { Code = "PT", Description = "Portugal" });
            list.Add(new Country() { Code = "RD", Description = "Rodrigues" });
            list.Add(new Country() { Code = "RE", Description = "Reunion" });
            list.Add(new Country() { Code = "RO", Description = "Romania" });
            list.Add(new Country() { Code = "RU", Description = "Russia" });
            list.Add(new Country() { Code = "SA", Description = "Saudi Arabia" });
            list.Add(new Country() { Code = "SB", Description = "Solomon Islands" });
            list.Add(new Country() { Code = "SE", Description = "Sweden" });
            list.Add(new Country() { Code = "SG", Description = "Singapore" });
            list.Add(new Country() { Code = "SI", Description = "Slovenia" });
            list.Add(new Country() { Code = "SK", Description = "Slovakia" });
            list.Add(new Country() { Code = "SO", Description = "South Korea" });
            list.Add(new Country() { Code = "SR", Description = "Shri Lanka" });
            list.Add(new Country() { Code = "SW", Description = "Switzerland" });
            list.Add(new Country() { Code = "SY", Description = "Seychelles" });
            list.Add(new Country() { Code = "SZ", Description = "Swaziland" });
            list.Add(new Country() { Code = "TH", Description = "Thailand" });
            list.Add(new Country() { Code = "TN", Description = "Tunisia" });
            list.Add(new Country() { Code = "TR", Description = "Turkey" });
            list.Add(new Country() { Code = "TZ", Description = "Tanzania" });
            list.Add(new Country() { Code = "UG", Description = "Uganda" });
            list.Add(new Country() { Code = "UK", Description = "United Kingdom" });
            list.Add(new Country() { Code = "US", Description = "USA" });
            list.Add(new Country() { Code = "VT", Description = "Vietnam" });
            list.Add(new Country() { Code = "VU", Description = "Vanuatu" });
            list.Add(new Country() { Code = "WS", Description = "Samoa" });
            // A new entry keeps lookups by code unambiguous only if its Code is not already
            // present, and placing it in code order keeps the sequence consistent with the rest.
            list.Add(new Country() { Code = "ZA", Description = "South Africa" });

            // The result is a plain mutable List, so a caller may add, remove or sort entries
            // freely, and a search in it that finds no matching code yields nothing, which the
            // caller must handle.
            return list;
        }
    }
}
