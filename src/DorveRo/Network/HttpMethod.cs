/*
 * Lists the four HTTP verbs; Delete is zero, so default(HttpMethod) is Delete.
 */
namespace DorveRo.Network
{
    public enum HttpMethod
    {
        Delete,
        Get,
        Put,
        Post
    }
}
