/*
 * Asks whether to add one phone number to a list and, on Add, calls AddToPrivateList on the
 * DoNotCallRegistry service with the user's credentials. DoIt stores the number, credentials and
 * owning alert in the form and shows it modally; btnOK_Click reads them. The endpoint scheme and
 * timeout are taken from the owner's ParentDNCPlugIn. DoIt returns true only if the service call
 * returned without an exception.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace EVVOVIK.ContactXtend.DNC
{
	/// <summary>
	/// Asks to confirm adding a number to the private do-not-call list and adds it. A service
	/// error is shown in the dialog, which stays open.
	/// </summary>
	public class PDNCForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label labelMessage;
		private System.Windows.Forms.Label labelError;
		private Janus.Windows.EditControls.UIButton btnOK;
		private Janus.Windows.EditControls.UIButton btnCancel;

		/// <summary>
		/// These are filled by DoIt before ShowDialog; the click handler relies on all four, _owner
		/// included.
		/// </summary>
		private string _phoneNo;
		private string _userID;
		private string _password;
		private DNCAlertControl _owner;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public PDNCForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.labelMessage = new System.Windows.Forms.Label();
			this.labelError = new System.Windows.Forms.Label();
			this.btnOK = new Janus.Windows.EditControls.UIButton();
			this.btnCancel = new Janus.Windows.EditControls.UIButton();
			this.SuspendLayout();
			// 
			// labelMessage
			// 
			this.labelMessage.Location = new System.Drawing.Point(8, 8);
			this.labelMessage.Name = "labelMessage";
			this.labelMessage.Size = new System.Drawing.Size(284, 32);
			this.labelMessage.TabIndex = 0;
			// 
			// labelError
			// 
			this.labelError.ForeColor = System.Drawing.Color.Red;
			this.labelError.Location = new System.Drawing.Point(8, 44);
			this.labelError.Name = "labelError";
			this.labelError.Size = new System.Drawing.Size(284, 44);
			this.labelError.TabIndex = 1;
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(176, 92);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(56, 23);
			this.btnOK.TabIndex = 2;
			this.btnOK.Text = "Add";
			this.btnOK.UseThemes = false;
			this.btnOK.VisualStyle = Janus.Windows.UI.VisualStyle.TextOnly;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(236, 92);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(56, 23);
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseThemes = false;
			this.btnCancel.VisualStyle = Janus.Windows.UI.VisualStyle.TextOnly;
			// 
			// PDNCForm
			// 
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(300, 124);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.labelError);
			this.Controls.Add(this.labelMessage);
			this.Font = new System.Drawing.Font("Tahoma", 8F);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "PDNCForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Private Do Not Call List";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// True only when the service added the number; false on Cancel.
		/// </summary>
		public static bool DoIt(string phoneNo, string userID, string password, DNCAlertControl owner)
		{
			// The using block disposes the form once ShowDialog returns, since closing a modal
			// form doesn't dispose it.
			using (PDNCForm form = new PDNCForm())
			{
				form._phoneNo = phoneNo;
				form._userID = userID;
				form._password = password;
				form._owner = owner;
				form.labelMessage.Text = string.Format("Add {0} to the private do-not-call list?", phoneNo);
				return form.ShowDialog() == DialogResult.OK;
			}
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// The proxy is made on each click, so a retry after an error starts from a fresh
			// proxy.
			DoNotCallRegistry proxy = new DoNotCallRegistry();
			proxy.Timeout = _owner.ParentDNCPlugIn.TimeoutInMilliseconds;
			proxy.Url = _owner.ParentDNCPlugIn.GetURLWithSSLOption(proxy.Url);
			try
			{
				proxy.LicenseInfoValue = new LicenseInfo();
				proxy.LicenseInfoValue.RegisteredUser = new RegisteredUser();
				proxy.LicenseInfoValue.RegisteredUser.UserID = _userID;
				proxy.LicenseInfoValue.RegisteredUser.Password = _password;
				proxy.AddToPrivateList(_phoneNo);
			}
			catch (Exception x)
			{
				// The dialog stays open showing the message; Cancel still closes it and DoIt
				// returns false.
				labelError.Text = x.Message;
				return;
			}
			// Setting DialogResult closes the modal form, so a successful Add needs no further
			// click.
			DialogResult = DialogResult.OK;
		}
	}
}
