/*
 * Takes a one-time reading of a device's status and renders it as text reports. The constructor
 * copies the device into an offline cache and builds one group object per group in the status map.
 * It reads the enable settings, works out from each group's When conditions which items are
 * enabled, then reads only the live and flag settings those items need and stores the values per
 * item. The steps run in a fixed order: build groups, Before_Fill, enable fill, enable evaluation,
 * value fill, value gathering, Adjust_Live_And_Flags. Gen_Report, As_Table and ToString print the
 * groups sorted by section number and then by level.
 */
using IWorkSheet = A.SiTable;
using Com.ValmeRix.Timing.Device.Misc;
using Free.Misc;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;

using A = Free.Misc;
using LN = Free.Misc.LocalizableStrings;
using StringList = Com.ValmeRix.Timing.Misc.StringList;

namespace Com.ValmeRix.Timing.Device.IO
{
  /// <summary>
  /// Base class for status snapshots; subclasses customize the result through the virtual
  /// Create_Status_Group_Snapshot, Before_Fill and Adjust_* hooks, which the constructor calls.
  /// </summary>
  public abstract class StatusSnapshot<TStatusMap, TRegmap, TStatusSnapshot> : IStatusSnapshot

    where TStatusMap : IStatusMap
    where TRegmap : IDUTRegisterMap
    where TStatusSnapshot : IStatusSnapshot
  {
    /// <summary>
    /// The status map passed to the constructor; group snapshots reach it through their Snapshot
    /// property.
    /// </summary>
    public readonly TStatusMap Status_Map;
    /// <summary>
    /// One group snapshot per entry of Status_Map.Groups, in the map's order; the list is fixed
    /// once the constructor has built it.
    /// </summary>
    public readonly System.Collections.ObjectModel.ReadOnlyCollection<StatusSnapshot<TStatusMap, TRegmap, TStatusSnapshot>.StatusGroupSnapshot> Groups;

    //------------------------------------------------------------------------
    public StatusSnapshot(TStatusMap status_map, IDUT dut)
    //------------------------------------------------------------------------
    {
      this.Status_Map = status_map;
      // Every later read goes through this offline copy, so the snapshot does not change once
      // construction ends.
      this.DUT_Cache = dut.Create_Offline_DUT();

      #region Create Group objects without values
      List<StatusGroupSnapshot> groups = new List<StatusGroupSnapshot>();
      foreach (IStatusGroupInfo group_info in status_map.Groups)
      {
        // Built through the virtual factory so that a subclass can supply its own group type.
        StatusGroupSnapshot g = Create_Status_Group_Snapshot();
        g.Snapshot = this;
        // The cast throws InvalidCastException if the map holds a group info of a different
        // concrete type.
        g.Group_Info = (StatusMap<TRegmap, TStatusSnapshot>.StatusGroupInfo)group_info;
        // Every array is sized to the group's item count; Flag stays null when the group has no
        // flag setting, and later code checks for that.
        g.Enabled = new bool[group_info.Num_Items];
        g.Live = new ulong?[group_info.Num_Items];
        if (group_info.Flag != null) g.Flag = new ulong?[group_info.Num_Items];

        groups.Add(g);
      }
      this.Groups = groups.AsReadOnly();
      #endregion

      // At this point the groups exist, but Enabled holds only false and Live holds only null,
      // because nothing has been read from the device yet.
      Before_Fill(status_map, dut);

      #region Fill DUT
      // The first fill reads only the settings that the map lists as Enable settings, so the When
      // conditions below see current values.
      this.DUT_Cache.Fill(dut, delegate(IRegmapSetting s)
      {
        return status_map.Settings[StatusMap.SettingType.Enable].Contains(s);
      });
      #endregion

      #region Calculate Enable
      List<IRegmapSetting> to_fill_settings = new List<IRegmapSetting>();

      foreach (StatusGroupSnapshot group in Groups)
      {
        for (int index = 0; index < group.Num_Items; index++)
        {
          bool enabled;

          #region When
          if (group.Group_Info.When != null)
          {
            // The query is lazy, so All or Any below stops at the first deciding value; with an
            // empty When list, All gives true and Any gives false.
            IEnumerable<bool> values = group.Group_Info.When.Select(w => w.Is_Enabled(DUT_Cache, index));

            switch (group.Group_Info.When_Condition)
            {
              case StatusMap.WhenCondition.All:
                enabled = values.All(v => v);
                break;
              case StatusMap.WhenCondition.Any:
                enabled = values.Any(v => v);
                break;
              default:
                // Any other When_Condition value makes construction fail.
                throw new NotImplementedException();
            }
          }
          else
          {
            // A group with no When conditions has all of its items enabled.
            enabled = true;
          }
          #endregion

          // A subclass can override the computed state here before it is stored and used to pick
          // the settings to read.
          enabled = Adjust_Enable(group, index, enabled);

          group.Enabled[index] = enabled;

          #region To Fill
          // Only enabled items add their settings to the second fill, which keeps the number of
          // device reads down.
          if (enabled)
          {
            to_fill_settings.Add(group.Group_Info.Live.Setting_For_Index(index));
            if (group.Group_Info.Flag != null) to_fill_settings.Add(group.Group_Info.Flag.Setting_For_Index(index));
          }
          #endregion
        }
      }

      // One setting can serve several indexes, or both live and flag, so duplicates are removed
      // before the fill.
      to_fill_settings = to_fill_settings.Distinct().ToList();
      #endregion

      #region Fill
      // The second fill reads the live and flag settings of enabled items only.
      this.DUT_Cache.Fill(dut, to_fill_settings);
      #endregion

      #region Gather Values
      foreach (StatusGroupSnapshot group in Groups)
      {
        for (int index = 0; index < group.Num_Items; index++)
        {
          // Every index is queried, including disabled ones, whose settings were not read in the
          // second fill; those get whatever the cache returns for them.
          ulong? live_value = group.Group_Info.Live.Value(DUT_Cache, index);
          group.Live[index] = Adjust_Live(group, index, live_value);

          if (group.Group_Info.Flag != null)
          {
            ulong? flag_value = group.Group_Info.Flag.Value(DUT_Cache, index);
            // Flag is written only when the group has a flag setting, which matches the arrays
            // allocated above.
            group.Flag[index] = Adjust_Flag(group, index, flag_value);
          }
        }
      }
      #endregion

      // Runs after every group is filled, so an override can adjust values across groups.
      Adjust_Live_And_Flags();
    }
    //------------------------------------------------------------------------

    public IOfflineDUT DUT_Cache { get; private set; }

    /// <summary>
    /// The interface members expose the same data under the interface types.
    /// </summary>
    IStatusMap IStatusSnapshot.Status_Map => Status_Map;
    IEnumerable<IStatusGroupSnapshot> IStatusSnapshot.Groups => Groups;

    //------------------------------------------------------------------------
    [Obsolete("Use Gen_Report()")]
    public IWorkSheet As_Table(bool compact = true, StatusSnapshot.GroupSnapshotTestDelegate include_group_test = null)
    //------------------------------------------------------------------------
    {
      IWorkSheet t = new IWorkSheet();

      // Three fixed columns, then one combined live/flag column in compact mode or three separate
      // columns otherwise.
      StringList headers = new StringList(LN.ZZ(2202), LN.ZZ(11135), LN.ZZ(11146));
      if (compact) headers.Add(LN.ZZ(11169));
      else headers.Add(LN.ZZ(11182), LN.ZZ(11191), LN.ZZ(11200));
      t.Add_Row(headers);

      // Holds the previous row's section and level, so repeated values are left blank in the
      // table.
      string section_name = "";
      string level = "";
      foreach (StatusGroupSnapshot group in this.Ordered_And_Filtered_Groups(include_group_test))
      {
        string to_section_name = group.Group_Info.Section_Name;
        string to_level = group.Group_Info.Level.ToString();

        string to_section_name_display = (section_name != to_section_name) ? to_section_name : "";
        // A new section clears the remembered level, so its first row always shows a level, even
        // one equal to the last row of the previous section.
        if (to_section_name_display != "") level = "";
        string to_level_display = (level != to_level) ? to_level : "";

        string descr_display = group.Group_Info.Description;

        string live = group.Labels_And_Status(StatusSnapshot.StatusType.Live, label_sep: LN.ZZ(11209), multi_pattern_sep: LN.ZZ(1683));
        // A group without a flag gets a placeholder text in compact mode and an empty cell in the
        // full layout.
        string flag = group.Flag != null ? group.Labels_And_Status(StatusSnapshot.StatusType.Flag, label_sep: LN.ZZ(11209), multi_pattern_sep: LN.ZZ(1683)) : compact ? LN.ZZ(4329) : "";
        string when = group.Group_Info.When_Description;

        if (compact)
        {
          // In compact mode the enable condition is appended to the description, because there is
          // no separate column for it.
          if (group.Group_Info.When != null) descr_display += Environment.NewLine + LN.ZZ(11212) + when + LN.ZZ(10759);
          string live_flag_display = LN.ZZ(11237) + live + Environment.NewLine + LN.ZZ(11250) + flag;

          t.Add_Row(to_section_name_display, to_level_display, descr_display, live_flag_display);
        }
        else
        {
          // The full layout has six cells, one for each header.
          t.Add_Row(to_section_name_display, to_level_display, descr_display, live, flag, when);
        }

        section_name = to_section_name;
        level = to_level;
      }

      return t;
    }
    //------------------------------------------------------------------------

    public override string ToString()
    //------------------------------------------------------------------------
    {
      return this.Gen_Report();
    }
    //------------------------------------------------------------------------

    public string Gen_Report(StatusSnapshot.ReportOptions opts = null)
    //------------------------------------------------------------------------
    {
      // Without options the report uses the defaults of a new ReportOptions.
      if (opts == null) opts = new StatusSnapshot.ReportOptions();

      StringBuilder sb = new StringBuilder();
      Gen_Report_Internal_State state = new Gen_Report_Internal_State { Options = opts, Sb = sb };
      string section_cur = "";
      foreach (StatusGroupSnapshot group in this.Ordered_And_Filtered_Groups(opts.Include_Group_Test))
      {
        // Puts a blank line before each group except the first.
        if (sb.Length > 0) sb.AppendLine();

        string section = group.Group_Info.Section_Name;
        string level = group.Group_Info.Level.ToString();
        string descr = group.Group_Info.Description;
        string live = group.Labels_And_Status(StatusSnapshot.StatusType.Live, opts.Include_Pattern_For_Multi_Bits_Settings, label_sep: LN.ZZ(11209), multi_pattern_sep: LN.ZZ(1683));
        string flag = group.Flag != null ? group.Labels_And_Status(StatusSnapshot.StatusType.Flag, opts.Include_Pattern_For_Multi_Bits_Settings, label_sep: LN.ZZ(11209), multi_pattern_sep: LN.ZZ(1683)) : LN.ZZ(4329);
        string when = group.Group_Info.When_Description;
        if (group.Group_Info.When != null) when = LN.ZZ(11263) + when;

        // Groups come sorted by section number, so each section name normally changes only once;
        // the header is printed when it does.
        if (section_cur != section)
        {
          if (opts.Include_Section_Headers)
          {
            sb.AppendLine(section);
            // The underline repeats a string once per character of the section name.
            sb.AppendLine(LN.ZZ(10615).Dup(section.Length));
            sb.AppendLine();
          }
          section_cur = section;
        }

        // The level is always appended to the description; the enable condition is appended only
        // if the options ask for it.
        string descr_display = descr + LN.ZZ(11274) + level + LN.ZZ(10759);
        if (opts.Include_Enable_Logic_In_Description) descr_display += LN.ZZ(11274) + when + LN.ZZ(10759);

        Gen_Report_Add_Item(LN.ZZ(11146), descr_display, ref state);

        if (opts.Include_Enable_State)
        {
          if (group.Group_Info.When != null)
          {
            string enables = "";
            // Each When setting adds one joined list of labeled values, and the lists are joined
            // with a further separator.
            foreach (string[] descrs_state in group.Enables_State_Description())
            {
              if (enables.Length > 0) enables += LN.ZZ(11279);
              enables += descrs_state.Separated_List(LN.ZZ(11286));
            }

            // The line is written only for groups with When conditions; a group without them adds
            // nothing here, even when enable state is requested.
            Gen_Report_Add_Item(LN.ZZ(11291), enables, ref state);
          }
        }

        Gen_Report_Add_Item(LN.ZZ(11182), live, ref state);

        Gen_Report_Add_Item(LN.ZZ(11191), flag, ref state);
      }

      return sb.ToString();
    }
    //------------------------------------------------------------------------

    public void Save_Report(string text_filename, StatusSnapshot.ReportOptions opts = null)
    //------------------------------------------------------------------------
    {
      // Writes the generated report text to the given file name.
      File.WriteAllText(text_filename, this.Gen_Report(opts));
    }
    //------------------------------------------------------------------------

    private static void Gen_Report_Add_Item(string name, string value, ref Gen_Report_Internal_State state)
    //------------------------------------------------------------------------
    {
      // Item names are padded to 13 characters so that all values start in the same column; a
      // longer name is not padded.
      int indent_num = 13;
      TextWrapper text_wrapper = new TextWrapper();
      text_wrapper.Indent = (name + LN.ZZ(3302)).PadRight(indent_num);
      // Wrapped continuation lines get an indent made of 13 repeats of a string, matching the
      // width of the padded name.
      text_wrapper.Next_Line_Indent = LN.ZZ(11304).Dup(indent_num);
      text_wrapper.Line_Length = state.Options.Line_Length;

      state.Sb.Append(text_wrapper.Parse(value));
    }
    //------------------------------------------------------------------------
    private struct Gen_Report_Internal_State
    //------------------------------------------------------------------------
    {
      /// <summary>
      /// Carries the options and the shared StringBuilder; it is passed by ref into
      /// Gen_Report_Add_Item.
      /// </summary>
      public StatusSnapshot.ReportOptions Options;
      public StringBuilder Sb;
    }
    //------------------------------------------------------------------------

    public virtual StatusMap.ValueInfoBase Value_Info(IStatusGroupInfo group_info, ulong value_or_bit_index)
    {
      // Looks for a Values entry whose Value_Or_Bit_Index equals the value; if the group has no
      // Values, the ?. makes the result null and the fallback is used.
      StatusMap.ValueInfo value_info = group_info.Values?.FirstOrDefault(v => v.Value_Or_Bit_Index == value_or_bit_index);
      if (value_info != null) return value_info;

      // Fallback: a one-bit live setting gets an empty label, any wider one gets the number as
      // text; 0 means None and anything else means Info, so 5 gives label "5" with Info.
      return new StatusMap.ValueInfoBase()
      {
        Label = group_info.Live.Num_Bits == 1 ? "" : value_or_bit_index + "",
        Meaning = value_or_bit_index == 0 ? StatusMap.ValueMeaning.None : StatusMap.ValueMeaning.Info
      };
    }
    //------------------------------------------------------------------------

    public virtual StatusMap.ValueColors Value_Colors(StatusMap.ValueMeaning meaning)
    {
      // Each known meaning maps to a fixed pair of colors: white with a dark color for Error,
      // Warn, Info and Valid, and black with light gray for None.
      switch (meaning)
      {
        case StatusMap.ValueMeaning.Error:
          return new StatusMap.ValueColors(Color.White, Color.DarkRed);
        case StatusMap.ValueMeaning.Warn:
          return new StatusMap.ValueColors(Color.White, Color.DarkOrange);
        case StatusMap.ValueMeaning.Info:
          return new StatusMap.ValueColors(Color.White, Color.DarkBlue);
        case StatusMap.ValueMeaning.Valid:
          return new StatusMap.ValueColors(Color.White, Color.DarkGreen);
        case StatusMap.ValueMeaning.None:
          return new StatusMap.ValueColors(Color.Black, Color.FromArgb(240, 240, 240));
        default:
          // Any other meaning throws.
          throw new NotImplementedException();
      }
    }
    //------------------------------------------------------------------------

    protected IEnumerable<StatusGroupSnapshot> Ordered_And_Filtered_Groups(StatusSnapshot.GroupSnapshotTestDelegate include_group_test)
    //------------------------------------------------------------------------
    {
      // Filters first and then sorts by section number and level; the query is lazy, and
      // OrderBy/ThenBy keep Groups order for ties.
      return
        (from g in Groups where include_group_test == null || include_group_test(g) select g).
        OrderBy(g => g.Group_Info.Section_Num).
        ThenBy(g => g.Group_Info.Level);
    }
    //------------------------------------------------------------------------

    /* Used to create the correct instance of StatusGroupSnapshot in TStatusSnapshot objects */
    protected virtual StatusGroupSnapshot Create_Status_Group_Snapshot()
    {
      // The base version returns the plain nested group type.
      return new StatusSnapshot<TStatusMap, TRegmap, TStatusSnapshot>.StatusGroupSnapshot();
    }
    //------------------------------------------------------------------------

    protected virtual bool Adjust_Enable(StatusGroupSnapshot group, int index, bool enabled)
    //------------------------------------------------------------------------
    {
      // Each Adjust_* hook returns its input unchanged unless a subclass overrides it.
      return enabled;
    }
    //------------------------------------------------------------------------

    protected virtual ulong? Adjust_Live(StatusGroupSnapshot group, int index, ulong? value)
    //------------------------------------------------------------------------
    {
      return value;
    }
    //------------------------------------------------------------------------

    protected virtual ulong? Adjust_Flag(StatusGroupSnapshot group, int index, ulong? value)
    //------------------------------------------------------------------------
    {
      return value;
    }
    //------------------------------------------------------------------------

    protected virtual void Adjust_Live_And_Flags()
    //------------------------------------------------------------------------
    {
    }
    //------------------------------------------------------------------------

    protected virtual void Before_Fill(TStatusMap status_map, IDUT dut)
    {
    }
    //------------------------------------------------------------------------

    public class StatusGroupSnapshot : IStatusGroupSnapshot
    {
      /// <summary>
      /// The setters are internal, so only this assembly (in practice the snapshot constructor)
      /// fills in the group's links and arrays.
      /// </summary>
      StatusSnapshot<TStatusMap, TRegmap, TStatusSnapshot> _snapshot;
      public StatusSnapshot<TStatusMap, TRegmap, TStatusSnapshot> Snapshot
      {
        get => this._snapshot;
        internal set => this._snapshot = value;
      }
      IStatusSnapshot IStatusGroupSnapshot.Snapshot => this.Snapshot;

      public TStatusMap Status_Map => this.Snapshot.Status_Map;
      IStatusMap IStatusGroupSnapshot.Status_Map => this.Status_Map;

      StatusMap<TRegmap, TStatusSnapshot>.StatusGroupInfo _group_info;
      public StatusMap<TRegmap, TStatusSnapshot>.StatusGroupInfo Group_Info
      {
        get => this._group_info;
        internal set => this._group_info = value;
      }
      IStatusGroupInfo IStatusGroupSnapshot.Group_Info => this.Group_Info;

      public StatusMap.SettingInfo Status_Info(StatusSnapshot.StatusType type)
      {
        // Returns the map's live or flag setting; any other status type throws.
        switch (type)
        {
          case StatusSnapshot.StatusType.Live:
            return this.Group_Info.Live;
          case StatusSnapshot.StatusType.Flag:
            return this.Group_Info.Flag;
          default:
            throw new NotSupportedException();
        }
      }

      bool[] _enabled;
      public bool[] Enabled
      {
        get => this._enabled;
        internal set => this._enabled = value;
      }
      /// <summary>
      /// True when at least one item is enabled; false when there are no items.
      /// </summary>
      public bool Has_Enable => this.Enabled.Any(e => e == true);

      ulong?[] _live;
      public ulong?[] Live
      {
        get => this._live;
        internal set => this._live = value;
      }

      ulong?[] _flag;
      public ulong?[] Flag
      {
        get => this._flag;
        internal set => this._flag = value;
      }

      /// <summary>
      /// The count comes from Live, which the constructor sizes to the group info's Num_Items.
      /// </summary>
      public int Num_Items => this.Live.Length;

      public IEnumerable<int> Enabled_Indexes
      {
        get
        {
          for (int index = 0; index < this.Num_Items; index++)
          {
            // Disabled items are skipped, and the indexes are produced lazily in ascending order.
            if (!this.Enabled[index]) continue;

            yield return index;
          }
        }
      }

      //------------------------------------------------------------------------
      public ulong? Status(StatusSnapshot.StatusType what, int index)
      //------------------------------------------------------------------------
      {
        // Any type other than Live reads the Flag array.
        switch (what)
        {
          case StatusSnapshot.StatusType.Live:
            return this.Live[index];
          default:
          case StatusSnapshot.StatusType.Flag:
            return this.Flag[index];
        }
      }
      //------------------------------------------------------------------------
      public string Label_And_Status(StatusSnapshot.StatusType what, int index, bool customer_mode, string sep = "=")
      //------------------------------------------------------------------------
      {
        ulong? value = this.Status(what, index);
        string label = this.Label(what, index, customer_mode);

        string status;
        {
          // A missing value is shown as placeholder text instead of a number.
          if (!value.HasValue) status = LN.ZZ(34640);
          else
          {
            status = value + "";
          }
        }

        string[] value_labels = this.Value_Labels(what, index);
        // Any value labels are appended to the number in brackets-style delimiters, separated from
        // one another.
        if (value_labels != null && value_labels.Length != 0) status += LN.ZZ(13539) + value_labels.Separated_List(LN.ZZ(3083)) + LN.ZZ(10759);

        return label + sep + status;
      }

      //------------------------------------------------------------------------
      public string[] Value_Labels(StatusSnapshot.StatusType what, int index)
      //------------------------------------------------------------------------
      {
        // Returns null when the group defines no value labels or when the item has no value.
        if (this.Group_Info.Values == null) return null;

        ulong? value = Status(what, index);
        if (!value.HasValue) return null;

        switch (this.Group_Info.Value_Mode)
        {
          // In Discrete mode the whole value is one key; because Value_Info falls back for values
          // it does not list, a multi-bit value that has no entry still gets its number as its
          // label.
          case StatusMap.ValueMode.Discrete:
            StatusMap.ValueInfoBase value_info = this.Snapshot.Value_Info(this.Group_Info, value.Value);
            if (value_info == null || string.IsNullOrEmpty(value_info.Label)) return null;
            return new string[] { value_info.Label };
          default:
            List<string> value_labels = new List<string>();

            // In any other mode each Values entry is treated as a bit index, and its label is
            // collected when Test_Bit passes for that bit of the value.
            foreach (StatusMap.ValueInfo value_info2 in this.Group_Info.Values)
            {
              ulong bit_index = value_info2.Value_Or_Bit_Index;
              if (!value.Value.Test_Bit((int)bit_index)) continue;

              value_labels.Add(value_info2.Label);
            }

            return value_labels.ToArray();
        }
      }

      //------------------------------------------------------------------------
      public virtual string Label(StatusSnapshot.StatusType what, int index, bool customer_mode)
      //------------------------------------------------------------------------
      {
        // The label comes from the group info for the matching setting type and index.
        return this.Group_Info.Index_Label(StatusSnapshot.To_Setting_Type(what), index);
      }
      //------------------------------------------------------------------------
      public virtual string Pattern_Label(StatusSnapshot.StatusType what, StatusMap.SettingInfo setting_info, bool customer_mode)
      //------------------------------------------------------------------------
      {
        return setting_info.Orig_Pattern;
      }
      //------------------------------------------------------------------------
      public string Labels_And_Status(StatusSnapshot.StatusType what, bool include_pattern_for_multi = true, bool customer_mode = true, string label_sep = "=", string multi_pattern_sep = ": ")
      //------------------------------------------------------------------------
      {
        if (what == StatusSnapshot.StatusType.Flag)
        {
          // Asking for Flag text on a group without a flag setting throws.
          if (this.Group_Info.Flag == null) throw new NotSupportedException(LN.ZZ(96196) + this.Group_Info.Description + LN.ZZ(3177));
        }

        string pattern = "";

        if (include_pattern_for_multi)
        {
          // The setting pattern is added as a prefix only for groups with more than one item and
          // only when the caller asks for it.
          if (this.Group_Info.Num_Items > 1)
          {
            pattern = (what == StatusSnapshot.StatusType.Flag ? this.Group_Info.Flag.Pattern : this.Group_Info.Live.Pattern) + multi_pattern_sep;
          }
        }

        List<string> labels = new List<string>();
        // With no enabled item, one placeholder is used, with a different text for single-item and
        // multi-item groups.
        if (!Enabled_Indexes.Any())
        {
          labels.Add(this.Group_Info.Num_Items > 1 ? LN.ZZ(96282) : LN.ZZ(96259));
        }
        else
        {
          foreach (int index in Enabled_Indexes)
          {
            labels.Add(Label_And_Status(what, index, customer_mode, label_sep));
          }
        }

        // The entries for the enabled items are joined after the optional pattern prefix.
        return pattern + labels.Separated_List(LN.ZZ(11304));
      }
      //------------------------------------------------------------------------

      public override string ToString()
      //------------------------------------------------------------------------
      {
        StringBuilder sb = new StringBuilder(this.Group_Info.Description + LN.ZZ(3302));
        // A group whose items are all disabled (or a group with no items) prints a single
        // placeholder instead of values.
        if (this.Enabled.All(e => !e))
        {
          sb.Append(LN.ZZ(96307));
        }
        else
        {
          sb.Append(LN.ZZ(96326) + this.Labels_And_Status(StatusSnapshot.StatusType.Live, label_sep: LN.ZZ(11209), multi_pattern_sep: LN.ZZ(1683)));
          if (this.Group_Info.Flag != null) sb.Append(LN.ZZ(96339) + this.Labels_And_Status(StatusSnapshot.StatusType.Flag, label_sep: LN.ZZ(11209), multi_pattern_sep: LN.ZZ(1683)));
        }

        return sb.ToString();
      }

      //------------------------------------------------------------------------
      public IEnumerable<string[]> Enables_State_Description()
      //------------------------------------------------------------------------
      {
        // Yields nothing when the group has no When conditions; otherwise yields one array per
        // When setting.
        if (this.Group_Info.When == null) yield break;

        foreach (StatusMap.WhenSettingInfo setting_info in this.Group_Info.When)
        {
          // Values come from the offline cache, so they show the enable settings as read during
          // construction.
          string[] labeled_values = setting_info.Labeled_Values(this.Snapshot.DUT_Cache);
          yield return labeled_values;
        }
      }
    }
    //------------------------------------------------------------------------
  }
}
