/*
 * Programs a FlexClock clock generator through the FlexClk object held in FC and reads its
 * settings back as a frequency plan. Register maps are copied into the chip with page switching
 * and optional read-back checks. Frequency plans are turned into input-path, PLL, multisynth and
 * output-divider settings: the apply methods set the input paths, call SetPllSettings, then call
 * SetOutputChannel for each channel and finish with loss-flag clearing and a reset. Reading runs
 * the other way: GetFrequencyPlan gathers input modes, dividers and channel profiles, and
 * FillInThePlan derives pfd, VCO and output frequencies from them. The driver, spread-spectrum and
 * frequency/phase-step setters hold OEB_ALL at 1 while they write and set it back to 0 at the end.
 */
using RationalFraction = Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB.LegacyRationalFraction;
using System;
using System.Collections;
using System.Globalization;
using System.Threading;
using Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.MCUInterface;

namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy
{
	namespace FlexClockEVB
	{


		/// <summary>
		/// Summary description for FlexClkHelper.
		/// </summary>
		public class FlexClkHelper
		{
			/// <summary>
			/// Xtal selects the crystal oscillator path. SingleEnded and Diff both select the
			/// external clock path; GetFrequencyPlanSi5335 and the Si5335 generator path record
			/// them as CMOS_SSTL_HSTL and LVDS_LVPECL_HCSL.
			/// </summary>
			public enum Si5335InputModeOption
			{
				Xtal, SingleEnded, Diff
			}
			/// <summary>
			/// SetPllSettings(plan, opt) tests only for Bw475k, so Bw1M6, Bw65k and PllBypass all
			/// take its pfd-dependent bandwidth branch. The buffer path passes Bw1M6 but never
			/// reaches the PLL code.
			/// </summary>
			public enum Si5335LoopBandwidthOption
			{
				Bw1M6, Bw475k,
				// Members that callers name, with values of their own.
				Bw65k, PllBypass
			}

			/// <summary>
			/// Every read and write in the class goes through this device object, including its
			/// internal register map and its PersistConnection flag. The constructor stores it
			/// without any check.
			/// </summary>
			private FlexClk FC;

			public FlexClkHelper(FlexClk device)
			{
				FC = device;
			}

			/// <summary>
			/// Static, so every helper instance sees one value. It is read only by
			/// ApplyFrequencyPlan when both run_55_56 and useForNVM are set, where true adds writes
			/// to registers 14 and 15.
			/// </summary>
			public static bool USE_SI5356A_NVM = false;

			// The board assembly's DAC value that the Si5355 register file records.
			public static class Assembly
			{
				public static int DAC_Value;
			}

			// The chip-type names (keys of the chip configuration) of the two FlexClock parts.
			public static readonly string FLEXCLK_5335 = ChipTypeOption.Si5335.ToString();
			public static readonly string FLEXCLK_5356 = ChipTypeOption.Si5356.ToString();

			/// <summary>
			/// Copies a register map into the chip. writeAll lists registers copied byte for byte,
			/// and modify maps an address to the mask of bits to change. Addresses in neither list
			/// are skipped, and so is register 27 when setI2CAddr is false. The page bit is forced
			/// to 0 before the loop and after it, so the caller always ends on page 0.
			/// </summary>
			public void SetCustomerRegisters(ChipTypeOption chipType, RegisterMap newMap, bool setI2CAddr)
			{

				int lastAddr = 0, regAddr;
				byte regData, readData;

				int[] writeAll = RegisterLists.GetWriteAllMasks(chipType);
				Hashtable modify = RegisterLists.GetModifyMasks(chipType);

				FC.ResetInternalMap();
				FC.WriteSetting(FCSettingType.PAGEBIT, 0);

				// The page bit is written only when consecutive addresses cross the 255/256
				// boundary. Example: addresses 250, 300, 301, 20 write PAGEBIT 1 before 300 and
				// PAGEBIT 0 before 20, and 301 writes nothing. Because lastAddr starts at 0, a
				// first address above 255 also selects page 1.
				for (int i = 0; i < newMap.Count; i++)
				{
					regAddr = newMap.Address(i);
					regData = newMap.Register(i);

					//switch pages if necessary
					//modify the minimum number of bits 

					if ((lastAddr < 256) && (regAddr > 255))
					{
						FC.WriteSetting(FCSettingType.PAGEBIT, 1);
					}
					else if ((lastAddr > 255) && (regAddr < 256))
					{
						FC.WriteSetting(FCSettingType.PAGEBIT, 0);
					}

					//special register #27
					if (regAddr == 27)
					{
						if (setI2CAddr)
						{
							// Only the low seven bits become the new address, so a map byte of
							// 0xE0 gives 0x60. Mask 0x7F keeps register 27's bit 7 out of the
							// write. FC.SlaveAddress is updated at once, so the writes that follow
							// are addressed with the value just programmed.
							byte newAddr = (byte)((regData & 0x7F));
							readData = FC.ReadModifyWrite(27, newAddr, 0x7F);
							FC.SlaveAddress = newAddr;
						}
					}
					//write all regs in this group simply
					else if (Array.IndexOf(writeAll, regAddr, 0, writeAll.Length) > -1)
					{
						FC.WriteRegister(regAddr, regData);
					}
					//modify-write the exceptions
					else if (modify.Contains(regAddr))
					{
						readData = FC.ReadModifyWrite(regAddr, regData, (byte)modify[regAddr]);
					}

					// lastAddr is updated for every entry, including skipped ones, so page
					// switching follows the map's address order and not just the registers
					// actually written.
					lastAddr = regAddr;
				}

				FC.WriteSetting(FCSettingType.PAGEBIT, 0);
			}

			/// <summary>
			/// Takes the NVM register list and mask table from a new RegisterLists instance and
			/// forwards them.
			/// </summary>
			public void SetProfileNVMRegisters(RegisterMap newMap, bool setI2CAddr)
			{
				RegisterLists rl = new RegisterLists();

				SetProfileNVMRegisters(newMap, setI2CAddr, rl.NVM_REGS, rl.NVM_MASKS);
			}

			/// <summary>
			/// Uses the same dispatch as SetCustomerRegisters, but with caller-supplied lists. It
			/// writes no page bit and does not reset the internal map, so every address is written
			/// on whichever page is currently selected.
			/// </summary>
			public void SetProfileNVMRegisters(RegisterMap newMap, bool setI2CAddr, int[] nvmRegs, Hashtable nvmMasks)
			{
				int regAddr;
				byte regData;

				for (int i = 0; i < newMap.Count; i++)
				{
					regAddr = newMap.Address(i);
					regData = newMap.Register(i);

					//special register #27
					if (regAddr == 27)
					{
						if (setI2CAddr)
						{
							byte newAddr = (byte)((regData & 0x7F));
							byte readData = FC.ReadModifyWrite(27, newAddr, 0x7F);

							FC.SlaveAddress = newAddr;
							// I2C_1P8_SEL takes bit 7 of the map's own register 27 value: 0xE0 >>
							// 7 gives 1 and 0x60 >> 7 gives 0. It is written only when setI2CAddr
							// is true.
							FC.WriteSetting(FCSettingType.I2C_1P8_SEL, (newMap.GetRegister(27)) >> 7);
						}
					}
					//write all regs in this group simply
					else if (Array.IndexOf(nvmRegs, regAddr, 0, nvmRegs.Length) > -1)
					{
						FC.WriteRegister(regAddr, regData);
					}
					//modify-write the exceptions
					else if (nvmMasks.Contains(regAddr))
					{
						byte readData = FC.ReadModifyWrite(regAddr, regData, (byte)nvmMasks[regAddr]);
					}
				}
			}


			/// <summary>
			/// Writes only the map entries whose address appears in RegisterLists' NVM_GP_REGS
			/// list, each as a full byte. Other entries are ignored, and no masking or page
			/// switching is done.
			/// </summary>
			public void SetGPNVMRegisters(RegisterMap newMap, int[] nvmRegs)
			{
				int regAddr;
				byte regData;
				RegisterLists rl = new RegisterLists();

				for (int i = 0; i < newMap.Count; i++)
				{
					regAddr = newMap.Address(i);
					regData = newMap.Register(i);

					//write all regs in this group simply
					if (Array.IndexOf(rl.NVM_GP_REGS, regAddr, 0, rl.NVM_GP_REGS.Length) > -1)
					{
						FC.WriteRegister(regAddr, regData);
					}
				}
			}



			/// <summary>
			/// Uses the same register dispatch and page switching as SetCustomerRegisters, plus a
			/// read-back after each write. The first mismatch throws DUTException and leaves the
			/// earlier registers already written. It neither resets the internal map nor writes
			/// PAGEBIT 0 before the loop, so it starts on whatever page is selected. Register 27 is
			/// not read back.
			/// </summary>
			public void SetAndVerifyCustomerRegisters(ChipTypeOption chipType, RegisterMap newMap, bool setI2CAddr)
			{
				int lastAddr = 0, regAddr;
				byte regData, readData;

				int[] writeAll = RegisterLists.GetWriteAllMasks(chipType);
				Hashtable modify = RegisterLists.GetModifyMasks(chipType);

				for (int i = 0; i < newMap.Count; i++)
				{
					regAddr = newMap.Address(i);
					regData = newMap.Register(i);

					//switch pages if necessary
					//modify the minimum number of bits 

					if ((lastAddr < 256) && (regAddr > 255))
					{
						FC.WriteSetting(FCSettingType.PAGEBIT, 1);
					}
					else if ((lastAddr > 255) && (regAddr < 256))
					{
						FC.WriteSetting(FCSettingType.PAGEBIT, 0);
					}

					//special register #27
					if (regAddr == 27)
					{
						if (setI2CAddr)
						{
							byte newAddr = (byte)((regData & 0x7F));
							FC.ReadModifyWrite(27, newAddr, 0x7F);
							FC.SlaveAddress = newAddr;
						}
					}
					//write all regs in this group simply
					else if (Array.IndexOf(writeAll, regAddr, 0, writeAll.Length) > -1)
					{
						FC.WriteRegister(regAddr, regData);
						// A full-byte register must read back exactly the byte taken from the map.
						readData = FC.ReadRegister(regAddr);
						if (regData != readData)
						{
							throw new DUTException("I2C register " + regAddr.ToString() + " read back incorrectly: Wrote " + regData.ToString("X") + " but read " + readData.ToString("X"));
						}
					}
					//modify-write the exceptions
					else if (modify.Contains(regAddr))
					{
						// A masked register is compared with the value ReadModifyWrite returned,
						// not with regData, because the bits outside the mask are not taken from
						// regData.
						byte writtenData = FC.ReadModifyWrite(regAddr, regData, (byte)modify[regAddr]);
						readData = FC.ReadRegister(regAddr);
						if (writtenData != readData)
						{
							throw new DUTException("I2C register " + regAddr.ToString() + " read back incorrectly: Wrote " + regData.ToString("X") + " but read " + readData.ToString("X"));
						}
					}

					lastAddr = regAddr;
				}

				FC.WriteSetting(FCSettingType.PAGEBIT, 0);
			}

			/// <summary>
			/// Reads register 13 and sets step control from it. Value 169 sets the phase-step
			/// control bit on all four clocks. Value 50 sets frequency-step control on clock 0 and
			/// clears it on clocks 1 to 3. Any other value writes nothing.
			/// </summary>
			public void SetIncDecControl()
			{
				byte chipID = FC.ReadRegister(13);

				//for Si5355 write to the ClkPhStepCtrl Settings
				if (chipID == 169)
				{
					FC.WriteSetting(FCSettingType.CLK0_PHASESTEPCTRL, 1);
					FC.WriteSetting(FCSettingType.CLK1_PHASESTEPCTRL, 1);
					FC.WriteSetting(FCSettingType.CLK2_PHASESTEPCTRL, 1);
					FC.WriteSetting(FCSettingType.CLK3_PHASESTEPCTRL, 1);
				}
					//for Si5356 write to the ClkFrqStepCtrl Settings
				else if (chipID == 50)
				{
					FC.WriteSetting(FCSettingType.CLK0_FRQSTEPCTRL, 1);
					FC.WriteSetting(FCSettingType.CLK1_FRQSTEPCTRL, 0);
					FC.WriteSetting(FCSettingType.CLK2_FRQSTEPCTRL, 0);
					FC.WriteSetting(FCSettingType.CLK3_FRQSTEPCTRL, 0);
				}
			}

			/// <summary>
			/// Applies a plan without a power-on reset or an output disable. The order is: input
			/// paths, loss-of-signal masks, PLL core, then each output channel. A soft
			/// state-machine reset follows only when the plan uses the PLL. PersistConnection is
			/// true for the whole sequence and false again at the end.
			/// </summary>
			public void ApplyFrequencyPlanSi5356B(FreqPlanComponents plan)
			{
				FC.ResetInternalMap();
				FC.PersistConnection = true;

				//CLKIN and REF enable, test for LOS on CLKIN
				SetClkinInputPath(plan);

				//FDBK enable, test for LOS on FDBK
				SetFdbkInputPath(plan);

				//enable the LOS test on the input the mux is using
				if ( (plan.muxOutRef == MuxOutType.RefClk)
					|| (plan.muxOutRef == MuxOutType.DivRefClk)
					||(plan.muxOutRef == MuxOutType.XoClk)
					|| (plan.muxOutFb == MuxOutType.RefClk)
					||(plan.muxOutFb == MuxOutType.DivRefClk)  )
				{
					// The masks are only cleared here, never set, so a FDBK mask that
					// SetFdbkInputPath left at 0 stays at 0. With muxOutRef XoClk, only the CLKIN
					// mask is cleared.
					FC.WriteSetting(FCSettingType.LOS_CLKIN_MASK, 0);
				}
				if ( (plan.muxOutRef == MuxOutType.FbClk)
					||(plan.muxOutRef == MuxOutType.DivFbClk)
					||(plan.muxOutFb == MuxOutType.FbClk)
					||(plan.muxOutFb == MuxOutType.DivFbClk)  )
				{
					FC.WriteSetting(FCSettingType.LOS_FDBK_MASK, 0);
				}


				//PLL/Rdiv asc file is the "core" with N, M.int/.frac, BW, DIS_LOL. Done once
				SetPllSettings(plan);

				//turn on the output channel
				for (byte i = 0;  i < plan.outClks.Length;  i++ )
				{
					// Each channel is programmed before its offload bit is set. The bit is 1 only
					// for a powered channel with a whole-number divider: a divider of 25 on a
					// powered channel gives 1, while 25.5 or an unpowered channel gives 0. Setting
					// names are built from the index, so channel 2 writes "ID_OFFLOAD_2".
					SetOutputChannel(i, plan.GetOutputChannel(i));
							
					//no offloading for whole-number dividers of powered channels
					if ((plan.GetOutputChannel(i).dividerID.IsWholeNumber()) && (plan.GetOutputChannel(i).isIDPoweredOn)  )
					{
						FC.WriteSetting("ID_OFFLOAD_"+i.ToString(), 1);
					}
					else
					{
						FC.WriteSetting("ID_OFFLOAD_" + i.ToString(), 0);
					}
				}


				// When the PLL is used, the method ends with the loss-flag writes, SOFT_SM_RESET
				// and a 10 ms sleep, so callers get the chip back only after that wait. Register
				// 226 is written first, but only for a whole-number feedback divider.
				if (plan.usePLL)
				{
					//assert soft reset
					if (plan.dividerFBID.IsWholeNumber())
					{
						//as per application note AN282
						FC.WriteRegister(226, 0x02);
					}

					//clear the lock-detect flags
					FC.WriteSetting(FCSettingType.DIS_FBLOS, 1);
					FC.WriteSetting(FCSettingType.DIS_REFLOS, 1);
			
					FC.WriteSetting(FCSettingType.SOFT_SM_RESET, 1);
				
					Thread.Sleep(10);
				}

				FC.PersistConnection = false;
			}

			/// <summary>
			/// Applies a plan with no 55/56 register set, no truncation check and no NVM
			/// preparation.
			/// </summary>
			public void ApplyFrequencyPlan(FreqPlanComponents plan)
			{
				ApplyFrequencyPlan(plan, false, false, false);
			}

			/// <summary>
			/// Runs the full apply sequence in this order: power-on reset with a 10 ms wait, and
			/// outputs off through OEB_ALL. Next come the input-path setup through one of two
			/// branches and the optional NVM bits. The PLL core and output channels follow, taken
			/// from a truncated plan when one is asked for and needed. Last come a soft
			/// state-machine reset or an LOL re-enable, and outputs back on. run_55_56 selects
			/// direct register-level input setup instead of SetClkinInputPath and SetFdbkInputPath.
			/// </summary>
			public void ApplyFrequencyPlan(FreqPlanComponents plan, bool run_55_56, bool testForTruncation, bool useForNVM)
			{
				FC.ResetInternalMap();
				FC.PersistConnection = true;

				//POR, OE off
				FC.WriteSetting(FCSettingType.POR_RESET, 1);
				Thread.Sleep(10);
				FC.WriteSetting(FCSettingType.OEB_ALL, 1);

				// This branch writes the input-path settings itself. The feedback mux out is set
				// to code 5 before the reference mux out takes the plan's enum value cast to byte.
				// Register 28 is written with 0x37 before the CMOS feedback case is handled.
				if (run_55_56)
				{
					FC.WriteSetting(FCSettingType.XO_REFREG_PDN, 0);
					FC.WriteSetting(FCSettingType.XO_FBREG_PDN, 0);
					FC.WriteSetting(FCSettingType.XO_NOTERMR_REF, 1);
					FC.WriteSetting(FCSettingType.XO_HYSTCTRLREF, 1);
					FC.WriteSetting(FCSettingType.XO_HYSTCTRLFB, 1);				

					//set the PDIV's
					FC.WriteSettingDecimalFormat(FCSettingType.XO_REFPDIVRATIO, plan.dividerP0);
					FC.WriteSetting(FCSettingType.XO_NOTERMR_FB, 1);
					FC.WriteSettingDecimalFormat(FCSettingType.XO_FBPDIVRATIO, plan.dividerP1);

					//set the test mux in the proper order
					FC.WriteSetting(FCSettingType.XO_FBMUXOUT, 5); //noclk
					FC.WriteSetting(FCSettingType.XO_REFMUXOUT, (byte)plan.muxOutRef);

					//required for bypass mode self-calibration on FBCLK input pin
					FC.WriteRegister( 28, 0x37);
					// A CMOS feedback input selects feedback mux-in 1 and masks the CLKIN LOS
					// test. A clock-in mode of NoClk masks the FDBK test. Other modes leave both
					// masks untouched here.
					if (plan.inputModeFdbk == InputModeType.CMOS_SSTL_HSTL)
					{
						FC.WriteSetting(FCSettingType.XO_FBMUXIN, 1);
						FC.WriteSetting(FCSettingType.LOS_CLKIN_MASK, 1);
					}
					if (plan.inputModeClkin == InputModeType.NoClk)
					{
						FC.WriteSetting(FCSettingType.LOS_FDBK_MASK, 1);
					}

					// FCAL_OVRD is set unless the device is connected and PLL_FCAL reads 0. When
					// the device is disconnected, the value read decides nothing. Example:
					// connected with fcal 0 skips the write, while connected with fcal 12, or
					// disconnected, writes 1.
					long fcal = FC.ReadSetting(FCSettingType.PLL_FCAL);
					if ((FC.Connected && fcal != 0) || !FC.Connected)
					{
						FC.WriteSetting(FCSettingType.FCAL_OVRD, 1);
					}

					// NVM preparation sets bit 7 of register 41 through a masked write (data and
					// mask both 128) and writes fixed bytes to registers 16 and 17. The static
					// USE_SI5356A_NVM adds registers 14 and 15.
					if (useForNVM)
					{
						byte readData = FC.ReadModifyWrite(41, 128, 128);

						//per AN462 for probably suppport
						FC.WriteRegister(16, 0xF1);
						FC.WriteRegister(17, 0x65);
						if (USE_SI5356A_NVM)
						{
							FC.WriteRegister(14, 0xEA);
							FC.WriteRegister(15, 0x78);
						}
					}
				}
				else
				{
					// DIS_LOL is written back to 0 near the end only when the plan does not use
					// the PLL, so with the PLL in use it stays at the 1 written here.
					FC.WriteSetting(FCSettingType.DIS_LOL, 1);
					FC.WriteSetting(FCSettingType.FCAL_OVRD, 0);

					//CLKIN and REF enable, test for LOS on CLKIN
					SetClkinInputPath(plan);

					//FDBK enable, test for LOS on FDBK
					SetFdbkInputPath(plan);

					//do not use LOS indication
					FC.WriteSetting(FCSettingType.LOS_CLKIN_MASK, 1);
					// Both masks are set to 1 after the path setters, which overrides the FDBK
					// mask that SetFdbkInputPath wrote. The checks below then clear only the masks
					// of inputs that a mux actually uses. Example: muxOutRef DivRefClk with
					// muxOutFb Gnd leaves LOS_CLKIN_MASK at 0 and LOS_FDBK_MASK at 1.
					FC.WriteSetting(FCSettingType.LOS_FDBK_MASK, 1);

					//enable the LOS test on the input the mux is using
					if ( (plan.muxOutRef == MuxOutType.RefClk)
						|| (plan.muxOutRef == MuxOutType.DivRefClk)
						||(plan.muxOutRef == MuxOutType.XoClk)
						|| (plan.muxOutFb == MuxOutType.RefClk)
						||(plan.muxOutFb == MuxOutType.DivRefClk)  )
					{
						FC.WriteSetting(FCSettingType.LOS_CLKIN_MASK, 0);
					}
					if ( (plan.muxOutRef == MuxOutType.FbClk)
						||(plan.muxOutRef == MuxOutType.DivFbClk)
						||(plan.muxOutFb == MuxOutType.FbClk)
						||(plan.muxOutFb == MuxOutType.DivFbClk)  )
					{
						FC.WriteSetting(FCSettingType.LOS_FDBK_MASK, 0);
					}

					// In this branch, registers 14 and 15 take the bytes that the 55/56 branch
					// writes to 16 and 17. Bit 7 of register 41 is set by a read followed by an
					// OR-ed write instead of ReadModifyWrite.
					if (useForNVM)
					{
						FC.WriteRegister(14, 0xF1);
						FC.WriteRegister(15, 0x65);
						byte reg41 = FC.ReadRegister(41);
						FC.WriteRegister(41, (byte)(reg41 | 0x80));
					}
				}

				// With NVM preparation and a powered PLL, bit 7 of register 49 is set by reading
				// it and writing it back OR-ed with 0x80, so 0x12 becomes 0x92.
				if (useForNVM && plan.isPLLPoweredOn)
				{
					byte reg49 = FC.ReadRegister(49);
					FC.WriteRegister(49, (byte)(reg49 | 0x80));
				}

				// Channel 0's multisynth enable is written 0 before any channel is programmed.
				// SetOutputChannel writes the same setting again for a channel whose input mode is
				// ID0.
				FC.WriteSetting(FCSettingType.ID_EN_CLKOUT0, 0);

				// When truncation is asked for and PlanTruncation reports it is needed, the PLL
				// and channel settings come from the plan that PlanTruncation.Run returns. The
				// loop count still comes from the caller's plan.outClks, and the later usePLL test
				// also reads the caller's plan.
				if (testForTruncation && PlanTruncation.IsTruncationNeeded(plan))
				{
					FreqPlanComponents truncatedPlan = PlanTruncation.Run(plan);

					//PLL/Rdiv asc file is the "core" with N, M.int/.frac, BW, DIS_LOL. Done once
					SetPllSettings(truncatedPlan);

					//turn on the output channel
					for (byte i = 0;  i < plan.outClks.Length;  i++ )
					{
						this.SetOutputChannel(i, truncatedPlan.GetOutputChannel(i));
					}
				}
				else
				{
					//PLL/Rdiv asc file is the "core" with N, M.int/.frac, BW, DIS_LOL. Done once
					SetPllSettings(plan);

					//turn on the output channel
					for (byte i = 0;  i < plan.outClks.Length;  i++ )
					{
						this.SetOutputChannel(i, plan.GetOutputChannel(i));
					}
				}


				//this must be set last  
				if (run_55_56)
				{
					// SetPllSettings has already written ID_SLEWCAL from the VCO frequency when
					// the PLL is used. This fixed 0x1E replaces that value, which is why it comes
					// after the channel setup.
					FC.WriteSetting(FCSettingType.ID_SLEWCAL, 0x1E);
				}


				if (plan.usePLL)
				{
					//clear the lock-detect flags
					FC.WriteSetting(FCSettingType.DIS_FBLOS, 1);
					FC.WriteSetting(FCSettingType.DIS_REFLOS, 1);
			
					FC.WriteSetting(FCSettingType.SOFT_SM_RESET, 1);
				
					Thread.Sleep(10);
				}
				else
				{
					FC.WriteSetting(FCSettingType.DIS_LOL, 0);
				}

				// Outputs are re-enabled only at the end, after the state-machine reset. Register
				// 246 is written with 0 as the last device write before PersistConnection is
				// cleared.
				FC.WriteSetting(FCSettingType.OEB_ALL, 0);
				FC.WriteRegister(246, 0x00);

				FC.PersistConnection = false;
			}


			/// <summary>
			/// For chip type Si533x or Si5356, writes the constant 230 into register 24, then
			/// copies the current byte of register 230 into register 25. Other chip types are left
			/// unchanged.
			/// </summary>
			public void SetFixedRegsForOE()
			{
				if ((FC.ChipType == ChipTypeOption.Si533x) || (FC.ChipType == ChipTypeOption.Si5356))
				{
					FC.WriteRegister(24, 230);
					FC.WriteRegister(25, FC.ReadRegister(230));
				}
			}

			#region Si5335
			/// <summary>
			/// Configures the Si5335 as a buffer. The fresh plan only fills the shared signature:
			/// because doPLLandDividers is false, the plan is not changed and the Bw1M6 bandwidth
			/// is never used.
			/// </summary>
			public void ApplyFrequencyPlanSi5335NVM_Buffer(bool useForNVM, Si5335InputModeOption inputMode)
			{
				FreqPlanComponents plan = new FreqPlanComponents();
				ApplyFrequencyPlanSi5335NVM_CommonElements(false, useForNVM, inputMode, ref plan, Si5335LoopBandwidthOption.Bw1M6);
			}


			/// <summary>
			/// Configures the Si5335 as a generator. plan is passed by ref and comes back with
			/// inputModeFdbk OFF, muxOutFb Gnd and inputModeClkin set from inputMode. bw feeds
			/// SetPllSettings(plan, bw).
			/// </summary>
			public void ApplyFrequencyPlanSi5335NVM_Generator(bool useForNVM, Si5335InputModeOption inputMode, ref FreqPlanComponents plan, Si5335LoopBandwidthOption bw)
			{
				ApplyFrequencyPlanSi5335NVM_CommonElements(true, useForNVM, inputMode, ref plan, bw);
			}

			/// <summary>
			/// Shared Si5335 sequence. useForNVM chooses NVM preparation (FCAL override, register
			/// 41 bit 7, registers 16 and 17) instead of a power-on reset pulse with outputs
			/// disabled. The clock-in path is then fixed and the feedback path grounded. Then
			/// either the PLL and multisynths are programmed from the plan, or, in buffer mode, the
			/// PLL is powered down and every output is muxed straight to the input.
			/// </summary>
			private void ApplyFrequencyPlanSi5335NVM_CommonElements(bool doPLLandDividers, bool useForNVM, Si5335InputModeOption inputMode, ref FreqPlanComponents plan, Si5335LoopBandwidthOption bw)
			{
				FC.ResetInternalMap();
			
				if (useForNVM)
				{
					//clear all OE defaults
					FC.WriteSetting(FCSettingType.FCAL_OVRD, (byte)1);

					byte readData = FC.ReadModifyWrite(41, 128, 128);

					//per AN462 for probably suppport
					FC.WriteRegister(16, 0xF1);
					FC.WriteRegister(17, 0x65);
				}
				else
				{
					//POR, OE off
					FC.WriteSetting(FCSettingType.POR_RESET, 1);
					Thread.Sleep(10);
					FC.WriteSetting(FCSettingType.POR_RESET, 0);
					FC.WriteSetting(FCSettingType.OEB_ALL, 1);

					//do not use LOS indication
					FC.WriteSetting(FCSettingType.DIS_LOL, 1);

					//clear all OE defaults
					FC.WriteSetting(FCSettingType.FCAL_OVRD, (byte)0);
				}

				//turn off LOS test 
				FC.WriteSetting(FCSettingType.LOS_FDBK_MASK, 1);
				// In both buffer and generator modes, the FDBK loss test stays masked and the
				// CLKIN test is enabled, which matches the grounded feedback input set below.
				FC.WriteSetting(FCSettingType.LOS_CLKIN_MASK, 0);

				//power up the reference channel and set the Vcm on XA and XB base don the pin mode, REF=>CLKIN
				FC.WriteSetting(FCSettingType.XO_NOTERMR_REF, 1);
				FC.WriteSetting(FCSettingType.XO_NOTERMR_FB, 1);
				FC.WriteSetting(FCSettingType.XO_HYSTCTRLREF, 1);
				FC.WriteSetting(FCSettingType.XO_HYSTCTRLFB, 1);
				FC.WriteSetting(FCSettingType.XO_REFREG_PDN, 0);
				FC.WriteSetting(FCSettingType.XO_REFMUXIN, 0);//clkin
				FC.WriteSetting(FCSettingType.XO_RATE, 3);

				//disable the fdbk path
				FC.WriteSetting(FCSettingType.XO_FBREG_PDN, 0);
				FC.WriteSetting(FCSettingType.XO_FBMUXIN, 2);//GND

				FC.WriteSetting(FCSettingType.XO_FBMUXOUT, 5); //noclk
				FC.WriteSetting(FCSettingType.XO_FBCLK_FMT, 1);//lvpecl_hcsl

				if (doPLLandDividers)
				{
					plan.inputModeFdbk = InputModeType.OFF;
					plan.muxOutFb = MuxOutType.Gnd;
				}

				//switch input paths based on GUI input
				if (inputMode == Si5335InputModeOption.Xtal)
				{
					if (doPLLandDividers)
					{
						plan.inputModeClkin = InputModeType.Crystal;
					}
					FC.WriteSetting(FCSettingType.XO_XOCLK_SEL, 1);
					FC.WriteSetting(FCSettingType.XO_EXTCLK_SELB, 1);
					FC.WriteSetting(FCSettingType.XO_REFMUXOUT, 4);//xoclk   
				}
				else //diff or single
				{
					FC.WriteSetting(FCSettingType.XO_XOCLK_SEL, 0);
					FC.WriteSetting(FCSettingType.XO_EXTCLK_SELB, 0);


					if (doPLLandDividers)
					{
						// With a reference pre-divider above 1, P0 is written and the divided
						// reference (mux out 2) drives the PLL. With P0 of 1 or 0, the undivided
						// clock (mux out 0) is used and P0 is not written. Buffer mode always uses
						// mux out 0.
						if (plan.dividerP0 > 1)
						{
							FC.WriteSettingDecimalFormat(FCSettingType.XO_REFPDIVRATIO, plan.dividerP0);
							FC.WriteSetting(FCSettingType.XO_REFMUXOUT, 2);
						}
						else
						{
							FC.WriteSetting(FCSettingType.XO_REFMUXOUT, 0);
						}
					}
					else
					{
						FC.WriteSetting(FCSettingType.XO_REFMUXOUT, 0);
					}

					// SingleEnded and Diff both write format 0 here. The two modes differ only in
					// the inputModeClkin recorded in a generator plan.
					FC.WriteSetting(FCSettingType.XO_EXTCLK_FMT, 0);
					if (inputMode == Si5335InputModeOption.SingleEnded)
					{
						if (doPLLandDividers)
						{
							plan.inputModeClkin = InputModeType.CMOS_SSTL_HSTL;
						}
					}
					else                                                                                                         
					{
						if (doPLLandDividers)
						{
							plan.inputModeClkin = InputModeType.LVDS_LVPECL_HCSL;
						}
					}
				}

				if ( doPLLandDividers )
				{
					//set the pll N's, M's, BW, and owner
					this.SetPllSettings( plan, bw );

					//turn on the output channel
					for (byte i = 0; i < plan.outClks.Length; i++)
					{
						SetOutputChannel(i, plan.GetOutputChannel(i));

						//no offloading for whole-number dividers of powered channels
						if ((plan.GetOutputChannel(i).dividerID.IsWholeNumber()) && (plan.GetOutputChannel(i).isIDPoweredOn))
						{
							FC.WriteSetting("ID_OFFLOAD_" + i.ToString(), 1);
						}
						else
						{
							FC.WriteSetting("ID_OFFLOAD_" + i.ToString(), 0);
						}
					}
				}
				else
				{
					//MUST SET THESE PARAMETERS FIRST
					FC.WriteSetting(FCSettingType.SYS_LOL_MASK, 1);
					FC.WriteSetting(FCSettingType.PLL_PFDLDOPDNB, 0);
					FC.WriteSetting(FCSettingType.PLL_VCOREGPDNB, 0);

					//turn on the output channel, XO, by default for the Si5335
					for (byte outIndex = 0;  outIndex < 4; outIndex++)
					{
						// In buffer mode, each of the four outputs is muxed to the crystal
						// oscillator for Xtal and to CLKIN otherwise. Its multisynth is disabled
						// by writing 1 to ID_EN_CLKOUTn, for example ID_EN_CLKOUT3 for the last
						// output.
						if (inputMode == Si5335InputModeOption.Xtal)
						{
							FC.SetOutputChannelMux(outIndex, (byte)OutputClockComponents.ODInputModeType.XO);
						}
						else
						{
							FC.SetOutputChannelMux(outIndex, (byte)OutputClockComponents.ODInputModeType.CLKIN);
						}

						//power down the multisynth
						FC.WriteSetting("ID_EN_CLKOUT"+outIndex.ToString(), 1);
					}
				}


				// The flag-clearing reset and output enable run only for a generator outside NVM
				// mode. & is the non-short-circuit AND, which gives the same result for these two
				// bools. OEB_ALL 0 is then written once more in every mode, including NVM mode,
				// where this method never set it to 1.
				if ((!useForNVM) & doPLLandDividers)
				{
					//clear the lock-detect flags
					FC.WriteSetting(FCSettingType.DIS_FBLOS, 1);
					FC.WriteSetting(FCSettingType.DIS_REFLOS, 1);
			
					FC.WriteSetting(FCSettingType.SOFT_SM_RESET, 1);

					FC.WriteSetting(FCSettingType.OEB_ALL, 0);
					FC.WriteRegister(246, 0x00);
				}

				FC.WriteSetting(FCSettingType.OEB_ALL, 0);
			}

			/// <summary>
			/// Works out the Si5335 PLL loop parameters from the VCO and pfd frequencies, then
			/// writes them together with the feedback divider and PLL power bits. ID_SLEWCAL is
			/// round(-6.67 times the VCO in GHz, plus 20.67), so 2.5 GHz gives 3.995, which rounds
			/// to 4.
			/// </summary>
			public void SetPllSettings(FreqPlanComponents plan, Si5335LoopBandwidthOption opt)
			{
				double vcoMult = (-6.67 *(plan.fvcoFrac.ConvertToDouble()/1e9) + 20.67);
				FC.WriteSetting(FCSettingType.ID_SLEWCAL, (long)Math.Round(vcoMult));
				FC.WriteSetting(FCSettingType.ID_PICAL, 7);

				byte BW, R3SEL, amp;
				int pllK;

				double vcoMHz = (plan.fvcoFrac.ConvertToDouble())/1e6;
				double pfdMHz = (plan.pfdInFrac.ConvertToDouble())/1e6;


				//set loop bandwidth for SSC
				if (opt == Si5335LoopBandwidthOption.Bw475k)
				{
					BW = 3;
					R3SEL = 3;

					//opa current:
					amp = 0;

					// The SSC bandwidth fixes BW and R3SEL at 3 and amp at 0. KPHI scales with the
					// VCO/pfd ratio and with the cube of 2500 MHz divided by the VCO. Example: a
					// 2400 MHz VCO and a 20 MHz pfd give 0.085 × 120 × 1.130 ≈ 11.5, which rounds
					// to 12.
					pllK = (int)Math.Round( 0.085 * (vcoMHz/pfdMHz) * Math.Pow((2500.0/vcoMHz),3.0));
				}
				else   //set loop bandwidth for non-SSC operation
				{
					//FVCOdiv
					double fvco_div;
					// pfd thresholds pick the bandwidth code, R3SEL and divisor: below 8 MHz gives
					// 2, 3 and 185; below 15 MHz gives 1, 1 and 325; anything higher gives 0, 0
					// and 925. A pfd of exactly 8 MHz falls in the middle band.
					if (pfdMHz < 8.0)
					{
						BW = 2;
						R3SEL = 3;
						fvco_div = 185.0;
					}
					else if (pfdMHz < 15.0)
					{
						BW = 1;
						R3SEL = 1;
						fvco_div = 325.0;
					}
					else
					{
						BW = 0;
						R3SEL = 0;
						fvco_div = 925.0;
					}
					
					if (vcoMHz < 2425.0)
					{
						amp = 1;
					}
					else
					{
						amp = 0;
					}
					
					// bitBreak(amp, 2) returns amp itself for amp 0 or 1. So numModDiv is 3 when
					// the VCO is at or above 2425 MHz, and 4 below that.
					int numModDiv = 3 + (int)bitBreak(amp, 2);

					// Example: a 2500 MHz VCO with a 25 MHz pfd selects BW 0 and amp 0, so KPHI =
					// round(925 / (53.3 × 3 × 10) × 100 × 1) = round(57.85) = 58.
					pllK = (int)Math.Round(fvco_div/(53.3 * System.Convert.ToDouble(numModDiv) * 10.0) * (vcoMHz/pfdMHz) * Math.Pow((2500.0/vcoMHz),3));
				}

				//pllK limits:
				if (pllK > 127)
				{
					pllK = 127;
				}
				else if (pllK < 1)
				{
					pllK = 1;
				}

				// KPHI has been clamped to 1..127 above, so a zero or negative estimate becomes 1
				// and anything above 127 becomes 127.
				FC.WriteSetting(FCSettingType.PLL_AVARSEL, amp);
				FC.WriteSetting(FCSettingType.PLL_BWSELB, BW);
				FC.WriteSetting(FCSettingType.PLL_R3SEL, R3SEL);
				FC.WriteSetting(FCSettingType.PLL_KPHI, pllK);
				FC.WriteSetting(FCSettingType.VCOREGTRIMOVRD, 1);

				// The feedback divider and feedback source are written whatever the bandwidth
				// option. useInternalFB true writes 0 to PLL_FBCLKEXTSEL, which GetFrequencyPlan
				// reads back as internal feedback.
				FC.SetIDFB(plan.dividerFBID.w, plan.dividerFBID.n, plan.dividerFBID.d);
				FC.WriteSetting(FCSettingType.ID_EN_VDDFBB, 0);
				if (plan.useInternalFB)
				{
					FC.WriteSetting(FCSettingType.PLL_FBCLKEXTSEL, 0);
				}
				else
				{
					FC.WriteSetting(FCSettingType.PLL_FBCLKEXTSEL, 1);
				}

				// The PLL LDO and VCO regulator enables are always written as a pair, both 1 or
				// both 0. GetFrequencyPlan counts the PLL as powered only when both read 1.
				if (plan.isPLLPoweredOn)
				{
					FC.WriteSetting(FCSettingType.PLL_PFDLDOPDNB, 1);
					FC.WriteSetting(FCSettingType.PLL_VCOREGPDNB, 1);		
				}
				else
				{
					FC.WriteSetting(FCSettingType.PLL_PFDLDOPDNB, 0);
					FC.WriteSetting(FCSettingType.PLL_VCOREGPDNB, 0);
				}
			}
			#endregion

			/// <summary>
			/// Non-SSC version used by the generic apply paths. Loop parameters are written only
			/// when plan.usePLL is true. The feedback divider, feedback source and PLL power bits
			/// are written in every case, so a plan without the PLL still programs its divider and
			/// power state.
			/// </summary>
			public void SetPllSettings(FreqPlanComponents plan)
			{
				if (plan.usePLL)
				{
					double vcoMult = (-6.67 *(plan.fvcoFrac.ConvertToDouble()/1e9) + 20.67);
					FC.WriteSetting(FCSettingType.ID_SLEWCAL, (long)Math.Round(vcoMult));
					FC.WriteSetting(FCSettingType.ID_PICAL, 7);

					//FVCOdiv
					byte BW, R3SEL, amp;
					int pllK;

					double vcoMHz = (plan.fvcoFrac.ConvertToDouble())/1e6;
					double pfdMHz = (plan.pfdInFrac.ConvertToDouble())/1e6;

					if (pfdMHz < 8.0)
					{
						BW = 2;
						R3SEL = 3;
					}
					else if (pfdMHz < 15.0)
					{
						BW = 1;
						R3SEL = 1;
					}
					else
					{
						BW = 0;
						R3SEL = 0;
					}
					
					if (vcoMHz < 2425.0)
					{
						amp = 1;
					}
					else
					{
						amp = 0;
					}
					
					int numModDiv = 3 + (int)bitBreak(amp, 2);

					double fvco_div;

					// The switch maps the bandwidth code back to the same divisors the Si5335
					// overload assigns through its thresholds. Both overloads therefore give the
					// same KPHI for the same frequencies, for example 58 for 2500 MHz and 25 MHz.
					switch(BW)
					{
						case 0:  //wide
							fvco_div = 925.0;
							break;
						case 1:  //medium
							fvco_div = 325.0;
							break;
						case 2:  //narrow
							fvco_div = 185.0;
							break;
						default:
							fvco_div = 925.0;
							break;
					}

					pllK = (int)Math.Round(fvco_div/(53.3 * System.Convert.ToDouble(numModDiv) * 10.0) * (vcoMHz/pfdMHz) * Math.Pow((2500.0/vcoMHz),3));

					if (pllK > 127)
					{
						pllK = 127;
					}
					else if (pllK < 1)
					{
						pllK = 1;
					}

					FC.WriteSetting(FCSettingType.PLL_AVARSEL, amp);
					FC.WriteSetting(FCSettingType.PLL_BWSELB, BW);
					FC.WriteSetting(FCSettingType.PLL_R3SEL, R3SEL);
					FC.WriteSetting(FCSettingType.PLL_KPHI, pllK);
					FC.WriteSetting(FCSettingType.VCOREGTRIMOVRD, 1);
				}

				FC.SetIDFB(plan.dividerFBID.w, plan.dividerFBID.n, plan.dividerFBID.d);
				FC.WriteSetting(FCSettingType.ID_EN_VDDFBB, 0);
				if (plan.useInternalFB)
				{
					FC.WriteSetting(FCSettingType.PLL_FBCLKEXTSEL, 0);
				}
				else
				{
					FC.WriteSetting(FCSettingType.PLL_FBCLKEXTSEL, 1);
				}

				if (plan.isPLLPoweredOn)
				{
					FC.WriteSetting(FCSettingType.PLL_PFDLDOPDNB, 1);
					FC.WriteSetting(FCSettingType.PLL_VCOREGPDNB, 1);		
				}
				else
				{
					FC.WriteSetting(FCSettingType.PLL_PFDLDOPDNB, 0);
					FC.WriteSetting(FCSettingType.PLL_VCOREGPDNB, 0);
				}
			}

			/// <summary>
			/// Returns data % 2^grab minus (data / 2^grab) × 2^grab, using integer division. For
			/// data 0 or 1 with grab 2 the second term is 0, so the result is data itself: 1 % 4 −
			/// (1/4)·4 = 1 − 0 = 1.
			/// </summary>
			private long bitBreak(long data, int grab)
			{
				long two2Grab = (long)Math.Pow(2, grab);
				return (data % two2Grab - data/two2Grab*two2Grab);
			}

			/// <summary>
			/// Sets the reference input path from plan.inputModeClkin. Crystal also sets the XO
			/// rate from finFrac. The two external formats differ in XO_EXTCLK_FMT and in the
			/// mux-in code (0 or 1). OFF powers the buffer down. Any other mode, such as INVALID,
			/// writes only the common bits. P0 and the reference mux out are written in every case,
			/// the mux out as the enum's integer value.
			/// </summary>
			public void SetClkinInputPath(FreqPlanComponents plan)
			{
				FC.WriteSetting(FCSettingType.XO_NOTERMR_REF, 1);
				FC.WriteSetting(FCSettingType.XO_HYSTCTRLREF, 1);
				switch (plan.inputModeClkin)
				{
					case InputModeType.Crystal:
						FC.WriteSetting(FCSettingType.XO_XOCLK_SEL, 1);
						FC.WriteSetting(FCSettingType.XO_EXTCLK_SELB, 1);
						FC.WriteSetting(FCSettingType.XO_REFMUXIN, 2);//xoclk
						FC.SetXoRate(plan.finFrac.ConvertToDouble());
						//power control for ref clock buffer
						FC.WriteSetting(FCSettingType.XO_REFREG_PDN, 0); //powered on
						break;
					case InputModeType.LVDS_LVPECL_HCSL:
						FC.WriteSetting(FCSettingType.XO_EXTCLK_SELB, 0);
						FC.WriteSetting(FCSettingType.XO_EXTCLK_FMT, 0);
						FC.WriteSetting(FCSettingType.XO_XOCLK_SEL, 0);
						FC.WriteSetting(FCSettingType.XO_REFMUXIN, 0);//clkin_mux
						FC.WriteSetting(FCSettingType.XO_REFREG_PDN, 0); //powered on
						break;
					case InputModeType.CMOS_SSTL_HSTL:
						FC.WriteSetting(FCSettingType.XO_EXTCLK_SELB, 0);
						FC.WriteSetting(FCSettingType.XO_EXTCLK_FMT, 1);
						FC.WriteSetting(FCSettingType.XO_XOCLK_SEL, 0);
						FC.WriteSetting(FCSettingType.XO_REFMUXIN, 1);//clkin_mux
						FC.WriteSetting(FCSettingType.XO_REFREG_PDN, 0); //powered on
						break;
					case InputModeType.OFF:
						FC.WriteSetting(FCSettingType.XO_REFREG_PDN, 1); //off
						FC.WriteSetting(FCSettingType.XO_REFMUXIN, 2);//GND
						break;
				}

				FC.WriteSettingDecimalFormat(FCSettingType.XO_REFPDIVRATIO, plan.dividerP0);
				FC.WriteSetting(FCSettingType.XO_REFMUXOUT, (int)plan.muxOutRef);
			}

			/// <summary>
			/// Sets the feedback input path. muxOutFb is translated through an explicit table
			/// rather than its enum value: RefClk 1, FbClk 0, DivFbClk 2, DivRefClk 3, Gnd 4, NoClk
			/// 5. Any other value, such as XoClk, throws after NOTERMR, hysteresis and P1 have
			/// already been written.
			/// </summary>
			public void SetFdbkInputPath(FreqPlanComponents plan)
			{
				FC.WriteSetting(FCSettingType.XO_NOTERMR_FB, 1);
				FC.WriteSetting(FCSettingType.XO_HYSTCTRLFB, 1);

				FC.WriteSettingDecimalFormat(FCSettingType.XO_FBPDIVRATIO, plan.dividerP1);
			
				byte muxType = 0;
				if (plan.muxOutFb == MuxOutType.RefClk)
				{
					muxType = 1;
				}
				else if (plan.muxOutFb == MuxOutType.FbClk)
				{
					muxType = 0;
				}
				else if (plan.muxOutFb == MuxOutType.DivFbClk)
				{
					muxType = 2;
				}
				else if (plan.muxOutFb == MuxOutType.DivRefClk)
				{
					muxType = 3;
				}
				else if (plan.muxOutFb == MuxOutType.NoClk)
				{
					muxType = 5;
				}
				else if (plan.muxOutFb == MuxOutType.Gnd)
				{
					muxType = 4;
				}
				else 
				{
					throw new ArgumentOutOfRangeException("Invalid FB test dest: ", "muxOutFb");
				}
				//toggle test mux settings
				FC.WriteSetting(FCSettingType.XO_FBMUXOUT, muxType);


				// A Crystal feedback mode throws after the mux out has been written. OFF leaves
				// the feedback buffer powered, grounds its input and masks the FDBK loss test.
				// Unlisted modes such as INVALID leave the input bits unchanged.
				switch (plan.inputModeFdbk)
				{
					case InputModeType.Crystal:
						throw new ArgumentOutOfRangeException("Invalid FB input given: ", "inputModeFdbk"); 
					case InputModeType.LVDS_LVPECL_HCSL:
						FC.WriteSetting(FCSettingType.XO_FBCLK_FMT, 0);
						FC.WriteSetting(FCSettingType.XO_FBMUXIN, 0);
						FC.WriteSetting(FCSettingType.XO_FBREG_PDN, 0);	//powered on
						FC.WriteSetting(FCSettingType.LOS_FDBK_MASK, 0);
						break;
					case InputModeType.CMOS_SSTL_HSTL:
						FC.WriteSetting(FCSettingType.XO_FBCLK_FMT, 1);
						FC.WriteSetting(FCSettingType.XO_FBMUXIN, 1);
						FC.WriteSetting(FCSettingType.XO_FBREG_PDN, 0);	//powered on
						FC.WriteSetting(FCSettingType.LOS_FDBK_MASK, 0);
						break;
					case InputModeType.OFF:
						FC.WriteSetting(FCSettingType.XO_FBREG_PDN, 0);	//powered on
						FC.WriteSetting(FCSettingType.XO_FBMUXIN, 2);//GND
						FC.WriteSetting(FCSettingType.LOS_FDBK_MASK, 1);
						break;
				}
			}

			/// <summary>
			/// Reads the plan back with a feedback frequency of 0, then replaces the read-back
			/// clock-in mode with the one the caller names. FillInThePlan has already run inside
			/// GetFrequencyPlan and does not use inputModeClkin, so the frequencies are unaffected.
			/// </summary>
			public FreqPlanComponents GetFrequencyPlanSi5335(Si5335InputModeOption inputMode, RationalFraction inputFreqHz)
			{
				FreqPlanComponents plan = GetFrequencyPlan(inputFreqHz, new RationalFraction(0));

				if (inputMode == Si5335InputModeOption.Xtal)
				{
					plan.inputModeClkin = InputModeType.Crystal;
				}
				else if (inputMode == Si5335InputModeOption.SingleEnded)
				{
					plan.inputModeClkin = InputModeType.CMOS_SSTL_HSTL;
				}
				else if (inputMode == Si5335InputModeOption.Diff)
				{
					plan.inputModeClkin = InputModeType.LVDS_LVPECL_HCSL;
				}

				return plan;
			}

			/// <summary>
			/// Builds a plan from the device's current settings plus the two input frequencies the
			/// caller supplies, which are not read from the device. Input modes, pre-dividers,
			/// reference mux, feedback divider, feedback mux and PLL power come from named
			/// settings. All four channels come from GetOutputChannelProfile, and FillInThePlan
			/// then derives the pfd, VCO and output frequencies.
			/// </summary>
			public FreqPlanComponents GetFrequencyPlan(RationalFraction clkinFreqHz, RationalFraction fdbkFreqHz)
			{
				FreqPlanComponents plan = new FreqPlanComponents();
				Multisynth.IDRegisters indReg = new Multisynth.IDRegisters();

				plan.finFrac = clkinFreqHz;
				plan.fdbkFrac = fdbkFreqHz;

				//test the INPUT CONFIGURATIONS
				plan.inputModeClkin = GetClkinPath();
				plan.inputModeFdbk = GetFdbkPath();

				//PLL_CLKDIV (PDIV)  Read Reg 225[6:5]
				plan.useInternalFB = (FC.ReadSetting(FCSettingType.PLL_FBCLKEXTSEL) == 0);
				plan.dividerP0 = (byte)FC.ReadSettingDecimalFormat(FCSettingType.XO_REFPDIVRATIO);
				plan.dividerP1 = (byte)FC.ReadSettingDecimalFormat(FCSettingType.XO_FBPDIVRATIO);

				plan.muxOutRef = (MuxOutType)(int)FC.ReadSetting(FCSettingType.XO_REFMUXOUT);

				//PLL DIVIDER ID 
				indReg.intreg = (ulong)FC.ReadSetting(FCSettingType.FB_INTDIV);
				indReg.resreg = (ulong)FC.ReadSetting(FCSettingType.FB_RES);
				indReg.nreg = (ulong)FC.ReadSetting(FCSettingType.FB_N);

				// Multisynth.GetFractionalValue combines the feedback divider's integer, residue
				// and N fields into the w, n, d form that SetPllSettings writes back with SetIDFB.
				plan.dividerFBID = Multisynth.GetFractionalValue( indReg );

				// This is the inverse of the table in SetFdbkInputPath. A code outside 0 to 5
				// leaves muxOutFb at the value the new plan was constructed with.
				byte muxType = (byte)FC.ReadSetting(FCSettingType.XO_FBMUXOUT);
				if (muxType == 1)
				{
					plan.muxOutFb = MuxOutType.RefClk;
				}
				else if (muxType == 0)
				{
					plan.muxOutFb = MuxOutType.FbClk;
				}
				else if (muxType == 2)
				{
					plan.muxOutFb = MuxOutType.DivFbClk;
				}
				else if (muxType == 3)
				{
					plan.muxOutFb = MuxOutType.DivRefClk;
				}
				else if (muxType == 5)
				{
					plan.muxOutFb = MuxOutType.NoClk;
				}
				else if (muxType == 4)
				{
					plan.muxOutFb = MuxOutType.Gnd;
				}
				//check PLL power state for internal dividers
				byte isVCOOn = (byte)FC.ReadSetting(FCSettingType.PLL_VCOREGPDNB);
				byte isPFDOn = (byte)FC.ReadSetting(FCSettingType.PLL_PFDLDOPDNB);

				if ((isVCOOn == 1) && (isPFDOn == 1))
				{
					plan.isPLLPoweredOn = true;
				}
				else
				{
					plan.isPLLPoweredOn = false;
				}


				//output clock path
				for (byte outIndex = 0;  outIndex < 4; outIndex++ )
				{
					// Every one of the four channels is read and stored, so channelsUsedCount
					// grows by four whichever channels are powered.
					OutputClockComponents outClk = GetOutputChannelProfile(outIndex);
					plan.SetOutputChannel(outIndex, outClk);

					plan.channelsUsedCount++;
				}

				return FillInThePlan(plan);
			}
	
			/// <summary>
			/// Fills the plan's frequency fields and returns the plan. usePLL follows
			/// isPLLPoweredOn. With internal feedback, the pfd comes from the reference mux and the
			/// VCO is pfd times the feedback divider. With external feedback, the pfd comes from
			/// the feedback mux and the VCO is pfd times channel 3's divider times P1. Without the
			/// PLL, pfd and VCO are both 0.
			/// </summary>
			public FreqPlanComponents FillInThePlan(FreqPlanComponents original)
			{
				original.usePLL = original.isPLLPoweredOn;

				if (original.usePLL)
				{
					if ( original.useInternalFB )
					{
						// Example with internal feedback: finFrac 25 MHz, muxOutRef DivRefClk, P0
						// 2 and a feedback divider of 200 give a 12.5 MHz pfd and a 2500 MHz VCO.
						// Mux values without a case, such as Gnd, leave pfdInFrac as it was.
						switch ( original.muxOutRef )
						{
							case MuxOutType.DivFbClk:
								original.pfdInFrac = original.fdbkFrac/new RationalFraction(original.dividerP1);
								break;
							case MuxOutType.DivRefClk:
								original.pfdInFrac = original.finFrac/new RationalFraction(original.dividerP0);
								break;
							case MuxOutType.FbClk:
								original.pfdInFrac = original.fdbkFrac;
								break;
							case MuxOutType.RefClk:
								original.pfdInFrac = original.finFrac;
								break;
							case MuxOutType.XoClk:
								original.pfdInFrac = original.finFrac;
								break;
							case MuxOutType.NoClk:
								original.pfdInFrac = new RationalFraction(0);
								break;
						}
						
						//optionally do not calculate fvco
						if (original.usePLL)
						{
							original.fvcoFrac = original.pfdInFrac*original.dividerFBID;
						}
					}
					else  //use external FB divider divides-down to pfd
					{
						// External feedback has no XoClk case. Example: a 10 MHz pfd, a channel 3
						// divider of 25 and P1 of 10 give a 2500 MHz VCO. A disabled channel 3
						// makes the method throw DUTException.
						switch ( original.muxOutFb )
						{
							case MuxOutType.DivFbClk:
								original.pfdInFrac = original.fdbkFrac/new RationalFraction(original.dividerP1);
								break;
							case MuxOutType.DivRefClk:
								original.pfdInFrac = original.finFrac/new RationalFraction(original.dividerP0);
								break;
							case MuxOutType.FbClk:
								original.pfdInFrac = original.fdbkFrac;
								break;
							case MuxOutType.RefClk:
								original.pfdInFrac = original.finFrac;
								break;
							case MuxOutType.NoClk:
								original.pfdInFrac = new RationalFraction(0);
								break;
						}
						
						if (original.usePLL)
						{
							//assumes the CLKOUT3 channel is used to gather fvco
							if (original.IsOutputChannelEnabled(3))
							{
								original.fvcoFrac = original.pfdInFrac*original.GetOutputChannel(3).dividerID*new RationalFraction(original.dividerP1);
							}
							else
							{
								throw new DUTException("NO PATH TO FVCO! (CLKOUT3_EN is off during P1 divider?)");
							}
						}
					}
				}
				else
				{
					original.fvcoFrac = new RationalFraction(0);
					original.pfdInFrac = new RationalFraction(0);
				}

				for (byte outIndex = 0;  outIndex < 4; outIndex++ )
				{
					// Example: a 2500 MHz VCO on an IDn channel with divider 25 gives 100 MHz, and
					// the final division by dividerOD 2 at the end of the loop body gives 50 MHz.
					OutputClockComponents clk = original.GetOutputChannel(outIndex);
					// Each channel's frequency comes from its output mux source. CLKIN and XO give
					// finFrac. The divided inputs divide by P0, except FDBKdivP0, which divides by
					// P1. ID0 divides the VCO by channel 0's divider and IDn by the channel's own
					// divider; without the PLL, both give 0. Unknown modes keep the channel's
					// existing freqFrac before the OD division.
					switch (clk.odInputMode)
					{
						case OutputClockComponents.ODInputModeType.CLKIN:
							clk.freqFrac = original.finFrac;
							break;
						case OutputClockComponents.ODInputModeType.XO:
							clk.freqFrac = original.finFrac;
							break;
						case OutputClockComponents.ODInputModeType.CLKINdivP0:
							clk.freqFrac = original.finFrac/new RationalFraction(original.dividerP0);
							break;
						case OutputClockComponents.ODInputModeType.FDBK:
							clk.freqFrac = original.fdbkFrac;
							break;
						case OutputClockComponents.ODInputModeType.FDBKdivP0:
							clk.freqFrac = original.fdbkFrac/new RationalFraction(original.dividerP1);
							break;
						case OutputClockComponents.ODInputModeType.NoClk:
							clk.freqFrac = new RationalFraction(0);
							break;
						case OutputClockComponents.ODInputModeType.ID0:
							if (original.usePLL)
							{
								clk.freqFrac = original.fvcoFrac/original.GetOutputChannel(0).dividerID;
							}
							else
							{
								clk.freqFrac = new RationalFraction(0);
							}
							break;
						case OutputClockComponents.ODInputModeType.IDn:
							if (original.usePLL)
							{
								clk.freqFrac = original.fvcoFrac/clk.dividerID;
							}
							else
							{
								clk.freqFrac = new RationalFraction(0);
							}
							break;
						default:
							break;
					}
					//divide by the output driver divider
					clk.freqFrac = RationalFraction.divide(clk.freqFrac,new RationalFraction(clk.dividerOD));
				}

				return original;
			}

			/// <summary>
			/// When the reference buffer is powered (XO_REFREG_PDN 0), the mode is decoded from
			/// four settings. Mux-in 0 with both selects 0 and format 0 is differential. Mux-in 1
			/// with both selects 0 and format 1 is CMOS. Mux-in 2 or 0 with both selects 1 is
			/// crystal. Every other combination is INVALID; for example, mux-in 1 with format 0 is
			/// INVALID. A powered-down buffer reads as OFF.
			/// </summary>
			public InputModeType GetClkinPath()
			{
				InputModeType clkin;

				//See GUI-TO-HELPER Interface Doc
				//power up the reference channel and set the Vcm on XA and XB base don the pin mode
				if ( ((byte)FC.ReadSetting(FCSettingType.XO_REFREG_PDN)) == 0 )
				{
					byte useXACLKREF =(byte)FC.ReadSetting(FCSettingType.XO_REFMUXIN);
					byte isXO = (byte)FC.ReadSetting(FCSettingType.XO_XOCLK_SEL);
					byte isXTAL = (byte)FC.ReadSetting(FCSettingType.XO_EXTCLK_SELB);
					byte useLVDSType = (byte)FC.ReadSetting(FCSettingType.XO_EXTCLK_FMT);

					if (useXACLKREF == 0 && isXO == 0 && isXTAL == 0)
					{
						if (useLVDSType == 0)
						{
							clkin = InputModeType.LVDS_LVPECL_HCSL;
						}
						else
						{
							clkin = InputModeType.INVALID;
						}
					}
					else if (useXACLKREF == 1 && isXO == 0 && isXTAL == 0)
					{
						if (useLVDSType == 1)
						{
							clkin = InputModeType.CMOS_SSTL_HSTL;
						}
						else
						{
							clkin = InputModeType.INVALID;
						}
					}
					else if ( ( (useXACLKREF == 2) || (useXACLKREF == 0) ) && isXO == 1 && isXTAL == 1)
					{
						clkin = InputModeType.Crystal;
					}
					else
					{
						clkin = InputModeType.INVALID;
					}
				}
				else
				{
					clkin = InputModeType.OFF;
				}
				
				return clkin;
			}

			/// <summary>
			/// Decodes the feedback mode from mux-in and format: 0 with format 0 is differential, 1
			/// with format 1 is CMOS, 2 or 3 is OFF, and the rest is INVALID. The buffer power bit
			/// is not read, which matches SetFdbkInputPath's OFF case, where the buffer stays
			/// powered.
			/// </summary>
			public InputModeType GetFdbkPath()
			{
				InputModeType fb;
			
				byte useXACLKFB =(byte)FC.ReadSetting(FCSettingType.XO_FBMUXIN);
				byte fbFormat = (byte)FC.ReadSetting(FCSettingType.XO_FBCLK_FMT);
				
				if (useXACLKFB == 0)
				{
					if (fbFormat == 0)
					{
						fb = InputModeType.LVDS_LVPECL_HCSL;
					}
					else
					{
						fb = InputModeType.INVALID;
					}
				}
				else if ( (useXACLKFB == 1) && (fbFormat == 1) )
				{
					fb = InputModeType.CMOS_SSTL_HSTL;
				}
				else if ( (useXACLKFB == 2) || (useXACLKFB == 3) )
				{
					fb = InputModeType.OFF;
				}
				else
				{
					fb = InputModeType.INVALID;
				}
				
				return fb;
			}

			#region set output multplier channel

			/// <summary>
			/// Programs one output channel: mux source, output divider, multisynth enable and
			/// fractional divider. Setting names are built from the channel number, so channel 1
			/// writes "CLKOUT1_OD_SEL_REG" and "ID_EN_CLKOUT1". The enable is inverted:
			/// isIDPoweredOn true writes 0. A channel fed from ID0 first enables channel 0's
			/// multisynth, whose divider FillInThePlan uses for ID0.
			/// </summary>
			public void SetOutputChannel(byte channel, Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB.OutputClockComponents outClk)
			{
				if (outClk.odInputMode == OutputClockComponents.ODInputModeType.ID0)
				{
					FC.WriteSetting(FCSettingType.ID_EN_CLKOUT0, 0);
				}

				FC.SetOutputChannelMux(channel, (byte)outClk.odInputMode);
				FC.WriteSettingDecimalFormat("CLKOUT"+channel.ToString()+"_OD_SEL_REG", outClk.dividerOD);
				FC.WriteSetting("ID_EN_CLKOUT"+channel.ToString(), outClk.isIDPoweredOn? 0: 1);

				FC.SetID(channel, outClk.dividerID.w, outClk.dividerID.n, outClk.dividerID.d);
			}

		
			/// <summary>
			/// Reads one channel back in the same terms SetOutputChannel writes. freqFrac is not
			/// set here; FillInThePlan computes it later. The mux source is cast straight from the
			/// CLKOUTn_OD_SEL_REFB value to ODInputModeType.
			/// </summary>
			public OutputClockComponents GetOutputChannelProfile(byte channel)
			{
				OutputClockComponents outClk = new OutputClockComponents();
				Multisynth.IDRegisters indReg = new Multisynth.IDRegisters();

				indReg.intreg = (ulong)FC.ReadSetting("CLKOUT"+channel.ToString()+"_MSYNTH_INT"); //LSB's
				indReg.resreg = (ulong)FC.ReadSetting("CLKOUT"+channel.ToString()+"_MSYNTH_RES");
				indReg.nreg = (ulong)FC.ReadSetting("CLKOUT"+channel.ToString()+"_MSYNTH_N");

				outClk.isIDPoweredOn =  FC.ReadSetting("ID_EN_CLKOUT"+channel.ToString()) == 0;
				outClk.dividerOD = (byte)FC.ReadSettingDecimalFormat("CLKOUT" + channel.ToString() + "_OD_SEL_REG");

				outClk.odInputMode = (OutputClockComponents.ODInputModeType)FC.ReadSetting("CLKOUT"+channel.ToString()+"_OD_SEL_REFB");

			
				outClk.dividerID = Multisynth.GetFractionalValue( indReg );

				return outClk;
			}
			#endregion

			#region set output driver conifg
			/// <summary>
			/// Reprograms each driver while OEB_ALL holds the outputs off. The driver supply is
			/// turned off before its voltage, format, bias, trim, slew and inversion change, and
			/// turned on again only when isPowered is true, so an unpowered driver gets bias 0 and
			/// stays off. Entry i writes settings suffixed with i, such as "OE_CTRL2", and OE_CTRL
			/// 0 enables the output.
			/// </summary>
			public void SetOutputDrivers(Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB.OutputDriverComponents[] drv)
			{
				FC.WriteSetting(FCSettingType.OEB_ALL, 1);
			
				for (byte i = 0;  i < drv.Length;  i++)
				{
					OutputDriver.OutputDriverValues ddv = OutputDriver.GetDriverValues(drv[i].drvConfig);
				
					//turn off driver
					FC.WriteSetting("DRIVER_SUPPLY_ENB"+i.ToString(), 1);

					//edit driver
					FC.WriteSetting("OUTVDD_SEL_REG"+i.ToString(), ddv.vddo);
					FC.WriteSetting("CLKOUT_S"+i.ToString()+"_FORMAT", drv[i].drvStateCode);
					if (drv[i].isPowered)
					{
						FC.WriteSetting("SEL_DRIVER_BIAS"+i.ToString(), ddv.driver);
					}
					else
					{
						FC.WriteSetting("SEL_DRIVER_BIAS"+i.ToString(), 0);
					}
					FC.WriteSetting("OUT_BIAS_TRIM"+i.ToString(), ddv.trim);
					FC.WriteSetting("CLKOUT_AMPL_SLEWRATE"+i.ToString(), drv[i].drvSlewCode);
					FC.WriteSetting("CLKOUT_INV"+i.ToString(), drv[i].drvInversionCode);

					if (drv[i].isEnabled)
					{
						FC.WriteSetting("OE_CTRL"+i.ToString(), 0);
					}
					else
					{
						FC.WriteSetting("OE_CTRL"+i.ToString(), 1);
					}

					if (drv[i].isPowered)
					{
						//turn on driver
						FC.WriteSetting("DRIVER_SUPPLY_ENB"+i.ToString(), 0);
					}


				}
			
				FC.WriteSetting(FCSettingType.OEB_ALL, 0);
			}

			/// <summary>
			/// Reads the four drivers back; a setting that reads 0 means enabled or powered. A
			/// powered driver's trim, bias and supply are mapped to an output type by
			/// OutputDriver.GetOutputType. An unpowered driver reports LVDS_3V3, since its values
			/// are not read. The slew code is not read back.
			/// </summary>
			public OutputDriverComponents[] GetOutputDriverProfile()
			{
				var drv = new OutputDriverComponents[4];

				OutputDriver.OutputDriverValues tmp;
				byte tmpIO = 0;
				for (int i = 0; i < drv.Length;  i++)
				{
					drv[i] = new OutputDriverComponents();

					tmpIO = (byte)FC.ReadSetting("OE_CTRL"+i.ToString());
					drv[i].isEnabled = ( (tmpIO != 0) ? false:true );

					//disable buffer
					tmpIO = (byte)FC.ReadSetting("DRIVER_SUPPLY_ENB"+i.ToString());
					drv[i].isPowered = ( (tmpIO != 0) ? false:true );

					if (drv[i].isPowered)
					{
						tmp = new OutputDriver.OutputDriverValues((byte)FC.ReadSetting("OUT_BIAS_TRIM"+i.ToString()),
							(byte)FC.ReadSetting("SEL_DRIVER_BIAS"+i.ToString()),
							(byte)FC.ReadSetting("OUTVDD_SEL_REG"+i.ToString()));
						drv[i].drvConfig = OutputDriver.GetOutputType(tmp);
					}
					else
					{
						drv[i].drvConfig = OutputDriver.OutputType.LVDS_3V3;
					}

					drv[i].drvStateCode =(byte) FC.ReadSetting("CLKOUT_S"+i.ToString()+"_FORMAT");
					drv[i].drvInversionCode = (byte)FC.ReadSetting("CLKOUT_INV"+i.ToString());
				}

				return drv;
			}

			/// <summary>
			/// Does the same read-back as GetOutputDriverProfile, but maps through the CMOS-only
			/// lookup and reports CMOS_PN_3V3 for an unpowered driver.
			/// </summary>
			public OutputDriverComponents[] GetOutputDriverProfile5356()
			{
				var drv = new OutputDriverComponents[4];

				OutputDriver.OutputDriverValues tmp;
				byte tmpIO = 0;
				for (int i = 0;  i < drv.Length;  i++)
				{
					drv[i] = new OutputDriverComponents();

					tmpIO = (byte)FC.ReadSetting("OE_CTRL"+i.ToString());
					drv[i].isEnabled = ( (tmpIO != 0) ? false:true );

					//disable buffer
					tmpIO = (byte)FC.ReadSetting("DRIVER_SUPPLY_ENB"+i.ToString());
					drv[i].isPowered = ( (tmpIO != 0) ? false:true );

					if (drv[i].isPowered)
					{
						tmp = new OutputDriver.OutputDriverValues((byte)FC.ReadSetting("OUT_BIAS_TRIM"+i.ToString()),
							(byte)FC.ReadSetting("SEL_DRIVER_BIAS"+i.ToString()),
							(byte)FC.ReadSetting("OUTVDD_SEL_REG"+i.ToString()));
						drv[i].drvConfig = OutputDriver.GetOutputTypeCMOSOnly(tmp);
					}
					else
					{
						drv[i].drvConfig = OutputDriver.OutputType.CMOS_PN_3V3;
					}

					drv[i].drvStateCode =(byte) FC.ReadSetting("CLKOUT_S"+i.ToString()+"_FORMAT");
					drv[i].drvInversionCode = (byte)FC.ReadSetting("CLKOUT_INV"+i.ToString());
				}

				return drv;
			}

			#endregion

			#region SpreadSpectrum Profile Set/Get

			//new SSC setting that embeds the N-divider off-load into the PLL, i.e. loop + divider equivalent dividder
			public class SSC_CenterSpreadRevB
			{
				/// <summary>
				/// Offset multisynth ratio for each channel. A value equal to 1 marks a channel
				/// with no center-spread offset, which is how the constructor fills all four
				/// entries.
				/// </summary>
				public RationalFraction[] offsetMS;
				public RationalFraction[] offsetMSFrequency;
				public bool enabled;

				public SSC_CenterSpreadRevB()
				{
					offsetMS = new RationalFraction[4];
					offsetMSFrequency = new RationalFraction[4];

					for (int i = 0; i < offsetMSFrequency.Length; i++)
					{
						offsetMS[i] = new RationalFraction(1);
						offsetMSFrequency[i] = new RationalFraction(1);
					}

					enabled = false;
				}

				/// <summary>
				/// When enabled, fills offsetMSFrequency with fvco divided by each channel's offset
				/// ratio, only for entries unequal to 1; for example, fvco 2500 MHz with offset 25
				/// gives 100 MHz. Other entries keep their previous value.
				/// </summary>
				public void CalculateFrequencies(RationalFraction fvco)
				{
					if (enabled)
					{
						for (int ch = 0; ch < offsetMS.Length; ch++)
						{
							if ( offsetMS[ch] != new RationalFraction(1) )
							{
								offsetMSFrequency[ch] = fvco/offsetMS[ch];
							}
						}
					}
				}


				/// <summary>
				/// Builds a text summary of the channels that have an offset. forRegMap adds lines
				/// prefixed by commentFlag, with the frequency in MHz to six decimals in invariant
				/// culture. Otherwise, plain lines name the channel as i when forSi5338 is set, or
				/// as the pair 2i and 2i+1, so channel 1 appears as "[2] and [3]". A disabled
				/// profile yields only the header line, or an empty string.
				/// </summary>
				public	string	PrintString( bool forRegMap, bool forSi5338, string commentFlag = "#" )
				{
					string output = "";

					//set register comments here:
					if (forRegMap)
					{
						output += commentFlag+"Off load the N-divider into the PLL pre-divider via the M-divider and set the modulator for SSCG"+Environment.NewLine;
					}

					if (enabled)
					{
						for (int i = 0; i < offsetMS.Length; i++)
						{
							if ( offsetMS[i] != new RationalFraction(1) )
							{
								string modFreq;

								if (forRegMap)
								{
									modFreq = (offsetMSFrequency[i].ConvertToDouble()/1e6).ToString("0.000000",CultureInfo.InvariantCulture) + Environment.NewLine;

									//add a comment next to each selection, informational
									output += commentFlag + "Original frequency for    \"Virtual MultiSynth[" + i.ToString() + "]\" SSC" + Environment.NewLine;
									output += commentFlag + "Slew-ON register setting is based on foffset in MHz = " + modFreq;
									output += commentFlag + "MSx_N is constant in spread-spectrum calculation and is not: (Fvco/" + offsetMS[i].ToString() + ") = " + offsetMS[i].ConvertToDouble().ToString("0.000", CultureInfo.InvariantCulture) + Environment.NewLine;
								}
								else
								{
									modFreq = (offsetMSFrequency[i].ConvertToDouble()/1e6).ToString("0.000000",CultureInfo.InvariantCulture) + " MHz" + Environment.NewLine;

									if (forSi5338)
									{
										output += "Original frequency for    \"Virtual MultiSynth[" + i.ToString() + "]\" SSC N = " + offsetMS[i].ToString() + " which results in Foffset = "+modFreq;
									}
									else
									{
										byte msIndex = (byte)(i * 2);
										output += "Original frequency for    \"Virtual MultiSynth[" + msIndex.ToString() + "] and [" + (msIndex + 1).ToString() + "]\" SSC N = " + offsetMS[i].ToString() + " which results in Foffset = "+modFreq;
									}
								}

							}
						}

					}

					return output;
				}

				/// <summary>
				/// The "// " flag passed by ToString and ToStringSi5356 has no effect, because
				/// commentFlag is used only in the register-map form, which neither of them asks
				/// for.
				/// </summary>
				public override string ToString()
				{
					return PrintString(false, true, "//"+" ");
				}
				public string ToStringSi5356()
				{
					return PrintString(false, false, "//"+" ");
				}

				public string ToRegMapString(string commentFlag = "#")
				{
					return PrintString(true, true, commentFlag);
				}
			}


			/// <summary>
			/// Programs spread spectrum for each profile entry while outputs are disabled, then
			/// soft-resets and re-enables outputs. profile[0].useNVM decides the mode for the whole
			/// array. NVM mode accepts only a down spread in entry 0, so any second entry throws
			/// after entry 0 has been programmed. Otherwise each entry uses the RevA calculation,
			/// or for RevB the center-spread call, whose returned offset ratio is stored in the
			/// result.
			/// </summary>
			public SSC_CenterSpreadRevB SetSSProfile(Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB.SSComponents[] profile, bool useRevACalc)
			{
				SSComponents tmpSSProfile = null;

				bool useNVM = profile[0].useNVM;

				double newModFreq = 0.0;
				SSC_CenterSpreadRevB nSpecial = new SSC_CenterSpreadRevB();
				// enabled is true only for the RevB calculation, so CalculateFrequencies and
				// PrintString ignore the offsets after a RevA call. The offsets stay 1 for
				// channels that are not center spread.
				nSpecial.enabled = !useRevACalc;

				FC.WriteSetting(FCSettingType.OEB_ALL, 1);
			
				for (byte i = 0;  i < profile.Length;  i++)
				{
					tmpSSProfile = profile[i];

					if (useNVM)
					{
						if  ( (tmpSSProfile.direction == FlexClk.SpreadDirection.Down) && (i == 0) )
						{
							// SetSpreadSpectrumNVM reports the modulation rate through newModFreq.
							// The rate is truncated to a multiple of 100 Hz (31,468.9 Hz gives
							// 31,400 Hz) and written back into the caller's profile[0].
							bool changed = FC.SetSpreadSpectrumNVM(profile[0].multisynthFreqHz, profile[0].multisynth, profile[0].spreadRate, ref newModFreq);
							//truncate to a multiple of 100Hz
							profile[0].modulationRateHz = (int)(newModFreq/100.0)*100.0;
						}
						else
						{
							throw new ArgumentOutOfRangeException("profile", "Spread spectrum in NVM supports only down spread on channel 0; channel " + i.ToString() + " was given " + tmpSSProfile.direction.ToString());
						}
					}
					else
					{
						if (useRevACalc)
						{
							FC.SetSpreadSpectrum(i, tmpSSProfile.spreadRate, tmpSSProfile.modulationRateHz, tmpSSProfile.numClocks, tmpSSProfile.direction, tmpSSProfile.multisynthFreqHz, tmpSSProfile.multisynth);
						}
						else
						{
							if (tmpSSProfile.direction == FlexClk.SpreadDirection.Center)
							{
								nSpecial.offsetMS[i] = FC.SetSpreadSpectrumCenterModeRevB(i, tmpSSProfile.spreadRate, tmpSSProfile.modulationRateHz, tmpSSProfile.numClocks, tmpSSProfile.direction, tmpSSProfile.multisynthFreqHz, tmpSSProfile.multisynth);
							}
							else  //down or off
							{
								FC.SetSpreadSpectrum(i, tmpSSProfile.spreadRate, tmpSSProfile.modulationRateHz, tmpSSProfile.numClocks, tmpSSProfile.direction, tmpSSProfile.multisynthFreqHz, tmpSSProfile.multisynth);
							}
						}
					}
				}

				//reset the chip again to ensure LinkUpdate gets update with old state
				FC.WriteSetting(FCSettingType.SOFT_RESET,1);

				FC.WriteSetting(FCSettingType.OEB_ALL, 0);

				return nSpecial;
			}

			#endregion

			#region Set Output Config

		
			/// <summary>
			/// Returns the low seven bits of register 27 through the ref argument, so 0xE0 gives
			/// 0x60.
			/// </summary>
			public void GetI2CConfig(ref int addr)
			{
				addr = FC.ReadRegister(27) &0x7F;
			}
			/// <summary>
			/// Writes addr into register 27 with mask 0x7F, the same mask the register-map loaders
			/// use, then sets or clears I2C_1P8_SEL from use1_8V. Unlike the loaders, it does not
			/// update FC.SlaveAddress.
			/// </summary>
			public void SetI2CConfig(int addr, bool use1_8V)
			{
				FC.ReadModifyWrite(27, (byte)addr, (byte)(0x7F));
				if (use1_8V)
				{
					FC.WriteSetting(FCSettingType.I2C_1P8_SEL, 1);
				}
				else
				{
					FC.WriteSetting(FCSettingType.I2C_1P8_SEL, 0);
				}
			}


			/// <summary>
			/// Enables NVM spread spectrum at a fixed 0.45 % spread on a 100 MHz output, passing
			/// fvco / 100 MHz as the multisynth ratio (2.5 GHz gives 25). Only channels whose
			/// multisynth is powered and whose freqFrac is exactly 100 MHz get SSC enabled, mode 3
			/// and the offload bit cleared. One to four channels are accepted; any other count
			/// throws ArgumentException.
			/// </summary>
			public void EnableSSCinNVM(RationalFraction fvco, OutputClockComponents[] outClk)
			{
				if (outClk.Length < 1)
				{
					throw new ArgumentException("OutputClockComponents[] outClk", "Requires at least an output channel to be given per call");
				}
				if (outClk.Length > 4)
				{
					throw new ArgumentException("OutputClockComponents[] outClk", "Requires no more than 4 output channels to be given per call");
				}

				//set the spread amount to 0.45% for a 100 MHz output
				FC.SetSpreadSpectrumNVM(new RationalFraction(100000000), fvco/new RationalFraction(100000000), .0045);

				for (int ch = 0; ch < outClk.Length; ch++)
				{
					if (outClk[ch].isIDPoweredOn)
					{
						if (outClk[ch].freqFrac == new RationalFraction(100000000))
						{
							//enable SSCG in NVM, OE should be off during this time
							FC.WriteSetting("CLKOUT"+ch.ToString()+ "_SSC_EN",1);
							FC.WriteSetting("CLKOUT"+ch.ToString()+ "_SSC_MODE",3);//center and down spread

							//enable embedded centering offset by addintg M-div to pre-pll N div. from fvco to clk in
							FC.WriteSetting("ID_OFFLOAD_"+ch.ToString(), 0); //clearing the OFFLOAD bit enables offloading
						}
					}
				}		
			}
			// The planner's form, with the spread in a double.
			public void EnableSSCinNVMPerChannel(RationalFraction fvco, OutputClockComponents[] outClk, int channel, double spreadrate, ref double sscFreq)
			{
				// Converts the spread to decimal and forwards it. A NaN or out-of-range double
				// makes the decimal cast throw OverflowException.
				EnableSSCinNVMPerChannel(fvco, outClk, channel, (decimal)spreadrate, ref sscFreq);
			}

			/// <summary>
			/// spreadrate is a percentage, so 0.5 becomes 0.005 for SetSpreadSpectrumNVM. That call
			/// reports the modulation frequency through sscFreq, which is truncated to a multiple
			/// of 100 Hz. The spread is programmed for the named channel even when its multisynth
			/// is off, but the enable, mode and offload bits are written only for a powered one.
			/// channel is not checked against the array, so an index outside outClk throws
			/// IndexOutOfRangeException.
			/// </summary>
			public void EnableSSCinNVMPerChannel(RationalFraction fvco, OutputClockComponents[] outClk, int channel, decimal spreadrate, ref double sscFreq)
			{
				var ch = channel;
				if (outClk.Length < 1)
				{
					throw new ArgumentException("OutputClockComponents[] outClk", "Requires at least an output channel to be given per call");
				}
				if (outClk.Length > 4)
				{
					throw new ArgumentException("OutputClockComponents[] outClk", "Requires no more than 4 output channels to be given per call");
				}

				FC.SetSpreadSpectrumNVM(outClk[ch].freqFrac, fvco / outClk[ch].freqFrac, (double)spreadrate*0.01, ref sscFreq);
				sscFreq = (int) (sscFreq/100.0)*100.0;

				if (outClk[ch].isIDPoweredOn)
				{
					//enable SSCG in NVM, OE should be off during this time
					FC.WriteSetting("CLKOUT" + ch.ToString() + "_SSC_EN", 1);
					FC.WriteSetting("CLKOUT" + ch.ToString() + "_SSC_MODE", 3);//center and down spread

					//enable embedded centering offset by addintg M-div to pre-pll N div. from fvco to clk in
					FC.WriteSetting("ID_OFFLOAD_" + ch.ToString(), 0); //clearing the OFFLOAD bit enables offloading
				}		
			}
			/// <summary>
			/// Reads spread-spectrum state for each channel in outClks. NVM use and direction are
			/// always read. Frequencies and the divider are read only for powered multisynths, and
			/// rate, spread and clocks per step only when the direction is not Off. The multisynth
			/// frequency is the output frequency times dividerOD, so 100 MHz with OD 2 gives 200
			/// MHz.
			/// </summary>
			public SSComponents[] GetSSProfile(Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB.OutputClockComponents[] outClks)
			{
				var prof = new SSComponents[outClks.Length];

				for (byte i = 0;  i < outClks.Length;  i++)
				{
					prof[i] = new SSComponents();

					prof[i].useNVM = FC.IsSSCNVMEnabled(i);
					prof[i].direction = FC.ReadSpreadSpectrumDirection(i);
					prof[i].isSSOn = (prof[i].direction != FlexClk.SpreadDirection.Off);

					if (outClks[i].isIDPoweredOn)
					{
						prof[i].multisynth = outClks[i].dividerID;
						prof[i].multisynthFreqHz = outClks[i].freqFrac*new RationalFraction(outClks[i].dividerOD);
						prof[i].outputFreqHz = outClks[i].freqFrac;

						if ( prof[i].direction != FlexClk.SpreadDirection.Off  )
						{
							prof[i].modulationRateHz = FC.ReadSpreadSpectrumModulationRate(i, prof[i].multisynthFreqHz.ConvertToDouble());
							prof[i].spreadRate = FC.ReadSpreadSpectrumSpreadRate(i, prof[i].direction, outClks[i].dividerID, prof[i].useNVM);
							prof[i].numClocks = FC.ReadSpreadSpectrumNumberClocksPerStep(i);
						}
					}
				}

				return prof;
			}
			#endregion

			/// <summary>
			/// Frequency adjust is configured only for entry 0, and only when its isFreqAdjustOn is
			/// set. VFEN_CTRL is written 1 when the pin is used and otherwise left as it was.
			/// Phase-step pin control is set or cleared for every entry through the
			/// DCOs&lt;i&gt;_EN_STEP_CTRL setting.
			/// </summary>
			public void SetFreqPhaseAdjustPinControl(FreqPhaseAdjust[] profile)
			{
				FreqPhaseAdjust tmpFreqPhase;

				for (byte i = 0; i < profile.Length; i++)
				{
					tmpFreqPhase = profile[i];

					if (tmpFreqPhase.isFreqAdjustOn && i == 0)
					{
						if (tmpFreqPhase.useFreqAdjustPin)
						{
							FC.WriteSetting("VFEN_CTRL", 1); 
						}
						FC.WriteSetting("VFEN_SPEED", 0);    
						FC.WriteSetting("VFEN_FAST_STEP", 0); 
						FC.WriteSetting("VFEN_EXTERNAL", 0);  
					}

					if (tmpFreqPhase.usePhasePinCtrl)
					{
						FC.WriteSetting("DCOs" + i.ToString() + "_EN_STEP_CTRL", 1);
					}
					else
					{
						FC.WriteSetting("DCOs" + i.ToString() + "_EN_STEP_CTRL", 0);
					}
				}
			}


			/// <summary>
			/// Runs the full profile setup: frequency and phase steps are written, and NVM spread
			/// spectrum is taken as off.
			/// </summary>
			public void SetFreqPhaseAdjustProfile(FreqPhaseAdjust[] profile)
			{
				SetFreqPhaseAdjustProfile(profile, false);
			}

			/// <summary>
			/// With skipIncDec true, the frequency-offset and phase-step settings are left alone.
			/// Only the initial phase offsets and the disabled channels' phases are written;
			/// sscInNvm stays false.
			/// </summary>
			public void SetFreqPhaseAdjustProfile(FreqPhaseAdjust[] profile, bool skipIncDec)
			{
				SetFreqPhaseAdjustProfile(profile, skipIncDec, false);
			}

			/// <summary>
			/// Writes each multisynth's frequency/phase adjust state while outputs are disabled,
			/// then sets DCLK_DIS, soft-resets and re-enables outputs. activeDCOCount counts the
			/// channels given a frequency step. When it stays 0, which always happens when
			/// skipIncDec is true, DCLK_DIS is written 1. sscInNvm skips the phase-step writes on
			/// enabled channels and the offload clear on disabled ones.
			/// </summary>
			public void SetFreqPhaseAdjustProfile(FreqPhaseAdjust[] profile, bool skipIncDec, bool sscInNvm)
			{
				FreqPhaseAdjust tmpProfile = null;

				byte activeDCOCount = 0;

				FC.WriteSetting(FCSettingType.OEB_ALL, 1);

				for (byte i = 0; i < profile.Length; i++)
				{
					tmpProfile = profile[i];

					if (tmpProfile.isMSEnabled)
					{
						if (!skipIncDec)
						{
							if (tmpProfile.isFreqAdjustOn)
							{
								FC.WriteSetting("DCOs" + i.ToString() + "_FREQ_OFF", 0);
								FC.SetFreqStepSize(i, tmpProfile.freqStepSize_Hz, tmpProfile.multsynth, tmpProfile.foutHz);
								activeDCOCount++;
							}
							else
							{
								FC.WriteSetting("DCOs" + i.ToString() + "_FREQ_OFF", 1);
								FC.WriteSetting("DCOs" + i.ToString() + "_FREQ_SEC_OFS", 0);
								FC.WriteSetting("DCOs" + i.ToString() + "_FREQ_OFS", 0);
								FC.WriteSetting("DCOs" + i.ToString() + "_FREQ_ACT_OFS", 0);
							}

							if (!sscInNvm)
							{
								// The long cast truncates fvcoHz to whole hertz before the phase
								// step and initial offset are computed, so 2,500,000,000.7 becomes
								// 2,500,000,000.
								FC.SetPhaseStepSize(i, tmpProfile.phaseStepSize_ns, (long)tmpProfile.fvcoHz.ConvertToDouble());
							}
						}

						FC.SetPhaseInitialOffset(i, tmpProfile.initialPhaseOffset_ns, (long)tmpProfile.fvcoHz.ConvertToDouble());
					}
					else
					{
						if (!skipIncDec)
						{
							FC.WriteSetting("DCOs" + i.ToString() + "_FREQ_OFF", 1);
							FC.WriteSetting("DCOs" + i.ToString() + "_FREQ_SEC_OFS", 0);
							FC.WriteSetting("DCOs" + i.ToString() + "_FREQ_OFS", 0);
							FC.WriteSetting("DCOs" + i.ToString() + "_FREQ_ACT_OFS", 0);

							if (!sscInNvm)
							{
								FC.WriteSetting("ID_OFFLOAD_" + i.ToString(), 0); //clearing the OFFLOAD bit enables offloading
							}
						}
						// Disabled channels get their phase offset zeroed even when skipIncDec is
						// set.
						FC.WriteSetting("PHOFF" + i.ToString() + "_PHASE", 0);
					}
				}

				if (activeDCOCount == 0)
				{
					FC.WriteSetting(FCSettingType.DCLK_DIS, 1);
				}
				else
				{
					FC.WriteSetting(FCSettingType.DCLK_DIS, 0);
				}

				FC.WriteSetting(FCSettingType.SOFT_RESET, 1);

				FC.WriteSetting(FCSettingType.OEB_ALL, 0);
			}

			/// <summary>
			/// Reads frequency/phase adjust state back for each channel, with fvco and output
			/// frequency copied from the arguments. The adjust settings are read only for powered
			/// multisynths. The frequency step is read only when frequency adjust is on, using the
			/// multisynth frequency (output frequency times dividerOD). useFreqAdjustPin comes from
			/// the FREQ_ADDER setting, not from the VFEN_CTRL setting that
			/// SetFreqPhaseAdjustPinControl writes.
			/// </summary>
			public FreqPhaseAdjust[] GetFreqPhaseAdjustProfile(RationalFraction fvcoHz, OutputClockComponents[] outClks)
			{
				var prof = new FreqPhaseAdjust[outClks.Length];

				for (byte i = 0;  i < outClks.Length;  i++)
				{
					prof[i] = new FreqPhaseAdjust();

					prof[i].fvcoHz = fvcoHz;
					prof[i].foutHz = outClks[i].freqFrac;
				
					prof[i].isMSEnabled = outClks[i].isIDPoweredOn;

					if (prof[i].isMSEnabled)
					{
						prof[i].multsynth = outClks[i].dividerID;

						prof[i].isFreqAdjustOn = (FC.ReadSetting("DCOs" + i.ToString() + "_FREQ_OFF") == 0);
						prof[i].usePhasePinCtrl = (FC.ReadSetting("DCOs" + i.ToString() + "_EN_STEP_CTRL") == 1);

						prof[i].useFreqAdjustPin = (FC.ReadSetting("DCOs" + i.ToString() + "_FREQ_ADDER")==1);

							
						if (prof[i].isFreqAdjustOn)
						{
							prof[i].freqStepSize_Hz = FC.ReadFreqStepSize(i, outClks[i].freqFrac*new RationalFraction(outClks[i].dividerOD));
						}
						prof[i].initialPhaseOffset_ns =	FC.ReadPhaseInitialOffset(i, (long)fvcoHz.ConvertToDouble());
						prof[i].phaseStepSize_ns = FC.ReadPhaseStepSize(i,(long)fvcoHz.ConvertToDouble());
					}
				}

				return prof;
			}
		}
	}
}
