/*
 * Resolves three XBRL transformation rules for a document, for dates, numbers and forced
 * translation, from a rule registry and rule map. They are returned together as a named tuple; the
 * data alias refers to the Data namespace.
 */
#region Usings

using data = Data;

#endregion

namespace Services.Export
{
	internal interface ITransformationRuleResolutionService
	{
		(data.XbrlTransformationRule dateTransformationRule, data.XbrlTransformationRule numberTransformationRule, data.XbrlTransformationRule forceTranslationRule) GetTransformationRules(data.IRatDocument document, data.XbrlTransformationRuleRegistry ruleRegistry, data.TransformationRuleMap ruleMap);
	}
}
