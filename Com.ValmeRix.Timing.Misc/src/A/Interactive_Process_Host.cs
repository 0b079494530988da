/*
 * Hosts an instance of T either in-process or inside a worker process that is started on first use
 * of Proxy. Under Cross_Process_Settings.Lock, the Proxy getter finds the worker executable,
 * starts it with a new channel id, and waits for a marker line on its standard output. That line
 * triggers Call_Setup, Create_Instance and Is_Connected, which use reflection on T's static
 * members. Run wraps calls so that a PythonTimeoutException kills the worker, and the next Proxy
 * access then releases the old state and starts again. Launch failures go into Unavailable_Reason,
 * and from then on Proxy throws.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Threading;
using System.IO;
using System.Reflection;

using Com.ValmeRix.Timing.Misc;

namespace A
{
	/// <summary>
	/// Lock serializes every host's Proxy getter across all instances; Use_Cross_Process chooses
	/// in-process or worker-process hosting.
	/// </summary>
	public static class Cross_Process_Settings
	{
		public static string	Exe				;
		public static string	TMP				;

		public static object	Lock				= new object();

		/// <summary>
		/// Cross_Process_Timeout limits Wait_Until_Ready from the moment the launch begins;
		/// Shutdown_Timeout reaches the worker in minutes on its command line.
		/// </summary>
		public static TimeSpan	Cross_Process_Timeout	= TimeSpan.FromSeconds(45);
		public static TimeSpan	Shutdown_Timeout		= TimeSpan.FromMinutes(15);

		public static bool		Use_Cross_Process		= true;
	}

	public abstract class Interactive_Process_Host<T> : IDisposable,KY where T : class, AY, new()
	{
	
		public					string				Source_Dir		{ get; private set; }

		/// <summary>
		/// A non-empty reason marks the host unavailable. This class only ever sets it, so once it
		/// is set every later Proxy access throws.
		/// </summary>
		public bool								Is_Unavailable	{ get { return !string.IsNullOrEmpty( Unavailable_Reason ); } }
		public string							Unavailable_Reason{ get; private set; }

        /// <summary>
        /// Set when a launch begins and cleared by Release. While it has a value, Proxy waits for
        /// readiness instead of launching a second worker.
        /// </summary>
        private Nullable<DateTime>                   Started_At;
		private bool							Is_Ready;
		private bool							Disposed;



		protected Interactive_Process_Host			() { }



		private T								Inst;
		private Process							Worker;
		private Action							On_Ready;


		protected 		T							Proxy
		{
				get
				{
					lock (Cross_Process_Settings.Lock)
					{
						// A worker that has exited, for example one killed by Run on timeout, is
						// released here so the code below starts a fresh one.
						if (Worker?.HasExited ?? false)
							Release();

						if(Is_Unavailable) throw new Exception(Unavailable_Reason);

						if (Inst==null)
						{
							// In-process path: Call_Setup gets a new channel id and true, then T
							// is created and given Source_Dir with no worker involved.
							if (!Cross_Process_Settings.Use_Cross_Process)
							{
								Call_Setup( New_Channel_Id(), true );

								var inst	= Create_Instance();

								inst.P( Source_Dir );
								Inst	= inst;

								On_Ready?.Invoke();

								return Inst;	
							}

							if (Started_At.HasValue)
							{
								Wait_Until_Ready();
								return Inst;
							}
							else
							{
								try
								{
									Started_At		= DateTime.UtcNow;

									// Search order for the executable: TMP, then the directories
									// of the entry, executing and T's assemblies, then a path
									// under QB.Repo_Top_Dir. The first directory that contains the
									// file wins.
									var d = new List<string>();
									d.Add ( Cross_Process_Settings.TMP );
									{
										// If an assembly's location can't be read, the error is
										// logged and that directory is left out of the search.
										Action<Assembly> a = x =>{ if (x!=null)
										                           {
										                           	try
										                           	{d.Add(new FileInfo(x.Location).DirectoryName);}
										                           	catch(Exception e)
										                           	{Log.P(e,LN.H(14352),x);}
										                           } } ;
										a ( Assembly.GetEntryAssembly() );
										a ( Assembly.GetExecutingAssembly() );
										a ( GetType().Assembly );
									}

									d.Add( QB.Repo_Top_Dir + LN.H(13056) );
									var ep	= LN.H(13133);
									string p = null;

									foreach ( var _d0 in d )
									{
										var _d = _d0;
										// Null or empty entries, such as an unset TMP, are skipped
										// before Path.Combine.
										if ( string.IsNullOrEmpty( _d ) ) continue;

										var t	= Path.Combine(_d,ep);

										if (File.Exists( t ) )
										{
											p = t;
											break;
										}
									}

									// The message lists every directory that was searched.
									if (string.IsNullOrEmpty( p ) ) throw new Exception( ep + LN.H(13178) + YV.J( (IEnumerable)d, LN.H(12245) ) );



									// A fresh GUID for each launch. It goes to the worker in its
									// arguments and to Call_Setup once the worker reports ready.
									var channel		= New_Channel_Id();




									Worker								= new Process();
		    						Worker.StartInfo.FileName 			= p;
		    						Worker.StartInfo.Arguments			= LN.H(568) + RY.E + LN.H(13277) + channel + LN.H(4733) + Cross_Process_Settings.Shutdown_Timeout.TotalMinutes.ToString() + LN.H(13282) + typeof(T).AssemblyQualifiedName + LN.H(568);
		    						  

									Worker.StartInfo.UseShellExecute        = false;
									Worker.StartInfo.RedirectStandardOutput = true;
	    							


		    						// Runs on another thread for each output line. On the marker
		    						// line it connects, checks Is_Connected and initializes Inst,
		    						// then sets Is_Ready, which releases Wait_Until_Ready. A
		    						// failure sets Unavailable_Reason instead, and the waiting
		    						// getter then throws.
		    						Worker.OutputDataReceived+=(s,e) =>
															{
																if (e?.Data?.Contains(LN.H(14482)) ?? false)
																{
																	try
																	{
																		Call_Setup(channel,false);

																		Inst		= Create_Instance();
																		if ( !Is_Connected() ) throw new Exception(LN.H(14519));

																		Inst.P(Source_Dir);
																		Is_Ready= true;
																	}
																	catch(Exception x)
																	{
																		Log.P(x,LN.H(14566));
																		Unavailable_Reason = LN.H(14645)+Source_Dir+LN.H(14099)+QB.YX(x);
																	}
																}
															};






		    						Log.O(LN.H(13287),Worker.StartInfo.FileName,Worker.StartInfo.Arguments);





		    						Worker.Start();

									// BeginOutputReadLine is valid only after Start; without it no
									// OutputDataReceived events fire.
									Worker.BeginOutputReadLine();




									// This wait still holds Cross_Process_Settings.Lock, so other
									// Proxy callers on any host block until this start finishes.
									Wait_Until_Ready();
									Log.O(LN.H(13334));

									On_Ready?.Invoke();


								}
								catch (Exception e)
								{
									// Any launch failure records its reason and rethrows with it,
									// so this call and all later Proxy calls fail with the same
									// text.
									Log.P(e,LN.H(13353));
									{Unavailable_Reason = LN.H(13422)+QB.YX(e);}
	    							throw new Exception(Unavailable_Reason);
								}
							} // else
						} // Inst==null

						return Inst;		
					} // lock
				} // get
		} // property


	  	/// <summary>
	  	/// Stores the FileTools.U result for s as Source_Dir, which is handed to T's P on
	  	/// initialization. Keeps a as the callback run after each successful start.
	  	/// </summary>
	  	protected void Setup(string s,Action a)
		{
			s	= FileTools.U( Environment.CurrentDirectory, s );
			Source_Dir	= s;
			On_Ready	= a;
		}

		/// <summary>
		/// Polls every 100 ms. It throws as soon as a reason is set, or once Cross_Process_Timeout
		/// (45 s by default) has passed since Started_At.
		/// </summary>
		private void Wait_Until_Ready()
		{
			while( !Is_Ready )
			{
				if(Is_Unavailable)
					throw new Exception(Unavailable_Reason);

				if (Started_At.HasValue )
				{
					if ( DateTime.UtcNow.Subtract(Started_At.Value) > Cross_Process_Settings.Cross_Process_Timeout )
						throw new Exception(LN.H(13513));
				}

				Thread.Sleep(100);
			}
		}

		/// <summary>
		/// Runs its work once: the worker is killed and released, and if Kill throws, the error is
		/// logged and Release still runs. Disposed makes later calls do nothing.
		/// </summary>
		protected virtual void 			Dispose				(bool x)
		{
			lock (this)
			{
				if(!Disposed)
				{
					if (Worker!=null)
					{	
						Log.O(LN.H(13665));
						try
						{
							Worker.Kill();


							Release();
							
							Log.O(LN.H(13750));
						}
						catch(Exception z) {Log.O(LN.H(13773)+QB.YX(z));Release();}
					}

					Disposed = true;
				}
			}
		}

		~Interactive_Process_Host()				{Dispose(false);}

		public void					Dispose()		{Dispose(true);}

		/// <summary>
		/// Clears all per-launch state so the next Proxy access starts over; a failure inside
		/// Process.Dispose is only logged.
		/// </summary>
		private void Release()
		{
			try
			{
				Worker?.Dispose();
			}
			catch(Exception w)
			{
				Log.P(w,LN.H(13800));
			}

			Worker	= null;

			Started_At = null;
			Is_Ready	= false;

			Inst= null;
		}


		protected E 			Run				<E>	( Func<E> 	 a
                                                  )
		{
			return Run(LN.H(12754),a);
		}

		/// <summary>
		/// Logs s and runs a. On PythonTimeoutException it kills the worker, so the next Proxy
		/// access restarts it, and throws a new exception holding s and the timeout message; other
		/// exceptions pass through unchanged.
		/// </summary>
		protected E 			Run 			<E>	( string	 s
                                                 , Func<E> 	 a
                                                 )
		{
			try
			{
				Log.O(LN.H(13893)+s);

				return a();
			}
			catch(PythonTimeoutException x)
			{
				Log.O(LN.H(13918)+s);


				try
				{
					Worker?.Kill();
				}
				catch(Exception e)
				{
					Log.I(LN.H(14035)+QB.YX(e));
				}

				throw new Exception( LN.H(14070) + s + LN.H(14099) + x.Message );
			}
		}

	  	protected void 			Run				( 	 Action	 	 a
                                                  )
		{
			Run(LN.H(12890),a);
		}

		protected void 			Run				( 	string	 	 s
                                                  , 	Action		 a
                                                  )
		{
			// Wraps the action as a Func<bool> so both kinds share one timeout path; the false
			// result is thrown away.
			Run(s,new Func<bool>(()=>{a();return false;}));
		}








		/// <summary>
		/// Invokes T's public static (string, bool) method named by LN.H(14104) with the channel id
		/// and f, which is true from the in-process path and false from the worker's ready handler.
		/// If T lacks the method, NotSupportedException is thrown.
		/// </summary>
		private void 			Call_Setup		( 	   string	 s
                                                 ,		bool	 f
		                                         )
		{
            var a		= typeof(T);

            var m		= a.GetMethod( LN.H(14104)
							     , BindingFlags.Public
							     | BindingFlags.FlattenHierarchy
							     | BindingFlags.Static
							     , null
							     , new Type[] { typeof(string), typeof(bool) }
							     , null
							     );

            if (  m == null )
            {
                throw new NotSupportedException( a.FullName + LN.H(14123)); 
            }

            m.Invoke( null
					, new object[]
    				  { s
					  , f
					  }
					);

		}


		/// <summary>
		/// Invokes T's public static method named by LN.H(14220) with one argument, an empty
		/// object[], and casts the result to T.
		/// </summary>
		private T 				Create_Instance	( 
                                                  )
		{
			var a		= typeof(T);

			var m		= a.GetMethod( LN.H(14220)
							   , BindingFlags.Public
							   | BindingFlags.FlattenHierarchy
							   | BindingFlags.Static
							   );

            if (  m == null )
            {
                throw new NotSupportedException( a.FullName + LN.H(14237)); 
            }

		            return (T)m.Invoke( null

							       , new object[]
								       {    new object[] {}
							       	   	   }
							       );		
		}


		/// <summary>
		/// Reads T's public static property named by LN.H(14286) as a bool; false makes the ready
		/// handler fail the start.
		/// </summary>
		private bool 			Is_Connected	( 
                                                  )
		{
		var a		= typeof(T);

		var m		= a.GetProperty( LN.H(14286)
							 , BindingFlags.Public
							 | BindingFlags.FlattenHierarchy
							 | BindingFlags.Static
							 );

		if (  m == null )
		{
            throw new NotSupportedException( a.FullName + LN.H(14305)); 
		}


		return (bool)m.GetValue( null );
		}

		private string 			New_Channel_Id	(
											    )
		{
			return Guid.NewGuid().ToString();
		}
	}

}
