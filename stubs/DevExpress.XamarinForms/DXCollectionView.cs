// Stand-in for DevExpress.XamarinForms (CollectionView): a list that lays out one view per item of ItemsSource.
using System.Collections;
using System.Collections.Specialized;
using Xamarin.Forms;

[assembly: XmlnsDefinition("http://schemas.devexpress.com/xamarin/2014/forms/collectionview", "DevExpress.XamarinForms.CollectionView")]

namespace DevExpress.XamarinForms.CollectionView
{
    public static class Initializer
    {
        /// <summary>Loads this assembly, so the XAML namespace of the list resolves.</summary>
        public static void Init() { }
    }

    /// <summary>
    /// Each item view is a direct child of the list (its Parent is the list) with the item as BindingContext.
    /// </summary>
    public class DXCollectionView : StackLayout
    {
        private IEnumerable itemsSource;

        public SelectionMode SelectionMode { get; set; }

        public bool IsScrollBarVisible { get; set; }

        public DataTemplate ItemTemplate { get; set; }

        public IEnumerable ItemsSource
        {
            get => itemsSource;
            set
            {
                if (itemsSource is INotifyCollectionChanged alt)
                    alt.CollectionChanged -= ItemsSource_CollectionChanged;
                itemsSource = value;
                if (itemsSource is INotifyCollectionChanged neu)
                    neu.CollectionChanged += ItemsSource_CollectionChanged;
                Neuaufbau();
            }
        }

        /// <summary>The handle of an item is its index in ItemsSource.</summary>
        public int GetItemHandle(int sourceIndex) => sourceIndex;

        /// <summary>All rows are laid out at once; there is no viewport to move.</summary>
        public void ScrollTo(int itemHandle) { }

        private View ErstelleAnsicht(object item)
        {
            var ansicht = (View)(ItemTemplate is DataTemplateSelector s ? s.SelectTemplate(item, this) : ItemTemplate).CreateContent();
            ansicht.BindingContext = item;
            return ansicht;
        }

        private void Neuaufbau()
        {
            Children.Clear();
            if (itemsSource != null && ItemTemplate != null)
                foreach (var item in itemsSource)
                    Children.Add(ErstelleAnsicht(item));
        }

        private void ItemsSource_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add when ItemTemplate != null:
                    for (int i = 0; i < e.NewItems.Count; i++)
                        Children.Insert(e.NewStartingIndex + i, ErstelleAnsicht(e.NewItems[i]));
                    break;
                case NotifyCollectionChangedAction.Remove:
                    for (int i = 0; i < e.OldItems.Count; i++)
                        Children.RemoveAt(e.OldStartingIndex);
                    break;
                default:
                    Neuaufbau();
                    break;
            }
        }
    }
}
