/*
 * Queries the domain directory for a named user or group, and reads the current Windows identity's
 * account name, group names and administrator role. Every name handed back goes through
 * RemoveDomain, so any domain prefix is stripped. Group identities that can't be translated to
 * account names are dropped rather than failing the whole call.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices.AccountManagement;
using System.Linq;
using System.Security.Principal;

using Data;

namespace Services
{
    /// <summary>
    /// Looks up users and groups in the domain and reads the current Windows user's account name,
    /// groups and administrator role. Names are account names without the domain.
    /// </summary>
    internal static class ActiveDirectoryHelper
    {
        public static UserInfo FindThisUserOrUserGroupInActiveDirectory(string domain, string userOrUserGroup)
        {
            using (var context = new PrincipalContext(ContextType.Domain, domain))
            using (var principal = Principal.FindByIdentity(context, userOrUserGroup))
            {
                // A missing principal gives a UserInfo marked not found. Otherwise the second flag
                // separates users from groups, and the display name falls back to the plain name
                // when it is null.
                return principal == null
                    ? new UserInfo(false, false, null, null)
                    : new UserInfo(true, principal is UserPrincipal, principal.DisplayName ?? principal.Name, principal.SamAccountName);
            }
        }

        public static IEnumerable<string> GetADUserGroupsWhichCurrentUserBelongsTo()
        {
            // Groups may be null, so an empty collection stands in and the result is then an empty
            // list.
            var groups = WindowsIdentity.GetCurrent().Groups ?? new IdentityReferenceCollection();

            return groups
                .Select(TryTranslateToAccountName)
                .Where(name => name != null)
                .Select(RemoveDomain)
                .ToList();
        }

        public static string GetCurrentUserSamAccountName()
        {
            return RemoveDomain(WindowsIdentity.GetCurrent().Name);
        }

        public static bool IsCurrentUserAdministrator()
        {
            return new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator);
        }

        private static string TryTranslateToAccountName(IdentityReference identity)
        {
            // Translate throws IdentityNotMappedException for an identity with no account name.
            // That case returns null so the caller's filter removes it; any other exception
            // propagates.
            try
            {
                return identity.Translate(typeof(NTAccount)).Value;
            }
            catch (IdentityNotMappedException)
            {
                return null;
            }
        }

        private static string RemoveDomain(string accountName)
        {
            return accountName.Substring(accountName.LastIndexOf('\\') + 1);
        }
    }
}
