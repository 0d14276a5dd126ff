/*
 * Carries the member's account, loyalty and profile fields as plain text properties. Profile
 * fields are marked with one of three attributes to tell which must be filled: those for every
 * member, those for VIB members, and the one for VIC members.
 */
using ObroTra.Models.Attributes;
using ObroTra.ViewModels.Base;

namespace ObroTra.Models
{
    /// <summary>
    /// The member: identity, card, club, points balance, favourite store and profile data. All
    /// values are text as the service sends them.
    /// </summary>
    public class User : ExtendedBindableObject
    {
        /// <summary>
        /// These auto-properties raise no change events themselves, so a bound page does not see a
        /// later change to one of them.
        /// </summary>
        public string CustomerNo { get; set; }
        public string LoyalCardNo { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public string ClubCode { get; set; }
        public string Balance { get; set; }
        public string B64 { get; set; }
        public string CATLevel2 { get; set; }
        public string CATLevel3 { get; set; }
        public string CATLevel4 { get; set; }
        public string ChequeAllowed { get; set; }
        public string Deposit { get; set; }
        public string CreditLimit { get; set; }

        /// <summary>
        /// Six fields carry MandatoryProfile: Salutation, Address, City, Country, Phone and Shop.
        /// </summary>
        [MandatoryProfile]
        public string Salutation { get; set; }
        [MandatoryProfileVIC]
        public string Name { get; set; }
        [MandatoryProfileVIB]
        public string FirstName { get; set; }
        [MandatoryProfileVIB]
        public string LastName { get; set; }
        [MandatoryProfileVIB]
        public string BirthDate { get; set; }
        /// <summary>
        /// NID, BRC, Address2 and the other unmarked fields carry no attribute and are optional as
        /// far as these marks go.
        /// </summary>
        public string NID { get; set; }
        public string BRC { get; set; }
        [MandatoryProfile]
        public string Address { get; set; }
        public string Address2 { get; set; }
        [MandatoryProfile]
        public string City { get; set; }
        [MandatoryProfile]
        public string Country { get; set; }
        [MandatoryProfile]
        public string Phone { get; set; }
        [MandatoryProfile]
        public string Shop { get; set; }
        public string PreferredLanguage { get; set; }
        public string Question1 { get; set; }
        public string Question2 { get; set; }
        public string Question3 { get; set; }
        public string Sponsor { get; set; }

        /// <summary>
        /// A partner to add, typed on the profile page.
        /// </summary>
        public string Partner { get; set; }
    }
}
