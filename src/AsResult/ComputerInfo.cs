/*
 * Shows the computer-information file's lines in one label, leaving it untouched when the file is
 * absent.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace AsResult
{
    public partial class ComputerInfo : UserControl
    {
        public ComputerInfo()
        {
            InitializeComponent();
        }

        internal void ReadInfo()
        {
            if (File.Exists(FilePath.ComputerInfoFilePath))
            {
                string line;

                StreamReader sr = new StreamReader(FilePath.ComputerInfoFilePath);

                // Each line is appended to the label's current text, so a second ReadInfo call
                // shows the lines twice.
                while ((line = sr.ReadLine()) != null)
                {
                    ComputerInfo_label.Text += line + Environment.NewLine;
                }

                sr.Close();
            }
        }
    }
}
