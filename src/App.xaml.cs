/*
 * Starts the Xamarin.Forms application. On start it launches App Center with analytics and crash
 * reporting, sets the resource culture from the saved setting, and creates a device ID once. It
 * then awaits navigation setup. Resuming runs navigation setup again, and sleeping does nothing.
 */
using ObroTra.Helpers;
using ObroTra.Interfaces;
using ObroTra.Resources;
using ObroTra.ViewModels.Base;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using System;
using System.Globalization;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace ObroTra
{
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Resolves the navigation service from the locator and returns its initialization task, so
        /// OnStart and OnResume can await it.
        /// </summary>
        private Task InitNaviation()
        {
            return ViewModelLocator.Instance.Resolve<INavigationService>().InitializeAsync();
        }

        protected override async void OnStart()
        {                
            base.OnStart();
            AppCenter.Start("android={android-app-secret};" +
                  "ios={ios-app-secret}",
                  typeof(Analytics), typeof(Crashes));

            AppResources.Culture = new CultureInfo(Settings.CultureInfo); // set the RESX for resource localization
            // A new GUID is stored only when the saved ID is blank, so an existing ID is kept.
            if (string.IsNullOrWhiteSpace(Settings.DeviceID))
            {
                Settings.DeviceID = Guid.NewGuid().ToString();
            }
            await InitNaviation();
        }

        protected override async void OnSleep()
        {
        }

        protected override async void OnResume()
        {
            await InitNaviation();
        }
    }
}
