/*
 * Bindable record of one notification, with id, title, description and type all held as text.
 */
using ObroTra.ViewModels.Base;
using System;

namespace ObroTra.Models
{
    public class Notification : ExtendedBindableObject
    {
        public string ID { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string Type { get; set; }
    }
}
