/*
 * Builds one child view per entry of a bound collection from a data template, giving each view its
 * entry as BindingContext. Changing the source or the template, or a CollectionChanged from a
 * watched source, clears all children and rebuilds them, so views keep no state across a rebuild.
 */
using System.Collections;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace ObroTra.Controls
{
    /// <summary>
    /// A StackLayout that shows one child per entry of ItemsSource, made from ItemDataTemplate with
    /// the entry as its BindingContext. The children are made again when ItemsSource or the
    /// template changes, and when a source that raises CollectionChanged changes.
    /// </summary>
    public class Repeater : StackLayout
    {
        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create(nameof(Title), typeof(string), typeof(Repeater), string.Empty);

        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(Repeater), null, BindingMode.OneWay, null, OnItemsSourceChanged);

        public static readonly BindableProperty ItemDataTemplateProperty =
            BindableProperty.Create(nameof(ItemDataTemplate), typeof(DataTemplate), typeof(Repeater), null, BindingMode.OneWay, null, OnItemDataTemplateChanged);

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public DataTemplate ItemDataTemplate
        {
            get { return (DataTemplate)GetValue(ItemDataTemplateProperty); }
            set { SetValue(ItemDataTemplateProperty, value); }
        }

        private static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var repeater = (Repeater)bindable;

            // The old source's handler is removed first so a replaced collection no longer
            // rebuilds this repeater.
            if (oldValue is INotifyCollectionChanged oldCollection)
            {
                oldCollection.CollectionChanged -= repeater.OnCollectionChanged;
            }
            if (newValue is INotifyCollectionChanged newCollection)
            {
                newCollection.CollectionChanged += repeater.OnCollectionChanged;
            }

            repeater.Populate();
        }

        private static void OnItemDataTemplateChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((Repeater)bindable).Populate();
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Populate();
        }

        private void Populate()
        {
            Children.Clear();

            // Both must be set before anything is shown; with either one null the layout stays
            // empty instead of failing, so the order in which XAML sets them does not matter.
            if (ItemsSource == null || ItemDataTemplate == null)
            {
                return;
            }

            foreach (var item in ItemsSource)
            {
                // The created content is cast to View, so the template's root must be a View; a
                // ViewCell or another non-View root throws an InvalidCastException here.
                var view = (View)ItemDataTemplate.CreateContent();
                // Set after creation so bindings inside the template resolve against the entry and
                // not against the repeater's own BindingContext.
                view.BindingContext = item;
                Children.Add(view);
            }
        }
    }
}
