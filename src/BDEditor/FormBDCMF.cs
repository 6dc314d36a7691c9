/*
 * A modal dialog that collects an import source, an output folder and Blu-ray disc settings. The
 * entry controls are public fields so the caller can read them after the dialog closes. OK and
 * Cancel set DialogResult and act as the accept and cancel buttons, so either one closes the
 * dialog with that result. The XML checkbox switches the import browse button between picking one
 * BDCMV.xml file and picking a folder, and relabels that field to match. On load, the footer label
 * shows the executable's product version.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Drawing.Imaging;
using System.Security.Cryptography;
using System.Linq;
using System.Media;

namespace BDEditor
{
	public class FormBDCMF : Form
	{
		private IContainer components;
		
		private GroupBox groupBox3;
		
		private Button buttonParcourirBDexport;
		
		public TextBox textBox_export;
		
		private Button buttonParcourirBDimport;
		
		public TextBox textBox_import;
		
		private Label labelDossierSortie;
		
		private Label labelPisteVideo;
		
		private GroupBox groupBoxBDSettings;
		
		private Label Layer;
		
		public ComboBox comboBox_layerCount;
		
		public ComboBox comboBox_bdcmfVersion;
		
		private Label VERSION;
		
		public TextBox textBox_uri;
		
		private Label URI;
		
		public TextBox textBox_isan;
		
		private Label ISAN;
		
		public TextBox textBox_volume;
		
		private Label VOLUME;
		
		public ComboBox comboBox_region;
		
		private Label REGION;
		
		public TextBox textBox_author;
		
		private Label AUTHOR;
		
		public TextBox textBox_studio;
		
		private Label STUDIO;
		
		private Button buttonOK;
		
		private Button buttonCancel;
		
		private CheckBox checkBoxImportXml;
		
		private Label labelVERSION;
		
		public FormBDCMF()
		{
			InitializeComponent();
			
			// These must run after InitializeComponent has filled the Items lists. Index 7 is the
			// last of the eight regions, "USA".
			this.comboBox_layerCount.SelectedIndex = 0;
			this.comboBox_bdcmfVersion.SelectedIndex = 0;
			this.comboBox_region.SelectedIndex = 7;
			
		}
		
		void ButtonParcourirBDimportClick(object sender, EventArgs e)
		{
			// textBox_import ends up holding a file path or a folder path, depending on the
			// checkbox state at the time of browsing.
			if (this.checkBoxImportXml.Checked){
				OpenFileDialog f = new OpenFileDialog();
				f.Filter = "BDCMV file (BDCMV.xml)|BDCMV.xml";
				
				if (f.ShowDialog() == DialogResult.OK)
					this.textBox_import.Text = f.FileName;
			}else{				
				FolderBrowserDialog f = new FolderBrowserDialog();	
				f.SelectedPath = "C:\\";
				
				if (f.ShowDialog() == DialogResult.OK)
					this.textBox_import.Text = f.SelectedPath;
			}
		}

		void ButtonParcourirBDexportClick(object sender, EventArgs e)
		{
			FolderBrowserDialog f = new FolderBrowserDialog();
			
			f.SelectedPath = "C:\\";
			
			if (f.ShowDialog() == DialogResult.OK)
			{
				this.textBox_export.Text = f.SelectedPath;
			}
		}
		
		void CheckBoxImportXmlCheckedChanged(object sender, EventArgs e)
		{
			if (this.checkBoxImportXml.Checked){
				this.labelPisteVideo.Text = "Base dir.";
			}else{
				this.labelPisteVideo.Text = "Video track :";
			}
		}
		
		void FormBDCMFLoad(object sender, EventArgs e)
		{
			//Get software version
			try
			{
				// The path is the executable's folder plus the AppDomain friendly name. If reading
				// the version fails, the catch leaves the label hidden, since InitializeComponent
				// sets Visible to false.
				System.Diagnostics.FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(Path.GetDirectoryName(Application.ExecutablePath) + "\\" + System.AppDomain.CurrentDomain.FriendlyName);
				this.labelVERSION.Text = "BD CSharp Edit version: " + fvi.ProductVersion;
				this.labelVERSION.Visible = true;
			}catch{}
		}
		
		#region Windows Form Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// components stays null when the designer registers no components.
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(FormBDCMF));
			this.groupBox3 = new GroupBox();
			this.checkBoxImportXml = new CheckBox();
			this.buttonParcourirBDexport = new Button();
			this.textBox_export = new TextBox();
			this.buttonParcourirBDimport = new Button();
			this.textBox_import = new TextBox();
			this.labelDossierSortie = new Label();
			this.labelPisteVideo = new Label();
			this.groupBoxBDSettings = new GroupBox();
			this.textBox_author = new TextBox();
			this.AUTHOR = new Label();
			this.textBox_studio = new TextBox();
			this.STUDIO = new Label();
			this.comboBox_region = new ComboBox();
			this.REGION = new Label();
			this.comboBox_bdcmfVersion = new ComboBox();
			this.VERSION = new Label();
			this.textBox_uri = new TextBox();
			this.URI = new Label();
			this.textBox_isan = new TextBox();
			this.ISAN = new Label();
			this.textBox_volume = new TextBox();
			this.VOLUME = new Label();
			this.comboBox_layerCount = new ComboBox();
			this.Layer = new Label();
			this.buttonOK = new Button();
			this.buttonCancel = new Button();
			this.labelVERSION = new Label();
			this.groupBox3.SuspendLayout();
			this.groupBoxBDSettings.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox3
			// 
			this.groupBox3.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.groupBox3.Controls.Add(this.checkBoxImportXml);
			this.groupBox3.Controls.Add(this.buttonParcourirBDexport);
			this.groupBox3.Controls.Add(this.textBox_export);
			this.groupBox3.Controls.Add(this.buttonParcourirBDimport);
			this.groupBox3.Controls.Add(this.textBox_import);
			this.groupBox3.Controls.Add(this.labelDossierSortie);
			this.groupBox3.Controls.Add(this.labelPisteVideo);
			this.groupBox3.Location = new Point(12, 12);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new Size(606, 127);
			this.groupBox3.TabIndex = 0;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "Import from a BDMV engine instance.";
			// 
			// checkBoxImportXml
			// 
			this.checkBoxImportXml.AutoSize = true;
			this.checkBoxImportXml.Location = new Point(173, 50);
			this.checkBoxImportXml.Name = "checkBoxImportXml";
			this.checkBoxImportXml.Size = new Size(107, 17);
			this.checkBoxImportXml.TabIndex = 6;
			this.checkBoxImportXml.Text = "Import from a BD X Studio XML files.";
			this.checkBoxImportXml.UseVisualStyleBackColor = true;
			this.checkBoxImportXml.CheckedChanged += new EventHandler(this.CheckBoxImportXmlCheckedChanged);
			// 
			// buttonParcourirBDexport
			// 
			this.buttonParcourirBDexport.Location = new Point(562, 79);
			this.buttonParcourirBDexport.Name = "buttonParcourirBDexport";
			this.buttonParcourirBDexport.Size = new Size(25, 25);
			this.buttonParcourirBDexport.TabIndex = 5;
			this.buttonParcourirBDexport.Text = "...";
			this.buttonParcourirBDexport.UseVisualStyleBackColor = true;
			this.buttonParcourirBDexport.Click += new EventHandler(this.ButtonParcourirBDexportClick);
			// 
			// textBox_export
			// 
			this.textBox_export.Location = new Point(173, 82);
			this.textBox_export.Name = "textBox_export";
			this.textBox_export.Size = new Size(389, 20);
			this.textBox_export.TabIndex = 4;
			// 
			// buttonParcourirBDimport
			// 
			this.buttonParcourirBDimport.Location = new Point(562, 21);
			this.buttonParcourirBDimport.Name = "buttonParcourirBDimport";
			this.buttonParcourirBDimport.Size = new Size(25, 25);
			this.buttonParcourirBDimport.TabIndex = 3;
			this.buttonParcourirBDimport.Text = "...";
			this.buttonParcourirBDimport.UseVisualStyleBackColor = true;
			this.buttonParcourirBDimport.Click += new EventHandler(this.ButtonParcourirBDimportClick);
			// 
			// textBox_import
			// 
			this.textBox_import.Location = new Point(173, 24);
			this.textBox_import.Name = "textBox_import";
			this.textBox_import.Size = new Size(389, 20);
			this.textBox_import.TabIndex = 2;
			// 
			// labelDossierSortie
			// 
			this.labelDossierSortie.AutoSize = true;
			this.labelDossierSortie.Location = new Point(16, 85);
			this.labelDossierSortie.Name = "labelDossierSortie";
			this.labelDossierSortie.Size = new Size(142, 13);
			this.labelDossierSortie.TabIndex = 1;
			this.labelDossierSortie.Text = "Output base directory.";
			// 
			// labelPisteVideo
			// 
			this.labelPisteVideo.AutoSize = true;
			this.labelPisteVideo.Location = new Point(16, 27);
			this.labelPisteVideo.Name = "labelPisteVideo";
			this.labelPisteVideo.Size = new Size(151, 13);
			this.labelPisteVideo.TabIndex = 0;
			this.labelPisteVideo.Text = "Video track :";
			// 
			// groupBoxBDSettings
			// 
			this.groupBoxBDSettings.Controls.Add(this.textBox_author);
			this.groupBoxBDSettings.Controls.Add(this.AUTHOR);
			this.groupBoxBDSettings.Controls.Add(this.textBox_studio);
			this.groupBoxBDSettings.Controls.Add(this.STUDIO);
			this.groupBoxBDSettings.Controls.Add(this.comboBox_region);
			this.groupBoxBDSettings.Controls.Add(this.REGION);
			this.groupBoxBDSettings.Controls.Add(this.comboBox_bdcmfVersion);
			this.groupBoxBDSettings.Controls.Add(this.VERSION);
			this.groupBoxBDSettings.Controls.Add(this.textBox_uri);
			this.groupBoxBDSettings.Controls.Add(this.URI);
			this.groupBoxBDSettings.Controls.Add(this.textBox_isan);
			this.groupBoxBDSettings.Controls.Add(this.ISAN);
			this.groupBoxBDSettings.Controls.Add(this.textBox_volume);
			this.groupBoxBDSettings.Controls.Add(this.VOLUME);
			this.groupBoxBDSettings.Controls.Add(this.comboBox_layerCount);
			this.groupBoxBDSettings.Controls.Add(this.Layer);
			this.groupBoxBDSettings.Location = new Point(12, 161);
			this.groupBoxBDSettings.Name = "groupBoxBDSettings";
			this.groupBoxBDSettings.Size = new Size(606, 242);
			this.groupBoxBDSettings.TabIndex = 1;
			this.groupBoxBDSettings.TabStop = false;
			this.groupBoxBDSettings.Text = "Blu-Ray parameters";
			// 
			// textBox_author
			// 
			this.textBox_author.Location = new Point(122, 212);
			this.textBox_author.Name = "textBox_author";
			this.textBox_author.Size = new Size(222, 20);
			this.textBox_author.TabIndex = 15;
			// 
			// AUTHOR
			// 
			this.AUTHOR.AutoSize = true;
			this.AUTHOR.Location = new Point(16, 215);
			this.AUTHOR.Name = "AUTHOR";
			this.AUTHOR.Size = new Size(41, 13);
			this.AUTHOR.TabIndex = 14;
			this.AUTHOR.Text = "Author";
			// 
			// textBox_studio
			// 
			this.textBox_studio.Location = new Point(122, 186);
			this.textBox_studio.Name = "textBox_studio";
			this.textBox_studio.Size = new Size(222, 20);
			this.textBox_studio.TabIndex = 13;
			// 
			// STUDIO
			// 
			this.STUDIO.AutoSize = true;
			this.STUDIO.Location = new Point(16, 189);
			this.STUDIO.Name = "STUDIO";
			this.STUDIO.Size = new Size(88, 13);
			this.STUDIO.TabIndex = 12;
			this.STUDIO.Text = "Studio";
			// 
			// comboBox_region
			// 
			this.comboBox_region.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBox_region.FormattingEnabled = true;
			this.comboBox_region.Items.AddRange(new object[] {
									"CANADA",
									"EUROPE",
									"FRANCE",
									"GERMANY",
									"JAPAN",
									"REGION_0",
									"REGION_A",
									"USA"});
			this.comboBox_region.Location = new Point(122, 160);
			this.comboBox_region.Name = "comboBox_region";
			this.comboBox_region.Size = new Size(222, 21);
			this.comboBox_region.TabIndex = 11;
			// 
			// REGION
			// 
			this.REGION.AutoSize = true;
			this.REGION.Location = new Point(16, 163);
			this.REGION.Name = "REGION";
			this.REGION.Size = new Size(67, 13);
			this.REGION.TabIndex = 10;
			this.REGION.Text = "Region";
			// 
			// comboBox_bdcmfVersion
			// 
			this.comboBox_bdcmfVersion.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBox_bdcmfVersion.FormattingEnabled = true;
			this.comboBox_bdcmfVersion.Items.AddRange(new object[] {
									"BDMV structure v1.0",
									"Section 12.1.8",
									"Section 12.1.9",
									"Section 12.2.8",
									"Section 12.2.9"});
			this.comboBox_bdcmfVersion.Location = new Point(122, 133);
			this.comboBox_bdcmfVersion.Name = "comboBox_bdcmfVersion";
			this.comboBox_bdcmfVersion.Size = new Size(222, 21);
			this.comboBox_bdcmfVersion.TabIndex = 9;
			// 
			// VERSION
			// 
			this.VERSION.AutoSize = true;
			this.VERSION.Location = new Point(16, 136);
			this.VERSION.Name = "VERSION";
			this.VERSION.Size = new Size(85, 13);
			this.VERSION.TabIndex = 8;
			this.VERSION.Text = "Authoring file v";
			// 
			// textBox_uri
			// 
			this.textBox_uri.Location = new Point(122, 107);
			this.textBox_uri.Name = "textBox_uri";
			this.textBox_uri.Size = new Size(222, 20);
			this.textBox_uri.TabIndex = 7;
			// 
			// URI
			// 
			this.URI.AutoSize = true;
			this.URI.Location = new Point(16, 110);
			this.URI.Name = "URI";
			this.URI.Size = new Size(104, 13);
			this.URI.TabIndex = 6;
			this.URI.Text = "URI";
			// 
			// textBox_isan
			// 
			this.textBox_isan.Location = new Point(122, 81);
			this.textBox_isan.Name = "textBox_isan";
			this.textBox_isan.Size = new Size(222, 20);
			this.textBox_isan.TabIndex = 5;
			// 
			// ISAN
			// 
			this.ISAN.AutoSize = true;
			this.ISAN.Location = new Point(16, 84);
			this.ISAN.Name = "ISAN";
			this.ISAN.Size = new Size(35, 13);
			this.ISAN.TabIndex = 4;
			this.ISAN.Text = "ISAN";
			// 
			// textBox_volume
			// 
			this.textBox_volume.Location = new Point(122, 55);
			this.textBox_volume.Name = "textBox_volume";
			this.textBox_volume.Size = new Size(222, 20);
			this.textBox_volume.TabIndex = 3;
			this.textBox_volume.Text = "BD_VOLUME";
			// 
			// VOLUME
			// 
			this.VOLUME.AutoSize = true;
			this.VOLUME.Location = new Point(16, 58);
			this.VOLUME.Name = "VOLUME";
			this.VOLUME.Size = new Size(88, 13);
			this.VOLUME.TabIndex = 2;
			this.VOLUME.Text = "Volume";
			// 
			// comboBox_layerCount
			// 
			this.comboBox_layerCount.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBox_layerCount.FormattingEnabled = true;
			this.comboBox_layerCount.Items.AddRange(new object[] {
									"1 layer (25 GB)",
									"2 layers (50 GB)",
									"3 layers (100 GB) - not supported"});
			this.comboBox_layerCount.Location = new Point(122, 27);
			this.comboBox_layerCount.Name = "comboBox_layerCount";
			this.comboBox_layerCount.Size = new Size(222, 21);
			this.comboBox_layerCount.TabIndex = 1;
			// 
			// Layer
			// 
			this.Layer.AutoSize = true;
			this.Layer.Location = new Point(16, 30);
			this.Layer.Name = "Layer";
			this.Layer.Size = new Size(66, 13);
			this.Layer.TabIndex = 0;
			this.Layer.Text = "Layer(s) to write";
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = DialogResult.OK;
			this.buttonOK.Location = new Point(462, 409);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new Size(75, 23);
			this.buttonOK.TabIndex = 2;
			this.buttonOK.Text = "OK";
			this.buttonOK.UseVisualStyleBackColor = true;
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = DialogResult.Cancel;
			this.buttonCancel.Location = new Point(543, 409);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new Size(75, 23);
			this.buttonCancel.TabIndex = 3;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// labelVERSION
			// 
			this.labelVERSION.AutoSize = true;
			this.labelVERSION.Location = new Point(28, 414);
			this.labelVERSION.Name = "labelVERSION";
			this.labelVERSION.Size = new Size(124, 13);
			this.labelVERSION.TabIndex = 4;
			this.labelVERSION.Text = "BD CSharp Edit version: " + " 1.0.13.0";
			this.labelVERSION.Visible = false;
			// 
			// FormBDCMF
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new Size(630, 444);
			this.Controls.Add(this.labelVERSION);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.groupBoxBDSettings);
			this.Controls.Add(this.groupBox3);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "FormBDCMF";
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Blu-Ray multiplexer";
			this.Load += new EventHandler(this.FormBDCMFLoad);
			this.groupBox3.ResumeLayout(false);
			this.groupBox3.PerformLayout();
			this.groupBoxBDSettings.ResumeLayout(false);
			this.groupBoxBDSettings.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}	
}
