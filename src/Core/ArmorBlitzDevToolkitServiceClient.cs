using System.ServiceModel;
using ArmorBlitzDevToolkitServer;

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
public class ArmorBlitzDevToolkitServiceClient : System.ServiceModel.ClientBase<IArmorBlitzDevToolkitService>, IArmorBlitzDevToolkitService {
    public ArmorBlitzDevToolkitServiceClient() {
    }

    public ArmorBlitzDevToolkitServiceClient(string endpointConfigurationName) : 
            base(endpointConfigurationName) {
    }

    public ArmorBlitzDevToolkitServiceClient(string endpointConfigurationName, string remoteAddress) : 
            base(endpointConfigurationName, remoteAddress) {
    }

    public ArmorBlitzDevToolkitServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
            base(endpointConfigurationName, remoteAddress) {
    }

    public ArmorBlitzDevToolkitServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
            base(binding, remoteAddress) {
    }

    public string GetData(int value) {
        return base.Channel.GetData(value);
    }

    public CompositeType GetDataUsingDataContract(CompositeType composite) {
        return base.Channel.GetDataUsingDataContract(composite);
    }

    public string GetResearchLabList() {
        return base.Channel.GetResearchLabList();
    }

    public string GetResearchLabData(string inputMsg) {
        return base.Channel.GetResearchLabData(inputMsg);
    }

    public string GetResearchLabCatalogueData() {
        return base.Channel.GetResearchLabCatalogueData();
    }

    public string SaveResearchLabData(string inputMsg) {
        return base.Channel.SaveResearchLabData(inputMsg);
    }
}
