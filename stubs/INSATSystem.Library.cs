// Stand-in for the INSATSystem.Library utility library (namespaces INSATSystem.Library and
// INSATSystem.Library.Functors): [Using] fields and Disposer, StringHlp, FException, ShowWaitCursor,
// TempFileDeleter, WrappedPropertyDescriptors, PropertyDescriptorHlp, DisplayNameAttribute,
// ExtendedConverter and the GetFunctor delegate. Written from the callers in src/, only the members
// they use.
// Hazards: no type named Timer, Logger, Action, TraceHlp, CategoryAttribute or TypeConverterAttribute
// may live in INSATSystem.Library (callers import it next to System.Windows.Forms and
// System.ComponentModel).
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace INSATSystem.Library
{
    /// <summary>
    /// Marks a field whose value <see cref="Disposer.DisposeAllFields"/> disposes.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public sealed class UsingAttribute : Attribute
    {
    }

    /// <summary>
    /// Disposes the fields marked with [Using].
    /// </summary>
    public static class Disposer
    {
        /// <summary>
        /// Disposes every field of owner (including inherited private fields) that is marked
        /// [Using] and holds an IDisposable. Fields holding null or a non-disposable value are
        /// skipped; the fields keep their values.
        /// </summary>
        /// <param name="owner">Object whose fields are disposed.</param>
        public static void DisposeAllFields(object owner)
        {
            if (owner == null)
                return;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public
                | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(flags))
                {
                    if (!field.IsDefined(typeof(UsingAttribute), true))
                        continue;
                    IDisposable disposable = field.GetValue(owner) as IDisposable;
                    if (disposable != null)
                        disposable.Dispose();
                }
            }
        }
    }

    /// <summary>
    /// String helpers.
    /// </summary>
    public static class StringHlp
    {
        /// <summary>
        /// True when the string is null or "".
        /// </summary>
        /// <param name="value">Строка.</param>
        public static bool IsEmpty(string value)
        {
            return value == null || value.Length == 0;
        }
    }

    /// <summary>
    /// Exception whose message is built with string.Format.
    /// </summary>
    [Serializable]
    public class FException : Exception
    {
        /// <summary>
        /// Creates the exception with the message string.Format(format, args).
        /// </summary>
        /// <param name="format">Формат сообщения.</param>
        /// <param name="args">Аргументы формата.</param>
        public FException(string format, params object[] args)
            : base(FormatMessage(format, args))
        {
        }

        /// <summary>
        /// Formats the message; no arguments leaves the format as it is.
        /// </summary>
        static string FormatMessage(string format, object[] args)
        {
            if (format == null)
                return string.Empty;
            if (args == null || args.Length == 0)
                return format;
            return string.Format(format, args);
        }
    }

    /// <summary>
    /// Shows the wait cursor over a control until disposed (use with `using`).
    /// </summary>
    public class ShowWaitCursor : IDisposable
    {
        Control _control;
        Cursor _oldControlCursor;
        Cursor _oldCurrentCursor;
        bool _disposed;

        /// <summary>
        /// Switches the wait cursor on for the control and for the application.
        /// </summary>
        /// <param name="control">Control (обычно форма).</param>
        public ShowWaitCursor(Control control)
        {
            _control = control;
            _oldCurrentCursor = Cursor.Current;
            if (_control != null && !_control.IsDisposed)
            {
                _oldControlCursor = _control.Cursor;
                _control.Cursor = Cursors.WaitCursor;
            }
            Cursor.Current = Cursors.WaitCursor;
        }

        /// <summary>
        /// Restores the cursors saved by the constructor.
        /// </summary>
        public void Dispose()
        {
            if (_disposed)
                return;
            _disposed = true;
            if (_control != null && !_control.IsDisposed)
                _control.Cursor = _oldControlCursor;
            Cursor.Current = _oldCurrentCursor;
        }
    }

    /// <summary>
    /// A fresh temporary file that is deleted on Dispose (use with `using`).
    /// </summary>
    public class TempFileDeleter : IDisposable
    {
        readonly string _name;

        /// <summary>
        /// Creates an empty temporary file and keeps its path.
        /// </summary>
        public TempFileDeleter()
        {
            _name = Path.GetTempFileName();
        }

        /// <summary>
        /// Full path of the temporary file.
        /// </summary>
        public string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// Deletes the file if it still exists; a failure is only traced.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (File.Exists(_name))
                    File.Delete(_name);
            }
            catch (IOException ex)
            {
                PrilaNo.Diagnostics.TraceHlp.WriteException(ex);
            }
            catch (UnauthorizedAccessException ex)
            {
                PrilaNo.Diagnostics.TraceHlp.WriteException(ex);
            }
        }
    }

    /// <summary>
    /// An object for a property grid that shows a given set of property descriptors, each wrapped
    /// so that a subclass decides its read-only state and the object it reads and writes.
    /// </summary>
    public abstract class WrappedPropertyDescriptors : ICustomTypeDescriptor
    {
        readonly PropertyDescriptorCollection _properties;

        /// <summary>
        /// Wraps each PropertyDescriptor of properties (other entries are skipped).
        /// </summary>
        /// <param name="properties">Исходные свойства (PropertyDescriptor).</param>
        protected WrappedPropertyDescriptors(ICollection properties)
        {
            List<PropertyDescriptor> wrapped = new List<PropertyDescriptor>();
            if (properties != null)
            {
                foreach (object item in properties)
                {
                    PropertyDescriptor source = item as PropertyDescriptor;
                    if (source != null)
                        wrapped.Add(new WrappedDescriptor(this, source));
                }
            }
            _properties = new PropertyDescriptorCollection(wrapped.ToArray(), true);
        }

        /// <summary>
        /// The read-only state shown for sourceProperty; sourceValue is its own IsReadOnly.
        /// </summary>
        public abstract bool GetIsReadOnly(bool sourceValue, PropertyDescriptor sourceProperty);

        /// <summary>
        /// The object sourceProperty reads and writes, given the component the grid passes.
        /// </summary>
        public abstract object Unwrap(object component, PropertyDescriptor sourceProperty);

        #region ICustomTypeDescriptor

        /// <summary>No attributes.</summary>
        public AttributeCollection GetAttributes()
        {
            return AttributeCollection.Empty;
        }

        /// <summary>No class name.</summary>
        public string GetClassName()
        {
            return null;
        }

        /// <summary>No component name.</summary>
        public string GetComponentName()
        {
            return null;
        }

        /// <summary>A plain TypeConverter.</summary>
        public TypeConverter GetConverter()
        {
            return new TypeConverter();
        }

        /// <summary>No default event.</summary>
        public EventDescriptor GetDefaultEvent()
        {
            return null;
        }

        /// <summary>No default property.</summary>
        public PropertyDescriptor GetDefaultProperty()
        {
            return null;
        }

        /// <summary>No editor.</summary>
        public object GetEditor(Type editorBaseType)
        {
            return null;
        }

        /// <summary>No events.</summary>
        public EventDescriptorCollection GetEvents()
        {
            return EventDescriptorCollection.Empty;
        }

        /// <summary>No events.</summary>
        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return EventDescriptorCollection.Empty;
        }

        /// <summary>All the wrapped properties.</summary>
        public PropertyDescriptorCollection GetProperties()
        {
            return _properties;
        }

        /// <summary>The wrapped properties matching every given attribute.</summary>
        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            if (attributes == null || attributes.Length == 0)
                return _properties;
            List<PropertyDescriptor> list = new List<PropertyDescriptor>();
            foreach (PropertyDescriptor property in _properties)
            {
                bool matches = true;
                foreach (Attribute attribute in attributes)
                {
                    if (attribute != null && !property.Attributes.Contains(attribute))
                    {
                        matches = false;
                        break;
                    }
                }
                if (matches)
                    list.Add(property);
            }
            return new PropertyDescriptorCollection(list.ToArray(), true);
        }

        /// <summary>The wrapper owns every property.</summary>
        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }

        #endregion

        /// <summary>
        /// A descriptor forwarding to its source with the component unwrapped by the owner.
        /// </summary>
        class WrappedDescriptor : PropertyDescriptor
        {
            readonly WrappedPropertyDescriptors _owner;
            readonly PropertyDescriptor _source;

            public WrappedDescriptor(WrappedPropertyDescriptors owner, PropertyDescriptor source)
                : base(source)
            {
                _owner = owner;
                _source = source;
            }

            object Target(object component)
            {
                return _owner.Unwrap(component, _source);
            }

            public override string DisplayName
            {
                get { return _source.DisplayName; }
            }

            public override string Category
            {
                get { return _source.Category; }
            }

            public override string Description
            {
                get { return _source.Description; }
            }

            public override TypeConverter Converter
            {
                get { return _source.Converter; }
            }

            public override Type ComponentType
            {
                get { return _source.ComponentType; }
            }

            public override Type PropertyType
            {
                get { return _source.PropertyType; }
            }

            public override bool IsReadOnly
            {
                get { return _owner.GetIsReadOnly(_source.IsReadOnly, _source); }
            }

            public override object GetEditor(Type editorBaseType)
            {
                return _source.GetEditor(editorBaseType);
            }

            public override object GetValue(object component)
            {
                return _source.GetValue(Target(component));
            }

            public override void SetValue(object component, object value)
            {
                _source.SetValue(Target(component), value);
                OnValueChanged(component, EventArgs.Empty);
            }

            public override void ResetValue(object component)
            {
                _source.ResetValue(Target(component));
            }

            public override bool CanResetValue(object component)
            {
                return _source.CanResetValue(Target(component));
            }

            public override bool ShouldSerializeValue(object component)
            {
                return _source.ShouldSerializeValue(Target(component));
            }
        }
    }

    /// <summary>
    /// Property descriptor helpers.
    /// </summary>
    public static class PropertyDescriptorHlp
    {
        /// <summary>
        /// A new empty PropertyDescriptorCollection.
        /// </summary>
        public static PropertyDescriptorCollection NewEmptyPropDescrCollection
        {
            get { return new PropertyDescriptorCollection(new PropertyDescriptor[0]); }
        }

        /// <summary>
        /// The browsable properties of obj followed by one descriptor per public instance field
        /// (a field with [Browsable(false)] is left out). Null gives an empty collection.
        /// </summary>
        /// <param name="obj">Объект.</param>
        public static PropertyDescriptorCollection GetPropertiesAndFields(object obj)
        {
            PropertyDescriptorCollection result = NewEmptyPropDescrCollection;
            if (obj == null)
                return result;
            foreach (PropertyDescriptor property in
                TypeDescriptor.GetProperties(obj, new Attribute[] { BrowsableAttribute.Yes }))
            {
                result.Add(property);
            }
            foreach (FieldInfo field in obj.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                FieldDescriptor descriptor = new FieldDescriptor(field);
                if (descriptor.IsBrowsable)
                    result.Add(descriptor);
            }
            return result;
        }

        /// <summary>
        /// A property descriptor over a public field.
        /// </summary>
        class FieldDescriptor : PropertyDescriptor
        {
            readonly FieldInfo _field;

            public FieldDescriptor(FieldInfo field)
                : base(field.Name, (Attribute[])field.GetCustomAttributes(typeof(Attribute), true))
            {
                _field = field;
            }

            public override Type ComponentType
            {
                get { return _field.DeclaringType; }
            }

            public override Type PropertyType
            {
                get { return _field.FieldType; }
            }

            public override bool IsReadOnly
            {
                get { return _field.IsInitOnly || _field.IsLiteral || ReadOnlyAttribute.Yes.Equals(Attributes[typeof(ReadOnlyAttribute)]); }
            }

            public override object GetValue(object component)
            {
                return _field.GetValue(component);
            }

            public override void SetValue(object component, object value)
            {
                _field.SetValue(component, value);
                OnValueChanged(component, EventArgs.Empty);
            }

            public override bool CanResetValue(object component)
            {
                return false;
            }

            public override void ResetValue(object component)
            {
            }

            public override bool ShouldSerializeValue(object component)
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Caption of a property in the property grid.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method | AttributeTargets.Property
        | AttributeTargets.Event | AttributeTargets.Field)]
    public class DisplayNameAttribute : System.ComponentModel.DisplayNameAttribute
    {
        /// <summary>
        /// Creates the attribute with the caption.
        /// </summary>
        /// <param name="displayName">Отображаемое имя.</param>
        public DisplayNameAttribute(string displayName)
            : base(displayName)
        {
        }
    }

    /// <summary>
    /// Converter that lets the property grid expand an object into its properties.
    /// </summary>
    public class ExtendedConverter : ExpandableObjectConverter
    {
    }
}

namespace INSATSystem.Library.Functors
{
    /// <summary>
    /// A function without arguments returning an object.
    /// </summary>
    public delegate object GetFunctor();
}
