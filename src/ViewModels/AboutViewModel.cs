/*
 * Exposes the app version for the About page and a command that opens a fixed web address through
 * the platform.
 */
using System.Windows.Input;
using Xamarin.Forms;
using ObroTra.Resources;
using System;
using ObroTra.ViewModels.Base;

namespace ObroTra.ViewModels
{
    public class AboutViewModel : ViewModelBase
    {
        private string _version;

        /// <summary>
        /// A new Command wrapping OpenUri is built on each get.
        /// </summary>
        public ICommand ItemSelectedCommand
        {
            get { return new Command(OpenUri); }
        }

        public string Version
        {
            get { return _version; }
            set
            {
                _version = value;
                RaisePropertyChanged(() => Version);
            }
        }
        /// <summary>
        /// Writes the field directly, so construction raises no change notification.
        /// </summary>
        public AboutViewModel()
        {
            _version = Keys.Version;
        }

        private void OpenUri()
        {
            Device.OpenUri(new Uri("https://vendor.example"));
        }
    }
}
