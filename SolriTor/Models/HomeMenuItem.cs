/*
 * Describes one menu entry: its MenuItemType id, title text and image.
 */
using Xamarin.Forms;

namespace SolriTor.Models
{
    public class HomeMenuItem 
    { 
        public MenuItemType Id { get; set; }
        public string Title { get; set; }
        public ImageSource ImageSrc { get; set; }
    }
}
