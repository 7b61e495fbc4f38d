/*
 * Outcome of creating a calculation: failure, a circular reference found, or success.
 */
namespace GalveRia.Commands;

internal enum CreateCalculationResult
{
    Failure,
    CircularReferenceFound,
    Success
}
