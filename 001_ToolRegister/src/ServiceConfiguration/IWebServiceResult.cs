/*
 * Base result contract with a settable error code and message and a read-only success flag.
 */
namespace ToolRegister.ServiceConfiguration
{
    public interface IWebServiceResult
    {
        int ErrorCode { get; set; }
        string ErrorMessage { get; set; }
        bool IsSuccess { get; }
    }
}
