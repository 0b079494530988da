/*
 * Stores six values (a project file list, device revision, config file, part ID, output directory
 * and output filename tag) as properties of a serializable NotifyPropertyChanged subclass. Every
 * get calls Do_Getter_And_Lazy_Init and every set calls Do_Setter_And_Signal_Prop_Changed. Both
 * calls for a property pass the same static key string that belongs to that property.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;
using Com.ValmeRix.Timing.USB.Core;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Windows
{
  [Serializable]
  public class Si538xDesignToDUTMashupPrefs : NotifyPropertyChanged
  { 
    /// <summary>
    /// Assigns through the property setters, so every new instance starts with an empty project
    /// file list and Part_ID set to PartID.Undefined. The other four properties are left to
    /// whatever the getter helper returns.
    /// </summary>
    public Si538xDesignToDUTMashupPrefs()
    {
      Project_Files = new List<string>();
      Part_ID = PartID.Undefined;
    }

    /// <summary>
    /// Opaque key strings, one per property, each passed unchanged to both helpers of its property;
    /// renaming a key changes which stored slot that property uses.
    /// </summary>
    public static readonly string Project_Files_Key = "APROHKIQAMR@PROqEf@AO@lubAtFKqBUeEFKqsK@RMooQHMKAXJN@@Ii@FBKNAb|EFNBQAF@@ElAHCFS~BL~FL@DU `AI~@|F@TB~KX@Ad~Eb BlBZB@HAgl~@l`C~GSHAdh@@D IH~hByMnZ IXBF~AKABDsFXZj|F`]Rc~GQ@|mq|OJ~ZP|`pZUiZ~NM|Ak M PQCZ`@BLVG`AGFrHBASG D~Bog|t@B@ ~ Go_HDh_ZP|NO~B@|@EANNGP@~y@NE祼凭\\hjZtd@pQ@v @|DA~~~~z~|~";
    public static readonly string Device_Revision_Key = "APROHKIQ@AESeV@x~BDKHALMV`@OB|LFEMEZHMKA`lIiTG~VL{E@Ah@gi bi~@X@@G@FETBRF";
    public static readonly string Config_File_Key = "APROHKIQAYP@IQSFSf\\gMERfQ@iW|@fA}eWLFh`~Sc~dDd~@r@@S@Hd@_:~LF ";
    public static readonly string Part_ID_Key = "APROHKIQAYP|LF@AYV@QCP~@";
    public static readonly string Output_Directory_Key = "APROHKIQ@YSP~@pG@OCAtQ@e|nBt~@@TVA";
    public static readonly string Output_Filename_Tag_Key = "APROHKIQ@YSPA\\})ROTMv`VQ{AGl``  D@x@\\~tZ@@x~@\\dPLAWa BO@KHVt@Fd@T@rE2jBv@fDJ;";

    public List<string> Project_Files
    {
      get { return Do_Getter_And_Lazy_Init<List<string>>(Project_Files_Key); }
      set { Do_Setter_And_Signal_Prop_Changed(Project_Files_Key, value); }
    }

        

        
    public Si538xDeviceRevision? Device_Revision
    {
      get { return Do_Getter_And_Lazy_Init<Si538xDeviceRevision?>(Device_Revision_Key); }
      set { Do_Setter_And_Signal_Prop_Changed(Device_Revision_Key, value); }
    }

        

        
    public String Config_File
    {
      get { return Do_Getter_And_Lazy_Init<string>(Config_File_Key); }
      set { Do_Setter_And_Signal_Prop_Changed(Config_File_Key, value); }
    }

        
    public PartID Part_ID
    {
      get { return Do_Getter_And_Lazy_Init<PartID>(Part_ID_Key); }
      set { Do_Setter_And_Signal_Prop_Changed(Part_ID_Key, value); }
    }

        

        
    public String Output_Directory
    {
      get { return Do_Getter_And_Lazy_Init<string>(Output_Directory_Key); }
      set { Do_Setter_And_Signal_Prop_Changed(Output_Directory_Key, value); }
    }

        

        
    public String Output_Filename_Tag
    {
      get { return Do_Getter_And_Lazy_Init<string>(Output_Filename_Tag_Key); }
      set { Do_Setter_And_Signal_Prop_Changed(Output_Filename_Tag_Key, value); }
    }

        
  

   
  }

}
