/*
 * Holds one value per platform and converts implicitly to the value for the platform the app is
 * running on.
 */
using Xamarin.Forms;

namespace ObroTra.Helpers
{
    /// <summary>
    /// A value per platform, chosen from Device.RuntimePlatform.
    /// </summary>
    public class OnCustomPlatform<T>
    {
        public T Android { get; set; }
        public T iOS { get; set; }
        public T WinPhone { get; set; }
        public T Windows { get; set; }

        public static implicit operator T(OnCustomPlatform<T> onPlatform)
        {
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    return onPlatform.iOS;
                case Device.UWP:
                    return onPlatform.Windows;
                case "WinPhone":
                    return onPlatform.WinPhone;
                // Android and any platform not named above, such as macOS, take the Android value;
                // an entry never set gives default(T).
                default:
                    return onPlatform.Android;
            }
        }
    }
}
