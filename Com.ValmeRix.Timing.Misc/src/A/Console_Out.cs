/*
 * Write and WriteLine put text on a queue, and one background thread writes it to the console, so
 * callers never wait for console output. Each add pulses Queue_Lock to wake Pump, which waits on
 * that lock while the queue is empty. Flush takes the same lock and drains what is left on the
 * caller's thread.
 */
using System;
using System.Collections;
using System.Linq;

namespace A
{
	public static class Console_Out
	{
		private static System.Collections.Concurrent.BlockingCollection<string>	Queue			= new System.Collections.Concurrent.BlockingCollection<string>();
		private static object													Queue_Lock		= new object();
		
		static Console_Out()
		{
			new System.Threading.Thread(Pump){IsBackground = true}.Start();

		}

        public static void Write( string s )
        {
			Queue.Add(s);
			// The pulse is sent under the lock. Pump checks the queue under that lock before each
			// wait, so an item added while Pump is busy is still found.
			lock(Queue_Lock)
				System.Threading.Monitor.Pulse(Queue_Lock);
        }

        public static void WriteLine( string s )
        {
            Queue.Add ( s + Environment.NewLine );
			lock(Queue_Lock)
				System.Threading.Monitor.Pulse(Queue_Lock);
        }

		private static void Pump()
		{
			while(true)
			{
				string s;
				lock(Queue_Lock)
				{
					while ( !Queue.TryTake(out s) )
						System.Threading.Monitor.Wait(Queue_Lock);
					Console.Write ( s );
				}
			}
		}
	
		public static void Flush()
		{
			string s;
			bool kt = false;
			try
			{

				System.Threading.Monitor.Enter(Queue_Lock, ref kt);
	
				while ( Queue.TryTake(out s) )
				{
					Console.Write(s);
				}
			}
			finally
			{
				if (kt)
					System.Threading.Monitor.Exit(Queue_Lock);
			}

		}

	} // class
} // namespace
