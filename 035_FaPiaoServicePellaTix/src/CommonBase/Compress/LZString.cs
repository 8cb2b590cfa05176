/*
 * The LZ-based string compression that the e-tax portal's pages use for their form data
 * (lz-string's compressToBase64): the text's UTF-16 characters are coded into a growing phrase
 * dictionary, the codes are written as a bit stream and the bits are given out six at a time as
 * base64 characters, padded with '=' to a multiple of four.
 */
using System.Collections.Generic;
using System.Text;

namespace FaPiaoService.PellaTix.CommonBase.Compress
{
    static class LZString
    {
        const string KeyStrBase64 = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789+/=";

        public static string CompressToBase64(string input)
        {
            if (input == null) return "";
            string res = new Writer().Compress(input);
            switch (res.Length % 4)
            {
                case 1: return res + "===";
                case 2: return res + "==";
                case 3: return res + "=";
                default: return res;
            }
        }

        class Writer
        {
            readonly StringBuilder data = new StringBuilder();
            int dataVal = 0, dataPosition = 0;

            void Bits(int value, int count)
            {
                for (int i = 0; i < count; i++)
                {
                    dataVal = (dataVal << 1) | (value & 1);
                    if (dataPosition == 5)
                    {
                        dataPosition = 0;
                        data.Append(KeyStrBase64[dataVal]);
                        dataVal = 0;
                    }
                    else dataPosition++;
                    value >>= 1;
                }
            }

            public string Compress(string input)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>();
                HashSet<string> toCreate = new HashSet<string>();
                string w = "";
                int enlargeIn = 2, dictSize = 3, numBits = 2;
                foreach (char ch in input)
                {
                    string c = ch.ToString();
                    if (!dictionary.ContainsKey(c))
                    {
                        dictionary[c] = dictSize++;
                        toCreate.Add(c);
                    }
                    string wc = w + c;
                    if (dictionary.ContainsKey(wc))
                    {
                        w = wc;
                        continue;
                    }
                    Emit(w, dictionary, toCreate, ref enlargeIn, ref numBits);
                    dictionary[wc] = dictSize++;
                    w = c;
                }
                if (w != "") Emit(w, dictionary, toCreate, ref enlargeIn, ref numBits);
                Bits(2, numBits);
                while (true)
                {
                    dataVal <<= 1;
                    if (dataPosition == 5)
                    {
                        data.Append(KeyStrBase64[dataVal]);
                        break;
                    }
                    dataPosition++;
                }
                return data.ToString();
            }

            /// <summary>
            /// Writes phrase w: a new character first as its own literal (8 or 16 bits behind code
            /// 0 or 1), a known phrase as its dictionary code; the code width grows as the
            /// dictionary does.
            /// </summary>
            void Emit(string w, Dictionary<string, int> dictionary, HashSet<string> toCreate, ref int enlargeIn, ref int numBits)
            {
                if (toCreate.Remove(w))
                {
                    bool narrow = w[0] < 256;
                    Bits(narrow ? 0 : 1, numBits);
                    Bits(w[0], narrow ? 8 : 16);
                    if (--enlargeIn == 0) enlargeIn = 1 << numBits++;
                }
                else Bits(dictionary[w], numBits);
                if (--enlargeIn == 0) enlargeIn = 1 << numBits++;
            }
        }
    }
}
