/*
 * Checks the MySQL formatting helpers under a German culture, integer parsing with a fallback
 * value, and JSONArray indexing, text output and binary layout.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using Xunit;

namespace GSOfficeWawi.Tests
{
    public class ToolsAndJsonTests
    {
        [Fact]
        public void Tools_FormatForMySqlWhateverTheCulture()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            // de-DE would use a comma as the decimal separator, so the expected dot shows the
            // output does not follow the thread culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var date = new DateTime(2023, 4, 5, 6, 7, 8);
                Assert.Equal("2023-04-05 06:07:08", Tools.MySQLFormatDateTime(date, true));
                Assert.Equal("2023-04-05", Tools.MySQLFormatDateTime(date, false));
                Assert.Equal("1.5", Tools.MySQLFormatFloat(1.5f));
            }
            finally { Thread.CurrentThread.CurrentCulture = culture; }
            Assert.Equal(42, Tools.StrToIntDef("42", 7));
            // Text that does not parse returns the given default, 7.
            Assert.Equal(7, Tools.StrToIntDef("4x2", 7));
        }

        [Fact]
        public void JSONArray_WriteOutOfRangeAppends_ReadOutOfRangeGivesPlaceholder()
        {
            var array = new JSONArray();
            var item = new JSONArray();
            // Index 99 is far past the end, yet the item is appended and lands at index 0.
            array[99] = item;
            Assert.Equal(1, array.Count);
            Assert.Same(item, array[0]);
            Assert.IsType<JSONLazyCreator>(array[5]);
        }

        [Fact]
        public void JSONArray_ToStringSeparatesItemsWithComma()
        {
            var array = new JSONArray();
            array.Add("", new JSONArray());
            array.Add("", new JSONArray());
            Assert.Equal("[ [  ], [  ] ]", array.ToString());
        }

        [Fact]
        public void JSONArray_SerializeWritesTagCountAndChildren()
        {
            var inner = new JSONArray();
            var array = new JSONArray();
            array.Add("", inner);
            var stream = new MemoryStream();
            array.Serialize(new BinaryWriter(stream));
            var tag = (byte)JSONBinaryTag.Array;
            // Bytes: the array tag, a four-byte little-endian count of one from BinaryWriter, then
            // the child's tag and its zero count.
            Assert.Equal(new byte[] { tag, 1, 0, 0, 0, tag, 0, 0, 0, 0 }, stream.ToArray());
        }
    }
}
