/*
 * Reprograms a programmable oscillator over I2C and can step it through a frequency range while a
 * counter measures it. SetFrequency freezes the part, reads the dividers and RFREQ it currently
 * holds, combines them with the known startup frequency to work out the crystal frequency, then
 * writes the first valid plan for the target and unfreezes with a calibration. RegisterBanksMatch
 * decides which of two sets of settings holds those values. SweepFrequency calls SetFrequency once
 * per step, so every step opens the device afresh.
 */
using System;
using System.Threading;
using Com.ValmeRix.Timing.ProgOsc;


namespace A
{
	public static   class OscillatorControl
	{



		public static void SetFrequency(string  deviceId, double targetFrequency, byte slaveAddress = 85, double startupFrequency = 156250000)
		{
			FrequencyPlan plan = new FrequencyPlan();
			Si57x oscillator = new Si57x();
			oscillator.Open(true, slaveAddress, deviceId);
			// The bank check decides which three settings are read as HS_DIV, N1 and RFREQ and
			// later written back.
			bool banksMatch = OscillatorControl.RegisterBanksMatch(oscillator);
			Com.ValmeRix.Timing.ProgOsc.Si57xSettings.Si57xSettingType hsDivSetting = (banksMatch ? Com.ValmeRix.Timing.ProgOsc.Si57xSettings.Si57xSettingType.NOM_TAU_7LSBS : Com.ValmeRix.Timing.ProgOsc.Si57xSettings.Si57xSettingType.NOM_FREQ_5MSBS);
			Com.ValmeRix.Timing.ProgOsc.Si57xSettings.Si57xSettingType n1Setting = (banksMatch ? Com.ValmeRix.Timing.ProgOsc.Si57xSettings.Si57xSettingType.FINAL_HS_DIV_1 : Com.ValmeRix.Timing.ProgOsc.Si57xSettings.Si57xSettingType.FINAL_HS_DIV_2);
			Com.ValmeRix.Timing.ProgOsc.Si57xSettings.Si57xSettingType rfreqSetting = (banksMatch ? Com.ValmeRix.Timing.ProgOsc.Si57xSettings.Si57xSettingType.FINAL_N1_1 : Com.ValmeRix.Timing.ProgOsc.Si57xSettings.Si57xSettingType.FINAL_N1_2);
			oscillator.WriteSetting(Com.ValmeRix.Timing.ProgOsc.Si57xSettings.Si57xSettingType.FREEZE_M, Convert.ToUInt64(1));
			Thread.Sleep(15);
			double startupRfreq = (double)oscillator.ReadSettingDecimalFormat(rfreqSetting);
			int startupN1 = (int)oscillator.ReadSettingDecimalFormat(n1Setting);
			int startupHsDiv = (int)oscillator.ReadSettingDecimalFormat(hsDivSetting);
			// Only fxtal of the startup solution is kept; it is the crystal frequency that every
			// target plan is computed from.
			long crystalFrequency = plan.FindSolution((long)startupFrequency, startupHsDiv, startupN1, startupRfreq).fxtal;
			Com.ValmeRix.Timing.ProgOsc.FrequencyPlanList solutions = plan.FindSolution((long)targetFrequency, crystalFrequency, Com.ValmeRix.Timing.ProgOsc.SpeedGrade.SPEED_GRADE_MAX);
			Com.ValmeRix.Timing.ProgOsc.FrequencyPlanList validSolutions = plan.RemoveInvalidDividers(solutions, Com.ValmeRix.Timing.ProgOsc.SpeedGrade.SPEED_GRADE_MAX);
			// The first remaining solution is taken as the plan.
			int hsDiv = validSolutions.Item(0).hs_div;
			int n1 = validSolutions.Item(0).n1;
			decimal rfreq = (decimal)validSolutions.Item(0).rfreq;
			// The new dividers and RFREQ are written while the DCO is frozen; UnfreezeAndIcal,
			// over a separate low-level connection, releases it afterwards.
			oscillator.WriteSetting(Com.ValmeRix.Timing.ProgOsc.Si57xSettings.Si57xSettingType.FREEZE_DCO, Convert.ToUInt64(1));
			oscillator.WriteSettingDecimalFormat(hsDivSetting, (decimal)hsDiv);
			oscillator.WriteSettingDecimalFormat(n1Setting, (decimal)n1);
			oscillator.WriteSettingDecimalFormat(rfreqSetting, rfreq);
			Com.ValmeRix.Timing.ProgOsc.LowLevelControl control = new Com.ValmeRix.Timing.ProgOsc.LowLevelControl();
			control.Open(deviceId, slaveAddress);
			control.CommunicationMode = Com.ValmeRix.Timing.ProgOsc.MCUInterface.F32xMCUCommunication.CommunicationModeType.I2C;
			control.SetI2CSlaveAddress(slaveAddress);
			control.UnfreezeAndIcal();
			control.Close();
			oscillator.Connected = false;
		}


		public static void SweepFrequency(Com.ValmeRix.Timing.Instrument.AgilentFrequencyCounter counter, string logPath, string deviceId, double startFrequency, double stopFrequency, double stepCount, int settleDelayMs, byte slaveAddress = 85, double startupFrequency = 156250000)
		{
			ELL log = A.LabUtils.OpenDataLog(logPath, true);
			log.MZ(DUK.ZZ(8905), DUK.ZZ(8952));
			// For start 100 MHz, stop 200 MHz and 4 steps, step is 25 MHz and the points set are
			// 100, 125, 150 and 175 MHz; the stop frequency itself is not programmed.
			double step = (stopFrequency - startFrequency) / (double) stepCount;
			double frequency = startFrequency;
			// A fractional stepCount such as 2.5 still gives three passes, because the loop runs
			// while the count stays above zero.
			while (stepCount > 0)
			{
				OscillatorControl.SetFrequency(deviceId, frequency, slaveAddress, startupFrequency);
				// The counter is read after the 5 s wait that follows programming.
				Thread.Sleep(5000);
				// Each reading goes to log.XZ together with the requested frequency.
				double measured = counter.ReadFrequency(Com.ValmeRix.Timing.Instrument.FrequencyCounterChannelType.CHANNEL_2, -99.0, -99.0, DUK.ZZ(8999));
				log.XZ(measured, frequency);
				Thread.Sleep(settleDelayMs);
				stepCount -= 1;
				frequency += step;
			}
			log.NZ();
		}


		private static bool RegisterBanksMatch(Com.ValmeRix.Timing.ProgOsc.Si57x oscillator)
		{
			oscillator.WriteSetting(Com.ValmeRix.Timing.ProgOsc.Si57xSettings.Si57xSettingType.FREEZE_M, Convert.ToUInt64(1));
			Thread.Sleep(15);
			int[] registers = new int[12];
			int address;
		    // Reads registers 7 through 17 into the array starting at index 0.
		    for (address = 7; address < 18; address++)
			{
				registers[address - 7] = oscillator.ReadRegister((byte)address);
			}
		    // Compares registers 7–11 with registers 13–17 on their upper six bits (mask 252); any
		    // difference means the banks do not match.
		    for (int index = 7; index < 12; index++)
			{
				if ((registers[index - 7] & 252) != (registers[index - 1] & 252))
				{
					return false;
				}
			}
			// Bit 4 (mask 16) of register 4 must also be clear for a match.
			if ((oscillator.ReadRegister(4) & 16) != 0)
			{
				return false;
			}
			return true;
		}
	}
	

}
