/*
 * Two panels show a QuoteEntry status message as a row of 36-pixel picture controls laid out in
 * InitializeComponent. StatusBarPanel writes eight integer fields as centred captions over one
 * shared image. Its constructor gives every caption the same backing colour and bold 11-point
 * font. ImageIndicatorPanel instead swaps the image of three controls by the first three numbers.
 * Both update methods cast the message without checking, so callers must pass a QuoteEntry.
 */
using System.Drawing;
using App.KeyResolution;

namespace GwinProviders
{
	internal class StatusBarPanel : Views.ViewBase
	{
		DevExpress.XtraEditors.PictureEdit picBk1;
		DevExpress.XtraEditors.PictureEdit picBk2;
		DevExpress.XtraEditors.PictureEdit picBk3;
		DevExpress.XtraEditors.PictureEdit picBk4;
		DevExpress.XtraEditors.PictureEdit picMain1;
		DevExpress.XtraEditors.PictureEdit picMain2;
		DevExpress.XtraEditors.PictureEdit picMain3;
		DevExpress.XtraEditors.PictureEdit picMain4;
		private System.ComponentModel.IContainer components;
		public StatusBarPanel()
		{
			InitializeComponent();
			// Assignment is right-associative, so the one colour value at the end of the chain
			// reaches all eight captions.
			picBk1.Properties.Caption.Appearance.BackColor = picBk2.Properties.Caption.Appearance.BackColor =
			picMain4.Properties.Caption.Appearance.BackColor = picBk3.Properties.Caption.Appearance.BackColor =
			picMain3.Properties.Caption.Appearance.BackColor = picBk4.Properties.Caption.Appearance.BackColor =
			picMain2.Properties.Caption.Appearance.BackColor = picMain1.Properties.Caption.Appearance.BackColor = System.Drawing.Color.FromArgb(64, 186, 227);

			// The chain hands the same Font object to all eight captions rather than a copy each,
			// with the family name from ApiStrings.bFv.
			picBk1.Properties.Caption.Appearance.Font = picBk2.Properties.Caption.Appearance.Font =
			picMain4.Properties.Caption.Appearance.Font = picBk3.Properties.Caption.Appearance.Font =
			picMain3.Properties.Caption.Appearance.Font = picBk4.Properties.Caption.Appearance.Font =
			picMain2.Properties.Caption.Appearance.Font = picMain1.Properties.Caption.Appearance.Font = new Font(AppRuntime.ApiStrings.bFv(), 11F, FontStyle.Bold);

			// Without UseBackColor set to true, the BackColor assigned above would not be applied
			// to the captions.
			picBk1.Properties.Caption.Appearance.Options.UseBackColor = picBk2.Properties.Caption.Appearance.Options.UseBackColor =
			picMain4.Properties.Caption.Appearance.Options.UseBackColor = picBk3.Properties.Caption.Appearance.Options.UseBackColor =
			picMain3.Properties.Caption.Appearance.Options.UseBackColor = picBk4.Properties.Caption.Appearance.Options.UseBackColor =
			picMain2.Properties.Caption.Appearance.Options.UseBackColor = picMain1.Properties.Caption.Appearance.Options.UseBackColor = true;
		}
		/// <summary>
		/// Throws InvalidCastException unless message is a QuoteEntry. The four picMain captions take
		/// Number1 to Number4, then picBk4 to picBk1 take Number5 to Number8, which fills the icons left to right
		/// (x = 12 to 418).
		/// </summary>
		public override void UpdateCaptions(StatusMessage message)
		{
			// A wrong message type throws on this first cast, so no caption changes at all rather
			// than some of them.
			picMain1.Properties.Caption.Text = ((Services.QuoteEntry)message).Number1.ToString();
			picMain2.Properties.Caption.Text = ((Services.QuoteEntry)message).Number2.ToString();
			picMain3.Properties.Caption.Text = ((Services.QuoteEntry)message).Number3.ToString();
			picMain4.Properties.Caption.Text = ((Services.QuoteEntry)message).Number4.ToString();
			picBk4.Properties.Caption.Text = ((Services.QuoteEntry)message).Number5.ToString();
			picBk3.Properties.Caption.Text = ((Services.QuoteEntry)message).Number6.ToString();
			picBk2.Properties.Caption.Text = ((Services.QuoteEntry)message).Number7.ToString();
			picBk1.Properties.Caption.Text = ((Services.QuoteEntry)message).Number8.ToString();
		}
		/// <summary>
		/// The components container is released only on an explicit dispose, not during
		/// finalization, before the base class releases its own resources.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region 组件设计器生成的代码

