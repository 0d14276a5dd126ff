using System;
using ObroTra.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObroTra.Helpers
{
    /// <summary>
    /// {i18n:Translate KEY}: the text of KEY in AppResources for the current culture.
    /// </summary>
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Text == null)
            {
                return "";
            }
            return AppResources.ResourceManager.GetString(Text, AppResources.Culture) ?? Text;
        }
    }
}
