/*
 * Contract for a custom validation view model that must be initialized by an explicit call.
 */
namespace GalveRia.CustomValidation;

public interface ICustomValidationViewModel
{
    void Initialize();
}
