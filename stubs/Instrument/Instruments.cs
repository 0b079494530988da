// Stand-in for the lab instrument library (namespace Com.ValmeRix.Timing.Instrument): bench
// instruments reached over a COM port or VISA. No instrument bus exists on this machine, so a
// handle marked Ignore stays offline and any other Open fails; only the members that the Timing
// Lab API calls are here.
using System;

namespace Com.ValmeRix.Timing.Instrument
{
    public enum CommunicationType { COM, VISA }

    public enum InstrumentModel
    {
        DCA_86100A, DCAV_86100A,
        Scope_DCA_54750A, Scope_54850, Scope_86100,
        Counter_53151A, Counter_53131A, Counter_53132A,
        Multimeter_34401A, Multimeter_34410A,
        PowerSupplyChannel_E3631A, PowerSupplyChannel_E3646A, PowerSupplyChannel_E3647A, PowerSupplyChannel_E3648A,
        PowerSupplyChannel_Keysight_E36101B, PowerSupplyChannel_Keysight_E36102B, PowerSupplyChannel_Keysight_E36103A,
        PowerSupplyChannel_Keysight_E36300, PowerSupplyChannel_Keysight_E36311A, PowerSupplyChannel_Keysight_E36312A,
        PowerSupplyChannel_Keysight_E36313A, PowerSupplyChannel_Keysight_E36314A,
        PowerSupplyChannel_Keysight_N6705C, PowerSupplyChannel_Keysight_N6749A,
        Other
    }

    public enum FrequencyCounterChannelType { CHANNEL_1, CHANNEL_2, CHANNEL_3 }

    public class InstrumentException : Exception
    {
        public InstrumentException(string message) : base(message) { }
    }

    /// <summary>
    /// A handle to one instrument. Ignore makes it an offline handle: Open succeeds without a
    /// connection and every command is skipped.
    /// </summary>
    public abstract class Instrument
    {
        public bool Ignore;
        public CommunicationType CommType;
        public InstrumentModel Model;
        public string Address { get; private set; }
        public bool Opened { get; private set; }

        protected Instrument(InstrumentModel model) { Model = model; }

        public void Open(string address, int timeout, bool reset) { Connect(address); }

        public void Open(int address, int timeout, bool reset) { Connect(address.ToString()); }

        void Connect(string address)
        {
            Address = address;
            if (!Ignore)
                throw new InstrumentException(string.Format("No {0} instrument answers at {1} address '{2}'.", Model, CommType, address));
            Opened = true;
        }

        public void Close() { Opened = false; }

        /// <summary>Sends one command; an offline handle skips it, a closed one refuses.</summary>
        protected void Send(string command)
        {
            if (!Opened)
                throw new InstrumentException(string.Format("{0} is not open; cannot send {1}.", Model, command));
        }

        /// <summary>A query needs a live instrument to answer, so offline and closed handles refuse.</summary>
        protected string Query(string command)
        {
            Send(command);
            throw new InstrumentException(string.Format("{0} is offline; no answer to {1}.", Model, command));
        }

        protected double QueryDouble(string command) { return double.Parse(Query(command), System.Globalization.CultureInfo.InvariantCulture); }
    }

    public class KeysightSamplingScope : Instrument { public KeysightSamplingScope(InstrumentModel model) : base(model) { } }

    public class AgilentRealTimeScope : Instrument { public AgilentRealTimeScope(InstrumentModel model) : base(model) { } }

    public class PowerSupplyChannel : Instrument { public PowerSupplyChannel(InstrumentModel model) : base(model) { } }

    public class AgilentFrequencyCounter : Instrument
    {
        public AgilentFrequencyCounter(InstrumentModel model) : base(model) { }

        public double ReadFrequency(FrequencyCounterChannelType channel, double expected, double resolution, string label)
        {
            return QueryDouble("MEAS:FREQ? (@" + ((int)channel + 1) + ")");
        }

        public void Set_Recording_Parameters(double interval, int count) { Send("SAMP:COUN " + count); }

        public void Trigger() { Send("INIT"); }

