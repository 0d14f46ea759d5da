/*
 * A caption-and-track slider control that turns mouse drags and key presses into an integer value
 * kept within Minimum..Maximum. Every change goes through the Value setter, which clamps, repaints
 * and raises ValueChanged only when the stored value really changes. Setting Minimum or Maximum
 * re-applies the current value, so it is clamped to the new range at once. Painting and mouse
 * mapping share TrackRectangle, so the thumb is drawn where a click at that x would put the value.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace InsolationAnalysis.Controls
{
    /// <summary>
    /// A track bar that draws its Text as a caption above the track. The value follows the mouse
    /// on the track, the arrow keys (SmallChange) and Page Up/Down (LargeChange).
    /// </summary>
    public class CustomTrackBar : Control
    {
        public enum ColorSchemas
        {
            Default
        }

        private int m_value = 0;
        private int m_minimum = 0;
        private int m_maximum = 100;

        public event EventHandler ValueChanged;

        public CustomTrackBar()
        {
            // UserPaint with AllPaintingInWmPaint and OptimizedDoubleBuffer lets OnPaint draw the
            // whole control without flicker; ResizeRedraw is needed because the track width
            // follows Width, and Selectable lets a click give it focus for the keys.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer
                | ControlStyles.ResizeRedraw | ControlStyles.Selectable | ControlStyles.SupportsTransparentBackColor, true);
            LargeChange = 5;
            SmallChange = 1;
            ThumbSize = 1;
            TrackBarBorderColor = Color.Gray;
            TrackBarInnerColor = Color.White;
            TrackBarOuterColor = Color.White;
        }

        public ColorSchemas ColorSchema { get; set; }
        public int Distance { get; set; }
        public uint LargeChange { get; set; }
        public uint SmallChange { get; set; }
        public int ThumbSize { get; set; }
        public Color TrackBarBorderColor { get; set; }
        public Color TrackBarInnerColor { get; set; }
        public Color TrackBarOuterColor { get; set; }

        public int Minimum
        {
            get { return m_minimum; }
            // Reassigning Value re-clamps the current value; e.g. a value of 80 with Maximum then
            // set to 50 becomes 50 and raises ValueChanged.
            set { m_minimum = value; Value = m_value; Invalidate(); }
        }

        public int Maximum
        {
            get { return m_maximum; }
            set { m_maximum = value; Value = m_value; Invalidate(); }
        }

        /// <summary>
        /// Kept within Minimum..Maximum; ValueChanged is raised when it changes.
        /// </summary>
        public int Value
        {
            get { return m_value; }
            set
            {
                // With 0..100, 120 gives 100 and -5 gives 0; if Minimum exceeds Maximum the result
                // is Minimum.
                int newValue = Math.Max(m_minimum, Math.Min(m_maximum, value));
                if (newValue != m_value)
                {
                    m_value = newValue;
                    Invalidate();
                    // Raised after the field and repaint are updated, so handlers read the new
                    // Value.
                    ValueChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        private Rectangle TrackRectangle
        {
            get
            {
                // The track starts below one caption line plus a 4 px gap, 6 px in from the left;
                // its width is kept at least 1 so SetValueFromX never divides by zero.
                int top = Font.Height + 4;
                return new Rectangle(6, top + 4, Math.Max(1, Width - 13), 4);
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            TextRenderer.DrawText(g, Text, Font, new Point(0, 0), Enabled ? ForeColor : SystemColors.GrayText);

            Rectangle track = TrackRectangle;
            using (Brush outer = new SolidBrush(TrackBarOuterColor))
            using (Brush inner = new SolidBrush(TrackBarInnerColor))
            using (Pen border = new Pen(TrackBarBorderColor))
            {
                g.FillRectangle(outer, track);
                g.FillRectangle(inner, Rectangle.Inflate(track, -1, -1));
                g.DrawRectangle(border, track);

                // Range is at least 1 so equal Minimum and Maximum do not divide by zero; the long
                // cast keeps the product from overflowing. E.g. Width 113 gives a track at Left 6,
                // Width 100, so value 25 in 0..100 puts the thumb centre at x 31.
                int range = Math.Max(1, m_maximum - m_minimum);
                int x = track.Left + (int)((long)(m_value - m_minimum) * track.Width / range);
                // Default ThumbSize 1 gives a 10 px wide thumb reaching 5 px above and below the
                // track.
                int half = 4 + ThumbSize;
                Rectangle thumb = new Rectangle(x - half, track.Top - 5, 2 * half, track.Height + 10);
                g.FillRectangle(Enabled ? SystemBrushes.ControlDark : SystemBrushes.ControlLight, thumb);
                g.DrawRectangle(border, thumb);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Taking focus on click makes the arrow and page keys go to this control afterwards.
            Focus();
            if (e.Button == MouseButtons.Left)
            {
                SetValueFromX(e.X);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.Button == MouseButtons.Left)
            {
                SetValueFromX(e.X);
            }
        }

        private void SetValueFromX(int x)
        {
            Rectangle track = TrackRectangle;
            // The fraction falls outside 0..1 when the pointer is past either end; the Value
            // setter clamps it. E.g. track Left 6, Width 100, range 0..100 and x 56 give 0.5 and
            // value 50.
            double fraction = (double)(x - track.Left) / track.Width;
            Value = m_minimum + (int)Math.Round(fraction * (m_maximum - m_minimum));
        }

        protected override bool IsInputKey(Keys keyData)
        {
            // Arrow keys otherwise move focus between controls; declaring them input keys sends
            // them to OnKeyDown.
            return keyData == Keys.Left || keyData == Keys.Right || keyData == Keys.Up || keyData == Keys.Down || base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            switch (e.KeyCode)
            {
                case Keys.Left:
                case Keys.Down:
                    // At Minimum, stepping down is clamped back to the same value, so no
                    // ValueChanged is raised.
                    Value -= (int)SmallChange;
                    break;
                case Keys.Right:
                case Keys.Up:
                    Value += (int)SmallChange;
                    break;
                case Keys.PageDown:
                    Value -= (int)LargeChange;
                    break;
                case Keys.PageUp:
                    Value += (int)LargeChange;
                    break;
            }
        }
    }
}
