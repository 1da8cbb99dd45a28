// Stand-in for Vintasoft.Twain's acquired image (the library is not served here): one scanned page
// as a 32-bit bitmap, with the image work done for real: brightness, contrast, invert, blank check,
// clean-up (despeckle, deskew, border detection) and saving as JPEG (System.Drawing), TIFF
// (LibTiff.NET: libgdiplus writes neither several pages nor any compression) or PDF (PDFsharp),
// TIFF and PDF adding a page to an existing file when multi-page is set.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using BitMiracle.LibTiff.Classic;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using Vintasoft.Twain.ImageEncoders;

namespace Vintasoft.Twain
{
    public class ImageInfo
    {
        internal ImageInfo(PixelType pixelType) { PixelType = pixelType; }
        public PixelType PixelType { get; }
    }

    public class AcquiredImage
    {
        const int White = unchecked((int)0xFFFFFFFF);
        Bitmap bitmap;

        // Gray and black-and-white pages are made from the scanned colours here, as a device does.
        internal AcquiredImage(Bitmap bitmap, PixelType pixelType, float threshold)
        {
            this.bitmap = bitmap;
            ImageInfo = new ImageInfo(pixelType);
            if (pixelType == PixelType.Rgb)
                return;
            int[] a = Pixels();
            for (int i = 0; i < a.Length; i++)
            {
                int l = Luma(a[i]);
                if (pixelType == PixelType.BW)
                    l = l < threshold ? 0 : 255;
                a[i] = Rgb(l, l, l);
            }
            Store(a);
        }

        public ImageInfo ImageInfo { get; }

        public void ChangeBrightness(int brightness) { Channels(v => v + brightness * 255 / 100); }

        public void ChangeContrast(int contrast) { Channels(v => (v - 128) * (100 + contrast) / 100 + 128); }

        public void Invert() { Channels(v => 255 - v); }

        // Blank when at most maxNoise of the pixels are dark.
        public bool IsBlank(float maxNoise) { return Pixels().Count(c => Luma(c) < 128) <= maxNoise * bitmap.Width * bitmap.Height; }

        // Whitens specks: groups of touching dark pixels of at most maxSpeckSize pixels.
        public void Despeckle(int maxSpeckSize, int level2, int level3, int level4)
        {
            int[] a = Pixels();
            int w = bitmap.Width, h = bitmap.Height;
            bool[] seen = new bool[a.Length];
            var group = new List<int>();
            var stack = new Stack<int>();
            for (int i = 0; i < a.Length; i++)
            {
                if (seen[i] || Luma(a[i]) >= 128)
                    continue;
                group.Clear();
                seen[i] = true;
                stack.Push(i);
                while (stack.Count > 0)
                {
                    int p = stack.Pop(), x = p % w, y = p / w;
                    group.Add(p);
                    for (int ny = Math.Max(0, y - 1); ny <= Math.Min(h - 1, y + 1); ny++)
                        for (int nx = Math.Max(0, x - 1); nx <= Math.Min(w - 1, x + 1); nx++)
                        {
                            int n = ny * w + nx;
                            if (!seen[n] && Luma(a[n]) < 128)
                            {
                                seen[n] = true;
                                stack.Push(n);
                            }
                        }
                }
                if (group.Count <= maxSpeckSize)
                    foreach (int p in group)
                        a[p] = White;
            }
            Store(a);
        }

        // Finds the skew within maxAngle degrees (half-degree steps) at which the dark pixels, sampled
        // every step pixels, line up in the fewest rows, and turns it back, filling with the border colour.
        public void Deskew(BorderColor borderColor, int maxAngle, int step)
        {
            int[] a = Pixels();
            int w = bitmap.Width, h = bitmap.Height;
            var dark = new List<Point>();
            for (int y = 0; y < h; y += step)
                for (int x = 0; x < w; x += step)
                    if (Luma(a[y * w + x]) < 128)
                        dark.Add(new Point(x, y));
            Func<double, double> score = deg =>
            {
                double s = Math.Sin(deg * Math.PI / 180), c = Math.Cos(deg * Math.PI / 180);
                return dark.GroupBy(p => (int)Math.Round((p.Y * c - p.X * s) / step)).Sum(r => (double)r.Count() * r.Count());
            };
            double best = 0, bestScore = score(0);
            for (double deg = -maxAngle; deg <= maxAngle; deg += 0.5)
            {
                double sc = score(deg);
                if (sc > bestScore)
                {
                    best = deg;
                    bestScore = sc;
                }
            }
            if (best == 0)
                return;
            Bitmap turned = NewBitmap(w, h);
            using (Graphics g = Graphics.FromImage(turned))
            {
                g.Clear(borderColor == BorderColor.White ? Color.White : Color.Black);
                g.TranslateTransform(w / 2f, h / 2f);
                g.RotateTransform((float)-best);
                g.TranslateTransform(-w / 2f, -h / 2f);
                g.DrawImage(bitmap, 0, 0, w, h);
            }
            Replace(turned);
        }

