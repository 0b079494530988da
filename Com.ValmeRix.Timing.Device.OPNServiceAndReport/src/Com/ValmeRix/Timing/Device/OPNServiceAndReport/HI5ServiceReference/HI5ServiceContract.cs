#pragma warning disable 1591

namespace Com.ValmeRix.Timing.Device.OPNServiceAndReport.HI5ServiceReference {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://schema.valmerix.example/webservices/2011/01", ConfigurationName="HI5ServiceReference.HI5ServiceContract")]
    public interface HI5ServiceContract
    {
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://schema.valmerix.example/webservices/2011/01/HI5ServiceContract/Account_Info", ReplyAction="http://schema.valmerix.example/webservices/2011/01/HI5ServiceContract/Account_InfoResponse")]
        Com.ValmeRix.Timing.Device.OPN.AccountInfoResponse Account_Info(Com.ValmeRix.Timing.Device.OPN.AccountInfoRequest accountInfoRequest);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://schema.valmerix.example/webservices/2011/01/HI5ServiceContract/Account_Info", ReplyAction="http://schema.valmerix.example/webservices/2011/01/HI5ServiceContract/Account_InfoResponse")]
        System.Threading.Tasks.Task<Com.ValmeRix.Timing.Device.OPN.AccountInfoResponse> Account_InfoAsync(Com.ValmeRix.Timing.Device.OPN.AccountInfoRequest accountInfoRequest);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://schema.valmerix.example/webservices/2011/01/HI5ServiceContract/Device_Revisions2", ReplyAction="http://schema.valmerix.example/webservices/2011/01/HI5ServiceContract/Device_Revisions2Respon" +
            "se")]
        Com.ValmeRix.Timing.Device.OPN.DeviceRevisionInfo[] Device_Revisions2(Com.ValmeRix.Timing.Device.OPN.DeviceRevisionListRequest2 deviceRevisionListRequest);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://schema.valmerix.example/webservices/2011/01/HI5ServiceContract/Device_Revisions2", ReplyAction="http://schema.valmerix.example/webservices/2011/01/HI5ServiceContract/Device_Revisions2Respon" +
            "se")]
        System.Threading.Tasks.Task<Com.ValmeRix.Timing.Device.OPN.DeviceRevisionInfo[]> Device_Revisions2Async(Com.ValmeRix.Timing.Device.OPN.DeviceRevisionListRequest2 deviceRevisionListRequest);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://schema.valmerix.example/webservices/2011/01/HI5ServiceContract/Request_OPN_ID", ReplyAction="http://schema.valmerix.example/webservices/2011/01/HI5ServiceContract/Request_OPN_IDResponse")]
        string Request_OPN_ID(string password);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://schema.valmerix.example/webservices/2011/01/HI5ServiceContract/Request_OPN_ID", ReplyAction="http://schema.valmerix.example/webservices/2011/01/HI5ServiceContract/Request_OPN_IDResponse")]
        System.Threading.Tasks.Task<string> Request_OPN_IDAsync(string password);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://schema.valmerix.example/webservices/2011/01/HI5ServiceContract/Reserve_OPN_ID", ReplyAction="http://schema.valmerix.example/webservices/2011/01/HI5ServiceContract/Reserve_OPN_IDResponse")]
        string Reserve_OPN_ID(Com.ValmeRix.Timing.Device.OPN.ReserveOPNIDRequest reserveOpnIdRequest);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://schema.valmerix.example/webservices/2011/01/HI5ServiceContract/Reserve_OPN_ID", ReplyAction="http://schema.valmerix.example/webservices/2011/01/HI5ServiceContract/Reserve_OPN_IDResponse")]
        System.Threading.Tasks.Task<string> Reserve_OPN_IDAsync(Com.ValmeRix.Timing.Device.OPN.ReserveOPNIDRequest reserveOpnIdRequest);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://schema.valmerix.example/webservices/2011/01/HI5ServiceContract/Reserve_New_Device_Rev_" +
            "OPN", ReplyAction="http://schema.valmerix.example/webservices/2011/01/HI5ServiceContract/Reserve_New_Device_Rev_" +
            "OPNResponse")]
        void Reserve_New_Device_Rev_OPN(Com.ValmeRix.Timing.Device.OPN.ReserveOPNIDRequest reserveOpnIdRequest, string userNameOverride);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://schema.valmerix.example/webservices/2011/01/HI5ServiceContract/Reserve_New_Device_Rev_" +
            "OPN", ReplyAction="http://schema.valmerix.example/webservices/2011/01/HI5ServiceContract/Reserve_New_Device_Rev_" +
            "OPNResponse")]
        System.Threading.Tasks.Task Reserve_New_Device_Rev_OPNAsync(Com.ValmeRix.Timing.Device.OPN.ReserveOPNIDRequest reserveOpnIdRequest, string userNameOverride);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://schema.valmerix.example/webservices/2011/01/HI5ServiceContract/Upload_File", ReplyAction="http://schema.valmerix.example/webservices/2011/01/HI5ServiceContract/Upload_FileResponse")]
        void Upload_File(Com.ValmeRix.Timing.Device.OPN.UploadFileRequest uploadFileRequest);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://schema.valmerix.example/webservices/2011/01/HI5ServiceContract/Upload_File", ReplyAction="http://schema.valmerix.example/webservices/2011/01/HI5ServiceContract/Upload_FileResponse")]
        System.Threading.Tasks.Task Upload_FileAsync(Com.ValmeRix.Timing.Device.OPN.UploadFileRequest uploadFileRequest);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://schema.valmerix.example/webservices/2011/01/HI5ServiceContract/Submit_OPN", ReplyAction="http://schema.valmerix.example/webservices/2011/01/HI5ServiceContract/Submit_OPNResponse")]
        void Submit_OPN(Com.ValmeRix.Timing.Device.OPN.SubmitOPNRequest submitOpnRequest);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://schema.valmerix.example/webservices/2011/01/HI5ServiceContract/Submit_OPN", ReplyAction="http://schema.valmerix.example/webservices/2011/01/HI5ServiceContract/Submit_OPNResponse")]
        System.Threading.Tasks.Task Submit_OPNAsync(Com.ValmeRix.Timing.Device.OPN.SubmitOPNRequest submitOpnRequest);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://schema.valmerix.example/webservices/2011/01/HI5ServiceContract/Submit_New_Device_Rev_" +
            "OPN", ReplyAction="http://schema.valmerix.example/webservices/2011/01/HI5ServiceContract/Submit_New_Device_Rev_" +
            "OPNResponse")]
        void Submit_New_Device_Rev_OPN(Com.ValmeRix.Timing.Device.OPN.SubmitOPNRequest submitOpnRequest, string userNameOverride);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://schema.valmerix.example/webservices/2011/01/HI5ServiceContract/Submit_New_Device_Rev_" +
            "OPN", ReplyAction="http://schema.valmerix.example/webservices/2011/01/HI5ServiceContract/Submit_New_Device_Rev_" +
            "OPNResponse")]
        System.Threading.Tasks.Task Submit_New_Device_Rev_OPNAsync(Com.ValmeRix.Timing.Device.OPN.SubmitOPNRequest submitOpnRequest, string userNameOverride);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://schema.valmerix.example/webservices/2011/01/HI5ServiceContract/Submit_Phase_Noise_Re" +
            "quest", ReplyAction="http://schema.valmerix.example/webservices/2011/01/HI5ServiceContract/Submit_Phase_Noise_Re" +
            "questResponse")]
        void Submit_Phase_Noise_Request(Com.ValmeRix.Timing.Device.OPN.SubmitPhaseNoiseRequest request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://schema.valmerix.example/webservices/2011/01/HI5ServiceContract/Submit_Phase_Noise_Re" +
            "quest", ReplyAction="http://schema.valmerix.example/webservices/2011/01/HI5ServiceContract/Submit_Phase_Noise_Re" +
            "questResponse")]
        System.Threading.Tasks.Task Submit_Phase_Noise_RequestAsync(Com.ValmeRix.Timing.Device.OPN.SubmitPhaseNoiseRequest request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://schema.valmerix.example/webservices/2011/01/HI5ServiceContract/Echo_After_Delay", ReplyAction="http://schema.valmerix.example/webservices/2011/01/HI5ServiceContract/Echo_After_DelayRespo" +
            "nse")]
        string Echo_After_Delay(string message, int delayInSeconds);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://schema.valmerix.example/webservices/2011/01/HI5ServiceContract/Echo_After_Delay", ReplyAction="http://schema.valmerix.example/webservices/2011/01/HI5ServiceContract/Echo_After_DelayRespo" +
            "nse")]
        System.Threading.Tasks.Task<string> Echo_After_DelayAsync(string message, int delayInSeconds);
    }
}

#pragma warning restore 1591
