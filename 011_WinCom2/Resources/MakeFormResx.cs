// Writes a form's designer resources (.resx) with blank placeholder images: "$this.Icon" as a
// blank 16x16 icon, and "<list>.ImageStream=<count>" as an image list stream of <count> blank,
// transparent 16x16 images. Not part of the build; run it to remake the .resx files beside the
// forms, e.g. (from the folder of the forms' sources):
//   mcs MakeFormResx.cs -r:System.Windows.Forms -r:System.Drawing
//   mono MakeFormResx.exe WinCom2Form.resx '$this.Icon' mainTBImageList.ImageStream=14 ...
// An image list stream is the Windows image list layout ("MSFt", then run-length pairs over the
// "IL" header, the image strip as a bitmap and its 1-bit mask), the layout both .NET and Mono read.
using System;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Runtime.Serialization;
using System.Windows.Forms;

[Serializable]
class ImageStreamData : ISerializable
{
	byte[] data;
	public ImageStreamData(byte[] data) { this.data = data; }
	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.SetType(typeof(ImageListStreamer));
		info.AddValue("Data", data);
	}
}

class MakeFormResx
{
	// A bottom-up bitmap of one colour depth with every bit set (white / transparent mask).
	// With a file header its size field holds the headers' length only, as image lists write it.
	static void WriteBitmap(BinaryWriter w, int width, int height, int bpp, bool fileHeader)
	{
		int stride = (width * bpp + 31) / 32 * 4, palette = bpp == 1 ? 8 : 0;
		if (fileHeader)
		{
			w.Write((ushort)0x4D42); w.Write(14 + 40 + palette); w.Write(0); w.Write(14 + 40 + palette);
		}
		w.Write(40); w.Write(width); w.Write(fileHeader ? height : 2 * height);
		w.Write((ushort)1); w.Write((ushort)bpp); w.Write(0); w.Write(stride * height);
		w.Write(0); w.Write(0); w.Write(palette / 4); w.Write(0);
		if (bpp == 1) { w.Write(0); w.Write(0x00FFFFFF); }
		for (int i = 0; i < stride * height; i++) w.Write((byte)0xFF);
	}

	static Icon BlankIcon()
	{
		MemoryStream s = new MemoryStream();
		BinaryWriter w = new BinaryWriter(s);
		w.Write((ushort)0); w.Write((ushort)1); w.Write((ushort)1);
		w.Write((byte)16); w.Write((byte)16); w.Write((byte)0); w.Write((byte)0);
		w.Write((ushort)1); w.Write((ushort)24); w.Write(40 + 16 * 16 * 3 + 4 * 16); w.Write(22);
		WriteBitmap(w, 16, 16, 24, false);
		for (int i = 0; i < 4 * 16; i++) w.Write((byte)0);	// AND mask: opaque
		s.Position = 0;
		return new Icon(s);
	}

	static ImageStreamData BlankImageStream(int count)
	{
		int rows = (count + 3) / 4;
		MemoryStream s = new MemoryStream();
		BinaryWriter w = new BinaryWriter(s);
		w.Write((ushort)0x4C49); w.Write((ushort)0x101);
		w.Write((ushort)count); w.Write((ushort)count); w.Write((ushort)4);
		w.Write((ushort)16); w.Write((ushort)16); w.Write(0xFFFFFFFF); w.Write((ushort)0x19);
		for (int i = 0; i < 4; i++) w.Write((short)-1);
		WriteBitmap(w, 64, rows * 16, 24, true);
		WriteBitmap(w, 64, rows * 16, 1, true);
		byte[] raw = s.ToArray();
		MemoryStream packed = new MemoryStream();
		packed.Write(new byte[] { 77, 83, 70, 116 }, 0, 4);
		for (int i = 0; i < raw.Length; )
		{
			int n = 1;
			while (n < 255 && i + n < raw.Length && raw[i + n] == raw[i]) n++;
			packed.WriteByte((byte)n); packed.WriteByte(raw[i]);
			i += n;
		}
		return new ImageStreamData(packed.ToArray());
	}

	static void Main(string[] args)
	{
		using (ResXResourceWriter writer = new ResXResourceWriter(args[0]))
		{
			for (int i = 1; i < args.Length; i++)
			{
				string[] entry = args[i].Split('=');
				if (entry.Length == 2)
					writer.AddResource(entry[0], BlankImageStream(int.Parse(entry[1])));
				else
					writer.AddResource(entry[0], BlankIcon());
			}
		}
	}
}
