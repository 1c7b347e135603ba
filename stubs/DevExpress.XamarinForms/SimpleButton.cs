// Stand-in for DevExpress.XamarinForms (Editors.SimpleButton): a Xamarin.Forms Button with the DevExpress members.
using Xamarin.Forms;

namespace DevExpress.XamarinForms.Editors
{
    public class SimpleButton : Button
    {
        public static readonly BindableProperty IconProperty = BindableProperty.Create(nameof(Icon), typeof(ImageSource), typeof(SimpleButton), null,
            propertyChanged: (b, alt, neu) => ((SimpleButton)b).ImageSource = (ImageSource)neu);

        public ImageSource Icon
        {
            get => (ImageSource)GetValue(IconProperty);
            set => SetValue(IconProperty, value);
        }

        /// <summary>
        /// This stub only stores CornerRadius and the three colours below and draws nothing by
        /// them, unlike DevExpress, where they style the button.
        /// </summary>
        public new CornerRadius CornerRadius { get; set; }

        public Color IconColor { get; set; }

        public Color DisabledBackgroundColor { get; set; }

        public Color DisabledTextColor { get; set; }

        public TextAlignment HorizontalContentAlignment { get; set; }
    }
}
