/*
 * Wraps an OPNService client for logging in, looking up device revisions and placing orders, and
 * reports progress while an order runs. LoginAsync stores the credentials and account info, and
 * every later request sends those stored credentials. Both submit methods refuse to run until a
 * login has set Account_Info. SubmitOPNOrderAsync reserves a new OPN or validates a given one,
 * downloads plan files with PlanFileDownloader, uploads each file and then submits the order.
 * Between steps it raises the Progress event through a shared step counter and checks the
 * Cancelled flag. SubmitNoOPNCustomOrderAsync saves the design to a temporary file and sends its
 * bytes in a single request.
 */
using System;
using System.ServiceModel;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.OPN;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;

namespace ESX.OPN
{
    //
    // This aims to be as user-interface agnostic as possible, allowing
    // the same business logic to easily be used by a WPF or ASP.NET 
    // interface, for example.
    //

    public class OPNManager
    {
        #region Data Types and Structures

        /// <summary>
        /// Carries one progress report; LogProgressMessage increments the manager's counter before
        /// filling Step_Num, so the first report of an order is step 1.
        /// </summary>
        public class ProgressEventArgs : EventArgs
        {
            public string Message;
            public int Step_Num;
            public int Num_Steps;
            // The wizards' names: the step reported and the number of steps.
            public int Current { get { return Step_Num; } }
            public int Total { get { return Num_Steps; } }
        }

        public class ManagerOptions
        {
            /// <summary>
            /// Read once by the OPNManager constructor to build its OPNService, so changing it
            /// after construction does not affect the service already created.
            /// </summary>
            public ServerType ServerEnvironment = ServerType.Production;
        }

        public class DownloadResults
        {
            /// <summary>
            /// The design file whose OPN_Grade is set temporarily by GetDeviceRevisionListAsync.
            /// </summary>
            public ISingleDeviceDesignWithPlan DesignFile;
            public string OPN_Grade;
        }

        /// <summary>
        /// Fields shared by both kinds of order request.
        /// </summary>
        public abstract class SubmitOrderResults
        {
            public ISingleDeviceDesignWithPlan DesignFile;
            public string Device_Revision;
            public OPNUserEnteredInformation UserEnteredInfo;
            /// <summary>
            /// Null or empty means a new OPN is reserved; any other value must pass
            /// IsValidOPNFormat or the order is rejected before any service call.
            /// </summary>
            public string OPN;
            public Boolean Order_Is_For_Third_Party;
        }

        public class SubmitOPNOrderResults : SubmitOrderResults
        {
            public string OPN_Grade;
            /// <summary>
            /// Sent in the reservation request, the download parameters and the final
            /// SubmitOPNRequest.
            /// </summary>
            public Byte OPN_Revision;
            public string Dest_Dir;
            /// <summary>
            /// When true, the order stops after the plan files are downloaded, and Num_Steps is set
            /// to 2 instead of 7.
            /// </summary>
            public Boolean Reserve_OPN_Only;
            public OrderType OrderType = OrderType.EngineeringDevelopment;
            /// <summary>
            /// With TemporaryFiles, SubmitOPNOrderAsync deletes every downloaded file when it
            /// finishes, whether it succeeded or failed.
            /// </summary>
            public PlanFileDownloader.RequestMode Download_Mode = PlanFileDownloader.RequestMode.TemporaryFiles;
        }

        public class SubmitNoOPNOrderResults : SubmitOrderResults
        {
            /// <summary>
            /// Copied as is into the SubmitPhaseNoiseRequest.
            /// </summary>
            public string[] Outputs;
        }

        #endregion

        #region Public Members
 
        /// <summary>
        /// Invoked synchronously inside LogProgressMessage, so a slow handler delays the order flow
        /// that raised it.
        /// </summary>
        public event EventHandler<ProgressEventArgs> Progress;

