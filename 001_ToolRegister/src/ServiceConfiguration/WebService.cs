/*
 * Sends JSON requests to the API and unwraps the server's standard envelope into a typed result.
 * GetAsync and PostAsync both go through SendRequestAsync, which runs SendRequest on the thread
 * pool. SendRequest builds a new HttpClient on BaseUrl with the Token, UserName and Lang headers,
 * sends the request, and reads the reply as WebServiceResult<object>. It then converts that
 * object's Data back to JSON text and deserializes the text into T. Every failure is returned as
 * ErrorCode 1 rather than thrown.
 */
using Newtonsoft.Json;
using System;
using System.Text;
using System.Net.Http;
using System.Threading.Tasks;
using System.Net.Http.Headers;

namespace ToolRegister.ServiceConfiguration
{
    public class WebService : Constants, IWebService
    {
        /// <summary>
        /// action is a path relative to BaseUrl; parameters is the JSON body, already serialized.
        /// </summary>
        private async Task<WebServiceResult<T>> SendRequest<T>(string action, string parameters, string method)
        {
            try
            {
                HttpClient httpClient = new HttpClient()
                {
                    BaseAddress = new Uri(BaseUrl)
                };

                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                httpClient.DefaultRequestHeaders.Add("Token", Helpers.Settings.AccessToken);
                httpClient.DefaultRequestHeaders.Add("UserName", Helpers.Settings.UserName);
                httpClient.DefaultRequestHeaders.Add("Lang", Xamarin.Essentials.Preferences.Get("CountryCode", ""));

                HttpResponseMessage response = null;
                WebServiceResult<T> result = new WebServiceResult<T>();
                // The comparison is case-sensitive. Any value other than exactly "POST" or "GET"
                // leaves response null, and the resulting exception is returned as ErrorCode 1
                // with its message.
                if (method == "POST")
                {
                    HttpContent content = new StringContent(parameters, Encoding.UTF8, "application/json");
                    response = await httpClient.PostAsync(action, content);
                }
                else if (method == "GET")
                {
                    HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, action)
                    {
                        Content = new StringContent(parameters, Encoding.UTF8, "application/json")
                    };
                    // Only the URI is passed to GetAsync, so the body set above is not sent. GET
                    // values must already be in action, for example GetToolsDetailsUrl followed by
                    // the user id.
                    response = await httpClient.GetAsync(request.RequestUri);
                }


                if (response.IsSuccessStatusCode)
                {
                    string resultContent = await response.Content.ReadAsStringAsync();

                    if (!string.IsNullOrEmpty(resultContent))
                    {
                        // Json.NET reads an untyped Data value as a JToken. Its ToString gives
                        // back JSON text, which is then parsed into the requested T.
                        WebServiceResult<Object> resultObj = JsonConvert.DeserializeObject<WebServiceResult<Object>>(resultContent);

                        result.ErrorCode = resultObj.ErrorCode;
                        result.ErrorMessage = resultObj.ErrorMessage;

                        if (resultObj.Data != null)
                        {
                            T data = JsonConvert.DeserializeObject<T>(resultObj.Data.ToString());
                            result.Data = data;
                        }
                    }
                    else
                    {
                        // Unlike LoginService, a success status with an empty body is reported
                        // here as an error.
                        result.ErrorCode = 1;
                        result.ErrorMessage = response.ReasonPhrase;
                    }
                }
                else
                {
                    result.ErrorCode = 1;
                    result.ErrorMessage = response.ReasonPhrase;
                }

                return result;
            }
            catch (Exception ex)
            {
                // Only this exact inner message gets the friendlier connection text; any other
                // exception returns its own message.
                if(ex.InnerException?.Message == "Error: ConnectFailure (Network is unreachable)")
                {
                    return new WebServiceResult<T>()
                    {
                        ErrorCode = 1,
                        ErrorMessage = "Please check your internet connection."
                    };
                }
                return new WebServiceResult<T>()
                {
                    ErrorCode = 1,
                    ErrorMessage = ex.Message
                };
            }
        }

        public Task<WebServiceResult<T>> SendRequestAsync<T>(string action, string parameters, string method)
        {
            // Task.Run moves the whole request onto the thread pool, so its awaits never resume on
            // the caller's UI context.
            return Task.Run(() => SendRequest<T>(action, parameters, method));
        }

        public Task<WebServiceResult<T>> GetAsync<T>(string action, string objectData)
        {
            return SendRequestAsync<T>(action, objectData, "GET");
        }

        public Task<WebServiceResult<T>> PostAsync<T>(string action, string objectData)
        {
            return SendRequestAsync<T>(action, objectData, "POST");
        }
    }
}
