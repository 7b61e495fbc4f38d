using Data.Interfaces;
using EnsureThat;

namespace Data
{
    internal sealed class AuthorSettingsFactory : IAuthorSettingsFactory
    {
        public IAuthorSettings Clone(IAuthorSettings authorSettings)
        {
            Ensure.That(authorSettings, nameof(authorSettings)).IsNotNull();

            return (IAuthorSettings)((AuthorSettings)authorSettings).Clone();
        }
    }
}