        public OPNManager(ManagerOptions options)
        {
            this.Options = options;
            // One service client per manager, bound to the server environment chosen at
            // construction.
            this.OPNService = new OPNService(options.ServerEnvironment);
        }

        public ManagerOptions Options
        {
            get { return _Options; }
            private set { _Options = value; }
        }

        /// <summary>
        /// Null means not logged in; both submit methods throw when it is null.
        /// </summary>
        public AccountInfoResponse Account_Info
        {
            get { return _Account_Info; }
            private set { _Account_Info = value; }
        }
        public int Step_Num
        {
            get { return _Step_Num; }
            private set { _Step_Num = value; }
        }

        
        public int Num_Steps
        {
            get { return _Num_Steps; }
            private set { _Num_Steps = value; }
        }

        /// <summary>
        /// Reset to false at the start of each OPN order and polled only between steps, after the
        /// reservation, the download and each upload, never while a service call is running; the
        /// custom order path never reads it.
        /// </summary>
        public Boolean Cancelled;

        /// <summary>
        /// Asynchronous method.
        /// </summary>
        public async Task<LoginResultCode> LoginAsync(string email, string password)
        {
            try
            {
                AccountInfoRequest req1 = new AccountInfoRequest { User_Login = email, User_Password = password };
                AccountInfoResponse resp1 = await OPNService.GetAccountInfoAsync(req1);

                // Only UnknownEmail clears the stored login; every other result code stores the
                // credentials and the response.
                if (resp1.Login_Result == LoginResultCode.UnknownEmail)
                {
                    // Log them off.
                    m_Login = m_Password = "";
                    Account_Info = null;
                }
                else
                {
                    m_Login = email;
                    m_Password = password;
                    Account_Info = resp1;
                }
                return resp1.Login_Result;
            }
            catch
            {
                // A failed call also clears any earlier successful login before the exception is
                // rethrown.
                m_Login = m_Password = "";
                Account_Info = null;
                throw;
            }
        }

        public async Task<DeviceRevisionInfo[]> GetDeviceRevisionListAsync(DownloadResults requestParams)
        {
            // The grade is placed on the design file before OPN_Part_Code is read for the request,
            // and the finally block sets it to null whether or not the call succeeds, even if it
            // held a value before.
            requestParams.DesignFile.OPN_Grade = requestParams.OPN_Grade;
            try
            {
                DeviceRevisionListRequest2 request = new DeviceRevisionListRequest2 { User_Login = m_Login, User_Password = m_Password, Part_Code = requestParams.DesignFile.OPN_Part_Code };
                DeviceRevisionInfo[] response = await OPNService.GetDeviceRevisionListAsync2(request);

                return response;
            }
            finally
            {
                requestParams.DesignFile.OPN_Grade = null;
            }
        }

        /// <summary>
        /// Asynchronous method.
        /// </summary>
        public async Task<string> GetPlanFileAsync()
        {
            return await OPNService.GetPlanFileAsync();
        }
        #endregion

        #region Actions That Are Also Available in iTiming
         
        /// <summary>
        /// Send off your completed, valid design file to OPN service.  Request a new OPN or revision thereof.
        /// </summary>
        /// <param name="requestParams"></param>
        /// <returns></returns>
        public async Task SubmitOPNOrderAsync(SubmitOPNOrderResults requestParams)
        {
            // Cleared so that the finally block only deletes files downloaded by this call.
            IPlan = null;
            try
            {
                await SubmitOPNOrderInnerAsync(requestParams);
            }
            catch
            {
                // On any failure, including cancellation, the design file's OPN id, revision and
                // grade are reset before the exception is rethrown.
                requestParams.DesignFile.OPN_ID = "";
                requestParams.DesignFile.OPN_Revision = 0;
                requestParams.DesignFile.OPN_Grade = null;
                throw;
            }
            finally
            {
                // Cleanup runs on success and on failure, but only for TemporaryFiles mode; a
                // failed delete is only logged, so it never replaces the order's own result or
                // exception.
                if (IPlan != null && IPlan.Files!= null && requestParams.Download_Mode == PlanFileDownloader.RequestMode.TemporaryFiles)
                {
                    // They don't want to save these files
                    foreach (string File in IPlan.Files.Values)
                    {
                        try
                        {
                            if (System.IO.File.Exists(File))
                            {
                                System.IO.File.Delete(File);
                            }
                        }
                        catch (Exception exc)
                        {
                            Logging.Warn("Could not delete temporary download file: {0}: {1}", File, exc.Message);
                        }
                    }
                }

            }
        }

