/*
 * Gives classes that derive from XmlSerializableClass<T> static restore methods and instance save
 * methods built on one Serialization_Helper<T> per T. The helper is configured once from
 * overridable settings (exported-type scanning, encryption key, whether plain XML may be restored,
 * description) that are read by name from a fresh instance. Restores run the instance's
 * Post_Deserialization_Hook and record the filename. Saves run Pre_Save_Hook first and also record
 * the filename.
 */
using A;
using Com.ValmeRix.Timing.Misc;
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Misc
{
    [Serializable]
    public class XmlSerializableClass : NotifyPropertyChanged
    {
        /// <summary>
        /// XmlIgnore keeps the filename out of the saved XML; the restore and save methods set it
        /// through Set_Filename.
        /// </summary>
        [XmlIgnore]
        public string Filename { get; protected set; }

        public XmlSerializableClass() { }
        protected internal virtual void Post_Deserialization_Hook() { }
        public virtual void Set_Filename(string Filename) { this.Filename = Filename; }

        /// <summary>
        /// Overriding these settings in a subclass changes how its helper is built, but Get_Helper
        /// reads them only once per T.
        /// </summary>
        protected virtual bool Auto_Serialize_Exported_Types => false;
        protected virtual string Encryption_Key => "";
        protected virtual bool Allow_Unencrypted_On_Restore => false;

        protected virtual string Description_For_Serialization => LN.H(50352);
    }

    [Serializable]
    public partial class XmlSerializableClass<T> : XmlSerializableClass, IFile_Saveable where T : XmlSerializableClass
    {
        public XmlSerializableClass() { }
        /// <summary>
        /// Static in a generic class, so each T has its own cache, which only ever holds the key
        /// typeof(T).
        /// </summary>
        static FO<Type, object> Helpers = new FO<Type, object>();
        static Serialization_Helper<T> Get_Helper(Type T_type)
        {
            if (!Helpers.ContainsKey(T_type))
            {
                // T needs a public parameterless constructor; the instance is used only to read
                // the settings and is then discarded.
                T t_ex = Activator.CreateInstance<T>();

                Serialization_Helper<T> s_a = new Serialization_Helper<T>(
                    (bool) ZG.LX(t_ex, "Auto_Serialize_Exported_Types"))
                {
                    Encryption_Key = (string) ZG.LX(t_ex, "Encryption_Key"),
                    Allow_Unencrypted_On_Restore = (bool) ZG.LX(t_ex, "Allow_Unencrypted_On_Restore"),
                    Description_For_Serialization = (string) ZG.LX(t_ex, "Description_For_Serialization"),
                };

                // Cached here, the helper's settings stay fixed for the process even if the
                // override values would later differ.
                Helpers[T_type] = s_a;
            }
            return (Serialization_Helper<T>)Helpers[T_type];
        }
        public static Serialization_Helper<T> Get_Helper() { return Get_Helper(typeof(T)); }
        //---------------------------------------------------------------------------
       
        #region Read Configuration

        public static T Restore(string Filename) { return Restore(Filename, compression_mode.compress); }
        public static T Restore(string Filename, compression_mode mode)
        {
            var t = Get_Helper().Restore(Filename, mode);
            // Exceptions from the hook come back wrapped in a SerializationException, with the
            // hook's exception as the inner one.
            Post_Restore_Hook(t);
            // Set after the hook, so the hook runs before the restored object's Filename has been
            // set.
            t.Set_Filename(Filename);
            return t;
        }
        public static T Restore(Stream Stream) { return Restore(Stream, compression_mode.compress); }
        public static T Restore(Stream Stream, compression_mode mode)
        {
            var t = Get_Helper().Restore(Stream, mode);
            // A stream has no name, so Filename keeps whatever the hook or constructor left in it.
            Post_Restore_Hook(t);
            return t;
        }
        public static string Restore_XML(string Filename) {
            // Returns the raw XML text; no object is built and no hook runs.
            return Get_Helper().Read_Xml(Filename, compression_mode.compress);
        }
        public static T Restore_From_File(string Filename)
        {
            // A missing file gives a new T; the hook is called directly here, so its exceptions
            // are not wrapped.
            var t= Get_Helper().Restore_Or_Create(Filename);
            t.Post_Deserialization_Hook();
            t.Set_Filename(Filename);
            return t;
        }
        #endregion

        #region Write Configuration

        public virtual void Save(string Filename)
        {
            this.Pre_Save_Hook();
            // Going through object is needed because C# cannot convert XmlSerializableClass<T> to
            // T directly; the cast throws InvalidCastException when this instance is not a T.
            object _this = this;
            // Filename is set before the write, so it changes even when the save then throws.
            Set_Filename(Filename);
            Get_Helper().Save((T)_this, Filename);
        }
        public virtual void Save(string Filename, bool compress)
        {
            // Uses this instance's Encryption_Key override, not the helper's cached key, to decide
            // whether compression may be used.
            if (compress) { if (string.IsNullOrEmpty(Encryption_Key)) { throw new Exception(LN.H(50749)); } }
            this.Pre_Save_Hook();
            // The true branch saves through the helper with its temporary file and encryption; the
            // false branch writes plain XML text directly, and File.WriteAllText replaces any
            // existing file.
            if (compress) { object _this = this; Get_Helper().Save((T) _this, Filename); }
            else { File.WriteAllText(Filename, Save_To_String()); }
            Set_Filename(Filename);
        }
        public virtual string Save_To_String() { object _this = this; return Get_Helper().Save_To_String((T)_this); }
        #endregion

        private static void Post_Restore_Hook(T obj)
        {
            // Any hook failure becomes a SerializationException, with the original exception kept
            // as the inner one.
            try { obj.Post_Deserialization_Hook(); }
            catch (Exception E) { throw new SerializationException(LN.H(50862), E); }
        }
        
        protected virtual void Pre_Save_Hook() { }
    }
}
