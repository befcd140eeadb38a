// Stand-in for FarPoint Spread for Windows Forms: cell borders and background pictures (FarPoint.Win).
using System.Drawing;
using System.Drawing.Drawing2D;

namespace FarPoint.Win
{
    /// <summary>A border drawn around a cell.</summary>
    public interface IBorder
    {
        /// <summary>Draws the border inside the rectangle of a cell.</summary>
        void Paint(Graphics g, Rectangle r);
    }

    /// <summary>The line styles of one side of a ComplexBorder.</summary>
    public enum ComplexBorderSideStyle { None, Solid, ThinLine, MediumLine, ThickLine, DashedLine, DottedLine, DoubleLine }

    /// <summary>One side of a ComplexBorder: style, colour, width, dash.</summary>
    public class ComplexBorderSide
    {
        public ComplexBorderSide(ComplexBorderSideStyle style) : this(style, Color.Black) { }
        public ComplexBorderSide(ComplexBorderSideStyle style, Color color)
        {
            Style = style;
            Color = color;
        }
        public ComplexBorderSideStyle Style { get; }
        public Color Color { get; }
        public int Width
        {
            get
            {
                switch (Style)
                {
                    case ComplexBorderSideStyle.None: return 0;
                    case ComplexBorderSideStyle.MediumLine: return 2;
                    case ComplexBorderSideStyle.ThickLine:
                    case ComplexBorderSideStyle.DoubleLine: return 3;
                    default: return 1;
                }
            }
        }
        public DashStyle DashStyle
        {
            get { return Style == ComplexBorderSideStyle.DashedLine ? DashStyle.Dash : Style == ComplexBorderSideStyle.DottedLine ? DashStyle.Dot : DashStyle.Solid; }
        }
    }

    /// <summary>A border with its own style per side (a missing side is not drawn).</summary>
    public class ComplexBorder : IBorder
    {
        public ComplexBorder(ComplexBorderSide left, ComplexBorderSide top, ComplexBorderSide right, ComplexBorderSide bottom)
        {
            ComplexBorderSide none = new ComplexBorderSide(ComplexBorderSideStyle.None);
            Left = left ?? none; Top = top ?? none; Right = right ?? none; Bottom = bottom ?? none;
        }
        public ComplexBorderSide Left { get; }
        public ComplexBorderSide Top { get; }
        public ComplexBorderSide Right { get; }
        public ComplexBorderSide Bottom { get; }

        public void Paint(Graphics g, Rectangle r)
        {
            Side(g, Left, r.Left, r.Top, r.Left, r.Bottom - 1);
            Side(g, Top, r.Left, r.Top, r.Right - 1, r.Top);
            Side(g, Right, r.Right - 1, r.Top, r.Right - 1, r.Bottom - 1);
            Side(g, Bottom, r.Left, r.Bottom - 1, r.Right - 1, r.Bottom - 1);
        }

        private static void Side(Graphics g, ComplexBorderSide s, int x1, int y1, int x2, int y2)
        {
            if (s.Width == 0) return;
            using (Pen p = new Pen(s.Color, s.Width) { DashStyle = s.DashStyle })
                g.DrawLine(p, x1, y1, x2, y2);
        }
    }

    /// <summary>A plain line border of one colour and thickness on the chosen sides.</summary>
    public class LineBorder : IBorder
    {
        public LineBorder(Color color) : this(color, 1) { }
        public LineBorder(Color color, int thickness) : this(color, thickness, true, true, true, true) { }
        public LineBorder(Color color, int thickness, bool left, bool top, bool right, bool bottom)
        {
            Color = color; Thickness = thickness; Left = left; Top = top; Right = right; Bottom = bottom;
        }
        public Color Color { get; }
        public int Thickness { get; }
        public bool Left { get; }
        public bool Top { get; }
        public bool Right { get; }
        public bool Bottom { get; }

        public void Paint(Graphics g, Rectangle r)
        {
            using (Pen p = new Pen(Color, Thickness))
            {
                if (Left) g.DrawLine(p, r.Left, r.Top, r.Left, r.Bottom - 1);
                if (Top) g.DrawLine(p, r.Left, r.Top, r.Right - 1, r.Top);
                if (Right) g.DrawLine(p, r.Right - 1, r.Top, r.Right - 1, r.Bottom - 1);
                if (Bottom) g.DrawLine(p, r.Left, r.Bottom - 1, r.Right - 1, r.Bottom - 1);
            }
        }
    }

    /// <summary>How a background picture is placed in a cell.</summary>
    public enum RenderStyle { Normal, Centered, Stretch }

    /// <summary>A picture drawn as the background of a cell.</summary>
    public class Picture
    {
        public Picture(Image image, RenderStyle style) : this(image, style, Color.Empty) { }
        public Picture(Image image, RenderStyle style, Color backColor)
        {
            Image = image; Style = style; BackColor = backColor;
        }
        public Image Image { get; }
        public RenderStyle Style { get; }
        /// <summary>Colour filled behind the picture (Empty: none).</summary>
        public Color BackColor { get; }

        /// <summary>Draws the picture into the cell rectangle as its style says.</summary>
        public void Paint(Graphics g, Rectangle r)
        {
            if (!BackColor.IsEmpty) using (SolidBrush b = new SolidBrush(BackColor)) g.FillRectangle(b, r);
            if (Image == null) return;
            switch (Style)
            {
                case RenderStyle.Stretch: g.DrawImage(Image, r); break;
                case RenderStyle.Centered:
                    g.DrawImage(Image, r.Left + (r.Width - Image.Width) / 2, r.Top + (r.Height - Image.Height) / 2, Image.Width, Image.Height);
                    break;
                default: g.DrawImage(Image, r.Left, r.Top, Image.Width, Image.Height); break;
            }
        }
    }
}
