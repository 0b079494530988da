/*
 * Turns T into XML and back through one XmlSerializer per instance, built on first use with or
 * without the extra types FindSubtypes collects. When Password is set, file saves and stream reads
 * go through HAL unless the read rules pick the plain path, while saving to a Stream or TextWriter
 * and the string, byte and TextReader paths never use Password. Save writes the whole result to
 * filename plus ".tmp" before moving it to filename. Stream reads share readLock and subtypeCache,
 * which are static and so shared by all instances of the same closed T. Failures become
 * SerializationException, except that with Ignore_Restore_Error a message IsIgnorableError accepts
 * yields a new T.
 */
using Com.ValmeRix.Timing.Misc;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

namespace A
{
	public class XmlFileSerializer<T> : IXmlFileSerializer<T>
	{
		private string defaultFilename;

		private bool ignoreRestoreError;

		/// <summary>
		/// Consulted only when Password is set and mode is not Plain: a stream whose start holds
		/// the HasEncryptHeader marker is then deserialized directly instead of through HAL.GZ.
		/// </summary>
		public bool CheckHeader;

		public bool IncludeSubtypes;

		private XmlSerializer serializer;

		/// <summary>
		/// Static in a generic class, so each closed T has its own lock and reads of different T do
		/// not share it.
		/// </summary>
		private static object readLock;

		/// <summary>
		/// Only ever keyed by typeof(T) inside its own closed type, so it holds at most one entry,
		/// filled by the first IncludeSubtypes serializer.
		/// </summary>
		private static Dictionary<Type, Type[]> subtypeCache;

		/// <summary>
		/// Null disables filtering; the default accepts every assembly.
		/// </summary>
		public static Func<Assembly, bool> AssemblyFilter;

		/// <summary>
		/// Empty selects the unencrypted paths in Save, Read and ReadText; WriteEncrypted refuses
		/// it.
		/// </summary>
		public string Password = "";

		/// <summary>
		/// TypeName falls back to typeof(T).ToString() only when this is null or empty.
		/// </summary>
		private string typeName = IIL.ZZ(49776);

		public string Default_Filename
		{
			get
			{
				return defaultFilename;
			}
			set
			{
				defaultFilename = value;
			}
		}

		public string TypeName
		{
			get
			{
				if (!string.IsNullOrEmpty(typeName))
				{
					return typeName;
				}
				return typeof(T).ToString();
			}
			set
			{
				typeName = value;
			}
		}

		public bool Ignore_Restore_Error
		{
			get
			{
				return ignoreRestoreError;
			}
			set
			{
				ignoreRestoreError = value;
			}
		}

		public XmlSerializer Serializer
		{
			get
			{
				// Built once and kept, so IncludeSubtypes must be set before the first read or
				// write; later changes do not reach this instance.
				if (serializer == null)
				{
					CreateSerializer();
				}
				return serializer;
			}
		}

		static XmlFileSerializer()
		{
			AssemblyFilter = (Assembly assembly) => true;
			readLock = new object();
			subtypeCache = new Dictionary<Type, Type[]>();
			// Clears these three environment variables once per closed T, before any serializer is
			// built. Their names come from the string table; a blank placeholder entry names no
			// variable and is passed over.
			foreach (string variable in SUK.WZ(new object[] { IIL.ZZ(49713), IIL.ZZ(49734), IIL.ZZ(49753) }))
			{
				if (variable.Length > 0)
					Environment.SetEnvironmentVariable(variable, null);
			}
		}

		public XmlFileSerializer(bool includeSubtypes = false)
		{
			IncludeSubtypes = includeSubtypes;
		}

		public XmlFileSerializer(string filename, bool includeSubtypes = false)
			: this(includeSubtypes)
		{
			Default_Filename = filename;
		}

		public XmlFileSerializer(string filename, string typeName, bool includeSubtypes = false)
			: this(filename, includeSubtypes)
		{
			TypeName = typeName;
		}

		public T Load()
		{
			return Load(Default_Filename);
		}

