using System;
using System.Collections.Generic;
using System.IO;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.ClockBuilderApp.CommandLineTools.Core
{
    public enum ArgumentSatisfactionRequirement
    {
        Optional,
        Required,
    }

    /// <summary>
    /// The help text of an option: the parser's option description.
    /// </summary>
    public class ArgumentDocumentationAttribute : A.CP
    {
        public ArgumentDocumentationAttribute(string text) : base(text) { }
    }

    /// <summary>
    /// Whether an option must be given.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class ArgumentSatisfactionAttribute : Attribute
    {
        public readonly ArgumentSatisfactionRequirement Requirement;
        public ArgumentSatisfactionAttribute(ArgumentSatisfactionRequirement requirement) { Requirement = requirement; }
    }

    /// <summary>
    /// The name shown for an option's value in the help, as in --project=pathname.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class ArgumentPlaceHolderAttribute : Attribute
    {
        public readonly string Name;
        public ArgumentPlaceHolderAttribute(string name) { Name = name; }
    }

    /// <summary>
    /// Options of a tool that works on one board.
    /// </summary>
    [Serializable]
    public abstract class DeviceTargetSelectionOpts : CommandLineProgramOptions
    {
        [ArgumentSatisfaction(ArgumentSatisfactionRequirement.Optional)]
        [ArgumentDocumentation("The board to use, by its ID as --list-devices shows it. Needed when more than one board is attached.")]
        [ArgumentPlaceHolder("ID")]
        public string device;

        [ArgumentSatisfaction(ArgumentSatisfactionRequirement.Optional)]
        [ArgumentDocumentation("List the attached boards and exit.")]
        public bool list_devices;
    }

    /// <summary>
    /// Options of a tool that programs a device through a board or a field programmer.
    /// </summary>
    [Serializable]
    public abstract class DeviceTargetOpts : DeviceTargetSelectionOpts
    {
        [ArgumentSatisfaction(ArgumentSatisfactionRequirement.Optional)]
        [ArgumentDocumentation("The 7-bit I2C address of the device, 1 to 127.")]
        [ArgumentPlaceHolder("address")]
        public string i2c_address;

        [ArgumentSatisfaction(ArgumentSatisfactionRequirement.Optional)]
        [ArgumentDocumentation("The bus speed in Hz: 100000 or 400000 for I2C, any speed for SPI.")]
        [ArgumentPlaceHolder("Hz")]
        public string speed;

        [ArgumentSatisfaction(ArgumentSatisfactionRequirement.Optional)]
        [ArgumentDocumentation("The bus to the device: i2c or spi.")]
        [ArgumentPlaceHolder("ID")]
        public string mode;

        [ArgumentSatisfaction(ArgumentSatisfactionRequirement.Optional)]
        [ArgumentDocumentation("The I/O voltage of the bus, in volts.")]
        [ArgumentPlaceHolder("volts")]
        public double? io_voltage;

        [ArgumentSatisfaction(ArgumentSatisfactionRequirement.Optional)]
        [ArgumentDocumentation("Skip the I2C bus scan in field programmer registers mode.")]
        public bool noscan_in_fp_registers_mode;
    }

    /// <summary>
    /// Options of a tool that takes a part family.
    /// </summary>
    public interface IDeviceFamilyOpts
    {
        string family { get; }
    }

    /// <summary>
    /// A titled section of a tool's help with numbered notes; Finish writes it out.
    /// </summary>
    public class Usage
    {
        readonly TextWriter output;
        string header = "";
        IList<string> notes = new string[0];

        public Usage(TextWriter output)
        {
            this.output = output;
        }

        public void Set_Header(string header)
        {
            this.header = header;
        }

        public void Set_Notes(IList<string> notes)
        {
            this.notes = notes;
        }

        public void Finish()
        {
            output.WriteLine(header);
            output.WriteLine(new string('-', header.Length));
            for (int i = 0; i < notes.Count; i++)
            {
                output.WriteLine("{0}. {1}", i + 1, notes[i]);
                output.WriteLine();
            }
        }
    }
}
