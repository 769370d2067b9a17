/*
 * Contract returning the app's version and build numbers as strings.
 */
namespace SolriTor.Services
{
    public interface IAppVersionAndBuild
    {
        string GetVersionNumber();
        string GetBuildNumber();
    }
}
