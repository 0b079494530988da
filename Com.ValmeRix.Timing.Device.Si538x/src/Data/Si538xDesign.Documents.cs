/*
 * Supplies the per-device parts of a single-device design: which online documents to list for the
 * selected part, and a few overrides that the generic design base class reads for setting dumps,
 * field programming, power estimation, write order and baseline versioning. The document list is
 * rebuilt on every read from Part_ID. For parts outside the explicit cases it also uses
 * Die_Revision_For_Write, Arch_ID and Meta.Is_H_Part. The other members forward to the part, meta,
 * solver, power calculator or globals helper, or return a fixed enum value. Their results
 * therefore follow whatever those report at the moment of the call.
 */
using System;
using System.Xml.Serialization;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data.Field;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.IO.Validation;
using System.ComponentModel.DataAnnotations;
using Com.ValmeRix.Timing.Device.Si538x.Misc.AddrGroups;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Util;
using Com.ValmeRix.Timing.Device.Si538x.Data;

namespace Com.ValmeRix.Timing.Device.Si538x.Data
{
    public partial class Si538xDesign : SingleDeviceDesignWithPlan<Si538xPartFamilyService, Si538xDesign, Si538xConfig, Si538xDesignMeta,
        Si538xRegisterMap, Si538xRegmapRevision, Si538xDeviceRevision, Si5380Field, Si538xEstimatedPowerHelper, Si538xEstimatedPowerSet,
        Si538xFreqPlan, Si538xEasyDUT, Si538xPart, Si538xFreqPlannerPropertyID, Si538xFreqPlannerPropertyOverride, Si538xPlannerConfig,
        Si538xRegmapSetting, Si538xRegmapRegister>
    {
        /// <summary>
        /// Excluded from XML serialization because the list is derived entirely from part identity
        /// and revision, and the getter rebuilds it on demand.
        /// </summary>
        [XmlIgnore]
        public override InternetDocumentList Documents
        {
            get
            {
                // A new list is built on each get, so a caller that modifies the returned list
                // does not affect later reads, and each read repeats the whole selection.
                InternetDocumentList docs = new InternetDocumentList();
                // Explicitly listed part IDs are handled first, and each of those cases returns
                // immediately. Any part ID not listed here falls to the default branch, where die
                // revision and architecture decide the entries.
                switch (Part_ID) {
                    // Two part IDs share this case, so both get the same datasheet, reference
                    // manual and errata entries.
                    case PartID.Si5368:
                    case PartID.Si5369:
                        docs.Add(InternetDocumentType.Datasheet, "Si5368/69", "https://www.valmerix.com/documents/public/data-sheets/Si5368A-B.pdf", InternetDocumentAccess.Public);
                        docs.Add(InternetDocumentType.Reference_Manual, "Si5368/69 Reference Manual", "https://www.valmerix.com/documents/public/reference-manuals/Si5368-69-RM.pdf", InternetDocumentAccess.Public);
                        docs.Add(InternetDocumentType.Errata, "Si5368/69 Errata", "https://www.valmerix.com/documents/public/errata/Si5368-69-errata.pdf", InternetDocumentAccess.Public);
                        return docs;
                    case PartID.Si5372:
                    case PartID.Si5373:
                        docs.Add(InternetDocumentType.Datasheet, "Si5372/73", "https://www.valmerix.com/documents/public/data-sheets/Si5372A.pdf", InternetDocumentAccess.Public);
                        docs.Add(InternetDocumentType.Reference_Manual, "Si5372/73 Reference Manual", "https://www.valmerix.com/documents/public/reference-manuals/Si5372-73-RM.pdf", InternetDocumentAccess.Public);
                        docs.Add(InternetDocumentType.Errata, "Si5372/73 Errata", "https://www.valmerix.com/documents/public/errata/Si5372-73-errata.pdf", InternetDocumentAccess.Public);
                        return docs;
                    // A single part ID with the usual three entries: datasheet, reference manual
                    // and errata.
                    case PartID.Si5374:
                        docs.Add(InternetDocumentType.Datasheet, "Si5374", "https://www.valmerix.com/documents/public/data-sheets/Si5374.pdf", InternetDocumentAccess.Public);
                        docs.Add(InternetDocumentType.Reference_Manual, "Si5374 Reference Manual", "https://www.valmerix.com/documents/public/reference-manuals/Si5374-RM.pdf", InternetDocumentAccess.Public);
                        docs.Add(InternetDocumentType.Errata, "Si5374 Errata", "https://www.valmerix.com/documents/public/errata/Si5374-errata.pdf", InternetDocumentAccess.Public);
                        return docs;
                    // Here the reference-manual slot holds an application note, and the errata
                    // entry depends on the part grade.
                    case PartID.Si5365:
                        docs.Add(InternetDocumentType.Datasheet, "Si5365-A", "https://www.valmerix.com/documents/public/data-sheets/si5365-b.pdf", InternetDocumentAccess.Public);
                        docs.Add(InternetDocumentType.Reference_Manual, "AN659", "https://www.valmerix.com/documents/public/application-notes/AN659.pdf", InternetDocumentAccess.Public);
                        // Uses an exact, case-sensitive string comparison. Only a grade of exactly
                        // "C" selects the first errata document; any other grade, including lower
                        // case or null, takes the else branch.
                        if (Part_Grade_Fixed == "C") {
                            docs.Add(InternetDocumentType.Errata, "Si5365 Errata", "https://www.valmerix.com/documents/public/errata/si5365-c_rev_a3_errata.pdf", InternetDocumentAccess.Public);
                        } else {
                            docs.Add(InternetDocumentType.Errata, "Si5365 Errata", "https://www.valmerix.com/documents/public/errata/si5365-b_b2_errata.pdf", InternetDocumentAccess.Public);
                        }
                        return docs;
                    // Three part IDs share a datasheet and reference manual, both with Login
                    // access. Errata entries below are Public and are added for only two of the
                    // three IDs.
                    case PartID.Si5350:
                    case PartID.Si5351:
                    case PartID.Si5352:
                        docs.Add(InternetDocumentType.Datasheet, "Si5350/1/2-C", "https://www.valmerix.com/documents/public/data-sheets/Si5350-1-2-A.pdf", InternetDocumentAccess.Login);
                        docs.Add(InternetDocumentType.Reference_Manual, "Si5350/1/2 Reference Manual", "https://www.valmerix.com/documents/public/reference-manuals/Si5350-1-2-RM.pdf", InternetDocumentAccess.Login);
                        // Because this case serves three IDs, Part_ID is tested again to pick the
                        // errata. The remaining ID of the group leaves with two entries only.
                        if (Part_ID == PartID.Si5351) {
                            docs.Add(InternetDocumentType.Errata, "Si5351 Errata", "https://www.valmerix.com/documents/public/errata/Si5351-errata.pdf", InternetDocumentAccess.Public);
                        } else if (Part_ID == PartID.Si5352) {
                            docs.Add(InternetDocumentType.Errata, "Errata", "https://www.valmerix.com/documents/public/errata/Si5350-1-2-5354-6-7-D-ERRATA.pdf", InternetDocumentAccess.Public);
                        }
                        return docs;
                    // Same shape as the previous group: a shared Login-access datasheet and
                    // application note, plus a Public errata entry for just one of the three part
                    // IDs.
                    case PartID.Si5362:
                    case PartID.Si5363:
                    case PartID.Si5364:
                        docs.Add(InternetDocumentType.Datasheet, "Si536x-A", "https://www.valmerix.com/documents/public/data-sheets/si5364c.pdf", InternetDocumentAccess.Login);
                        docs.Add(InternetDocumentType.Reference_Manual, "AN894", "https://www.valmerix.com/documents/public/application-notes/an894-si536xc-frequency-unconstrained-configuration-writer-a10.pdf", InternetDocumentAccess.Login);
                        if (Part_ID == PartID.Si5363) {
                            docs.Add(InternetDocumentType.Errata, "Si536x-C11 Errata", "https://www.valmerix.com/documents/public/errata/si5364c-c11.pdf", InternetDocumentAccess.Public);
                        }
                        return docs;
                    // This group uses the Features and AppNote document types instead of Datasheet
                    // and Reference_Manual, so consumers that filter by type see different kinds
                    // for these parts.
                    case PartID.Si5330:
                    case PartID.Si5332:
                        docs.Add(InternetDocumentType.Features, "Si5330", "https://www.valmerix.com/documents/public/data-sheets/Si5330.pdf", InternetDocumentAccess.Public);
                        docs.Add(InternetDocumentType.AppNote, "Si533x Application Note", "https://www.valmerix.com/documents/public/application-notes/Si533x-application-note.pdf", InternetDocumentAccess.Public);
                        docs.Add(InternetDocumentType.Errata, "Si533x Errata", "https://www.valmerix.com/documents/public/errata/Si533x-errata.pdf", InternetDocumentAccess.Public);
                        return docs;
                    // Every part ID without an explicit case arrives here. Entries are assembled
                    // in two steps: an architecture switch adds the datasheet and reference
                    // manual, then a part ID switch adds errata. If neither switch matches, the
                    // returned list is empty.
                    default:
                        // Die revisions ordered below D_0 take the older document set and return
                        // from inside this block; D_0 and later skip to the second pair of
                        // switches. For example, an older-revision design whose architecture
                        // matches no case and whose part ID has no errata case gets an empty list.
                        if (Die_Revision_For_Write < Si538xDieRevision.D_0) {
                            // An unmatched architecture adds nothing here, and execution still
                            // continues to the errata switch below.
                            switch (Arch_ID) {
                                case Si538xArchID.Si5341:
                                    docs.Add(InternetDocumentType.Datasheet, "Si5341-C", "https://www.valmerix.com/documents/public/data-sheets/si5340-c.pdf", InternetDocumentAccess.Public);
                                    docs.Add(InternetDocumentType.Reference_Manual, "AN1019", "https://www.valmerix.com/documents/public/application-notes/AN1019.pdf", InternetDocumentAccess.Public);
                                    break;
                                case Si538xArchID.Si5345:
                                    // Within this architecture, the H-part flag from the design
                                    // meta chooses between two datasheet and application-note
                                    // pairs.
                                    if (Meta.Is_H_Part) {
                                        docs.Add(InternetDocumentType.Datasheet, "Si5345-E", "https://www.valmerix.com/documents/public/data-sheets/Si5345-E.pdf", InternetDocumentAccess.Public);
                                        docs.Add(InternetDocumentType.Reference_Manual, "AN952", "https://www.valmerix.com/documents/public/application-notes/an952-si534x-writer-rev-a10.pdf", InternetDocumentAccess.Public);
                                    } else {
                                        docs.Add(InternetDocumentType.Datasheet, "Si5345-D", "https://www.valmerix.com/documents/public/data-sheets/si5345d.pdf", InternetDocumentAccess.Public);
                                        docs.Add(InternetDocumentType.Reference_Manual, "AN967", "https://www.valmerix.com/documents/public/application-notes/an967-si534x-configuration-writer-rev-h10.pdf", InternetDocumentAccess.Public);
                                    }
                                    break;
                                case Si538xArchID.Si5347:
                                    docs.Add(InternetDocumentType.Datasheet, "Si5347-D", "https://www.valmerix.com/documents/public/data-sheets/Si5345-D.pdf", InternetDocumentAccess.Public);
                                    docs.Add(InternetDocumentType.Reference_Manual, "AN967", "https://www.valmerix.com/documents/public/application-notes/an967-si534x-configuration-writer-rev-h10.pdf", InternetDocumentAccess.Public);
                                    break;
                                case Si538xArchID.Si5380:
                                    docs.Add(InternetDocumentType.Datasheet, "Si5380-A", "https://www.valmerix.com/documents/public/data-sheets/si5380-a-datasheet.pdf", InternetDocumentAccess.Public);
                                    docs.Add(InternetDocumentType.Reference_Manual, "AN915", "https://www.valmerix.com/documents/public/application-notes/an915-si5380prg-config-software.pdf", InternetDocumentAccess.Public);
                                    break;
                            }

                            // In the older set, errata are keyed on the individual part ID rather
                            // than the architecture. Parts sharing an architecture can therefore
                            // differ in whether they get an errata entry.
                            switch (Part_ID) {
                                case PartID.Si5341:
                                    docs.Add(InternetDocumentType.Errata, "Si5341 Errata", "https://www.valmerix.com/documents/public/errata/si5341-errata.pdf", InternetDocumentAccess.Public);
                                    break;
                                case PartID.Si5342:
                                    docs.Add(InternetDocumentType.Errata, "Si5342 Errata", "https://www.valmerix.com/documents/public/errata/si5342-errata.pdf", InternetDocumentAccess.Public);
                                    break;
                                case PartID.Si5346:
                                    docs.Add(InternetDocumentType.Errata, "Si5346 Errata", "https://www.valmerix.com/documents/public/errata/si5346-errata.pdf", InternetDocumentAccess.Public);
                                    break;
                                case PartID.Si5381:
                                    docs.Add(InternetDocumentType.Errata, "Si5381 Errata", "https://www.valmerix.com/documents/public/errata/si5381-errata.pdf", InternetDocumentAccess.Public);
                                    break;
                                case PartID.Si5386:
                                    docs.Add(InternetDocumentType.Errata, "Si5386 Errata", "https://www.valmerix.com/documents/public/errata/si5386-errata.pdf", InternetDocumentAccess.Public);
                                    break;
                            }
                            // Returning here keeps the older-revision path from continuing into
                            // the newer switches below, which would append a second datasheet and
                            // reference manual.
                            return docs;
                        }

                        // Newer die revisions: the architecture again picks the datasheet and
                        // reference manual, now with names carrying the revision letter.
                        switch (Arch_ID) {
                            case Si538xArchID.Si5341:
                                docs.Add(InternetDocumentType.Datasheet, "Si5340/41-D", "https://www.valmerix.com/documents/public/data-sheets/si5341-d.pdf", InternetDocumentAccess.Public);
                                docs.Add(InternetDocumentType.Reference_Manual, "Si5340/41-D Reference Manual", "https://www.valmerix.com/documents/public/reference-manuals/si5341-d-rm.pdf", InternetDocumentAccess.Public);
                                break;
                            case Si538xArchID.Si5345:
                                // The H-part flag is tested before the part ID, so an H part of
                                // this architecture gets the three H entries even if its part ID
                                // would match the next test. The part ID test adds only a
                                // reference-manual entry. Every other part of this architecture
                                // gets the shared datasheet and reference manual.
                                if (Meta.Is_H_Part) {
                                    docs.Add(InternetDocumentType.Datasheet, "Si5345-E Rev D", "https://www.valmerix.com/documents/public/data-sheets/Si5345-E.pdf", InternetDocumentAccess.Public);
                                    docs.Add(InternetDocumentType.Reference_Manual, "AN952 Rev D", "https://www.valmerix.com/documents/public/application-notes/an952-si534x-writer-rev-a10.pdf", InternetDocumentAccess.Public);
                                    docs.Add(InternetDocumentType.Errata, "Si534x-E Errata", "https://www.valmerix.com/documents/public/errata/si534x-e-errata.pdf", InternetDocumentAccess.Public);
                                } else if (Part_ID == PartID.Si5348) {
                                    docs.Add(InternetDocumentType.Reference_Manual, "AN921", "https://www.valmerix.com/documents/public/application-notes/an921-frequency-unconstrained-si534xb-writer-rev-a10.pdf", InternetDocumentAccess.Public);
                                } else {
                                    docs.Add(InternetDocumentType.Datasheet, "Si5342/44/45-D", "https://www.valmerix.com/documents/public/data-sheets/si5345-d.pdf", InternetDocumentAccess.Public);
                                    docs.Add(InternetDocumentType.Reference_Manual, "Si5342/44/45-D Reference Manual", "https://www.valmerix.com/documents/public/reference-manuals/si5345-d-rm.pdf", InternetDocumentAccess.Public);
                                }
                                break;
                            case Si538xArchID.Si5347:
                                docs.Add(InternetDocumentType.Datasheet, "Si5346/47-D", "https://www.valmerix.com/documents/public/data-sheets/si5347-d.pdf", InternetDocumentAccess.Public);
                                docs.Add(InternetDocumentType.Reference_Manual, "Si5346/47-D Reference Manual", "https://www.valmerix.com/documents/public/reference-manuals/si5347-d-rm.pdf", InternetDocumentAccess.Public);
                                break;
                            case Si538xArchID.Si5380:
                                docs.Add(InternetDocumentType.Datasheet, "Si5380-D", "https://www.valmerix.com/documents/public/data-sheets/si5380-d.pdf", InternetDocumentAccess.Public);
                                docs.Add(InternetDocumentType.Reference_Manual, "Si5380-D Reference Manual", "https://www.valmerix.com/documents/public/reference-manuals/si5380-d-rm.pdf", InternetDocumentAccess.Public);
                                break;
                        }

                        // Second step of the newer set: per-part errata. Part IDs not listed here,
                        // including the one given the special reference-manual case in the
                        // architecture switch above, get no errata entry.
                        switch (Part_ID) {
                            case PartID.Si5340:
                                docs.Add(InternetDocumentType.Errata, "Si5340-D Errata", "https://www.valmerix.com/documents/public/errata/si5340-d-errata.pdf", InternetDocumentAccess.Public);
                                break;
                            case PartID.Si5341:
                                docs.Add(InternetDocumentType.Errata, "Si5341-D Errata", "https://www.valmerix.com/documents/public/errata/si5341-d-errata.pdf", InternetDocumentAccess.Public);
                                break;
                            case PartID.Si5342:
                                docs.Add(InternetDocumentType.Errata, "Si5342-D Errata", "https://www.valmerix.com/documents/public/errata/si5342-d-errata.pdf", InternetDocumentAccess.Public);
                                break;
                            case PartID.Si5344:
                                docs.Add(InternetDocumentType.Errata, "Si5344-D Errata", "https://www.valmerix.com/documents/public/errata/si5344-d-errata.pdf", InternetDocumentAccess.Public);
                                break;
                            case PartID.Si5346:
                                docs.Add(InternetDocumentType.Errata, "Si5346-D Errata", "https://www.valmerix.com/documents/public/errata/si5346-d-errata.pdf", InternetDocumentAccess.Public);
                                break;
                            case PartID.Si5380:
                                docs.Add(InternetDocumentType.Errata, "Si5380-D Errata", "https://www.valmerix.com/documents/public/errata/si5380-d-errata.pdf", InternetDocumentAccess.Public);
                                break;
                            case PartID.Si5381:
                                docs.Add(InternetDocumentType.Errata, "Si5381-D Errata", "https://www.valmerix.com/documents/public/errata/si5381-d-errata.pdf", InternetDocumentAccess.Public);
                                break;
                            // This case adds its own datasheet and reference manual as well as
                            // errata, so this part's entries do not depend only on the
                            // architecture switch. Whatever the architecture switch already added
                            // for it stays in the list as well.
                            case PartID.Si5383:
                                docs.Add(InternetDocumentType.Datasheet, "Si5383-D", "https://www.valmerix.com/documents/public/data-sheets/Si5383C.pdf", InternetDocumentAccess.Public);
                                docs.Add(InternetDocumentType.Reference_Manual, "Si5383-D Reference Manual", "https://www.valmerix.com/documents/public/reference-manuals/si5383-d-rm.pdf", InternetDocumentAccess.Public);
                                docs.Add(InternetDocumentType.Errata, "Si5383-D Errata", "https://www.valmerix.com/documents/public/errata/si5383-d-errata.pdf", InternetDocumentAccess.Public);
                                break;
                            case PartID.Si5386:
                                docs.Add(InternetDocumentType.Errata, "Si5386-D Errata", "https://www.valmerix.com/documents/public/errata/si5386-d-errata.pdf", InternetDocumentAccess.Public);
                                break;
                        }
                        // The newer path reaches this single return whether or not either switch
                        // matched, so the list may hold anywhere from zero to several entries.
                        return docs;
                }
            }
        }

        /// <summary>
        /// The NVM type column appears in setting dumps only when the meta reports the device is
        /// not firmware based. The value is evaluated on each read, so it follows
        /// Meta.Is_Firmware_Based.
        /// </summary>
        public override bool Include_NVM_Type_Column_In_Setting_Dumps => !Meta.Is_Firmware_Based;

        /// <summary>
        /// Read from the current Part on each access, so it follows any change of part on the
        /// design.
        /// </summary>
        public override FieldProgrammerDeviceFamilyID Field_Programmer_Family_ID => Part.FP_Family_ID;

        /// <summary>
        /// Power estimation is fully delegated: the static calculator receives this design and the
        /// caller's options, and its result is returned unchanged.
        /// </summary>
        public override EstimatedPower Compute_Power(EstimatedPowerOpts opts)
        {
            return Si538xEstimatedPowerCalculator.Calculate(this, opts);
        }

        /// <summary>
        /// A fixed order for every design of this class, regardless of part or revision.
        /// </summary>
        public override DesignWriteOrder Setting_Write_Order => DesignWriteOrder.B_First_A_Second;

        /// <summary>
        /// Tied to the solver's Version constant, so a change to the solver's version changes what
        /// this design reports as latest, with no edit here.
        /// </summary>
        protected override int Latest_Freq_Plan_Algo_Version => Si538xFreqPlanSolver.Version;

        /// <summary>
        /// Looks up the newest production baseline ID for the current Part_ID together with the
        /// register map revision used for writing. Both values are read at call time, so the result
        /// follows the current part and write revision.
        /// </summary>
        protected override int Latest_Baseline_Version_Number()
        {
            return Si538xGlobals.Latest_Production_Baseline_ID(Part_ID, Regmap_Revision_For_Write);
        }

        /// <summary>
        /// Returned as a constant for every design of this class, like the write order above.
        /// </summary>
        protected override BaselineScheme Baseline_Method => BaselineScheme.SinglePartMultiVersion;
    }
}
