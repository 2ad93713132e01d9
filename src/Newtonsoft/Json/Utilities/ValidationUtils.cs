/*
 * ArgumentNotNull throws ArgumentNullException carrying parameterName whenever value is null.
 */
using System;

namespace Newtonsoft.Json.Utilities
{
    internal static class ValidationUtils
    {
        public static void ArgumentNotNull(object value, string parameterName)
        {
            if (value == null)
                throw new ArgumentNullException(parameterName);
        }
    }
}
