using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace ArmorBlitzPushNotificationServices
{
    [GeneratedCode("System.Runtime.Serialization", "3.0.0.0")]
    [DataContract(Name = "CompositeType", Namespace = "http://schemas.datacontract.org/2004/07/ArmorBlitzPushNotificationServices")]
    [DebuggerStepThrough]
    public class CompositeType : IExtensibleDataObject
    {
        private ExtensionDataObject extensionDataField;
        private bool BoolValueField;
        private string StringValueField;

        public ExtensionDataObject ExtensionData
        {
            get { return extensionDataField; }
            set { extensionDataField = value; }
        }

        [DataMember]
        public bool BoolValue
        {
            get { return BoolValueField; }
            set { BoolValueField = value; }
        }

        [DataMember]
        public string StringValue
        {
            get { return StringValueField; }
            set { StringValueField = value; }
        }
    }

    [GeneratedCode("System.Runtime.Serialization", "3.0.0.0")]
    [DebuggerStepThrough]
    [DataContract(Name = "PushNotificationData", Namespace = "http://schemas.datacontract.org/2004/07/ArmorBlitzPushNotificationServices")]
    public class PushNotificationData : IExtensibleDataObject
    {
        private ExtensionDataObject extensionDataField;
        private string msgField;
        private string pushNotificationKeyField;
        private DateTime timeStampField;
        private string userIDField;

        public ExtensionDataObject ExtensionData
        {
            get { return extensionDataField; }
            set { extensionDataField = value; }
        }

        [DataMember]
        public string msg
        {
            get { return msgField; }
            set { msgField = value; }
        }

        [DataMember]
        public string pushNotificationKey
        {
            get { return pushNotificationKeyField; }
            set { pushNotificationKeyField = value; }
        }

        [DataMember]
        public DateTime timeStamp
        {
            get { return timeStampField; }
            set { timeStampField = value; }
        }

        [DataMember]
        public string userID
        {
            get { return userIDField; }
            set { userIDField = value; }
        }
    }
}

[GeneratedCode("System.ServiceModel", "3.0.0.0")]
[DebuggerStepThrough]
public class PushNotificationServiceClient : ClientBase<IPushNotificationService>, IPushNotificationService
{
    public PushNotificationServiceClient()
    {
    }

    public PushNotificationServiceClient(string endpointConfigurationName) : base(endpointConfigurationName)
    {
    }

    public PushNotificationServiceClient(string endpointConfigurationName, string remoteAddress) : base(endpointConfigurationName, remoteAddress)
    {
    }

    public PushNotificationServiceClient(string endpointConfigurationName, EndpointAddress remoteAddress) : base(endpointConfigurationName, remoteAddress)
    {
    }

    public PushNotificationServiceClient(Binding binding, EndpointAddress remoteAddress) : base(binding, remoteAddress)
    {
    }

    public bool CheckServerStatus()
    {
        return base.Channel.CheckServerStatus();
    }

    public string GetData(int value)
    {
        return base.Channel.GetData(value);
    }

    public ArmorBlitzPushNotificationServices.CompositeType GetDataUsingDataContract(ArmorBlitzPushNotificationServices.CompositeType composite)
    {
        return base.Channel.GetDataUsingDataContract(composite);
    }

    public string register_device(string gameUserID, string deviceRegistrationID)
    {
        return base.Channel.register_device(gameUserID, deviceRegistrationID);
    }

    public string queue_push_notification(string userName, string deviceARN, DateTime timeTrigger, string pushMsg, int pushID)
    {
        return base.Channel.queue_push_notification(userName, deviceARN, timeTrigger, pushMsg, pushID);
    }

    public void queue_push_notification_data(ArmorBlitzPushNotificationServices.PushNotificationData pushDataObj)
    {
        base.Channel.queue_push_notification_data(pushDataObj);
    }
}