        // Crops to what differs clearly from the corner's colour (the border), keeping margin pixels.
        public void DetectBorder(int margin)
        {
            int[] a = Pixels();
            int w = bitmap.Width, h = bitmap.Height, border = Luma(a[0]), l = w, t = h, r = -1, b = -1;
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                    if (Math.Abs(Luma(a[y * w + x]) - border) > 64)
                    {
                        l = Math.Min(l, x); r = Math.Max(r, x);
                        t = Math.Min(t, y); b = Math.Max(b, y);
                    }
            if (r < 0)
                return;
            Rectangle keep = Rectangle.FromLTRB(Math.Max(0, l - margin), Math.Max(0, t - margin), Math.Min(w, r + 1 + margin), Math.Min(h, b + 1 + margin));
            Bitmap cropped = NewBitmap(keep.Width, keep.Height);
            using (Graphics g = Graphics.FromImage(cropped))
                g.DrawImage(bitmap, new Rectangle(0, 0, keep.Width, keep.Height), keep, GraphicsUnit.Pixel);
            Replace(cropped);
        }

        public void Save(string fileName, TwainImageEncoderSettings encoderSettings)
        {
            if (encoderSettings is TwainJpegEncoderSettings)
                using (FileStream file = File.Create(fileName))
                    SaveJpeg(file, encoderSettings.JpegQuality);
            else if (encoderSettings is TwainTiffEncoderSettings tiff)
                SaveTiff(fileName, tiff);
            else if (encoderSettings is TwainPdfEncoderSettings pdf)
                SavePdf(fileName, pdf);
            else
                throw new TwainException("No encoder settings for " + Path.GetFileName(fileName) + ".");
        }

