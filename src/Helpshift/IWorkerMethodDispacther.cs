/*
 * Dispatches a call by method identifier and API name, passing an object array of arguments.
 */
namespace Helpshift
{
    public interface IWorkerMethodDispacther
    {

        void resolveAndCallApi(string methodIdentifier, string api, object[] args);

    }
}
