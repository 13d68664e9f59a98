/*
 * Converts distances in tenths of a millimetre into screen pixels from the display DPI and a zoom
 * factor, all held as shared static state. Until Initialize runs, the unit values assume 96 DPI at
 * 1.0 scaling. Initialize reads the real DPI and the margins. ZoomIn and ZoomOut step the scaling
 * by 0.25 within 0.25 to 4.0 and recompute both units each time.
 */
using System.Drawing;
using System.Windows.Forms;

namespace PrintJustification
   {
   /// <summary>
   /// ディスプレイ情報
   /// </summary>
   public static class Display
      {
      /// <summary>
      /// 1 / 10 mm 毎のピクセル数　横
      /// </summary>
      public static float PixelUnit01mmX { get; private set; } = 37.795275f / 100f;

      /// <summary>
      /// 1 / 10 mm 毎のピクセル数　縦
      /// </summary>
      public static float PixelUnit01mmY { get; private set; } = 37.795275f / 100f;

      /// <summary>
      /// 拡大率
      /// </summary>
      public static float Scaling { get; private set; } = 1.0f;

      private const float maxScaling = 4.0f;
      private const float minScaling = 0.25f;
      private const float zoomUnit = 0.25f;

      private static float dpiX = 96.0f;
      private static float dpiY = 96.0f;

      /// <summary>
      /// 拡大率整理
      /// </summary>
      private static void SetUnit()
         {
         // An inch is 254 tenths of a millimetre, so at 96 DPI and scaling 1.0 this gives about
         // 0.378 pixels per 0.1 mm. At scaling 2.0 it gives about 0.756.
         Display.PixelUnit01mmX = Display.dpiX / 254.0f * Display.Scaling;
         Display.PixelUnit01mmY = Display.dpiY / 254.0f * Display.Scaling;
         }

      /// <summary>
      /// 初期設定
      /// </summary>
      /// <param name="mainForm">親フォーム</param>
      /// <param name="top">表示開始上位置</param>
      /// <param name="left">表示開始左位置</param>
      public static void Initialize(Form mainForm, int top, int left)
         {
         // The Graphics object is used only to read the DPI and is disposed right after.
         Graphics g = mainForm.CreateGraphics();

         Display.dpiX = g.DpiX;
         Display.dpiY = g.DpiY;
         g.Dispose();

         Display.MarginTop = top;
         Display.MarginLeft = left;

         // This must run after the DPI fields are set so the units reflect the actual display.
         Display.SetUnit();
         }

      /// <summary>
      /// 座標原点位置
      /// </summary>
      public static Point ScrollPosition { get; set; } = Point.Empty;

      /// <summary>
      /// マージン（上部）
      /// </summary>
      public static int MarginTop { get; set; } = 0;

      /// <summary>
      /// マージン（左部）
      /// </summary>
      public static int MarginLeft { get; set; } = 0;

      /// <summary>
      /// 拡大
      /// </summary>
      /// <returns>ステータス</returns>
      public static bool ZoomIn()
         {
         Display.Scaling += Display.zoomUnit;

         // Steps of 0.25 are exact in binary, so the equality check in the return is reliable.
         // Going from 3.75 to 4.0 returns false, which tells the caller no further zoom-in is
         // possible.
         if (Display.maxScaling <= Display.Scaling)
            {
            Display.Scaling = Display.maxScaling;
            }

         Display.SetUnit();

         return Display.Scaling != Display.maxScaling;
         }

      /// <summary>
      /// 縮小
      /// </summary>
      /// <returns>ステータス</returns>
      public static bool ZoomOut()
         {
         Display.Scaling -= Display.zoomUnit;

         // Going from 0.5 to 0.25 clamps at the minimum and returns false.
         if (Display.Scaling <= Display.minScaling)
            {
            Display.Scaling = Display.minScaling;
            }

         Display.SetUnit();

         return Display.Scaling != Display.minScaling;
         }
      }
   }
