/*
 * Shows one status group of a snapshot as a row of status widgets inside RootPanel. Update stores
 * its arguments and rebuilds the widgets only when a text key changes; it then refreshes every
 * widget's caption, colors, tooltip and value. The key combines the group info, the status type,
 * the enabled indexes and the engineering-names setting. Set_Up_New_Controls chooses between one
 * combined widget and widgets per enabled index, and Add_Widget adds one widget per value for
 * multi-value groups. When the engineering-names setting changes, the key is cleared and Update
 * runs again with the stored arguments.
 */
namespace Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    using Com.ValmeRix.Timing.Device.WPF.Misc;
    using Free.Misc;
    using Com.ValmeRix.Timing.Device.IO;
    using Com.ValmeRix.Timing.Misc;
    using Com.ValmeRix.Timing.WPF.DepProp;
    using Com.ValmeRix.Timing.WPF.Misc;
    using Com.ValmeRix.Timing.WPF.Themes;

    using StatusType = Com.ValmeRix.Timing.Device.IO.StatusSnapshot.StatusType;

    #endregion Using Directives

    public partial class StatusSnapshotGroupItemControl
    {
        private List<WidgetInfo> Widgets;

        private string Data_Hash;

        private IStatusGroupSnapshot Group_Snapshot;

        private StatusType This_Status_Type;

        private StatusMap.SettingInfo Group_Info;

        private StatusSnapshotControl.GlobalOptions Options;

        private StatusSnapshotControl.UserPrefs User_Prefs;



        public StatusSnapshotGroupItemControl()
        {
            InitializeComponent();

            // Changing the engineering setting names alters the labels, so the widgets are rebuilt
            // through Clear_Widgets.
            UIUtils.Run_On_TimingAPI_EngineeringSettingNamesEnableChanged(this, names => Clear_Widgets());
        }



        /// <summary>
        /// Only the error message's visibility is checked; the number of widgets is not.
        /// </summary>
        public bool Is_Showing_A_Status_Widget
        {
            get
            {
                var vis = BadGroupNamesMessageBlock.Visibility != System.Windows.Visibility.Visible;

                return (vis);
            }
        }


        public void Update(
            StatusSnapshotControl.GlobalOptions opts,

            StatusSnapshotControl.UserPrefs prefs,

            IStatusGroupSnapshot group_snapshot,

            StatusType status_type)
        {
            Options = opts;

            User_Prefs = prefs;

            Group_Snapshot = group_snapshot;

            This_Status_Type = status_type;

            // Data_Hash starts as null, so the first call always rebuilds, which also creates the
            // Widgets list the loop below needs.
            var new_hash = Hash_Object(group_snapshot, status_type);

            if (new_hash != Data_Hash)
            {
                Set_Up_New_Controls();
            }

            Update_Pattern_Prefix_Text();

            // When a widget has no status value, its Value stays null and its colors are left as
            // they were.
            foreach (var widget_info in Widgets)
            {
                var val = group_snapshot.Status(status_type, widget_info.Bit_Index);

                var text = "";

                bool? value = null;

                Device.IO.StatusMap.ValueInfoBase VInfo = null;

                if (val != null)
                {
                    Device.IO.StatusMap.ValueMeaning value_meaning;

                    // In multi-value mode each widget stands for one value. It takes that value's
                    // meaning color only when Bit_Helper.Matches accepts the status against the
                    // widget's index; otherwise it is Neutral. Under Single_Widget the short
                    // labels are empty, so the value label alone becomes the caption; other
                    // schemes append "-label".
                    if (group_snapshot.Group_Info.Value_Mode == IO.StatusMap.ValueMode.Multi_Value)
                    {
                        var val_matches = Bit_Helper.Matches(val.Value, widget_info.Value_Mask_Or_Index);

                        VInfo = group_snapshot.Snapshot.Value_Info(group_snapshot.Group_Info, (ulong)widget_info.Value_Mask_Or_Index);

                        text = ((widget_info.Breakout_Scheme == IO.StatusMap.ValueBreakoutScheme.Single_Widget) ? VInfo.Label : ("-" + VInfo.Label)); 

                        value_meaning = (val_matches ? VInfo.Meaning : Device.IO.StatusMap.ValueMeaning.Neutral);
                    }
                    else
                    {
                        // Otherwise the raw status value selects the value info, and only Simple
                        // mode appends its label, and only when the value has one.
                        VInfo = group_snapshot.Snapshot.Value_Info(group_snapshot.Group_Info, val.Value);

                        value_meaning = VInfo.Meaning;

                        if (group_snapshot.Group_Info.Value_Mode == IO.StatusMap.ValueMode.Simple)
                        {
                            if (VInfo.Has_Label)
                            {
                                text = "-" + VInfo.Label;
                            }
                        }
                    }

                    var colors = group_snapshot.Snapshot.Value_Colors(value_meaning);

                    widget_info.Widget.True_State_FG = colors.Foreground.ToMediaColor();

                    widget_info.Widget.True_State_BG = colors.Background.ToMediaColor();

                    value = true;
                }

                // Captions are reset from the stored short labels on every pass, so the "-label"
                // suffix does not pile up across updates.
                widget_info.Widget.Customer_Mode_Caption = widget_info.Customer_Mode_Short_Label;

                widget_info.Widget.Engineering_Mode_Caption = widget_info.Engineering_Mode_Short_Label;

                if (!string.IsNullOrEmpty(text))
                {
                    widget_info.Widget.Customer_Mode_Caption += text;

                    widget_info.Widget.Engineering_Mode_Caption += text;
                }

                // The tooltip holds two lines: the labeled value for this bit from the DUT cache,
                // then the group description. It is empty when status tooltips are turned off.
                var tips = new StringBuilder();

                var VInfo2 = group_snapshot.Status_Info(status_type);

                tips.AppendLine(VInfo2.Labeled_Value(group_snapshot.Snapshot.DUT_Cache, widget_info.Bit_Index));

                tips.AppendLine(group_snapshot.Group_Info.Description);

                widget_info.Widget.Tooltip_Standard = Options.Show_Status_Tooltips ? tips.ToString().Trim() : "";

                // VInfo is null when the status value was null, so in that case only the group's
                // factory flag counts.
                widget_info.Widget.Enginerring_Only = group_snapshot.Group_Info.Factory_Only || (VInfo?.Factory_Only ?? false);

                // Only Flag statuses are marked sticky.
                widget_info.Widget.Is_Sticky = status_type == Com.ValmeRix.Timing.Device.IO.StatusSnapshot.StatusType.Flag;

                widget_info.Widget.Value = value;

                widget_info.Widget.Show_Hide();
            }
        }



        #region Private Methods

        private void Set_Up_New_Controls()
        {
            // Recomputed here because Clear_Widgets empties Data_Hash before calling Update.
            Data_Hash = Hash_Object(Group_Snapshot, This_Status_Type);

            Group_Info = Group_Snapshot.Status_Info(This_Status_Type);

            UIUtils.Clear_Children(RootPanel);

            Widgets = new List<WidgetInfo>();

            // A combined group with at least one enabled index gets a single widget at bit index
            // 0. Pattern_Label with false becomes its engineering caption and with true its
            // customer caption.
            if ((Group_Info.Multi_Mode == Device.IO.StatusMap.MultiMode.Everything_At_Once) && Group_Snapshot.Enabled_Indexes.Any())
            {
                // In this mode, we will show all Enabled_Indexes at once, in one widget.
                //
                BadGroupNamesMessageBlock.Visibility = System.Windows.Visibility.Collapsed;

                Add_Widget(Group_Snapshot, 0, Group_Snapshot.Pattern_Label(This_Status_Type, Group_Info, false), Group_Snapshot.Pattern_Label(This_Status_Type, Group_Info, true));
            }
            else
            {
                // In this mode, widgets get made for every enabled index.
                //
                bool enabled_bits_found = false;

                // Each enabled index gets its own widgets, with the same label text in both modes.
                foreach (var i in Group_Snapshot.Enabled_Indexes)
                {
                    var txt = Group_Snapshot.Label(This_Status_Type, i, !TimingAPI.Engineering_Setting_Names_Enable);

                    Add_Widget(Group_Snapshot, i, txt, txt);

                    enabled_bits_found = true;
                }

                // An Everything_At_Once group with no enabled indexes also lands here: the loop
                // adds nothing, and the message chosen from the live multi mode becomes visible.
                BadGroupNamesMessageBlock.Text = Group_Snapshot.Group_Info.Live.Multi_Mode == Device.IO.StatusMap.MultiMode.Everything_At_Once ? Device.Cr.Default.Bad_Group_Names_All_At_Once : Device.Cr.Default.Bad_Register_Value; 

                BadGroupNamesMessageBlock.SetVisible(!enabled_bits_found);
            }
        }



        private void Add_Widget(IStatusGroupSnapshot group_snapshot, int bit_index, string Engineering_Mode_Caption, string Customer_Mode_Caption)
        {
            // e is the number of widgets made for this bit: the value count in multi-value mode,
            // otherwise 1. With three values, i runs 0, 1, 2, and each widget stores its own i.
            for (int e = ((group_snapshot.Group_Info.Value_Mode == IO.StatusMap.ValueMode.Multi_Value) ? group_snapshot.Group_Info.Values.Count() : 1),
                     i = 0; i < e; ++i)
            {
                var info = new WidgetInfo();

                info.Value_Mask_Or_Index = i;

                info.Bit_Index = bit_index;

                info.Customer_Mode_Short_Label = Customer_Mode_Caption;

                info.Engineering_Mode_Short_Label = Engineering_Mode_Caption;

                info.Breakout_Scheme = group_snapshot.Status_Map.Bitflag_Value_Label_Scheme(group_snapshot.Group_Info);

                // Under Single_Widget the captions are blanked and one heading line precedes the
                // first value widget. For any bit after index 0, a wrap break first starts a new
                // line.
                if ((group_snapshot.Group_Info.Value_Mode == IO.StatusMap.ValueMode.Multi_Value) && (info.Breakout_Scheme == IO.StatusMap.ValueBreakoutScheme.Single_Widget))
                {
                    // In this special case, there is a single widget, representing the whole set,
                    // and a line above it saying what the set is.

                    info.Customer_Mode_Short_Label = info.Engineering_Mode_Short_Label = "";

                    if (i == 0)
                    {
                        if (bit_index > 0)
                        {
                            var div = new Com.ValmeRix.Timing.WPF.Controls.WrapPanelBreakControl();

                            RootPanel.Children.Add(div);
                        }

                        var text = new System.Windows.Controls.TextBlock()
                        {
                            Padding = new System.Windows.Thickness(0, 2, 0, 0),

                            Text = Customer_Mode_Caption,
                        };

                        RootPanel.Children.Add(text);
                    }
                }

                // Width and height of NaN leave the widget sized to its content.
                info.Widget = new StatusRegisterFieldControl2()
                {
                    Color_Scheme = StatusRegisterFieldControl2.ColorScheme.Custom,

                    Width = double.NaN,

                    Height = double.NaN,
                };

                info.Widget.Clear_Sticky_Action += () =>
                {
                    var res = System.Windows.MessageBox.Show(Cr_IO.Default.Clear_Action_Clears_All);
                };

                Widgets.Add(info);

                RootPanel.Children.Add(info.Widget);
            }
        }



        /// <summary>
        /// Builds a key such as "&lt;group hash&gt;-Flag-0-2-5-True" for enabled indexes 0, 2 and 5
        /// with engineering names on. A change in any part forces Update to rebuild.
        /// </summary>
        private string Hash_Object(IStatusGroupSnapshot group_snapshot, StatusType status_type)
        {
            return
            (
                group_snapshot.Group_Info.GetHashCode() + "-" +

                status_type.ToString() + "-" +

                string.Join("-", group_snapshot.Enabled_Indexes) + "-" +

                TimingAPI.Engineering_Setting_Names_Enable.ToString()
            );
        }



        /// <summary>
        /// Emptying the key makes the next Update rebuild; before the first Update there is nothing
        /// to redraw.
        /// </summary>
        private void Clear_Widgets()
        {
            Data_Hash = "";

            if (Group_Snapshot == null)
            {
                return;
            }

            Update(Options, User_Prefs, Group_Snapshot, This_Status_Type);
        }



        /// <summary>
        /// Group_Info is null until the first rebuild, and then there is nothing to label yet.
        /// </summary>
        private void Update_Pattern_Prefix_Text()
        {
            if (Group_Info == null)
            {
                return;
            }

            bool control_visible;

            // The combined widget's caption already comes from Pattern_Label, so a separate prefix
            // is hidden in that case.
            if ((Group_Info.Multi_Mode == IO.StatusMap.MultiMode.Everything_At_Once) && Group_Snapshot.Enabled_Indexes.Any())
            {
                control_visible = false;

                BadGroupNamesMessageBlock.Visibility = System.Windows.Visibility.Collapsed;
            }
            else if (Options.Show_Pattern_Prefix(User_Prefs))
            {
                control_visible = true;

                var use_shortname = TimingAPI.Engineering_Setting_Names_Enable;

                PatternPrefixMessageBlock.Text = Group_Snapshot.Pattern_Label(This_Status_Type, Group_Info, !use_shortname);
            }
            else
            {
                control_visible = false;
            }

            PatternPrefixMessageBlock.SetVisible(control_visible);
        }

        #endregion Private Methods

        #region Private Types

        /// <summary>
        /// Links one widget to its bit index, its value index and the captions it is reset to on
        /// each update.
        /// </summary>
        private class WidgetInfo
        {
            public int Bit_Index;

            public int Value_Mask_Or_Index;

            public string Customer_Mode_Short_Label;

            public string Engineering_Mode_Short_Label;

            public Device.IO.StatusMap.ValueBreakoutScheme Breakout_Scheme;

            public StatusRegisterFieldControl2 Widget;



            public WidgetInfo()
            {
            }
        }

        #endregion
    }
}
