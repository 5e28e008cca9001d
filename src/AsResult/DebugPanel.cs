/*
 * Error panel that shows a heading passed to its constructor and the lines of the error-message
 * file. It rewraps both labels whenever its width changes.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace AsResult
{
    public partial class DebugPanel : UserControl
    {
        public DebugPanel(string title)
        {
            InitializeComponent();
            Title_Label.Text = title;
        }

        internal void ReadInfo()
        {
            if (File.Exists(FilePath.ErrorMessageFilePath))
            {
                string line;

                StreamReader sr = new StreamReader(FilePath.ErrorMessageFilePath);

                while ((line = sr.ReadLine()) != null)
                {
                    // Lines are appended to whatever text the label already holds, one per line.
                    DebugText_label.Text += line + Environment.NewLine;
                }

                sr.Close();
            }
        }
        private void Install_button_Click(object sender, EventArgs e)
        {
        }

        private void CheckVersion_Button_Click(object sender, EventArgs e)
        {
        }

        private void DebugPanel_Resize(object sender, EventArgs e)
        {
            DebugButton_Panel.Width = this.Width;
            DebugText_Panel.Width = this.Width;
            DebugText_Panel.Location = new Point(0, DebugButton_Panel.Height);

            // A zero maximum height leaves the height unlimited, so the auto-sized label wraps at
            // the panel width minus 22 pixels, e.g. 578 for a 600-pixel panel.
            DebugText_label.MaximumSize = new Size(DebugButton_Panel.Width - 22, 0);

            Title_Label.Width = this.Width;
            Title_Label.MaximumSize = new Size(DebugButton_Panel.Width - 22, 0);
        }
    }
}
