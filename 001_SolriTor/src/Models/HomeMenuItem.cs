using Xamarin.Forms;

namespace SolriTor.Models
{
    /// <summary>
    /// Home menu entries; the order of the values is their numeric id.
    /// </summary>
    public enum MenuItemType
    {
        Order,
        Pending,
        Dispatch,
        Challan,
        Invoice,
        Message,
        Reports,
        Settings
    }
    public class HomeMenuItem 
    { 
        public MenuItemType Id { get; set; }
        public string Title { get; set; }
        public ImageSource ImageSrc { get; set; }
    }
}
