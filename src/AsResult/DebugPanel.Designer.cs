namespace AsResult
{
    partial class DebugPanel
    {
        /// <summary> 
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージド リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region コンポーネント デザイナーで生成されたコード

        /// <summary> 
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.DebugButton_Panel = new System.Windows.Forms.Panel();
            this.CheckVersion_Button = new System.Windows.Forms.Button();
            this.Install_button = new System.Windows.Forms.Button();
            this.Error_Label = new System.Windows.Forms.Label();
            this.Title_Label = new System.Windows.Forms.Label();
            this.DebugTitle_Panel = new System.Windows.Forms.Panel();
            this.DebugText_Panel = new System.Windows.Forms.Panel();
            this.DebugText_label = new System.Windows.Forms.Label();
            this.DebugButton_Panel.SuspendLayout();
            this.DebugTitle_Panel.SuspendLayout();
            this.DebugText_Panel.SuspendLayout();
            this.SuspendLayout();
            // 
            // DebugButton_Panel
            // 
            this.DebugButton_Panel.BackColor = System.Drawing.Color.Cornsilk;
            this.DebugButton_Panel.Controls.Add(this.CheckVersion_Button);
            this.DebugButton_Panel.Controls.Add(this.Install_button);
            this.DebugButton_Panel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.DebugButton_Panel.Location = new System.Drawing.Point(0, 620);
            this.DebugButton_Panel.Name = "DebugButton_Panel";
            this.DebugButton_Panel.Size = new System.Drawing.Size(600, 80);
            this.DebugButton_Panel.TabIndex = 0;
            // 
            // CheckVersion_Button
            // 
            this.CheckVersion_Button.Location = new System.Drawing.Point(139, 3);
            this.CheckVersion_Button.Name = "CheckVersion_Button";
            this.CheckVersion_Button.Size = new System.Drawing.Size(130, 36);
            this.CheckVersion_Button.TabIndex = 1;
            this.CheckVersion_Button.Text = "Check Version";
            this.CheckVersion_Button.UseVisualStyleBackColor = true;
            this.CheckVersion_Button.Visible = false;
            this.CheckVersion_Button.Click += new System.EventHandler(this.CheckVersion_Button_Click);
            // 
            // Install_button
            // 
            this.Install_button.Location = new System.Drawing.Point(3, 3);
            this.Install_button.Name = "Install_button";
            this.Install_button.Size = new System.Drawing.Size(130, 36);
            this.Install_button.TabIndex = 0;
            this.Install_button.Text = "Install";
            this.Install_button.UseVisualStyleBackColor = true;
            this.Install_button.Visible = false;
            this.Install_button.Click += new System.EventHandler(this.Install_button_Click);
            // 
            // Error_Label
            // 
            this.Error_Label.Dock = System.Windows.Forms.DockStyle.Top;
            this.Error_Label.Font = new System.Drawing.Font("Calibri", 60F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
            this.Error_Label.ForeColor = System.Drawing.Color.White;
            this.Error_Label.Location = new System.Drawing.Point(0, 0);
            this.Error_Label.Name = "Error_Label";
            this.Error_Label.Size = new System.Drawing.Size(600, 240);
            this.Error_Label.TabIndex = 1;
            this.Error_Label.Text = "Error";
            this.Error_Label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // Title_Label
            // 
            this.Title_Label.AllowDrop = true;
            this.Title_Label.AutoSize = true;
            this.Title_Label.Font = new System.Drawing.Font("Calibri", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Title_Label.ForeColor = System.Drawing.Color.White;
            this.Title_Label.Location = new System.Drawing.Point(3, 3);
            this.Title_Label.Name = "Title_Label";
            this.Title_Label.Size = new System.Drawing.Size(0, 44);
            this.Title_Label.TabIndex = 2;
            // 
            // DebugTitle_Panel
            // 
            this.DebugTitle_Panel.AutoScroll = true;
            this.DebugTitle_Panel.Controls.Add(this.Title_Label);
            this.DebugTitle_Panel.Dock = System.Windows.Forms.DockStyle.Top;
            this.DebugTitle_Panel.Location = new System.Drawing.Point(0, 240);
            this.DebugTitle_Panel.Name = "DebugTitle_Panel";
            this.DebugTitle_Panel.Size = new System.Drawing.Size(600, 140);
            this.DebugTitle_Panel.TabIndex = 3;
            // 
            // DebugText_Panel
            // 
            this.DebugText_Panel.AutoScroll = true;
            this.DebugText_Panel.Controls.Add(this.DebugText_label);
            this.DebugText_Panel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DebugText_Panel.Location = new System.Drawing.Point(0, 413);
            this.DebugText_Panel.Name = "DebugText_Panel";
            this.DebugText_Panel.Size = new System.Drawing.Size(600, 207);
            this.DebugText_Panel.TabIndex = 4;
            // 
            // DebugText_label
            // 
            this.DebugText_label.AllowDrop = true;
            this.DebugText_label.AutoSize = true;
            this.DebugText_label.Font = new System.Drawing.Font("Calibri", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.DebugText_label.ForeColor = System.Drawing.Color.White;
            this.DebugText_label.Location = new System.Drawing.Point(3, 3);
            this.DebugText_label.Name = "DebugText_label";
            this.DebugText_label.Size = new System.Drawing.Size(0, 44);
            this.DebugText_label.TabIndex = 2;
            // 
            // DebugPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 18F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Firebrick;
            this.Controls.Add(this.DebugText_Panel);
            this.Controls.Add(this.DebugTitle_Panel);
            this.Controls.Add(this.Error_Label);
            this.Controls.Add(this.DebugButton_Panel);
            this.Name = "DebugPanel";
            this.Size = new System.Drawing.Size(600, 700);
            this.Resize += new System.EventHandler(this.DebugPanel_Resize);
            this.DebugButton_Panel.ResumeLayout(false);
            this.DebugTitle_Panel.ResumeLayout(false);
            this.DebugTitle_Panel.PerformLayout();
            this.DebugText_Panel.ResumeLayout(false);
            this.DebugText_Panel.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel DebugButton_Panel;
        private System.Windows.Forms.Button Install_button;
        private System.Windows.Forms.Button CheckVersion_Button;
        private System.Windows.Forms.Label Error_Label;
        private System.Windows.Forms.Label Title_Label;
        private System.Windows.Forms.Panel DebugTitle_Panel;
        private System.Windows.Forms.Panel DebugText_Panel;
        private System.Windows.Forms.Label DebugText_label;
    }
}
