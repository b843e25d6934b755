// Stand-in for Mono.Android (not served by any registry; no Android runtime here): Android.Graphics and
// .Graphics.Drawables — the members the project calls. A Bitmap holds ARGB pixels (or, when decoded, the encoded
// bytes it came from) and Compress writes a real PNG; Canvas copies bitmaps; drawables keep what they show.
using System;
using System.IO;
using System.IO.Compression;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.Res;

namespace Android.Graphics
{
    public struct Color : IEquatable<Color>
    {
        readonly uint _argb;

        public Color(int argb)
        {
            _argb = unchecked((uint)argb);
        }

        public Color(int r, int g, int b) : this(r, g, b, 255)
        {
        }

        public Color(int r, int g, int b, int a)
        {
            _argb = (uint)((a & 0xFF) << 24 | (r & 0xFF) << 16 | (g & 0xFF) << 8 | (b & 0xFF));
        }

        public byte A => (byte)(_argb >> 24);
        public byte R => (byte)(_argb >> 16);
        public byte G => (byte)(_argb >> 8);
        public byte B => (byte)_argb;

        public int ToArgb() => unchecked((int)_argb);

        public static implicit operator int(Color color) => color.ToArgb();

        public static Color Argb(int alpha, int red, int green, int blue) => new Color(red, green, blue, alpha);

        public static Color Rgb(int red, int green, int blue) => new Color(red, green, blue);

        public static int GetAlphaComponent(int color) => (color >> 24) & 0xFF;
        public static int GetRedComponent(int color) => (color >> 16) & 0xFF;
        public static int GetGreenComponent(int color) => (color >> 8) & 0xFF;
        public static int GetBlueComponent(int color) => color & 0xFF;

        // #RRGGBB, #AARRGGBB or a colour name, as Android parses them.
        public static Color ParseColor(string colorString)
        {
            if (string.IsNullOrEmpty(colorString))
            {
                throw new Java.Lang.IllegalArgumentException("Unknown color");
            }
            if (colorString[0] == '#')
            {
                var hex = colorString.Substring(1);
                if ((hex.Length == 6 || hex.Length == 8) && uint.TryParse(hex, System.Globalization.NumberStyles.HexNumber, null, out var value))
                {
                    if (hex.Length == 6)
                    {
                        value |= 0xFF000000;
                    }
                    return new Color(unchecked((int)value));
                }
                throw new Java.Lang.IllegalArgumentException("Unknown color");
            }
            // Android also accepts further colour names, such as cyan, magenta, darkgray and
            // lightgray. Any name not listed here throws in this stub.
            switch (colorString.ToLowerInvariant())
            {
                case "black": return Black;
                case "white": return White;
                case "red": return Red;
                case "green": return Green;
                case "blue": return Blue;
                case "yellow": return Yellow;
                case "gray":
                case "grey": return Gray;
                case "transparent": return Transparent;
                default: throw new Java.Lang.IllegalArgumentException("Unknown color");
            }
        }

        public static Color Transparent => new Color(0);
        public static Color Black => new Color(unchecked((int)0xFF000000));
        public static Color White => new Color(unchecked((int)0xFFFFFFFF));
        public static Color Red => new Color(unchecked((int)0xFFFF0000));
        public static Color Green => new Color(unchecked((int)0xFF00FF00));
        public static Color Blue => new Color(unchecked((int)0xFF0000FF));
        public static Color Yellow => new Color(unchecked((int)0xFFFFFF00));
        public static Color Gray => new Color(unchecked((int)0xFF888888));
        public static Color DarkGray => new Color(unchecked((int)0xFF444444));
        public static Color LightGray => new Color(unchecked((int)0xFFCCCCCC));

        public bool Equals(Color other) => other._argb == _argb;

        public override bool Equals(object obj) => obj is Color other && Equals(other);

        public override int GetHashCode() => (int)_argb;

        public static bool operator ==(Color a, Color b) => a._argb == b._argb;

        public static bool operator !=(Color a, Color b) => a._argb != b._argb;

        public override string ToString() => "#" + _argb.ToString("X8");
    }

    public class Bitmap : Java.Lang.Object
    {
        int[] _pixels;

        Bitmap(int width, int height, Config config)
        {
            Width = width;
            Height = height;
            _config = config;
        }

        readonly Config _config;

        public Config GetConfig() => _config;

        public int Width { get; }
        public int Height { get; }
        public int ByteCount => Width * Height * 4;
        public int RowBytes => Width * 4;
        public bool IsRecycled { get; private set; }

        // The encoded bytes this bitmap was decoded from (null for bitmaps made in code).
        public byte[] EncodedData { get; private set; }

