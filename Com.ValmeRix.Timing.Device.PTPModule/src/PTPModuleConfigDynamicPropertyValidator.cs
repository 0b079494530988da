/*
 * Tracks validation errors for a PTP module configuration as a map from property key to a list of
 * messages, and exposes them through IDataErrorInfo. Each public Validate method tests one input.
 * It adds its message under a fixed key when the value fails and removes that same message when it
 * passes. Add_Error and Remove_Error keep each list free of duplicates and drop a key once its
 * list is empty, so the indexer reports no error for that property. Get_All_Errors flattens every
 * stored message.
 */
using Com.ValmeRix.Timing.Misc;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
    public class PTPModuleConfigDynamicPropertyValidator : NotifyPropertyChanged, IDataErrorInfo
    {
        private PTPModuleConfig Config; // the holder-object of this validator

        public PTPModuleConfigDynamicPropertyValidator(PTPModuleConfig config)
        {
            this.Config = config;

            // Created here so the indexer and Add_Error never meet a null map.
            this.Errors = new ObservableConcurrentDictionary<string, List<string>>();
        }

        public ObservableConcurrentDictionary<string, List<string>> Errors
        {
            get => Get<ObservableConcurrentDictionary<string, List<string>>>();
            set => Set(nameof(Errors), value);
        }

        /// <summary>
        /// Always null: no object-level error is reported, and per-property messages come only from
        /// the indexer.
        /// </summary>
        public string Error
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Joins every message for the property with newlines, or returns null when the key is
        /// absent; Remove_Error deletes the key once its last message goes.
        /// </summary>
        public string this[string prop_name]
        {
            get
            {
                if (Errors.ContainsKey(prop_name))
                {
                    return string.Join(Environment.NewLine, Errors[prop_name]);
                }
                return null;
            }
        }

        private static string PORT_ERR = "PORT__";

        /// <summary>
        /// Example: port "P1" and table "T" give "PORT__P1__T".
        /// </summary>
        private string Build_Port_Table_MAC_Key(string port_name, string table_name)
        {
            return PORT_ERR + port_name + "__" + table_name;
        }

        private string Build_Port_Table_Key(string port_name)
        {
            return PORT_ERR + port_name + "__Slave_Acceptance_Table";
        }

        private string Port_Slave_MAC(string port_name)
        {
            return PORT_ERR + port_name + "__Slave_MAC";
        }

        /// <summary>
        /// Lazily yields every message of every key, newest first within each key's list because
        /// Add_Error inserts at the front.
        /// </summary>
        public IEnumerable<string> Get_All_Errors()
        {
            foreach (var err_list in Errors.Values)
            {
                foreach (var err in err_list)
                {
                    yield return err;
                }
            }
        }

        public void Validate_Pulse_Width(int val, int pps_out_period)
        {
            string key = "Pulse_Width";

            // Valid range is 250 through pps_out_period - 250 inclusive. With a period of 1000
            // that is 250 to 750, so 760 or 200 adds the error.
            if (val > pps_out_period - 250 || val < 250)
            {
                Add_Error(key,
                    "Pulse width interval must be between 250 nanoseconds and spammer clock period - 250 ns!");
            }
            else
            {
                Remove_Error(key,
                    "Pulse width interval must be between 250 nanoseconds and spammer clock period - 250 ns!");
            }
        }

        public void Validate_Clock_Accuracy(int val)
        {
            string err_msg = "Incorrect value for clock accuracy!";

            // Accepts 32 through 49, plus 254 alone; 31 or 50 adds the error.
            if (val < 32 || (val > 49 && val != 254))
            {
                Add_Error("Holdover_Spec", err_msg);
            }
            else
            {
                Remove_Error("Holdover_Spec", err_msg);
            }
        }

        public void Validate_IP_Address(string val, MxxPortConfig port_net)
        {
            MxxPortConfig port0 = Config.Ports[0];

            string prop_name = "IP_Address";

            // Blank or whitespace input passes and clears any earlier error.
            if (!string.IsNullOrWhiteSpace(val))
            {
                if (!System.Text.RegularExpressions.Regex.IsMatch(val,
                    @"\A(?:(?:25[0-5]|2[0-4]\d|[01]?\d?\d)\.){3}(?:25[0-5]|2[0-4]\d|[01]?\d?\d)\z"))
                {
                    Add_Error(prop_name, "Invalid IP Address!");
                    return;
                }
            }

            Remove_Error(prop_name, "Invalid IP Address!");
        }

        public void Validate_Subnet_Mask(string val)
        {
            MxxPortConfig port0 = Config.Ports[0];

            string prop_name = "Subnet_Mask";
            string err_msg = "Invalid subnet mask!";

            // Uses the same octet pattern as Validate_IP_Address, and blank input likewise clears
            // the error.
            if (!string.IsNullOrWhiteSpace(val))
            {
                if (!System.Text.RegularExpressions.
                    Regex.IsMatch(val, @"\A(?:(?:25[0-5]|2[0-4]\d|[01]?\d?\d)\.){3}(?:25[0-5]|2[0-4]\d|[01]?\d?\d)\z"))
                {
                    Add_Error(prop_name, err_msg);
                    return;
                }
            }

            Remove_Error(prop_name, err_msg);
        }

        public void Validate_Slave_Acceptance_Table(PTPAcceptableSlaveList table, string port_name, MxxPortConfig port)
        {
            MxxPortConfig port0 = Config.Ports[0];

            string prop_name = "PTP_Transparent";
            // The message is itself a built key. For port "P1" it is
            // "PORT__P1__PORT__Slave_MAC__Slave_MAC", so each port adds its own entry under the
            // shared "PTP_Transparent" key.
            string err_msg = Build_Port_Table_MAC_Key(port_name, Port_Slave_MAC("Slave_MAC"));

            // An empty table is the only failing case; a table with any entry clears this port's
            // message.
            if (table.Count == 0)
            {
                Add_Error(prop_name, err_msg);
                return;
            }

            Remove_Error(prop_name, err_msg);
        }

        private void Add_Error(string key, string err_msg)
        {
            Add_Error(this.Errors, key, err_msg);
        }

        private void Add_Error(ConcurrentDictionary<string, List<string>> errors,
            string key, string err_msg)
        {
            if (!errors.ContainsKey(key))
            {
                errors[key] = new List<string>();
            }

            // A repeated failure of the same check keeps a single copy, while a new message goes
            // to the front of the list.
            if (!errors[key].Contains(err_msg))
            {
                errors[key].Insert(0, err_msg);
            }
        }

        private void Remove_Error(ConcurrentDictionary<string, List<string>> errors,
            string key, string err_msg)
        {
            if (errors.ContainsKey(key))
            {
                if (errors[key].Contains(err_msg))
                {
                    errors[key].Remove(err_msg);
                    // Removing the emptied key makes the indexer return null again for this
                    // property.
                    if (errors[key].Count == 0)
                    {
                        errors.TryRemove(key, out _);
                    }
                }
            }
        }

        private void Remove_Error(string key, string err_msg)
        {
            Remove_Error(this.Errors, key, err_msg);
        }
    }
}
