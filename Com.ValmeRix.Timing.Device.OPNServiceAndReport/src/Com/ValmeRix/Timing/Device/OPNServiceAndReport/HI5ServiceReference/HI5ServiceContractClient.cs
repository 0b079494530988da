using System.Diagnostics;
using System.ServiceModel;
using System.Threading.Tasks;
using Com.ValmeRix.Timing.Device.OPN;

namespace Com.ValmeRix.Timing.Device.OPNServiceAndReport.HI5ServiceReference
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class HI5ServiceContractClient : System.ServiceModel.ClientBase<Com.ValmeRix.Timing.Device.OPNServiceAndReport.HI5ServiceReference.HI5ServiceContract>, Com.ValmeRix.Timing.Device.OPNServiceAndReport.HI5ServiceReference.HI5ServiceContract
    {
    	
    	public HI5ServiceContractClient() {
        }
    	
    	public HI5ServiceContractClient(string endpointConfigurationName) : 
    			base(endpointConfigurationName) {
    }
    	
    	public HI5ServiceContractClient(string endpointConfigurationName, string remoteAddress) : 
    			base(endpointConfigurationName, remoteAddress) {
   }
    	
    	public HI5ServiceContractClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
    			base(endpointConfigurationName, remoteAddress) {
    	}
    	
    	public HI5ServiceContractClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
    			base(binding, remoteAddress) {
    	}
    	
    	public AccountInfoResponse Account_Info(AccountInfoRequest accountInfoRequest) {
    		return base.Channel.Account_Info(accountInfoRequest);
    	}
    	
    	public System.Threading.Tasks.Task<AccountInfoResponse> Account_InfoAsync(AccountInfoRequest accountInfoRequest) {
    		return base.Channel.Account_InfoAsync(accountInfoRequest);
    	}

    	public DeviceRevisionInfo[] Device_Revisions2(DeviceRevisionListRequest2 deviceRevisionListRequest) {
    		return base.Channel.Device_Revisions2(deviceRevisionListRequest);
    	}

    	public System.Threading.Tasks.Task<DeviceRevisionInfo[]> Device_Revisions2Async(DeviceRevisionListRequest2 deviceRevisionListRequest) {
    		return base.Channel.Device_Revisions2Async(deviceRevisionListRequest);
    	}

    	public string Request_OPN_ID(string password) {
    		return base.Channel.Request_OPN_ID(password);
    	}

    	public System.Threading.Tasks.Task<string> Request_OPN_IDAsync(string password) {
    		return base.Channel.Request_OPN_IDAsync(password);
    	}

    	public string Reserve_OPN_ID(ReserveOPNIDRequest reserveOpnIdRequest) {
    		return base.Channel.Reserve_OPN_ID(reserveOpnIdRequest);
    	}

    	public System.Threading.Tasks.Task<string> Reserve_OPN_IDAsync(ReserveOPNIDRequest reserveOpnIdRequest) {
    		return base.Channel.Reserve_OPN_IDAsync(reserveOpnIdRequest);
    	}

    	public void Reserve_New_Device_Rev_OPN(ReserveOPNIDRequest reserveOpnIdRequest, string userNameOverride) {
    		base.Channel.Reserve_New_Device_Rev_OPN(reserveOpnIdRequest, userNameOverride);
    	}

    	public System.Threading.Tasks.Task Reserve_New_Device_Rev_OPNAsync(ReserveOPNIDRequest reserveOpnIdRequest, string userNameOverride) {
    		return base.Channel.Reserve_New_Device_Rev_OPNAsync(reserveOpnIdRequest, userNameOverride);
    	}

    	public void Upload_File(UploadFileRequest uploadFileRequest) {
    		base.Channel.Upload_File(uploadFileRequest);
    	}

    	public System.Threading.Tasks.Task Upload_FileAsync(UploadFileRequest uploadFileRequest) {
    		return base.Channel.Upload_FileAsync(uploadFileRequest);
    	}

    	public void Submit_OPN(SubmitOPNRequest submitOpnRequest) {
    		base.Channel.Submit_OPN(submitOpnRequest);
    	}

    	public System.Threading.Tasks.Task Submit_OPNAsync(SubmitOPNRequest submitOpnRequest) {
    		return base.Channel.Submit_OPNAsync(submitOpnRequest);
    	}

    	public void Submit_New_Device_Rev_OPN(SubmitOPNRequest submitOpnRequest, string userNameOverride) {
    		base.Channel.Submit_New_Device_Rev_OPN(submitOpnRequest, userNameOverride);
    	}

    	public System.Threading.Tasks.Task Submit_New_Device_Rev_OPNAsync(SubmitOPNRequest submitOpnRequest, string userNameOverride) {
    		return base.Channel.Submit_New_Device_Rev_OPNAsync(submitOpnRequest, userNameOverride);
    	}

    	public void Submit_Phase_Noise_Request(SubmitPhaseNoiseRequest request) {
    		base.Channel.Submit_Phase_Noise_Request(request);
    	}

    	public System.Threading.Tasks.Task Submit_Phase_Noise_RequestAsync(SubmitPhaseNoiseRequest request) {
    		return base.Channel.Submit_Phase_Noise_RequestAsync(request);
    	}

    	public string Echo_After_Delay(string message, int delayInSeconds) {
    		return base.Channel.Echo_After_Delay(message, delayInSeconds);
    	}

    	public System.Threading.Tasks.Task<string> Echo_After_DelayAsync(string message, int delayInSeconds) {
    		return base.Channel.Echo_After_DelayAsync(message, delayInSeconds);
    	}
    }
}
