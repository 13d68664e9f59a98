/*
 * Reads configuration from an INI file named by the /ini command-line argument into static
 * properties, and writes the outcome of the run back into the same file. Load must run first. It
 * sets the private file path that every Win32 profile call below uses, deletes the old Result
 * section, and reads the Application section. Depending on the start-up mode, it then reads either
 * the window printing settings or the message box settings, and throws an exception carrying a
 * localized reason when a required value is missing or out of range. SetResult and
 * SetMessageBoxResult record the outcome in static fields, WriteResult stores them under Result,
 * and IsError reports whether the recorded code is Error.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Text;
using System.IO;

namespace PrintJustification
{
	public static class Settings
	{
		/// <summary>
		/// セクションの定義に使用するキーのデリゲートクラス
		/// </summary>
		private class Section
		{
			/// <summary>
			/// INI section names: Load reads every section except Result, which WriteResult fills
			/// and Load deletes.
			/// </summary>
			public const string Application = "Application";
			public const string Setting = "Setting";
			public const string PrintImage = "PrintImage";
			public const string Message = "Message";
			public const string TextInfo = "TextInfo";
			public const string Result = "Result";
			
			public Section()
			{ }
		}
		
		/// <summary>
		/// IniFileのキー定義KEYを使用するキーのデリゲートクラス
		/// </summary>
		private class Key
		{
			/// <summary>
			/// Applicationセクションで使用するキーのデリゲートクラス
			/// </summary>
			public class Application
			{
				/// <summary>
				/// Key names are grouped per section because the same key text, such as Width or
				/// Height, appears in more than one section.
				/// </summary>
				public const string StartUp = "StartUp";
				public const string Width = "Width";
				public const string Height = "Height";
				public const string Name = "Name";
				
				public Application()
				{ }
			}
			
			/// <summary>
			/// Settingセクションで使用するキーのデリゲートクラス
			/// </summary>
			public class Setting
			{
				public const string SourceName = "SourceName";
				public const string PaperName = "PaperName";
				public const string MarginTop = "MarginTop";
				public const string MarginLeft = "MarginLeft";
				public const string MinMarginTop = "MinMarginTop";
				public const string MaxMarginTop = "MaxMarginTop";
				public const string MinMarginLeft = "MinMarginLeft";
				public const string MaxMarginLeft = "MaxMarginLeft";
				
				public Setting()
				{ }
			}
			
			/// <summary>
			/// PrintImageセクションで使用するキーのデリゲートクラス
			/// </summary>
			public class PrintImage
			{
				public const string FilePath = "FilePath";
				public const string Width = "Width";
				public const string Height = "Height";
				
				public PrintImage()
				{ }
			}
			
			/// <summary>
			/// Messageセクションで使用するキーのデリゲートクラス
			/// </summary>
			public class Message
			{
				public const string Text = "Text";
				public const string Caption = "Caption";
				public const string Type = "Type";
				
				public Message()
				{ }
			}
			
			/// <summary>
			/// TextInfoセクションで使用するキーのデリゲートクラス
			/// </summary>
			public class TextInfo
			{
				public const string BarcodeFace = "BarcodeFace";
				public const string BarcodeHeight = "BarcodeHeight";
				public const string DeviceFontFace = "DeviceFontFace";
				public const string DeviceFontHeight = "DeviceFontHeight";
				public const string FilePath = "FilePath";
				
				public TextInfo()
				{}
			}
			
			/// <summary>
			/// Resultセクションで使用するキーのデリゲートクラス
			/// </summary>
			public class Result
			{
				/// <summary>
				/// Keys written under the Result section by WriteResult; MarginTop and MarginLeft
				/// are written only after a successful window run.
				/// </summary>
				public const string ResultCode = "ResultCode";
				public const string Message = "Message";
				public const string MarginTop = "MarginTop";
				public const string MarginLeft = "MarginLeft";
				public const string MessageBoxResult = "MessageBoxResult";
				
				public Result()
				{ }
			}
			public Key()
			{ }
		}

		/// <summary>
		/// Iniファイルからデータを読み込みます。
		/// </summary>
		[DllImport("kernel32.dll")]
		private static extern int GetPrivateProfileString(
			string lpApplicationName,
			string lpKeyName,
			string lpDefault,
			StringBuilder lpReturnedString,
			int nSize,
			string lpFileName
		);

		/// <summary>
		/// Returns nDefault when the key is absent, which is how the int.MaxValue sentinels in Load
		/// survive a missing key.
		/// </summary>
		[DllImport("KERNEL32.DLL")]
		public extern static uint GetPrivateProfileInt(
			string lpApplicationName,
			string lpKeyName,
			int nDefault,
			string lpFileName
		);

		/// <summary>
		/// Iniファイルにデータを書き込みます。
		/// </summary>
		[DllImport("kernel32.dll")]
		private static extern int WritePrivateProfileString(
			string lpApplicationName,
			string lpKeyName,
			string lpString,
			string lpFileName
		);

		/// <summary>
		/// セクション内の全エントリの取得 
		/// </summary>
		/// <returns>書き出した文字列バイト数; 見つからなかった場合はゼロ。</returns>
		[DllImport("kernel32.dll")]
		public extern static uint GetPrivateProfileSection(
			string lpApplicationName,
			StringBuilder lpReturnedString,
			int nSize,
			string lpFileName
		);

		/// <summary>
		/// Reads into a 256-character buffer from the file set by Load. For a missing key the API
		/// copies defaultValue, and a key with an empty value leaves the buffer empty, so both
		/// cases return defaultValue.
		/// </summary>
		private static string GetValue(string section, string key, string defaultValue)
		{
			StringBuilder temp = new StringBuilder(256);
			GetPrivateProfileString(section, key, defaultValue, temp, temp.Capacity, iniFilePath);
			if (temp.Length == 0)
				return defaultValue;
			else
				return temp.ToString();
		}

		/// <summary>
		/// The unsigned API result is cast back to int, so a default such as int.MaxValue comes
		/// back unchanged when the key is missing.
		/// </summary>
		private static int GetInt(string section, string key, int defaultValue)
		{
			return (int)GetPrivateProfileInt(section, key, defaultValue, iniFilePath);
		}

		/// <summary>
		/// Returns true when the Win32 write reports nonzero. Passing a null key deletes the whole
		/// section, which Load uses to clear Result before reading anything.
		/// </summary>
		private static bool SetValue(string section, string key, string value)
		{
			return WritePrivateProfileString(section, key, value, iniFilePath) != 0;
		}

		/// <summary>
		/// Writes the integer as decimal text, so Result.Cancel is stored as "1".
		/// </summary>
		private static bool SetInt(string section, string key, int value)
		{
			return WritePrivateProfileString(section, key, value.ToString(), iniFilePath) != 0;
		}

		/// <summary>
		/// セクション名が存在するか判定します。
		/// </summary>
		private static bool IsExistSection(string section)
		{
			// Only the returned count matters, so a 16-character buffer is enough. A section with
			// at least one entry returns a positive count even when truncated, while a missing or
			// empty section returns zero.
			StringBuilder temp = new StringBuilder(16);
			uint size = GetPrivateProfileSection(section, temp, temp.Capacity, iniFilePath);
			return size > 0;
		}
		
		/// <summary>アプリケーションの起動方法</summary>
		public static StartUp ApplicationStartUp { get; private set; } = StartUp.Unknown;
		/// <summary>アプリケーションの幅(window起動のみで使用)</summary>
		public static int ApplicationWidth { get; private set; } = 1024;
		/// <summary>アプリケーションの高さ(window起動のみで使用)</summary>
		public static int ApplicationHeight { get; private set; } = 600;
		/// <summary>アプリケーション名(ウィンドウタイトルで使用)</summary>
		public static string ApplicationName { get; private set; } = "かんたん印字位置合わせ";

		/// <summary>給紙トレイ指定名(window起動のみで使用)</summary>
		public static string SettingSourceName { get; private set; } = "";
		/// <summary>用紙指定名(window起動のみで使用)</summary>
		public static string SettingPaperName { get; private set; } = "";
		/// <summary>余白上(window起動のみで使用)</summary>
		public static int SettingMarginTop { get; private set; } = int.MaxValue;
		/// <summary>余白左(window起動のみで使用)</summary>
		public static int SettingMarginLeft { get; private set; } = int.MaxValue;
		/// <summary>余白上(最小値)</summary>
		public static int SettingMinMarginTop { get; private set; } = -127;
		/// <summary>余白上(最大値)</summary>
		public static int SettingMaxMarginTop { get; private set; } = 510;
		/// <summary>余白左(最小値)</summary>
		public static int SettingMinMarginLeft { get; private set; } = -254;
		/// <summary>余白左(最大値)</summary>
		public static int SettingMaxMarginLeft { get; private set; } = 452;

		/// <summary>イメージ画像のファイルパス</summary>
		public static string PrintImageFilePath { get; private set; } = "";
		/// <summary>イメージ画像の幅(window起動のみで使用)</summary>
		public static int PrintImageWidth { get; private set; } = int.MaxValue;
		/// <summary>イメージ画像の高さ(window起動のみで使用)</summary>
		public static int PrintImageHeight { get; private set; } = int.MaxValue;

		/// <summary>メッセージボックス表示テキスト</summary>
		public static string MessageText { get; private set; } = "";
		/// <summary>メッセージボックスタイトル</summary>
		public static string MessageCaption { get; private set; } = "";
		/// <summary>メッセージボックスボタンの種類</summary>
		public static MessageBoxButtons MessageButton { get; private set; } = MessageBoxButtons.OK;
		/// <summary>メッセージボックスアイコンの種別</summary>
		public static MessageBoxIcon MessageIcon { get; private set; } = MessageBoxIcon.None;

		/// <summary>バーコードフォント名</summary>
		public static string TextInfoBarcodeFace { get; private set; } = "Century";
		/// <summary>バーコードフォント高さ</summary>
		public static int TextInfoBarcodeHeight { get; private set; } = 24;
		/// <summary>デバイスフォント名</summary>
		public static string TextInfoDeviceFontFace { get; private set; } = "Century";
		/// <summary>デバイスフォント高さ</summary>
		public static int TextInfoDeviceFontHeight { get; private set; } = 24;
		/// <summary>印字情報ファイルパス</summary>
		public static string TextInfoFilePath { get; private set; } = "";

		/// <summary>Iniファイルパス</summary>
		private static string iniFilePath = "";

		/// <summary>設定値を読み込みます。</summary>
		public static void Load()
		{
			// Scans all arguments, including the executable path at index 0, for the first "/ini"
			// compared case-insensitively; the argument after it becomes the INI path.
			string[] args = Environment.GetCommandLineArgs();
			for (int i = 0; i < args.Length; i++)
			{
				if (string.Compare(args[i], "/ini", true) == 0)
				{
					// A trailing "/ini" with no value leaves the path empty, and the check below
					// turns that into an exception.
					if (i + 1 >= args.Length)
						break;

					// IniFilePath上書き
					iniFilePath = args[i + 1];
					break;
				}
			}


			// Runs before any profile call because every helper reads or writes iniFilePath; this
			// exception carries no localized message.
			if (string.IsNullOrEmpty(iniFilePath) || File.Exists(iniFilePath) == false)
			{
				// Iniファイルが不正
				throw new Exception();
			}

			// 動作結果コードを削除
			SetValue(Settings.Section.Result, null, null);

			// Applicationセクション
			int startUp = GetInt(Section.Application, Key.Application.StartUp, (int)ApplicationStartUp);
			// The default is Unknown (0), so a missing key, an explicit 0, or a number such as 3
			// that Enum.IsDefined rejects leaves ApplicationStartUp as Unknown, and the next check
			// throws.
			if(Enum.IsDefined(typeof(Settings.StartUp), startUp))
				ApplicationStartUp = (Settings.StartUp)Enum.ToObject(typeof(Settings.StartUp), startUp);

			if (ApplicationStartUp == StartUp.Unknown)
				throw new Exception(Properties.Resources.ResultErrorIniApplicationStartUp);

			// Width, height and name are read in every mode, and each keeps its initializer (1024,
			// 600, the built-in title) when its key is absent.
			ApplicationWidth = GetInt(Section.Application, Key.Application.Width, ApplicationWidth);
			ApplicationHeight = GetInt(Section.Application, Key.Application.Height, ApplicationHeight);
			ApplicationName = GetValue(Section.Application, Key.Application.Name, ApplicationName);

			// Settingセクション(Windows使用時のみ)
			if(ApplicationStartUp == StartUp.Window)
			{
				// Window mode reads the paper source, paper name and margins; int.MaxValue left in
				// a margin property means its key was missing.
				SettingSourceName = GetValue(Section.Setting, Key.Setting.SourceName, SettingSourceName);
				SettingPaperName = GetValue(Section.Setting, Key.Setting.PaperName, SettingPaperName);
				SettingMarginTop = GetInt(Section.Setting, Key.Setting.MarginTop, SettingMarginTop);
				SettingMarginLeft = GetInt(Section.Setting, Key.Setting.MarginLeft, SettingMarginLeft);

				// The bounds are read before the margins are validated, so the INI file can change
				// the default ranges of -127 to 510 (top) and -254 to 452 (left).
				SettingMinMarginTop = GetInt(Section.Setting, Key.Setting.MinMarginTop, SettingMinMarginTop);
				SettingMaxMarginTop = GetInt(Section.Setting, Key.Setting.MaxMarginTop, SettingMaxMarginTop);
				SettingMinMarginLeft = GetInt(Section.Setting, Key.Setting.MinMarginLeft, SettingMinMarginLeft);
				SettingMaxMarginLeft = GetInt(Section.Setting, Key.Setting.MaxMarginLeft, SettingMaxMarginLeft);

				if (SettingSourceName == "")
					throw new Exception(Properties.Resources.ResultErrorIniSettingSourceName);
				if (SettingPaperName == "")
					throw new Exception(Properties.Resources.ResultErrorIniSettingPaperName);
				// The margin must lie within the inclusive bounds. With the defaults,
				// MarginTop=510 passes, 511 fails, and a missing key fails through the
				// int.MaxValue sentinel.
				if (SettingMarginTop == int.MaxValue ||
					SettingMaxMarginTop < SettingMarginTop || SettingMarginTop < SettingMinMarginTop)
					throw new Exception(Properties.Resources.ResultErrorIniSettingMarginTop);
				if (SettingMarginLeft == int.MaxValue || 
					SettingMaxMarginLeft < SettingMarginLeft || SettingMarginLeft < SettingMinMarginLeft)
					throw new Exception(Properties.Resources.ResultErrorIniSettingMarginLeft);

				// PrintImageセクション(Windows使用時のみ)
				PrintImageFilePath = GetValue(Section.PrintImage, Key.PrintImage.FilePath, PrintImageFilePath);
				// Image width and height have no usable default; int.MaxValue after reading means
				// the key was missing and raises the matching error below.
				PrintImageWidth = GetInt(Section.PrintImage, Key.PrintImage.Width, PrintImageWidth);
				PrintImageHeight = GetInt(Section.PrintImage, Key.PrintImage.Height, PrintImageHeight);

				// Naming the image is not enough; the file must also exist at load time.
				if (PrintImageFilePath == "" || File.Exists(PrintImageFilePath) == false)
					throw new Exception(Properties.Resources.ResultErrorIniPrintImageFilePath);
				if(PrintImageWidth == int.MaxValue)
					throw new Exception(Properties.Resources.ResultErrorIniPrintImageWidth);
				if(PrintImageHeight == int.MaxValue)
					throw new Exception(Properties.Resources.ResultErrorIniPrintImageHeight);

				// TextInfo is optional. When the section is absent or has no entries, the font
				// defaults stay and TextInfoFilePath stays empty; when it is present, its file
				// path is required and the file must exist.
				if(IsExistSection(Section.TextInfo))
				{
					// TextInfoセクション(Windows使用時のみ)
					TextInfoBarcodeFace = GetValue(Section.TextInfo, Key.TextInfo.BarcodeFace, TextInfoBarcodeFace);
					TextInfoBarcodeHeight = GetInt(Section.TextInfo, Key.TextInfo.BarcodeHeight, TextInfoBarcodeHeight);
					TextInfoDeviceFontFace = GetValue(Section.TextInfo, Key.TextInfo.DeviceFontFace, TextInfoDeviceFontFace);
					TextInfoDeviceFontHeight = GetInt(Section.TextInfo, Key.TextInfo.DeviceFontHeight, TextInfoDeviceFontHeight);
					TextInfoFilePath = GetValue(Section.TextInfo, Key.TextInfo.FilePath, TextInfoFilePath);

					if (string.IsNullOrEmpty(TextInfoFilePath) || File.Exists(TextInfoFilePath) == false)
						throw new Exception(Properties.Resources.ResultErrorIniTextInfoFilePath);
				}
			}
			// Messageセクション(MessageBox使用時のみ)
			if (ApplicationStartUp == StartUp.MessageBox)
			{ 
				// In message box mode only the Message section is read. Type packs the button set
				// in its low four bits and the icon in the next four, matching the numeric values
				// of MessageBoxButtons and MessageBoxIcon.
				MessageText = GetValue(Section.Message, Key.Message.Text, MessageText);
				MessageCaption = GetValue(Section.Message, Key.Message.Caption, MessageCaption);
				int type = GetInt(Section.Message, Key.Message.Type, 0);
				// Example: Type=36 (0x24) gives 36 & 0x0f = 4, the YesNo buttons, and 36 & 0xf0 =
				// 0x20, the Question icon. A missing key gives 0, which is OK with no icon.
				MessageButton = (MessageBoxButtons)Enum.ToObject(typeof(MessageBoxButtons), type & 0x0f);
				MessageIcon = (MessageBoxIcon)Enum.ToObject(typeof(MessageBoxIcon), type & 0xf0);

				// Text and caption are both required, and an empty value fails even when its key
				// exists.
				if (MessageText == "")
					throw new Exception(Properties.Resources.ResultErrorIniMessageText);
				if (MessageCaption == "")
					throw new Exception(Properties.Resources.ResultErrorIniMessageCaption);
			}

		}
		
		/// <summary>動作結果コード</summary>
		public enum Result
		{
			/// <summary>成功</summary>
			Success = 0,
			/// <summary>キャンセル</summary>
			Cancel = 1,
			/// <summary>失敗</summary>
			Error = 2,
		}
		/// <summary>起動方法</summary>
		public enum StartUp
		{
			/// <summary>不正</summary>
			Unknown = 0,
			/// <summary>ウィンドウ起動</summary>
			Window = 1,
			/// <summary>メッセージボックス起動</summary>
			MessageBox = 2,
		};

		/// <summary>動作結果コード</summary>
		private static Result resultResultCode = Result.Cancel;
		/// <summary>動作結果メッセージ</summary>
		private static string resultMessage = Properties.Resources.ResultCancel;
		/// <summary>メッセージボックス表示結果</summary>
		private static DialogResult resultMessageBoxResult = DialogResult.None;

		/// <summary>動作結果を設定します。</summary>
		public static void SetResult(Result resultCode, string message)
		{
			// Only stores the outcome; nothing reaches the file until WriteResult runs. If this is
			// never called, the recorded outcome stays Cancel with the localized cancel message.
			resultResultCode = resultCode;
			resultMessage = message;
		}

		/// <summary>メッセージボックス動作結果を設定します。</summary>
		public static void SetMessageBoxResult(DialogResult messageBoxResult)
		{
			// This value is written only when the start-up mode is MessageBox.
			resultMessageBoxResult = messageBoxResult;
		}

		/// <summary>動作結果をIniファイルに書き込みます。</summary>
		public static void WriteResult()
		{
			// Returns without writing when Load never set an existing path, for example when the
			// /ini argument was missing.
			if (string.IsNullOrEmpty(iniFilePath) || File.Exists(iniFilePath) == false)
				return;

			// The code and message are written in every mode, with the code stored as the enum
			// number: 0 success, 1 cancel, 2 error.
			SetInt(Section.Result, Key.Result.ResultCode, (int)resultResultCode);
			SetValue(Section.Result, Key.Result.Message, resultMessage);
			if (ApplicationStartUp == StartUp.Window)
			{
				if (resultResultCode == Result.Success)
				{
					// Margins from Display are written only for a successful window run. Because
					// Load deleted the section, a cancelled or failed run leaves no MarginTop or
					// MarginLeft keys.
					SetInt(Section.Result, Key.Result.MarginTop, Display.MarginTop);
					SetInt(Section.Result, Key.Result.MarginLeft, Display.MarginLeft);
				}
			}
			else if(ApplicationStartUp == StartUp.MessageBox)
			{
				// The DialogResult is stored as its number and stays None (0) if
				// SetMessageBoxResult was never called.
				SetInt(Section.Result, Key.Result.MessageBoxResult, (int)resultMessageBoxResult);
			}

		}

		public static bool IsError()
		{
			// Cancel is not counted as an error.
			return (resultResultCode == Result.Error);
		}
	}
}
