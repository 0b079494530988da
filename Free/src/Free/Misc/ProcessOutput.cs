namespace Free.Misc
{
	/// <summary>The stream a process's line came from: WZ standard output, ZZ standard error.</summary>
	public enum ProcessOutputStream
	{
		WZ,
		ZZ,
	}

	/// <summary>Receives each line a process writes (ProcessRunner).</summary>
	public delegate void ProcessOutputCallback(ProcessOutputStream stream, string data);
}

namespace Free.Misc
{
	/// <summary>What an option of the argument definitions takes.</summary>
	public enum OptionValueEnum
	{
		Unknown,
		Mandatory,
		RequiredValue,
		OptionalValue,
		CategorisedValue,
	}
}

namespace Free.Misc
{
	/// <summary>Whether a selection may take an item more than once: WZ without repetition, ZZ with.</summary>
	public enum SelectionRepetition
	{
		WZ,
		ZZ,
	}

	/// <summary>
	/// A collection of selections (combinations, permutations): how many there are, the kind, the
	/// number of items chosen from and the number chosen.
	/// </summary>
	public interface ISelectionCollection<T> : System.Collections.Generic.IEnumerable<System.Collections.Generic.IList<T>>
	{
		long Count { get; }
		SelectionRepetition Type { get; }
		int UpperIndex { get; }
		int LowerIndex { get; }
	}
}

namespace Free.Misc
{
	/// <summary>The arguments known to a command line and their values.</summary>
	public interface IArgument
	{
		ArgumentDefinition[] GetArguments();
		ArgumentValue this[ArgumentDefinition arg] { get; set; }
	}

	/// <summary>Finds an argument's definition by its short or long name.</summary>
	public interface IArgumentDefinitionLookup
	{
		ArgumentDefinition getArgumentDefinition(char arg, bool match_case);
		ArgumentDefinition getArgumentDefinition(string arg, bool match_case);
	}

	/// <summary>The base of a program's usage text (Usage builds its items itself).</summary>
	public class UsageBuilder
	{
	}
}

namespace Free.Misc
{
	/// <summary>
	/// The console screen buffer's state as GetConsoleScreenBufferInfo fills it (Win32 layout):
	/// the buffer size, the cursor position, the text attributes, the window and its largest size.
	/// </summary>
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	public struct ConsoleScreenBufferInfo
	{
		public Coord Size;
		public Coord Cursor_Position;
		public short Attributes;
		public short Window_Left;
		public short Window_Top;
		public short Window_Right;
		public short Window_Bottom;
		public Coord Maximum_Window_Size;
	}
}

namespace A
{
	/// <summary>
	/// Listens to an event of a source without keeping the handler's object alive: StartListening attaches DeliverEvent
	/// to the source, StopListening detaches it. Once the handler's object is collected, or on Dispose, the
	/// listener detaches itself.
	/// </summary>
	public abstract class WeakEventListenerBase<TSource, TArgs> : System.IDisposable where TSource : class where TArgs : System.EventArgs
	{
		TSource source;
		readonly System.WeakReference handler_target;
		readonly System.Reflection.MethodInfo handler_method;
		readonly System.EventHandler<TArgs> static_handler;

		protected WeakEventListenerBase(TSource target, System.EventHandler<TArgs> handler)
		{
			source = target;
			if (handler.Target == null)
				static_handler = handler;
			else
			{
				handler_target = new System.WeakReference(handler.Target);
				handler_method = handler.Method;
			}
			StartListening(target);
		}

		protected abstract void StartListening(TSource target);
		protected abstract void StopListening(TSource target);

		protected void DeliverEvent(object sender, TArgs e)
		{
			if (static_handler != null)
			{
				static_handler(sender, e);
				return;
			}
			object target = handler_target.Target;
			if (target == null)
				Dispose();
			else
				handler_method.Invoke(target, new object[] { sender, e });
		}

		public void Dispose()
		{
			if (source != null)
			{
				StopListening(source);
				source = null;
			}
		}
	}
}

namespace A
{
	/// <summary>A generated invoker of one method signature (DynamicInvoker emits its classes).</summary>
	public interface IMethodInvoker
	{
		object Invoke(object target, object[] args, System.Reflection.MethodInfo method);
	}
}

namespace A
{
	/// <summary>
	/// The stylesheet resources of the XML converters; the resource is missing, so it stands as a
	/// blank placeholder.
	/// </summary>
	public static class XmlConverterStylesheets
	{
		public static readonly string Markdown = "";
	}
}
