/*
 * Converts text to and from percent-encoded form with two static methods that mirror each other
 * and share no state: UrlEncode walks the input char by char, and UrlDecode reads it back through
 * a StringReader.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
namespace WinService
{
    public class ManualUrlEncoding
    {
        public static string UrlEncode(string input)
        {
            // Null and empty input are returned as given, so null stays null rather than becoming
            // an empty string.
            if (string.IsNullOrEmpty(input))
            {
                return input;
            }
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < input.Length; i++)
            {
                char ch = input[i];
                // Only ASCII letters, digits and - _ . ~ are copied unchanged; a literal plus sign
                // goes to the byte branch and becomes %2B, so decoding never reads it as a space.
                if (((((ch >= 'a') && (ch <= 'z')) || ((ch >= 'A') && (ch <= 'Z'))) || ((ch >= '0') && (ch <= '9'))) || ((((ch == '-') || (ch == '_')) || (ch == '.')) || (ch == '~')))
                {
                    builder.Append(ch);
                }
                else if (ch == ' ')
                {
                    builder.Append('+');
                }
                else
                {
                    // Each char, or surrogate pair, is encoded on its own, and each UTF-8 byte is written as two
                    // uppercase hex digits: é gives bytes C3 A9, so the output is %C3%A9.
                    byte[] bytes = (char.IsHighSurrogate(ch) && i + 1 < input.Length && char.IsLowSurrogate(input[i + 1]))
                        ? Encoding.UTF8.GetBytes(new char[] { ch, input[++i] })
                        : Encoding.UTF8.GetBytes(new char[] { ch });
                    foreach (byte num in bytes)
                    {
                        builder.Append('%');
                        builder.Append(num.ToString("X2"));
                    }
                }
            }
            return builder.ToString();
        }

        public static string UrlDecode(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return input;
            }
            StringBuilder builder = new StringBuilder();
            using (StringReader reader = new StringReader(input))
            {
                while (reader.Peek() != -1)
                {
                    char ch = (char)reader.Read();
                    if (ch == '+')
                    {
                        builder.Append(' ');
                    }
                    else if (ch == '%')
                    {
                        // The two chars after a percent sign are parsed as one hex byte, and
                        // Convert.ToByte throws FormatException if they are not hex digits.
                        char ch2 = (char)reader.Read();
                        char ch3 = (char)reader.Read();
                        string s = new string(new char[] { ch2, ch3 });
                        byte item = Convert.ToByte(s, 0x10);
                        // A byte of 0x80 or more starts a multi-byte UTF-8 sequence, so each
                        // directly following %XX code is collected and decoded with it: %C3%A9
                        // yields é. Lower bytes map straight to the matching char.
                        if (item >= 0x80)
                        {
                            var bytes = new List<byte>();
                            bytes.Add(item);
                            while (reader.Peek() == '%')
                            {
                                reader.Read();
                                ch2 = (char)reader.Read();
                                ch3 = (char)reader.Read();
                                s = new string(new char[] { ch2, ch3 });
                                bytes.Add(Convert.ToByte(s, 0x10));
                            }
                            builder.Append(Encoding.UTF8.GetString(bytes.ToArray()));
                        }
                        else
                        {
                            builder.Append((char)item);
                        }
                    }
                    else
                    {
                        builder.Append(ch);
                    }
                }
            }
            return builder.ToString();
        }
    }
}
