/*
 * Contract whose single method returns a base URL as a string.
 */
namespace SolriTor.Services
{
    public interface IBaseUrl
    {
        string Get();
    }
}
