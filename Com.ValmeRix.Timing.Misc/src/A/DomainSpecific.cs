/*
 * Provides one instance of T per process, created inside a separate application domain named after
 * T. The static constructor builds that name and the guard object. The Instance getter first
 * returns the cached static field. Otherwise, between domain_locker's Q and U calls, it finds or
 * creates the domain, then looks up or creates the object there. The object is also stored as
 * domain data so later lookups reuse it.
 */
using System;

using System.Runtime.Serialization.Formatters;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting.Messaging;

namespace A {
    /// <summary>
    /// Static fields exist per closed generic type, so each T gets its own name, guard and cached
    /// instance.
    /// </summary>
    public class DomainSpecific<T> : MarshalByRefObject {

        // **********
        // private section
        // **********

        // the global name of the appdomain
        private static string app_domain_name;

        // the singleton instance
        private static T instance;

        // guards the creation of the app domain and the instance
        private static IG domain_locker;


        // **********
        // protected section
        // **********

        // Hide the default constructor so that only the static Instance property will allow access to an instance of the singleton object
        protected DomainSpecific() { }

        static DomainSpecific() {
            // For a T named Foo.Bar this gives FormsAppDomain/Foo.Bar.
            App_Domain_Name = @"FormsAppDomain" + @"/" + typeof(T).FullName;
            domain_locker = new IG(App_Domain_Name);
        }


        // The name of the app domain that holds the instance
        public static string App_Domain_Name
        {
            get { return app_domain_name; }
            private set { app_domain_name = value; }
        }

        public static T Instance { 

            get {

                // If it was setup already, then just give back the instance we already have
                if (instance != null)
                    return instance;

                // The rest of this only gets called the first time we instantiate this singleton type (until the process dies)
                // Create a mutex so this code can be inited only by the first thread to do so

                var locker = domain_locker.Q();

                try {

                    // Find or create the app domain
                    var app_domain = QB.AE(App_Domain_Name);
                    // When QB.AE returns null, a new domain is created under the same name.
                    if (app_domain == null) {
                        app_domain = AppDomain.CreateDomain(App_Domain_Name);
                        var kk = app_domain.InitializeLifetimeService();
                    }

                    var tt = typeof(T);

                    // Assemblies do NOT get loaded into an appdomain twice.
                    // Ergo, if an application is not restarted, changes in the assembly will be kept and not reloaded into
                    // the appdomain.  Restarting the application forces a recreation.
                    instance = (T)app_domain.GetData(tt.FullName);

                    // If not, then create an instance of the type in the AppDomain
                    if (instance == null) {

                        // create an instance and thus a proxy
                        instance = (T)app_domain.CreateInstanceAndUnwrap(
                            tt.Assembly.FullName, tt.FullName);

                        // store the reference as property of the app domain
                        app_domain.SetData(tt.FullName, instance);

                    }

                    return instance;
                }
                finally {
                    // Runs even if domain or instance creation throws, so U is always called after
                    // Q.
                    domain_locker.U();
                }

            }

        }

        /// <summary>
        /// A null lease keeps remoted instances from expiring, so references held in the static
        /// field stay usable.
        /// </summary>
        public override object InitializeLifetimeService() {
            return null;
        }

    }
}
