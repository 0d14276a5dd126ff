/*
 * Lets a ListView run a bound ICommand when its last item scrolls into view. Setting the attached
 * ItemAppearingCommand hooks the list's ItemAppearing event. The handler reads the command back
 * from that list and runs it with the appearing item only when the list is enabled, is not
 * refreshing, and that item is the final entry of an IList ItemsSource.
 */
using System.Collections;
using System.Windows.Input;
using Xamarin.Forms;

namespace ObroTra.Behaviors
{
    public sealed class ItemAppearingCommandListView : Behavior<ListView>
    {
        /// <summary>
        /// The attached property defaults to null, binds one way, and calls PropertyChanged
        /// whenever its value changes.
        /// </summary>
        public static readonly BindableProperty ItemAppearingCommandProperty =
           BindableProperty.CreateAttached("ItemAppearingCommand", typeof(ICommand), typeof(ItemAppearingCommandListView), null, BindingMode.OneWay, null, PropertyChanged);


        private static void PropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is ListView listView)
            {
                // Removing the handler before adding it leaves one subscription per list when the
                // command is set again. The handler stays attached even when the new value is
                // null.
                listView.ItemAppearing -= ListViewOnItemAppearing;
                listView.ItemAppearing += ListViewOnItemAppearing;
            }
        }

        private static void ListViewOnItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var listView = sender as ListView;
            var itemSource = listView.ItemsSource as IList;
            if (listView != null && listView.IsEnabled && !listView.IsRefreshing)
            {
                var command = GetItemAppearingCommand(listView);
                // IndexOf returns the first match. With 20 items, the command runs when index 19
                // appears, but not if that item also equals an earlier entry.
                if (command != null && itemSource != null && itemSource.IndexOf(e.Item) == itemSource.Count - 1 && command.CanExecute(e.Item))
                    command.Execute(e.Item);
            }
        }

        public static ICommand GetItemAppearingCommand(BindableObject bindableObject)
        {
            return (ICommand)bindableObject.GetValue(ItemAppearingCommandProperty);
        }

        public static void SetItemAppearingCommand(BindableObject bindableObject, object value)
        {
            bindableObject.SetValue(ItemAppearingCommandProperty, value);
        }
    }
}
