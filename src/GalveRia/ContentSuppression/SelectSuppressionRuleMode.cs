/*
 * Tells whether the suppression rule selection adds a new rule or edits an existing one.
 */
namespace GalveRia.ContentSuppression;

internal enum SelectSuppressionRuleMode
{
    Add,
    Edit
}
