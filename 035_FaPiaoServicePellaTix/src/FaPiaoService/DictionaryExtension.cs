/*
 * Inserts a key and value into a string dictionary, overwriting the stored value when the key
 * already exists instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace FaPiaoService
{
    public class DictionaryExtension
    {
        public static void Add(Dictionary<string, string> Dic, string key, string value)
        {
            if (Dic.Keys.Contains(key))
                Dic[key] = value;
            else
                Dic.Add(key, value);
        }
    }
}
