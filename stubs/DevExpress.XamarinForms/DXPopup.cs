// Stand-in for DevExpress.XamarinForms (Popup.DXPopup): a view placed in the page, visible while open.
using Xamarin.Forms;

namespace DevExpress.XamarinForms.Popup
{
    public enum PopupVerticalAlignment { Center, Bottom }

    public class DXPopup : ContentView
    {
        public static readonly BindableProperty IsOpenProperty = BindableProperty.Create(nameof(IsOpen), typeof(bool), typeof(DXPopup), false,
            propertyChanged: (b, alt, neu) => ((DXPopup)b).IsVisible = (bool)neu);

        public DXPopup()
        {
            IsVisible = false;
        }

        public bool IsOpen
        {
            get => (bool)GetValue(IsOpenProperty);
            set => SetValue(IsOpenProperty, value);
        }

        /// <summary>
        /// This stub only stores the value and lays nothing out by it, unlike DevExpress, where it
        /// places the popup on the screen.
        /// </summary>
        public PopupVerticalAlignment VerticalAlignment { get; set; } = PopupVerticalAlignment.Center;
    }
}