        public string Fetch_Data() { return Query("FETC?"); }
    }

    public class AgilentMultimeter : Instrument
    {
        public enum VoltageType { DC, AC }

        public AgilentMultimeter(InstrumentModel model) : base(model) { }

        public void Set_Measurement_Parameters(VoltageType type, double range, double resolution) { Send("CONF:VOLT:" + type); }

        public void Set_Sampling_Parameters(int count, double interval) { Send("SAMP:COUN " + count); }

        public void Trigger() { Send("INIT"); }

        public string Fetch_Data() { return Query("FETC?"); }
    }

    public class EAgilent81134A : Instrument { public EAgilent81134A() : base(InstrumentModel.Other) { } }
    public class EAgilentE4440A : Instrument { public EAgilentE4440A() : base(InstrumentModel.Other) { } }
    public class EKeithleyS46 : Instrument { public EKeithleyS46() : base(InstrumentModel.Other) { } }
    public class EKeysight33622A : Instrument { public EKeysight33622A() : base(InstrumentModel.Other) { } }
    public class EKeysightB2962A : Instrument { public EKeysightB2962A() : base(InstrumentModel.Other) { } }
    public class ERSSMA100A : Instrument { public ERSSMA100A() : base(InstrumentModel.Other) { } }
    public class EStanfordCG635 : Instrument { public EStanfordCG635() : base(InstrumentModel.Other) { } }
    public class EAgilent33250A : Instrument { public EAgilent33250A() : base(InstrumentModel.Other) { } }
    public class EYokogawa7651 : Instrument { public EYokogawa7651() : base(InstrumentModel.Other) { } }
    public class EAgilentE8364B : Instrument { public EAgilentE8364B() : base(InstrumentModel.Other) { } }
    public class EKeysightN6705C : Instrument { public EKeysightN6705C() : base(InstrumentModel.PowerSupplyChannel_Keysight_N6705C) { } }

    /// <summary>Temperature chamber over a COM port.</summary>
    public class ETestEquity : Instrument
    {
        public ETestEquity() : base(InstrumentModel.Other) { CommType = CommunicationType.COM; }

        public void SetTemperature(double celsius, int soakSeconds, bool wait, double tolerance) { Send("SETP " + celsius); }

        public double ReadTemperature() { return QueryDouble("TEMP?"); }
    }

    /// <summary>Phase-noise and signal-source analyzer.</summary>
    public class EAgilentE5052B : Instrument
    {
        public enum PNFreqBandsType { FREQ_BAND_10M_390M, FREQ_BAND_39M_990M, FREQ_BAND_99M_1_5G, FREQ_BAND_1_5G_3_6G }

        public EAgilentE5052B() : base(InstrumentModel.Other) { }

        public void LoadSetup(string file) { Send("MMEM:LOAD \"" + file + "\""); }
        public void PNSetFreqBand(PNFreqBandsType band) { Send("SENS:PN:BAND " + band); }
        public void PNAvgRestart() { Send("SENS:PN:AVER:REST"); }
        public bool Stat_InputValid() { return Query("STAT:QUES?") == "0"; }
        public double PNGetCarrier_Hz() { return QueryDouble("SENS:PN:CARR:FREQ?"); }
        public double PNGetIntegralJitter() { return QueryDouble("CALC:PN:FUNC:RJ?"); }
        public double PNGetMarkerAmp(int marker, int trace) { return QueryDouble("CALC:PN:TRAC" + trace + ":MARK" + marker + ":Y?"); }
        public double[,] PNGetSpurData() { Query("CALC:PN:SPUR:DATA?"); return new double[0, 3]; }
        public double[,] PNGetPNData() { Query("CALC:PN:DATA?"); return new double[0, 2]; }
        public double PNGetPower_dBm() { return QueryDouble("SENS:PN:CARR:POW?"); }
    }

    /// <summary>Boundary-scan controller on its own bus; its hardware must be present to start.</summary>
    public class CorelisCAS1000
    {
        public void Init_Hardware()
        {
            throw new InstrumentException("No CAS-1000 controller is attached.");
        }
    }
}
