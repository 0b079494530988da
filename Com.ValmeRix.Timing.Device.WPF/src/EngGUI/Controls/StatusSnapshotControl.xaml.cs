/*
 * Hosts a WPF panel that shows one row per status group of a device snapshot, grouped under
 * section headers and filtered by licence access level and user preferences. Bind attaches a
 * device, status map, options and preferences and clears any rows already built. The first
 * snapshot applied builds the rows, and later snapshots only update them. Preference changes and
 * access-level changes re-run the filter and re-apply the last snapshot. Snapshots are read off
 * the UI thread, through Update_From_UI or Update_From_Thread, and always applied on the UI
 * thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Logging;
using System.Xml.Serialization;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Com.ValmeRix.Timing.Security;
using static Com.ValmeRix.Timing.WPF.TimingAPI;

namespace Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls
{
    /// <summary>
    /// Interaction logic for StatusSnapshotControl.xaml
    /// </summary>
    public partial class StatusSnapshotControl : UserControl
    {
        #region Public

        /// <summary>
        /// Holds host-wide feature settings; each Show_ property turns one availability field into
        /// a yes/no through whenFA, so the checks are made each time they are read.
        /// </summary>
        public class GlobalOptions
        {
            public FeatureAvailablility When_Tooltips = FeatureAvailablility.Everyone;
            public FeatureAvailablility Status_Tooltips = FeatureAvailablility.Everyone;
            public FeatureAvailablility Options_Bar = FeatureAvailablility.Everyone;
            public FeatureAvailablility Pattern_Prefix_Option = FeatureAvailablility.Everyone;

            public bool Show_When_Tooltips => whenFA(When_Tooltips);
            public bool Show_Status_Tooltips => whenFA(Status_Tooltips);
            public bool Show_Options_Bar => whenFA(Options_Bar);
            public bool Show_Pattern_Prefix_Option => whenFA(Pattern_Prefix_Option);

            /// <summary>
            /// The prefix is shown only when the option is offered and the user has also turned it
            /// on.
            /// </summary>
            public bool Show_Pattern_Prefix(UserPrefs prefs) => Show_Pattern_Prefix_Option && prefs.Show_Pattern_Prefix;
        }

        [Serializable]
        public enum LevelFilter
        {
            All = 0,
            PrimaryOnly = 1,
            SecondaryOnly = 2
        }

        /// <summary>
        /// Each key string is both the storage key for get/set and the name the editors bind to in
        /// Bind, so a key must match its property name.
        /// </summary>
        [XmlType("StatusSnapshotControlUserPrefs")]
        [Serializable]
        public class UserPrefs : NotifyPropertyChanged
        {
            public static string Name_Filter_Key = "Name_Filter";
            public static string Level_Filter_Key = "Level_Filter";
            public static string Show_Factory_Only_Key = "Show_Factory_Only";
            public static string Show_Pattern_Prefix_Key = "Show_Pattern_Prefix";

            public UserPrefs()
            {
                this.Name_Filter = "";
                this.Show_Factory_Only = false;
                this.Level_Filter = LevelFilter.All;
            }

            public string Name_Filter { get => get<string>(Name_Filter_Key); set => set(Name_Filter_Key, value); }
            public LevelFilter Level_Filter { get => get<LevelFilter>(Level_Filter_Key); set => set(Level_Filter_Key, value); }
            public bool Show_Factory_Only { get => get<bool>(Show_Factory_Only_Key); set => set(Show_Factory_Only_Key, value); }
            public bool Show_Pattern_Prefix { get => get<bool>(Show_Pattern_Prefix_Key); set => set(Show_Pattern_Prefix_Key, value); }
        }

        public StatusSnapshotControl()
        {
            InitializeComponent();

            StackPanel_Status.Clear_Children(); // Remove these children so they can be visible in the Visual Studio designer.

            // Show_Row and Bind_To_Options both depend on the factory access level, so a change
            // re-applies option visibility and re-filters the rows.
            this.Run_On_TimingAPI_LockedFeatureEnableChanged(
                (locked) =>
                {
                    // Won't matter if it changed when we're not visible.

                    Bind_To_Options();
                    MaybeUpdateFromSnapshot();
                }
            );

            // Opts is still null here, so the options bar and prefix checkbox start hidden until
            // Bind supplies options.
            Bind_To_Options();

            this.Run_Load_Unload(
                () =>
                {
                    // OnLoad:
                    Prefs.PropertyChanged += Prefs_PropertyChanged;
                },
                () =>
                {
                    // OnUnload:
                    Prefs.PropertyChanged -= Prefs_PropertyChanged;
                }
            );
        }

        /// <summary>
        /// The four public properties are replaced together by Bind.
        /// </summary>
        public GlobalOptions Opts { get; private set; }
        public UserPrefs Prefs { get; private set; }
        public IStatusSnapshot Last_Snapshot { get; private set; }
        public IStatusMap Status_Map { get; private set; }

        /// <summary>
        /// Unbinding first detaches the editors from any earlier Prefs. The Prefs subscription is
        /// added when the control loads, or here if it is already loaded.
        /// </summary>
        public void Bind(IDUT dut, IStatusMap status_map, GlobalOptions opts, UserPrefs prefs)
        {
            // Rows are cleared so the next snapshot rebuilds them for the new status map.
            // Last_Snapshot is reset so an old map's snapshot is not replayed against new rows.
            Unbind();

            Row_Map.Clear();
            Section_To_Section_Row_Map.Clear();
            StackPanel_Status.Clear_Children();
            Last_Snapshot = null;

            DUT = dut;
            Status_Map = status_map;

            Opts = opts;
            Prefs = prefs;

            // When the control is not loaded yet, the load handler makes this subscription
            // instead.
            if (IsLoaded && Prefs != null)
            {
                Prefs.PropertyChanged += Prefs_PropertyChanged;
            }

            Checkedit_ShowFactory.Bind(Prefs, UserPrefs.Show_Factory_Only_Key);
            Checkedit_ShowPrefix.Bind(Prefs, UserPrefs.Show_Pattern_Prefix_Key);
            Text_Filter.Bind(Prefs, UserPrefs.Name_Filter_Key, true);
            comboBox_Level.Bind(Prefs, UserPrefs.Level_Filter_Key);

            // Re-run now that Opts exists, because the constructor call saw null options.
            Bind_To_Options();
        }

        /// <summary>
        /// Takes the snapshot on a worker thread and applies it back on the calling thread.
        /// A failed read reaches this catch, so it can be shown to the user.
        /// </summary>
        public async Task Update_From_UI(bool show_exceptions_to_user)
        {
            try
            {
                UIUtils.Cursor_Busy();

                // Status_Map and DUT are read inside the worker lambda, so they must not be
                // rebound while a read is running.
                IStatusSnapshot snap = await new Func<IStatusSnapshot>(() =>
                {
                    return Status_Map.Take_Snapshot(DUT);
                }).Run_Async();

                Update_From_Snapshot(snap);

                UIUtils.Cursor_Normal();
            }
            catch (Exception ex)
            {
                UIUtils.Cursor_Normal();
                Log.Error(ex, "Update status error");
                if (show_exceptions_to_user)
                {
                    MessageWindow.Do_Show_Ex_Messages_Dialog(ex, "Status Error");
                }
            }
        }

        /// <summary>
        /// The caller's thread does the slow device read. A failed read becomes a null snapshot
        /// that is only logged, and applying it is queued to the UI thread without waiting.
        /// </summary>
        public void Update_From_Thread()
        {
            IStatusSnapshot snap = Take_Snapshot();

            UIUtils.Run_On_UI_Thread_Async(
                () =>
                {
                    Update_From_Snapshot(snap);
                }
            );
        }

        async public Task Clear_Flags(bool show_exceptions_to_user)
        {
            try
            {
                UIUtils.Cursor_Busy();

                await new Action(() =>
                {
                    // The USB lock is held for the whole clear. The batch-log end call is in a
                    // finally, so every start is paired with an end even if clearing throws.
                    using (var l = DUT.USB.Lock())
                    {
                        TimingLogger.OnStartBatchProcess(LogSource.BatchMODE, DUT.USB);
                        try
                        {
                            Status_Map.Clear_Flags(DUT);
                        }
                        finally
                        {
                            TimingLogger.OnEndBatchProcess(DUT.USB);
                        }
                    }
                }).Run_Async();

                // The busy cursor is reset before the refresh, because Update_From_UI sets and
                // resets it itself.
                UIUtils.Cursor_Normal();

                // Update_From_UI catches its own errors, so a failed refresh after a successful
                // clear is reported as a status error, not a clear-flags error.
                await Update_From_UI(show_exceptions_to_user);
            }
            catch (Exception ex)
            {
                UIUtils.Cursor_Normal();
                Log.Error(ex, "Clear flags error");
                if (show_exceptions_to_user)
                {
                    MessageWindow.Do_Show_Ex_Messages_Dialog(ex, "Clear-Flags Error");
                }
            }
        }

        /// <summary>
        /// Decides whether a group's row is shown. Factory-only groups are hidden without advanced
        /// access whatever the preferences say. The preference filters apply only while the options
        /// bar is shown, so hiding the bar shows every allowed row. Example: with Level_Filter
        /// PrimaryOnly, a Secondary group returns false and a Primary group goes on to the name
        /// check.
        /// </summary>
        public bool Show_Row(IStatusGroupInfo ginfo)
        {
            if (ginfo.Factory_Only)
            {
                if (!FactoryLicensing_AccessLevelEnabled(FBL.Level.ADVANCED))
                {
                    return false;
                }
            }

            if (Opts.Show_Options_Bar)
            {
                if (ginfo.Factory_Only)
                {
                    if (!Prefs.Show_Factory_Only)
                    {
                        return false;
                    }
                }

                if (Prefs.Level_Filter == LevelFilter.PrimaryOnly)
                {
                    if (ginfo.Level == StatusMap.StatusLevel.Secondary)
                    {
                        return false;
                    }
                }

                if (Prefs.Level_Filter == LevelFilter.SecondaryOnly)
                {
                    if (ginfo.Level == StatusMap.StatusLevel.Primary)
                    {
                        return false;
                    }
                }

                // A blank or whitespace-only name filter counts as no filter.
                if (!string.IsNullOrWhiteSpace(Prefs.Name_Filter))
                {
                    if (!ginfo.Matches(Prefs.Name_Filter))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        private void Button_Clear_Live_Filter_Click(object sender, RoutedEventArgs e)
        {
            // Empty text counts as no filter, because Show_Row skips blank names.
            Text_Filter.Text = "";
        }

        #endregion


        #region Private

        private IDUT DUT;
        /// <summary>
        /// Guards Update_From_Snapshot against a nested call on the same thread.
        /// </summary>
        private bool IsUpdating;
        /// <summary>
        /// Keyed by group info from the first snapshot; later snapshots look their rows up here.
        /// </summary>
        private Dictionary<IStatusGroupInfo, StatusRow> Row_Map = new Dictionary<IStatusGroupInfo, StatusRow>();
        /// <summary>
        /// One header per section name, used only to switch header visibility.
        /// </summary>
        private Dictionary<string, StatusSectionHeaderRow> Section_To_Section_Row_Map = new Dictionary<string, StatusSectionHeaderRow>();

        private void Prefs_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            MaybeUpdateFromSnapshot();
        }

        private void StatusSnapshotControl_Unloaded(object sender, RoutedEventArgs e)
        {
            Unbind();
        }

        /// <summary>
        /// Any read error is logged and turned into null, so the caller gets no exception.
        /// </summary>
        private IStatusSnapshot Take_Snapshot()
        {
            
            try
            {
                return Status_Map.Take_Snapshot(DUT);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Couldn't get status.");
                return null;
            }
            
        }

        private void Update_From_Snapshot(IStatusSnapshot snap)
        {
            // A call made while an update is already running is logged and dropped, not nested.
            if (IsUpdating)
            {
                Log.Warning("A snapshot update is already in progress.");
                return;
            }

            try
            {
                IsUpdating = true;

                // A null snapshot is stored too, so MaybeUpdateFromSnapshot stops replaying until
                // a good read arrives. Existing rows keep their last values.
                Last_Snapshot = snap;

                if (snap != null)
                {
                    if (Row_Map.Count == 0)
                    {
                        // One-time initialization:

                        string last_section_name = "";
                        // A header is added each time the section name differs from the previous
                        // group's, so a section's groups are expected to arrive one after another.
                        // Example: sections A, A, B give header A, two rows, header B, one row.
                        foreach (IStatusGroupSnapshot group_snapshot in snap.Groups)
                        {
                            string section_name = group_snapshot.Group_Info.Section_Name;
                            if (section_name != last_section_name)
                            {
                                var sec_row = new StatusSectionHeaderRow(section_name);
                                Section_To_Section_Row_Map[section_name] = sec_row;

                                StackPanel_Status.Children.Add(sec_row);
                                last_section_name = section_name;
                            }

                            var row = new StatusRow();
                            row.Update(Opts, Prefs, group_snapshot);

                            StackPanel_Status.Children.Add(row);
                            Row_Map[group_snapshot.Group_Info] = row;
                        }
                    }
                    else
                    {
                        // Every later snapshot must hold only groups seen in the first one. An
                        // unknown group throws KeyNotFoundException, and the finally still clears
                        // IsUpdating.
                        foreach (IStatusGroupSnapshot group_snapshot in snap.Groups)
                        {
                            var row = Row_Map[group_snapshot.Group_Info];
                            row.Update(Opts, Prefs, group_snapshot);
                        }
                    }
                }

                // Runs even for a null snapshot, so filter changes still apply to the rows already
                // built.
                Update_Visibility();
            }
            finally
            {
                IsUpdating = false;
            }
        }

        private void MaybeUpdateFromSnapshot()
        {
            // Visibility is refreshed first so the filters apply even when no snapshot is held.
            // With a snapshot, the rows are updated again with the current Prefs, for example to
            // show or hide the pattern prefix.
            Update_Visibility();
            if (Last_Snapshot != null)
            {
                Update_From_Snapshot(Last_Snapshot);
            }
        }

        private void Update_Visibility()
        {
            // Used as a set of section names that have at least one visible row.
            var section_rows = new Dictionary<string, bool>();
            foreach (var pair in Row_Map)
            {
                var ginfo = pair.Key;
                var row = pair.Value;

                bool vis = Show_Row(ginfo);
                row.SetVisible(vis);
                if (vis)
                {
                    section_rows[ginfo.Section_Name] = true;
                }
            }

            // Make sure each section is only visible if there is a row present:

            foreach (var pair in Section_To_Section_Row_Map)
            {
                var section_name = pair.Key;
                // A header is hidden when every row in its section is filtered out. Example: if
                // both rows of section X fail Show_Row, X is never added to the set and its header
                // is hidden.
                pair.Value.SetVisible(section_rows.ContainsKey(section_name));
            }
        }

        private void Bind_To_Options()
        {
            // The factory checkbox follows the access level only, not Opts.
            Checkedit_ShowFactory.SetVisible(FactoryLicensing_AccessLevelEnabled(FBL.Level.ADVANCED));

            // Without options the bar and the prefix checkbox stay hidden.
            StackPanel_Options.SetVisible(Opts?.Show_Options_Bar ?? false);
            Checkedit_ShowPrefix.SetVisible(Opts?.Show_Pattern_Prefix_Option ?? false);
        }

        private void Unbind()
        {
            // Removing the handler is harmless when it was never added, so Unbind can run twice,
            // from Bind and from Unloaded.
            if (Prefs != null)
            {
                Prefs.PropertyChanged -= Prefs_PropertyChanged;
            }
            Checkedit_ShowPrefix.Unbind();
            Checkedit_ShowFactory.Unbind();
            Text_Filter.Unbind();
            comboBox_Level.Unbind();
        }

        #endregion
    }
}
