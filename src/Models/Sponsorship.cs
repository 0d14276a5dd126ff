/*
 * Holds a member's sponsorship points and remaining balance along with the list of sponsors.
 * Sponsor properties use backing fields but raise no change notices.
 */
using ObroTra.ViewModels.Base;
using System;
using System.Collections.ObjectModel;

namespace ObroTra.Models
{
    public class Sponsorship : ExtendedBindableObject
    {
        public string Points { get; set; }
        /// <summary>
        /// This collection is observable, so adding or removing sponsors notifies bound lists.
        /// </summary>
        public ObservableCollection<Sponsor> Sponsors { get; set; }

        public string Remaining { get; set; }
    }

    public class Sponsor : ExtendedBindableObject
    {
        private string _no;
        public string No
        {
            get { return _no; }
            set
            {
                _no = value;
            }
        }
        private string _name;
        public string Name
        {
            // Returns the name in upper case on every read, using the current culture. It throws
            // if no name was set, because the null field cannot be upper-cased.
            get { return _name.ToUpper(); }
            set
            {
                _name = value;
            }
        }
        private string _date;
        public string Date
        {
            get { return _date; }
            set
            {
                _date = value;
            }
        }
        private string _points;
        public string Points
        {
            get { return _points; }
            set
            {
                _points = value;
            }
        }
    }
}
