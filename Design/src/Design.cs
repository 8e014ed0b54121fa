using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ExecuteManager
{
    public sealed class exPanel: Panel
    {
        public exPanel()
        {
            this.SetStyle(ControlStyles.DoubleBuffer, true);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // Alpha 115 of 255 keeps the gradient about 45% opaque over what base.OnPaint drew.
            LinearGradientBrush gr = new LinearGradientBrush(ClientRectangle, Color.FromArgb(115, Color.LightBlue), Color.FromArgb(115, Color.Blue), LinearGradientMode.ForwardDiagonal);

            e.Graphics.FillRectangle(gr, ClientRectangle);

            gr.Dispose();
        }
    }

    public sealed class exButton: Button
    {
        bool underMouse;

        public exButton()
        {
            this.SetStyle(ControlStyles.DoubleBuffer, true);
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            // The base drawing runs first and the translucent fill lies over it, so the text stays
            // visible through the tint.
            base.OnPaint(pevent);

            // The region steps one pixel in at each corner, so for w = 100 the top row runs from x
            // = 1 to x = 99 and the corner pixels fall outside the region.
            int w = this.Width, h = this.Height;

            // A rectangle with clipped corners, as the union of two rectangles: a path region has
            // no scans in Mono's libgdiplus and would clip the whole button away.
            Region region = new Region(new Rectangle(1, 0, w - 2, h));
            region.Union(new Rectangle(0, 1, w, h - 2));
            this.Region = region;

            // Alpha 70 under the mouse against 110 otherwise is about 27% versus 43% opacity, so
            // the gradient is fainter while hovered.
            LinearGradientBrush gr = new LinearGradientBrush(ClientRectangle, Color.FromArgb(underMouse ? 70: 110, Color.LightBlue), Color.FromArgb(underMouse ? 70 : 110, Color.Blue), LinearGradientMode.Vertical);

            pevent.Graphics.FillRectangle(gr, ClientRectangle);

            gr.Dispose();
        }

        protected override void OnMouseEnter(EventArgs e) {
            base.OnMouseEnter(e);
            // Only the flag changes here; the fill picks it up on the next paint.
            underMouse = true;
        }

        protected override void OnMouseLeave(EventArgs e) {
            base.OnMouseLeave(e);
            underMouse = false;
        }
    }

    public sealed class exSwitchButton: Button
    {
        bool m_isChecked;

        public exSwitchButton()
        {
            // A new switch starts on, so it paints green.
            this.m_isChecked = true;
            this.SetStyle(ControlStyles.DoubleBuffer, true);
        }

        public bool isChecked
        {
            set
            {
                this.m_isChecked = value;
                // Repaints so the new colour shows without waiting for another paint.
                this.Invalidate();
            }
            get
            {
                return this.m_isChecked;
            }
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            base.OnPaint(pevent);

            int w = this.Width, h = this.Height;

            // A rectangle with clipped corners, built as in exButton.
            Region region = new Region(new Rectangle(1, 0, w - 2, h));
            region.Union(new Rectangle(0, 1, w, h - 2));
            this.Region = region;

            LinearGradientBrush gr = new LinearGradientBrush(ClientRectangle, Color.FromArgb(130, this.m_isChecked? Color.LightGreen: Color.LightCoral), Color.FromArgb(130, this.m_isChecked? Color.Green: Color.Red), LinearGradientMode.Vertical);

            pevent.Graphics.FillRectangle(gr, ClientRectangle);

            gr.Dispose();
        }
    }
}
