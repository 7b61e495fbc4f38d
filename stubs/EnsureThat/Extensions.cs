// Stands in for EnsureThat (not served by any registry here).
namespace EnsureThat.Extensions
{
    /// <summary>Parts import this namespace; they call nothing in it.</summary>
    public static class ImportedNamespace
    {
    }
}
