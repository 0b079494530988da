/*
 * Stores each message of type T in its own file in a directory, so several threads or processes
 * can share one first-in-first-out queue. Enqueue writes a new file whose name starts with a
 * stamp. Read picks the first file in sorted name order and, when removing, deletes it or moves it
 * into an archive subfolder. Every Enqueue and Read runs between AcquireLockFile and
 * ReleaseLockFile, which use a fixed file in the queue directory as a lock shared across
 * processes.
 */
namespace A {
	using System;
	using System.IO;
	using System.Threading;

public class FileMessageQueue <T> where T : class  {
	public FileMessageQueue (string directory, bool create_directory, bool archive_dequeued) {
		Queue_Directory = directory;
		Archive_Dequeued_Messages = archive_dequeued;
		if (!Directory.Exists (directory)) {
			if (create_directory) {
				Directory.CreateDirectory (directory);
			} else {
				// Without create_directory, a missing directory is an error and is not created.
				throw new AGL ("Directory does not exist and creation not allowed. Directory: {0}", directory);
			}
		}
		if (archive_dequeued) {
			// The archive folder sits inside the queue directory, but Read lists only *.xml files
			// at the top level, so archived files are never read again.
			archiveDirectory = Path.Combine (directory, "Dequeued");
			if (!Directory.Exists (archiveDirectory)) {
				Directory.CreateDirectory (archiveDirectory);
			}
		}
		lockFile = Path.Combine (directory, "900720A7EF2246E7B5B427113EAF660D.fnl");
		serializer = new UYL<T> (false);
	}
	private string queueDirectory;
	public string Queue_Directory { get {
		return queueDirectory;
	}
	private set {
		queueDirectory = value;
		}
	}
	private bool archiveDequeuedMessages;
	public bool Archive_Dequeued_Messages { get {
		return archiveDequeuedMessages;
	}
	private set {
		archiveDequeuedMessages = value;
		}
	}
	public void Enqueue (T message)  {
		AcquireLockFile ();
		// The name starts with the stamp text, so sorting names in Read follows that stamp; the
		// GUID keeps two messages with the same stamp from colliding and only decides order
		// between them.
		string file = Path.Combine(Queue_Directory, "xml_" + DateTimeHelper.ToMillisecondStamp () + "_" + Guid.NewGuid().ToString() + ".xml");
		try {
			serializer.IZ (message, file);
		} catch {
			FileAndStreamHelpers.GZ (file);
			throw;
		} finally {
			ReleaseLockFile ();
		}
	}
	public T Dequeue () {
		return Read (true);
	}
	public T Peek() {
		return Read (false);
	}
	/// <summary>
	/// With the 100 ms sleep in AcquireLockFile, the default 5000 allows about 50 attempts before
	/// it throws.
	/// </summary>
	public int LockTimeoutMilliseconds = 5000;
	public T Read (bool remove) {
		AcquireLockFile ();
		try {
			string[] files = Directory.GetFiles (Queue_Directory, "*.xml");
			if (files.Length == 0) {
				// An empty queue yields null, since T is a class, so both Peek and Dequeue return
				// null rather than throwing.
				return default (T);
			}
			Array.Sort (files);
			string file = files [0];
			T message = serializer.DZ (file);
			if (remove) {
				try {
					if (Archive_Dequeued_Messages) {
						string archived = Path.Combine (archiveDirectory, Path.GetFileName (file));
						// File.Move throws if the target already exists; the archive path is
						// handed to FileAndStreamHelpers.GZ just before the move.
						FileAndStreamHelpers.GZ (archived);
						File.Move (file, archived);
					} else {
						File.Delete (file);
					}
				} catch (Exception e) {
					throw new Exception ("Could not archive dequeued message", e);
				}
			}
			return message;
		} finally {
			ReleaseLockFile ();
		}
	}
	private string lockFile;
	private void AcquireLockFile () {
		var start = DateTime.Now;
		while (true) {
			try {
				// CreateNew throws IOException while the lock file exists, so getting past this
				// line is what takes the lock; nothing here reads back the time and thread id that
				// are written.
				using (var fs = new FileStream (lockFile, FileMode.CreateNew, FileAccess.Write, FileShare.None))
				using (var writer = new StreamWriter (fs)) {
					writer.Write (HYL.GZ ("{0} {1}", DateTime.Now, Thread.CurrentThread.ManagedThreadId));
				}
				return;
			} catch (IOException) {
				if (DateTime.Now.Subtract (start).TotalMilliseconds > LockTimeoutMilliseconds) {
					throw new Exception ("Timeout waiting for lock file to go away");
				}
				Thread.Sleep (100);
			}
		}

	}
	private void ReleaseLockFile () {
		// Deletes the lock file no matter who created it, so it belongs only after a successful
		// AcquireLockFile.
		if (File.Exists (lockFile)) {
			File.Delete (lockFile);
		}
	}
	private UYL<T> serializer;
	private string archiveDirectory;
}
}
