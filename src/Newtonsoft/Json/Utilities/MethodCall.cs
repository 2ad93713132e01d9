namespace Newtonsoft.Json.Utilities
{
    /// <summary>
    /// Represents a method that will get or set a member on an object.
    /// </summary>
    /// <typeparam name="T">The type that contains the member.</typeparam>
    /// <typeparam name="TResult">The member type.</typeparam>
    internal delegate TResult MethodCall<T, TResult>(T target, params object[] args);
}
