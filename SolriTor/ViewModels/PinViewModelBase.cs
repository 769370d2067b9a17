/*
 * Gives PinModelBase a view-model name and adds no members.
 */
using SolriTor.Models;

namespace SolriTor.ViewModels
{
    public class PinViewModelBase : PinModelBase
    {
        public PinViewModelBase() : base()
        {

        }
    }
}
