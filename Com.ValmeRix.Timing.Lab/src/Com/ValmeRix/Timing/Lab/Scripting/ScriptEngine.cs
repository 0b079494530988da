/*
 * Compiles Visual Basic source and runs its static Main. Run wraps the code and imports in
 * GHK.VB_Template under the type name Script, and Execute then compiles the result, finds that
 * type and invokes Main. The other members list callable methods and build literals to embed in
 * such source.
 */
namespace Com.ValmeRix.Timing.Lab.Scripting {
    using A;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.CodeDom.Compiler;
    using System.Reflection;

    public static class ScriptEngine {
        /// <summary>
        /// Uses CompilerVersion v3.5 with GenerateInMemory false, so the assembly is written to a
        /// file. The references are every assembly that EMK's assembly references, as name plus
        /// .dll, except mscorlib and DHK.CHK, followed by DHK.HZ. Warnings alone don't throw; any
        /// error does.
        /// </summary>
        public static Assembly Compile(string source) {
            UMK.IZ("Code Compile");
            var provider = new Microsoft.VisualBasic.VBCodeProvider(new Dictionary<string, string> { { "CompilerVersion", "v3.5" } });
            var parameters = new CompilerParameters();
            parameters.GenerateInMemory = false;

            var assembly = typeof(EMK).Assembly;
            var excluded = new string[] { "mscorlib", Com.ValmeRix.Timing.Misc.DHK.CHK };
            var additional = new string[] { Com.ValmeRix.Timing.Misc.DHK.HZ };
            foreach (var reference in assembly.GetReferencedAssemblies()) {
                if (!excluded.Contains(reference.Name)) {
                    string file = reference.Name + ".dll";
                    int index = parameters.ReferencedAssemblies.Add(file);
                }
            }
            foreach (var file in additional) {
                int index = parameters.ReferencedAssemblies.Add(file + ".dll");
            }
            var results = provider.CompileAssemblyFromSource(parameters, source);
            if (results.Errors.HasErrors) {
                throw new Exception("Compiler error(s): " + QGL.LZ(results.Errors, Environment.NewLine));
            } else {
                return results.CompiledAssembly;
            }
        }

        public static void Run(IEnumerable<string> imports, string code) {
            const string typeName = "Script";
            code = BuildSource(imports, typeName, code);
            Execute(typeName, code);
        }

        public static void Execute(string typeName, string code) {
            var assembly = Compile(code);
            var type = assembly.GetType(typeName, true);
            var method = type.GetMethod("Main");
            UMK.IZ("Code Execute");
            // Main is invoked with no target and no arguments, so it must be static and
            // parameterless; its result is discarded.
            var result = method.Invoke(null, null);
        }

        /// <summary>
        /// A null imports sequence is skipped. The placeholders QDK, BDK and GS are replaced, in
        /// that order, by the type name, the code and the imports text.
        /// </summary>
        public static string BuildSource(IEnumerable<string> imports, string typeName, string code) {
            var builder = new MGL();
            if (imports != null) {
                foreach (var item in imports) {
                    string name = item;
                    builder.GZ("Imports {0}\n", name);
                }
            }
            string source = GHK.VB_Template.Replace(Wordy.QDK, typeName).Replace(Wordy.BDK, code).Replace(Wordy.GS, builder.ToString());
            return source;
        }

        /// <summary>
        /// Lazily yields public static methods. A null attributeType matches all of them; otherwise
        /// the attribute type must match exactly, so derived attribute types don't count.
        /// </summary>
        public static IEnumerable<LCK> GetScriptMethods(Type attributeType, Type type) {
            foreach (var method in type.GetMethods().Where(X => X.IsPublic && X.IsStatic && (attributeType == null || X.CustomAttributes.Any(Y => Y.AttributeType == attributeType)))) {
                yield return new LCK(method);
            }
        }

        /// <summary>
        /// Doubles embedded quotes, so say "hi" becomes "say ""hi""".
        /// </summary>
        public static string Quote(string text) {
            string quote = "\"";
            return quote + text.Replace(quote, quote + quote) + quote;
        }

        /// <summary>
        /// Tests the exact runtime type in order. Booleans come out lowercase, and an enum is
        /// written as its type's simple name, ".@" and its member name.
        /// </summary>
        public static string ToLiteral(object value) {
            if (value == null) {
                return "null";
            } else if (value.GetType() == typeof(string)) {
                return Quote((string)value);
            } else if (value.GetType() == typeof(bool)) {
                return (bool)value ? "true" : "false";
            } else if (value.GetType().IsEnum) {
                return value.GetType().Name + ".@" + value.ToString();
            } else if (value.GetType() == typeof(UInt32)) {
                // The UI suffix keeps a UInt32 literal typed as unsigned; other numeric types rely
                // on their default ToString form.
                return value.ToString() + "UI";
            } else {
                return value.ToString();
            }
        }
    }
}
