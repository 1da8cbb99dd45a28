#pragma warning disable

using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using FreeImageAPI;
using IntelliLock.Licensing;
using O2S.Components.PDFRender4NET;
using PdfSharp;


namespace App
{
	public partial class MainForm : Form
	{
		/// <summary>
		/// Both branches build the same message and title; IsBusy only decides whether they go to
		/// an error box or to the license check.
		/// </summary>
		private void OnResizeImage(object sender, EventArgs e)
		{
			bool busy = MainForm.IsBusy;
			if (busy)
			{
				ErrorMessageShower.Show(MessageFormatter.Invoke(StringTable.ReadString(31196), ComboSelectedTextGetter.Run(this.EncodingCombo)), StringTable.ReadString(26259));
			}
			else
			{
				LicenseValidator2.CheckLicense(MessageFormatter.Invoke(StringTable.ReadString(31196), ComboSelectedTextGetter.Run(this.EncodingCombo)), StringTable.ReadString(26259));
			}
		}

		/// <summary>
		/// Zeroes the start point, end point and selection so no selection from the previous
		/// document carries over.
		/// </summary>
		private void ResetViewState()
		{
			this.formWatcher.StartPoint = new Point(0, 0);
			this.formWatcher.EndPoint = new Point(0, 0);
			this.formWatcher.SelectionBounds = new Rectangle(0, 0, 0, 0);
			this.UpdateBanner(StringTable.ReadString(0));
		}

