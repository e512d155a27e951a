using System;
using System.Linq.Expressions;

namespace VALRELIO.Contracts.Helpers
{
    /// <summary>
    /// Names of members, taken from expressions so they follow renames.
    /// </summary>
    public static class GetMemberInfo
    {
        /// <summary>
        /// Gets the name of the member in an expression such as () => resp.IRPrompt
        /// </summary>
        public static string GetMemberName<T>(Expression<Func<T>> memberExpression)
        {
            var body = memberExpression.Body as MemberExpression ??
                       ((UnaryExpression)memberExpression.Body).Operand as MemberExpression;
            return body.Member.Name;
        }
    }
}
