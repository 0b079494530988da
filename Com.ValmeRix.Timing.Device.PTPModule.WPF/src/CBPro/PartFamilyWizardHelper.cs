/*
 * Builds the PTP module wizard's page flow and dashboard from one fixed catalogue of dashboard
 * items. Each item ties a page ID to a configuration property name. The catalogue is filtered
 * against the design's configuration, and the filtered list feeds both the page order handed to
 * the base helper and the dashboard shortcuts. The intro page joins the order only for a new
 * design. The dashboard's export action writes the configuration with PTPModuleConfigWriter and,
 * when that succeeds, shows the export window modally over the wizard's host window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.PTPModule.Data;
using Com.ValmeRix.Timing.Device.PTPModule.WPF.Windows;
using Com.ValmeRix.Timing.Device.WPF.CBPro;
using Com.ValmeRix.Timing.Device.Common1.API;
using Com.ValmeRix.Timing.WPF.Wizard;
using Com.ValmeRix.Timing.WPF.Windows;
using WizardPageLabelAttribute = Com.ValmeRix.Timing.Device.PTPModule.WPF.CBPro.WizardOverviewTitleAttribute;

namespace Com.ValmeRix.Timing.Device.PTPModule.WPF.CBPro {
  //------------------------------------------------------------------------------------------------------

  internal class PartFamilyWizardHelper : Com.ValmeRix.Timing.Device.WPF.CBPro.PartFamilyWizardHelper<PTPModuleDesign, ICommonDeviceAPI1, PTPModuleWizardPageID> {
    internal PartFamilyWizardHelper(IPartWizardEngine<PTPModuleDesign, ICommonDeviceAPI1, PTPModuleWizardPageID> wizard) : base(wizard) { }


    /// <summary>
    /// The new-design intro is the only page treated as an intro page.
    /// </summary>
    protected override IEnumerable<PTPModuleWizardPageID> Intro_Pages { get { yield return PTPModuleWizardPageID.NewDesignIntro; } }
	/// <summary>
	/// An empty array, so no page is exempt from the frequency plan.
	/// </summary>
	protected override IEnumerable<PTPModuleWizardPageID> Frequency_Plan_Exempt_Pages { get { return new PTPModuleWizardPageID[] { } ;  } }
	#region Page Management Methods

	protected override IEnumerable<WizardPageFlowInfo<PTPModuleWizardPageID>> Peek_Page_Order () {
	  // The set records only which pages to show, with a page listed at most once; it is passed
	  // whole to Create_Peek_Page_Order_Via_Show_Page_Hashset.
	  HashSet<PTPModuleWizardPageID> hs = new HashSet<PTPModuleWizardPageID>();
	  // The intro page is included only when a new design is being started; other design modes go
	  // straight to the dashboard pages.
	  if (this.Wizard.Wizard_Data.Design_Mode == WizardDesignMode.NewDesign) {
		hs.Add(PTPModuleWizardPageID.NewDesignIntro);
	  }



	  // The intro is removed here so that its presence depends only on the design-mode check
	  // above, not on the dashboard filter.
	  var pp = Visible_Dashboard_Items().Where(item => item.Page_ID != PTPModuleWizardPageID.NewDesignIntro);
	  foreach (DashboardItem pi in pp) { hs.Add(pi.Page_ID); }
	  return Create_Peek_Page_Order_Via_Show_Page_Hashset(hs);
	}


	/*----------------------------------------------------------------------*/

	internal IEnumerable<DashboardItem> All_Dashboard_Items()
	{

		// The order of the yields sets the order of the dashboard and of the shortcuts. The second
		// argument is the configuration property name that Is_Dashboard_Item_Shown checks, not the
		// displayed text; the first three pages pass an empty name.
		yield return new DashboardItem(PTPModuleWizardPageID.NewDesignIntro, "");
		yield return new DashboardItem(PTPModuleWizardPageID.UserNotes, "");
		yield return new DashboardItem(PTPModuleWizardPageID.Revision, "");
		yield return new DashboardItem(PTPModuleWizardPageID.ClockRoleProfile, "Clock Role and Profile");
		yield return new DashboardItem(PTPModuleWizardPageID.Profiles, "Profile and Ports");
		yield return new DashboardItem(PTPModuleWizardPageID.NetworkEnvironment, "Network Environment");
		yield return new DashboardItem(PTPModuleWizardPageID.Oscillator, "Oscillator");
		yield return new DashboardItem(PTPModuleWizardPageID.Clock, "Clock Configuration");
		yield return new DashboardItem(PTPModuleWizardPageID.Ports, "Port Configuration");
		yield return new DashboardItem(PTPModuleWizardPageID.SyncE, "SyncE Configuration");
		yield return new DashboardItem(PTPModuleWizardPageID.PPSIn, "1PPS In Configuration");
		yield return new DashboardItem(PTPModuleWizardPageID.PPSOut, "1PPS Out Configuration");
		yield return new DashboardItem(PTPModuleWizardPageID.Inputs, "Input Frequency Configuration");
		yield return new DashboardItem(PTPModuleWizardPageID.PLLs, "PLL Configuration");
		yield return new DashboardItem(PTPModuleWizardPageID.Outputs, "Output Frequency Configuration");
		yield return new DashboardItem(PTPModuleWizardPageID.ConfigSummary, "Configuration Summary");


	}


	#region Page Dashboard Items

	/// <summary>
	/// Pairs a page ID with the property name that controls it; the label is taken from the page
	/// ID's enum field, not from the constructor's arguments.
	/// </summary>
	internal class DashboardItem {
	  public PTPModuleWizardPageID Page_ID;
	  public string Label;
	  public string Prop_Name;
	  public bool Enabled;

	  public DashboardItem(PTPModuleWizardPageID page_id, string prop_name = "") {
		this.Page_ID = page_id;

		Prop_Name = prop_name;

		// The enum member's name leads to its field, and the field's WizardOverviewTitleAttribute
		// supplies the label. Every page ID passed in must carry that attribute, or reading
		// attr.Text throws a NullReferenceException.
		var t = typeof (PTPModuleWizardPageID);
		var n = Enum.GetName(t, page_id);
		var attr = t.GetField(n).GetCustomAttribute<WizardPageLabelAttribute>();
		var label = attr.Text;

		this.Label = label;
	  }
	}

	//---------------------------------------------------------------------------			

	public IEnumerable<DashboardItem> Visible_Dashboard_Items() { return All_Dashboard_Items().Where(item => Is_Dashboard_Item_Shown(item)); }

	//---------------------------------------------------------------------------			

	public override IEnumerable<WizardPageShortcut> Define_Dashboard_Shortcuts() {
	  // Every visible page except the intro becomes a shortcut, labelled with the text from its
	  // attribute.
	  foreach (DashboardItem item in Visible_Dashboard_Items().Where(z => z.Page_ID != PTPModuleWizardPageID.NewDesignIntro)) {
		yield return new WizardPageShortcut(item.Page_ID, item.Label, true);
	  }
	}

	//---------------------------------------------------------------------------			

	private bool Is_Dashboard_Item_Shown(DashboardItem item) {
	  // Revision is never shown, whatever the configuration says.
	  if (item.Page_ID == PTPModuleWizardPageID.Revision) { return false; }


	  // An item is shown only when its property is not disabled and Sub_Props_Disabled returns
	  // false for it. For example, if "SyncE Configuration" is disabled, the SyncE page drops out
	  // of both the page order and the shortcuts.
	  if(!Design.Config.Prop_Disabled(item.Prop_Name)) return !Design.Config.Sub_Props_Disabled(item.Prop_Name);


	  return false;
	}

	#endregion

	#region Dashboard-Related Methods

	public override PartWizardDashboardItemState Dashboard_Export_State () {
	  // A fresh state is built on each call and is always enabled.
	  var wpdis = new PartWizardDashboardItemState();

	  wpdis.Enabled = true;
	  wpdis.Label = "WH&TD\r\nand\r\nExport";
	  // The description embeds the design's Part_ID.
	  wpdis.Description = string.Format("Export the {0} configuration", Design.Part_ID);

	  return wpdis;
	}


	//---------------------------------------------------------------------------			

	public override void Dashboard_Export() {
	  var config_writer = new PTPModuleConfigWriter();
	  // Any exception from Write is shown in a dialog and ends the export, so the export window
	  // opens only after Write returns normally.
	  try {
		config_writer.Write(Design.Config, true);
	  }
	  catch (Exception ex) {
		MessageWindow.Do_Show_Ex_Messages_Dialog(ex, "ERROR", "");
		return;
	  }
	  var wee = new AccuTimeStartupExportWindow(config_writer);
	  // The host window owns the dialog, so it stays above the wizard; ShowDialog blocks until it
	  // is closed.
	  wee.Owner = Wizard.Host_Window;
	  wee.ShowDialog();
	}

	//---------------------------------------------------------------------------			

	public override SupportsOPN Supports_OPN { get { return default(SupportsOPN); } }

	#endregion

	#endregion

	/// <summary>Every dashboard page (ID, label), in page order; the property-grid pages step through it.</summary>
	internal IEnumerable<Tuple<PTPModuleWizardPageID, string>> Get_Data() { return All_Dashboard_Items().Select(item => Tuple.Create(item.Page_ID, item.Label)); }

	/// <summary>The dashboard pages shown for the design now (ID, label).</summary>
	internal IEnumerable<Tuple<PTPModuleWizardPageID, string>> Get_Active_Page_IDs() { return Visible_Dashboard_Items().Select(item => Tuple.Create(item.Page_ID, item.Label)); }
  }

  //------------------------------------------------------------------------------------------------------
}
