using Xamarin.Forms;

namespace SolriTor.Controls
{
    /// <summary>
    /// Xamarin.Forms' CheckBox with a caption and the kind of mark it shows.
    /// </summary>
    public class CheckBox : Xamarin.Forms.CheckBox
    {
        public enum CheckType
        {
            Check
        }

        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(CheckBox), string.Empty);

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public CheckType Type { get; set; } = CheckType.Check;
    }
}
