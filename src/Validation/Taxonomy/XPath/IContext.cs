/*
 * Named parameter store: values are added by name and read back either typed or untyped.
 */
namespace Validation.Taxonomy.XPath
{
    internal interface IContext
    {
        void AddParameter(string name, object value);
        T GetParameter<T>(string name);
        object GetParameter(string name);
    }
}
