/*
 * Runs JSON path queries that return either another queryable node or a typed value.
 */
namespace DorveRo.Network
{
    public interface IJsonPathQueryable
    {
        IJsonPathQueryable Query(string jsonPath);
        T Query<T>(string jsonPath);
    }
}
