// Service contract of the game server, as svcutil generates it beside ArmorBlitzServerServicesClient.
namespace ArmorBlitzServerServices {
    using System.Runtime.Serialization;

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CompositeType", Namespace="http://schemas.datacontract.org/2004/07/ArmorBlitzServerServices")]
    public class CompositeType : object, System.Runtime.Serialization.IExtensibleDataObject {
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        private bool BoolValueField;
        private string StringValueField;

        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool BoolValue {
            get {
                return this.BoolValueField;
            }
            set {
                this.BoolValueField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string StringValue {
            get {
                return this.StringValueField;
            }
            set {
                this.StringValueField = value;
            }
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.ServiceContractAttribute(ConfigurationName="IArmorBlitzServerServices")]
public interface IArmorBlitzServerServices {

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArmorBlitzServerServices/GetData", ReplyAction="http://tempuri.org/IArmorBlitzServerServices/GetDataResponse")]
    string GetData(int value);

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArmorBlitzServerServices/GetDataUsingDataContract", ReplyAction="http://tempuri.org/IArmorBlitzServerServices/GetDataUsingDataContractResponse")]
    ArmorBlitzServerServices.CompositeType GetDataUsingDataContract(ArmorBlitzServerServices.CompositeType composite);

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArmorBlitzServerServices/LogInUser", ReplyAction="http://tempuri.org/IArmorBlitzServerServices/LogInUserResponse")]
    bool LogInUser(string userEmail, System.DateTime timeInput);

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArmorBlitzServerServices/CreateUserAccount", ReplyAction="http://tempuri.org/IArmorBlitzServerServices/CreateUserAccountResponse")]
    bool CreateUserAccount(string userEmail, string userID);

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArmorBlitzServerServices/GetPlayerSaveData", ReplyAction="http://tempuri.org/IArmorBlitzServerServices/GetPlayerSaveDataResponse")]
    string GetPlayerSaveData(string userEmail, string userID, string deviceID, string androidVer, string ipAddr);

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArmorBlitzServerServices/UpdateSaveData", ReplyAction="http://tempuri.org/IArmorBlitzServerServices/UpdateSaveDataResponse")]
    void UpdateSaveData(string userEmail, string userName, string mainTankID, int mainTankLevel, int maxFriendCount, string saveData, string playerIPAddr);

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArmorBlitzServerServices/register_device", ReplyAction="http://tempuri.org/IArmorBlitzServerServices/register_deviceResponse")]
    string register_device(string gameUserID, string deviceRegistrationID);

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArmorBlitzServerServices/queue_push_notification", ReplyAction="http://tempuri.org/IArmorBlitzServerServices/queue_push_notificationResponse")]
    string queue_push_notification(string userName, string deviceARN, System.DateTime timeTrigger, string pushMsg, int pushID);

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArmorBlitzServerServices/queue_push_notification_data", ReplyAction="http://tempuri.org/IArmorBlitzServerServices/queue_push_notification_dataResponse")]
    void queue_push_notification_data(ArmorBlitzServerServices.PushNotificationData pushDataObj);

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArmorBlitzServerServices/UpdatePushNotificationOpt", ReplyAction="http://tempuri.org/IArmorBlitzServerServices/UpdatePushNotificationOptResponse")]
    void UpdatePushNotificationOpt(string userID, bool userOpt);

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArmorBlitzServerServices/GetPlayerNotificationOpt", ReplyAction="http://tempuri.org/IArmorBlitzServerServices/GetPlayerNotificationOptResponse")]
    bool GetPlayerNotificationOpt(string userID);

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArmorBlitzServerServices/RemovePushNotification", ReplyAction="http://tempuri.org/IArmorBlitzServerServices/RemovePushNotificationResponse")]
    void RemovePushNotification(string userID, string notificationID);

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArmorBlitzServerServices/SendBattleEngageData", ReplyAction="http://tempuri.org/IArmorBlitzServerServices/SendBattleEngageDataResponse")]
    void SendBattleEngageData(string userEmailInput, string battleInput, System.Collections.Generic.Dictionary<string, int> tankInput);

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArmorBlitzServerServices/SendBattleResultData", ReplyAction="http://tempuri.org/IArmorBlitzServerServices/SendBattleResultDataResponse")]
    void SendBattleResultData(string s_userEmailInput, string s_battleNameInput, bool b_winInput);

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArmorBlitzServerServices/SendTileClearData", ReplyAction="http://tempuri.org/IArmorBlitzServerServices/SendTileClearDataResponse")]
    void SendTileClearData(string s_userEmail, string s_tileID);

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArmorBlitzServerServices/StoreTankDropData", ReplyAction="http://tempuri.org/IArmorBlitzServerServices/StoreTankDropDataResponse")]
    void StoreTankDropData(string tableID, string droppedTank);

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArmorBlitzServerServices/GetUserFriendData", ReplyAction="http://tempuri.org/IArmorBlitzServerServices/GetUserFriendDataResponse")]
    string GetUserFriendData(string userID);

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArmorBlitzServerServices/SendFriendRequest", ReplyAction="http://tempuri.org/IArmorBlitzServerServices/SendFriendRequestResponse")]
    int SendFriendRequest(string userID, string reqID);

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArmorBlitzServerServices/ConfirmFriendRequest", ReplyAction="http://tempuri.org/IArmorBlitzServerServices/ConfirmFriendRequestResponse")]
    int ConfirmFriendRequest(string userID, string reqID);

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArmorBlitzServerServices/DeleteFriend", ReplyAction="http://tempuri.org/IArmorBlitzServerServices/DeleteFriendResponse")]
    bool DeleteFriend(string userID, string targetID);

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArmorBlitzServerServices/RejectFriendRequest", ReplyAction="http://tempuri.org/IArmorBlitzServerServices/RejectFriendRequestResponse")]
    void RejectFriendRequest(string userID, string targetID);

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArmorBlitzServerServices/GetPlayerMailBox", ReplyAction="http://tempuri.org/IArmorBlitzServerServices/GetPlayerMailBoxResponse")]
    string GetPlayerMailBox(string userEmail);

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArmorBlitzServerServices/GetFriendList", ReplyAction="http://tempuri.org/IArmorBlitzServerServices/GetFriendListResponse")]
    string GetFriendList(int userLevel);

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArmorBlitzServerServices/CheckFriendReqExists", ReplyAction="http://tempuri.org/IArmorBlitzServerServices/CheckFriendReqExistsResponse")]
    bool CheckFriendReqExists(string userID);

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArmorBlitzServerServices/SendLeaderboardResult", ReplyAction="http://tempuri.org/IArmorBlitzServerServices/SendLeaderboardResultResponse")]
    void SendLeaderboardResult(string userData);

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArmorBlitzServerServices/GetLeaderboardData", ReplyAction="http://tempuri.org/IArmorBlitzServerServices/GetLeaderboardDataResponse")]
    string GetLeaderboardData(string userID);

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArmorBlitzServerServices/ResetPlayerProgress", ReplyAction="http://tempuri.org/IArmorBlitzServerServices/ResetPlayerProgressResponse")]
    string ResetPlayerProgress(string userName);

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArmorBlitzServerServices/GetTopLeaderboardData", ReplyAction="http://tempuri.org/IArmorBlitzServerServices/GetTopLeaderboardDataResponse")]
    string GetTopLeaderboardData(int basePlacement);

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArmorBlitzServerServices/GetLeaderboardRemainingTime", ReplyAction="http://tempuri.org/IArmorBlitzServerServices/GetLeaderboardRemainingTimeResponse")]
    System.TimeSpan GetLeaderboardRemainingTime();

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArmorBlitzServerServices/GetLeaderboardReward", ReplyAction="http://tempuri.org/IArmorBlitzServerServices/GetLeaderboardRewardResponse")]
    int GetLeaderboardReward(string userName);

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArmorBlitzServerServices/SendReceiptVerification", ReplyAction="http://tempuri.org/IArmorBlitzServerServices/SendReceiptVerificationResponse")]
    void SendReceiptVerification(string transactionID, string userID, string receipt);

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArmorBlitzServerServices/SendExceptionReport", ReplyAction="http://tempuri.org/IArmorBlitzServerServices/SendExceptionReportResponse")]
    void SendExceptionReport(string userID, string exceptionDescription, System.Exception e);

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArmorBlitzServerServices/UploadBanData", ReplyAction="http://tempuri.org/IArmorBlitzServerServices/UploadBanDataResponse")]
    void UploadBanData(string banData);

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArmorBlitzServerServices/UploadDevSaveFile", ReplyAction="http://tempuri.org/IArmorBlitzServerServices/UploadDevSaveFileResponse")]
    void UploadDevSaveFile(string userID, string saveFile);

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArmorBlitzServerServices/GetServerStatus", ReplyAction="http://tempuri.org/IArmorBlitzServerServices/GetServerStatusResponse")]
    string GetServerStatus(string serverRef);

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArmorBlitzServerServices/SendServerRequest", ReplyAction="http://tempuri.org/IArmorBlitzServerServices/SendServerRequestResponse")]
    string SendServerRequest(string sendData);
}
