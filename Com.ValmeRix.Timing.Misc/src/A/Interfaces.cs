/*
 * Declares the contracts shared by the serialization types and by other parts of the program.
 * IGenerically_Serializable<T> is implemented by Serialization_Helper<T>, ISerializable_Container
 * by Serializable_Container<T>, and IFile_Saveable by XmlSerializableClass<T>. The rest are small
 * single-purpose interfaces for naming, messages, results, availability, change notification and
 * refresh. A static class of shared text fields and an event delegate complete the set.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;

namespace A
  {

  //---------------------------------------------------------------------------

  public interface IGenerically_Serializable<T>
    {
    /// <summary>
    /// In Serialization_Helper&lt;T&gt; this is the file used whenever a filename argument is null
    /// or empty.
    /// </summary>
    string Default_Filename { get; set; }

    /// <summary>
    /// The shown implementation returns typeof(T).ToString() when this is null or empty.
    /// </summary>
    string Description_For_Serialization { get; set; }

    void Save(T Item, string Filename);

    void Save(T Item);

    void Save(T Item, Stream Stream);

    T Restore(string Filename);

    T Restore();

    /// <summary>
    /// In the shown implementation the mode only decides decryption: no_compress reads plain XML,
    /// while the other values decrypt when a key is set, unless plain data is allowed and detected.
    /// </summary>
    T Restore(string Filename, compression_mode Mode);

    T Restore(compression_mode Mode);

    T Restore(Stream Stream);

    T Restore(Stream Stream, compression_mode Mode);

    /// <summary>
    /// When true, a failed stream or reader restore whose message contains "Error restoring object"
    /// yields a new T instead of an exception.
    /// </summary>
    bool Ignore_Restore_Error { get; set; }
    }

  //---------------------------------------------------------------------------

  public interface ISerializable_Container
    {
    /// <summary>
    /// In Serializable_Container&lt;T&gt;, Load overloads create a new item when the file is
    /// missing, while Reload overloads throw instead.
    /// </summary>
    void Load();
    /// <summary>
    /// The flag is stored on the underlying helper and stays in effect for every later Load and
    /// Reload.
    /// </summary>
    void Load(bool Ignore_Restore_Error);
    void Load(string Filename);
    void Load(string Filename, bool Ignore_Restore_Error);
    void Save();
    void Save(string Filename);
    void Reload();
    void Reload(string Filename);
    }

  //---------------------------------------------------------------------------

  public interface IFile_Saveable
    {
    void Save(string Filename);
    /// <summary>
    /// XmlSerializableClass&lt;T&gt; treats true as a save through its helper that needs an
    /// encryption key, and false as a plain XML text write.
    /// </summary>
    void Save(string Filename, bool compress);
    string Save_To_String();
    }

  //---------------------------------------------------------------------------

  public interface IName_Filter
    {
    bool Matches(string Name);
    }

  public interface IUsage_Tracker
    {
    DateTime Time_Last_Used { get; }

    TimeSpan Call_Timeout { get; set; }

    void Use(string Name);
    }

  public interface IResettable
    {
    void Reset();
    }

  public interface ICreator_Stamped : IFile_Saveable
    {
    string Creator { get; set; }

    DateTime Timestamp { get; set; }
    }

  public interface IValue_Source
    {
    string Text { get; set; }

    object Get_Value();
    }

  public interface IVersion_Info
    {
    Version Version { get; }

    DateTime Date { get; }
    }

  public interface IMessage
    {
    string Message { get; }
    }

  public interface IStatus_Message : IMessage
    {
    bool Is_Error { get; }
    }

  public interface IReasoned
    {
    object Source { get; }

    string Reason { get; }
    }

  public interface IOutcome
    {
    Exception Exception { get; }

    bool Is_Success { get; }
    }

  public interface IResult : IMessage, IOutcome
    {
    bool Has_Result_Details { get; }
    }

  /// <summary>
  /// ICreator_Stamped already extends IFile_Saveable, so naming it again here adds no members.
  /// </summary>
  public interface IVersioned_Document : ICreator_Stamped, IFile_Saveable
    {
    int Version { get; set; }

    int Current_Version { get; }

    bool Is_Current_Version { get; }
    }

  public interface INamed
    {
    string Name { get; set; }
    }

  public interface IMessage_Sink
    {
    bool Message_Only { get; set; }

    void Post(AH Message);

    void Clear();
    }

  public interface IObservable_Items : INotifyCollectionChanged, INotifyPropertyChanged
    {
    event EventHandler<CL> Item_Changed;
    }

  public interface ISource_Availability
    {
    string Source_Dir { get; }

    bool Is_Available { get; }

    string Unavailable_Reason { get; }
    }

  public interface IProperty_Change_Source
    {
    void Subscribe(EventHandler<PropertyChangedEventArgs> Handler);
    }

  public interface IObservable_Settings : INotifyPropertyChanged, IName_Filter, IProperty_Change_Source
    {
    void Apply(string Name);
    }

  public interface IPredicate<T>
    {
    bool Matches(T Item);
    }

  public interface IAddress_Range
    {
    ulong Start { get; set; }

    ulong End { get; set; }

    int Width { get; set; }

    int Count { get; set; }
    }

  public interface IEnable_State
    {
    bool Is_Enabled { get; }
    }

  public interface IUpdatable
    {
    void Update();
    }

  public interface IRefreshable
    {
    void Refresh();
    }

  //---------------------------------------------------------------------------

  public static class Shared_Text
    {
    /// <summary>
    /// These are mutable static fields with no initializer: each is null until assigned and, once
    /// set, visible to the whole process.
    /// </summary>
    public static string Text_1;
    public static string Text_2;
    public static string Text_3;
    public static string Text_4;
    public static string Text_5;
    public static string Text_6;
    public static string Text_7;
    public static string Text_8;
    public static string Text_9;
    public static string Text_10;
    }

  //---------------------------------------------------------------------------

  public delegate void Custom_Event_Handler(object sender, TE e);
  }
