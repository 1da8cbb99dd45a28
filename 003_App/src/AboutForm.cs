/*
 * Shows an About window and holds a static AES helper. The window sets up its controls and a
 * website link, fills in the product version when it loads, and opens the website on a separate
 * thread. AesHelper encrypts with AES in CBC mode without library padding. It adds zero bytes to
 * reach a 16-byte boundary and appends one byte recording how many were added. Decrypt reads that
 * trailing byte and trims the same number of bytes from the plaintext.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Threading;

namespace App
{
	/// <summary>
	/// Summary description for About.
	/// </summary>
	public class AboutForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Designer container; Dispose releases it only when it is non-null.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.PictureBox logoPictureBox;
		private System.Windows.Forms.Label productNameLabel;
		private System.Windows.Forms.LinkLabel websiteLinkLabel;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Label versionCaptionLabel;
		private System.Windows.Forms.Label versionLabel;
		private System.Windows.Forms.LinkLabel infoLinkLabel;

		public AboutForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Runs OpenWebsite on a new thread, so this handler returns at once while Process.Start
		/// works elsewhere.
		/// </summary>
		private void WebsiteLinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			System.Threading.Thread thread = new System.Threading.Thread(new System.Threading.ThreadStart(OpenWebsite));
			thread.Start();
		}

		private void OpenWebsite()
		{
			// Any exception from Process.Start is swallowed, so a failed launch shows the user
			// nothing.
			try
			{
				Process.Start(StringTable.ReadString(24166));
			}
			catch (System.Exception)
			{
			}
		}

		private void OkButtonClick(object sender, System.EventArgs e)
		{
			Close();
		}

		private void AboutFormLoad(object sender, System.EventArgs e)
		{
			// Overwrites the designer-assigned text with the assembly's product version at load
			// time.
			versionLabel.Text = Application.ProductVersion;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Managed components are released only on an explicit Dispose call, not during
			// finalization.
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AboutForm));
			logoPictureBox = new System.Windows.Forms.PictureBox();
			productNameLabel = new System.Windows.Forms.Label();
			websiteLinkLabel = new System.Windows.Forms.LinkLabel();
			okButton = new System.Windows.Forms.Button();
			versionCaptionLabel = new System.Windows.Forms.Label();
			versionLabel = new System.Windows.Forms.Label();
			infoLinkLabel = new System.Windows.Forms.LinkLabel();
			((System.ComponentModel.ISupportInitialize)logoPictureBox).BeginInit();
			SuspendLayout();
			logoPictureBox.BackgroundImage = (System.Drawing.Image)resources.GetObject(StringTable.ReadString(24215));
			logoPictureBox.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			logoPictureBox.Location = new System.Drawing.Point(12, 12);
			logoPictureBox.Name = StringTable.ReadString(24270);
			logoPictureBox.Size = new System.Drawing.Size(378, 106);
			logoPictureBox.TabIndex = 0;
			logoPictureBox.TabStop = false;
			productNameLabel.AutoSize = true;
			productNameLabel.Location = new System.Drawing.Point(105, 121);
			productNameLabel.Name = StringTable.ReadString(1616);
			productNameLabel.Size = new System.Drawing.Size(167, 13);
			productNameLabel.TabIndex = 1;
			productNameLabel.Text = StringTable.ReadString(24293);
			websiteLinkLabel.AutoSize = true;
			websiteLinkLabel.Location = new System.Drawing.Point(127, 145);
			websiteLinkLabel.Name = StringTable.ReadString(2696);
			websiteLinkLabel.Size = new System.Drawing.Size(128, 13);
			websiteLinkLabel.TabIndex = 2;
			websiteLinkLabel.TabStop = true;
			websiteLinkLabel.Text = StringTable.ReadString(2717);
			websiteLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(WebsiteLinkClicked);
			okButton.Location = new System.Drawing.Point(315, 179);
			okButton.Name = StringTable.ReadString(24354);
			okButton.Size = new System.Drawing.Size(75, 23);
			okButton.TabIndex = 3;
			okButton.Text = StringTable.ReadString(2448);
			okButton.UseVisualStyleBackColor = true;
			okButton.Click += new System.EventHandler(OkButtonClick);
			versionCaptionLabel.AutoSize = true;
			versionCaptionLabel.Location = new System.Drawing.Point(104, 189);
			versionCaptionLabel.Name = StringTable.ReadString(1775);
			versionCaptionLabel.Size = new System.Drawing.Size(87, 13);
			versionCaptionLabel.TabIndex = 4;
			versionCaptionLabel.Text = StringTable.ReadString(24369);
			versionLabel.AutoSize = true;
			versionLabel.Location = new System.Drawing.Point(197, 189);
			versionLabel.Name = StringTable.ReadString(24400);
			versionLabel.Size = new System.Drawing.Size(42, 13);
			versionLabel.TabIndex = 5;
			versionLabel.Text = StringTable.ReadString(24425);
			infoLinkLabel.AutoSize = true;
			infoLinkLabel.Location = new System.Drawing.Point(121, 165);
			infoLinkLabel.Name = StringTable.ReadString(24440);
			infoLinkLabel.Size = new System.Drawing.Size(140, 13);
			infoLinkLabel.TabIndex = 7;
			infoLinkLabel.TabStop = true;
			infoLinkLabel.Text = StringTable.ReadString(24461);
			AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			ClientSize = new System.Drawing.Size(402, 209);
			Controls.Add(infoLinkLabel);
			Controls.Add(versionLabel);
			Controls.Add(versionCaptionLabel);
			Controls.Add(okButton);
			Controls.Add(websiteLinkLabel);
			Controls.Add(productNameLabel);
			Controls.Add(logoPictureBox);
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
			Icon = (System.Drawing.Icon)resources.GetObject(StringTable.ReadString(2299));
			MaximizeBox = false;
			Name = StringTable.ReadString(24512);
			StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			Text = StringTable.ReadString(24523);
			TopMost = true;
			Load += new System.EventHandler(AboutFormLoad);
			((System.ComponentModel.ISupportInitialize)logoPictureBox).EndInit();
			ResumeLayout(false);
			PerformLayout();
		}
		#endregion
		
	}
}

namespace App
{
	/// <summary>
	/// Output layout is the ciphertext followed by one byte holding the fill count, the format
	/// Decrypt expects.
	/// </summary>
	internal class AesHelper
	{
		public AesHelper()
		{
		}

		/// <summary>
		/// Rijndael managed with no padding
		/// </summary>
		public static byte[] Encrypt(byte[] input, byte[] key, byte[] iv)
		{
			byte[] encrypted = new byte[0];
			byte[] padded = new byte[0];
			byte fillCount = 0;

			MemoryStream memoryStream = new MemoryStream();
			RijndaelManaged rijndael = null;
			CryptoStream cryptoStream = null;
			try
			{
				rijndael = new RijndaelManaged();
				// Key size is taken from the key's byte length, so a 16-byte key gives 128 bits.
				rijndael.KeySize = key.Length*8;
				rijndael.BlockSize = 128;
				rijndael.Key = key;
				rijndael.IV = iv;
				rijndael.Mode = CipherMode.CBC;
				rijndael.Padding = PaddingMode.None;
				// input aligned with the blockSize
				fillCount = (byte)(input.Length%16);
				// Example: a 20-byte input gives 20 % 16 = 4, so fillCount = 12 and padded is 32
				// bytes whose last 12 stay zero. A 32-byte input gives 0 and is written unchanged.
				if (fillCount > 0)
				{
					fillCount = (byte)(16-fillCount);
					padded = new byte[fillCount+input.Length];
					Buffer.BlockCopy(input,0,padded,0,input.Length);
				}
				cryptoStream = new CryptoStream(memoryStream,rijndael.CreateEncryptor(),CryptoStreamMode.Write);
				try
				{
					// An empty padded array means the input was already aligned, including an
					// empty input.
					if(padded.Length>0)
						cryptoStream.Write(padded,0,padded.Length);
					else
						cryptoStream.Write(input,0,input.Length);
					cryptoStream.FlushFinalBlock();
				}
				finally
				{
					if (cryptoStream != null)
						cryptoStream.Close();
				}
				encrypted = memoryStream.ToArray();
			}
			finally
			{
				if (rijndael!=null)
					rijndael.Clear();
				if (memoryStream != null)
					memoryStream.Close();
			}
			// Example: 32 ciphertext bytes plus the fill-count byte make a 33-byte output.
			byte[] output = new byte[encrypted.Length+1];
			Buffer.BlockCopy(encrypted,0,output,0,encrypted.Length);
			output[output.Length-1] = fillCount;
			return output;
		}

		/// <summary>
		/// Rijndael managed with no padding
		/// </summary>
		public static byte[] Decrypt(byte[] data, byte[] key, byte[] iv)
		{
			byte[] decrypted = new byte[0];
			// The last byte is the fill count written by Encrypt, so data must contain at least
			// that byte.
			byte fillCount = data[data.Length-1];

			byte[] input = new byte[data.Length-1];
			Buffer.BlockCopy(data,0,input,0,input.Length);

			MemoryStream memoryStream = new MemoryStream();
			RijndaelManaged rijndael = null;
			CryptoStream cryptoStream = null;
			try
			{
				rijndael = new RijndaelManaged();
				rijndael.KeySize = key.Length*8;
				rijndael.BlockSize = 128;
				rijndael.Key = key;
				rijndael.IV = iv;
				rijndael.Mode = CipherMode.CBC;
				rijndael.Padding = PaddingMode.None;
				cryptoStream = new CryptoStream(memoryStream , rijndael.CreateDecryptor(),CryptoStreamMode.Write);
				try
				{
					cryptoStream.Write(input,0,input.Length);
					cryptoStream.FlushFinalBlock();
				}
				finally
				{
					if (cryptoStream != null)
						cryptoStream.Close();
				}
				decrypted = memoryStream.ToArray();
			}
			finally
			{
				if (rijndael!=null)
					rijndael.Clear();
				if (memoryStream != null)
					memoryStream.Close();
			}
			// drop the fill bytes
			byte[] result = new byte[decrypted.Length-fillCount];
			// Continuing the example: 33 bytes of data give 32 decrypted bytes, minus 12 fill
			// bytes, which returns the original 20.
			Buffer.BlockCopy(decrypted,0,result,0,result.Length);
			return result;
		}

	}
}