        int[] Pixels => _pixels ??= new int[Width * Height];

        public static Bitmap CreateBitmap(int width, int height, Config config)
        {
            if (width <= 0 || height <= 0)
            {
                throw new Java.Lang.IllegalArgumentException("width and height must be > 0");
            }
            return new Bitmap(width, height, config);
        }

        public static Bitmap CreateBitmap(int[] colors, int width, int height, Config config)
        {
            var bitmap = CreateBitmap(width, height, config);
            Array.Copy(colors, bitmap.Pixels, Math.Min(colors.Length, width * height));
            return bitmap;
        }

        public static Bitmap CreateBitmap(Bitmap source) => source.Copy(source.GetConfig(), true);

        /// <summary>
        /// The filter argument is ignored: every target pixel is a nearest-neighbour sample, where
        /// Android may filter. For example, scaling a 4-wide row to 2 takes source columns 0 and 2.
        /// </summary>
        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter)
        {
            var bitmap = CreateBitmap(dstWidth, dstHeight, src.GetConfig());
            for (var y = 0; y < dstHeight; y++)
            {
                for (var x = 0; x < dstWidth; x++)
                {
                    bitmap.Pixels[y * dstWidth + x] = src.GetPixel(x * src.Width / dstWidth, y * src.Height / dstHeight);
                }
            }
            return bitmap;
        }

        /// <summary>
        /// The pixels are never decoded, so GetPixel on such a bitmap gives 0 (transparent)
        /// everywhere. Scaling it or drawing it onto a canvas therefore yields transparent pixels,
        /// whereas Android decodes the real image.
        /// </summary>
        internal static Bitmap FromEncoded(byte[] data)
        {
            var (width, height) = ImageSize(data);
            return new Bitmap(width, height, Config.Argb8888) { EncodedData = data };
        }

        // Width and height read from a PNG, JPEG or GIF header (1x1 when unknown).
        static (int, int) ImageSize(byte[] d)
        {
            if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
            {
                return (d[16] << 24 | d[17] << 16 | d[18] << 8 | d[19], d[20] << 24 | d[21] << 16 | d[22] << 8 | d[23]);
            }
            if (d.Length >= 10 && d[0] == 'G' && d[1] == 'I' && d[2] == 'F')
            {
                return (d[6] | d[7] << 8, d[8] | d[9] << 8);
            }
            if (d.Length >= 4 && d[0] == 0xFF && d[1] == 0xD8)
            {
                var i = 2;
                while (i + 9 < d.Length && d[i] == 0xFF)
                {
                    var marker = d[i + 1];
                    var length = d[i + 2] << 8 | d[i + 3];
                    if (marker >= 0xC0 && marker <= 0xC3)
                    {
                        return (d[i + 7] << 8 | d[i + 8], d[i + 5] << 8 | d[i + 6]);
                    }
                    i += 2 + length;
                }
            }
            return (1, 1);
        }

        /// <summary>
        /// There is no range check: an x past the width reads a pixel from the next row, and only a
        /// y beyond the array throws. Android throws IllegalArgumentException for any out-of-range
        /// x or y.
        /// </summary>
        public int GetPixel(int x, int y) => Pixels[y * Width + x];

        public void SetPixel(int x, int y, int color)
        {
            EncodedData = null;
            Pixels[y * Width + x] = color;
        }

        public void SetPixels(int[] pixels, int offset, int stride, int x, int y, int width, int height)
        {
            EncodedData = null;
            for (var row = 0; row < height; row++)
            {
                Array.Copy(pixels, offset + row * stride, Pixels, (y + row) * Width + x, width);
            }
        }

        public void GetPixels(int[] pixels, int offset, int stride, int x, int y, int width, int height)
        {
            for (var row = 0; row < height; row++)
            {
                Array.Copy(Pixels, (y + row) * Width + x, pixels, offset + row * stride, width);
            }
        }

        public void EraseColor(int color)
        {
            EncodedData = null;
            Array.Fill(Pixels, color);
        }

        public Bitmap Copy(Config config, bool isMutable)
        {
            var copy = new Bitmap(Width, Height, config) { EncodedData = EncodedData };
            if (_pixels != null)
            {
                copy._pixels = (int[])_pixels.Clone();
            }
            return copy;
        }

        /// <summary>
        /// Only the flag is set: pixels stay usable afterwards. On Android, recycling frees the
        /// pixels and later pixel access throws.
        /// </summary>
        public void Recycle() => IsRecycled = true;