        public async Task SubmitNoOPNCustomOrderAsync(SubmitNoOPNOrderResults requestParams)
        {
            if (Account_Info == null)
            {
                throw new Exception("Not logged in.");
            }
            // Starts empty so that the finally check is false when GetTempFileName itself throws,
            // because File.Exists returns false for an empty path.
            string projectFileFull = string.Empty;
            try
            {
                // GetTempFileName creates an empty file; Save writes the design into it, and its
                // bytes are read back below into Project_File_Contents.
                projectFileFull = Path.GetTempFileName();
                requestParams.DesignFile.Save(projectFileFull);

                SubmitPhaseNoiseRequest request = new SubmitPhaseNoiseRequest();
                request.User_Login = m_Login;
                request.User_Password = m_Password;
                request.Device_Revision = requestParams.Device_Revision.ToString();
                request.Part_ID = requestParams.DesignFile.Part_ID.ToString();
                request.Part_Name_Base = requestParams.DesignFile.Part_Name_Base;
                request.Part_Name_Web = requestParams.DesignFile.Part_Name_Web;
                request.Part_Family_ID = requestParams.DesignFile.Family_ID.ToString();
                request.Tool_ID = default(TimingToolID);
                request.Tool_Version = new Mgt.UpdateUtilities().LocalVersion.ToString();
                request.Project_File_Contents = File.ReadAllBytes(projectFileFull);
                request.Application = requestParams.UserEnteredInfo.Application;
                request.Customer_Company = requestParams.UserEnteredInfo.Customer_Company;
                request.Customer_Email = requestParams.UserEnteredInfo.Customer_Email;
                request.Customer_Name = requestParams.UserEnteredInfo.Customer_Name;
                request.Customer_Title = requestParams.UserEnteredInfo.Customer_Title;
                // A missing quantity is sent as 0.
                request.Estimated_Quantity = requestParams.UserEnteredInfo.Estimated_Quantity ?? 0;
                request.Order_Is_For_Third_Party = requestParams.Order_Is_For_Third_Party;
                request.Production_Ramp_Year = requestParams.UserEnteredInfo.Production_Ramp_Year;
                request.Outputs = requestParams.Outputs;

                // Step_Num and Num_Steps are not reset on this path, so the reported step
                // continues from the manager's previous values.
                LogProgressMessage("Submitting order information. This could take several minutes");

                await OPNService.SubmitPhaseNoiseOrderAsync(request);
            }
            finally
            {
                // The temporary project file is deleted whether the submission succeeded or threw.
                if (File.Exists(projectFileFull)) File.Delete(projectFileFull);
            }
        }

        public static bool IsValidOPNFormat(string OPN)
        {
            // The pattern is anchored only at the start: five digits, D, one uppercase letter,
            // then GZ, with anything allowed after. For example, 12345DAGZ-01 matches but 1234DAGZ
            // does not.
            return Regex.IsMatch(OPN, @"^\d\d\d\d\dD[A-Z]GZ");
        }

