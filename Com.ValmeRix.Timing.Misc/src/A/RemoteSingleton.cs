using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using System.Runtime.Serialization.Formatters;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting.Messaging;
using System.Security.Principal;
using Com.ValmeRix.Timing.Misc;

namespace A {
    // T must be derived from MarshalByRefObject
    public class RemoteSingleton<T> : MarshalByRefObject where T : MarshalByRefObject, new() {

        protected RemoteSingleton() {
        }

        // Configuration parameters
        private static Dictionary<Type, string> remoting_name_uniqueness = new Dictionary<Type, string>();
        private static Dictionary<Type, bool> no_remoting_by_type = new Dictionary<Type, bool>();

        // the static info instance for this type of singleton
        private static UT Info {
            get {
                var type = typeof(T);
                var unique_domain_name = type.FullName;
                if (remoting_name_uniqueness.ContainsKey(type))
                    unique_domain_name = remoting_name_uniqueness[type] + "_" + unique_domain_name;

                var no_remoting = GA.SX(no_remoting_by_type, type, false);

                // Populate the unique info instances
                if (!UT.F.ContainsKey(unique_domain_name)) // *** DO NOT attach the fully qualified domain name to this key : fully qualified domain name is different in the client ***
                    UT.F[unique_domain_name] = new UT(unique_domain_name, no_remoting);
                return UT.F[unique_domain_name];
            }
        }

        // Configuration function
        public static void Configure(string additional_remoting_name_uniqueness, bool no_remoting) {
            var type = typeof(T);
            if (UT.F.ContainsKey(type.FullName))
                throw new IO("The type {0} already has an instance that was generated with calls to the Instance() function, so it is too late to call configure thereafter. Please call Configure() before calling Instance() for the first time.", type);
            remoting_name_uniqueness[type] = additional_remoting_name_uniqueness;
            no_remoting_by_type[type] = no_remoting;
        }

        // locks the mutex that controls access to the singleton server

        public static HE Lock() {
            var locker = Info.K.Q();
            return locker;
        }

        // unlocks the mutex
        public static void Unlock() {
            Info.K.U();
        }



        public static bool Is_Server {
            get {
                return Info.J;
            }
        }

        public static bool Is_Client {
            get {
                return !Info.J;
            }
        }


        public static T Instance(params object[] ctor_args) {

            if (Info.E != null)
                return (T)Info.E;

            // In the case that remotedness was disabled, just allow a local instance to be created and returned
            if (Info.V) {
                Info.E = (T)Activator.CreateInstance(typeof(T), ctor_args);
                return (T)Info.E;
            }

            var locker = Lock();

            try {

                // if this is the first instance, create it
                if (Info.H.K(0)) {

                    // We are now the server
                    Info.J = true;
                    Log.O("Server:  We are the id-{0} singleton server (Instance() created)", typeof(T));

                    // Create the properties we need to configure the channel
                    var values = new Hashtable();
                    values["portName"] = Info.U;
                    values["name"] = Info.Q;
                    // Now create the (own Inter-Process Communications, aka IPC) Channel and remember it
                    Info.T = CreateIPCServerChannelWithSecurity(values);

                    // Register it as the channels that will be used for comm with the clients that call
                    ChannelServices.RegisterChannel((IChannel)Info.T, false);

                    // Create an instance of the singleton
                    var obj = (T)Activator.CreateInstance(typeof(T), ctor_args);

                    // Publish that instance so that the clients can find it on the channel they already know about
                    var objref = RemotingServices.Marshal(obj, Info.L);

                    Info.E = obj;
                    return obj;

                    //We were not the first. Others were already running
                } else {

                    // Set the values that the client needs to create its own channel
                    Info.J = false;
                    Log.O("Server:  We are the id-{0} singleton client (Instance() obtained)", typeof(T));

                    var values = new Hashtable();
                    values["portName"] = Guid.NewGuid().ToString(); // Use a random channel name on the clients so that they have their own channels to avoid confusion
                    values["name"] = Info.Q;

                    // Create our client channel and remember it
                    Info.T = CreateIPCServerChannelWithSecurity(values);

                    // Register it for use
                    ChannelServices.RegisterChannel((IChannel)Info.T, false);

                    // Return a proxy that points to the server's channel and published object
                    var uri = (@"ipc://" + Info.U + "/" + Info.L);
                    var proxy = Activator.GetObject(typeof(T), uri);
                    Info.E = (T)proxy;
                    return (T)proxy;

                }

            } finally {

                // Release the mutex
                Unlock();
            }
        }

        public static T Reset(params object[] ctor_args) {

            var lock_ = Lock();
            try {

                if (Info.J && Info.E != null)
                    RemotingServices.Disconnect((MarshalByRefObject)Info.E);
                Info.E = null;
                if (Info.T != null) {
                    ChannelServices.UnregisterChannel((IChannel)Info.T);
                }

                return Instance(ctor_args);
                
            } finally {
                Unlock();
            }
        }

        // Override this method so that lifetime services of this object never expire
        public override object InitializeLifetimeService() {
            return null;
        }

        public static IpcChannel CreateIPCServerChannelWithSecurity(Hashtable a) {

            // Set the security filters
            // We have to surface event with framework 3.5 that defaults to low security for IPC.

            var formatter_sink = new BinaryServerFormatterSinkProvider();
            formatter_sink.TypeFilterLevel = TypeFilterLevel.Full;

            // Only processes running under the same account may connect to the channel
            var properties = new Hashtable(a);
            if (!properties.ContainsKey("authorizedGroup")) {
                using (var identity = WindowsIdentity.GetCurrent()) {
                    properties["authorizedGroup"] = identity.Name;
                }
            }

            // Create our own channel with the filter levels we want that is also compatible with the serialization format used by RemotingServices.Marshal()
            var c = new IpcChannel(properties, null, formatter_sink);

            return c;
        }

        public void Ping() {

        }

    }
}
