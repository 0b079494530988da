using System;
using System.Linq;

namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB
{
    /// <summary>
    /// This class is used to transfer the registers values from UI to the low level 
    /// layer in a format (8 bit at a time to each chip)
    /// NOTE :-  The register map of the DUT is first defined in the UI ( for which
    /// all the bit-levels are represented in a byte array instance: this._cust51.Registers) 
    /// which is a global variable containing only the write-able registers.  It is then 
    /// translated here to a different arrangement which is more faily to write over the 
    /// hardware interface to the DUT.
    /// </summary>
    public class EVBControl
    {
        /// <summary>
        /// Si5351Customer is 0 and is the default value of mEVB before Open.
        /// </summary>
        public enum EVBType { Si5351Customer = 0, Si5351Eng };

        private EVBType mEVB;
        public Si5351CustEvb _cust51;
        public Si5351EngEvb _eng51;
        /// <summary>
        /// Every supply call is a silent no-op while this is false.
        /// </summary>
        private bool connected;


        /// <summary>
        /// This function calls the class constructor
        /// </summary>
        public EVBControl()
        {
            connected = false;
        }

        /// <summary>
        /// This is used to get the connection status of EVB
        /// </summary>
        public bool Connected
        {
            get { return this.connected; }
        }

        /// <summary>
        /// This is used to get the EVB type
        /// </summary>
        public EVBType CurrEVBType
        {
            get { return this.mEVB; }
        }

        /// <summary>
        /// This function opens the specified FTDI interface from the serail list
        /// </summary>
        /// <param name="evbType"></param>
        /// <param name="sn"></param>
        /// <param name="connected"></param>
        public void Open(EVBType evbType, string sn, bool connected)
        {
            try
            {
                // The caller supplies the connection state and it is stored without a check. Only
                // the board object for the chosen type is created, so the other one stays null.
                this.connected = connected;
                this.mEVB = evbType;
                if (evbType == EVBType.Si5351Customer)
                {
                    _cust51 = new Si5351CustEvb();
                    _cust51.Open(sn, connected);
                }
                else if (evbType == EVBType.Si5351Eng)
                {
                    _eng51 = new Si5351EngEvb();
                    _eng51.Open(sn, connected);
                }
            }
            catch (Exception ex)
            {
                // Any failure in Open is rewrapped with the type and serial number. The serial
                // number runs straight into the inner message with no separator.
                throw new Exception("Error in OpenFTDIInterface.  Type = " + evbType.ToString() + ", SN = " + sn
                    + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// This function turns off the power supply of specific FTDI USB Interface
        /// </summary>
        /// <param name="channel"></param>
        public void DisableVDD0n(byte channel)
        {
            try
            {
                // When not connected, nothing happens and no error is raised.
                if (this.connected)
                {
                    if (this.mEVB == EVBType.Si5351Customer)
                    {
                        Si5351CustEvb.PowerSupply powerSupply = Si5351CustEvb.PowerSupply.VDDOA;
                        // Channels 0 to 3 map to VDDOA through VDDOD. Any other value falls back
                        // to VDDOA.
                        if (channel == 0)
                        {
                            powerSupply = Si5351CustEvb.PowerSupply.VDDOA;
                        }
                        else if (channel == 1)
                        {
                            powerSupply = Si5351CustEvb.PowerSupply.VDDOB;
                        }
                        else if (channel == 2)
                        {
                            powerSupply = Si5351CustEvb.PowerSupply.VDDOC;
                        }
                        else if (channel == 3)
                        {
                            powerSupply = Si5351CustEvb.PowerSupply.VDDOD;
                        }
                        this._cust51.EnableSupply(powerSupply, false);
                    }
                    else if (this.mEVB == EVBType.Si5351Eng)
                    {
                        // Same mapping as the customer board: any channel other than 1 to 3
                        // switches VDDOA.
                        Si5351EngEvb.PowerSupply powerSupply = Si5351EngEvb.PowerSupply.VDDOA;
                        if (channel == 0)
                        {
                            powerSupply = Si5351EngEvb.PowerSupply.VDDOA;
                        }
                        else if (channel == 1)
                        {
                            powerSupply = Si5351EngEvb.PowerSupply.VDDOB;
                        }
                        else if (channel == 2)
                        {
                            powerSupply = Si5351EngEvb.PowerSupply.VDDOC;
                        }
                        else if (channel == 3)
                        {
                            powerSupply = Si5351EngEvb.PowerSupply.VDDOD;
                        }
                        this._eng51.EnableSupply(powerSupply, false);
                    }
                }
            }
            catch (Exception ex)
            {
                // The message names the output as OUT followed by the channel number, including
                // for values above 3.
                throw new Exception("Error Turning Off OUT" + channel.ToString() + "\r\n"
                    + ex.Message + ex.StackTrace);
            }
        }



        /// <summary>
        /// This function turns the VDD supply off for specific FTDI USB Interface
        /// </summary>
        public void DisableVDD()
        {
            try
            {
                if (this.connected)
                {
                    if (this.mEVB == EVBControl.EVBType.Si5351Customer)
                    {
                        this._cust51.EnableSupply(Si5351CustEvb.PowerSupply.VDD, false);
                    }
                    else if (this.mEVB == EVBControl.EVBType.Si5351Eng)
                    {
                        this._eng51.EnableSupply(Si5351EngEvb.PowerSupply.VDD, false);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error Turning Off VDD.  \r\n"
                    + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// This function sets the VDD voltage supply for specific FTDI USB Interface 
        /// and enable it. 
        /// </summary>
        /// <param name="voltage"></param>
        public void SetVDD(double voltage)
        {
            try
            {
                // The customer board only switches VDD on, and the voltage argument is ignored for
                // it.
                if (this.connected)
                {
                    if (this.mEVB == EVBControl.EVBType.Si5351Customer)
                    {
                        this._cust51.EnableSupply(Si5351CustEvb.PowerSupply.VDD, true);
                    }
                    else if (this.mEVB == EVBControl.EVBType.Si5351Eng)
                    {
                        // The level is set before the supply is enabled, so the rail never turns
                        // on at the previous voltage.
                        this._eng51.SetSupply(Si5351EngEvb.PowerSupply.VDD, voltage);
                        this._eng51.EnableSupply(Si5351EngEvb.PowerSupply.VDD, true);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error in SetVDD.  \r\n"
                    + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// This function sets and enable the power supply for specific FTDI USB interface
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="voltage"></param>
        public void SetVDDOnSupply(byte channel, double voltage)
        {
            try
            {
                if (this.connected)
                {
                    if (this.mEVB == EVBControl.EVBType.Si5351Customer)
                    {
                        Si5351CustEvb.PowerSupply powerSupply = Si5351CustEvb.PowerSupply.VDDOA;
                        // Channels outside 0 to 3 act on VDDOA.
                        if (channel == 0)
                        {
                            powerSupply = Si5351CustEvb.PowerSupply.VDDOA;

                        }
                        else if (channel == 1)
                        {
                            powerSupply = Si5351CustEvb.PowerSupply.VDDOB;

                        }
                        else if (channel == 2)
                        {
                            powerSupply = Si5351CustEvb.PowerSupply.VDDOC;
                        }
                        else if (channel == 3)
                        {
                            powerSupply = Si5351CustEvb.PowerSupply.VDDOD;
                        }
                        // The customer board only enables the output supply and ignores the
                        // voltage argument.
                        this._cust51.EnableSupply(powerSupply, true);
                    }
                    else if (this.mEVB == EVBControl.EVBType.Si5351Eng)
                    {
                        Si5351EngEvb.PowerSupply powerSupply = Si5351EngEvb.PowerSupply.VDDOA;
                        if (channel == 0)
                        {
                            powerSupply = Si5351EngEvb.PowerSupply.VDDOA;

                        }
                        else if (channel == 1)
                        {
                            powerSupply = Si5351EngEvb.PowerSupply.VDDOB;

                        }
                        else if (channel == 2)
                        {
                            powerSupply = Si5351EngEvb.PowerSupply.VDDOC;
                        }
                        else if (channel == 3)
                        {
                            powerSupply = Si5351EngEvb.PowerSupply.VDDOD;
                        }
                        // Setting the level before enabling keeps the output from coming up at an
                        // old voltage.
                        this._eng51.SetSupply(powerSupply, voltage);
                        this._eng51.EnableSupply(powerSupply, true);
                    }
                }
            }
            catch (Exception ex)
            {
                // Voltage is shown with three decimals, for example 1.8 shows as 1.800, and the
                // inner message follows with no separator.
                throw new Exception("Error in SetVDDO" + channel.ToString() + ".\r\n"
                       + "Voltage = " + voltage.ToString("F3")
                   + ex.Message + ex.StackTrace);
            }
        }
    }
}
