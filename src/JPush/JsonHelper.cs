/*
 * Wraps arrays in an object with an Items field, because JsonUtility only serializes objects at
 * the root. JSON shaped like {"Items":[...]} can then be read into a T array, and arrays or lists
 * can be written out in that shape.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace JPush
{
    public static class JsonHelper
    {

        public static T[] FromJson<T>(string json)
        {
            // The input must be an object with an Items key, not a bare array.
            Wrapper<T> wrapper = JsonUtility.FromJson<Wrapper<T>>(json);
            return wrapper.Items;
        }

        public static string ToJson<T>(T[] array)
        {
            Wrapper<T> wrapper = new Wrapper<T>();
            wrapper.Items = array;
            return JsonUtility.ToJson(wrapper);
        }

        public static string ToJson<T>(List<T> list)
        {
            Wrapper<T> wrapper = new Wrapper<T>();
            wrapper.Items = list.ToArray();
            return JsonUtility.ToJson(wrapper);
        }

        public static string ToJson<T>(T[] array, bool prettyPrint)
        {
            Wrapper<T> wrapper = new Wrapper<T>();
            wrapper.Items = array;
            return JsonUtility.ToJson(wrapper, prettyPrint);
        }

        /// <summary>
        /// Serializable lets JsonUtility serialize the wrapper's public field.
        /// </summary>
        [Serializable]
        private class Wrapper<T>
        {
            public T[] Items;
        }
    }
}
