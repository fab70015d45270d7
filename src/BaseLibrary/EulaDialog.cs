/*
 * A modal, read-only agreement dialog. The static Show overloads create it, load the text through
 * AgreementText, and return true only when it closes with DialogResult.Yes, which only the Agree
 * button sets. Decline returns No and is also the CancelButton, so Escape declines, and any other
 * way of closing also gives false.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using BaseLibrary.WinForms;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
using System.Threading;

namespace BaseLibrary
{
    /// <summary>
    /// Dialog for asking the user to agree to a license or similar long text.
    /// </summary>
    [ExcludeFromCodeCoverage]
	public class EulaDialog : CommonDialogBase
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private System.Windows.Forms.Label lblPrompt;
		private System.Windows.Forms.Button cmdDecline;
		private System.Windows.Forms.Button cmdAgree;
		private System.Windows.Forms.RichTextBox rtfLongText;
		private Button cmdCopyToClipboard;

		// statics

		/// <summary>
		/// Shows the multiline text dialog.
		/// </summary>
		/// <param name="owner">The owner.</param>
		/// <param name="agreementText">The agreement text.</param>
		/// <returns></returns>
		public static bool Show(IWin32Window owner, string agreementText)
		{
			// The using block disposes the form after ShowDialog returns, because a form shown
			// modally is not disposed when it closes.
			using (var dlg = new EulaDialog())
			{
				dlg.AgreementText = agreementText;
				return (dlg.ShowDialog(owner) == DialogResult.Yes);
			}
		}

		/// <summary>
		/// Shows the multiline dialog.
		/// </summary>
		/// <param name="agreementText">The text.</param>
		/// <returns></returns>
		public static bool Show(string agreementText)
		{
			return Show(null, agreementText);
		}


		// Constructor/Destructor

		/// <summary>
		/// Initializes a new instance of the <see cref="EulaDialog"/> class.
		/// </summary>
		public EulaDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			this.Font = SystemFonts.MessageBoxFont;
			StartPosition = this.ParentForm == null ? FormStartPosition.CenterScreen : FormStartPosition.CenterParent;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MinimizeBox = false;
			MaximizeBox = false;

			// Clipboard calls need a single-threaded apartment, so the copy button is hidden when
			// the thread building the dialog is not STA.
			bool sta = Thread.CurrentThread.GetApartmentState() == ApartmentState.STA;
			cmdCopyToClipboard.Visible = sta;
		}

		public string AgreementText
		{
			get { return rtfLongText.Text; }
			set { rtfLongText.Text = value; }
		}

		private void EulaDialog_Load(object sender, EventArgs e)
		{
			SetDefaultCaption();

			// append "License Agreement" to the default caption
			this.Text = this.Text + " License Agreement";
			
			// Focus starts on Decline, so pressing Enter straight away declines instead of
			// agreeing.
			cmdDecline.Focus();
		}

		private void cmdCopyToClipboard_Click(object sender, EventArgs e)
		{
			var data = new DataObject();
			// RichTextBox text uses bare \n line breaks, so converting them to Environment.NewLine
			// makes the plain-text copy paste with normal line breaks. The RTF copy keeps the
			// formatting for programs that accept it.
			data.SetText(rtfLongText.Text.Replace("\n", Environment.NewLine));
			data.SetData(DataFormats.Rtf, rtfLongText.Rtf);
			Clipboard.SetDataObject(data);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblPrompt = new System.Windows.Forms.Label();
			this.cmdDecline = new System.Windows.Forms.Button();
			this.cmdAgree = new System.Windows.Forms.Button();
			this.rtfLongText = new System.Windows.Forms.RichTextBox();
			this.cmdCopyToClipboard = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblPrompt
			// 
			this.lblPrompt.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.lblPrompt.Location = new System.Drawing.Point(12, 9);
			this.lblPrompt.Name = "lblPrompt";
			this.lblPrompt.Size = new System.Drawing.Size(401, 19);
			this.lblPrompt.TabIndex = 0;
			this.lblPrompt.Text = "Please read this text carefully:";
			// 
			// cmdDecline
			// 
			this.cmdDecline.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cmdDecline.CausesValidation = false;
			this.cmdDecline.DialogResult = System.Windows.Forms.DialogResult.No;
			this.cmdDecline.Location = new System.Drawing.Point(338, 279);
			this.cmdDecline.Name = "cmdDecline";
			this.cmdDecline.Size = new System.Drawing.Size(75, 23);
			this.cmdDecline.TabIndex = 2;
			this.cmdDecline.Text = "Decline";
			this.cmdDecline.UseVisualStyleBackColor = true;
			// 
			// cmdAgree
			// 
			this.cmdAgree.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cmdAgree.DialogResult = System.Windows.Forms.DialogResult.Yes;
			this.cmdAgree.Location = new System.Drawing.Point(257, 279);
			this.cmdAgree.Name = "cmdAgree";
			this.cmdAgree.Size = new System.Drawing.Size(75, 23);
			this.cmdAgree.TabIndex = 3;
			this.cmdAgree.Text = "Agree";
			this.cmdAgree.UseVisualStyleBackColor = true;
			// 
			// rtfLongText
			// 
			this.rtfLongText.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			| System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.rtfLongText.BackColor = System.Drawing.SystemColors.Window;
			this.rtfLongText.Location = new System.Drawing.Point(15, 31);
			this.rtfLongText.Name = "rtfLongText";
			this.rtfLongText.ReadOnly = true;
			this.rtfLongText.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Vertical;
			this.rtfLongText.Size = new System.Drawing.Size(398, 233);
			this.rtfLongText.TabIndex = 1;
			this.rtfLongText.TabStop = false;
			this.rtfLongText.Text = "";
			// 
			// cmdCopyToClipboard
			// 
			this.cmdCopyToClipboard.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.cmdCopyToClipboard.Location = new System.Drawing.Point(15, 279);
			this.cmdCopyToClipboard.Name = "cmdCopyToClipboard";
			this.cmdCopyToClipboard.Size = new System.Drawing.Size(75, 23);
			this.cmdCopyToClipboard.TabIndex = 4;
			this.cmdCopyToClipboard.Text = "&Copy Text";
			this.cmdCopyToClipboard.UseVisualStyleBackColor = true;
			this.cmdCopyToClipboard.Click += new System.EventHandler(this.cmdCopyToClipboard_Click);
			// 
			// EulaDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.cmdDecline;
			this.ClientSize = new System.Drawing.Size(425, 314);
			this.Controls.Add(this.cmdCopyToClipboard);
			this.Controls.Add(this.lblPrompt);
			this.Controls.Add(this.cmdDecline);
			this.Controls.Add(this.cmdAgree);
			this.Controls.Add(this.rtfLongText);
			this.Name = "EulaDialog";
			this.Text = "EulaDialog";
			this.Load += new System.EventHandler(this.EulaDialog_Load);
			this.ResumeLayout(false);

		}
		#endregion

	}
}
