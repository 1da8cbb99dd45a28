// Stand-in for the FreeImageAPI .NET wrapper (not served here): the members 003_App calls, handing
// on to Debian's native FreeImage library (libfreeimage.so.3).
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace FreeImageAPI
{
    public struct FIBITMAP
    {
        internal IntPtr data;

        public bool IsNull { get { return data == IntPtr.Zero; } }
    }

    public static class FreeImage
    {
        const string Lib = "libfreeimage.so.3";

        [DllImport(Lib)] static extern int FreeImage_GetFileType(string filename, int size);
        [DllImport(Lib)] static extern int FreeImage_GetFileTypeFromMemory(IntPtr memory, int size);
        [DllImport(Lib)] static extern IntPtr FreeImage_Load(int format, string filename, int flags);
        [DllImport(Lib)] static extern IntPtr FreeImage_OpenMemory(byte[] data, uint size);
        [DllImport(Lib)] static extern void FreeImage_CloseMemory(IntPtr memory);
        [DllImport(Lib)] static extern IntPtr FreeImage_LoadFromMemory(int format, IntPtr memory, int flags);
        [DllImport(Lib)] static extern IntPtr FreeImage_ConvertTo32Bits(IntPtr dib);
        [DllImport(Lib)] static extern void FreeImage_ConvertToRawBits(IntPtr bits, IntPtr dib, int pitch, uint bpp, uint red, uint green, uint blue, bool topdown);
        [DllImport(Lib)] static extern uint FreeImage_GetWidth(IntPtr dib);
        [DllImport(Lib)] static extern uint FreeImage_GetHeight(IntPtr dib);
        [DllImport(Lib)] static extern void FreeImage_Unload(IntPtr dib);

        public static FIBITMAP LoadEx(string filename)
        {
            return new FIBITMAP { data = FreeImage_Load(FreeImage_GetFileType(filename, 0), filename, 0) };
        }

        public static FIBITMAP LoadFromStream(Stream stream)
        {
            MemoryStream copy = new MemoryStream();
            stream.CopyTo(copy);
            byte[] bytes = copy.ToArray();
            IntPtr memory = FreeImage_OpenMemory(bytes, (uint)bytes.Length);
            try
            {
                return new FIBITMAP { data = FreeImage_LoadFromMemory(FreeImage_GetFileTypeFromMemory(memory, 0), memory, 0) };
            }
            finally
            {
                FreeImage_CloseMemory(memory);
            }
        }

        public static Bitmap GetBitmap(FIBITMAP dib)
        {
            if (dib.IsNull)
                throw new ArgumentNullException("dib");
            IntPtr converted = FreeImage_ConvertTo32Bits(dib.data);
            try
            {
                int width = (int)FreeImage_GetWidth(converted), height = (int)FreeImage_GetHeight(converted);
                Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);
                BitmapData bits = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
                FreeImage_ConvertToRawBits(bits.Scan0, converted, bits.Stride, 32, 0x00FF0000, 0x0000FF00, 0x000000FF, true);
                bitmap.UnlockBits(bits);
                return bitmap;
            }
            finally
            {
                FreeImage_Unload(converted);
            }
        }

        public static void UnloadEx(ref FIBITMAP dib)
        {
            if (!dib.IsNull)
                FreeImage_Unload(dib.data);
            dib.data = IntPtr.Zero;
        }
    }
}

namespace FreeImageAPI.Plugins
{
    // Nothing of the plug-in namespace is called; a namespace of a referenced assembly exists
    // for a using line only when it holds a type.
    internal static class PluginsNamespace { }
}