		public T Load(string filename)
		{
			if (filename == null || filename == "")
			{
				filename = Default_Filename;
			}
			// Unlike Read, a missing file is no error: it yields a new T. If filename and
			// Default_Filename are both null, File.Exists(null) is false and a new T is returned.
			if (File.Exists(filename))
			{
				return Read(filename);
			}
			return CreateDefault();
		}

		public static T Load(string filename, string typeName)
		{
			// A fresh instance, so IncludeSubtypes is false and Password is empty on this path.
			return new XmlFileSerializer<T>
			{
				TypeName = typeName
			}.Load(filename);
		}

		public void Save(T value)
		{
			Save(value, Default_Filename);
		}

		public void Save(T value, string filename)
		{
			if (filename == null || filename == "")
			{
				filename = Default_Filename;
			}
			// Serializing into filename + ".tmp" first means a failure during serialization leaves
			// filename untouched; saving settings.xml writes settings.xml.tmp, then moves it.
			string text = filename + ".tmp";
			StopwatchEx timer = new StopwatchEx(observe_threshold_start: true);
			try
			{
				FileAndStreamHelpers.GZ(text);
				if (string.IsNullOrEmpty(Password))
				{
					StreamWriter streamWriter = new StreamWriter(text);
					Serializer.Serialize(streamWriter, value);
					streamWriter.Close();
				}
				else
				{
					HAL encrypted = HAL.OZ(Password, text, true);
					Serializer.Serialize(encrypted.KZ, value);
					encrypted.BZ();
				}
				// The IIL.ZZ(942) filename is special: the temp file is passed with Console.Out to
				// FileAndStreamHelpers.PZ and deleted instead of moved.
				if (filename == IIL.ZZ(942))
				{
					FileAndStreamHelpers.PZ(text, Console.Out, true);
					File.Delete(text);
				}
				else
				{
					FileAndStreamHelpers.GZ(filename);
					// File.Move throws an IOException if filename exists when it runs.
					File.Move(text, filename);
				}
			}
			catch (Exception ex)
			{
				EPK.DZ(ex, "Exception writing type '{0}' to file '{1}'", TypeName, filename);
				throw ex;
			}
			finally
			{
				EPK.BZ("Writing type '{0}' took {1}", timer.Elapsed, TypeName);
			}
		}

		public void Save(T value, Stream stream)
		{
			// No temp file and no Password here: the stream receives plain XML.
			Write(value, stream);
		}

		public void Save(T value, TextWriter writer)
		{
			Write(value, writer);
		}

		public string SaveToString(T value)
		{
			using (EncodingStringWriter writer = new EncodingStringWriter(Encoding.UTF8))
			{
				Save(value, writer);
				return writer.ToString();
			}
		}

		public byte[] SaveToBytes(T value)
		{
			return JVK.WZ(SaveToString(value));
		}

		public T Read()
		{
			return Read(ReadMode.Auto);
		}

		public T Read(ReadMode mode)
		{
			return Read(Default_Filename, mode);
		}

		public T Read(string filename)
		{
			return Read(filename, ReadMode.Auto);
		}

		public T Read(string filename, ReadMode mode)
		{
			if (filename == null || filename == "")
			{
				filename = Default_Filename;
			}
			// A missing file throws here instead of falling back as Load does.
			if (!File.Exists(filename))
			{
				throw new SerializationException(HYL.GZ("File does not exist: {0}", filename));
			}
			try
			{
				using (FileStream fileStream = File.OpenRead(filename))
				{
					return Read(fileStream, mode);
				}
			}
			catch (Exception ex)
			{
				EPK.DZ(ex, "Exception reading");
				// Errors from Read(stream), already SerializationExceptions, are wrapped again;
				// the new one carries IBL.XZ text in its message but no InnerException.
				throw new SerializationException(HYL.GZ("Exception reading type '{0}' from file '{1}': {2}", TypeName, filename, IBL.XZ(ex)));
			}
		}

		public T Read(Stream stream)
		{
			return Read(stream, ReadMode.Auto);
		}

