using System.IO;

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>The XML file serializer under the name and calls the register maps use.</summary>
    public class UXmlSerializer<T> : A.XmlFileSerializer<T>
    {
        public UXmlSerializer(bool includeSubtypes) : base(includeSubtypes) { }

        public T Deserialize(string filename) { return Read(filename); }
        public T Deserialize(Stream stream) { return Read(stream); }
    }

    /// <summary>A settings script or register file that could not be read.</summary>
    public class SiUSBXp_Exception : TimingException
    {
        public SiUSBXp_Exception(string message) : base(message) { }
        public SiUSBXp_Exception(string format, params object[] args) : base(format, args) { }
    }
}
