/*
 * Wraps each server call the app makes in one async method. POST methods serialize a model to JSON
 * with Newtonsoft and hand the string to the shared IWebService, while GET methods build the query
 * into the URL, often ending with the signed-in user's ID from Helpers.Settings.UserID. Every
 * method returns the service's WebServiceResult<T> unchanged and catches nothing, so callers check
 * IsSuccess, ErrorCode and Data and see any thrown exception themselves. URL prefixes such as
 * SaveToolAssetsImageUrl are not declared here and resolve through the Constants base class; a few
 * endpoints are written inline as relative paths.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using ToolRegister.Model;
using Newtonsoft.Json;
using Xamarin.Essentials;

namespace ToolRegister.ServiceConfiguration
{
    public class WebServiceManager : Constants
    {
        /// <summary>
        /// The one transport used by every method; it is set in the constructor and never replaced,
        /// so each manager instance owns its own WebService.
        /// </summary>
        IWebService webService;

        public WebServiceManager()
        {
            webService = new WebService();
        }

        public async Task<WebServiceResult<int?>> SaveToolAssetsImageAPi(ToolsModel toolsModel)
        {
            // The whole model becomes the request body, so any property added to ToolsModel is
            // sent to the server as well.
            var req = JsonConvert.SerializeObject(toolsModel);
            var result = await webService.PostAsync<int?>(SaveToolAssetsImageUrl, req);
            return result;
        }

        public async Task<WebServiceResult<bool>> SendUserFeedBackApi(FeedBack feedBack)
        {
            var req = JsonConvert.SerializeObject(feedBack);
            var result = await webService.PostAsync<bool>(SendUserFeedBackUrl, req);
            return result;
        }

        public async Task<WebServiceResult<ObservableCollection<KeywordModel>>> ToolEquipmentKeyword()
        {
            var result = await webService.GetAsync<ObservableCollection<KeywordModel>>(ToolEquipmentKeywordUrl);
            return result;
        }

        public async Task<WebServiceResult<SetUpAccountModel>> ToolUserInformationApi()
        {
            // The ID is concatenated straight onto the URL, so ToolUserInformationUrl must end
            // exactly where the value goes; with UserID 42 the request is ToolUserInformationUrl
            // followed by "42".
            var result = await webService.GetAsync<SetUpAccountModel>(ToolUserInformationUrl + Helpers.Settings.UserID.ToString());
            return result;
        }

        public async Task<WebServiceResult<PaymentModel>> ToolUserBoughtPackageApi()
        {
            var result = await webService.GetAsync<PaymentModel>(ToolUserBoughtPackageUrl + Helpers.Settings.UserID.ToString());
            return result;
        }

        public async Task<WebServiceResult<ObservableCollection<KeywordModel>>> OccupationKeyword()
        {
            var result = await webService.GetAsync<ObservableCollection<KeywordModel>>(OccupationKeywordUrl);
            return result;
        }

        public async Task<WebServiceResult<List<KeywordModel>>> CountryKeyword()
        {
            // Unlike the other keyword lookups, this one deserializes into a plain List rather
            // than an ObservableCollection, so the result cannot be bound directly for change
            // notifications.
            var result = await webService.GetAsync<List<KeywordModel>>(CountryKeywordUrl);
            return result;
        }

        public async Task<WebServiceResult<ObservableCollection<KeywordModel>>> ToolUserReportApi()
        {
            var result = await webService.GetAsync<ObservableCollection<KeywordModel>>(ToolUserReportApiUrl);
            return result;
        }

        public async Task<WebServiceResult<InMailModel>> GetMessageDetailsApi(int MailId)
        {
            // The int MailId is turned into text by string concatenation; for MailId 15 the URL
            // ends in "15".
            var result = await webService.GetAsync<InMailModel>(GetMessageDetailsApiUrl + MailId);
            return result;
        }

        public async Task<WebServiceResult<AccountModelReq>> CheckLatestAppVersionAsync(AccountModelReq appDetails)
        {
            var req = JsonConvert.SerializeObject(appDetails);
            // The same model type is sent and read back, so the reply replaces the app details the
            // caller passed in.
            var result = await webService.PostAsync<AccountModelReq>(CheckLatestAppVersionUrl, req);
            return result;
        }

        public async Task<WebServiceResult<DodgyGearContactOwnerModel>> DetailsToolFoundContactApi(int ToolLostId)
        {
            var result = await webService.GetAsync<DodgyGearContactOwnerModel>(DetailsToolFoundContactApiUrl + ToolLostId);
            return result;
        }

        public async Task<WebServiceResult<bool>> ResetToolUserPasswordApi(PasswordResetModel accountModelReq)
        {
            var req = JsonConvert.SerializeObject(accountModelReq);
            // This and ResetToolUserPassword below take the same model but post to different
            // endpoints, ResetToolUserPasswordUrl here and ResetPasswordUrl there.
            var result = await webService.PostAsync<bool>(ResetToolUserPasswordUrl, req);
            return result;
        }

        public async Task<WebServiceResult<bool>> ResetToolUserPassword(PasswordResetModel accountModelReq)
        {
            var req = JsonConvert.SerializeObject(accountModelReq);
            var result = await webService.PostAsync<bool>(ResetPasswordUrl, req);
            return result;
        }

        public async Task<WebServiceResult<SetUpAccountModel>> SaveToolUserInformationApi(SetUpAccountModel accountModelReq)
        {
            var req = JsonConvert.SerializeObject(accountModelReq);
            var result = await webService.PostAsync<SetUpAccountModel>(SaveToolUserInformationUrl, req);
            return result;
        }

        public async Task<WebServiceResult<bool>> MulipleToolReportApi(MulipleToolReportModel mulipleToolReportModel)
        {
            var req = JsonConvert.SerializeObject(mulipleToolReportModel);
            var result = await webService.PostAsync<bool>(MulipleToolReportUrl, req);
            return result;
        }

        public async Task<WebServiceResult<bool>> DeleteMutipleTool(MulipleToolReportModel mulipleToolReportModel)
        {
            var req = JsonConvert.SerializeObject(mulipleToolReportModel);
            var result = await webService.PostAsync<bool>(DeleteMutipleToolUrl, req);
            return result;
        }

        public async Task<WebServiceResult<bool>> DodgyGearContactOwnerApi(DodgyGearContactOwnerModel dodgyGearContactOwnerModel)
        {
            var req = JsonConvert.SerializeObject(dodgyGearContactOwnerModel);
            var result = await webService.PostAsync<bool>(DodgyGearContactOwnerApiUrl, req);
            return result;
        }

        /// <summary>
        /// This PostAsync overload takes only a URL, so the request carries no JSON body and all
        /// data travels in the query string.
        /// </summary>
        public async Task<WebServiceResult<bool>> Forgotpassword(string UserName)
        {
            // The user name is URL-encoded, so a name containing "&", "#", "+" or spaces reaches the
            // server as typed. The platform tag is the enum name as text.
            var result = await webService.PostAsync<bool>(ForgotpasswordApiUrl + Uri.EscapeDataString(UserName) + "&PlatForm=" + Helpers.Common.AppNames.ToolRegister.ToString());
            return result;
        }

        public async Task<WebServiceResult<int>> EmailForTransferOwnershipApi(TransferOwnershipModel transferOwnershipModel)
        {
            var req = JsonConvert.SerializeObject(transferOwnershipModel);
            var result = await webService.PostAsync<int>(EmailForTransferOwnershipApiUrl, req);
            return result;
        }

        public async Task<WebServiceResult<int>> PrePaymentApi(PaymentModel paymentModel)
        {
            var req = JsonConvert.SerializeObject(paymentModel);
            var result = await webService.PostAsync<int>(PrePaymentApiUrl, req);
            return result;
        }

        public async Task<WebServiceResult<PostPaymentDetailModel>> PostPaymentApi(PaymentModel paymentModel)
        {
            var req = JsonConvert.SerializeObject(paymentModel);
            var result = await webService.PostAsync<PostPaymentDetailModel>(PostPaymentApiUrl, req);
            return result;
        }

        /// <summary>
        /// The reply is read as a string, unlike the bool returned by Forgotpassword.
        /// </summary>
        public async Task<WebServiceResult<string>> ForgotpasswordTokenApi(string UserName, string ToolUserToken)
        {
            // Both the user name and the token are URL-encoded, so a "+" or "&" in them reaches the
            // server unaltered.
            var result = await webService.PostAsync<string>(ForgotpasswordTokenUrl + Uri.EscapeDataString(UserName) + "&ToolUserToken=" + Uri.EscapeDataString(ToolUserToken));
            return result;
        }

        public async Task<WebServiceResult<bool>> SaveToolUserReportApi(ToolsModel toolsModel)
        {
            var req = JsonConvert.SerializeObject(toolsModel);
            var result = await webService.PostAsync<bool>(SaveToolUserReportUrl, req);
            return result;
        }

        public async Task<WebServiceResult<ObservableCollection<ToolPackage>>> ToolUserPackage()
        {
            var result = await webService.GetAsync<ObservableCollection<ToolPackage>>(ToolUserPackageUrl);
            return result;
        }

        public async Task<WebServiceResult<AccountModelReq>> PostRegistrationApi(SetUpAccountModel lostStolenItemModel)
        {
            var req = JsonConvert.SerializeObject(lostStolenItemModel);
            var result = await webService.PostAsync<AccountModelReq>(UserRegistrationApi, req);
            return result;
        }

        /// <summary>
        /// Overload chosen when a ChangePassword is passed; it posts to UpdateUserPasswordUrl, not
        /// to either reset endpoint above.
        /// </summary>
        public async Task<WebServiceResult<bool>> ResetToolUserPassword(ChangePassword obj)
        {
            var req = JsonConvert.SerializeObject(obj);
            var result = await webService.PostAsync<bool>(UpdateUserPasswordUrl, req);
            return result;
        }

        public async Task<WebServiceResult<ObservableCollection<AppTokenModel>>> MyActiveDeviceApi(string SerialNo)
        {
            // Two parameters go in the query: the user ID first, then SerialNo; for UserID 7 and
            // SerialNo "A1" the URL ends in "7&SerialNo=A1".
            var result = await webService.GetAsync<ObservableCollection<AppTokenModel>>(MyActiveDeviceUrl + Helpers.Settings.UserID.ToString() + "&SerialNo=" + SerialNo);
            return result;
        }

        public async Task<WebServiceResult<bool>> LogOutActiveDeviceApi(int devicetokenidx)
        {
            // The caller picks which device token to log out, whereas LogOutApi below always uses
            // the one stored on this device.
            var result = await webService.GetAsync<bool>(LogOutActiveDeviceUrl + devicetokenidx.ToString());
            return result;
        }

        public async Task<WebServiceResult<int>> SaveTokenToServer(LogOutModel logOutModel)
        {
            var req = JsonConvert.SerializeObject(logOutModel);
            var result = await webService.PostAsync<int>(SaveAppTokenUrl, req);
            return result;
        }

        public async Task<WebServiceResult<bool>> SaveDodgyVichal(DodgyVehicleModel req)
        {
            var req1 = JsonConvert.SerializeObject(req);
            var result = await webService.PostAsync<bool>(SaveDodgyVehicleUrl, req1);
            return result;
        }

        public async Task<WebServiceResult<bool>> LogOutApi()
        {
            // If "TokenIDx" was never stored, Preferences.Get returns the default 0 and the
            // request ends in "0".
            var result = await webService.GetAsync<bool>(LogOutActiveDeviceUrl + Preferences.Get("TokenIDx",0).ToString());
            return result;
        }

        public async Task<WebServiceResult<ObservableCollection<LostStolenItemModel>>> GetLostListApi(LostStolenItemModel lostStolenItemModel)
        {
            var req = JsonConvert.SerializeObject(lostStolenItemModel);
            var result = await webService.PostAsync<ObservableCollection<LostStolenItemModel>>(DodgyGearSearch, req);
            return result;
        }

        public async Task<WebServiceResult<ObservableCollection<LostStolenItemModel>>> GetSearchResult(string TexttoSearch, int SearchPageIndex, bool IsBarCodeSearch)
        {
            // Builds the search request on the caller's behalf: the signed-in user, an empty post
            // code and pages of 100 records.
            var req = new LostStolenItemModel();
            req.ItemUserID = Helpers.Settings.UserID;
            req.PostCode = "";
            req.PageIndex = SearchPageIndex;
            req.RecordPerPage = 100;
            // Exactly one of SerialNumber and Keyword carries the text and the other is an empty
            // string; for "drill", page 2, not a barcode search, Keyword is "drill", SerialNumber
            // is "" and PageIndex is 2.
            if (IsBarCodeSearch)
            {
                req.SerialNumber = TexttoSearch;
                req.Keyword = "";
            }
            else
            {
                req.SerialNumber = "";
                req.Keyword = TexttoSearch;
            }

            var req1 = JsonConvert.SerializeObject(req);
            // Same endpoint as GetLostListApi, which instead sends whatever fields the caller has
            // set.
            var result = await webService.PostAsync<ObservableCollection<LostStolenItemModel>>(DodgyGearSearch, req1);
            return result;
        }

        public async Task<WebServiceResult<ObservableCollection<ToolsModel>>> GetToolsDetailsApi( ToolsSentDetailsModel toolsSentModel)
        {
            // Paging comes from toolsSentModel, so passing null throws a NullReferenceException
            // before any request is made; for PageIndex 1 and RecordPerPage 20 the URL ends in
            // "&PageIndex=1&RecordPerPage=20".
            var result = await webService.GetAsync<ObservableCollection<ToolsModel>>("api/devicenew/FetchDetailDevice?UserId=" + Helpers.Settings.UserID.ToString() + "&PageIndex=" + toolsSentModel.PageIndex.ToString() + "&RecordPerPage=" + toolsSentModel.RecordPerPage.ToString());
            return result;
        }

        public async Task<WebServiceResult<bool>> DeleteTool(ToolsModel toolsModel)
        {
            var req = JsonConvert.SerializeObject(toolsModel);
            // The asset ID goes in the query string while the full model is also posted as the
            // body.
            var result = await webService.PostAsync<bool>("api/devicenew/DeleteAssetsImage?deviceAssetsID=" + toolsModel.Deviceasset_idx.ToString(), req);
            return result;
        }

        public async Task<WebServiceResult<string>> PdfConverter()
        {
            var result = await webService.GetAsync<string>("api/Tool/ToolGeneratePDF?OwnerUserID=" + Helpers.Settings.UserID.ToString());
            return result;
        }

        public async Task<WebServiceResult<bool>> DeleteMessage(string MailId)
        {
            // The body is only a newly constructed, unfilled object serialized to JSON; the
            // message is identified solely by the id in the query.
            var req = JsonConvert.SerializeObject(new ListOfDeviceNotificationResponce());
            var result = await webService.PostAsync<bool>("api/devicenew/DeleteMessage?id=" + MailId, req);
            return result;
        }

        public async Task<WebServiceResult<ObservableCollection<InMailModel>>> GetInboxOutBoxmessageList(DeviceNotificationRequest req)
        {
            // Inbox maps to 0 and every other MessageTypeEnum value maps to 1.
            int type = 0;
            if (req.type == Helpers.Enums.MessageTypeEnum.Inbox)
            {
                type = 0;
            }
            else
            {
                type = 1;
            }
            var result = await webService.GetAsync<ObservableCollection<InMailModel>>("api/devicenew/GetDeviceMessages?UserId=" + Helpers.Settings.UserID.ToString() + "&type=" + type + "&PageIndex=" + req.PageIndex + "&RecordPerPage=" + req.RecordPerPage);
            return result;
        }

        public async Task<WebServiceResult<string>> GetUnreadMessageCount(int UserID)
        {
            // The count comes back as text, so callers must parse it before doing arithmetic.
            var result = await webService.GetAsync<string>("api/devicenew/GetUnreadMessageCount?UserID=" + UserID);
            return result;
        }

        public async Task<WebServiceResult<bool>> ReadMessage(string MessageID)
        {
            var result = await webService.GetAsync<bool>("api/Common/UpdateMessageReadStatus?MailID=" + MessageID);
            return result;
        }

        public async Task<WebServiceResult<bool>> SupportMessage(SupportMessageModel supportMessage)
        {
            var req = JsonConvert.SerializeObject(supportMessage);
            var result = await webService.PostAsync<bool>(SupportMessageUrl, req);
            return result;
        }

        public async Task<WebServiceResult<string>> GetNumberPlate(VehiclModel vehiclModel)
        {
            var req = JsonConvert.SerializeObject(vehiclModel);
            var result = await webService.PostAsync<string>(NumberPlateUrl, req);
            return result;
        }

        public async Task<WebServiceResult<List<CSelectItem>>> CountryCode(int UserId)
        {
            // The user ID is passed in rather than read from Settings, so any user's ID can be
            // supplied.
            var result = await webService.GetAsync<List<CSelectItem>>(CountryCodeUrl + UserId.ToString());
            return result;
        }

        public async Task<WebServiceResult<bool>> DeleteAccount(int UserId)
        {
            // No body is sent; the account is identified only by the UserId appended to
            // AccountDeleteUrl.
            var result = await webService.PostAsync<bool>(AccountDeleteUrl + UserId.ToString());
            return result;
        }
    }
}
