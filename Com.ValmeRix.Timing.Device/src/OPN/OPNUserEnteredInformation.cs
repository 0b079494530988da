using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.OPN
{
    /// <summary>
    /// What the customer enters for an OPN or phase-noise order (ICustomerDesignRequest's customer
    /// fields). Each property carries its data annotations; Error names what is wrong with one.
    /// </summary>
    [Serializable]
    public class OPNUserEnteredInformation : NotifyPropertyChanged
    {
        public string Customer_Name { get { return Get<string>(); } set { Set(nameof(Customer_Name), value); } }

        public string Customer_Title { get { return Get<string>(); } set { Set(nameof(Customer_Title), value); } }

        [EmailAddress]
        public string Customer_Email { get { return Get<string>(); } set { Set(nameof(Customer_Email), value); } }

        public string Customer_Company { get { return Get<string>(); } set { Set(nameof(Customer_Company), value); } }

        public string Application { get { return Get<string>(); } set { Set(nameof(Application), value); } }

        /// <summary>Null when no quantity was given; the request then sends 0.</summary>
        public int? Estimated_Quantity { get { return Get<int?>(); } set { Set(nameof(Estimated_Quantity), value); } }

        /// <summary>Null when no ramp year was given, which differs from a year of zero.</summary>
        public int? Production_Ramp_Year { get { return Get<int?>(); } set { Set(nameof(Production_Ramp_Year), value); } }

        /// <summary>The phase-noise forms' surname box: the customer name the request sends.</summary>
        public string Customer_LastName { get { return Customer_Name; } set { Customer_Name = value; } }

        /// <summary>A change of the customer name is also one of the surname box's property.</summary>
        public override void OnPropertyChanged([CallerMemberName] string property = null)
        {
            base.OnPropertyChanged(property);
            if (property == nameof(Customer_Name)) { base.OnPropertyChanged(nameof(Customer_LastName)); }
        }

        public string Customer_PhoneNo { get { return Get<string>(); } set { Set(nameof(Customer_PhoneNo), value); } }

        public string Country_Code { get { return Get<string>(); } set { Set(nameof(Country_Code), value); } }

        public string Likely_Marking { get { return Get<string>(); } set { Set(nameof(Likely_Marking), value); } }

        public string PO_Number { get { return Get<string>(); } set { Set(nameof(PO_Number), value); } }

        public string Required_Date { get { return Get<string>(); } set { Set(nameof(Required_Date), value); } }

        // The sample-order forms bind their boxes by these properties' names.
        public static readonly PropertyInfo Prop_Name = typeof(OPNUserEnteredInformation).GetProperty(nameof(Customer_Name));
        public static readonly PropertyInfo Prop_Email = typeof(OPNUserEnteredInformation).GetProperty(nameof(Customer_Email));
        public static readonly PropertyInfo Prop_Company_Name = typeof(OPNUserEnteredInformation).GetProperty(nameof(Customer_Company));
        public static readonly PropertyInfo Prop_Quantity = typeof(OPNUserEnteredInformation).GetProperty(nameof(Estimated_Quantity));
        public static readonly PropertyInfo Prop_Likely_Marking = typeof(OPNUserEnteredInformation).GetProperty(nameof(Likely_Marking));
        public static readonly PropertyInfo Prop_PO_Number = typeof(OPNUserEnteredInformation).GetProperty(nameof(PO_Number));
        public static readonly PropertyInfo Prop_Required_Date = typeof(OPNUserEnteredInformation).GetProperty(nameof(Required_Date));

        /// <summary>
        /// The messages of the property's data annotations that its value fails, joined; empty
        /// when it passes. An empty text field is not checked.
        /// </summary>
        public string Error(string property_name)
        {
            var property = GetType().GetProperty(property_name);
            if (property == null) { return string.Empty; }
            object value = property.GetValue(this, null);
            if (value == null || (value is string && string.IsNullOrEmpty((string)value))) { return string.Empty; }
            var results = new List<ValidationResult>();
            Validator.TryValidateProperty(value, new ValidationContext(this, null, null) { MemberName = property_name }, results);
            return string.Join(Environment.NewLine, results.Select(r => r.ErrorMessage));
        }
    }
}
