namespace rental.General
{
    partial class EventCalendar
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Microsoft JhengHei UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
            this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.Name = "EventCalendar";
            this.Size = new System.Drawing.Size(541, 406);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.EventCalendar_Paint);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.EventCalendar_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.EventCalendar_MouseMove);
            this.ResumeLayout(false);
        }
    }
}
