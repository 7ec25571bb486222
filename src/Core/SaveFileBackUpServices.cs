using UnityEngine;

//Class for uploading save files to server for file backup.
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
public class SaveFileBackUpServiceClient : System.ServiceModel.ClientBase<ISaveFileBackUpService>, ISaveFileBackUpService {
    public SaveFileBackUpServiceClient() {
    }

    public SaveFileBackUpServiceClient(string endpointConfigurationName) : 
            base(endpointConfigurationName) {
    }

    public SaveFileBackUpServiceClient(string endpointConfigurationName, string remoteAddress) : 
            base(endpointConfigurationName, remoteAddress) {
    }

    public SaveFileBackUpServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
            base(endpointConfigurationName, remoteAddress) {
    }

    public SaveFileBackUpServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
            base(binding, remoteAddress) {
    }

    /// <summary>
    /// Data upload functions
    /// </summary>
    public void ReceiveSaveFileDump(string userID, string dumpContent, string fileName) {
        base.Channel.ReceiveSaveFileDump(userID, dumpContent, fileName);
    }
}
