// Service contract of the save-file backup server, as svcutil generates it beside SaveFileBackUpServiceClient.
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.ServiceContractAttribute(ConfigurationName="ISaveFileBackUpService")]
public interface ISaveFileBackUpService {

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISaveFileBackUpService/ReceiveSaveFileDump", ReplyAction="http://tempuri.org/ISaveFileBackUpService/ReceiveSaveFileDumpResponse")]
    void ReceiveSaveFileDump(string userID, string dumpContent, string fileName);
}
