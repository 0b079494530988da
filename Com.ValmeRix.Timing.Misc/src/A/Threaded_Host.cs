/*
 * Runs a subclass's work on one dedicated background thread when cross-process mode is on, or
 * directly on the caller's thread otherwise. P stores the directory, starts the thread, and
 * through Run adds search paths and calls Load. Run hands each delegate to the thread through
 * Pending and polls Done until a result or error arrives. If Call_Timeout passes first, it throws
 * PythonTimeoutException. Each call gets a fresh token in Current, so a late finish from an older
 * call cannot overwrite a newer call's result.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Threading;
using System.IO;

using Com.ValmeRix.Timing.Misc;



namespace A
{
	public abstract class Threaded_Host<T> : NU<T>,AY
		where T:MarshalByRefObject,new()
	{
         public        DateTime  Time_Last_Used					{ get; private set; } = DateTime.UtcNow;
	    public        TimeSpan  Call_Timeout						{ get; set; }		  = TimeSpan.FromSeconds(60);
								


		private Thread					Worker;

		private Action					Pending;
		private Exception				Error;
		private object					Result;
		private bool					Done;
		private string					Dir;
		private readonly object			Sync	= new object();
		private object					Current;

		protected abstract void			Load();

		protected Threaded_Host()
		{}

		public void 					P								( string					 d
										)
		{
			Dir	= d;

			Log.O(LN.H(12346),d);

			if (!Cross_Process_Settings.Use_Cross_Process)
			{
				// In-process mode is refused when FG.EX is true.
				if (FG.EX)
				{
					throw new Exception(LN.H(12421));
				}
			}



			if (Cross_Process_Settings.Use_Cross_Process)
			{
				Start_Worker();
				Run(LN.H(12731),Add_Paths);
			}
			else
			{
				Run(LN.H(12731),Add_Paths);
			}

		} // func

		private Exception 				Wrap							( Exception				 z
										)
		{

				var r = new Exception(QB.YX(z));

			return r;
		}



	  	protected E 					Run					<E>			( Func<E> 	 a
                                                      	  )
		{
			return Run(LN.H(12754),a);
		}

		protected E 					Run 				<E>			( string	 	 s
                                                 		 , Func<E> 	 a
                                                 		 )
		{
			if (!Cross_Process_Settings.Use_Cross_Process)
				return a();



			// Only one call is in flight per host, because Pending, Result, Error and Done hold a
			// single call's state.
			lock (this)
			{
				try
				{

					Log.O(LN.H(12781),s);
					Time_Last_Used = DateTime.UtcNow;


					var c = new object();
					lock (Sync)
					{
						Current	= c;
					Done		= false;
					Error		= null;
						Result	= default(E);
					}

					// Exceptions from a are captured and rethrown on the caller's thread. Results
					// are written only while Current still equals c, that is, while no newer call
					// has started.
					Pending		= () =>{E r = default(E); Exception z = null;
									try {r = a();}
									catch(Exception x){z=x;}
									lock (Sync)
									{
										if (Current != c) return;
										Result	= r;
										Error	= z;
									Done	= true;
									Pending	= null;
									}
								   };


				
					var t = new AZ();
					t.Start();

					// Waits in 1 ms steps. With the default 60 s Call_Timeout, a call still
					// running after a minute throws PythonTimeoutException while the worker thread
					// keeps executing it.
					while(!Done)
					{
						if (t.Elapsed > Call_Timeout)
							throw new PythonTimeoutException(string.Format(LN.H(12804),Call_Timeout.TotalSeconds));

						Thread.Sleep(1);
					}



					if (Error!=null)
						throw Error;

					return (E)Result;

				}
				catch(PythonTimeoutException e)
				{
					// Clearing Pending stops a delegate that the worker has not yet picked up from
					// ever running.
					Pending	= null;
					Log.P(e);
					throw e;
				}
				catch(Exception e)
				{
					Pending	= null;
					Log.P(e);
					throw Wrap(e);
				}
				finally
				{
					Log.O(LN.H(12867),s);
				}
			}

		} // func

		protected void 					Run						(	Action		 a
                                                      		 	)
		{
			Run(LN.H(12890),a);
		}

		protected void 					Run						( string	 	 s
                                                 		 , Action		 a
		                                                 )
		{
			Run(s,new Func<bool>(()=>{a();return false;}));
		}

		#region cross process
		private void Worker_Loop()
		{
			Log.O(LN.H(12921));

			// The thread never ends; it is a background thread, so it does not keep the process
			// alive after work is finished.
			while(true)
			{
				// Interlocked.Exchange takes and clears the delegate in one step, so each delegate
				// runs at most once.
				var p = Interlocked.Exchange(ref Pending, null);
				if (p!=null)
				{
					Log.O(LN.H(12978));
					p();
				}
			
				Thread.Sleep(1);
			}
		}

		private void Start_Worker()
		{
			// Starts at most one worker thread per host.
			if (Worker != null)
				return;
			Worker = new Thread(Worker_Loop) { IsBackground = true };
			Worker.Start();

		}


		private void Add_Paths()
		{
			// Adds Dir and four paths under it to RY.H, then calls RY.K and Load. It is reached
			// through Run, so in cross-process mode it executes on the worker thread.
			RY.H.AddRange
				( new string[]
      				{Dir       
					,Path.Combine(Dir,LN.H(12993))
					,Path.Combine(Dir,LN.H(12993),LN.H(12993))
					,Path.Combine(Dir,LN.H(12993),LN.H(12993),LN.H(12998))
					,Path.Combine(Dir,LN.H(12993),LN.H(12993),LN.H(13029))
					} );

			RY.K();


			Load();
		}
		#endregion


	} // class

}
