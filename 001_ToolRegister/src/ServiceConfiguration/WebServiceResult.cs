/*
 * Holds a server call's outcome: ErrorCode 0 means success, any other value, negatives included,
 * means failure described by ErrorMessage, and the generic subclass adds the typed Data.
 */
namespace ToolRegister.ServiceConfiguration
{
    public class WebServiceResult : IWebServiceResult
    {
        public int ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
        public bool IsSuccess
        {
            get
            {
                if (ErrorCode == 0)
                    return true;

                return false;
            }
        }
    }

    public class WebServiceResult<TData> : WebServiceResult, IWebServiceResult<TData>
    {
        public TData Data { get; set; }
    }
}
