/*
 * Stores one object of type T in a named memory-mapped file that can be opened by any process
 * using the same name. Write and Read each run between syncLock.Q and syncLock.U and open the map
 * lazily on first use. Values are serialized either with DataContractSerializer behind a 4-byte
 * length prefix or as ASCII text from DZ. Deserialization failures return null rather than
 * throwing.
 */
using System;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Runtime.Serialization;
using System.Xml;

namespace A {
	public class SharedMemoryObject<T> : IDisposable where T : class, new() {
		private string globalMapName;

		private SerializerMode serializerMode;

		private int maxSize;

		private MemoryMappedFile memoryMappedFile;

		private DZ<T> textSerializer;

		private readonly IG syncLock = new IG(LN.H(35064));

		public string Global_Map_Name {
			get {
				return this.globalMapName;
			}
			private set {
				this.globalMapName = value;
			}
		}

		public SerializerMode Serializer_Mode {
			get {
				return this.serializerMode;
			}
			private set {
				this.serializerMode = value;
			}
		}

		public int Max_Size {
			get {
				return this.maxSize;
			}
			private set {
				this.maxSize = value;
			}
		}

		public SharedMemoryObject(string globalMapName, int maxSize, SerializerMode serializerMode = SerializerMode.Binary) {
			this.Global_Map_Name = globalMapName;
			this.Max_Size = maxSize;
			this.Serializer_Mode = serializerMode;
		}

		/// <summary>
		/// The capacity is taken from a sample value. For example, a template that serializes to
		/// 100 bytes with sizeFactor 2 gives Max_Size 200.
		/// </summary>
		public SharedMemoryObject(string globalMapName, T template, int sizeFactor = 2, SerializerMode serializerMode = SerializerMode.Binary) {
			this.Global_Map_Name = globalMapName;
			if (template == null) {
				throw new ArgumentNullException(LN.H(35145));
			}
			this.Serializer_Mode = serializerMode;
			byte[] array = this.Serialize(template);
			this.Max_Size = array.Length * sizeFactor;
		}

		public void Write(T value) {
			HE handle = this.syncLock.Q();
			try {
				this.EnsureOpened();
				byte[] array = this.Serialize(value);
				try {
					// The view covers only the serialized bytes, so a payload larger than the
					// map's capacity makes creating the view fail.
					using (MemoryMappedViewAccessor accessor = this.memoryMappedFile.CreateViewAccessor(0L, array.LongLength)) {
						accessor.WriteArray(0L, array, 0, array.Length);
					}
				} catch (UnauthorizedAccessException) {
					// Reports the configured capacity alongside the payload length that did not
					// fit.
					throw new SharedMemoryException(LN.H(34969), new object[]
					{
						this.Max_Size,
						array.Length
					});
				}
			} finally {
				this.syncLock.U();
			}
		}

		public T Read() {
			this.syncLock.Q();
			T result;
			try {
				this.EnsureOpened();
				using (MemoryMappedViewAccessor accessor = this.memoryMappedFile.CreateViewAccessor()) {
					// Reads the whole map, including stale or zero bytes after the payload. Binary
					// mode relies on the length prefix to ignore them.
					byte[] array = new byte[accessor.Capacity];
					accessor.ReadArray(0L, array, 0, array.Length);
					result = this.Deserialize(array);
				}
			} finally {
				this.syncLock.U();
			}
			return result;
		}

		public T ReadOrCreate() {
			// Falls back to a new T when the map holds nothing readable.
			return this.Read() ?? Activator.CreateInstance<T>();
		}

		private void EnsureOpened() {
			if (this.memoryMappedFile == null) {
				// CreateOrOpen attaches to an existing map of the same name, so processes share
				// one block.
				this.memoryMappedFile = MemoryMappedFile.CreateOrOpen(this.Global_Map_Name, this.Max_Size);
			}
		}

		private T Deserialize(byte[] data) {
			if (this.Serializer_Mode == SerializerMode.Binary) {
				T result;
				try {
					// A zero prefix (an unwritten map) or a prefix larger than the available bytes
					// gives null. For example, 200 bytes with prefix 150 reads bytes 4 to 153.
					int length = data.Length >= 4 ? BitConverter.ToInt32(data, 0) : 0;
					if (length <= 0 || length > data.Length - 4) {
						return default(T);
					}
					DataContractSerializer serializer = new DataContractSerializer(typeof(T));
					using (MemoryStream memoryStream = new MemoryStream(data, 4, length)) {
						result = (T)serializer.ReadObject(memoryStream);
					}
				} catch (SerializationException) {
					result = default(T);
				} catch (XmlException) {
					result = default(T);
				}
				return result;
			}
			T result2;
			try {
				// Text mode has no length prefix, so the whole buffer goes to DZ, and any
				// exception yields null.
				DZ<T> serializer2 = new DZ<T>(false);
				using (MemoryStream memoryStream2 = new MemoryStream(data)) {
					result2 = serializer2.P(memoryStream2);
				}
			} catch {
				result2 = default(T);
			}
			return result2;
		}

		private byte[] Serialize(T value) {
			if (this.Serializer_Mode == SerializerMode.Binary) {
				DataContractSerializer serializer = new DataContractSerializer(typeof(T));
				byte[] result;
				using (MemoryStream memoryStream = new MemoryStream()) {
					// Reserves the prefix and fills it once the length is known. For example, a
					// 154-byte array gets the prefix 150.
					memoryStream.Write(new byte[4], 0, 4);
					serializer.WriteObject(memoryStream, value);
					result = memoryStream.ToArray();
				}
				BitConverter.GetBytes(result.Length - 4).CopyTo(result, 0);
				return result;
			}
			if (this.textSerializer == null) {
				this.textSerializer = new DZ<T>(false);
			}
			string s = this.textSerializer.MX(value);
			// Encoding.ASCII replaces characters outside ASCII with '?'.
			return System.Text.Encoding.ASCII.GetBytes(s);
		}

		public void Dispose() {
			if (this.memoryMappedFile != null) {
				this.memoryMappedFile.Dispose();
				// Cleared so that a later Write or Read reopens the map through EnsureOpened.
				this.memoryMappedFile = null;
			}
		}
	}
}
