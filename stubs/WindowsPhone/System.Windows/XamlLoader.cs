// Stand-in for the phone's XAML parser (behind Application.LoadComponent and DataTemplate.LoadContent):
// reads a .xaml embedded in an assembly, creates its elements with this stand-in's types (an
// element of no known type becomes a plain Grid), sets the attribute values that convert plainly,
// hooks event attributes to the component's handlers, fills content, children, items and property
// elements, and registers x:Name for FindName. Bindings are kept on their elements as written;
// other markup extensions ({StaticResource}, {TemplateBinding}...), styles and templates are kept
// as written, not evaluated.
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Xml.Linq;

namespace System.Windows
{
    internal static class XamlLoader
    {
        internal const string PresentationNamespace = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        internal const string XamlNamespace = "http://schemas.microsoft.com/winfx/2006/xaml";

        /// <summary>The CLR namespaces the default XML namespace stands for.</summary>
        private static readonly string[] DefaultClrNamespaces =
        {
            "System.Windows.Controls", "System.Windows.Controls.Primitives", "System.Windows.Shapes", "System.Windows.Documents",
            "System.Windows.Media", "System.Windows.Media.Animation", "System.Windows.Media.Imaging", "System.Windows",
            "System.Windows.Data", "System.Windows.Input", "System.Windows.Navigation",
        };

        private static readonly ConcurrentDictionary<string, Type> TypeCache = new ConcurrentDictionary<string, Type>();

        private sealed class Context
        {
            public object Component;
            public FrameworkElement Scope;
            public Dictionary<string, object> Names;
        }

        #region Finding the .xaml

        /// <summary>"/Assembly;component/Folder/Page.xaml" gives "Folder/Page.xaml" and the assembly's name.</summary>
        internal static string SplitPackPath(string path, out string assemblyName)
        {
            assemblyName = null;
            const string marker = ";component/";
            int at = path.IndexOf(marker, StringComparison.OrdinalIgnoreCase);
            if (at < 0) return path.TrimStart('/');
            assemblyName = path.Substring(0, at).TrimStart('/');
            return path.Substring(at + marker.Length);
        }

