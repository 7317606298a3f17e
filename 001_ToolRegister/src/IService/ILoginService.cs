/*
 * Declares the login contract: an asynchronous login that returns a web-service result wrapping an
 * access token, flags for authentication and success, and a way to record exceptions.
 */
using System;
using System.Threading.Tasks;
using ToolRegister.Model;
using ToolRegister.ServiceConfiguration;

namespace ToolRegister.IService
{
    public interface ILoginService
    {
        Task<WebServiceResult<clsAccessToken>> UserLoginAsync(AccountModelReq request);

        bool IsAuthenticated { get; }

        bool IsSuccess { get; set; }

        void SaveException(string ExceptionMessage, Exception ex);
    }
}