        internal void DrawInto(Bitmap target, int left, int top)
        {
            for (var y = 0; y < Height; y++)
            {
                var ty = top + y;
                if (ty < 0 || ty >= target.Height)
                {
                    continue;
                }
                for (var x = 0; x < Width; x++)
                {
                    var tx = left + x;
                    if (tx >= 0 && tx < target.Width)
                    {
                        target.Pixels[ty * target.Width + tx] = GetPixel(x, y);
                    }
                }
            }
            target.EncodedData = null;
        }

        // A decoded bitmap writes back the bytes it came from; others are written as PNG whatever the format asked.
        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            if (EncodedData != null && _pixels == null)
            {
                stream.Write(EncodedData, 0, EncodedData.Length);
                return true;
            }
            WritePng(stream);
            return true;
        }

        public Task<bool> CompressAsync(CompressFormat format, int quality, Stream stream) => Task.FromResult(Compress(format, quality, stream));

        void WritePng(Stream stream)
        {
            var raw = new byte[Height * (Width * 4 + 1)];
            var i = 0;
            for (var y = 0; y < Height; y++)
            {
                raw[i++] = 0;
                for (var x = 0; x < Width; x++)
                {
                    var p = Pixels[y * Width + x];
                    raw[i++] = (byte)(p >> 16);
                    raw[i++] = (byte)(p >> 8);
                    raw[i++] = (byte)p;
                    raw[i++] = (byte)(p >> 24);
                }
            }
            byte[] compressed;
            using (var buffer = new MemoryStream())
            {
                using (var zlib = new ZLibStream(buffer, CompressionLevel.Optimal, true))
                {
                    zlib.Write(raw, 0, raw.Length);
                }
                compressed = buffer.ToArray();
            }
            stream.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
            var header = new byte[13];
            WriteInt(header, 0, Width);
            WriteInt(header, 4, Height);
            header[8] = 8;
            header[9] = 6;
            Chunk(stream, "IHDR", header);
            Chunk(stream, "IDAT", compressed);
            Chunk(stream, "IEND", new byte[0]);
        }

        static void WriteInt(byte[] buffer, int offset, int value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        static void Chunk(Stream stream, string type, byte[] data)
        {
            var head = new byte[8];
            WriteInt(head, 0, data.Length);
            for (var i = 0; i < 4; i++)
            {
                head[4 + i] = (byte)type[i];
            }
            stream.Write(head, 0, 8);
            stream.Write(data, 0, data.Length);
            var crc = Crc(head, 4, 4, 0xFFFFFFFF);
            crc = Crc(data, 0, data.Length, crc) ^ 0xFFFFFFFF;
            var tail = new byte[4];
            WriteInt(tail, 0, unchecked((int)crc));
            stream.Write(tail, 0, 4);
        }

        static uint Crc(byte[] data, int offset, int count, uint crc)
        {
            for (var n = offset; n < offset + count; n++)
            {
                crc ^= data[n];
                for (var k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
                }
            }
            return crc;
        }

        public sealed class Config : Java.Lang.Object
        {
            Config(string name)
            {
                Name = name;
            }

            public string Name { get; }
            public static Config Argb8888 { get; } = new Config("ARGB_8888");
            public static Config Rgb565 { get; } = new Config("RGB_565");
            public static Config Alpha8 { get; } = new Config("ALPHA_8");

            public override string ToString() => Name;
        }

        public sealed class CompressFormat : Java.Lang.Object
        {
            CompressFormat(string name)
            {
                Name = name;
            }

            public string Name { get; }
            public static CompressFormat Png { get; } = new CompressFormat("PNG");
            public static CompressFormat Jpeg { get; } = new CompressFormat("JPEG");
            public static CompressFormat Webp { get; } = new CompressFormat("WEBP");

            public override string ToString() => Name;
        }
    }

    public static class BitmapFactory
    {
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length)
        {
            var bytes = new byte[length];
            Array.Copy(data, offset, bytes, 0, length);
            return Bitmap.FromEncoded(bytes);
        }

        public static Bitmap DecodeStream(Stream stream)
        {
            if (stream == null)
            {
                return null;
            }
            using var buffer = new MemoryStream();
            stream.CopyTo(buffer);
            // Any non-empty bytes give a bitmap here, sized 1x1 when the header is unknown.
            // Android returns null when the data cannot be decoded.
            return buffer.Length == 0 ? null : Bitmap.FromEncoded(buffer.ToArray());
        }

        public static Bitmap DecodeFile(string pathName) => File.Exists(pathName) ? Bitmap.FromEncoded(File.ReadAllBytes(pathName)) : null;

        // A resource image: there are no image files, so a 1x1 bitmap stands for it.
        public static Bitmap DecodeResource(Resources res, int id) => id == 0 ? null : Bitmap.CreateBitmap(1, 1, Bitmap.Config.Argb8888);

        public static Task<Bitmap> DecodeResourceAsync(Resources res, int id) => Task.FromResult(DecodeResource(res, id));

        public static Task<Bitmap> DecodeStreamAsync(Stream stream) => Task.FromResult(DecodeStream(stream));

        public static Task<Bitmap> DecodeFileAsync(string pathName) => Task.FromResult(DecodeFile(pathName));
    }

    public static class ImageDecoder
    {
        public sealed class Source : Java.Lang.Object
        {
            internal Source(ContentResolver resolver, Android.Net.Uri uri)
            {
                Resolver = resolver;
                Uri = uri;
            }

            internal ContentResolver Resolver { get; }
            internal Android.Net.Uri Uri { get; }
        }

        public static Source CreateSource(ContentResolver cr, Android.Net.Uri uri) => new Source(cr, uri);

        /// <summary>
        /// A null or empty stream gives null here, whereas Android's ImageDecoder throws on failure
        /// and never returns null.
        /// </summary>
        public static Bitmap DecodeBitmap(Source src)
        {
            using var stream = src.Resolver.OpenInputStream(src.Uri);
            return BitmapFactory.DecodeStream(stream);
        }
    }

    public class Canvas : Java.Lang.Object
    {
        readonly Bitmap _bitmap;

        public Canvas()
        {
        }

        public Canvas(Bitmap bitmap)
        {
            _bitmap = bitmap;
        }

        public int Width => _bitmap?.Width ?? 0;
        public int Height => _bitmap?.Height ?? 0;

        /// <summary>
        /// The paint is ignored and source pixels overwrite the target, alpha included. Android
        /// blends the bitmap over the target (source-over) and applies the paint.
        /// </summary>
        public void DrawBitmap(Bitmap bitmap, float left, float top, Paint paint)
        {
            if (_bitmap != null && bitmap != null)
            {
                bitmap.DrawInto(_bitmap, (int)left, (int)top);
            }
        }

        /// <summary>
        /// Every pixel is replaced by the colour, where Android blends it over the existing content
        /// with source-over. The two differ only for colours that are not fully opaque.
        /// </summary>
        public void DrawColor(Color color)
        {
            _bitmap?.EraseColor(color);
        }

        /// <summary>
        /// The body is empty, so nothing is drawn. Android renders the text into the canvas's
        /// bitmap.
        /// </summary>
        public void DrawText(string text, float x, float y, Paint paint)
        {
        }
    }

    [Flags]
    public enum PaintFlags
    {
        AntiAlias = 1,
        FilterBitmap = 2,
        UnderlineText = 8,
        StrikeThruText = 16,
    }

    public class Paint : Java.Lang.Object
    {
        public Paint()
        {
        }

        public Paint(PaintFlags flags)
        {
            Flags = flags;
        }

        public PaintFlags Flags { get; set; }
        public Color Color { get; set; }
        public bool AntiAlias { get; set; }
        public float TextSize { get; set; }
        public ColorFilter ColorFilter { get; private set; }

        public ColorFilter SetColorFilter(ColorFilter filter) => ColorFilter = filter;
    }

    public sealed class Matrix : Java.Lang.Object
    {
        public float Rotation { get; private set; }

        /// <summary>
        /// Only a total angle in degrees is kept. Android concatenates a rotation into the full
        /// transform matrix.
        /// </summary>
        public void PostRotate(float degrees) => Rotation += degrees;
    }

    public sealed class Point : Java.Lang.Object
    {
        public Point()
        {
        }

        public Point(int x, int y)
        {
            X = x;
            Y = y;
        }

        public int X { get; set; }
        public int Y { get; set; }
    }

    public sealed class Rect : Java.Lang.Object
    {
        public Rect()
        {
        }

        public Rect(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public int Left { get; set; }
        public int Top { get; set; }
        public int Right { get; set; }
        public int Bottom { get; set; }

        public int Width() => Right - Left;

        public int Height() => Bottom - Top;
    }

    public class ColorFilter : Java.Lang.Object
    {
    }

    public sealed class PorterDuff : Java.Lang.Object
    {
        public sealed class Mode : Java.Lang.Object
        {
            Mode(string name)
            {
                Name = name;
            }

            public string Name { get; }
            public static Mode SrcAtop { get; } = new Mode("SRC_ATOP");
            public static Mode SrcIn { get; } = new Mode("SRC_IN");
            public static Mode SrcOver { get; } = new Mode("SRC_OVER");
            public static Mode Multiply { get; } = new Mode("MULTIPLY");

            public override string ToString() => Name;
        }
    }

    public class PorterDuffColorFilter : ColorFilter
    {
        public PorterDuffColorFilter(Color color, PorterDuff.Mode mode)
        {
            Color = color;
            Mode = mode;
        }

        public Color Color { get; }
        public PorterDuff.Mode Mode { get; }

        public override string ToString() => Color + " " + Mode;
    }

    public sealed class BlendMode : Java.Lang.Object
    {
        BlendMode(string name)
        {
            Name = name;
        }

        public string Name { get; }
        public static BlendMode SrcAtop { get; } = new BlendMode("SRC_ATOP");
        public static BlendMode SrcIn { get; } = new BlendMode("SRC_IN");
        public static BlendMode Multiply { get; } = new BlendMode("MULTIPLY");

        public override string ToString() => Name;
    }

    public class BlendModeColorFilter : ColorFilter
    {
        public BlendModeColorFilter(Color color, BlendMode mode)
        {
            Color = color;
            Mode = mode;
        }

        public Color Color { get; }
        public BlendMode Mode { get; }

        public override string ToString() => Color + " " + Mode;
    }

    public enum TypefaceStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        BoldItalic = 3,
    }

    public sealed class Typeface : Java.Lang.Object
    {
        Typeface(string family, TypefaceStyle style)
        {
            Family = family;
            Style = style;
        }

        public string Family { get; }
        public TypefaceStyle Style { get; }
        public bool IsBold => Style == TypefaceStyle.Bold || Style == TypefaceStyle.BoldItalic;

        public static Typeface Default { get; } = new Typeface("sans-serif", TypefaceStyle.Normal);
        public static Typeface DefaultBold { get; } = new Typeface("sans-serif", TypefaceStyle.Bold);

        public static Typeface Create(Typeface family, TypefaceStyle style) => new Typeface(family?.Family ?? "sans-serif", style);

        public static Typeface Create(string familyName, TypefaceStyle style) => new Typeface(familyName, style);

        /// <summary>
        /// No font is loaded and the path becomes the family name. Android reads the asset and
        /// throws if it cannot be found.
        /// </summary>
        public static Typeface CreateFromAsset(Android.Content.Res.AssetManager mgr, string path) => new Typeface(path, TypefaceStyle.Normal);

        public override string ToString() => Family + " " + Style;
    }
}

