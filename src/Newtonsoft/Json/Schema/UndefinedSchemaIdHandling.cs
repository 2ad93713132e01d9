namespace Newtonsoft.Json.Schema
{
    /// <summary>
    /// Required to generate a schema when referenced in a resolver
    /// </summary>
    public enum UndefinedSchemaIdHandling
    {
        /// <summary>
        /// Do not handle undefined schema ids.
        /// </summary>
        None,
        /// <summary>
        /// Use the type name as the schema id for types that don't have a schema id set.
        /// </summary>
        UseTypeName,
        /// <summary>
        /// Use the type's assembly qualified name as the schema id for types that don't have a schema id set.
        /// </summary>
        UseAssemblyQualifiedName
    }
}
