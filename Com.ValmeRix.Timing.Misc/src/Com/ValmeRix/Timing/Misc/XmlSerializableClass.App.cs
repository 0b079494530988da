namespace Com.ValmeRix.Timing.Misc
{
    public partial class XmlSerializableClass<T>
    {
        /// <summary>Restore under the name the app's command-line project open calls.</summary>
        public static T Load_From_File(string Filename) { return Restore(Filename); }
        /// <summary>The file's XML text under the name the internal tools' project viewer calls.</summary>
        public static string Load_Source(string Filename) { return Restore_XML(Filename); }
    }
}