namespace Android.Content.Res
{
    public sealed class AssetManager : Java.Lang.Object
    {
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        public ColorFilter ColorFilter { get; private set; }
        public int Alpha { get; set; } = 255;
        public Rect Bounds { get; private set; } = new Rect();
        public virtual int IntrinsicWidth => -1;
        public virtual int IntrinsicHeight => -1;
        public ColorStateList TintList { get; private set; }

        public void SetColorFilter(ColorFilter colorFilter) => ColorFilter = colorFilter;

        public void SetColorFilter(Color color, PorterDuff.Mode mode) => ColorFilter = new PorterDuffColorFilter(color, mode);

        public void ClearColorFilter() => ColorFilter = null;

        public void SetTint(int tintColor) => TintList = new ColorStateList(new Color(tintColor));

        public void SetTintList(ColorStateList tint) => TintList = tint;

        public void SetBounds(int left, int top, int right, int bottom) => Bounds = new Rect(left, top, right, bottom);

        public virtual Drawable Mutate() => this;

        /// <summary>
        /// Android's Drawable is abstract and each subclass draws itself. Here the base class can
        /// be created and draws nothing.
        /// </summary>
        public virtual void Draw(Canvas canvas)
        {
        }
    }

    // A drawable resource (there are no image files: it keeps the resource id).
    public class ResourceDrawable : Drawable
    {
        public ResourceDrawable(int resourceId)
        {
            ResourceId = resourceId;
        }

        public int ResourceId { get; }

        public override string ToString() => "drawable#" + ResourceId;
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable()
        {
        }

        public ColorDrawable(Color color)
        {
            Color = color;
        }

        public Color Color { get; set; }

        public override string ToString() => Color.ToString();
    }

    public class BitmapDrawable : Drawable
    {
        public BitmapDrawable(Bitmap bitmap)
        {
            Bitmap = bitmap;
        }

        public BitmapDrawable(Resources res, Bitmap bitmap) : this(bitmap)
        {
        }

        public Bitmap Bitmap { get; }
        public override int IntrinsicWidth => Bitmap?.Width ?? -1;
        public override int IntrinsicHeight => Bitmap?.Height ?? -1;

        public override void Draw(Canvas canvas) => canvas.DrawBitmap(Bitmap, Bounds.Left, Bounds.Top, null);
    }
}
