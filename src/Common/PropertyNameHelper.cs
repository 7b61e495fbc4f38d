/*
 * Returns the name of the member that a lambda body directly accesses, such as x => x.Name, or
 * null when the body is anything else.
 */
using System.Linq.Expressions;

namespace Common
{
    public static class PropertyNameHelper
    {
        public static string GetPropertyName<T>(Expression<T> propertyExpression)
        {
            if (!(propertyExpression.Body is MemberExpression memberExpression))
            {
                return null;
            }

            return memberExpression.Member.Name;
        }
    }
}
