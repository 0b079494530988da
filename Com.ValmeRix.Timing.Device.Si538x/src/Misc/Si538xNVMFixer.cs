/*
 * Provides the shared machinery for routines that find known-bad settings in a device's NVM and
 * correct them, reporting progress through the Message event. Create picks a concrete fixer for a
 * FixID. Update_Needed first asks the subclass for its support level and only then runs its check.
 * Subclasses supply the OK settings and the volatile-write and burn steps. The protected helpers
 * here read settings back and compare them, count free user and ZalvoLix banks, burn a bank,
 * hard-reset the device and format messages. Every helper works through the single DUT given at
 * construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using A;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Si538x.IO;


namespace Com.ValmeRix.Timing.Device.Si538x.Misc
{
    public abstract class Si538xNVMFixer
    {
        [Serializable]
        public enum FixID
        {
            /// <summary>
            /// StuckDivider is the only value Create maps to a fixer. Fix_All falls through to the
            /// default case and throws.
            /// </summary>
            StuckDivider,
            // The fix window's choice: fix every part detected (a value of its own).
            Fix_All
        }

        /// <summary>
        /// Update_Needed returns false for NotApplicable, runs the subclass check for
        /// FullySupported, and throws for NotSupported.
        /// </summary>
        public enum Support
        {
            NotApplicable,
            FullySupported,
            NotSupported
        }


        public class MessageEventArgs : EventArgs
        {
            public String Message;
        }


        readonly public Si538xDUT DUT;

        /// <summary>
        /// Backing delegate for Message. The accessors replace it atomically, and OnMessage reads
        /// it once per message.
        /// </summary>
        EventHandler<MessageEventArgs> _message_event_handler;

        public event EventHandler<MessageEventArgs> Message
        {
            // This is a lock-free add. A new delegate is combined from a snapshot, and
            // CompareExchange installs it only if the field still equals that snapshot. If another
            // thread changed the field meanwhile, the loop retries with the value it saw, so no
            // concurrent subscription is lost.
            add
            {
                EventHandler<MessageEventArgs> prev_value;
                EventHandler<MessageEventArgs> cur_value = _message_event_handler;

                do
                {
                    prev_value = cur_value;

                    EventHandler<MessageEventArgs> new_value = (EventHandler<MessageEventArgs>)Delegate.Combine(prev_value, value);

                    cur_value = Interlocked.CompareExchange<EventHandler<MessageEventArgs>>(ref _message_event_handler,
                                                                                            new_value,
                                                                                            prev_value);

                } while (cur_value != prev_value);
            }

            // Same retry loop as add, using Delegate.Remove. Removing a handler that was never
            // added leaves the list unchanged.
            remove
            {
                EventHandler<MessageEventArgs> prev_value;
                EventHandler<MessageEventArgs> cur_value = _message_event_handler;

                do
                {
                    prev_value = cur_value;

                    EventHandler<MessageEventArgs> new_value = (EventHandler<MessageEventArgs>)Delegate.Remove(prev_value, value);

                    cur_value = Interlocked.CompareExchange<EventHandler<MessageEventArgs>>(ref _message_event_handler,
                                                                                            new_value,
                                                                                            prev_value);

                } while (cur_value != prev_value);

                
            }
        }

        /// <summary>
        /// Any FixID without a case, including Fix_All, throws NotSupportedException.
        /// </summary>
        public static Si538xNVMFixer Create(FixID fix_id, Si538xDUT dut)
        {
            switch (fix_id)
            {
                case FixID.StuckDivider: return new Si538xStuckDividerNVMFixer(dut);
                default: throw new NotSupportedException();
            }
        }

        public abstract Support Support_Level();

        public abstract IEnumerable<DUTSetting> OK_Settings();

        public bool Update_Needed()
        {
            switch (Support_Level())
            {
                case Support.NotSupported: throw new NotSupportedException();
                case Support.NotApplicable: return false;
                case Support.FullySupported: return Check_If_Update_Needed();
                default: throw new NotSupportedException();
            }
        }

        public abstract void Write_Volatile();

        public abstract void Burn();

        public abstract Boolean NVM_Can_Be_Burned();

        protected Si538xNVMFixer(Si538xDUT dut)
        {
            DUT = dut;
        }

        protected abstract Boolean Check_If_Update_Needed();

        /// <summary>
        /// Every expected setting is read and logged before any failure is raised. The single
        /// exception then lists one line per mismatch.
        /// </summary>
        protected void Do_Validate_Burn(IEnumerable<DUTSetting> expected_settings)
        {
            OnMessage("Validating OK...");

            MultiLineText error_messages = new MultiLineText();

            foreach (DUTSetting exp in expected_settings)
            {
                UInt64 act = DUT.Read_Setting(exp.Name);

                OnMessage("{0} = {1}", exp.Display_Name, act);

                if (act != exp.Value)
                {
                    error_messages.WA("DUT setting '{0}' expected to be {1} but was {2} instead",
                                      exp.Display_Name, exp.Value, act);
                }
            }

            if (error_messages.Length > 0)
            {
                throw new Exception("Unable to validate the OK settings after burning:" + Environment.NewLine +
                                    error_messages.AZ(Environment.NewLine));
            }


            OnMessage("Validating OK Done.");

            return;
        }

        /// <summary>
        /// The field's ToString() text becomes the setting name that Read_Setting later looks up.
        /// </summary>
        protected DUTSetting Make_Setting(Si5380Field field, ulong value)
        {
            return new DUTSetting(DUT, field.ToString(), value);
        }

        /// <summary>
        /// The handler is copied to a local so an unsubscribe between the null check and the call
        /// cannot leave a null delegate. The text goes through String.Format, so placeholders in
        /// fmt must have matching args.
        /// </summary>
        protected virtual void OnMessage(String fmt, params Object[] args)
        {
            EventHandler<MessageEventArgs> handler = _message_event_handler;

            if (handler != null)
            {
                MessageEventArgs eargs = new MessageEventArgs() { Message = String.Format(fmt, args) };

                handler(this, eargs);
            }
        }

        protected void Hard_Reset(bool log)
        {
            if (log) OnMessage("Hard resetting the device...");

            DUT.Hard_Reset();
        }

        /// <summary>
        /// Sorting by name makes the result independent of the order the settings arrive in.
        /// </summary>
        protected String Settings_Fingerprint(IEnumerable<DUTSetting> settings)
        {
            return settings.OrderBy(setting => setting.Name).Select(setting => ((Object)setting).ToString()).LZ(", ");
        }

        protected void Burn_User_Bank()
        {
            OnMessage("Burning the user NVM bank NOW...");

            DUT.Burn_User_NVM_Bank();
        }

        protected void Burn_Zalvolix_Bank()
        {
            OnMessage("Burning the ZalvoLix NVM bank NOW...");

            // The count of used banks is passed as the bank number. With 1 bank used, bank 1 is
            // burned.
            int bank_to_burn = DUT.Read_Num_NVM_ZalvoLix_Banks_Used();

            DUT.Burn_Zalvolix_NVM_Bank((byte)bank_to_burn);
        }

        /// <summary>
        /// Unlike Do_Validate_Burn, this returns false instead of throwing. It keeps reading after
        /// a mismatch so the log shows every setting.
        /// </summary>
        protected bool Validate_DUT_Settings_And_Log(IEnumerable<DUTSetting> settings)
        {
            bool is_ok = true;

            foreach (DUTSetting setting in settings)
            {
                UInt64 act = DUT.Read_Setting(setting.Name);

                String match_mismatch = (act != setting.Value) ? "mismatch" : "match";

                OnMessage("{0} = {1} -> {2}", setting.Display_Name, act, match_mismatch);

                if (act != setting.Value) is_ok = false;
            }

            return is_ok;
        }

        /// <summary>
        /// The device has three user banks. With 2 used, 1 is free and the method returns true.
        /// With 3 used, it returns false, and a count above 3 also returns false.
        /// </summary>
        protected bool Check_For_User_Bank_Free()
        {
            int num_banks_used = DUT.Read_Num_NVM_User_Banks_Used();

            int num_banks_free = 3 - num_banks_used;

            if (num_banks_free > 0)
            {
                OnMessage("There is at least one NVM user bank still free. This will be used for burning.");
                return true;
            }
            else
            {
                OnMessage("*** There are no free NVM user banks! ***");
                return false;
            }
        }

        /// <summary>
        /// Returns true only while fewer than two ZalvoLix banks are used. For example, 1 used
        /// gives 1 free.
        /// </summary>
        protected bool Check_For_Zalvolix_Bank_Free()
        {
            int num_banks_used = DUT.Read_Num_NVM_ZalvoLix_Banks_Used();

            // Two ZalvoLix banks in total. With 2 used, none are free.
            int num_banks_free = 2 - num_banks_used;

            if (num_banks_free > 0)
            {
                OnMessage("There is at least one NVM ZalvoLix bank still free. This will be used for burning.");
                return true;
            }
            else
            {
                OnMessage("*** There are no free NVM ZalvoLix banks! ***");
                return false;
            }
        }
    }
}
