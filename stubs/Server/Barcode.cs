// Stand-in for the back-office service's barcode pictures (loyalty card, vouchers, documents):
// ZXing.Net draws a Code 128 barcode from the number and this file writes it as a grayscale PNG,
// sent as base64 text, without System.Drawing.
using System.Collections.Concurrent;
using System.IO.Compression;
using ZXing;

namespace ObroTra.Server;

public static class Barcode
{
    private static readonly ConcurrentDictionary<string, string> Cache = new();
    private static readonly uint[] CrcTable = Enumerable.Range(0, 256).Select(n =>
    {
        var c = (uint)n;
        for (var k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
        return c;
    }).ToArray();

    /// <summary>Base64 PNG of the Code 128 barcode of text (empty text: empty answer).</summary>
    public static string Base64(string text) => string.IsNullOrEmpty(text) ? "" :
        Cache.GetOrAdd(text, t => Convert.ToBase64String(Png(new MultiFormatWriter().encode(t, BarcodeFormat.CODE_128, 300, 80))));

    private static byte[] Png(ZXing.Common.BitMatrix matrix)
    {
        int width = matrix.Width, height = matrix.Height;
        var raw = new MemoryStream();
        using (var zlib = new ZLibStream(raw, CompressionLevel.Optimal, leaveOpen: true))
        {
            var row = new byte[width + 1]; // filter byte 0, then one gray byte per pixel
            for (var y = 0; y < height; y++)
            {
                for (var x = 0; x < width; x++) row[x + 1] = matrix[x, y] ? (byte)0 : (byte)255;
                zlib.Write(row);
            }
        }

        var png = new MemoryStream();
        png.Write([0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A]);
        var header = new byte[13];
        BigEndian(header, 0, (uint)width);
        BigEndian(header, 4, (uint)height);
        header[8] = 8; // bit depth; colour type 0 (gray), deflate, no filter set, no interlace
        Chunk(png, "IHDR", header);
        Chunk(png, "IDAT", raw.ToArray());
        Chunk(png, "IEND", []);
        return png.ToArray();
    }

    private static void Chunk(Stream png, string type, byte[] data)
    {
        var head = new byte[8];
        BigEndian(head, 0, (uint)data.Length);
        System.Text.Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
        var crc = 0xFFFFFFFFu;
        foreach (var b in head.Skip(4).Concat(data)) crc = CrcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
        var tail = new byte[4];
        BigEndian(tail, 0, crc ^ 0xFFFFFFFFu);
        png.Write(head);
        png.Write(data);
        png.Write(tail);
    }

    private static void BigEndian(byte[] buffer, int offset, uint value)
    {
        buffer[offset] = (byte)(value >> 24);
        buffer[offset + 1] = (byte)(value >> 16);
        buffer[offset + 2] = (byte)(value >> 8);
        buffer[offset + 3] = (byte)value;
    }
}
