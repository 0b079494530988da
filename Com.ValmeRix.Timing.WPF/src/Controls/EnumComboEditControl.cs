namespace Com.ValmeRix.Timing.WPF.Controls
{
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// A combo edit filled item by item: Clear_Items, then Add (with an optional caption) and Add_None,
    /// then Finished_Adding shows the list and selects the bound value (or keeps the current choice).
    /// </summary>
    public class EnumComboEditControl<TItem> : ComboEditControl<TItem>
    {
        readonly List<TItem> mItems = new List<TItem>();
        readonly List<KeyValuePair<TItem, string>> mCaptions = new List<KeyValuePair<TItem, string>>();
        bool mHas_None;
        TItem mNone_Value;
        string mNone_Caption;

        public void Clear_Items()
        {
            mItems.Clear();
            mCaptions.Clear();
            mHas_None = false;
            mNone_Caption = null;
        }

        public virtual void Add(TItem item)
        {
            mItems.Add(item);
        }

        public virtual void Add(TItem item, string caption)
        {
            mItems.Add(item);
            mCaptions.Add(new KeyValuePair<TItem, string>(item, caption));
        }

        /// <summary>Offers "none" (shown with the caption) as the first entry; choosing it writes value.</summary>
        public void Add_None(TItem value, string caption)
        {
            mHas_None = true;
            mNone_Value = value;
            mNone_Caption = caption;
        }

        /// <summary>The one-argument form that callers name: "none" with the default caption.</summary>
        public void Add_None(TItem EquationValue)
        {
            Add_None(EquationValue, mNone_Caption);
        }

        /// <summary>The caption of the "none" entry.</summary>
        public string Caption_None
        {
            get { return mNone_Caption; }
            set { mNone_Caption = value; }
        }

        public void Finished_Adding()
        {
            object selection = Bound_Member != null ? Bound_Member.Value : (Selection.Has_Selection ? (object)Selection.Item : null);
            Init(mItems.ToList(), mHas_None, false, selection);
        }

        public virtual void Bind(object obj, string property)
        {
            Bind(obj, property, mItems.ToList(), mHas_None);
        }

        /// <summary>Shown in place of the selection while the control is disabled and Use_Caption_Disabled is set.</summary>
        public string Caption_Disabled { get; set; }

        public bool Use_Caption_Disabled { get; set; }

        /// <summary>Where an item added without a caption takes its caption from (its ToString when not set).</summary>
        public Com.ValmeRix.Timing.Misc.DisplayLabelAttributeSource? Auto_Caption_Source { get; set; }

        /// <summary>True while "none" (or nothing) is selected.</summary>
        public bool Is_None_Selected => !Selection.Has_Selection;

        public override TItem No_Selection_Value => mHas_None ? mNone_Value : base.No_Selection_Value;

        protected override string Caption_For_None(ComboEditCaptionMode mode)
        {
            if (Use_Caption_Disabled && !IsEnabled)
                return Caption_Disabled;
            return mNone_Caption ?? base.Caption_For_None(mode);
        }

        protected override string Caption_Fixed(ComboEditCaptionMode mode, TItem item)
        {
            if (Use_Caption_Disabled && !IsEnabled)
                return Caption_Disabled;
            foreach (var c in mCaptions)
                if (EqualityComparer<TItem>.Default.Equals(c.Key, item) && c.Value != null)
                    return c.Value;
            if (Auto_Caption_Source.HasValue && item != null)
                return Com.ValmeRix.Timing.Misc.TypeLabelExtensions.Get_Enum_Description(Auto_Caption_Source.Value, item);
            return base.Caption_Fixed(mode, item);
        }

        /// <summary>
        /// The parameterless form callers name: every value of the enum, and for a nullable enum
        /// the null entry first (its caption is Caption_None).
        /// </summary>
        public void Add()
        {
            var type = System.Nullable.GetUnderlyingType(typeof(TItem));
            if (type != null)
                Add_None(default(TItem));
            // An alias names a value already listed: each value is offered once.
            foreach (var value in System.Enum.GetValues(type ?? typeof(TItem)).Cast<object>().Distinct())
                Add((TItem)value);
        }
    }
}