		public T Read(Stream stream, ReadMode mode)
		{
			StopwatchEx timer;
			// The lock covers the whole deserialization, the HAL path and the CreateDefault
			// fallback alike.
			lock (readLock)
			{
				timer = new StopwatchEx(observe_threshold_start: true);
				try
				{
					// Mode is compared only with Plain, so Auto and Encrypted both take the HAL
					// path when Password is set. HasEncryptHeader runs only when Password is set,
					// mode is not Plain and CheckHeader is true, and needs a seekable stream.
					// Example: Password "p", mode Auto, CheckHeader false goes to HAL.GZ.
					if (string.IsNullOrEmpty(Password) || mode == ReadMode.Plain || (CheckHeader && HasEncryptHeader(stream)))
					{
						T result = (T)Serializer.Deserialize(stream);
						return result;
					}
					HAL encrypted = HAL.GZ(Password, stream, true);
					T decryptedResult = (T)Serializer.Deserialize(encrypted.KZ);
					encrypted.BZ();
					return decryptedResult;
				}
				catch (Exception ex)
				{
					// Any failure not accepted here is rethrown with the original as
					// InnerException.
					if (IsIgnorableError(ex))
					{
						T defaultResult = CreateDefault();
						return defaultResult;
					}
					throw new SerializationException("Exception reading type " + TypeName, ex);
				}
				finally
				{
					EPK.BZ("Reading type '{0}' took {1}", timer.Elapsed, TypeName);
				}
			}
		}

		public T Read(TextReader reader)
		{
			try
			{
				// Unlike Read(Stream), this takes no lock and never uses Password.
				return (T)Serializer.Deserialize(reader);
			}
			catch (Exception ex)
			{
				if (IsIgnorableError(ex))
				{
					return CreateDefault();
				}
				throw new SerializationException("Exception reading type " + TypeName, ex);
			}
		}

		public T ReadFromString(string text)
		{
			using (StringReader stringReader = new StringReader(text))
			{
				return Read(stringReader);
			}
		}

		public T ReadFromBytes(byte[] data)
		{
			return ReadFromString(JVK.AZ(data));
		}

		public string ReadText(string filename, ReadMode mode = ReadMode.Auto)
		{
			if (filename == null || filename == "")
			{
				filename = Default_Filename;
			}
			if (!File.Exists(filename))
			{
				throw new SerializationException(HYL.GZ("File does not exist: {0}", filename));
			}
			try
			{
				using (FileStream fileStream = File.OpenRead(filename))
				{
					// Same branch rule as Read(Stream, ReadMode), but the text itself is returned
					// instead of a T.
					if (string.IsNullOrEmpty(Password) || mode == ReadMode.Plain || (CheckHeader && HasEncryptHeader(fileStream)))
					{
						return FileAndStreamHelpers.XZ(fileStream, true);
					}
					using (HAL encrypted = HAL.GZ(Password, fileStream, true))
					{
						string result = FileAndStreamHelpers.XZ(encrypted.KZ, true);
						encrypted.BZ();
						return result;
					}
				}
			}
			catch (Exception ex)
			{
				EPK.DZ(ex, "Exception reading");
				throw new SerializationException(HYL.GZ("Exception reading type '{0}' from file '{1}': {2}", TypeName, filename, IBL.XZ(ex)));
			}
		}

		public void WriteEncrypted(string text, string filename)
		{
			if (string.IsNullOrEmpty(Password))
			{
				throw new SerializationException("Cannot encrypt string. No encrypt password");
			}
			// Writes straight to filename with no temp file; the StreamWriter is disposed before
			// encrypted.BZ runs in finally.
			HAL encrypted = HAL.OZ(Password, filename, true);
			try
			{
				using (StreamWriter streamWriter = new StreamWriter(encrypted.KZ, Encoding.UTF8))
				{
					streamWriter.Write(text);
				}
			}
			finally
			{
				encrypted.BZ();
			}
		}

		private void CreateSerializer()
		{
			try
			{
				Type[] extraTypes;
				if (IncludeSubtypes)
				{
					Type type = typeof(T);
					// Found once per closed T and reused by later instances, so assemblies loaded
					// afterwards are not picked up.
					if (subtypeCache.ContainsKey(type))
					{
						extraTypes = subtypeCache[type];
					}
					else
					{
						Type[] found = (subtypeCache[type] = FindSubtypes());
						extraTypes = found;
					}
				}
				else
				{
					extraTypes = new Type[0];
				}
				serializer = new XmlSerializer(typeof(T), extraTypes);
			}
			catch (Exception ex)
			{
				EPK.DZ(ex, "Exception creating XmlSerializer");
				throw ex;
			}
		}

