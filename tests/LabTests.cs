using System;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using Com.ValmeRix.Timing.Device.OPN;
using Com.ValmeRix.Timing.Device.OPNServiceAndReport.StandIn;
using ESX.OPN;
using LabVariable = Com.ValmeRix.Timing.Lab.Project.ProjectItems.LabProjectVariable;
using Xunit;

namespace Tests
{
    // The Timing Lab API (027) and the OPN and report client (031).
    public class LabTests
    {
        static int Free_Port()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        // D3 Timing Lab: a project of every kind of script item (its variables, array values, instruments, boards,
        // loops and conditionals) saves and opens again whole.
        [Fact]
        public void Lab_project_saves_and_opens_again()
        {
            var project = Com.ValmeRix.Timing.Lab.Project.LabProject.CreateExample();
            string file = System.IO.Path.GetTempFileName();
            try
            {
                project.Save(file, false);
                var back = Com.ValmeRix.Timing.Lab.Project.LabProject.Load(file, Com.ValmeRix.Timing.Misc.EncryptionMode.Plain);
                Assert.Equal(3, ((A.THK)back.Variables[2].Value).Count);
                Assert.Equal(project.Save_To_String(), back.Save_To_String());
            }
            finally { System.IO.File.Delete(file); }
        }

        // D3 Timing Lab: an Int64 array variable holding 64-bit numbers, and a UInt64 one holding
        // unsigned 64-bit numbers, write into the generated script instead of being refused.
        [Fact]
        public void Lab_64_bit_array_variables_write_into_the_script()
        {
            var project = new Com.ValmeRix.Timing.Lab.Project.LabProject();
            project.Variables.Add(new LabVariable { Dimension = LabVariable.DimensionID.Array, Type = LabVariable.TypeID.Int64, Name = "counts", Value = new A.THK(new long[] { 5000000000L, -7L }) });
            project.Variables.Add(new LabVariable { Dimension = LabVariable.DimensionID.Array, Type = LabVariable.TypeID.UInt64, Name = "codes", Value = new A.THK(new ulong[] { 6000000000UL }) });
            Assert.Null(Record.Exception(() => project.GenerateCode("Sweep")));
        }

        // D3 Timing Lab: a script's source holds its imports, its module name and its code in Main.
        [Fact]
        public void Lab_script_source_holds_the_code()
        {
            string source = Com.ValmeRix.Timing.Lab.Scripting.ScriptEngine.BuildSource(new[] { "System.Linq" }, "Script", "Console.WriteLine(1)");
            Assert.Contains("Imports System.Linq\n", source);
            Assert.Contains("Public Module Script\n    Public Sub Main()\nConsole.WriteLine(1)\n", source);
        }

        // OPN: the client reaches the service named by the endpoint setting; a login is answered,
        // an OPN is reserved, its file uploaded and the order taken.
        [Fact]
        public void Opn_order_goes_through_the_service_the_endpoint_setting_names()
        {
            string url = "http://localhost:" + Free_Port() + "/HI5";
            HI5StandInService service;
            ServiceHost host = HI5StandInService.Start(new Uri(url), out service);
            string saved = OPNService.Endpoint_Override;
            try
            {
                OPNService.Endpoint_Override = url;
                OPNService opn = new OPNService(ServerType.Production);

                AccountInfoResponse account = opn.GetAccountInfoAsync(new AccountInfoRequest { User_Login = "ann@example.com", User_Password = "pw" }).Result;
                Assert.Equal(LoginResultCode.Valid, account.Login_Result);
                Assert.Equal(LoginResultCode.UnknownEmail, opn.GetAccountInfoAsync(new AccountInfoRequest { User_Login = "ann", User_Password = "pw" }).Result.Login_Result);

                string id = opn.ReserveOPNIDAsync(new ReserveOPNIDRequest { User_Login = "ann@example.com", User_Password = "pw", Device_Grade = "A" }).Result;
                opn.UploadFileAsync(new UploadFileRequest { User_Login = "ann@example.com", User_Password = "pw", OPN = id, OPN_Revision = 1, File_Type = FileID.PTE, File_Contents = new byte[] { 1, 2, 3 } }).Wait();
                opn.SubmitOPNOrderAsync(new SubmitOPNRequest { User_Login = "ann@example.com", User_Password = "pw", OPN = id, OPN_Revision = 1 }).Wait();
                Assert.Equal(id, Assert.Single(service.Orders).OPN);

                // An order whose files never came is refused, and the refusal reaches the caller.
                Assert.ThrowsAny<Exception>(() => opn.SubmitOPNOrderAsync(new SubmitOPNRequest { User_Login = "ann@example.com", User_Password = "pw", OPN = id, OPN_Revision = 2 }).Wait());
                Assert.Single(service.Orders);
            }
            finally
            {
                OPNService.Endpoint_Override = saved;
                host.Close();
            }
        }

        // OPN: a call to a service that does not answer fails to the caller.
        [Fact]
        public void Opn_call_to_a_service_that_is_not_there_fails()
        {
            string saved = OPNService.Endpoint_Override;
            try
            {
                OPNService.Endpoint_Override = "http://localhost:" + Free_Port() + "/HI5";
                AggregateException failure = Assert.Throws<AggregateException>(() => new OPNService(ServerType.Production).GetAccountInfoAsync(new AccountInfoRequest { User_Login = "ann@example.com", User_Password = "pw" }).Wait());
                Assert.IsAssignableFrom<CommunicationException>(failure.GetBaseException());
            }
            finally
            {
                OPNService.Endpoint_Override = saved;
            }
        }
    }
}
