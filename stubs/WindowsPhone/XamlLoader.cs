// Stand-in for the Windows Phone SDK's XAML parser: builds a page's or the application's tree from the
// XAML embedded in the app. Plain attributes are set where the stand-in type has them; theme resources
// ({...}), attached properties and what the stand-ins lack are skipped.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml.Linq;
using Microsoft.Phone.Controls;

namespace System.Windows
{
    internal static class XamlLoader
    {
        static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";

        // "/Assembly;component/File.xaml"
        internal static void Load(object component, Uri resourceLocator)
        {
            string[] parts = resourceLocator.OriginalString.TrimStart('/').Split(";component/");
            XElement root = Read(Assembly.Load(parts[0]), parts[1]);
            Fill(component, root, component);
        }

        // a page of the app, created by the x:Class of the XAML that "/File.xaml" names
        internal static PhoneApplicationPage CreatePage(Uri source)
        {
            Assembly app = Application.Current.GetType().Assembly;
            XElement root = Read(app, source.OriginalString.TrimStart('/'));
            return (PhoneApplicationPage)Activator.CreateInstance(app.GetType((string)root.Attribute(X + "Class")));
        }

        static XElement Read(Assembly assembly, string name)
        {
            using (Stream stream = assembly.GetManifestResourceStream(name))
                return XElement.Load(stream);
        }

        static void Fill(object target, XElement element, object component)
        {
            FrameworkElement root = component as FrameworkElement;
            foreach (XAttribute attribute in element.Attributes())
            {
                string name = attribute.Name.LocalName;
                if (attribute.Name == X + "Name")
                    root.Names[attribute.Value] = target;
                if (attribute.Name.Namespace != XNamespace.None || name.Contains('.') || attribute.Value.StartsWith("{"))
                    continue;
                EventInfo handler = target.GetType().GetEvent(name);
                PropertyInfo property = target.GetType().GetProperty(name);
                object value = property != null && property.CanWrite ? Parse(attribute.Value, property.PropertyType) : null;
                if (handler != null)
                    handler.AddEventHandler(target, Delegate.CreateDelegate(handler.EventHandlerType, component, attribute.Value));
                else if (value != null)
                    property.SetValue(target, value);
            }
            foreach (XElement child in element.Elements())
            {
                string name = child.Name.LocalName;
                if (name.Contains('.'))
                {
                    // a property element such as Application.ApplicationLifetimeObjects
                    PropertyInfo property = target.GetType().GetProperty(name.Substring(name.IndexOf('.') + 1));
                    if (property != null)
                        foreach (XElement item in child.Elements())
                            Add(property.GetValue(target), Create(item, component));
                    continue;
                }
                object part = Create(child, component);
                if (part != null)
                    Add(target, part);
                if (part is FrameworkElement && root != null)
                    root.Parts.Add((FrameworkElement)part);
            }
        }

        static object Create(XElement element, object component)
        {
            string space = element.Name.NamespaceName;
            space = space.StartsWith("clr-namespace:") ? space.Substring(14).Split(';')[0] : "System.Windows.Controls";
            // Types are looked up only in the assembly that holds Application, so the assembly=
            // part of a clr-namespace is ignored.
            Type type = typeof(Application).Assembly.GetType(space + "." + element.Name.LocalName);
            // An unknown element gives null here, so the caller skips it and its whole subtree
            // without error; the real XAML parser throws a XamlParseException.
            if (type == null)
                return null;
            object part = Activator.CreateInstance(type);
            Fill(part, element, component);
            return part;
        }

        // into the list itself, or the parent's Children, Items or Content
        static void Add(object parent, object child)
        {
            PropertyInfo property = parent.GetType().GetProperty("Children") ?? parent.GetType().GetProperty("Items");
            IList list = parent as IList ?? (property == null ? null : (IList)property.GetValue(parent));
            if (list != null)
                list.Add(child);
            else
                parent.GetType().GetProperty("Content").SetValue(parent, child);
        }

        static object Parse(string text, Type type)
        {
            if (type.IsEnum)
                return Enum.Parse(type, text);
            if (type == typeof(object))
                return text;
            // Values that need a type converter, such as a Thickness or a Brush, give null, so the
            // caller leaves the property unset; real XAML converts them.
            return type.IsPrimitive || type == typeof(string) ? Convert.ChangeType(text, type, CultureInfo.InvariantCulture) : null;
        }
    }
}
