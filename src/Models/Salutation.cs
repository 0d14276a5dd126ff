/*
 * Supplies the fixed salutation choices as pairs of code and display text.
 */
using System.Collections.Generic;

namespace ObroTra.Models
{
    public class Salutation
    {
        public string Code { get; set; }
        public string Description { get; set; }

        /// <summary>
        /// Returns a fresh list on each call, in the order Mr, Miss, Mrs, Dr. Codes are upper-case
        /// and can differ from the labels (MISS for Miss), so look entries up by code.
        /// </summary>
        public static List<Salutation> GetList()
        {
            var list = new List<Salutation>();

            list.Add(new Salutation
            {
                Code = "MR",
                Description = "Mr"
            });

            list.Add(new Salutation
            {
                Code = "MISS",
                Description = "Miss"
            });

            list.Add(new Salutation
            {
                Code = "MRS",
                Description = "Mrs"
            });

            list.Add(new Salutation
            {
                Code = "DR",
                Description = "Dr"
            });

            return list;
        }
    }
}
