/*
 * Draws one image, scaled by an integer percentage, inside a scrolling control: centered when
 * smaller than the client area, clipped to it otherwise. Setting Image or Zoom passes the scaled
 * size to AutoScrollMinSize, so the base class sizes the scroll bars. The scroll position then
 * drives GetSourceImageRegion, which OnPaint combines with GetImageViewPort to build its
 * transform. Zoom must stay positive, because GetSourceImageRegion divides by it.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ImageBox
{
    /// <summary>
    /// Scrolling picture control. Zoom is a percentage; an image smaller than the client area is
    /// centered. A checkerboard shows through transparent pixels.
    /// </summary>
    public class ImageBox : ScrollableControl
    {
        private Image _image = null;
        private int _zoom = 100;
        private ImageBoxGridDisplayMode _griddisplaymode = ImageBoxGridDisplayMode.Image;
        private ImageBoxGridScale _gridscale = ImageBoxGridScale.Small;

        /// <summary>
        /// ResizeRedraw matters because the centered viewport depends on the client size, so a
        /// resize must repaint everything, not just the newly exposed strip.
        /// </summary>
        public ImageBox()
        {
            this.AutoScroll = true;
            this.DoubleBuffered = true;
            this.ResizeRedraw = true;
            this.BackColor = Color.Gray;
        }

        public Image Image { get { return _image; } set { _image = value; UpdateScrollSize(); } }
        public int Zoom { get { return _zoom; } set { _zoom = value; UpdateScrollSize(); } }
        public ImageBoxGridDisplayMode GridDisplayMode { get { return _griddisplaymode; } set { _griddisplaymode = value; Invalidate(); } }
        public ImageBoxGridScale GridScale { get { return _gridscale; } set { _gridscale = value; Invalidate(); } }

        private Size ScaledSize
        {
            // Multiplies before dividing so only the final result truncates: 333 pixels at zoom
            // 150 gives 49950 / 100 = 499. With no image the size is empty, which removes the
            // scroll range.
            get { return _image == null ? Size.Empty : new Size(_image.Width * _zoom / 100, _image.Height * _zoom / 100); }
        }

        private void UpdateScrollSize()
        {
            this.AutoScrollMinSize = ScaledSize;
            Invalidate();
        }

        /// <summary>
        /// Client rectangle the image is drawn in.
        /// </summary>
        public Rectangle GetImageViewPort()
        {
            Size s = ScaledSize;
            Rectangle client = this.ClientRectangle;
            // The viewport is the scaled size clamped to the client and then centered: a 200x100
            // image in a 500x400 client sits at (150, 150), while an image larger than the client
            // fills it from (0, 0).
            int w = System.Math.Min(s.Width, client.Width);
            int h = System.Math.Min(s.Height, client.Height);
            return new Rectangle((client.Width - w) / 2, (client.Height - h) / 2, w, h);
        }

        /// <summary>
        /// Image rectangle now visible, in image pixels.
        /// </summary>
        public Rectangle GetSourceImageRegion()
        {
            Rectangle view = GetImageViewPort();
            // AutoScrollPosition is negative once scrolled, so it is negated and divided back into
            // image pixels: at zoom 200 and position (-301, -121) the region starts at (150, 60),
            // the halves truncated.
            return new Rectangle(-AutoScrollPosition.X * 100 / _zoom, -AutoScrollPosition.Y * 100 / _zoom,
                view.Width * 100 / _zoom, view.Height * 100 / _zoom);
        }

        protected override void OnScroll(ScrollEventArgs se)
        {
            base.OnScroll(se);
            Invalidate();
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle view = GetImageViewPort();
            if (_griddisplaymode != ImageBoxGridDisplayMode.None)
            {
                // The cell edge is 8 pixels shifted by the scale's integer value, so a value of 1
                // gives 16-pixel cells; the tile holds two by two cells with the gray ones on a
                // diagonal, and the TextureBrush repeats it.
                int cell = 8 << (int)_gridscale;
                using (Bitmap tile = new Bitmap(cell * 2, cell * 2))
                {
                    using (Graphics g = Graphics.FromImage(tile))
                    {
                        g.Clear(Color.White);
                        g.FillRectangle(Brushes.LightGray, 0, 0, cell, cell);
                        g.FillRectangle(Brushes.LightGray, cell, cell, cell, cell);
                    }
                    using (TextureBrush brush = new TextureBrush(tile))
                    {
                        e.Graphics.FillRectangle(brush, _griddisplaymode == ImageBoxGridDisplayMode.Client ? this.ClientRectangle : view);
                    }
                }
            }
            if (_image != null)
            {
                // The same mapping as ImageViewer.Utils.AdjustRectangle: viewport origin less the
                // scrolled source offset, then scaled by the zoom.
                Rectangle src = GetSourceImageRegion();
                e.Graphics.SetClip(view);
                // With zoom 200 and the region at x 150, the image origin lands 300 pixels left of
                // the viewport's edge; the whole image is then drawn and the clip set above limits
                // output to the viewport.
                e.Graphics.TranslateTransform(view.X - src.X * _zoom / 100, view.Y - src.Y * _zoom / 100);
                e.Graphics.ScaleTransform(_zoom / 100F, _zoom / 100F);
                // Nearest-neighbor with a half-pixel offset draws each image pixel as a sharp
                // square block when zoomed, instead of blending neighbors.
                e.Graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
                e.Graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.Half;
                e.Graphics.DrawImage(_image, 0, 0, _image.Width, _image.Height);
                // Resetting both hands base.OnPaint and Paint handlers an untransformed, unclipped
                // Graphics.
                e.Graphics.ResetTransform();
                e.Graphics.ResetClip();
            }
            base.OnPaint(e);
        }
    }
}
