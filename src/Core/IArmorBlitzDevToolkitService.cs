// Service contract of the dev toolkit server, as svcutil generates it beside ArmorBlitzDevToolkitServiceClient.
namespace ArmorBlitzDevToolkitServer {
    using System.Runtime.Serialization;

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CompositeType", Namespace="http://schemas.datacontract.org/2004/07/ArmorBlitzDevToolkitServer")]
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

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="ArmorBlitzDevToolkitServer.IArmorBlitzDevToolkitService")]
    public interface IArmorBlitzDevToolkitService {

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArmorBlitzDevToolkitService/GetData", ReplyAction="http://tempuri.org/IArmorBlitzDevToolkitService/GetDataResponse")]
        string GetData(int value);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArmorBlitzDevToolkitService/GetDataUsingDataContract", ReplyAction="http://tempuri.org/IArmorBlitzDevToolkitService/GetDataUsingDataContractResponse")]
        ArmorBlitzDevToolkitServer.CompositeType GetDataUsingDataContract(ArmorBlitzDevToolkitServer.CompositeType composite);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArmorBlitzDevToolkitService/GetResearchLabList", ReplyAction="http://tempuri.org/IArmorBlitzDevToolkitService/GetResearchLabListResponse")]
        string GetResearchLabList();

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArmorBlitzDevToolkitService/GetResearchLabData", ReplyAction="http://tempuri.org/IArmorBlitzDevToolkitService/GetResearchLabDataResponse")]
        string GetResearchLabData(string inputMsg);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArmorBlitzDevToolkitService/GetResearchLabCatalogueData", ReplyAction="http://tempuri.org/IArmorBlitzDevToolkitService/GetResearchLabCatalogueDataResponse")]
        string GetResearchLabCatalogueData();

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArmorBlitzDevToolkitService/SaveResearchLabData", ReplyAction="http://tempuri.org/IArmorBlitzDevToolkitService/SaveResearchLabDataResponse")]
        string SaveResearchLabData(string inputMsg);
    }
}
