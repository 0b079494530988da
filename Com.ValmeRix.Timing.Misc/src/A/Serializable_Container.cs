/*
 * Keeps one T in Data and hands all file work to a private Serialization_Helper<T> created without
 * exported-type scanning, whose default filename and description back the Filename and Description
 * properties. Load replaces Data with the restored item, or with a new T when the file is missing.
 * Reload replaces it only from an existing file and throws otherwise. Read returns an item without
 * touching Data, and Save writes Data to the given or default file.
 */
namespace A
  {
  //---------------------------------------------------------------------------

  public class Serializable_Container<T> : ISerializable_Container
    {
    private T Data_Helper;

    private Serialization_Helper<T> Helper = new Serialization_Helper<T>(false);

    public Serializable_Container()
      {
      }

    //---------------------------------------------------------------------------

    public Serializable_Container(string Filename)
      {
      this.Filename = Filename;
      }

    //---------------------------------------------------------------------------

    public Serializable_Container(string Filename, string Description)
      {
      this.Filename = Filename;
      this.Description = Description;
      }

    //---------------------------------------------------------------------------

    public virtual T Data
      {
      get
        {
        return Data_Helper;
        }
      set
        {
        Data_Helper = value;
        }
      }

    public string Filename
      {
      get
        {
        return Helper.Default_Filename;
        }
      set
        {
        Helper.Default_Filename = value;
        }
      }

    public string Description
      {
      get
        {
        return Helper.Description_For_Serialization;
        }
      set
        {
        Helper.Description_For_Serialization = value;
        }
      }

    //---------------------------------------------------------------------------

    public void Load()
      {
      // A null name makes the helper fall back to its Default_Filename, which is the value of this
      // container's Filename property.
      Load((string)null);
      }

    public void Load(string Filename)
      {
      Data = Helper.Restore_Or_Create(Filename);
      }

    public void Load(bool Ignore_Restore_Error)
      {
      // The flag is not reset afterwards, so it also governs later Load and Reload calls.
      Helper.Ignore_Restore_Error = Ignore_Restore_Error;
      Load();
      }

    public void Load(string Filename, bool Ignore_Restore_Error)
      {
      Helper.Ignore_Restore_Error = Ignore_Restore_Error;
      Load(Filename);
      }

    //---------------------------------------------------------------------------

    public void Save()
      {
      Save(Filename);
      }

    /// <summary>
    /// Virtual so that subclasses can change how Data is written; Save() also comes here with the
    /// current Filename.
    /// </summary>
    public virtual void Save(string Filename)
      {
      Helper.Save(Data, Filename);
      }

    //---------------------------------------------------------------------------

    public void Reload()
      {
      Reload((string)null);
      }

    public void Reload(string Filename)
      {
      // Unlike Load, a missing file throws SerializationException here, and Data keeps its
      // previous value.
      Data = Helper.Restore(Filename);
      }

    //---------------------------------------------------------------------------

    public T Read()
      {
      // Uses the default file only and returns the item without storing it in Data.
      return Helper.Restore_Or_Create();
      }
    }
  }
