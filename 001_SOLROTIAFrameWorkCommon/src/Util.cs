/*
 * Looks up a localized resource string by the name of the property that a lambda refers to, and
 * formats it when arguments are given.
 */
using System;
using System.Linq.Expressions;

namespace SOLROTIA.FrameWork.Common
{
    internal static class Util
    {
        public static string GetResLang<T>(Expression<Func<T>> propertyExp, System.Globalization.CultureInfo cultureInfo, params object[] args)
        {
            // The lambda body must be a member access such as () => X.Name. Any other body leaves
            // memberExp null, and the next line throws.
            var memberExp = propertyExp.Body as MemberExpression;
            string name = memberExp.Member.Name;

            if (args.Length > 0)
            {
                return string.Format(SOLROTIA.FrameWork.Common.My.Resources.Language.ResourceManager.GetObject(name, cultureInfo).ToString(), args);
            }
            else
            {
                return SOLROTIA.FrameWork.Common.My.Resources.Language.ResourceManager.GetObject(name, cultureInfo).ToString();
            }
        }
    }
}
