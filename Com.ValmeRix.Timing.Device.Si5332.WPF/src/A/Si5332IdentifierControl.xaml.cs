/*
 * Shows the device's identification fields (part number base, grade, revision, OPN ID and option,
 * package, tool version, design ID) in text boxes. Set_VBC must be called first to wrap the device
 * API and blank every field. Until then Refresh does nothing. Refresh reads a fresh settings
 * object and fills each field, falling back to a placeholder label. While the control is loaded,
 * it also re-reads the fields whenever the device reports an NVM reload.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Controls;

using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Common1.API;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Device.Si5332.IO;
using Com.ValmeRix.Timing.Device.Si5332.Misc;
using Com.ValmeRix.Timing.WPF.Misc;


namespace A
{
  partial class Si5332IdentifierControl : UserControl, IRefreshableEVBControl
  {
    #region private data

    /// <summary>
    /// Stays null until Set_VBC runs; Refresh checks this before touching the device.
    /// </summary>
    private Si5332APIWrapper API;

    /// <summary>
    /// Placeholder text shown for every field whose value is missing or cannot be read.
    /// </summary>
    private static String Null_Label;

    #endregion

    #region constructors

    public Si5332IdentifierControl()
    {
      InitializeComponent();

      // Ties the NVM-reload subscription to the control's load and unload, so the static event
      // stops referencing it once it is unloaded.
      UIUtils.Run_Load_Unload(this, () => Load(), false,
                              () => UnLoad());
    }

    #endregion

    #region IRefreshableEVBControl Members

    public async Task Refresh(EVBControlRefreshReason reason)
    {
      if (API == null) return;

      try
      {
        Si5332IdentifierSettings SI = null;
        // Text boxes are filled only after this await completes, so SI is set by then.
        await LXK.WZ(() =>
        {
          // The cast throws if API is not this wrapper type, which lands in the catch below.
          SI = new Si5332IdentifierSettings(
            ((FieldProgrammerOrEVBAPIWrapper<Si5332API, Si5332DUT>)API).DUT);
        });

        ID_Base.Text = _To_String(SI.DEVICE_PN_BASE);
        ID_Grade.Text = _To_String(SI.DEVICE_GRADE);
        ID_Revision.Text = _To_String(SI.DEVICE_REV);
        ID_ID.Text = _To_String(SI.OPN_ID);
        ID_Option.Text = _To_String(SI.OPN_REVISION);
        ID_Package.Text = _To_String(SI.DEVICE_PACKAGE);
        ID_Tool_Ver.Text = _To_String(SI.TOOL_VERSION);
        String DesignID = _To_String(SI.DESIGN_ID);
        // Unlike the other fields, the design ID also shows the placeholder when its text is
        // empty, not only when the value is null.
        if (String.IsNullOrEmpty(DesignID))
          DesignID = Null_Label;
        ID_Design.Text = DesignID;
      }
      catch
      {
        // Any failure, including the cast or a device read, blanks all fields rather than leaving
        // a partial mix of old and new values.
        _Set_BoardID_Null();
      }
    }

    #endregion

    #region public functions

    public void Set_VBC(IDUTEVBDeviceAPI api)
    {
      // Setting a new device clears the display but does not read it; callers refresh separately.
      API = new Si5332APIWrapper(api);
      _Set_BoardID_Null();
    }

    #endregion

    #region private functions

    private void _Set_BoardID_Null()
    {
      ID_Base.Text = Null_Label;
      ID_Tool_Ver.Text = Null_Label;
      ID_Revision.Text = Null_Label;
      ID_Grade.Text = Null_Label;
      ID_Option.Text = Null_Label;
      ID_Package.Text = Null_Label;
      ID_ID.Text = Null_Label;
      ID_Design.Text = Null_Label;
    }

    private void Si5332_DeviceNVMReload(object sender, DeviceNVMReloadEventArgs e)
    {
      // The event may be raised off the UI thread, so the refresh is marshalled back before the
      // text boxes are touched.
      UIUtils.Run_On_UI_Thread_Async(() => _Refresh());
    }

    private String _To_String(object o)
    {
      return o != null ? o.ToString() : Null_Label;
    }

    private void Load()
    {
      CommonDeviceAPI1.DeviceNVMReload += new EventHandler<DeviceNVMReloadEventArgs>(Si5332_DeviceNVMReload);
    }

    private void UnLoad()
    {
      CommonDeviceAPI1.DeviceNVMReload -= new EventHandler<DeviceNVMReloadEventArgs>(Si5332_DeviceNVMReload);
    }

    private async void _Refresh()
    {
      await Refresh(EVBControlRefreshReason.NVMReload);
    }

    #endregion
  }
}
