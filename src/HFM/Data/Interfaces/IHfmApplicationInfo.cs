/*
 * Exposes only the name of an HFM application.
 */
using System.Security.Cryptography;

namespace HFM.Data.Interfaces
{
    public interface IHfmApplicationInfo
    {
        string ApplicationName { get; }
    }
}
