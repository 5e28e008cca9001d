/*
 * Splits the project-information file across the two labels of the top strip.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace AsResult
{
    public partial class ProjectInfo : UserControl
    {
        public ProjectInfo()
        {
            InitializeComponent();
        }

        internal void ReadInfo()
        {
            if (File.Exists(FilePath.ProjectInfoFilePath))
            {
                int i = 0;
                string line;

                StreamReader sr = new StreamReader(FilePath.ProjectInfoFilePath);

                while ((line = sr.ReadLine()) != null)
                {
                    // The first five lines go to the left label and the rest to the second label,
                    // placed 600 pixels to the right; a 7-line file puts 5 left and 2 right.
                    if (i < 5)
                        ProjectInfo_label.Text += line + Environment.NewLine;
                    else
                        ProjectInfo_label2.Text += line + Environment.NewLine;

                    i++;
                }

                sr.Close();
            }
        }

    }
}
