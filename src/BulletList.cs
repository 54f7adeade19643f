/*
 * Draws a vertical list of text lines, each preceded by the selected bullet glyph. Setting
 * ListEntries, Mode or LineSpacing, or changing the font or the control size, calls AdjustList. In
 * Autosize mode AdjustList resizes the control to fit the lines, and in the other modes it
 * repaints. OnPaint then walks the entries: it draws the bullet, then the text to its right, and
 * asks CalcNextLinePos for the top of the next line. Normal and Autosize modes keep lines a fixed
 * LineSpacing apart, while StretchList spreads them over the client height.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace ElveVo.Controls.Dotnetfx20
{
    /// <summary>
    /// BulletList control
    /// </summary>
    [Designer(typeof(BulletListDesigner))]
    [DefaultProperty("ListEntries")]
    public partial class BulletList : UserControl
    {
        #region SizeMode enum
        public enum SizeMode
        {
            Normal,
            StretchList,
            Autosize
        }

        #endregion

        #region Constants

        private const SizeMode defaultSizeMode      = SizeMode.Normal;
        private const string   defaultBulletStyle   = "Solid circle";
        private const int      defaultBulletSize    = 50;
        private const int      defaultManualLineSpacing = 4;
        private const bool     defaultStretchList   = false;
        private const int      defaultTextPadding   = 0;
        private const string   pg_appearance        = "Appearance";
        private const string   pg_behavior          = "Behavior";
        private const string   pg_layout            = "Layout";
        private const string   pg_list              = "list";

        #endregion

        #region Member vars
        
        private IContainer components;
        private SizeMode  sizeMode;
        /// <summary>
        /// The constructor sets this through BulletStyle, and BulletStyle, BulletSize, OnPaint and
        /// OnFontChanged all dereference it.
        /// </summary>
        private Bullet    bullet;
        private string[]  items;
        private int       autoLineSpacing;
        private int       manualLineSpacing = defaultManualLineSpacing;
        private int       textPadding;
        private BulletCollection bullets    = new BulletCollection();
        /// <summary>
        /// Percentage of FontHeight that Bullet.InitBullet reads. The BulletSize setter keeps it
        /// within 0 to 100.
        /// </summary>
        protected int     bulletSize        = defaultBulletSize;

        #endregion

        public BulletList()
        {
            InitializeComponent();

            // Every style must be registered before BulletStyle is set, because the setter accepts
            // only names already in the collection. Each bullet sizes itself from the current font
            // when it is created.
            bullets.Add(new CircleBullet(this));
            bullets.Add(new SolidCircleBullet(this));
            bullets.Add(new SquareBullet(this));
            bullets.Add(new SolidSquareBullet(this));
            bullets.Add(new ArrowBullet(this));
            bullets.Add(new SolidArrowBullet(this));
            
            // defaultBulletStyle must equal one of the names registered above; otherwise bullet
            // stays null.
            BulletStyle = defaultBulletStyle;
        }

        #region Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            this.AutoScaleMode = AutoScaleMode.Font;
        }

        #endregion

        #region Properties
        [Category(pg_layout)]
        [DefaultValue(defaultSizeMode)]
        public SizeMode Mode
        {
            get { return this.sizeMode; }
            set
            {
                // Only a real change triggers a relayout.
                if (value != sizeMode)
                {
                    this.sizeMode = value;
                    this.AdjustList();
                }
            }
        }

        [Browsable(false)]
        public BulletCollection Bullets
        {
            get { return this.bullets; }
        }

        /// <summary>
        /// RefreshProperties.All makes the property grid re-read every property after a change, so
        /// a height that Autosize changed shows at once.
        /// </summary>
        [DefaultValue(defaultManualLineSpacing)]
        [Description("Sets the line spacing whem Mode=SizeMode.Normal or Mode=SizeMode.AutoSize.")]
        [Category(pg_behavior)]
        [RefreshProperties(RefreshProperties.All)]
        public int LineSpacing
        {
            get { return this.manualLineSpacing; }
            set
            {
                // Zero is allowed. The value shapes layout only in Normal and Autosize modes, but
                // a change relays out in every mode.
                if (value < 0) throw new ArgumentOutOfRangeException();
                
                if (value != manualLineSpacing)
                {
                    this.manualLineSpacing = value;
                    this.AdjustList();
                }
            }
        }

        [Category(pg_appearance)]
        [DefaultValue(defaultTextPadding)]
        [Description("The additional space between the bullet and the list entry text.")]
        public int TextPadding
        {
            get { return this.textPadding; }
            set
            {
                if (value < 0) throw new ArgumentOutOfRangeException();

                if (value != textPadding)
                {
                    this.textPadding = value;
                    // Padding only shifts the text sideways, so a repaint is enough without a
                    // relayout.
                    this.Refresh();
                }
            }
        }

        [MergableProperty(true)]
        [DefaultValue(defaultBulletStyle)]
        [Category(pg_appearance)]
        [Editor(typeof(BulletStyleEditor), typeof(UITypeEditor))]
        [Description("The current bullet style.")]
        public string BulletStyle
        {
            get { return bullet.Name; }
            set
            {
                // Null, empty and unknown names are ignored, and the current style stays.
                if (String.IsNullOrEmpty(value))
                    return;
                else if (bullet == null || value != bullet.Name)
                    if (bullets.Contains(value))
                    {
                        this.bullet = bullets[value];
                        // Font and size changes re-initialise only the selected bullet, so a newly
                        // chosen one may hold old sizes until this call.
                        bullet.InitBullet();
                        this.Invalidate();
                    }
            }
        }

        [Description("The Bullet size as a percentage of the current Font height.")]
        [DefaultValue(defaultBulletSize)]
        [Category(pg_appearance)]
        [Editor(typeof(BulletSizeEditor), typeof(UITypeEditor))]
        public int BulletSize
        {
            get { return bulletSize; }
            set
            {
                // The range matches the 0 to 100 track bar of BulletSizeEditor.
                if (value < 0 || value > 100) throw new ArgumentOutOfRangeException("value", "Value must be between 0-100%");

                if (bulletSize != value)
                {
                    bulletSize = value;
                    bullet.InitBullet();
                    this.Invalidate();
                }
            }
        }

        [TypeConverter(typeof(ListEntriesConverter))]
        [Category(pg_list)]
        [DefaultValue((string)null)]
        [Description("The collection of strings to display in the list.")]
        public string[] ListEntries
        {
            get { return this.items; }
            set
            {
                // There is no equality check, so every assignment relays out. The Refresh that
                // follows is needed because AdjustList returns early for a null or empty list, and
                // the lines drawn before must still be cleared.
                this.items = value;
                this.AdjustList();
                this.Refresh();
            }
        }
        #endregion

        #region Events

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint (e);

            if (items == null || items.Length == 0)
                return;

            int bulletWidth = 0;
            int linePos = 0;

            for (int i = 0; i < items.Length; i++)
            {
                // Line numbers passed to the bullet start at 1. The returned right edge of the
                // bullet places the text.
                bulletWidth = bullet.DrawBullet(e.Graphics, new Point(0, linePos), i + 1);
                TextRenderer.DrawText(e.Graphics, items[i], this.Font, new Point(bulletWidth + textPadding, linePos), this.ForeColor);
                // Lines must be drawn in order, because each line's top derives from the previous
                // one.
                linePos = CalcNextLinePos(i, linePos);
            }
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged (e);
            // The bullet must take the new FontHeight before layout and painting use it.
            bullet.InitBullet();
            this.AdjustList();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // In Autosize mode this runs again when SizeControlToList changes Height. The second
            // pass sets the same height, which raises no further size change.
            this.AdjustList();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Normal mode only invalidates, StretchList recomputes the gap, and Autosize resizes the
        /// control. Every non-empty list is then repainted at once.
        /// </summary>
        private void AdjustList()
        {
            if (items == null || items.Length == 0) return;

            switch (sizeMode)
            {
                case SizeMode.Normal:
                    this.Invalidate();
                    break;

                case SizeMode.StretchList:
                    SetAutoLineSpacing();
                    break;

                case SizeMode.Autosize:
                    SizeControlToList();
                    break;
            }

            this.Refresh();
        }

        private void SetAutoLineSpacing()
        {
            if (items.Length == 0)
            {
                autoLineSpacing = 0;
                return;
            }

            int totalLineHeight = CalcTotalLineHeight();

            // Spreads the height that the text does not use over the gaps between lines. Example:
            // client height 101 and three lines of FontHeight 15 give (101 - 45) / 2 = 28.
            autoLineSpacing = (int) Math.Round((float) (ClientSize.Height - totalLineHeight) / (items.Length - 1), 0);
        }

        private int CalcNextLinePos(int currLine, int currLinePos)
        {
            int nextLinePos = 0;

            if (Mode == SizeMode.Normal || Mode == SizeMode.Autosize)
            {
                // Example: FontHeight 15 and spacing 4 put line tops at 0, 19 and 38.
                nextLinePos = currLinePos + FontHeight + manualLineSpacing;
            }
            else
            {
                // StretchList recomputes the gap at every line from the space still left, so
                // rounding remainders pass to later gaps. Example: client height 101, three lines
                // of 15. From top 0 the free space is 100, (100 - 45) / 2 = 27, and the next top
                // is 42. From 42 the free space is 58, (58 - 30) / 1 = 28, and the next top is 85,
                // so the last line ends at 100, one pixel above the client bottom.
                int freeVertSpace = ClientSize.Height - 1 - currLinePos;
                int linesToDraw = items.Length - currLine;

                // The last line has no successor, so 0 is returned, and the paint loop ends
                // without using it.
                if (linesToDraw > 1)
                {
                    int autoLineSpacing = (freeVertSpace - linesToDraw * FontHeight) / (linesToDraw - 1);
                    nextLinePos =  currLinePos + FontHeight + autoLineSpacing;
                }
            }

            return nextLinePos;
        }

        private void SizeControlToList()
        {
            // Example: three lines of 15 with spacing 4 give 1 + 45 + 8 = 54, which is the bottom
            // of the last line at 38 + 15 plus one pixel.
            Height = 1 + CalcTotalLineHeight() + (items.Length - 1) * manualLineSpacing;
        }

        private int CalcTotalLineHeight()
        {
            return FontHeight * items.Length;
        }
        #endregion

    }
}
