/*
 * Kinds of binding. The create dialog makes and name-checks User ones.
 */
namespace OneStream.Bindings
{
    public enum OneStreamBindingType
    {
        Application,
        User
    }
}
