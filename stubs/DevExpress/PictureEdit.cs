// Stand-in for the DevExpress PictureEdit control, which NuGet does not serve: a PictureBox that
// paints its caption over its picture. Only the members that this program calls are here.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors.Controls
{
    public enum BorderStyles { Default, NoBorder }

    public enum PictureSizeMode { Clip, Stretch }

    public enum CameraMenuItemVisibility { Auto }
}

namespace DevExpress.XtraEditors
{
    public class PictureEdit : PictureBox
    {
        public PictureEdit()
        {
            Properties = new PictureEditProperties(this);
        }

        public PictureEditProperties Properties { get; }

        /// <summary>The picture shown.</summary>
        public object EditValue
        {
            get => Image;
            // Here EditValue accepts only an Image and the cast throws for anything else, whereas
            // DevExpress PictureEdit also accepts image bytes.
            set => Image = (Image)value;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var caption = Properties.Caption;
            if (string.IsNullOrEmpty(caption.Text))
            {
                return;
            }
            var bounds = new Rectangle(Point.Empty, ClientSize);
            bounds.Offset(caption.Offset);
            var appearance = caption.Appearance;
            var font = appearance.Font ?? Font;
            if (appearance.Options.UseBackColor)
            {
                var size = e.Graphics.MeasureString(caption.Text, font).ToSize();
                using var back = new SolidBrush(appearance.BackColor);
                e.Graphics.FillRectangle(back, bounds.X + (bounds.Width - size.Width) / 2, bounds.Y + (bounds.Height - size.Height) / 2, size.Width, size.Height);
            }
            // In this stub the caption is always centered in white, and Caption.Alignment and
            // ContentPadding are ignored; DevExpress positions the caption by those properties.
            using var format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
            e.Graphics.DrawString(caption.Text, font, Brushes.White, bounds, format);
        }
    }

    public class PictureEditProperties : ISupportInitialize
    {
        private readonly PictureEdit owner;
        private PictureSizeMode sizeMode;

        public PictureEditProperties(PictureEdit owner)
        {
            this.owner = owner;
            Caption = new PictureEditCaption(owner);
        }

        public BorderStyles BorderStyle { get; set; }

        public bool ReadOnly { get; set; }

        public CameraMenuItemVisibility ShowCameraMenuItem { get; set; }

        public PictureEditCaption Caption { get; }

        /// <summary>Stretch stretches the picture over the control.</summary>
        public PictureSizeMode SizeMode
        {
            get => sizeMode;
            set
            {
                sizeMode = value;
                owner.SizeMode = value == PictureSizeMode.Stretch ? PictureBoxSizeMode.StretchImage : PictureBoxSizeMode.Normal;
            }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    public class PictureEditCaption
    {
        private readonly Control owner;
        private string text;

        public PictureEditCaption(Control owner)
        {
            this.owner = owner;
        }

        public ContentAlignment Alignment { get; set; }

        public Padding ContentPadding { get; set; }

        public Point Offset { get; set; }

        public AppearanceObject Appearance { get; } = new();

        public string Text
        {
            get => text;
            set
            {
                text = value;
                owner.Invalidate();
            }
        }
    }

    public class AppearanceObject
    {
        public Color BackColor { get; set; }

        public Font Font { get; set; }

        public AppearanceOptions Options { get; } = new();
    }

    public class AppearanceOptions
    {
        public bool UseBackColor { get; set; }
    }
}