		private void LoadDocument(string fileName)
		{
			// Previews when there is no connection, or when neither StartMinimized nor
			// AllowPrinting is set.
			bool canPreview = !SessionState.IsConnected || (!MainForm.StartMinimized && !MainForm.AllowPrinting);
			if (canPreview)
			{
				FileStream fileStream = null;
				PDFFile pdffile = null;
				try
				{
					// The stream is opened from SessionState.ServerName; fileName only supplies
					// the value compared with string 31223 and the name used when renaming.
					fileStream = FileOpener.Invoke(SessionState.ServerName, FileMode.Open);
					bool isImage = SharedHolder35.Invoke(SingletonHolder143.Invoke(fileName), StringTable.ReadString(31223));
					if (isImage)
					{
						this.ResetViewState();
						ImageAssigner.Run(this.IconPictureBox, ImageHolder03.Picture);
						NodeUnderstory.Invoke(50);
						// If the first decoder throws, the same stream is decoded through a
						// FIBITMAP instead.
						try
						{
							ImageAssigner.Run(this.IconPictureBox, SharedHolder36.Invoke(fileStream));
						}
						catch (Exception)
						{
							FIBITMAP fibitmap = Holder07.Invoke(fileStream);
							ImageAssigner.Run(this.IconPictureBox, DefaultHolder26.Invoke(fibitmap));
							// Takes the bitmap by ref only after the converted image is on the
							// picture box.
							SharedHolder03.Invoke(ref fibitmap);
						}
						NodeLattice.Run(fileStream);
					}
					else
					{
						Logger2.Instance.Write(SharedHolder46.Invoke(StringTable.ReadString(31021), (object)SingletonHolder044.Run(fileStream)), LogLevel.DefaultLogCategory, true);
						this.ResetViewState();
						pdffile = DefaultHolder30.Invoke(fileStream);
						NodeKnoll.Run(pdffile, StringTable.ReadString(31232));
						// Shows the last page: with 5 pages the index is 4, rendered at 70.
						ImageAssigner.Run(this.IconPictureBox, PageRenderer.Run(pdffile, InstanceHolder172.Run(pdffile) - 1, 70f));
						PdfDisposer.Run(pdffile);
						NodeLattice.Run(fileStream);
					}
				}
				catch (Exception ex)
				{
					// A file that failed to decode is released before it is reported or renamed.
					if (pdffile != null) PdfDisposer.Run(pdffile);
					if (fileStream != null) NodeLattice.Run(fileStream);
					DialogResult dialogResult = TopmostMessageBox.Show(MessageFormatter.Invoke(StringTable.ReadString(31305), Holder61.Run(ex)), StringTable.ReadString(31346));
					Logger2.Instance.Write(MessageFormatter.Invoke(StringTable.ReadString(31373), Holder61.Run(ex)), LogLevel.DefaultLogCategory, true);
					Logger2.Instance.Write(MessageFormatter.Invoke(StringTable.ReadString(31432), SingletonHolder135.Run(ex)), LogLevel.DefaultLogCategory, true);
					// A failed file is renamed only when this setting is on; otherwise it stays
					// where it is.
					bool renameFailed = Logger2.Instance.Settings.RenameFailedFiles;
					if (renameFailed)
					{
						string newFileName = StringFormatter.Run(fileName, StringTable.ReadString(31223), StringTable.ReadString(31487));
						FileMover.Invoke(fileName, newFileName);
					}
				}
			}
			bool notMinimized = !MainForm.StartMinimized;
			if (notMinimized)
			{
				bool pathEmpty = SharedHolder35.Invoke(ComboSelectedTextGetter.Run(this.PathBox), string.Empty) && SessionState.IsConnected;
				if (pathEmpty)
				{
					// Cleared first so it stays empty if naming or moving fails, and holds the
					// target path only after the move succeeds.
					SessionState.UserName = string.Empty;
					bool moveFailed = false;
					try
					{
						string datePart = "";
						// The three formats use the same four date parts in different orders:
						// string 4 separates the first three and string 5912 comes before the
						// last. If no format matches and random is off, datePart stays empty.
						bool firstFormat = Holder145.Run(MainForm.UpdateUrl, StringTable.ReadString(31504));
						if (firstFormat)
						{
							object[] parts = ObjectArrayFactory.CreateArray(7);
							DateTime now1 = Holder134.Invoke();
							parts[0] = SingletonHolder126.Invoke(ref now1);
							parts[1] = StringTable.ReadString(4);
							DateTime now2 = Holder134.Invoke();
							parts[2] = Holder97.Invoke(ref now2);
							parts[3] = StringTable.ReadString(4);
							DateTime now3 = Holder134.Invoke();
							parts[4] = DatePartFormatter.Invoke(ref now3);
							parts[5] = StringTable.ReadString(5912);
							DateTime now4 = Holder134.Invoke();
							parts[6] = NodeCanyon.Invoke(ref now4);
							datePart = MessageSerializer.Invoke(parts);
						}
						else
						{
							bool secondFormat = Holder145.Run(MainForm.UpdateUrl, StringTable.ReadString(31521));
							if (secondFormat)
							{
								object[] parts2 = ObjectArrayFactory.CreateArray(7);
								DateTime now5 = Holder134.Invoke();
								parts2[0] = Holder97.Invoke(ref now5);
								parts2[1] = StringTable.ReadString(4);
								DateTime now6 = Holder134.Invoke();
								parts2[2] = SingletonHolder126.Invoke(ref now6);
								parts2[3] = StringTable.ReadString(4);
								DateTime now7 = Holder134.Invoke();
								parts2[4] = DatePartFormatter.Invoke(ref now7);
								parts2[5] = StringTable.ReadString(5912);
								DateTime now8 = Holder134.Invoke();
								parts2[6] = NodeCanyon.Invoke(ref now8);
								datePart = MessageSerializer.Invoke(parts2);
							}
							else
							{
								bool thirdFormat = Holder145.Run(MainForm.UpdateUrl, StringTable.ReadString(31538));
								if (thirdFormat)
								{
									object[] parts3 = ObjectArrayFactory.CreateArray(7);
									DateTime now9 = Holder134.Invoke();
									parts3[0] = DatePartFormatter.Invoke(ref now9);
									parts3[1] = StringTable.ReadString(4);
									DateTime now10 = Holder134.Invoke();
									parts3[2] = Holder97.Invoke(ref now10);
									parts3[3] = StringTable.ReadString(4);
									DateTime now11 = Holder134.Invoke();
									parts3[4] = SingletonHolder126.Invoke(ref now11);
									parts3[5] = StringTable.ReadString(5912);
									DateTime now12 = Holder134.Invoke();
									parts3[6] = NodeCanyon.Invoke(ref now12);
									datePart = MessageSerializer.Invoke(parts3);
								}
								else
								{
									bool randomFormat = NodeOasis.Invoke(MainForm.UpdateUrl, StringTable.ReadString(28641));
									if (randomFormat)
									{
										Random random = Holder109.Invoke();
										// With these bounds the number has eight or nine digits.
										int number = SingletonHolder067.Run(random, 10000000, 900000000);
										datePart = Holder59.Invoke(ref number);
									}
								}
							}
						}
						// Either both characters become string 4, or string 194 becomes string
						// 19804.
						bool replaceSeparators = InstanceHolder15.Run(MainForm.UpdateUrl, StringTable.ReadString(31555));
						if (replaceSeparators)
						{
							datePart = StringFormatter.Run(datePart, StringTable.ReadString(194), StringTable.ReadString(4));
							datePart = StringFormatter.Run(datePart, StringTable.ReadString(19804), StringTable.ReadString(4));
						}
						else
						{
							datePart = StringFormatter.Run(datePart, StringTable.ReadString(194), StringTable.ReadString(19804));
						}
						// Empty on the first try, so the name has no suffix unless it collides.
						string suffix = "";
						bool encrypt = MainForm.EncryptDocument;
						if (encrypt)
						{
							string userPart = UserNameFormatter.Run(NodeTrail.Invoke());
							userPart = StringFormatter.Run(userPart, StringTable.ReadString(12332), StringTable.ReadString(3476));
							datePart = SingletonHolder030.Invoke(userPart, StringTable.ReadString(4), datePart);
						}
						string[] array = StringArrayFactory.CreateArray(5);
						array[0] = ComboSelectedTextGetter.Run(this.PathBox);
						array[1] = StringTable.ReadString(12332);
						array[2] = datePart;
						array[3] = suffix;
						array[4] = SingletonHolder143.Invoke(fileName);
						string targetPath = StringJoiner.Invoke(array);
						// On a collision, string 5912 and a value taken from the current time are
						// appended before the extension part.
						bool exists = SingletonHolder114.Invoke(targetPath);
						if (exists)
						{
							string separator = StringTable.ReadString(5912);
							DateTime now13 = Holder134.Invoke();
							int tick = SingletonHolder081.Invoke(ref now13);
							suffix = MessageFormatter.Invoke(separator, Holder59.Invoke(ref tick));
							string[] array2 = StringArrayFactory.CreateArray(5);
							array2[0] = ComboSelectedTextGetter.Run(this.PathBox);
							array2[1] = StringTable.ReadString(12332);
							array2[2] = datePart;
							array2[3] = suffix;
							array2[4] = SingletonHolder143.Invoke(fileName);
							targetPath = StringJoiner.Invoke(array2);
						}
						FileMover.Invoke(fileName, targetPath);
						SessionState.UserName = targetPath;
					}
					catch (Exception ex2)
					{
						// Set so that NodeDingle below does not run after a failed move; the
						// setting itself stays for later documents.
						moveFailed = true;
						DialogResult dialogResult2 = TopmostMessageBox.Show(Holder61.Run(ex2), StringTable.ReadString(31572), MessageBoxButtons.OK, MessageBoxIcon.Hand);
					}
					bool allowPrinting = MainForm.AllowPrinting && !moveFailed;
					if (allowPrinting)
					{
						NodeDingle.Invoke();
					}
				}
				else
				{
					bool pathSet = NodeOasis.Invoke(ComboSelectedTextGetter.Run(this.PathBox), string.Empty) && SessionState.IsConnected;
					if (pathSet)
					{
						// isFirstRun is false only for the duration of UpdateHelpButton.
						MainForm.isFirstRun = false;
						this.UpdateHelpButton(StringTable.ReadString(0));
						MainForm.isFirstRun = true;
					}
				}
			}
			bool mergePages = MainForm.StartMinimized && SessionState.IsConnected;
			if (mergePages)
			{
				try
				{
					MainForm.Instance.SetStatusText(StringTable.ReadString(31595));
					StatusPanel.Instance.SetStatusText(StringTable.ReadString(31595));
					string[] files = FindFiles(MessageFormatter.Invoke(this.appDataPath, StringTable.ReadString(26057)));
					bool hasFiles = files.Length != 0;
					if (hasFiles)
					{
						TiffWriter tiffWriter = new TiffWriter();
						tiffWriter.SaveMultiFrameTiff(files, MessageFormatter.Invoke(this.appDataPath, StringTable.ReadString(31626)), StringTable.ReadString(31659));
					}
					// The folder is deleted and recreated even when it held no files, so the next
					// batch starts empty. If writing the TIFF throws, this is skipped and the
					// pages stay.
					DirectoryDeleter.Invoke(MessageFormatter.Invoke(this.appDataPath, StringTable.ReadString(26057)), true);
					DirectoryInfo directoryInfo = DirectoryCreator.Invoke(MessageFormatter.Invoke(this.appDataPath, StringTable.ReadString(26057)));
				}
				catch (Exception ex3)
				{
					Logger2.Instance.Write(MessageFormatter.Invoke(StringTable.ReadString(25997), Holder61.Run(ex3)), LogLevel.DefaultLogCategory, true);
					DialogResult dialogResult3 = TopmostMessageBox.Show(MessageFormatter.Invoke(StringTable.ReadString(31668), Holder61.Run(ex3)), StringTable.ReadString(31753));
				}
				// Runs whether or not the merge succeeded.
				NodeDingle.Invoke();
			}
		}

		private void SaveDocumentAs()
		{
			string text = SingletonHolder143.Invoke(SessionState.ServerName);
			SaveFileDialog saveFileDialog = SingletonHolder122.Invoke();
			// The filter text uses the source name twice, between strings 31800, 31827 and 31834.
			NodeSpandrel.Run(saveFileDialog, StringJoiner.Invoke(new string[]
			{
				StringTable.ReadString(31800),
				text,
				StringTable.ReadString(31827),
				text,
				StringTable.ReadString(31834)
			}));
			SingletonHolder014.Run(saveFileDialog, StringTable.ReadString(31875));
			bool flag = DialogShower.Run(saveFileDialog) == DialogResult.OK;
			if (flag)
			{
				try
				{
					// The third argument lets the copy overwrite an existing file at the chosen
					// path.
					FileCopier.Invoke(SessionState.ServerName, InstanceHolder44.Run(saveFileDialog), true);
				}
				catch (Exception ex)
				{
					TopmostMessageBox.Show(Holder61.Run(ex), StringTable.ReadString(31896), MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
			}
		}
	}
}
