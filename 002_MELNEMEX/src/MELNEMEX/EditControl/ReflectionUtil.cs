/*
 * Reads and writes fields and properties, and calls methods by name, through reflection. It looks
 * only at members declared on the object's own runtime type, public or not, instance or static.
 * The setters convert the value to the member's type first, and GetProperties dumps the matching
 * properties as text.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Reflection;

namespace MELNEMEX.EditControl
{
    public sealed class ReflectionUtil
    {
        /// <summary>
        /// DeclaredOnly means members inherited from a base type are not found, so a name defined
        /// only on a parent class makes the lookup return null.
        /// </summary>
        private static BindingFlags bindingFlags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        private ReflectionUtil() { }

        public static object InvokeMethod(object obj, string methodName, object[] args)
        {
            object result = null;
            Type type = obj.GetType();
            // No binder is passed, so the default binder picks an overload from args. An exception
            // thrown inside the method reaches the caller wrapped in TargetInvocationException.
            result = type.InvokeMember(methodName, ReflectionUtil.bindingFlags | BindingFlags.InvokeMethod, null, obj, args);
            object returnValue = result;
            return returnValue;
        }

        public static void SetField(object obj, string name, object value)
        {
            System.Reflection.FieldInfo field = obj.GetType().GetField(name, bindingFlags);
            // A missing name leaves field null and throws here. ChangeType turns "12" into 12 for
            // an int field but throws when converting null to a value type.
            value = Convert.ChangeType(value, field.FieldType);
            field.SetValue(obj, value);
        }

        public static object GetField(object obj, string name)
        {
            System.Reflection.FieldInfo field = obj.GetType().GetField(name, bindingFlags);
            object result = field.GetValue(obj);
            return result;
        }

        public static void SetProperty(object obj, string name, object value)
        {
            PropertyInfo propInfo = obj.GetType().GetProperty(name, bindingFlags);
            value = Convert.ChangeType(value, propInfo.PropertyType);
            propInfo.SetValue(obj, value, null);
        }

        public static object GetProperty(object obj, string name)
        {
            PropertyInfo propInfo = obj.GetType().GetProperty(name, bindingFlags);
            object result = propInfo.GetValue(obj, null);
            return result;
        }

        public static string GetProperties(object obj)
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            PropertyInfo[] propInfos = obj.GetType().GetProperties(ReflectionUtil.bindingFlags);
            foreach (PropertyInfo propInfo in propInfos)
            {
                builder.Append(propInfo.Name);
                builder.Append(": ");
                // Each entry is written as "Name: value; ", so two properties give "A: 1; B: x; "
                // with the trailing separator kept.
                builder.Append(propInfo.GetValue(obj, null));
                builder.Append("; ");
            }
            string returnValue = builder.ToString();
            return returnValue;
        }
    }
}
