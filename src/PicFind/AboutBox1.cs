using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace PicFind
{
	/// <summary>
	/// The About box: the program's title, version, copyright and description, read from the
	/// assembly's attributes, and an OK button.
	/// </summary>
	public class AboutBox1 : Form
	{
		private Label labelProductName;
		private Label labelVersion;
		private Label labelCopyright;
		private Label labelDescription;
		private Button okButton;

		public AboutBox1()
		{
			InitializeComponent();

			Assembly assembly = Assembly.GetExecutingAssembly();
			this.Text = "About " + AssemblyTitle(assembly);
			this.labelProductName.Text = AssemblyTitle(assembly);
			this.labelVersion.Text = "Version " + assembly.GetName().Version.ToString();
			this.labelCopyright.Text = ((AssemblyCopyrightAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyCopyrightAttribute))).Copyright;
			this.labelDescription.Text = ((AssemblyDescriptionAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyDescriptionAttribute))).Description;
		}

		/// <summary>
		/// Requires an AssemblyTitleAttribute. The title fills both the caption and the first
		/// label, so the About test expects "About PicFind".
		/// </summary>
		private static string AssemblyTitle(Assembly a_assembly)
		{
			return ((AssemblyTitleAttribute)Attribute.GetCustomAttribute(a_assembly, typeof(AssemblyTitleAttribute))).Title;
		}

		/// <summary>
		/// OK is both AcceptButton and CancelButton, so Enter and Esc both close the box.
		/// </summary>
		private void InitializeComponent()
		{
			this.labelProductName = new Label();
			this.labelVersion = new Label();
			this.labelCopyright = new Label();
			this.labelDescription = new Label();
			this.okButton = new Button();
			this.SuspendLayout();

			this.labelProductName.Location = new Point(12, 12);
			this.labelProductName.Size = new Size(336, 20);
			this.labelVersion.Location = new Point(12, 36);
			this.labelVersion.Size = new Size(336, 20);
			this.labelCopyright.Location = new Point(12, 60);
			this.labelCopyright.Size = new Size(336, 20);
			this.labelDescription.Location = new Point(12, 84);
			this.labelDescription.Size = new Size(336, 40);

			this.okButton.DialogResult = DialogResult.OK;
			this.okButton.Location = new Point(273, 132);
			this.okButton.Size = new Size(75, 23);
			this.okButton.Text = "OK";

			this.AcceptButton = this.okButton;
			this.CancelButton = this.okButton;
			this.ClientSize = new Size(360, 167);
			this.Controls.Add(this.labelProductName);
			this.Controls.Add(this.labelVersion);
			this.Controls.Add(this.labelCopyright);
			this.Controls.Add(this.labelDescription);
			this.Controls.Add(this.okButton);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.ResumeLayout(false);
		}
	}
}
