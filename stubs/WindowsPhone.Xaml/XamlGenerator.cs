// Stand-in for the phone SDK's XAML build step (XamlInfoBuildTask): for each .xaml handed in as an
// additional file, writes the partial class part of its x:Class, in the shape the SDK wrote it:
// an internal field per x:Name, typed by its element, and InitializeComponent(), which loads the
// .xaml through Application.LoadComponent and fills the fields through FindName.
//
// A part is written only for an x:Class whose code-behind is compiled: a partial class of that
// name declared in the project's sources, not yet holding InitializeComponent (a part committed
// beside the .xaml, or written by hand, is kept and nothing is written).
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp.Syntax;

namespace WindowsPhone.Xaml
{
    [Generator(LanguageNames.CSharp)]
    public sealed class XamlGenerator : IIncrementalGenerator
    {
        private const string PresentationNamespace = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        private const string XamlNamespace = "http://schemas.microsoft.com/winfx/2006/xaml";
        private const string PlainPanel = "System.Windows.Controls.Grid";

        /// <summary>The CLR namespaces the default XML namespace stands for (as the loader reads them).</summary>
        private static readonly string[] DefaultClrNamespaces =
        {
            "System.Windows.Controls", "System.Windows.Controls.Primitives", "System.Windows.Shapes", "System.Windows.Documents",
            "System.Windows.Media", "System.Windows.Media.Animation", "System.Windows.Media.Imaging", "System.Windows",
            "System.Windows.Data", "System.Windows.Input", "System.Windows.Navigation",
        };

        /// <summary>Elements whose content is built later (templates): their names are not fields.</summary>
        private static readonly HashSet<string> Templates = new HashSet<string> { "DataTemplate", "ControlTemplate", "ItemsPanelTemplate", "HierarchicalDataTemplate" };

        private static readonly DiagnosticDescriptor BadXaml = new DiagnosticDescriptor(
            "WPXAML001", "XAML not read", "{0} could not be read: {1}", "XAML", DiagnosticSeverity.Warning, true);

        private sealed class XamlFile
        {
            public string Path;
            public string RelativePath;
            public string Text;
        }

        public void Initialize(IncrementalGeneratorInitializationContext context)
        {
            var files = context.AdditionalTextsProvider
                .Where(f => f.Path.EndsWith(".xaml", StringComparison.OrdinalIgnoreCase))
                .Combine(context.AnalyzerConfigOptionsProvider)
                .Select((pair, cancellation) =>
                {
                    string relative;
                    if (!pair.Right.GetOptions(pair.Left).TryGetValue("build_metadata.AdditionalFiles.XamlPath", out relative) || string.IsNullOrEmpty(relative))
                    {
                        relative = System.IO.Path.GetFileName(pair.Left.Path);
                    }
                    var text = pair.Left.GetText(cancellation);
                    return new XamlFile { Path = pair.Left.Path, RelativePath = relative.Replace('\\', '/'), Text = text == null ? null : text.ToString() };
                });
            context.RegisterSourceOutput(files.Collect().Combine(context.CompilationProvider), (output, pair) => Generate(output, pair.Left, pair.Right));
        }

        private static void Generate(SourceProductionContext output, ImmutableArray<XamlFile> files, Compilation compilation)
        {
            var hints = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (var file in files.OrderBy(f => f.RelativePath, StringComparer.Ordinal))
            {
                if (file.Text == null) continue;
                XDocument xaml;
                try
                {
                    xaml = XDocument.Parse(file.Text);
                }
                catch (Exception e)
                {
                    output.ReportDiagnostic(Diagnostic.Create(BadXaml, Location.None, file.RelativePath, e.Message));
                    continue;
                }
                string source = Part(xaml, file, compilation);
                if (source == null) continue;
                string hint = new string(file.RelativePath.Select(c => char.IsLetterOrDigit(c) || c == '_' || c == '.' ? c : '_').ToArray()) + ".g.cs";
                while (!hints.Add(hint)) hint = "_" + hint;
                output.AddSource(hint, source);
            }
        }

