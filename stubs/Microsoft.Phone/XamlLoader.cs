// Stand-in for Silverlight's XAML loading (Application.LoadComponent): reads the XAML embedded in
// the app's assembly with Portable.Xaml into the existing instance, wiring events to that
// instance's own handlers and keeping its name scope for FindName.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Portable.Xaml;
using Portable.Xaml.Markup;

namespace System.Windows
{
    internal static class XamlLoader
    {
        private static XamlSchemaContext context;

        private class NameScope : Dictionary<string, object>, INameScope
        {
            public object FindName(string name) { object found; return TryGetValue(name, out found) ? found : null; }
            public void RegisterName(string name, object scopedElement) { this[name] = scopedElement; }
            public void UnregisterName(string name) { Remove(name); }
        }

        internal static void Load(object component, Uri resourceLocator)
        {
            // "/WinPhone8;component/AppTile/CalendarAppTile.xaml"
            var path = resourceLocator.OriginalString;
            var assemblyName = path.Substring(1, path.IndexOf(';') - 1);
            var assembly = AppDomain.CurrentDomain.GetAssemblies().First(a => a.GetName().Name == assemblyName);
            if (context == null) context = new XamlSchemaContext();
            var scope = new NameScope();
            var settings = new XamlObjectWriterSettings
            {
                RootObjectInstance = component,
                ExternalNameScope = scope,
                RegisterNamesOnExternalNamescope = true
            };
            using (var stream = assembly.GetManifestResourceStream(path))
            using (var reader = new XamlXmlReader(stream, context, new XamlXmlReaderSettings { LocalAssembly = assembly }))
            using (var writer = new XamlObjectWriter(context, settings))
            {
                while (reader.Read())
                {
                    if (reader.NodeType == XamlNodeType.StartMember && reader.Member == XamlLanguage.Class)
                    {
                        while (reader.NodeType != XamlNodeType.EndMember) reader.Read();
                        continue;
                    }
                    writer.WriteNode(reader);
                }
            }
            var element = component as FrameworkElement;
            if (element != null) element.nameScope = scope;
        }
    }
}
