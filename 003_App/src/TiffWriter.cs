/*
 * Merges image files into one multi-page LZW-compressed TIFF. SaveMultiFrameTiff gets an encoder
 * by MIME type from GetEncoderInfo, saves the first image with MultiFrame, appends each further
 * file through SaveAdd, and then flushes.
 */
using System;
using System.Drawing;
using System.IO;
using System.Drawing.Imaging;

namespace App
{
	/// <summary>
	/// 代表了一个合并图象的类，可以把一个或多个gif,jpg等图象合并成为一个tif图象，压缩方式为LZW．
	/// </summary>
	internal class TiffWriter
	{
		/// <summary>
		/// A constructor
		/// </summary>
		public TiffWriter()
		{
		}

		/// <summary>
		/// Compares each installed encoder's MimeType with the lowercased argument, such as
		/// "image/tiff", and returns null when none matches.
		/// </summary>
		private System.Drawing.Imaging.ImageCodecInfo GetEncoderInfo(string encodingValue)
		{
			System.Drawing.Imaging.ImageCodecInfo[] imageCodecInfos = System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders();
			for(int i=0; i < imageCodecInfos.Length; i++)
			{
				string encodingString = encodingValue.ToLower();
				if(imageCodecInfos[i].MimeType == encodingString)
				{
					return imageCodecInfos[i];
				}
			}
			return null;

		}

		/// <summary>
		/// 把多个图象文件合并保存为一个多页的tiff文件，压缩方式为LZW
		/// </summary>
		/// <param name="imgPaths">图象路径，为null时返回false</param>
		/// <param name="tiffPath">tiff文件保存的路径</param>
		/// <param name="encodingString">编码器的MIME类型</param>
		/// <returns>成功或者不成功</returns>
		public bool SaveMultiFrameTiff(String[] imgPaths, string tiffPath, String encodingString)
		{
			ImageCodecInfo myImageCodecInfo;
			Image[] images;
			System.Drawing.Imaging.Encoder mySaveFlag;
			System.Drawing.Imaging.Encoder myCompression;
			EncoderParameter myEncoderParameter;
			EncoderParameter myCompressionParameter;
			EncoderParameters myEncoderParameters;
			bool result;

			if (imgPaths == null)
			{
				return false;
			}
			try
			{
				myImageCodecInfo = GetEncoderInfo(encodingString);
				// Every later page is added through the first image, so it stays open until the
				// flush.
				images = new Image[1];
				images[0] = Image.FromFile(imgPaths[0]);

				myEncoderParameters = new EncoderParameters(2);
				mySaveFlag = System.Drawing.Imaging.Encoder.SaveFlag;
				myCompression = System.Drawing.Imaging.Encoder.Compression;
				myEncoderParameter = new EncoderParameter(mySaveFlag, (long)EncoderValue.MultiFrame);
				myCompressionParameter = new EncoderParameter(myCompression, (long)EncoderValue.CompressionLZW);
				myEncoderParameters.Param[0] = myCompressionParameter;
				myEncoderParameters.Param[1] = myEncoderParameter;

				// Any existing file at tiffPath is removed before the first frame is written.
				File.Delete(tiffPath);
				images[0].Save(tiffPath, myImageCodecInfo, myEncoderParameters);
				for (int i = 1; i < imgPaths.Length; i++)
				{
					// FrameDimensionPage makes SaveAdd append the image as a new page.
					myEncoderParameter = new EncoderParameter(mySaveFlag, (long)EncoderValue.FrameDimensionPage);
					myCompressionParameter = new EncoderParameter(myCompression, (long)EncoderValue.CompressionLZW);
					myEncoderParameters.Param[0] = myCompressionParameter;
					myEncoderParameters.Param[1] = myEncoderParameter;

					Image newPage = Image.FromFile(imgPaths[i]);
					images[0].SaveAdd(newPage, myEncoderParameters);
					newPage.Dispose();
				}

				// Flush finalizes the file; only Param[0] is replaced, so Param[1] keeps the last
				// save-flag value.
				myEncoderParameter = new EncoderParameter(mySaveFlag, (long)EncoderValue.Flush);
				myEncoderParameters.Param[0] = myEncoderParameter;
				images[0].SaveAdd(myEncoderParameters);
				images[0].Dispose();
				result = true;
			}
			catch (Exception ex)
			{
				// Any failure, including an empty imgPaths, is rethrown as a plain Exception with
				// a StringTable string appended to its message.
				throw new Exception(ex.Message + StringTable.ReadString(44771));
			}
			return result;
		}
	}

}
