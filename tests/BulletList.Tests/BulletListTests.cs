/*
 * Paints BulletList controls into bitmaps and checks where ink lands, testing bullet rows, text
 * offset, shape choice, bullet size, line layout, the three sizing modes and the ListEntries
 * converter's display text. NewList builds each control with a white background and blue solid
 * square bullets, Paint renders it, and InkedRows and FirstInkedColumn scan the bitmap for any
 * non-white pixel. Bullets turns expected line tops into the rows a 6-pixel bullet covers, so a
 * whole column can be compared at once.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using Xunit;

// Windows Forms under Mono is not safe to drive from several threads at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ElveVo.Controls.Dotnetfx20.Tests
{
    /// <summary>
    /// The control as a form uses it, painted into a bitmap. The default font has FontHeight 13,
    /// so a 50 percent bullet is 6 pixels high and 3 pixels below its line's top.
    /// </summary>
    public class BulletListTests
    {
        /// <summary>
        /// A white background and blue foreground let Inked tell drawing from background, and a
        /// solid square fills its whole box, so column 0 is inked on every bullet row.
        /// </summary>
        static BulletList NewList(params string[] entries)
        {
            BulletList list = new BulletList();
            list.BackColor = Color.White;
            list.ForeColor = Color.Blue;
            list.BulletStyle = "Solid square";
            list.Size = new Size(200, 100);
            list.ListEntries = entries;
            return list;
        }

        static Bitmap Paint(BulletList list)
        {
            Bitmap bmp = new Bitmap(list.Width, list.Height);
            list.DrawToBitmap(bmp, new Rectangle(Point.Empty, list.Size));
            return bmp;
        }

        static bool Inked(Bitmap bmp, int x, int y)
        {
            // Any pixel not exactly white counts, including the anti-aliased edges of text.
            return bmp.GetPixel(x, y).ToArgb() != Color.White.ToArgb();
        }

        /// <summary>The rows inked in column x.</summary>
        static IEnumerable<int> InkedRows(Bitmap bmp, int x)
        {
            return Enumerable.Range(0, bmp.Height).Where(y => Inked(bmp, x, y)).ToArray();
        }

        /// <summary>The first inked column at or right of fromX within the rows of one line.</summary>
        static int FirstInkedColumn(Bitmap bmp, int fromX, int lineHeight)
        {
            // Only rows 0 to lineHeight - 1 are searched, so just the first line counts; First
            // throws InvalidOperationException if no column is inked.
            return Enumerable.Range(fromX, bmp.Width - fromX).First(x => Enumerable.Range(0, lineHeight).Any(y => Inked(bmp, x, y)));
        }

        static IEnumerable<int> Bullets(params int[] tops)
        {
            // For example, Bullets(3, 20) gives rows 3 to 8 and 20 to 25.
            return tops.SelectMany(top => Enumerable.Range(top, 6)).ToArray();
        }

        [Fact]
        public void ShowsEachEntryOnItsOwnLineBehindABullet()
        {
            BulletList list = NewList("one", "two", "three");
            Bitmap bmp = Paint(list);

            // Lines step by FontHeight 13 + LineSpacing 4.
            Assert.Equal(Bullets(3, 20, 37), InkedRows(bmp, 0));
            Assert.Equal(Color.Blue.ToArgb(), bmp.GetPixel(0, 3).ToArgb());

            // The text follows the bullet's right edge plus TextPadding.
            int textStart = FirstInkedColumn(bmp, 6, 13);
            // The scan starts at column 6, just right of the 6-pixel bullet in columns 0 to 5.
            list.TextPadding = 10;
            Assert.Equal(textStart + 10, FirstInkedColumn(Paint(list), 6, 13));
            list.BulletSize = 100;
            // At 100 percent the bullet is 13 pixels wide, 7 more than before, so text moves by 7
            // plus the padding of 10, and the scan starts at 13 to skip the bullet.
            Assert.Equal(textStart + 17, FirstInkedColumn(Paint(list), 13, 13));
        }

        [Fact]
        public void NoEntriesPaintNothing()
        {
            // Null and an empty array are both checked.
            foreach (string[] entries in new string[][] { null, new string[0] })
            {
                Bitmap bmp = Paint(NewList(entries));
                Assert.Empty(Enumerable.Range(0, bmp.Width).SelectMany(x => InkedRows(bmp, x)));
            }
        }

        [Fact]
        public void BulletStyleSelectsOneOfTheSixShapesByName()
        {
            BulletList list = new BulletList();
            Assert.Equal(new[] { "Circle", "Solid circle", "Square", "Solid square", "Arrow", "Solid arrow" }, list.Bullets.Select(b => b.Name));
            Assert.Equal("Solid circle", list.BulletStyle);

            list = NewList("one");
            // Pixel (3, 6) is inside the bullet's box; a solid square inks it and the hollow
            // Square leaves it blank.
            Assert.True(Inked(Paint(list), 3, 6));
            list.BulletStyle = "Square";
            Assert.False(Inked(Paint(list), 3, 6));

            // Each invalid name leaves the previous style in place.
            foreach (string name in new[] { null, "", "Hexagon" })
            {
                list.BulletStyle = name;
                Assert.Equal("Square", list.BulletStyle);
            }
        }

        [Fact]
        public void BulletSizeIsAPercentageOfFontHeight()
        {
            BulletList list = NewList("one");
            list.Font = new Font(list.Font.FontFamily, 13f, GraphicsUnit.Pixel);
            Assert.Equal(16, list.Font.Height);
            // Re-measured for the new font: 8 pixels, centred in the 16-pixel line.
            Assert.Equal(Enumerable.Range(4, 8), InkedRows(Paint(list), 0));

            list.BulletSize = 100;
            Assert.Equal(Enumerable.Range(0, 16), InkedRows(Paint(list), 0));

            Assert.Throws<ArgumentOutOfRangeException>(() => list.BulletSize = -1);
            Assert.Throws<ArgumentOutOfRangeException>(() => list.BulletSize = 101);
            // The failed sets leave the value unchanged.
            Assert.Equal(100, list.BulletSize);
        }

        [Fact]
        public void ModeLaysOutTheLines()
        {
            BulletList list = NewList("one", "two");
            list.LineSpacing = 10;
            // The second line starts at 13 + 10 = 23, so its bullet starts at 26.
            Assert.Equal(Bullets(3, 26), InkedRows(Paint(list), 0));

            // Lines at 0, 28, 57 and 86 share the height of 100.
            list = NewList("one", "two", "three", "four");
            list.Mode = BulletList.SizeMode.StretchList;
            // Each bullet sits 3 pixels below its line top.
            Assert.Equal(Bullets(3, 31, 60, 89), InkedRows(Paint(list), 0));

            list = NewList("one", "two", "three");
            list.Mode = BulletList.SizeMode.Autosize;
            // 1 + 3 * 13 + 2 * 4 = 48.
            Assert.Equal(48, list.Height);
            list.ListEntries = null;
            // Clearing the entries does not shrink the control.
            Assert.Equal(48, list.Height);

            Assert.Throws<ArgumentOutOfRangeException>(() => list.LineSpacing = -1);
            Assert.Throws<ArgumentOutOfRangeException>(() => list.TextPadding = -1);
        }

        [Fact]
        public void ListEntriesConverterShowsTheCount()
        {
            TypeConverter converter = TypeDescriptor.GetProperties(typeof(BulletList))["ListEntries"].Converter;

            // Null and empty both read "(none)", and the noun is singular only for one line.
            Assert.Equal("(none)", converter.ConvertToString(null));
            Assert.Equal("(none)", converter.ConvertToString(new string[0]));
            Assert.Equal("1 line", converter.ConvertToString(new[] { "a" }));
            Assert.Equal("3 lines", converter.ConvertToString(new[] { "a", "b", "c" }));
        }
    }
}
