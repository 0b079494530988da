/*
 * Packages one or more single-device designs as a versioned, optionally encrypted export file.
 * Save and To_Unencrypted_XML each wrap a single design: they call its Before_Save first and then
 * hand the project to the base export code. After loading, Post_Deserialize gives each design that
 * implements IPostDeserializeDesign the loaded project, and Set_Filename copies the file name into
 * every design.
 */
using System;
using Com.ValmeRix.Timing.Misc;
using Newtonsoft.Json;

namespace Com.ValmeRix.Timing.Device.Data
{
    [Serializable]
    public class TimingProject : VersionedExportData<TimingProject>
    {
        [System.Xml.Serialization.XmlElement("Device")]
        public DesignList Devices = new DesignList();
        /// <summary>
        /// This is the format version of this project type, passed to the versioned base class.
        /// </summary>
        public override int Current_Version { get { return 2; } }

        protected override bool Auto_Serialize_Exported_Types { get { return true; } }
        /// <summary>
        /// Files written without encryption can still be loaded.
        /// </summary>
        protected override bool Allow_Unencrypted_On_Restore { get { return true; } }
        protected override string Encryption_Key { get { return "ENCRYPTION_KEY_PLACEHOLDER"; } }
        protected override string Description_For_Serialization { get { return "Project containing devices optimized by Timing Architect v"; } }

        [Serializable]
        public class DesignList : PelsaRel<SingleDeviceDesign>
        {
            public void Add(ISingleDeviceDesign design)
            {
                // The cast throws InvalidCastException for any design that is not a
                // SingleDeviceDesign.
                base.Add((SingleDeviceDesign)design);
            }
        }

        public static void Save(string filename, ISingleDeviceDesign design, bool encrypt = true)
        {
            var data = new TimingProject();
            // Before_Save runs before the design is added, so the state it prepares is what gets
            // serialized.
            design.Before_Save();
            data.Devices.Add(design);
            data.Save(filename, encrypt);
        }

        public static string To_Unencrypted_XML(ISingleDeviceDesign design)
        {
            var data = new TimingProject();
            design.Before_Save();
            data.Devices.Add(design);
            return data.To_Unencrypted_XML();
        }

        protected override void Post_Deserialize()
        {
            // The base step runs first, so the project's own data is restored before the designs
            // are given it.
            base.Post_Deserialize();

            foreach (object design in Devices)
            {
                var post = design as IPostDeserializeDesign;
                if (post != null)
                    post.Post_Deserialize(this);
            }
        }

        public override void Set_Filename(string filename)
        {
            base.Set_Filename(filename);
            foreach (object design in Devices)
                ((ISingleDeviceDesign)design).Filename = filename;
        }
    }
}
