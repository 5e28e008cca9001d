namespace AsResult
{
    partial class ItemInfo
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
            this.ItemInfo_label = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // ItemInfo_label
            // 
            this.ItemInfo_label.AutoSize = true;
            this.ItemInfo_label.Font = new System.Drawing.Font("Calibri", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ItemInfo_label.Location = new System.Drawing.Point(0, 0);
            this.ItemInfo_label.MaximumSize = new System.Drawing.Size(600, 0);
            this.ItemInfo_label.Name = "ItemInfo_label";
            this.ItemInfo_label.Size = new System.Drawing.Size(0, 32);
            this.ItemInfo_label.TabIndex = 0;
            // 
            // ItemInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 18F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.Color.PowderBlue;
            this.Controls.Add(this.ItemInfo_label);
            this.Name = "ItemInfo";
            this.Size = new System.Drawing.Size(653, 105);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label ItemInfo_label;
    }
}
