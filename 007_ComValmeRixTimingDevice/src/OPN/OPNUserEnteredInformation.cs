using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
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
