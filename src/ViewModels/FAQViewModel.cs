/*
 * Exposes the list from FAQ.GetList as Items for binding. The field initializer builds it once per
 * instance, and assigning Items replaces the list and notifies the view.
 */
using ObroTra.Models;
using System.Collections.Generic;

namespace ObroTra.ViewModels
{
    public class FAQViewModel : ViewModelBase
    {
        public List<FAQ> Items
        {
            get
            {
                return _faqList;
            }
            set
            {
                _faqList = value;
                RaisePropertyChanged(() => Items);
            }
        }

        private List<FAQ> _faqList = FAQ.GetList();

        public FAQViewModel()
        {
        }
    }
}
