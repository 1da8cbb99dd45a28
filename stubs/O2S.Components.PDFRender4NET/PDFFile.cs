// Stand-in for the O2S PDF renderer (not served here). It is a plain renderer: the document is
// opened with PDFsharp for its page count and page sizes, and a page "renders" as a blank white
// image of that page's size at the requested resolution.
using System;
using System.Drawing;
using System.IO;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;

namespace O2S.Components.PDFRender4NET
{
    public class PDFFile : IDisposable
    {
        private PdfDocument document;

        public string SerialNumber { get; set; }

        public int PageCount { get { return document.PageCount; } }

        public static PDFFile Open(Stream stream)
        {
            return new PDFFile { document = PdfReader.Open(stream, PdfDocumentOpenMode.Import) };
        }

        public static PDFFile Open(string path)
        {
            return new PDFFile { document = PdfReader.Open(path, PdfDocumentOpenMode.Import) };
        }

        public Bitmap GetPageImage(int pageIndex, float dpi)
        {
            PdfPage page = document.Pages[pageIndex];
            int width = Math.Max(1, (int)Math.Round(page.Width.Point / 72.0 * dpi));
            int height = Math.Max(1, (int)Math.Round(page.Height.Point / 72.0 * dpi));
            Bitmap image = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(image))
                g.Clear(Color.White);
            return image;
        }

        public void Dispose()
        {
            if (document != null)
                document.Dispose();
        }
    }
}
