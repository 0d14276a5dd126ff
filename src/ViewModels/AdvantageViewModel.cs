/*
 * Holds the advantage list for binding; it is filled from Advantage.GetList when the view model is
 * created, and replacing it raises a change notification.
 */
using ObroTra.Models;
using ObroTra.ViewModels.Base;
using System.Collections.Generic;

namespace ObroTra.ViewModels
{
    public class AdvantageViewModel : ViewModelBase
    {
        private List<Advantage> _advantageList = Advantage.GetList();

        public List<Advantage> Items
        {
            get { return _advantageList; }
            set
            {
                _advantageList = value;
                RaisePropertyChanged(() => Items);
            }
        }

        public AdvantageViewModel()
        {
               
        }
    }
}
