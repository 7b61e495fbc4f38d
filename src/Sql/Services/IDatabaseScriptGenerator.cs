/*
 * Contract for producing a whole database script as one string.
 */
namespace Sql.Services
{
    internal interface IDatabaseScriptGenerator
    {
        string Generate();
    }
}