        /// <summary>The class part for one .xaml, or null when none is to be written.</summary>
        private static string Part(XDocument xaml, XamlFile file, Compilation compilation)
        {
            var classAttribute = xaml.Root.Attribute(XName.Get("Class", XamlNamespace));
            if (classAttribute == null) return null;
            string className = classAttribute.Value.Trim();
            var symbol = compilation.GetTypeByMetadataName(className);
            if (symbol == null || symbol.DeclaringSyntaxReferences.Length == 0) return null;
            bool allPartial = symbol.DeclaringSyntaxReferences.All(r =>
            {
                var declaration = r.GetSyntax() as TypeDeclarationSyntax;
                return declaration != null && declaration.Modifiers.Any(m => m.ValueText == "partial");
            });
            if (!allPartial || symbol.GetMembers("InitializeComponent").Length > 0) return null;

            bool hasFindName = false;
            for (var t = symbol.BaseType; t != null; t = t.BaseType)
            {
                if (t.ToDisplayString() == "System.Windows.FrameworkElement") hasFindName = true;
            }

            var fields = new List<KeyValuePair<string, string>>();
            if (hasFindName)
            {
                var seen = new HashSet<string>();
                foreach (var element in NamedElements(xaml.Root))
                {
                    var attribute = element.Attribute(XName.Get("Name", XamlNamespace)) ?? element.Attribute("Name");
                    string name = attribute.Value.Trim();
                    if (name.Length == 0 || !seen.Add(name) || symbol.GetMembers(name).Length > 0) continue;
                    var type = ResolveType(element.Name, compilation);
                    fields.Add(new KeyValuePair<string, string>(name, type == null ? PlainPanel : type.ToDisplayString()));
                }
            }

            var rootType = ResolveType(xaml.Root.Name, compilation);
            string baseClause = rootType != null && SymbolEqualityComparer.Default.Equals(rootType, symbol.BaseType) ? " : " + rootType.ToDisplayString() : "";
            string accessibility = symbol.DeclaredAccessibility == Accessibility.Public ? "public " : symbol.DeclaredAccessibility == Accessibility.Internal ? "internal " : "";
            int dot = className.LastIndexOf('.');
            string ns = dot < 0 ? null : className.Substring(0, dot);
            string shortName = className.Substring(dot + 1);
            string uri = "/" + compilation.AssemblyName + ";component/" + file.RelativePath;
            string indent = ns == null ? "" : "    ";

            var s = new StringBuilder();
            s.Append("#pragma warning disable 1591\n\n");
            if (ns != null) s.Append("namespace ").Append(ns).Append(" {\n    \n    \n");
            s.Append(indent).Append("/// <summary>\n").Append(indent).Append("/// ").Append(shortName).Append("\n").Append(indent).Append("/// </summary>\n");
            s.Append(indent).Append(accessibility).Append("partial class ").Append(shortName).Append(baseClause).Append(" {\n");
            foreach (var field in fields)
            {
                s.Append(indent).Append("    \n");
                s.Append(indent).Append("    /// <summary>\n").Append(indent).Append("    /// ").Append(field.Key).Append("\n").Append(indent).Append("    /// </summary>\n");
                s.Append(indent).Append("    internal ").Append(field.Value).Append(' ').Append(field.Key).Append(";\n");
            }
            s.Append(indent).Append("    \n");
            s.Append(indent).Append("    private bool _contentLoaded;\n");
            s.Append(indent).Append("    \n");
            s.Append(indent).Append("    /// <summary>\n").Append(indent).Append("    /// InitializeComponent\n").Append(indent).Append("    /// </summary>\n");
            s.Append(indent).Append("    [System.Diagnostics.DebuggerNonUserCodeAttribute()]\n");
            s.Append(indent).Append("    [System.CodeDom.Compiler.GeneratedCodeAttribute(\"WindowsPhone.Xaml\", \"1.0.0.0\")]\n");
            s.Append(indent).Append("    public void InitializeComponent() {\n");
            s.Append(indent).Append("        if (_contentLoaded) {\n");
            s.Append(indent).Append("            return;\n");
            s.Append(indent).Append("        }\n");
            s.Append(indent).Append("        _contentLoaded = true;\n");
            s.Append(indent).Append("        System.Windows.Application.LoadComponent(this, new System.Uri(\"").Append(uri).Append("\", System.UriKind.Relative));\n");
            foreach (var field in fields)
            {
                s.Append(indent).Append("        this.").Append(field.Key).Append(" = ((").Append(field.Value).Append(")(this.FindName(\"").Append(field.Key).Append("\")));\n");
            }
            s.Append(indent).Append("    }\n");
            s.Append(indent).Append("}\n");
            if (ns != null) s.Append("}\n");
            s.Append("\n#pragma warning restore 1591\n");
            return s.ToString();
        }

        /// <summary>The elements carrying x:Name (or Name), outside templates, in document order.</summary>
        private static IEnumerable<XElement> NamedElements(XElement root)
        {
            foreach (var child in root.Elements())
            {
                if (Templates.Contains(child.Name.LocalName)) continue;
                bool propertyElement = child.Name.LocalName.Contains(".");
                if (!propertyElement && (child.Attribute(XName.Get("Name", XamlNamespace)) != null || child.Attribute("Name") != null)) yield return child;
                foreach (var named in NamedElements(child)) yield return named;
            }
        }

        /// <summary>The type an element names: the default XML namespace stands for the System.Windows
        /// namespaces, clr-namespace:X;assembly=Y for X; null when the compilation has no such type
        /// (the loader then makes a plain Grid). An inaccessible type gives its nearest accessible base.</summary>
        private static INamedTypeSymbol ResolveType(XName name, Compilation compilation)
        {
            string ns = name.NamespaceName;
            IEnumerable<string> candidates;
            if (ns == PresentationNamespace || ns.Length == 0)
            {
                candidates = DefaultClrNamespaces.Select(n => n + "." + name.LocalName);
            }
            else if (ns.StartsWith("clr-namespace:", StringComparison.Ordinal))
            {
                string clrNamespace = ns.Substring("clr-namespace:".Length);
                int semicolon = clrNamespace.IndexOf(';');
                if (semicolon >= 0) clrNamespace = clrNamespace.Substring(0, semicolon);
                candidates = new[] { clrNamespace + "." + name.LocalName };
            }
            else
            {
                return null;
            }
            foreach (var candidate in candidates)
            {
                var type = compilation.GetTypeByMetadataName(candidate);
                if (type == null) continue;
                while (type != null && !compilation.IsSymbolAccessibleWithin(type, compilation.Assembly)) type = type.BaseType;
                return type;
            }
            return null;
        }
    }
}
