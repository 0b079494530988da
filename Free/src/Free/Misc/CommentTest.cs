/*
 * Console demo that prints the XML returned by CodeCommentLibrary for a type, method, property,
 * event and constructor fetched by reflection. It then reads the static CurrentMethod from several
 * places: an ordinary method, a property getter, both event accessors and the finalizer. Main runs
 * the demo, then forces a collection so that the finalizer's output appears before the exit
 * prompt.
 */
using System;

namespace Free.Misc
{
	/// <summary>
	/// Summary description for Test.
	/// </summary>
	class CommentTest
	{
		public CommentTest()
		{
		}

		/// <summary>
		/// Runs only when the collector finalizes the instance; Main forces that with GC.Collect
		/// and WaitForPendingFinalizers after Run returns.
		/// </summary>
		~CommentTest()
		{
			Console.WriteLine(CodeCommentLibrary.CurrentMethod.WholeDocument.OuterXml);
		}

		[STAThread]
		static void Main(string[] args)
		{
            CommentTest m = new CommentTest();
			m.Run();
			// m is not used after Run, so the object can be collected here, and waiting for
			// pending finalizers makes the destructor print before the prompt.
			GC.Collect();
			GC.WaitForPendingFinalizers();
			Console.WriteLine("Hit Enter to exit.");
			Console.ReadLine();
		}

		public void Run()
		{
			Console.WriteLine(Environment.NewLine + "Get Comments info of Type.");
			Console.WriteLine((new CodeCommentLibrary(typeof(Int32))).WholeDocument.OuterXml);

			Console.WriteLine(Environment.NewLine + "Get Comments info of Method.");
			Console.WriteLine((new CodeCommentLibrary(typeof(System.Collections.Stack).GetMethod("Clear"))).WholeDocument.OuterXml);

			Console.WriteLine(Environment.NewLine + "Get Comments info of Property.");
			Console.WriteLine((new CodeCommentLibrary(typeof(System.Collections.Specialized.NameValueCollection).GetProperty("Keys"))).WholeDocument.OuterXml);
			
			Console.WriteLine(Environment.NewLine + "Get Comments info of Event.");
			Console.WriteLine((new CodeCommentLibrary(typeof(AppDomain).GetEvent("DomainUnload"))).WholeDocument.OuterXml);
			
			Console.WriteLine(Environment.NewLine + "Get Comments info of Constructor.");
			// An empty Type array selects the parameterless constructor.
			Console.WriteLine((new CodeCommentLibrary(typeof(System.EventArgs).GetConstructor(new Type[]{}))).WholeDocument.OuterXml);
		
			Console.WriteLine(Environment.NewLine + "Static Method.");
			Console.WriteLine(CodeCommentLibrary.CurrentMethod.WholeDocument.OuterXml);

			Console.WriteLine(Environment.NewLine + "Property Summary");
			Console.WriteLine(this.CommentedProperty);

			Console.WriteLine(Environment.NewLine + "Event");
			// Adding and removing only run the custom accessors below, which print instead of
			// storing the delegate, so no handler is ever subscribed.
			CommentedEvent += new EventHandler(eh);
            CommentedEvent -= new EventHandler(eh);
		}
		
		public string CommentedProperty
		{
			get 
            {
				return CodeCommentLibrary.CurrentMethod.Summary.InnerText.Trim();
			}
		}
		public event EventHandler CommentedEvent
		{
			add {Console.WriteLine(CodeCommentLibrary.CurrentMethod.Summary.OuterXml);}
			remove {Console.WriteLine(CodeCommentLibrary.CurrentMethod.Param.OuterXml);}
		}
		void eh(object s, EventArgs e)
		{
		}
	}
}
