/*
 * Draws the bullet glyphs of the list and keeps them by name. Each Bullet subclass fixes its
 * display name and overrides only Draw, while the shared DrawBullet sizes and places the glyph
 * from values that InitBullet derives from the owning list's font height and bullet size
 * percentage, and returns where the text may start. BulletCollection keys the instances by that
 * name, so a style is chosen by its string. The cached sizes do not update themselves: InitBullet
 * must run again whenever the font or bullet size changes.
 */
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace ElveVo.Controls.Dotnetfx20
{
    public partial class BulletList
    {
        #region Bullet
        public abstract class Bullet
        {
            /// <summary>
            /// Owning list, read for FontHeight, bulletSize and ForeColor.
            /// </summary>
            protected BulletList bulletList;
            /// <summary>
            /// Vertical gap from the line top to the glyph, which centres the glyph within the font
            /// height.
            /// </summary>
            protected int offset;
            /// <summary>
            /// Side length in pixels of the square the glyph is drawn in.
            /// </summary>
            protected int bulletDim;

            /// <summary>
            /// Subclasses draw the glyph inside rect, using the pen that DrawBullet creates in the
            /// list's foreground colour.
            /// </summary>
            protected abstract void Draw(Graphics g, Pen pen, Rectangle rect, int LineNumber, Point fontPoint);

            protected string name = string.Empty;

            /// <summary>
            /// Calls InitBullet at once, so the owning list must already have a font and a
            /// bulletSize value when a bullet is created.
            /// </summary>
            protected Bullet(string name, BulletList bulletList)
            {
                this.name = name;
                this.bulletList = bulletList;
                this.InitBullet();
            }

            /// <summary>
            /// The name is what the style editor lists and what BulletStyle accepts.
            /// </summary>
            public override string ToString()
            {
                return this.name;
            }

            public string Name
            {
                get { return name; }
            }

            /// <summary>
            /// Scales the font height by the percentage, and Math.Round rounds a .5 result to the
            /// even number. Example: FontHeight 15 and bulletSize 50 give 7.5, rounded to 8; offset
            /// is (15 - 8) / 2 = 3 by integer division. The cap keeps the glyph no taller than one
            /// line.
            /// </summary>
            public void InitBullet()
            {
                bulletDim = (int) System.Math.Round(bulletList.FontHeight / 100f * bulletList.bulletSize, 0);
                if (bulletDim > bulletList.FontHeight)
                    bulletDim = bulletList.FontHeight;
                offset = (bulletList.FontHeight - bulletDim) / 2;
            }

            /// <summary>
            /// Draws at x 0 whatever point.X holds, at the line top plus offset. Returns the
            /// glyph's right edge, which equals bulletDim, so with the example above the text
            /// starts at x 8 plus the list's padding.
            /// </summary>
            public int DrawBullet(Graphics g, Point point, int lineNumber)
            {
                Rectangle bulletRect;
                
                using (Pen pen = new Pen(this.bulletList.ForeColor))
                {
                    bulletRect = new Rectangle(0, point.Y + offset, bulletDim, bulletDim);
                    this.Draw(g, pen, bulletRect, lineNumber, point);
                }

                return bulletRect.Right;
            }
        }
        #endregion

        #region BulletCollection
        /// <summary>
        /// Bullet collection helps the bulletlist manage the bullet instances
        /// </summary>
        public class BulletCollection : KeyedCollection<string, Bullet>
        {
            /// <summary>
            /// Keys are the display names, so adding two bullets with the same name throws, and
            /// string lookups use the default case-sensitive comparison.
            /// </summary>
            protected override string GetKeyForItem(Bullet item)
            {
                return item.Name;
            }

            /// <summary>
            /// Looks up by position in insertion order, as opposed to the indexer that takes a
            /// name.
            /// </summary>
            public Bullet GetBullet(int index)
            {
                return this[index];
            }
        }
        #endregion

        #region CircleBullet
        private class CircleBullet : Bullet
        {
            public CircleBullet(BulletList bulletList) : base("Circle", bulletList)
            {}

            protected override void Draw(Graphics g, Pen pen, Rectangle rect, int LineNumber, Point fontPoint)
            {
                // Anti-aliasing smooths the curved outline.
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.DrawEllipse(pen, rect);
            }
        }
        #endregion

        #region SolidCircleBullet
        private class SolidCircleBullet : Bullet
        {
            public SolidCircleBullet(BulletList bulletList) : base("Solid circle", bulletList)
            {}

            protected override void Draw(Graphics g, Pen pen, Rectangle rect, int LineNumber, Point fontPoint)
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                // Filling with the pen's brush gives the list's foreground colour.
                using (Brush brush = pen.Brush)
                    g.FillEllipse(brush, rect);
            }
        }
        #endregion

        #region SquareBullet
        private class SquareBullet : Bullet
        {
            public SquareBullet(BulletList bulletList) : base("Square", bulletList)
            {}

            protected override void Draw(Graphics g, Pen pen, Rectangle rect, int LineNumber, Point fontPoint)
            {
                g.DrawRectangle(pen, rect);
            }
        }
        #endregion

        #region SolidSquareBullet
        private class SolidSquareBullet : Bullet
        {
            public SolidSquareBullet(BulletList bulletList) : base("Solid square", bulletList)
            {}

            protected override void Draw(Graphics g, Pen pen, Rectangle rect, int LineNumber, Point fontPoint)
            {
                using (Brush brush = pen.Brush)
                    g.FillRectangle(brush, rect);
            }
        }
        #endregion

        #region ArrowBullet
        private class ArrowBullet : Bullet
        {
            public ArrowBullet(BulletList bulletList) : base("Arrow", bulletList)
            {}

            protected override void Draw(Graphics g, Pen pen, Rectangle rect, int LineNumber, Point fontPoint)
            {
                // Outlines a triangle that points right. For an 8-pixel rect at y 3, the corners
                // are (0,3), (0,11) and (8,7).
                RectangleF rectF = rect;
                PointF topLeft = new PointF(rectF.X, rectF.Y);
                PointF bottomLeft = new PointF(rectF.Left, rectF.Bottom);
                PointF rightMiddle = new PointF(rectF.Right, rectF.Top + (rectF.Height / 2));
                
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.DrawPolygon(pen, new PointF[] { topLeft, bottomLeft, rightMiddle });
            }
        }
        #endregion

        #region SolidArrowBullet
        private class SolidArrowBullet : Bullet
        {
            public SolidArrowBullet(BulletList bulletList) : base("Solid arrow", bulletList)
            {}

            protected override void Draw(Graphics g, Pen pen, Rectangle rect, int LineNumber, Point fontPoint)
            {
                // The same triangle as the outlined arrow, filled in the foreground colour.
                RectangleF rectF = rect;
                PointF topLeft = new PointF(rectF.X, rectF.Y);
                PointF bottomLeft = new PointF(rectF.Left, rectF.Bottom);
                PointF rightMiddle = new PointF(rectF.Right, rectF.Top + (rectF.Height / 2));

                g.SmoothingMode = SmoothingMode.AntiAlias;
                using (Brush brush = pen.Brush)
                    g.FillPolygon(brush, new PointF[] { topLeft, bottomLeft, rightMiddle });
            }
        }
        #endregion
    }
}
