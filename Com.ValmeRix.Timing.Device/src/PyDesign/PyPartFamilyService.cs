/*
 * Base service for Python-based part families. It turns off three of the standard
 * design-validation outputs and adds two custom tests, whose bodies are in
 * PyValidateDesignAPICustomTests.
 */
using System.Collections.Generic;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.PyDesign;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.API;
using MathNet.Numerics.Statistics;
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.Device.Si55xx;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;

namespace Com.ValmeRix.Timing.Device.PyDesign
{
    public abstract class PyPartFamilyService: Com.ValmeRix.Timing.Device.API.PartFamilyService
    {
        /// <summary>
        /// Returns false only for source code, JSON file and duplicate customer register export;
        /// any other output ID is tested.
        /// </summary>
        public override bool Perform_API_Test(ValidateDesignAPI.OutputID output_id)
        {
            // These are not suppored.  See PyValidateDesignAPITests.cs
            if(output_id == ValidateDesignAPI.OutputID.SourceCode || output_id == ValidateDesignAPI.OutputID.JSONFile || output_id == ValidateDesignAPI.OutputID.CustomerRegisterExportDuplicate)
                return false;
            else
                return true;
        }

        /// <summary>
        /// This is an iterator, so both tests are created anew each time the sequence is
        /// enumerated. Each one wraps a static method that casts the design to the Python design
        /// interface.
        /// </summary>
        public override IEnumerable<ValidateDesignAPI.CustomAPITest> Create_Custom_API_Tests()
        {
            yield return new ValidateDesignAPI.CustomAPITest(A.LN.ZZ(95302), PyValidateDesignAPICustomTests.FPB_Variables);
            yield return new ValidateDesignAPI.CustomAPITest(A.LN.ZZ(95329), PyValidateDesignAPICustomTests.FPB_DUT_Settings);
        }
    }
}
