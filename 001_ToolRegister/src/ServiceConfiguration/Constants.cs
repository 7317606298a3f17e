/*
 * Holds the host addresses and relative API paths that the app's service classes use. The static
 * BaseUrl and ImageUrl properties pick a host on every read: first from an environment override,
 * and otherwise from the ForTest switch. The instance properties and fields hold endpoint paths,
 * so LoginService and WebService, which derive from this class, can pass them straight to
 * HttpClient as addresses relative to BaseUrl. Paths ending in "=" expect the caller to append a
 * value.
 */
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ToolRegister.ServiceConfiguration
{
    public class Constants
    {
        #region booleanOptions
        /// <summary>
        /// ForUpdatedversion is computed once, when the type is initialised, from ForTest's value
        /// at that moment (false, so it starts as true). Changing ForTest later does not update
        /// ForUpdatedversion.
        /// </summary>
        public static bool ForTest = false;
        public static bool ForUpdatedversion = !ForTest;
        #endregion

        #region COnstantData
        public const string PayPalApi = "YOUR_PAYPAL_CLIENT_ID";
        #endregion

        #region ConstantUrl
        /// <summary>
        /// The paths have no leading slash, so they resolve beneath the base address's path rather
        /// than replacing it.
        /// </summary>
        public const string ResetPasswordUrl = "api/common/ResetCommonPassword";
        public const string SupportMessageUrl = "api/support/SupportMessage";
        public const string NumberPlateUrl = "api/devicenew/VechicleNo";
        public const string CountryCodeUrl = "api/common/GetCountryCodeList?CountryID=";

        #region BaseUrl ImageUrl AndCheckLoginUrl
        /// <summary>
        /// BaseUrl is evaluated on each read, so a change to ForTest or to API_URL takes effect on
        /// the next request that builds a client.
        /// </summary>
        public static string BaseUrl 
        { 
            get
            {
                // The pattern only matches a non-null string, so an unset or empty variable falls
                // through to the ForTest choice.
                if (FromEnvironment("API_URL") is string url) return url;
                if (ForTest)
                {
                    return "https://apitest.backend.example/";
                }
                else
                {
                    return "https://api.backend.example/";                   
                }
            }
        }

        public static string ImageUrl
        {
            get
            {
                // The override variable is WEB_URL, the same one VideoHostUrl reads, so setting it
                // changes both hosts at once.
                if (FromEnvironment("WEB_URL") is string url) return url;
                if(ForTest)
                {
                    return "https://uat.backend.example/";

                }
                else
                {                 
                    return "https://login.backend.example/";
                }
            }
        }

        /// <summary>
        /// Unlike the two properties above, these fallbacks do not depend on ForTest.
        /// </summary>
        public static string VehicleDataUrl => FromEnvironment("VEHICLE_DATA_URL") ?? "https://uk1.ukvehicledata.co.uk/";

        public static string VideoHostUrl => FromEnvironment("WEB_URL") ?? "https://uat.dornetor.co.uk/";

        // API_URL, WEB_URL and VEHICLE_DATA_URL, when set, name the hosts to use instead.
        static string FromEnvironment(string name)
        {
            string url = System.Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(url) ? null : url.TrimEnd('/') + "/";
        }

        /// <summary>
        /// From here on the paths are instance members, so they are reached through an instance,
        /// usually a subclass such as LoginService.
        /// </summary>
        public string CheckLogin => "api/common/CheckLogin";

        #endregion

        public string SaveException => "api/Account/SaveAppError";

        public string CheckToolUserStatusUrl => "api/Account/CheckToolUserStatus?UserName=";

        public string ToolUserCreatePasswordUrl => "api/Account/ToolUserCreatePassword";

        
        public string ResetToolUserPasswordUrl => "api/common/ResetUserPassword";

        /// <summary>
        /// This one and LogOutActiveDeviceUrl are writable public fields rather than get-only
        /// properties, so each instance can have its value reassigned.
        /// </summary>
        public string MyActiveDeviceUrl = "api/common/MyActiveDevice?UserID=";

        public string LogOutActiveDeviceUrl = "api/common/LogOutActiveDevice?DeviceToken_idx=";


        public string MulipleToolReportUrl => "api/Tool/MulipleToolReport";

        public string ForgotpasswordTokenUrl => "api/common/ForgotpasswordToken?UserName=";
        public string SaveToolUserInformationUrl => "api/Tool/SaveToolUserInformation";

        public string PrePaymentApiUrl => "api/Tool/PrePayment";

        public string SendUserFeedBackUrl => "api/Tool/SendUserFeedBack";

        public string CheckLatestAppVersionUrl => "api/Account/CheckLatestAppVersion";

        public string PostPaymentApiUrl => "api/Tool/PostPayment";

        public string GetMessageDetailsApiUrl => "api/Tool/GetMessageDetails?InMailID=";

        public string DetailsToolFoundContactApiUrl => "api/Tool/DetailsToolFoundContact?ToolFoundID=";

        public string DodgyGearContactOwnerApiUrl => "api/Tool/DodgyGearContactOwner";

        public string EmailForTransferOwnershipApiUrl => "api/Tool/EmailForTransferOwnership";

        public string SaveToolUserReportUrl => "api/Tool/SaveToolUserReport";

        public string SaveToolAssetsImageUrl => "api/device/SaveToolAssetsImage";

        public string GetToolsDetailsUrl => "api/device/FetchDetailDevice?UserId=";

        public string PostDeleteUrl => "api/device/DeleteAssetsImage?deviceAssetsID=";

        public string ToolEquipmentKeywordUrl => "api/Tool/ShowToolEquipmentKeyword";

        public string ToolUserInformationUrl => "api/Tool/ToolUserInformation?UserIDx=";

        public string ToolUserBoughtPackageUrl => "api/Tool/ToolUserBoughtPackage?UserIDx=";

        public string OccupationKeywordUrl => "api/Tool/ToolUserOccupation";

        public string CountryKeywordUrl => "api/common/GetCountryListForApp";

        public string ToolUserReportApiUrl => "api/Tool/ToolUserReport";

        public string UserRegistrationApi => "api/Tool/SetUpAccount";

        public string DodgyGearSearch => "api/devicenew/FetchLostItemListForDoggyGearApp";

        public string ForgotpasswordApiUrl => "api/common/Forgotpassword?UserName=";

        public string DeleteMutipleToolUrl => "api/tool/DeleteMutipleTool";

        /// <summary>
        /// The platform name is appended on each read, for example
        /// "...PackageID=0&amp;DeviceOS=Android", and PackageID is always 0.
        /// </summary>
        public string ToolUserPackageUrl => "api/tool/ToolUserPackage?PackageID=0" + "&DeviceOS=" + Xamarin.Forms.Device.RuntimePlatform;

        public string UpdateUserPasswordUrl => "api/common/UpdateUserPassword";

        public string SaveAppTokenUrl => "api/common/SaveAppToken1";

        public string SaveDodgyVehicleUrl => "api/tool/SaveDodgyVehicleReport";

        #endregion

        /// <summary>
        /// The caller appends the user id to this path, for example
        /// "api/common/DeleteAccount?UserID=42".
        /// </summary>
        public string AccountDeleteUrl => "api/common/DeleteAccount?UserID=";
    }
}
