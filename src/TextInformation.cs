/*
 * Parses a binary layout file of fixed-size records into a list of placeholder text items, whose
 * font family and size come from the TextInfo settings. Load checks the file length against the
 * record count in the header, then builds one TextItem per record through TextItem.Create. It
 * returns null if the size or any record type is wrong.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace PrintJustification
{
	public class TextInformation
	{
		/// <summary>
		/// The header is a 4-byte record count. Each record holds four 4-byte little-endian fields,
		/// read in the order type, left, top, length.
		/// </summary>
		private const int headerSize = 2 + 2;
		private const int dataSize = (4) + (4) + (4) + (4);

		public class TextItem
		{
			/// <summary>フォントタイプ</summary>
			private enum FontType
			{
				/// <summary>デバイスフォント</summary>
				DeviceFont = 0,
				/// <summary>バーコードフォント</summary>
				Barcode = 1,
			}

			public int Left { get; private set; }
			public int Top { get; private set; }
			public string Text { get; private set; } = "";
			public string FontFamily { get; private set; } = "";
			public int FontSize { get; private set; } = 24;

			public static TextItem Create(uint type, int left, int top, uint length)
			{
				// A type other than 0 or 1 returns null, which makes Load reject the whole file.
				// The uint is cast to int first, so values above int.MaxValue become negative and
				// are rejected too.
				if (Enum.IsDefined(typeof(FontType), (int)type) == false)
					return null;

				FontType fontType = (FontType)Enum.ToObject(typeof(FontType), type);

				TextItem item = new TextItem();
				item.Left = left;
				item.Top = top;
				if (fontType == FontType.DeviceFont)
				{
					// Device font text is length asterisks, which sizes the preview, while
					// barcodes always show ten bars whatever length holds. Settings.Load must have
					// run first, because the font names and heights come from it.
					item.Text = new string('*', (int)length);
					item.FontFamily = Settings.TextInfoDeviceFontFace;
					item.FontSize = Settings.TextInfoDeviceFontHeight;
				}
				else if (fontType == FontType.Barcode)
				{
					item.Text = new string('|', 10);
					item.FontFamily = Settings.TextInfoBarcodeFace;
					item.FontSize = Settings.TextInfoBarcodeHeight;
				}

				return item;
			}
			public TextItem()
			{
			}
		}
		public List<TextItem> Items { get; private set; } = new List<TextItem>();

		public static TextInformation Load(string filePath)
		{
			using (FileStream fs = File.OpenRead(filePath))
			using (BinaryReader fr = new BinaryReader(fs))
			{
				uint dataCount = fr.ReadUInt32();

				// int times uint is computed as long, so a count of 3 requires exactly 4 + 16 × 3
				// = 52 bytes; any other length returns null before any record is read.
				if (fs.Length != (headerSize + (dataSize * dataCount)))
				{
					return null;
				}

				TextInformation textInformation = new TextInformation();

				for (int i = 0; i < dataCount; i++)
				{
					uint type = fr.ReadUInt32();
					int left = fr.ReadInt32();
					int top = fr.ReadInt32();
					uint length = fr.ReadUInt32();

					TextItem item = TextItem.Create(type, left, top, length);
					if (item == null)
						return null;

					textInformation.Items.Add(item);
				}
				return textInformation;
			}
		}

		public TextInformation()
		{
		}
	}
}
