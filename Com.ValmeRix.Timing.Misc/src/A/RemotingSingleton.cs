/*
 * Gives each type T one shared instance across processes on the same machine through .NET Remoting
 * over IPC. When the ZZ.AZ(0) check in Instance succeeds, this process hosts the object and
 * publishes it on a named IPC channel; otherwise it connects to the host through a proxy. State
 * for each type lives in an SFL entry that Configuration looks up. Choosing a role and setting up
 * the channel run between AcquireLock and ReleaseLock.
 */
namespace A {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Runtime.Remoting;
	using System.Runtime.Remoting.Channels;
	using System.Runtime.Remoting.Channels.Ipc;

public class RemotingSingleton <T> : MarshalByRefObject where T : MarshalByRefObject, new () {
	protected RemotingSingleton () {
	}
	/// <summary>
	/// Each closed RemotingSingleton&lt;T&gt; has its own static dictionaries, so these hold at
	/// most the entry for typeof(T).
	/// </summary>
	private static Dictionary <Type, string> NameSuffixes = new Dictionary <Type, string> ();
	private static Dictionary <Type, bool> NoRemoting = new Dictionary <Type, bool> ();
	/// <summary>
	/// The lookup key is T's full name, prefixed by the Configure suffix and "_" when one is set;
	/// for suffix "A2" and type N.Svc the key is "A2_N.Svc". The entry is created on first access
	/// with the no-remoting flag known at that moment.
	/// </summary>
	private static SFL Configuration { get {
		Type type = typeof (T);
		var name = type.FullName;
		if (NameSuffixes.ContainsKey (type)) {
			name = NameSuffixes [type] + "_" + name;
		}
		bool noRemoting = ZVK.SZ (NoRemoting, type, false);
		if (!SFL.YZ.ContainsKey (name)) {
			SFL.YZ [name] = new SFL (name, noRemoting);
		}
		return SFL.YZ [name];
		}
	}
	public static void Configure (string additional_remoting_name_uniqueness, bool no_remoting) {
		Type ctorRequired_Type = typeof (T);
		// Configure must run before Configuration is first used, because the suffix and flag only
		// matter when the entry is built.
		if (SFL.YZ.ContainsKey (ctorRequired_Type.FullName)) {
			throw new AGL ("Cannot configure {0} after the instance has been created.", ctorRequired_Type);
		}
		RemotingSingleton<T>.NameSuffixes [ctorRequired_Type] = additional_remoting_name_uniqueness;
		RemotingSingleton<T>.NoRemoting [ctorRequired_Type] = no_remoting;
	}
	public static JUK AcquireLock () {
		return RemotingSingleton<T>.Configuration.AZ.FZ ();
	}
	public static void ReleaseLock () {
		RemotingSingleton<T>.Configuration.AZ.KZ ();
	}
	public static bool Is_Server { get {
		return RemotingSingleton<T>.Configuration.GZ;
	}
	}
	public static bool Is_Client { get {
		return !RemotingSingleton<T>.Configuration.GZ;
	}
	}
	// NOTA BENE: ctor args will apply ONLY for the first call to this method, even if it fails, as subsequent calls return the existing instance when it exists
	public static T Instance (params object[] ctor_args ) {
		// Later calls return the cached object or proxy and ignore ctor_args.
		if (RemotingSingleton<T>.Configuration.WZ != null) {
			return (T) RemotingSingleton<T>.Configuration.WZ;
		}
		// When RZ is set, the object is created in this process with no channel and no lock.
		if (RemotingSingleton<T>.Configuration.RZ) {
			RemotingSingleton<T>.Configuration.WZ = (T) Activator.CreateInstance (typeof (T), ctor_args );
			return (T) RemotingSingleton<T>.Configuration.WZ;
		}
		RemotingSingleton<T>.AcquireLock ();
		try {
			if (RemotingSingleton<T>.Configuration.ZZ.AZ (0)) {
				RemotingSingleton<T>.Configuration.GZ = true;
				EPK.BZ ("{0} hosting remote service", typeof (T));
				var properties = new Hashtable ();
				properties ["name"] = RemotingSingleton<T>.Configuration.KZ;
				properties ["priority"] = RemotingSingleton<T>.Configuration.FZ;
				RemotingSingleton<T>.Configuration.OZ = new IpcChannel (properties, null, null);
				ChannelServices.RegisterChannel (RemotingSingleton<T>.Configuration.OZ, false);
				var service = (T) Activator.CreateInstance (typeof (T), ctor_args);
				RemotingServices.Marshal (service, RemotingSingleton<T>.Configuration.LZ);
				RemotingSingleton<T>.Configuration.WZ = service;
				return service;
			}
			// remote method runner
			RemotingSingleton<T>.Configuration.GZ = false;
			EPK.BZ ("{0} using remote service", typeof (T));
			var clientProperties = new Hashtable ();
			// Client channels get a random GUID name, so they never clash with the host's or
			// another client's channel name.
			clientProperties ["name"] = Guid.NewGuid().ToString();
			clientProperties ["priority"] = RemotingSingleton<T>.Configuration.FZ;
			RemotingSingleton<T>.Configuration.OZ = new IpcChannel (clientProperties, null, null);
			ChannelServices.RegisterChannel (RemotingSingleton<T>.Configuration.OZ, false);
			// GetObject only builds a proxy; no call reaches the host until a method such as Ping
			// is invoked.
			var proxy = (T) Activator.GetObject (typeof (T),
				"ipc://" + RemotingSingleton<T>.Configuration.KZ + "/" + RemotingSingleton<T>.Configuration.LZ);
			RemotingSingleton<T>.Configuration.WZ = proxy;
			return proxy;
		} finally {
			RemotingSingleton<T>.ReleaseLock ();
		}
	}
	public static T Reset (params object[] ctor_args ) {
		RemotingSingleton<T>.AcquireLock ();
		try {
			// Only the hosting side disconnects the marshalled object; a client just drops its
			// proxy.
			if (RemotingSingleton<T>.Configuration.GZ && RemotingSingleton<T>.Configuration.WZ != null)
				RemotingServices.Disconnect ((MarshalByRefObject) RemotingSingleton<T>.Configuration.WZ);
			RemotingSingleton<T>.Configuration.WZ = null;
			if (RemotingSingleton<T>.Configuration.OZ != null)
				ChannelServices.UnregisterChannel (RemotingSingleton<T>.Configuration.OZ);
			// Instance then repeats the host-or-client decision with the new ctor_args.
			return RemotingSingleton<T>.Instance (ctor_args );
		 } finally {
			RemotingSingleton<T>.ReleaseLock ();
		}
	}
	/// <summary>
	/// A null lease keeps the hosted object alive as long as the host process runs, instead of
	/// letting Remoting expire it.
	/// </summary>
	public override object InitializeLifetimeService () {
		return null;
	}
	/// <summary>
	/// Does no work; called through a proxy it makes a round trip to the host, so it fails when the
	/// host cannot be reached.
	/// </summary>
	public void Ping () {
	}
}
}
