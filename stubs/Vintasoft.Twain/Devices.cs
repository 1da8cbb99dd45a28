// Stand-in for the Vintasoft.Twain device API (the library is not served here), with only the
// members 002's engine calls. The scanners are the subfolders of the folder named by the
// TWAIN_SCANNERS environment variable, in name order, each named by its folder; a scanner's image
// files, in name order, are the pages it feeds: the flatbed holds the first, the feeder all of them.
// A page's physical size comes from its pixel size and the DPI stored in the file; the device scans
// its image layout (inches) of each page at its resolution and pixel type.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace Vintasoft.Twain
{
    public enum DeviceManagerState { Closed, Opened }

    public enum DeviceState { Closed, Opened }

    public enum AcquireModalState { Inactive, ImageAcquired, ScanCompleted, ScanCanceled, ScanFailed, UserInterfaceClosed }

    // The code names some values in several spellings; the spellings of one value are one value.
    public enum PixelType { BlackAndWhite, BlackWhite = BlackAndWhite, BW = BlackAndWhite, Gray8, Rgb, RGB = Rgb }

    // Mono names a value by the member declared first, so USLETTER stands before UsLetter.
    public enum PageSize { USLETTER, UsLetter = USLETTER, USLEGAL, A0, A1, A2, A3, A4, A5, A6, A7, A8, BUSINESSCARD, USSTATEMENT }

    public enum TransferMode { Native, Memory }

    public enum DuplexMode { None, OnePassDuplex }

    public enum BorderColor { White, Black }

    public class TwainException : Exception
    {
        public TwainException(string message) : base(message) { }
    }

    public class TwainDeviceException : TwainException
    {
        public TwainDeviceException(string message) : base(message) { }
    }

    public class TwainGlobalSettings
    {
        // The stand-in has no registration to make.
        public void Register(string user, string email, string key) { }
    }

    public class ImageAcquiringProgressEventArgs : EventArgs
    {
        public ImageAcquiringProgressEventArgs(int progress) { Progress = progress; }
        public int Progress { get; }
    }

    public class TwainValueContainer
    {
        readonly float[] values;
        internal TwainValueContainer(IEnumerable<float> values) { this.values = values.ToArray(); }
        public float[] GetAsFloatArray() { return (float[])values.Clone(); }
    }

    // The callers take the list both as a ReadOnlyCollection and as an array.
    public class PageSizeCollection : ReadOnlyCollection<PageSize>
    {
        internal PageSizeCollection(IList<PageSize> list) : base(list) { }
        public static implicit operator PageSize[](PageSizeCollection list) { return list.ToArray(); }
    }

    public struct Resolution
    {
        public Resolution(float horizontal, float vertical) { Horizontal = horizontal; Vertical = vertical; }
        public float Horizontal { get; }
        public float Vertical { get; }
    }

    public class DeviceManager
    {
        public string ApplicationProductName { get; set; }
        public bool IsTwain2Compatible { get; set; }
        public DeviceManagerState State { get; private set; }
        public DeviceCollection Devices { get; private set; }
        public Device DefaultDevice { get { return Devices.Count > 0 ? Devices[0] : null; } }

        public void Open()
        {
            string root = Environment.GetEnvironmentVariable("TWAIN_SCANNERS");
            string[] folders = root != null && Directory.Exists(root) ? Directory.GetDirectories(root) : new string[0];
            Array.Sort(folders, StringComparer.Ordinal);
            Devices = new DeviceCollection(folders.Select(f => new Device(f)).ToList());
            State = DeviceManagerState.Opened;
        }

        public void Close() { State = DeviceManagerState.Closed; }
    }

    public class DeviceCollection
    {
        readonly List<Device> devices;
        internal DeviceCollection(List<Device> devices) { this.devices = devices; }
        public int Count { get { return devices.Count; } }
        public Device this[int index] { get { return devices[index]; } }
        public Device Find(string productName) { return devices.Find(d => d.Info.ProductName == productName); }
    }

    public class DeviceInfo
    {
        internal DeviceInfo(string productName) { ProductName = productName; }
        public string ProductName { get; }
        public bool IsWIA { get { return false; } }
    }

    // Every stand-in feeder reads both sides in one pass; the files are the sides as they come out.
    public class DocumentFeeder
    {
        readonly Device device;
        internal DocumentFeeder(Device device) { this.device = device; }
        public DuplexMode DuplexMode { get { return DuplexMode.OnePassDuplex; } }
        public bool DuplexEnabled { get; set; }
        public bool Loaded { get { return device.Pages.Count > 0; } }
        public bool Enabled { get; set; }
    }

    // The frame in inches: a rectangle, or its left, top, right and bottom edges.
    public class ImageLayout
    {
        RectangleF frame;
        public RectangleF Get() { return frame; }
        public void Set(RectangleF frame) { Set(frame.Left, frame.Top, frame.Right, frame.Bottom); }

        public void Set(float left, float top, float right, float bottom)
        {
            if (right <= left || bottom <= top)
                throw new TwainException("Invalid image layout.");
            frame = RectangleF.FromLTRB(left, top, right, bottom);
        }
    }

    public class Device
    {
        static readonly float[] resolutions = { 75, 100, 150, 200, 300, 400, 600, 1200 };
        // Width and height in inches of each PageSize value.
        static readonly float[,] sizes = { { 8.5f, 11 }, { 8.5f, 14 }, { 33.11f, 46.81f }, { 23.39f, 33.11f }, { 16.54f, 23.39f }, { 11.69f, 16.54f },
            { 8.27f, 11.69f }, { 5.83f, 8.27f }, { 4.13f, 5.83f }, { 2.91f, 4.13f }, { 2.05f, 2.91f }, { 2, 3.5f }, { 5.5f, 8.5f } };
        static readonly string[] imageFiles = { ".png", ".jpg", ".jpeg", ".bmp", ".gif", ".tif", ".tiff" };
        readonly string folder;
        PageSize pageSize;
        Queue<string> feed;
        bool ended;

        internal Device(string folder)
        {
            this.folder = folder;
            Info = new DeviceInfo(Path.GetFileName(folder));
            DocumentFeeder = new DocumentFeeder(this);
        }

        internal List<string> Pages { get; private set; } = new List<string>();
        public DeviceInfo Info { get; }
        public DeviceState State { get; private set; }
        public DocumentFeeder DocumentFeeder { get; }
        public bool HasFeeder { get { return true; } }
        public ImageLayout ImageLayout { get; } = new ImageLayout();
        public Resolution Resolution { get; set; } = new Resolution(200, 200);
        public PixelType PixelType { get; set; } = PixelType.Rgb;
        public float Threshold { get; set; } = 128;
        public int XferCount { get; set; } = -1;
        public bool ShowUI { get; set; }
        public bool ShowIndicators { get; set; }
        public bool DisableAfterAcquire { get; set; }
        public TransferMode TransferMode { get; set; }
        public AcquiredImage AcquiredImage { get; private set; }
        public event EventHandler<ImageAcquiringProgressEventArgs> ImageAcquiringProgress;

        // Setting the page size sets the layout to the whole page.
        public PageSize PageSize
        {
            get { return pageSize; }
            set { pageSize = value; ImageLayout.Set(0, 0, sizes[(int)value, 0], sizes[(int)value, 1]); }
        }

        public void Open()
        {
            Pages = Directory.GetFiles(folder).Where(f => imageFiles.Contains(Path.GetExtension(f).ToLowerInvariant()))
                .OrderBy(f => f, StringComparer.Ordinal).ToList();
            // The page size at start is the one nearest to the first page's size.
            SizeF first = new SizeF(8.5f, 11);
            if (Pages.Count > 0)
                using (Bitmap page = Load(Pages[0]))
                    first = new SizeF(page.Width / page.HorizontalResolution, page.Height / page.VerticalResolution);
            PageSize = GetSupportedPageSizes().OrderBy(p => Math.Abs(sizes[(int)p, 0] - first.Width) + Math.Abs(sizes[(int)p, 1] - first.Height)).First();
            State = DeviceState.Opened;
        }

        public void Close()
        {
            State = DeviceState.Closed;
            feed = null;
        }

        public PageSizeCollection GetSupportedPageSizes()
        {
            return new PageSizeCollection(Enum.GetValues(typeof(PageSize)).Cast<PageSize>().Distinct().ToList());
        }

        public TwainValueContainer GetSupportedHorizontalResolutions() { return new TwainValueContainer(resolutions); }

        public TwainValueContainer GetSupportedThresholdValues() { return new TwainValueContainer(Enumerable.Range(0, 256).Select(i => (float)i)); }

        public PixelType[] GetSupportedPixelTypes() { return new[] { PixelType.BW, PixelType.Gray8, PixelType.Rgb }; }

        // Called once per event: ImageAcquired for each fed page, then ScanCompleted (ScanFailed when
        // there was no page to feed), then Inactive, which ends the session.
        public AcquireModalState AcquireModal()
        {
            if (feed == null)
            {
                feed = new Queue<string>(Pages.Take(!DocumentFeeder.Enabled ? 1 : XferCount < 0 ? Pages.Count : XferCount));
                ended = feed.Count == 0;
                if (ended)
                    return AcquireModalState.ScanFailed;
            }
            if (feed.Count > 0)
            {
                AcquiredImage = Scan(feed.Dequeue());
                ImageAcquiringProgress?.Invoke(this, new ImageAcquiringProgressEventArgs(100));
                return AcquireModalState.ImageAcquired;
            }
            if (!ended)
            {
                ended = true;
                return AcquireModalState.ScanCompleted;
            }
            feed = null;
            return AcquireModalState.Inactive;
        }

        static Bitmap Load(string file) { return new Bitmap(new MemoryStream(File.ReadAllBytes(file))); }

        // Draws the part of the page inside the layout at the device's resolution on white.
        AcquiredImage Scan(string file)
        {
            RectangleF f = ImageLayout.Get();
            float left = f.Left, top = f.Top, right = f.Right, bottom = f.Bottom, rx = Resolution.Horizontal, ry = Resolution.Vertical;
            Bitmap image = new Bitmap(Math.Max(1, (int)Math.Round((right - left) * rx)), Math.Max(1, (int)Math.Round((bottom - top) * ry)), PixelFormat.Format32bppArgb);
            image.SetResolution(rx, ry);
            using (Bitmap page = Load(file))
            using (Graphics g = Graphics.FromImage(image))
            {
                g.Clear(Color.White);
                float dx = page.HorizontalResolution, dy = page.VerticalResolution;
                RectangleF part = RectangleF.Intersect(new RectangleF(left * dx, top * dy, (right - left) * dx, (bottom - top) * dy), new RectangleF(0, 0, page.Width, page.Height));
                if (!part.IsEmpty)
                    g.DrawImage(page, new RectangleF((part.X / dx - left) * rx, (part.Y / dy - top) * ry, part.Width / dx * rx, part.Height / dy * ry), part, GraphicsUnit.Pixel);
            }
            return new AcquiredImage(image, PixelType, Threshold);
        }
    }
}
