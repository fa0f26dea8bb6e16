using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using Xunit;

namespace SQLDataProfiler.Tests
{
    /// <summary>
    /// Methods of the program's own source, compiled and run here as they are written. The program is a
    /// WPF application for .NET Framework, so only methods that use nothing but the base library are taken.
    /// </summary>
    internal static class ExtractedMembers
    {
        /// <summary>
        /// The program's source files and SQL scripts are read as text from here beside the test
        /// binaries.
        /// </summary>
        private static readonly string Folder = Path.Combine(AppContext.BaseDirectory, "Scripts");

        /// <summary>
        /// The named method of the first class in the source file.
        /// </summary>
        public static MethodDeclarationSyntax Method(string fileName, string methodName)
        {
            // Only the first class of the file is searched; Single throws when the method is
            // missing or overloaded, failing the test.
            return CSharpSyntaxTree.ParseText(File.ReadAllText(Path.Combine(Folder, fileName))).GetRoot()
                .DescendantNodes().OfType<ClassDeclarationSyntax>().First()
                .Members.OfType<MethodDeclarationSyntax>().Single(method => method.Identifier.Text == methodName);
        }

        /// <summary>
        /// Compiles the members into the class NordaRa.Models.Extracted, beside the program's ProfilingStatus.
        /// </summary>
        public static Type Compile(params string[] members)
        {
            // The namespace is NordaRa.Models so that extracted code naming ProfilingStatus
            // resolves it unqualified.
            string source = "using System; using System.Globalization; using System.Numerics;"
                + " namespace NordaRa.Models { public class Extracted { " + string.Concat(members) + " } }";
            CSharpCompilation compilation = CSharpCompilation.Create("Extracted",
                new[] { CSharpSyntaxTree.ParseText(source), CSharpSyntaxTree.ParseText(File.ReadAllText(Path.Combine(Folder, "ProfilingStatus.cs.txt"))) },
                ((string)AppContext.GetData("TRUSTED_PLATFORM_ASSEMBLIES")).Split(Path.PathSeparator).Select(path => MetadataReference.CreateFromFile(path)),
                new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary));
            using (MemoryStream assembly = new MemoryStream())
            {
                var result = compilation.Emit(assembly);
                // Listing the error texts makes a failure show the compiler errors; warnings are
                // ignored.
                Assert.Empty(result.Diagnostics.Where(diagnostic => diagnostic.Severity == DiagnosticSeverity.Error).Select(diagnostic => diagnostic.ToString()));
                return Assembly.Load(assembly.ToArray()).GetType("NordaRa.Models.Extracted");
            }
        }

        /// <summary>
        /// Calls a method of the compiled class, on a new instance where the method is not static.
        /// </summary>
        public static object Call(Type extracted, string methodName, params object[] arguments)
        {
            MethodInfo method = extracted.GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance);
            // An exception thrown by the method arrives wrapped in TargetInvocationException.
            return method.Invoke(method.IsStatic ? null : Activator.CreateInstance(extracted), arguments);
        }
    }
}
