/*
 * Runs a command bound on a ListView with each tapped item, through an attached property whose
 * change callback hooks the ListView's ItemTapped event. Each tap reads the command back from the
 * same ListView, so a newly bound command is used on the next tap without hooking again.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace ObroTra.Behaviors
{
    /// <summary>
    /// Attached ItemTappedCommand for a ListView, run with the tapped item; the selection is
    /// cleared afterwards so the same row can be tapped again.
    /// </summary>
    public sealed class ItemTappedCommandListView : Behavior<ListView>
    {
        public static readonly BindableProperty ItemTappedCommandProperty =
           BindableProperty.CreateAttached("ItemTappedCommand", typeof(ICommand), typeof(ItemTappedCommandListView), null, BindingMode.OneWay, null, PropertyChanged);


        private static void PropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is ListView listView)
            {
                // Unhooking before hooking keeps one handler per ListView when the command is set
                // more than once; without it each change would add a handler and the command would
                // run once more per tap.
                listView.ItemTapped -= ListViewOnItemTapped;
                listView.ItemTapped += ListViewOnItemTapped;
            }
        }

        private static void ListViewOnItemTapped(object sender, ItemTappedEventArgs e)
        {
            var listView = sender as ListView;
            if (listView != null && listView.IsEnabled && !listView.IsRefreshing)
            {
                var command = GetItemTappedCommand(listView);
                if (command != null && command.CanExecute(e.Item))
                    command.Execute(e.Item);

                // Cleared even when there is no command or CanExecute is false; taps while the
                // list is disabled or refreshing skip both the command and this reset.
                listView.SelectedItem = null;
            }
        }

        public static ICommand GetItemTappedCommand(BindableObject bindableObject)
        {
            return (ICommand)bindableObject.GetValue(ItemTappedCommandProperty);
        }

        public static void SetItemTappedCommand(BindableObject bindableObject, object value)
        {
            bindableObject.SetValue(ItemTappedCommandProperty, value);
        }
    }
}