        void SaveJpeg(Stream stream, int quality)
        {
            var parameters = new EncoderParameters(1);
            parameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)quality);
            bitmap.Save(stream, ImageCodecInfo.GetImageEncoders().First(c => c.FormatID == ImageFormat.Jpeg.Guid), parameters);
        }

        // Black-and-white pages are stored as 1 bit per pixel (CCITT 4 makes any page so), except in JPEG;
        // Auto is CCITT 4 for those and LZW for the rest.
        void SaveTiff(string fileName, TwainTiffEncoderSettings settings)
        {
            TiffCompression c = settings.TiffCompression;
            bool bilevel = c == TiffCompression.Ccitt4 || (ImageInfo.PixelType == PixelType.BW && c != TiffCompression.Jpeg);
            bool gray = !bilevel && ImageInfo.PixelType != PixelType.Rgb;
            Compression compression = c == TiffCompression.Lzw ? Compression.LZW : c == TiffCompression.Jpeg ? Compression.JPEG
                : c == TiffCompression.Flate ? Compression.ADOBE_DEFLATE : c == TiffCompression.None ? Compression.NONE
                : bilevel ? Compression.CCITTFAX4 : Compression.LZW;
            int w = bitmap.Width, h = bitmap.Height, samples = bilevel || gray ? 1 : 3;
            using (Tiff tiff = Tiff.Open(fileName, settings.TiffMultiPage && File.Exists(fileName) ? "a" : "w"))
            {
                tiff.SetField(TiffTag.IMAGEWIDTH, w);
                tiff.SetField(TiffTag.IMAGELENGTH, h);
                tiff.SetField(TiffTag.SAMPLESPERPIXEL, samples);
                tiff.SetField(TiffTag.BITSPERSAMPLE, bilevel ? 1 : 8);
                tiff.SetField(TiffTag.PHOTOMETRIC, bilevel ? Photometric.MINISWHITE : gray ? Photometric.MINISBLACK : Photometric.RGB);
                tiff.SetField(TiffTag.COMPRESSION, compression);
                tiff.SetField(TiffTag.PLANARCONFIG, PlanarConfig.CONTIG);
                tiff.SetField(TiffTag.ROWSPERSTRIP, h);
                tiff.SetField(TiffTag.XRESOLUTION, (double)bitmap.HorizontalResolution);
                tiff.SetField(TiffTag.YRESOLUTION, (double)bitmap.VerticalResolution);
                tiff.SetField(TiffTag.RESOLUTIONUNIT, ResUnit.INCH);
                if (compression == Compression.JPEG)
                    tiff.SetField(TiffTag.JPEGQUALITY, settings.JpegQuality);
                int[] a = Pixels();
                byte[] row = new byte[bilevel ? (w + 7) / 8 : w * samples];
                for (int y = 0; y < h; y++)
                {
                    Array.Clear(row, 0, row.Length);
                    for (int x = 0; x < w; x++)
                    {
                        int p = a[y * w + x];
                        if (bilevel)
                            row[x >> 3] |= (byte)(Luma(p) < 128 ? 0x80 >> (x & 7) : 0);
                        else if (gray)
                            row[x] = (byte)Luma(p);
                        else
                        {
                            row[3 * x] = (byte)(p >> 16);
                            row[3 * x + 1] = (byte)(p >> 8);
                            row[3 * x + 2] = (byte)p;
                        }
                    }
                    tiff.WriteScanline(row, y);
                }
                tiff.WriteDirectory();
            }
        }

        // Jpeg pages go in as JPEG, CCITT 4 (and Auto for black-and-white) ones as CCITT fax data,
        // None uncompressed, the rest (Flate, Lzw, Auto) Flate-compressed.
        void SavePdf(string fileName, TwainPdfEncoderSettings settings)
        {
            PdfImageCompression c = settings.PdfImageCompression;
            bool bilevel = c == PdfImageCompression.CcittGroup4 || (c == PdfImageCompression.Auto && ImageInfo.PixelType == PixelType.BW);
            PdfDocument document = settings.PdfMultiPage && File.Exists(fileName) ? PdfReader.Open(fileName, PdfDocumentOpenMode.Modify) : new PdfDocument();
            document.Info.Creator = settings.PdfDocumentInfo.Creator;
            document.Options.EnableCcittCompressionForBilevelImages = bilevel;
            document.Options.NoCompression = c == PdfImageCompression.None;
            var data = new MemoryStream();
            if (c == PdfImageCompression.Jpeg)
                SaveJpeg(data, settings.JpegQuality);
            else if (bilevel)
                SaveBilevelBmp(data);
            else
                bitmap.Save(data, ImageFormat.Png);
            data.Position = 0;
            PdfPage page = document.AddPage();
            page.Width = XUnit.FromInch(bitmap.Width / bitmap.HorizontalResolution);
            page.Height = XUnit.FromInch(bitmap.Height / bitmap.VerticalResolution);
            using (XImage image = XImage.FromStream(data))
            using (XGraphics g = XGraphics.FromPdfPage(page))
                g.DrawImage(image, 0, 0, page.Width.Point, page.Height.Point);
            document.Save(fileName);
        }

        // A 1-bit BMP, which PDFsharp turns into CCITT fax data.
        void SaveBilevelBmp(Stream stream)
        {
            int[] a = Pixels();
            int w = bitmap.Width, h = bitmap.Height;
            using (Bitmap bits = new Bitmap(w, h, PixelFormat.Format1bppIndexed))
            {
                bits.SetResolution(bitmap.HorizontalResolution, bitmap.VerticalResolution);
                BitmapData d = bits.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.WriteOnly, PixelFormat.Format1bppIndexed);
                byte[] row = new byte[d.Stride];
                for (int y = 0; y < h; y++)
                {
                    Array.Clear(row, 0, row.Length);
                    for (int x = 0; x < w; x++)
                        row[x >> 3] |= (byte)(Luma(a[y * w + x]) < 128 ? 0 : 0x80 >> (x & 7));
                    Marshal.Copy(row, 0, d.Scan0 + y * d.Stride, row.Length);
                }
                bits.UnlockBits(d);
                bits.Save(stream, ImageFormat.Bmp);
            }
        }

        static int Luma(int c) { return (((c >> 16) & 255) * 299 + ((c >> 8) & 255) * 587 + (c & 255) * 114) / 1000; }

        static int Rgb(int r, int g, int b)
        {
            Func<int, int> clamp = v => Math.Max(0, Math.Min(255, v));
            return unchecked((int)0xFF000000) | clamp(r) << 16 | clamp(g) << 8 | clamp(b);
        }

        // Applies f to each colour channel of every pixel.
        void Channels(Func<int, int> f)
        {
            int[] a = Pixels();
            for (int i = 0; i < a.Length; i++)
                a[i] = Rgb(f((a[i] >> 16) & 255), f((a[i] >> 8) & 255), f(a[i] & 255));
            Store(a);
        }

        int[] Pixels()
        {
            BitmapData d = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            int[] a = new int[bitmap.Width * bitmap.Height];
            Marshal.Copy(d.Scan0, a, 0, a.Length);
            bitmap.UnlockBits(d);
            return a;
        }

        void Store(int[] a)
        {
            BitmapData d = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            Marshal.Copy(a, 0, d.Scan0, a.Length);
            bitmap.UnlockBits(d);
        }

        Bitmap NewBitmap(int w, int h)
        {
            Bitmap b = new Bitmap(w, h, PixelFormat.Format32bppArgb);
            b.SetResolution(bitmap.HorizontalResolution, bitmap.VerticalResolution);
            return b;
        }

        void Replace(Bitmap b)
        {
            bitmap.Dispose();
            bitmap = b;
        }
    }
}
