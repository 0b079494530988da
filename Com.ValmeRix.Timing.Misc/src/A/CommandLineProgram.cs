/*
 * Runs a command-line program in a fixed order, with abstract hooks for output and behaviour.
 * Execute builds a fresh options object, the parser and a converter collection, then lets
 * ConfigureParser customise them. It then checks every registered converter, parses the arguments,
 * and handles help or version requests. Converters then turn string option values into typed
 * members, and Run is called only when no errors were collected or IgnoreErrors is set. Parser
 * errors raised through the parser's O event and a failed conversion both add to the shared Errors
 * list, which is what separates Run from ShowErrors.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Com.ValmeRix.Timing.Misc;
namespace A
{
    [SuppressMessage("ReSharper", "PossibleNullReferenceException")]
    [SuppressMessage("ReSharper", "StaticMemberInGenericType")]
    [SuppressMessage("ReSharper", "AssignNullToNotNullAttribute")]
    public abstract class CommandLineProgram<TOptions>
        where TOptions : CommandLineProgramOptions, new()
    {
        /// <summary>
        /// Parser, Converters and options are only assigned inside Execute, so Definitions, Options
        /// and BuildHelp depend on Execute having reached those steps.
        /// </summary>
        public QW Parser;

        public string ProgramName = "";
        public string Usage = "";
        public string Description = "";

        /// <summary>
        /// Filled by OnParserError and by a failed ConvertAll; any entry blocks Run unless
        /// IgnoreErrors is true.
        /// </summary>
        protected List<string> Errors = new List<string>();

        public bool IgnoreErrors;
        public ConverterCollection Converters;
        protected TOptions options;
        protected CommandLineProgram() { }

        public TOptions Options
        {
            get { return options; }
        }

        public string ApplicationName
        {
            get { return JU.E; }
        }

        public YW Definitions
        {
            get { return Parser.OX; }
        }

        public string[] ApplicationArguments
        {
            get { return JU.K; }
        }

        public abstract void OnParseError(Exception exception);
        public abstract void Run();
        public abstract void ShowErrors();
        public abstract void ShowHelp();
        public abstract void ShowVersion();
        public abstract void Terminate();
        public abstract void WriteLine(string format, params object[] args);
        public abstract void WriteLine();

        public void Execute(string[] args)
        {
            options = new TOptions();
            Parser = LW.E(Options);
            Converters = new ConverterCollection(Parser, Options);
            // Subscribed before ConfigureParser and the Parser.SM call, so any O event raised from
            // then on lands in Errors.
            Parser.O += OnParserError;
            ConfigureParser(Parser);
            // Runs after ConfigureParser so that converters an override registers, for example
            // through AddLineOutputFormatOption, are checked before any argument is read.
            Converters.ValidateAll();
            Options.Original_Args = args;
            try
            {
                // If this throws, only OnParseError runs; help, version, conversion and Run are
                // all skipped.
                Options.Args = Parser.SM(args);
            } catch (Exception e)
            {
                OnParseError(e);
                return;
            }

            // Help wins over version when both are set, and both skip conversion, error reporting
            // and Run.
            if (Options.help)
            {
                ShowHelp();
                return;
            }

            if (Options.version)
            {
                ShowVersion();
                return;
            }

            try
            {
                // ConvertAll throws at the first failing converter, so only that one message is
                // added and later converters are not applied.
                Converters.ConvertAll();
            } catch (Exception e)
            {
                Errors.Add(e.Message);
            }

            if (Errors.Count == 0 || IgnoreErrors)
            {
                Run();
            }
            else
            {
                ShowErrors();
            }
        }

        /// <summary>
        /// Usage falls back to ApplicationName plus a fixed suffix when Usage is empty.
        /// Descriptions in Options.Descriptions are copied onto each parser definition whose HX key
        /// matches before the definitions are added. The header hook runs before the definitions
        /// and the footer hook runs last.
        /// </summary>
        public virtual CW BuildHelp()
        {
            CW ret = new CW();
            ret.SX(LN.H(7934), JU.E);
            ret.SX(LN.H(7943), (this.Usage=="")?JU.E+LN.H(7960):this.Usage);

            ret.SX(LN.H(7981), Description);

            AddHelpHeader(ret);

            foreach (EW item in Parser.MX())
            {
                if (Options.Descriptions.ContainsKey(item.HX))
                {
                    item.MX = Options.Descriptions[item.HX];
                }
            }

            ret.F(LN.H(8004));

            ret.BX(Parser.MX());
            ret.I();
            AddHelpFooter(ret);
            return ret;
        }

        public virtual void AddHelpHeader(CW help)
        {
        }

        public virtual void AddHelpFooter(CW help)
        {
        }

        /// <summary>
        /// Default parser settings; an override that wants to keep them should call the base method
        /// before changing anything.
        /// </summary>
        public virtual void ConfigureParser(QW parser)
        {
            parser.NX = DP.H;
            parser.IX = FP.E;
            parser.DX = ZP.H;
            parser.GX = NP.H;
            parser.BX = false; 
            parser.CX = false; 
        }

        /// <summary>
        /// Converters only exists once Execute has started, so this must be called from
        /// ConfigureParser or later. It defines an option on sourceMember whose parsed text is
        /// turned into a LineOutputFormat and stored in targetMember. The help text is the name
        /// followed by a fixed separator and the description.
        /// </summary>
        public void AddLineOutputFormatOption(string sourceMember, string targetMember, string name, string description)
        {
            EnumConverter<LineOutputFormat> i = new EnumConverter<Com.ValmeRix.Timing.Misc.LineOutputFormat>(sourceMember, targetMember);
            i.ValueName = LN.H(8019);
            Converters.AddOption(i, name + LN.H(8034) + description);
        }

        /// <summary>
        /// Records the message both in Errors and through Log.I, so the failure shows up in
        /// ShowErrors and in the log.
        /// </summary>
        private void OnParserError(QW parser, UW args)
        {
            Errors.Add(args.H);
            Log.I(args.H);
        }

        public class EnumListConverter<TEnum>
            : OptionConverter
            where TEnum : struct
        {
            public EnumListConverter(string sourceMember, string targetMember)
                : base(sourceMember, targetMember)
            {
            }

            public override object Convert(string value)
            {
                // The value is lower-cased before the comparison, so one fixed keyword, in any
                // case, selects every value that QB.YM returns. Any other text goes to QB.EH with
                // a comma as the separator. ConvertAll never passes null here.
                if (value.ToLower() == LN.H(8413))
                {
                    PelsaRel<TEnum> j = new PelsaRel<TEnum>();
                    j.AddRange(QB.YM<TEnum>());
                    return j;
                }

                return QB.EH<TEnum>(value, ',', false, true);
            }
        }

        public class EnumConverter<In> : OptionConverter where In : struct
        {
            public EnumConverter(string sourceMember, string targetMember)
                : base(sourceMember, targetMember)
            {
            }

            public override object Convert(string value)
            {
                return QB.XH<In>(false, value);
            }
        }
        public class ConverterCollection
        {
            private QW parser;
            private object target;
            /// <summary>
            /// Registration order is kept, and both ValidateAll and ConvertAll walk the converters
            /// in that order.
            /// </summary>
            private PelsaRel<OptionConverter> converters = new PelsaRel<OptionConverter>();

            public ConverterCollection(QW parser, object target)
            {
                this.parser = parser;
                this.target = target;
            }

            public QW Parser
            {
                get { return parser; }
            }

            public object Target
            {
                get { return target; }
            }

            public YW Definitions
            {
                get { return Parser.OX; }
            }

            /// <summary>
            /// Registers the converter for validation and conversion only; unlike AddOption it
            /// defines no parser option.
            /// </summary>
            public void Add(OptionConverter converter)
            {
                this.converters.Add(converter);
            }

            /// <summary>
            /// Defines the parser option on Target's SourceMember and gives it the converter's
            /// ValueName as AX. It returns the definition so the caller can adjust it further.
            /// </summary>
            public EW AddOption(OptionConverter converter, string description)
            {
                this.converters.Add(converter);
                EW i = Definitions.YX(Target, converter.SourceMember, description);
                i.AX = converter.ValueName;
                return i;
            }

            public void ValidateAll()
            {
                foreach (OptionConverter r in converters)
                {
                    r.Validate(Target);
                }
            }

            public void ConvertAll()
            {
                foreach (OptionConverter r in this.converters)
                {
                    // A null string means the option was not supplied; the converter is skipped
                    // and TargetMember keeps whatever value it already had.
                    string v = XE.E<string>(Target, r.SourceMember);
                    if (v == null)
                    {
                        continue;
                    }

                    try
                    {
                        object j = r.Convert(v);
                        XE.H(Target, r.TargetMember, j);
                    } catch (Exception e)
                    {
                        // Wraps any conversion failure so that the message names the source member
                        // and the offending value alongside the inner message.
                        throw new IO(LN.H(8420), r.SourceMember, v, e.Message);
                    }
                }
            }
        }
        public abstract class OptionConverter
        {
            public string ValueName;
            public string SourceMember;
            public string TargetMember;
            public string Tag;

            public abstract object Convert(string value);

            public OptionConverter(string sourceMember, string targetMember)
            {
                SourceMember = sourceMember;
                TargetMember = targetMember;
            }

            /// <summary>
            /// Both member names must resolve on the target through ZG.XX. Because ValidateAll runs
            /// before parsing, a bad member name stops the program at startup instead of during
            /// conversion.
            /// </summary>
            public virtual void Validate(object target)
            {
                if (ZG.XX(target, SourceMember) == null)
                {
                    throw new IO(LN.H(8153), SourceMember, target.GetType());
                }

                if (ZG.XX(target, TargetMember) == null)
                {
                    throw new IO(LN.H(8283), TargetMember, target.GetType());
                }
            }
        }
    }
}
