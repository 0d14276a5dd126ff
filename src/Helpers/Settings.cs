/*
 * Reads and writes named values in the platform settings store through the Settings plugin, each
 * under its own property name as key, so renaming a property loses access to its stored value.
 * Most values are text; a null written is stored as empty text, and a key that was never written
 * reads back as its default.
 */
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace ObroTra.Helpers
{
    /// <summary>
    /// The member's data and the app's choices, kept in the phone's settings between runs.
    /// </summary>
    public static class Settings
    {
        private static ISettings AppSettings => CrossSettings.Current;

        private static string Get(string key, string defaultValue = "")
        {
            return AppSettings.GetValueOrDefault(key, defaultValue);
        }

        private static void Set(string key, string value)
        {
            // Null becomes empty text, so a property never reads back null once set; a stored
            // empty value is returned as it is and does not fall back to the default.
            AppSettings.AddOrUpdateValue(key, value ?? "");
        }

        /// <summary>
        /// Address of the back-office web service.
        /// </summary>
        public static string Endpoint { get => Get(nameof(Endpoint), Keys.Endpoint); set => Set(nameof(Endpoint), value); }

        /// <summary>
        /// Address of the Azure Maps service.
        /// </summary>
        public static string Azure { get => Get(nameof(Azure), Keys.Azure); set => Set(nameof(Azure), value); }

        /// <summary>
        /// CultureInfo defaults to en-US; DeviceID and CountryCode read as empty text until set.
        /// </summary>
        public static string DeviceID { get => Get(nameof(DeviceID)); set => Set(nameof(DeviceID), value); }
        public static string CultureInfo { get => Get(nameof(CultureInfo), "en-US"); set => Set(nameof(CultureInfo), value); }
        public static string CountryCode { get => Get(nameof(CountryCode)); set => Set(nameof(CountryCode), value); }
        /// <summary>
        /// Stored as a bool rather than text, so it goes past Get and Set and defaults to false.
        /// </summary>
        public static bool RememberMe { get => AppSettings.GetValueOrDefault(nameof(RememberMe), false); set => AppSettings.AddOrUpdateValue(nameof(RememberMe), value); }

        /// <summary>
        /// Copies of the member's fields kept between runs; every value is text, Balance included,
        /// and is read back exactly as it was written.
        /// </summary>
        public static string CustomerNo { get => Get(nameof(CustomerNo)); set => Set(nameof(CustomerNo), value); }
        public static string LoyalCardNo { get => Get(nameof(LoyalCardNo)); set => Set(nameof(LoyalCardNo), value); }
        public static string Name { get => Get(nameof(Name)); set => Set(nameof(Name), value); }
        public static string Email { get => Get(nameof(Email)); set => Set(nameof(Email), value); }
        public static string Password { get => Get(nameof(Password)); set => Set(nameof(Password), value); }
        public static string BirthDate { get => Get(nameof(BirthDate)); set => Set(nameof(BirthDate), value); }
        public static string ClubCode { get => Get(nameof(ClubCode)); set => Set(nameof(ClubCode), value); }
        public static string Balance { get => Get(nameof(Balance)); set => Set(nameof(Balance), value); }
        public static string Shop { get => Get(nameof(Shop)); set => Set(nameof(Shop), value); }
        public static string CATLevel2 { get => Get(nameof(CATLevel2)); set => Set(nameof(CATLevel2), value); }
        public static string CATLevel3 { get => Get(nameof(CATLevel3)); set => Set(nameof(CATLevel3), value); }
        public static string CATLevel4 { get => Get(nameof(CATLevel4)); set => Set(nameof(CATLevel4), value); }
        public static string NID { get => Get(nameof(NID)); set => Set(nameof(NID), value); }
        public static string B64 { get => Get(nameof(B64)); set => Set(nameof(B64), value); }
        public static string ChequeAllowed { get => Get(nameof(ChequeAllowed)); set => Set(nameof(ChequeAllowed), value); }

        /// <summary>
        /// Not in the key list of Remove, so these four values survive a sign-out.
        /// </summary>
        public static string DefaultPicture { get => Get(nameof(DefaultPicture)); set => Set(nameof(DefaultPicture), value); }
        public static string Brochure { get => Get(nameof(Brochure)); set => Set(nameof(Brochure), value); }
        public static string Home { get => Get(nameof(Home)); set => Set(nameof(Home), value); }
        public static string Promo { get => Get(nameof(Promo)); set => Set(nameof(Promo), value); }

        /// <summary>
        /// Forgets the signed-in member; the device id, language and addresses stay.
        /// </summary>
        public static void Remove()
        {
            // Keys are the property names, the same keys Get and Set use; a property added to the
            // member block must be added here as well or it survives sign-out.
            foreach (var key in new[] { nameof(RememberMe), nameof(CustomerNo), nameof(LoyalCardNo), nameof(Name), nameof(Email), nameof(Password),
                nameof(BirthDate), nameof(ClubCode), nameof(Balance), nameof(Shop), nameof(CATLevel2), nameof(CATLevel3), nameof(CATLevel4),
                nameof(NID), nameof(B64), nameof(ChequeAllowed) })
            {
                // A removed key makes its property read its default again, e.g. Shop reads empty
                // text and RememberMe reads false.
                AppSettings.Remove(key);
            }
        }
    }
}
