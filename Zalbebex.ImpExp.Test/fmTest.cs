/*
 * A Windows Forms test window that drives a Concentrateur plug-in host and tries out the SAX-style
 * XML reader, validator and writer. The constructor links the host's data events to the path in
 * saiFile. It then fills a list with the plug-ins of the type picked in nTypePlugIn, and each list
 * position is the host's plug-in index. Selecting an entry shows that plug-in's description, and
 * the execute button runs it. The progress buttons create and stop one ThreadedProgress bound to
 * the same host, while the XML buttons validate and print a chosen file or write a small fixed
 * document.
 */
using System;
using System.Windows.Forms;
using Zalbebex.ImpExp.Concent;
using Zalbebex.ImpExp.SDK;

namespace Zalbebex.ImpExp.Test
{
	public class fmTest : Form
	{
		private System.ComponentModel.IContainer components;
		private GroupBox gpbProgress;
		private Button btStopProgress;
		private Button btStartProgress;
		private GroupBox grpPlugIn;
		private Label label1;
		private NumericUpDown nTypePlugIn;
		private Button btExecPlugIn;
		private ListBox lstPlugIn;
		private Label piTypeName;
		private GroupBox grpFile;
		private Button btOpenFile;
		private TextBox saiFile;
		private ImageList imageList;
		private OpenFileDialog openFileDialog;
		private GroupBox grbReadXml;
		private Button btReadSax;
		private GroupBox grpXsd;
		private Button btOpenXsd;
		private TextBox saiXsd;
		private OpenFileDialog openXsdDialog;
		private TextBox tbDescription;
		private Button btWriteSax;