        private async Task SubmitOPNOrderInnerAsync(SubmitOPNOrderResults requestParams)
        {
            if (Account_Info == null)
            {
                throw new Exception("Not logged in.");
            }
            Cancelled = false;
            Step_Num = 0;
            // The step counts are fixed, but the number of messages depends on whether an OPN is
            // reserved and on how many files the plan holds. For example, Reserve_OPN_Only with a
            // given OPN reports only 1 of 2 steps.
            Num_Steps = requestParams.Reserve_OPN_Only ? 2 : 7 ;
            requestParams.DesignFile.OPN_ID = "";	// This will get assigned
            requestParams.DesignFile.Device_Revision = requestParams.Device_Revision;
            requestParams.DesignFile.OPN_Grade = requestParams.OPN_Grade;
            string OPN;
            if (string.IsNullOrEmpty(requestParams.OPN))
            {
                // This is a request to create new OPN, so package up the results in a ReserveOPNIDRequest
                ReserveOPNIDRequest request1 = new ReserveOPNIDRequest { User_Login = m_Login, User_Password = m_Password, Device_Grade = requestParams.OPN_Grade, Device_Revision = requestParams.Device_Revision.ToString(), Part_ID = requestParams.DesignFile.Part_ID.ToString(),
                    Price_Reference_Material = requestParams.DesignFile.Part_Name_Price_Ref_Material, Part_Family_ID = requestParams.DesignFile.Family_ID.ToString(), OPN_Template = requestParams.DesignFile.OPN, OPN_Revision = requestParams.OPN_Revision, Tool_ID = default(TimingToolID), Tool_Version = new Mgt.UpdateUtilities().LocalVersion.ToString() };
                LogProgressMessage("Obtaining new part number");
                // Cancellation is seen only after the reservation call has returned.
                OPN = await OPNService.ReserveOPNIDAsync(request1);
                CheckCancellation();
            }
            else
            {
                // A supplied OPN is checked before anything is downloaded or uploaded.
                if (!IsValidOPNFormat(requestParams.OPN))
                {
                    throw new FormattedException("OPN[{0}] is not valid.", requestParams.OPN);
                }
                OPN = requestParams.OPN;
            }

            // Now we either know the part number or we have been asked to create one.
            PlanFileDownloader.RequestParams downloadParams = new PlanFileDownloader.RequestParams
            {
                DesignFile = requestParams.DesignFile,
                Mode = requestParams.Download_Mode,
                Dest_Dir = requestParams.Dest_Dir,
                Device_Revision = requestParams.Device_Revision,
                OPN = OPN,
                OPN_Revision = requestParams.OPN_Revision,
                OPN_Grade = requestParams.OPN_Grade
            };
            PlanFileDownloader downloader = new PlanFileDownloader(downloadParams);

            LogProgressMessage("Saving Design File Locally");
            // IPlan is assigned inside the delegate, so it is set as soon as Download returns, and
            // the outer finally can delete the files even if a later upload fails.
            await TaskUtil.Run(() => IPlan = downloader.Download());
            CheckCancellation();

            // In TemporaryFiles mode, the outer finally then deletes the files that were just
            // downloaded.
            if (requestParams.Reserve_OPN_Only)
            {
                // Done.
                return;
            }

            //  Upload the files.
            foreach (FileID fileType in IPlan.Files.Keys)
            {
                // Each file the download produced is uploaded in turn, and a cancellation check
                // follows every upload.
                string fileFull = IPlan.Files[fileType];

                // A missing file aborts the whole order, even though files uploaded earlier in the
                // loop have already been sent.
                if (! File.Exists(fileFull))
                {
                    throw new Exception("No file found of type " + OPNUtil.File_Label(fileType) + ".");
                }

                UploadFileRequest request2 = new UploadFileRequest { File_Type = fileType };
                // The uploads and the final request read OPN and OPN_Revision from the design
                // file, not from the local OPN variable, so they depend on the design file's
                // values after the download.
                request2.OPN = requestParams.DesignFile.OPN;
                request2.OPN_Revision = requestParams.DesignFile.OPN_Revision;
                request2.User_Login = m_Login;
                request2.User_Password = m_Password;

                // The whole file is read into memory and sent in one request.
                request2.File_Contents = File.ReadAllBytes(fileFull);

                LogProgressMessage("Uploading {0}", OPNUtil.File_Label(fileType));
                await OPNService.UploadFileAsync(request2);
                CheckCancellation();
            }

            SubmitOPNRequest request = new SubmitOPNRequest
            {
                Application = requestParams.UserEnteredInfo.Application,
                Customer_Company = requestParams.UserEnteredInfo.Customer_Company,
                Customer_Email = requestParams.UserEnteredInfo.Customer_Email,
                Customer_Name = requestParams.UserEnteredInfo.Customer_Name,
                Customer_Title = requestParams.UserEnteredInfo.Customer_Title,
                Estimated_Quantity = requestParams.UserEnteredInfo.Estimated_Quantity ?? 0,
                OPN = requestParams.DesignFile.OPN,
                OPN_Short = requestParams.DesignFile.OPN_Short,
                OPN_Revision = requestParams.OPN_Revision,
                Order_Is_For_Third_Party = requestParams.Order_Is_For_Third_Party,
                Order_Type = requestParams.OrderType,
                Production_Ramp_Year = requestParams.UserEnteredInfo.Production_Ramp_Year,
                Part_ID = requestParams.DesignFile.Part_ID.ToString(),
                Price_Reference_Material = requestParams.DesignFile.Part_Name_Price_Ref_Material,
                Part_Revision = requestParams.Device_Revision,
                Part_Code = requestParams.DesignFile.OPN_Part_Code,
                Web_Part_Num = requestParams.DesignFile.OPN_Web_Part_Num,
                User_Login = m_Login,
                User_Password = m_Password
            };

            // Send it off.
            LogProgressMessage("Submitting order." + System.Environment.NewLine + "This could take several minutes.");

            // No cancellation check follows this call, so setting Cancelled during submission has
            // no effect.
            await OPNService.SubmitOPNOrderAsync(request);
        }

