/*
 * Shares one object of type T between users of the same map name by serializing it into a named
 * memory-mapped file. Serializer_Mode picks the format: NOL.ZZ uses BinaryFormatter, and any other
 * value uses UYL<T>, whose text is stored as ASCII. The map is opened lazily on the first Write or
 * Read with capacity Max_Size. Both calls run between accessLock.FZ and accessLock.KZ.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace A
{
    public class SharedObject<T> : IDisposable where T : class, new()
	{
        public String Global_Map_Name { get; private set; }
        public NOL Serializer_Mode { get; private set; }
        public Int32 Max_Size { get; private set; }
        

        public SharedObject(String mapName, Int32 maxSize, NOL serializerMode = NOL.ZZ)
		{
            this.Global_Map_Name = mapName;
            this.Max_Size = maxSize;
            this.Serializer_Mode = serializerMode;
        }  
        /// <summary>
        /// Sizes the map from a sample object: Max_Size is the serialized length times sizeFactor,
        /// so a 400-byte sample with the default factor 2 gives 800. Serializer_Mode is set before
        /// Serialize runs because Serialize branches on it. The sample itself is never written.
        /// </summary>
        public SharedObject(String mapName, T dataToBeShared, Int32 sizeFactor = 2, NOL serializerMode = NOL.ZZ)
		{
            
            Global_Map_Name = mapName;
            Serializer_Mode = serializerMode;
            if (dataToBeShared == null) throw new ArgumentNullException(IIL.ZZ(35018) /* "data_to_be_shared" */);
            Byte[] data_array = Serialize(dataToBeShared);
            Max_Size = data_array.Length * sizeFactor;
        }
        
        public void Write(T data)
        {
            // FZ is called before the try and KZ in the finally block, so KZ runs even when
            // serializing or writing throws.
            accessLock.FZ();
            try
            {
                EnsureMappedFile();
                Byte[] xml_array = Serialize(data);
                try
                {
                    using (var view = mappedFile.CreateViewAccessor(0, xml_array.Length))
                        view.WriteArray<Byte>(0, xml_array, 0, xml_array.Length);
                }
                catch (UnauthorizedAccessException)
                {
                    throw new SharedMemoryException(IIL.ZZ(34842) /* "It can be access violation for this process to shared memory '{0}'" + "\r\n" + "If access did not granted before '{1}' and '{2}' for this process to be able to create own memory with same name by yourself" */, Max_Size, xml_array.Length);
                }
            }
            finally
            {
                accessLock.KZ();
            }
   
        }
        public T Read()
        {
            var lockHandle = accessLock.FZ();
            try
            {

                EnsureMappedFile();
                using (var view = mappedFile.CreateViewAccessor())
                {
                    // The whole view capacity is copied and handed to Deserialize, not only the
                    // length of the last write.
                    Byte[] xml_array = new Byte[view.Capacity];
                    view.ReadArray<Byte>(0, xml_array, 0, xml_array.Length);
                    return Deserialize(xml_array);
                }
            }
            finally
            {
                accessLock.KZ();
            }
        }
        public T ReadOrCreate()
        {
            T t = Read();
            // Read yields null whenever Deserialize swallows a failure, and a fresh T takes its
            // place here.
            if (t == null) return new T();
            return t;
        }

        private void EnsureMappedFile()
        {
            
            // Runs only once per instance. CreateOrOpen attaches to an existing map with the same
            // name, or creates one with Max_Size bytes.
            if (mappedFile == null) 
                mappedFile = MemoryMappedFile.CreateOrOpen(Global_Map_Name, Max_Size);
        }
        /// <summary>
        /// Returns null instead of throwing. In binary mode this covers only
        /// SerializationException; in the other mode it covers any exception from UYL&lt;T&gt;.DZ.
        /// </summary>
        private T Deserialize(Byte[] data)
        {
            if(Serializer_Mode == NOL.ZZ)

                try
                {
                    BinaryFormatter formatter = new BinaryFormatter();
                    using (MemoryStream ms = new MemoryStream(data, false))
                        return (T)formatter.Deserialize(ms);
                }
                catch (SerializationException) { return null; }
            else
                try
                {
                    var serializer = new UYL<T>(false);
                    using(MemoryStream ms =  new MemoryStream(data, false))
                        return serializer.DZ(ms);
                }
                catch
                {
                    return null;
                }
        }
        private Byte[] Serialize(T data)
        {
            if (Serializer_Mode == NOL.ZZ)
            {
                BinaryFormatter formatter = new BinaryFormatter();
                using (MemoryStream ms = new MemoryStream())
                {
                    formatter.Serialize(ms, data);
                    return ms.ToArray();
                }
            }
            else
            {
                // The UYL<T> instance is made on first use and kept in xmlSerializer.
                // Encoding.ASCII turns characters outside ASCII into '?'.
                if (xmlSerializer == null) xmlSerializer = new UYL<T>(false);
                String xml = xmlSerializer.EZ(data);
                return Encoding.ASCII.GetBytes(xml);
            }
        }
        private UYL<T> xmlSerializer;
        private MemoryMappedFile mappedFile;
        private NamedMutex accessLock = new NamedMutex(IIL.ZZ(34937) /* "security thread for sharedObject" */);

        public void Dispose()
        {
            if (mappedFile != null)
            {
                mappedFile.Dispose();
                mappedFile = null;
            }
        }
    }
    public class SharedMemoryException : Exception
	{
        public readonly String Details;
		/// <summary>
		/// Message is always the same fixed text; the caller's format and args go into Details
		/// through HYL.GZ.
		/// </summary>
		public SharedMemoryException(String format, params Object[] args) : base(IIL.ZZ(35039) /* "ShmemException" */)
		{
            this.Details = HYL.GZ(format, args);
        }
    }
}