		/// <summary>
		/// Null while no progress bar is running; Start sets it and Stop resets it.
		/// </summary>
		private ThreadedProgress _ProgressBar = null;
		/// <summary>
		/// One host for the form's lifetime, shared by enumeration, execution, descriptions and the
		/// progress bar.
		/// </summary>
		private Concentrateur _Concent = new Concentrateur();

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(fmTest));
			this.gpbProgress = new System.Windows.Forms.GroupBox();
			this.btStopProgress = new System.Windows.Forms.Button();
			this.btStartProgress = new System.Windows.Forms.Button();
			this.grpPlugIn = new System.Windows.Forms.GroupBox();
			this.piTypeName = new System.Windows.Forms.Label();
			this.btExecPlugIn = new System.Windows.Forms.Button();
			this.lstPlugIn = new System.Windows.Forms.ListBox();
			this.label1 = new System.Windows.Forms.Label();
			this.nTypePlugIn = new System.Windows.Forms.NumericUpDown();
			this.grpFile = new System.Windows.Forms.GroupBox();
			this.btOpenFile = new System.Windows.Forms.Button();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.saiFile = new System.Windows.Forms.TextBox();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.grbReadXml = new System.Windows.Forms.GroupBox();
			this.btReadSax = new System.Windows.Forms.Button();
			this.grpXsd = new System.Windows.Forms.GroupBox();
			this.btOpenXsd = new System.Windows.Forms.Button();
			this.saiXsd = new System.Windows.Forms.TextBox();
			this.openXsdDialog = new System.Windows.Forms.OpenFileDialog();
			this.tbDescription = new System.Windows.Forms.TextBox();
			this.btWriteSax = new System.Windows.Forms.Button();
			this.gpbProgress.SuspendLayout();
			this.grpPlugIn.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.nTypePlugIn)).BeginInit();
			this.grpFile.SuspendLayout();
			this.grbReadXml.SuspendLayout();
			this.grpXsd.SuspendLayout();
			this.SuspendLayout();
			// 
			// gpbProgress
			// 
			this.gpbProgress.Controls.Add(this.btStopProgress);
			this.gpbProgress.Controls.Add(this.btStartProgress);
			this.gpbProgress.Location = new System.Drawing.Point(12, 12);
			this.gpbProgress.Name = "gpbProgress";
			this.gpbProgress.Size = new System.Drawing.Size(133, 52);
			this.gpbProgress.TabIndex = 0;
			this.gpbProgress.TabStop = false;
			this.gpbProgress.Text = "Barre de progression";
			// 
			// btStopProgress
			// 
			this.btStopProgress.Location = new System.Drawing.Point(69, 19);
			this.btStopProgress.Name = "btStopProgress";
			this.btStopProgress.Size = new System.Drawing.Size(57, 26);
			this.btStopProgress.TabIndex = 1;
			this.btStopProgress.Text = "Stop";
			this.btStopProgress.UseVisualStyleBackColor = true;
			this.btStopProgress.Click += new System.EventHandler(this.btStopProgress_Click);
			// 
			// btStartProgress
			// 
			this.btStartProgress.Location = new System.Drawing.Point(6, 19);
			this.btStartProgress.Name = "btStartProgress";
			this.btStartProgress.Size = new System.Drawing.Size(57, 26);
			this.btStartProgress.TabIndex = 0;
			this.btStartProgress.Text = "Start";
			this.btStartProgress.UseVisualStyleBackColor = true;
			this.btStartProgress.Click += new System.EventHandler(this.btStartProgress_Click);
			// 
			// grpPlugIn
			// 
			this.grpPlugIn.Controls.Add(this.tbDescription);
			this.grpPlugIn.Controls.Add(this.piTypeName);
			this.grpPlugIn.Controls.Add(this.lstPlugIn);
			this.grpPlugIn.Controls.Add(this.label1);
			this.grpPlugIn.Controls.Add(this.nTypePlugIn);
			this.grpPlugIn.Controls.Add(this.btExecPlugIn);
			this.grpPlugIn.Location = new System.Drawing.Point(151, 12);
			this.grpPlugIn.Name = "grpPlugIn";
			this.grpPlugIn.Size = new System.Drawing.Size(347, 280);
			this.grpPlugIn.TabIndex = 1;
			this.grpPlugIn.TabStop = false;
			this.grpPlugIn.Text = "Plug-In";
			// 
			// piTypeName
			// 
			this.piTypeName.Location = new System.Drawing.Point(162, 22);
			this.piTypeName.Name = "piTypeName";
			this.piTypeName.Size = new System.Drawing.Size(113, 20);
			this.piTypeName.TabIndex = 5;
			this.piTypeName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// btExecPlugIn
			// 
			this.btExecPlugIn.Location = new System.Drawing.Point(224, 251);
			this.btExecPlugIn.Name = "btExecPlugIn";
			this.btExecPlugIn.Size = new System.Drawing.Size(117, 26);
			this.btExecPlugIn.TabIndex = 4;
			this.btExecPlugIn.Text = "Exécuter plug-in";
			this.btExecPlugIn.UseVisualStyleBackColor = true;
			this.btExecPlugIn.Click += new System.EventHandler(this.btExecPlugIn_Click);
			// 
			// lstPlugIn
			// 
			this.lstPlugIn.FormattingEnabled = true;
			this.lstPlugIn.Location = new System.Drawing.Point(9, 47);
			this.lstPlugIn.Name = "lstPlugIn";
			this.lstPlugIn.Size = new System.Drawing.Size(332, 108);
			this.lstPlugIn.TabIndex = 3;
			this.lstPlugIn.SelectedIndexChanged += new System.EventHandler(this.lstPlugIn_SelectedIndexChanged);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(6, 21);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(85, 20);
			this.label1.TabIndex = 1;
			this.label1.Text = "Type plug-in :";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// nTypePlugIn
			// 
			this.nTypePlugIn.Location = new System.Drawing.Point(110, 21);
			this.nTypePlugIn.Name = "nTypePlugIn";
			this.nTypePlugIn.Size = new System.Drawing.Size(46, 20);
			this.nTypePlugIn.TabIndex = 0;
			this.nTypePlugIn.ValueChanged += new System.EventHandler(this.nTypePlugIn_ValueChanged);
			// 
			// grpFile
			// 
			this.grpFile.Controls.Add(this.btOpenFile);
			this.grpFile.Controls.Add(this.saiFile);
			this.grpFile.Location = new System.Drawing.Point(6, 298);
			this.grpFile.Name = "grpFile";
			this.grpFile.Size = new System.Drawing.Size(486, 53);
			this.grpFile.TabIndex = 2;
			this.grpFile.TabStop = false;
			this.grpFile.Text = "Fichier à traiter";
			// 
			// btOpenFile
			// 
			this.btOpenFile.CausesValidation = false;
			this.btOpenFile.ImageIndex = 1;
			this.btOpenFile.ImageList = this.imageList;
			this.btOpenFile.Location = new System.Drawing.Point(380, 15);
			this.btOpenFile.Name = "btOpenFile";
			this.btOpenFile.Size = new System.Drawing.Size(100, 32);
			this.btOpenFile.TabIndex = 4;
			this.btOpenFile.Text = "Rechercher";
			this.btOpenFile.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.btOpenFile.UseVisualStyleBackColor = true;
			this.btOpenFile.Click += new System.EventHandler(this.btOpenFile_Click);
			// 
			// imageList
			// 
			this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
			this.imageList.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList.Images.SetKeyName(0, "sys_bmp20x20_fermer.bmp");
			this.imageList.Images.SetKeyName(1, "export.bmp");
			// 
			// saiFile
			// 
			this.saiFile.Location = new System.Drawing.Point(6, 18);
			this.saiFile.Name = "saiFile";
			this.saiFile.Size = new System.Drawing.Size(368, 20);
			this.saiFile.TabIndex = 3;
			// 
			// openFileDialog
			// 
			this.openFileDialog.DefaultExt = "*.xml";
			this.openFileDialog.FileName = "openFileDialog";
			this.openFileDialog.Filter = "Xml file|*.xml|Tous|*.*";
			this.openFileDialog.RestoreDirectory = true;
			this.openFileDialog.Title = "Fichier à traiter";
			this.openFileDialog.FileOk += new System.ComponentModel.CancelEventHandler(this.openFileDialog_FileOk);
			// 
			// grbReadXml
			// 
			this.grbReadXml.Controls.Add(this.btWriteSax);
			this.grbReadXml.Controls.Add(this.btReadSax);
			this.grbReadXml.Location = new System.Drawing.Point(12, 80);
			this.grbReadXml.Name = "grbReadXml";
			this.grbReadXml.Size = new System.Drawing.Size(133, 87);
			this.grbReadXml.TabIndex = 3;
			this.grbReadXml.TabStop = false;
			this.grbReadXml.Text = "Lecture Sax Xml";
			// 
			// btReadSax
			// 
			this.btReadSax.Location = new System.Drawing.Point(6, 19);
			this.btReadSax.Name = "btReadSax";
			this.btReadSax.Size = new System.Drawing.Size(120, 26);
			this.btReadSax.TabIndex = 0;
			this.btReadSax.Text = "Lecture XML";
			this.btReadSax.UseVisualStyleBackColor = true;
			this.btReadSax.Click += new System.EventHandler(this.btReadSax_Click);
			// 
			// grpXsd
			// 
			this.grpXsd.Controls.Add(this.btOpenXsd);
			this.grpXsd.Controls.Add(this.saiXsd);
			this.grpXsd.Location = new System.Drawing.Point(6, 357);
			this.grpXsd.Name = "grpXsd";
			this.grpXsd.Size = new System.Drawing.Size(486, 53);
			this.grpXsd.TabIndex = 4;
			this.grpXsd.TabStop = false;
			this.grpXsd.Text = "Xsd de validation";
			// 
			// btOpenXsd
			// 
			this.btOpenXsd.CausesValidation = false;
			this.btOpenXsd.ImageIndex = 1;
			this.btOpenXsd.ImageList = this.imageList;
			this.btOpenXsd.Location = new System.Drawing.Point(380, 15);
			this.btOpenXsd.Name = "btOpenXsd";
			this.btOpenXsd.Size = new System.Drawing.Size(100, 32);
			this.btOpenXsd.TabIndex = 4;
			this.btOpenXsd.Text = "Rechercher";
			this.btOpenXsd.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.btOpenXsd.UseVisualStyleBackColor = true;
			this.btOpenXsd.Click += new System.EventHandler(this.btOpenXsd_Click);
			// 
			// saiXsd
			// 
			this.saiXsd.Location = new System.Drawing.Point(6, 18);
			this.saiXsd.Name = "saiXsd";
			this.saiXsd.Size = new System.Drawing.Size(368, 20);
			this.saiXsd.TabIndex = 3;
			// 
			// openXsdDialog
			// 
			this.openXsdDialog.DefaultExt = "*.xml";
			this.openXsdDialog.FileName = "openFileDialog";
			this.openXsdDialog.Filter = "Xsdfile|*.xsd|Tous|*.*";
			this.openXsdDialog.RestoreDirectory = true;
			this.openXsdDialog.Title = "Xsd de validation";
			this.openXsdDialog.FileOk += new System.ComponentModel.CancelEventHandler(this.openXsdDialog_FileOk);
			// 
			// tbDescription
			// 
			this.tbDescription.Location = new System.Drawing.Point(9, 161);
			this.tbDescription.Multiline = true;
			this.tbDescription.Name = "tbDescription";
			this.tbDescription.ReadOnly = true;
			this.tbDescription.Size = new System.Drawing.Size(332, 84);
			this.tbDescription.TabIndex = 6;
			// 
			// btWriteSax
			// 
			this.btWriteSax.Location = new System.Drawing.Point(6, 51);
			this.btWriteSax.Name = "btWriteSax";
			this.btWriteSax.Size = new System.Drawing.Size(120, 26);
			this.btWriteSax.TabIndex = 6;
			this.btWriteSax.Text = "Ecriture XML";
			this.btWriteSax.UseVisualStyleBackColor = true;
			this.btWriteSax.Click += new System.EventHandler(this.btWriteSax_Click);
			// 
			// fmTest
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(506, 414);
			this.Controls.Add(this.grpXsd);
			this.Controls.Add(this.grbReadXml);
			this.Controls.Add(this.grpFile);
			this.Controls.Add(this.grpPlugIn);
			this.Controls.Add(this.gpbProgress);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Name = "fmTest";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Fiche de test SDK plug-in";
			this.Shown += new System.EventHandler(this.fmTest_Shown);
			this.gpbProgress.ResumeLayout(false);
			this.grpPlugIn.ResumeLayout(false);
			this.grpPlugIn.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.nTypePlugIn)).EndInit();
			this.grpFile.ResumeLayout(false);
			this.grpFile.PerformLayout();
			this.grbReadXml.ResumeLayout(false);
			this.grpXsd.ResumeLayout(false);
			this.grpXsd.PerformLayout();
			this.ResumeLayout(false);

		}

		[STAThread]
		static void Main(string[] args)
		{
			// Visual styles must be enabled before any control is created, so this precedes
			// constructing the form.
			Application.EnableVisualStyles();
			Application.Run(new fmTest());
		}

		public fmTest()
		{
			this.InitializeComponent();
			// Plug-ins pull their input path through GetData and push results through SetData, so
			// both handlers must be attached before any plug-in runs.
			this._Concent.OnGetDataToProcess += new EventDataProcess(GetData);
			this._Concent.OnSetDataToProcess += new EventDataProcess(SetData);

			// The control already holds 0, so ValueChanged does not fire here; the list is filled
			// by the explicit SearchPI call below.
			this.nTypePlugIn.Value = 0;

			SearchPI();
		}

		private void btStartProgress_Click(object sender, EventArgs e)
		{
			// Only one progress bar at a time; Stop clears it so Start can create a new one.
			if (_ProgressBar == null)
			{
				_ProgressBar = new ThreadedProgress();
				_ProgressBar.StartProgress(_Concent);
			}
		}

		private void btStopProgress_Click(object sender, EventArgs e)
		{
			if (_ProgressBar != null)
			{
				_ProgressBar.StopProgress();
				_ProgressBar = null;
			}
		}

		/// <summary>
		/// Reads saiFile at the moment the host raises the event, so the path is whatever is typed
		/// then.
		/// </summary>
		private void GetData(ref string value)
		{
			value = saiFile.Text;
		}

		private void SetData(ref string value)
		{
			// Copies the file the plug-in produced to the path typed in saiFile; File.Copy throws
			// if that path already exists.
			System.IO.File.Copy(value, saiFile.Text);
		}

		private void nTypePlugIn_ValueChanged(object sender, EventArgs e)
		{
			SearchPI();
		}

		private void btExecPlugIn_Click(object sender, EventArgs e)
		{
			// -1 means no entry is selected; otherwise the list position is passed straight
			// through as the plug-in index.
			if (lstPlugIn.SelectedIndex != -1)
			{
				_Concent.ExecutePlugIn(lstPlugIn.SelectedIndex);
			}
		}

		private void SearchPI()
		{
			// A value with no matching PlugInType member shows as its number.
			PlugInType pltype = (PlugInType)this.nTypePlugIn.Value;

			this.piTypeName.Text = pltype.ToString();

			// Looks in the running executable's folder for plug-ins of the chosen type; piCount
			// and piName reflect this search afterwards.
			this._Concent.EnumPlugIn(pltype, System.IO.Path.GetDirectoryName(Application.ExecutablePath));

			lstPlugIn.Items.Clear();

			// The list position must match the plug-in index used by ExecutePlugIn and
			// piDescription, so the list is rebuilt after every enumeration.
			for (int ind = 0; ind < this._Concent.piCount; ind++)
			{
				this.lstPlugIn.Items.Add(this._Concent.piName(ind));
			}
		}

		private void btOpenFile_Click(object sender, EventArgs e)
		{
			this.openFileDialog.ShowDialog(this);
		}

		/// <summary>
		/// FileOk fires only when the user confirms a file, so cancelling leaves saiFile unchanged.
		/// </summary>
		private void openFileDialog_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
		{
			this.saiFile.Text = this.openFileDialog.FileName;
		}

		private void btReadSax_Click(object sender, EventArgs e)
		{

			// Trimming makes a path of only spaces count as no file.
			if (this.saiFile.Text.Trim().Length > 0)
			{
				SaxReader sax = new SaxReader();
				SaxReader sub = null;
				SaxValidator check = new SaxValidator();

				// The file is read only when validation against the chosen XSD returns true.
				if (check.ValidateXmlFile(this.saiFile.Text, this.saiXsd.Text, "http://www.sdkvendor.example/XMLSchemaTiers.xsd"))
				{
					sax.Load(this.saiFile.Text);
					// Reading starts at the CONTACTS root, and each MoveToNode call advances to
					// the next TIERS element until none remain.
					sax.SelectNodeRoot("CONTACTS");

					while (sax.MoveToNode("TIERS"))
					{
						// The subtree reader covers only the current TIERS element; nodes that are
						// neither start elements nor values are skipped.
						sub = sax.GetSubTree();

						while (sub.Read())
						{
							if (sub.IsStartNode())
							{
								Console.WriteLine("Node name => " + sub.Name());
							}
							else if (sub.IsValue())
							{
								Console.WriteLine("Node value => " + sub.GetNodeValueAsString());
							}
						}
					}

					// Close sits inside the validation branch because the reader is loaded only
					// there.
					sax.Close();
				}
			}
			else
			{
				MessageBox.Show("Aucun fichier à lire !!!!");
			}
		}

		private void btOpenXsd_Click(object sender, EventArgs e)
		{
			this.openXsdDialog.ShowDialog(this);
		}

		private void openXsdDialog_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
		{
			this.saiXsd.Text = this.openXsdDialog.FileName;
		}

		private void btWriteSax_Click(object sender, EventArgs e)
		{
			SaxWriter sax = new SaxWriter();

			// Each EndElement closes the innermost open element, so the three calls close CODE,
			// TIERS and CONTACTS in turn before the document ends.
			sax.StartDocument("c:\\test.xml", true, true);
			sax.StartElement("CONTACTS", "http://www.sdkvendor.example");
			sax.StartElement("TIERS");
			sax.StartElement("CODE");
			sax.EndElement();
			sax.EndElement();
			sax.EndElement();
			sax.EndDocument();
		}

		private void fmTest_Shown(object sender, EventArgs e)
		{
			// The parent handle is passed once the window is shown, so the handle is real; it is
			// narrowed to a 32-bit int.
			this._Concent.HandleParent = this.Handle.ToInt32();
		}

		private void lstPlugIn_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The description is fetched with the same index that execution uses.
			if (lstPlugIn.SelectedIndex != -1)
			{
				this.tbDescription.Text = this._Concent.piDescription(lstPlugIn.SelectedIndex);
			}
		}
	}
}
