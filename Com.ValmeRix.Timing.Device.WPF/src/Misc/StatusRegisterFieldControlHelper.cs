#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Misc;

#endregion

namespace Com.ValmeRix.Timing.Device.WPF.Misc
{
  /// <summary>This class helps facilitate the automatic polling of the DUT's status registers and also facilitates clearing
  /// flags that are sticky ("1-to-clear-the-flag"). Controls are bound from this class using the
  /// <see cref="Bind(Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls.StatusRegisterFieldControl[])" /> method. It is not
  /// recommended to use this class for the CPO Module.</summary>
  public class StatusRegisterFieldControlHelper : StatusControlHelper
  {
    #region Private Fields

    private IDUT dut;

    #endregion Private Fields

    #region Public Constructors

    /// <summary>Constructor with optional <see cref="StatusControlHelperUserPrefs" /> parameter. If this constructor is
    /// used subsequent <see cref="StatusControlHelper.StatusControlHelper(IsAttachedCheckerUSB)" /> base class constructor calls
    /// cannot change the value.</summary>
    /// <param name="dut">The DUT to facilitate status register polling for</param>
    /// <param name="prefs">Optional pref to allow the prefs of this class to be controlled outside this class</param>
    public StatusRegisterFieldControlHelper(IDUT dut, StatusRegisterFieldControlHelperUserPrefs prefs = null) : base(dut.USB, prefs)
    {
      // The base constructor call has already dereferenced dut.USB, so a null dut fails there with
      // a NullReferenceException before this check runs.
      if (dut == null)
      {
        throw new ArgumentNullException("Invalid parameter passed to constructor");
      }

      this.DUT = dut;
    }

    #endregion Public Constructors

    #region Key/Value DUT Attributes

    private IDUT DUT
    {
      get
      {
        return this.dut;
      }

      set
      {
        this.dut = value;
      }
    }

    #endregion Key/Value DUT Attributes

    #region Protected Members

    protected override int Polling_Interval => this.DUT.Status_Register_Polling_Interval;

    #endregion Protected Members

    #region Public Methods

    #region Bind

    /// <summary> Binds the controls. Note either controls can be bound in this
    /// method or they can be explicitly bound on the Add method. </summary>
    /// <param name="controls"> The controls. </param>
    public void Bind(params StatusRegisterFieldControl[] controls)
    {
      foreach (StatusRegisterFieldControl c in controls)
      {
        if (!this.Controls.Contains(c))
        {
          c.Bind(this.DUT);
          // Addresses and Sticky_Addresses are keyed by start address, so several controls on one
          // register share a single read or clear per batch or poll.
          bool did_add = this.Controls.Add(c);
          if (c.Setting != null)
          {
            uint addr = c.Setting.Start_Addr;
            this.Addresses[addr] = true;
            if (c.Is_Sticky)
            {
              this.Sticky_Addresses[addr] = true;
            }
          }
        }
      }
    }

    public void Single_Bind(StatusRegisterFieldControl c, string setting_name, bool sticky)
    {
      if (!this.Controls.Contains(c))
      {
        // The -1 is passed through to the control's Bind; stickiness comes from the sticky
        // argument, not from the control's Is_Sticky.
        c.Bind(this.DUT, setting_name, -1);
        this.Controls.Add(c);
        if (c.Setting != null)
        {
          uint addr = c.Setting.Start_Addr;
          this.Addresses[addr] = true;
          if (sticky)
          {
            this.Sticky_Addresses[addr] = true;
          }
        }
      }
    }

    /// <summary> Binds all child controls. </summary>
    /// <param name="parent_container"> The parent container. </param>
    public void Bind(System.Windows.FrameworkElement parent_container)
    {
      // Every StatusRegisterFieldControl found under the container is bound; ones already in
      // Controls are skipped by the overload above.
      this.Bind(UIUtils.Find_Controls<StatusRegisterFieldControl>(parent_container).ToArray());
    }

    #endregion

    public override Task Read(bool show_exceptions_to_user)
    {
      // Each address is read once; the reads are expected to refresh every bound control that
      // shares that register.
      return this.Run_Batch_Actions("Polling DUT", "An Error occurred while polling the current state of the DUT.", show_exceptions_to_user, this.Addresses.Keys, this.Read_Address);
    }

    public override Task Clear_Flags(bool show_exceptions_to_user)
    {
      return this.Run_Batch_Actions("Clearing flags", "An Error occured while Clearing the flags on the DUT.", show_exceptions_to_user, this.Sticky_Addresses.Keys, this.Clear_Flag);
    }

    protected override void Do_Poll()
    {
      foreach (uint addr in this.Addresses.Keys)
      {
        // Stops the whole pass as soon as the device detaches, instead of logging one failure per
        // remaining address.
        if (!this.USB.Is_Attached)
        {
          return;
        }

        // A failing register is reported and the loop moves on, so one bad read never stops the
        // others from being polled.
        try
        {
          this.dut.Read_Register(addr);
        }
        catch (Exception ex)
        {
          ex.Report("Exception occurred while polling the DUT: Status Register @ 0x{0:X4}", addr);
        }
      }
    }
    #endregion

    #region private methods

    private IEnumerable<Action> Build_Actions(IEnumerable<uint> addrs, Action<uint> a)
    {
      // ToList snapshots the keys so a Bind during a batch cannot modify the dictionary while it
      // is being enumerated.
      foreach (uint addr in addrs.ToList())
      {
        // Each iteration declares its own addr, so every closure captures that iteration's address
        // rather than the last one.
        Action action = () => a(addr);
        yield return action;
      }
    }

    private async Task Run_Batch_Actions(string title, string error_message, bool show_exceptions_to_user, IEnumerable<uint> addrs, Action<uint> a)
    {
      IEnumerable<Action> actions = this.Build_Actions(addrs, a);
      // ToArray forces the lazy iterator to build every action here, before the base class runs
      // them.
      await base.Run_Batch_Actions(title, error_message, show_exceptions_to_user, actions.ToArray());
    }

    private void Read_Address(uint addr) => this.DUT.Read_Register(addr);

    private void Clear_Flag(uint addr)
    {
      // The register is written with 0x00 and then read back, so bound controls pick up the flag's
      // new state.
      this.DUT.Write_Register(addr, 0x00);
      byte v = this.DUT.Read_Register(addr);
    }
    #endregion
  }

  /// <summary>Container for the prefs for the class <see cref="StatusRegisterFieldControlHelper" /></summary>
  [Serializable]
  public class StatusRegisterFieldControlHelperUserPrefs : NotifyPropertyChanged
  {
    #region Public Constructors

    /// <summary>Default constructore sets poll to true</summary>
    public StatusRegisterFieldControlHelperUserPrefs()
    {
      this.Poll = true;
    }

    #endregion Public Constructors

    #region Settings Keys

    /// <summary>Xml Settings file keys for the individual properties</summary>
    public static readonly string Poll_Key = "StatusRegister_Poll";

    #endregion Settings Keys

    #region Status Register Poll

    /// <summary>Toggle boolean to conditionally poll the DUT for register reads</summary>
    public bool Poll
    {
      get
      {
        return base.Get_Property_Value<bool>(StatusRegisterFieldControlHelperUserPrefs.Poll_Key);
      }
      set
      {
        // The result of Set_Property_Value is not used; change notification is left to the base
        // class.
        bool change = this.Set_Property_Value(StatusRegisterFieldControlHelperUserPrefs.Poll_Key, value);
      }
    }
    #endregion Status Register Poll
  }
}
