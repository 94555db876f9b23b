/*
 * Checks the static Formatting helpers and the SetupDIConstants class table on fixed inputs, with
 * no device enumeration involved. Instance ID strings are split on backslashes, VID and PID hex
 * fields are parsed, and string arrays are converted, flattened and searched. One test builds a
 * native string object in unmanaged memory and reads it back through a raw pointer.
 */
using System;
using System.Runtime.InteropServices;
using App.Text;
using IXVEVO.Vision.HW.SetupDI;
using Xunit;

namespace SetupDI.Tests
{
    public class FormattingTests
    {
        [Fact]
        public void CollectDeviceInstanceIDTakesTheThirdSegment()
        {
            // The part after the second backslash is returned, and an ID with only two segments
            // gives an empty string.
            Assert.Equal("5&0&1", Formatting.CollectDeviceInstanceID(@"USB\VID_046D&PID_C31C\5&0&1"));
            Assert.Equal(string.Empty, Formatting.CollectDeviceInstanceID(@"USB\VID_046D&PID_C31C"));
        }

        [Fact]
        public void CollectOnlyDeviceIDJoinsTheFirstTwoSegments()
        {
            // The first two segments are joined with StringTable entry 343 rather than a literal
            // separator, and a single segment comes back unchanged.
            Assert.Equal("USB" + StringTable.GetString343() + "VID_046D&PID_C31C", Formatting.CollectOnlyDeviceID(@"USB\VID_046D&PID_C31C\5&0&1"));
            Assert.Equal("ROOT", Formatting.CollectOnlyDeviceID("ROOT"));
        }

        [Fact]
        public void GetVidAndPidValuesParsesOnlySeventeenCharacters()
        {
            // 0xC31C is 49948, above short.MaxValue, so the unchecked cast gives -15588, which is
            // what the parser must return.
            Assert.Equal(new short[] { 0x046D, unchecked((short)0xC31C) }, Formatting.GetVidAndPidValuesAsUintArray("VID_046D&PID_C31C"));
            // This input is 16 characters, one short of the 17 in "VID_046D&PID_C31C", so both
            // values stay 0.
            Assert.Equal(new short[] { 0, 0 }, Formatting.GetVidAndPidValuesAsUintArray("VID_46D&PID_C31C"));
        }

        [Fact]
        public void ArrayHelpers()
        {
            Assert.Equal("a,b", Formatting.FlattenStringArray(new[] { "a", "b" }));
            // Null input gives an empty string or an empty collection instead of an exception.
            Assert.Equal(string.Empty, Formatting.FlattenStringArray(null));
            Assert.Equal(new[] { "a", "b" }, Formatting.ConvertStringArrayToIList(new[] { "a", "b" }));
            Assert.Empty(Formatting.ConvertStringArrayToIList(null));
            Assert.Equal(new[] { "a", "b" }, Formatting.ConvertIListToStringArray(new[] { "a", "b" }));
            Assert.Empty(Formatting.ConvertIListToStringArray(null));
            // The match ignores case, because "usb" finds "USB".
            Assert.True(Formatting.StringIsInArray("usb", new[] { "PCI", "USB" }));
            Assert.False(Formatting.StringIsInArray("HID", new[] { "PCI", "USB" }));
            Assert.True(Formatting.CharacterIsDigit('7'));
            // char.IsDigit accepts U+0663, but this helper returns false for it.
            Assert.False(Formatting.CharacterIsDigit('\u0663'));
        }

        [Fact]
        public void ReadStringFromIntPtrReadsAShortString()
        {
            // A short string object: its characters at +4, its size at +20 and 15 at +24, which
            // keeps the characters inside the object.
            IntPtr address = Marshal.AllocHGlobal(28);
            try
            {
                // No terminator is written after the three bytes, and the block from AllocHGlobal
                // is not zeroed.
                Marshal.Copy(new byte[] { (byte)'a', (byte)'b', (byte)'c' }, 0, address + 4, 3);
                Marshal.WriteInt32(address + 20, 3);
                Marshal.WriteInt32(address + 24, 15);
                Assert.Equal("abc", Formatting.ReadStringFromIntPtr(address));
            }
            finally
            {
                // The block is freed in finally, so a failing assert still releases it.
                Marshal.FreeHGlobal(address);
            }
        }

        [Fact]
        public void DeviceClassesNamesAClassGuid()
        {
            Assert.Equal("HID", SetupDIConstants.DeviceClasses[new Guid("745A17A0-74D3-11D0-B6FE-00A0C90F57DA")]);
            Assert.Equal("Batteries", SetupDIConstants.DeviceClasses[new Guid("72631E54-78A4-11D0-BCF7-00AA00B7B32A")]);
            foreach (var (setupClass, name) in new[] { ("4D36E966", "Computer"), ("4D36E967", "Disk drives"), ("4D36E968", "Display adapters"),
                ("4D36E96B", "Keyboard"), ("4D36E96F", "Power Management Mouse Class"), ("4D36E978", "USB Parallel") })
            {
                // All six setup classes share this GUID suffix, so only the first part changes
                // between cases.
                Assert.Equal(name, SetupDIConstants.DeviceClasses[new Guid(setupClass + "-E325-11CE-BFC1-08002BE10318")]);
            }
        }
    }
}
