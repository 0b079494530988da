/*
 * Gives every caller the same instance of T, created inside a dedicated AppDomain whose name is
 * Domain_For_ followed by T's full name. Instance caches the unwrapped object in a static field.
 * On first use it runs between DomainLock.FZ and, in a finally block, DomainLock.KZ, finds or
 * creates the domain, and reuses an object already stored in the domain's data under T's full name
 * before creating a new one.
 */
namespace A {
	using System;

public class AppDomainSingleton <T> : MarshalByRefObject {
	protected AppDomainSingleton () {
	}
	static AppDomainSingleton () {
		App_Domain_Name = "Domain_For_" + typeof (T).FullName;
		DomainLock = new NamedMutex (App_Domain_Name);
	}
	private static string appDomainName;
	public static string App_Domain_Name { get {
		return appDomainName;
		}
		private set {
			appDomainName = value;
		}
	}
	/// <summary>
	/// A null lease keeps the remoted instance from expiring by lease.
	/// </summary>
	public override object InitializeLifetimeService () {
		return null;
	}
	private static T instance;
	public static T Instance { get {
		if (instance != null) {
			return instance;
		}
		DomainLock.FZ ();
		try {
			AppDomain domain = IBL.XF (App_Domain_Name);
			if (domain == null) {
				domain = AppDomain.CreateDomain (App_Domain_Name);
				domain.InitializeLifetimeService ();
			}
			var type = typeof (T);
			instance = (T) domain.GetData (type.FullName);
			if (instance == null) {
				instance = (T) domain.CreateInstanceAndUnwrap (type.Assembly.FullName, type.FullName);
				domain.SetData (type.FullName, instance);
			}
			return instance;
		} finally {
			DomainLock.KZ ();
		}
		}
	}
	private static NamedMutex DomainLock;
}
}
