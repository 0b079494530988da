using System;
using System.Threading;

namespace Com.ValmeRix.Misc
{
	/// <summary>
	/// One shared instance of T per process, created on first use; Lock/Release guard the
	/// instance for a sequence of calls (a WriteLock held until disposed or released).
	/// </summary>
	public class Singleton<T> where T : class, new()
	{
		static T instance;
		static readonly object create_lock = new object();
		static readonly ReaderWriterLockSlim rw_lock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

		public static T Instance()
		{
			lock (create_lock)
			{
				if (instance == null)
					instance = new T();
				return instance;
			}
		}

		public class WriteLock : IDisposable
		{
			bool released;
			internal WriteLock() { rw_lock.EnterWriteLock(); }
			public void Dispose()
			{
				if (released) return;
				released = true;
				Release();
			}
		}

		public static WriteLock Lock() => new WriteLock();

		public static void Release()
		{
			if (rw_lock.IsWriteLockHeld)
				rw_lock.ExitWriteLock();
		}
	}
}