		/// <summary> 
		/// 设计器支持所需的方法 - 不要修改
		/// 使用代码编辑器修改此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.picMain1 = new DevExpress.XtraEditors.PictureEdit();
			this.picMain2 = new DevExpress.XtraEditors.PictureEdit();
			this.picMain3 = new DevExpress.XtraEditors.PictureEdit();
			this.picMain4 = new DevExpress.XtraEditors.PictureEdit();
			this.picBk4 = new DevExpress.XtraEditors.PictureEdit();
			this.picBk3 = new DevExpress.XtraEditors.PictureEdit();
			this.picBk2 = new DevExpress.XtraEditors.PictureEdit();
			this.picBk1 = new DevExpress.XtraEditors.PictureEdit();
			((System.ComponentModel.ISupportInitialize)(this.picMain1.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.picMain2.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.picMain3.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.picMain4.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.picBk4.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.picBk3.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.picBk2.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.picBk1.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// picMain1
			// 
			this.picMain1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.picMain1.EditValue = ImageResources.n();
			this.picMain1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.picMain1.Location = new System.Drawing.Point(12, 15);
			this.picMain1.Name = AppRuntime.ApiStrings.blT();
			this.picMain1.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.picMain1.Properties.Caption.Alignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.picMain1.Properties.Caption.ContentPadding = new System.Windows.Forms.Padding(0);
			this.picMain1.Properties.Caption.Offset = new System.Drawing.Point(0, 0);
			this.picMain1.Properties.Caption.Text = AppRuntime.ApiStrings.nJ();
			this.picMain1.Properties.ReadOnly = true;
			this.picMain1.Properties.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Stretch;
			this.picMain1.Size = new System.Drawing.Size(36, 36);
			this.picMain1.TabIndex = 8;
			// 
			// picMain2
			// 
			this.picMain2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.picMain2.EditValue = ImageResources.n();
			this.picMain2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.picMain2.Location = new System.Drawing.Point(70, 15);
			this.picMain2.Name = AppRuntime.ApiStrings.blt();
			this.picMain2.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.picMain2.Properties.Caption.Alignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.picMain2.Properties.Caption.ContentPadding = new System.Windows.Forms.Padding(0);
			this.picMain2.Properties.Caption.Offset = new System.Drawing.Point(0, 0);
			this.picMain2.Properties.Caption.Text = AppRuntime.ApiStrings.nJ();
			this.picMain2.Properties.ReadOnly = true;
			this.picMain2.Properties.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Stretch;
			this.picMain2.Size = new System.Drawing.Size(36, 36);
			this.picMain2.TabIndex = 9;
			// 
			// picMain3
			// 
			this.picMain3.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.picMain3.EditValue = ImageResources.n();
			this.picMain3.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.picMain3.Location = new System.Drawing.Point(128, 15);
			this.picMain3.Name = AppRuntime.ApiStrings.blU();
			this.picMain3.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.picMain3.Properties.Caption.Alignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.picMain3.Properties.Caption.ContentPadding = new System.Windows.Forms.Padding(0);
			this.picMain3.Properties.Caption.Offset = new System.Drawing.Point(0, 0);
			this.picMain3.Properties.Caption.Text = AppRuntime.ApiStrings.nJ();
			this.picMain3.Properties.ReadOnly = true;
			this.picMain3.Properties.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Stretch;
			this.picMain3.Size = new System.Drawing.Size(36, 36);
			this.picMain3.TabIndex = 10;
			// 
			// picMain4
			// 
			this.picMain4.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.picMain4.EditValue = ImageResources.n();
			this.picMain4.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.picMain4.Location = new System.Drawing.Point(186, 15);
			this.picMain4.Name = AppRuntime.ApiStrings.blu();
			this.picMain4.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.picMain4.Properties.Caption.Alignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.picMain4.Properties.Caption.ContentPadding = new System.Windows.Forms.Padding(0);
			this.picMain4.Properties.Caption.Offset = new System.Drawing.Point(0, 0);
			this.picMain4.Properties.Caption.Text = AppRuntime.ApiStrings.nJ();
			this.picMain4.Properties.ReadOnly = true;
			this.picMain4.Properties.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Stretch;
			this.picMain4.Size = new System.Drawing.Size(36, 36);
			this.picMain4.TabIndex = 11;
			// 
			// picBk4
			// 
			this.picBk4.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.picBk4.EditValue = ImageResources.n();
			this.picBk4.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.picBk4.Location = new System.Drawing.Point(244, 15);
			this.picBk4.Name = AppRuntime.ApiStrings.blV();
			this.picBk4.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.picBk4.Properties.Caption.Alignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.picBk4.Properties.Caption.ContentPadding = new System.Windows.Forms.Padding(0);
			this.picBk4.Properties.Caption.Offset = new System.Drawing.Point(0, 0);
			this.picBk4.Properties.Caption.Text = AppRuntime.ApiStrings.nJ();
			this.picBk4.Properties.ReadOnly = true;
			this.picBk4.Properties.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Stretch;
			this.picBk4.Size = new System.Drawing.Size(36, 36);
			this.picBk4.TabIndex = 12;
			// 
			// picBk3
			// 
			this.picBk3.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.picBk3.EditValue = ImageResources.n();
			this.picBk3.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.picBk3.Location = new System.Drawing.Point(302, 15);
			this.picBk3.Name = AppRuntime.ApiStrings.blW();
			this.picBk3.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.picBk3.Properties.Caption.Alignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.picBk3.Properties.Caption.ContentPadding = new System.Windows.Forms.Padding(0);
			this.picBk3.Properties.Caption.Offset = new System.Drawing.Point(0, 0);
			this.picBk3.Properties.Caption.Text = AppRuntime.ApiStrings.nJ();
			this.picBk3.Properties.ReadOnly = true;
			this.picBk3.Properties.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Stretch;
			this.picBk3.Size = new System.Drawing.Size(36, 36);
			this.picBk3.TabIndex = 13;
			// 
			// picBk2
			// 
			this.picBk2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.picBk2.EditValue = ImageResources.n();
			this.picBk2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.picBk2.Location = new System.Drawing.Point(360, 15);
			this.picBk2.Name = AppRuntime.ApiStrings.blw();
			this.picBk2.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.picBk2.Properties.Caption.Alignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.picBk2.Properties.Caption.ContentPadding = new System.Windows.Forms.Padding(0);
			this.picBk2.Properties.Caption.Offset = new System.Drawing.Point(0, 0);
			this.picBk2.Properties.Caption.Text = AppRuntime.ApiStrings.nJ();
			this.picBk2.Properties.ReadOnly = true;
			this.picBk2.Properties.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Stretch;
			this.picBk2.Size = new System.Drawing.Size(36, 36);
			this.picBk2.TabIndex = 14;
			// 
			// picBk1
			// 
			this.picBk1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.picBk1.EditValue = ImageResources.n();
			this.picBk1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.picBk1.Location = new System.Drawing.Point(418, 15);
			this.picBk1.Name = AppRuntime.ApiStrings.blX();
			this.picBk1.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.picBk1.Properties.Caption.Alignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.picBk1.Properties.Caption.ContentPadding = new System.Windows.Forms.Padding(0);
			this.picBk1.Properties.Caption.Offset = new System.Drawing.Point(0, 0);
			this.picBk1.Properties.Caption.Text = AppRuntime.ApiStrings.nJ();
			this.picBk1.Properties.ReadOnly = true;
			this.picBk1.Properties.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Stretch;
			this.picBk1.Size = new System.Drawing.Size(36, 36);
			this.picBk1.TabIndex = 15;
			// 
			// StatusBarPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 18F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.picBk1);
			this.Controls.Add(this.picBk2);
			this.Controls.Add(this.picBk3);
			this.Controls.Add(this.picBk4);
			this.Controls.Add(this.picMain4);
			this.Controls.Add(this.picMain3);
			this.Controls.Add(this.picMain2);
			this.Controls.Add(this.picMain1);
			this.Name = AppRuntime.ApiStrings.blY();
			this.Size = new System.Drawing.Size(579, 80);
			((System.ComponentModel.ISupportInitialize)(this.picMain1.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.picMain2.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.picMain3.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.picMain4.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.picBk4.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.picBk3.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.picBk2.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.picBk1.Properties)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion
	}
	/// <summary>
	/// Three picture controls sit left to right at x = 14, 65 and 116 and show an image chosen by
	/// Number1, Number2 and Number3 in that order.
	/// </summary>
	internal class ImageIndicatorPanel : Views.ViewBase
	{
		DevExpress.XtraEditors.PictureEdit picMain1;
		DevExpress.XtraEditors.PictureEdit picH1;
		DevExpress.XtraEditors.PictureEdit picH2;
		private System.ComponentModel.IContainer components;
		public ImageIndicatorPanel()
		{
			InitializeComponent();
		}
		public override void UpdateImages(StatusMessage message)
		{
			// For example, Number1 = 3 gives picMain1 the ImageResources.y image, while Number2 =
			// 0 gives picH1 the fallback image.
			picMain1.Image = GetIndicatorImage(((Services.QuoteEntry)message).Number1);
			picH1.Image = GetIndicatorImage(((Services.QuoteEntry)message).Number2);
			picH2.Image = GetIndicatorImage(((Services.QuoteEntry)message).Number3);
		}
		Image GetIndicatorImage(int number)
		{
			// Only the values 1 to 6 have their own resource method. Any other value, including 0
			// and negatives, falls through to ImageResources.Bm below.
			switch (number)
			{
				case 1:
					return ImageResources.x();
				case 2:
					return ImageResources.Y();
				case 3:
					return ImageResources.y();
				case 4:
					return ImageResources.Z();
				case 5:
					return ImageResources.z();
				case 6:
					return ImageResources.aA();

			}
			return ImageResources.Bm();
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region 组件设计器生成的代码

		/// <summary> 
		/// 设计器支持所需的方法 - 不要修改
		/// 使用代码编辑器修改此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.picMain1 = new DevExpress.XtraEditors.PictureEdit();
			this.picH1 = new DevExpress.XtraEditors.PictureEdit();
			this.picH2 = new DevExpress.XtraEditors.PictureEdit();
			((System.ComponentModel.ISupportInitialize)(this.picMain1.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.picH1.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.picH2.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// picMain1
			// 
			this.picMain1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.picMain1.EditValue = ImageResources.x();
			this.picMain1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.picMain1.Location = new System.Drawing.Point(14, 14);
			this.picMain1.Name = AppRuntime.ApiStrings.blT();
			this.picMain1.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.picMain1.Properties.ShowCameraMenuItem = DevExpress.XtraEditors.Controls.CameraMenuItemVisibility.Auto;
			this.picMain1.Properties.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Stretch;
			this.picMain1.Size = new System.Drawing.Size(36, 36);
			this.picMain1.TabIndex = 18;
			// 
			// picH1
			// 
			this.picH1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.picH1.EditValue = ImageResources.Y();
			this.picH1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.picH1.Location = new System.Drawing.Point(65, 14);
			this.picH1.Name = AppRuntime.ApiStrings.blt();
			this.picH1.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.picH1.Properties.ShowCameraMenuItem = DevExpress.XtraEditors.Controls.CameraMenuItemVisibility.Auto;
			this.picH1.Properties.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Stretch;
			this.picH1.Size = new System.Drawing.Size(36, 36);
			this.picH1.TabIndex = 19;
			// 
			// picH2
			// 
			this.picH2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.picH2.EditValue = ImageResources.y();
			this.picH2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.picH2.Location = new System.Drawing.Point(116, 14);
			this.picH2.Name = AppRuntime.ApiStrings.blU();
			this.picH2.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.picH2.Properties.ShowCameraMenuItem = DevExpress.XtraEditors.Controls.CameraMenuItemVisibility.Auto;
			this.picH2.Properties.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Stretch;
			this.picH2.Size = new System.Drawing.Size(36, 36);
			this.picH2.TabIndex = 20;
			// 
			// ImageIndicatorPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 18F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.picMain1);
			this.Controls.Add(this.picH1);
			this.Controls.Add(this.picH2);
			this.Name = AppRuntime.ApiStrings.bly();
			this.Size = new System.Drawing.Size(347, 80);
			((System.ComponentModel.ISupportInitialize)(this.picMain1.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.picH1.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.picH2.Properties)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion
	}
}
