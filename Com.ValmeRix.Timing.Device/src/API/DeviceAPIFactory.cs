/*
 * Base for per-family factories that turn attached USBXpress devices into device APIs and keep the
 * list current. Discover locks and optionally rescans USB. It then reuses the existing API for
 * each supported device it already wraps, creates APIs for new ones and disposes the rest. Each
 * pass replaces APIs with a new read-only list, calls Discovery_Complete, then raises DeviceChange
 * with the added, removed and unchanged sets. In simulate mode the USB list is skipped, and the
 * subclass's simulated devices replace all earlier APIs.
 */
using System.Collections.ObjectModel;

using Com.ValmeRix.Timing.USBXp;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Com.ValmeRix.Timing.Device.API;

public abstract class DeviceAPIFactory<TDeviceAPI>: IDeviceAPIFactory where TDeviceAPI: IDeviceAPI
{

  public event EventHandler<DeviceChangeEventArgs> DeviceChange;
  public ReadOnlyCollection<TDeviceAPI> APIs {get; private set;}
  IEnumerable<IDeviceAPI> IDeviceAPIFactory.APIs => APIs.Cast<IDeviceAPI>();
  public abstract PartFamilyID Family_ID {get;}
  public bool Simulate {
    get => _Simulate;
    set => _Simulate = value;
  }
  bool _Simulate = false;
  public virtual bool Supports_Simulate_Mode => true;
  protected object Locker = new object();

  protected DeviceAPIFactory ()
  {
    set_empty_api_list();
  }

  bool Discovering = false;
  public int Discover (bool scan_usb)
  {
    lock (Locker)
    {
      // A lock is reentrant for the thread that holds it, so this flag is what stops a nested call
      // from starting a second pass. A DeviceChange handler calling Discover is one such case, and
      // that call returns 0.
      if (Discovering)
        return 0;

      try
      {
        Discovering = true;
        return discover_(discover_now: scan_usb);
      }
      finally
      {
        Discovering = false;
      }
    }
  }
  public int Discover ()
  => Discover (scan_usb: true);
  
  public void Undiscover ()
  {
    var e = new DeviceChangeEventArgs();
    e.Removed.AddRange (APIs.Cast<IDeviceAPI>());

    // Each USB handle is closed and dropped from the global device list, so a later Discover with
    // scan_usb false does not see these devices.
    foreach (var api in APIs)
    {
      api.USB.Close();
      USBXpressDevice.Devices.Remove (api.USB);
    }

    set_empty_api_list();

    on_discover (e);
  }
  
  int discover_ (bool discover_now)
  {
    var olds = APIs.ToList();
    var news = new List<TDeviceAPI>();
    var e = new DeviceChangeEventArgs();

    if (Simulate)
    {
      if (Supports_Simulate_Mode)
      {
        news.AddRange (Create_Simulate_Devices());
        e.Added.AddRange (news.Cast<IDeviceAPI>());
      }
    }
    else
    {
      if (discover_now)
        USBXpressDevice.Discover (null);

      foreach (var usb in USBXpressDevice.Devices)
      {
		    bool is_mine;
		    
        if (DeviceAPI.API_Masquerade_Enable)
        {
          // A matching serial number overrides Supported: only the factory whose family equals the
          // masquerade family takes the device.
          if (DeviceAPI.API_Masquerade_Serial_Number_Regex.IsMatch (usb.Strings.SerialNumber))
          {
            is_mine = Family_ID == DeviceAPI.API_Masquerade_As;
            Log.Message ("Serial number is matches SiMock regex; {0} is masquerading as {1}? {2}", usb.Strings.SerialNumber, Family_ID, is_mine);
          }
          else
            is_mine = Supported (usb);
        }
        else
          is_mine = Supported (usb);

        if (is_mine)
        {
          // Old APIs are matched by USB object. With old APIs for A and B and devices B and C, B
          // is reused as unchanged and C is created as added. A stays in olds, so it is disposed
          // and reported as removed.
          var old = olds.Find (api => api.USB == usb);

          TDeviceAPI new_;
          new_ = default;

          if (old != null)
          {
            new_ = old;
            e.Same.Add (old);
            olds.Remove (old);
          }
          else
          {
            try
            {
              new_ = Create (usb);
              e.Added.Add (new_);
            }
            catch (Exception ex)
            {
              // A failed Create is only logged; the device is left out of APIs and is not reported
              // as added.
              Log.Error (ex, "Unable to create API for {0}", usb);
            }
          }

          if (new_ != null)
            news.Add (new_);
        }
      }
    }

    olds.ForEach (old => old.Dispose());
    e.Removed.AddRange (olds.Cast<IDeviceAPI>());

    APIs = news.AsReadOnly();
    
    Discovery_Complete();

    var log = new PelsaRel<string>();
    if (e.Added.Count > 0)
      log.Add (StringFormat.Invariant ("Added: {0}", e.Added.Join (", ")));
    if (e.Removed.Count > 0)
      log.Add (StringFormat.Invariant ("Removed: {0}", e.Removed.Join (", ")));
    if (e.Same.Count > 0)
      log.Add (StringFormat.Invariant ("Unchanged: {0}", e.Same.Join (", ")));
    e.Message = log.Bind();

    on_discover (e);
    return APIs.Count;
  }

  void on_discover (DeviceChangeEventArgs e)
  {
    this.DeviceChange?.Invoke (null, e);
  }
  
  protected virtual IEnumerable<TDeviceAPI> Create_Simulate_Devices ()
  => new TDeviceAPI[0];
  
  protected virtual void Discovery_Complete()
  {}
  
  private void set_empty_api_list ()
  {
    APIs = new (new List<TDeviceAPI>());
  }
  
  /// <summary>
  /// Check if the driver level API supports the specified USB device.
  /// </summary>
  public abstract bool Supported (USBXpressDevice usb);
  /// <summary>
  /// Create the driver level API for the specified USB device.
  /// </summary>
  protected abstract TDeviceAPI Create (USBXpressDevice usb);

}
