/*
 * Holds the app's fixed configuration as string constants. These cover the backend endpoint with
 * its passphrase and code unit name, per-platform telemetry keys, and the map service base address
 * and key. They also cover public website, social and contact addresses, the app version, French
 * and English privacy and terms pages, and three customer category codes.
 */
using System;

namespace ObroTra
{
    public static class Keys
    {
        /// <summary>
        /// Because these are const, each value is copied into every assembly that uses it, so a
        /// change needs those assemblies rebuilt.
        /// </summary>
        public const string Endpoint = "https://loyalty.homestore.example";
        public const string Passphrase = "<PASSPHRASE>";
        public const string CodeUnit = "FidEML";
        public const string AppCenterAPIKeyAndroid = "<APPCENTER_ANDROID_KEY>";
        public const string AppCenterAPIKeyiOS = "<APPCENTER_IOS_KEY>";
        public const string Azure = "https://atlas.microsoft.com";
        public const string AzureSubscriptionKey = "<AZURE_MAPS_SUBSCRIPTION_KEY>";

        public const string Website = "https://www.homestore.example/";
        public const string Facebook = "https://www.facebook.com/HomeStoreExample";
        public const string Twitter = "https://twitter.com";
        public const string YouTube = "https://www.youtube.com/channel/<CHANNEL_ID>";
        public const string Instagram = "https://www.instagram.com/homestore_example";
        public const string Email = "digital@homestore.example";
        /// <summary>
        /// The version is kept as text, so any comparison against it is a string comparison.
        /// </summary>
        public const string Version = "2.5.0";

        /// <summary>
        /// The legal pages come in pairs, one French and one English for each document.
        /// </summary>
        public const string PrivacyPolicyFR = "https://www.homestore.example/fr/politique-de-confidentialite";
        public const string PrivacyPolicyEN = "https://www.homestore.example/privacy-policy";
        public const string TermsFR = "https://www.homestore.example/fr/termes-et-conditions";
        public const string TermsEN = "https://www.homestore.example/terms-and-conditions";

        /// <summary>
        /// Each value equals its own name, so any code matching against these constants needs those
        /// exact strings.
        /// </summary>
        public const string VIB = "VIB";
        public const string VIC = "VIC";
        public const string STAFF = "STAFF";
    }
}
