/*
 * Keeps a queue of T messages on disk, one .message file per message, in a directory that several
 * threads or processes may share. Enqueue serializes a message to a new file named from
 * DateUtil.Sortable() and a GUID. Read takes the first file in sorted name order and, when
 * removing, deletes it or moves it into a dequeued_messages subfolder. Both operations run between
 * Acquire_Mutex and Release_Mutex, which treat the existence of mutex.txt in the queue directory
 * as the lock.
 */
using System;
using System.IO;

namespace A {
    public class PersistentQueue<T> where T : class {
        // Throws an exception if this takes too long
        public int Mutex_Timeout = 5000; //milliseconds

        private string queue_directory;

        private bool archive_dequeued_messages;

        private DZ<T> serializer;

        // The path to the mutex file
        private string mutex_path;

        private static string message_pattern;

        private static string archive_folder_name;

        private static string mutex_file_name;

        private string archive_directory;

        public PersistentQueue(string directory, bool create_directory, bool archive) {
            this.Queue_Directory = directory;
            this.Archive_Dequeued_Messages = archive;
            if (!Directory.Exists(directory)) {
                if (create_directory)
                    Directory.CreateDirectory(directory);
                else {
                    // When the directory is missing and create_directory is false, construction
                    // throws IO instead of creating it.
                    throw new IO("No such directory:  {0}", directory);
                }
            }

            if (archive) {
                // Read lists only *.message files at the top level of the queue directory, so
                // files moved here are not seen again.
                archive_directory = Path.Combine(directory, @"dequeued_messages");
                if (!Directory.Exists(archive_directory))
                    Directory.CreateDirectory(archive_directory);
            }

            mutex_path = Path.Combine(directory, @"mutex.txt");
            serializer = new DZ<T>(false);
        }

        public string Queue_Directory {
            get {
                return queue_directory;
            }
            private set {
                queue_directory = value;
            }
        }

        public bool Archive_Dequeued_Messages {
            get {
                return archive_dequeued_messages;
            }
            private set {
                archive_dequeued_messages = value;
            }
        }

        public void Enqueue(T message) {
            Acquire_Mutex();
            // Every name starts with "Message_" followed by DateUtil.Sortable(), so sorting names
            // in Read orders messages by that text; the GUID decides ties and prevents collisions.
            string path = Path.Combine(this.Queue_Directory, "Message_" + DateUtil.Sortable() + "_" + Guid.NewGuid().ToString() + ".message");
            try {
                serializer.I(message, path);
                return;

            } catch {
                // The path is passed to FileTools.J and the exception is rethrown; the finally
                // block still frees the mutex.
                FileTools.J(path);
                throw;
            } finally {
                Release_Mutex();
            }

        }

        public T Dequeue() {
            return Read(true);

        }
        public T Peek () {
           return Read(false);
        }
        public T Read ( bool remove) {
            Acquire_Mutex();
            try {
                string[] files = Directory.GetFiles(Queue_Directory, @"*.message");
                if (files.Length == 0) {
                    // An empty queue returns null rather than throwing.
                    return default(T);
                }
                Array.Sort(files);
                string file = files[0];
                T message = serializer.P(file);
                if (remove) {
                    try {
                        if (Archive_Dequeued_Messages) {
                            string archived = Path.Combine(archive_directory, Path.GetFileName(file));
                            // File.Move throws when the target exists; the archive path goes to
                            // FileTools.J just before the move.
                            FileTools.J(archived);
                            File.Move(file, archived);
                        } else {
                            File.Delete(file);
                        }
                    }
                    catch (Exception ex) {
                        // A failed move or delete is wrapped and thrown, so the message that was
                        // just read is not returned to the caller.
                        throw new Exception ("Trouble deleting: ", ex);
                    }
                }
                return message;
            }
            finally {
                Release_Mutex();
            }
        }




        private void Acquire_Mutex() {
         DateTime dt = DateTime.Now;

            while (true) {
            // Polls every 100 ms while the mutex file exists and throws once Mutex_Timeout has
            // passed since the start.
            while (File.Exists(mutex_path)) {
               if ( DateTime.Now.Subtract(dt).TotalMilliseconds > Mutex_Timeout)
                    throw new Exception("Trouble acquiring mutex T0E");

                System.Threading.Thread.Sleep(100);
            }

            try {
                // Another caller can create the file between the wait loop and this line;
                // CreateNew then throws IOException, and the outer loop goes back to waiting.
                using (FileStream fs = new FileStream(mutex_path, FileMode.CreateNew, FileAccess.Write, FileShare.None))
                using (StreamWriter w = new StreamWriter(fs))
                    w.Write(TextFunctions.Format("QUEUED AT {0:s} by thread id {1}", DateTime.Now, System.Threading.Thread.CurrentThread.ManagedThreadId));
                return;
            } catch (IOException) {
               if ( DateTime.Now.Subtract(dt).TotalMilliseconds > Mutex_Timeout)
                    throw new Exception("Trouble acquiring mutex T0E");

                System.Threading.Thread.Sleep(100);
            }
            }
        }

        private void Release_Mutex() {
            // Deletes the mutex file without checking who created it, so it belongs only after a
            // successful Acquire_Mutex.
            if ( File.Exists(mutex_path))
                File.Delete(mutex_path);
        }

    }



}
