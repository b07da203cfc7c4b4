using Config2;
namespace Ui
{
    partial class MainForm
    {
        private System.ComponentModel.IContainer components = null;
        protected override void Dispose(bool disposing)
        { 
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            if (FeatureFlags.atbg(20)) return;
            this.components = new System.ComponentModel.Container();
            this.machineCodeTextBox = new System.Windows.Forms.TextBox();
            this.activationCodeTextBox = new System.Windows.Forms.TextBox();
            this.machineCodeLabel = new System.Windows.Forms.Label();
            this.activationCodeLabel = new System.Windows.Forms.Label();
            this.confirmButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.websiteStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.statusStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // machineCodeTextBox
            // 
            this.machineCodeTextBox.Location = new System.Drawing.Point(72, 30);
            this.machineCodeTextBox.Name = FeatureFlags.atbh(2704);
            this.machineCodeTextBox.Size = new System.Drawing.Size(199, 21);
            this.machineCodeTextBox.TabIndex = 0;
            // 
            // activationCodeTextBox
            // 
            this.activationCodeTextBox.Location = new System.Drawing.Point(74, 92);
            this.activationCodeTextBox.Name = FeatureFlags.atbh(2718);
            this.activationCodeTextBox.Size = new System.Drawing.Size(199, 21);
            this.activationCodeTextBox.TabIndex = 1;
            // 
            // machineCodeLabel
            // 
            this.machineCodeLabel.AutoSize = true;
            this.machineCodeLabel.Location = new System.Drawing.Point(13, 33);
            this.machineCodeLabel.Name = FeatureFlags.atbh(2724);
            this.machineCodeLabel.Size = new System.Drawing.Size(53, 12);
            this.machineCodeLabel.TabIndex = 2;
            this.machineCodeLabel.Text = FeatureFlags.atbh(2740);
            // 
            // activationCodeLabel
            // 
            this.activationCodeLabel.AutoSize = true;
            this.activationCodeLabel.Location = new System.Drawing.Point(15, 95);
            this.activationCodeLabel.Name = FeatureFlags.atbh(2752);
            this.activationCodeLabel.Size = new System.Drawing.Size(53, 12);
            this.activationCodeLabel.TabIndex = 3;
            this.activationCodeLabel.Text = FeatureFlags.atbh(2768);
            // 
            // confirmButton
            // 
            this.confirmButton.Location = new System.Drawing.Point(61, 133);
            this.confirmButton.Name = FeatureFlags.atbh(2780);
            this.confirmButton.Size = new System.Drawing.Size(75, 23);
            this.confirmButton.TabIndex = 4;
            this.confirmButton.Text = FeatureFlags.atbh(2794);
            this.confirmButton.UseVisualStyleBackColor = true;
            this.confirmButton.Click += new System.EventHandler(this.ConfirmButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.Location = new System.Drawing.Point(185, 133);
            this.cancelButton.Name = FeatureFlags.atbh(2802);
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 5;
            this.cancelButton.Text = FeatureFlags.atbh(2818);
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            // 
            // statusStrip
            // 
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.websiteStatusLabel });
            this.statusStrip.Location = new System.Drawing.Point(0, 173);
            this.statusStrip.Name = FeatureFlags.atbh(2832);
            this.statusStrip.Size = new System.Drawing.Size(315, 22);
            this.statusStrip.TabIndex = 6;
            this.statusStrip.Text = FeatureFlags.atbh(2860);
            // 
            // websiteStatusLabel
            // 
            this.websiteStatusLabel.Image = global::ExcelCutter.Properties.Resources.qq;
            this.websiteStatusLabel.Name = FeatureFlags.atbh(2888);
            this.websiteStatusLabel.Size = new System.Drawing.Size(203, 17);
            this.websiteStatusLabel.Text = FeatureFlags.atbh(2934);
            this.websiteStatusLabel.Click += new System.EventHandler(this.WebsiteStatusLabel_Click);
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // MainForm
            // 
            this.AcceptButton = this.confirmButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(315, 195);
            this.Controls.Add(this.statusStrip);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.confirmButton);
            this.Controls.Add(this.activationCodeLabel);
            this.Controls.Add(this.machineCodeLabel);
            this.Controls.Add(this.activationCodeTextBox);
            this.Controls.Add(this.machineCodeTextBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = FeatureFlags.atbh(2976);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = FeatureFlags.atbh(2990);
            this.Load += new System.EventHandler(this.MainForm_Load); 
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.TextBox machineCodeTextBox;
        private System.Windows.Forms.TextBox activationCodeTextBox;
        private System.Windows.Forms.Label machineCodeLabel;
        private System.Windows.Forms.Label activationCodeLabel;
        private System.Windows.Forms.Button confirmButton;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.StatusStrip statusStrip;
        private System.Windows.Forms.ToolStripStatusLabel websiteStatusLabel;
        private System.Windows.Forms.ErrorProvider errorProvider;
    }
}
