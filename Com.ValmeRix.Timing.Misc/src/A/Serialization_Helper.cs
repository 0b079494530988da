/*
 * Reads and writes objects of type T as XML through a lazily built XmlSerializer, to and from
 * files, streams, text readers and writers, strings and byte arrays. File saves serialize into a
 * temporary file first and then move it over the target, or copy it to the console when the target
 * is "Console". A non-empty Encryption_Key sends file saves and restores through JL; the
 * compression_mode argument and Allow_Unencrypted_On_Restore decide when a restore reads plain XML
 * instead. With Auto_Serialize_Exported_Types set, the serializer also receives public types found
 * by scanning loaded assemblies, cached once per T. Restores can fall back to a new T when
 * Ignore_Restore_Error is set.
 */
#region Using Directives

using System;
using System.IO;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.Text;
using System.Reflection;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using A;
using Com.ValmeRix.Timing.Misc;

#endregion

namespace A
  {

  //---------------------------------------------------------------------------

  public class Serialization_Helper<T> : IGenerically_Serializable<T>
    {

    #region Static members

    /// <summary>
    /// Runs once for each closed type T before its first use; passing null to
    /// SetEnvironmentVariable removes the named variable from this process's environment.
    /// </summary>
    static Serialization_Helper()
      {
      // LN.H values are used here only as variable names; a blank table entry names none.
      foreach(string Name in new string[]{ LN.H(50289), LN.H(50310), LN.H(50329) })
        {
        if(Name.Length > 0)
          Environment.SetEnvironmentVariable(Name,null);
        }
      }

    //---------------------------------------------------------------------------

    // Delegate to determine which assemblies to search within for types with the exported type attribute
    public static Func<Assembly,bool> AutoSerialize_Assembly_Filter_Predicate =

        // Consider all assemblies
        delegate(Assembly A)
          {
          // Because the field is static in a generic class, each Serialization_Helper<T> has its
          // own predicate; setting it for one T leaves the others unchanged, and a null predicate
          // also admits every assembly.
          return true;
          };

    #endregion

    #region Public Members

    public Serialization_Helper(bool Auto_Serialize_Exported_Types = false)
      {
      // Read only when the serializer is first built, so changing it after XmlSerializer has been
      // accessed has no effect.
      this.Auto_Serialize_Exported_Types = Auto_Serialize_Exported_Types;
      }

    //---------------------------------------------------------------------------

    public Serialization_Helper(string Default_Filename, bool Auto_Serialize_Exported_Types = false)
                                                         : this(Auto_Serialize_Exported_Types)
      {
      this.Default_Filename = Default_Filename;
      }

    //---------------------------------------------------------------------------

    public Serialization_Helper(string Default_Filename, string Description_For_Serialization, bool Auto_Serialize_Exported_Types = false)
                                                         : this(Default_Filename, Auto_Serialize_Exported_Types)
      {
      this.Description_For_Serialization = Description_For_Serialization;
      }

    #region Encryption

    /// <summary>
    /// An empty key means plain XML on save and no decryption on restore; Save_Encrypted_Text
    /// refuses to run without one.
    /// </summary>
    public string Encryption_Key = "";

    /// <summary>
    /// Only matters when a key is set: a restore then checks with Is_Unencrypted whether the stream
    /// holds plain XML, which needs a seekable stream.
    /// </summary>
    public bool Allow_Unencrypted_On_Restore;

    string Description_For_Serialization_Helper = LN.H(50352);

    public string Description_For_Serialization
      {
      get
        {
        // For example, with T = List<int> and no description set, this returns
        // "System.Collections.Generic.List`1[System.Int32]".
        return string.IsNullOrEmpty(Description_For_Serialization_Helper) ? typeof(T).ToString()
                                                                          : Description_For_Serialization_Helper;
        }
      set
        {
        Description_For_Serialization_Helper = value;
        }
      }


    #endregion

    string Default_Filename_Helper;

    public string Default_Filename
      {
      get
        {
        return Default_Filename_Helper;
        }
      set
        {
        Default_Filename_Helper = value;
        }
      }

    bool Ignore_Restore_Error_Helper;

    public bool Ignore_Restore_Error
      {
      get
        {
        return Ignore_Restore_Error_Helper;
        }
      set
        {
        Ignore_Restore_Error_Helper = value;
        }
      }

    //---------------------------------------------------------------------------

    private XmlSerializer XmlSerializer_Internal;

    public XmlSerializer XmlSerializer
      {
      get
        {
        // Built on first access and reused; if building fails the field stays null and the next
        // access tries again.
        if(XmlSerializer_Internal == null)
          {
          Generate_Xml_Serializer();
          }

        return XmlSerializer_Internal;
        }
      }
    #region Restore Configuration

    public T Restore_Or_Create()
      {
      return Restore_Or_Create(Default_Filename);
      }

    //---------------------------------------------------------------------------

    public T Restore_Or_Create(string Filename)
      {
      // Null and empty names both fall back to Default_Filename.
      if(Filename == null || Filename == "")
        {
        Filename = Default_Filename;
        }

      // An existing file that fails to restore throws instead of falling back to a new T.
      if(File.Exists(Filename))
        {
        return Restore(Filename);
        }

      return Generate_New();
      }

    //---------------------------------------------------------------------------

    public static T Restore_Or_Create(string Filename, string Description_For_Serialization)
      {
      // Create a helper object of the proper type
      Serialization_Helper<T> Tmp = new Serialization_Helper<T>(false);

      // The throwaway helper has no Default_Filename and no key, so an empty Filename becomes
      // null, File.Exists(null) returns false, and a new T is returned.
      Tmp.Description_For_Serialization = Description_For_Serialization;

      return Tmp.Restore_Or_Create(Filename);
      }

    #endregion
    #region Save Configuration

    public void Save(T Item)
      {
      Save(Item,Default_Filename);
      }

    //---------------------------------------------------------------------------

    public void Save(T Item, string Filename)
      {
      // Like the restore paths, Save treats null and empty names as a request for
      // Default_Filename.
      if(Filename == null || Filename == "")
        {
        Filename = Default_Filename;
        }

      // Store the initial data into a temp file
      string new_filename = Filename + LN.H(48929);
      // A blank table entry gives no suffix; the temporary file then goes to the temp folder.
      if(new_filename == Filename)
        new_filename = Path.GetTempFileName();

      // Started before the try so that the finally block can log the elapsed time of failed saves
      // as well.
      AZ watch = new AZ(true);

      try
        {
        // FileTools.J is called on the temporary name before anything is written to it.
        FileTools.J(new_filename);

        // A plain StreamWriter is used without a key; with a key the XML goes through JL_Obj.U,
        // and JL_Obj.O() runs before the temporary file is moved.
        if(string.IsNullOrEmpty(Encryption_Key))
          {
          StreamWriter file_sw = new StreamWriter(new_filename);
          XmlSerializer.Serialize(file_sw, Item);
          file_sw.Close();
          }
        else
          {
          JL JL_Obj = JL.T(Encryption_Key, new_filename, true);

          XmlSerializer.Serialize(JL_Obj.U, Item);

          JL_Obj.O();
          }

        // Move tmp to filename
        if(Filename == "Console")
          {
          // The literal target "Console" creates no file: FileTools.YX receives the temporary file
          // and Console.Out, and the temporary file is then deleted.
          FileTools.YX(new_filename, Console.Out, true);

          File.Delete(new_filename);
          }
        else
          {
          FileTools.J(Filename);

          // File.Move throws when the destination already exists, so the move depends on the
          // target being absent after FileTools.J(Filename); until this line the previous file is
          // left as it was.
          File.Move(new_filename, Filename);
          }
        }
      catch(Exception t_Exc)
        {
        // Do not need to handle this, it is caught and logged in the outer exception handler.
        Log.P(t_Exc,"Error saving '{0}' to file '{1}'", Description_For_Serialization, Filename);

        // The failure is logged with the description and target name before being thrown on to the
        // caller.
        throw t_Exc;
        }
      finally
        {
        Log.O("Time elapsed: {0} to save setup: {1}", watch.Elapsed, Description_For_Serialization);
        }
      }

    public void Save(T Item, Stream Stream)
      {
      // Writes straight to the caller's stream: no temporary file, no encryption and no timing
      // log, whatever Encryption_Key holds.
      Serialize_Data(Item, Stream);
      }

    //---------------------------------------------------------------------------

    public void Save(T Item, TextWriter Writer)
      {
      Serialize_Data(Item, Writer);
      }

    //---------------------------------------------------------------------------

    public string Save_To_String(T Item)
      {
      // Save the configuration data into a new, in memory string of XML, and return it.
      using (EncodingStringWriter xml_writer = new EncodingStringWriter(Encoding.UTF8))
        {
        Save(Item,xml_writer);
        // Assumes EncodingStringWriter is a text writer whose ToString returns the text written to it.
        return xml_writer.ToString();
        }
      }

    //---------------------------------------------------------------------------

    public byte[] Save_To_Bytes(T Item)
      {
      // Serialize in memory, to a byte array
      return YK.E(Save_To_String(Item));
      }

    #endregion
    #region Save And Restore Methods

    #region Restore Data

    public T Restore()
      {
      // compress is the mode that decrypts whenever a key is set, so callers who give no mode get
      // the encrypted path.
      return Restore(compression_mode.compress);
      }

    //---------------------------------------------------------------------------

    public T Restore(compression_mode Mode)
      {
      return Restore(Default_Filename, Mode);
      }

    //---------------------------------------------------------------------------

    public T Restore(string Filename)
      {
      return Restore(Filename, compression_mode.compress);
      }

    //---------------------------------------------------------------------------

    public T Restore(string Filename, compression_mode Mode)
      {
      if (Filename == null || Filename == "")
        {
        Filename = Default_Filename;
        }

      // A missing file is reported before anything is opened; Restore_Or_Create avoids this by
      // checking existence first.
      if (File.Exists(Filename) == false)
        {
        throw new SerializationException(TextFunctions.Format(LN.H(49058), new object[]{ Filename }));
        }

      try
        {
        using(FileStream FI = File.OpenRead(Filename))
          {
          // The using block closes the file once deserialization finishes or fails.
          return Restore(FI, Mode);
          }
        }
      catch (Exception t_Exc)
        {
        // Every failure, including the SerializationException thrown by Restore(Stream), is logged
        // and replaced by a new SerializationException built from the description, the filename
        // and QB.YX(t_Exc).
        Log.P(t_Exc, LN.H(49103));

        throw new SerializationException(TextFunctions.Format(LN.H(49152), new object[]{ Description_For_Serialization, Filename, QB.YX(t_Exc) }));
        }
      }

    //---------------------------------------------------------------------------

    public T Restore(Stream Stream)
      {
      return Restore(Stream, compression_mode.compress);
      }

    //---------------------------------------------------------------------------

    public T Restore(Stream Stream, compression_mode Mode)
      {
      T Return_Value;

      // LOCK is static, so stream restores for one T are serialized across all helper instances,
      // while helpers for different T do not block each other.
      lock( LOCK )
        {
        AZ watch = new AZ(true);

        // For example, with key "k", mode compress and Allow_Unencrypted_On_Restore false, the
        // stream is read through JL; with mode no_compress the same stream is deserialized as
        // plain XML.
        try
          {
          // Skip decryption when no key is set, when asked to, or when plain data is allowed and found
          if (string.IsNullOrEmpty(Encryption_Key) || Mode == compression_mode.no_compress
                                                   || (Allow_Unencrypted_On_Restore && Is_Unencrypted(Stream)))
            {
            Return_Value = (T)XmlSerializer.Deserialize(Stream);
            }
          else
            {
            JL JL_Obj = JL.J(Encryption_Key, Stream, true);

            Return_Value = (T)XmlSerializer.Deserialize(JL_Obj.U);

            JL_Obj.O();
            }
          }
        catch(Exception t_Exc)
          {
          // Only when Ignore_Restore_Error is set and the message matches does a failure become a
          // new T; any other failure is wrapped with the original as inner exception.
          if (Regex_Match_File_Not_Available_In_RCS(t_Exc))
            {
            Return_Value = Generate_New();
            }
          else
            {
            throw new SerializationException("Error unserializing object " + Description_For_Serialization, t_Exc); 
            }
          }
        finally
          {
          // Runs on success and on failure, so every stream restore logs its elapsed time.
          Log.O("Fields Time elapsed: {0} to load setup: {1}", watch.Elapsed, Description_For_Serialization);
          }
        }

      return Return_Value;
      }

    //---------------------------------------------------------------------------

    public T Restore(TextReader Reader)
      {
      T Return_Value;

      try
        {
        // Reader restores never decrypt and do not take LOCK, but they use the same fallback to a
        // new T.
        Return_Value = (T)XmlSerializer.Deserialize(Reader);
        }
      catch (Exception t_Exc)
        {
        if (Regex_Match_File_Not_Available_In_RCS(t_Exc))
          {
          Return_Value = Generate_New();
          }
        else
          {
          throw new SerializationException("Error unserializing object " + Description_For_Serialization, t_Exc);
          }
        }

      return Return_Value;
      }

    //---------------------------------------------------------------------------

    public T Restore_From_String(string Xml)
      {
      using (TextReader xml_reader = new StringReader(Xml))
        {
        // The string must hold plain XML, since the reader path does no decryption.
        return Restore(xml_reader);
        }
      }

    //---------------------------------------------------------------------------

    public T Restore_From_Bytes(byte[] XmlBytes)
      {
      // The bytes are turned back into text by YK.K and then restored as a string.
      return Restore_From_String(YK.K(XmlBytes));
      }

    //---------------------------------------------------------------------------

    public string Read_Xml(string Filename, compression_mode mode = compression_mode.compress)
      {
      // This is basically an odd overload of Restore where we don't Deserialize into object...

      if (Filename == null || Filename == "")
        {
        // Follows the same name, existence and decryption rules as Restore(string,
        // compression_mode), but returns the XML text without deserializing it.
        Filename = Default_Filename;
        }

      if (File.Exists(Filename) == false)
        {
        throw new SerializationException(TextFunctions.Format(LN.H(49058), new object[]{ Filename }));
        }

      try
        {
        using(FileStream FI = File.OpenRead(Filename))
          {
          // Is_Unencrypted rewinds FI to position 0, so both branches read the file from its
          // start.
          if (string.IsNullOrEmpty(Encryption_Key) || mode == compression_mode.no_compress
                                                   || (Allow_Unencrypted_On_Restore && Is_Unencrypted(FI)))
            {
            return FileTools.QX(FI, true);
            }

          // JL_Obj.O() runs before the using block disposes JL_Obj.
          using (JL JL_Obj = JL.J(Encryption_Key, FI, true))
            {
            string retval = FileTools.QX(JL_Obj.U, true);

            JL_Obj.O();

            return retval;
            }
          }
        }
      catch (Exception t_Exc)
        {
        Log.P(t_Exc, LN.H(49103));

        throw new SerializationException(TextFunctions.Format(LN.H(49152), new object[]{ Description_For_Serialization, Filename, QB.YX(t_Exc) }));
        }
      }

    //---------------------------------------------------------------------------

    public void Save_Encrypted_Text(string Text, string Filename)
      {
      // Without a key the text would be written unencrypted, so the call is refused.
      if(string.IsNullOrEmpty(Encryption_Key))
        {
        throw new SerializationException("No Encryption_Key specified for class 'Serialization_Helper'");
        }

      JL jl = JL.T(Encryption_Key, Filename, true);

      try
        {
        using (StreamWriter str_writer = new StreamWriter(jl.U, Encoding.UTF8))
          {
          str_writer.Write(Text);
          }
        }
      finally
        {
        // The finally block makes jl.O() run even when writing the text throws.
        jl.O();
        }
      }
    #endregion
    #endregion

    #endregion

    #region Private methods

    private void Generate_Xml_Serializer()
      {
      try
        {
        Type[] Types;

        if(Auto_Serialize_Exported_Types)
          {
          // Find the type (if any) to pass to the constructor to allow it to serialize the bizarre ExportedType children... Have to search for them manually
          Type Generic_Type = typeof(T);

          // TypesWithAttributes is static in this generic class, so each T has its own dictionary
          // holding at most the key typeof(T); the assembly scan therefore runs once per T while
          // the result is cached.
          if (TypesWithAttributes.ContainsKey(Generic_Type))
            {
            Types = TypesWithAttributes[Generic_Type];
            }
          else
            {
            Types = (TypesWithAttributes[Generic_Type] = Find_Exported_Types());
            }
          }
        else
          {
          // Without exported-type scanning the serializer knows only T and the types reachable
          // from its declared members.
          Types = new Type[0];
          }

        // The extra types let the serializer handle objects whose runtime type differs from the
        // declared member type, such as subclasses stored in fields typed as a base class or
        // object.
        XmlSerializer_Internal = new XmlSerializer(typeof(T), Types);
        }
      catch(Exception t_Exception)
        {
        Log.P(t_Exception, "Error generating XmlSerialization wrapper.");

        // The failure is logged and rethrown; XmlSerializer_Internal stays null, so the next
        // access of XmlSerializer tries again.
        throw t_Exception;
        }
      }

    //---------------------------------------------------------------------------

    void Serialize_Data(T Object, object Stream_Or_TextWriter)
      {
      try
        {
        // The runtime type picks the overload; any other object throws inside the try and is
        // logged, and a null argument fails with NullReferenceException at GetType().
        if(Stream_Or_TextWriter is Stream)
          {
          XmlSerializer.Serialize(Stream_Or_TextWriter as Stream, Object);
          }
        else if(Stream_Or_TextWriter is TextWriter)
          {
          XmlSerializer.Serialize(Stream_Or_TextWriter as TextWriter, Object);
          }
        else
          {
          throw new SerializationException("Serialization_Helper.Write() : Stream_Or_TextWriter of IO Type '" + Stream_Or_TextWriter.GetType().ToString() + "' cannot be handled.");
          }
        }
      catch(Exception t_Exception)
        {
        Log.P(t_Exception, "Error writing XML data for '{0}'",Description_For_Serialization);

        throw t_Exception;
        }
      }

    //---------------------------------------------------------------------------

        #region Helpers

    bool Regex_Match_File_Not_Available_In_RCS(Exception t_Exc)
      {
      // For example, with Ignore_Restore_Error true, the message "error restoring object Foo"
      // matches because case is ignored; with the flag false nothing matches, whatever the message
      // says.
      bool ret = Ignore_Restore_Error && Regex.IsMatch(t_Exc.Message, "Error restoring object", RegexOptions.IgnoreCase);
      if(ret)
        {
        Log.P(t_Exc, "Error restoring '{0}'", Description_For_Serialization);
        }
      return ret;
      }

    //---------------------------------------------------------------------------

    private T Generate_New()
      {
      // Activator.CreateInstance needs a public parameterless constructor on T and throws
      // MissingMethodException otherwise.
      return (T)Activator.CreateInstance(typeof(T));
      }

    private Type[] Find_Exported_Types()
      {
      Log.O("Serialization_Helper.Find_Exported_Types() : Searching for exported inner classes for '{0}'.", typeof(T).FullName);

      List<Type> Holder = new List<Type>();

      // Find unique entries from all loaded assemblies
      foreach(Assembly the_assembly in AppDomain.CurrentDomain.GetAssemblies())
        {
        // A null predicate admits every assembly; otherwise only assemblies it accepts are
        // scanned.
        if (AutoSerialize_Assembly_Filter_Predicate != null && !AutoSerialize_Assembly_Filter_Predicate(the_assembly))
          {
          continue;
          }

        // Assemblies without the VM attribute on the assembly itself are skipped whole, even if
        // some of their types carry it.
        try
          {

          // If the assembly has the exported type attribute, search it
          if(the_assembly.GetCustomAttributes(typeof(VM), false).Length > 0)
            {
            // Find all types within assemblies that are decorated with the exported type attribute
            foreach(Type the_type in the_assembly.GetTypes())
              {
              // Skip generics
              if(the_type.IsGenericTypeDefinition)
                {
                continue;
                }

              // If the type has the exported type attribute and is public, add it
              if( ZG.KX(the_type, typeof(VM)) )
                {
                // Only public types are collected: nested types must be nested public and
                // top-level types must be public.
                if(the_type.IsNested && !the_type.IsNestedPublic)
                  {
                  continue;
                  }
                if(!the_type.IsNested && !the_type.IsPublic)
                  {
                  continue;
                  }

                Holder.Add(the_type);
                }
              }
            }
          }
        catch(Exception t_Exc)
          {
          // A failure in one assembly is logged and the scan goes on with the next; for a
          // ReflectionTypeLoadException from GetTypes, each loader exception is logged as well.
          Log.F("Serialization_Helper.Find_Exported_Types() : Exception in assembly '{0}': {1}", the_assembly.FullName, t_Exc.Message);
          if (t_Exc is ReflectionTypeLoadException)
            {
            Exception[] UER = (t_Exc as ReflectionTypeLoadException).LoaderExceptions;
            Log.F("Serialization_Helper.Find_Exported_Types() : Loader exceptions: ");
            foreach (Exception e in UER)
              {
              Log.F(e);
              }
            }
          }
        }

      // The result can be empty, in which case the serializer is built with no extra types.
      return Holder.ToArray();
      }

    protected virtual bool Is_Unencrypted(Stream Stream)
      {
      // Check whether the stream starts with a plain XML declaration
      if (!Stream.CanSeek)
        {
        // Seeking is required because the stream is rewound after the probe; otherwise the
        // deserializer would start after the bytes already read.
        throw new SerializationException("Stream needs to be seekable to check if it is encrypted or not");
        }

      string bracket = "<?xml";
      // Twenty bytes are 20 ASCII or UTF-8 characters but only 10 UTF-16 characters, so in UTF-16
      // data the declaration has to start within the first six characters.
      byte[] test_bytes = new byte[20];

      Stream.Read(test_bytes, 0, 20);

      bool retval = Encoding.ASCII.GetString( test_bytes ).Contains( bracket ) ||
                    Encoding.UTF8.GetString(  test_bytes ).Contains( bracket ) ||
                    Encoding.Unicode.GetString( test_bytes ).Contains( bracket );

      // The rewind leaves the stream at its start for whichever reading path follows.
      Stream.Position = 0;
      return retval;
      }

    #endregion
    #endregion
    #region Private Data

    #region Keys

    /// <summary>
    /// Public and settable, but only read when XmlSerializer is first built.
    /// </summary>
    public bool Auto_Serialize_Exported_Types;

    #endregion
    /// <summary>
    /// Static per closed type T, so this cache is shared by every helper instance of the same T.
    /// </summary>
    static Dictionary <Type, Type[]> TypesWithAttributes = new Dictionary<Type,Type[]>();

    /// <summary>
    /// Also static per closed type T, so it serializes Restore(Stream) calls across all helpers of
    /// the same T.
    /// </summary>
    static object LOCK = new object();

    #endregion

    }
  }
