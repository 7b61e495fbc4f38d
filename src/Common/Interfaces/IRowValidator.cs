/*
 * Validate returns a bool for an input, the item it came from and a property name. PromptOnChange
 * is a settable flag.
 */
#region Usings


#endregion

namespace Common.Interfaces
{
    /// <summary>
    /// Validates a row. 
    /// </summary>
    public interface IRowValidator
    {
        bool Validate(object input,
            object originatingItem,
            string propertyName);

        bool PromptOnChange { get; set; }
    }

}
