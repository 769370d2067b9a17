/*
 * Contract returning an identifier string for the device.
 */
namespace SolriTor.Services
{
    public interface IDevice
    {
        string GetIdentifier();
    }
}
