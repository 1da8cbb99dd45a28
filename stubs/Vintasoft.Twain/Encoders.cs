// Stand-in for Vintasoft.Twain.ImageEncoders (the library is not served here): the encoder settings
// 002's engine fills in; AcquiredImage.Save does the encoding.
namespace Vintasoft.Twain.ImageEncoders
{
    // The code names CCITT group 4 both ways; both spellings are one value.
    public enum TiffCompression { Auto, None, Ccitt4, CcittGroup4 = Ccitt4, Lzw, Jpeg, Flate }

    public enum PdfImageCompression { Auto, None, CcittGroup4, Lzw, Jpeg, Flate }

    public abstract class TwainImageEncoderSettings
    {
        public int JpegQuality { get; set; }
    }

    public class TwainJpegEncoderSettings : TwainImageEncoderSettings { }

    public class TwainTiffEncoderSettings : TwainImageEncoderSettings
    {
        public TiffCompression TiffCompression { get; set; }
        public bool TiffMultiPage { get; set; }
    }

    public class PdfDocumentInfo
    {
        public string Creator { get; set; }
    }

    public class TwainPdfEncoderSettings : TwainImageEncoderSettings
    {
        public PdfImageCompression PdfImageCompression { get; set; }
        public bool PdfMultiPage { get; set; }
        public PdfDocumentInfo PdfDocumentInfo { get; } = new PdfDocumentInfo();
    }
}
