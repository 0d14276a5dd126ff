// Stand-in for the phone: does what the phone's platform head does (Xamarin.Forms' platform
// services, the ISQLite implementation, the settings folder, the GPS position),
// then creates App and runs it, showing each screen as text and taking taps and typing from stdin.
//
//   dotnet Device.dll [--data <folder>] [--server <url>] [--position <lat>,<lon>]
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using ObroTra.Interfaces;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Plugin.Settings;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ObroTra.StandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".obrotra-device");
            var server = "http://127.0.0.1:5080";
            var position = "-20.16,57.50";
            for (var i = 0; i < args.Length; i++)
            {
                var value = i + 1 < args.Length ? args[i + 1] : null;
                switch (args[i])
                {
                    case "--data": data = value; i++; break;
                    case "--server": server = value; i++; break;
                    case "--position": position = value; i++; break;
                    default:
                        Console.Error.WriteLine("usage: Device [--data <folder>] [--server <url>] [--position <lat>,<lon>]");
                        return 2;
                }
            }

            // The culture is fixed to en-US on every thread, where on a phone it follows the
            // device's language settings.
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo("en-US");
            CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("en-US");
            data = Path.GetFullPath(data);
            Directory.CreateDirectory(data);

            // The UI thread is this one; every posted continuation runs here.
            var ui = new UiLoop();
            SynchronizationContext.SetSynchronizationContext(ui);
            HttpWatch.Start();

            // What the platform head does before the app starts.
            Xamarin.Forms.Device.PlatformServices = new DevicePlatformServices(ui, data);
            Xamarin.Forms.Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, DeviceSystemResources>();
            DependencyService.RegisterSingleton<ISQLite>(new DeviceSQLite(data));
            CrossSettings.Folder = data;
            Helpers.Settings.Endpoint = server;
            Helpers.Settings.Azure = server;
            // The GPS answer is this fixed configured position, where a phone reports a measured
            // one. It is parsed with a dot as the decimal separator, for example "-20.16,57.50".
            var latLon = position.Split(',');
            CrossGeolocator.DevicePosition = new Position(
                double.Parse(latLon[0], CultureInfo.InvariantCulture), double.Parse(latLon[1], CultureInfo.InvariantCulture));

            App app;
            try
            {
                app = new App();
                app.SendStart();
            }
            catch (Exception e)
            {
                Console.WriteLine("EXCEPTION " + e.GetType().Name + ": " + e.Message);
                Console.Error.WriteLine(e);
                return 1;
            }

            var screen = new Screen(app, ui);
            screen.Show();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("//"))
                {
                    continue;
                }
                Console.WriteLine("> " + line);
                if (line == "quit")
                {
                    break;
                }
                screen.Do(line);
                screen.Show();
            }
            Console.Out.Flush();
            Environment.Exit(0);
            return 0;
        }
    }
}
