/*
 * A delegate type for a parameterless factory that returns a T.
 */
namespace Newtonsoft.Json.Utilities
{
    internal delegate T Creator<T>();
}
