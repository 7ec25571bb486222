using System.ServiceModel;
using ArmorBlitzServerServices;

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
public class ArmorBlitzServerServicesClient : System.ServiceModel.ClientBase<IArmorBlitzServerServices>, IArmorBlitzServerServices {
    public ArmorBlitzServerServicesClient() {
    }

    public ArmorBlitzServerServicesClient(string endpointConfigurationName) : 
            base(endpointConfigurationName) {
    }

    public ArmorBlitzServerServicesClient(string endpointConfigurationName, string remoteAddress) : 
            base(endpointConfigurationName, remoteAddress) {
    }

    public ArmorBlitzServerServicesClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
            base(endpointConfigurationName, remoteAddress) {
    }

    public ArmorBlitzServerServicesClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
            base(binding, remoteAddress) {
    }

    public string GetData(int value) {
        return base.Channel.GetData(value);
    }

    public CompositeType GetDataUsingDataContract(CompositeType composite) {
        return base.Channel.GetDataUsingDataContract(composite);
    }

    public bool LogInUser(string userEmail, System.DateTime timeInput) {
        return base.Channel.LogInUser(userEmail, timeInput);
    }

    public bool CreateUserAccount(string userEmail, string userID) {
        return base.Channel.CreateUserAccount(userEmail, userID);
    }

    public string GetPlayerSaveData(string userEmail, string userID, string deviceID, string androidVer, string ipAddr) {
        return base.Channel.GetPlayerSaveData (userEmail, userID, deviceID, androidVer, ipAddr);
    }

    public void UpdateSaveData(string userEmail, string userName, string mainTankID, int mainTankLevel, int maxFriendCount, string saveData, string playerIPAddr) {
        base.Channel.UpdateSaveData(userEmail, userName, mainTankID, mainTankLevel, maxFriendCount, saveData, playerIPAddr);
    }

    public string register_device(string gameUserID, string deviceRegistrationID) {
        return base.Channel.register_device(gameUserID, deviceRegistrationID);
    }

    public string queue_push_notification(string userName, string deviceARN, System.DateTime timeTrigger, string pushMsg, int pushID) {
        return base.Channel.queue_push_notification(userName, deviceARN, timeTrigger, pushMsg, pushID);
    }

    public void queue_push_notification_data(PushNotificationData pushDataObj) {
        base.Channel.queue_push_notification_data(pushDataObj);
    }

    public void UpdatePushNotificationOpt(string userID, bool userOpt) {
        base.Channel.UpdatePushNotificationOpt(userID, userOpt);
    }

    public bool GetPlayerNotificationOpt(string userID) {
        return base.Channel.GetPlayerNotificationOpt(userID);
    }

    public void RemovePushNotification(string userID, string notificationID) {
        base.Channel.RemovePushNotification(userID, notificationID);
    }

    public void SendBattleEngageData(string userEmailInput, string battleInput, System.Collections.Generic.Dictionary<string, int> tankInput) {
        base.Channel.SendBattleEngageData(userEmailInput, battleInput, tankInput);
    }

    public void SendBattleResultData(string s_userEmailInput, string s_battleNameInput, bool b_winInput) {
        base.Channel.SendBattleResultData(s_userEmailInput, s_battleNameInput, b_winInput);
    }

    public void SendTileClearData(string s_userEmail, string s_tileID) {
        base.Channel.SendTileClearData(s_userEmail, s_tileID);
    }

    public void StoreTankDropData(string tableID, string droppedTank) {
        base.Channel.StoreTankDropData(tableID, droppedTank);
    }

    public string GetUserFriendData(string userID) {
        return base.Channel.GetUserFriendData(userID);
    }

    public int SendFriendRequest(string userID, string reqID) {
        return base.Channel.SendFriendRequest(userID, reqID);
    }

    public int ConfirmFriendRequest(string userID, string reqID) {
        return base.Channel.ConfirmFriendRequest(userID, reqID);
    }

    public bool DeleteFriend(string userID, string targetID) {
        return base.Channel.DeleteFriend(userID, targetID);
    }

    public void RejectFriendRequest(string userID, string targetID) {
        base.Channel.RejectFriendRequest(userID, targetID);
    }

    public string GetPlayerMailBox(string userEmail) {
        return base.Channel.GetPlayerMailBox(userEmail);
    }

    public string GetFriendList(int userLevel) {
        return base.Channel.GetFriendList(userLevel);
    }

    public bool CheckFriendReqExists(string userID) {
        return base.Channel.CheckFriendReqExists(userID);
    }

    public void SendLeaderboardResult(string userData) {
        base.Channel.SendLeaderboardResult(userData);
    }

    public string GetLeaderboardData(string userID) {
        return base.Channel.GetLeaderboardData(userID);
    }

    public string ResetPlayerProgress(string userName) {
        return base.Channel.ResetPlayerProgress(userName);
    }

    public string GetTopLeaderboardData(int basePlacement) {
        return base.Channel.GetTopLeaderboardData(basePlacement);
    }

    public System.TimeSpan GetLeaderboardRemainingTime() {
        return base.Channel.GetLeaderboardRemainingTime();
    }

    public int GetLeaderboardReward(string userName) {
        return base.Channel.GetLeaderboardReward(userName);
    }

    public void SendReceiptVerification(string transactionID, string userID, string receipt) {
        base.Channel.SendReceiptVerification(transactionID, userID, receipt);
    }

    public void SendExceptionReport(string userID, string exceptionDescription, System.Exception e) {
        base.Channel.SendExceptionReport(userID, exceptionDescription, e);
    }

    public void UploadBanData(string banData) {
        base.Channel.UploadBanData(banData);
    }

    public void UploadDevSaveFile(string userID, string saveFile) {
        base.Channel.UploadDevSaveFile(userID, saveFile);
    }

    public string GetServerStatus(string serverRef) {
        return base.Channel.GetServerStatus(serverRef);
    }

    public string SendServerRequest(string sendData) {
        return base.Channel.SendServerRequest (sendData);
    }
}
