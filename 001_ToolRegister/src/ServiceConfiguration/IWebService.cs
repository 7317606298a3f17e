/*
 * Declares asynchronous POST and GET calls by action name, each returning a typed
 * WebServiceResult, with optional object data.
 */
using System.Threading.Tasks;

namespace ToolRegister.ServiceConfiguration
{
    public interface IWebService
    {
        Task<WebServiceResult<T>> PostAsync<T>(string action, string objectdata = "");
        Task<WebServiceResult<T>> GetAsync<T>(string action, string objectdata = "");
    }
}