        #endregion

        #region Private Members
        /// <summary>
        /// Created once in the constructor and used for every service call.
        /// </summary>
        private OPNService OPNService;
        private ManagerOptions _Options;
        private AccountInfoResponse _Account_Info;
        /// <summary>
        /// Stored by LoginAsync and sent with every later request; both are set to empty strings
        /// when a login fails or throws.
        /// </summary>
        private string m_Login;
        private string m_Password;
        private int _Step_Num;
        private Int32 _Num_Steps;
        /// <summary>
        /// Result of the most recent plan download, shared between SubmitOPNOrderInnerAsync, which
        /// sets it, and SubmitOPNOrderAsync, which deletes its files.
        /// </summary>
        private PlanFileDownloader.Results IPlan;
        
        /// <summary>
        /// Increments the shared step counter, formats the message, logs it as step/total and then
        /// raises Progress. The handler is copied to a local first, so an unsubscribe between the
        /// null check and the call cannot cause a null invocation.
        /// </summary>
        protected virtual void LogProgressMessage(string message, params object[] parms)
        {
            ProgressEventArgs newEvent = new ProgressEventArgs();
            newEvent.Step_Num = ++Step_Num;
            newEvent.Num_Steps = Num_Steps;
            newEvent.Message = StringUtil.Format(message, parms);

            Logging.Info("[[{0}/{1}]] {2}", Step_Num, Num_Steps, newEvent.Message);

            EventHandler<ProgressEventArgs> progress = Progress;
            if (progress != null)
            {
                progress(this, newEvent);
            }
        }
        
        /// <summary>
        /// The OperationCanceledException thrown here passes through SubmitOPNOrderAsync's catch,
        /// which resets the design file's OPN fields, and is then rethrown to the caller.
        /// </summary>
        private void CheckCancellation()
        {
            if (Cancelled)
            {
                throw new OperationCanceledException();
            }
        }
        
        #endregion
    }
}
