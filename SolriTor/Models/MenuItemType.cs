/*
 * Names the menu entries, with Software first at zero.
 */
namespace SolriTor.Models
{
    public enum MenuItemType
    {
        Software,
        Company,
        Member,
        About,
        Settings,
        ChnageCId
    }
}
