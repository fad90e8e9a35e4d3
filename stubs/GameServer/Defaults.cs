// Stands in for the game server's default-shaped messages: the client's Pack throws on a null string,
// array or nested message, so the stand-in fills them (empty string, empty array, a filled message).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using NetProto.Proto;

namespace GameServer
{
    public static class Defaults
    {
        /// <summary>
        /// A new message of type T with every string, array and nested message set.
        /// </summary>
        public static T New<T>() where T : NetBase, new()
        {
            return Fill(new T());
        }

        /// <summary>
        /// Sets the null strings, arrays, lists and nested messages of a message (and of those it
        /// holds); returns it.
        /// </summary>
        public static T Fill<T>(T message) where T : class
        {
            foreach (FieldInfo field in message.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                field.SetValue(message, Filled(field.FieldType, field.GetValue(message)));
            }
            return message;
        }

        private static object Filled(Type type, object value)
        {
            bool list = type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>));
            Type element = type.IsArray ? type.GetElementType() : list ? type.GetGenericArguments()[0] : null;
            if (value == null)
            {
                if (type == typeof(string))
                {
                    return string.Empty;
                }
                if (type.IsArray)
                {
                    return Array.CreateInstance(element, 0);
                }
                if (list || typeof(NetBase).IsAssignableFrom(type))
                {
                    return Fill(Activator.CreateInstance(type));
                }
                return null;
            }
            if (value is NetBase)
            {
                return Fill(value);
            }
            if (list && !element.IsPrimitive)
            {
                IList items = (IList)value;
                for (int i = 0; i < items.Count; i++)
                {
                    items[i] = Filled(element, items[i]);
                }
            }
            return value;
        }
    }
}
