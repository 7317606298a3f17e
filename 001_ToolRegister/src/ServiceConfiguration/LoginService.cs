/*
 * Logs a user in by posting the request model to the CheckLogin path, and on success copies the
 * returned token and profile into Settings. It also reports exceptions to the SaveException path
 * without waiting for a result. Both operations build a new HttpClient on BaseUrl for each call.
 * The login reply arrives double-encoded: an envelope whose Data is itself a JSON string, which is
 * parsed a second time into clsAccessToken.
 */
using System;
using System.Threading.Tasks;
using ToolRegister.IService;
using ToolRegister.Model;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using ToolRegister.Helpers;
using System.Text;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace ToolRegister.ServiceConfiguration
{
    /// <summary>
    /// Inheriting Constants gives this class the BaseUrl, CheckLogin and SaveException members it
    /// uses.
    /// </summary>
    public class LoginService : Constants, ILoginService
    {
        public bool IsSuccess { get; set; }

        private bool _isAuthenticated;

        public bool IsAuthenticated => _isAuthenticated;

        /// <summary>
        /// Failures are returned rather than thrown: a non-success HTTP status or any exception
        /// yields ErrorCode 1 together with the reason phrase or exception message.
        /// </summary>
        public async Task<WebServiceResult<clsAccessToken>> UserLoginAsync(AccountModelReq req)
        {
            WebServiceResult<clsAccessToken> userLoginDetail = new WebServiceResult<clsAccessToken>();
            try
            {
                HttpClient client = new HttpClient();
                client.BaseAddress = new Uri(BaseUrl);
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                // The headers carry whatever token and user name Settings holds at that moment,
                // possibly from an earlier session.
                client.DefaultRequestHeaders.Add("Token", Settings.AccessToken);
                client.DefaultRequestHeaders.Add("UserName", Settings.UserName);
                client.DefaultRequestHeaders.Add("Lang", Preferences.Get("CountryCode",""));
                HttpContent content = new StringContent(JsonConvert.SerializeObject(req), Encoding.UTF8, "application/json");
                // Because of ConfigureAwait(false), the Settings writes below may run off the UI
                // thread.
                HttpResponseMessage response = await client.PostAsync(CheckLogin, content).ConfigureAwait(false);
                if (response.IsSuccessStatusCode)
                {
                    string resposeData = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    // A success status with a blank body leaves userLoginDetail as it was
                    // constructed, with nothing copied into Settings.
                    if (!string.IsNullOrWhiteSpace(resposeData))
                    {
                        // The envelope is read with a string Data, because the server nests the
                        // token object as JSON text.
                        WebServiceResult<string> result = JsonConvert.DeserializeObject<WebServiceResult<string>>(resposeData);

                        userLoginDetail.ErrorCode = result.ErrorCode;
                        userLoginDetail.ErrorMessage = result.ErrorMessage;

                        if (result.Data != null)
                        {
                            clsAccessToken data = JsonConvert.DeserializeObject<clsAccessToken>(result.Data);
                            userLoginDetail.Data = data;
                        }

                        // ErrorCode 0 means success. If Data is null at this point, the property
                        // access throws, and the catch turns that into ErrorCode 1.
                        if (userLoginDetail.ErrorCode == 0)
                        {
                            Settings.AccessToken = userLoginDetail.Data.access_token;
                            Settings.RoleID = userLoginDetail.Data.Roleid;
                            Settings.UserID = userLoginDetail.Data.User_Idx;
                            Settings.UserName = userLoginDetail.Data.UserName;
                            Settings.FullName = userLoginDetail.Data.FullName;
                            Settings.Mobile = userLoginDetail.Data.ContactNo;
                            // The password comes from the request, since the reply does not carry
                            // it.
                            Settings.Password = req.Password;
                        }
                    }
                            
                }                 
                else
                {
                    userLoginDetail.ErrorCode = 1;
                    userLoginDetail.ErrorMessage = response.ReasonPhrase;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                userLoginDetail.ErrorCode = 1;
                userLoginDetail.ErrorMessage = ex.Message;
            }
            return userLoginDetail;
        }

        

        /// <summary>
        /// This is an explicit interface implementation and async void, so callers cannot await it
        /// and every failure is swallowed. Inside it, the name SaveException resolves to the
        /// inherited path string, not to this method.
        /// </summary>
        async void ILoginService.SaveException(string ExceptionMessage, Exception exc)
        {
            try
            {
                SaveExceptionMsg responseParamter = new SaveExceptionMsg();
                responseParamter.Message = ExceptionMessage;
                responseParamter.Ex = exc;

                HttpClient httpClient = new HttpClient();
                httpClient.BaseAddress = new Uri(BaseUrl);
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                HttpRequestMessage loginRequest = new HttpRequestMessage(HttpMethod.Post, SaveException);
                loginRequest.Content = new StringContent(JsonConvert.SerializeObject(responseParamter), Encoding.UTF8, "application/json");
                HttpResponseMessage responseMessage = await httpClient.SendAsync(loginRequest).ConfigureAwait(false);               
            }
            catch (Exception)
            {
                
            }
        }
    }

    /// <summary>
    /// This payload is serialized with Json.NET, so the Exception is sent as its serialized
    /// properties.
    /// </summary>
    public class SaveExceptionMsg
    {
        public string Message { get; set; }
        public Exception Ex { get; set; }
    }
}
