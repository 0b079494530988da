/*
 * Picked carries a chosen value with an optional reason. If returns a Picked only when its
 * condition is true, else null. First scans flat triples and returns the first match, or null when
 * no condition holds.
 */
using System;
using System.Collections.Concurrent;
using System.Linq.Expressions;
using Com.ValmeRix.Timing.Misc;
using Newtonsoft.Json;


namespace A
{
	public class Picked<T> : EY
	{
		public T						Value				{ get; private set; }
		public string					Reason				{ get; private set; }

		public Picked						( T									v
                                            , string                            s	= null
                                            )
		{
			Value	= v;
			Reason	= s;
		}

		/// <summary>
		/// EY callers see the value as a plain object.
		/// </summary>
		object EY.Q
		{
			get { return Value; }
		}
	}


	public static class Pick
	{
		public static Picked<T>		If<T>				( bool								a
                                                    , T                                 v
                                                    , string                            s	= null
                                                    )
		{
			return a ? new Picked<T>(v,s) : null;
		}




		/// <summary>
		/// This overload calls v only when a is true, so the value is built only when it is picked.
		/// </summary>
		public static Picked<T>		If<T>				( bool								a
                                                    , Func<T>                           v
                                                    , string                            s	= null
                                                    )
		{
			return a ? new Picked<T>(v(),s) : null;
		}

		public static Picked<T>		First<T>			( params object[]                   c		
                                                    )
		{
			// Arguments come as triples: a bool condition, a value or Func<T>, and a string
			// reason. First<int>(false, 1, "a", true, 2, "b") skips the first triple and returns 2
			// with reason "b".
			if ( c.Length % 3 != 0 ) throw new Exception ( LN.H( 12250 ) );

			for (int i=0;i<c.Length;i+=3)
			{
				if ((bool)c[i] )
				{
					T v;
					var o = c[i+1];
					// A Func<T> in the value slot runs only for the first true condition. Any
					// other object is cast straight to T, and an object of another type throws
					// InvalidCastException.
					var f = o as Func<T>;
					if (f != null )
					{
						v  = f();
					}
					else
					{
						v  = (T)c[i+1];
					}
					var s = (string)c[i+2];
					return new Picked<T>(v,s);
				}
			}

			return null;
		}
	}
}
