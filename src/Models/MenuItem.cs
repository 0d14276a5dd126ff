/*
 * Bindable menu entry. Each property raises a change notice through the base class whenever it is
 * set, so bound views refresh after runtime edits.
 */
using ObroTra.Models.Enums;
using ObroTra.ViewModels.Base;
using System;

namespace ObroTra.Models
{
    public class MenuItem : ExtendedBindableObject
    {
        private string _title;
        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                // Raises the notice on every set, even when the new value equals the old one. The
                // lambda tells the base class which property changed.
                RaisePropertyChanged(() => Title);
            }
        }

        private string _source;
        public string Source
        {
            get { return _source; }
            set
            {
                _source = value;
                RaisePropertyChanged(() => Source);
            }
        }

        private MenuItemType _menuItemType;
        public MenuItemType MenuItemType
        {
            get { return _menuItemType; }
            set
            {
                _menuItemType = value;
                RaisePropertyChanged(() => MenuItemType);
            }
        }

        /// <summary>
        /// Holds a type object rather than an instance. Nothing here checks that it is a view model
        /// type.
        /// </summary>
        private Type _viewModelType;
        public Type ViewModelType
        {
            get { return _viewModelType; }
            set
            {
                _viewModelType = value;
                RaisePropertyChanged(() => ViewModelType);
            }
        }

        /// <summary>
        /// Defaults to false, so a new entry stays disabled until this is set.
        /// </summary>
        private bool _isEnabled;
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                RaisePropertyChanged(() => IsEnabled);
            }
        }

        /// <summary>
        /// Kept as a plain string. Nothing here parses or validates it, and the same holds for
        /// Parameter below.
        /// </summary>
        private string _uri;
        public string Uri
        {
            get { return _uri; }
            set
            {
                _uri = value;
                RaisePropertyChanged(() => Uri);
            }
        }

        private string _parameter;
        public string Parameter
        {
            get { return _parameter; }
            set
            {
                _parameter = value;
                RaisePropertyChanged(() => Parameter);
            }
        }
    }
}
