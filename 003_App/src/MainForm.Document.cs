/*
 * Handles a document received in a session, and also relays scanner changes, clears the selection
 * overlay and saves a copy of the received file through a dialog. LoadDocument works in three
 * stages in a fixed order: it previews the received file, then files it into the folder in PathBox
 * or runs the export handler, and finally, in minimized connected mode, merges collected pages
 * into a multi-frame TIFF and exits. The stages share SessionState (ReceivedFile, FiledFile,
 * IsConnected) and the static settings StartMinimized, ExitAfterFiling, FileNameFormat and
 * AddUserName. When connected and minimized, the first two stages are skipped and only the merge
 * runs.
 */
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
		/// Both branches build the same message and title; UsesSessionChannel only decides which
		/// channel carries them.
		/// </summary>
		private void OnScannerChanged(object sender, EventArgs e)
		{
			if (MainForm.UsesSessionChannel)
			{
				SessionChannel.Send(string.Concat(StringTable.ReadString(31196), this.ScannerCombo.Text), StringTable.ReadString(26259));
			}
			else
			{
				ChannelSender.Send(string.Concat(StringTable.ReadString(31196), this.ScannerCombo.Text), StringTable.ReadString(26259));
			}
		}

		/// <summary>
		/// Zeroes both corner points and the bounds, then calls RefreshPreview; LoadDocument calls
		/// this before placing each new preview image.
		/// </summary>
		private void ClearSelection()
		{
			this.selectionOverlay.StartPoint = new Point(0, 0);
			this.selectionOverlay.EndPoint = new Point(0, 0);
			this.selectionOverlay.SelectionBounds = new Rectangle(0, 0, 0, 0);
			this.RefreshPreview(StringTable.ReadString(0));
		}

		private void LoadDocument(string fileName)
		{
			// Previews when there is no connection, or when neither StartMinimized nor
			// ExitAfterFiling is set.
			bool canPreview = !SessionState.IsConnected || (!MainForm.StartMinimized && !MainForm.ExitAfterFiling);
			if (canPreview)
			{
				FileStream fileStream = null;
				PDFFile pdffile = null;
				try
				{
					// The stream is opened from SessionState.ReceivedFile; fileName only supplies
					// the value compared with string 31223 and the name used when renaming.
					fileStream = File.Open(SessionState.ReceivedFile, FileMode.Open);
					// Only the extension equal to string 31223 takes the PDF branch; any other
					// extension, including an empty one, is treated as an image.
					bool isImage = Path.GetExtension(fileName) != StringTable.ReadString(31223);
					if (isImage)
					{
						this.ClearSelection();
						// The placeholder is shown and the thread pauses briefly before the real
						// decode replaces it.
						this.PreviewBox.Image = PreviewPlaceholder.Picture;
						System.Threading.Thread.Sleep(50);
						try
						{
							// GDI+ decodes first; if it throws, FreeImage reads the same stream,
							// and its native bitmap is copied into a Bitmap and then freed by
							// UnloadEx.
							this.PreviewBox.Image = Image.FromStream(fileStream);
						}
						catch (Exception)
						{
							FIBITMAP fibitmap = FreeImage.LoadFromStream(fileStream);
							this.PreviewBox.Image = FreeImage.GetBitmap(fibitmap);
							FreeImage.UnloadEx(ref fibitmap);
						}
						fileStream.Close();
					}
					else
					{
						Logger2.Instance.Write(string.Format(StringTable.ReadString(31021), fileStream.Length), LogLevel.DefaultLogCategory, true);
						this.ClearSelection();
						pdffile = PDFFile.Open(fileStream);
						pdffile.SerialNumber = StringTable.ReadString(31232);
						// Renders only the last page, so a three-page file shows page index 2,
						// passing 70f as the render size argument.
						this.PreviewBox.Image = pdffile.GetPageImage(pdffile.PageCount - 1, 70f);
						pdffile.Dispose();
						fileStream.Close();
					}
				}
				catch (Exception ex)
				{
					// A file that failed to decode is released before it is reported or renamed.
					if (pdffile != null) pdffile.Dispose();
					if (fileStream != null) fileStream.Close();
					TopmostMessageBox.Show(string.Concat(StringTable.ReadString(31305), ex.Message), StringTable.ReadString(31346));
					Logger2.Instance.Write(string.Concat(StringTable.ReadString(31373), ex.Message), LogLevel.DefaultLogCategory, true);
					Logger2.Instance.Write(string.Concat(StringTable.ReadString(31432), ex.StackTrace), LogLevel.DefaultLogCategory, true);
					bool renameFailed = Logger2.Instance.Settings.RenameFailedFiles;
					if (renameFailed)
					{
						// The failed file is renamed by replacing string 31223 in its name with
						// string 31487.
						string newFileName = fileName.Replace(StringTable.ReadString(31223), StringTable.ReadString(31487));
						File.Move(fileName, newFileName);
					}
				}
			}
			bool notMinimized = !MainForm.StartMinimized;
			if (notMinimized)
			{
				// True when PathBox holds a folder and a session is connected, so this branch
				// moves the document into that folder.
				bool pathEmpty = (this.PathBox.Text != string.Empty) && SessionState.IsConnected;
				if (pathEmpty)
				{
					// Cleared first so that FiledFile stays empty if any step of the move fails.
					SessionState.FiledFile = string.Empty;
					bool moveFailed = false;
					try
					{
						string datePart = "";
						// Each of the three date formats joins day, month and year in its own
						// order with string 4, then adds string 5912 and the hour; the numbers are
						// not zero-padded, so day 7 gives 7, not 07.
						bool firstFormat = string.Equals(MainForm.FileNameFormat, StringTable.ReadString(31504));
						if (firstFormat)
						{
							object[] parts = new object[7];
							parts[0] = DateTime.Now.Day;
							parts[1] = StringTable.ReadString(4);
							parts[2] = DateTime.Now.Month;
							parts[3] = StringTable.ReadString(4);
							parts[4] = DateTime.Now.Year;
							parts[5] = StringTable.ReadString(5912);
							parts[6] = DateTime.Now.Hour;
							datePart = string.Concat(parts);
						}
						else
						{
							bool secondFormat = string.Equals(MainForm.FileNameFormat, StringTable.ReadString(31521));
							if (secondFormat)
							{
								object[] parts2 = new object[7];
								parts2[0] = DateTime.Now.Month;
								parts2[1] = StringTable.ReadString(4);
								parts2[2] = DateTime.Now.Day;
								parts2[3] = StringTable.ReadString(4);
								parts2[4] = DateTime.Now.Year;
								parts2[5] = StringTable.ReadString(5912);
								parts2[6] = DateTime.Now.Hour;
								datePart = string.Concat(parts2);
							}
							else
							{
								bool thirdFormat = string.Equals(MainForm.FileNameFormat, StringTable.ReadString(31538));
								if (thirdFormat)
								{
									object[] parts3 = new object[7];
									parts3[0] = DateTime.Now.Year;
									parts3[1] = StringTable.ReadString(4);
									parts3[2] = DateTime.Now.Month;
									parts3[3] = StringTable.ReadString(4);
									parts3[4] = DateTime.Now.Day;
									parts3[5] = StringTable.ReadString(5912);
									parts3[6] = DateTime.Now.Hour;
									datePart = string.Concat(parts3);
								}
								else
								{
									// Random.Next excludes its upper bound, so the name is a
									// number from 10000000 to 899999999, eight or nine digits; any
									// unmatched format leaves datePart empty.
									bool randomFormat = string.Equals(MainForm.FileNameFormat, StringTable.ReadString(28641));
									if (randomFormat)
									{
										Random random = new Random();
										datePart = random.Next(10000000, 900000000).ToString();
									}
								}
							}
						}
						// With format 31555 both strings 194 and 19804 become string 4; with every
						// other format string 194 becomes string 19804.
						bool replaceSeparators = string.Equals(MainForm.FileNameFormat, StringTable.ReadString(31555));
						if (replaceSeparators)
						{
							datePart = datePart.Replace(StringTable.ReadString(194), StringTable.ReadString(4));
							datePart = datePart.Replace(StringTable.ReadString(19804), StringTable.ReadString(4));
						}
						else
						{
							datePart = datePart.Replace(StringTable.ReadString(194), StringTable.ReadString(19804));
						}
						string suffix = "";
						if (MainForm.AddUserName)
						{
							string userPart = Environment.UserName.Trim();
							// String 12332 is the same string placed between folder and name
							// below, so it is replaced in the user name before the name is put in
							// front of the date part.
							userPart = userPart.Replace(StringTable.ReadString(12332), StringTable.ReadString(3476));
							datePart = string.Concat(userPart, StringTable.ReadString(4), datePart);
						}
						// Target is folder, string 12332, name, an empty suffix and the source
						// file's extension.
						string[] array = new string[5];
						array[0] = this.PathBox.Text;
						array[1] = StringTable.ReadString(12332);
						array[2] = datePart;
						array[3] = suffix;
						array[4] = Path.GetExtension(fileName);
						string targetPath = string.Concat(array);
						bool exists = File.Exists(targetPath);
						if (exists)
						{
							// On a collision the suffix is string 5912 plus the current
							// millisecond, 0 to 999; this second name is used without another
							// existence check, and a failing move lands in the catch below.
							string separator = StringTable.ReadString(5912);
							suffix = string.Concat(separator, DateTime.Now.Millisecond.ToString());
							string[] array2 = new string[5];
							array2[0] = this.PathBox.Text;
							array2[1] = StringTable.ReadString(12332);
							array2[2] = datePart;
							array2[3] = suffix;
							array2[4] = Path.GetExtension(fileName);
							targetPath = string.Concat(array2);
						}
						File.Move(fileName, targetPath);
						// Set only after the move succeeds, so later code can treat a non-empty
						// FiledFile as a filed document.
						SessionState.FiledFile = targetPath;
					}
					catch (Exception ex2)
					{
						// Set so that Application.Exit below does not run after a failed move; the
						// setting itself stays for later documents.
						moveFailed = true;
						TopmostMessageBox.Show(ex2.Message, StringTable.ReadString(31572), MessageBoxButtons.OK, MessageBoxIcon.Hand);
					}
					if (MainForm.ExitAfterFiling && !moveFailed)
					{
						Application.Exit();
					}
				}
				else
				{
					// True when no folder is set and a session is connected; the document then
					// goes through the export handler instead of being moved.
					bool pathSet = string.Equals(this.PathBox.Text, string.Empty) && SessionState.IsConnected;
					if (pathSet)
					{
						// isFirstRun is false only for the duration of ClickExportButton.
						MainForm.isFirstRun = false;
						this.ClickExportButton(StringTable.ReadString(0));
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
					// Collects the files in the folder under appDataPath plus string 26057 and
					// writes them as one multi-frame TIFF to appDataPath plus string 31626.
					string[] files = FindFiles(string.Concat(this.appDataPath, StringTable.ReadString(26057)));
					bool hasFiles = files.Length != 0;
					if (hasFiles)
					{
						TiffWriter tiffWriter = new TiffWriter();
						tiffWriter.SaveMultiFrameTiff(files, string.Concat(this.appDataPath, StringTable.ReadString(31626)), StringTable.ReadString(31659));
					}
					// Deleting the folder recursively and creating it again leaves it empty for
					// the next session.
					Directory.Delete(string.Concat(this.appDataPath, StringTable.ReadString(26057)), true);
					Directory.CreateDirectory(string.Concat(this.appDataPath, StringTable.ReadString(26057)));
				}
				catch (Exception ex3)
				{
					Logger2.Instance.Write(string.Concat(StringTable.ReadString(25997), ex3.Message), LogLevel.DefaultLogCategory, true);
					TopmostMessageBox.Show(string.Concat(StringTable.ReadString(31668), ex3.Message), StringTable.ReadString(31753));
				}
				// The application exits after the merge attempt, whether it succeeded or was
				// reported as an error.
				Application.Exit();
			}
		}

		private void SaveDocumentAs()
		{
			// The received file's extension appears twice in the dialog filter, so the dialog
			// offers that one type.
			string text = Path.GetExtension(SessionState.ReceivedFile);
			SaveFileDialog saveFileDialog = new SaveFileDialog();
			saveFileDialog.Filter = string.Concat(new string[]
			{
				StringTable.ReadString(31800),
				text,
				StringTable.ReadString(31827),
				text,
				StringTable.ReadString(31834)
			});
			saveFileDialog.Title = StringTable.ReadString(31875);
			if (saveFileDialog.ShowDialog() == DialogResult.OK)
			{
				try
				{
					// Copies rather than moves, with overwrite enabled, so the received file stays
					// in place and an existing target is replaced.
					File.Copy(SessionState.ReceivedFile, saveFileDialog.FileName, true);
				}
				catch (Exception ex)
				{
					TopmostMessageBox.Show(ex.Message, StringTable.ReadString(31896), MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
			}
		}
	}
}
