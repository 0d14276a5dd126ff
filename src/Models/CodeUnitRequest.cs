/*
 * Carries the parameters for one request as a flat set of properties, of which a call fills only
 * the ones it needs; with no JSON attributes present, Newtonsoft writes each property under its
 * own name, p prefix included.
 */
using Newtonsoft.Json;
namespace ObroTra.Models
{
    public class CodeUnitRequest
    {
        /// <summary>
        /// Unassigned strings stay null, and under Newtonsoft's default settings they are still
        /// written out as null values rather than left out.
        /// </summary>
        public string pCustomerNo { get; set; }
        public string pEmail { get; set; }
        public string pPassword { get; set; }
        public string pOldPassword { get; set; }
        public string pNewPassword { get; set; }
        public string pDeviceID { get; set; }
        public string pSalutation { get; set; }
        public string pName { get; set; }
        public string pFirstName { get; set; }
        public string pLastName { get; set; }
        public string pBirthDate { get; set; }
        public string pCountry { get; set; }
        public string pAddress { get; set; }
        public string pAddress2 { get; set; }
        public string pCity { get; set; }
        public string pNID { get; set; }
        public string pPhone { get; set; }
        public string pShop { get; set; }
        public string pSponsor { get; set; }
        public string pQuestion1 { get; set; }
        public string pQuestion2 { get; set; }
        public string pQuestion3 { get; set; }
        public string pBRC { get; set; }
        public string pPartner { get; set; }
        public string pClubCode { get; set; }
        public string pCATLevel2 { get; set; }
        public string pFavoriteShop { get; set; }
        public string pNearestShop { get; set; }
        public string pLanguage { get; set; }
        /// <summary>
        /// The only non-string parameter; as an int it defaults to 0, so a request that never sets
        /// it still sends 0.
        /// </summary>
        public int pPoints { get; set; }
        public string pToCustomerNo { get; set; }
        public string pDocumentType { get; set; }
        public string pDocumentNo { get; set; }
        public string pItemNo { get; set; }
        public string pCategory { get; set; }
        public string pSize { get; set; }
        public string pKey { get; set; }
        public string pDescription { get; set; }
        public string pCart { get; set; }
        public string pID { get; set; }
        public string pPreferredLanguage { get; set; }
    }
}
