namespace Newtonsoft.Json.Utilities
{
    /// <summary>
    /// Represents a method that constructs an object.
    /// </summary>
    /// <returns>The object type to create.</returns>
    public delegate object D1();
}
