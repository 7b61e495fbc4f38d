/*
 * State of an import template: valid, missing or invalid.
 */
namespace GalveRia.DpmServices.Models;

public enum ImportTemplateStatus
{
    Valid,
    Missing,
    Invalid
}
