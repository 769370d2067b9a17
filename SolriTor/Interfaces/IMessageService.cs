/*
 * Contract for showing a message, optionally asking a yes/no answer.
 */
using System.Threading.Tasks;

namespace SolriTor.Interfaces
{
    public interface IMessageService
    {
        Task ShowAsync(string message);
        Task<bool> ShowAsync(string message, bool YesNo);
    }
}
