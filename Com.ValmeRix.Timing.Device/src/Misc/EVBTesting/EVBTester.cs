/*
 * Describes a labelled sequence of board test operations. Each operation wraps a callback that
 * takes an EVBTesterData and returns pass or fail. Start_Test runs the callback, stores the result
 * in Passed and then raises OperationFinished with the label and the result. The tester needs a
 * generator board when any of its operations does.
 */
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Com.ValmeRix.Timing.Device.Misc.EVBTesting
{
    public class EVBTester
    {
        public static IClockGenAPI Clock_Gen_API;

        public string Label;
        public List<EVBOperation> Operations;
        /// <summary>
        /// Throws ArgumentNullException if Operations is null; an empty list gives false.
        /// </summary>
        public bool Requires_Generator_Board { get { return Operations.Any(x => x.Requires_Generator_Board); } }

        public class EVBOperation
        {
            public string Label;
            public bool Requires_Generator_Board;
            public IEnumerable<PartID> Specialized_For_Parts;
            public IEnumerable<PartID> Exclude_Parts;
            public bool Passed;
            public bool Run_If_No_Firmware;
            public Func<EVBTesterData, bool> Callback;
            public bool Optional = true;

            public event EventHandler<TestFinishedEventArgs> OperationFinished;

            public void Start_Test(EVBTesterData data)
            {
                Passed = Callback(data);
                var args = new TestFinishedEventArgs(Label, Passed);

                // Copying the delegate first keeps a handler that unsubscribes between the null
                // check and the call from causing a null reference.
                var handler = OperationFinished;
                if (handler != null)
                {
                    handler(this, args);
                }
            }
        }

        public class TestFinishedEventArgs : EventArgs
        {
            public TestFinishedEventArgs(string label, bool? passed)
            {
                Label = label;
                Passed = passed;
            }

            public string Label { get; set; }
            public bool? Passed { get; set; }
        }
    }
}
