namespace PrivoLor
{
    partial class AddToBookingForm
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.bookingNumberLabel = new System.Windows.Forms.Label();
            this.bookingNumberTextBox = new System.Windows.Forms.TextBox();
            this.errorLabel = new System.Windows.Forms.Label();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // bookingNumberLabel and bookingNumberTextBox
            // 
            this.bookingNumberLabel.Location = new System.Drawing.Point(12, 15);
            this.bookingNumberLabel.Size = new System.Drawing.Size(100, 20);
            this.bookingNumberLabel.Text = "Booking number:";
            this.bookingNumberTextBox.Location = new System.Drawing.Point(115, 12);
            this.bookingNumberTextBox.Name = "bookingNumberTextBox";
            this.bookingNumberTextBox.Size = new System.Drawing.Size(160, 20);
            this.errorLabel.ForeColor = System.Drawing.Color.Red;
            this.errorLabel.Location = new System.Drawing.Point(12, 40);
            this.errorLabel.Name = "errorLabel";
            this.errorLabel.Size = new System.Drawing.Size(263, 36);
            // 
            // okButton
            // 
            this.okButton.Location = new System.Drawing.Point(119, 80);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.Text = "OK";
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(200, 80);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.Text = "Cancel";
            // 
            // AddToBookingForm
            // 
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(290, 115);
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                this.bookingNumberLabel, this.bookingNumberTextBox, this.errorLabel, this.okButton, this.cancelButton});
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddToBookingForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label bookingNumberLabel;
        private System.Windows.Forms.TextBox bookingNumberTextBox;
        private System.Windows.Forms.Label errorLabel;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button cancelButton;
    }
}
