using App.Text;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace IXVEVO.Vision.HW.SetupDI
{
    /// <summary>
    /// This class is a collection of assorted string, IList, and array manipluation static functions
    /// species to device identification information culling, and comparisions.
    /// </summary>
    public static class Formatting
    {
        /// <summary>
        /// Reads the characters of a native narrow string object located at <paramref name="address"/>.
        /// </summary>
        /// <param name="address">Address of the native string object.</param>
        /// <returns>The characters read, one per byte.</returns>
        public static string ReadStringFromIntPtr(nint address)
        {
            // The length and capacity fields sit at fixed offsets from the object's address.
            int length = Marshal.ReadInt32(address + 20);
            int capacity = Marshal.ReadInt32(address + 24);

            nint bytePtr = address + 4;
            // When capacity exceeds 15, the characters are not stored at address + 4 itself but at
            // the 32-bit address held there.
            if (capacity > 15)
            {
                bytePtr = Marshal.ReadInt32(address + 4);
            }

            StringBuilder sb = new();
            // Each byte becomes the char with the same code, so bytes 128 to 255 map to U+0080 to
            // U+00FF with no code page applied.
            for (int i = 0; i < length; i++)
            {
                char c = (char)Marshal.ReadByte(bytePtr, i);
                sb.Append(c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// This method collects only the <paramref name="deviceID"/>'s device ins ID from a full path.
        /// </summary>
        /// <param name="deviceID">The full device ID.</param>
        /// <returns>(fldr)-[OnlyDevInsID]-Remainder</returns>
        public static string CollectDeviceInstanceID(string deviceID)
        {
            // Splits on backslashes and returns the third segment, so "A\B\C\D" gives "C". Fewer
            // than three segments gives an empty string.
            string[] tempID = deviceID.Split('\\');
            string Response = string.Empty;
            if (tempID.Length > 2)
            {
                Response = tempID[2];
            }
            return Response;
        }

        /// <summary>
        /// This method collects [fldr-[DevInsID]]-Remainder from a full device ID path.
        /// </summary>
        /// <param name="deviceID">[fldr-[DevInsID]-Remainder]</param>
        public static string CollectOnlyDeviceID(string deviceID)
        {
            // Joins the first two backslash segments with the string-table separator and drops the
            // rest. An ID with no backslash comes back unchanged.
            string[] tempID = deviceID.Split('\\');
            string result = deviceID;
            if (tempID.Length > 1)
            {
                result = $"{tempID[0]}{StringTable.GetString343()}{tempID[1]}";
            }
            return result;
        }

        /// <summary>
        /// This method collects substring in the pattern of vid_asjh654k\pid_34gf0, from a <paramref name="deviceID"/>
        /// path.
        /// </summary>
        /// <param name="deviceID">Full device ID path.</param>
        /// <returns>VID_I&amp;PID_N.</returns>
        public static string CollectVidPidSubstring(string deviceID)
        {
            string Response = deviceID;
            // Without both markers the whole ID comes back unchanged.
            // GetVidAndPidValuesAsUintArray then rejects it unless it is exactly 17 characters.
            if (deviceID.Contains(StringTable.GetString344()) && deviceID.Contains(StringTable.GetString345()))
            {
                int vidLocation = deviceID.IndexOf(StringTable.GetString344());
                // The result runs from the first VID marker to 8 characters past the start of the
                // first PID marker. Substring throws if the PID marker comes first or fewer than 8
                // characters follow its start.
                int pidLocation = deviceID.IndexOf(StringTable.GetString345()) + 8;
                Response = deviceID.Substring(vidLocation, pidLocation - vidLocation);
            }
            return Response;
        }

        /// <summary>
        /// This method returns an array of short VID and PID values from the full <paramref name="deviceID"/> path, if they exist.
        /// </summary>
        /// <param name="deviceID">The full device ID path</param>
        /// <returns>A short array of: {Vid,Pid}.</returns>
        public static short[] GetVidAndPidValuesAsUintArray(string deviceID)
        {
            short[] Response = new short[2];
            string tempID = CollectVidPidSubstring(deviceID);
            // Only a 17-character substring is parsed, and anything else leaves both values at 0.
            if (tempID.Length == 17)
            {
                string[] tempIntID = tempID.Split('&');
                // Each '&' part is read as hex after its first '_'. Int16 allows at most four
                // digits, and values above 7FFF come back negative, so "FFFF" gives -1.
                Response[0] = Convert.ToInt16(tempIntID[0].Split('_')[1], 16);
                Response[1] = Convert.ToInt16(tempIntID[1].Split('_')[1], 16);
            }
            return Response;
        }

        /// <summary>
        /// Method flattens a string array into a csv format string.
        /// </summary>
        /// <param name="inComing">string array.</param>
        /// <returns>string flat.</returns>
        public static string FlattenStringArray(string[] inComing)
        {
            System.Text.StringBuilder result = new();
            int count = 0;
            // A null or empty array yields an empty string. Items are joined with commas and never
            // quoted, so {"a","b"} gives "a,b".
            if (inComing != null)
            {
                count = inComing.Length;
                foreach (string item in inComing)
                {
                    _ = result.Append(item);
                    // count reaches 0 only after the last item, so no trailing comma is written.
                    if (--count > 0)
                    {
                        _ = result.Append(',');
                    }
                }
            }
            return result.ToString();
        }

        /// <summary>
        /// Method converts a string array to an IList of strings.
        /// </summary>
        /// <param name="inComing">The input string array.</param>
        /// <returns>The output IList object.</returns>
        public static IList<string> ConvertStringArrayToIList(string[] inComing)
        {
            // A null array yields an empty list rather than null.
            IList<string> result = [];
            if (inComing != null)
            {
                foreach (string item in inComing)
                {
                    result.Add(item);
                }
            }
            return result;
        }

        /// <summary>
        /// Method converts an IList of strings to a string array.
        /// </summary>
        /// <param name="inComing">The IList object.</param>
        /// <returns>The string array.</returns>
        public static string[] ConvertIListToStringArray(IList<string> inComing)
        {
            // A null list yields an empty array rather than null.
            string[] result = [];
            if (inComing != null)
            {
                int i = 0;
                result = new string[inComing.Count];
                foreach (string item in inComing)
                {
                    result[i] = item;
                    i++;
                }
            }
            return result;
        }

        /// <summary>
        /// This method returns a bool indicating if an input string is an element of an input string array.
        /// </summary>
        /// <param name="searchString">The search string.</param>
        /// <param name="inComing">The search space.</param>
        /// <returns>true, found; false, not.</returns>
        public static bool StringIsInArray(string searchString, string[] inComing)
        {
            bool result = false;
            // Both sides are lowercased with the current culture, and the loop stops at the first
            // match. A null searchString, inComing or element throws.
            for (int i = 0; !result && i < inComing.Length; i++)
            {
                if (searchString.ToLower() == inComing[i].ToLower())
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// This method identifies if the incoming character is a decimal digit.
        /// </summary>
        /// <param name="inComing">The character.</param>
        /// <returns>true, inComing is a digit.</returns>
        public static bool CharacterIsDigit(char inComing)
        {
            bool result = false;
            // Only ASCII '0' to '9' count here, unlike char.IsDigit, which also accepts other
            // Unicode decimal digits.
            switch (inComing)
            {
                case '0':
                case '1':
                case '2':
                case '3':
                case '4':
                case '5':
                case '6':
                case '7':
                case '8':
                case '9':
                    {
                        result = true;
                        break;
                    }
            }
            return result;
        }
    }
}
