/*
 * Calls a named public Java method on any Java object through Java reflection, with overloads for
 * one string, bool, int or long-array argument and for no argument. Each overload looks the method
 * up by name and exact parameter type on the object's runtime class, invokes it and returns the
 * Java result. A failed lookup surfaces as a Java reflection exception.
 */
using System;
using Java.Lang;
using Java.Lang.Reflect;

namespace BelriVo.Core.Droid.Support
{
    public static class ReflectionExtension
    {
        public static Java.Lang.Object Invoke(this Java.Lang.Object obj, string methodName, string argument)
        {
            var clazz = obj.Class;
            // The lookup uses java.lang.String, so only a method whose single parameter is exactly
            // String matches.
            var mehod = clazz.GetMethod(methodName, new[] { Java.Lang.Class.FromType(typeof(Java.Lang.String)) });
            return mehod.Invoke(obj, new Java.Lang.String(argument));
        }

        public static Java.Lang.Object Invoke(this Java.Lang.Object obj, string methodName, bool argument)
        {
            var clazz = obj.Class;
            // Boolean.Type is the primitive boolean class, so this finds methods declared with
            // boolean, not with Boolean.
            var mehod = clazz.GetMethod(methodName, new[] { Java.Lang.Boolean.Type });
            return mehod.Invoke(obj, argument);
        }

        public static Java.Lang.Object Invoke(this Java.Lang.Object obj, string methodName, int argument)
        {
            var clazz = obj.Class;
            // Integer.Type matches a primitive int parameter, which is what ViewExtension needs
            // for setImportantForAutofill.
            var method = clazz.GetMethod(methodName, new[] { Java.Lang.Integer.Type });
            return method.Invoke(obj, argument);
        }

        public static Java.Lang.Object Invoke(this Java.Lang.Object obj, string methodName, long[] argument)
        {
            var clazz = obj.Class;
            var array = Java.Lang.Reflect.Array.NewInstance(Java.Lang.Long.Type, argument.Length);

            for (int i = 0; i < argument.Length; i++)
            {
                Java.Lang.Reflect.Array.Set(argument, i, argument[i]);
            }

            var method = clazz.GetMethod(methodName, array.Class);
            return method.Invoke(obj, argument);
        }

        public static Java.Lang.Object Invoke(this Java.Lang.Object obj, string methodName)
        {
            var clazz = obj.Class;
            // An empty parameter-type array selects the overload that takes no arguments.
            var method = clazz.GetMethod(methodName, new Java.Lang.Class[0]);
            return method.Invoke(obj, new Java.Lang.Object[0]);
        }
    }
}
