/*
 * Holds one bindable carousel entry with a title, a link and a home item type, and each setter
 * raises a change notification so a bound view refreshes whenever any of the three is assigned.
 */
using ObroTra.Models.Enums;
using ObroTra.ViewModels.Base;

namespace ObroTra.Models
{
    public class CarouselItem : ExtendedBindableObject
    {
        #region Fields

        private string _title;
        private string _url;
        private HomeItemType _homeItemType;

        #endregion

        #region Properties

        public string Title
        {
            get { return _title; }
            // The value is stored before the notification is raised, and no equality check is
            // made, so assigning the same title again still notifies listeners.
            set
            {
                _title = value;
                RaisePropertyChanged(() => Title);
            }
        }

        public string URL
        {
            get { return _url; }
            set
            {
                _url = value;
                RaisePropertyChanged(() => URL);
            }
        }

        public HomeItemType HomeItemType
        {
            get { return _homeItemType; }
            set
            {
                _homeItemType = value;
                RaisePropertyChanged(() => HomeItemType);
            }
        }

        #endregion
    }
}
