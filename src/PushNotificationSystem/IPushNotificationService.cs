// Service contract of the push notification server, as svcutil generates it beside PushNotificationServiceClient.
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.ServiceContractAttribute(ConfigurationName="IPushNotificationService")]
public interface IPushNotificationService {

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPushNotificationService/CheckServerStatus", ReplyAction="http://tempuri.org/IPushNotificationService/CheckServerStatusResponse")]
    bool CheckServerStatus();

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPushNotificationService/GetData", ReplyAction="http://tempuri.org/IPushNotificationService/GetDataResponse")]
    string GetData(int value);

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPushNotificationService/GetDataUsingDataContract", ReplyAction="http://tempuri.org/IPushNotificationService/GetDataUsingDataContractResponse")]
    ArmorBlitzPushNotificationServices.CompositeType GetDataUsingDataContract(ArmorBlitzPushNotificationServices.CompositeType composite);

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPushNotificationService/register_device", ReplyAction="http://tempuri.org/IPushNotificationService/register_deviceResponse")]
    string register_device(string gameUserID, string deviceRegistrationID);

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPushNotificationService/queue_push_notification", ReplyAction="http://tempuri.org/IPushNotificationService/queue_push_notificationResponse")]
    string queue_push_notification(string userName, string deviceARN, System.DateTime timeTrigger, string pushMsg, int pushID);

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPushNotificationService/queue_push_notification_data", ReplyAction="http://tempuri.org/IPushNotificationService/queue_push_notification_dataResponse")]
    void queue_push_notification_data(ArmorBlitzPushNotificationServices.PushNotificationData pushDataObj);
}
