/*
 * Extends the base result contract with a typed, settable data payload.
 */
namespace ToolRegister.ServiceConfiguration
{
    public interface IWebServiceResult<TData> : IWebServiceResult
    {
        TData Data { get; set; }
    }
}
