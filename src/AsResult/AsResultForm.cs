/*
 * Builds a borderless, topmost, maximized result window from four panels: a project strip across
 * the top, and beneath it computer, item and debug panels side by side. Command-line arguments set
 * the debug heading and the value put in FilePath.path. Each panel then fills itself from a file
 * through its ReadInfo call, and panel_Output_Resize keeps the sizes in step with the window.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace AsResult
{
    public partial class AsResultForm : Form
    {
        ProjectInfo ProjectInfo_Panel;
        ComputerInfo ComputerInfo_Panel;
        ItemInfo ItemInfo_Panel;
        DebugPanel debugP;

        public AsResultForm()
        {
            InitializeComponent();

            //---- command line argument --------
            string Title = "inst";
            string strMessage = "";

            // GetCommandLineArgs puts the program path at index 0, so args[1] is the first user
            // argument and becomes the debug panel heading, while args[2] replaces the default
            // "inst".
            string[] args = Environment.GetCommandLineArgs();
            foreach (string a in args)
                Console.WriteLine(a + ", ");

            if (args != null && args.Length >= 2)
                strMessage = args[1];

            if (args != null && args.Length >= 3)
                Title = args[2];
            //-----------------------------------

            FilePath.path = Title;

            // FilePath.path is assigned before any panel is created or reads its file.
            ProjectInfo_Panel = new ProjectInfo();
            ComputerInfo_Panel = new ComputerInfo();
            ItemInfo_Panel = new ItemInfo();
            debugP = new DebugPanel(strMessage);

            ProjectInfo_Panel.Height = 130;
            ProjectInfo_Panel.Location = new Point(0, 0);
            panel_Output.Controls.Add(ProjectInfo_Panel);
            ProjectInfo_Panel.ReadInfo();

            // The lower panels share the height left under the 130-pixel top strip; a 712-pixel
            // output area gives them 582.
            ComputerInfo_Panel.Height = panel_Output.Height - ProjectInfo_Panel.Height;
            ComputerInfo_Panel.VerticalScroll.Value = ComputerInfo_Panel.VerticalScroll.Maximum;
            ComputerInfo_Panel.HorizontalScroll.Value = ComputerInfo_Panel.HorizontalScroll.Maximum;
            ComputerInfo_Panel.Location = new Point(0, ProjectInfo_Panel.Height);
            panel_Output.Controls.Add(ComputerInfo_Panel);
            ComputerInfo_Panel.ReadInfo();

            ItemInfo_Panel.Height = panel_Output.Height - ProjectInfo_Panel.Height;
            ItemInfo_Panel.VerticalScroll.Value = ComputerInfo_Panel.VerticalScroll.Maximum;
            ItemInfo_Panel.HorizontalScroll.Value = ComputerInfo_Panel.HorizontalScroll.Maximum;
            ItemInfo_Panel.Location = new Point(ComputerInfo_Panel.Width, ProjectInfo_Panel.Height);
            panel_Output.Controls.Add(ItemInfo_Panel);
            ItemInfo_Panel.ReadInfo();

            // The debug panel takes the width the other two lower panels leave: 1344 wide with
            // panels of 400 and 653 leaves 291.
            debugP.Width = panel_Output.Width - ComputerInfo_Panel.Width - ItemInfo_Panel.Width;
            debugP.Height = panel_Output.Height - ProjectInfo_Panel.Height;
            debugP.Location = new Point(ComputerInfo_Panel.Width + ItemInfo_Panel.Width, ProjectInfo_Panel.Height);
            panel_Output.Controls.Add(debugP);
            debugP.ReadInfo();
        }

        /// <summary>
        /// Only sizes change here. Heights follow the output area minus the top strip, the top
        /// strip spans the full width, and the debug panel gets the leftover width. Positions, and
        /// the widths of the computer and item panels, stay as the constructor set them.
        /// </summary>
        private void panel_Output_Resize(object sender, EventArgs e)
        {
            ComputerInfo_Panel.Height = panel_Output.Height - ProjectInfo_Panel.Height;
            ItemInfo_Panel.Height = panel_Output.Height - ProjectInfo_Panel.Height;
            debugP.Height = panel_Output.Height - ProjectInfo_Panel.Height;

            ProjectInfo_Panel.Width = panel_Output.Width;
            debugP.Width = panel_Output.Width - ComputerInfo_Panel.Width - ItemInfo_Panel.Width;
        }
    }
}
