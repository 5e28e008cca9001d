namespace AsResult
{
    partial class ProjectInfo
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
            this.ProjectInfo_label = new System.Windows.Forms.Label();
            this.ProjectInfo_label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // ProjectInfo_label
            // 
            this.ProjectInfo_label.AutoSize = true;
            this.ProjectInfo_label.Font = new System.Drawing.Font("Calibri", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ProjectInfo_label.Location = new System.Drawing.Point(0, 10);
            this.ProjectInfo_label.Name = "ProjectInfo_label";
            this.ProjectInfo_label.Size = new System.Drawing.Size(0, 32);
            this.ProjectInfo_label.TabIndex = 0;
            // 
            // ProjectInfo_label2
            // 
            this.ProjectInfo_label2.AutoSize = true;
            this.ProjectInfo_label2.Font = new System.Drawing.Font("Calibri", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ProjectInfo_label2.Location = new System.Drawing.Point(600, 10);
            this.ProjectInfo_label2.Name = "ProjectInfo_label2";
            this.ProjectInfo_label2.Size = new System.Drawing.Size(0, 32);
            this.ProjectInfo_label2.TabIndex = 1;
            // 
            // ProjectInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 18F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.Color.LemonChiffon;
            this.Controls.Add(this.ProjectInfo_label2);
            this.Controls.Add(this.ProjectInfo_label);
            this.Name = "ProjectInfo";
            this.Size = new System.Drawing.Size(836, 200);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label ProjectInfo_label;
        private System.Windows.Forms.Label ProjectInfo_label2;
    }
}
