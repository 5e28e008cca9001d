/*
 * Shows the item-information file in one label; nothing happens when the file is absent.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace AsResult
{
    public partial class ItemInfo : UserControl
    {
        public ItemInfo()
        {
            InitializeComponent();
        }

        internal void ReadInfo()
        {
            if (File.Exists(FilePath.ItemInfoFilePath))
            {
                string strItems = "";

                string[] lines = File.ReadAllLines(FilePath.ItemInfoFilePath);

                foreach (string line in lines)
                {
                    strItems += line + Environment.NewLine;
                }

                // The label text is replaced rather than appended, and every line, the last
                // included, ends in a newline.
                ItemInfo_label.Text = strItems;
            }
        }
    }
}