        /// <summary>The assemblies to look in: the one named, else the given one, the app's, the entry
        /// assembly and those they reference, then every assembly loaded.</summary>
        internal static IEnumerable<Assembly> CandidateAssemblies(string assemblyName, Assembly preferred)
        {
            var seen = new HashSet<Assembly>();
            var list = new List<Assembly>();
            Action<Assembly> add = a => { if (a != null && !a.IsDynamic && seen.Add(a)) list.Add(a); };
            if (!string.IsNullOrEmpty(assemblyName))
            {
                add(AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => string.Equals(a.GetName().Name, assemblyName, StringComparison.OrdinalIgnoreCase)));
                try { add(Assembly.Load(new AssemblyName(assemblyName))); } catch (Exception) { }
            }
            add(preferred);
            var roots = new List<Assembly>();
            if (Application.Current != null) roots.Add(Application.Current.GetType().Assembly);
            if (Assembly.GetEntryAssembly() != null) roots.Add(Assembly.GetEntryAssembly());
            foreach (var root in roots)
            {
                add(root);
                foreach (var reference in root.GetReferencedAssemblies())
                {
                    try { add(Assembly.Load(reference)); } catch (Exception) { }
                }
            }
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies()) add(assembly);
            return list;
        }

        /// <summary>The embedded resource of the assembly whose file name is the path's, ignoring case
        /// (the one whose whole path matches first, if several share the name).</summary>
        internal static string FindResourceName(Assembly assembly, string path)
        {
            string fileName = path.Substring(path.LastIndexOf('/') + 1);
            string[] names;
            try { names = assembly.GetManifestResourceNames(); } catch (Exception) { return null; }
            var matches = names.Where(n => string.Equals(n.Substring(Math.Max(n.LastIndexOf('/'), n.LastIndexOf('\\')) + 1), fileName, StringComparison.OrdinalIgnoreCase)).ToList();
            string normalized = path.TrimStart('/').Replace('\\', '/');
            // When no resource's path ends with the path asked for, any resource that only shares
            // the file name is taken, so asking for Page.xaml can load Views/Page.xaml or a file
            // from another assembly; the phone's loader looks only at the exact path inside the
            // named assembly.
            return matches.FirstOrDefault(n => n.Replace('\\', '/').EndsWith(normalized, StringComparison.OrdinalIgnoreCase)) ?? matches.FirstOrDefault();
        }

        /// <summary>The .xaml a page URI names ("/Assembly;component/Folder/Page.xaml?query" or
        /// "/Page.xaml"), with the assembly it is embedded in; null when none is found.</summary>
        internal static XDocument FindXaml(Uri uri, Assembly preferred, out Assembly foundIn)
        {
            string path = uri.IsAbsoluteUri ? uri.AbsolutePath : uri.OriginalString;
            int query = path.IndexOf('?');
            if (query >= 0) path = path.Substring(0, query);
            string assemblyName;
            path = SplitPackPath(Uri.UnescapeDataString(path), out assemblyName);
            foreach (var assembly in CandidateAssemblies(assemblyName, preferred))
            {
                string name = FindResourceName(assembly, path);
                if (name == null) continue;
                foundIn = assembly;
                using (var stream = assembly.GetManifestResourceStream(name))
                {
                    return XDocument.Load(stream);
                }
            }
            foundIn = null;
            return null;
        }

        /// <summary>The class a .xaml's x:Class names.</summary>
        internal static Type FindClass(XDocument xaml, Assembly foundIn)
        {
            var attribute = xaml.Root.Attribute(XName.Get("Class", XamlNamespace));
            if (attribute == null) return null;
            return CandidateAssemblies(null, foundIn).Select(a => a.GetType(attribute.Value, false)).FirstOrDefault(t => t != null);
        }

        #endregion

        #region Loading

        internal static void Load(object component, Uri uri)
        {
            Assembly foundIn;
            var xaml = FindXaml(uri, component.GetType().Assembly, out foundIn);
            if (xaml == null) throw new IOException("No .xaml embedded for " + uri.OriginalString);
            var scope = component as FrameworkElement;
            var context = new Context { Component = component, Scope = scope, Names = new Dictionary<string, object>() };
            if (scope != null) scope.NameScope = context.Names;
            Fill(component, xaml.Root, context);
        }

        /// <summary>Builds one element (a template's content) whose handlers are the component's.</summary>
        internal static object Build(XElement element, object component)
        {
            var scope = new Grid();
            var context = new Context { Component = component ?? scope, Scope = null, Names = new Dictionary<string, object>() };
            var built = Create(element, context);
            var root = built as FrameworkElement;
            if (root != null) root.NameScope = context.Names;
            return built;
        }

        private static object Create(XElement element, Context context)
        {
            Type type = ResolveType(element.Name, context);
            string text = string.Concat(element.Nodes().OfType<XText>().Select(t => t.Value)).Trim();
            if (type != null && (type.IsValueType || type == typeof(string)) && !element.HasElements)
            {
                try { return ConvertText(text, type); } catch (Exception) { }
            }
            if (type != null && typeof(FrameworkTemplate).IsAssignableFrom(type))
            {
                var template = (FrameworkTemplate)Activator.CreateInstance(type);
                template.Xaml = element;
                template.Component = context.Component;
                return template;
            }
            object created = null;
            if (type != null && !type.IsAbstract)
            {
                try
                {
                    created = Activator.CreateInstance(type, true);
                }
                catch (Exception e)
                {
                    // A type that can't be created is only logged and then stands as a Grid, while
                    // the phone's parser stops with a XamlParseException.
                    Console.Error.WriteLine("XAML: could not create " + type.FullName + ": " + (e.InnerException ?? e).Message);
                }
            }
            if (created == null) created = new Grid();
            Fill(created, element, context);
            return created;
        }

        private static void Fill(object target, XElement element, Context context)
        {
            if (target is FrameworkElement && target != context.Component && context.Scope != null)
            {
                ((FrameworkElement)target).NameScopeOwner = context.Scope;
            }
            var timeline = target as Timeline;
            if (timeline != null) timeline.Scope = context.Scope;

            foreach (var attribute in element.Attributes())
            {
                if (attribute.IsNamespaceDeclaration) continue;
                string ns = attribute.Name.NamespaceName;
                string name = attribute.Name.LocalName;
                if (ns == XamlNamespace)
                {
                    if (name == "Name") SetName(target, attribute.Value, context);
                    continue;
                }
                if (ns == "http://schemas.openxmlformats.org/markup-compatibility/2006" || ns == "http://schemas.microsoft.com/expression/blend/2008") continue;
                try
                {
                    if (name.Contains('.')) SetAttached(target, ns.Length == 0 ? element.Name.NamespaceName : ns, name, attribute.Value, element, context);
                    else if (name == "Name") SetName(target, attribute.Value, context);
                    else SetMember(target, name, attribute.Value, element, context);
                }
                catch (Exception e)
                {
                    // A failing attribute is logged and skipped, and loading goes on; the phone's
                    // parser throws XamlParseException for a value it can't convert or a member it
                    // can't set.
                    Console.Error.WriteLine("XAML: " + element.Name.LocalName + "." + name + "=\"" + attribute.Value + "\": " + (e.InnerException ?? e).Message);
                }
            }

            var style = target as Style;
            if (style != null)
            {
                var setters = element.Elements().Where(e => e.Name.LocalName == "Setter")
                    .Concat(element.Elements().Where(e => e.Name.LocalName == "Style.Setters").Elements());
                foreach (var setter in setters)
                {
                    style.Setters.Add(MakeSetter(setter, style.TargetType, context));
                }
                return;
            }

            var nodes = element.Nodes().Where(n => n is XElement || n is XText).ToList();
            for (int i = 0; i < nodes.Count; i++)
            {
                var textNode = nodes[i] as XText;
                if (textNode != null)
                {
                    // white space runs become one space, and go at the content's start and end
                    string text = Regex.Replace(textNode.Value, @"\s+", " ");
                    if (i == 0) text = text.TrimStart();
                    if (i == nodes.Count - 1) text = text.TrimEnd();
                    if (text.Trim().Length > 0) AddText(target, text);
                    continue;
                }
                var child = (XElement)nodes[i];
                try
                {
                    if (child.Name.LocalName.Contains('.')) FillPropertyElement(target, child, context);
                    else AddContent(target, Create(child, context), child);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("XAML: <" + child.Name.LocalName + "> in <" + element.Name.LocalName + ">: " + (e.InnerException ?? e).Message);
                }
            }
        }

        private static Setter MakeSetter(XElement element, Type targetType, Context context)
        {
            var setter = new Setter();
            var property = element.Attribute("Property");
            if (property != null)
            {
                setter.PropertyName = property.Value;
                var field = targetType == null ? null : targetType.GetField(property.Value + "Property", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
                if (field != null) setter.Property = field.GetValue(null) as DependencyProperty;
            }
            var value = element.Attribute("Value");
            if (value != null) setter.Value = value.Value;
            var valueElement = element.Elements().FirstOrDefault(e => e.Name.LocalName == "Setter.Value");
            if (valueElement != null && valueElement.Elements().Any()) setter.Value = Create(valueElement.Elements().First(), context);
            return setter;
        }

        private static void SetName(object target, string name, Context context)
        {
            var property = target.GetType().GetProperty("Name", BindingFlags.Public | BindingFlags.Instance);
            if (property != null && property.CanWrite && property.PropertyType == typeof(string)) property.SetValue(target, name, null);
            // A repeated x:Name silently replaces the earlier entry; the phone's parser rejects a
            // duplicate name within one namescope with an exception.
            context.Names[name] = target;
        }

        private static void SetMember(object target, string name, string value, XElement element, Context context)
        {
            var type = target.GetType();
            var ev = type.GetEvent(name, BindingFlags.Public | BindingFlags.Instance);
            if (ev != null)
            {
                HookEvent(target, ev, value, context);
                return;
            }
            var property = FindProperty(type, name);
            if (IsMarkupExtension(value))
            {
                KeepMarkup(target, name, value);
                return;
            }
            if (property != null && property.CanWrite && property.GetSetMethod() != null)
            {
                property.SetValue(target, ConvertText(value, property.PropertyType, element), null);
                return;
            }
            // An attribute that names no event, property or dependency property falls through and
            // is ignored here, whereas the phone's parser throws XamlParseException for an unknown
            // member.
            var field = type.GetField(name + "Property", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
            if (field != null && target is DependencyObject)
            {
                var dp = (DependencyProperty)field.GetValue(null);
                ((DependencyObject)target).SetValue(dp, ConvertText(value, dp.PropertyType, element));
            }
        }

        private static PropertyInfo FindProperty(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var property = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (property != null) return property;
            }
            return null;
        }

        /// <summary>"Owner.Property" attributes: the owner's static SetProperty(element, value).</summary>
        private static void SetAttached(object target, string ns, string name, string value, XElement element, Context context)
        {
            int dot = name.LastIndexOf('.');
            var owner = ResolveType(XName.Get(name.Substring(0, dot), ns), context);
            string property = name.Substring(dot + 1);
            // An attached property whose owner type or static setter is not found is dropped
            // without notice here; the phone's parser reports it as a XamlParseException.
            if (owner == null) return;
            if (owner.IsInstanceOfType(target) && FindProperty(target.GetType(), property) != null)
            {
                SetMember(target, property, value, element, context);
                return;
            }
            var setter = FindStaticSetter(owner, property, target);
            if (setter == null) return;
            if (IsMarkupExtension(value))
            {
                KeepMarkup(target, name, value);
                return;
            }
            setter.Invoke(null, new[] { target, ConvertText(value, setter.GetParameters()[1].ParameterType, element) });
        }

        private static MethodInfo FindStaticSetter(Type owner, string property, object target)
        {
            return owner.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy)
                .FirstOrDefault(m => m.Name == "Set" + property && m.GetParameters().Length == 2 && m.GetParameters()[0].ParameterType.IsInstanceOfType(target));
        }

        private static void FillPropertyElement(object target, XElement element, Context context)
        {
            string name = element.Name.LocalName;
            int dot = name.LastIndexOf('.');
            string propertyName = name.Substring(dot + 1);
            var owner = ResolveType(XName.Get(name.Substring(0, dot), element.Name.NamespaceName), context);
            var values = element.Elements().Select(e => new KeyValuePair<XElement, object>(e, Create(e, context))).ToList();
            string text = string.Concat(element.Nodes().OfType<XText>().Select(t => t.Value)).Trim();

            var property = FindProperty(target.GetType(), propertyName);
            if (property != null)
            {
                object current = property.CanRead ? property.GetValue(target, null) : null;
                var dictionary = current as ResourceDictionary;
                if (dictionary != null)
                {
                    foreach (var pair in values) AddResource(dictionary, pair.Key, pair.Value);
                    return;
                }
                if (values.Count == 1 && property.CanWrite && property.GetSetMethod() != null && (property.PropertyType.IsInstanceOfType(values[0].Value) || current == null))
                {
                    if (property.PropertyType.IsInstanceOfType(values[0].Value)) property.SetValue(target, values[0].Value, null);
                    return;
                }
                var list = current as IList;
                if (list != null)
                {
                    foreach (var pair in values) AddToList(list, pair.Value);
                    return;
                }
                if (values.Count == 0 && text.Length > 0 && property.CanWrite) property.SetValue(target, ConvertText(text, property.PropertyType, element), null);
                return;
            }
            if (owner == null) return;
            var setter = FindStaticSetter(owner, propertyName, target);
            if (setter != null && values.Count == 1 && setter.GetParameters()[1].ParameterType.IsInstanceOfType(values[0].Value))
            {
                setter.Invoke(null, new[] { target, values[0].Value });
                return;
            }
            var getter = owner.GetMethod("Get" + propertyName, BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
            if (getter != null && getter.GetParameters().Length == 1 && getter.GetParameters()[0].ParameterType.IsInstanceOfType(target))
            {
                var list = getter.Invoke(null, new[] { target }) as IList;
                if (list != null) foreach (var pair in values) AddToList(list, pair.Value);
            }
        }

        private static void AddResource(ResourceDictionary dictionary, XElement element, object value)
        {
            var key = element.Attribute(XName.Get("Key", XamlNamespace)) ?? element.Attribute(XName.Get("Name", XamlNamespace));
            if (key != null) dictionary[key.Value] = value;
            else if (value is Style && ((Style)value).TargetType != null) dictionary[((Style)value).TargetType] = value;
            else if (value is ResourceDictionary) dictionary.MergedDictionaries.Add((ResourceDictionary)value);
        }

        private static void AddToList(IList list, object value)
        {
            try
            {
                list.Add(value);
            }
            catch (ArgumentException)
            {
                // an element of no known type that this list can't hold (a plain Grid standing for it)
            }
            catch (InvalidCastException)
            {
            }
        }

        /// <summary>A child element goes into its parent's content property (Children, Items, Content,
        /// Child, Inlines, Buttons...), or into the parent itself when that is a list or dictionary.</summary>
        private static void AddContent(object parent, object child, XElement childElement)
        {
            var dictionary = parent as ResourceDictionary;
            if (dictionary != null)
            {
                AddResource(dictionary, childElement, child);
                return;
            }
            var attribute = (ContentPropertyAttribute)Attribute.GetCustomAttribute(parent.GetType(), typeof(ContentPropertyAttribute), true);
            if (attribute != null)
            {
                var property = FindProperty(parent.GetType(), attribute.Name);
                object current = property.GetValue(parent, null);
                var list = current as IList;
                if (list != null && !(child is IList && property.PropertyType.IsInstanceOfType(child)))
                {
                    AddToList(list, child);
                    return;
                }
                if (property.CanWrite && property.PropertyType.IsInstanceOfType(child)) property.SetValue(parent, child, null);
                return;
            }
            var parentList = parent as IList;
            if (parentList != null) AddToList(parentList, child);
        }

        private static void AddText(object target, string text)
        {
            var attribute = (ContentPropertyAttribute)Attribute.GetCustomAttribute(target.GetType(), typeof(ContentPropertyAttribute), true);
            if (attribute == null) return;
            var property = FindProperty(target.GetType(), attribute.Name);
            var inlines = property.GetValue(target, null) as System.Windows.Documents.InlineCollection;
            if (inlines != null) inlines.Add(new System.Windows.Documents.Run { Text = text });
            else if (property.CanWrite && (property.PropertyType == typeof(string) || property.PropertyType == typeof(object))) property.SetValue(target, text, null);
        }

        #endregion

        #region Events

        /// <summary>Hooks the component's method of that name (any accessibility, its own or a base
        /// class's) to the event.</summary>
        private static void HookEvent(object target, EventInfo ev, string handlerName, Context context)
        {
            for (var type = context.Component.GetType(); type != null; type = type.BaseType)
            {
                foreach (var method in type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    if (method.Name != handlerName) continue;
                    var handler = Delegate.CreateDelegate(ev.EventHandlerType, context.Component, method, false);
                    if (handler == null) continue;
                    ev.AddEventHandler(target, handler);
                    return;
                }
            }
            // A missing handler is only logged here; on the phone the parser throws
            // XamlParseException when an event names no method of the component.
            Console.Error.WriteLine("XAML: no handler " + handlerName + " on " + context.Component.GetType().FullName + " for " + ev.Name);
        }

        #endregion

        #region Markup extensions

        private static bool IsMarkupExtension(string value)
        {
            return value.StartsWith("{") && !value.StartsWith("{}");
        }

        /// <summary>A {Binding ...} becomes a Binding kept on the element; other extensions are kept as written.</summary>
        private static void KeepMarkup(object target, string propertyName, string value)
        {
            var dependencyObject = target as DependencyObject;
            if (dependencyObject == null) return;
            string inner = value.Substring(1, value.Length - 2).Trim();
            string kind = inner.Split(new[] { ' ', ',' }, 2)[0];
            if (kind == "Binding")
            {
                dependencyObject.KeepBinding(propertyName, ParseBinding(inner.Substring(kind.Length)));
            }
            else
            {
                dependencyObject.WrittenValues[propertyName] = value;
            }
        }

        private static Binding ParseBinding(string arguments)
        {
            var binding = new Binding();
            foreach (var argument in SplitArguments(arguments))
            {
                int equals = argument.IndexOf('=');
                if (equals < 0 || argument.StartsWith("{"))
                {
                    binding.Path = new PropertyPath(argument);
                    continue;
                }
                string key = argument.Substring(0, equals).Trim();
                string text = argument.Substring(equals + 1).Trim();
                // Only these keys are read, so Converter, RelativeSource, ValidatesOnExceptions,
                // NotifyOnValidationError and any other key are dropped, and a Source written as a
                // markup extension becomes null; the phone's parser sets all of them on the
                // Binding.
                switch (key)
                {
                    case "Path": binding.Path = new PropertyPath(text); break;
                    case "Mode": binding.Mode = (BindingMode)Enum.Parse(typeof(BindingMode), text, true); break;
                    case "ElementName": binding.ElementName = text; break;
                    case "StringFormat": binding.StringFormat = text.Trim('\''); break;
                    case "FallbackValue": binding.FallbackValue = text.Trim('\''); break;
                    case "TargetNullValue": binding.TargetNullValue = text.Trim('\''); break;
                    case "ConverterParameter": binding.ConverterParameter = text.Trim('\''); break;
                    case "Source": binding.Source = IsMarkupExtension(text) ? null : text; break;
                    case "UpdateSourceTrigger": binding.UpdateSourceTrigger = (UpdateSourceTrigger)Enum.Parse(typeof(UpdateSourceTrigger), text, true); break;
                }
            }
            return binding;
        }

        /// <summary>Splits "A, B=C, D={X Y}" at the commas outside braces.</summary>
        private static IEnumerable<string> SplitArguments(string text)
        {
            int depth = 0, start = 0;
            for (int i = 0; i <= text.Length; i++)
            {
                if (i == text.Length || (text[i] == ',' && depth == 0))
                {
                    string part = text.Substring(start, i - start).Trim();
                    if (part.Length > 0) yield return part;
                    start = i + 1;
                }
                else if (text[i] == '{') depth++;
                else if (text[i] == '}') depth--;
            }
        }

        #endregion

        #region Types

        /// <summary>The type an element names: the default namespace stands for the System.Windows
        /// namespaces; clr-namespace:X;assembly=Y for X (looked up in Y, the component's assembly, this
        /// stand-in and every loaded assembly). Null when there is none.</summary>
        private static Type ResolveType(XName name, Context context)
        {
            string ns = name.NamespaceName;
            string local = name.LocalName;
            string cacheKey = ns + "|" + local + "|" + (context.Component == null ? "" : context.Component.GetType().Assembly.FullName);
            Type cached;
            if (TypeCache.TryGetValue(cacheKey, out cached)) return cached;

            Type found = null;
            if (ns == XamlNamespace)
            {
                found = Type.GetType("System." + local, false);
            }
            else if (ns.StartsWith("clr-namespace:"))
            {
                string clrNamespace = ns.Substring("clr-namespace:".Length);
                string assemblyName = null;
                int semicolon = clrNamespace.IndexOf(';');
                if (semicolon >= 0)
                {
                    string rest = clrNamespace.Substring(semicolon + 1);
                    clrNamespace = clrNamespace.Substring(0, semicolon);
                    if (rest.StartsWith("assembly=")) assemblyName = rest.Substring("assembly=".Length);
                }
                if (clrNamespace == "System" && (local == "String" || local == "Double" || local == "Int32" || local == "Boolean")) found = Type.GetType("System." + local);
                var assemblies = new List<Assembly>();
                if (context.Component != null) assemblies.Add(context.Component.GetType().Assembly);
                assemblies.Add(typeof(XamlLoader).Assembly);
                assemblies.AddRange(CandidateAssemblies(assemblyName, null));
                if (found == null) found = assemblies.Select(a => a.GetType(clrNamespace + "." + local, false)).FirstOrDefault(t => t != null);
            }
            else
            {
                var own = typeof(XamlLoader).Assembly;
                found = DefaultClrNamespaces.Select(n => own.GetType(n + "." + local, false)).FirstOrDefault(t => t != null && t.IsPublic);
            }
            TypeCache[cacheKey] = found;
            return found;
        }

        #endregion

        #region Values

        /// <summary>Converts an attribute's text to the property's type: strings, numbers, booleans,
        /// enums, Thickness, CornerRadius, GridLength, Point, Size, Rect, Duration, colours and brushes,
        /// fonts, URIs, images, input scopes, property paths.</summary>
        internal static object ConvertText(string text, Type type, XElement element = null)
        {
            var underlying = Nullable.GetUnderlyingType(type);
            if (underlying != null) type = underlying;
            var culture = CultureInfo.InvariantCulture;
            if (type == typeof(string) || type == typeof(object)) return text;
            if (type == typeof(bool)) return bool.Parse(text);
            if (type == typeof(double)) return text == "Auto" ? double.NaN : double.Parse(text, culture);
            if (type == typeof(float)) return float.Parse(text, culture);
            if (type == typeof(int)) return int.Parse(text, culture);
            if (type == typeof(long)) return long.Parse(text, culture);
            if (type == typeof(byte)) return byte.Parse(text, culture);
            if (type == typeof(char)) return text[0];
            if (type.IsEnum) return Enum.Parse(type, text.Replace("|", ","), true);
            if (type == typeof(Thickness) || type == typeof(CornerRadius) || type == typeof(Point) || type == typeof(Size) || type == typeof(Rect))
            {
                double[] n = text.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(p => double.Parse(p, culture)).ToArray();
                if (type == typeof(Point)) return new Point(n[0], n[1]);
                if (type == typeof(Size)) return new Size(n[0], n[1]);
                if (type == typeof(Rect)) return new Rect(n[0], n[1], n[2], n[3]);
                if (type == typeof(CornerRadius)) return n.Length == 1 ? new CornerRadius(n[0]) : new CornerRadius(n[0], n[1], n[2], n[3]);
                if (n.Length == 1) return new Thickness(n[0]);
                if (n.Length == 2) return new Thickness(n[0], n[1], n[0], n[1]);
                return new Thickness(n[0], n[1], n[2], n[3]);
            }
            if (type == typeof(GridLength))
            {
                if (text == "Auto") return GridLength.Auto;
                if (text.EndsWith("*")) return new GridLength(text.Length == 1 ? 1 : double.Parse(text.TrimEnd('*'), culture), GridUnitType.Star);
                return new GridLength(double.Parse(text, culture));
            }
            // Only "Automatic" and time-span text are read; the phone also accepts "Forever" for a
            // Duration, which fails here in TimeSpan.Parse and is then logged by the caller.
            if (type == typeof(Duration)) return text == "Automatic" ? Duration.Automatic : new Duration(TimeSpan.Parse(text, culture));
            if (type == typeof(TimeSpan)) return TimeSpan.Parse(text, culture);
            // A count such as "3x" or "Forever" is read, but a time-span form such as "0:0:5",
            // which the phone's RepeatBehavior accepts, fails to parse here.
            if (type == typeof(RepeatBehavior)) return text == "Forever" ? RepeatBehavior.Forever : new RepeatBehavior(double.Parse(text.TrimEnd('x'), culture));
            if (type == typeof(Color)) return Color.Parse(text);
            if (type.IsAssignableFrom(typeof(SolidColorBrush))) return new SolidColorBrush(Color.Parse(text));
            if (type == typeof(FontFamily)) return new FontFamily(text);
            if (type == typeof(FontWeight)) return typeof(FontWeights).GetProperty(text, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase).GetValue(null, null);
            if (type == typeof(FontStyle)) return typeof(FontStyles).GetProperty(text, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase).GetValue(null, null);
            if (type == typeof(TextDecorationCollection)) return text == "Underline" ? TextDecorations.Underline : null;
            if (type == typeof(Uri)) return new Uri(text, UriKind.RelativeOrAbsolute);
            if (type.IsAssignableFrom(typeof(BitmapImage))) return new BitmapImage(new Uri(text, UriKind.RelativeOrAbsolute));
            if (type == typeof(PropertyPath)) return new PropertyPath(text);
            if (type == typeof(InputScope))
            {
                var scope = new InputScope();
                scope.Names.Add(new InputScopeName((InputScopeNameValue)Enum.Parse(typeof(InputScopeNameValue), text, true)));
                return scope;
            }
            // Any prefix before the colon is cut off and only the default namespaces of this
            // assembly are searched, so "local:MyControl" gives null here, while the phone's
            // parser looks the type up in the namespace the prefix maps to.
            if (type == typeof(Type)) return DefaultClrNamespaces.Select(n => typeof(XamlLoader).Assembly.GetType(n + "." + text.Substring(text.IndexOf(':') + 1), false)).FirstOrDefault(t => t != null);
            throw new NotSupportedException("no conversion from text to " + type.Name);
        }

        #endregion
    }
}
