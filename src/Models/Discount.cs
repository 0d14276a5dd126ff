/*
 * Describes one discount rule whose type, bracket, percentage, Mini, Maxi, objective, sales, time
 * and code are all kept as strings that callers must parse, plus a list of categories that stays
 * null until assigned.
 */
using ObroTra.ViewModels.Base;
using System;
using System.Collections.Generic;

namespace ObroTra.Models
{
    public class Discount : ExtendedBindableObject
    {
        #region Properties

        public string Type { get; set; }
        public string Bracket { get; set; }
        public string Discount_Pct { get; set; }
        public List<string> Category { get; set; }
        public string Mini { get; set; }
        public string Maxi { get; set; }
        public string Objective { get; set; }
        public string Sales { get; set; }
        public string Time { get; set; }
        public string Code { get; set; }

        #endregion
    }
}
