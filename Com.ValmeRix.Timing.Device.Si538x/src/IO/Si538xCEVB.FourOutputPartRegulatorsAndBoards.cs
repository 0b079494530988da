/*
 * Supplies fixed hardware tables for the Si538x evaluation board class. These cover which expander
 * pins switch and set each supply regulator, which board variant and package go with each part and
 * ID code, how voltage-mux channels are named for display, and which pair of numbers each MCU
 * signal maps to. Each table is filled by Add calls in a method or constructor and then held by a
 * base dictionary or list whose lookups are defined outside these classes. BoardInfoList routes
 * every record through one helper, so all Board texts follow the same pattern.
 */
using System;
using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;

namespace Com.ValmeRix.Timing.Device.Si538x.IO
	{
		public partial class Si538xCEVB : CommonCEVB1WithTablesAndFourStateRegulators<
                                              Si538xCEVB,
                                              Si538xDesign,
                                              Si538xCEVB.InfoTables,
                                              Si538xCEVB.BoardInfo,
                                              Si538xCEVB.I2CDevice,
                                              Si538xCEVB.RegulatorID,
                                              Si538xCEVB.RegulatorVoltageID,
                                              Si538xCEVB.RegulatorInfo,
                                              Si538xCEVB.RegulatorInfoDictionary,
                                              Si538xCEVB.VoltageMuxChannel,
                                              Si538xCEVB.VoltageMuxInfo,
                                              Si538xCEVB.MCUSignalID,
                                              Si538xPinID,
                                              Si538xDUTSignal,
                                              Si538xDUTSignalDictionary
                                              >,
                                     ISi538xEVB
			{

                            public partial class RegulatorInfoDictionary : Expander2PinBasedRegulatorInfoDictionaryBase
                            {
                              /// <summary>
                              /// Registers one entry per regulator. Each entry holds the regulator
                              /// ID, its pin-side and regulator-side mux channels, the expander pin
                              /// that enables it, and the two expander pins named Pin_2p5 and
                              /// Pin_3p3. Expander number 1 carries VDD_DUT_CORE, VDD_DUT_3P3V and
                              /// VDD_0 to VDD_3, while expander number 2 carries VDD_4 to VDD_6.
                              /// </summary>
                              void FourOutputPartInfo()
                                {
                                Add(RegulatorID.VDD_DUT_CORE,
                                        VoltageMuxChannel.VDD_DUT_CORE_PIN,
                                        VoltageMuxChannel.VDD_DUT_CORE_REG,
                                        new RegulatorEnableExpanderInfo() { Number = 1, Port = 0, Pin = 2, Active_High = true },
                                        new RegulatorVoltageLevelExpanderInfo() { Number = 1, Port = 0, Pin_2p5 = 0, Pin_3p3 = 1 });
                                // This regulator has no level-select pins, so it passes null and
                                // fixes its level with RegulatorVoltageID.V3P30. The cast gives
                                // the null a type, so overload resolution picks the Add that takes
                                // a voltage-level info and a voltage ID.
                                Add( RegulatorID.VDD_DUT_3P3V,
                                        VoltageMuxChannel.VDD_DUT_3P3V_PIN,
                                        VoltageMuxChannel.VDD_DUT_3P3V_REG,
                                        new RegulatorEnableExpanderInfo() { Number = 1, Port = 0, Pin = 3, Active_High = true },
                                        (RegulatorVoltageLevelExpanderInfo)null,
                                        RegulatorVoltageID.V3P30 );
                                // VDD_0 to VDD_6 leave Active_High unset, so they take the
                                // property's default in RegulatorEnableExpanderInfo. The two DUT
                                // entries above set it to true.
                                Add(	RegulatorID.VDD_0,
										VoltageMuxChannel.VDD_0_PIN,
										VoltageMuxChannel.VDD_0_REG,
										new RegulatorEnableExpanderInfo(){ Number = 1, Port = 1, Pin = 3 },
										new RegulatorVoltageLevelExpanderInfo(){ Number = 1, Port = 0, Pin_2p5 = 4, Pin_3p3 = 5 } );
								Add(	RegulatorID.VDD_1,
										VoltageMuxChannel.VDD_1_PIN,
										VoltageMuxChannel.VDD_1_REG,
										new RegulatorEnableExpanderInfo(){ Number = 1, Port = 1, Pin = 2 },
										new RegulatorVoltageLevelExpanderInfo(){ Number = 1, Port = 0, Pin_2p5 = 6, Pin_3p3 = 7 });
								// VDD_2 and VDD_3 put Pin_2p5 on the higher pin number (7 and 6,
								// then 5 and 4), which is the reverse of the other entries.
								Add(	RegulatorID.VDD_2,
										VoltageMuxChannel.VDD_2_PIN,
										VoltageMuxChannel.VDD_2_REG,
										new RegulatorEnableExpanderInfo(){ Number = 1, Port = 1, Pin = 1 },
										new RegulatorVoltageLevelExpanderInfo(){ Number = 1, Port = 1, Pin_2p5 = 7, Pin_3p3 = 6 });
								Add(	RegulatorID.VDD_3,
										VoltageMuxChannel.VDD_3_PIN,
										VoltageMuxChannel.VDD_3_REG,
										new RegulatorEnableExpanderInfo(){ Number = 1, Port = 1, Pin = 0 },
										new RegulatorVoltageLevelExpanderInfo(){ Number = 1, Port = 1, Pin_2p5 = 5, Pin_3p3 = 4 });
								Add(	RegulatorID.VDD_4,
										VoltageMuxChannel.VDD_4_PIN,
										VoltageMuxChannel.VDD_4_REG,
										new RegulatorEnableExpanderInfo(){ Number = 2, Port = 0, Pin = 6 },
										new RegulatorVoltageLevelExpanderInfo(){ Number = 2, Port = 0, Pin_2p5 = 0, Pin_3p3 = 1 } );
								Add(	RegulatorID.VDD_5,
										VoltageMuxChannel.VDD_5_PIN,
										VoltageMuxChannel.VDD_5_REG,
										new RegulatorEnableExpanderInfo(){ Number = 2, Port = 0, Pin = 7 },
										new RegulatorVoltageLevelExpanderInfo(){ Number = 2, Port = 0, Pin_2p5 = 2, Pin_3p3 = 3 });
								Add(	RegulatorID.VDD_6,
										VoltageMuxChannel.VDD_6_PIN,
										VoltageMuxChannel.VDD_6_REG,
										new RegulatorEnableExpanderInfo(){ Number = 2, Port = 1, Pin = 0 },
										new RegulatorVoltageLevelExpanderInfo(){ Number = 2, Port = 0, Pin_2p5 = 4, Pin_3p3 = 5 });
                                }
                            }

                            public class BoardInfo : BoardInfoBase
                            {
                                public BoardInfo()
                                {
                                }

                                /// <summary>
                                /// The internal setter lets only code in this assembly, such as
                                /// BoardInfoList, fill in the variant.
                                /// </summary>
                                public BoardVariantID Variant_ID { get; internal set; }

                            }

                            public class BoardInfoList : BoardInfoListBase
			    {

				public BoardInfoList()
				    {
					// Each entry ties a part to a board variant, a package text and an ID code.
					// Every ID code in this list is distinct.
					Do_Add( BoardVariantID.FourOutput, PartID.Si5332A_4, "44" ,40);
					Do_Add( BoardVariantID.FourOutput, PartID.Si5332B_4, "44" ,42);
					Do_Add( BoardVariantID.FourOutput, PartID.Si5332C_4, "44" ,44);
					Do_Add( BoardVariantID.FourOutput, PartID.Si5332G_4, "44" ,46);
					Do_Add( BoardVariantID.TenOutput, PartID.Si5335B, "GM" ,41);
					Do_Add( BoardVariantID.TenOutput, PartID.Si5338A, "EUR" ,43);
					Do_Add( BoardVariantID.TenOutput, PartID.Si5338C, "GM" ,45);
					Do_Add( BoardVariantID.TenOutput, PartID.Si5338G, "GM" ,47);
					Do_Add( BoardVariantID.TenOutput, PartID.Si5338H, "GM" ,48);
					Do_Add( BoardVariantID.TenOutput, PartID.Si5338J, "GM" ,0);
					Do_Add( BoardVariantID.TenOutput, PartID.Si5338K, "GM" ,49);
					Do_Add( BoardVariantID.TenOutput, PartID.Si5338L, "GM" ,1);
					Do_Add( BoardVariantID.TenOutput, PartID.Si5338M, "GM" ,2);
					Do_Add( BoardVariantID.TenOutput, PartID.Si5338N, "EUR" ,3);
					Do_Add( BoardVariantID.TenOutput, PartID.Si5338Q, "QFN" ,6);
					Do_Add( BoardVariantID.TenOutput, PartID.Si5338U, "GM" ,11);
					Do_Add( BoardVariantID.FourOutput, PartID.Si5341D, "44" ,14);
					Do_Add( BoardVariantID.TenOutput, PartID.Si5342B, "GM" ,15);
					Do_Add( BoardVariantID.TenOutput, PartID.Si5342D, "GM" ,17);
					Do_Add( BoardVariantID.TenOutput, PartID.Si5344B, "GM" ,30);
					Do_Add( BoardVariantID.FourOutput, PartID.Si5344P_4, "44" ,31);
					Do_Add( BoardVariantID.FourOutput, PartID.Si5344R_4, "44" ,32);
					Do_Add( BoardVariantID.FourOutput, PartID.Si5346C, "44" ,12);
					Do_Add( BoardVariantID.FourOutput, PartID.Si5346J, "44" ,16);
				    }

				/// <summary>
				/// Builds the record in one place, so the Board text is always the part's ToString
				/// text, then " in ", then the package.
				/// </summary>
				private void Do_Add( BoardVariantID variantId, PartID partId, string package ,byte idCode)
				    {
					Do_Add( new BoardInfo(){ Variant_ID = variantId, Part_ID = partId, Package = package, Board = partId.ToString()+" in "+package, ID_Code = idCode } );
				    }
			    }/* end of class BoardInfoList */

				public class VoltageMuxInfo : VoltageMuxInfoBase
				{
					public VoltageMuxInfo()
					{
					}

					public override string Name
					{
						get
						{
							// Shortens the channel name by swapping prefixes and the PIN suffix.
							// For example, VDD_DUT_3P3V_PIN becomes V3P3V_P, and VDD_0_PIN becomes
							// VDD_0_P.
							string name = ID.ToString().Replace("VDD_DUT_", "V").Replace("VDD_REG_", "R").Replace("PIN", "P");
							// The two core channels are exempt from the next step, which turns any
							// "_CORE" left in the name into a space.
							if( (ID != VoltageMuxChannel.VDD_DUT_CORE_PIN) && (ID != VoltageMuxChannel.VDD_DUT_CORE_REG) )
								{
									name = name.Replace("_CORE", " ");
								}
							return name;
						}
					}

				}/* end of class VoltageMuxInfo */

				public class MCUSignalDictionary : MCUSignalDictionaryBase
				{
					public MCUSignalDictionary()
					{
						// Maps each MCU signal to a pair of numbers whose meaning is set by the
						// base class's Add. ID0 and ID1 use 1 as the first number, and the rest
						// use 4.
						Add( MCUSignalID.ID0,		1,	6 );
						Add( MCUSignalID.ID1,		1,	7 );
						Add( MCUSignalID.ID2,		4,	0 );
						Add( MCUSignalID.ID3,		4,	1 );
						Add( MCUSignalID.ID4,		4,	2 );
						Add( MCUSignalID.ID5,		4,	5 );
						Add( MCUSignalID.ADC_IN,	4,	3 );
					}
				}/* end of class MCUSignalDictionary */

			}/* end of class Si538xCEVB */
	}