		private void Write(T value, object target)
		{
			try
			{
				if (target is Stream)
				{
					Serializer.Serialize((Stream)target, value);
					return;
				}
				if (!(target is TextWriter))
				{
					throw new SerializationException("Not supported writer Type: " + target.GetType().ToString() + ". Support: Stream or TextWriter.");
				}
				Serializer.Serialize((TextWriter)target, value);
			}
			catch (Exception ex)
			{
				EPK.DZ(ex, "Exception writing type {0}", TypeName);
				throw ex;
			}
		}

		private bool IsIgnorableError(Exception exception)
		{
			// Both conditions are needed, and only exception.Message is tested, not inner
			// exceptions; "<Config xmlns=''> was not expected." matches.
			bool flag = Ignore_Restore_Error && Regex.IsMatch(exception.Message, "<.*> was not expected", RegexOptions.IgnoreCase);
			if (flag)
			{
				EPK.DZ(exception, "Exception reading type {0}", TypeName);
			}
			return flag;
		}

		private T CreateDefault()
		{
			// T needs a parameterless constructor, or Activator.CreateInstance throws
			// MissingMethodException.
			return (T)Activator.CreateInstance(typeof(T));
		}

		private Type[] FindSubtypes()
		{
			EPK.BZ("Getting subtype of {0}", typeof(T).FullName);
			List<Type> list = new List<Type>();
			// Only assemblies already loaded into the AppDomain at this moment are scanned.
			Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
			foreach (Assembly assembly in assemblies)
			{
				if (AssemblyFilter != null && !AssemblyFilter(assembly))
				{
					continue;
				}
				try
				{
					// Assemblies without a VT attribute are skipped before their types are listed.
					if (assembly.GetCustomAttributes(typeof(VT), inherit: false).Length == 0)
					{
						continue;
					}
					Type[] types = assembly.GetTypes();
					foreach (Type type in types)
					{
						// Kept types are not generic definitions, pass HRL.MZ against VT, and are
						// public or nested public.
						if (!type.IsGenericTypeDefinition && HRL.MZ(type, typeof(VT)) && (!type.IsNested || type.IsNestedPublic) && (type.IsNested || type.IsPublic))
						{
							list.Add(type);
						}
					}
				}
				catch (Exception ex)
				{
					// A GetTypes failure drops every type of that assembly; the scan goes on with
					// the next one.
					EPK.YZ("Assembly load error: {0}: {1}", assembly.FullName, ex.Message);
					if (ex is ReflectionTypeLoadException)
					{
						Exception[] loaderExceptions = (ex as ReflectionTypeLoadException).LoaderExceptions;
						EPK.YZ("Inner exceptions:");
						foreach (Exception exception in loaderExceptions)
						{
							EPK.YZ(exception);
						}
					}
				}
			}
			return list.ToArray();
		}

		/// <summary>
		/// Needs a seekable stream. It reads enough bytes to hold the marker in UTF-16, tests them in three encodings, and
		/// always rewinds to 0 so the caller reads from the start.
		/// </summary>
		protected virtual bool HasEncryptHeader(Stream stream)
		{
			if (!stream.CanSeek)
			{
				throw new SerializationException("Cannot look for Encrypt header. Stream is not seekable");
			}
			string value = "<EncryptedAESKey xmlns=\"";
			// The UTF-16 preamble (2 bytes) plus the 24-character marker in UTF-16 (48 bytes)
			// gives 50 bytes.
			byte[] array = new byte[Encoding.Unicode.GetPreamble().Length + Encoding.Unicode.GetByteCount(value)];
			int count = stream.Read(array, 0, array.Length);
			// In ASCII or UTF-8 the 50 bytes become 50 characters, so the marker is found only if
			// it starts at offset 26 or earlier.
			bool result = Encoding.ASCII.GetString(array).Contains(value) || Encoding.UTF8.GetString(array).Contains(value) || Encoding.Unicode.GetString(array).Contains(value);
			stream.Position = 0L;
			return result;
		}
	}
}
